using System;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// Summary description for LVHarmonicController.
	/// </summary>
	public class LVHarmonicController : LVEmsInstrumentController
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public LVHarmonicController(LVAcqEmsDaiDataReceiver dr) : base()
		{
			this.instrument = LVEmsGlobal.Instrument.Harmonic;
			this.dataReceiver = dr;
			this.FindEchFreq();
		}

		/// <summary>
		/// Method which allows to know the Fundamental Frequency Type.
		/// Value:
		///	 E_OTHER = 0,    // 50-60 Hz
		///	 E_INPUTF = 1,   // 7-3 kHz
		///	 E_AUTO = 2      // Automatique Fundamental Frequency
		///	 </summary>
		public Int32 FundamentalFrequencyType
		{
			get
			{
				return this.fundamentalFreqType;
			}
		}

		/// <summary>
		/// Method which allows to execute a start or a stop commande on acquisition or data conversion according to paramters setted.
		/// </summary>
		/// <param name="value">Value of command (start or stop)</param>
		public void SetStartHarmonicAcq(bool value)
		{
			if (value == true)
			{
				if (this.harmonicReady)
				{
					this.dataReceiver.SetHarmonicController(this);

					lock(lockCmd)
					{
						if (this.FundamentalFrequencyType != (int)LVEmsGlobal.FundamentalFrequencyType.E_AUTO)
						{
							LVEmsCommand cmd = this.BuildRelayTable(this.InputRangeELow(), this.InputRangeILow());
							this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.H);

							if (this.Encoder == true || (this.NbInput != 0 && this.NbSampleTotal != 0))
							{
								cmd = this.BuildAcqTable();
								if (this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.H))
									this.AskHarmonicData();
							}
						}
						else
						{
							this.NbSamplePerInput = 8192;
							this.SampleFreq = 8192f;
							LVEmsCommand cmd = this.BuildRelayTable(this.InputRangeELow(), this.InputRangeILow());
							this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.H);

							if (this.Encoder == true || (this.NbInput != 0 && this.NbSampleTotal != 0))
							{
								cmd = this.BuildAcqTable();
								if (this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.H))
								{
									this.AskHarmonicDataAutomatic();
									this.harmonicReady = false;
								}
							}
						}
					}
				}
			}
		}

		public void FinishAutomaticAcq(float fundFreq)
		{
			this.SetFundamentalFreq(fundFreq);

			lock(lockCmd)
			{
				LVEmsCommand cmd = this.BuildRelayTable(this.InputRangeELow(), this.InputRangeILow());
				this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.H);

				if (this.Encoder == true || (this.NbInput != 0 && this.NbSampleTotal != 0))
				{
					cmd = this.BuildAcqTable();
					if (this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.H))
						this.AskHarmonicData();
				}

				this.harmonicReady = true;
			}
		}

		/// <summary>
		/// Méthode permettant d'acceder à la valeur de l'input harmonique.
		/// </summary>
		/// <param name="input">Valeur de l'input harmonique.</param>
		public void SetHarmonicInput(Int32 input)
		{
			this.harmonicInput = input;
			bool[] inputState = this.GetInputState();
			base.SetInputList(inputState);
		}

		/// <summary>
		/// Méthode permettant de récupérer la valeur de l'input harmonique. 
		/// </summary>
		/// <returns>Retourne un int représentant la valeur de l'input harmonique.</returns>
		public Int32 GetHarmonicInput()
		{
			return this.harmonicInput;
		}

		public Int32 NbCycles
		{
			get
			{
				return this.nbCycles;
			}
		}

		public void SetFundamentalFreq(float freq)
		{
			if (freq != 0)
			{
				this.fundamentalFreq = freq;
			}
			else
			{
				if (this.dataReceiver.ACNetwork == LVEmsGlobal.ACNetwork._115V_60Hz || this.dataReceiver.ACNetwork == LVEmsGlobal.ACNetwork._220V_60Hz)
				{
					this.fundamentalFreq = 60;
				}
				else
				{
					this.fundamentalFreq = 50;
				}
			}

			// Calcul des paramètres à transmettre pour l'acquisition
			this.FindEchFreq();
		}

		public void SetFundamentalFreqType(Int32 type)
		{
			this.fundamentalFreqType = type;
		}

		public float GetFundamentalFreq()
		{
			return this.fundamentalFreq;
		}

		public float FindFundamentalFreq(float[] data, float freqEch)
		{
			BrireTroCalcul calc = new BrireTroCalcul(data);
			if (freqEch != 0)
			{
				double t = 1.0 / freqEch;
				return (float)calc.CalculFrequency(t);
			}
			else
			{
				return 0;
			}
		}

		public void ConvertDataForHarmonic(float[] data, float[] harmonicData)
		{
			float[] databrute;
			BrireTroCalcul calcul;
			float[] measure;

			lock(lockCmd)
			{
				//Get the acq data input selected
				databrute = this.GetHarmonicData(data);
				calcul = new BrireTroCalcul(databrute);
				measure = this.GetHarmonics(databrute);
			}

			//Copy calculated values as harmonics values
			Int32 index;
			for (index = 0; index < measure.Length; index++)
			{
				harmonicData[index] = measure[index];
			}

			// ------------------ Pour THD et THD RMS 
			double Vrms = calcul.CalculRMSTotal();
			double Vdc = calcul.CalculDC();
			double V1 = harmonicData[1];
			double HarmoniqueComp = System.Math.Sqrt(Vrms * Vrms - Vdc * Vdc);

			double HarmoniquePure = System.Math.Sqrt(Vrms * Vrms - (Vdc * Vdc) - (V1 * V1));
			// pour éviter les pb de div/0
			if (HarmoniqueComp == 0)
			{
				harmonicData[41] = 1000000.0f;
				harmonicData[42] = 1000000.0f;
			}
			else
			{
				harmonicData[41] = (float)((HarmoniquePure / HarmoniqueComp) * 100.0);
				harmonicData[42] = (float)((HarmoniquePure / V1) * 100.0);
			}
		}

		private void FindEchFreq()
		{
			float ecart = 1;
			float nouvEcart;
			float fEchOpt = 512000f;
			float fe;
			float diviseur;
			Int32 nbRep;
			Int32 nbEch = 512; // Valeur min acceptable de Nbech
			this.nbCycles = 1;

			for (Int32 tmpNbRep = 1; tmpNbRep <= 15; tmpNbRep++)
			{
				// Boucle sur la valeur de Nbech
				for (Int32 tmpNbEch = 512; tmpNbEch <= 16384; tmpNbEch *= 2)
				{
					// Calcul de la fréquence d'échantillonnage associée
					fe = ((float)tmpNbEch / (float)tmpNbRep) * this.fundamentalFreq;
					if (this.fundamentalFreq >= 7)
					{
						// Check Fe max and min
						if (fe < 512000f && fe > 100000f)
						{
							// Diviseur de l'horloge interne
							diviseur = (float)System.Math.Floor(System.Math.Abs(72000000f / fe + 0.5f));
							// Ecart en % entre fe et la fréquence réelle obtenue
							nouvEcart = System.Math.Abs(fe - 72000000f / diviseur) / fe;
							
							if (nouvEcart <= ecart)
							{
								// Memorisation de l'ecart min''
								ecart = nouvEcart;
								// Memorisation de nbRepOpt
								nbRep = tmpNbRep;
								this.nbCycles = nbRep;
								// Memorisation de nbEchOpt
								nbEch = tmpNbEch;
								// Memorisation de fEchOpt
								fEchOpt = fe;
							}
						}
					}
					else
					{
						// Check Fe max and min
						if (fe < 512000f)
						{
							if (fe > 16000f)
							{
								// Diviseur de l'horloge interne
								diviseur = (float)System.Math.Floor(System.Math.Abs(72000000f / fe + 0.5f));
								// Ecart en % entre fe et la fréquence réelle obtenue
								nouvEcart = System.Math.Abs(fe - 72000000f / diviseur) / fe;
							
								if (nouvEcart <= ecart)
								{
									// Memorisation de l'ecart min''
									ecart = nouvEcart;
									// Memorisation de nbRepOpt
									nbRep = tmpNbRep;
									this.nbCycles = nbRep;
									// Memorisation de nbEchOpt
									nbEch = tmpNbEch;
									// Memorisation de fEchOpt
									fEchOpt = fe;
								}
							}
						}
					}
				}
			}

			lock(lockCmd)
			{
				this.NbSamplePerInput = nbEch;
				this.SampleFreq = fEchOpt;
			}
		}

		private bool[] GetInputState()
		{
			bool[] inputEnabled = new bool[16];
			for (Int32 index = 0; index < 16; index++)
				inputEnabled[index] = false;

			if (this.harmonicInput > 0)
			{
				if (this.harmonicInput >= 1 && this.harmonicInput <= 4)
					inputEnabled[this.harmonicInput * 2 - 2] = true;
				else if (this.harmonicInput >= 5 && this.harmonicInput <= 8)
					inputEnabled[this.harmonicInput * 2 - 9] = true;
				else
					inputEnabled[this.harmonicInput - 1] = true;
			}

			return inputEnabled;
		}

		private bool AskHarmonicData()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.HARMONIC_SAMPLE;
			cmd.command = new Byte[] {0x01};
			cmd.length = this.NbSampleTotal * 2;
			cmd.module = LVEmsGlobal.Module.DAQ;

			return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.User);
		}

		private bool AskHarmonicDataAutomatic()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.HARMONIC_AUTOMATIC_SAMPLE;
			cmd.command = new Byte[] {0x01};
			cmd.length = this.NbSampleTotal * 2;
			cmd.module = LVEmsGlobal.Module.DAQ;

			return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.User);
		}

		private float[] GetHarmonics(float[] harmonicBuffer)
		{
			float[] harmonics = new float[43];

			try
			{
				// Systemes pour calcul des harmoniques
				float[] temp = new float[(2 * this.NbSamplePerInput) + 1];
				for (Int32 index=0; index < this.NbSamplePerInput; index ++)
				{
					temp[index + 1] = harmonicBuffer[index];
					temp[index + 1 + this.NbSamplePerInput] = 0;
				}


				BrireTroCalcul.CalculFFT(ref temp, (ulong) this.NbSamplePerInput, 1);
			
				// on passe au n° de l'harmonique = d'où le décalage
				for (Int32 index=0; index < temp.Length-1; index ++)
				{
					temp[index] = temp[index+1];
				}

				// on met tout ds un tableau
				// De h1 -> N/2 => hN-h2 à %HNMax et h1 %FoncMax
				for (Int32 index=1; index <= (this.NbSamplePerInput / 2); index ++)
				{
					temp[index] = (float) System.Math.Abs((double) System.Math.Sqrt(2) / this.NbSamplePerInput * temp[index]);
				}
				temp[0] = (float) System.Math.Abs(temp[0] / this.NbSamplePerInput);

				// On recupere la DC et les harmoniques
				for (int index = 0; index <= 40; index++)
				{
					harmonics[index] = temp[index * this.nbCycles];
				}
			}
			catch
			{
				for (Int32 index=0; index < 43; index ++)
					harmonics[index] = 0;
			}

			return harmonics;
		}

        private float[] GetHarmonicData(float[] data)
        {
            float[] harmonicOut = new float[this.NbSamplePerInput];

            try
            {
                if (this.harmonicInput != 0)
                {
                    for (Int32 index = 0; index < this.NbSamplePerInput; index++)
                    {
                        harmonicOut[index] = data[index];
                    }
                }
                else
                {
                    for (Int32 index = 0; index < this.NbSamplePerInput; index++)
                    {
                        harmonicOut[index] = 0;
                    }
                }
            }
            catch
            {
                for (Int32 index = 0; index < this.NbSamplePerInput; index++)
                {
                    harmonicOut[index] = 0;
                }
            }

            return harmonicOut;
        }

		// Variables
		private int harmonicInput;
		private float fundamentalFreq;
		private int fundamentalFreqType;
		private int nbCycles;
		private bool harmonicReady = true;
		
	}
}
