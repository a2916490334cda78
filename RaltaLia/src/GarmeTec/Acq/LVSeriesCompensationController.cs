using System;
using System.Text;

using System.Windows;
using System.Collections;

using RaltaLia.GarmeTec.PrivoTia;


namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Gathers sampling data for up to eighteen metering lists and scales it by PL_FACT.
    /// </summary>
    class LVSeriesCompensationController : LVEmsInstrumentController
    {
        // --------------------------------------------------------
        #region Variables

        private const float PL_FACT             = 3536;
        private bool[] inputEnabled             = new bool[16];

        private float baseFreq   = 60f;

        private int nbCycles     = 16;

        private ArrayList[] meteringMeter;

        #endregion

        // --------------------------------------------------------
        #region Constructor

        /// <summary>
        /// Constructor of LVSeriesCompensationController.
        /// </summary>
        /// <param name="dr">A LVAcqEmsRawDataReceiver object which should contain the controller.</param>
        public LVSeriesCompensationController(LVAcqEmsDaiDataReceiver dr)
        {
            this.instrument        = LVEmsGlobal.Instrument.SeriesCompensation;
            this.dataReceiver      = dr;

            this.NbSamplePerInput  = 2048;
            this.meteringMeter     = new ArrayList[18];


            for (int i = 0; i < 18; ++i)
            {
                this.meteringMeter[i] = new ArrayList();
            }
        }
        #endregion

        // --------------------------------------------------------
        #region Public Methods

        /// <summary>
        /// Indicates to LVSeriesCompensationController if Series compensation acquisition is started.
        /// </summary>
        /// <param name="value">True if Series compensation acquisition is started, false otherwise.</param>
        public void SetStartSCAcq(bool value)
        {
            if (value)
            {
                this.dataReceiver.SetSeriesCompensationController(this);

                lock (lockCmd)
                {
                    // The sample rate fits nbCycles periods into one buffer. At 60 Hz, 2048
                    // samples and 16 cycles this gives 7680 Hz. nbCycles of 0 would divide by
                    // zero.
                    this.SampleFreq = this.baseFreq * this.NbSamplePerInput / this.nbCycles;

                    LVEmsCommand cmd = this.BuildRelayTable(this.InputRangeELow(), this.InputRangeILow());
                    this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);

                    if (this.Encoder || (this.NbInput != 0 && this.NbSampleTotal != 0))
                    {
                        cmd = this.BuildAcqTable();

                        if (this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded))
                        {
                            this.AskSeriesCompensationData();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the list of metering inputs.
        /// </summary>
        /// <param name="meter">Index of the metering input list to change.</param>
        /// <param name="input">Metering input list.</param>
        public void SetSCInputs(int meter, ArrayList input)
        {
            // The list is stored by reference, so later edits by the caller alter the metering
            // lists without the input state being recomputed.
            this.meteringMeter[meter] = input;

            this.inputEnabled = this.GetInputState();

            this.SetInputList(this.inputEnabled);
        }

        /// <summary>
        /// Gets the input enabled.
        /// </summary>
        public bool[] InputEnabled
        {
            get { return this.inputEnabled; }
        }

        /// <summary>
        /// Propery setting the base frequency.
        /// </summary>
        public float BaseFreq
        {
            set { this.baseFreq = value; }
            get { return this.baseFreq; }
        }

        /// <summary>
        /// Propery setting the number of cycles.
        /// </summary>
        public int NbCycles
        {
            set { this.nbCycles = value; }
            get { return this.nbCycles; }
        }
        
        /// <summary>
        /// Converts raw data to data usable by the series compensation controller.
        /// </summary>
        /// <param name="data">Array of data to convert.</param>
        /// <param name="scData">Array of converted data.</param>
        public void ConvertData(float[] data, float[] scData)
        {
            int index = 0;

            for (int i = 0; i < 16; ++i)
            {
                try
                {
                    if (this.inputEnabled[i])
                    {
                        index = this.inputIndexTable[i];

                        for (int j = 0; j < this.NbSamplePerInput; ++j)
                        {
                            // Unlike the scope, there is no header slot, so input i begins at
                            // i*NbSamplePerInput.
                            scData[i*this.NbSamplePerInput + j] = data[index + j * this.NbInput] * PL_FACT;
                        }
                    }
                    else
                    {
                        // Open connection
                        for (int j = 0; j < this.NbSamplePerInput; ++j)
                        {
                            scData[i * this.NbSamplePerInput + j] = 0;     
                        }        
                    }
                }
                catch
                {
                    for (int j = 0; j < this.NbSamplePerInput; ++j)
                        scData[i * this.NbSamplePerInput + j] = 0;
                }
            }
        }
        #endregion

        // --------------------------------------------------------
        #region Private Methods

        /// <summary>
        /// Demands to Arduino to send series compensation data.
        /// </summary>
        /// <returns>True if the command was added, false otherwise.</returns>
        private bool AskSeriesCompensationData()
        {
            // Create command + ask for data
            LVEmsCommand cmd        = new LVEmsCommand();
            cmd.name                = LVEmsGlobal.Commands.AskSeriesCompensationData;
            cmd.command             = new byte[1];
            cmd.command[0]          = 1;
            cmd.length              = this.NbSampleTotal * 2;
            cmd.module              = LVEmsGlobal.Module.Module9063;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Gets the input state.
        /// </summary>
        /// <returns>Array of booleans.</returns>
        private bool[] GetInputState()
        {
            bool[] outInputEnabled = new bool[16];

            for (int i = 0; i < 16; ++i)
            {
                outInputEnabled[i] = false;
            }

            for (int i = 0; i < 18; ++i)
            {
                for (int j = 0; j < this.meteringMeter[i].Count; ++j)
                {
                    // Values 0-3 enable even slots, 4-7 enable odd slots, and anything else is
                    // ignored. An element that is not a boxed int throws here.
                    if ((int)this.meteringMeter[i][j] >= 0 && (int)this.meteringMeter[i][j] <= 4 -1)
                    {
                        outInputEnabled[(int)this.meteringMeter[i][j] * 2] = true;
               
                    }
                    else if ((int)this.meteringMeter[i][j] >= 4 && (int)this.meteringMeter[i][j] <= 2 * 4 -1)
                    {
                       outInputEnabled[((int)this.meteringMeter[i][j] - 4) * 2 + 1] = true;

                    }
                }
            }

            return outInputEnabled;
        }
        #endregion
    }
}
