/*
 * Holds, in one class with no instance state, the fixed data the rest of the program uses for the
 * 8960 module: defaults for each power-supply, charger, load and emulator function, limits on
 * measured and commanded quantities, command and function codes exchanged with the firmware,
 * option enums shown in the user interface, two thermistor lookup tables and the module names. The
 * constants are compile-time values copied into the code that reads them, while the name fields
 * and tables are static and read at run time. ParseString8960 is the only method, and it fills
 * name placeholders in text from the three static name fields.
 */
using System;
using System.Reflection;

using RaltaLia.Settings;

using RaltaLia.GarmeTec.PrivoTia.Resources.Translation;

namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// Public const values are copied into every assembly that reads them when that assembly is
    /// compiled. Changing one therefore needs those readers rebuilt before they see the new value.
    /// The static fields and arrays are read at run time and do not need this.
    /// </summary>
    public class LVEms8960
    {
        #region Constant and static field

        #region General parameters
        /// <summary>
        /// Each control default is value 0 of its enum, Knob or Slider, and not the CommandKnob or
        /// CommandInput option that both enums also offer.
        /// </summary>
        public const KnobControl DEFAULT_VOLTAGE_CTRL = KnobControl.Knob;
        public const KnobControl DEFAULT_CURRENT_CTRL = KnobControl.Knob;
        public const SliderControl DEFAULT_SOLAR_IRRADIANCE_CTRL = SliderControl.Slider;

        /// <summary>
        /// Every voltage and current setpoint default is zero, in volts and amperes. The Plus and
        /// Neg pairs give separate starting values under the same rule.
        /// </summary>
        public const float DEFAULT_VOLTAGE = 0.0f;
        public const float DEFAULT_VOLTAGE_PLUS = 0.0f;
        public const float DEFAULT_VOLTAGE_NEG = 0.0f;
        public const float DEFAULT_CURRENT = 0.0f;
        public const float DEFAULT_CURRENT_PLUS = 0.0f;
        public const float DEFAULT_CURRENT_NEG = 0.0f;

        /// <summary>
        /// The AC source defaults are all zero as well. Offset and frequency are held as int while
        /// the voltages are float, so code that reads them must not mix the two types without a
        /// conversion.
        /// </summary>
        public const float DEFAULT_AC_SOURCE_VOLTAGE = 0.0f;
        public const int DEFAULT_AC_SOURCE_OFFSET = 0;
        public const int DEFAULT_AC_SOURCE_FREQUENCY = 0;
        public const float DEFAULT_AC_SOURCE_50HZ_VOLTAGE = 0.0f;
        public const float DEFAULT_AC_SOURCE_60HZ_VOLTAGE = 0.0f;

        /// <summary>
        /// This float-charge voltage has the same value, 13.8 V, as DEFAULT_FLA_FLOAT_VOLTAGE_12V
        /// below.
        /// </summary>
        public const float DEFAULT_FLO_FLOAT_VOLTAGE = 13.8f;  // battery charger

        // FLA (Flooded Lead Acid)
        public const float DEFAULT_FLA_C_CURRENT = 0.23f;  // 3% of the 7.2A/h capacity of the battery
        /// <summary>
        /// Here 0.69 A is exactly three times DEFAULT_FLA_C_CURRENT: 0.23 × 3 = 0.69.
        /// </summary>
        public const float DEFAULT_FLA_MAX_CURRENT_12V = 0.69f; // default value on/om charger

        /// <summary>
        /// Each 12 V default lies inside its own MIN/MAX pair: 14.4 V gassing sits within 13–15 V,
        /// and 13.8 V float sits within 13–14.4 V. The float range tops out at the gassing default,
        /// so the float voltage cannot be set above the default gassing voltage.
        /// </summary>
        public const float DEFAULT_FLA_GASSING_VOLTAGE_12V = 14.4f;
        public const float DEFAULT_FLA_GASSING_VOLTAGE_12V_MIN = 13; // Volts
        public const float DEFAULT_FLA_GASSING_VOLTAGE_12V_MAX = 15;  // Volts

        public const float DEFAULT_FLA_FLOAT_VOLTAGE_12V = 13.8f;
        public const float DEFAULT_FLA_FLOAT_VOLTAGE_12V_MIN = 13;  // Volts
        public const float DEFAULT_FLA_FLOAT_VOLTAGE_12V_MAX = 14.4f; // Volts too


        /// <summary>
        /// The 48 V voltages are the 12 V ones times four: 14.4 × 4 = 57.6, 13.8 × 4 = 55.2, 13 × 4
        /// = 52 and 15 × 4 = 60. Keep that ratio in mind when changing either set.
        /// </summary>
        public const float DEFAULT_FLA_MAX_CURRENT_48V = 2.7f; // default value on/om charger
        public const float DEFAULT_FLA_GASSING_VOLTAGE_48V = 57.6f;
        public const float DEFAULT_FLA_GASSING_VOLTAGE_48V_MIN = 52; // Volts
        public const float DEFAULT_FLA_GASSING_VOLTAGE_48V_MAX = 60;  // Volts

        public const float DEFAULT_FLA_FLOAT_VOLTAGE_48V = 55.2f;
        public const float DEFAULT_FLA_FLOAT_VOLTAGE_48V_MIN = 52;  // Volts
        public const float DEFAULT_FLA_FLOAT_VOLTAGE_48V_MAX = 57.6f; // Volts too

        /// <summary>
        /// The custom limits span 0 to 150 V for both gassing and float voltage. That is wider than
        /// either preset range but stays inside VOLTAGE_8960_MAX, about 154.6 V.
        /// </summary>
        public const float DEFAULT_FLA_GASSING_VOLTAGE_CUSTOM_MIN = 0;
        public const float DEFAULT_FLA_GASSING_VOLTAGE_CUSTOM_MAX = 150;
        public const float DEFAULT_FLA_FLOAT_VOLTAGE_CUSTOM_MIN = 0;  // Volts
        public const float DEFAULT_FLA_FLOAT_VOLTAGE_CUSTOM_MAX = 150; // Volts

        public const float DEFAULT_TCO = 50.0f;  // battery charger

        /// <summary>
        /// The CV defaults are a 0.1 current and a 14.5 V cutoff. The cutoff is above the 14.4 V
        /// gassing default and below the 15 V gassing maximum for 12 V.
        /// </summary>
        public const float DEFAULT_CV_CURRENT = 0.1f;  // battery charger
        public const float DEFAULT_CV_CUTOFF_VOLTAGE = 14.5f;  // battery charger

        /// <summary>
        /// The timed-charge defaults are a 0.2 current and a 15.0 limit. The units are as the names
        /// give them, so the limit should not be assumed to be minutes without checking.
        /// </summary>
        public const float DEFAULT_TC_CURRENT = 0.2f; // default value on/om charger
        public const float DEFAULT_TC_TIME_LIMIT = 15.0f; // default valu on/om charger

        /// <summary>
        /// The dV defaults are a 1.0 current and a 0.05 drop. The following dT defaults use the
        /// same 1.0 current.
        /// </summary>
        public const float DEFAULT_DV_CURRENT = 1.0f; // default value on/om charger
        public const float DEFAULT_DV_DV = 0.05f; // default value on/om charger

        public const float DEFAULT_DT_CURRENT = 1.0f;
        public const float DEFAULT_DT_DTDT = 0.85f;

        /// <summary>
        /// The three-step currents fall from step to step: 1 C, then 0.2 C, then 0.06 C. Step 1
        /// uses the same pair as DEFAULT_DT_CURRENT and DEFAULT_DT_DTDT, 1.0 and 0.85.
        /// </summary>
        public const float DEFAULT_TSC_STEP1_CURRENT = 1.0f; // 1 C  default value on/om charger
        public const float DEFAULT_TSC_STEP1_DTDT = 0.85f; // default value on/om charger
        public const float DEFAULT_TSC_STEP2_CURRENT = 0.2f; // 0.2 C default value on/om charger
        public const float DEFAULT_TSC_STEP2_DURATION = 30.0f; // 30 min  default value on/om charger
        public const float DEFAULT_TSC_STEP3_CURRENT = 0.06f; // default value on/om charger

        /// <summary>
        /// The discharger defaults are 1 A for 60 min with a 9.8 V cutoff. The cutoff is below
        /// every 12 V charge voltage above.
        /// </summary>
        public const float DEFAULT_DIS_CURRENT = 1.0f; // A; default value on/om Batt discharger
        public const float DEFAULT_DIS_DURATION = 60.0f; // min; default value on/om Batt discharger
        public const float DEFAULT_DIS_CUTOFF_VOLTAGE = 9.8f; // V; default value on/om Batt discharger

        /// <summary>
        /// The irradiance default equals IRRADIANCE_MAX, 1000, so a new panel starts at the top of
        /// the allowed range. The panel azimuth default equals the sun azimuth default, both 225°.
        /// </summary>
        public const int DEFAULT_SPE_IRRADIANCE = 1000; // W/m2 
        public const SpeShadingEnum DEFAULT_SPE_SHADING = SpeShadingEnum.WithoutDiode;
        public const int DEFAULT_SPE_NBR_IN_SERIES = 6;
        public const int DEFAULT_SPE_NBR_IN_PARALLEL = 30;
        public const PanelCtrlEnum DEFAULT_SPE_PANEL_CTRL = PanelCtrlEnum.Automatic;
        public const int DEFAULT_SPE_PANEL_TILT = 30; // °
        public const int DEFAULT_SPE_PANEL_AZIMUTH = 225; // °
        public const int DEFAULT_SPE_SUN_ALTITUDE = 60; // °
        public const int DEFAULT_SPE_SUN_AZIMUTH = 225; // °

        /// <summary>
        /// The torque and speed controls default to Knob and the wind control to Slider. This
        /// follows the same value-0 choice as the voltage and current controls.
        /// </summary>
        public const KnobControl DEFAULT_TORQUE_CTRL = KnobControl.Knob;
        public const KnobControl DEFAULT_SPEED_CTRL = KnobControl.Knob;
        public const SliderControl DEFAULT_WIND_CTRL = SliderControl.Slider;

        /// <summary>
        /// All torque and speed setpoints for the prime-mover and four-quadrant functions start at
        /// zero, whatever the direction.
        /// </summary>
        public const float DEFAULT_TQ_TORQUE2_QUAD = 0.0f; // Nm
        public const float DEFAULT_SP_PRIMEMOVER = 0; // rpm
        public const float DEFAULT_SP_PRIMEMOVER_CW = 0.0f; // rpm
        public const float DEFAULT_SP_PRIMEMOVER_CCW = 0.0f; // rpm
        public const float DEFAULT_SP_CS_PRIMEMOVER_CW = 0.0f; // rpm
        public const float DEFAULT_SP_CS_PRIMEMOVER_CCW = 0.0f; // rpm
        public const float DEFAULT_SP_SPEED_4QUAD = 0.0f; //rpm

        /// <summary>
        /// Droop is off by default, and its amount is zero. DEFAULT_NOMINAL_TORQUE is 1 Nm, a third
        /// of TORQUE_8960_MAX.
        /// </summary>
        public const SpeedDroopType DEFAULT_SPEED_DROOP = SpeedDroopType.Off;
        public const float DEFAULT_DROOP = 0.0f;
        public const float DEFAULT_NOMINAL_TORQUE = 1.0f; // Nm

        #endregion General parameters

        #region Mechanical load
        /// <summary>
        /// The prime-mover torque defaults, in both directions, are zero.
        /// </summary>
        public const float DEFAULT_TQ_PRIMEMOVER = 0.0f;

        public const float DEFAULT_TQ_CT_PRIMEMOVER_CW = 0.0f;
        public const float DEFAULT_TQ_CT_PRIMEMOVER_CCW = 0.0f;

        /// <summary>
        /// One inertia value, 0.01 kg·m², serves fan, flywheel and grinder. Friction torque rises
        /// from flywheel, 0.05 Nm, to conveyor, 0.1 Nm, to crane, 0.5 Nm.
        /// </summary>
        public const float DEFAULT_ML_INERTIA = 0.01f; // Kg.m2 fan, flywheel, grinder
        public const float DEFAULT_ML_FRICTION_TORQUE_FLYWHEEL = 0.05f; // Nm
        public const float DEFAULT_ML_FRICTION_TORQUE_CONVEYOR = 0.1f; // Nm
        public const float DEFAULT_ML_FRICTION_TORQUE_CRANE = 0.5f; // Nm
        #endregion Mechanical load

        #region User defined mechanical load

        /// <summary>
        /// The speed sweep runs from 0 to 1000 rpm in 25 steps of 5 s, which is 125 s of stepping,
        /// after a 15 s initial time. The step number is stored as float, so it must be rounded to
        /// get a whole count of steps.
        /// </summary>
        public const float DEFAULT_SS_START_SPEED = 0.0f;	// rpm
        public const float DEFAULT_SS_FINISH_SPEED = 1000.0f;	// rpm
        public const float DEFAULT_SS_STEP_NUMBER = 25.0f;
        public const float DEFAULT_SS_STEP_TIME = 5.0f;	// s
        public const float DEFAULT_SS_INIT_TIME = 15.0f;	// s

        /// <summary>
        /// The torque sweep ends at 3 Nm, which equals TORQUE_8960_MAX, so the default sweep
        /// reaches the module's torque limit.
        /// </summary>
        public const float DEFAULT_TS_START_TORQUE = 0.0f;  // Nm
        public const float DEFAULT_TS_FINISH_TORQUE = 3.0f;  // Nm
        public const float DEFAULT_TS_STEP_NUMBER = 25.0f;
        public const float DEFAULT_TS_STEP_TIME = 5.0f;	// s
        #endregion User defined mechanical load

        #region Wind Turbine
        /// <summary>
        /// The 5 m/s wind speed lies within WIND_SPEED_MIN to WIND_SPEED_MAX, 0–12 m/s. The air
        /// density of 1.225 is the same value the bicycle uses.
        /// </summary>
        public const float DEFAULT_WT_WIND_SPEED = 5.0f;  // m/s
        public const float DEFAULT_WT_AIR_DENSITY = 1.225f;
        public const float DEFAULT_WT_PITCH = 0.0f;  // deg
        public const float DEFAULT_WT_INERTIA = 0.02831f;		// Kg.m2  /4 blades diam = 1.2 m; thickness = 0.02 m; rho = 1550 kg/m3
        public const float DEFAULT_WT_GEAR_RATIO = 1f;

        /// <summary>
        /// Wind-turbine type and vane control default to value 0 of their enums, Typical and
        /// Slider.
        /// </summary>
        public const WindTurbineType DEFAULT_WT_TYPE = WindTurbineType.Typical;

        public const SliderControl DEFAULT_VANE_CTRL = SliderControl.Slider;
        #endregion Wind Turbine

        #region Hydraulic Turbine
        public const HydraulicTurbineType DEFAULT_HT_TYPE = HydraulicTurbineType.Typical;

        /// <summary>
        /// The hydraulic turbine inertia, 0.3 kg·m², is about ten times the wind turbine's 0.02831
        /// kg·m².
        /// </summary>
        public const float DEFAULT_HT_VANE_SPEED_MAX = 100.0f; // m/s
        public const float DEFAULT_HT_INERTIA = 0.3f;	// Kg.m2 4 blades diam = 0.8 m; thickness = 0.03 m; rho = 2700 kg/m3
        #endregion Hydraulic Turbine

        #region Bicycle
        /// <summary>
        /// Wind speed and road grade default to zero. The rider supplies 150 W against a 90 kg
        /// total mass.
        /// </summary>
        public const float DEFAULT_BI_MASS = 90.0f; // kg (total mass, rider + bike)
        public const float DEFAULT_BI_WHEEL_DIAM = 700f; // mm
        public const float DEFAULT_BI_COEFF_ROLL = 0.01f;
        public const float DEFAULT_BI_GEAR_RATIO = 18f; // wheel radius / preLoad diameter
        public const float DEFAULT_BI_AREA = 0.5f; // m2
        public const float DEFAULT_BI_DRAG = 0.88f;
        public const float DEFAULT_BI_AIR_DENSITY = 1.225f;
        public const float DEFAULT_BI_WIND_SPEED = 0.0f;  // m/s
        public const float DEFAULT_BI_ROAD_GRADE = 0.0f; // deg
        public const float DEFAULT_BI_POWER_RIDER = 150.0f; // Watts
        #endregion Bicycle

        #region 8960 Module ID structure
        /// <summary>
        /// The internal constants here, DEFAULT_RECORD_DATA and DEFAULT_OP_STATUS, are visible only
        /// inside this assembly, unlike the public defaults around them.
        /// </summary>
        internal const YesNo DEFAULT_RECORD_DATA = YesNo.No;
        /// <summary>
        /// The battery thermistor defaults to T1, while the general thermistor default is None.
        /// </summary>
        public const ThermistorType DEFAULT_BATT_THERMISTOR_TYPE = ThermistorType.T1;
        public const ThermistorType DEFAULT_THERMISTOR_TYPE = ThermistorType.None;
        public const BatteryVoltage DEFAULT_BATT_NUMBER_TYPE = BatteryVoltage.Battery12V;
        public const float DEFAULT_OVER_HEAT = 200.0f;
        internal const StartStopStatus DEFAULT_OP_STATUS = StartStopStatus.Stopped;
        #endregion 8960 Module ID structure

        /// <summary>
        /// The pulley default _24_24 is value 2 of PulleyRatio, not its first member.
        /// </summary>
        public const PulleyRatio DEFAULT_P_RATIO = PulleyRatio._24_24;
        public const PowerSupplyType DEFAULT_PS_TYPE = PowerSupplyType.DCVoltageSource;
        public const LoadType DEFAULT_LD_TYPE = LoadType.Brake;
        public const DirectionType DEFAULT_DIRECTION_TYPE = DirectionType.Clockwise;
        public const EmulatorType DEFAULT_EMULATOR_TYPE = EmulatorType.FlyWheel;

        /// <summary>
        /// Bipolar is value 0 of PolarityEnum, so the default matches a zeroed value.
        /// </summary>
        public const PolarityEnum DEFAULT_POLARITY = PolarityEnum.Bipolar;

        public const BatteryTypeEnum DEFAULT_BATTERY_TYPE = BatteryTypeEnum.LeadAcid;
        public const EmulatorTypePSEnum DEFAULT_EMULATOR_TYPE_PS = EmulatorTypePSEnum.SolarPanel;
        public const ChargerTypeLeadAcidEnum DEFAULT_CHARGER_TYPE_LEAD_ACID = ChargerTypeLeadAcidEnum.FloatLeadAcid;
        public const ChargerTypeNiMHEnum DEFAULT_CHARGER_TYPE_NIMH = ChargerTypeNiMHEnum.VoltageCutOff;

        /// <summary>
        /// Both counts are fixed at compile time, so any code that sizes buffers or loops from them
        /// changes with them.
        /// </summary>
        public const int NB_8960_DATA = 8;
        public const int NB_8960_DATA_BYTES = 26;
        public const int ALL_PACKAGES = 127;	//1111111 (to test each packages)

        // voltage, Volts 
        public static string moduleName = Strings.ModuleName8960;
        /// <summary>
        /// motorName is read from the same resource as moduleName, so the two start equal. The
        /// three name fields are static and not readonly. Their initial values are read once when
        /// the class is first initialized, and a later change of language does not refresh them
        /// unless they are reassigned.
        /// </summary>
        public static string motorName = Strings.ModuleName8960;
        public static string moduleShortName = Strings.ModuleShortName8960;
        /// <summary>
        /// The display limits, ±152 V, are narrower than the module limits. The module limits are
        /// not symmetric: the negative bound is slightly larger in magnitude than the positive one.
        /// </summary>
        public const float VOLTAGE_8960_MAX = 154.63039f;
        public const float VOLTAGE_8960_MIN = -154.70592f;
        public const double VOLTAGE_8960_MAX_FOR_DISPLAY = 152.0;
        public const double VOLTAGE_8960_MIN_FOR_DISPLAY = -152.0;

        // amperes
        public const float CURRENT_8960_MAX = 8.5979f;
        public const float CURRENT_8960_MIN = -8.6021f;

        // temperature, °C
        public const float TEMP_8960_MAX = 100.0f;
        public const float TEMP_8960_MIN = -100.0f;
        /// <summary>
        /// The imperial value is the same temperature in Fahrenheit: 19.130 × 1.8 + 32 = 66.434.
        /// </summary>
        public const double TEMP_8960_MIN_FOR_DISPLAY = 19.130;
        public const double TEMP_8960_MIN_FOR_DISPLAY_IMP = 66.434;

        // torque, N.m
        public const float TORQUE_8960_MAX = 3.0f;
        public const float TORQUE_8960_MIN = -3.0f;
        //speed, RPM
        public const float SPEED_8960_MAX = +2500.0f;
        public const float SPEED_8960_MIN = -2500.0f;
        /// <summary>
        /// The assert limits are wider than SPEED_8960_MAX: 3000 rpm against 2500 rpm. The lower
        /// assert bound depends on the function: 0 for wind, hydraulic and bicycle, and −3000 rpm
        /// for a mechanical load.
        /// </summary>
        public const float SPEED_8960_ASSER_MAX = 3000.0f; // assert
        public const float SPEED_8960_ASSER_WIND_HYD_MIN = 0.0f; // assert
        public const float SPEED_8960_ASSER_ML_MIN = -3000.0f; // assert
        public const float SPEED_8960_ASSER_BI_MIN = 0.0f; // assert
        public const float SPEED_8960_DELTA_BI = 500.0f; // assert
        /// <summary>
        /// Speed is displayed within ±9999, well beyond the ±2500 rpm module range.
        /// </summary>
        public const double SPEED_8960_MAX_FOR_DISPLAY = 9999.0;
        public const double SPEED_8960_MIN_FOR_DISPLAY = -9999.0;

        // wind speed, m/s
        public const float WIND_SPEED_MAX = 12.0f;
        public const float WIND_SPEED_MIN = 0.0f;

        // irradiance, %
        public const float IRRADIANCE_MAX = 1000.0f;
        public const float IRRADIANCE_MIN = 0.0f;

        /// <summary>
        /// This constant holds a resource base name as text. The Translation attributes in this
        /// class give their resource name directly and do not read it.
        /// </summary>
        public const string RESOURCES = "RaltaLia.Instruments.LV8960Ctrl.Resources.Translation.Strings";
        #endregion

        #region Enumeration

        /// <summary>
        /// The numeric values are the codes exchanged with the firmware, so they must not be
        /// renumbered. Codes 0x13 and 0x14 are not used here, and UpdateFirmwareAuto stands apart
        /// at 0xAA.
        /// </summary>
        public enum HostCommand
        {
            ResetFW = 0x00, // NONE  //used to reset 8960
            LangUnit = 0x01, // INT //used to change screen langage/unit 
            StartCalib = 0x02, // INT // used to start calibration
            VersionFW = 0x03,// NONE used to get the version of FW
            FrictionCalib = 0x04, // STRING
            CopyFrictionLUT = 0x05, // STRING
            StartNormal = 0x06, // NONE
            App8960Closing = 0x07, // NONE

            OverwriteFrictionLUT = 0x08,

            DeviceID = 0x09,
            FeatureKeys = 0x0A,
            RevisionNumber = 0x0B,
            GetLangUnit = 0x0C,

            GetSwitchState = 0x0D, // set/read to update switch states

            CancelFrictionCalib = 0x0E,

            InertiaCalibration = 0x0F, // INT
            CancelInertiaCalibration = 0x10, // INT
            GetCalibrationState = 0x11, // NONE

            CustomCmd = 0x12,

            GetFormFactor = 0x15, // INT

            kVrpmCalibration = 0x16, // INT
            CancelkVrpmCalibration = 0x17, // INT

            UpdateFirmwareAuto = 0xAA
        }

        /// <summary>
        /// In decimal these codes are 14, 25, 33 and 31. 0x00E is 14, the same number as
        /// HostCommand.CancelFrictionCalib, and only the context of the exchange tells the two
        /// apart.
        /// </summary>
        public enum CalibrationCommand
        {
            FlashTorqueValues = 0x00E,
            AskSpeedForInertia = 0x019,  //ask to 8960 user modules, speed in rmp!
            AskkVrpm = 0x21,
            WritekVrpmInFlash = 0x1F
        }

        /// <summary>
        /// Codes the 8960 controller writes: byte 0 of its one-byte commands, which are the
        /// HostCommand and CalibrationCommand codes, and the function of the power supply or of
        /// the load in byte 1 of its set-point command. The function codes go to the firmware and
        /// nothing in the tree gives them (the calibrations excepted, which are their LoadType
        /// value); these follow the literals of another version of the 8960 controller, check them
        /// against the firmware. Values repeat across the two kinds.
        /// </summary>
        public enum LVEms8960Commands
        {
            /// <summary>
            /// Each alias takes its value from HostCommand or CalibrationCommand. Changing the
            /// source enum therefore moves the alias with it.
            /// </summary>
            SetLanguageUnits = (int)HostCommand.LangUnit,
            StartFriction = (int)HostCommand.FrictionCalib,
            CopyFriction = (int)HostCommand.CopyFrictionLUT,
            Start8960 = (int)HostCommand.StartNormal,
            Close8960 = (int)HostCommand.App8960Closing,
            OverwriteFrictionLUT = (int)HostCommand.OverwriteFrictionLUT,
            GetSwitch8960 = (int)HostCommand.GetSwitchState,
            CancelFriction = (int)HostCommand.CancelFrictionCalib,
            StartInertia = (int)HostCommand.InertiaCalibration,
            CancelInertia = (int)HostCommand.CancelInertiaCalibration,
            StartkVrpm = (int)HostCommand.kVrpmCalibration,
            CancelkVrpm = (int)HostCommand.CancelkVrpmCalibration,
            /// <summary>
            /// FlasTorqueValues is 14, as are CancelFriction, WithdVdt and Bicycle. C# treats
            /// members with one value as equal, so a switch cannot hold case labels for two of
            /// them, and ToString on 14 may give any of the four names.
            /// </summary>
            FlasTorqueValues = (int)CalibrationCommand.FlashTorqueValues,
            GetSpeedsForInertia = (int)CalibrationCommand.AskSpeedForInertia,
            GetkVrpm = (int)CalibrationCommand.AskkVrpm,
            WriteKVrpmToFlash = (int)CalibrationCommand.WritekVrpmInFlash,

            // Power supply functions. Those literals give positive and bipolar as 0 and 8 one
            // way and 8 and 0 the other; 0 is taken as the positive source here.
            DCVoltageSourcePlus = 0,
            DCVoltageSourceNeg = 1,
            DCCurrentSourcePlus = 2,
            DCCurrentSourceNeg = 3,
            ACPowerSource50Hz = 4,
            ACPowerSource60Hz = 5,
            DCFixed200V = 6,
            FloatLeadAcid = 7,
            DCVoltageSourceBipolar = 8,
            DCCurrentSourceBipolar = 9,
            ACPowerSource = 10,
            FastLeadAcid = 11,
            VoltageCutOff = 12,
            TimedCharge = 13,
            WithdVdt = 14,
            WithdTdt = 15,
            ThreeStepCharge = 16,
            Discharger = 17,
            SolarPanel = 18,

            // Load functions
            Brake = 0,
            /// <summary>
            /// These load codes are not the LoadType values: LoadType.Bicycle is 0x11, which is 17,
            /// while this Bicycle is 14. Only the calibration entries copy LoadType, so turning one
            /// into the other needs an explicit map and not a cast.
            /// </summary>
            SpeedCW = 1,
            SpeedCCW = 2,
            TorqueCW = 3,
            TorqueCCW = 4,
            PrimeMoverCW = 5,
            PrimeMoverCCW = 6,
            SpeedBidirectional = 7,
            TorqueBidirectional = 8,
            MechanicalLoad = 9,
            SpeedSweep = 10,
            TorqueSweep = 11,
            WindTurbine = 12,
            HydraulicTurbine = 13,
            Bicycle = 14,
            /// <summary>
            /// The calibration codes are 95 to 98 and 100. They lie above every other function
            /// code, so they never collide with 0–18.
            /// </summary>
            FrictionBeltCompensation = (int)LoadType.FrictionBeltCompensation,
            FrictionCompensation = (int)LoadType.FrictionCompensation,
            InertiaCalibration = (int)LoadType.InertiaCalibration,
            TorqueCalibration = (int)LoadType.TorqueCalibration,
            SpeedCalibration = (int)LoadType.SpeedCalibration
        }

        public enum Power
        {
            /// <summary>
            /// Besides Stop and Start, NoChange is its own code, 2, and is not the absence of a
            /// command.
            /// </summary>
            Stop = 0x00,
            Start = 0x01,
            NoChange = 0x02
        }

        // Translated in UI
        public enum PanelCtrlEnum
        {
            /// <summary>
            /// Each Translation attribute pairs a resource base name with a key. The key is matched
            /// as written against the Strings resources.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PanelCtrlManual")]
            Manual = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PanelCtrlAutomatic")]
            Automatic = 0x01
        }

        public enum SpeShadingEnum
        {
            /// <summary>
            /// SpeShadingEnum defaults to WithoutDiode, value 0.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SpeShadingWithoutDiode")]
            WithoutDiode = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SpeShadingWithDiode")]
            WithDiode = 0x01
        }

        // Translated in UI
        public enum PolarityEnum
        {
            /// <summary>
            /// Bipolar is 0, Positive is 1 and Negative is 2. These numbers are separate from the
            /// power-supply function codes.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PolarityBipolar")]
            Bipolar = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PolarityPositive")]
            Positive = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PolarityNegative")]
            Negative = 0x02
        }

        // Translated in UI
        public enum ThermistorType { [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThermistorNone")]None = 0x00, [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThermistorT1")]T1 = 0x01, [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThermistorT2")]T2 = 0x02, [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThermistorT3")]T3 = 0x03 };

        // Translated in UI
        public enum BatteryVoltage
        {
            /// <summary>
            /// BatteryCustom, value 2, is the choice that goes with the 0–150 V custom limits
            /// above.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Battery12V")]
            Battery12V = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Battery48V")]
            Battery48V = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "BatteryCustom")]
            BatteryCustom = 0x02
        }

        // Translated in UI
        public enum PowerSupplyType
        {
            // Same for the DC voltage source and the DC voltage source plus
            // translation should depend on the polarity
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeVoltage")]
            DCVoltageSource = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeVoltage")]
            Voltage = 0x01,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeVoltagePlus")]
            VoltagePlus = 0x02,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeVoltageNeg")]
            VoltageNeg = 0x03,

            // Same for the DC current source and the DC current source plus
            // translation should depend on the polarity
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeCurrent")]
            DCCurrentSource = 0x04,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeCurrent")]
            Current = 0x05,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeCurrentPlus")]
            CurrentPlus = 0x06,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeCurrentNeg")]
            CurrentNeg = 0x07,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeACPowerSource")]
            ACPowerSource = 0x08,

            // Different frequencies of AC power source
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeACPowerSource50Hz")]
            ACPowerSource50Hz = 0x09,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeACPowerSource60Hz")]
            ACPowerSource60Hz = 0x0A,

            // DC at 200V
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeDCFixed200V")]
            DCFixed200V = 0x0B,

            // Battery Chargers
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeBatteryChargers")]
            BatteryChargers = 0x0C,
            /// <summary>
            /// BatteryChargers, 0x0C, and Emulators, 0x15, are group entries placed before their
            /// members. The member values differ from the function codes: for example,
            /// FloatLeadAcid is 0x0D here and 7 in LVEms8960Commands.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeFloatLeadAcid")]
            FloatLeadAcid = 0x0D,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeFastLeadAcid")]
            FastLeadAcid = 0x0E,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeVoltageCutOff")]
            VoltageCutOff = 0x0F,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeTimedCharge")]
            TimedCharge = 0x10,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeWithdVdt")]
            WithdVdt = 0x11,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeWithdTdt")]
            WithdTdt = 0x12,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeThreeStepCharge")]
            ThreeStepCharge = 0x13,

            // Battery discharger
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeDischarger")]
            Discharger = 0x14,

            // All kinds of emulators
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypePSEmulators")]
            Emulators = 0x15,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSolarPanel")]
            SolarPanel = 0x16,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSolarPanelWithShading")]
            SolarPanelWithShading = 0x17
        }

        // Translated in UI; not to be confused with BatteryType8960
        public enum BatteryTypeEnum
        {
            /// <summary>
            /// The battery type selects between the two charger enums that follow. LeadAcid is the
            /// default.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "BatteryTypeLeadAcid")]
            LeadAcid = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "BatteryTypeNiMH")]
            NiMH = 0x01
        }

        // Translated in UI
        public enum ChargerTypeLeadAcidEnum
        {
            /// <summary>
            /// The numbering restarts at 0, so FloatLeadAcid is 0 here, 0x0D in PowerSupplyType and
            /// 7 as a function code.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeFloatLeadAcid")]
            FloatLeadAcid = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeFastLeadAcid")]
            FastLeadAcid = 0x01
        }

        // Translated in UI
        public enum ChargerTypeNiMHEnum
        {
            /// <summary>
            /// The order matches PowerSupplyType 0x0F–0x13 and the function codes 12–16, so both
            /// differ from these values by a fixed offset. For example, WithdTdt is 3 here, 0x12
            /// there and 15 as a function code.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeVoltageCutOff")]
            VoltageCutOff = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeTimedCharge")]
            TimedCharge = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeWithdVdt")]
            WithdVdt = 0x02,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeWithdTdt")]
            WithdTdt = 0x03,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeThreeStepCharge")]
            ThreeStepCharge = 0x04
        }

        // Translated in UI
        public enum LoadType
        {
            /// <summary>
            /// The display values run from 0 to 0x11. The calibration entries below jump to 0x5F
            /// and carry no Translation attribute, so a lookup of translated text finds none for
            /// them.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeLoadBrake")]
            Brake = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeTorque2Quad")]
            Torque2Quad = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeLoadSpeed")]
            Speed = 0x02,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSpeedCW")]
            PrimeMoverCW = 0x03,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSpeedCCW")]
            PrimeMoverCCW = 0x04,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeCSpeedCW")]
            CSPrimeMoverCW = 0x05,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeCSpeedCCW")]
            CSPrimeMoverCCW = 0x06,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeLoadTorque")]
            Torque = 0x07,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeCTPrimeMoverCW")]
            CTPrimeMoverCW = 0x08,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeCTPrimeMoverCCW")]
            CTPrimeMoverCCW = 0x09,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSpeed4Quad")]
            Speed4Quad = 0x0A,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeMechanicalLoad")]
            MechanicalLoad = 0X0B,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSpeedSweep")]
            SpeedSweep = 0x0C,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeTorqueSweep")]
            TorqueSweep = 0x0D,
            // only if software updated with user defined mechanical load
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeLoadEmulator")]
            Emulator = 0x0E,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeWindTurbine")]
            WindTurbine = 0x0F,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeHydraulicTurbine")]
            HydraulicTurbine = 0x10,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeBicycle")]
            Bicycle = 0x11,

            // only for calibration
            FrictionBeltCompensation = 0x5F,
            FrictionCompensation = 0x60,
            InertiaCalibration = 0x61,
            TorqueCalibration = 0x62,
            SpeedCalibration = 0x64
        }
        public enum EmulatorType
        {
            /// <summary>
            /// WindTurbine, HydraulicTurbine and Bicycle also appear in LoadType with other
            /// numbers: 0x07 here against 0x0F there for the wind turbine.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "MLTypeFlyWheel")]
            FlyWheel = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "MLTypeFan")]
            Fan = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "MLTypeGrinder")]
            Grinder = 0x02,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "MLTypeConveyor")]
            Conveyor = 0x03,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "MLTypeCalender")]
            Calender = 0x04,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "MLTypeCrane")]
            Crane = 0x05,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "MLTypeUserDefined")]
            UserDefined = 0x06,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "EmulatorWindTurbine")]
            WindTurbine = 0x07,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "EmulatorHydraulicTurbine")]
            HydraulicTurbine = 0x08,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeBicycle")]
            Bicycle = 0x09
        }

        public enum EmulatorTypePSEnum
        {
            /// <summary>
            /// These values are 0 and 1. The same choices are 0x16 and 0x17 in PowerSupplyType, and
            /// SolarPanel is 18 as a function code.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSolarPanel")]
            SolarPanel = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSolarPanelWithShading")]
            SolarPanelWithShading = 0x01
        }

        // Translated in UI
        public enum KnobControl
        {
            /// <summary>
            /// KnobControl and SliderControl share values 1 and 2 with the same keys. They differ
            /// only at 0, Knob against Slider.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlKnob")]
            Knob = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlCommandKnob")]
            CommandKnob = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlCommandInput")]
            CommandInput = 0x02
        }

        // Translated in UI
        public enum SliderControl
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlSlider")]
            Slider = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlCommandKnob")]
            CommandKnob = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlCommandInput")]
            CommandInput = 0x02
        }

        // Translated in UI
        public enum StopParameter
        {
            /// <summary>
            /// The resource key must stay exactly as written to match its entry in Strings, even
            /// where it differs from the member name.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "WrongBattertSetting")]
            WrongBatterySetting = 0x00,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StopFlaCCurrent")]
            FlaCCurrent = 0x01,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StopCvVoltageCutoff")]
            CvVoltageCutoff = 0x02,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StopTco")]
            Tco = 0x03,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StopTcTimeLimit")]
            TcTimeLimit = 0x04,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StopDVdV")]
            DVdV = 0x05,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StopDTdT")]
            DTdT = 0x06,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StopDisDuration")]
            DisDuration = 0x07,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StopDisVoltageCutoff")]
            DisVoltageCutoff = 0x08,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StopThermistorDisconnected")]
            ThermistorDisconnected = 0x09,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StopBatteryAlreadyFull")]
            BatteryAlreadyFull = 0x0A
        }

        public enum ChargeStep
        {
            /// <summary>
            /// This enum gives all charger steps one numbering, 0–9, while the per-charger state
            /// enums below each count from 0. For example, ThreeStepCharge.Current2 is 2, but
            /// ChargeStep.Current2 is 6.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepInit")]
            Init = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepMaxCurrent")]
            MaxCurrent = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepGassingVoltage")]
            GassingVoltage = 0x02,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepFloatVoltage")]
            FloatVoltage = 0x03,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepCurrent")]
            Current = 0x04,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepCurrent1")]
            Current1 = 0x05,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepCurrent2")]
            Current2 = 0x06,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepCurrent3")]
            Current3 = 0x07,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepCutoff")]
            Cutoff = 0x08,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StopError")]
            StopError = 0x09
        }

        public enum FastLeadAcidState
        {
            /// <summary>
            /// StopError is 4 here but 9 in ChargeStep, so values must be mapped by name and not
            /// cast across.
            /// </summary>
            Init = 0x00,
            MaxCurrent = 0x01,
            GassingVoltage = 0x02,
            FloatVoltage = 0x03,
            StopError = 0x04
        }

        public enum FloatLeadAcidState
        {
            Init = 0x00,
            FloatVoltage = 0x01
        }

        // For TimedCharge, WithdVdt, WithdTdt, and VoltageCutOff
        public enum TimedCharge
        {
            /// <summary>
            /// TimedCharge, WithVoltageCutoff, WithdVdt and WithdTdt use the same four values, 0–3,
            /// with EndOfCharge last.
            /// </summary>
            Init = 0x00,
            Current = 0x01,
            Cutoff = 0x02,
            EndOfCharge = 0x03
        }

        public enum WithVoltageCutoff
        {
            Init = 0x00,
            Current = 0x01,
            Cutoff = 0x02,
            EndOfCharge = 0x03
        }

        public enum WithdVdt
        {
            Init = 0x00,
            Current = 0x01,
            Cutoff = 0x02,
            EndOfCharge = 0x03
        }

        public enum WithdTdt
        {
            Init = 0x00,
            Current = 0x01,
            Cutoff = 0x02,
            EndOfCharge = 0x03
        }

        public enum ThreeStepCharge
        {
            /// <summary>
            /// With its three current stages, this enum ends at 5 rather than 3.
            /// </summary>
            Init = 0x00,
            Current1 = 0x01,
            Current2 = 0x02,
            Current3 = 0x03,
            Cutoff = 0x04,
            EndOfCharge = 0x05
        }

        public enum DischargeStep
        {
            /// <summary>
            /// This enum reuses ChargeStep's keys with other numbers: Cutoff is 2 here and 8 there.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepInit")]
            Init = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepCurrent")]
            Current = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "StepCutoff")]
            Cutoff = 0x02,
        }

        // Translated in UI
        public enum DirectionType
        {
            /// <summary>
            /// Clockwise, value 0, is DEFAULT_DIRECTION_TYPE.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "DirectionCW")]
            Clockwise = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "DirectionCCW")]
            CounterClockwise = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "DirectionBidirectional")]
            Bidirectional = 0x02
        }

        // Translated in UI
        public enum PulleyRatio
        {
            /// <summary>
            /// The member names start with an underscore because a C# identifier cannot begin with
            /// a digit. _24_24 is value 2.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PulleyRatio11")]
            _1_1 = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PulleyRatio2412")]
            _24_12 = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PulleyRatio2424")]
            _24_24 = 0x02,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PulleyRatio2432")]
            _24_32 = 0x03
        }

        // Translated in UI
        public enum SpeedDroopType
        {
            /// <summary>
            /// SpeedDroopType works together with DEFAULT_DROOP. Off is the default.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SpeedDroopOff")]
            Off = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SpeedDroopOn")]
            On = 0x01
        }

        // Translated in UI
        public enum WindTurbineType
        {
            /// <summary>
            /// The four wind-turbine types are numbered 0–3, and Typical is the default.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "WTTypeTypical")]
            Typical = 0x00,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "WTTypeTypical2")]
            Typical2 = 0x01,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "WTTypeTypical3")]
            Typical3 = 0x02,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "WTTypeTypical4")]
            Typical4 = 0x03
        }

        // Translated in UI
        public enum HydraulicTurbineType
        {
            /// <summary>
            /// The hydraulic turbine has a single type, so its default, Typical, is the only
            /// choice.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "HTTypeTypical")]
            Typical = 0x00
        }

        #endregion

        #region LUT
        // index 0 -> -38.6°C; index 1 -> -37.6°C ...
        public static int[] lutT1 = {
                                    5467, 4240, 3369, 2787, 2426, 2220, 2103, 2012, 1929, 1856, 1792, 1736, 1687, 1644, 
                                    1604, 1568, 1533, 1501, 1471, 1443, 1416, 1391, 1367, 1345, 1323, 1303, 1283, 1264,
                                    1246, 1229, 1213, 1197, 1181, 1167, 1152, 1139, 1125, 1112, 1100, 1088, 1076, 1064,
                                    1053, 1042, 1032, 1021, 1011, 1002, 992, 983, 973, 964, 956, 947, 938, 930, 922, 914,
                                    906, 898, 890, 883, 876, 868, 861, 854, 847, 841, 834, 828, 821, 815, 809, 803, 
                                    797, 791, 785, 780, 774, 769, 763, 758, 753, 748, 743, 738, 733, 728, 724, 719, 715,
                                    710, 706, 701, 697, 693, 689, 685, 681, 677, 673, 669, 665, 661, 657, 654, 650, 646,
                                    643, 639, 635, 632, 628, 625, 621, 618, 615, 611, 608, 604, 601, 598, 594, 591, 588,
                                    585, 582, 578, 575, 572, 569, 566, 563, 560, 557, 554, 551, 548, 545, 542, 539, 536,
                                    534, 531, 528, 525, 522, 520, 517, 514, 512, 509, 506, 504, 501, 499, 496, 493, 491,
                                    488, 486, 483, 481, 478, 476, 474, 471, 469, 467, 464, 462, 460, 457, 455, 453, 451,
                                    448, 446, 444, 442, 440, 437, 435, 433, 431, 429, 427, 425, 423, 421, 419, 417, 415,
                                    413, 411, 409, 407, 405, 403, 401, 399, 397, 395, 393, 391, 389, 388, 386, 384, 382,
                                    380, 379, 377, 375, 373, 371, 370, 368, 366, 364, 363, 361, 359, 358, 356, 354, 353,
                                    351, 349, 348, 346, 344, 343, 341, 339, 338, 336, 335, 333, 331, 330, 328, 327, 325,
                                    323, 322, 320, 319, 317, 316, 314, 312, 311, 309, 308, 306
                                    };

        /// <summary>
        /// Both tables fall strictly from start to end, lutT1 from 5467 to 306 and lutT2 from 3518
        /// to 292, so a reading can be placed by finding the two neighbours it lies between. In
        /// lutT1, index i stands for −38.6 + i °C, so index 40 is 1.4 °C.
        /// </summary>
        public static int[] lutT2 = {
                                    3518, 3279, 3065, 2876, 2708, 2560, 2429, 2315, 2216, 2129, 2052, 1984, 1923, 1868, 
                                    1818, 1772, 1730, 1692, 1656, 1623, 1592, 1562, 1533, 1506, 1480, 1456, 1432, 1410,
                                    1388, 1368, 1348, 1330, 1312, 1294, 1277, 1261, 1245, 1230, 1215, 1201, 1187, 1173,
                                    1160, 1147, 1135, 1122, 1111, 1099, 1088, 1077, 1066, 1056, 1045, 1035, 1025, 1016,
                                    1006, 997, 988, 979, 971, 962, 954, 945, 937, 929, 921, 914, 906, 898, 891, 884, 876,
                                    869, 862, 856, 849, 842, 836, 829, 823, 817, 811, 805, 799, 793, 787, 781, 776, 770,
                                    765, 759, 754, 749, 744, 739, 734, 729, 724, 719, 714, 710, 705, 701, 696, 692, 687,
                                    683, 679, 675, 670, 666, 662, 658, 654, 650, 646, 642, 638, 634, 631, 627, 623, 619,
                                    616, 612, 608, 605, 601, 597, 594, 590, 587, 583, 580, 576, 573, 570, 566, 563, 560,
                                    556, 553, 550, 547, 543, 540, 537, 534, 531, 528, 525, 522, 519, 516, 513, 510, 507,
                                    504, 501, 498, 496, 493, 490, 487, 484, 482, 479, 476, 474, 471, 468, 466, 463, 460,
                                    458, 455, 453, 450, 448, 445, 443, 440, 438, 436, 433, 431, 428, 426, 424, 421, 419,
                                    417, 414, 412, 410, 408, 405, 403, 401, 399, 397, 394, 392, 390, 388, 386, 384, 382,
                                    380, 378, 375, 373, 371, 369, 367, 365, 363, 361, 359, 357, 355, 353, 351, 350, 348,
                                    346, 344, 342, 340, 338, 336, 334, 332, 330, 329, 327, 325, 323, 321, 319, 317, 316,
                                    314, 312, 310, 308, 306, 305, 303, 301, 299, 297, 296, 294, 292
                                    };
        #endregion

        /// <summary>
        /// Fills the {ShortName}, {LongName} and {LongName2} placeholders in s from the static name
        /// fields. For example, if moduleShortName holds "M", then "{ShortName} ready" becomes "M
        /// ready".
        /// </summary>
        public static string ParseString8960(string s)
        {
            // Replace is ordinal and case-sensitive, so "{shortname}" is left as it is. A null s
            // throws before any replacement, and a null name field removes its placeholder instead
            // of inserting text.
            s = s.Replace("{ShortName}", moduleShortName);
            s = s.Replace("{LongName}", moduleName);
            // "{LongName}" needs a closing brace straight after the name, so it cannot match
            // inside "{LongName2}". The three calls can therefore run in any order.
            s = s.Replace("{LongName2}", motorName);

            // Strings are immutable, so the caller's text is unchanged and the result is a new
            // string.
            return s;
        }
    }
}
