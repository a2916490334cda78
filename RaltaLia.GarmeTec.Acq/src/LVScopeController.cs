/*
 * Configures an oscilloscope instrument: eight display channels plus an external-trigger slot,
 * each mapped to an input code, along with trigger type, source, level, slope, delay and
 * filtering. Most setters store a value, recompute the 16 hardware input flags through
 * GetInputState and pass them to SetInputList; level and delay changes also queue a new
 * acquisition table. SetStartScopeAcq sizes the per-input sample count under lockCmd, queues the
 * relay and acquisition tables and then a data request. ConvertDataForScope then fills nine blocks
 * of NbSamplePerInput values after a header slot, decoding each channel's code into a raw copy, a
 * product of two inputs, or a converted product.
 */
using System;
using System.Text;
using RaltaLia.GarmeTec.PrivoTia.VirtualInstruments;
using System.Runtime.Remoting;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.GarmeTec.Acq;
using RaltaLia.Utilities;




namespace RaltaLia.GarmeTec.Acq
{
    public class LVScopeController : LVEmsInstrumentController
    {
        /// <summary>
        /// Values 0 to 7 select a display channel whose input code becomes the trigger; 8 selects
        /// scopeTrigSourceExt.
        /// </summary>
        private int scopeTrigSource;
        /// <summary>
        /// An input code shown in block 8 of the scope data. It also enables its input when
        /// scopeTrigSource is 8, and the value 22 turns on Sync.
        /// </summary>
        private int scopeTrigSourceExt;

        /// <summary>
        /// Selects the divisor applied to input code 21: 0 applies none, 1 uses 745.7, 2 uses
        /// 8.850744 and 3 uses 6600. Any other value leaves that block unmultiplied.
        /// </summary>
        private int unitsType;
        /// <summary>
        /// One input code per display channel. Code 0 or any code outside 1 to 21 produces a block
        /// of zeros.
        /// </summary>
        private int[] scopeChInput = new int[8];

        /// <summary>
        /// Kept only so it can be returned by GetScopeTrigLevel; the ranged level goes to TrigLevel
        /// instead.
        /// </summary>
        private float trigLevelWithoutRange;

        public LVScopeController(LVAcqEmsDaiDataReceiver dr)
        {
            this.instrument = LVEmsGlobal.Instrument.INST_OSCILLOSCOPE;
            dataReceiver = dr;
            this.Sync = false;
        }

        /// <summary>
        /// A false value does nothing and returns NONE. NONE is also returned when nothing is
        /// queued because the receiver is still waiting for data.
        /// </summary>
        public LVEmsGlobal.ErrorType SetStartScopeAcq(bool value, int units)
        {
            if (value)
            {
                unitsType = units;
                dataReceiver.SetScopeController(this);
                lock (LVEmsInstrumentController.lockCmd)
                {

                      
                        // This is the starting sample count, which may be reduced below to respect
                        // the 512000 aggregate-rate limit.
                        if (this.TrigHardware)
                            this.NbSamplePerInput = 512;
                        else
                            this.NbSamplePerInput = 1024;

                        if (this.SampleFreq * this.NbInput > 512000)
                        {
                            // Scales the count down by the overshoot ratio, then rounds it down to
                            // a multiple of 256. For example, with 1024 samples, a SampleFreq of
                            // 100000 and 8 inputs, the ratio is 1.5625, giving 655 and then 512.
                            int newNbSamplePerInput = (int)((float)this.NbSamplePerInput / ((this.SampleFreq * this.NbInput) / 512000.0f));
                            newNbSamplePerInput = (newNbSamplePerInput / 256) * 256;
                            if (newNbSamplePerInput < 256)
                            {
                                // This leaves the lock and returns without queuing anything. With
                                // 512 samples and a ratio of 2.5, for example, the count falls to
                                // 204 and then to 0.
                                return LVEmsGlobal.ErrorType.TOO_MANY_INPUTS;
                            }
                            this.NbSamplePerInput = newNbSamplePerInput;
                        }

                        if (!dataReceiver.WaitingAcqData)
                        {
                            // The relay table is queued before the acquisition table and its
                            // result is ignored. The data request follows only if the acquisition
                            // table was accepted.
                            LVEmsCommand r_Cmd = BuildRelayTable(this.InputRangeELow(), this.InputRangeILow());
                            dataReceiver.AddCommand9063(r_Cmd, LVEmsGlobal.PoolAdding.NOTEMPTY);
                            // An acquisition table is only built when the encoder is on or both
                            // the input count and the total sample count are non-zero.
                            if (this.Encoder || ((NbInput != 0) && (NbSampleTotal != 0)))
                            {
                                LVEmsCommand cmd = BuildAcqTable();
                                if (dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.NOTEMPTY))
                                {
                                    AskScopeData(TrigHardware);
                                }
                            }
                        }
                    
                }

            }
            return LVEmsGlobal.ErrorType.NONE;
        }

        /// <summary>
        /// The result of the interrupt request is discarded.
        /// </summary>
        public void InterruptScopeAcq()
        {
            AskScopeInterrupt();
        }
        /// <summary>
        /// channelNo must be 0 to 7, otherwise the array access throws. The trigger source is
        /// refreshed because this channel may be the one that scopeTrigSource points to.
        /// </summary>
        public void SetScopeChInput(int channelNo, int input)
        {
            this.scopeChInput[channelNo] = input;
            this.UpdateTrigSource();
            bool[] inputEnabled = this.GetInputState();
            this.SetInputList(inputEnabled);
        }

        /// <summary>
        /// Returns the internal array itself, so changes made through it bypass UpdateTrigSource
        /// and SetInputList.
        /// </summary>
        public int[] GetScopeChInput()
        {
            return this.scopeChInput;
        }

        public void SetTimeBase(float tb)
        {
            if (this.TrigHardware)
            {
                // With a hardware trigger the total time is half the time base, so 20 becomes 10.
                this.SetTotalTime(tb / 2);
            }
            else
            {
                this.SetTotalTime(tb);
            }
        }

        /// <summary>
        /// Only stores the flag; unlike the other setters it does not recompute the input list.
        /// </summary>
        public void SetScopePeakDetect(bool scopePeakDetect)
        {
            this.PeakDetect = scopePeakDetect;
        }

        /// <summary>
        /// A type of 0 selects the software trigger and any other value selects the hardware
        /// trigger. This later decides the 512 or 1024 sample count and the command used by
        /// AskScopeData.
        /// </summary>
        public void SetScopeTrigType(int type)
        {
            if (type == 0)
                this.TrigHardware = false;
            else
                this.TrigHardware = true;
            bool[] inputEnabled = this.GetInputState();
            this.SetInputList(inputEnabled);

        }

        public void SetScopeTrigSource(int source)
        {
            this.scopeTrigSource = source;
            this.UpdateTrigSource();
            bool[] inputEnabled = this.GetInputState();
            this.SetInputList(inputEnabled);
        }

        public void SetScopeTrigSourceExt(int sourceExt)
        {
            this.scopeTrigSourceExt = sourceExt;
            this.UpdateTrigSource();
            //Synchronization for mechanicals
            if (sourceExt == 22)
                this.Sync = true;
            else
                this.Sync = false;
            bool[] inputEnabled = this.GetInputState();
            this.SetInputList(inputEnabled);
        }

        public int GetTrigSourceExt()
        {
            return scopeTrigSourceExt;
        }

        /// <summary>
        /// Maps the TrigSource input code to a list position, with 1–8 giving 0–7 and 13–20 giving
        /// 8–15. Codes 9–12, 21 and any other code return 0, the same as code 1.
        /// </summary>
        public int GetTrigSource()
        {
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

        public void SetScopeTrigLevel(float levelWithoutRange, float level)
        {
            this.trigLevelWithoutRange = levelWithoutRange;
            // The cast truncates toward zero, so 2.7 becomes 2 and -2.7 becomes -2.
            this.TrigLevel = (int)level;
            bool[] inputEnabled = this.GetInputState();
            this.SetInputList(inputEnabled);
            // Queues a fresh acquisition table directly, without a relay table or a data request.
            LVEmsCommand cmd = BuildAcqTable();
            this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.NOTEMPTY);
        }

        public float GetScopeTrigLevel()
        {
            return this.trigLevelWithoutRange;
        }

        public void SetScopeTrigSlope(int slope)
        {
            // A slope of 0 means positive and any other value means negative.
            if (slope == 0)
                this.TrigSlopePos = true;
            else
                this.TrigSlopePos = false;
            bool[] inputEnabled = this.GetInputState();
            this.SetInputList(inputEnabled);
        }

        public void SetScopeTrigDelay(int delay)
        {
            this.TrigDelay = delay;
            bool[] inputEnabled = this.GetInputState();
            this.SetInputList(inputEnabled);

            // Like the level setter, this resends only the acquisition table.
            LVEmsCommand cmd = BuildAcqTable();
            this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.NOTEMPTY);
        }

        public void SetScopeFiltering(bool scopeFiltering)
        {
            this.filtering = scopeFiltering;
            bool[] inputEnabled = this.GetInputState();
            this.SetInputList(inputEnabled);
        }

        /// <summary>
        /// The output layout puts NbSamplePerInput in index 0, and block i occupies indices i*N+1
        /// to i*N+N, where block 8 is the external trigger source. scopeData therefore needs at
        /// least 9*N+1 entries.
        /// </summary>
        public void ConvertDataForScope(float[] data, float[] scopeData)
        {
            for (int i = 0; i < 8; i++)
            {
                try
                {
                    UpdateScopeData(i, this.scopeChInput[i], data, ref scopeData);
                }
                catch
                {
                    // Any exception while decoding a channel zeroes only that channel's block, and
                    // the remaining channels are still processed.
                    for (int j = 0; j < this.NbSamplePerInput; j++)
                        scopeData[(i * this.NbSamplePerInput) + j + 1] = 0.0f;
                }
            }
            try
            {
                UpdateScopeData(8, this.scopeTrigSourceExt, data, ref scopeData);
            }
            catch
            {
                for (int j = 0; j < this.NbSamplePerInput; j++)
                    scopeData[(8 * this.NbSamplePerInput) + j + 1] = 0.0f;
            }

            scopeData[0] = this.NbSamplePerInput;
        }
        
        public override void SetFilteringFactor(int nbEnabledInput)
        {
            // Divides 16 samples among the enabled inputs, so 3 inputs give 5 and 0 inputs give
            // 16.
            if (nbEnabledInput != 0)
                this.filteringFactor = (int)Math.Floor((double)16 / nbEnabledInput);
            else
                this.filteringFactor = 16;
        }


        private void UpdateScopeData(int i, int chInput, float[] data, ref float[] scopeData)
        {

            // A scratch array of the same size, which holds the second operand at the same block
            // position for the product cases.
            float[] speedMeanScopeData = new float[scopeData.GetLength(0)];

            if (chInput >= 1 && chInput <= 4)
            {
                int inputNo = chInput - 1;
                // Codes 1 to 4 read even table entries, so code 3 reads entry 4.
                int index = this.inputIndexTable[inputNo * 2];
                CopyData(i, index, data, ref scopeData);
            }
            else if (chInput >= 5 && chInput <= 8)
            {
                int inputNo = chInput - 1;
                // Codes 5 to 8 read odd table entries, so code 6 gives (5-4)*2+1 = entry 3.
                int index = this.inputIndexTable[(inputNo - 4) * 2 + 1];
                CopyData(i, index, data, ref scopeData);
            }
            else if (chInput >= 9 && chInput <= 12)
            {
                //Voltage V measurement gives volt
                int inputNo = chInput - 9;
                int index = this.inputIndexTable[inputNo * 2];
                CopyData(i, index, data, ref scopeData);
                //Current A measurement gives Ampere
                inputNo = chInput - 5;
                // For code 10, the voltage comes from entry 2 and the current from entry 3, the
                // two halves of the same pair.
                index = this.inputIndexTable[(inputNo - 4) * 2 + 1];
                CopyData(i, index, data, ref speedMeanScopeData);
                // Multiplies the pair sample by sample into the output block.
                for (int j = 0; j < this.NbSamplePerInput; j++)
                    scopeData[(i * this.NbSamplePerInput) + j + 1] *= speedMeanScopeData[(i * this.NbSamplePerInput) + j + 1];

            }
            else if (chInput >= 13 && chInput <= 20)
            {
                int inputNo = chInput - 5;
                // Codes 13 to 20 read table entries 8 to 15 directly, so code 13 reads entry 8.
                int index = this.inputIndexTable[inputNo];
                CopyData(i, index, data, ref scopeData);
            }
            else if (chInput == 21)  
            {
                int inputNo = chInput - 7;
                // Code 21 multiplies entries 14 and 15, which are the same entries as codes 19 and
                // 20.
                int index = this.inputIndexTable[inputNo];
                CopyData(i, index, data, ref scopeData);
                inputNo = chInput - 6;
                index = this.inputIndexTable[inputNo];
                CopyData(i, index, data, ref speedMeanScopeData);
                //converting in rad/s
                float speedConvertFact = 2 * (float)Math.PI / 60;
                for (int j = 0; j < this.NbSamplePerInput; j++)
                {
                    if (this.unitsType == 0)
                        scopeData[(i * this.NbSamplePerInput) + j + 1] *= speedMeanScopeData[(i * this.NbSamplePerInput) + j + 1] * speedConvertFact;
                    else if (this.unitsType == 1)
                        scopeData[(i * this.NbSamplePerInput) + j + 1] *= speedMeanScopeData[(i * this.NbSamplePerInput) + j + 1] / 745.7f * speedConvertFact;
                    else if (this.unitsType == 2)
                        scopeData[(i * this.NbSamplePerInput) + j + 1] *= speedMeanScopeData[(i * this.NbSamplePerInput) + j + 1] / 8.850744f * speedConvertFact;
                    else if (this.unitsType == 3)
                        scopeData[(i * this.NbSamplePerInput) + j + 1] *= speedMeanScopeData[(i * this.NbSamplePerInput) + j + 1] / 6600f * speedConvertFact;
                }
            }
            else
            {
                // Unknown codes, including 0, give an all-zero block.
                for (int j = 0; j < this.NbSamplePerInput; j++)
                    scopeData[(i * this.NbSamplePerInput) + j + 1] = 0.0f;
            }
        }


        /// <summary>
        /// The data is interleaved by input, so sample j of the input at position index is
        /// data[index + j*NbInput]. With filtering on, each output is the mean of filteringFactor
        /// values at integer offsets k*NbInput/filteringFactor from that sample, so NbInput 4 with
        /// factor 4 averages offsets 0 to 3.
        /// </summary>
        private void CopyData(int i, int index, float[] data, ref float[] scopeData)
        {
            if (this.filtering)
            {
                for (int j = 0; j < this.NbSamplePerInput; j++)
                {
                    scopeData[(i * this.NbSamplePerInput) + j + 1] = 0.0f;
                    for (int k = 0; k < this.filteringFactor; k++)
                        scopeData[(i * this.NbSamplePerInput) + j + 1] += data[
                            index + j * this.NbInput + k * this.NbInput / this.filteringFactor];
                    scopeData[(i * this.NbSamplePerInput) + j + 1] /= this.filteringFactor;
                }
            }
            // no filtering
            else
            {
                for (int j = 0; j < this.NbSamplePerInput; j++)
                {
                    scopeData[(i * this.NbSamplePerInput) + j + 1] = data[index + j * this.NbInput];
                }
            }
        }


        /// <summary>
        /// Builds 16 input flags from the eight channel codes. The external code is included only
        /// when the trigger source is 8, so external codes are not enabled just by being displayed
        /// in block 8.
        /// </summary>
        private bool[] GetInputState()
        {
            bool[] res = new bool[16];
            for (int i = 0; i < 16; i++)
            {
                res[i] = false;
            }
            for (int i = 0; i < 8; i++)
            {
                this.UpdateInputEnabled(this.scopeChInput[i], ref res);
            }
            if (scopeTrigSource == 8)  //ExtTrigger
            {
                UpdateInputEnabled(scopeTrigSourceExt, ref res);
            }
            return res;
        }

        /// <summary>
        /// Codes 1–4 set even slots, 5–8 set odd slots, 9–12 set both slots of a pair, 13–20 set
        /// slots 8–15, and 21 sets slots 14 and 15. Any other code sets nothing.
        /// </summary>
        private void UpdateInputEnabled(int input, ref bool[] inputEnabled)
        {
            if (input >= 1 && input <= 4)
            {
                inputEnabled[(input - 1) * 2] = true;
            }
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
                inputEnabled[input - 7] = true;
                inputEnabled[input - 6] = true;
            }

        }

        private void UpdateTrigSource()
        {
            // A negative source throws on the array access, and a value above 8 leaves TrigSource
            // unchanged.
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
        /// The hardware trigger uses ASKTABLECONTROLLEREX and the software trigger uses ASKCHECK.
        /// The expected length is twice NbSampleTotal, for example 4096 for 2048 samples.
        /// </summary>
        private bool AskScopeData(bool trigHard)
        {
            LVEmsCommand cmd = new LVEmsCommand();
            if (trigHard)
                cmd.name = LVEmsGlobal.Commands.ASKTABLECONTROLLEREX;
            else
                cmd.name = LVEmsGlobal.Commands.ASKCHECK;
            cmd.command = new byte[1];
            cmd.command[0] = 0x01;
            cmd.length = NbSampleTotal * 2;
            cmd.module = LVEmsGlobal.Module.ELECTRICAL;

            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.EMPTY);
        }

        private bool AskScopeInterrupt()
        {
            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.INTERRUPT;
            cmd.command = new byte[1];
            cmd.command[0] = 0x00;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.ELECTRICAL;

            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.EMPTY);
        }
    }       
}
