/*
 * Drives one control function on the 9063 module by turning settings held in this controller's
 * fields into command frames, which are queued through the shared data receiver. OpenPmsm
 * registers this controller with the receiver and queues a one-byte open command, and ClosePmsm
 * queues the matching close command. Every setter stores one field and then calls SetInitControl,
 * which rebuilds the whole initCtrl frame from all fields at once. As a result, the order of
 * setting changes does not matter, but each change queues a complete frame. RefreshPmsm queues a
 * data request, and ConvertData turns returned byte pairs into numbers.
 */
using System;
using System.Windows.Forms;


namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// A instrument controller used to interface firmware
    /// for the PMSM
    /// </summary>
    internal class LVPmsmController : LVEmsInstrumentController
    {
        #region Initialization and Open/Close control

        /// <summary>
        /// Constructor for the PMSM controller.
        /// </summary>
        /// <param name="dr"> The data receiver instance containing this controller.</param>
        public LVPmsmController(LVAcqEmsDaiDataReceiver dr)
        {
            // instrument and dataReceiver are not declared in this class. dataReceiver must be set
            // before any setter runs, because SetInitControl reads its ACNetwork and every command
            // is queued through it.
            instrument = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Instrument.Pmsm;
            dataReceiver = dr;
        }

        /// <summary>
        /// Requests the 9063 module to open the PMSM.
        /// </summary>
        public bool OpenPmsm()
        {
            // The flag is set before the command is queued, so PmsmOpened reports true even when
            // AddCommand9063 returns false.
            dataReceiver.SetPmsmController(this);
            pmsmOpened = true;

            LVEmsCommand cmdClosePmsm = new LVEmsCommand();
            cmdClosePmsm.name    = PrivoTia.LVEmsGlobal.Commands.OpenPmsm;
            // The payload is a single opcode byte, 8, with length 0. ClosePmsm builds the same
            // shape with opcode 9.
            cmdClosePmsm.command = new byte[1];
            cmdClosePmsm.command[0] = 8;
            cmdClosePmsm.length  = 0;
            cmdClosePmsm.module  = PrivoTia.LVEmsGlobal.Module.Module9063;

            // Returns the receiver's result for queuing with the Always policy. AskPmsmData uses
            // IfNotAdded instead.
            return dataReceiver.AddCommand9063(cmdClosePmsm, PrivoTia.LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Requests the 9063 module to close the PMSM.
        /// </summary>
        public bool ClosePmsm()
        {
            // Cleared whatever the queuing result turns out to be. The receiver registration made
            // in OpenPmsm is not undone here.
            pmsmOpened = false;

            LVEmsCommand cmdClosePmsm = new LVEmsCommand();
            cmdClosePmsm.name    = PrivoTia.LVEmsGlobal.Commands.ClosePmsm;
            cmdClosePmsm.command = new byte[1];
            cmdClosePmsm.command[0] = 9;
            cmdClosePmsm.length  = 0;
            cmdClosePmsm.module  = PrivoTia.LVEmsGlobal.Module.Module9063;

            return dataReceiver.AddCommand9063(cmdClosePmsm, PrivoTia.LVEmsGlobal.PoolAdding.Always);
        }

        #endregion

        #region Public functions
        /// <summary>
        /// Sets the pmsm setup.
        /// </summary>
        /// <param name="type"> Type of the pmsm function.</param>
        public void SetPmsmType(PrivoTia.LVEmsPmsm.FunctionType type)
        {
            // Like every setter below, this stores the value and immediately queues a full init
            // frame. The bool result of SetInitControl is dropped, and PmsmOpened is not checked
            // first. The type chooses byte 0 and which fields feed most other bytes.
            pmsmType = type;

            SetInitControl();
        }

        public PrivoTia.LVEmsPmsm.FunctionType GetPmsmType()
        {
            return pmsmType;
        }

        /// <summary>
        /// Sets the pmsm switching frequency.
        /// </summary>
        public void SetPmsmSwitchingFrequency(float frequency)
        {
            // SetInitControl derives the period pair in bytes 5–8 from 72e6 divided by this value.
            // The default of 20000 gives 3600.
            pmsmSwitchingFrequency = frequency;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm duty cycle.
        /// </summary>
        public void SetPmsmDutyCycle(float dutyCycle)
        {
            // Sent in bytes 9–10 only for BrushlessDCMotor. In that mode it is also repeated in
            // bytes 11–12, because that switch leaves tmpVar unchanged there.
            pmsmDutyCycle = dutyCycle;

            SetInitControl();
        }

        /// <summary>
        /// Gets the pmsm frequency control mode.
        /// </summary>
        public PrivoTia.LVEmsPmsm.FrequencyControlEnum GetPmsmFrequencyControl()
        {
            return pmsmFrequencyControl;
        }


        /// <summary>
        /// Sets the pmsm frequency control mode.
        /// </summary>
        public void SetPmsmFrequencyControl(PrivoTia.LVEmsPmsm.FrequencyControlEnum value)
        {
            pmsmFrequencyControl = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm frequency.
        /// </summary>
        public void SetPmsmFrequency(float frequency)
        {
            // The sign matters. In three-phase mode with FwdRev, a negative frequency sets the
            // reverse bit of byte 4, while bytes 11–12 carry its absolute value times 10.
            pmsmFrequency = frequency;

            SetInitControl();
        }
        /// <summary>
        /// Sets the pmsm knee voltage.
        /// </summary>
        public void SetPmsmKneeVoltage(float voltage)
        {
            // Sent unscaled in bytes 15–16, but only for PmsmController in ConstantVfRatio mode.
            pmsmKneeVoltage = voltage;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm knee frequency.
        /// </summary>
        public void SetPmsmKneeFrequency(float frequency)
        {
            // Sent times 10 in bytes 17–18, in the same V/f case only.
            pmsmKneeFrequency = frequency;

            SetInitControl();
        }
        /// <summary>
        /// Sets the pmsm boost voltage.
        /// </summary>
        public void SetPmsmBoostVoltage(float voltage)
        {
            pmsmBoostVoltage = voltage;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm modulation type.
        /// </summary>
        public void SetPmsmModulationType(PrivoTia.LVEmsPmsm.ModulationTypeEnum modulationType)
        {
            pmsmModulationType = modulationType;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm output1 p.
        /// </summary>
        public void SetPmsmOutput1P(PrivoTia.LVEmsPmsm.QState ch1P)
        {
            // GetQState encodes each channel state in two bits. Ch1P lands in bits 2–3 of byte 1
            // and Ch1N in bits 0–1.
            pmsmCh1P = ch1P;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm output1 n.
        /// </summary>
        public void SetPmsmOutput1N(PrivoTia.LVEmsPmsm.QState ch1N)
        {
            pmsmCh1N = ch1N;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm output2 p.
        /// </summary>
        public void SetPmsmOutput2P(PrivoTia.LVEmsPmsm.QState ch2P)
        {
            pmsmCh2P = ch2P;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm output2 n.
        /// </summary>
        public void SetPmsmOutput2N(PrivoTia.LVEmsPmsm.QState ch2N)
        {
            pmsmCh2N = ch2N;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm output3 p.
        /// </summary>
        public void SetPmsmOutput3P(PrivoTia.LVEmsPmsm.QState ch3P)
        {
            pmsmCh3P = ch3P;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm output3 n.
        /// </summary>
        public void SetPmsmOutput3N(PrivoTia.LVEmsPmsm.QState ch3N)
        {
            pmsmCh3N = ch3N;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm power.
        /// </summary>
        public void SetPmsmPower(bool power)
        {
            // Becomes bit 0 of byte 3.
            pmsmPower = power;

            SetInitControl();
        }

        /// <summary>
        /// Gets the pmsm power.
        /// </summary>
        public bool GetPmsmPower()
        {
            return pmsmPower;
        }


        /// <summary>
        /// Reflects only the last OpenPmsm or ClosePmsm call, not any reply from the module.
        /// </summary>
        public bool PmsmOpened
        {
            get { return pmsmOpened; }
        }

        /// <summary>
        /// Sets the pmsm acceleration ramp.
        /// </summary>
        public void SetPmsmAccelerationRamp(float ramp)
        {
            // Encoded logarithmically into a single byte by SetInitControl. A value of 0 is
            // special-cased only in BrushlessDCMotor six-step mode.
            pmsmAccelerationRamp = ramp;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm deceleration ramp.
        /// </summary>
        public void SetPmsmDecelerationRamp(float ramp)
        {
            pmsmDecelerationRamp = ramp;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm control mode.
        /// </summary>
        public void SetPmsmControlMode(PrivoTia.LVEmsPmsm.ControlModeEnum value)
        {
            pmsmControlMode = value;

            SetInitControl();
        }

        /// <summary>
        /// Gets the pmsm control mode.
        /// </summary>
        public PrivoTia.LVEmsPmsm.ControlModeEnum GetPmsmControlMode()
        {
            return pmsmControlMode;
        }

        /// <summary>
        /// Sets the pmsm phase sequence.
        /// </summary>
        public void SetPmsmPhaseSequence(PrivoTia.LVEmsPmsm.PhaseSequenceEnum value)
        {
            pmsmPhaseSequence = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm mpp tracker.
        /// </summary>
        public void SetPmsmMPPTracker(PrivoTia.LVEmsPmsm.MPPTrackerEnum value)
        {
            // With PmsgController, On replaces the speed command in bytes 9–10 with a value
            // derived from tip speed, and also adds 6 to byte 3.
            pmsmMPPTracker = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm tip speed.
        /// </summary>
        public void SetPmsmTipSpeed(float value)
        {
            // Used only for PmsgController with the MPP tracker on, together with the turbine
            // diameter and the total gear ratio.
            pmsmTipSpeed = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm turbine diameter.
        /// </summary>
        public void SetPmsmTurbineDiameter(float value)
        {
            pmsmTurbineDiameter = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm total gear ratio.
        /// </summary>
        public void SetPmsmTotalGearRatio(float value)
        {
            pmsmTotalGearRatio = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm command input.
        /// </summary>
        public void SetPmsmCommandInput(PrivoTia.LVEmsPmsm.CommandInputEnum value)
        {
            pmsmCommandInput = value;

            SetInitControl();
        }

        /// <summary>
        /// Gets the pmsm mpp tracker.
        /// </summary>
        public PrivoTia.LVEmsPmsm.MPPTrackerEnum GetPmsmMPPTracker()
        {
            return pmsmMPPTracker;
        }

        /// <summary>
        /// Gets the pmsm command input.
        /// </summary>
        public PrivoTia.LVEmsPmsm.CommandInputEnum GetPmsmCommandInput()
        {
            return pmsmCommandInput;
        }

        /// <summary>
        /// Sets the pmsm speed command.
        /// </summary>
        public void SetPmsmSpeedCommand(int value)
        {
            // For PmsmController in vector mode, a negative value under FwdRev sets the reverse
            // bit while bytes 9–10 carry the absolute value. For PmsgController without tracking,
            // the value is sent signed.
            pmsmSpeedCommand = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm speed kp.
        /// </summary>
        public void SetPmsmSpeedKp(float value)
        {
            // Sent times 512 in bytes 25–26, so a Kp of 25 becomes 12800.
            pmsmSpeedKp = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm speed ki.
        /// </summary>
        public void SetPmsmSpeedKi(float value)
        {
            // Scaled so that 200 maps to 32767, then sent in bytes 27–28.
            pmsmSpeedKi = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm iq.
        /// </summary>
        public void SetPmsmIq(float value)
        {
            pmsmIq = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm id.
        /// </summary>
        public void SetPmsmId(float value)
        {
            pmsmId = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm flux kp.
        /// </summary>
        public void SetPmsmFluxKp(float value)
        {
            pmsmFluxKp = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm flux ki.
        /// </summary>
        public void SetPmsmFluxKi(float value)
        {
            pmsmFluxKi = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm torque kp.
        /// </summary>
        public void SetPmsmTorqueKp(float value)
        {
            pmsmTorqueKp = value;

            SetInitControl();
        }

        /// <summary>
        /// Sets the pmsm torque ki.
        /// </summary>
        public void SetPmsmTorqueKi(float value)
        {
            pmsmTorqueKi = value;

            SetInitControl();
        }

        /// <summary>
        /// Refreshes the pmsm.
        /// </summary>
        public void RefreshPmsm()
        {
            // Only queues the request. The reply is handled elsewhere, through the receiver.
            AskPmsmData();
        }
        #endregion

        /// <summary>
        /// Requests the 9063 module to send back the pmsm's data.
        /// </summary>
        private bool AskPmsmData()
        {
            LVEmsCommand cmdPmsmData = new LVEmsCommand();
            cmdPmsmData.name    = PrivoTia.LVEmsGlobal.Commands.AskPmsmData;
            cmdPmsmData.command = new byte[0];
            // The payload is empty but length is 13, whereas the send-only commands here use
            // length 0 with a payload. IfNotAdded is used rather than Always.
            cmdPmsmData.length  = 13;
            cmdPmsmData.module  = PrivoTia.LVEmsGlobal.Module.Module9063;

            return dataReceiver.AddCommand9063(cmdPmsmData, PrivoTia.LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        /// <summary>
        /// Converts the raw integer data received by the the 9063-card 
        /// to a float.
        /// </summary>
        /// <param name="data">     The raw bytes, two per value.</param>
        /// <param name="realData"> The converted values.</param>
        public void ConvertData(byte[] data, float[] realData)
        {
            // Each value is an unsigned big-endian 16-bit pair: bytes 0x01 and 0x2C give 1*256+44
            // = 300. No scaling is applied. data must hold at least twice as many bytes as
            // realData has entries.
            for (int i = 0; i < realData.GetLength(0); i++)
            {
                realData[i] = data[2 * i] * 256 + data[2 * i + 1];
            }
        }

        /// <summary>
        /// Sets the init control.
        /// </summary>
        /// <returns> A Boolean value indicating the success of the operation .</returns>
        public bool SetInitControl()
        {
            // A type with no case in a switch below keeps the previous tmpVar. For example,
            // ThreePhase sends 0 in bytes 9–10, and BrushlessDCMotor resends its duty cycle in
            // bytes 11–12. fDummy receives high bytes that are discarded.
            float tmpVar = 0;
            byte fDummy = 0;

            // The frame fills initCtrl indices 0 through 28, so that array must hold at least 29
            // bytes. Byte 0 is a function code from 17 to 22. Any other type leaves byte 0 as it
            // was.
            switch (pmsmType)
            {
                case PrivoTia.LVEmsPmsm.FunctionType.ThreePhase:
                    initCtrl[0] = 17;
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.BrushlessDCMotor:
                    if (pmsmControlMode == PrivoTia.LVEmsPmsm.ControlModeEnum.SixStepsPwm)
                    {
                        initCtrl[0] = 18;
                    }
                    else
                    {
                        initCtrl[0] = 19;
                    }                    
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsmController:
                    if (pmsmControlMode == PrivoTia.LVEmsPmsm.ControlModeEnum.ConstantVfRatio)
                    {
                        initCtrl[0] = 20;
                    }
                    else
                    {
                        initCtrl[0] = 21;
                    }                    
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsgController:
                    initCtrl[0] = 22;
                    break;
            }

            // GetQState returns 0 to 2, so each state fits in two bits. Ch1P in state PWM and Ch1N
            // in state On give 2*4 | 1 = 9.
            initCtrl[1] = (byte)(GetQState(pmsmCh1P) * 4);
            initCtrl[1] |= GetQState(pmsmCh1N);
            // Three channels share byte 2, from the high bits down. Ch2P at PWM, Ch2N On, Ch3P Off
            // and Ch3N PWM give 128+16+0+2 = 146.
            initCtrl[2] = (byte)(GetQState(pmsmCh2P) * 64);
            initCtrl[2] |= (byte)(GetQState(pmsmCh2N) * 16);
            initCtrl[2] |= (byte)(GetQState(pmsmCh3P) * 4);
            initCtrl[2] |= GetQState(pmsmCh3N);
            // The network index plus one occupies bits 5 and up: index 0 gives 32 and index 1
            // gives 64. The byte cast keeps only the low 8 bits. Bit 0 carries power, and bits 1–2
            // are still clear, so the additions below cannot carry.
            initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1) * 32);
            initCtrl[3] += (byte)(pmsmPower ? 1 : 0);
            switch (pmsmType)
            {
                case PrivoTia.LVEmsPmsm.FunctionType.ThreePhase:
                    // Adding 2 sets bit 1 when the frequency is not taken from the knob.
                    if (pmsmFrequencyControl != PrivoTia.LVEmsPmsm.FrequencyControlEnum.Knob)
                    {
                        initCtrl[3] += 2;
                    }
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsmController:
                    if (pmsmControlMode == PrivoTia.LVEmsPmsm.ControlModeEnum.ConstantVfRatio)
                    {
                        if (pmsmFrequencyControl != PrivoTia.LVEmsPmsm.FrequencyControlEnum.Knob)
                        {
                            initCtrl[3] += 2;
                        }
                    }
                    else
                    {
                        // In vector mode, a command input other than the knob adds 6, which sets
                        // bits 1 and 2 together.
                        if (pmsmCommandInput != PrivoTia.LVEmsPmsm.CommandInputEnum.Knob)
                        {
                            initCtrl[3] += 6;
                        }
                    }
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsgController:
                    if (pmsmMPPTracker == PrivoTia.LVEmsPmsm.MPPTrackerEnum.On)
                    {
                        initCtrl[3] += 6;
                    }
                    break;
            }

            // Byte 4 is rebuilt from zero. Bit 0 means reverse, bit 1 means space-vector
            // modulation and bit 2 means FwdRev.
            initCtrl[4] = 0;
            switch (pmsmType)
            {
                case PrivoTia.LVEmsPmsm.FunctionType.ThreePhase:
                    // Reverse is set for Rev132, or for FwdRev with a negative frequency. FwdRev
                    // at 30 gives no bit 0.
                    if (pmsmPhaseSequence == PrivoTia.LVEmsPmsm.PhaseSequenceEnum.Rev132
                        || (pmsmPhaseSequence == PrivoTia.LVEmsPmsm.PhaseSequenceEnum.FwdRev
                        && pmsmFrequency < 0))
                    {
                        initCtrl[4] += 1;
                    }
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.BrushlessDCMotor:
                    if (pmsmPhaseSequence == PrivoTia.LVEmsPmsm.PhaseSequenceEnum.Reverse)
                    {
                        initCtrl[4] += 1;
                    }
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsmController:
                    // In V/f mode only an explicit Reverse sets bit 0, whatever the sign of the
                    // frequency, and SpaceVector modulation adds bit 1.
                    if (pmsmControlMode == PrivoTia.LVEmsPmsm.ControlModeEnum.ConstantVfRatio)
                    {
                        if (pmsmPhaseSequence == PrivoTia.LVEmsPmsm.PhaseSequenceEnum.Reverse)
                        {
                            initCtrl[4] += 1;
                        }
                        if (pmsmModulationType == PrivoTia.LVEmsPmsm.ModulationTypeEnum.SpaceVector)
                        {
                            initCtrl[4] += 2;
                        }
                    }
                    else
                    {
                        // Vector mode takes direction from the sign of the speed command instead
                        // of the frequency.
                        if (pmsmPhaseSequence == PrivoTia.LVEmsPmsm.PhaseSequenceEnum.Reverse
                            || (pmsmPhaseSequence == PrivoTia.LVEmsPmsm.PhaseSequenceEnum.FwdRev
                            && pmsmSpeedCommand < 0))
                        {
                            initCtrl[4] += 1;
                        }
                    }
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsgController:
                    if (pmsmPhaseSequence == PrivoTia.LVEmsPmsm.PhaseSequenceEnum.Reverse)
                    {
                        initCtrl[4] += 1;
                    }
                    break;
            }
            // Applies to every type. ThreePhase with FwdRev at a frequency of -30 gives 1+4 = 5.
            if (pmsmPhaseSequence == PrivoTia.LVEmsPmsm.PhaseSequenceEnum.FwdRev)
            {
                initCtrl[4] += 4;
            }

            int x = 0; 
            int y = 0;
            // Rounds to the nearest count for positive results. 20000 gives 3600, and 7000 gives
            // 10285.71, which rounds to 10286.
            int llmax = (int)((72e6f / pmsmSwitchingFrequency) + 0.5);

            Factorize(llmax, ref x, ref y);
            // After Factorize fills x and y from llmax, the pair is swapped so that x holds the
            // smaller value. x is then reduced by one before it is sent.
            if (y < x)
            {
                int _byte = x;

                x = y;
                y = _byte;
            }
            x--;
            // Six-step PWM ignores the switching frequency setting and always sends the fixed pair
            // x=0, y=3600.
            if (pmsmType == PrivoTia.LVEmsPmsm.FunctionType.BrushlessDCMotor
                && pmsmControlMode == PrivoTia.LVEmsPmsm.ControlModeEnum.SixStepsPwm)
            {
                x = 0;
                y = 3600;
            }
            // Both values are written big-endian. Anything above 65535 loses its upper bits here.
            initCtrl[5] = (byte)(x >> 8);
            initCtrl[6] = (byte)(x & 0xFF);
            initCtrl[7] = (byte)(y >> 8);
            initCtrl[8] = (byte)(y & 0xFF);

            // Bytes 9–10 carry the main command: duty cycle, absolute speed, or either the
            // tip-speed-derived speed or the signed speed command.
            switch (pmsmType)
            {
                case PrivoTia.LVEmsPmsm.FunctionType.BrushlessDCMotor:
                    tmpVar = pmsmDutyCycle;
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsmController:
                    tmpVar = Math.Abs(pmsmSpeedCommand);
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsgController:
                    if (pmsmMPPTracker == PrivoTia.LVEmsPmsm.MPPTrackerEnum.On)
                    {
                        // With the defaults (8, 12 and 1.15), this is 8*60*12/1.15/3.1415927*10,
                        // which is about 15943.
                        tmpVar = pmsmTipSpeed *60 * pmsmTotalGearRatio / pmsmTurbineDiameter / 3.1415927f  * 10;
                    }
                    else
                    {
                        tmpVar = pmsmSpeedCommand;
                    }
                    break;
            }
            Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[9], ref initCtrl[10]);

            // Values are sent times 10. The default frequency of 60 becomes 600, and the default
            // Iq of 3 becomes 30.
            switch (pmsmType)
            {
                case PrivoTia.LVEmsPmsm.FunctionType.ThreePhase:
                    tmpVar = (float)Math.Abs(pmsmFrequency * 10);
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsmController:
                    if (pmsmControlMode == PrivoTia.LVEmsPmsm.ControlModeEnum.ConstantVfRatio)
                    {
                        tmpVar = (float)Math.Abs(pmsmFrequency * 10);
                    }
                    else
                    {
                        tmpVar = pmsmIq * 10;
                    }
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsgController:
                    tmpVar = pmsmIq * 10;
                    break;
            }
            Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[11], ref initCtrl[12]);

            switch (pmsmType)
            {
                case PrivoTia.LVEmsPmsm.FunctionType.BrushlessDCMotor:
                    if (pmsmControlMode == PrivoTia.LVEmsPmsm.ControlModeEnum.SixStepsPwm)
                    {
                        // A zero ramp is sent directly as 0, because Math.Log(0) is negative
                        // infinity.
                        if (pmsmAccelerationRamp == 0)
                        {
                            initCtrl[13] = 0;
                        }
                        else
                        {
                            // A ramp is encoded as a logarithm to base 1.0274595, offset by 85,
                            // and only the low byte is kept. A ramp of 1 gives 85, and a ramp of 2
                            // gives about 110.6.
                            tmpVar = (float)(Math.Log(pmsmAccelerationRamp) / Math.Log(1.0274595) + 85);
                            Utils.ConvertFloatInTwoBytes(tmpVar, ref fDummy, ref initCtrl[13]);
                        }
                        if (pmsmDecelerationRamp == 0)
                        {
                            initCtrl[14] = 0;
                        }
                        else
                        {
                            tmpVar = (float)(Math.Log(pmsmDecelerationRamp) / Math.Log(1.0274595) + 85);
                            Utils.ConvertFloatInTwoBytes(tmpVar, ref fDummy, ref initCtrl[14]);
                        }
                    }
                    else
                    {
                        // Outside six-step mode, bytes 13–14 carry Id times 10 instead of the two
                        // ramps.
                        tmpVar = pmsmId * 10;
                        Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[13], ref initCtrl[14]);
                    }
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsmController:
                    if (pmsmControlMode == PrivoTia.LVEmsPmsm.ControlModeEnum.ConstantVfRatio)
                    {
                        tmpVar = (float)(Math.Log(pmsmAccelerationRamp) / Math.Log(1.0274595) + 85);
                        Utils.ConvertFloatInTwoBytes(tmpVar, ref fDummy, ref initCtrl[13]);
                        tmpVar = (float)(Math.Log(pmsmDecelerationRamp) / Math.Log(1.0274595) + 85);
                        Utils.ConvertFloatInTwoBytes(tmpVar, ref fDummy, ref initCtrl[14]);
                    }
                    else
                    {
                        tmpVar = pmsmId * 10;
                        Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[13], ref initCtrl[14]);
                    }
                    break;

                case PrivoTia.LVEmsPmsm.FunctionType.PmsgController:
                    tmpVar = pmsmId * 10;
                    Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[13], ref initCtrl[14]);
                    break;
            }

            // Only PmsmController in V/f mode sends knee and boost values in bytes 15–20. In that
            // case bytes 21–22 are left unchanged.
            if (pmsmType == PrivoTia.LVEmsPmsm.FunctionType.PmsmController
                && pmsmControlMode == PrivoTia.LVEmsPmsm.ControlModeEnum.ConstantVfRatio)
            {
                tmpVar = pmsmKneeVoltage;
                Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[15], ref initCtrl[16]);
                tmpVar = pmsmKneeFrequency * 10;
                Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[17], ref initCtrl[18]);
                tmpVar = pmsmBoostVoltage;
                Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[19], ref initCtrl[20]);
            }
            else
            {
                // This branch also covers ThreePhase and BrushlessDCMotor. Ramps go in as single
                // low bytes, Kp gains use a factor of 512 (0.1 becomes 51.2), and Ki gains map 200
                // to 32767 (0.05 becomes about 8.19).
                tmpVar = (float)(Math.Log(pmsmAccelerationRamp) / Math.Log(1.0274595) + 85);
                Utils.ConvertFloatInTwoBytes(tmpVar, ref fDummy, ref initCtrl[15]);
                tmpVar = (float)(Math.Log(pmsmDecelerationRamp) / Math.Log(1.0274595) + 85);
                Utils.ConvertFloatInTwoBytes(tmpVar, ref fDummy, ref initCtrl[16]);
                tmpVar = pmsmFluxKp * 512;
                Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[17], ref initCtrl[18]);
                tmpVar = pmsmFluxKi / 200 * 32767;
                Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[19], ref initCtrl[20]);
                tmpVar = pmsmTorqueKp * 512;
                Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[21], ref initCtrl[22]);
            }
            // These three gains are sent for every type. The defaults give about 8.19 for torque
            // Ki, 12800 for speed Kp and about 327.67 for speed Ki.
            tmpVar = pmsmTorqueKi / 200 * 32767;
            Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[23], ref initCtrl[24]);
            tmpVar = pmsmSpeedKp * 512;
            Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[25], ref initCtrl[26]);
            tmpVar = pmsmSpeedKi / 200 * 32767;
            Utils.ConvertFloatInTwoBytes(tmpVar, ref initCtrl[27], ref initCtrl[28]);

            LVEmsCommand cmdSetInitControl = new LVEmsCommand();

            cmdSetInitControl.name    = PrivoTia.LVEmsGlobal.Commands.SetInitControl;
            // The command holds the initCtrl array itself rather than a snapshot of its bytes.
            cmdSetInitControl.command = initCtrl;
            cmdSetInitControl.length  = 0;
            cmdSetInitControl.module  = PrivoTia.LVEmsGlobal.Module.Module9063;

            return dataReceiver.AddCommand9063(cmdSetInitControl, PrivoTia.LVEmsGlobal.PoolAdding.Always);
        }

        private int SaturateSine(int x)
        {
            // Evaluates a fixed cubic in x and truncates the result toward zero. For x=100,
            // 6177.4-18737+19086-6426.8 = 99.6, which becomes 99.
            return (int)(0.0061774 * Math.Pow(x, 3) - 1.8737 * Math.Pow(x, 2) + 190.86 * x - 6426.8);
        }

        /// <summary>
        /// Maps a channel state to its two-bit code: Off gives 0, On gives 1, and each switching
        /// mode gives 2. Any unlisted state falls back to 0.
        /// </summary>
        private byte GetQState(PrivoTia.LVEmsPmsm.QState qState)
        {
            switch (qState)
            {
                case PrivoTia.LVEmsPmsm.QState.Off:
                    return 0;

                case PrivoTia.LVEmsPmsm.QState.On:
                    return 1;

                case PrivoTia.LVEmsPmsm.QState.PWM:
                    return 2;

                case PrivoTia.LVEmsPmsm.QState.Modulation180:
                    return 2;

                case PrivoTia.LVEmsPmsm.QState.SixStep120:
                    return 2;

                case PrivoTia.LVEmsPmsm.QState.SixSteps:
                    return 2;

                default:
                    return 0;
            }
        }

#region Private variables
        private double tensionVg;   // tension au secondaire
        private double inductanceTotal;    // inductance totale
        private double coeffCos;
        private double coeffSin;

        private PrivoTia.LVEmsPmsm.FunctionType pmsmType;
        private bool pmsmOpened;

        private bool pmsmPower;
        private float pmsmDutyCycle;
        private PrivoTia.LVEmsPmsm.FrequencyControlEnum pmsmFrequencyControl;

        /// <summary>
        /// Defaults feed the first frame built. 60 is sent as 600 in three-phase and V/f modes.
        /// </summary>
        private float pmsmFrequency = 60;
        private float pmsmKneeVoltage;
        private float pmsmKneeFrequency;
        private float pmsmBoostVoltage;
        private PrivoTia.LVEmsPmsm.ModulationTypeEnum pmsmModulationType;

        private PrivoTia.LVEmsPmsm.QState pmsmCh1P;
        private PrivoTia.LVEmsPmsm.QState pmsmCh1N;
        private PrivoTia.LVEmsPmsm.QState pmsmCh2P;
        private PrivoTia.LVEmsPmsm.QState pmsmCh2N;
        private PrivoTia.LVEmsPmsm.QState pmsmCh3P;
        private PrivoTia.LVEmsPmsm.QState pmsmCh3N;

        /// <summary>
        /// The default of 20000 gives llmax = 72e6/20000 = 3600.
        /// </summary>
        private float pmsmSwitchingFrequency = 20000;
        private PrivoTia.LVEmsPmsm.PhaseSequenceEnum pmsmPhaseSequence = PrivoTia.LVEmsPmsm.PhaseSequenceEnum.Fwd123;
        private PrivoTia.LVEmsPmsm.MPPTrackerEnum pmsmMPPTracker = PrivoTia.LVEmsPmsm.MPPTrackerEnum.On;
        /// <summary>
        /// Together with the diameter of 1.15 and the gear ratio of 12, this default yields a
        /// tracked speed value of about 15943 in bytes 9–10.
        /// </summary>
        private float pmsmTipSpeed = 8;
        private float pmsmTurbineDiameter = 1.15f;
        private float pmsmTotalGearRatio = 12;
        private float pmsmAccelerationRamp;
        private float pmsmDecelerationRamp;
        /// <summary>
        /// Sent as 1000 in bytes 9–10 for PmsmController by default. A negative value only affects
        /// direction through FwdRev.
        /// </summary>
        private int pmsmSpeedCommand = 1000;
        private float pmsmSpeedKp = 25;
        private float pmsmSpeedKi = 2;
        private float pmsmIq = 3;
        private float pmsmId;
        private float pmsmFluxKp = 0.1f;
        private float pmsmFluxKi = 0.05f;
        private float pmsmTorqueKp = 0.2f;
        private float pmsmTorqueKi = 0.05f;
        private PrivoTia.LVEmsPmsm.ControlModeEnum pmsmControlMode;
        private PrivoTia.LVEmsPmsm.CommandInputEnum pmsmCommandInput;

#endregion
    }
}
