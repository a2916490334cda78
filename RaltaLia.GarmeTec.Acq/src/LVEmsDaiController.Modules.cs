using System;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Acq;
using RaltaLia.LorvaNo;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Class of a RaltaLia EMS DAC Interface controller.
    /// </summary>
    public partial class LVEmsDaiController : MarshalByRefObject, IEmsDaiController, IController, IBufferController
    {
        #region Public methods
        
        #region StatCom module

        /// <summary>
        /// Set StatCom Phase Adjuster
        /// </summary>
        /// <param name="phaseAjuster">Angle : -89 to +89</param>
        public void SetStatComPhaseAjuster(int phaseAjuster)
        {
            // Per the parameter documentation, the angle range is -89 to +89. The value is
            // forwarded without checking it here.
            statComController.SetStatComPhaseAjuster(phaseAjuster);
        }
        /// <summary>
        /// Set StatCom Active Current Kp
        /// </summary>
        /// <param name="activeCurrentKp">-127.5 to +127.5</param>
        public void SetStatComActiveCurrentKp(float activeCurrentKp)
        {
            // Per the parameter documentation, the gain range is -127.5 to +127.5. No clamping is
            // done in this layer.
            statComController.SetStatComActiveCurrentKp(activeCurrentKp);
        }
        /// <summary>
        /// Set StatCom Active Current Ki
        /// </summary>
        /// <param name="activeCurrentKi">-127.5 to +127.5</param>
        public void SetStatComActiveCurrentKi(float activeCurrentKi)
        {
            statComController.SetStatComActiveCurrentKi(activeCurrentKi);
        }
        /// <summary>
        /// Set StatCom Reactive Current Kp
        /// </summary>
        /// <param name="reactiveCurrentKp">-127.5 to +127.5</param>
        public void SetStatComReactiveCurrentKp(float reactiveCurrentKp)
        {
            statComController.SetStatComReactiveCurrentKp(reactiveCurrentKp);
        }
        /// <summary>
        /// Set StatCom Reactive Current Ki
        /// </summary>
        /// <param name="reactiveCurrentKi">-127.5 to +127.5</param>
        public void SetStatComReactiveCurrentKi(float reactiveCurrentKi)
        {
            statComController.SetStatComReactiveCurrentKi(reactiveCurrentKi);
        }
        /// <summary>
        /// Set StatCom DC bus Voltage Kp
        /// </summary>
        /// <param name="value">-12.75 to +12.75</param>
        public void SetStatComDCBusVoltageKp(float value)
        {
            // DC bus gains use a range ten times smaller than the other StatCom gains: -12.75 to
            // +12.75.
            statComController.SetStatComDCBusVoltageKp(value);
        }
        /// <summary>
        /// Set StatCom DC bus Voltage Ki
        /// </summary>
        /// <param name="value">-12.75 to +12.75</param>
        public void SetStatComDCBusVoltageKi(float value)
        {
            statComController.SetStatComDCBusVoltageKi(value);
        }
        /// <summary>
        /// Set StatCom AC bus Voltage Kp
        /// </summary>
        /// <param name="value">-127.5 to +127.5</param>
        public void SetStatComACBusVoltageKp(float value)
        {
            statComController.SetStatComACBusVoltageKp(value);
        }
        /// <summary>
        /// Set StatCom AC bus Voltage Ki
        /// </summary>
        /// <param name="value">-127.5 to +127.5</param>
        public void SetStatComACBusVoltageKi(float value)
        {
            statComController.SetStatComACBusVoltageKi(value);
        }
        /// <summary>
        /// Apply new Parameters, enable PWM
        /// </summary>
        public void RefreshStatCom()
        {
            // The StatCom setters above only pass values along. Per its summary, this call applies
            // the parameters and enables PWM.
            statComController.RefreshStatCom();
        }
        #endregion

        #region PMSM module

        /// <summary>
        /// Set PMSM type
        /// </summary>
        /// <param name="pmsmType">PMSM type</param>
        public void SetPmsmType(LVEmsPmsm.FunctionType pmsmType)
        {
            pmsmController.SetPmsmType(pmsmType);
        }

        /// <summary>
        /// Set switching frequency value.
        /// </summary>
        /// <param name="frequency">Frequency value.</param>
        public void SetPmsmSwitchingFrequency(float frequency)
        {
            pmsmController.SetPmsmSwitchingFrequency(frequency);
        }

        /// <summary>
        /// Set duty cycle value.
        /// </summary>
        /// <param name="dutyCycle">Duty cycle value.</param>
        public void SetPmsmDutyCycle(float dutyCycle)
        {
            pmsmController.SetPmsmDutyCycle(dutyCycle);
        }

        /// <summary>
        /// Set frequency control value.
        /// </summary>
        /// <param name="value">Frequency control value.</param>
        public void SetPmsmFrequencyControl(LVEmsPmsm.FrequencyControlEnum value)
        {
            pmsmController.SetPmsmFrequencyControl(value);
        }

        /// <summary>
        /// Set frequency value.
        /// </summary>
        /// <param name="frequency">Frequency value.</param>
        public void SetPmsmFrequency(float frequency)
        {
            pmsmController.SetPmsmFrequency(frequency);
        }

        /// <summary>
        /// Set knee voltage value.
        /// </summary>
        /// <param name="voltage">Knee voltage value.</param>
        public void SetPmsmKneeVoltage(float voltage)
        {
            pmsmController.SetPmsmKneeVoltage(voltage);
        }

        /// <summary>
        /// Set knee frequency value.
        /// </summary>
        /// <param name="frequency">Frequency value.</param>
        public void SetPmsmKneeFrequency(float frequency)
        {
            pmsmController.SetPmsmKneeFrequency(frequency);
        }

        /// <summary>
        /// Set boost voltage value.
        /// </summary>
        /// <param name="voltage">Boost voltage value.</param>
        public void SetPmsmBoostVoltage(float voltage)
        {
            pmsmController.SetPmsmBoostVoltage(voltage);
        }

        /// <summary>
        /// Set modulation type.
        /// </summary>
        /// <param name="modulationType">Modulation type.</param>
        public void SetPmsmModulationType(LVEmsPmsm.ModulationTypeEnum modulationType)
        {
            pmsmController.SetPmsmModulationType(modulationType);
        }

        /// <summary>
        /// Set 1P state.
        /// </summary>
        /// <param name="ch1P">1P state.</param>
        public void SetPmsmOutput1P(LVEmsPmsm.QState ch1P)
        {
            pmsmController.SetPmsmOutput1P(ch1P);
        }

        /// <summary>
        /// Set 1N state.
        /// </summary>
        /// <param name="ch1N">1N state.</param>
        public void SetPmsmOutput1N(LVEmsPmsm.QState ch1N)
        {
            pmsmController.SetPmsmOutput1N(ch1N);
        }

        /// <summary>
        /// Set 2P state.
        /// </summary>
        /// <param name="ch2P">2P state.</param>
        public void SetPmsmOutput2P(LVEmsPmsm.QState ch2P)
        {
            pmsmController.SetPmsmOutput2P(ch2P);
        }

        /// <summary>
        /// Set 2N state.
        /// </summary>
        /// <param name="ch2N">2N state.</param>
        public void SetPmsmOutput2N(LVEmsPmsm.QState ch2N)
        {
            pmsmController.SetPmsmOutput2N(ch2N);
        }

        /// <summary>
        /// Set 3P state.
        /// </summary>
        /// <param name="ch3P">3P state.</param>
        public void SetPmsmOutput3P(LVEmsPmsm.QState ch3P)
        {
            pmsmController.SetPmsmOutput3P(ch3P);
        }

        /// <summary>
        /// Set 3N state.
        /// </summary>
        /// <param name="ch3N">3N state.</param>
        public void SetPmsmOutput3N(LVEmsPmsm.QState ch3N)
        {
            pmsmController.SetPmsmOutput3N(ch3N);
        }

        /// <summary>
        /// Set power.
        /// </summary>
        /// <param name="power">Power value.</param>
        public void SetPmsmPower(bool power)
        {
            pmsmController.SetPmsmPower(power);
        }

        /// <summary>
        /// Set acceleration ramp value.
        /// </summary>
        /// <param name="ramp">Ramp value.</param>
        public void SetPmsmAccelerationRamp(float ramp)
        {
            pmsmController.SetPmsmAccelerationRamp(ramp);
        }

        /// <summary>
        /// Set deceleration ramp value.
        /// </summary>
        /// <param name="ramp">Ramp value.</param>
        public void SetPmsmDecelerationRamp(float ramp)
        {
            pmsmController.SetPmsmDecelerationRamp(ramp);
        }

        /// <summary>
        /// Set control mode value.
        /// </summary>
        /// <param name="value">Control mode value.</param>
        public void SetPmsmControlMode(LVEmsPmsm.ControlModeEnum value)
        {
            pmsmController.SetPmsmControlMode(value);
        }

        /// <summary>
        /// Set phase sequence value.
        /// </summary>
        /// <param name="value">Phase sequence value.</param>
        public void SetPmsmPhaseSequence(LVEmsPmsm.PhaseSequenceEnum value)
        {
            pmsmController.SetPmsmPhaseSequence(value);
        }

        /// <summary>
        /// Set MPPT algorithm value.
        /// </summary>
        /// <param name="value">MPPT algorithm value.</param>
        public void SetPmsmMPPTracker(LVEmsPmsm.MPPTrackerEnum value)
        {
            pmsmController.SetPmsmMPPTracker(value);
        }

        /// <summary>
        /// Set tip speed ratio value.
        /// </summary>
        /// <param name="value">Tip speed ration value.</param>
        public void SetPmsmTipSpeed(float value)
        {
            pmsmController.SetPmsmTipSpeed(value);
        }

        /// <summary>
        /// Set turbine diameter value.
        /// </summary>
        /// <param name="value">Turbine diameter value.</param>
        public void SetPmsmTurbineDiameter(float value)
        {
            pmsmController.SetPmsmTurbineDiameter(value);
        }
        /// <summary>
        /// Set turbine gear ratio value.
        /// </summary>
        /// <param name="value">Turbine total gear ratio value.</param>
        public void SetPmsmTotalGearRatio(float value)
        {
            pmsmController.SetPmsmTotalGearRatio(value);
        }

        /// <summary>
        /// Set command input value.
        /// </summary>
        /// <param name="value">Command input value.</param>
        public void SetPmsmCommandInput(LVEmsPmsm.CommandInputEnum value)
        {
            pmsmController.SetPmsmCommandInput(value);
        }

        /// <summary>
        /// Set speed command value.
        /// </summary>
        /// <param name="value">Speed command value.</param>
        public void SetPmsmSpeedCommand(int value)
        {
            pmsmController.SetPmsmSpeedCommand(value);
        }

        /// <summary>
        /// Set speed Kp value.
        /// </summary>
        /// <param name="value">Speed Kp value.</param>
        public void SetPmsmSpeedKp(float value)
        {
            pmsmController.SetPmsmSpeedKp(value);
        }

        /// <summary>
        /// Set speed Ki value.
        /// </summary>
        /// <param name="value">Speed Ki value.</param>
        public void SetPmsmSpeedKi(float value)
        {
            pmsmController.SetPmsmSpeedKi(value);
        }

        /// <summary>
        /// Set Iq value.
        /// </summary>
        /// <param name="value">Iq value.</param>
        public void SetPmsmIq(float value)
        {
            pmsmController.SetPmsmIq(value);
        }

        /// <summary>
        /// Set Id value.
        /// </summary>
        /// <param name="value">Id value.</param>
        public void SetPmsmId(float value)
        {
            pmsmController.SetPmsmId(value);
        }

        /// <summary>
        /// Set flux Kp value.
        /// </summary>
        /// <param name="value">Flux Kp value.</param>
        public void SetPmsmFluxKp(float value)
        {
            pmsmController.SetPmsmFluxKp(value);
        }

        /// <summary>
        /// Set flux Ki value.
        /// </summary>
        /// <param name="value">Flux Ki value.</param>
        public void SetPmsmFluxKi(float value)
        {
            pmsmController.SetPmsmFluxKi(value);
        }

        /// <summary>
        /// Set torque Kp value.
        /// </summary>
        /// <param name="value">Torque Kp value.</param>
        public void SetPmsmTorqueKp(float value)
        {
            pmsmController.SetPmsmTorqueKp(value);
        }

        /// <summary>
        /// Set torque Ki value.
        /// </summary>
        /// <param name="value">Torque Ki value.</param>
        public void SetPmsmTorqueKi(float value)
        {
            pmsmController.SetPmsmTorqueKi(value);
        }


        /// <summary>
        /// Refreshs PMSM parameters.
        /// </summary>
        public void RefreshPmsm()
        {
            // This call is the counterpart of the PMSM setters above and is made after they have
            // been set.
            pmsmController.RefreshPmsm();
        }

        #endregion

        #region Generator controller module

        public void SetGeneratorCtrlType(LVEmsGeneratorCtrl.FunctionType generatorCtrlType)
        {
            generatorController.SetGeneratorCtrlType(generatorCtrlType);
        }

        public void SetGeneratorCtrlPower(bool power)
        {
            generatorController.SetGeneratorCtrlPower(power);
        }

        public void SetGeneratorCtrlNominalVoltage(float nominalVoltage)
        {
            generatorController.SetGeneratorCtrlNominalVoltage(nominalVoltage);
        }

        public void SetGeneratorCtrlLiveBusVoltageThreshold(float liveBusVoltageThreshold)
        {
            generatorController.SetGeneratorCtrlLiveBusVoltageThreshold(liveBusVoltageThreshold);
        }

        public void SetGeneratorCtrlVoltageDifference(float voltageDifference)
        {
            generatorController.SetGeneratorCtrlVoltageDifference(voltageDifference);
        }

        public void SetGeneratorCtrlFrequencyDifference(float frequencyDifference)
        {
            generatorController.SetGeneratorCtrlFrequencyDifference(frequencyDifference);
        }

        public void SetGeneratorCtrlPhaseDifference(float phaseDifference)
        {
            generatorController.SetGeneratorCtrlPhaseDifference(phaseDifference);
        }

        public void SetGeneratorCtrlCBOperateTime(float cbOperateTime)
        {
            generatorController.SetGeneratorCtrlCBOperateTime(cbOperateTime);
        }

        public void SetGeneratorCtrlRelayOutput(LVEmsGeneratorCtrl.RelayOutputEnum relayOutput)
        {
            generatorController.SetGeneratorCtrlRelayOutput(relayOutput);
        }

        public void SetGeneratorCtrlDeadBusVoltageThreshold(float deadBusVoltageThreshold)
        {
            generatorController.SetGeneratorCtrlDeadBusVoltageThreshold(deadBusVoltageThreshold);
        }

        public void SetGeneratorCtrlDeadTime(float deadTime)
        {
            generatorController.SetGeneratorCtrlDeadTime(deadTime);
        }

        public void SetGeneratorCtrlGeneratorVoltageCommand(float generatorVoltageCommand)
        {
            generatorController.SetGeneratorCtrlGeneratorVoltageCommand(generatorVoltageCommand);
        }

        public void SetGeneratorCtrlVoltageDroop(float voltageDroop)
        {
            generatorController.SetGeneratorCtrlVoltageDroop(voltageDroop);
        }

        public void SetGeneratorCtrlControlMode(LVEmsGeneratorCtrl.ControlModeEnum controlMode)
        {
            generatorController.SetGeneratorCtrlControlMode(controlMode);
        }

        public void SetGeneratorCtrlFiringAngle(float firingAngle)
        {
            generatorController.SetGeneratorCtrlFiringAngle(firingAngle);
        }

        public void SetGeneratorCtrlMinFiringAngleLimit(float minFiringAngleLimit)
        {
            generatorController.SetGeneratorCtrlMinFiringAngleLimit(minFiringAngleLimit);
        }

        public void SetGeneratorCtrlMaxFiringAngleLimit(float maxFiringAngleLimit)
        {
            generatorController.SetGeneratorCtrlMaxFiringAngleLimit(maxFiringAngleLimit);
        }

        public void SetGeneratorCtrlVoltageKp(float voltageKp)
        {
            generatorController.SetGeneratorCtrlVoltageKp(voltageKp);
        }

        public void SetGeneratorCtrlVoltageKi(float voltageKi)
        {
            generatorController.SetGeneratorCtrlVoltageKi(voltageKi);
        }

        public void SetGeneratorCtrlSpeedCommand(float speedCommand)
        {
            generatorController.SetGeneratorCtrlSpeedCommand(speedCommand);
        }

        public void SetGeneratorCtrlSpeedDroop(float speedDroop)
        {
            generatorController.SetGeneratorCtrlSpeedDroop(speedDroop);
        }

        public void SetGeneratorCtrlAcceleration(float acceleration)
        {
            generatorController.SetGeneratorCtrlAcceleration(acceleration);
        }

        public void SetGeneratorCtrlKp(float kp)
        {
            generatorController.SetGeneratorCtrlKp(kp);
        }

        public void SetGeneratorCtrlKd(float kd)
        {
            generatorController.SetGeneratorCtrlKd(kd);
        }

        public void RefreshGeneratorCtrl(LVEmsGlobal.PoolAdding poolAdding)
        {
            // The pool-adding mode is passed through, so the caller decides how the refresh
            // command is queued.
            generatorController.RefreshGeneratorCtrl(poolAdding);
        }

        #endregion

        #region Synchronisation controller module

        public void SetSynchroscopeType(LVEmsSynchroscope.FunctionType synchroscopeType)
        {
            synchroscopeController.SetSynchroscopeType(synchroscopeType);
        }

        /// <summary>
        /// The result is always NONE here. Any error raised by the synchroscope controller is not
        /// passed back through this value.
        /// </summary>
        public LVEmsGlobal.ErrorType SetSynchroscopePower(bool power)
        {
            LVEmsGlobal.ErrorType error = LVEmsGlobal.ErrorType.NONE;

            synchroscopeController.SetSynchroscopePower(power);

            return error;
        }

        public void RefreshSynchroscope()
        {
            synchroscopeController.RefreshSynchroscope();
        }

        #endregion

        #region DFIG module

        public void SetDfigType(LVEmsDfig.FunctionType dfigType)
        {
            dfigController.SetDfigType(dfigType);
        }

        public void SetDfigNominalVoltage(float nominalVoltage)
        {
            dfigController.SetDfigNominalVoltage(nominalVoltage);
        }

        public void SetDfigPower(bool power)
        {
            dfigController.SetDfigPower(power);
        }

        public void SetDfigLiveBusVoltageThreshold(float liveBusVoltageThreshold)
        {
            dfigController.SetDfigLiveBusVoltageThreshold(liveBusVoltageThreshold);
        }

        public void SetDfigVoltageDifference(float voltageDifference)
        {
            dfigController.SetDfigVoltageDifference(voltageDifference);
        }

        public void SetDfigFrequencyDifference(float frequencyDifference)
        {
            dfigController.SetDfigFrequencyDifference(frequencyDifference);
        }

        public void SetDfigPhaseDifference(float phaseDifference)
        {
            dfigController.SetDfigPhaseDifference(phaseDifference);
        }

        public void SetDfigCBOperateTime(float cbOperateTime)
        {
            dfigController.SetDfigCBOperateTime(cbOperateTime);
        }

        public void SetDfigRelayOutput(LVEmsDfig.RelayOutputEnum relayOutput)
        {
            dfigController.SetDfigRelayOutput(relayOutput);
        }

        public void SetDfigDeadBusVoltageThreshold(float deadBusVoltageThreshold)
        {
            dfigController.SetDfigDeadBusVoltageThreshold(deadBusVoltageThreshold);
        }

        public void SetDfigDeadTime(float deadTime)
        {
            dfigController.SetDfigDeadTime(deadTime);
        }

        public void SetDfigTipSpeed(float value)
        {
            dfigController.SetDfigTipSpeed(value);
        }

        public void SetDfigTurbineDiameter(float value)
        {
            dfigController.SetDfigTurbineDiameter(value);
        }

        public void SetDfigTotalGearRatio(float value)
        {
            dfigController.SetDfigTotalGearRatio(value);
        }

        public void SetDfigSpeedControl(LVEmsDfig.SpeedControlEnum value)
        {
            dfigController.SetDfigSpeedControl(value);
        }

        public void SetDfigSpeedCommand(int value)
        {
            dfigController.SetDfigSpeedCommand(value);
        }

        public void SetDfigSpeedKp(float value)
        {
            dfigController.SetDfigSpeedKp(value);
        }

        public void SetDfigSpeedKi(float value)
        {
            dfigController.SetDfigSpeedKi(value);
        }

        public void SetDfigIq(float value)
        {
            dfigController.SetDfigIq(value);
        }

        public void SetDfigFluxKp(float value)
        {
            dfigController.SetDfigFluxKp(value);
        }

        public void SetDfigFluxKi(float value)
        {
            dfigController.SetDfigFluxKi(value);
        }

        public void SetDfigTorqueKp(float value)
        {
            dfigController.SetDfigTorqueKp(value);
        }

        public void SetDfigTorqueKi(float value)
        {
            dfigController.SetDfigTorqueKi(value);
        }

        public void SetDfigReactiveKp(float value)
        {
            dfigController.SetDfigReactiveKp(value);
        }

        public void SetDfigReactiveKi(float value)
        {
            dfigController.SetDfigReactiveKi(value);
        }

        public void RefreshDfig()
        {
            dfigController.RefreshDfig();
        }
        #endregion

        /// <summary>
        /// Connect to the EMS DAI module.
        /// </summary>
        public void Connect()
        {
        }
        
        /// <summary>
        /// Disconnect to the EMS DAI module.
        /// </summary>
        public void Disconnect()
        {
            // The 9063 receiver is stopped with true here, while StopThread9063 passes false. The
            // two calls are not interchangeable.
            dataReceiver.Stop(true);
            data8960Receiver.Stop();
            data8540Receiver.Stop();
        }
         
        /// <summary>
        /// Function to check if the module is connected.
        /// </summary>
        /// <returns>true as connected, false otherwise</returns>
        public bool IsConnected()
        {
            // This always returns false, whatever the state of the receivers.
            return false;
        }

        /// <summary>
        /// To close all module
        /// </summary>
        /// <returns></returns>
        public bool CloseLVDAM()
        {
            // A single placeholder byte is allocated, but length is 0, so the STOP_ALL command
            // carries no payload bytes.
            LVEmsCommand cmd = new LVEmsCommand();

            //Stop command
            cmd.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.STOP_ALL;
            cmd.command = new byte[1];
            cmd.command[0] = 0;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.MODULE_9063;
            // The 9063 command is queued as a NEW pool entry. The receiver is then marked as
            // ended.
            bool ok = dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.NEW);
            dataReceiver.Ended = true;

            cmd = new LVEmsCommand();

            //Stop command
            cmd.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.STOP_ALL;
            cmd.command = new byte[1];
            cmd.command[0] = 0;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.MODULE_8960;
            // The 8960 STOP_ALL command is queued even when the 9063 command could not be
            // added.
            ok = data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.NEW) && ok;
            dataReceiver.Ended = true;

            // The result is true only if both stop commands were accepted.
            return ok;
        }

        /// <summary>
        /// To Start 8960 module
        /// </summary>
        /// <returns></returns>
        public bool Start8960()
        {
            return _8960Controller.Start8960();
        }


        /// <summary>
        /// To Stop 8960 module
        /// </summary>
        /// <returns></returns>
        public bool Close8960()
        {
            return _8960Controller.Close8960();
        }


        /// <summary>
        /// To Start 8540 module
        /// </summary>
        /// <returns></returns>
        public bool Start8540()
        {
            return _8540Controller.Start8540();
        }


        /// <summary>
        /// To Stop 8540 module
        /// </summary>
        /// <returns></returns>
        public bool Close8540()
        {
            return _8540Controller.Close8540();
        }


        /// <summary>
        /// To open chopper module
        /// </summary>
        /// <returns></returns>
        public bool OpenChoppers()
        {
            return chopperController.OpenChoppers();
        }


        /// <summary>
        /// To Stop chopper module
        /// </summary>
        /// <returns></returns>
        public bool CloseChoppers()
        {
            return chopperController.CloseChoppers();
        }


        /// <summary>
        /// To open PMSM module
        /// </summary>
        /// <returns></returns>
        public bool OpenPmsm()
        {
            return pmsmController.OpenPmsm();
        }


        /// <summary>
        /// To Stop PMSM module
        /// </summary>
        /// <returns></returns>
        public bool ClosePmsm()
        {
            return pmsmController.ClosePmsm();
        }


        /// <summary>
        /// To open output module
        /// </summary>
        public void OpenDigitalOutput()
        {
            // Opening and closing the digital output only toggles this flag. No command is sent
            // from this method.
            outputController.DigitalOutputOpened = true;
        }


        /// <summary>
        /// To Stop output module
        /// </summary>
        public void CloseDigitalOutput()
        {
            outputController.DigitalOutputOpened = false;
        }


        /// <summary>
        /// IsDigitalOutputOpenned
        /// </summary>
        /// <returns></returns>
        public bool GetDigitalOutputOpening()
        {
            return outputController.DigitalOutputOpened;
        }
        
        /// <summary>
        /// Starts Home Energy
        /// </summary>
        /// <returns></returns>
        public bool OpenHomeEnergy()
        {
            return homeEnergyController.OpenHomeEnergy();
        }

        /// <summary>
        /// Stops Home Energy
        /// </summary>
        /// <returns></returns>
        public bool CloseHomeEnergy()
        {
            return homeEnergyController.CloseHomeEnergy();
        }

        /// <summary>
        /// Starts scr
        /// </summary>
        /// <returns></returns>
        public bool OpenThyristors()
        {
            return thyristorController.OpenThyristors();
        }

        /// <summary>
        /// Stops scr
        /// </summary>
        /// <returns></returns>
        public bool CloseThyristors()
        {
            return thyristorController.CloseThyristors();
        }

        /// <summary>
        /// Starts the SVC
        /// </summary>
        /// <returns></returns>
        public bool OpenSvc()
        {
            return svcController.OpenSvc();
        }

        /// <summary>
        /// Stops the SVC
        /// </summary>
        /// <returns></returns>
        public bool CloseSvc()
        {
            return svcController.CloseSvc();
        }

        /// <summary>
        /// Starts pwm rectif
        /// </summary>
        /// <returns></returns>
        public bool OpenPwmRectifier()
        {
            return pwmRectifierController.OpenPwmRectifier();
        }

        /// <summary>
        /// Stops pwm rectif
        /// </summary>
        /// <returns></returns>
        public bool ClosePwmRectifier()
        {
            return pwmRectifierController.ClosePwmRectifier();
        }

                
        /// <summary>
        /// Starts statcom
        /// </summary>
        /// <returns></returns>
        public bool OpenStatCom()
        {
            return statComController.OpenStatCom();
        }

        /// <summary>
        /// Stops statcom
        /// </summary>
        /// <returns></returns>
        public bool CloseStatCom()
        {
            return statComController.CloseStatCom();
        }




        /// <summary>
        /// Starts generator control
        /// </summary>
        /// <returns></returns>
        public bool OpenGeneratorCtrl()
        {
            return generatorController.OpenGeneratorCtrl();
        }

        /// <summary>
        /// Stops generator control
        /// </summary>
        /// <returns></returns>
        public bool CloseGeneratorCtrl()
        {
            return generatorController.CloseGeneratorCtrl();
        }


        /// <summary>
        /// Starts syncrhoscope
        /// </summary>
        /// <returns></returns>
        public bool OpenSynchroscope()
        {
            return synchroscopeController.OpenSynchroscope();
        }

        /// <summary>
        /// Stops syncrhoscope
        /// </summary>
        /// <returns></returns>
        public bool CloseSynchroscope()
        {
            return synchroscopeController.CloseSynchroscope();
        }


        /// <summary>
        /// Starts DFIG
        /// </summary>
        /// <returns></returns>
        public bool OpenDfig()
        {
            return dfigController.OpenDfig();
        }

        /// <summary>
        /// Stops DFIG
        /// </summary>
        /// <returns></returns>
        public bool CloseDfig()
        {
            return dfigController.CloseDfig();
        }


        /// <summary>
        /// Get firmware version
        /// </summary>
        /// <param name="model">Hardware model</param>
        /// <param name="version">Version</param>
        public void GetFirmwareVersion(int model, ref int version)
        {
            // Only models 9063 and 8960 are handled. For any other model, version is left exactly
            // as the caller passed it in.
            if (model == 9063)
            {
                dataReceiver.GetFirmwareVersion(model, ref version);
            }
            if (model == 8960)
            {
                data8960Receiver.GetFirmwareVersion(model, ref version);
            }
        }

        /// <summary>
        /// Gets the serial number of the module.
        /// </summary>
        /// <returns>Serial number string.</returns>
        public string GetModuleSerialNumber()
        {
            // The serial number comes from the 9063 receiver. The 8960 serial number has its own
            // method.
            return dataReceiver.GetModuleSerialNumber();
        }

        /// <summary>
        /// Gets the 8960 module serial number
        /// </summary>
        /// <returns></returns>
        public string GetModule8960SerialNumber()
        {
            return data8960Receiver.GetModuleSerialNumber();
        }

        #endregion

        #region IBufferController

        /// <summary>
        /// Add the specified buffer in the list of the buffers to work on.
        /// It allows to re-add a buffer that was previously removed with the
        /// RemoveBuffer() method.
        /// </summary>
        /// <param name="acqBuffer">
        /// The acqBuffer to add.
        /// </param>
        public void AddBuffer(LVAcqDataBuffer acqBuffer)
        {
            // The same buffer is registered with all three receivers, so each of them writes to
            // it.
            dataReceiver.AddBuffer(acqBuffer);
            data8960Receiver.AddBuffer(acqBuffer);
            data8540Receiver.AddBuffer(acqBuffer);
        }

        /// <summary>
        /// Set EMS DAC Interface connection mode
        /// </summary>
        /// <param name="mode"></param>
        public void SetConnectionMode(ModuleConnectionMode mode)
        {
            // Every receiver gets the same mode. The cached connectionMode is updated last, and
            // GetConnectionMode returns this cached value without asking the receivers.
            dataReceiver.SetConnectionMode(mode);
            data8960Receiver.SetConnectionMode(mode);
            data8540Receiver.SetConnectionMode(mode);
            // The mode is cached only after every receiver has accepted it. If one of them throws,
            // the cached mode keeps its old value.
            connectionMode = mode;
        }

        /// <summary>
        /// To delete module 9063
        /// </summary>
        public void DeleteModule9063()
        {
            // This only removes the 9063 module. The other receivers are not affected.
            dataReceiver.DeleteModule9063();
        }

        /// <summary>
        /// Delete module 8960
        /// </summary>
        public void DeleteModule8960()
        {
            data8960Receiver.DeleteModule8960();
        }

        /// <summary>
        /// Init all modules
        /// </summary>
        public bool InitModules()
        {
            // Initialisation stops at the first failing 9063 or 8960 module and returns false. In
            // that case connectionMode keeps the value it had before the call.
            if (!dataReceiver.InitModule9063())
            {
                return false;
            }
            ModuleConnectionMode mode9063 = dataReceiver.GetConnectionMode();

            if (!data8960Receiver.InitModule8960())
            {
                return false;
            }
            ModuleConnectionMode mode8960 = data8960Receiver.GetConnectionMode();

            // The 8540 init result is not checked, so an 8540 failure never makes this method
            // return false.
            data8540Receiver.InitModule8540();
            ModuleConnectionMode mode8540 = data8540Receiver.GetConnectionMode();

            // The controller reports REAL only when all three modules are REAL. For example, a
            // REAL 9063, a REAL 8960 and a SIMULATED 8540 give SIMULATED overall.
            if (mode9063 == ModuleConnectionMode.SIMULATED ||
                mode8960 == ModuleConnectionMode.SIMULATED ||
                mode8540 == ModuleConnectionMode.SIMULATED)
            {
                connectionMode = ModuleConnectionMode.SIMULATED;
            }
            else
            {
                connectionMode = ModuleConnectionMode.REAL;
            }

            // When no module index is assigned, all three are -1 and the controller is forced to
            // SIMULATED, even if every receiver reported REAL.
            if (dataReceiver.Module9063Index == -1 &&
                data8960Receiver.Module8960Index == -1 &&
                data8540Receiver.Module8540Index == -1)
            {
                connectionMode = ModuleConnectionMode.SIMULATED;
            }
            
            return true;
        }

        
        /// <summary>
        /// To set 9063 module index
        /// </summary>
        /// <param name="index"></param>
        public void SetModule9063Index(int index)
        {
            // Setting an index of -1 on all three modules makes InitModules fall back to
            // SIMULATED.
            dataReceiver.Module9063Index = index;
        }

        /// <summary>
        /// Set 8960 module index
        /// </summary>
        /// <param name="index"></param>
        public void SetModule8960Index(int index)
        {
            data8960Receiver.Module8960Index = index;
        }

        /// <summary>
        /// Set 8540 module index
        /// </summary>
        /// <param name="index"></param>
        public void SetModule8540Index(int index)
        {
            data8540Receiver.Module8540Index = index;
        }
        
        /// <summary>
        /// To get the connection mode of the module
        /// </summary>
        /// <returns>
        /// The current connection mode.
        /// </returns>
        public ModuleConnectionMode GetConnectionMode()
        {
            // This value is the one set by SetConnectionMode or derived by InitModules. It is not
            // re-read from the receivers.
            return connectionMode;
        }

        /// <summary>
        /// Check if module is valid
        /// </summary>
        /// <param name="module">
        /// Module ID
        /// </param>
        /// <param name="index">
        /// Module index
        /// </param>
        /// <returns>
        /// True if valid, false otherwise
        /// </returns>
        public bool IsModuleValid(int module, int index)
        {
            // A temporary AcqWrapped is created for this single query and disposed right after, so
            // no handle is kept between calls. The value 1000 is passed through unchanged.
            AcqWrapped acq = new AcqWrapped(module, index, 1000);
            bool error = acq.GetModuleValid();
            acq.Dispose();

            // The variable is named error, but it holds the validity flag and is returned as is:
            // true means valid.
            return error;
        }

        /// <summary>
        /// Set the range type
        /// </summary>
        /// <param name="index">
        /// The index of the instrument we want to get the range.
        /// </param>
        /// <param name="range">
        /// The range type we want to set.
        /// </param>
        public void SetInputRangeE(int index, LVEmsGlobal.InputRangeE range)
        {
            // The range is stored in the 9063 receiver first, so UpdateRange reads the new setting
            // when it runs next.
            dataReceiver.SetInputRangeE(index, range);
            outputController.UpdateRange();
        }

        /// <summary>
        /// Get the range type
        /// </summary>
        /// <param name="index">
        /// The index of the instrument we want to get the range.
        /// </param>
        /// <returns>
        /// The corresponding range.
        /// </returns>
        public LVEmsGlobal.InputRangeE GetInputRangeE(int index)
        {
            // This returns the range reported by the receiver. GetInputRangeSettingE returns the
            // configured setting, which can differ from it.
            return dataReceiver.GetInputRangeE(index);
        }

        /// <summary>
        /// Get the range type setting value
        /// </summary>
        /// <param name="index">
        /// The index of the instrument we want to get the range.
        /// </param>
        /// <returns>
        /// The corresponding range setting value.
        /// </returns>
        public LVEmsGlobal.InputRangeE GetInputRangeSettingE(int index)
        {
            return dataReceiver.GetInputRangeSettingE(index);
        }

        /// <summary>
        /// Set the range type
        /// </summary>
        /// <param name="index">
        /// The index of the instrument we want to set the range.
        /// </param>
        /// <param name="range">
        /// The range value of the specified instrument.
        /// </param>
        public void SetInputRangeI(int index, LVEmsGlobal.InputRangeI range)
        {
            // The order is the same as for voltage ranges: store the new current range first, then
            // let the output controller pick it up.
            dataReceiver.SetInputRangeI(index, range);
            outputController.UpdateRange();
        }

        /// <summary>
        /// Get the range type
        /// </summary>
        /// <param name="index">
        /// The index of the instrument we want to get the range.
        /// </param>
        /// <returns>
        /// The corresponding range.
        /// </returns>
        public LVEmsGlobal.InputRangeI GetInputRangeI(int index)
        {
            return dataReceiver.GetInputRangeI(index);
        }

        /// <summary>
        /// Get the range type setting value
        /// </summary>
        /// <param name="index">
        /// The index of the instrument we want to get the range.
        /// </param>
        /// <returns>
        /// The corresponding range setting value.
        /// </returns>
        public LVEmsGlobal.InputRangeI GetInputRangeSettingI(int index)
        {
            return dataReceiver.GetInputRangeSettingI(index);
        }

        /// <summary>
        /// To get the sample frequency rate
        /// </summary>
        /// <param name="instrumentID">
        /// Instrument id
        /// </param>
        /// <returns></returns>
        public float GetSampleFrequency(int instrumentID)
        {
            // Only instrument 0, the metering controller, has a sample frequency here. Every other
            // ID returns 0.
            if (instrumentID == 0)
            {
                return meteringController.SampleFreq;
            }
            return 0;
        }

        /// <summary>
        /// To set the sample frequency rate
        /// </summary>
        /// <param name="instrumentID">
        /// Instrument id
        /// </param>
        /// <param name="samplingFrequency">
        /// Sampling frequency
        /// </param>
        public void SetBaseFrequency(int instrumentID, float samplingFrequency)
        {
            // Instrument 0 maps to the metering controller and instrument 8 to series
            // compensation. Any other ID is silently ignored.
            switch (instrumentID)
            {
                case 0:
                    meteringController.BaseFreq = samplingFrequency;
                    break;
                case 8:
                    seriesCompensationController.BaseFreq = samplingFrequency;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Test if the module clip for the specified input.
        /// </summary>
        /// <param name="input">
        /// specified input
        /// </param>
        public bool Clipping(int input)
        {
            return dataReceiver.Clipping(input);
        }

        /// <summary>
        /// Starts the dataReceiver thread (see:
        /// LVAcqEmsDaiDataReceiver.Start).
        /// </summary>
        /// <remarks>
        /// The thread must have been previously created.
        /// </remarks>
        /// <exception cref="LVAcqEmsDacInterfaceException">
        /// Thrown if the EMS DAC Interface fails to successfully start
        /// acquiring data.
        /// </exception>                 
        public void StartThread9063()
        {
            dataReceiver.Start();
        }

        /// <summary>
        /// Starts the data8960Receiver thread (see:
        /// LVAcq8960DataReceiver.Start).
        /// </summary>
        /// <remarks>
        /// The thread must have been previously created.
        /// </remarks>
        /// <exception cref="LVAcq8960Exception">
        /// Thrown if the EMS DAC Interface fails to successfully start
        /// acquiring data.
        /// </exception>                 
        public void StartThread8960()
        {
            data8960Receiver.Start();
        }

        /// <summary>
        /// Starts the data8540Receiver thread (see:
        /// LVAcq8540DataReceiver.Start).
        /// </summary>
        /// <remarks>
        /// The thread must have been previously created.
        /// </remarks>
        /// <exception cref="LVAcq8540Exception">
        /// Thrown if the EMS DAC Interface fails to successfully start
        /// acquiring data.
        /// </exception>                 
        public void StartThread8540()
        {
            data8540Receiver.Start();
        }        

        /// <summary>
        /// Stops the dataReceiver thread (see:
        /// LVAcqEmsDaiDataReceiver.Stop).
        /// </summary>
        public void StopThread9063()
        {
            // This stop passes false, unlike Disconnect and Dispose, which pass true.
            dataReceiver.Stop(false);
        }

        /// <summary>
        /// Stops the dataReceiver thread (see:
        /// LVAcq8960DataReceiver.Stop).
        /// </summary>
        public void StopThread8960()
        {
            data8960Receiver.Stop();
        }

        /// <summary>
        /// Stops the dataReceiver thread (see:
        /// LVAcq8540DataReceiver.Stop).
        /// </summary>
        public void StopThread8540()
        {
            data8540Receiver.Stop();
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Support for the GC Dispose pattern for object cleanup. This
        /// is the primary interface to use to clean up our resources.
        /// </summary>
        public void Dispose()
        {
            // All receivers are stopped before any of them is disposed, so no acquisition thread
            // is still running on a disposed receiver.
            dataReceiver.Stop(true);
            data8960Receiver.Stop();
            data8540Receiver.Stop();
            dataReceiver.Dispose();
            data8960Receiver.Dispose();
            data8540Receiver.Dispose();
        }
        #endregion
        #region IBufferController

        /// <summary>
        /// Remove the specified buffer from the list of the buffers to work on.
        /// </summary>
        /// <param name="buffer">
        /// The buffer to remove.
        /// </param>
        public void RemoveBuffer(LVAcqDataBuffer buffer)
        {
        }

        #endregion

        #region Status methods
        /// <summary>
        /// Gets the 8960 discharger step.
        /// </summary>
        public PrivoTia.LVEms8960.DischargeStep Get8960DischargerStep()
        {
            // The 8960 status getters below read from the 8960 controller, not from the data
            // receiver.
            return _8960Controller.Get8960DischargerStep();
        }
        /// <summary>
        /// Gets the 8960 charger step.
        /// </summary>
        public PrivoTia.LVEms8960.ChargeStep Get8960ChargerStep()
        {
            return _8960Controller.Get8960ChargerStep();
        }
        /// <summary>
        /// Gets the 8960 discharger duration.
        /// </summary>
        public double Get8960DischargerDuration()
        {
            return _8960Controller.Get8960DischargerDuration();
        }
        /// <summary>
        /// Gets the 8960 stop parameter.
        /// </summary>
        public PrivoTia.LVEms8960.StopParameter Get8960StopParameter()
        {
            return _8960Controller.Get8960StopParameter();
        }


        /// <summary>
        /// Gets the 9063 error type.
        /// </summary>
        public LVEmsGlobal.ErrorType GetErrorType9063()
        {
            return dataReceiver.GetErrorType9063();
        }
        /// <summary>
        /// Gets the 8960 error type.
        /// </summary>
        public LVEmsGlobal.ErrorType GetErrorType8960()
        {
            return data8960Receiver.GetErrorType8960();
        }
        /// <summary>
        /// Sets the 9063 error type.
        /// </summary>
        public void SetErrorType9063(LVEmsGlobal.ErrorType errorType)
        {
            dataReceiver.SetErrorType9063(errorType);
        }
        /// <summary>
        /// Sets the 8960 error type.
        /// </summary>
        public void SetErrorType8960(LVEmsGlobal.ErrorType errorType)
        {
            data8960Receiver.SetErrorType8960(errorType);
        }
        /// <summary>
        /// Gets the highest priority opening error.
        /// </summary>
        /// <returns>
        /// Opening error, VIDE if no error.
        /// </returns>
        public LVEmsGlobal.OpeningErrorEnum GetOpeningError()
        {
            // VIDE is returned when the table is empty.
            LVEmsGlobal.OpeningErrorEnum error = LVEmsGlobal.OpeningErrorEnum.VIDE;

            if (openingError.Count > 0)
            {
                // The table works as a stack. The most recently added error comes back first and
                // is removed, so each error is reported only once.
                error = (LVEmsGlobal.OpeningErrorEnum)openingError[openingError.Count - 1];
                openingError.RemoveAt(openingError.Count - 1);
            }

            return error;
        }

        /// <summary>
        /// Add an opening error into the opening error table.
        /// </summary>
        /// <param name="error">
        /// Type of opening error.
        /// </param>
        public void AddOpeningError(LVEmsGlobal.OpeningErrorEnum error)
        {
            // Duplicates are kept, so the same error added twice is returned by two separate calls
            // to GetOpeningError.
            openingError.Add(error);
        }
        /// <summary>
        /// Gets the number of 8960 disconnections.
        /// </summary>
        public int Get8960NbDeconnection()
        {
            return data8960Receiver.Get8960NbDeconnection();
        }
        /// <summary>
        /// Gets the number of 9063 disconnections.
        /// </summary>
        public int Get9063NbDeconnection()
        {
            return dataReceiver.Get9063NbDeconnection();
        }


        /// <summary>
        /// Sets the executing mode of the 8960 module.
        /// </summary>
        public void SetLVDACMode(LVApp.ExecutingMode mode)
        {
            _8960Controller.SetLVDACMode(mode);
        }


        /// <summary>
        /// Each check below can overwrite the result of the ones before it, so the order matters:
        /// the last rule that matches decides the answer. An inrush-current thyristor setup always
        /// gives false, whatever the chopper says. A wind-cluster home-energy setup or an SVM
        /// rectifier comes later, though, and can set the result back to true if its power is off.
        /// </summary>
        public bool IsDigitalOutputValid()
        {
            // With no matching module configuration, the digital output counts as valid.
            bool valid = true;
            
            // A VDC2AC chopper makes the digital output valid only while the chopper power is off.
            if (chopperController.GetChopperType() == LVEmsChopper.FunctionType.VDC2AC)
            {
                valid = !chopperController.GetChopperPower();
            }


            // A single-phase thyristor in phase-control mode makes the digital output valid only
            // while the thyristor power is off.
            if(thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SINGLE_PHASE &&
                thyristorController.GetThyristorModeSinglePhase() == LVEmsThyristor.CtrlModeSinglePhase.CTRLMODESINGLEPHASE_PHASECONTROL)
                {
                    valid = !thyristorController.GetThyristorPower();
                }

            // This check comes after the single-phase check, so an inrush-current setup gives
            // false even when the thyristor power is off.
            if(thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.INRUSH_CURRENT)
            {
                    valid = false;
            }


            // This test runs after the thyristor checks and replaces their result when it matches.
            if(homeEnergyController.GetHomeEnergyType() == LVEmsHomeEnergy.FunctionType.WIND_CLUSTER)
                {
                    valid = !homeEnergyController.GetHomeEnergyPower();
                }

            // This is the last rule, so when the rectifier type is SVM its power state alone
            // decides the result.
            if(pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.SVM_RECTIFIER)
                {
                    valid = !pwmRectifierController.GetPwmRectifierPower();
                }

            return valid;
        }
        #endregion
    }
}
