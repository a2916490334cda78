using System;
using System.Linq;
using System.Text;

using System.Windows;


using System.Management;

using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Maps the eight scope channels and one extended trigger source onto the sixteen hardware
    /// inputs, and derives the power signals from their products.
    /// </summary>
    internal class LVScopeController : LVEmsInstrumentController
    {
        // --------------------------------------------------------
        #region Variables

        // INITIALIZATION
        private int        scopeTrigSource     = 0;
        private int        scopeTrigSourceExt  = 0;
        private int        unitsType           = 0;
        private float      trigLevelWithoutRange = 0f;
        private int[]      scopeChInput        = new int[8];

        #endregion

        // --------------------------------------------------------
        #region Constructor

        /// <summary>
        /// Constructor of LVScopeController.
        /// </summary>
        /// <param name="dr">A LVAcqEmsDaiDataReceiver object which should contain the controller.</param>
        public LVScopeController(LVAcqEmsDaiDataReceiver dr)
        {
            this.instrument        = LVEmsGlobal.Instrument.Scope;
            this.dataReceiver      = dr;
            this.Sync              = false;
        }
        #endregion


        // --------------------------------------------------------
        #region Public Methods

        /// <summary>
        /// Indicates to LVScopeController if the Scope is started.
        /// </summary>
        /// <param name="value">True if Scope is started, false otherwise.</param>
        /// <param name="units">Units type used for the mechanical power.</param>
        public LVEmsGlobal.ErrorType SetStartScopeAcq(bool value, int units)
        {
            if (value)
            {
                this.unitsType = units;

                this.dataReceiver.SetScopeController(this);

                lock (lockCmd)
                {
                    // We check if the screen size is too big.
                    if( this.TrigHardware )
                        this.NbSamplePerInput = 512;
                    else
                        this.NbSamplePerInput = 512 * 2;

                    // The combined rate is capped at 512000 samples per second. For example, at
                    // 256000 Hz with 4 inputs the ratio is 2, so 1024 samples per input drop to
                    // 512.
                    if (this.SampleFreq * this.NbInput > 512000f)
                    {
                        int nbSPI = (int)(this.NbSamplePerInput / ((this.SampleFreq * this.NbInput / 512000f)));                        
                        // We have to make sure that the NbSPI is a multiple of 256
                        int realNbSPI = (nbSPI / 256) * 256;
                        // Results are rounded down to a multiple of 256. Anything below 256
                        // rejects the start instead of acquiring with too few samples.
                        if( realNbSPI < 256)
                        {
                            return LVEmsGlobal.ErrorType.SCOPE_TOO_MANY_CHANNELS;
                        }
                        this.NbSamplePerInput = realNbSPI;

                    }

                    // Tables are sent only when no acquisition reply is pending, so settings are
                    // not changed in the middle of a capture.
                    if (!this.dataReceiver.WaitingAcqData)
                    {
                        LVEmsCommand cmd = this.BuildRelayTable(this.InputRangeELow(), this.InputRangeILow());
                        this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);

                        
                        // The acquisition table is built only if the encoder is used or there is
                        // something to sample. Otherwise no data request is issued.
                        if (this.Encoder || (this.NbInput != 0 && this.NbSampleTotal != 0))
                        {
                            cmd = this.BuildAcqTable();

                            if (this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded))
                            {
                                // The data request follows only if the acquisition table was
                                // queued. IfNotAdded returns false when an identical table is
                                // already waiting.
                                this.AskScopeData((bool)this.TrigHardware);
                            }
                        }
                    }
                }
            }
            return LVEmsGlobal.ErrorType.NO_ERROR;
        }

        /// <summary>
        /// Indicates to LVScopeController if the Scope is interrupted.
        /// </summary>
        public void InterruptScopeAcq()
        {
            this.AskScopeInterrupt();
        }

        /// <summary>
        /// Sets the input of the channel of the Scope.
        /// </summary>
        /// <param name="channelNo">Channel number (0 to 7).</param>
        /// <param name="input">Input number (0 to 21).</param>
        public void SetScopeChInput(int channelNo, int input)
        {
            // channelNo must be 0 to 7, or the array access throws.
            this.scopeChInput[channelNo] = input;

            this.UpdateTrigSource();

            bool[] inputState = this.GetInputState();
            this.SetInputList(inputState);
        }

        /// <summary>
        /// Gets input of the channels.
        /// </summary>
        /// <returns>Array of channels inputs of the Scope.</returns>
        public int[] GetScopeChInput()
        {
            return this.scopeChInput;
        }

        /// <summary>
        /// Sets the time per division of the Scope.
        /// </summary>
        /// <param name="tb">Time per division in ms/div.</param>
        public void SetTimeBase(float tb)
        {
            // Hardware trigger has double sampling freq - divide by two
            if (TrigHardware)
                this.SetTotalTime(tb / 2.0f);
            else
                this.SetTotalTime(tb);
        }

        /// <summary>
        /// Sets Scope peak detect.
        /// </summary>
        /// <param name="scopePeakDetect">True if peak detect is activated, false otherwise.</param>
        public void SetScopePeakDetect(bool scopePeakDetect)
        {
            this.PeakDetect = scopePeakDetect;
        }

        /// <summary>
        /// Sets the trig type of the Scope.
        /// </summary>
        /// <param name="type">0 for software trigger, otherwise hardware trigger.</param>
        public void SetScopeTrigType(int type)
        {
            this.TrigHardware = (type != 0) ? true : false;

            bool[] inputState = this.GetInputState();
            this.SetInputList(inputState);
        }

        /// <summary>
        /// Sets the trig source of the Scope.
        /// </summary>
        /// <param name="source">Source index (0 to 7 for a channel, 8 for the extended source).</param>
        public void SetScopeTrigSource(int source)
        {
            this.scopeTrigSource = source;

            this.UpdateTrigSource();

            bool[] inputState = this.GetInputState();
            this.SetInputList(inputState);
        }

        /// <summary>
        /// Sets the extended trig source of the Scope.
        /// </summary>
        /// <param name="sourceExt">Extended source.</param>
        public void SetScopeTrigSourceExt(int sourceExt)
        {
            this.scopeTrigSourceExt = sourceExt;

            this.UpdateTrigSource();
            bool insync;
            // Extended source 22 is the only value that turns Sync on.
            if (sourceExt == 22)
                insync = true;
            else
                insync = false;
            this.Sync = insync;

            bool[] inputState = this.GetInputState();
            this.SetInputList(inputState);
        }

        /// <summary>
        /// Gets the extended trig source.
        /// </summary>
        /// <returns>The extended trig source.</returns>
        public int GetTrigSourceExt()
        {
            return this.scopeTrigSourceExt;
        }

        /// <summary>
        /// Gets the input corresponding to trig source.
        /// </summary>
        /// <returns>Index corresponding to the trig source.</returns>
        public int GetTrigSource()
        {
            // Maps trigger inputs 1-8 and 13-20 onto a compact 0-15 index. Power inputs and any
            // other value fall back to 0.
            switch (this.TrigSource)
            {
                case 1:
                    return 0;
                case 2:
                    return 1;
                case 3:
                    return 2;
                case 4:
                    return 3;

                case 5:
                    return 4;
                case 6:
                    return 5;
                case 7:
                    return 6;
                case 8:
                    return 7;

                case 13:
                    return 8;
                case 14:
                    return 9;
                case 15:
                    return 10;
                case 16:
                    return 11;

                case 17:
                    return 12;
                case 18:
                    return 13;
                case 19:
                    return 14;
                case 20:
                    return 15;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Sets the level of the trigger.
        /// </summary>
        /// <param name="levelWithoutRange">Trig level without range.</param>
        /// <param name="level">Trig level.</param>
        public void SetScopeTrigLevel(float levelWithoutRange, float level)
        {
            this.trigLevelWithoutRange = levelWithoutRange;

            // The level is truncated to an integer.
            this.TrigLevel = (int)level;

            bool[] inputState = this.GetInputState();
            this.SetInputList(inputState);
            LVEmsCommand cmd = this.BuildAcqTable();
            this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);

        }

        /// <summary>
        /// Gets the level of the trigger without range.
        /// </summary>
        /// <returns>The level of the trigger without range.</returns>
        public float GetScopeTrigLevel()
        {
            return this.trigLevelWithoutRange;
        }

        /// <summary>
        /// Sets the slope to trigger.
        /// </summary>
        /// <param name="slope">0 if positive, otherwise negative.</param>
        public void SetScopeTrigSlope(int slope)
        {
            this.TrigSlopePos = (slope == 0);

            bool[] inputState = this.GetInputState();
            this.SetInputList(inputState);
        }

        /// <summary>
        /// Sets the delay of the trigger.
        /// </summary>
        /// <param name="delay">The delay of the trigger.</param>
        public void SetScopeTrigDelay(int delay)
        {
            this.TrigDelay = delay;

            bool[] inputState = this.GetInputState();
            this.SetInputList(inputState);

            LVEmsCommand cmd = this.BuildAcqTable();
            this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);

        }

        /// <summary>
        /// Sets the filtering of scope aquisition.
        /// </summary>
        /// <param name="scopeFiltering">True is filtering is needed, false otherwise.</param>
        public void SetScopeFiltering(bool scopeFiltering)
        {
            this.filtering = scopeFiltering;

            bool[] inputState = this.GetInputState();
            this.SetInputList(inputState);
        }

        /// <summary>
        /// Converts raw data to data usable by the scope controller.
        /// </summary>
        /// <param name="data">Array of data to convert.</param>
        /// <param name="scopeData">Array of converted data.</param>
        public void ConvertDataForScope(float[] data, float[] scopeData)
        {
            // Copy channels data
            for (int i = 0; i < 8; ++i)
            {
                try
                {
                    this.UpdateScopeData(i, this.scopeChInput[i], data, ref scopeData);
                }
                catch
                {
                    // If a channel cannot be built, for example because of an index out of range,
                    // it is zero-filled so the other channels are still delivered.
                    for (int j = 0; j < this.NbSamplePerInput; ++j)
                        scopeData[i * this.NbSamplePerInput + j + 1] = 0;
                }
            }

            // Copy extended trig source data
            try
            {
                this.UpdateScopeData(8, this.scopeTrigSourceExt, data, ref scopeData);
            }
            catch
            {
                for (int j = 0; j < this.NbSamplePerInput; ++j)
                    scopeData[8 * this.NbSamplePerInput + j + 1] = 0;
            }

            // Save nb sample per input on scope data
            scopeData[0] = this.NbSamplePerInput;
        }

        /// <summary>
        /// Sets the filtering factor according to the number of enabled inputs.
        /// </summary>
        /// <param name="nbEnabledInput">The number of enabled inputs</param>
        public override void SetFilteringFactor(int nbEnabledInput)
        {
            if (nbEnabledInput != 0)
                this.filteringFactor = (int)Math.Floor(16d / ((double)nbEnabledInput));
            else
                this.filteringFactor = 16;
        }
        
        #endregion

        // --------------------------------------------------------
        #region Private methods

        /// <summary>
        /// Updates scope data.
        /// </summary>
        /// <param name="i">Index.</param>
        /// <param name="chInput">Channel input.</param>
        /// <param name="data">Data.</param>
        /// <param name="scopeData">Scope Data.</param>
        private void UpdateScopeData(int i, int chInput, float[] data, ref float[] scopeData)
        {
            // A scratch buffer holds the second factor of a product, so the visible channel data
            // is not overwritten.
            float[] tempScopeData = new float[scopeData.GetLength(0)];
            int inputNo, index;

            // Copy the channel with proper data
            if (chInput >= 1 && chInput <= 4)
            {
                inputNo = chInput - 1;
                index = this.inputIndexTable[inputNo * 2];
                this.CopyData(i, index, data, ref scopeData);
            }
            else if (chInput >= 5 && chInput <= 8)
            {
                inputNo = chInput - 5;
                index = this.inputIndexTable[inputNo * 2 + 1];
                this.CopyData(i, index, data, ref scopeData);
            }
            else if (chInput >= 9 && chInput <= 12)
            {
                inputNo = chInput - 9;
                index = this.inputIndexTable[inputNo * 2];
                this.CopyData(i, index, data, ref scopeData);

                // Compute power = v * i
                inputNo = chInput - 5;
                index = this.inputIndexTable[(inputNo - 4) * 2 + 1];
                this.CopyData(i, index, data, ref tempScopeData);

                for (int j = 0; j < this.NbSamplePerInput; ++j)
                {
                    scopeData[i * this.NbSamplePerInput + j + 1] *= tempScopeData[i * this.NbSamplePerInput + j + 1];
                }
            }
                // 13 to 20
            else if (chInput >= 13 && chInput <= 20)
            {
                // Inputs 13-20 use hardware slots 8 to 15 directly.
                inputNo = chInput - 5;
                index = this.inputIndexTable[inputNo];
                this.CopyData(i, index, data, ref scopeData);
            }
            else if (chInput == 21)
            {
                inputNo = chInput - 7;
                index = this.inputIndexTable[inputNo];
                this.CopyData(i, index, data, ref scopeData);

                inputNo = chInput - 6;
                index = this.inputIndexTable[inputNo];
                this.CopyData(i, index, data, ref tempScopeData);

                // This factor converts rpm to rad/s (2π/60). The divisors convert watts into the
                // other unit types. Any other unitsType leaves the first signal unmultiplied.
                float speedFactor = 0.10471976f;

                for (int j = 0; j < this.NbSamplePerInput; ++j)
                {
                    // Power = torque * speed in rad/s, in the selected units
                    if (this.unitsType == 0)
                    {
                        scopeData[i * this.NbSamplePerInput + j + 1] *= tempScopeData[i * this.NbSamplePerInput + j + 1] * speedFactor;
                    }
                    else if (this.unitsType == 1)
                    {
                        scopeData[i * this.NbSamplePerInput + j + 1] *= tempScopeData[i * this.NbSamplePerInput + j + 1] / 745.7f * speedFactor;
                    }
                    else if (this.unitsType == 2)
                    {
                        scopeData[i * this.NbSamplePerInput + j + 1] *= tempScopeData[i * this.NbSamplePerInput + j + 1] / 8.850744f * speedFactor;
                    }
                    else if (this.unitsType == 3)
                    {
                        scopeData[i * this.NbSamplePerInput + j + 1] *= tempScopeData[i * this.NbSamplePerInput + j + 1] / 6600f * speedFactor;
                    }
                }
            }
            else
            {
                // Open connection
                for (int j = 0; j < this.NbSamplePerInput; ++j)
                {
                    scopeData[i * this.NbSamplePerInput + j + 1] = 0;
                }
            }
        }

        /// <summary>
        /// Copy the data from data source to scope data.
        /// </summary>
        /// <param name="i">Channel No.</param>
        /// <param name="index">Index to data source.</param>
        /// <param name="data">Data source.</param>
        /// <param name="scopeData">Scope data.</param>
        private void CopyData(int i, int index, float[] data, ref float[] scopeData)
        {
            // If the signal are filtered we will average the data
            if (this.filtering)
            {
                for (int j = 0; j < this.NbSamplePerInput; ++j)
                {
                    scopeData[i * this.NbSamplePerInput + j + 1] = 0;

                    for (int k = 0; k < this.filteringFactor; ++k)
                    {
                        // Averages filteringFactor readings spaced NbInput/filteringFactor apart
                        // within the same frame. This relies on data extending past the last
                        // nominal sample.
                        scopeData[i * this.NbSamplePerInput + j + 1] += data[index + j * this.NbInput + k * this.NbInput / this.filteringFactor];
                    }

                    scopeData[i * this.NbSamplePerInput + j + 1] = scopeData[i * this.NbSamplePerInput + j + 1] / this.filteringFactor;
                }
            }
            else
            {
                for (int j = 0; j < this.NbSamplePerInput; ++j)
                {
                    scopeData[i * this.NbSamplePerInput + j + 1] = data[index + j * this.NbInput];
                }
            }
        }

        /// <summary>
        /// Gets the input state.
        /// </summary>
        /// <returns>Array of boolean.</returns>
        private bool[] GetInputState()
        {
            bool[] inputEnabled = new bool[16];

            for (int i = 0; i < 16; ++i)
            {
                inputEnabled[i] = false;
            }
     
            for (int i = 0; i < 8; ++i)
            {
                this.UpdateInputEnabled(this.scopeChInput[i], ref inputEnabled);
            }

            // Update trig source
            if (this.scopeTrigSource == 8)
            {
                this.UpdateInputEnabled(this.scopeTrigSourceExt, ref inputEnabled);
            }
            return inputEnabled;
        }

        /// <summary>
        /// Updates input enabled.
        /// </summary>
        /// <param name="input">Input.</param>
        /// <param name="inputEnabled">Input enable array.</param>
        private void UpdateInputEnabled(int input, ref bool[] inputEnabled)
        {
            if (input >= 1 && input <= 4)
            {
                inputEnabled[(input - 1) * 2] = true;
            }

            // This is not chained by else to the 1-4 test, but the ranges do not overlap, so the
            // result is the same.
            if (input >= 5 && input <= 8)
            {
                inputEnabled[(input - 5) * 2 + 1] = true;
            }
            else if (input >= 9 && input <= 12)
            {
                inputEnabled[(input - 9) * 2] = true;
                inputEnabled[(input - 9) * 2 + 1] = true;
            }
            else if (input >= 13 && input <= 20)
            {
                inputEnabled[input - 5] = true;
            }
            else if (input == 21)
            {
                inputEnabled[input - 6] = true;
                inputEnabled[input - 7] = true;
            }
        }
        /// <summary>
        /// Updates trig source.
        /// </summary>
        private void UpdateTrigSource()
        {
            // Sources 0-7 follow the input selected on that channel and 8 follows the extended
            // source. Larger values leave TrigSource unchanged.
            if (this.scopeTrigSource < 8)
            {
                this.TrigSource = this.scopeChInput[this.scopeTrigSource];
            }
            else if (this.scopeTrigSource == 8)
            {
                this.TrigSource = this.scopeTrigSourceExt;
            }
        }

        /// <summary>
        /// Demands to Arduino to send acquired data.
        /// </summary>
        /// <param name="trigHard">True if trigger is hardware based.</param>
        /// <returns>True if the command was added, false otherwise.</returns>
        private bool AskScopeData(bool trigHard)
        {
            // Create command + ask for data
            LVEmsCommand cmd       = new LVEmsCommand();

            if (trigHard)
            {
                cmd.name   = LVEmsGlobal.Commands.AskScopeHardData;
            }
            else
            {
                cmd.name   = LVEmsGlobal.Commands.AskScopeData;
            }
            cmd.command            = new byte[1];
            cmd.command[0]         = 1;
            // Two bytes are expected per sample.
            cmd.length             = this.NbSampleTotal * 2;
            cmd.module             = LVEmsGlobal.Module.Module9063;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Ask the Scope interrupt.
        /// </summary>
        /// <returns>True if the command was added, false otherwise.</returns>
        private bool AskScopeInterrupt()
        {
            // Create command + ask for interrupt
            LVEmsCommand cmd        = new LVEmsCommand();
            cmd.name                = LVEmsGlobal.Commands.AskScopeInterrupt;
            cmd.command             = new byte[1];
            cmd.command[0]          = 0;
            cmd.length              = 0;
            cmd.module              = LVEmsGlobal.Module.Module9063;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }
        #endregion
    }
}
