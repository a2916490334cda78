using System;
using System.Collections;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// Acq class that process metering data
	/// </summary>
	/// <remarks>
	/// This class is needed by Acquisition modules. Creation date: (8/2/2005 11:19:25 AM)
	/// </remarks>
	internal class LVMeteringController : LVEmsInstrumentController
	{
		// ArrayList[QUANTITY_METER - 1](Input)
		ArrayList[] meteringMeter;

		// Selected inputs
		bool[] inputEnabled = new bool[16];
		// Metering frequency, this should be the line frequency (50 or 60 Hz)
		float baseFreq;
		// Number of cycles to acquire
		int nbCycles;

		#region construct
		/// <summary>
		/// MeteringController constructor
		/// </summary>
		/// <param name="dr">the data receiver</param>
		public LVMeteringController(LVAcqEmsDaiDataReceiver dr)
		{
			instrument = LVEmsGlobal.Instrument.Metering;
			dataReceiver = dr;
			NbSamplePerInput = 2048;
			meteringMeter = new ArrayList[18];
			for (int i = 0; i < 18; i++)
			{
				meteringMeter[i] = new ArrayList();
			}
		}

		#endregion

		//Nb of cycles acquired
		public void SetNbCycles(int cycles)
		{
			nbCycles = cycles;
		}

		/// <summary>
		/// Set METERING_ACQ flag
		/// </summary>
		/// <param name="value">0 = init send, 1 = process incoming data</param>
		public void SetStartMeteringAcq(bool value)
		{
			if (value)
			{
				dataReceiver.SetMeteringController(this);
				lock (lockCmd)
				{
					// The rate is chosen so that nbCycles line periods fill the record. For
					// example 60 Hz × 2048 / 4 gives 30720 Hz. nbCycles must be non-zero before
					// starting.
					SampleFreq = BaseFreq * NbSamplePerInput / nbCycles;
					LVEmsCommand emsCmd = BuildRelayTable(InputRangeELow(), InputRangeILow());
					dataReceiver.AddCommand9063(emsCmd, LVEmsGlobal.PoolAdding.IfNotAdded);

					if ((!Encoder) && (NbInput == 0 || NbSampleTotal == 0)) return;
					emsCmd = BuildAcqTable();
					if (dataReceiver.AddCommand9063(emsCmd, LVEmsGlobal.PoolAdding.IfNotAdded))
					{
						AskMeteringData();
					}
				}
			}
		}

		/// <summary>
		/// Configures the metering module to capture the specified inputs.
		/// Input numbers 0 to 3 inclusively and 4 to 7 inclusively select the paired channels,
		/// 8 to 15 inclusively select the channel of the same number and 16 selects the encoder.
		/// </summary>
		/// <param name="meter">Meter index (0-17)</param>
		/// <param name="input">List of input numbers</param>
		public void SetMeteringInputs(int meter, ArrayList input)
		{
			// meter must be between 0 and 17. The encoder flag and the input list are rebuilt from
			// all meters.
			meteringMeter[meter] = input;
			inputEnabled = GetInputState();
			SetInputList(inputEnabled);
		}

		public bool[] GetInputEnabled()
		{
			return inputEnabled;
		}

		/// <summary>
		/// The sample frequency for all inputs is constant and equal to
		/// SampleFreq/NbInput (refer to IEMSDAI::SetSampleFreq()).
		/// GetNbSamplePerInput returns the number of samples in the metering data
		/// for each input. The value returned is in the interval
		/// (1, MAXIMUM_ACQUISITION_SAMPLES), inclusively.
		/// Its typical value is LVEmsGlobal.MAXIMUM_ACQUISITION_SAMPLES.
		/// 
		/// As an example, if SampleFreq returns 1,250 Hz and GetNbSamples returns
		/// 500, the metering data for each input will consist in 500 samples per
		/// input sampled at 1,250 Hz, with a total acquisition time of 500/1,250 =
		/// 0.4 seconds.
		/// </summary>
		/// <returns>Nb samples per inputs</returns>
		public int GetNbSamplePerInput()
		{
			return NbSamplePerInput;
		}

		/// <summary>
		/// Convert an input value in bits to a value in V units
		/// </summary>
		/// <param name="data">Data buffer</param>
		/// <param name="meteringData">Metering Buffer</param>
		public void ConvertData(float[] data, float[] meteringData)
		{
			int ind = 0;
			for (int i = 0; i < 16; i++)
			{
				try
				{
					if (inputEnabled[i])
					{
						ind = inputIndexTable[i];
						for (int j = 0; j < NbSamplePerInput; j++)
						{
							// Samples are interleaved in acquisition order, so channel i's j-th
							// sample sits at its index plus j × NbInput. The output uses fixed
							// blocks of NbSamplePerInput per channel.
							meteringData[i * NbSamplePerInput + j] = data[ind + j * NbInput];
						}
					}
					else
					{
						for (int j = 0; j < NbSamplePerInput; j++)
						{
							meteringData[i * NbSamplePerInput + j] = 0;
						}
					}
				}
				catch
				{
					for (int j = 0; j < NbSamplePerInput; j++)
					{
						meteringData[i * NbSamplePerInput + j] = 0;
					}
				}
			}
			// The encoder value is taken from the last sample and stored at a fixed index that
			// assumes 16 × 2048 analog slots.
			if (Encoder) meteringData[32768] = data[data.Length - 1];
		}

		public float BaseFreq
		{
			get { return baseFreq; }
			set { baseFreq = value; }
		}

		#region Private Methods
		/// <summary>
		/// Ask the meressage processor for metering data to be sent
		/// </summary>
		/// <returns>true if successfully added</returns>
		private bool AskMeteringData()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.AskMeteringData;
			cmd.command = new byte[1];
			cmd.command[0] = 0x01;
			// The encoder adds 256 samples at 2 bytes each to the expected reply.
			if (Encoder) cmd.length = (NbSampleTotal + 256) * 2;
			else cmd.length = NbSampleTotal * 2;
			cmd.module = LVEmsGlobal.Module.Module9063;
			return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		/// <summary>
		/// Update state of channel according to meter
		/// </summary>
		/// <returns>enabled state of each input</returns>
		private bool[] GetInputState()
		{
			bool[] inputEnabled = new bool[16];
			for (int i = 0; i < 16; i++)
			{
				inputEnabled[i] = false;
			}
			// The encoder is set only if some meter lists input 0x10. Values outside 0-16 are
			// ignored.
			Encoder = false;
			for (int i = 0; i < 18; i++)
			{
				for (int j = 0; j < meteringMeter[i].Count; j++)
				{
					//Ex to make: To831, Th1, Th2, Th3, Th4, Tv31, Tv32, Tv33, Tv34 : th1 is the channel 2 => (2 * 2) - 2 for Th1 which corresponds to input in the port labelled Th1. Another case is to make: (for Tx) meteringTx or imeteringTx
					if ((int)meteringMeter[i][j] >= 0x00 && (int)meteringMeter[i][j] <= 0x03)//To831, Th1, Th2, Th3, Th4
					{
						inputEnabled[((int)meteringMeter[i][j]) * 2] = true;
					}
					else if ((int)meteringMeter[i][j] >= 0x04 && (int)meteringMeter[i][j] <= 0x07) // Tv31, Tv32, Tv33, Tv34
					{
						inputEnabled[((int)meteringMeter[i][j] - 0x04) * 2 + 1] = true;
					}
					else if ((int)meteringMeter[i][j] >= 0x08 && (int)meteringMeter[i][j] < 0x10) // Vp1 - vp8
					{
						inputEnabled[(int)meteringMeter[i][j]] = true;
					}
					else if ((int)meteringMeter[i][j] == 0x10) // Encoder
					{
						Encoder = true;
					}
				}
			}
			return inputEnabled;
		}
		#endregion
	}

}
