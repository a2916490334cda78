using System;
using RaltaLia.Acq;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// This class is the controller use for communication used for the Phasor
	/// </summary>
	public class LVPhasorController : LVEmsInstrumentController
	{
		private int phasorRef;
		private LVEmsPhasor.OnOffEnumPhasor[] phasorInput = new LVEmsPhasor.OnOffEnumPhasor[8];

		/// <summary>
		/// Constructor of the LVPhasorController class
		/// </summary>
		/// <param name="dr">The DataReceiver responsible of the acquisition</param>
		public LVPhasorController(LVAcqEmsDaiDataReceiver dr) :
			base()
		{
			instrument = LVEmsGlobal.Instrument.Phasor;
			dataReceiver = dr;
			NbSamplePerInput = 1024;
		}

		/// <summary>
		/// Starts the phasor acquisition
		/// </summary>
		public void SetStartPhasorAcq(bool lowFreq)
		{
			dataReceiver.SetPhasorController(this);

			lock (lockCmd)
			{
				bool _result = SetInitTableForPhasorRef(lowFreq);

				// The reference is only requested if the acquisition table was queued.
				if (_result)
				{
					AskPhasorRef();
				}
			}
		}

		/// <summary>
		/// Figures the number of samples and finishes the phasor acquisition
		/// </summary>
		/// <param name="freq">The frequency to set for the acquisition</param>
		public void FinishPhasorAcq(float freq)
		{
			dataReceiver.SetPhasorController(this);

			// Acquisition rate needed for N samples per input over two periods of freq, times the
			// number of inputs; e.g. 60 Hz, 1024 samples, 2 inputs gives 61440.
			float freqAcq = (float)(freq * NbSamplePerInput / 2.0 * NbInput);

			// The rate is clamped to 500..512000 before computing the total time, so very low or
			// high frequencies do not give the requested window.
			if (freqAcq < 500)
			{
				freqAcq = 500;
			}
			else if (freqAcq > 512000)
			{
				freqAcq = 512000;
			}

			SetTotalTime((float)NbInput * (float)NbSamplePerInput / freqAcq);

			lock (lockCmd)
			{
				LVEmsCommand cmdPhasorCurrent = BuildRelayTable(InputRangeELow(), InputRangeILow());
				dataReceiver.AddCommand9063(cmdPhasorCurrent, LVEmsGlobal.PoolAdding.ByRange);

				// The data table is only built when an encoder is used or there is at least one
				// input and one sample to read.
				if ((Encoder) || (NbInput != 0 && NbSampleTotal != 0))
				{
					LVEmsCommand cmdPhasorData = BuildAcqTable();
					// Data is only requested once the acquisition table has been queued.
					if (dataReceiver.AddCommand9063(cmdPhasorData, LVEmsGlobal.PoolAdding.ByRange))
					{
						AskPhasorData();
					}
				}
			}
		}

		/// <summary>
		/// Sets the state of an input
		/// </summary>
		/// <param name="input">Number of the input to set</param>
		/// <param name="state">The state to set</param>
		public void SetPhasorInput(int input, LVEmsPhasor.OnOffEnumPhasor state)
		{
			phasorInput[input] = state;

			bool[] _phasorInputBools = GetInputState();
			SetInputList(_phasorInputBools);
		}

		/// <summary>
		/// Returns the state of an input
		/// </summary>
		/// <param name="input">The number of the input</param>
		/// <returns>The state of the input</returns>
		public LVEmsPhasor.OnOffEnumPhasor GetPhasorInput(int input)
		{
			return phasorInput[input];
		}

		/// <summary>
		/// Sets the new reference for the acquisition
		/// </summary>
		/// <param name="input">The new reference</param>
		public void SetPhasorRef(int input)
		{
			phasorRef = LVEmsGlobal.FromOrgToAcq(input);
		}

		/// <summary>
		/// Gets the current reference
		/// </summary>
		/// <returns>The current reference</returns>
		public int GetPhasorRef()
		{
			return phasorRef;
		}

		/// <summary>
		/// Converts data for the use of the Phasor calculation
		/// </summary>
		/// <param name="data">The raw data</param>
		/// <param name="phasorData">The calculated Phasor data</param>
		public void ConvertDataForPhasor(float[] data, float[] phasorData)
		{
			int _input, _index;

			// Array of eight per-input sample buffers; indices 0-3 and 4-7 are the two halves of
			// phasorInput, each filled with NbSamplePerInput samples or zeros.
			float[][] _inputData = new float[8][];

			for (int i = 0; i < phasorInput.GetLength(0); i++)
			{
				_inputData[i] = new float[NbSamplePerInput];
				
				try
				{
					if (phasorInput[i] == LVEmsPhasor.OnOffEnumPhasor.ON)
					{
						_input = i;

						// Inputs 0-3 take the even slots of inputIndexTable and inputs 4-7 the odd
						// slots, matching the interleaved order built in GetInputState.
						if (_input >= 0 && _input < 4)
						{
							_index = inputIndexTable[_input * 2];
						}
						else
						{
							if (_input >= 4 && _input < 8)
							{
								_index = inputIndexTable[(_input - 4) * 2 + 1];
							}
							else
							{
								_index = inputIndexTable[_input];
							}
						}

						for (int j = 0; j < NbSamplePerInput; j++)
						{
							// Samples are interleaved across active inputs, so sample j of this
							// input sits NbInput entries after sample j-1.
							_inputData[i][j] = data[_index + j * NbInput];
						}
					}
					else
					{
						for (int j = 0; j < NbSamplePerInput; j++)
						{
							_inputData[i][j] = 0;
						}
					}
				}
				catch
				{
					for (int j = 0; j < NbSamplePerInput; j++)
					{
						_inputData[i][j] = 0;
					}
				}

				BrireTroCalcul _phasorCalcul = new BrireTroCalcul(_inputData[i]);
				phasorData[i * 3] = (float)_phasorCalcul.CalculRMS();

				// The buffer is one longer than 2*N because the FFT call reads from index 1; each
				// sample becomes a real part at 2j+1 with a zero imaginary part at 2j+2.
				float[] _complex = new float[2 * NbSamplePerInput + 1];

				for (int j = 0; j < NbSamplePerInput; j++)
				{
					_complex[2 * j + 1] = _inputData[i][j];
					_complex[2 * j + 2] = 0;
				}

				BrireTroCalcul.CalculFFT(ref _complex, (ulong)NbSamplePerInput, 1);
				// The phase is read from index N+2 of the transformed buffer, converted from
				// radians to degrees and negated.
				phasorData[i * 3 + 1] = (float)(-_complex[NbSamplePerInput + 2] * 180 / Math.PI);

				// Period of one sample; a SampleFreq of zero makes this infinite rather than
				// throwing.
				float _period = 1 / SampleFreq;
				phasorData[i * 3 + 2] = (float)_phasorCalcul.CalculFrequency(_period);
			}
		}

		private bool[] GetInputState()
		{
			// Sixteen flags are sent although only the first eight are set; the rest stay false.
			bool[] _phasorInputBools = new bool[16];

			for (int i = 0; i < 16; i++)
			{
				_phasorInputBools[i] = false;
			}

			// Entry 2k holds input k and entry 2k+1 holds input k+4, giving the order
			// 0,4,1,5,2,6,3,7.
			_phasorInputBools[0] = (phasorInput[0] == LVEmsPhasor.OnOffEnumPhasor.ON);
			_phasorInputBools[1] = (phasorInput[4] == LVEmsPhasor.OnOffEnumPhasor.ON);
			_phasorInputBools[2] = (phasorInput[1] == LVEmsPhasor.OnOffEnumPhasor.ON);
			_phasorInputBools[3] = (phasorInput[5] == LVEmsPhasor.OnOffEnumPhasor.ON);
			_phasorInputBools[4] = (phasorInput[2] == LVEmsPhasor.OnOffEnumPhasor.ON);
			_phasorInputBools[5] = (phasorInput[6] == LVEmsPhasor.OnOffEnumPhasor.ON);
			_phasorInputBools[6] = (phasorInput[3] == LVEmsPhasor.OnOffEnumPhasor.ON);
			_phasorInputBools[7] = (phasorInput[7] == LVEmsPhasor.OnOffEnumPhasor.ON);

			return _phasorInputBools;
		}

		private bool SetInitTableForPhasorRef(bool lowFreq)
		{
			byte[] _timer = new byte[31];
			// The timer is set for 2048 divided by 1 in low-frequency mode or by 0.16 otherwise.
			SetTimer(2048.0f / (lowFreq ? 1.0f : 0.16f), ref _timer);
			_timer[4] = 8;
			_timer[5] = 1;
			// The reference channel set by SetPhasorRef is written into the table, so SetPhasorRef
			// must be called before starting.
			_timer[6] = (byte)phasorRef;
			_timer[23] = 0;

			LVEmsCommand _cmdAcqTable = new LVEmsCommand();
			_cmdAcqTable.name = LVEmsGlobal.Commands.SetAcquisitionTable;
			_cmdAcqTable.command = _timer;
			_cmdAcqTable.length = 0;
			_cmdAcqTable.module = LVEmsGlobal.Module.LV9063;

			return dataReceiver.AddCommand9063(_cmdAcqTable, LVEmsGlobal.PoolAdding.ByRange);
		}

		private bool AskPhasorRef()
		{
			LVEmsCommand _cmdAskData = new LVEmsCommand();
			_cmdAskData.name = LVEmsGlobal.Commands.AskPortionPhasorRef;
			_cmdAskData.command = new byte[1];
			_cmdAskData.command[0] = 1;
			_cmdAskData.length = 4096;
			_cmdAskData.module = LVEmsGlobal.Module.LV9063;

			return dataReceiver.AddCommand9063(_cmdAskData, LVEmsGlobal.PoolAdding.Immediately);
		}

		private bool AskPhasorData()
		{
			LVEmsCommand _cmdAskData = new LVEmsCommand();
			_cmdAskData.name = LVEmsGlobal.Commands.AskPortionPhasor;
			_cmdAskData.command = new byte[1];
			_cmdAskData.command[0] = 1;
			_cmdAskData.length = NbSampleTotal * 2;
			_cmdAskData.module = LVEmsGlobal.Module.LV9063;

			return dataReceiver.AddCommand9063(_cmdAskData, LVEmsGlobal.PoolAdding.Immediately);
		}
	}
}
