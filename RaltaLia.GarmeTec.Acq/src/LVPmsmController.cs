/*
 * Keeps a full set of PMSM settings for the POWER8540 module and turns them into command frames
 * queued on the shared data receiver. OpenPmsm and ClosePmsm queue one-byte open and close
 * commands, and opening also registers this controller with the receiver. Every setter stores its
 * value and then calls SetInitControl, which rebuilds the initCtrl frame from all fields and
 * queues it, so each change re-sends the whole configuration. The function type and control mode
 * decide which quantity lands in which byte, so the same positions carry different values per
 * mode. RefreshPmsm queues a data request, and ConvertData turns byte pairs into floats.
 */
using RaltaLia;
using System;
using RaltaLia.GarmeTec;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Settings;
using RaltaLia.GarmeTec.LVEms8540;
using RaltaLia.Acq;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// This class handles communication between the GUI and the acquisition for a PMSM function.
    /// </summary>
    public class LVPmsmController : LVEmsInstrumentController
    {
        /// <summary>
        /// Packed times 10 into bytes 11-12 for Sine and for VolHz Drive, so the default 60 becomes
        /// 600; its sign only matters for Sine under RST_RTS.
        /// </summary>
        private float pmsmFrequency = 60f;
        /// <summary>
        /// SetInitControl divides 72,000,000 by this value, so the default 20000 gives a division
        /// of 3600, whose factors fill bytes 5-8.
        /// </summary>
        private float pmsmSwitchingFrequency = 20000f;
        private double tensionVg;
        private double inductanceTotal;
        private double coeffCos;
        private double coeffSin;
        private LVEmsPmsm.FunctionType pmsmType;
        private bool pmsmOpened;
        private bool pmsmPower;
        /// <summary>
        /// Read only for SVPWM, where it fills bytes 9-10 and, because the next switch has no SVPWM
        /// case, bytes 11-12 as well.
        /// </summary>
        private float pmsmDutyCycle;
        private LVEmsPmsm.FrequencyControlEnum pmsmFrequencyControl;
        private float pmsmKneeVoltage;
        private float pmsmKneeFrequency;
        private float pmsmBoostVoltage;
        private LVEmsPmsm.ModulationTypeEnum pmsmModulationType;
        private LVEmsPmsm.QState pmsmCh1P;
        private LVEmsPmsm.QState pmsmCh1N;
        private LVEmsPmsm.QState pmsmCh2P;
        private LVEmsPmsm.QState pmsmCh2N;
        private LVEmsPmsm.QState pmsmCh3P;
        private LVEmsPmsm.QState pmsmCh3N;
        private LVEmsPmsm.PhaseSequenceEnum pmsmPhaseSequence = LVEmsPmsm.PhaseSequenceEnum.RST;
        /// <summary>
        /// Both ramps default to 0 and are packed through a logarithm; only the SVPWM closed-loop
        /// branch treats 0 as a special case.
        /// </summary>
        private float pmsmAccelerationRamp;
        private float pmsmDecelerationRamp;
        private LVEmsPmsm.ControlModeEnum pmsmControlMode;
        private LVEmsPmsm.MPPTrackerEnum pmsmMPPTracker = LVEmsPmsm.MPPTrackerEnum.Enabled;
        /// <summary>
        /// Used only by Generator with MPP tracking enabled; with the defaults 8, 1.15 and 12 the
        /// packed speed value is about 15943.
        /// </summary>
        private float pmsmTipSpeed = 8f;
        private float pmsmTurbineDiameter = 1.15f;
        private float pmsmTotalGearRatio = 12f;
        private LVEmsPmsm.CommandInputEnum pmsmCommandInput;
        /// <summary>
        /// Sign matters: Drive packs the absolute value but uses a negative value to set the
        /// reverse bit under RST_RTS, while Generator without MPP tracking packs it signed.
        /// </summary>
        private int pmsmSpeedCommand = 1000;
        /// <summary>
        /// Kp gains are multiplied by 512 and Ki gains by 32767/200 before packing; the defaults 25
        /// and 2 give 12800 and about 327.67.
        /// </summary>
        private float pmsmSpeedKp = 25f;
        private float pmsmSpeedKi = 2f;
        /// <summary>
        /// Iq and Id are packed times 10, so the default Iq of 3 becomes 30.
        /// </summary>
        private float pmsmIq = 3f;
        private float pmsmId;
        /// <summary>
        /// With the packing scales the flux and torque defaults become 51.2, about 8.19, 102.4 and
        /// about 8.19.
        /// </summary>
        private float pmsmFluxKp = 0.1f;
        private float pmsmFluxKi = 0.05f;
        private float pmsmTorqueKp = 0.2f;
        private float pmsmTorqueKi = 0.05f;

        public LVPmsmController(LVAcqEmsDaiDataReceiver dr)
        {
            // instrument and dataReceiver are inherited fields; every command in this class goes
            // through dataReceiver, so it has to be set here.
            this.instrument = LVEmsGlobal.Instrument.PMSM;
            this.dataReceiver = dr;
        }

        /// <summary>
        /// Opens the power amplifier.
        /// </summary>
        /// <returns></returns>
        public bool OpenPmsm()
        {
            // Registration and the open flag happen before the command is queued, so both hold
            // even if AddCommand9063 returns false.
            dataReceiver.SetPmsmController(this);
            this.pmsmOpened = true;
            LVEmsCommand lVEmsCommand = new LVEmsCommand();
            lVEmsCommand.name = LVEmsGlobal.Commands.OPEN_INSTRUMENT;
            lVEmsCommand.command = new byte[1];
            // The payload is a single opcode byte with length 0; ClosePmsm sends the same shape
            // with 9.
            lVEmsCommand.command[0] = 8;
            lVEmsCommand.length = 0;
            lVEmsCommand.module = LVEmsGlobal.Module.POWER8540;
            return dataReceiver.AddCommand9063(lVEmsCommand, LVEmsGlobal.PoolAdding.ADD);
        }

        /// <summary>
        /// Closes the power amplifier.
        /// </summary>
        /// <returns></returns>
        public bool ClosePmsm()
        {
            // Cleared before the close command is queued, so PmsmOpened reads false even when
            // queueing fails.
            this.pmsmOpened = false;
            LVEmsCommand lVEmsCommand = new LVEmsCommand();
            lVEmsCommand.name = LVEmsGlobal.Commands.CLOSE_INSTRUMENT;
            lVEmsCommand.command = new byte[1];
            lVEmsCommand.command[0] = 9;
            lVEmsCommand.length = 0;
            lVEmsCommand.module = LVEmsGlobal.Module.POWER8540;
            return dataReceiver.AddCommand9063(lVEmsCommand, LVEmsGlobal.PoolAdding.ADD);
        }

        /// <summary>
        /// Sets the function type.
        /// </summary>
        /// <param name="type">The function type</param>
        public void SetPmsmType(LVEmsPmsm.FunctionType type)
        {
            // Every setter follows this pattern: store the value, then rebuild and queue the whole
            // frame. None checks pmsmOpened, so changes made while closed are queued too, and the
            // bool from SetInitControl is dropped.
            this.pmsmType = type;
            SetInitControl();
        }

        /// <summary>
        /// Returns the function type.
        /// </summary>
        /// <returns></returns>
        public LVEmsPmsm.FunctionType GetPmsmType()
        {
            return this.pmsmType;
        }

        /// <summary>
        /// Sets the switching frequency.
        /// </summary>
        /// <param name="frequency"></param>
        public void SetPmsmSwitchingFrequency(float frequency)
        {
            this.pmsmSwitchingFrequency = frequency;
            SetInitControl();
        }

        /// <summary>
        /// Sets the duty cycle to generate.
        /// </summary>
        /// <param name="dutyCycle"></param>
        public void SetPmsmDutyCycle(float dutyCycle)
        {
            this.pmsmDutyCycle = dutyCycle;
            SetInitControl();
        }

        /// <summary>
        /// Returns  the active frequency control.
        /// </summary>
        /// <returns></returns>
        public LVEmsPmsm.FrequencyControlEnum GetPmsmFrequencyControl()
        {
            return this.pmsmFrequencyControl;
        }

        /// <summary>
        /// Sets the active frequency control.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmFrequencyControl(LVEmsPmsm.FrequencyControlEnum value)
        {
            this.pmsmFrequencyControl = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the frequency.
        /// </summary>
        /// <param name="frequency"></param>
        public void SetPmsmFrequency(float frequency)
        {
            // A negative value is accepted; its magnitude is packed and its sign is only read for
            // Sine with RST_RTS.
            this.pmsmFrequency = frequency;
            SetInitControl();
        }

        /// <summary>
        /// Sets the knee voltage.
        /// </summary>
        /// <param name="voltage"></param>
        public void SetPmsmKneeVoltage(float voltage)
        {
            this.pmsmKneeVoltage = voltage;
            SetInitControl();
        }

        /// <summary>
        /// Sets the knee frequency.
        /// </summary>
        /// <param name="frequency"></param>
        public void SetPmsmKneeFrequency(float frequency)
        {
            this.pmsmKneeFrequency = frequency;
            SetInitControl();
        }

        /// <summary>
        /// Sets the boost voltage.
        /// </summary>
        /// <param name="voltage"></param>
        public void SetPmsmBoostVoltage(float voltage)
        {
            this.pmsmBoostVoltage = voltage;
            SetInitControl();
        }

        /// <summary>
        /// Sets the modulation type.
        /// </summary>
        /// <param name="modulationType"></param>
        public void SetPmsmModulationType(LVEmsPmsm.ModulationTypeEnum modulationType)
        {
            this.pmsmModulationType = modulationType;
            SetInitControl();
        }

        /// <summary>
        /// Sets the output state of v+ of channel 1.
        /// </summary>
        /// <param name="ch1P"></param>
        public void SetPmsmOutput1P(LVEmsPmsm.QState ch1P)
        {
            // Each Q state becomes a two-bit field through GetQState: channel 1 goes into byte 1,
            // channels 2 and 3 into byte 2.
            this.pmsmCh1P = ch1P;
            SetInitControl();
        }

        /// <summary>
        /// Sets the output state of v- of channel 1.
        /// </summary>
        /// <param name="ch1N"></param>
        public void SetPmsmOutput1N(LVEmsPmsm.QState ch1N)
        {
            this.pmsmCh1N = ch1N;
            SetInitControl();
        }

        /// <summary>
        /// Sets the output state of v+ of channel 2.
        /// </summary>
        /// <param name="ch2P"></param>
        public void SetPmsmOutput2P(LVEmsPmsm.QState ch2P)
        {
            this.pmsmCh2P = ch2P;
            SetInitControl();
        }

        /// <summary>
        /// Sets the output state of v- of channel 2.
        /// </summary>
        /// <param name="ch2N"></param>
        public void SetPmsmOutput2N(LVEmsPmsm.QState ch2N)
        {
            this.pmsmCh2N = ch2N;
            SetInitControl();
        }

        /// <summary>
        /// Sets the output state of v+ of channel 3.
        /// </summary>
        /// <param name="ch3P"></param>
        public void SetPmsmOutput3P(LVEmsPmsm.QState ch3P)
        {
            this.pmsmCh3P = ch3P;
            SetInitControl();
        }

        /// <summary>
        /// Sets the output state of v- of channel 3.
        /// </summary>
        /// <param name="ch3N"></param>
        public void SetPmsmOutput3N(LVEmsPmsm.QState ch3N)
        {
            this.pmsmCh3N = ch3N;
            SetInitControl();
        }

        /// <summary>
        /// Sets the power state to generate.
        /// </summary>
        /// <param name="power"></param>
        public void SetPmsmPower(bool power)
        {
            // Becomes bit 0 of byte 3.
            this.pmsmPower = power;
            SetInitControl();
        }

        /// <summary>
        /// Returns the power state.
        /// </summary>
        /// <returns></returns>
        public bool GetPmsmPower()
        {
            return this.pmsmPower;
        }

        public bool PmsmOpened
        {
            get
            {
                // Reflects only the last OpenPmsm or ClosePmsm call, not any reply from the
                // module.
                return this.pmsmOpened;
            }
        }

        /// <summary>
        /// Sets the acceleration ramp.
        /// </summary>
        /// <param name="ramp"></param>
        public void SetPmsmAccelerationRamp(float ramp)
        {
            this.pmsmAccelerationRamp = ramp;
            SetInitControl();
        }

        /// <summary>
        /// Sets the deceleration ramp.
        /// </summary>
        /// <param name="ramp"></param>
        public void SetPmsmDecelerationRamp(float ramp)
        {
            this.pmsmDecelerationRamp = ramp;
            SetInitControl();
        }

        /// <summary>
        /// Sets the control mode.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmControlMode(LVEmsPmsm.ControlModeEnum value)
        {
            this.pmsmControlMode = value;
            SetInitControl();
        }

        /// <summary>
        /// Returns the control mode.
        /// </summary>
        /// <returns></returns>
        public LVEmsPmsm.ControlModeEnum GetPmsmControlMode()
        {
            return this.pmsmControlMode;
        }

        /// <summary>
        /// Sets the phase sequence.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmPhaseSequence(LVEmsPmsm.PhaseSequenceEnum value)
        {
            // RST_RTS sets bit 2 of byte 4 for every function type and lets the sign of the
            // frequency or speed command set bit 0.
            this.pmsmPhaseSequence = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the MPP tracker.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmMPPTracker(LVEmsPmsm.MPPTrackerEnum value)
        {
            this.pmsmMPPTracker = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the tip speed.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmTipSpeed(float value)
        {
            // Tip speed, turbine diameter and gear ratio only reach the frame for Generator with
            // MPP tracking enabled.
            this.pmsmTipSpeed = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the turbine diameter.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmTurbineDiameter(float value)
        {
            this.pmsmTurbineDiameter = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the total gear ratio.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmTotalGearRatio(float value)
        {
            this.pmsmTotalGearRatio = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the command input.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmCommandInput(LVEmsPmsm.CommandInputEnum value)
        {
            this.pmsmCommandInput = value;
            SetInitControl();
        }

        /// <summary>
        /// Returns the active MPP tracker.
        /// </summary>
        /// <returns></returns>
        public LVEmsPmsm.MPPTrackerEnum GetPmsmMPPTracker()
        {
            return this.pmsmMPPTracker;
        }

        /// <summary>
        /// Returns the active command input.
        /// </summary>
        /// <returns></returns>
        public LVEmsPmsm.CommandInputEnum GetPmsmCommandInput()
        {
            return this.pmsmCommandInput;
        }

        /// <summary>
        /// Sets the commanded speed.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmSpeedCommand(int value)
        {
            this.pmsmSpeedCommand = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the Kp speed gain.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmSpeedKp(float value)
        {
            this.pmsmSpeedKp = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the Ki speed gain.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmSpeedKi(float value)
        {
            this.pmsmSpeedKi = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the qudrature current.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmIq(float value)
        {
            this.pmsmIq = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the direct current.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmId(float value)
        {
            this.pmsmId = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the flux Kp gain.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmFluxKp(float value)
        {
            this.pmsmFluxKp = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the flux Ki gain.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmFluxKi(float value)
        {
            this.pmsmFluxKi = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the torque Kp gain.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmTorqueKp(float value)
        {
            this.pmsmTorqueKp = value;
            SetInitControl();
        }

        /// <summary>
        /// Sets the torque Ki gain.
        /// </summary>
        /// <param name="value"></param>
        public void SetPmsmTorqueKi(float value)
        {
            this.pmsmTorqueKi = value;
            SetInitControl();
        }

        public void RefreshPmsm()
        {
            // The queueing result from AskPmsmData is discarded.
            this.AskPmsmData();
        }

        /// <summary>
        /// Sends the 'ask data' command.
        /// </summary>
        /// <returns></returns>
        private bool AskPmsmData()
        {
            // The request carries no payload bytes but a length of 0x0d, and it is queued with
            // ADDALONE rather than the ADD used by the other commands.
            LVEmsCommand argument = new LVEmsCommand
            {
                name = LVEmsGlobal.Commands.ASK_6521_DATA_3,
                command = new byte[0],
                length = 0x0d,
                module = LVEmsGlobal.Module.POWER8540
            };
            return dataReceiver.AddCommand9063(argument, LVEmsGlobal.PoolAdding.ADDALONE);
        }

        /// <summary>
        /// Converts raw data into real data.
        /// </summary>
        /// <param name="data">Data to convert.</param>
        /// <param name="realData">Receiver of converted data.</param>
        /// <returns></returns>
        public void ConvertData(byte[] data, float[] realData)
        {
            // Each pair is read big-endian as an unsigned 16-bit value, so 0x01, 0x2C gives 300
            // and results run from 0 to 65535. data must hold at least twice as many bytes as
            // realData has elements.
            for (int i = 0; i < realData.GetLength(0); i++)
            {
                realData[i] = data[i * 2] * 256 + data[(i * 2) + 1];
            }
        }

        /// <summary>
        /// Sends the initialisation command.
        /// </summary>
        /// <returns></returns>
        public bool SetInitControl()
        {
            // delta is scratch space for every packed field. Where a switch has no case for the
            // type, it keeps its earlier value: Sine packs 0 into bytes 9-10, and SVPWM repeats
            // the duty cycle in bytes 11-12.
            float delta = 0f;
            // Receives the discarded high byte where only one byte per ramp is kept.
            byte b1g = 0;

            // Byte 0 is the function code; a type outside these four cases leaves byte 0 as the
            // previous call wrote it.
            switch (this.pmsmType)
            {
                case LVEmsPmsm.FunctionType.Sine:
                    {
                        this.initCtrl[0] = 0x11;
                        break;
                    }
                case LVEmsPmsm.FunctionType.SVPWM:
                    {
                        if (this.pmsmControlMode == LVEmsPmsm.ControlModeEnum.OpenLoop)
                        {
                            this.initCtrl[0] = 0x12;
                        }
                        else
                        {
                            this.initCtrl[0] = 0x13;
                        }
                        break;
                    }
                case LVEmsPmsm.FunctionType.Drive:
                    {
                        if (this.pmsmControlMode == LVEmsPmsm.ControlModeEnum.VolHz)
                        {
                            this.initCtrl[0] = 0x14;
                        }
                        else
                        {
                            this.initCtrl[0] = 0x15;
                        }
                        break;
                    }
                case LVEmsPmsm.FunctionType.Generator:
                    {
                        this.initCtrl[0] = 0x16;
                        break;
                    }
            }
            // Channel 1 positive goes to bits 2-3 and negative to bits 0-1; GetQState returns at
            // most 2, so the fields never overlap. For example, PWMCMDP and N give 4 | 2 = 6.
            this.initCtrl[1] = (byte)(GetQState(this.pmsmCh1P) * 4);
            this.initCtrl[1] = (byte)(this.initCtrl[1] | GetQState(this.pmsmCh1N));

            // Channel 2 positive goes to bits 6-7, channel 2 negative to bits 4-5, channel 3
            // positive to bits 2-3 and channel 3 negative to bits 0-1. All four Open give 128 + 32
            // + 8 + 2 = 170.
            this.initCtrl[2] = (byte)(GetQState(this.pmsmCh2P) * 64);
            this.initCtrl[2] = (byte)(this.initCtrl[2] | (GetQState(this.pmsmCh2N) * 16));
            this.initCtrl[2] = (byte)(this.initCtrl[2] | (GetQState(this.pmsmCh3P) * 4));
            this.initCtrl[2] = (byte)(this.initCtrl[2] | GetQState(this.pmsmCh3N));

            // The AC network value plus one starts at bit 5, and the byte cast keeps only the low
            // eight bits. A network that casts to 0 gives 32, and power on makes it 33.
            this.initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1) * 32); // AC Network
            this.initCtrl[3] += (byte)(this.pmsmPower ? 1 : 0); // Power
            // The mode flags go in bits 1-2: adding 2 sets bit 1 and adding 6 sets bits 1 and 2,
            // while SVPWM adds nothing. Sine with non-fixed frequency, network 0 and power on
            // gives 35.
            switch (this.pmsmType)
            {
                case LVEmsPmsm.FunctionType.Sine:
                    {
                        if (this.pmsmFrequencyControl != LVEmsPmsm.FrequencyControlEnum.Fixed)
                        {
                            this.initCtrl[3] += 2;
                        }
                        break;
                    }
                case LVEmsPmsm.FunctionType.Drive:
                    {
                        if (this.pmsmControlMode == LVEmsPmsm.ControlModeEnum.VolHz)
                        {
                            if (this.pmsmFrequencyControl != LVEmsPmsm.FrequencyControlEnum.Fixed)
                            {
                                this.initCtrl[3] += 2;
                            }
                        }
                        else if (this.pmsmCommandInput != LVEmsPmsm.CommandInputEnum.Sinusoidal)
                        {
                            this.initCtrl[3] += 6;
                        }
                        break;
                    }
                case LVEmsPmsm.FunctionType.Generator:
                    {
                        if (this.pmsmMPPTracker == LVEmsPmsm.MPPTrackerEnum.Enabled)
                        {
                            this.initCtrl[3] += 6;
                        }
                        break;
                    }
            }
            // The bits below are added with +=, so without this reset they would accumulate across
            // calls.
            this.initCtrl[4] = 0;
            switch (this.pmsmType)
            {
                case LVEmsPmsm.FunctionType.Sine:
                    {
                        // For Sine, reverse is requested by ACB, or by RST_RTS with a negative
                        // frequency; RTS is not tested in this case.
                        if (this.pmsmPhaseSequence == LVEmsPmsm.PhaseSequenceEnum.ACB ||
                                     (this.pmsmPhaseSequence == LVEmsPmsm.PhaseSequenceEnum.RST_RTS && this.pmsmFrequency < 0))
                        {
                            this.initCtrl[4] += 1;
                        }
                        break;
                    }
                case LVEmsPmsm.FunctionType.SVPWM:
                    {
                        if (this.pmsmPhaseSequence == LVEmsPmsm.PhaseSequenceEnum.RTS)
                        {
                            this.initCtrl[4] += 1;
                        }
                        break;
                    }
                case LVEmsPmsm.FunctionType.Drive:
                    {
                        if (this.pmsmControlMode == LVEmsPmsm.ControlModeEnum.VolHz)
                        {
                            if (this.pmsmPhaseSequence == LVEmsPmsm.PhaseSequenceEnum.RTS)
                            {
                                this.initCtrl[4] += 1;
                            }
                            // Space modulation in VolHz Drive sets bit 1.
                            if (this.pmsmModulationType == LVEmsPmsm.ModulationTypeEnum.Space)
                            {
                                this.initCtrl[4] += 2;
                            }
                        }
                        else if (this.pmsmPhaseSequence == LVEmsPmsm.PhaseSequenceEnum.RTS ||
                                (this.pmsmPhaseSequence == LVEmsPmsm.PhaseSequenceEnum.RST_RTS && this.pmsmSpeedCommand < 0))
                        {
                            this.initCtrl[4] += 1;
                        }
                        break;
                    }
                case LVEmsPmsm.FunctionType.Generator:
                    {
                        if (this.pmsmPhaseSequence == LVEmsPmsm.PhaseSequenceEnum.RTS)
                        {
                            this.initCtrl[4] += 1;
                        }
                        break;
                    }
            }
            // Bit 2 is independent of the type. Closed-loop Drive with RST_RTS and speed -500
            // gives 1 + 4 = 5.
            if (this.pmsmPhaseSequence == LVEmsPmsm.PhaseSequenceEnum.RST_RTS)
            {
                this.initCtrl[4] += 4;
            }

            int nume = 0;
            int deno = 0;
            // Adding 0.5 before the int cast rounds a positive quotient to the nearest integer:
            // 20000 Hz gives 3600 and 30000 Hz gives 2400.
            int division = (int)(72000000f / this.pmsmSwitchingFrequency + 0.5);
            Factorize(division, ref nume, ref deno);
            // Whatever order Factorize fills the pair in, this swap leaves the smaller value in
            // nume, which is then stored minus one.
            if (deno < nume)
            {
                int temp = nume;
                nume = deno;
                deno = temp;
            }
            nume--;
            // Open-loop SVPWM ignores the switching frequency and always sends the fixed pair 0
            // and 0x0E10.
            if (this.pmsmType == LVEmsPmsm.FunctionType.SVPWM && this.pmsmControlMode == LVEmsPmsm.ControlModeEnum.OpenLoop)
            {
                nume = 0;
                deno = 0x0E10;
            }
            // Both values are stored big-endian: nume in bytes 5-6 and deno in bytes 7-8. The
            // open-loop SVPWM pair gives 0x00, 0x00, 0x0E, 0x10.
            this.initCtrl[5] = (byte)(nume >> 8);
            this.initCtrl[6] = (byte)(nume & 0xFF);
            this.initCtrl[7] = (byte)(deno >> 8);
            this.initCtrl[8] = (byte)(deno & 0xFF);


            // Bytes 9-10 take the duty cycle, the speed magnitude, or the Generator speed target.
            switch (this.pmsmType)
            {
                case LVEmsPmsm.FunctionType.SVPWM:
                    {
                        delta = this.pmsmDutyCycle;
                        break;
                    }
                case LVEmsPmsm.FunctionType.Drive:
                    {
                        delta = Math.Abs(this.pmsmSpeedCommand);
                        break;
                    }
                case LVEmsPmsm.FunctionType.Generator:
                    {
                        if (this.pmsmMPPTracker == LVEmsPmsm.MPPTrackerEnum.Enabled)
                        {
                            // With the defaults, 8 × 60 × 12 = 5760, divided by 1.15 gives about
                            // 5008.7, divided by π about 1594.3, and times 10 about 15943.
                            delta = this.pmsmTipSpeed * 60 * this.pmsmTotalGearRatio / this.pmsmTurbineDiameter / (float)Math.PI * 10.0f;
                        }
                        else
                        {
                            delta = this.pmsmSpeedCommand;
                        }
                        break;
                    }
            }
            // Utils.ConvertFloatInTwoBytes writes the value into bytes 9 and 10.
            Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[9], ref this.initCtrl[10]);

            // Bytes 11-12 take the frequency times 10 or Iq times 10, depending on type and mode.
            switch (this.pmsmType)
            {
                case LVEmsPmsm.FunctionType.Sine:
                    {
                        // The absolute value drops the sign, so 60 and -60 both give 600;
                        // direction is carried by byte 4.
                        delta = Math.Abs(this.pmsmFrequency * 10.0f);
                        break;
                    }
                case LVEmsPmsm.FunctionType.Drive:
                    {
                        if (this.pmsmControlMode == LVEmsPmsm.ControlModeEnum.VolHz)
                        {
                            delta = Math.Abs(this.pmsmFrequency * 10.0f);
                        }
                        else
                        {
                            delta = this.pmsmIq * 10.0f;
                        }
                        break;
                    }
                case LVEmsPmsm.FunctionType.Generator:
                    {
                        delta = this.pmsmIq * 10.0f;
                        break;
                    }
            }
            Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[11], ref this.initCtrl[12]);

            // Bytes 13-14. Sine has no case here, so for Sine these two bytes keep whatever an
            // earlier call wrote.
            switch (this.pmsmType)
            {
                case LVEmsPmsm.FunctionType.SVPWM:
                    {
                        if (this.pmsmControlMode == LVEmsPmsm.ControlModeEnum.ClosedLoop)
                        {
                            // Only this branch guards against zero, where Math.Log would return
                            // negative infinity; a zero ramp is sent as byte 0.
                            if (this.pmsmAccelerationRamp == 0f)
                            {
                                this.initCtrl[13] = 0;
                            }
                            else
                            {
                                // The encoding counts steps of 1.0274595 from an offset of 85, so
                                // ramp 1 gives 85, 10 gives about 170 and 0.1 about 0, roughly 85
                                // steps per decade. Only the low byte is kept.
                                delta = (float)(Math.Log(this.pmsmAccelerationRamp) / Math.Log(1.0274595) + 85.0);
                                Utils.ConvertFloatInTwoBytes(delta, ref b1g, ref this.initCtrl[13]);
                            }
                            if (this.pmsmDecelerationRamp == 0f)
                            {
                                this.initCtrl[14] = 0;
                            }
                            else
                            {
                                delta = (float)(Math.Log(this.pmsmDecelerationRamp) / Math.Log(1.0274595) + 85.0);
                                Utils.ConvertFloatInTwoBytes(delta, ref b1g, ref this.initCtrl[14]);
                            }
                        }
                        else
                        {
                            // Open-loop SVPWM sends Id times 10 across both bytes instead of the
                            // ramps.
                            delta = this.pmsmId * 10.0f;
                            Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[13], ref this.initCtrl[14]);
                        }
                        break;
                    }
                case LVEmsPmsm.FunctionType.Drive:
                    {
                        if (this.pmsmControlMode == LVEmsPmsm.ControlModeEnum.VolHz)
                        {
                            // There is no zero check here, so a zero ramp passes negative infinity
                            // to the conversion and a negative ramp passes NaN.
                            delta = (float)(Math.Log(this.pmsmAccelerationRamp) / Math.Log(1.0274595) + 85.0);
                            Utils.ConvertFloatInTwoBytes(delta, ref b1g, ref this.initCtrl[13]);
                            delta = (float)(Math.Log(this.pmsmDecelerationRamp) / Math.Log(1.0274595) + 85.0);
                            Utils.ConvertFloatInTwoBytes(delta, ref b1g, ref this.initCtrl[14]);
                        }
                        else
                        {
                            delta = this.pmsmId * 10.0f;
                            Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[13], ref this.initCtrl[14]);
                        }
                        break;
                    }
                case LVEmsPmsm.FunctionType.Generator:
                    {
                        delta = this.pmsmId * 10.0f;
                        Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[13], ref this.initCtrl[14]);
                        break;
                    }
            }
            // VolHz Drive sends the knee voltage, the knee frequency times 10 and the boost
            // voltage in bytes 15-20, and leaves bytes 21-22 as a previous call wrote them.
            if (this.pmsmType == LVEmsPmsm.FunctionType.Drive && this.pmsmControlMode == LVEmsPmsm.ControlModeEnum.VolHz)
            {
                delta = this.pmsmKneeVoltage;
                Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[15], ref this.initCtrl[16]);
                delta = this.pmsmKneeFrequency * 10.0f;
                Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[17], ref this.initCtrl[18]);
                delta = this.pmsmBoostVoltage;
                Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[19], ref this.initCtrl[20]);
            }
            else
            {
                // All other modes, Sine included, send the ramps again as single bytes without a
                // zero guard, then the flux gains and the torque Kp through the same 512 and
                // 32767/200 scaling.
                delta = (float)(Math.Log(this.pmsmAccelerationRamp) / Math.Log(1.0274595) + 85.0);
                Utils.ConvertFloatInTwoBytes(delta, ref b1g, ref this.initCtrl[15]);
                delta = (float)(Math.Log(this.pmsmDecelerationRamp) / Math.Log(1.0274595) + 85.0);
                Utils.ConvertFloatInTwoBytes(delta, ref b1g, ref this.initCtrl[16]);
                delta = this.pmsmFluxKp * 512.0f;
                Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[17], ref this.initCtrl[18]);
                delta = this.pmsmFluxKi / 200.0f * 32767.0f;
                Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[19], ref this.initCtrl[20]);
                delta = this.pmsmTorqueKp * 512.0f;
                Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[21], ref this.initCtrl[22]);
            }
            // Bytes 23-28 are written for every type: the defaults give about 8.19 for torque Ki,
            // 12800 for speed Kp and about 327.67 for speed Ki.
            delta = this.pmsmTorqueKi / 200.0f * 32767.0f;
            Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[23], ref this.initCtrl[24]);
            delta = this.pmsmSpeedKp * 512.0f;
            Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[25], ref this.initCtrl[26]);
            delta = this.pmsmSpeedKi / 200.0f * 32767.0f;
            Utils.ConvertFloatInTwoBytes(delta, ref this.initCtrl[27], ref this.initCtrl[28]);

            // The whole initCtrl array is the payload, with length 0; indices up to 28 are
            // written, so it needs at least 29 elements.
            LVEmsCommand argument = new LVEmsCommand
            {
                name = LVEmsGlobal.Commands.DO_FUNCTION_INITIALISATION_2,
                command = this.initCtrl,
                length = 0,
                module = LVEmsGlobal.Module.POWER8540
            };
            // The queueing result is returned, but none of the setters in this class keep it.
            return dataReceiver.AddCommand9063(argument, LVEmsGlobal.PoolAdding.ADD);
        }

        /// <summary>
        /// Evaluates the cubic saturation curve for the given value.
        /// </summary>
        /// <param name="x">Value.</param>
        /// <returns></returns>
        private int SaturateSine(int x)
        {
            // Math.Pow promotes x to double, and the int cast truncates toward zero. x = 100 gives
            // about 99.6, which becomes 99, and x = 0 gives -6426.
            return (int)(0.0061774 * Math.Pow(x, 3) - 1.8737 * Math.Pow(x, 2) + 190.86 * x - 6426.8);
        }

        /// <summary>
        /// Returns the bits values of a QState.
        /// </summary>
        /// <param name="qState"></param>
        /// <returns></returns>
        private byte GetQState(LVEmsPmsm.QState qState)
        {
            // PWMCMDN, N, OFF and Open all map to 2, so the frame cannot tell them apart, while Y
            // and any unlisted state give 0. Every result fits the two-bit fields in bytes 1 and
            // 2.
            switch (qState)
            {
                case LVEmsPmsm.QState.Y:
                    {
                        return 0x00;
                    }
                case LVEmsPmsm.QState.PWMCMDP:
                    {
                        return 0x01;
                    }
                case LVEmsPmsm.QState.PWMCMDN:
                    {
                        return 0x02;
                    }
                case LVEmsPmsm.QState.N:
                    {
                        return 0x02;
                    }
                case LVEmsPmsm.QState.OFF:
                    {
                        return 0x02;
                    }
                case LVEmsPmsm.QState.Open:
                    {
                        return 0x02;
                    }
                default:
                    {
                        return 0x00;
                    }
            }
        }
    }
}
