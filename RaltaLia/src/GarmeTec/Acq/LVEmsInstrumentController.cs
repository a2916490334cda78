using System;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// Base class for all acquisition modules.
	/// </summary>
	/// <remarks>
	/// This class store the necessary data for any acquisition modules. Creation date: (8/2/2005 11:19:25 AM)
	/// </remarks>
	internal class LVEmsInstrumentController
	{
		protected LVEmsGlobal.Instrument instrument;

		/// <summary>
		/// nbSampleTotal is kept equal to nbInput * nbSamplePerInput by the NbInput and
		/// NbSamplePerInput setters.
		/// </summary>
		int nbSamplePerInput;
		float sampleFreq;
		int[] inputs;
		protected int[] inputIndexTable;
		/// <summary>
		/// initCtrl and initCtrlPkt2 hold 32 bytes, one more than the INIT_CTRL_LENGTH table that
		/// BuildAcqTable builds.
		/// </summary>
		protected byte[] initCtrl = new byte[32];
		protected byte[] initCtrlPkt2 = new byte[32];
		int nbInput;
		int nbSampleTotal;
		float totalTime;
		bool trigHardware;
		int trigLevel;
		//trigSlopePos = true, trigSlopeNeg = false
		bool trigSlopePos = true;
		int trigDelay;
		int trigSource;
		bool sync;
		bool peakDetect;
		bool encoder;
		protected bool filtering;
		protected int filteringFactor = 1;

		protected LVAcqEmsDaiDataReceiver dataReceiver;

		//contant for init ctrl
		protected const int INIT_CTRL_LENGTH = 31;

		public LVEmsInstrumentController()
		{
			inputs = new int[16];
			inputIndexTable = new int[16];
		}

		public int NbInput
		{
			get { return nbInput; }
			set
			{
				if (value < 0)
					return;
				nbInput = value;
				// This setter recomputes the total, which in turn rederives sampleFreq when a
				// total time has been set.
				NbSampleTotal = nbInput * nbSamplePerInput;
			}
		}

		public int NbSampleTotal
		{
			get { return nbSampleTotal; }
			set
			{
				if (value < 0)
					return;
				nbSampleTotal = value;
				// Integer division happens before the division by totalTime. For example 4096 / 2
				// / 0.5f gives 4096 per second.
				if (totalTime != 0 && nbInput != 0)
					sampleFreq = nbSampleTotal / nbInput / totalTime;
			}
		}

		public float SampleFreq
		{
			get { return sampleFreq; }
			set
			{
				if (value < 0)
					return;
				sampleFreq = value;
			}
		}

		public int[] GetInputs()
		{
			return inputs;
		}

		public int GetInput(int index)
		{
			if (index < 0 || index >= inputs.Length)
				return -1;
			return inputs[index];
		}

		public bool SetInput(int index, int input)
		{
			if (index >= 0 && index < inputs.GetLength(0))
			{
				inputs[index] = input;
				return true;
			}
			return false;
		}

		public bool Encoder
		{
			get { return encoder; }
			set { encoder = value; }
		}

		public int NbSamplePerInput
		{
			get { return nbSamplePerInput; }
			set
			{
				nbSamplePerInput = value;
				NbSampleTotal = nbInput * nbSamplePerInput;
			}
		}

		public bool Sync
		{
			get { return sync; }
			set { sync = value; }
		}

		public bool TrigHardware
		{
			get { return trigHardware; }
			set { trigHardware = value; }
		}

		public bool TrigSlopePos
		{
			get { return trigSlopePos; }
			set { trigSlopePos = value; }//value is true is rising, false if falling
		}

		public int TrigLevel
		{
			get { return trigLevel; }
			set { trigLevel = value; }//value is in volt
		}

		public int TrigDelay
		{
			get { return trigDelay; }
			set
			{
				if (value < 0)
					return;
				trigDelay = value;//value is in samples
			}
		}

		public int TrigSource
		{
			get { return trigSource; }
			set
			{
				if (value < 0)
					return;
				trigSource = value;
			}
		}

		public bool PeakDetect
		{
			get { return peakDetect; }
			set { peakDetect = value; }
		}

		/// <summary>
		/// The table layout is bytes 0-3 timer, 4 sample count in blocks of 256, 5 input count,
		/// 6-21 input list, 23 option bits, 24-27 trigger level and delay, 28 source, 29-30 encoder
		/// period.
		/// </summary>
		public LVEmsCommand BuildAcqTable()
		{
			byte[] initCmd = new byte[INIT_CTRL_LENGTH];
			int encoderPeriod = 0;
			//sampleFreq and sample per control frame
			if (peakDetect)
			{
				// With peak detect, the timer runs at encoderPeriod times half the sample rate.
				// For example sampleFreq 100 gives period 200 and an acquisition rate of 10000.
				encoderPeriod = (int)Math.Round(2 / sampleFreq * 10000);
				float acqFreq = encoderPeriod * sampleFreq / 2f;
				SetTimer(acqFreq, ref initCmd);
			}
			else
			{
				SetTimer(sampleFreq, ref initCmd);
			}
			// Only the high byte of the total is sent, so totals under 256 send 0 here. An enabled
			// encoder adds one extra block of 256 samples.
			initCmd[4] = (byte)(nbSampleTotal / 256);
			if (encoder) initCmd[4]++;
			//nb inputs
			initCmd[5] = (byte)(nbInput);
			// The encoder counts as one input when no analog input is enabled.
			if (encoder && nbInput == 0) initCmd[5]++;
			//input list
			for (int i = 0; i < inputs.GetLength(0); i++)
			{
				// All 16 entries are copied. With filtering, the entries past NbInput hold the
				// repeated input list.
				initCmd[i + 6] = (byte)inputs[i];
			}
			//options
			initCmd[23] = 0;
			if (sync)
				initCmd[23] = (byte)(initCmd[23] | 1);
			if (encoder)
				initCmd[23] = (byte)(initCmd[23] | 2);
			if (trigHardware)
				initCmd[23] = (byte)(initCmd[23] | 4);
			if (trigSlopePos)
				initCmd[23] = (byte)(initCmd[23] | 8);
			if (peakDetect)
				initCmd[23] = (byte)(initCmd[23] | 16);

			// Level, delay and encoder period are sent big-endian and truncated to 16 bits.
			initCmd[24] = (byte)((trigLevel >> 8) & 0xff);
			initCmd[25] = (byte)(trigLevel & 0xff);
			initCmd[26] = (byte)((trigDelay >> 8) & 0xff);
			initCmd[27] = (byte)(trigDelay & 0xff);
			initCmd[28] = (byte)trigSource;
			initCmd[29] = (byte)((encoderPeriod >> 8) & 0xff);
			initCmd[30] = (byte)(encoderPeriod & 0xff);

			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SetInitTable;
			cmd.command = initCmd;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module9063;
			return cmd;
		}



		public bool[] InputRangeELow()
		{
			bool[] result = new bool[4];
			for (int i = 0; i < 4; i++)
			{
				result[i] = (dataReceiver.GetInputRangeE(i) == LVEmsGlobal.InputRangeE.Low);
			}
			return result;
		}

		public bool[] InputRangeILow()
		{
			bool[] result = new bool[4];
			for (int i = 0; i < 4; i++)
			{
				result[i] = (dataReceiver.GetInputRangeI(i) == LVEmsGlobal.InputRangeI.Low);
			}
			return result;
		}

		public LVEmsCommand BuildRelayTable(bool[] inputRangeELow, bool[] inputRangeILow)
		{
			LVEmsCommand cmd = new LVEmsCommand();
			byte[] emsCommand = new byte[2];
			// emsCommand[0] cmd ID
			emsCommand[0] = 0x00;
			// emsCommand[1] Low Voltage bits
			emsCommand[1] = 0x00;
			// Bits 0-3 flag the voltage inputs on the low range and bits 4-7 the current inputs.
			// Both arrays must have at least 4 entries.
			for (int i = 0; i < 4; i++)
			{
				if (inputRangeELow[i]) emsCommand[1] += (byte)(0x01 << i);
			}
			for (int i = 0; i < 4; i++)
			{
				if (inputRangeILow[i]) emsCommand[1] += (byte)(0x01 << (i + 4));
			}

			cmd.name = LVEmsGlobal.Commands.SetRelayOrEncoderTable;
			cmd.command = emsCommand;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module9063;
			return cmd;
		}

		public LVEmsCommand BuildEncoderPPRTable(LVEmsGlobal.EncoderEnum value)
		{
			LVEmsCommand cmd = new LVEmsCommand();
			byte[] emsCommand = new byte[2];
			// emsCommand[0] cmd ID
			emsCommand[0] = 0x01;
			// An enum value that is not listed leaves byte 1 at 0x00, which is the same code as
			// Encoder180.
			switch (value)
			{
					// without PPR = 180 : 0x00 
				case LVEmsGlobal.EncoderEnum.Encoder180:
					emsCommand[1] = 0x00;
					break;
				// PPR = 360 : 0x01
				case LVEmsGlobal.EncoderEnum.Encoder360:
					emsCommand[1] = 0x01;
					break;
				// PPR = 512 : 0x02 
				case LVEmsGlobal.EncoderEnum.Encoder512:
					emsCommand[1] = 0x02;
					break;
				// PPR = 1024 : 0x03
				case LVEmsGlobal.EncoderEnum.Encoder1024:
					emsCommand[1] = 0x03;
					break;
				// PPR = 2048 : 0x04 
				case LVEmsGlobal.EncoderEnum.Encoder2048:
					emsCommand[1] = 0x04;
					break;
			}
			cmd.name = LVEmsGlobal.Commands.SetRelayOrEncoderTable;
			cmd.command = emsCommand;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module9063;
			return cmd;
		}

		/// <summary>
		/// The method compacts the enabled channels into inputs[0..n-1] and records each channel's
		/// position in inputIndexTable, with -1 for disabled channels. With filtering, the list is
		/// repeated filteringFactor times. For example, channels 2 and 9 become 2, 9, 2, 9 with
		/// NbInput 4.
		/// </summary>
		protected void SetInputList(bool[] inputEnabled)
		{
			int index = 0;
			for (int i = 0; i < 16; i++)
			{
				inputIndexTable[i] = -1;
				if (inputEnabled[i])
				{
					inputIndexTable[i] = index;
					inputs[index] = (byte)i;
					index++;
				}
			}
			NbInput = index;
			if (filtering && index != 0)
			{
				SetFilteringFactor(NbInput);
				for (int j = 0; j < (filteringFactor - 1); j++)
				{
					for (int i = 0; i < index; i++)
					{
						inputs[index + (j * index) + i] = inputs[i];
					}
				}
				NbInput = filteringFactor * index;
			}
			else
			{
				filteringFactor = 1;
			}
		}

		public virtual void SetFilteringFactor(int nbEnabledInput)
		{
			//16 / nbEnabledInput >= 2 to overpass 8 samples out of 16 channels. So, you can be allowed with less than 8 samples by acquisition
			filteringFactor = ((16 / nbEnabledInput >= 2) ? 2 : 1);
		}

		public int FilteringFactor
		{
			get { return filteringFactor; }
		}

		protected void SetTotalTime(float time)
		{
			totalTime = time;//if totalTime select by user, sampleFreq = 2 by default. So, we select totalTime, so freq is change consequently.
			if (time != 0 && nbInput != 0)
				sampleFreq = nbSampleTotal / nbInput / time;
		}

		/// <summary>
		/// The timer period in 72 MHz ticks is split into two 16-bit factors. For example 1000 Hz
		/// gives 72000 ticks. Byte 0-1 holds the smaller factor minus one and bytes 2-3 hold the
		/// larger one. A zero freq writes all zeros.
		/// </summary>
		protected void SetTimer(float freq, ref byte[] initCmd)
		{
			int fout1 = 0;
			int fout2 = 0;
			//LV9063 timer (8 bits), this timer must be <=0xffff
			if (freq != 0)
			{
				//72/0.999986/sampleFreq: Run the metering controller diagnostic to determine this factor.
				//freq*256 = 65536 (0xffff + 1) for 1 kHz to 2 kHz.
				//freq*256 = 6553.6 (0xffff + 1) < 2 Hz, freq expression * 10
				//refer to pdf folder "EFFECTIVE SAMPLE FREQUENCY CALC_INFO.pdf" to clarify this issue.
				int fout = (int)((float)72E6 / freq + 0.5);
				Factorize(fout, ref fout1, ref fout2);
				//with r1 = 1 and not r2 = 1, the timer doesn't work
				//and the user cannot change the value of the base timer
				if (fout2 < fout1)
				{
					int t = fout1;
					fout1 = fout2;
					fout2 = t;
				}
				// The first divisor is sent as count minus one.
				fout1--;
			}
			initCmd[0] = (byte)((fout1 >> 8) & 0xff);
			initCmd[1] = (byte)(fout1 & 0xff);
			initCmd[2] = (byte)((fout2 >> 8) & 0xff);
			initCmd[3] = (byte)(fout2 & 0xff);
		}

		/// <summary>
		/// n is split so that r1 * r2 = n with both factors at most 0xffff. If that fails, the
		/// search retries with n - 1, which slightly alters the frequency.
		/// </summary>
		protected void Factorize(int n, ref int fout1, ref int fout2)
		{
			int r1 = 1;
			int r2 = 1;
			int f = 0;
			int t = n;
			while ((t > 0xffff) && (f != 1) && (f != t))
			{
				f = FindOneFactor(t);
				if (r1 > r2)
				{
					if ((r1 * f) > 0xffff) r2 *= f;
					else r1 *= f;
				}
				else
				{
					if ((r2 * f) > 0xffff) r1 *= f;
					else r2 *= f;
				}
				t = t / f;
			}
			if (r1 > r2)
				r2 *= t;
			else
				r1 *= t;
			// The retry overwrites r1 and r2 through ref with the factors of a smaller n.
			while (r1 > 0xffff || r2 > 0xffff)
				Factorize(n - 1, ref r1, ref r2);

			fout1 = r1;
			fout2 = r2;
		}

		//find one factor of the integer n; returns 1 if n is a prime.
		private int FindOneFactor(int n)
		{
			if (n % 2 == 0) return 2;
			int k;
			k = (int)Math.Sqrt(n);
			if (k == Math.Sqrt(n))
			{
				//n is the square of a prime number
				if (IsPrime(k)) return k;
				else
					return FindOneFactor(k);
			}
			else
			{
				k++;
				int s = 2 * k + 1;
				int t = 1;
				int r = k * k - n;
				while (r != 0)
				{
					while (r < 0)
					{
						r += s;
						s += 2;
					}
					while (r > 0)
					{
						r -= t;
						t += 2;
					}
				}
				return (s - t) / 2;
			}
		}

		private bool IsPrime(int t)
		{
			// Values below 3 and even values are prime only when they equal 2.
			if (t < 3 || (t & 1) == 0) return t == 2;
			int d = 3;
			int r = 1;
			while (r != 0)
			{
				int k = t / d;
				r = t - k * d;
				// A quotient below the divisor means every divisor up to the square root has been
				// tried.
				if (k < d) return true;
				d += 2;
			}
			return false;
		}

		protected static object lockCmd = new object();
	}
}
