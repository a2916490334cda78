/*
 * Forwards instrument and acquisition commands to per-device sub-controllers held in fields: an
 * SVC, a PWM rectifier, a machine emulator family numbered 8960, a unit numbered 8540, metering,
 * harmonic analysis, series compensation, a STATCOM and a PMSM drive. Most members pass their
 * argument straight through, with no checks or conversions at this layer. The members with logic
 * are the three acquisition starters. Before starting, they check each powered or opened device's
 * inputs against the requested inputs and, for metering and series compensation, that the sample
 * count fits a shared budget of 16384 samples. The power and open state those checks read lives in
 * the other sub-controllers, so which checks run depends on earlier setter calls. Because the
 * class derives from MarshalByRefObject, callers in another application domain reach it through a
 * proxy.
 */
using System;
using System.Collections;
using RaltaLia.Acq;
using RaltaLia.Instruments;
using RaltaLia.Settings;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// EMS data acquisition interface (DAI) controller
    /// </summary>
    internal partial class LVEmsDaiController : MarshalByRefObject, IEmsDaiController, IController, IBufferController
    {
        #region "LVEmsSvcController"
        /// <summary>
        /// Each SVC method hands its argument unchanged to svcController, so any limits on
        /// references, gains or phase values are enforced there, not here. The SVC power state
        /// later read by the acquisition starters also comes from this same svcController.
        /// </summary>
        public void SetSvcTscControl(LVEmsSvc.TscControlEnum tscControl)
        {
            svcController.SetSvcTscControl(tscControl);
        }

        public void SetSvcTsc1(LVEmsSvc.TscState tsc1)
        {
            svcController.SetSvcTsc1(tsc1);
        }

        public void SetSvcTsc2(LVEmsSvc.TscState tsc2)
        {
            svcController.SetSvcTsc2(tsc2);
        }

        /// <summary>
        /// Reference, Kp and Ki are independent float forwards; setting one leaves the others as
        /// the sub-controller last stored them.
        /// </summary>
        public void SetSvcReference(float svcReference)
        {
            svcController.SetSvcReference(svcReference);
        }

        public void SetSvcKp(float svcKp)
        {
            svcController.SetSvcKp(svcKp);
        }

        public void SetSvcKi(float svcKi)
        {
            svcController.SetSvcKi(svcKi);
        }

        public void SetSvcPhaseAdjuster(float svcPhaseAdjuster)
        {
            svcController.SetSvcPhaseAdjuster(svcPhaseAdjuster);
        }

        /// <summary>
        /// The pool-adding value is forwarded as is; this layer does not decide how it is applied.
        /// </summary>
        public void RefreshSvc(LVEmsGlobal.PoolAdding poolAdding)
        {
            svcController.RefreshSvc(poolAdding);
        }

        #endregion

        #region "LVEmsPwmRectifierController"
        /// <summary>
        /// All PWM rectifier setters go to pwmRectifierController. GetPwmRectifierPower on that
        /// same object later decides whether the metering and harmonic starters run the rectifier
        /// input check.
        /// </summary>
        public void SetPwmRectifierType(LVEmsPwmRectifier.FunctionType pwmRectifierType)
        {
            pwmRectifierController.SetPwmRectifierType(pwmRectifierType);
        }

        /// <summary>
        /// The method returns NO_ERROR on every call. retVal is set before the forward and never
        /// reassigned, so nothing the sub-controller does is reported through the return value.
        /// </summary>
        public LVEmsGlobal.ErrorType SetPwmRectifierPower(bool power)
        {
            LVEmsGlobal.ErrorType retVal = LVEmsGlobal.ErrorType.NO_ERROR;

            pwmRectifierController.SetPwmRectifierPower(power);
            return retVal;
        }

        public void SetPwmRectifierActiveCurrentCommand(float activeCurrentCommand)
        {
            pwmRectifierController.SetPwmRectifierActiveCurrentCommand(activeCurrentCommand);
        }

        public void SetPwmRectifierReactiveCurrentCommand(float reactiveCurrentCommand)
        {
            pwmRectifierController.SetPwmRectifierReactiveCurrentCommand(reactiveCurrentCommand);
        }

        /// <summary>
        /// The phase adjuster is an int while the other rectifier settings are floats; it is passed
        /// on without conversion.
        /// </summary>
        public void SetPwmRectifierPhaseAjuster(int phaseAjuster)
        {
            pwmRectifierController.SetPwmRectifierPhaseAjuster(phaseAjuster);
        }

        /// <summary>
        /// The active and reactive current loops each have their own Kp and Ki forward. Nothing
        /// here checks that the pairs are set together or in any order.
        /// </summary>
        public void SetPwmRectifierActiveCurrentKp(float activeCurrentKp)
        {
            pwmRectifierController.SetPwmRectifierActiveCurrentKp(activeCurrentKp);
        }

        public void SetPwmRectifierActiveCurrentKi(float activeCurrentKi)
        {
            pwmRectifierController.SetPwmRectifierActiveCurrentKi(activeCurrentKi);
        }

        public void SetPwmRectifierReactiveCurrentKp(float reactiveCurrentKp)
        {
            pwmRectifierController.SetPwmRectifierReactiveCurrentKp(reactiveCurrentKp);
        }

        public void SetPwmRectifierReactiveCurrentKi(float reactiveCurrentKi)
        {
            pwmRectifierController.SetPwmRectifierReactiveCurrentKi(reactiveCurrentKi);
        }

        /// <summary>
        /// The DC bus voltage, controller gains and duty cycle are separate float forwards with no
        /// range checks at this layer.
        /// </summary>
        public void SetPwmRectifierDCBusVoltage(float value)
        {
            pwmRectifierController.SetPwmRectifierDCBusVoltage(value);
        }

        public void SetPwmRectifierControllerKp(float value)
        {
            pwmRectifierController.SetPwmRectifierControllerKp(value);
        }

        public void SetPwmRectifierControllerKi(float value)
        {
            pwmRectifierController.SetPwmRectifierControllerKi(value);
        }

        public void SetPwmRectifierDutyCycle(float value)
        {
            pwmRectifierController.SetPwmRectifierDutyCycle(value);
        }

        /// <summary>
        /// Refresh takes no arguments and is a separate call from the setters; this layer does not
        /// call it on their behalf.
        /// </summary>
        public void RefreshPwmRectifier()
        {
            pwmRectifierController.RefreshPwmRectifier();
        }

        #endregion

        #region "LVEms8960Controller"
        /// <summary>
        /// Everything from here through SendCustomCmd goes to the single _8960Controller instance,
        /// so settings from separate calls accumulate on that one object.
        /// </summary>
        public void SetIDataTableProxy(IDataTableProxy iDataTableProxy)
        {
            _8960Controller.SetIDataTableProxy(iDataTableProxy);
        }

        public void Set8960ControlMode(int controlMode)
        {
            _8960Controller.Set8960ControlMode(controlMode);
        }

        public void Set8960PulleyRatio(int pRatioMode)
        {
            _8960Controller.Set8960PulleyRatio(pRatioMode);
        }

        /// <summary>
        /// From here through SetOverHeat, apart from Set8960RecordData, the value is assigned to a
        /// property of _8960Controller rather than passed to a Set method. Any side effect of the
        /// assignment comes only from that property's setter.
        /// </summary>
        public void Set8960PowerSupplyType(int powerSupplyType)
        {
            _8960Controller.PowerSupplyType = powerSupplyType;
        }

        public void Set8960LoadType(int loadType)
        {
            _8960Controller.LoadType = loadType;
        }

        /// <summary>
        /// Direction, emulator type, polarity, battery and charger types are stored as their typed
        /// enum values. Int settings such as PowerSupplyType and LoadType are stored as raw ints
        /// with no validation here.
        /// </summary>
        public void Set8960Direction(LVEms8960.DirectionType direction)
        {
            _8960Controller.DirectionType = direction;
        }

        public void Set8960EmulatorType(LVEms8960.EmulatorType emulatorType)
        {
            _8960Controller.EmulatorType = emulatorType;
        }

        public void Set8960Polarity(LVEms8960.PolarityEnum polarity)
        {
            _8960Controller.Polarity = polarity;
        }

        public void Set8960BatteryType(LVEms8960.BatteryTypeEnum batteryType)
        {
            _8960Controller.BatteryType = batteryType;
        }

        public void Set8960EmulatorTypePS(LVEms8960.EmulatorTypePSEnum emulatorTypePS)
        {
            _8960Controller.EmulatorTypePS = emulatorTypePS;
        }

        public void Set8960ChargerTypeLeadAcid(LVEms8960.ChargerTypeLeadAcidEnum chargerTypeLeadAcid)
        {
            _8960Controller.ChargerTypeLeadAcid = chargerTypeLeadAcid;
        }

        public void Set8960ChargerTypeNiMH(LVEms8960.ChargerTypeNiMHEnum chargerTypeNiMH)
        {
            _8960Controller.ChargerTypeNiMH = chargerTypeNiMH;
        }

        public void Set8960RecordData(YesNo recordData)
        {
            _8960Controller.Set8960RecordData(recordData);
        }

        public void SetThermistorType(LVEms8960.ThermistorType thermistorType)
        {
            _8960Controller.ThermistorType = thermistorType;
        }

        public void SetOverHeat(float overHeat)
        {
            _8960Controller.OverHeat = overHeat;
        }

        /// <summary>
        /// After the new operation status is forwarded, the disconnection count held by
        /// data8960Receiver is reset, so a count gathered under the previous status does not carry
        /// over. The reset comes second, so if the status call throws, the count is left untouched.
        /// </summary>
        public void Set8960OpStatus(int operationStatus)
        {
            _8960Controller.Set8960OpStatus(operationStatus);
            data8960Receiver.Reset8960NbDeconnection();
        }

        /// <summary>
        /// Returns the sub-controller's operation status as an LVEms8960.Power value, although the
        /// setter above takes a plain int.
        /// </summary>
        public LVEms8960.Power Get8960OpStatus()
        {
            return _8960Controller.Get8960OpStatus();
        }

        /// <summary>
        /// Voltage and current each have base, positive and negative variants, and each variant is
        /// its own forward. Setting one variant does not touch the others at this layer.
        /// </summary>
        public void Set8960Voltage(float value)
        {
            _8960Controller.Set8960Voltage(value);
        }

        public void Set8960VoltagePlus(float value)
        {
            _8960Controller.Set8960VoltagePlus(value);
        }

        public void Set8960VoltageNeg(float value)
        {
            _8960Controller.Set8960VoltageNeg(value);
        }

        public void Set8960Current(float value)
        {
            _8960Controller.Set8960Current(value);
        }

        public void Set8960CurrentPlus(float value)
        {
            _8960Controller.Set8960CurrentPlus(value);
        }

        public void Set8960CurrentNeg(float value)
        {
            _8960Controller.Set8960CurrentNeg(value);
        }

        /// <summary>
        /// AC source voltage is a float while offset and frequency are ints. They are passed on in
        /// those types with no rounding or range check here.
        /// </summary>
        public void Set8960ACSourceVoltage(float value)
        {
            _8960Controller.Set8960ACSourceVoltage(value);
        }

        public void Set8960ACSourceOffset(int value)
        {
            _8960Controller.Set8960ACSourceOffset(value);
        }

        public void Set8960ACSourceFrequency(int value)
        {
            _8960Controller.Set8960ACSourceFrequency(value);
        }

        public void Set8960AC50Voltage(float value)
        {
            _8960Controller.Set8960AC50Voltage(value);
        }

        public void Set8960AC60Voltage(float value)
        {
            _8960Controller.Set8960AC60Voltage(value);
        }

        /// <summary>
        /// The charger and discharge parameters that follow are separate forwards, one per
        /// _8960Controller method. Related values, such as a current and its cutoff voltage, are
        /// not cross-checked against each other here.
        /// </summary>
        public void Set8960FloFloatVoltage(float value)
        {
            _8960Controller.Set8960FloFloatVoltage(value);
        }

        public void Set8960FlaMaxCurrent(float value)
        {
            _8960Controller.Set8960FlaMaxCurrent(value);
        }

        public void Set8960FlaGassingVoltage(float value)
        {
            _8960Controller.Set8960FlaGassingVoltage(value);
        }

        public void Set8960FlaCCurrent(float value)
        {
            _8960Controller.Set8960FlaCCurrent(value);
        }

        public void Set8960FlaFloatVoltage(float value)
        {
            _8960Controller.Set8960FlaFloatVoltage(value);
        }

        public void Set8960CvCurrent(float value)
        {
            _8960Controller.Set8960CvCurrent(value);
        }

        public void Set8960CvCutoffVoltage(float value)
        {
            _8960Controller.Set8960CvCutoffVoltage(value);
        }

        public void Set8960TCO(float value)
        {
            _8960Controller.Set8960TCO(value);
        }

        public void Set8960TcCurrent(float value)
        {
            _8960Controller.Set8960TcCurrent(value);
        }

        public void Set8960TcTimeLimit(float value)
        {
            _8960Controller.Set8960TcTimeLimit(value);
        }

        public void Set8960DVCurrent(float value)
        {
            _8960Controller.Set8960DVCurrent(value);
        }

        public void Set8960DVdV(float value)
        {
            _8960Controller.Set8960DVdV(value);
        }

        public void Set8960DTCurrent(float value)
        {
            _8960Controller.Set8960DTCurrent(value);
        }

        public void Set8960DTdT(float value)
        {
            _8960Controller.Set8960DTdT(value);
        }

        /// <summary>
        /// The three Tsc current values and their accompanying time values are set by independent
        /// calls. Nothing here checks their order or consistency.
        /// </summary>
        public void Set8960TscCurrent1(float value)
        {
            _8960Controller.Set8960TscCurrent1(value);
        }

        public void Set8960TscdT1(float value)
        {
            _8960Controller.Set8960TscdT1(value);
        }

        public void Set8960TscCurrent2(float value)
        {
            _8960Controller.Set8960TscCurrent2(value);
        }

        public void Set8960TscDuration2(float value)
        {
            _8960Controller.Set8960TscDuration2(value);
        }

        public void Set8960TscCurrent3(float value)
        {
            _8960Controller.Set8960TscCurrent3(value);
        }

        public void Set8960DisCurrent(float value)
        {
            _8960Controller.Set8960DisCurrent(value);
        }

        public void Set8960DisDuration(float value)
        {
            _8960Controller.Set8960DisDuration(value);
        }

        public void Set8960DisCutoffVoltage(float value)
        {
            _8960Controller.Set8960DisCutoffVoltage(value);
        }

        public void Set8960TqTorque2Quad(float value)
        {
            _8960Controller.Set8960TqTorque2Quad(value);
        }

        public void Set8960SpPrimeMover(float value)
        {
            _8960Controller.Set8960SpPrimeMover(value);
        }

        /// <summary>
        /// The speed droop setting takes an LVEms8960.SpeedDroopType while Set8960Droop below takes
        /// a float. Both are forwarded separately, and neither call changes the other.
        /// </summary>
        public void Set8960SpeedDroop(LVEms8960.SpeedDroopType value)
        {
            _8960Controller.Set8960SpeedDroop(value);
        }

        public void Set8960Droop(float value)
        {
            _8960Controller.Set8960Droop(value);
        }

        public void Set8960NominalTorque(float value)
        {
            _8960Controller.Set8960NominalTorque(value);
        }

        /// <summary>
        /// The CW and CCW variants are separate forwards, so each direction keeps its own value on
        /// the sub-controller.
        /// </summary>
        public void Set8960SpPrimeMoverCW(float value)
        {
            _8960Controller.Set8960SpPrimeMoverCW(value);
        }

        public void Set8960SpPrimeMoverCCW(float value)
        {
            _8960Controller.Set8960SpPrimeMoverCCW(value);
        }

        public void Set8960SpCSPrimeMoverCW(float value)
        {
            _8960Controller.Set8960SpCSPrimeMoverCW(value);
        }

        public void Set8960SpCSPrimeMoverCCW(float value)
        {
            _8960Controller.Set8960SpCSPrimeMoverCCW(value);
        }

        public void Set8960SpSpeed4Quad(float value)
        {
            _8960Controller.Set8960SpSpeed4Quad(value);
        }

        public void Set8960TqPrimeMover(float value)
        {
            _8960Controller.Set8960TqPrimeMover(value);
        }

        public void Set8960TqCTPrimeMoverCW(float value)
        {
            _8960Controller.Set8960TqCTPrimeMoverCW(value);
        }

        public void Set8960TqCTPrimeMoverCCW(float value)
        {
            _8960Controller.Set8960TqCTPrimeMoverCCW(value);
        }

        /// <summary>
        /// Mechanical-load inertia is a single float, while the curve set next is a two-dimensional
        /// float array.
        /// </summary>
        public void Set8960MlInertia(float value)
        {
            _8960Controller.Set8960MlInertia(value);
        }

        /// <summary>
        /// The float[,] reference is handed over as received. A null array, or one of unexpected
        /// shape, is not rejected at this layer.
        /// </summary>
        public void Set8960MlTNCurve(float[,] value)
        {
            _8960Controller.Set8960MlTNCurve(value);
        }

        /// <summary>
        /// Step numbers for the speed and torque sweeps are floats like the other sweep values.
        /// They are passed on without rounding to a whole count.
        /// </summary>
        public void Set8960SsStartSpeed(float value)
        {
            _8960Controller.Set8960SsStartSpeed(value);
        }

        public void Set8960SsFinishSpeed(float value)
        {
            _8960Controller.Set8960SsFinishSpeed(value);
        }

        public void Set8960SsStepNumber(float value)
        {
            _8960Controller.Set8960SsStepNumber(value);
        }

        public void Set8960SsStepTime(float value)
        {
            _8960Controller.Set8960SsStepTime(value);
        }

        public void Set8960TsStartTorque(float value)
        {
            _8960Controller.Set8960TsStartTorque(value);
        }

        public void Set8960TsFinishTorque(float value)
        {
            _8960Controller.Set8960TsFinishTorque(value);
        }

        public void Set8960TsStepNumber(float value)
        {
            _8960Controller.Set8960TsStepNumber(value);
        }

        public void Set8960TsStepTime(float value)
        {
            _8960Controller.Set8960TsStepTime(value);
        }

        /// <summary>
        /// The wind turbine type is an enum, while wind speed, air density, inertia and gear ratio
        /// are independent float forwards.
        /// </summary>
        public void Set8960WtType(LVEms8960.WindTurbineType value)
        {
            _8960Controller.Set8960WtType(value);
        }

        public void Set8960WtWindSpeed(float value)
        {
            _8960Controller.Set8960WtWindSpeed(value);
        }

        public void Set8960WtAirDensity(float value)
        {
            _8960Controller.Set8960WtAirDensity(value);
        }

        public void Set8960WtInertia(float value)
        {
            _8960Controller.Set8960WtInertia(value);
        }

        public void Set8960WtGearRatio(float value)
        {
            _8960Controller.Set8960WtGearRatio(value);
        }

        /// <summary>
        /// The series count, parallel count and irradiance are ints forwarded without bounds
        /// checks, so zero or negative values reach the sub-controller unchanged.
        /// </summary>
        public void Set8960SpeNbrInSeries(int value)
        {
            _8960Controller.Set8960SpeNbrInSeries(value);
        }

        public void Set8960SpeNbrInParallel(int value)
        {
            _8960Controller.Set8960SpeNbrInParallel(value);
        }

        public void Set8960SpeIrradiance(int value)
        {
            _8960Controller.Set8960SpeIrradiance(value);
        }

        /// <summary>
        /// Takes the same LVEms8960.Power type that Get8960OpStatus returns.
        /// </summary>
        public void StartInFirmware(LVEms8960.Power started)
        {
            _8960Controller.StartInFirmware(started);
        }

        /// <summary>
        /// Refresh8960, Init8960 and Poll8960 each forward with no arguments. This layer imposes no
        /// order among them, so any required order must be kept by callers.
        /// </summary>
        public void Refresh8960()
        {
            _8960Controller.Refresh8960();
        }

        public void Init8960()
        {
            _8960Controller.Init8960();
        }

        public void Poll8960()
        {
            _8960Controller.Poll8960();
        }

        public void Set8960LoadSwitch(bool value)
        {
            _8960Controller.SetLoadSwitch(value);
        }

        /// <summary>
        /// These Ask methods return nothing, so a caller that needs a value must read it through
        /// one of the Get methods. Those return whatever _8960Controller holds at the moment of the
        /// call.
        /// </summary>
        public void Ask8960SpeedsForInertia()
        {
            _8960Controller.Ask8960SpeedsForInertia();
        }

        public void Ask8960kVrpm()
        {
            _8960Controller.Ask8960kVrpm();
        }

        public float Get8960kVrpmFactor()
        {
            return _8960Controller.Get8960kVrpmFactor();
        }

        public void Write8960kVrpmInFlash()
        {
            _8960Controller.Write8960kVrpmInFlash();
        }

        public void FlashTorqueValues()
        {
            _8960Controller.FlashTorqueValues();
        }
        /// <summary>
        /// The three AutoCalib getters return floats straight from the sub-controller with no
        /// caching here, so each call reflects the sub-controller's current value.
        /// </summary>
        public float Get8960SpeedForAutoCalib()
        {
            return _8960Controller.Get8960SpeedForAutoCalib();
        }

        public float Get8960TimeForAutoCalib()
        {
            return _8960Controller.Get8960TimeForAutoCalib();
        }

        public float Get8960CurrentForAutoCalib()
        {
            return _8960Controller.Get8960CurrentForAutoCalib();
        }

        /// <summary>
        /// The friction table is passed on as an int array reference. Its length and contents are
        /// not checked here, and a null reference is passed through.
        /// </summary>
        public void Set8960FrictionLookup(int[] table)
        {
            _8960Controller.Set8960FrictionLookup(table);
        }

        /// <summary>
        /// The friction and calibration commands from here through Set8960StopSpeedCalibration are
        /// parameterless forwards. This layer tracks no calibration state, so calling them out of
        /// sequence is not prevented here.
        /// </summary>
        public void Set8960FrictionCalibrationMode()
        {
            _8960Controller.Set8960FrictionCalibrationMode();
        }

        public void Set8960CancelFrictionCalibrationMode()
        {
            _8960Controller.Set8960CancelFrictionCalibrationMode();
        }

        public void Set8960CopyDefaultFriction()
        {
            _8960Controller.Set8960CopyDefaultFriction();
        }

        public void Set8960OverwriteFrictionLUT()
        {
            _8960Controller.Set8960OverwriteFrictionLUT();
        }

        public void Set8960StartCalibration()
        {
            _8960Controller.Set8960StartCalibration();
        }

        public void Set8960StopCalibration()
        {
            _8960Controller.Set8960StopCalibration();
        }

        public void Set8960StartkVrpmCalibration()
        {
            _8960Controller.Set8960StartkVrpmCalibration();
        }

        public void Set8960StopSpeedCalibration()
        {
            _8960Controller.Set8960StopSpeedCalibration();
        }

        /// <summary>
        /// The hydraulic turbine type is an enum; vane speed limit, vane speed and inertia follow
        /// as separate float forwards with no check that speed stays under the maximum.
        /// </summary>
        public void Set8960HtType(LVEms8960.HydraulicTurbineType value)
        {
            _8960Controller.Set8960HtType(value);
        }

        public void Set8960HtVaneSpeedMax(float value)
        {
            _8960Controller.Set8960HtVaneSpeedMax(value);
        }

        public void Set8960HtVaneSpeed(float value)
        {
            _8960Controller.Set8960HtVaneSpeed(value);
        }

        public void Set8960HtInertia(float value)
        {
            _8960Controller.Set8960HtInertia(value);
        }

        /// <summary>
        /// Each Bi setting from here through Set8960BiPowerRider forwards one float. None is
        /// combined with or checked against another at this layer.
        /// </summary>
        public void Set8960BiMass(float value)
        {
            _8960Controller.Set8960BiMass(value);
        }

        public void Set8960BiWheelDiam(float value)
        {
            _8960Controller.Set8960BiWheelDiam(value);
        }

        public void Set8960BiCoeffRoll(float value)
        {
            _8960Controller.Set8960BiCoeffRoll(value);
        }

        public void Set8960BiGearRatio(float value)
        {
            _8960Controller.Set8960BiGearRatio(value);
        }

        public void Set8960BiArea(float value)
        {
            _8960Controller.Set8960BiArea(value);
        }

        public void Set8960BiDrag(float value)
        {
            _8960Controller.Set8960BiDrag(value);
        }

        public void Set8960BiAirDensity(float value)
        {
            _8960Controller.Set8960BiAirDensity(value);
        }

        public void Set8960BiWindSpeed(float value)
        {
            _8960Controller.Set8960BiWindSpeed(value);
        }

        public void Set8960BiRoadGrade(float value)
        {
            _8960Controller.Set8960BiRoadGrade(value);
        }

        public void Set8960BiPowerRider(float value)
        {
            _8960Controller.Set8960BiPowerRider(value);
        }

        /// <summary>
        /// The positive and negative torque calibration values are ints and are forwarded
        /// independently.
        /// </summary>
        public void Set8960PositiveTorqueCalib(int value)
        {
            _8960Controller.Set8960PositiveTorqueCalib(value);
        }

        public void Set8960NegativeTorqueCalib(int value)
        {
            _8960Controller.Set8960NegativeTorqueCalib(value);
        }

        /// <summary>
        /// Reads the VanePosition property of the sub-controller directly. This group has no
        /// matching setter.
        /// </summary>
        public float Get8960VanePosition()
        {
            return _8960Controller.VanePosition;
        }

        /// <summary>
        /// The four bytes travel in one call, so they reach the sub-controller together. The getter
        /// below fills the same four slots through ref parameters, with its third one named nScale.
        /// </summary>
        public void Set8960LanguageAndUnits(byte language, byte units, byte analogOutputN, byte control)
        {
            _8960Controller.Set8960LanguageAndUnits(language, units, analogOutputN, control);
        }

        /// <summary>
        /// The ref parameters are overwritten by the sub-controller. C# requires callers to
        /// initialise them first, and those initial values remain for any slot the callee leaves
        /// unset.
        /// </summary>
        public void Get8960LangAndUnits(ref byte language, ref byte units, ref byte nScale, ref byte control)
        {
            _8960Controller.Get8960LangAndUnits(ref language, ref units, ref nScale, ref control);
        }
        
        /// <summary>
        /// Uses the same ref pattern to fill three boolean flags from the sub-controller.
        /// </summary>
        public void Get8960CalibrationState(ref bool calibrated, ref bool compensated, ref bool speedCalibrated)
        {
            _8960Controller.Get8960CalibrationState(ref calibrated, ref compensated, ref speedCalibrated);
        }

        /// <summary>
        /// Takes no arguments, so whatever it sends is decided entirely inside _8960Controller.
        /// </summary>
        public void SendCustomCmd()
        {
            _8960Controller.SendCustomCmd();
        }

        #endregion

        #region "LVEms8540Controller"
        /// <summary>
        /// The 8540 function, start/stop, speed and torque are forwarded one at a time, and
        /// Refresh8540 is a separate call.
        /// </summary>
        public void Set8540Function(LVEms8540.Function value)
        {
            _8540Controller.Set8540Function(value);
        }

        public void Set8540StartStop(LVEms8540.Power value)
        {
            _8540Controller.Set8540StartStop(value);
        }

        public void Set8540Speed(float value)
        {
            _8540Controller.Set8540Speed(value);
        }

        public void Set8540Torque(float value)
        {
            _8540Controller.Set8540Torque(value);
        }

        public void Refresh8540()
        {
            _8540Controller.Refresh8540();
        }
        #endregion

        #region "LVMeteringController"
        /// <summary>
        /// Starts metering only after two kinds of check. When validation is true, each powered
        /// device, or opened in the case of generator and DFIG, has its inputs checked against the
        /// metering inputs in a fixed order: chopper, PMSM, thyristor, PWM rectifier, synchroscope,
        /// home energy, STATCOM, SVC, generator, DFIG. The first non-NO_ERROR result is returned at
        /// once and later checks are skipped. The sample budget check runs regardless of
        /// validation.
        /// </summary>
        public LVEmsGlobal.ErrorType SetStartMeteringAcq(bool validation)
        {
            // retVal stays NO_ERROR unless a check assigns it, so after a clean pass through the
            // device checks it is still NO_ERROR when the sample check begins.
            LVEmsGlobal.ErrorType retVal = LVEmsGlobal.ErrorType.NO_ERROR;

            // Validate if Choper is on the same SUB-BUS as requested inputs (if it is used)
            if (chopperController.GetChopperPower() && validation)
            {
                // Because && evaluates left to right, the power getter is called even when
                // validation is false; only this Validate call is skipped.
                retVal = ValidateMeteringInputForChopper();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if PMSM is on the same SUB-BUS as requested inputs (if it is used)
            if (pmsmController.GetPmsmPower() && validation)
            {
                retVal = ValidateMeteringInputForPmsm();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if Thyristor is on the same SUB-BUS as requested inputs (if it is used)
            if (thyristorController.GetThyristorPower() && validation)
            {
                retVal = ValidateMeteringInputForThyristor();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if Pwm Rectifier is on the same SUB-BUS as requested inputs (if it is used)
            if (pwmRectifierController.GetPwmRectifierPower() && validation)
            {
                retVal = ValidateMeteringInputForPwmRectifier();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if Synchroscope is on the same SUB-BUS as requested inputs (if it is used)
            if (synchroscopeController.GetSynchroscopePower() && validation)
            {
                retVal = ValidateMeteringInputForSynchroscope();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if Home Energy is on the same SUB-BUS as requested inputs (if it is used)
            if (homeEnergyController.GetHomeEnergyPower() && validation)
            {
                retVal = ValidateMeteringInputForHomeEnergy();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if S-Tatcom is on the same SUB-BUS as requested inputs (if it is used)
            if (statComController.GetStatComPower() && validation)
            {
                retVal = ValidateMeteringInputForStatCom();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if SVC is on the same SUB-BUS as requested inputs (if it is used)
            if (svcController.GetSvcPower() && validation)
            {
                retVal = ValidateMeteringInputForSvc();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if generator is on the same SUB-BUS as requested inputs (if it is used)
            if (generatorController.GeneratorCtrlOpened && validation)
            {
                // The generator is gated on whether its controller is opened rather than on a
                // power getter like the devices above.
                retVal = ValidateMeteringInputForGenerator();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // DFIG is likewise gated on DfigOpened and is the last device checked.
            if (dfigController.DfigOpened && validation)
            {
                retVal = ValidateMeteringInputForDfig();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // The budget is 16384 samples shared by all inputs, so the total is the per-input
            // count times the number of inputs.
            int nbSampleReal = meteringController.GetNbSamplePerInput();
            int nbSampleTot = nbSampleReal * meteringController.NbInput;
            // Example: 4096 samples times 4 inputs gives 16384, which is not above the limit and
            // passes. 4096 times 5 gives 20480 and returns METERING_TOO_MANY_INPUTS.
            if (nbSampleTot > 16384)
            {
                retVal = LVEmsGlobal.ErrorType.METERING_TOO_MANY_INPUTS;
            }
            else if ((nbSampleTot * 2 <= 16384) && (nbSampleReal < 2048))
            {
                // Reached only when the total fits. A per-input count below 2048 is refused only
                // if the doubled total would still fit. For example, 1024 times 8 gives 8192,
                // doubled to 16384, which is within the limit, so NOT_ENOUGH_SAMPLE is returned.
                // 1024 times 12 gives 12288, doubled to 24576, which is over the limit, so it is
                // accepted.
                retVal = LVEmsGlobal.ErrorType.METERING_NOT_ENOUGH_SAMPLE;
            }

            if (retVal == LVEmsGlobal.ErrorType.NO_ERROR)
            {
                // Passes true whatever the caller's validation argument was; that argument only
                // controls the device checks above.
                meteringController.SetStartMeteringAcq(true);
            }

            // The result is either the first error found, with nothing started, or NO_ERROR after
            // the start was forwarded.
            return retVal;
        }

        /// <summary>
        /// The meter index and the untyped ArrayList are handed on as received; element types are
        /// not checked here.
        /// </summary>
        public void SetMeteringInputs(int meter, ArrayList inputs)
        {
            meteringController.SetMeteringInputs(meter, inputs);
        }

        /// <summary>
        /// Input ranges go to dataReceiver, a different object from the meteringController that
        /// holds the sample settings.
        /// </summary>
        public void SetAIInputRange(int index, float min, float max)
        {
            dataReceiver.SetAIInputRange(index, min, max);
        }

        /// <summary>
        /// This value is written through the property, but the budget check in SetStartMeteringAcq
        /// reads GetNbSamplePerInput(). The check therefore sees whatever that method reports, not
        /// necessarily the raw value set here.
        /// </summary>
        public void SetNbSamplePerInput(int nb)
        {
            meteringController.NbSamplePerInput = nb;
        }

        public int GetNbSamplePerInput()
        {
            return meteringController.GetNbSamplePerInput();
        }

        /// <summary>
        /// GetSampleFrequency reads back the same SampleFreq property that this writes.
        /// </summary>
        public void SetSampleFrequency(float freq)
        {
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
        #endregion

        #region "LVHarmonicController"
        /// <summary>
        /// The fundamental frequency is read from and written to harmonicController, alongside the
        /// harmonic input index and frequency type.
        /// </summary>
        public float GetFundamentalFreq()
        {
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

        /// <summary>
        /// Runs the same device checks in the same order as the metering start, but with no
        /// validation flag, so the checks run on every call whatever value is. A failing check
        /// returns before value is forwarded. Unlike the metering and series compensation starts,
        /// there is no sample budget check here.
        /// </summary>
        public LVEmsGlobal.ErrorType SetStartHarmonicAcq(bool value)
        {
            LVEmsGlobal.ErrorType retVal = LVEmsGlobal.ErrorType.NO_ERROR;

            // Validate if Choper is on the same SUB-BUS as requested inputs (if it is used)
            if (chopperController.GetChopperPower())
            {
                retVal = ValidateHarmonicInputForChopper();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if PMSM is on the same SUB-BUS as requested inputs (if it is used)
            if (pmsmController.GetPmsmPower())
            {
                retVal = ValidateHarmonicInputForPmsm();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if Thyristor is on the same SUB-BUS as requested inputs (if it is used)
            if (thyristorController.GetThyristorPower())
            {
                retVal = ValidateHarmonicInputForThyristor();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if Pwm Rectifier is on the same SUB-BUS as requested inputs (if it is used)
            if (pwmRectifierController.GetPwmRectifierPower())
            {
                retVal = ValidateHarmonicInputForPwmRectifier();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if Synchroscope is on the same SUB-BUS as requested inputs (if it is used)
            if (synchroscopeController.GetSynchroscopePower())
            {
                retVal = ValidateHarmonicInputForSynchroscope();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if Home Energy is on the same SUB-BUS as requested inputs (if it is used)
            if (homeEnergyController.GetHomeEnergyPower())
            {
                retVal = ValidateHarmonicInputForHomeEnergy();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if S-Tatcom is on the same SUB-BUS as requested inputs (if it is used)
            if (statComController.GetStatComPower())
            {
                retVal = ValidateHarmonicInputForStatCom();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if SVC is on the same SUB-BUS as requested inputs (if it is used)
            if (svcController.GetSvcPower())
            {
                retVal = ValidateHarmonicInputForSvc();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Validate if generator is on the same SUB-BUS as requested inputs (if it is used)
            if (generatorController.GeneratorCtrlOpened)
            {
                retVal = ValidateHarmonicInputForGenerator();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            if (dfigController.DfigOpened)
            {
                retVal = ValidateHarmonicInputForDfig();
                if (retVal != LVEmsGlobal.ErrorType.NO_ERROR)
                {
                    return retVal;
                }
            }

            // Reached only when every applicable check returned NO_ERROR. The caller's value is
            // forwarded unchanged, whereas the metering start always passes true.
            harmonicController.SetStartHarmonicAcq(value);
            // retVal can only be NO_ERROR at this point.
            return retVal;
        }

        /// <summary>
        /// The frequency type is an int, forwarded without validation.
        /// </summary>
        public void SetFundamentalFreqType(int type)
        {
            harmonicController.SetFundamentalFreqType(type);
        }
        #endregion

        #region "LVSeriesCompensationController"
        /// <summary>
        /// Applies only the sample budget check, with the same 16384 and 2048 thresholds as
        /// metering, and no device input checks. The check runs whatever value is, so a call with
        /// false is also refused when the counts are out of range. The value reaches the
        /// sub-controller only on NO_ERROR.
        /// </summary>
        public LVEmsGlobal.ErrorType SetStartSCAcq(bool value)
        {
            LVEmsGlobal.ErrorType retVal = LVEmsGlobal.ErrorType.NO_ERROR;

            // Reads NbSamplePerInput as a property, the same one SetSCNbSamplePerInput writes,
            // whereas metering uses a method for this.
            int nbSampleReal = seriesCompensationController.NbSamplePerInput;
            int nbSampleTot = nbSampleReal * seriesCompensationController.NbInput;
            // Example: 2048 samples times 8 inputs gives 16384 and passes. 2048 times 9 gives
            // 18432 and returns METERING_TOO_MANY_INPUTS.
            if (nbSampleTot > 16384)
            {
                retVal = LVEmsGlobal.ErrorType.METERING_TOO_MANY_INPUTS;
            }
            else if ((nbSampleTot * 2 <= 16384) && (nbSampleReal < 2048))
            {
                // Example: 1500 times 4 gives 6000, doubled to 12000, which is within the limit,
                // and 1500 is under 2048, so NOT_ENOUGH_SAMPLE is returned. A per-input count of
                // 2048 or more never triggers this branch.
                retVal = LVEmsGlobal.ErrorType.METERING_NOT_ENOUGH_SAMPLE;
            }

            if (retVal == LVEmsGlobal.ErrorType.NO_ERROR)
            {
                seriesCompensationController.SetStartSCAcq(value);
            }

            return retVal;
        }

        /// <summary>
        /// The meter index and the untyped ArrayList are forwarded as received.
        /// </summary>
        public void SetSCInputs(int meter, ArrayList inputs)
        {
            seriesCompensationController.SetSCInputs(meter, inputs);
        }

        public void SetSCNbSamplePerInput(int nb)
        {
            seriesCompensationController.NbSamplePerInput = nb;
        }

        /// <summary>
        /// Returns the same property that SetStartSCAcq checks, so it shows exactly the per-input
        /// count the budget test will use.
        /// </summary>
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

        /// <summary>
        /// The cycle count is set through a property here, while the metering group uses a
        /// SetNbCycles method.
        /// </summary>
        public void SetSCNbCycles(int cycles)
        {
            seriesCompensationController.NbCycles = cycles;
        }
        #endregion

        #region "LVStatComController"
        /// <summary>
        /// All STATCOM settings go to statComController. GetStatComPower on that object later
        /// decides whether the starters run the STATCOM input check.
        /// </summary>
        public void SetStatComType(LVEmsStatCom.FunctionType statComType)
        {
            statComController.SetStatComType(statComType);
        }

        /// <summary>
        /// Power is forwarded with no return value, unlike SetPwmRectifierPower, which returns an
        /// ErrorType.
        /// </summary>
        public void SetStatComPower(bool power)
        {
            statComController.SetStatComPower(power);
        }

        public void SetStatComControlMode(LVEmsStatCom.CtrlMode ctrlMode)
        {
            statComController.SetStatComControlMode(ctrlMode);
        }

        /// <summary>
        /// The DC voltage, AC voltage and Iq references are each forwarded regardless of the
        /// control mode set above. This layer does not check which reference applies.
        /// </summary>
        public void SetStatComVdcRefCommand(float vdcRefCommand)
        {
            statComController.SetStatComVdcRefCommand(vdcRefCommand);
        }

        public void SetStatComVacRefCommand(float vacRefCommand)
        {
            statComController.SetStatComVacRefCommand(vacRefCommand);
        }

        public void SetStatComIqRef(float iqRef)
        {
            statComController.SetStatComIqRef(iqRef);
        }

        /// <summary>
        /// The phase adjuster is an int, like the rectifier's, and is passed on without conversion.
        /// </summary>
        public void SetStatComPhaseAjuster(int phaseAjuster)
        {
            statComController.SetStatComPhaseAjuster(phaseAjuster);
        }

        public void SetStatComActiveCurrentKp(float activeCurrentKp)
        {
            statComController.SetStatComActiveCurrentKp(activeCurrentKp);
        }

        public void SetStatComActiveCurrentKi(float activeCurrentKi)
        {
            statComController.SetStatComActiveCurrentKi(activeCurrentKi);
        }

        public void SetStatComReactiveCurrentKp(float reactiveCurrentKp)
        {
            statComController.SetStatComReactiveCurrentKp(reactiveCurrentKp);
        }

        public void SetStatComReactiveCurrentKi(float reactiveCurrentKi)
        {
            statComController.SetStatComReactiveCurrentKi(reactiveCurrentKi);
        }

        /// <summary>
        /// The DC bus and AC bus loops each have their own Kp and Ki forward, independent of the
        /// current-loop gains above.
        /// </summary>
        public void SetStatComDCBusVoltageKp(float value)
        {
            statComController.SetStatComDCBusVoltageKp(value);
        }

        public void SetStatComDCBusVoltageKi(float value)
        {
            statComController.SetStatComDCBusVoltageKi(value);
        }

        public void SetStatComACBusVoltageKp(float value)
        {
            statComController.SetStatComACBusVoltageKp(value);
        }

        public void SetStatComACBusVoltageKi(float value)
        {
            statComController.SetStatComACBusVoltageKi(value);
        }

        /// <summary>
        /// Refresh is a separate parameterless call; none of the setters invoke it.
        /// </summary>
        public void RefreshStatCom()
        {
            statComController.RefreshStatCom();
        }
        #endregion

        /// <summary>
        /// The PMSM settings go to pmsmController. Its GetPmsmPower is what the starters consult
        /// before running the PMSM input check.
        /// </summary>
        public void SetPmsmType(LVEmsPmsm.FunctionType pmsmType)
        {
            pmsmController.SetPmsmType(pmsmType);
        }

        public void SetPmsmSwitchingFrequency(float frequency)
        {
            pmsmController.SetPmsmSwitchingFrequency(frequency);
        }

        public void SetPmsmDutyCycle(float dutyCycle)
        {
            pmsmController.SetPmsmDutyCycle(dutyCycle);
        }

        /// <summary>
        /// The frequency control mode and the frequency value are set by separate calls, and
        /// nothing here checks that they agree.
        /// </summary>
        public void SetPmsmFrequencyControl(LVEmsPmsm.FrequencyControlEnum value)
        {
            pmsmController.SetPmsmFrequencyControl(value);
        }

        public void SetPmsmFrequency(float frequency)
        {
            pmsmController.SetPmsmFrequency(frequency);
        }

        /// <summary>
        /// Knee voltage, knee frequency and boost voltage are three independent floats with no
        /// consistency check between them.
        /// </summary>
        public void SetPmsmKneeVoltage(float voltage)
        {
            pmsmController.SetPmsmKneeVoltage(voltage);
        }

        public void SetPmsmKneeFrequency(float frequency)
        {
            pmsmController.SetPmsmKneeFrequency(frequency);
        }

        public void SetPmsmBoostVoltage(float voltage)
        {
            pmsmController.SetPmsmBoostVoltage(voltage);
        }

        public void SetPmsmModulationType(LVEmsPmsm.ModulationTypeEnum modulationType)
        {
            pmsmController.SetPmsmModulationType(modulationType);
        }

        /// <summary>
        /// Each output takes a QState and is set by its own call, so changing one output does not
        /// alter the others at this layer.
        /// </summary>
        public void SetPmsmOutput1P(LVEmsPmsm.QState ch1P)
        {
            pmsmController.SetPmsmOutput1P(ch1P);
        }

        public void SetPmsmOutput1N(LVEmsPmsm.QState ch1N)
        {
            pmsmController.SetPmsmOutput1N(ch1N);
        }

        public void SetPmsmOutput2P(LVEmsPmsm.QState ch2P)
        {
            pmsmController.SetPmsmOutput2P(ch2P);
        }

        public void SetPmsmOutput2N(LVEmsPmsm.QState ch2N)
        {
            pmsmController.SetPmsmOutput2N(ch2N);
        }

        public void SetPmsmOutput3P(LVEmsPmsm.QState ch3P)
        {
            pmsmController.SetPmsmOutput3P(ch3P);
        }
    }
}
