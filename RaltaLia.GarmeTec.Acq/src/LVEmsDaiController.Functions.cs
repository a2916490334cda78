/*
 * Exposes one flat set of operations and routes each call to the sub-controller that owns that
 * device or function: thyristor, SVC, PWM rectifier, the 8960 and 8540 units, StatCom, metering,
 * harmonic analysis and series compensation. Nearly every member is a single forward that passes
 * its argument on unchanged, with no range checks and no state kept in this part of the class. The
 * acquisition starters are the exception. They ask each device controller whether it is powered,
 * or whether the generator control is open, and run that device's input validation in a fixed
 * order. The metering and series-compensation starters also check sample counts before they start
 * anything. Set8960OpStatus likewise does more than forward: it also clears a disconnection
 * counter on the 8960 data receiver.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using RaltaLia.Acq;
using RaltaLia.Instruments;
using RaltaLia.Settings;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{

    public partial class LVEmsDaiController : MarshalByRefObject, IEmsDaiController, IController, IBufferController
    {
        /// <summary>
        /// The gain is handed to thyristorController as given; this layer does no clamping, so any
        /// range rule lives in that controller.
        /// </summary>
        public void SetThyristorKi(float ki)
        {
            this.thyristorController.SetThyristorKi(ki);
        }

        /// <summary>
        /// Selects the feedback source through an LVEmsThyristor enum, so the valid choices are
        /// fixed by that type rather than checked here.
        /// </summary>
        public void SetThyristorFeedback(LVEmsThyristor.FeedbackEnum feedback)
        {
            this.thyristorController.SetThyristorFeedback(feedback);
        }

        /// <summary>
        /// This limit is forwarded on its own and is not compared here with the feedback source
        /// chosen above.
        /// </summary>
        public void SetThyristorFeedbackMax(float feedbackMax)
        {
            this.thyristorController.SetThyristorFeedbackMax(feedbackMax);
        }

        /// <summary>
        /// Only the application type changes; none of the thyristor setters in this file call
        /// RefreshThyristor themselves.
        /// </summary>
        public void SetThyristorApplication(LVEmsThyristor.ApplicationType appType)
        {
            this.thyristorController.SetThyristorApplication(appType);
        }

        /// <summary>
        /// This is the only thyristor refresh entry point here, so a caller that changes settings
        /// through the setters above must request any refresh through this call.
        /// </summary>
        public void RefreshThyristor()
        {
            this.thyristorController.RefreshThyristor();
        }

        /// <summary>
        /// Set the function.
        /// </summary>
        public void SetSvcType(LVEmsSvc.FunctionType svcType)
        {
            // Like every other SVC setter in this file, it does not trigger RefreshSvc.
            this.svcController.SetSvcType(svcType);
        }

        /// <summary>
        /// Set the firing angle control mode.
        /// </summary>
        public void SetSvcFiringAngleControl(LVEmsSvc.FiringAngleControlEnum firingAngleControl)
        {
            // The mode enum reaches svcController unchanged; whether SetSvcFiringAngle matters
            // under a given mode is left to that controller.
            this.svcController.SetSvcFiringAngleControl(firingAngleControl);
        }

        /// <summary>
        /// Set the firing angle
        /// </summary>
        public void SetSvcFiringAngle(float firingAngle)
        {
            // The angle is passed through as a float, with no unit conversion or clamping in this
            // layer.
            this.svcController.SetSvcFiringAngle(firingAngle);
        }

        /// <summary>
        /// Set the SVC power
        /// </summary>
        public void SetSvcPower(bool power)
        {
            // GetSvcPower on this same controller is what SetStartMeteringAcq and
            // SetStartHarmonicAcq read to decide whether SVC inputs must be validated before an
            // acquisition starts.
            this.svcController.SetSvcPower(power);
        }

        /// <summary>
        /// Set the mode SVC
        /// </summary>
        public void SetSvcModeSVC(LVEmsSvc.CtrlModeSVC ctrlModeSVC)
        {
            // The control mode uses LVEmsSvc.CtrlModeSVC, a different enum from the firing-angle
            // control mode above.
            this.svcController.SetSvcModeSVC(ctrlModeSVC);
        }

        public void SetSvcTscControl(LVEmsSvc.TscControlEnum tscControl)
        {
            // This sets the overall TSC control choice. Each of the two TSC units then gets its
            // own TscState through the two setters that follow.
            this.svcController.SetSvcTscControl(tscControl);
        }

        public void SetSvcTsc1(LVEmsSvc.TscState tsc1)
        {
            // This sets the first unit only; the state of the second unit is untouched.
            this.svcController.SetSvcTsc1(tsc1);
        }

        public void SetSvcTsc2(LVEmsSvc.TscState tsc2)
        {
            // This is independent of SetSvcTsc1, and this layer imposes no order between the two
            // calls.
            this.svcController.SetSvcTsc2(tsc2);
        }

        public void SetSvcReference(float svcReference)
        {
            this.svcController.SetSvcReference(svcReference);
        }

        public void SetSvcKp(float svcKp)
        {
            // The proportional and integral gains arrive in two separate calls, so changing both
            // means two forwards with no combined update here.
            this.svcController.SetSvcKp(svcKp);
        }

        public void SetSvcKi(float svcKi)
        {
            this.svcController.SetSvcKi(svcKi);
        }

        public void SetSvcPhaseAdjuster(float svcPhaseAdjuster)
        {
            // The adjuster is a float here, unlike SetPwmRectifierPhaseAjuster, which takes an
            // int.
            this.svcController.SetSvcPhaseAdjuster(svcPhaseAdjuster);
        }

        public void RefreshSvc(LVEmsGlobal.PoolAdding poolAdding)
        {
            // This is the only refresh in this file that takes an argument; the PoolAdding value
            // is passed straight through to svcController.
            this.svcController.RefreshSvc(poolAdding);
        }

        public void SetPwmRectifierType(LVEmsPwmRectifier.FunctionType pwmRectifierType)
        {
            // The function type comes from the LVEmsPwmRectifier enum and is forwarded without a
            // refresh.
            this.pwmRectifierController.SetPwmRectifierType(pwmRectifierType);
        }

        public LVEmsGlobal.ErrorType SetPwmRectifierPower(bool power)
        {
            // The variable starts at NoError and is never reassigned, so this method returns
            // NoError on every path.
            LVEmsGlobal.ErrorType errorType = LVEmsGlobal.ErrorType.NoError;

            // No result is read back from this forward, so nothing pwmRectifierController does
            // here can change the returned value.
            pwmRectifierController.SetPwmRectifierPower(power);
            return errorType;
        }

        public void SetPwmRectifierActiveCurrentCommand(float activeCurrentCommand)
        {
            // The active and reactive current commands are set by separate calls, and this layer
            // does not check them against each other.
            this.pwmRectifierController.SetPwmRectifierActiveCurrentCommand(activeCurrentCommand);
        }

        public void SetPwmRectifierReactiveCurrentCommand(float reactiveCurrentCommand)
        {
            this.pwmRectifierController.SetPwmRectifierReactiveCurrentCommand(reactiveCurrentCommand);
        }

        public void SetPwmRectifierPhaseAjuster(int phaseAjuster)
        {
            // The adjuster arrives as an int and reaches the rectifier controller unchanged.
            this.pwmRectifierController.SetPwmRectifierPhaseAjuster(phaseAjuster);
        }

        public void SetPwmRectifierActiveCurrentKp(float activeCurrentKp)
        {
            // The active-current and reactive-current loops each get their own Kp and Ki setters,
            // four forwards in all.
            this.pwmRectifierController.SetPwmRectifierActiveCurrentKp(activeCurrentKp);
        }

        public void SetPwmRectifierActiveCurrentKi(float activeCurrentKi)
        {
            this.pwmRectifierController.SetPwmRectifierActiveCurrentKi(activeCurrentKi);
        }

        public void SetPwmRectifierReactiveCurrentKp(float reactiveCurrentKp)
        {
            this.pwmRectifierController.SetPwmRectifierReactiveCurrentKp(reactiveCurrentKp);
        }

        public void SetPwmRectifierReactiveCurrentKi(float reactiveCurrentKi)
        {
            this.pwmRectifierController.SetPwmRectifierReactiveCurrentKi(reactiveCurrentKi);
        }

        public void SetPwmRectifierDCBusVoltage(float value)
        {
            // The DC bus voltage setpoint is forwarded as a float with no check against the
            // current commands.
            this.pwmRectifierController.SetPwmRectifierDCBusVoltage(value);
        }

        public void SetPwmRectifierControllerKp(float value)
        {
            // These Kp and Ki are separate from the active and reactive current gains above and go
            // to their own setters.
            this.pwmRectifierController.SetPwmRectifierControllerKp(value);
        }

        public void SetPwmRectifierControllerKi(float value)
        {
            this.pwmRectifierController.SetPwmRectifierControllerKi(value);
        }

        public void SetPwmRectifierDutyCycle(float value)
        {
            this.pwmRectifierController.SetPwmRectifierDutyCycle(value);
        }

        public void RefreshPwmRectifier()
        {
            // None of the PWM rectifier setters above call this, so any refresh after settings
            // change is requested here.
            this.pwmRectifierController.RefreshPwmRectifier();
        }

        // Function use to change the server intrumentation data  
        public void SetIDataTableProxy(IDataTableProxy iDataTableProxy)
        {
            // Only the 8960 controller receives the proxy in this file; dataReceiver and the other
            // sub-controllers are not given it here.
            this._8960Controller.SetIDataTableProxy(iDataTableProxy);
        }

        public void Set8960ControlMode(int controlMode)
        {
            // The control mode is a plain int, so its meaning depends wholly on how the 8960
            // controller interprets the number.
            this._8960Controller.Set8960ControlMode(controlMode);
        }

        public void Set8960PulleyRatio(int pRatioMode)
        {
            this._8960Controller.Set8960PulleyRatio(pRatioMode);
        }

        public void Set8960PowerSupplyType(int powerSupplyType)
        {
            // This is a property assignment rather than a method call, as are the other settings
            // down to SetOverHeat except Set8960RecordData. Whatever those setters trigger is up
            // to the 8960 controller.
            this._8960Controller.PowerSupplyType = powerSupplyType;
        }

        public void Set8960LoadType(int loadType)
        {
            this._8960Controller.LoadType = loadType;
        }

        public void Set8960Direction(LVEms8960.DirectionType direction)
        {
            // The direction is given as an LVEms8960.DirectionType, unlike the int-typed power
            // supply and load types above.
            this._8960Controller.DirectionType = direction;
        }

        public void Set8960EmulatorType(LVEms8960.EmulatorType emulatorType)
        {
            this._8960Controller.EmulatorType = emulatorType;
        }

        public void Set8960Polarity(LVEms8960.PolarityEnum polarity)
        {
            this._8960Controller.Polarity = polarity;
        }

        public void Set8960BatteryType(LVEms8960.BatteryTypeEnum batteryType)
        {
            this._8960Controller.BatteryType = batteryType;
        }

        public void Set8960EmulatorTypePS(LVEms8960.EmulatorTypePSEnum emulatorTypePS)
        {
            this._8960Controller.EmulatorTypePS = emulatorTypePS;
        }

        public void Set8960ChargerTypeLeadAcid(LVEms8960.ChargerTypeLeadAcidEnum chargerTypeLeadAcid)
        {
            this._8960Controller.ChargerTypeLeadAcid = chargerTypeLeadAcid;
        }

        public void Set8960ChargerTypeNiMH(LVEms8960.ChargerTypeNiMHEnum chargerTypeNiMH)
        {
            this._8960Controller.ChargerTypeNiMH = chargerTypeNiMH;
        }

        public void Set8960RecordData(YesNo recordData)
        {
            // This one goes through a method instead of a property, and takes a YesNo value rather
            // than a bool.
            this._8960Controller.Set8960RecordData(recordData);
        }

        public void SetThermistorType(LVEms8960.ThermistorType thermistorType)
        {
            // The name carries no 8960 prefix, yet it writes to the 8960 controller like its
            // neighbours.
            this._8960Controller.ThermistorType = thermistorType;
        }

        public void SetOverHeat(float overHeat)
        {
            this._8960Controller.OverHeat = overHeat;
        }

        public void Set8960OpStatus(int operationStatus)
        {
            // The new operation status is forwarded first, and then the receiver's counter is
            // cleared.
            this._8960Controller.Set8960OpStatus(operationStatus);
            // Every op-status command, whatever its value, clears the disconnection count held by
            // data8960Receiver, so counting restarts from zero after each command.
            this.data8960Receiver.Reset8960NbDeconnection();
        }

        public LVEms8960.Power Get8960OpStatus()
        {
            // This returns LVEms8960.Power, while Set8960OpStatus takes an int, so a read value
            // cannot be passed straight back to the setter without a conversion.
            return this._8960Controller.Get8960OpStatus();
        }

        public void Set8960Voltage(float value)
        {
            // The plain setpoint and its Plus and Neg variants are separate forwards, and nothing
            // here checks that the positive and negative values are ordered.
            this._8960Controller.Set8960Voltage(value);
        }

        public void Set8960VoltagePlus(float value)
        {
            this._8960Controller.Set8960VoltagePlus(value);
        }

        public void Set8960VoltageNeg(float value)
        {
            this._8960Controller.Set8960VoltageNeg(value);
        }

        /// <summary>
        /// The current setpoints follow the same pattern as the voltages above: plain, Plus and
        /// Neg, each forwarded on its own.
        /// </summary>
        public void Set8960Current(float value)
        {
            this._8960Controller.Set8960Current(value);
        }

        public void Set8960CurrentPlus(float value)
        {
            this._8960Controller.Set8960CurrentPlus(value);
        }

        public void Set8960CurrentNeg(float value)
        {
            this._8960Controller.Set8960CurrentNeg(value);
        }

        public void Set8960ACSourceVoltage(float value)
        {
            // For the AC source, the voltage is a float while the offset and frequency setters
            // take ints.
            this._8960Controller.Set8960ACSourceVoltage(value);
        }

        public void Set8960ACSourceOffset(int value)
        {
            this._8960Controller.Set8960ACSourceOffset(value);
        }

        public void Set8960ACSourceFrequency(int value)
        {
            this._8960Controller.Set8960ACSourceFrequency(value);
        }

        public void Set8960AC50Voltage(float value)
        {
            // The 50 and 60 voltages are set independently, and neither call changes the AC source
            // frequency.
            this._8960Controller.Set8960AC50Voltage(value);
        }

        public void Set8960AC60Voltage(float value)
        {
            this._8960Controller.Set8960AC60Voltage(value);
        }

        // FLO
        public void Set8960FloFloatVoltage(float value)
        {
            this._8960Controller.Set8960FloFloatVoltage(value);
        }

        // FLA
        public void Set8960FlaMaxCurrent(float value)
        {
            // The FLA group needs four separate calls for maximum current, gassing voltage,
            // constant current and float voltage, and no value is checked against another.
            this._8960Controller.Set8960FlaMaxCurrent(value);
        }

        public void Set8960FlaGassingVoltage(float value)
        {
            this._8960Controller.Set8960FlaGassingVoltage(value);
        }

        public void Set8960FlaCCurrent(float value)
        {
            this._8960Controller.Set8960FlaCCurrent(value);
        }

        public void Set8960FlaFloatVoltage(float value)
        {
            this._8960Controller.Set8960FlaFloatVoltage(value);
        }

        // CV
        public void Set8960CvCurrent(float value)
        {
            // The CV group takes a current and a cutoff voltage through two independent forwards.
            this._8960Controller.Set8960CvCurrent(value);
        }

        public void Set8960CvCutoffVoltage(float value)
        {
            this._8960Controller.Set8960CvCutoffVoltage(value);
        }

        // Temp
        public void Set8960TCO(float value)
        {
            // The TCO value and the Tc current and time limit are each forwarded without any unit
            // handling.
            this._8960Controller.Set8960TCO(value);
        }

        public void Set8960TcCurrent(float value)
        {
            this._8960Controller.Set8960TcCurrent(value);
        }

        public void Set8960TcTimeLimit(float value)
        {
            this._8960Controller.Set8960TcTimeLimit(value);
        }

        // DV
        public void Set8960DVCurrent(float value)
        {
            // The DV group has a current plus a dV value, each set through its own call.
            this._8960Controller.Set8960DVCurrent(value);
        }

        public void Set8960DVdV(float value)
        {
            this._8960Controller.Set8960DVdV(value);
        }

        // DT
        public void Set8960DTCurrent(float value)
        {
            // The DT group has a current plus a dT value, each set through its own call.
            this._8960Controller.Set8960DTCurrent(value);
        }

        public void Set8960DTdT(float value)
        {
            this._8960Controller.Set8960DTdT(value);
        }

        // TSC
        public void Set8960TscCurrent1(float value)
        {
            // The TSC stages are asymmetric: stage 1 takes a current and a dT, stage 2 a current
            // and a duration, and stage 3 a current only.
            this._8960Controller.Set8960TscCurrent1(value);
        }

        public void Set8960TscdT1(float value)
        {
            this._8960Controller.Set8960TscdT1(value);
        }

        public void Set8960TscCurrent2(float value)
        {
            this._8960Controller.Set8960TscCurrent2(value);
        }

        public void Set8960TscDuration2(float value)
        {
            this._8960Controller.Set8960TscDuration2(value);
        }

        public void Set8960TscCurrent3(float value)
        {
            this._8960Controller.Set8960TscCurrent3(value);
        }

        // Discharge
        public void Set8960DisCurrent(float value)
        {
            // The discharge group takes a current, a duration and a cutoff voltage, forwarded one
            // at a time.
            this._8960Controller.Set8960DisCurrent(value);
        }

        public void Set8960DisDuration(float value)
        {
            this._8960Controller.Set8960DisDuration(value);
        }

        public void Set8960DisCutoffVoltage(float value)
        {
            this._8960Controller.Set8960DisCutoffVoltage(value);
        }

        public void Set8960TqTorque2Quad(float value)
        {
            this._8960Controller.Set8960TqTorque2Quad(value);
        }

        public void Set8960SpPrimeMover(float value)
        {
            this._8960Controller.Set8960SpPrimeMover(value);
        }

        public void Set8960SpeedDroop(LVEms8960.SpeedDroopType value)
        {
            // This selects the droop type via LVEms8960.SpeedDroopType; the numeric droop itself
            // is set by Set8960Droop.
            this._8960Controller.Set8960SpeedDroop(value);
        }

        public void Set8960Droop(float value)
        {
            this._8960Controller.Set8960Droop(value);
        }

        public void Set8960NominalTorque(float value)
        {
            this._8960Controller.Set8960NominalTorque(value);
        }

        public void Set8960SpPrimeMoverCW(float value)
        {
            // Clockwise and counter-clockwise values are set by separate calls, and none mirrors
            // its value to the other direction.
            this._8960Controller.Set8960SpPrimeMoverCW(value);
        }

        public void Set8960SpPrimeMoverCCW(float value)
        {
            this._8960Controller.Set8960SpPrimeMoverCCW(value);
        }

        public void Set8960SpCSPrimeMoverCW(float value)
        {
            this._8960Controller.Set8960SpCSPrimeMoverCW(value);
        }

        public void Set8960SpCSPrimeMoverCCW(float value)
        {
            this._8960Controller.Set8960SpCSPrimeMoverCCW(value);
        }

        public void Set8960SpSpeed4Quad(float value)
        {
            this._8960Controller.Set8960SpSpeed4Quad(value);
        }

        public void Set8960TqPrimeMover(float value)
        {
            this._8960Controller.Set8960TqPrimeMover(value);
        }

        public void Set8960TqCTPrimeMoverCW(float value)
        {
            this._8960Controller.Set8960TqCTPrimeMoverCW(value);
        }

        public void Set8960TqCTPrimeMoverCCW(float value)
        {
            this._8960Controller.Set8960TqCTPrimeMoverCCW(value);
        }

        public void Set8960MlInertia(float value)
        {
            this._8960Controller.Set8960MlInertia(value);
        }

        public void Set8960MlTNCurve(float[,] value)
        {
            // Arrays are reference types, so the 8960 controller receives the caller's own
            // two-dimensional array, not a copy made here.
            this._8960Controller.Set8960MlTNCurve(value);
        }

        public void Set8960SsStartSpeed(float value)
        {
            this._8960Controller.Set8960SsStartSpeed(value);
        }

        public void Set8960SsFinishSpeed(float value)
        {
            this._8960Controller.Set8960SsFinishSpeed(value);
        }

        /// <summary>
        /// The step count arrives as a float, not an int, and is forwarded unchanged.
        /// </summary>
        public void Set8960SsStepNumber(float value)
        {
            this._8960Controller.Set8960SsStepNumber(value);
        }

        public void Set8960SsStepTime(float value)
        {
            this._8960Controller.Set8960SsStepTime(value);
        }

        public void Set8960TsStartTorque(float value)
        {
            this._8960Controller.Set8960TsStartTorque(value);
        }

        public void Set8960TsFinishTorque(float value)
        {
            this._8960Controller.Set8960TsFinishTorque(value);
        }

        public void Set8960TsStepNumber(float value)
        {
            // As with the speed steps, the torque step count is a float passed through as given.
            this._8960Controller.Set8960TsStepNumber(value);
        }

        public void Set8960TsStepTime(float value)
        {
            this._8960Controller.Set8960TsStepTime(value);
        }

        public void Set8960WtWindSpeed(float value)
        {
            this._8960Controller.Set8960WtWindSpeed(value);
        }

        public void Set8960WtAirDensity(float value)
        {
            this._8960Controller.Set8960WtAirDensity(value);
        }

        public void Set8960WtType(LVEms8960.WindTurbineType value)
        {
            // The turbine type is an LVEms8960.WindTurbineType enum; the wind, air, pitch, inertia
            // and gear values around it are floats.
            this._8960Controller.Set8960WtType(value);
        }

        public void Set8960WtPitch(float value)
        {
            this._8960Controller.Set8960WtPitch(value);
        }

        public void Set8960WtInertia(float value)
        {
            this._8960Controller.Set8960WtInertia(value);
        }

        public void Set8960WtGearRatio(float value)
        {
            this._8960Controller.Set8960WtGearRatio(value);
        }

        public void Set8960SpeShading(LVEms8960.SpeShadingEnum value)
        {
            this._8960Controller.Set8960SpeShading(value);
        }

        public void Set8960SpeNbrInSeries(int value)
        {
            // The series and parallel counts are ints, forwarded with no check for zero or
            // negative values.
            this._8960Controller.Set8960SpeNbrInSeries(value);
        }

        public void Set8960SpeNbrInParallel(int value)
        {
            this._8960Controller.Set8960SpeNbrInParallel(value);
        }

        public void Set8960SpePanelCtrl(LVEms8960.PanelCtrlEnum value)
        {
            this._8960Controller.Set8960SpePanelCtrl(value);
        }

        public void Set8960SpeCosTeta(double value)
        {
            // This is the only setter in this file that takes a double.
            this._8960Controller.Set8960SpeCosTeta(value);
        }

        public void Set8960SpeIrradiance(int value)
        {
            // Irradiance is an int here, unlike most 8960 analog settings.
            this._8960Controller.Set8960SpeIrradiance(value);
        }

        public void StartInFirmware(LVEms8960.Power started)
        {
            // This takes the same LVEms8960.Power type that Get8960OpStatus returns.
            this._8960Controller.StartInFirmware(started);
        }

        /// <summary>
        /// Refresh the 8960
        /// </summary>
        public void Refresh8960()
        {
            // Refresh8960, Init8960 and Poll8960 are independent entry points, and this layer
            // enforces no order among them.
            this._8960Controller.Refresh8960();
        }

        ///<summary>
        /// Init the 8960
        /// </summary>
        public void Init8960()
        {
            this._8960Controller.Init8960();

        }

        ///<summary>
        /// Poll the 8960
        /// </summary>
        public void Poll8960()
        {
            this._8960Controller.Poll8960();
        }

        // This function sets the load switch
        public void Set8960LoadSwitch(bool value)
        {
            // The public name has the 8960 prefix, but the call goes to SetLoadSwitch on the 8960
            // controller.
            this._8960Controller.SetLoadSwitch(value);
        }

        // This function asks the 8960 to return some internal speeds used for inertia calculations.
        public void Ask8960SpeedsForInertia()
        {
            this._8960Controller.Ask8960SpeedsForInertia();
        }

        // This function asks the 8960 to calculate kVrpm constant.
        public void Ask8960kVrpm()
        {
            // This returns nothing; the calculated factor is read separately through
            // Get8960kVrpmFactor.
            this._8960Controller.Ask8960kVrpm();
        }

        // This function gets the kVrpm factor that was calculated.
        public float Get8960kVrpmFactor()
        {
            // This reads whatever float the 8960 controller returns, and nothing here checks that
            // Ask8960kVrpm was called first.
            return this._8960Controller.Get8960kVrpmFactor();
        }

        // This function sends the new kVrpm to the EMS so it flashes it where load calibration values are stored.
        public void Write8960kVrpmInFlash()
        {
            this._8960Controller.Write8960kVrpmInFlash();
        }

        // This function asks the 8960 to flash calibrated values.
        public void FlashTorqueValues()
        {
            this._8960Controller.FlashTorqueValues();
        }

        //This function returns speed (rpm) to send to the load for autocalibration. Received from EMS after pressing "Start Auto-calibration".
        public float Get8960SpeedForAutoCalib()
        {
            // This and the next two getters each read one value from the 8960 controller; they are
            // independent calls, not one combined read.
            return this._8960Controller.Get8960SpeedForAutoCalib();
        }

        //This function returns ramp time (s) to send to the load for autocalibration. Received from EMS after pressing "Start Auto-calibration".
        public float Get8960TimeForAutoCalib()
        {
            return this._8960Controller.Get8960TimeForAutoCalib();
        }

        //This function returns target current (A) to send to the load for autocalibration. Received from EMS after pressing "Start Auto-calibration".
        public float Get8960CurrentForAutoCalib()
        {
            return this._8960Controller.Get8960CurrentForAutoCalib();
        }

        // This function sends the new friction table to the EMS
        public void Set8960FrictionLookup(int[] table, bool ccw)
        {
            // The table array is passed by reference and the ccw flag travels with it, so each
            // direction's table needs its own call.
            this._8960Controller.Set8960FrictionLookup(table, ccw);
        }

        //This function tells the 8960 to enter friction calibration mode, which means that it won't accept modbus commands.
        public void Set8960FrictionCalibrationMode()
        {
            // Entering and leaving friction calibration mode are two separate calls, and this
            // layer does not track which mode is active.
            this._8960Controller.Set8960FrictionCalibrationMode();
        }

        // This function tells the 891X to exit friction calibration mode; modbus commands are received again.
        public void Set8960CancelFrictionCalibrationMode()
        {
            this._8960Controller.Set8960CancelFrictionCalibrationMode();
        }

        //This function is called when the user presses the button "Use default friction table" in the friction calibration GUI. It tells the
        //EMS to send the generic friction table (values from P891S-ION) read from I2C to the server.
        public void Set8960CopyDefaultFriction()
        {
            this._8960Controller.Set8960CopyDefaultFriction();
        }

        //This function is called when the user presses the Overwrite button in the friction compensation GUI after having successfully performed a
        //friction calibration cycle. It tells the EMS to flash the current friction table (as shown in the GUI) into the 8960.
        public void Set8960OverwriteFrictionLUT()
        {
            // This forwards with no arguments, so the table that gets written is whatever the 8960
            // controller currently holds.
            this._8960Controller.Set8960OverwriteFrictionLUT();
        }

        // This function tells DE to start calibration.
        public void Set8960StartCalibration()
        {
            this._8960Controller.Set8960StartCalibration();
        }

        // This function tells DE to stop calibration.
        public void Set8960StopCalibration()
        {
            this._8960Controller.Set8960StopCalibration();
        }

        // This function tells the 8960 to run motor at 400 rpm and wait until 8960 calculates
        // speed constant.

        public void Set8960StartkVrpmCalibration()
        {
            // This is the start counterpart of Set8960StopSpeedCalibration below.
            this._8960Controller.Set8960StartkVrpmCalibration();
        }

        // This function tells the 8960 to cancel speed calibration
        public void Set8960StopSpeedCalibration()
        {
            this._8960Controller.Set8960StopSpeedCalibration();
        }

        // Hydraulic
        public void Set8960HtType(LVEms8960.HydraulicTurbineType value)
        {
            // The hydraulic turbine type is an enum, while the vane speeds and inertia that follow
            // are floats.
            this._8960Controller.Set8960HtType(value);
        }

        public void Set8960HtVaneSpeedMax(float value)
        {
            this._8960Controller.Set8960HtVaneSpeedMax(value);
        }

        public void Set8960HtVaneSpeed(float value)
        {
            this._8960Controller.Set8960HtVaneSpeed(value);
        }

        public void Set8960HtInertia(float value)
        {
            this._8960Controller.Set8960HtInertia(value);
        }

        // Bicycle
        public void Set8960BiMass(float value)
        {
            // Each bicycle parameter is a separate float forward, with no check for zero mass,
            // zero diameter or negative values.
            this._8960Controller.Set8960BiMass(value);
        }

        public void Set8960BiWheelDiam(float value)
        {
            this._8960Controller.Set8960BiWheelDiam(value);
        }

        public void Set8960BiCoeffRoll(float value)
        {
            this._8960Controller.Set8960BiCoeffRoll(value);
        }

        public void Set8960BiGearRatio(float value)
        {
            this._8960Controller.Set8960BiGearRatio(value);
        }

        public void Set8960BiArea(float value)
        {
            this._8960Controller.Set8960BiArea(value);
        }

        public void Set8960BiDrag(float value)
        {
            this._8960Controller.Set8960BiDrag(value);
        }

        public void Set8960BiAirDensity(float value)
        {
            this._8960Controller.Set8960BiAirDensity(value);
        }

        public void Set8960BiWindSpeed(float value)
        {
            this._8960Controller.Set8960BiWindSpeed(value);
        }

        public void Set8960BiRoadGrade(float value)
        {
            this._8960Controller.Set8960BiRoadGrade(value);
        }

        public void Set8960BiPowerRider(float value)
        {
            this._8960Controller.Set8960BiPowerRider(value);
        }

        public void Set8960PositiveTorqueCalib(int value)
        {
            // The positive and negative torque calibration values are ints, each set through its
            // own call.
            this._8960Controller.Set8960PositiveTorqueCalib(value);
        }

        public void Set8960NegativeTorqueCalib(int value)
        {
            this._8960Controller.Set8960NegativeTorqueCalib(value);
        }

        public float Get8960VanePosition()
        {
            // This is the only getter in the 8960 group that reads a property of the 8960
            // controller rather than calling a method.
            return this._8960Controller.VanePosition;
        }

        public void Set8960LanguageAndUnits(byte language, byte units, byte analogOutputN, byte control)
        {
            // The four settings go out as bytes in one call, and none of the byte values is
            // checked here.
            this._8960Controller.Set8960LanguageAndUnits(language, units, analogOutputN, control);
        }

        public void Get8960LangAndUnits(ref byte language, ref byte units, ref byte nScale, ref byte control)
        {
            // The ref parameters let the 8960 controller write into the caller's variables;
            // whatever values the caller holds beforehand are passed in as well.
            this._8960Controller.Get8960LangAndUnits(ref language, ref units, ref nScale, ref control);
        }

        public void Get8960CalibrationState(ref bool calibrated, ref bool compensated, ref bool speedCalibrated)
        {
            // All three calibration flags come back in one call through ref bools.
            this._8960Controller.Get8960CalibrationState(ref calibrated, ref compensated, ref speedCalibrated);
        }

        // This function will send a Modbus command line from the Textfield CustomCmd
        public void SendCustomCmd()
        {
            // No command text is passed through this method; the 8960 controller supplies it
            // itself.
            this._8960Controller.SendCustomCmd();
        }

        /// <summary>
        /// Set the function of the 8540
        /// </summary>
        public void Set8540Function(LVEms8540.Function value)
        {
            // The 8540 members forward to _8540Controller, which is separate from the 8960
            // controller used above.
            this._8540Controller.Set8540Function(value);
        }

        /// <summary>
        /// Start or stop the 8540
        /// </summary>
        public void Set8540StartStop(LVEms8540.Power value)
        {
            this._8540Controller.Set8540StartStop(value);
        }

        /// <summary>
        /// Set the speed of the 8540
        /// </summary>
        public void Set8540Speed(float value)
        {
            // Speed and torque are forwarded independently, and this layer does not pick between
            // them by function.
            this._8540Controller.Set8540Speed(value);
        }

        /// <summary>
        /// Set the torque of the 8540
        /// </summary>
        public void Set8540Torque(float value)
        {
            this._8540Controller.Set8540Torque(value);
        }

        /// <summary>
        /// Refresh the 8540
        /// </summary>
        public void Refresh8540()
        {
            this._8540Controller.Refresh8540();
        }

        public LVEmsGlobal.ErrorType SetStartMeteringAcq(bool validation)
        {
            // The result stays NoError unless a device check or a sample-count check below sets
            // it.
            LVEmsGlobal.ErrorType errorType = LVEmsGlobal.ErrorType.NoError;

            // When validation is true, each active device is checked in a fixed order: chopper,
            // PMSM, thyristor, PWM rectifier, synchroscope, home energy, StatCom, SVC, then
            // generator. The first error is returned at once, so later devices are never checked
            // and no acquisition starts.
            if (chopperController.GetChopperPower() && validation)
            {
                errorType = ValidateMeteringInputForChopper();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            
            }

            // If validation is false, every device check is skipped, but the sample-count checks
            // below still run.
            if (pmsmController.GetPmsmPower() && validation)
            {
                errorType = ValidateMeteringInputForPmsm();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }

            if (thyristorController.GetThyristorPower() && validation)
            {
                errorType = ValidateMeteringInputForThyristor();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }

            if (pwmRectifierController.GetPwmRectifierPower() && validation)
            {
                errorType = ValidateMeteringInputForPwmRectifier();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }

            if (synchroscopeController.GetSynchroscopePower() && validation)
            {
                errorType = ValidateMeteringInputForSynchroscope();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }

            if (homeEnergyController.GetHomeEnergyPower() && validation)
            {
                errorType = ValidateMeteringInputForHomeEnergy();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }

            if (statComController.GetStatComPower() && validation)
            {
                errorType = ValidateMeteringInputForStatCom();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }

            if (svcController.GetSvcPower() && validation)
            {
                errorType = ValidateMeteringInputForSvc();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }

            // The generator is gated by GeneratorCtrlOpened rather than a power flag like the
            // other devices.
            if (generatorController.GeneratorCtrlOpened && validation)
            {
                errorType = ValidateMeteringInputForGenerator();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }

            // Example: 500 samples per input and 4 inputs give 2000. TooManyPts if 2000 exceeds
            // MaxAcqSample. Otherwise NotEnoughPts only if 2000 times AcqBuffer still fits within
            // MaxAcqSample and 500 is below WaitingDataNbSample.
            int nbSampleInput = meteringController.GetNbSamplePerInput();
            int totalSample = nbSampleInput * meteringController.NbInput;
            if (totalSample > (int)(LVEmsGlobal.ConstantType.MaxAcqSample))
                errorType = LVEmsGlobal.ErrorType.TooManyPts;
            else if (((totalSample * (int)(LVEmsGlobal.ConstantType.AcqBuffer)) <= (int)(LVEmsGlobal.ConstantType.MaxAcqSample))
                   && (nbSampleInput < (int)(LVEmsGlobal.ConstantType.WaitingDataNbSample)))
                errorType = LVEmsGlobal.ErrorType.NotEnoughPts;

            // Only a NoError result starts metering, and it is always started with true; this
            // method has no path that stops it.
            if (errorType == LVEmsGlobal.ErrorType.NoError)
            {
                meteringController.SetStartMeteringAcq(true);
            }

            return errorType;
        }
        
        public void SetMeteringInputs(int meter, ArrayList inputs)
        {
            // The input list is an untyped ArrayList, and it is forwarded along with the meter
            // index without any check.
            this.meteringController.SetMeteringInputs(meter, inputs);
        }

        public void SetAIInputRange(int index, float min, float max)
        {
            // This goes to dataReceiver, not to the data8960Receiver used by Set8960OpStatus.
            dataReceiver.SetAIInputRange(index, min, max);
        }

        public void SetNbSamplePerInput(int nb)
        {
            // The setter assigns the NbSamplePerInput property, while the getter below and
            // SetStartMeteringAcq read the count through GetNbSamplePerInput.
            meteringController.NbSamplePerInput = nb;
        }

        public int GetNbSamplePerInput()
        {
            return meteringController.GetNbSamplePerInput();
        }

        public void SetSampleFrequency(float freq)
        {
            // The sample rate is stored on meteringController and is not part of the sample-count
            // checks in SetStartMeteringAcq.
            meteringController.SampleFreq = freq;
        }

        public float GetSampleFrequency()
        {
            return meteringController.SampleFreq;
        }

        public void SetNbCycles(int cycles)
        {
            meteringController.SetNbCycles(cycles);
        }

        public float GetFundamentalFreq()
        {
            // The fundamental frequency comes from harmonicController, not from the metering
            // settings.
            return harmonicController.GetFundamentalFreq();
        }

        public void SetHarmonicInput(int input)
        {
            harmonicController.SetHarmonicInput(input);
        }

        public void SetFundamentalFreq(float freq)
        {
            harmonicController.SetFundamentalFreq(freq);
        }

        public LVEmsGlobal.ErrorType SetStartHarmonicAcq(bool value)
        {
            // Unlike SetStartMeteringAcq, this method has no validation flag: every powered device
            // is checked in the same fixed order, and the first error returns before the harmonic
            // controller is touched.
            LVEmsGlobal.ErrorType errorType = LVEmsGlobal.ErrorType.NoError;

            // These checks run for true and false alike, so a request with value false is also
            // refused if a device check fails.
            if (chopperController.GetChopperPower())
            {
                errorType = ValidateHarmonicInputForChopper();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;

            }
            if (pmsmController.GetPmsmPower())
            {
                errorType = ValidateHarmonicInputForPmsm();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }
            if (thyristorController.GetThyristorPower())
            {
                errorType = ValidateHarmonicInputForThyristor();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }
            if (pwmRectifierController.GetPwmRectifierPower())
            {
                errorType = ValidateHarmonicInputForPwmRectifier();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }
            if (synchroscopeController.GetSynchroscopePower())
            {
                errorType = ValidateHarmonicInputForSynchroscope();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }
            if (homeEnergyController.GetHomeEnergyPower())
            {
                errorType = ValidateHarmonicInputForHomeEnergy();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }
            if (statComController.GetStatComPower())
            {
                errorType = ValidateHarmonicInputForStatCom();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }
            if (svcController.GetSvcPower())
            {
                errorType = ValidateHarmonicInputForSvc();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }
            // As in metering, the generator is included when GeneratorCtrlOpened is true rather
            // than through a power getter.
            if (generatorController.GeneratorCtrlOpened)
            {
                errorType = ValidateHarmonicInputForGenerator();
                if (errorType != LVEmsGlobal.ErrorType.NoError)
                    return errorType;
            }

            // This is reached only when every applicable check passed. There are no sample-count
            // limits on this path.
            harmonicController.SetStartHarmonicAcq(value);

            // Reaching this return means errorType is still NoError.
            return errorType;
        }

        public void SetFundamentalFreqType(int type)
        {
            harmonicController.SetFundamentalFreqType(type);
        }

        public LVEmsGlobal.ErrorType SetStartSCAcq(bool value)
        {
            LVEmsGlobal.ErrorType errorType = LVEmsGlobal.ErrorType.NoError;

            // This applies the same two limits as metering, but to the series-compensation counts.
            // For example, 100 samples per input and 8 inputs give 800, which is then tested
            // against MaxAcqSample and AcqBuffer.
            int nbSampleInput = seriesCompensationController.NbSamplePerInput;
            int totalSample = nbSampleInput * seriesCompensationController.NbInput;
            if (totalSample > (int)(LVEmsGlobal.ConstantType.MaxAcqSample))
                errorType = LVEmsGlobal.ErrorType.TooManyPts;
            else if (((totalSample * (int)(LVEmsGlobal.ConstantType.AcqBuffer)) <= (int)(LVEmsGlobal.ConstantType.MaxAcqSample))
                   && (nbSampleInput < (int)(LVEmsGlobal.ConstantType.WaitingDataNbSample)))
                errorType = LVEmsGlobal.ErrorType.NotEnoughPts;

            // The value is forwarded only when the counts pass, so a request with false is also
            // blocked by a count error.
            if (errorType == LVEmsGlobal.ErrorType.NoError)
            {
                seriesCompensationController.SetStartSCAcq(value);
            }

            return errorType;
        }

        public void SetSCInputs(int meter, ArrayList inputs)
        {
            seriesCompensationController.SetSCInputs(meter, inputs);
        }

        public void SetSCNbSamplePerInput(int nb)
        {
            // Unlike the metering setters, the SC sample count and frequency live on
            // seriesCompensationController, so the two acquisitions keep separate settings.
            seriesCompensationController.NbSamplePerInput = nb;
        }

        public int GetSCNbSamplePerInput()
        {
            return seriesCompensationController.NbSamplePerInput;
        }

        public void SetSCSampleFrequency(float freq)
        {
            seriesCompensationController.SampleFreq = freq;
        }

        public float GetSCSampleFrequency()
        {
            return seriesCompensationController.SampleFreq;
        }

        public void SetSCNbCycles(int cycles)
        {
            // This is a property assignment, whereas metering sets its cycle count through the
            // SetNbCycles method.
            seriesCompensationController.NbCycles = cycles;
        }
        
        public void SetStatComType(LVEmsStatCom.FunctionType statComType)
        {
            // This sets only the StatCom function type; the StatCom power flag is changed
            // separately through SetStatComPower.
            this.statComController.SetStatComType(statComType);

        }
        
        public void SetStatComPower(bool power)
        {
            // GetStatComPower on this controller is what both acquisition starters read to decide
            // whether StatCom inputs must be validated.
            this.statComController.SetStatComPower(power);

        }
        
        public void SetStatComControlMode(LVEmsStatCom.CtrlMode ctrlMode)
        {
            // The control mode, the DC and AC reference commands and the Iq reference are all
            // separate forwards, and this layer does not choose among them by mode.
            this.statComController.SetStatComControlMode(ctrlMode);

        }
        
        public void SetStatComVdcRefCommand(float vdcRefCommand)
        {
            this.statComController.SetStatComVdcRefCommand(vdcRefCommand);

        }
        
        public void SetStatComVacRefCommand(float vacRefCommand)
        {
            this.statComController.SetStatComVacRefCommand(vacRefCommand);

        }
        
        public void SetStatComIqRef(float iqRef)
        {
            this.statComController.SetStatComIqRef(iqRef);

        }
    }
}
