/*
 * Drives one chopper on the 9063 module: it opens and closes the module, keeps every chopper
 * setting in fields, and asks for status data. Each Set method stores its value and then calls
 * SetInitControl. SetInitControl rebuilds the whole initCtrl control frame from all fields and
 * queues it at once. So each setting change resends the full configuration, whether or not the
 * choppers have been opened. ConvertData turns the 16-bit status answer into floats.
 */
using System;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Works through three inherited members: instrument, dataReceiver and the initCtrl byte
    /// buffer, which SetInitControl fills at indices 0 to 28.
    /// </summary>
    public class LVChopperController: LVEmsInstrumentController
    {
        /// <summary>
        /// Only changed by OpenChoppers and CloseChoppers, and only exposed through ChopperOpened;
        /// the Set methods send frames whatever its value.
        /// </summary>
        private bool chopperOpened;

        private LVEmsChopper.FunctionType chopperType = LVEmsChopper.FunctionType.DC_DC;

        private bool chopperPower;

        private LVEmsChopper.FrequencyControlEnum chopperFrequencyControl;

        /// <summary>
        /// In hertz; SetInitControl turns it into a count of 72 MHz ticks, so the default of 1000
        /// gives a period of 72000.
        /// </summary>
        private float chopperSwitchingFrequency = 1000;

        /// <summary>
        /// Its sign chooses the rotation bit in frame byte 4 when rotation is Reversible; bytes
        /// 11-12 carry only its magnitude.
        /// </summary>
        private float chopperFreq;

        private float chopperDutyCycle;

        private LVEmsChopper.VoltageControlEnum chopperVoltageControl;

        private float chopperVoltage;

        private float chopperKneeVoltage;

        private float chopperKneeFrequency;

        private LVEmsChopper.ModulationTypeEnum chopperModulationType;

        /// <summary>
        /// Each output is packed as two bits by GetQState: 0 for Low, 1 for High, 2 for any
        /// Switching state.
        /// </summary>
        private LVEmsChopper.QState chopperCh1P;
        private LVEmsChopper.QState chopperCh1N;
        private LVEmsChopper.QState chopperCh2P;
        private LVEmsChopper.QState chopperCh2N;
        private LVEmsChopper.QState chopperCh3P;
        private LVEmsChopper.QState chopperCh3N;

        private LVEmsChopper.ReferenceInputEnum chopperRefInput;

        private float chopperSpeedCommand;

        private LVEmsChopper.PulleyRatio chopperPulleyRatio;

        private LVEmsChopper.FeedbackEnum chopperFeedback;

        private LVEmsChopper.RotationEnum chopperRotation;

        private int chopperPeakOutputVoltage = 85;

        /// <summary>
        /// Read as a percentage when the reference input is Set, so the default of 100 gives full
        /// scale in bytes 19-20; for AC_DC its sign sets the direction bit.
        /// </summary>
        private float chopperRef = 100;

        private int chopperCutOffFreq = 1000;

        private float chopperCurrentLimit = 15;

        private float chopperKp = 2;

        private float chopperKi = 100;

        /// <summary>
        /// Full-scale feedback factor; it scales bytes 19-20 and divides the ramps for AC_AC and
        /// AC_DC.
        /// </summary>
        private float chopperFbMax = 1;

        private float chopperCurrentCmd;

        /// <summary>
        /// Zero turns the ramp off (frame byte 0); any other value is encoded on a logarithmic
        /// scale.
        /// </summary>
        private float chopperAccelerationRamp = 3;

        private float chopperDecelerationRamp = 3;

        private int chopperDCBusCutOffFreq = 1000;

        private float chopperCurrentControlKp = 1;

        private float chopperCurrentControlKi = 250;

        /// <summary>
        /// Picks the 4 A or 40 A full scale for the ServoCurrent limit and current command.
        /// </summary>
        private LVEmsChopper.FeedbackRange chopperFeedbackRange = LVEmsChopper.FeedbackRange.FortyAmp;

        /// <summary>
        /// Tags this controller as the chopper instrument and keeps the receiver that every command
        /// is queued on.
        /// </summary>
        public LVChopperController(LVAcqEmsDaiDataReceiver dr)
        {
            instrument = LVEmsGlobal.Instrument.Chopper;
            dataReceiver = dr;
        }

        /// <summary>
        /// Registers this controller with the receiver before queueing the open command, so the
        /// receiver knows this controller before any answer comes.
        /// </summary>
        public bool OpenChoppers()
        {
            dataReceiver.SetChopperController(this);
            chopperOpened = true;
            LVEmsCommand tmpCommand = new LVEmsCommand();
            tmpCommand.name = LVEmsGlobal.Commands.OpenCmd;
            tmpCommand.command = new Byte[1];
            tmpCommand.command[0] = 0x00; //Chopper module
            tmpCommand.length = 0;
            tmpCommand.module = LVEmsGlobal.Module._9063;
            return dataReceiver.AddCommand9063(tmpCommand, LVEmsGlobal.PoolAdding.Immediate);
        }

        /// <summary>
        /// Clears the opened flag first and sends a close command with no length; it does not
        /// unregister the controller from the receiver.
        /// </summary>
        public bool CloseChoppers()
        {
            chopperOpened = false;
            LVEmsCommand tmpCommand = new LVEmsCommand();
            tmpCommand.name = LVEmsGlobal.Commands.CloseCmd;
            tmpCommand.command = new Byte[1];
            tmpCommand.command[0] = 0x01; //Chopper module
            tmpCommand.length = 0;
            tmpCommand.module = LVEmsGlobal.Module._9063;
            return dataReceiver.AddCommand9063(tmpCommand, LVEmsGlobal.PoolAdding.Immediate);
        }

        /// <summary>
        /// Set the type before type-dependent values: SetChopperVoltage checks the type at call
        /// time, and SetInitControl reads it for most frame fields.
        /// </summary>
        public void SetChopperType(LVEmsChopper.FunctionType type)
        {
            chopperType = type;
            SetInitControl();
        }

        public LVEmsChopper.FunctionType GetChopperType()
        {
            return chopperType;
        }

        public void SetChopperSwitchingFrequency(float frequency)
        {
            chopperSwitchingFrequency = frequency;

            SetInitControl();
        }

        public void SetChopperDutyCycle(float dutyCycle)
        {
            chopperDutyCycle = dutyCycle;
            SetInitControl();
        }

        public RaltaLia.GarmeTec.PrivoTia.LVEmsChopper.FrequencyControlEnum GetChopperFrequencyControl()
        {
            return chopperFrequencyControl;
        }

        public void SetChopperFrequencyControl(LVEmsChopper.FrequencyControlEnum frequencyControl)
        {
            chopperFrequencyControl = frequencyControl;
            SetInitControl();
        }

        public void SetChopperFrequency(float frequency)
        {
            chopperFreq = frequency;
            SetInitControl();
        }

        public RaltaLia.GarmeTec.PrivoTia.LVEmsChopper.VoltageControlEnum GetChopperVoltageControl()
        {
            return chopperVoltageControl;
        }

        public void SetChopperVoltageControl(LVEmsChopper.VoltageControlEnum voltageControl)
        {
            chopperVoltageControl = voltageControl;
            SetInitControl();
        }

        /// <summary>
        /// For DC_AC, values above 100 are passed through the SaturateSine curve; every other type,
        /// and DC_AC up to 100, stores the value as given.
        /// </summary>
        public void SetChopperVoltage(float voltage)
        {
            switch (chopperType)
            {
                case LVEmsChopper.FunctionType.DC_AC:
                    // The voltage is truncated to an int first; for 110 the curve gives about
                    // 118.1, stored as 118, and at 100 it gives about 99.6, so the two branches
                    // almost meet.
                    if (voltage > 100)
                    {
                        chopperVoltage = (float)SaturateSine((int)voltage);
                    }
                    else
                    {
                        chopperVoltage = voltage;
                    }
                    break;
                default:
                    chopperVoltage = voltage;
                    break;
            }
            SetInitControl();
        }

        public void SetChopperKneeVoltage(float voltage)
        {
            chopperKneeVoltage = voltage;
            SetInitControl();
        }

        public void SetChopperKneeFrequency(float frequency)
        {
            chopperKneeFrequency = frequency;
            SetInitControl();
        }

        public void SetChopperModulationType(LVEmsChopper.ModulationTypeEnum modulationType)
        {
            chopperModulationType = modulationType;
            SetInitControl();
        }

        public void SetChopperOutput1P(LVEmsChopper.QState ch1P)
        {
            chopperCh1P = ch1P;
            SetInitControl();
        }

        public void SetChopperOutput1N(LVEmsChopper.QState ch1N)
        {
            chopperCh1N = ch1N;
            SetInitControl();
        }

        public void SetChopperOutput2P(LVEmsChopper.QState ch2P)
        {
            chopperCh2P = ch2P;
            SetInitControl();
        }

        public void SetChopperOutput2N(LVEmsChopper.QState ch2N)
        {
            chopperCh2N = ch2N;
            SetInitControl();
        }

        public void SetChopperOutput3P(LVEmsChopper.QState ch3P)
        {
            chopperCh3P = ch3P;
            SetInitControl();
        }

        public void SetChopperOutput3N(LVEmsChopper.QState ch3N)
        {
            chopperCh3N = ch3N;
            SetInitControl();
        }

        public void SetChopperPower(bool power)
        {
            chopperPower = power;
            SetInitControl();
        }

        public bool GetChopperPower()
        {
            return chopperPower;
        }

        public bool ChopperOpened
        {
            get { return chopperOpened; }
        }

        public void SetChopperRefInput(LVEmsChopper.ReferenceInputEnum refInput)
        {
            chopperRefInput = refInput;
            SetInitControl();
        }

        public LVEmsChopper.ReferenceInputEnum GetChopperRefInput()
        {
            return chopperRefInput;
        }

        public void SetChopperReference(float reference)
        {
            chopperRef = reference;
            SetInitControl();
        }

        #region Not the first speed control                  

        public void SetChopperSpeedCommand(float speedCommand)
        {
            chopperSpeedCommand = speedCommand;
            SetInitControl();
        }

        public void SetChopperPulleyRatio(LVEmsChopper.PulleyRatio value)
        {
            chopperPulleyRatio = value;
            SetInitControl();
        }

        public void SetChopperFC(int fc)
        {
            chopperCutOffFreq = fc;
            SetInitControl();
        }

        public void SetChopperCurrentLimit(float value)
        {
            chopperCurrentLimit = value;
            SetInitControl();
        }

        public void SetChopperKp(float kp)
        {
            chopperKp = kp;
            SetInitControl();
        }

        public void SetChopperKi(float ki)
        {
            chopperKi = ki;
            SetInitControl();
        }

        public void SetChopperCurrentControlKp(float value)
        {
            chopperCurrentControlKp = value;
            SetInitControl();
        }

        public void SetChopperCurrentControlKi(float value)
        {
            chopperCurrentControlKi = value;
            SetInitControl();
        }

        public void SetChopperFeedbackRange(LVEmsChopper.FeedbackRange value)
        {
            chopperFeedbackRange = value;
            SetInitControl();
        }                



        public void SetChopperFeedback(LVEmsChopper.FeedbackEnum feedback)
        {
            chopperFeedback = feedback;
            SetInitControl();
        }

        public LVEmsChopper.FeedbackEnum GetChopperFeedback()
        {
            return chopperFeedback;
        }

        public void SetChopperFeedbackMax(float fbMax)
        {
            chopperFbMax = fbMax;
            SetInitControl();
        }

        public void SetChopperAccelerationRamp(float ramp)
        {
            chopperAccelerationRamp = ramp;
            SetInitControl();
        }

        public void SetChopperDecelerationRamp(float ramp)
        {
            chopperDecelerationRamp = ramp;
            SetInitControl();
        }

        public void SetChopperRotation(LVEmsChopper.RotationEnum rotation)
        {
            chopperRotation = rotation;
            SetInitControl();
        }

        public void SetChopperCurrentCmd(float value)
        {
            chopperCurrentCmd = value;
            SetInitControl();
        }

        public void SetChopperPeakOutputVoltage(int voltage)
        {
            chopperPeakOutputVoltage = voltage;
            SetInitControl();
        }

        public void SetChopperDCBusCutOffFreq(int value)
        {
            chopperDCBusCutOffFreq = value;
            SetInitControl();
        }
        #endregion
        #region Maintenance

        /// <summary>
        /// Public entry for a status poll; the bool result of the queueing is discarded.
        /// </summary>
        public void RefreshChopper()
        {
            AskChopperData();
        }

        /// <summary>
        /// Sends an empty status request that expects 13 bytes back, added with OnAnswer instead of
        /// Immediate.
        /// </summary>
        private bool AskChopperData()
        {
            LVEmsCommand tmpCommand = new LVEmsCommand();
            tmpCommand.name = LVEmsGlobal.Commands.ChopperStatus;
            tmpCommand.command = new Byte[0];
            tmpCommand.length = (Byte)13;
            tmpCommand.module = LVEmsGlobal.Module._9063;
            return dataReceiver.AddCommand9063(tmpCommand, LVEmsGlobal.PoolAdding.OnAnswer);
        }

        /// <summary>
        /// Reads big-endian unsigned 16-bit pairs: data[2i] is the high byte, so 0x01, 0x2C gives
        /// 300. The data array must hold at least twice as many bytes as realData has entries.
        /// </summary>
        public void ConvertData(Byte[] data, float[] realData)
        {
            for (int i = 0; i < realData.GetLength(0); i++)
            {
                realData[i] = data[i * 2] * 256 + data[i * 2 + 1];
            }
        }
        #endregion

        /// <summary>
        /// Builds the whole control frame from every field and queues it with Immediate; the result
        /// is the receiver's bool. Most 16-bit values go out through Utils.ConvertFloatInTwoBytes
        /// as a pair of frame bytes.
        /// </summary>
        public bool SetInitControl()
        {
            float tmpFloat, k, tmpTan;
            byte withRamp = 0;

            // Byte 1 holds output 1: P in bits 3-2 and N in bits 1-0.
            initCtrl[0] = (byte)chopperType;
            initCtrl[1] = (byte)(GetQState(chopperCh1P) * 4);
            initCtrl[1] |= GetQState(chopperCh1N);
            // Byte 2 holds outputs 2 and 3, two bits each: 2P in bits 7-6, 2N in 5-4, 3P in 3-2,
            // 3N in 1-0.
            initCtrl[2] = (byte)(GetQState(chopperCh2P) * 64);
            initCtrl[2] |= (byte)(GetQState(chopperCh2N) * 16);
            initCtrl[2] |= (byte)(GetQState(chopperCh3P) * 4);
            initCtrl[2] |= GetQState(chopperCh3N);
            // The AC network index plus one goes from bit 5 up, so index 0 gives 0x20; bit 1 and
            // bit 0 are added after it and do not overlap it.
            initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1) * 0x20);
            // Bit 1 is set for an analog or PotA reference input, or when frequency control is
            // Set.
            if (chopperRefInput == LVEmsChopper.ReferenceInputEnum.AnalogInput || chopperRefInput == LVEmsChopper.ReferenceInputEnum.PotA || chopperFrequencyControl == LVEmsChopper.FrequencyControlEnum.Set)
            {
                initCtrl[3] += 0x02;
            }
            initCtrl[3] += (byte)(chopperPower ? 0x01 : 0x00);
            initCtrl[4] = 0;
            // Bit 0 is the direction. For AC_DC it follows the sign of the reference; for other
            // types it is set by Counterclockwise, or by Reversible with a negative frequency.
            if (chopperType == LVEmsChopper.FunctionType.AC_DC)
            {
                if (chopperRef < 0)
                {
                    initCtrl[4] += 0x01;
                }
            }
            else
            {
                if (chopperRotation == LVEmsChopper.RotationEnum.Counterclockwise || (chopperRotation == LVEmsChopper.RotationEnum.Reversible && chopperFreq < 0))
                {
                    initCtrl[4] += 0x01;
                }
            }
            // Bit 1 means pulley ratio Two for the servo types and bipolar modulation for all
            // others; bit 2 means voltage control is Set.
            if(chopperType == LVEmsChopper.FunctionType.Servo || chopperType == LVEmsChopper.FunctionType.ServoCurrent)
            {
                if (chopperPulleyRatio == LVEmsChopper.PulleyRatio.Two)
                {
                    initCtrl[4] += 0x02;
                }
            }
            else
            {
                if (chopperModulationType == LVEmsChopper.ModulationTypeEnum.Bipolar)
                {
                    initCtrl[4] += 0x02;
                }
            }
            if (chopperVoltageControl == LVEmsChopper.VoltageControlEnum.Set)
            {
                initCtrl[4] += 0x04;
            }

            // Feedback selection is ORed in from bit 5 up.
            initCtrl[4] |= (byte)(((uint)chopperFeedback) * 0x20);

            int Th = 0, Tb = 0;
            // Switching period in 72 MHz ticks, rounded; 1000 Hz gives 72000, which does not fit
            // in 16 bits, so Factorize splits it into Th and Tb.
            int period = (int)(72000000f / chopperSwitchingFrequency + 0.5);
            Factorize(period, ref Th, ref Tb);
            // The smaller of the two goes in Th, which is sent minus one in bytes 5-6; Tb is sent
            // in bytes 7-8, high byte first. Both are cut to 16 bits.
            if (Tb < Th)
            {
                int tmp = Th;
                Th = Tb;
                Tb = tmp;
            }
            Th -= 1;
            initCtrl[5] = (byte)(Th >> 8);
            initCtrl[6] = (byte)(Th & 0xff);
            initCtrl[7] = (byte)(Tb >> 8);
            initCtrl[8] = (byte)(Tb & 0xff);

            switch (chopperType)
            {
                case LVEmsChopper.FunctionType.ThreePhaseInverter:
                case LVEmsChopper.FunctionType.DC_AC:
                    // Voltage percent of half of Tb: 50 percent with Tb 1000 gives 250.
                    tmpFloat = chopperVoltage / 100 * Tb / 2;
                    break;
                case LVEmsChopper.FunctionType.Servo:
                case LVEmsChopper.FunctionType.ServoCurrent:
                    // Speed command offset by 2500; with pulley ratio One it is halved first, so
                    // 1000 gives 3000.
                    if (chopperPulleyRatio == LVEmsChopper.PulleyRatio.Two)
                    {
                        tmpFloat = chopperSpeedCommand + 2500;
                    }
                    else
                    {
                        tmpFloat = chopperSpeedCommand / 2 + 2500;
                    }
                    break;
                default:
                    tmpFloat = chopperDutyCycle;
                    break;
            }
            Utils.ConvertFloatInTwoBytes(tmpFloat, ref initCtrl[9], ref initCtrl[10]);

            // Magnitude in tenths of a hertz: 60 Hz or -60 Hz both give 600.
            tmpFloat = (float)Math.Abs(chopperFreq) * 10;
            Utils.ConvertFloatInTwoBytes(tmpFloat, ref initCtrl[11], ref initCtrl[12]);


            // Only the low byte of the ramp goes into the frame; the high byte goes into withRamp
            // and is not used.
            if (chopperAccelerationRamp == 0)
            {
                initCtrl[13] = 0;
            }
            else
            {
                if (chopperType == LVEmsChopper.FunctionType.AC_AC || chopperType == LVEmsChopper.FunctionType.AC_DC)
                {
                    // Log base 1.0274595 of the ramp plus 85: a ramp of 3 gives about 40.56 + 85 =
                    // 125.56 before conversion. For AC_AC and AC_DC the ramp is divided by
                    // chopperFbMax first.
                    tmpFloat = (float)((Math.Log(chopperAccelerationRamp / chopperFbMax) / Math.Log(1.0274595)) + 85);
                }
                else
                {
                    tmpFloat = (float)((Math.Log(chopperAccelerationRamp) / Math.Log(1.0274595)) + 85);
                }
                Utils.ConvertFloatInTwoBytes(tmpFloat, ref withRamp, ref initCtrl[13]);
            }

            if (chopperDecelerationRamp == 0)
            {
                initCtrl[14] = 0;
            }
            else
            {
                if (chopperType == LVEmsChopper.FunctionType.AC_AC || chopperType == LVEmsChopper.FunctionType.AC_DC)
                {
                    tmpFloat = (float)((Math.Log(chopperDecelerationRamp/chopperFbMax) / Math.Log(1.0274595)) + 85);
                }
                else
                {
                    tmpFloat = (float)((Math.Log(chopperDecelerationRamp) / Math.Log(1.0274595)) + 85);
                }
                Utils.ConvertFloatInTwoBytes(tmpFloat, ref withRamp, ref initCtrl[14]);
            }

            // Bytes 15-18 are shared: ServoCurrent sends its current loop gains there, other types
            // send knee voltage and knee frequency times 10.
            if (chopperType == LVEmsChopper.FunctionType.ServoCurrent)
            {
                // Gain in fixed point where 512 stands for 1.0, so the default Kp of 1 gives 512.
                tmpFloat = chopperCurrentControlKp * 512;
            }
            else
            {
                tmpFloat = chopperKneeVoltage;
            }
            Utils.ConvertFloatInTwoBytes(tmpFloat, ref initCtrl[15], ref initCtrl[16]);

            if (chopperType == LVEmsChopper.FunctionType.ServoCurrent)
            {
                // Integral gain as a fraction of 10000 on a 32767 scale: the default 250 gives
                // about 819.2.
                tmpFloat = chopperCurrentControlKi / 10000 * 32767;
            }
            else
            {
                tmpFloat = chopperKneeFrequency * 10;
            }
            Utils.ConvertFloatInTwoBytes(tmpFloat, ref initCtrl[17], ref initCtrl[18]);

            // Bytes 19-20 hold a limit on a 32767 full scale: the ServoCurrent current limit over
            // 4 A or 40 A (the defaults 15 and FortyAmp give about 12287.6), the Set reference as
            // a percent, or fbMax alone.
            if (chopperType == LVEmsChopper.FunctionType.ServoCurrent)
            {
                if (chopperFeedbackRange == LVEmsChopper.FeedbackRange.FourAmp)
                {
                    tmpFloat = chopperCurrentLimit / 4 * 32767;
                }
                else
                {
                    tmpFloat = chopperCurrentLimit / 40 * 32767;
                }
            }
            else if(chopperRefInput == LVEmsChopper.ReferenceInputEnum.Set)
            {
                tmpFloat = Math.Abs(chopperRef) * chopperFbMax * 327.67f;
            }
            else
            {
                tmpFloat = chopperFbMax * 32767;
            }
            Utils.ConvertFloatInTwoBytes(tmpFloat, ref initCtrl[19], ref initCtrl[20]);

            // Filter coefficient from the cut-off frequency at a 10000 rate: w = 2π·fc/10000, k =
            // 1/tan(w/2), value = (1-k)/(1+k)·10000 + 10000.
            tmpFloat = 6.2831855f * chopperCutOffFreq / 10000;
            tmpTan = (float)Math.Tan(0.5f * tmpFloat);
            k = 1 / tmpTan;
            // For the default fc of 1000: tan(0.314) is about 0.325, k is about 3.078, and the
            // ratio is about -0.5095, which gives about 4905. The added 10000 keeps the value
            // positive while k stays positive.
            tmpFloat = (float)(((1 - k) / (1 + k) * 10000) + 10000);
            Utils.ConvertFloatInTwoBytes(tmpFloat, ref initCtrl[21], ref initCtrl[22]);

            // Same 512-per-unit scale as above: the default Kp of 2 gives 1024.
            tmpFloat = chopperKp * 512;
            Utils.ConvertFloatInTwoBytes(tmpFloat, ref initCtrl[23], ref initCtrl[24]);

            // The default Ki of 100 gives about 327.67.
            tmpFloat = chopperKi / 10000 * 32767;
            Utils.ConvertFloatInTwoBytes(tmpFloat, ref initCtrl[25], ref initCtrl[26]);

            // Maps the current command onto 0 to 65535 with zero at the midpoint: 0 A gives
            // 32767.5, and 40 A on FortyAmp gives 65535. For other types, tmpFloat still holds the
            // integral-gain value from the step before.
            if (chopperType == LVEmsChopper.FunctionType.ServoCurrent)
            {
                if (chopperFeedbackRange == LVEmsChopper.FeedbackRange.FourAmp)
                {
                    tmpFloat = (chopperCurrentCmd / 8 + 0.5f) * 65535;
                }
                else
                {
                    tmpFloat = (chopperCurrentCmd / 80 + 0.5f) * 65535;
                }
            }
            Utils.ConvertFloatInTwoBytes(tmpFloat, ref initCtrl[27], ref initCtrl[28]);

            // The command's payload is initCtrl itself, so the frame sent is the buffer as filled
            // above; a length of 0 is given, as for the open and close commands.
            LVEmsCommand tmpCommand = new LVEmsCommand();
            tmpCommand.name = LVEmsGlobal.Commands.ChopperInitControl;
            tmpCommand.command = initCtrl;
            tmpCommand.length = 0;
            tmpCommand.module = LVEmsGlobal.Module._9063;
            return dataReceiver.AddCommand9063(tmpCommand, LVEmsGlobal.PoolAdding.Immediate);
        }

        /// <summary>
        /// Cubic fit used for DC_AC voltages above 100; the result is truncated to an int.
        /// </summary>
        private int SaturateSine(int x)
        {
            int tmp;
            //Fit a third order curve to the data
            tmp = (int)(0.0061774 * Math.Pow(x, 3) - 1.8737 * Math.Pow(x, 2) + 190.86 * x - 6426.8);
            return tmp;
        }

        public void GetFeedForwardData(float[] realData)
        {
        }

        /// <summary>
        /// Any state not listed here falls through to 0, the same code as Low.
        /// </summary>
        private byte GetQState(LVEmsChopper.QState qState)
        {
            switch (qState)
            {
                case LVEmsChopper.QState.Low:
                    return 0x00;
                case LVEmsChopper.QState.High:
                    return 0x01;
                case LVEmsChopper.QState.Switching1:
                case LVEmsChopper.QState.Switching2:
                case LVEmsChopper.QState.Switching3:
                    return 0x02;
            }
            return 0x00;
        }
    }
}
