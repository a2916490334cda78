/*
 * Builds the configuration and control commands for a chopper instrument on module 9063 and queues
 * them on the data receiver given to the constructor. Each setter stores one parameter in a field
 * and then calls SetInitControl, which re-encodes every field into the initCtrl byte buffer and
 * queues it with PoolAdding.Always, so any single change resends the whole configuration.
 * OpenChoppers registers this controller with the receiver and queues an open command, and
 * CloseChoppers queues a close command. RefreshChopper queues a 13-value data request, and
 * ConvertData turns the big-endian byte pairs of a response into floats.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using RaltaLia.GarmeTec.PrivoTia;
using static RaltaLia.GarmeTec.PrivoTia.LVEmsChopper;


namespace RaltaLia.GarmeTec.Acq
{
    class LVChopperController : LVEmsInstrumentController
    {
        /// <summary>
        /// Every command method dereferences dataReceiver, so the receiver passed here has to be
        /// non-null.
        /// </summary>
        public LVChopperController(LVAcqEmsDaiDataReceiver dr) : base()
        {
            instrument = LVEmsGlobal.Instrument.Chopper;
            dataReceiver = dr;
        }

        /// <summary>
        /// Set before the command is queued, so ChopperOpened reports true even when AddCommand9063
        /// returns false.
        /// </summary>
        bool chopperOpened = false;
        public bool OpenChoppers()
        {
            // Registration is repeated on every open and happens before the open command is
            // queued.
            dataReceiver.SetChopperController(this);
            chopperOpened = true;

            LVEmsCommand commandHandler = new LVEmsCommand();
            commandHandler.name = LVEmsGlobal.Commands.OpenChopper;
            commandHandler.command = new byte[1];
            commandHandler.command[0] = 0x00;
            // Going by the 13-response request in AskChopperData, length counts expected response
            // values, so open expects none; the one payload byte 0x00 selects open, and
            // CloseChoppers sends 0x01 instead.
            commandHandler.length = 0;
            commandHandler.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(commandHandler, LVEmsGlobal.PoolAdding.Always);
        }

        public bool CloseChoppers()
        {
            chopperOpened = false;

            LVEmsCommand commandHandler = new LVEmsCommand();
            commandHandler.name = LVEmsGlobal.Commands.CloseChopper;
            commandHandler.command = new byte[1];
            commandHandler.command[0] = 0x01;
            commandHandler.length = 0;
            commandHandler.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(commandHandler, LVEmsGlobal.PoolAdding.Always);
        }


        /// <summary>
        /// The type picks which field goes into several initCtrl slots, so changing it also
        /// triggers a full re-encode.
        /// </summary>
        FunctionType chopperType = FunctionType.BuckBoostChopper;
        public void SetChopperType(FunctionType type)
        {
            chopperType = type;
            SetInitControl();
        }
        public FunctionType GetChopperType()
        {
            return chopperType;
        }

        float chopperSwitchingFrequency = 1000; // Switching frequency in Hz
        public void SetChopperSwitchingFrequency(float frequency)
        {
            chopperSwitchingFrequency = frequency;
            SetInitControl();
        }

        /// <summary>
        /// Duty cycle is only encoded for types that reach the default branch of the switch in
        /// SetInitControl, meaning neither PWM nor DC motor drive.
        /// </summary>
        public void SetChopperDutyCycle(float dutyCycle)
        {
            chopperDutyCycle = dutyCycle;
            SetInitControl();
        }

        float chopperFreq;
        FrequencyControlEnum chopperFrequencyControl;
        public FrequencyControlEnum GetChopperFrequencyControl()
        {
            return chopperFrequencyControl;
        }
        public void SetChopperFrequencyControl(FrequencyControlEnum frequencyControl)
        {
            chopperFrequencyControl = frequencyControl;
            SetInitControl();
        }
        /// <summary>
        /// The sign only sets the direction bit when rotation is FwdRev; the magnitude times 10
        /// goes to bytes 11-12, so -37.5 sends 375 with bit 0 of byte 4 set (except for
        /// FeedbackBuckChopper).
        /// </summary>
        public void SetChopperFrequency(float frequency) // frequency going from -100 to 100
        {
            chopperFreq = frequency;
            SetInitControl();
        }


        float chopperDutyCycle;
        int chopperPeakOutputVoltage = 85; // Peak output voltage
        float chopperVoltage;
        VoltageControlEnum chopperVoltageControl;
        public VoltageControlEnum GetChopperVoltageControl()
        {
            return chopperVoltageControl;
        }
        public void SetChopperVoltageControl(VoltageControlEnum voltageControl)
        {
            chopperVoltageControl = voltageControl;
            SetInitControl();
        }
        /// <summary>
        /// Only ThreePhasePWM values above 100 pass through SaturateSine, after truncation to int,
        /// so 120 becomes 169; values at or below 100, including negatives, are stored unchanged.
        /// </summary>
        public void SetChopperVoltage(float voltage) // voltage given in percentage from -100 to 100
        {
            if (chopperType == FunctionType.ThreePhasePWM)
            {
                if (voltage > 100)
                {
                    chopperVoltage = SaturateSine((int)voltage); // Follow formula
                }
                else
                {
                    chopperVoltage = voltage;
                }
            }
            else
            {
                chopperVoltage = voltage;
            }

            SetInitControl();
        }


        float chopperKneeVoltage; // in percentage
        public void SetChopperKneeVoltage(float voltage)
        {
            chopperKneeVoltage = voltage;
            SetInitControl();
        }

        float chopperKneeFrequency; // In hertz
        public void SetChopperKneeFrequency(float frequency)
        {
            chopperKneeFrequency = frequency;
            SetInitControl();
        }

        ModulationTypeEnum chopperModulationType;
        public void SetChopperModulationType(ModulationTypeEnum modulationType)
        {
            chopperModulationType = modulationType;
            SetInitControl();
        }

        QState chopperCh1P;
        public void SetChopperOutput1P(QState ch1P)
        {
            chopperCh1P = ch1P;
            SetInitControl();
        }

        QState chopperCh1N;
        public void SetChopperOutput1N(QState ch1N)
        {
            chopperCh1N = ch1N;
            SetInitControl();
        }

        QState chopperCh2P;
        public void SetChopperOutput2P(QState ch2P)
        {
            chopperCh2P = ch2P;
            SetInitControl();
        }

        QState chopperCh2N;
        public void SetChopperOutput2N(QState ch2N)
        {
            chopperCh2N = ch2N;
            SetInitControl();
        }

        QState chopperCh3P;
        public void SetChopperOutput3P(QState ch3P)
        {
            chopperCh3P = ch3P;
            SetInitControl();
        }

        QState chopperCh3N;
        public void SetChopperOutput3N(QState ch3N)
        {
            chopperCh3N = ch3N;
            SetInitControl();
        }

        bool chopperPower;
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

        ReferenceInputEnum chopperRefInput;
        public void SetChopperRefInput(ReferenceInputEnum refInput)
        {
            chopperRefInput = refInput;
            SetInitControl();
        }
        public ReferenceInputEnum GetChopperRefInput()
        {
            return chopperRefInput;
        }

        /// <summary>
        /// For FeedbackBuckChopper the sign of this value sets the direction bit, and with
        /// reference input enum value 0 its magnitude is scaled into bytes 19-20.
        /// </summary>
        float chopperRef = 100;
        public void SetChopperReference(float reference)
        {
            chopperRef = reference;
            SetInitControl();
        }

        float chopperSpeedCommand;
        public void SetChopperSpeedCommand(float speedCommand)
        {
            chopperSpeedCommand = speedCommand;
            SetInitControl();
        }

        /// <summary>
        /// For DC motor types, enum value 0 halves the speed command before the 2500 offset, and
        /// _24_24 sets bit 1 of byte 4.
        /// </summary>
        PulleyRatio chopperPulleyRatio;
        public void SetChopperPulleyRatio(PulleyRatio value)
        {
            chopperPulleyRatio = value;
            SetInitControl();
        }

        /// <summary>
        /// Turned into a filter coefficient for bytes 21-22 in SetInitControl.
        /// </summary>
        int chopperCutOffFreq = 1000;
        public void SetChopperFC(int fc)
        {
            chopperCutOffFreq = fc;
            SetInitControl();
        }

        /// <summary>
        /// Scaled against a full scale of 4 or 40 depending on whether the feedback range enum
        /// value is 0; only DCMotorDrive uses it.
        /// </summary>
        float chopperCurrentLimit = 15.0f; // in Amp
        public void SetChopperCurrentLimit(float value)
        {
            chopperCurrentLimit = value;
            SetInitControl();
        }

        float chopperKp = 2;
        public void SetChopperKp(float kp)
        {
            chopperKp = kp;
            SetInitControl();
        }

        float chopperKi = 100;
        public void SetChopperKi(float ki)
        {
            chopperKi = ki;
            SetInitControl();
        }


        float chopperCurrentControlKp = 1.0f;
        public void SetChopperCurrentControlKp(float value)
        {
            chopperCurrentControlKp = value;
            SetInitControl();
        }

        float chopperCurrentControlKi = 250.0f;
        public void SetChopperCurrentControlKi(float value)
        {
            chopperCurrentControlKi = value;
            SetInitControl();
        }


        FeedbackRange chopperFeedbackRange = FeedbackRange.Range40;
        public void SetChopperFeedbackRange(FeedbackRange value)
        {
            chopperFeedbackRange = value;
            SetInitControl();
        }


        FeedbackEnum chopperFeedback;
        public void SetChopperFeedback(FeedbackEnum feedback)
        {
            chopperFeedback = feedback;
            SetInitControl();
        }
        public FeedbackEnum GetChopperFeedback()
        {
            return chopperFeedback;
        }

        /// <summary>
        /// Divides both ramps for the two feedback chopper types and scales the reference in bytes
        /// 19-20.
        /// </summary>
        float chopperFbMax = 1;
        public void SetChopperFeedbackMax(float fbMax)
        {
            chopperFbMax = fbMax;
            SetInitControl();
        }

        /// <summary>
        /// A ramp of 0 is sent as 0; any other value is encoded logarithmically into byte 13.
        /// </summary>
        float chopperAccelerationRamp = 3.0f;
        public void SetChopperAccelerationRamp(float ramp)
        {
            chopperAccelerationRamp = ramp;
            SetInitControl();
        }

        float chopperDecelerationRamp = 3.0f;
        public void SetChopperDecelerationRamp(float ramp)
        {
            chopperDecelerationRamp = ramp;
            SetInitControl();
        }

        RotationEnum chopperRotation;
        public void SetChopperRotation(RotationEnum rotation)
        {
            chopperRotation = rotation;
            SetInitControl();
        }

        float chopperCurrentCmd = 0.0f;
        public void SetChopperCurrentCmd(float value)
        {
            chopperCurrentCmd = value; // in per cent
            SetInitControl();
        }

        public void SetChopperPeakOutputVoltage(int voltage)
        {
            chopperPeakOutputVoltage = voltage;
            SetInitControl();
        }

        int chopperDCBusCutOffFreq = 1000;
        public void SetChopperDCBusCutOffFreq(int value)
        {
            chopperDCBusCutOffFreq = value; // in Hertz
            SetInitControl();
        }


        public void RefreshChopper()
        {
            AskChopperData();
        }


        /// <summary>
        /// Unlike the configuration commands, which use Always, this request is queued with
        /// IfNotAdded; RefreshChopper discards the result.
        /// </summary>
        bool AskChopperData()
        {
            LVEmsCommand commandHandler = new LVEmsCommand();
            commandHandler.name = LVEmsGlobal.Commands.AskChopperData;
            commandHandler.command = new byte[0];
            commandHandler.length = 13; // 13 real responses
            commandHandler.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(commandHandler, LVEmsGlobal.PoolAdding.IfNotAdded);
        }


        /// <summary>
        /// realData's length drives the loop, so data needs at least twice as many bytes; each
        /// value is high byte * 256 + low byte, for example 0x01, 0x2C gives 300, in the range 0 to
        /// 65535.
        /// </summary>
        public void ConvertData(byte[] data, float[] realData)
        {
            for (int i = 0; i < realData.GetLength(0); i++)
            {
                realData[i] = data[i * 2] * 256 + data[i * 2 + 1];
            }
        }

        // SETTERS

        public bool SetInitControl()
        {
            // Receives the high byte of each ramp value, which is then discarded, so only the low
            // byte reaches bytes 13 and 14.
            byte dummyValue = 0;
            initCtrl[0] = (byte)chopperType;

            // Q STATE
            initCtrl[1] = (byte)(GetQState(chopperCh1P) * 0x04);
            // Byte 1 holds channel 1: the P state in bits 2-3 (times 4) and the N state in bits
            // 0-1; GetQState never exceeds 2, so the fields cannot overlap.
            initCtrl[1] |= GetQState(chopperCh1N);
            // Byte 2 packs four two-bit states: 2P in bits 6-7, 2N in bits 4-5, 3P in bits 2-3 and
            // 3N in bits 0-1.
            initCtrl[2] = (byte)(GetQState(chopperCh2P) * 0x040);
            initCtrl[2] |= (byte)(GetQState(chopperCh2N) * 0x010);
            initCtrl[2] |= (byte)(GetQState(chopperCh3P) * 0x04);
            initCtrl[2] |= GetQState(chopperCh3N);

            // Byte 3 holds the AC network enum plus one from bit 5 upward, bit 1 when AI1 drives
            // the reference or frequency, and bit 0 for power. Network value 1 with AI1 and power
            // gives 0x40 + 0x02 + 0x01 = 0x43; the additions touch distinct bits, so they act as
            // ORs.
            initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1) * 0x20);
            if (chopperRefInput == ReferenceInputEnum.AI1 || chopperRefInput == ReferenceInputEnum.AI1Full || chopperFrequencyControl == FrequencyControlEnum.AI1)
            {
                initCtrl[3] += 0x02;
            }
            initCtrl[3] += (chopperPower == true) ? (byte)0x01 : (byte)0x00;


            // Byte 4 flags: bit 0 direction, bit 1 pulley ratio or space vector, bit 2 voltage
            // from AI2, and the feedback enum from bit 5 upward.
            initCtrl[4] = 0x00;
            if (chopperType == FunctionType.FeedbackBuckChopper)
            {
                if (chopperRef < 0)
                    initCtrl[4] += 0x01;
			}
			else
			{
                if (chopperRotation == RotationEnum.Rev || (chopperRotation == RotationEnum.FwdRev && chopperFreq < 0))
                    initCtrl[4] += 0x01;
			}

            

            if (chopperType == FunctionType.DCMotorDriveWithoutCC || chopperType == FunctionType.DCMotorDrive)
            {
                if (chopperPulleyRatio == PulleyRatio._24_24)
                    initCtrl[4] += 0x02;
            }
            else
            {
                if (chopperModulationType == ModulationTypeEnum.SpaceVector)
                    initCtrl[4] += 0x02;
            }


            if (chopperVoltageControl == VoltageControlEnum.AI2)
                initCtrl[4] += 0x04;

            initCtrl[4] |= (byte)((int)chopperFeedback * 0x20);

            int K = 0;
            int Kr = 0;
            // Rounded timer count for the switching frequency, 72000000 / 1000 Hz = 72000.
            // Factorize fills K and Kr from it; the pair is swapped so that K is the smaller, then
            // K is decremented and both are written big-endian into bytes 5-8.
            int freqHz = (int)(72000000 / chopperSwitchingFrequency + 0.5);

            Factorize(freqHz, ref K, ref Kr);

            // IF Kr < K THEN INVERT K AND Kr
            if (Kr < K)
            {
                int temp = K;
                K = Kr;
                Kr = temp;
            }
            K -= 1;

            initCtrl[5] = (byte)(K >> 8);
            initCtrl[6] = (byte)(K & 0xFF);
            initCtrl[7] = (byte)(Kr >> 8);
            initCtrl[8] = (byte)(Kr & 0xFF);

            float value;
            switch(chopperType)
            {
                case FunctionType.SinglePhasePWM:
                case FunctionType.ThreePhasePWM:
                    // Voltage percent times half of the larger factor Kr, so 50 % with Kr = 400
                    // gives 100.
                    value = chopperVoltage / 100 * Kr / 2;
                    break;
                case FunctionType.DCMotorDriveWithoutCC:
                case FunctionType.DCMotorDrive:
                    // Pulley enum value 0 halves the speed command; both branches add the 2500
                    // offset, so a command of 0 encodes as 2500.
                    if ((int)chopperPulleyRatio == 0)
                        value = chopperSpeedCommand / 2 + 2500;
                    else
                        value = chopperSpeedCommand + 2500;
                    break;
                default:
                    value = chopperDutyCycle;
                    break;
            }
            Utils.ConvertFloatInTwoBytes(value, ref initCtrl[9], ref initCtrl[10]);

            value = Math.Abs(chopperFreq) * 10; // -100 T0+100  ====> implies the freq control interface to send only absolute value
            Utils.ConvertFloatInTwoBytes(value, ref initCtrl[11], ref initCtrl[12]);

            if (chopperAccelerationRamp == 0)
            {
                initCtrl[13] = 0;
            }
            else
            {
                // Encodes the ramp as its logarithm to base 1.0274595 plus 85, after dividing by
                // fbMax for the feedback types. A ramp of 1 gives 85, and the default 3 gives
                // about 40.56 + 85 = 125.6; ramps below 1 fall under 85.
                if (chopperType == FunctionType.FeedbackBoostChopper || chopperType == FunctionType.FeedbackBuckChopper)
                    value = (float)(Math.Log(chopperAccelerationRamp / chopperFbMax) / Math.Log(1.0274595) + 85);
                else
                    value = (float)(Math.Log(chopperAccelerationRamp) / Math.Log(1.0274595) + 85);

                Utils.ConvertFloatInTwoBytes(value, ref dummyValue, ref initCtrl[13]);
            }

            if (chopperDecelerationRamp == 0)
            {
                initCtrl[14] = 0;
            }
            else
            {
                if (chopperType == FunctionType.FeedbackBoostChopper || chopperType == FunctionType.FeedbackBuckChopper)
                    value = (float)(Math.Log(chopperDecelerationRamp / chopperFbMax) / Math.Log(1.0274595) + 85);
                else
                    value = (float)(Math.Log(chopperDecelerationRamp) / Math.Log(1.0274595) + 85);

                Utils.ConvertFloatInTwoBytes(value, ref dummyValue, ref initCtrl[14]);
            }


            // Bytes 15-18 carry the current-loop gains for DCMotorDrive (Kp times 512, Ki / 10000
            // * 32767, so the default 250 gives 819.2). Other types send the knee voltage and knee
            // frequency times 10 there instead.
            if (chopperType == FunctionType.DCMotorDrive)
                value = chopperCurrentControlKp * 512;
            else
                value = chopperKneeVoltage;

            Utils.ConvertFloatInTwoBytes(value, ref initCtrl[15], ref initCtrl[16]);


            if (chopperType == FunctionType.DCMotorDrive)
                value = (chopperCurrentControlKi / 10000) * 32767;
            else
                value = chopperKneeFrequency * 10;

            Utils.ConvertFloatInTwoBytes(value, ref initCtrl[17], ref initCtrl[18]);


            // For DCMotorDrive the current limit is a fraction of 4 or 40 times 32767; on the
            // second branch the default 15 A gives 12287.6. Otherwise, with reference input enum
            // value 0, the defaults give 100 * 1 * 327.67 = 32767, and with any other input the
            // value is fbMax * 32767.
            if (chopperType == FunctionType.DCMotorDrive)
            {
                if ((int)chopperFeedbackRange == 0)
                    value = chopperCurrentLimit / 4 * 32767;
                else
                    value = chopperCurrentLimit / 40 * 32767;
            }
            else if ((int)chopperRefInput == 0)
                value = Math.Abs(chopperRef) * chopperFbMax * 327.67f;
            else
                value = chopperFbMax * 32767;

            Utils.ConvertFloatInTwoBytes(value, ref initCtrl[19], ref initCtrl[20]);


            // For fc = 1000: wc = 0.6283, gain = 1 / tan(0.3142) = 3.078, and (1 - 3.078) / 4.078
            // * 10000 + 10000 ≈ 4905. While fc stays below 5000, gain is positive, so the ratio
            // lies between -1 and 1 and the sent value between 0 and 20000.
            float wc = 2 * 3.1415927f * chopperCutOffFreq / 10000;
            float gain = 1 / (float)Math.Tan(0.5f * wc);
            value = ((1 - gain) / (1 + gain)) * 10000 + 10000;
            Utils.ConvertFloatInTwoBytes(value, ref initCtrl[21], ref initCtrl[22]);

            // Outer loop gains use the same scaling as the current loop: the default Kp of 2 gives
            // 1024, and the default Ki of 100 gives 327.67.
            value = chopperKp * 512;
            Utils.ConvertFloatInTwoBytes(value, ref initCtrl[23], ref initCtrl[24]);

            value = (chopperKi / 10000) * 32767;
            Utils.ConvertFloatInTwoBytes(value, ref initCtrl[25], ref initCtrl[26]);

            // The current command in percent is offset to the middle of the 16-bit range, so 0
            // encodes as 32767.5; the range enum selects a divisor of 8 or 80.
            if (chopperType == FunctionType.DCMotorDrive)
            {
                if ((int)chopperFeedbackRange == 0)
                    value = ((chopperCurrentCmd / 8) + 0.5f) * 65535;
                else
                    value = ((chopperCurrentCmd / 80) + 0.5f) * 65535;
            }

            Utils.ConvertFloatInTwoBytes(value, ref initCtrl[27], ref initCtrl[28]);


            LVEmsCommand commandHandler = new LVEmsCommand();
            commandHandler.name = LVEmsGlobal.Commands.SetInitControl;
            // The initCtrl array is assigned by reference here, not copied.
            commandHandler.command = initCtrl;
            commandHandler.length = 0;
            commandHandler.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(commandHandler, LVEmsGlobal.PoolAdding.Always);
        }


        /// <summary>
        /// Cubic fit applied to three-phase voltage settings above 100: an input of 101 gives 101
        /// and 120 gives 169, with the fraction truncated.
        /// </summary>
        int SaturateSine(int x)
        {
            return (int)(0.0061774 * Math.Pow(x, 3) - 1.8737 * Math.Pow(x, 2) + 190.86 * x - 6426.8); // Formula to get the right enveloppe
        }

        public void GetFeedForwardData(float[] realData)
        {
        }

        /// <summary>
        /// PWM, Modulation180 and SixSteps all map to 2, On to 1, and Off or any other state to 0,
        /// so every result fits the two-bit fields packed into bytes 1 and 2.
        /// </summary>
        byte GetQState(QState qState)
        {
            switch (qState)
            {
                case QState.Off:
                    return 0;
                case QState.On:
                    return 1;
                case QState.PWM:
                    return 2;
                case QState.Modulation180:
                    return 2;
                case QState.SixSteps:
                    return 2;
                default:
                    return 0;
            }
        }


    }
}
