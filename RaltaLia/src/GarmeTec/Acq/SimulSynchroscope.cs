/*
 * Simulates a synchroscope that compares signals 2 and 3 of a parameter array. WriteCommand takes
 * the function number from byte 0 and the start flag from bit 0 of byte 3. SetSynchroscopeSimParam
 * swaps in the signal array. ReadData recomputes the 10-byte frame before copying it into the
 * caller's buffer. While started, the frame holds the phase difference, both amplitudes and both
 * frequencies as big-endian byte pairs. While stopped, it holds zeros and tInit follows the clock,
 * so the first started update measures time from the last stopped call.
 */
using System;

using RaltaLia.Acq;

namespace RaltaLia.GarmeTec.Acq
{
	class SimulSynchroscope
	{
		private const int NB_BYTES_TO_TRANSFER = 10;

		private bool started = false;

		private int functionNo = -1;

		private double phaseE3 = 0;
		private double phaseE4 = 0;
		private long tInit = 0;

		byte[] synchroscopeData = new byte[NB_BYTES_TO_TRANSFER];
		private LVEmsSignal[] param = new LVEmsSignal[16];

		public SimulSynchroscope()
		{

		}


		public void WriteCommand(byte[] cmd)
		{
			functionNo = cmd[0];
			started = ((cmd[3] & 0x01) != 0);

			UpdateSynchroscopeData();
		}


		public void SetSynchroscopeSimParam(LVEmsSignal[] simulParam)
		{
			param = simulParam;
			UpdateSynchroscopeData();
		}

		public byte[] ReadData(byte[] data)
		{
			UpdateSynchroscopeData();
			// The caller's buffer needs at least 10 bytes.
			for (int i = 0; i < NB_BYTES_TO_TRANSFER; i++)
			{
				data[i] = synchroscopeData[i];
			}
			return data;
		}


		private void UpdateSynchroscopeData()
		{			
			if (started)
			{
				DateTime myDT = DateTime.Now;
				long Timer = myDT.Ticks;		//Number of 100 nano seconds since January 1, 0001
				double dt = (Timer - tInit) / 10000000.0;
				tInit = Timer;

				double phase;
				// With unequal frequencies, each phase advances 360*f*dt degrees; after 0.5 s at
				// 60 and 59 Hz the difference is 180.
				if (param[3].frequency != param[2].frequency)
				{
					phaseE3 += dt * param[2].frequency * 360;
					phaseE3 %= 360;
					phaseE4 += dt * param[3].frequency * 360;
					phaseE4 %= 360;

					phase = (phaseE3 - phaseE4 + 360) % 360;
				}
				else
				{
					// With equal frequencies, the static phase difference is converted from
					// radians and wrapped; -π/2 gives 270.
					phase = (param[3].phase - param[2].phase) * 180 / Math.PI;
					phase = (phase + 360) % 360; ;
				}

				// 270 degrees gives the bytes 1 and 14.
				synchroscopeData[0] = (byte)(phase / 256);
				synchroscopeData[1] = (byte)(phase % 256);

				// Amplitude is scaled by 2048/800, so 400 becomes 1024, which gives the bytes 4
				// and 0.
				synchroscopeData[2] = (byte)(param[3].amplitude * 2048 / 800 / 256);
				synchroscopeData[3] = (byte)(param[3].amplitude * 2048 / 800 % 256);

				synchroscopeData[4] = (byte)(param[2].amplitude * 2048 / 800 / 256);
				synchroscopeData[5] = (byte)(param[2].amplitude * 2048 / 800 % 256);

				// Frequency is sent in hundredths: 60 Hz becomes 6000, which gives the bytes 23
				// and 112.
				synchroscopeData[6] = (byte)(param[3].frequency * 100 / 256);
				synchroscopeData[7] = (byte)(param[3].frequency * 100 % 256);

				synchroscopeData[8] = (byte)(param[2].frequency * 100 / 256);
				synchroscopeData[9] = (byte)(param[2].frequency * 100 % 256);
			}
			else
			{
				DateTime myDT = DateTime.Now;
				tInit = myDT.Ticks;

				synchroscopeData[0] = 0;
				synchroscopeData[1] = 0;

				synchroscopeData[2] = 0;
				synchroscopeData[3] = 0;

				synchroscopeData[4] = 0;
				synchroscopeData[5] = 0;

				synchroscopeData[6] = 0;
				synchroscopeData[7] = 0;

				synchroscopeData[8] = 0;
				synchroscopeData[9] = 0;
			}
		}

	}
}
