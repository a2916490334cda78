/*
 * Holds one instrument's acquisition settings and turns them into DAQ-module command tables:
 * sample rate, up to 16 inputs, trigger, sync, peak detection and encoder. The size properties are
 * chained. Setting NbInput or NbSamplePerInput recomputes NbSampleTotal, which rederives
 * SampleFreq once a nonzero total time exists. SetInputList compacts sixteen enable flags into the
 * ordered input list and its reverse index. BuildAcqTable packs all settings into a 31-byte
 * START_ACQ table, using SetTimer to split the 72 MHz clock divisor into two 16-bit factors
 * through Factorize, FindOneFactor and IsPrime.
 */
using System;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// Summary description for LVEmsInstrumentController.
	/// </summary>
	public class LVEmsInstrumentController
	{
		// Constantes

		protected const int INIT_CTRL_LENGTH					= 31;

		// Protected vars

		protected LVEmsGlobal.Instrument instrument;
		protected LVAcqEmsDaiDataReceiver dataReceiver;
		protected byte[] initCtrl = new byte[32];
		protected byte[] initCtrlPkt2 = new byte[32];
		/// <summary>
		/// Maps each hardware input number to its first position in the compact inputs list, or -1
		/// when disabled; filled by SetInputList.
		/// </summary>
		protected int[] inputIndexTable;
		protected int filteringFactor = 1;

		// Private vars
		private int nbSamplePerInput;
		private float sampleFreq;
		/// <summary>
		/// Compact ordered list of input numbers; BuildAcqTable copies all 16 entries into table
		/// bytes 6 to 21.
		/// </summary>
		private int[] inputs;
		private int nbInput;
		private int nbSampleTotal;
		private float totalTime;
		private bool trigHardware;
		private int trigLevel;
		private int trigDelay;
		private int trigSource;
		private bool trigSlopePos = true;
		private bool sync;
		private bool peakDetect;
		private bool encoder;

		protected bool filtering;

		// Constructeur

		public LVEmsInstrumentController()
		{
			this.inputs = new Int32[16];
			this.inputIndexTable = new Int32[16];
		}

		// Methods

		public int NbInput
		{
			get
			{
				return this.nbInput;
			}
			set
			{
				if (value < 0)
					return;
				this.nbInput = value;
				// Goes through the NbSampleTotal setter so SampleFreq is rederived too; 3 inputs
				// of 2048 samples give 6144.
				this.NbSampleTotal = this.nbInput * this.nbSamplePerInput;
			}
		}

		public Int32 NbSampleTotal
		{
			get
			{
				return this.nbSampleTotal;
			}
			set
			{
				if (value < 0)
					return;

				this.nbSampleTotal = value;

				// The sample count is divided by the input count as integers before the time: 6144
				// samples, 3 inputs, 0.25 s give 2048 / 0.25 = 8192 Hz.
				if (this.totalTime != 0 && this.nbInput != 0)
					this.sampleFreq = (float) (this.nbSampleTotal / this.nbInput / this.totalTime);
			}
		}

		public float SampleFreq
		{
			get
			{
				return this.sampleFreq;
			}
			set
			{
				if (value < 0)
					return;
				this.sampleFreq = value;
			}
		}

		public Int32[] GetInputs()
		{
			return this.inputs;
		}

		public Int32 GetInput(Int32 index)
		{
			if (index < 0 || index >= this.inputs.Length)
				return -1;
			return this.inputs[index];
		}

		public bool SetInput(Int32 index, Int32 input)
		{
			if (index >= 0 && index < this.inputs.GetLength(0))
			{
				this.inputs[index] = input;
				return true;
			}
			return false;
		}

		public bool Encoder
		{
			set
			{
				this.encoder = value;
			}
			get
			{
				return this.encoder;
			}
		}

		public Int32 NbSamplePerInput
		{
			set
			{
				this.nbSamplePerInput = value;
				// No negative check here; a negative product is dropped by the NbSampleTotal
				// setter instead.
				this.NbSampleTotal = this.nbInput * this.nbSamplePerInput;
			}
			get
			{
				return this.nbSamplePerInput;
			}
		}

		public bool Sync
		{
			set
			{
				this.sync = value;
			}
			get
			{
				return this.sync;
			}
		}

		public bool TrigHardware
		{
			set
			{
				this.trigHardware = value;
			}
			get
			{
				return this.trigHardware;
			}
		}

		public bool TrigSlopePos
		{
			set
			{
				this.trigSlopePos = value;
			}
			get
			{
				return this.trigSlopePos;
			}
		}

		public Int32 TrigLevel
		{
			set
			{
				this.trigLevel = value;
			}
			get
			{
				return this.trigLevel;
			}
		}

		public Int32 TrigDelay
		{
			set
			{
				if (value < 0)
					return;

				this.trigDelay = value;
			}
			get
			{
				return this.trigDelay;
			}
		}

		public Int32 TrigSource
		{
			set
			{
				if (value < 0)
					return;

				this.trigSource = value;
			}
			get
			{
				return this.trigSource;
			}
		}

		public bool PeakDetect
		{
			set
			{
				this.peakDetect = value;
			}
			get
			{
				return this.peakDetect;
			}
		}

		public LVEmsCommand BuildAcqTable()
		{
			Int32 sampleClock = 0;
			byte[] table = new Byte[INIT_CTRL_LENGTH];

			if (this.peakDetect == true)
			{
				// For 1000 Hz, sampleClock = round(2 / 1000 * 10000) = 20 and the timer is set to
				// 20 * 1000 / 2 = 10000 Hz. sampleClock goes to bytes 29 and 30, which stay 0
				// outside peak-detect mode.
				sampleClock = (Int32)System.Math.Round((2 / this.sampleFreq * 10000));
				float freq2 = (float) ((float)sampleClock * this.sampleFreq / 2);
				this.SetTimer(freq2, ref table);
			}
			else
			{
				this.SetTimer(this.sampleFreq, ref table);
			}

			// Byte 4 is the total sample count in units of 256, plus 1 with the encoder. Byte 5 is
			// the input count, raised to 1 when only the encoder is used.
			table[4] = (byte) (this.nbSampleTotal / 256);
			if (this.encoder == true)
				table[4] = (byte) (table[4] + 1);
			table[5] = (byte) ( this.nbInput );
			if (this.encoder == true && this.nbInput == 0)
				table[5] = (byte) (table[5] + 1);

			for (Int32 cpt = 0; cpt < this.inputs.GetLength(0); cpt++)
			{
				table[cpt + 6] = (byte) ( this.inputs[cpt] ); 
			}

			table[23] = 0;

			// Byte 23 flags: 1 sync, 2 encoder, 4 hardware trigger, 8 positive slope, 16 peak
			// detect. Each flag adds its bit once, so the sum equals a bitwise OR.
			if (this.sync == true)
				table[23] = (byte) (table[23] + 1); //1

			if (this.encoder == true)
				table[23] = (byte) (table[23] + 2);

			if (this.trigHardware == true)
				table[23] = (byte) (table[23] + 4);

			if (this.trigSlopePos == true)
				table[23] = (byte) (table[23] + 8);

			if (this.peakDetect == true)
				table[23] = (byte) (table[23] + 16);

			table[24] = (byte) (this.trigLevel >> 8); // level
			table[25] = (byte) (this.trigLevel & 255);
			table[26] = (byte) (this.trigDelay >> 8);  // delay
			table[27] = (byte) (this.trigDelay & 255);
			table[28] = (byte) (this.trigSource); // source

			table[29] = (byte) (sampleClock >> 8);
			table[30] = (byte) (sampleClock & 255);

			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.START_ACQ;
			cmd.command = table;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.DAQ;

			return cmd;
		}

		public bool[] InputRangeELow()
		{
			bool[] inputELow = new bool[4];
			for (Int32 index = 0; index < 4; index++)
			{
				// Reads the data receiver, so dataReceiver must be assigned before this is called.
				inputELow[index] = (this.dataReceiver.GetInputRangeE(index) == LVEmsGlobal.InputRangeE.E_60V);
			}
			return inputELow;
		}

		public bool[] InputRangeILow()
		{
			bool[] inputILow = new bool[4];
			for (Int32 index = 0; index < 4; index++)
			{
				inputILow[index] = (this.dataReceiver.GetInputRangeI(index) == LVEmsGlobal.InputRangeI.I_2A);
			}

			return inputILow;
		}

		public LVEmsCommand BuildRelayTable(bool[] inputRangeELow, bool[] inputRangeILow)
		{
			byte[] table = new Byte[2];
			table[0] = 0;
			table[1] = 0;

			// E input range
			for (Int32 index = 0; index < 4; index++)
			{
				if (inputRangeELow[index] == true)
					table[1] = (byte) (table[1] + (1 << index));
			}
			// I input range
			for (Int32 index = 0; index < 4; index++)
			{
				if (inputRangeILow[index] == true)
					table[1] = (byte) (table[1] + (1 << (index + 4)));
			}

			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.OUTPUT_RELAY_CONTROL;
			cmd.command = table;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.DAQ;

			return cmd;
		}

		public LVEmsCommand BuildEncoderPPRTable(LVEmsGlobal.EncoderEnum value)
		{
			byte[] table = new Byte[2];
			// Same command name as the relay table; byte 0 is 1 here and 0 there.
			table[0] = 1;

			// Any enum value not listed leaves byte 1 at 0, the code used for Enc360.
			switch (value)
			{
				case LVEmsGlobal.EncoderEnum.Enc360:
					table[1] = 0;
					break;
				case LVEmsGlobal.EncoderEnum.Enc720:
					table[1] = 1;
					break;
				case LVEmsGlobal.EncoderEnum.Enc500:
					table[1] = 2;
					break;
				case LVEmsGlobal.EncoderEnum.Enc600:
					table[1] = 3;
					break;
				case LVEmsGlobal.EncoderEnum.Enc1000:
					table[1] = 4;
					break;
			}

			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.OUTPUT_RELAY_CONTROL;
			cmd.command = table;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.DAQ;

			return cmd;
		}

		protected void SetInputList(bool[] inputEnabled)
		{
			Int32 index = 0;

			// inputEnabled needs 16 entries; enabled inputs get consecutive positions in input
			// order.
			for (Int32 inputIndex = 0; inputIndex < 16; inputIndex++)
			{
				this.inputIndexTable[inputIndex] = -1;
				if (inputEnabled[inputIndex])
				{
					inputIndexTable[inputIndex] = index;
					inputs[index] = (byte)inputIndex;
					index++;
				}
			}

			this.NbInput = index;

			// With filtering, the list is appended filteringFactor - 1 more times: inputs 0 and 5
			// with factor 2 give {0, 5, 0, 5} and NbInput 4.
			if (this.filtering && index != 0)
			{
				this.SetFilteringFactor(this.NbInput);

				for (Int32 count = 0; count < this.filteringFactor - 1; count++)
				{
					for (Int32 idx = 0; idx < index; idx++)
					{
						inputs[index + count * index + idx] = inputs[idx];
					}
				}

				this.NbInput = this.filteringFactor * index;
			}
			else
				this.filteringFactor = 1;
			
		}

		public virtual void SetFilteringFactor(Int32 nbEnabledInput)
		{
			// Integer division: up to 8 inputs give 2 (16 / 8), 9 or more give 1 (16 / 9), so the
			// repeated list fits 16 entries. SetInputList only calls this with a nonzero count.
			this.filteringFactor = (16 / nbEnabledInput) >= 2 ? 2 : 1;
		}

		public Int32 FilteringFactor
		{
			get
			{
				return this.filteringFactor;
			}
		}

		protected void SetTotalTime(float time)
		{
			this.totalTime = time;

			if (time != 0 && this.nbInput != 0)
				this.sampleFreq = (float) (this.nbSampleTotal / this.nbInput / time);
		}

		protected void SetTimer(float freq, ref byte[] initCmd)
		{
			Int32 pscaleVal = 0, pscaleValbis = 0;
			
			// Tests div / 0
			if (freq != 0)
			{
				// Divisor of the 72 MHz clock, rounded. For 1000 Hz it is 72000, factored into 2
				// and 36000; after ordering and decrementing the smaller, bytes 0 to 3 are 0, 1,
				// 0x8C, 0xA0. A divisor up to 0xFFFF gives factors n and 1, so bytes 0 and 1 are
				// 0.
				Int32 valueToFactor = (Int32)(72000000f / freq + 0.5);
				Factorize(valueToFactor, ref pscaleVal, ref pscaleValbis);
				// Lowest value first
				if (pscaleValbis < pscaleVal)
				{
					Int32 temp = pscaleVal;
					pscaleVal = pscaleValbis;
					pscaleValbis = temp;
				}
				pscaleVal--;
			}

			initCmd[0] = (byte) (pscaleVal >> 8);
			initCmd[1] = (byte) (pscaleVal & 0xFF);	
			initCmd[2] = (byte) (pscaleValbis >> 8);
			initCmd[3] = (byte) (pscaleValbis & 0xFF);	
 
		}

		protected void Factorize(Int32 n, ref Int32 fout1, ref Int32 fout2)
		{
			Int32 f1 = 1;
			Int32 f2 = 1;
			
			Int32 tempFactor = 0;
			Int32 LogicalMax = n;

			// Factorize signal
			while(LogicalMax > 0xFFFF && tempFactor != 1 && tempFactor != LogicalMax)
			{
				tempFactor = FindOneFactor(LogicalMax);
			
				if (f1 > f2)
				{
					if ((f1 * tempFactor) > 0xFFFF)
						f2 *= tempFactor;
					else
						f1 *= tempFactor;
				}
				else 
				{
					if ((f2 * tempFactor) > 0xFFFF)
						f1 *= tempFactor;
					else
						f2 *= tempFactor;
				}

				LogicalMax = (int) (LogicalMax / tempFactor); 
			}

			// Apply remains
			if (f1 > f2)
				f2 *= LogicalMax;
			else
				f1 *= LogicalMax;
		
			// Decrement if condition don't respect
			if (f1 > 0xFFFF || f2 > 0xFFFF)
			{
				// When no split fits, retries with n - 1, so the product can fall slightly below
				// the requested divisor.
				Factorize(n - 1, ref f1, ref f2);
			}

			// Return values
			fout1 = f1;
			fout2 = f2;

		}

		private Int32 FindOneFactor(Int32 n)
		{
			if((n % 2) == 0)
				return 2;

			// Init numerateur and denominateur
			Int32 k = (Int32)System.Math.Sqrt((double)n);

			if (k == System.Math.Sqrt((double)n))
			{
				// Is prime, exit
				// No factor founded
				if( IsPrime(k) )
					return k;
				else
					return FindOneFactor(k);
			}

			k++;
			Int32 m = 2 * k + 1;
			Int32 l = 1;

			// Fermat's difference of squares: nn is x*x - y*y - n. While nn is negative, x grows
			// by adding m = 2x + 1; while positive, y grows by subtracting l = 2y + 1. At zero, (m
			// - l) / 2 = x - y divides n, giving 1 for a prime. For n = 15: x = 4 and nn = 1, then
			// y = 1 gives 0, so 3 is returned.
			Int32 nn = k * k - n;
			while (0 != nn)
			{
				if (nn < 0)
				{
					nn += m;
					m += 2;
				}

				while (nn > 0)
				{
					nn -= l;
					l += 2;
				}
			}

			return ((m - l) / 2);
		}

		private bool IsPrime(Int32 t)
		{
			// Test a number to know if is prime
			if (t < 3 || ((t & 1) == 0))
				return (t == 2);

			Int32 q, r = 1;

			// Loop for every numbers
			for (int d = 3; r != 0; d += 2)
			{
				q = t / d;
				r = t - q * d;
				if (q < d)
				{
					// Prime is yes
					return true;
				}
			}

			// Not a prime
			return false;
		}

		// Members
		protected static System.Object lockCmd = new System.Object();

	}	
}
