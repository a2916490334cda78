/*
 * Keeps every setting of the thyristor function in fields and encodes them into bytes 0 to 28 of
 * the inherited initCtrl buffer, which is queued to module 9063 through the data receiver. Every
 * setter except SetThyristorApplication stores its value and then calls SetInitControl, which
 * rebuilds the whole frame from all fields. So each single change resends the complete
 * configuration, in the order the setters are called. OpenThyristors registers this controller
 * with the receiver and queues a one-byte open command, and CloseThyristors queues the matching
 * close command. RefreshThyristor queues a data request, and ConvertData decodes the reply bytes
 * into floats.
 */
using System;
using System.Xml.Serialization;
using RaltaLia.GarmeTec;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
    class LVThyristorController: LVEmsInstrumentController
    {
        private LVEmsThyristor.FunctionType thyristorType;
        private LVEmsThyristor.LoadConfiguration thyristorLoadConfig;
        private LVEmsThyristor.CtrlModeSinglePhase ctrlModeSinglePhase;
        private LVEmsThyristor.CtrlModeThreePhase ctrlModeThreePhase;
        private bool thyristorOpened;
        private bool thyristorPower;
        private float thyristorFiringAngle;
        /// <summary>
        /// Default of 15 is what SetInitControl writes into bytes 9 and 10 for every type except
        /// the soft starter; the seconds setters overwrite it with a millisecond count.
        /// </summary>
        private int thyristorPeriod = 15; //In Cycles
        private int thyristorOnTime;
        private float thyristorStartTime;
        private float thyristorStopTime;
        private LVEmsThyristor.RelayControlState thyristorRelayControl;
        private LVEmsThyristor.QState thyristorCh1P;
        private LVEmsThyristor.QState thyristorCh1N;
        private LVEmsThyristor.QState thyristorCh2P;
        private LVEmsThyristor.QState thyristorCh2N;
        private LVEmsThyristor.QState thyristorCh3P;
        private LVEmsThyristor.QState thyristorCh3N;
        private LVEmsThyristor.ControlInputEnum thyristorControlInput;
        private LVEmsThyristor.OnTimeControlEnum thyristorOnTimeControl;
        private LVEmsThyristor.ArcCosineState thyristorArcCosine;
        private LVEmsThyristor.ZeroCrossingState thyristorZeroCrossing;
        private LVEmsThyristor.CommandInputEnum thyristorCommandInput;
        /// <summary>
        /// Scaled in SetInitControl as limit × 4095 / 180, so the default 150 encodes as 3412.5
        /// before conversion.
        /// </summary>
        private int thyristorInverterLimit = 150;
        private LVEmsThyristor.StarterModeEnum thyristorStarterMode;
        /// <summary>
        /// Only used for the two starter types, where it is sent as amps × 100 (the default 1.2
        /// gives 120).
        /// </summary>
        private float thyristorMotorFullLoadAmps = 1.2f;
        private LVEmsThyristor.InitialTorqueEnum thyristorInitialTorque = LVEmsThyristor.InitialTorqueEnum.IT25;
        private LVEmsThyristor.CurrentLimitEnum thyristorCurrentLimit = LVEmsThyristor.CurrentLimitEnum.Limit150;
        private int thyristorTStart = 2;
        private LVEmsThyristor.KickStartTimeEnum thyristorKickStartTime;
        private LVEmsThyristor.SoftStopEnum thyristorSoftStop;
        private LVEmsThyristor.OverloadState thyristorOverload = LVEmsThyristor.OverloadState.On;
        private LVEmsThyristor.ClassEnum thyristorOverloadClass = LVEmsThyristor.ClassEnum.Class5;
        private LVEmsThyristor.FeedbackEnum thyristorFeedback;
        private bool thyristorReset;
        private bool thyristorStart;
        private bool thyristorStop;
        /// <summary>
        /// Treated as a percentage: with the default command input it is sent as |command| ×
        /// FeedbackMax × 4095 / 100, so 100 and a FeedbackMax of 1 give 4095.
        /// </summary>
        private float thyristorCommand = 100.0f;
        //Observer parameters
        private int thyristorCutOffFreq = 20;
        private float thyristorKp = 1.0f;
        private float thyristorKi = 1.0f;
        private float thyristorFeedbackMax = 1.0f;
        //Application Parameter
        private LVEmsThyristor.ApplicationType thyristorAppType;
        
        /// <summary>
        /// Sets the inherited instrument kind and keeps the receiver that every command of this
        /// controller is queued on.
        /// </summary>
        public LVThyristorController(LVAcqEmsDaiDataReceiver dr)
        {
            instrument = LVEmsGlobal.Instrument.Thyristor;
            dataReceiver = dr;
        }

        public bool OpenThyristors()
        {
            // Registration comes before the command is queued; CloseThyristors does not undo it.
            dataReceiver.SetThyristorController(this);
            thyristorOpened = true;
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.OpenThyristor;
            cmd.command = new byte[1] { 0x2 };
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;
            // Returns whatever AddCommand9063 reports; thyristorOpened is already true even if
            // queueing fails.
            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        public bool CloseThyristors()
        {
            // The flag is cleared before queueing, so it reads false even if the close command is
            // not accepted.
            thyristorOpened=false;
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.CloseThyristor;
            cmd.command = new byte[1] { 0x3 };
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        public void SetThyristorType(LVEmsThyristor.FunctionType type)
        {
            thyristorType = type; SetInitControl();
        }

        public void SetThyristorLoadConfig(LVEmsThyristor.LoadConfiguration loadConfig)
        {
            thyristorLoadConfig = loadConfig; SetInitControl();
        }

        public void SetCtrlModeSinglePhase(LVEmsThyristor.CtrlModeSinglePhase mode)
        {
            ctrlModeSinglePhase = mode; SetInitControl();
        }

        public void SetCtrlModeThreePhase(LVEmsThyristor.CtrlModeThreePhase mode)
        {
            ctrlModeThreePhase = mode; SetInitControl();
        }

        public LVEmsThyristor.FunctionType GetThyristorType()
        {
            return thyristorType;
        }

        public LVEmsThyristor.CtrlModeSinglePhase GetThyristorModeSinglePhase()
        {
            return ctrlModeSinglePhase;
        }

        public void SetThyristorFiringAngle(float firingAngle)
        {
            thyristorFiringAngle = firingAngle; SetInitControl();
        }

        public void SetThyristorPeriodInCycles(int period)
        {
            thyristorPeriod = period; SetInitControl();
        }

        /// <summary>
        /// Converts seconds to whole milliseconds rounded to nearest, e.g. 0.2504 s gives 250.9,
        /// truncated to 250; the result replaces the cycle count in the same field.
        /// </summary>
        public void SetThyristorPeriodInS(float period)
        {
            thyristorPeriod = (int)(period * 1000.0f+0.5f); SetInitControl();
        }

        public void SetThyristorOnTimeInCycles(int onTime)
        {
            thyristorOnTime = onTime; SetInitControl();
        }

        /// <summary>
        /// Same seconds-to-milliseconds rounding as SetThyristorPeriodInS; SetInitControl sends it
        /// in bytes 7 and 8 for the non-starter types.
        /// </summary>
        public void SetThyristorOnTimeInS(float onTime)
        {
            thyristorOnTime = (int)(onTime * 1000.0f+0.5f); SetInitControl();
        }

        public void SetThyristorStartTime(float startTime)
        {
            thyristorStartTime = startTime; SetInitControl();
        }

        public void SetThyristorStopTime(float stopTime)
        {
            thyristorStopTime = stopTime; SetInitControl();
        }

        public void SetThyristorOutput1P(LVEmsThyristor.QState ch1P)
        {
            thyristorCh1P = ch1P; SetInitControl();
        }

        public void SetThyristorOutput1N(LVEmsThyristor.QState ch1N)
        {
            thyristorCh1N = ch1N; SetInitControl();
        }

        public void SetThyristorOutput2P(LVEmsThyristor.QState ch2P)
        {
            thyristorCh2P = ch2P; SetInitControl();
        }

        public void SetThyristorOutput2N(LVEmsThyristor.QState ch2N)
        {
            thyristorCh2N = ch2N; SetInitControl();
        }

        public void SetThyristorOutput3P(LVEmsThyristor.QState ch3P)
        {
            thyristorCh3P = ch3P; SetInitControl();
        }

        public void SetThyristorOutput3N(LVEmsThyristor.QState ch3N)
        {
            thyristorCh3N = ch3N; SetInitControl();
        }

        public void SetThyristorPower(bool power)
        {
            thyristorPower = power;
            SetInitControl();
        }

        public void SetThyristorRelayControl(LVEmsThyristor.RelayControlState state)
        {
            thyristorRelayControl = state;
            SetInitControl();
        }

        public bool ThyristorOpened
        {
            get
            {
                return thyristorOpened;
            }
        }

        public bool GetThyristorPower()
        {
            return thyristorPower;
        }

        public void SetThyristorControlInput(LVEmsThyristor.ControlInputEnum controlInput)
        {
            thyristorControlInput = controlInput;
            SetInitControl();
        }

        public void SetThyristorOnTimeControl(LVEmsThyristor.OnTimeControlEnum onTimeCtrl)
        {
            thyristorOnTimeControl = onTimeCtrl;
            SetInitControl();
        }

        public LVEmsThyristor.ControlInputEnum GetThyristorRefInput()
        {
            return thyristorControlInput;
        }

        public void SetThyristorArcCosine(LVEmsThyristor.ArcCosineState arcCosine)
        {
            thyristorArcCosine = arcCosine;
            SetInitControl();
        }

        public void SetThyristorZeroCrossing(LVEmsThyristor.ZeroCrossingState zeroCrossing)
        {
            thyristorZeroCrossing = zeroCrossing;
            SetInitControl();
        }

        public LVEmsThyristor.CommandInputEnum GetThyristorCommandInput()
        {
            return thyristorCommandInput;
        }

        public void SetThyristorCommandInput(LVEmsThyristor.CommandInputEnum commandInput)
        {
            thyristorCommandInput = commandInput;
            SetInitControl();
        }

        public void SetThyristorInverterLimit(int inverterLimit)
        {
            thyristorInverterLimit = inverterLimit;
            SetInitControl();
        }

        public void SetThyristorStarterMode(LVEmsThyristor.StarterModeEnum value)
        {
            thyristorStarterMode = value;
            SetInitControl();
        }

        public void SetThyristorMotorFullLoadAmps(float value)
        {
            thyristorMotorFullLoadAmps = value;
            SetInitControl();
        }

        public void SetThyristorInitialTorque(LVEmsThyristor.InitialTorqueEnum value)
        {
            thyristorInitialTorque = value;
            SetInitControl();
        }

        public void SetThyristorCurrentLimit(LVEmsThyristor.CurrentLimitEnum value)
        {
            thyristorCurrentLimit = value;
            SetInitControl();
        }

        public void SetThyristorTSTart(int value)
        {
            thyristorTStart = value;
            SetInitControl();
        }

        public void SetThyristorKickStartTime(LVEmsThyristor.KickStartTimeEnum value)
        {
            thyristorKickStartTime = value;
            SetInitControl();
        }

        public void SetThyristorSoftStop(LVEmsThyristor.SoftStopEnum value)
        {
            thyristorSoftStop = value;
            SetInitControl();
        }

        public void SetThyristorOverload(LVEmsThyristor.OverloadState value)
        {
            thyristorOverload = value;
            SetInitControl();
        }

        public void SetThyristorOverloadClass(LVEmsThyristor.ClassEnum value)
        {
            thyristorOverloadClass = value;
            SetInitControl();
        }

        /// <summary>
        /// Pulse: the reset flag is true for exactly one frame and cleared right after queueing, so
        /// later setter calls do not repeat it; it only reaches the frame (bit 6 of byte 4) for the
        /// two starter types.
        /// </summary>
        public void SetThyristorReset()
        {
            thyristorReset = true;
            SetInitControl();
            thyristorReset = false;
        }

        /// <summary>
        /// Pulse like SetThyristorReset; sets bit 4 of byte 4 in one frame, starter types only.
        /// </summary>
        public void SetThyristorStart()
        {
            thyristorStart = true;
            SetInitControl();
            thyristorStart = false;
        }

        /// <summary>
        /// Pulse like SetThyristorReset; sets bit 5 of byte 4 in one frame, starter types only.
        /// </summary>
        public void SetThyristorStop()
        {
            thyristorStop = true;
            SetInitControl();
            thyristorStop = false;
        }

        public void SetThyristorCommand(float command)
        {
            thyristorCommand = command;
            SetInitControl();
        }

        /// <summary>
        /// Cutoff in the 0 to 100 units noted in SetInitControl; it is turned into the coefficient
        /// sent in bytes 25 and 26.
        /// </summary>
        public void SetThyristorFC(int cutOffFreq)
        {
            thyristorCutOffFreq = cutOffFreq;
            SetInitControl();
        }

        public void SetThyristorKp(float kp)
        {
            thyristorKp = kp;
            SetInitControl();
        }

        public void SetThyristorKi(float ki)
        {
            thyristorKi = ki;
            SetInitControl();
        }

        public void SetThyristorFeedback(LVEmsThyristor.FeedbackEnum feedback)
        {
            thyristorFeedback = feedback;
            SetInitControl();
        }

        public LVEmsThyristor.FeedbackEnum GetThyristorFeedback()
        {
            return thyristorFeedback;
        }

        public void SetThyristorFeedbackMax(float feedbackMax)
        {
            thyristorFeedbackMax = feedbackMax;
            SetInitControl();
        }

        /// <summary>
        /// Unlike the other setters, this one only stores the value and sends no frame.
        /// </summary>
        public void SetThyristorApplication(LVEmsThyristor.ApplicationType appType)
        {
            thyristorAppType = appType;
        }

        public LVEmsThyristor.ApplicationType GetThyristorApplication()
        {
            return thyristorAppType;
        }

        public void RefreshThyristor() => AskThyristorData();

        /// <summary>
        /// Queues a request with an empty payload and an expected length of 13, using IfNotAdded
        /// pooling rather than Always.
        /// </summary>
        private bool AskThyristorData()
        {
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.AskThyristorData;
            cmd.command = new byte[] { };
            cmd.length = 13;
            cmd.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        public void ConvertData(byte[] data, float[] realData)
        {
            // Byte pairs are big-endian: data 0x01, 0x2C gives 300. data needs at least 7 bytes
            // and realData at least 6 entries.
            realData[0] = data[0] * 256 + data[1];
            realData[1] = data[2] & 0x1;
            // The flag bits are masked but not shifted, so realData[2] is 0 or 2 and realData[3]
            // is 0 or 4, not 0 or 1.
            realData[2] = data[2] & 0x2;
            realData[3] = data[2] & 0x4;
            realData[4] = data[3] * 256 + data[4];
            realData[5] = data[5] * 256 + data[6];
        }

        public bool SetInitControl()
        {
            float real;
            // Worked value: the default cutoff 20 gives 2π·20/10000 ≈ 0.012566, Tmp =
            // 1/tan(0.006283) ≈ 159.15, and the coefficient written to bytes 25 and 26 is (1 −
            // 159.15)/(1 + 159.15) × 10000 ≈ −9875. A cutoff of 0 makes the tangent 0, Tmp
            // infinite and that coefficient NaN.
            float frequency = 2 * (float)(Math.PI) * (float)thyristorCutOffFreq / 10000.0f;//between 0Hz (0%) - 200Hz (100%)
            float Tmp = 1.0f / (float)Math.Tan(0.5f * frequency);

            // Byte 0 is the function code: the type value plus 64, then adjusted per type.
            // Single-phase adds 1 for synchronous burst firing and 2 for asynchronous. Three-phase
            // adds the load configuration value plus 2; Delta6Wires adds 1 more, and burst firing
            // adds another 1 for Star4Wires and Delta6Wires. The starter types replace the code
            // outright.
            initCtrl[0] = (byte)((int)thyristorType + 64);
            if (thyristorType == LVEmsThyristor.FunctionType.SinglePhaseACPower)
            {
                if (ctrlModeSinglePhase == LVEmsThyristor.CtrlModeSinglePhase.BurstFireSync)
                    initCtrl[0] += 1;
                if (ctrlModeSinglePhase == LVEmsThyristor.CtrlModeSinglePhase.BurstFireAsync)
                    initCtrl[0] += 2;
            }
            else if (thyristorType == LVEmsThyristor.FunctionType.ThreePhaseACPower)
            {
                initCtrl[0] = (byte)(initCtrl[0] + (int)thyristorLoadConfig + 2);
                if (thyristorLoadConfig == LVEmsThyristor.LoadConfiguration.Star4Wires)
                {
                    if (ctrlModeThreePhase == LVEmsThyristor.CtrlModeThreePhase.BurstFire)
                        initCtrl[0] += 1;
                }
                else if (thyristorLoadConfig == LVEmsThyristor.LoadConfiguration.Delta6Wires)
                {
                    initCtrl[0]++;
                    if (ctrlModeThreePhase == LVEmsThyristor.CtrlModeThreePhase.BurstFire)
                        initCtrl[0] += 1;
                }
            }
            else if (thyristorType == LVEmsThyristor.FunctionType.DirectOnLineStarter)
            {
                initCtrl[0] = 80;
            }
            else if (thyristorType == LVEmsThyristor.FunctionType.SoftStarter)
            {
                if (thyristorStarterMode == LVEmsThyristor.StarterModeEnum.SoftStart)
                    initCtrl[0] = 81;                                                     //Torque mode
                else //thyristorStarterMode == LVEmsThyristor.StarterModeEnum.CurrentLimit
                    initCtrl[0] = 82;                                                     //Current mode
            }

            byte ch1P, ch1N;
            // The channel states are 2-bit codes from GetQState. For the solid-state relay, code 2
            // (phase or relay control) is resolved by the relay state: 0 when Open, 1 otherwise.
            // Example: ch1P RelayControl, ch1N On, relay Close gives ch1P = 1 and byte 1 = (1 <<
            // 2) | 1 = 5.
            if (thyristorType == LVEmsThyristor.FunctionType.SinglePhaseSolidStateRelay)
            {
                ch1P = GetQState(thyristorCh1P);
                ch1N = GetQState(thyristorCh1N);
                if (thyristorRelayControl == LVEmsThyristor.RelayControlState.Open)
                {
                    if (ch1P == 2)
                        ch1P = 0;
                    if (ch1N == 2)
                        ch1N = 0;
                }
                else //thyristorRelayControl == LVEmsThyristor.RelayControlState.Close
                {
                    if (ch1P == 2)
                        ch1P = 1;
                    if (ch1N == 2)
                        ch1N = 1;
                }
                initCtrl[1] = (byte)(ch1P << 2);
                initCtrl[1] = (byte)(initCtrl[1] | ch1N);
            }
            else
            {
                initCtrl[1] = (byte)(GetQState(thyristorCh1P) << 2);
                initCtrl[1] = (byte)(initCtrl[1] | GetQState(thyristorCh1N));
            }
            // Packs the four remaining channels two bits each, from the top bits down: ch2P in
            // bits 6–7, ch2N in 4–5, ch3P in 2–3, ch3N in 0–1.
            initCtrl[2] = (byte)((GetQState(thyristorCh2P) << 6));
            initCtrl[2] = (byte)(initCtrl[2] | (GetQState(thyristorCh2N) << 4));
            initCtrl[2] = (byte)(initCtrl[2] | (GetQState(thyristorCh3P) << 2));
            initCtrl[2] = (byte)(initCtrl[2] | GetQState(thyristorCh3N));

            // Byte 3 is rebuilt from scratch each call, so the += steps below start from known
            // bits. An ACNetwork value of 0 gives 32 and 1 gives 64. The input selection then adds
            // 2 for AI1 or 4 for the complemented AI1. Which selector applies depends on the type:
            // the command input for the bridge with feedback, the on-time control for burst-fire
            // modes (only AI1 adds), and otherwise the control input.
            initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1) * 32); //AC Network //Bit 5

            if (thyristorType == LVEmsThyristor.FunctionType.ThreePhaseBridgeFeedback)
            {
                if (thyristorCommandInput == LVEmsThyristor.CommandInputEnum.AI1)
                    initCtrl[3] += 2;
                else if (thyristorCommandInput == LVEmsThyristor.CommandInputEnum.CompAI1)
                    initCtrl[3] += 4;
            }
            else if ((thyristorType == LVEmsThyristor.FunctionType.SinglePhaseACPower && ctrlModeSinglePhase != LVEmsThyristor.CtrlModeSinglePhase.PhaseControl)
                || (thyristorType == LVEmsThyristor.FunctionType.ThreePhaseACPower && ctrlModeThreePhase != LVEmsThyristor.CtrlModeThreePhase.PhaseControl))
            {
                switch (thyristorOnTimeControl)
                {
                    case LVEmsThyristor.OnTimeControlEnum.AI1: initCtrl[3] += 2; break;
                }
            }
            else
            {
                switch (thyristorControlInput)
                {
                    case LVEmsThyristor.ControlInputEnum.AI1: initCtrl[3] += 2; break;
                    case LVEmsThyristor.ControlInputEnum.CompAI1: initCtrl[3] += 4; break;
                }
            }

            initCtrl[3] |= (byte)(thyristorPower ? 1 : 0);            //Bit 0

            // Byte 4 starts at 0, then bit 0 is the arc-cosine option and bit 1 is zero crossing.
            // For the starter types bits 4 to 7 carry the start, stop and reset pulses and
            // overload; for every other type the feedback value × 32 is ORed into bit 5 and up.
            initCtrl[4] = 0;
            if (thyristorArcCosine == LVEmsThyristor.ArcCosineState.On)      //Bit 0
                initCtrl[4]++;
            if (thyristorZeroCrossing == LVEmsThyristor.ZeroCrossingState.On)    //Bit 1
                initCtrl[4] += 2;

            if (thyristorType == LVEmsThyristor.FunctionType.DirectOnLineStarter ||
                thyristorType == LVEmsThyristor.FunctionType.SoftStarter)
            {
                if (thyristorStart) initCtrl[4] += 16;                        //Bit 4
                if (thyristorStop) initCtrl[4] += 32;                     //Bit 5
                if (thyristorReset) initCtrl[4] += 64;                        //Bit 6
                if (thyristorOverload == LVEmsThyristor.OverloadState.On) initCtrl[4] += 128;           //Bit7
            }
            else
                initCtrl[4] |= (byte)((int)thyristorFeedback * 32);

            // Bytes 5 and 6 carry the motor current for starters and the firing angle otherwise.
            // For example, 90° gives 90 × 4095 / 180 = 2047.5 before two-byte conversion.
            if (thyristorType == LVEmsThyristor.FunctionType.DirectOnLineStarter ||
                thyristorType == LVEmsThyristor.FunctionType.SoftStarter)
            {
                real = thyristorMotorFullLoadAmps * 100.0f;
            }
            else
            {
                real = (float)(thyristorFiringAngle * 4095.0f / 180.0f);//between 0 (0 deg) to 4095 (180 deg)
            }
            Utils.ConvertFloatInTwoBytes(real, ref initCtrl[5], ref initCtrl[6]);

            // Bytes 7 and 8 carry the overload class value for starters and the on time otherwise.
            if (thyristorType == LVEmsThyristor.FunctionType.DirectOnLineStarter ||
                thyristorType == LVEmsThyristor.FunctionType.SoftStarter)
            {
                real = (int)thyristorOverloadClass;
            }
            else
            {
                real = thyristorOnTime;//in ms//max 4095ms
            }
            Utils.ConvertFloatInTwoBytes(real, ref initCtrl[7], ref initCtrl[8]);

            // For the soft starter, byte 9 holds the soft stop value in bits 6–7 and the
            // kick-start time in bits 4–5. Its low bits take the initial torque in soft-start mode
            // and the current limit otherwise, and byte 10 is the start time as one byte. Every
            // other type sends the period as two bytes instead.
            if (thyristorType == LVEmsThyristor.FunctionType.SoftStarter)
            {
                initCtrl[9] = (byte)((int)thyristorSoftStop << 6);
                initCtrl[9] = (byte)(initCtrl[9]|(byte)((int)thyristorKickStartTime << 4));
                if (thyristorStarterMode == LVEmsThyristor.StarterModeEnum.SoftStart)
                    initCtrl[9] = (byte)(initCtrl[9] | (byte)thyristorInitialTorque);
                else
                    initCtrl[9] = (byte)(initCtrl[9] | (byte)thyristorCurrentLimit);
                initCtrl[10] = (byte)(thyristorTStart);
            }
            else
            {
                real = thyristorPeriod;//period in Cycles
                Utils.ConvertFloatInTwoBytes(real, ref initCtrl[9], ref initCtrl[10]);
            }

            // Start and stop times are scaled by 10000 and written big-endian over four bytes.
            // With feedback they are first divided by FeedbackMax. Example: a start time of 1.5
            // gives 15000 = 0x3A98, so bytes 11 to 14 are 0, 0, 0x3A, 0x98.
            if (thyristorType == LVEmsThyristor.FunctionType.ThreePhaseBridgeFeedback)
            {
                real = (thyristorStartTime / thyristorFeedbackMax) * 10000.0f;// % * 100
            }
            else
            {
                real = thyristorStartTime * 10000.0f;
            }
            initCtrl[11] = (byte)((uint)real >> 24);
            initCtrl[12] = (byte)((uint)real >> 16);
            initCtrl[13] = (byte)((uint)real >> 8);
            initCtrl[14] = (byte)((uint)real & 0xff);

            if (thyristorType == LVEmsThyristor.FunctionType.ThreePhaseBridgeFeedback)
            {
                real = (thyristorStopTime / thyristorFeedbackMax) * 10000.0f;// % * 100
            }
            else
            {
                real = thyristorStopTime * 10000.0f; //time * 100 * 100
            }
            initCtrl[15] = (byte)((uint)real >> 24);
            initCtrl[16] = (byte)((uint)real >> 16);
            initCtrl[17] = (byte)((uint)real >> 8);
            initCtrl[18] = (byte)((uint)real & 0xff);

            // Any non-default command input sends the full-scale value FeedbackMax × 4095. The
            // default input sends the magnitude of the command scaled by FeedbackMax; the sign of
            // thyristorCommand is dropped by Math.Abs.
            if (thyristorCommandInput != default(LVEmsThyristor.CommandInputEnum))
            {
                real = thyristorFeedbackMax * 4095.0f;//between -FeedbackMax (-100%) to FeedbackMax (100%)
            }
            else
            {
                real = Math.Abs(thyristorCommand) * thyristorFeedbackMax * 4095.0f / 100.0f;//between 0 (0%) to FeedbackMax (100%)
            }
            Utils.ConvertFloatInTwoBytes(real, ref initCtrl[19], ref initCtrl[20]);

            // Gain scaling: the defaults Kp = 1 and Ki = 1 encode as 512 and 1/200 × 32767 ≈
            // 163.8.
            real = thyristorKp * 512.0f;//between -4095 (1) to 4095 (16)
            Utils.ConvertFloatInTwoBytes(real, ref initCtrl[21], ref initCtrl[22]);

            real = (thyristorKi / 200.0f) * 32767.0f;//between -32768 (-1) to 32767 (200)
            Utils.ConvertFloatInTwoBytes(real, ref initCtrl[23], ref initCtrl[24]);

            real = ((1.0f - Tmp) / (1.0f + Tmp)) * 10000.0f;
            Utils.ConvertFloatInTwoBytes(real, ref initCtrl[25], ref initCtrl[26]);
            real = thyristorInverterLimit * 4095.0f / 180.0f;//between -4095 (-180 deg) to 4095 (180 deg)
            Utils.ConvertFloatInTwoBytes(real, ref initCtrl[27], ref initCtrl[28]);

            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.SetInitThyristor;
            // A copy of the initCtrl buffer is queued, so a later call that rewrites it does not
            // change this command before it has been sent.
            cmd.command = (byte[])initCtrl.Clone();
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Reduces a channel state to a 2-bit code. Phase control and relay control share code 2,
        /// and any unlisted value maps to 0 like Off.
        /// </summary>
        private byte GetQState(LVEmsThyristor.QState qState)
        {
            switch (qState)
            {
                case LVEmsThyristor.QState.Off: return 0;
                case LVEmsThyristor.QState.On: return (byte)1;
                case LVEmsThyristor.QState.PhaseControl: return (byte)2;
                case LVEmsThyristor.QState.RelayControl: return (byte)2;
                default: return 0;
            }
        }
    }
}
