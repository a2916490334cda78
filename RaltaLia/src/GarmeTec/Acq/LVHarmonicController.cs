/*
 * Configures harmonic acquisitions on the 9063 module and turns each captured block into harmonic
 * levels. Setting a fundamental frequency makes FindEchFreq pick the per-input sample count,
 * sample rate and cycle count that the inherited BuildAcqTable encodes, and SetHarmonicInput picks
 * the channel to sample. SetStartHarmonicAcq queues the relay table, the acquisition table and a
 * data request through the data receiver, under the static lockCmd shared with the other
 * instrument controllers. In automatic mode a coarse capture runs first, and FinishAutomaticAcq
 * must then be called before another start is accepted. ConvertDataForHarmonic fills harmonic
 * orders 0 to 40 plus two distortion ratios.
 */
using RaltaLia.GarmeTec.PrivoTia;
using System;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// Acq class that process hamronic data
	/// </summary>
	/// <remarks>
	/// This class has the responsibility of defining all necessary data for a harmonic acquisition. Creation date: (8/2/2005 11:21:57 AM)
	/// </remarks>
	internal class LVHarmonicController : LVEmsInstrumentController
	{
		/// <summary>
		/// One-based input selector; 0 leaves every channel off and makes GetHarmonicData return
		/// zeros.
		/// </summary>
		private int harmonicInput;
		private float fundamentalFreq;
		/// <summary>
		/// 2 selects automatic detection in SetStartHarmonicAcq; 0, 1 and any other value take the
		/// direct path.
		/// </summary>
		private int fundamentalFreqType;
		/// <summary>
		/// Number of fundamental periods in one capture window, set by FindEchFreq; GetHarmonics
		/// uses it as the spacing between harmonic bins.
		/// </summary>
		int nbCycles;
		/// <summary>
		/// Cleared when an automatic acquisition is queued and set again by FinishAutomaticAcq, so
		/// starts are ignored in between.
		/// </summary>
		private bool harmonicReady = true;

		#region construct
		public LVHarmonicController(LVAcqEmsDaiDataReceiver dr)
		{
			instrument = LVEmsGlobal.Instrument.Harmonic;
			dataReceiver = dr;
			// fundamentalFreq is still 0 here, so every candidate rate is 0 and the defaults hold:
			// 512 samples at 512 kHz over one cycle.
			FindEchFreq();
		}
		#endregion

		#region Public Members

		public int FundamentalFrequencyType
		{
			get { return fundamentalFreqType; }
		}

		public void SetStartHarmonicAcq(bool value)
		{
			if (value && harmonicReady)
			{
				dataReceiver.SetHarmonicController(this);
				lock (lockCmd)
				{
					LVEmsCommand emsCmd;
					switch (FundamentalFrequencyType)
					{
						case 0: // Value read from designated source
						case 1: // Manually entered value
						default:
							{
								emsCmd = BuildRelayTable(InputRangeELow(), InputRangeILow());
								dataReceiver.AddCommand9063(emsCmd, LVEmsGlobal.PoolAdding.IfNotAdded);
								// Without the encoder there is nothing to acquire when no input or
								// no sample is set, so only the relay table is queued.
								if ((!Encoder) && (NbInput == 0 || NbSampleTotal == 0)) break;
								emsCmd = BuildAcqTable();
								if (!dataReceiver.AddCommand9063(emsCmd, LVEmsGlobal.PoolAdding.IfNotAdded)) break;
								AskHarmonicData();
								break;
							}
						case 2: // Automatic detection
							{
								// The first automatic pass takes 8192 samples at 8192 Hz, one
								// second per input; FinishAutomaticAcq later restores the values
								// from FindEchFreq.
								NbSamplePerInput = 8192;
								SampleFreq = 8192f;
								emsCmd = BuildRelayTable(InputRangeELow(), InputRangeILow());
								dataReceiver.AddCommand9063(emsCmd, LVEmsGlobal.PoolAdding.IfNotAdded);
								if ((!Encoder) && (NbInput == 0 || NbSampleTotal == 0)) break;
								emsCmd = BuildAcqTable();
								if (!dataReceiver.AddCommand9063(emsCmd, LVEmsGlobal.PoolAdding.IfNotAdded)) break;
								AskHarmonicDataAutomatic();
								// Stays true if an earlier break skipped the request, so a failed
								// automatic start can be retried.
								harmonicReady = false;
								break;
							}
					}
				}
			}
		}

		public void FinishAutomaticAcq(float fundFreq)
		{
			// A zero frequency falls back to the network default, and either way FindEchFreq
			// recomputes the sample count and rate before the tables are rebuilt.
			SetFundamentalFreq(fundFreq);
			lock (lockCmd)
			{
				LVEmsCommand emsCmd = BuildRelayTable(InputRangeELow(), InputRangeILow());
				dataReceiver.AddCommand9063(emsCmd, LVEmsGlobal.PoolAdding.IfNotAdded);
				if ((Encoder) || (NbInput != 0 && NbSampleTotal != 0))
				{
					emsCmd = BuildAcqTable();
					if (dataReceiver.AddCommand9063(emsCmd, LVEmsGlobal.PoolAdding.IfNotAdded))
					{
						AskHarmonicData();
					}
				}
				// Reset even when nothing could be queued, so a new start is accepted.
				harmonicReady = true;
			}
		}

		public void SetHarmonicInput(int input)
		{
			harmonicInput = input;
			bool[] inputEnabled = GetInputState();
			// The base SetInputList rebuilds the input list and NbInput, and through it
			// NbSampleTotal.
			SetInputList(inputEnabled);
		}

		public int GetHarmonicInput()
		{
			return harmonicInput;
		}

		public int NbCycles
		{
			get { return nbCycles; }
		}

		public void SetFundamentalFreq(float freq)
		{
			if (freq != 0)
			{
				fundamentalFreq = freq;
			}
			else
			{
				// Example: 0 on a Net220_60 network gives 60 Hz; any other network than the two 60
				// Hz ones gives 50 Hz.
				if (dataReceiver.ACNetwork == LVEmsGlobal.ACNetwork.Net120_60 ||
					dataReceiver.ACNetwork == LVEmsGlobal.ACNetwork.Net220_60)
				{
					fundamentalFreq = 60;
				}
				else
				{
					fundamentalFreq = 50;
				}
			}
			FindEchFreq();
		}

		public void SetFundamentalFreqType(int type)
		{
			fundamentalFreqType = type;
		}

		public float GetFundamentalFreq()
		{
			return fundamentalFreq;
		}

		/// <summary>
		/// Calculate the fundamental frequency of a signal
		/// </summary>
		/// <param name="data">only 128 points</param>
		/// <param name="freqEch">echantillonage freq, ex: 25.6 kHz</param>
		public float FindFundamentalFreq(float[] data, float freqEch)
		{
			BrireTroCalcul ficalc = new BrireTroCalcul(data);
			// A zero rate returns 0 instead of dividing by zero; otherwise the sample period is
			// passed, e.g. 39.0625 µs for 25.6 kHz.
			if (freqEch != 0)
			{
				return (float)ficalc.CalculFrequency(1d / freqEch);
			}
			return 0;
		}

		public void ConvertDataForHarmonic(float[] data, float[] harmonicData)
		{
			float[] harmonicBuffer;
			BrireTroCalcul ficalc;
			float[] harmonics;
			// The lock keeps NbSamplePerInput and nbCycles steady while the samples are copied and
			// transformed.
			lock (lockCmd)
			{
				harmonicBuffer = GetHarmonicData(data);
				ficalc = new BrireTroCalcul(harmonicBuffer);
				harmonics = GetHarmonics(harmonicBuffer);
			}
			// harmonicData must hold at least 43 entries; slots 41 and 42 are filled below.
			for (int i = 0; i < harmonics.Length; i++)
			{
				harmonicData[i] = harmonics[i];
			}
			
			double totRMS = ficalc.CalculRMSTotal();
			double offset = ficalc.CalculDC();
			double funRMS = harmonicData[1];
			// Removing the DC offset gives the AC RMS, and removing the fundamental too leaves the
			// rest. Example: total 10, DC 6, fundamental 7 give AC 8 and residue √15 ≈ 3.87, so
			// slot 41 ≈ 48.4 and slot 42 ≈ 55.3.
			double acRMS = Math.Sqrt(totRMS * totRMS - offset * offset);
			double harmonicRMS = Math.Sqrt(totRMS * totRMS - offset * offset - funRMS * funRMS);
			if (acRMS == 0)
			{
				// With no AC content both ratios get the marker 1000000 instead of dividing by
				// zero.
				harmonicData[41] = 1000000;
				harmonicData[42] = 1000000;
			}
			else
			{
				harmonicData[41] = (float)((harmonicRMS / acRMS) * 100);
				harmonicData[42] = (float)((harmonicRMS / funRMS) * 100);
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// The method chooses a cycle count (1-15) and a power-of-two sample count (512-16384)
		/// whose rate, samples × f / cycles, best matches a divisor of 72 MHz, the 9063 sampling clock
		/// that SetTimer divides. The rate must lie between
		/// 100 kHz and 512 kHz, or between 16 kHz and 512 kHz when f is below 7 Hz. Ties go
		/// to the later candidate. If nothing fits, the defaults are 512 samples at 512 kHz with
		/// one cycle.
		/// </summary>
		private void FindEchFreq()
		{
			float epsilon1 = 1;
			float epsilon2;
			float echFreq = 512000f;
			int inc = 512;
			nbCycles = 1;

			for (int i = 1; i <= 15; i++)		// i est le coefficient
			{
				for (int j = 512; j <= 16384; j = j << 1)   //j...nb echantillon
				{
					// Rate for j samples over i periods; at 50 Hz, i = 1 and j = 4096 give 204800
					// Hz.
					float ech = ((float)j / (float)i) * fundamentalFreq;
					if (fundamentalFreq >= 7)
					{
						if (ech < 512000f && ech > 100000f)
						{
							// For 204800 Hz, 72e6 / 204800 = 351.56 rounds to 352, which yields
							// 204545.45 Hz, a relative error near 0.00124.
							float num = (float)Math.Floor(72000000f / ech + 0.5f);
							epsilon2 = Math.Abs(ech - (72000000f / num)) / ech;
							// epsilon1 starts at 1, above any rounding error here, so the first
							// in-range candidate is always taken.
							if (epsilon2 <= epsilon1)
							{
								epsilon1 = epsilon2;
								nbCycles = i;
								inc = j;
								echFreq = ech;
							}
						}
					}
					else
					{
						if (ech < 512000f && ech > 16000f)
						{
							float num = (float)Math.Floor(72000000f / ech + 0.5f);
							epsilon2 = Math.Abs(ech - (72000000f / num)) / ech;
							if (epsilon2 <= epsilon1)
							{
								epsilon1 = epsilon2;
								nbCycles = i;
								inc = j;
								echFreq = ech;
							}
						}
					}
				}
			}
			// Both values are written under the shared lock so command building that holds it sees
			// them change together.
			lock (lockCmd)
			{
				NbSamplePerInput = inc;
				SampleFreq = echFreq;
			}
		}

		private bool[] GetInputState()
		{
			bool[] inputEnabled = new bool[16];
			for (int i = 0; i < 16; i++)
			{
				inputEnabled[i] = false;
			}
			// Example: input 3 enables channel 4, input 6 channel 3 and input 9 channel 8.
			if (harmonicInput > 0)
			{
				if (harmonicInput >= 1 && harmonicInput <= 4)
					inputEnabled[harmonicInput * 2 - 2] = true; // To831, Th1, Th2, Th3, Th4
				else if (harmonicInput >= 5 && harmonicInput <= 8)
					inputEnabled[harmonicInput * 2 - 9] = true; // Tv31, Tv32, Tv33, Tv34 
				else
					inputEnabled[harmonicInput - 1] = true;
			}
			return inputEnabled;
		}

		private bool AskHarmonicData()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.AskHarmonicData;
			cmd.command = new byte[1];
			cmd.command[0] = 0x01;
			// Two per sample in total, e.g. 8192 samples on one input give 16384.
			cmd.length = NbSampleTotal * 2;
			cmd.module = LVEmsGlobal.Module.Module9063;
			return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		private bool AskHarmonicDataAutomatic()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.AskHarmonicDataAutomatic;
			cmd.command = new byte[1];
			cmd.command[0] = 0x01;
			cmd.length = NbSampleTotal * 2;
			cmd.module = LVEmsGlobal.Module.Module9063;
			return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		private float[] GetHarmonics(float[] harmonicBuffer)
		{
			float[] harmonics = new float[43];
			try
			{
				// Samples go to slots 1 to N with zeros in N+1 to 2N, the one-based layout passed
				// to CalculFFT with N as the length.
				float[] harmonicBuffer2 = new float[2 * NbSamplePerInput + 1];
				for (int i = 0; i < NbSamplePerInput; i++)
				{
					harmonicBuffer2[i + 1] = harmonicBuffer[i];
					harmonicBuffer2[i + 1 + NbSamplePerInput] = 0;
				}
				BrireTroCalcul.CalculFFT(ref harmonicBuffer2, (ulong)NbSamplePerInput, 1);

				// Shifts the result down one slot so bin k sits at index k.
				for (int i = 0; i < harmonicBuffer2.Length - 1; i++)
				{
					harmonicBuffer2[i] = harmonicBuffer2[i + 1];
				}
				for (int i = 1; i <= NbSamplePerInput / 2; i++)
				{
					// Bins 1 to N/2 are scaled by √2/N, and bin 0 below by 1/N.
					harmonicBuffer2[i] = (Math.Abs((float)((Math.Sqrt(2) / NbSamplePerInput) * harmonicBuffer2[i])));
				}
				harmonicBuffer2[0] = (float)Math.Abs(harmonicBuffer2[0] / NbSamplePerInput);
				for (int i = 0; i <= 40; i++)
				{
					// With nbCycles periods in the window, harmonic i lies in bin i × nbCycles;
					// e.g. with 3 cycles the 5th harmonic is bin 15.
					harmonics[i] = harmonicBuffer2[i * nbCycles];
				}
			}
			catch
			{
				// Any exception during the transform yields all 43 values as zero.
				for (int i = 0; i < 43; i++)
				{
					harmonics[i] = 0;
				}
			}
			return harmonics;
		}

		private float[] GetHarmonicData(float[] data)
		{
			float[] buffer = new float[NbSamplePerInput];
			try
			{
				if (harmonicInput != 0)
				{
					for (int i = 0; i < NbSamplePerInput; i++)
					{
						buffer[i] = data[i];
					}
				}
				else
				{
					for (int i = 0; i < NbSamplePerInput; i++)
					{
						buffer[i] = 0;
					}
				}
			}
			catch
			{
				// If data holds fewer than NbSamplePerInput values the copy throws and the whole
				// buffer is zeroed.
				for (int i = 0; i < NbSamplePerInput; i++)
				{
					buffer[i] = 0;
				}
			}
			return buffer;
		}
		#endregion
	}
}
