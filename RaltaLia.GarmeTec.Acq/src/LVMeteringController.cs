/*
 * Drives metering acquisition for 18 meters, each holding a list of input codes. SetMeteringInputs
 * maps all meters' codes onto the 16 hardware inputs and the encoder, then compacts them through
 * SetInputList. SetStartMeteringAcq derives the sample rate from BaseFreq and the cycle count,
 * queues relay and acquisition commands, and requests samples only if the acquisition command was
 * accepted. ConvertData then splits the interleaved samples into one fixed-size block per input.
 */
using System;
using System.Collections;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// Description résumée de LVMeteringController.
	/// </summary>

	public class LVMeteringController : LVEmsInstrumentController
	{
		public LVMeteringController(LVAcqEmsDaiDataReceiver dr)
		{
			this.instrument = LVEmsGlobal.Instrument.Metering;
			dataReceiver = dr;
			// NbInput is still 0, so NbSampleTotal stays 0 until inputs are set. 16 blocks of 2048
			// samples fill indices 0 to 32767, which is why the encoder value lands at 32768.
			this.NbSamplePerInput = 2048;
			this.meteringMeter = new ArrayList[18];

			for (Int32 index = 0; index < 18; index++)
			{
				this.meteringMeter[index] = new ArrayList();
			}
		}

		public void SetNbCycles(Int32 cycles)
		{
			this.nbCycles = cycles;
		}

		public void SetStartMeteringAcq(bool value)
		{
			if (value == true)
			{
				this.dataReceiver.SetMeteringController(this);

				lock(lockCmd)
				{
					// SetNbCycles must have set a nonzero count first: BaseFreq 50, 2048 samples
					// and 10 cycles give 10240 Hz.
					this.SampleFreq = (float)(this.BaseFreq * this.NbSamplePerInput / this.nbCycles);
					LVEmsCommand cmd = this.BuildRelayTable(this.InputRangeELow(), this.InputRangeILow());
					this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.H);

					if (this.Encoder == true || (this.NbInput != 0 && this.NbSampleTotal != 0))
					{
						cmd = this.BuildAcqTable();
						if (this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.H))
							this.AskMeteringData();
					}
				}
			}
		}

		public void SetMeteringInputs(int meter, ArrayList input)
		{
			this.meteringMeter[meter] = input;
			// Rebuilds flags from all 18 meters, not only the one replaced; meter must be 0 to 17.
			this.inputEnabled = this.GetInputState();
			base.SetInputList(this.inputEnabled);
		}

		public bool[] GetInputEnabled()
		{
			return this.inputEnabled;
		}

		public Int32 GetNbSamplePerInput()
		{
			return this.NbSamplePerInput;
		}

		public void ConvertData(float[] data, float[] meteringData)
		{			
			int index = 0;

			// Boucle sur toutes les entrées
			for (Int32 inputIndex = 0; inputIndex < 16; inputIndex++)
			{
				try
				{
					if (this.inputEnabled[inputIndex] == true)
					{
						// Samples arrive interleaved by compact position: with NbInput 2 and input
						// 3 at position 1, sample 5 is data[1 + 5 * 2] = data[11], stored at
						// meteringData[3 * 2048 + 5]. An exception zero-fills only that input's
						// block.
						index = this.inputIndexTable[inputIndex];

						// Boucle sur toutes les données pour la recup de l'info
						for (Int32 cpt = 0; cpt < this.NbSamplePerInput; cpt++)
						{
							// Positionnement de la meme sample pour une meme entrée - Concaténation pour utiliser une seule table
							meteringData[(inputIndex * this.NbSamplePerInput) + cpt] = data[index + cpt * this.NbInput];
						}
					}
					else // Remplissage à 0 dans le cas contraire afin que les tables soit de taille indentique 
					{
						for (Int32 cpt = 0; cpt < this.NbSamplePerInput; cpt++)
						{
							meteringData[(inputIndex * this.NbSamplePerInput) + cpt] = 0;
						}
					}
				}
				catch	// Problème on remplit à 0, Mais il y a pb avec les entrées
				{
					for (Int32 cpt = 0; cpt < this.NbSamplePerInput; cpt++)
					{
						meteringData[(inputIndex * this.NbSamplePerInput) + cpt] = 0;
					}
				}
			}

			if (this.Encoder == true)
				meteringData[32768] = data[data.Length - 1];
		}

		public float BaseFreq
		{
			get
			{
				return this.baseFreq;
			}
			set
			{
				this.baseFreq = value;
			}
		}

		private bool AskMeteringData()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SAMPLE;
			cmd.command = new Byte[] {0x01};
			// With the encoder, 256 extra samples are requested: 4096 samples give (4096 + 256) *
			// 2 = 8704.
			if (this.Encoder == true)
				cmd.length = (this.NbSampleTotal + 256) * 2;
			else
				cmd.length = this.NbSampleTotal * 2;
			cmd.module = LVEmsGlobal.Module.DAQ;

			return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.User);		
		}

		private bool[] GetInputState()
		{
			bool[] inputs = new bool[16];
			for (Int32 index = 0; index < 16; index++)
				inputs[index] = false;
			// Cleared first so the encoder stays on only while some meter still lists code 16.
			this.Encoder = false;

			for (Int32 meterIndex = 0; meterIndex < 18; meterIndex++)
			{
				for (Int32 index = 0; index < this.meteringMeter[meterIndex].Count; index++)
				{
					// Codes 0 to 3 map to even inputs 0 to 6, codes 4 to 7 to odd inputs 1 to 7
					// (code 5 gives input 3), and codes 8 to 15 to themselves. Other codes are
					// ignored, and entries must be boxed Int32 or the cast throws.
					if ((Int32)this.meteringMeter[meterIndex][index] >= 0 && (Int32)this.meteringMeter[meterIndex][index] <= 3)
						inputs[(Int32)this.meteringMeter[meterIndex][index] * 2] = true;
					else if ((Int32)this.meteringMeter[meterIndex][index] >= 4 && (Int32)this.meteringMeter[meterIndex][index] <= 7)
						inputs[((Int32)this.meteringMeter[meterIndex][index] - 4) * 2 + 1] = true;
					else if ((Int32)this.meteringMeter[meterIndex][index] >= 8 && (Int32)this.meteringMeter[meterIndex][index] <= 15)
						inputs[(Int32)this.meteringMeter[meterIndex][index]] = true;
					else if ((Int32)this.meteringMeter[meterIndex][index] == 16)
						this.Encoder = true;
				}
			}

			return inputs;

		}

		// Variables
		private ArrayList[] meteringMeter;
		private float baseFreq;
		private int nbCycles;
		private bool[] inputEnabled = new bool[16];
	}
}
