/*
 * Holds every setting of the 8960 instrument for its two sides, chosen by loadSwitch: a source
 * side (DC and AC supplies, battery chargers, a discharger, a solar-panel emulator) and a load
 * side (speed, torque, sweeps and simulated mechanical loads). Setters clamp and store values.
 * Refresh8960 turns the stored settings into setpoints through CalculSourceParameter or
 * CalculLoadParameter and their state machines, then Build8960Cmd packs them into a 16-byte frame
 * queued on LV8960Receiver. ConvertData decodes reply frames, updating the live readings and the
 * running means that the charger steps test. For simulated loads a 50 ms timer integrates speed
 * from computed torque and sends it as the setpoint; a 1 s timer polls irradiance, and a 20 s
 * timer ends the hold-off after a reconnection.
 */
using System;
using RaltaLia.GarmeTec.PrivoTia;
using static RaltaLia.GarmeTec.PrivoTia.LVEms8960;
using RaltaLia.Settings;
using RaltaLia.Instruments;
using System.Windows.Forms;
using System.IO;
using System.Timers;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// All state lives in instance fields with no locking in this class. The System.Timers.Timer
	/// callbacks below run on thread-pool threads and read and write the same fields as the public
	/// methods.
	/// </summary>
	class LV8960Controller : LVEmsInstrumentController
	{
		/// <summary>
		/// Used only by the speed and torque sweeps, which call RecordData once per completed step.
		/// While it is null, sweeps run without recording.
		/// </summary>
		private IDataTableProxy iDataTableProxy = null;

		/// <summary>
		/// Holds a KnobControl value as an int. CommandInput lets the analog input in reply bytes
		/// 20..21 override the wind speed, vane speed or irradiance, and enables the irradiance
		/// poll. It is sent as frame byte 2.
		/// </summary>
		private int _8960ControlMode = 0;
		/// <summary>
		/// Compared against LVEms8960.PowerSupplyType values. In source mode it selects the
		/// CalculSourceParameter branch, the step-state reset in StartInFirmware and the firmware
		/// mode code in frame byte 1.
		/// </summary>
		private int _8960PowerSupplyType = 0;
		/// <summary>
		/// Compared against LVEms8960.LoadType values. In load mode it selects the setpoint branch,
		/// whether the feedback loop runs, the speed clamp range and the firmware mode code in
		/// frame byte 1.
		/// </summary>
		private int _8960LoadType = 0;
		/// <summary>
		/// Only the Speed and Torque load types read it, to choose a CW, CCW or bidirectional
		/// firmware code. For Speed, CounterClockwise also negates the nominal torque sent in bytes
		/// 8..11.
		/// </summary>
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.DirectionType _8960DirectionType;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.EmulatorType _8960EmulatorType;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.PolarityEnum _8960Polarity;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.BatteryTypeEnum _8960BatteryType;
		/// <summary>
		/// Defaults to SolarPanel, so selecting the Emulators supply type behaves as the solar
		/// panel until another emulator type is set.
		/// </summary>
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.EmulatorTypePSEnum _8960EmulatorTypePS = RaltaLia.GarmeTec.PrivoTia.LVEms8960.EmulatorTypePSEnum.SolarPanel;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.ChargerTypeLeadAcidEnum _8960ChargerTypeLeadAcid;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.ChargerTypeNiMHEnum _8960ChargerTypeNiMH;
		/// <summary>
		/// Selects lutT1 or lutT2 when ConvertData turns the raw thermistor reading into
		/// liveTemperature.
		/// </summary>
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.ThermistorType _8960ThermistorType = RaltaLia.GarmeTec.PrivoTia.LVEms8960.ThermistorType.T1;
		private float _8960OverHeat = 200.0f;
		/// <summary>
		/// Only the speed sweep tests this before recording a row. The torque sweep records
		/// whenever a proxy is set.
		/// </summary>
		private RaltaLia.Settings.YesNo _8960RecordData;
		/// <summary>
		/// Set through Set8960PulleyRatio: index 0 gives -1, 1 gives 2, 2 gives 1 and 3 gives 0.75.
		/// Limits use its absolute value, so index 0 keeps the 1:1 limits but flips the sign of
		/// speed and torque in frames and readings. Example: index 3 gives a speed limit of 1875
		/// and a torque limit of 4.
		/// </summary>
		private float pulleyRatio = 1.0f;
		/// <summary>
		/// Sent unchanged as frame byte 12 in load mode. Index 0 also triggers the brake sign
		/// correction on the A4 form factor.
		/// </summary>
		private int pRatioIndex = 0;
		/// <summary>
		/// The start/stop edge for the next frame. Build8960Cmd writes it to byte 3 and then sets
		/// it to NoChange, so each Start or Stop reaches the firmware in exactly one built frame.
		/// </summary>
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.Power _8960Power = RaltaLia.GarmeTec.PrivoTia.LVEms8960.Power.Stop;
		/// <summary>
		/// The last start/stop the user asked for. It is not cleared by Build8960Cmd, so the
		/// charger, discharger and sweep logic can test it on every refresh.
		/// </summary>
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.Power powerBtnState = RaltaLia.GarmeTec.PrivoTia.LVEms8960.Power.Stop;
		// For source
		private float voltageValue = 0.0f;
		/// <summary>
		/// The polarity-specific setpoints are kept separately and clamped by their setters.
		/// CalculSourceParameter copies the one matching the selected type and polarity into
		/// voltage or current.
		/// </summary>
		private float voltagePlusValue = 0.0f;
		private float voltageNegValue = 0.0f;
		private float currentValue = 0.0f;
		private float currentPlusValue = 0.0f;
		private float currentNegValue = 0.0f;
		/// <summary>
		/// AC source settings. Only the general ACPowerSource type uses them; the 50 Hz and 60 Hz
		/// types use their own voltage and a fixed frequency with zero offset.
		/// </summary>
		private float acSourceVoltageValue = 0.0f;
		private int acSourceOffsetValue = 0;
		private int acSourceFrequencyValue = 0;
		/// <summary>
		/// The fixed-frequency AC voltages are not clamped by their setters.
		/// </summary>
		private float ac50VoltageValue = 200.0f;
		private float ac60VoltageValue = 120.0f;
		/// <summary>
		/// Float lead-acid holds this constant voltage in both its Init and FloatVoltage steps.
		/// </summary>
		private float floFloatVoltage = 13.8f;
		/// <summary>
		/// Fast lead-acid settings: the constant-current level, the gassing voltage that ends the
		/// constant-current step, the current that ends the gassing step, and the final float
		/// voltage.
		/// </summary>
		private float flaMaxCurrent = 0.69f;
		private float flaGassingVoltage = 14.4f;
		private float flaCCurrent = 0.23f;
		private float flaFloatVoltage = 13.8f;
		/// <summary>
		/// Voltage-cutoff charger: constant current until the mean voltage exceeds the cutoff.
		/// </summary>
		private float cvCurrent = 0.1f;
		private float cvVoltageCutoff = 14.5f;
		/// <summary>
		/// Temperature cutoff shared by all NiMH chargers. It is compared with meanTemperature, not
		/// with the live reading.
		/// </summary>
		private float tco = 50.0f;
		private float tcCurrent = 0.2f;
		/// <summary>
		/// Timed-charge limit in hours; CalculParamTimedCharge multiplies it by 3600 before
		/// comparing with elapsed seconds.
		/// </summary>
		private float tcTimeLimit = 15.0f;
		private float dVCurrent = 1.0f;
		/// <summary>
		/// Voltage drop from the reference mean that ends a dV/dt charge.
		/// </summary>
		private float dVdV = 0.05f;
		private float dTCurrent = 1.0f;
		/// <summary>
		/// Temperature rise per minute that ends a dT/dt charge. The test scales the change between
		/// two means by 60 / meanDelay.
		/// </summary>
		private float dTdT = 0.85f;
		private float tscCurrent1 = 1.0f;
		/// <summary>
		/// Three-step charge: tscdT1 is the dT/dt threshold that ends step 1, tscDuration2 is step
		/// 2's length in minutes, and step 3 holds tscCurrent3 until a stop condition.
		/// </summary>
		private float tscdT1 = 0.85f;
		private float tscCurrent2 = 0.2f;
		private float tscDuration2 = 30.0f;
		private float tscCurrent3 = 0.060f;
		/// <summary>
		/// Starts at MaxCurrent. StartInFirmware sets Init for the fast lead-acid modes before a
		/// run.
		/// </summary>
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.FastLeadAcidState flaStep = FastLeadAcidState.MaxCurrent;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.WithVoltageCutoff cutOffStep = WithVoltageCutoff.Current;
		/// <summary>
		/// Only QCModeDbgFile changes behaviour: the A4 dV/dt charger then writes each mean to the
		/// debug file and beeps.
		/// </summary>
		private LVApp.ExecutingMode modeLVDAC;
		/// <summary>
		/// Discharger settings: the discharge current (sent negated), the duration in minutes, and
		/// the voltage below which discharge stops.
		/// </summary>
		private float disCurrent = 1.0f;
		private float disDuration = 60.0f;
		private float disVoltageCutoff = 9.8f;
		/// <summary>
		/// Irradiance as a fraction of 1000 W/m², and the panel array layout used to scale the I-V
		/// curve.
		/// </summary>
		private float speIrradiance = 1.0f;
		private float speNbrInSeries = 6.0f;
		private float speNbrInParallel = 30.0f;
		// For load
		private float tqTorque2Quad = 0.0f;
		private float spPrimeMover = 0.0f; 
		/// <summary>
		/// Sent as frame byte 13: 1 when On, else 0.
		/// </summary>
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.SpeedDroopType speedDroop;
		private float droop = 0.0f;
		/// <summary>
		/// Sent only for the Speed load type, in thousandths in bytes 8..11.
		/// </summary>
		private float nominalTorque = 0.0f;
		private float spPrimeMoverCW = 0.0f;
		private float spPrimeMoverCCW = 0.0f;
		private float spCSPrimeMoverCW = 0.0f;
		private float spCSPrimeMoverCCW = 0.0f;
		private float spSpeed4Quad = 0.0f; 
		private float tqPrimeMover = 0.0f; 
		private float tqCTPrimeMoverCW = 0.0f;
		private float tqCTPrimeMoverCCW = 0.0f;
		/// <summary>
		/// Inertia for mechanical-load emulation. CalculLoadParameter copies it into inertia, which
		/// the feedback loop divides by.
		/// </summary>
		private float mlInertia = 0.010f;
		/// <summary>
		/// Rows of [speed in percent of 3000 rpm, torque in percent of 3] in ascending speed order.
		/// While it is null the mechanical-load torque is 0.
		/// </summary>
		private float[,] mlTNCurve = null;
		/// <summary>
		/// Speed sweep: start and finish speed, step count, seconds per step, and an initial hold
		/// in seconds before the first step.
		/// </summary>
		private float ssStartSpeed = 0.0f;
		private float ssFinishSpeed = 1000.0f;
		private float ssStepNumber = 25.0f;
		private float ssStepTime = 5.0f;
		private float ssInitTime = 15.0f;
		/// <summary>
		/// Torque sweep: start and finish torque, step count and seconds per step. It has no
		/// initial hold.
		/// </summary>
		private float tsStartTorque = 0.0f;
		private float tsFinishTorque = 3.0f;
		private float tsStepNumber = 25.0f;
		private float tsStepTime = 5.0f;
		/// <summary>
		/// Wind-turbine settings. Wind speed, air density and type feed CalculWindturbineParameter;
		/// inertia and gear ratio are read during the feedback loop.
		/// </summary>
		private float wtWindSpeed = 5.0f;
		private float wtAirDensity = 1.225f;
		private float wtInertia = 0.02831f;
		private float wtGearRatio = 1.0f;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.WindTurbineType wtType;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.HydraulicTurbineType htType;
		/// <summary>
		/// Hydraulic turbine: vane speed in percent per second, bounded by htVaneSpeedMax when it
		/// comes from the analog input.
		/// </summary>
		private float htVaneSpeedMax = 100f;
		private float htVaneSpeed = 0f;
		private float htInertia = 0.3f;
		/// <summary>
		/// Bicycle model: mass, wheel diameter in mm, rolling coefficient, gear ratio, frontal
		/// area, drag coefficient, air density, head wind, road grade in percent and rider power.
		/// </summary>
		private float biMass = 90f;
		private float biWheelDiam = 700f;
		private float biCoeffRoll = 0.010f;
		private float biGearRatio = 18f;
		private float biArea = 0.5f;
		private float biDrag = 0.88f;
		private float biAirDensity = 1.225f;
		private float biWindSpeed = 0f;
		private float biRoadGrade = 0f;
		private float biPowerRider = 150f;
		/// <summary>
		/// Current step of each charger, discharger and sweep state machine. Each advances only
		/// while CalculSourceParameter or CalculLoadParameter runs, which happens on every
		/// Refresh8960.
		/// </summary>
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.FloatLeadAcidState floatStep;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.TimedCharge timedChargeStep;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.WithdVdt dVdtStep;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.WithdTdt dTdtStep;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.ThreeStepCharge threeStepChargeStep;
		/// <summary>
		/// The step shown to the user, set by the charger state machines and read through
		/// Get8960ChargerStep.
		/// </summary>
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.ChargeStep chargeStep;
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.DischargeStep dischargeStep;
		private SpeedSweep speedSweepStep = SpeedSweep.Init;
		private TorqueSweep torqueSweepStep = TorqueSweep.Init;
		/// <summary>
		/// Tells the firmware, through frame byte 12 in DC and charger modes, whether voltage or
		/// current is regulated.
		/// </summary>
		private LV8960Controller.ParameterType parameterType = LV8960Controller.ParameterType.Current;
		/// <summary>
		/// Latest decoded readings from ConvertData, taken from realData[1] and realData[2] for the
		/// active side.
		/// </summary>
		private float liveVoltage = 0.0f;
		private float liveCurrent = 0.0f;
		private float liveTemperature = 0.0f;
		private float liveTorque = 0.0f;
		private float liveSpeed = 0.0f;
		/// <summary>
		/// Vane opening in percent, integrated from htVaneSpeed and clamped to 0..100.
		/// </summary>
		private float instantVanePosition = 0.0f;
		private float instantInertia = 1.0f;
		/// <summary>
		/// Generator torque from reply bytes 24..25 in thousandths. CalculNewSpeed subtracts it
		/// from the simulated load torque.
		/// </summary>
		private float tGen = 0.0f;
		/// <summary>
		/// Measured speed from reply bytes 22..23, fed to the torque models of the feedback loop.
		/// </summary>
		private float instantSpeed = 0.0f;
		/// <summary>
		/// Turbine-side speed after the pulley or gear scaling, used only by the wind-turbine
		/// torque model.
		/// </summary>
		private float wtScaledSpeed = 0.0f;
		private float instantTorque = 0.0f;
		/// <summary>
		/// Integrated simulated speed for feedback loads. Build8960Cmd sends it as the speed
		/// setpoint, and it is cleared on every start or stop.
		/// </summary>
		private float sum = 0f;

		/// <summary>
		/// Drives the feedback loop every 50 ms while a feedback load is started.
		/// </summary>
		private System.Timers.Timer timerFirmwareLoop = null;
		/// <summary>
		/// Elapsed 100 ns ticks since the previous feedback step; 0 on the first step.
		/// </summary>
		private long deltaT = 0;
		private System.Timers.Timer timerSolarPanel = null;
		/// <summary>
		/// Solar I-V curve sampled at 512 cell voltages: current in ipv and string voltage in vpv.
		/// SetLookupSolarPanel encodes both into the firmware table.
		/// </summary>
		private float[] ipv = new float[512];
		private float[] vpv = new float[512];
		/// <summary>preparation des valeurs moyennes - pour test NI-MH</summary>
		string path = "N:\\QA\\MyTest.txt";
		private float lastTemperature = 0;
		/// <summary>
		/// meanTemperature is the latest completed mean, and lastMeanTemperature the one before it;
		/// their difference drives the dT/dt tests.
		/// </summary>
		private float meanTemperature = 0;
		private float sumTemperature = 0;
		private float lastMeanTemperature = 0;
		/// <summary>
		/// Reference for the A4 dV/dt test: the highest mean voltage since the charger's Init,
		/// reset to 0 there.
		/// </summary>
		private float lastmeanVoltageFordVdtNimhCharger = 0;
		/// <summary>
		/// Next free slot in arrayLiveVoltage and arrayLiveCurrent; reset by ResetMeanCalcul.
		/// </summary>
		private int cntLiveVoltage = 0;
		/// <summary>
		/// Time column of the debug log, advanced by 15 per checked mean.
		/// </summary>
		private int valIntervalTemps = 0;
		private float meanVoltage = 0;
		private float sumVoltage = 0;
		/// <summary>
		/// Set when a new mean is published and cleared after the A4 dV/dt check, so each mean is
		/// tested exactly once.
		/// </summary>
		private bool readyToCheckNimhChargerdV = false;
		private float meanCurrent = 0;
		private float sumCurrent = 0;
		/// <summary>
		/// Weighted samples needed before the running sums become a published mean. ConvertData
		/// adds a weight from 1 to 45 per frame.
		/// </summary>
		private const int NB_ITERATION_FOR_MEAN =180; //15 if optical or 180 if encoder
		/// <summary>
		/// Torque calibration values; FlashTorqueValues sends only their low 16 bits.
		/// </summary>
		private int positiveTorque = 0;
		private int negativeTorque = 0;
		/// <summary>
		/// Sum of weights added since the last published mean; also the divisor for the means.
		/// </summary>
		private int iterationForMean = 0;
		/// <summary>
		/// Tick stamps of the last two published means; their difference in seconds becomes
		/// meanDelay.
		/// </summary>
		private long meanInitTime = 0;
		private long meanNewTime = 0;
		private double meanDelay;
		/// <summary>
		/// Setpoints computed by CalculSourceParameter or CalculLoadParameter and packed by
		/// Build8960Cmd. In source mode voltage and current are sent in hundredths and thousandths.
		/// </summary>
		private float voltage = 0.0f;
		private float current = 0.0f;
		private float frequency = 0.0f;
		private int offset = 0;
		private float torque = 0.0f;
		private float speed = 0.0f;
		private float inertia = 0.0f;
		/// <summary>
		/// initTime marks when the current step began and newTime is sampled on each pass; their
		/// difference in seconds drives the timed transitions.
		/// </summary>
		private long initTime = 0;
		private long newTime = 0;
		/// <summary>
		/// Tick stamps for the feedback loop. An initTimeFB of 0 forces the next step to use deltaT
		/// = 0.
		/// </summary>
		private long initTimeFB = 0;
		private long newTimeFB = 0;
		/// <summary>
		/// Peak mean voltage for the dV/dt test on form factors other than A4.
		/// </summary>
		private float maxVoltage = 0.0f;
		/// <summary>
		/// Counts down completed mean windows; the charger Init steps leave once it reaches 0.
		/// </summary>
		private int nbIteration = 0;
		/// <summary>
		/// Counts down received frames, independent of the means; the discharger Init step leaves
		/// once it reaches 0.
		/// </summary>
		private int nbIterationForDischarger = 0;
		/// <summary>
		/// Seconds of active discharge, reported through Get8960DischargerDuration.
		/// </summary>
		private double dischargerActivatedDuration = 0;
		/// <summary>
		/// true selects the load side, false the source side. It picks the decoding in ConvertData,
		/// the parameter path in Refresh8960 and frame byte 0.
		/// </summary>
		private bool loadSwitch = true;
		/// <summary>
		/// Tangent line used by the wind-turbine model past sLimit. It is recomputed whenever the
		/// wind speed, air density or turbine type changes.
		/// </summary>
		private float sLimit;
		private float m;
		private float b;
		/// <summary>
		/// Turbine power from the last hydraulic-turbine torque call.
		/// </summary>
		private double turbineP;
		// Constants
		private const float VOLTAGE_LIMIT = 150.0f;
		/// <summary>
		/// Also supplies the factor 60 in the rpm conversions of the passive wind-turbine and
		/// bicycle models.
		/// </summary>
		private const float VOLTAGE_LIMIT_LOW = 60.0f;
		/// <summary>
		/// Clamp for current setpoints, and the current ceiling sent while regulating voltage.
		/// </summary>
		private const float CURRENT_LIMIT = 5.0f;
		private const int OFFSET_LIMIT = 1000;
		private const int FREQUENCY_LIMIT_MIN = 10;
		private const int FREQUENCY_LIMIT_MAX = 100;
		/// <summary>
		/// Speed and torque limits at a 1:1 ratio. The setters scale them by |pulleyRatio|: speed
		/// multiplied, torque divided.
		/// </summary>
		private const int SPEED_LIMIT = 2500;
		private const int TORQUE_LIMIT = 3;
		/// <summary>
		/// Any liveTemperature at or below this counts as a disconnected thermistor in the NiMH
		/// chargers.
		/// </summary>
		private const float TEMP_MIN = 19.13f;
		private const int NB_SOLAR_PANEL_POINTS = 512;
		/// <summary>
		/// Single-diode cell model constants. SP_RP also serves as the factor 100 in percent and
		/// hundredths conversions elsewhere.
		/// </summary>
		private const float SP_ECC1 = 0.539f;
		private const float SP_ISC = 0.106f;
		private const float SP_VT = 0.0257f;
		private const float SP_I0 = 0.00000000008295f; // 82.95e-12f;
		private const float SP_RP = 100f;
		private const float SP_RS = 0.35f;
		/// <summary>
		/// One-shot 20 s hold-off started by SetReconnectedState(true). OnDeconnexionTick stops it
		/// and sets reconnected.
		/// </summary>
		private System.Timers.Timer timerDeconnection = null;
		/// <summary>
		/// While false, charger, discharger and sweep transitions that test it are held, so
		/// readings taken across a reconnection cannot end a step.
		/// </summary>
		private bool reconnected = true;
		/// <summary>
		/// Values sent by Set8960LanguageAndUnits as bytes 1..4 of its command.
		/// </summary>
		private byte language8960 = 0;
		private byte units8960 = 0;
		private byte analogOutputN8960 = 0;
		private byte control8960 = 0;
		private const int LOOKUP_8960_SIZE = 512;
		/// <summary>
		/// 512 gains encoded by SetLookup8960 in units of 1/8192.
		/// </summary>
		private float[] lookup = new float[LOOKUP_8960_SIZE];
		/// <summary>
		/// 1-based index of the current sweep step, reset to 1 in each sweep's Init.
		/// </summary>
		private int dataTableStep = 1;

		/// <summary>
		/// Set once in the constructor.
		/// </summary>
		private LV8960Receiver data8960Receiver = null;

		private const int LOOKUP_FRICTION_8960_SIZE = 1024;
		/// <summary>
		/// Friction table already encoded as 1024 big-endian 16-bit entries. SendFrictionTable
		/// sends this array as its whole payload.
		/// </summary>
		private byte[] lookupFriction = new byte[2 * LOOKUP_FRICTION_8960_SIZE];

		/// <summary>
		/// Per-sample voltage and current for the weight-1 branch on A4, one slot per sample of a
		/// 180-sample window.
		/// </summary>
		private float[] arrayLiveVoltage = new float[181];
		private float[] arrayLiveCurrent = new float[181];
		/// <summary>
		/// Rotor radii: WT_RAY for the polynomial turbine types, WT_RAY_PASSIVE for the Cq-table
		/// type.
		/// </summary>
		private const float WT_RAY = 0.6f;
		private const float WT_RAY_PASSIVE = 0.36f;

		/// <summary>
		/// Coefficients of the air-torque polynomial in CalculWTTorqueFromSpeed.
		/// CalculWTSlopeFromSpeed uses them, differentiated, to build the tangent line.
		/// </summary>
		private double A0 = 6.78617252 * Math.Pow(10, -13);
		private double A1 = 3.37466353 * Math.Pow(10, -10);
		private double A2 = 6.231902399 * Math.Pow(10, -8);
		private double A3 = 5.094927083 * Math.Pow(10, -6);
		private double A4 = 1.497639313 * Math.Pow(10, -4);
		private double A5 = 4.904742461 * Math.Pow(10, -4);
		private double A6 = 3.53303356 * Math.Pow(10, -2);

		/// <summary>
		/// 82 rows of [tip-speed ratio, torque coefficient] at steps of 0.2 from 0 to 16.2, so row
		/// k holds ratio k/5. The passive turbine interpolates between neighbouring rows.
		/// </summary>
		private float[,] Cq = new float[,]
		{
			{0f, 0.006f}, {0.2f, 0.006f}, {0.4f, 0.006f}, {0.6f, 0.006f}, {0.8f, 0.006f},
			{1f, 0.006f}, {1.2f, 0.006f}, {1.4f, 0.006f}, {1.6f, 0.006f}, {1.8f, 0.0062f},
			{2f, 0.0064f}, {2.2f, 0.0068f}, {2.4f, 0.008f}, {2.6f, 0.0095f}, {2.8f, 0.0114f},
			{3f, 0.0137f}, {3.2f, 0.0166f}, {3.4f, 0.0197f}, {3.6f, 0.0228f}, {3.8f, 0.0268f},
			{4f, 0.0313f}, {4.2f, 0.0371f}, {4.4f, 0.045f}, {4.6f, 0.0543f}, {4.8f, 0.0625f},
			{5f, 0.0674f}, {5.2f, 0.0708f}, {5.4f, 0.0716f}, {5.6f, 0.0723f}, {5.8f, 0.0721f},
			{6f, 0.0715f}, {6.2f, 0.071f}, {6.4f, 0.07f}, {6.6f, 0.0689f}, {6.8f, 0.0678f},
			{7f, 0.0666f}, {7.2f, 0.0653f}, {7.4f, 0.0638f}, {7.6f, 0.0622f}, {7.8f, 0.0608f},
			{8f, 0.0594f}, {8.2f, 0.0577f}, {8.4f, 0.0562f}, {8.6f, 0.0547f}, {8.8f, 0.0531f},
			{9f, 0.0514f}, {9.2f, 0.0499f}, {9.4f, 0.0482f}, {9.6f, 0.0466f}, {9.8f, 0.045f},
			{10f, 0.0434f}, {10.2f, 0.0418f}, {10.4f, 0.0403f}, {10.6f, 0.0387f}, {10.8f, 0.0372f},
			{11f, 0.0355f}, {11.2f, 0.0341f}, {11.4f, 0.0327f}, {11.6f, 0.0311f}, {11.8f, 0.0297f},
			{12f, 0.0283f}, {12.2f, 0.0269f}, {12.4f, 0.0254f}, {12.6f, 0.024f}, {12.8f, 0.0224f},
			{13f, 0.0214f}, {13.2f, 0.0198f}, {13.4f, 0.0184f}, {13.6f, 0.0172f}, {13.8f, 0.0158f},
			{14f, 0.0143f}, {14.2f, 0.013f}, {14.4f, 0.0117f}, {14.6f, 0.0105f}, {14.8f, 0.0093f},
			{15f, 0.0081f}, {15.2f, 0.0069f}, {15.4f, 0.0057f}, {15.6f, 0.0044f}, {15.8f, 0.0031f},
			{16f, 0.0018f}, {16.2f, 0f}
		};

		/// <summary>
		/// Reason the last charge or discharge stopped, set together with the step that ends it.
		/// </summary>
		private RaltaLia.GarmeTec.PrivoTia.LVEms8960.StopParameter stopParameter = StopParameter.Tco;

        /// <summary>
        /// Results of the calibration replies; -1 means no reply has been stored since the request
        /// was queued.
        /// </summary>
        private int speedForAutoCalib = -1;
        private int timeForAutoCalib = -1;
        private int currentForAutoCalib = -1;
        private float kVrpmForAutoCalib = -1;

		/// <summary>
		/// The numeric values matter: in source mode the value is sent as frame byte 12.
		/// </summary>
		public enum ParameterType
		{
			Voltage = 0, Current = 1, ACVoltage = 2, Speed = 3, Torque = 4, SolarPanel = 5,
		}

		/// <summary>
		/// Speed sweep states: Init waits for Start, Process steps the speed, and Stop re-arms the
		/// Stop edge on each pass.
		/// </summary>
		public enum SpeedSweep
		{
			Init = 0, Process = 1, Stop = 2,
		}

		public enum TorqueSweep
		{
			Init = 0, Process = 1, Stop = 2,
		}

		/// <summary>
		/// Builds the solar voltage curve and creates the timers without starting them. The source
		/// and load timers are started later by UpdateTimerIrradiance and StartInFirmware.
		/// </summary>
		public LV8960Controller(LVAcqEmsDaiDataReceiver dr, LV8960Receiver dr2) : base()
		{
			this.instrument = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Instrument._8960Ctrl;
			this.dataReceiver = dr;
			this.data8960Receiver = dr2;
			// This also leaves ipv at the single-string, full-irradiance curve until
			// CreateSolarPanelCurrent runs.
			CreateSolarPanelVoltage();
			timerSolarPanel = new System.Timers.Timer();
			timerSolarPanel.Interval = 1000;
			// Each irradiance tick queues a frame with Ask8960Irradiance; it expects no reply.
			timerSolarPanel.Elapsed += new ElapsedEventHandler(OnSolarPanelLoopTick);
			timerFirmwareLoop = new System.Timers.Timer();
			// Each feedback tick integrates one speed step and queues an Ask8960Speed frame.
			timerFirmwareLoop.Interval = 50;
			timerFirmwareLoop.Elapsed += new ElapsedEventHandler(OnFirmwareLoopTick);

			timerDeconnection = new System.Timers.Timer();
			timerDeconnection.Interval = 20000;
			timerDeconnection.Elapsed += new ElapsedEventHandler(OnDeconnexionTick);
		}

		public void SetIDataTableProxy(IDataTableProxy i)
		{
			this.iDataTableProxy = i;
		}

		/// <summary>
		/// The irradiance poll depends on the control mode, so the timer is re-evaluated on every
		/// change.
		/// </summary>
		public void Set8960ControlMode(int controlMode)
		{
			this._8960ControlMode = controlMode;
			UpdateTimerIrradiance();
		}

		/// <summary>
		/// Indexes other than 0..3 update pRatioIndex, which is sent in byte 12, but keep the
		/// previous ratio. Stored setpoints are not re-clamped against the new ratio.
		/// </summary>
		public void Set8960PulleyRatio(int pRatioMode)
		{
			this.pRatioIndex = pRatioMode;
			switch (pRatioMode)
			{
				case 0:
					this.pulleyRatio = -1f;
					break;
				case 1:
					this.pulleyRatio = 2f;
					break;
				case 2:
					this.pulleyRatio = 1f;
					break;
				case 3:
					this.pulleyRatio = 0.75f;
					break;
			}

		}

		/// <summary>
		/// When solar emulation is selected, the setter queues the lookup table at once, whichever
		/// side loadSwitch selects.
		/// </summary>
		public int PowerSupplyType
		{
			get{return this._8960PowerSupplyType;}
			set
			{
				this._8960PowerSupplyType = value;
				UpdateTimerIrradiance();
				if (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SolarPanel || (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.Emulators && _8960EmulatorTypePS == LVEms8960.EmulatorTypePSEnum.SolarPanel))
				{
					SetLookupSolarPanel();
				}
			}
		}

		/// <summary>
		/// Clearing initTimeFB makes the first feedback step after a load change use deltaT = 0, so
		/// the speed does not jump by the idle time.
		/// </summary>
		public int LoadType
		{
			get{return this._8960LoadType;}
			set{this._8960LoadType = value;initTimeFB = 0;UpdateTimerIrradiance();}
		}

		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.DirectionType DirectionType
		{
			get{return this._8960DirectionType;}
			set{this._8960DirectionType = value;}
		}

		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.EmulatorType EmulatorType
		{
			get{return this._8960EmulatorType;}
			set{this._8960EmulatorType = value;}
		}

		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.PolarityEnum Polarity
		{
			get{return this._8960Polarity;}
			set{this._8960Polarity = value;}
		}

		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.BatteryTypeEnum BatteryType
		{
			get{return this._8960BatteryType;}
			set{this._8960BatteryType = value;}
		}

		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.EmulatorTypePSEnum EmulatorTypePS
		{
			get{return this._8960EmulatorTypePS;}
			set{this._8960EmulatorTypePS = value;}
		}

		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.ChargerTypeLeadAcidEnum ChargerTypeLeadAcid
		{
			get{return this._8960ChargerTypeLeadAcid;}
			set{this._8960ChargerTypeLeadAcid = value;}
		}

		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.ChargerTypeNiMHEnum ChargerTypeNiMH
		{
			get{return this._8960ChargerTypeNiMH;}
			set{this._8960ChargerTypeNiMH = value;}
		}

		public void Set8960RecordData(RaltaLia.Settings.YesNo recordData)
		{
			this._8960RecordData = recordData;
		}

		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.ThermistorType ThermistorType
		{
			get{return this._8960ThermistorType;}
			set{this._8960ThermistorType = value;}
		}

		public float OverHeat
		{
			get{return this._8960OverHeat;}
			set{this._8960OverHeat = value;}
		}

		/// <summary>
		/// Any non-zero status means Start. Nothing is queued here; the new edge goes out in the
		/// next frame built by Build8960Cmd.
		/// </summary>
		public void Set8960OpStatus(int operationStatus)
		{
			this._8960Power = operationStatus == 0 ? Power.Stop : Power.Start;
			powerBtnState = this._8960Power;
			// This test is always true after the line above. Simulation state is reset on every
			// start or stop.
			if (powerBtnState == Power.Stop ||  powerBtnState == Power.Start)
			{
				// Zeroing sum restarts the simulated speed setpoint from 0 for feedback loads.
				sum = 0.0f;
				instantSpeed = 0.0f;
				instantTorque = 0.0f;
				tGen = 0.0f;
				if (loadSwitch)
				{
					// Only loads that use the feedback loop need the timing restart.
					if (_8960LoadType == (int)RaltaLia.GarmeTec.PrivoTia.LVEms8960.LoadType.MechanicalLoad || _8960LoadType == (int)RaltaLia.GarmeTec.PrivoTia.LVEms8960.LoadType.WindTurbine || _8960LoadType == (int)RaltaLia.GarmeTec.PrivoTia.LVEms8960.LoadType.HydraulicTurbine || _8960LoadType == (int)RaltaLia.GarmeTec.PrivoTia.LVEms8960.LoadType.Bicycle || _8960LoadType == (int)RaltaLia.GarmeTec.PrivoTia.LVEms8960.LoadType.Emulator)
					{
						initTimeFB = 0;
					}
				}
				else
				{//source
					if (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SolarPanel || (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.Emulators && _8960EmulatorTypePS == LVEms8960.EmulatorTypePSEnum.SolarPanel))
					{
						// On the source side the solar table is resent, so a run starts from the
						// current irradiance.
						SetLookupSolarPanel();
					}
				}
			}

		}

		/// <summary>
		/// Returns the user's last request, not _8960Power, which Build8960Cmd sets to NoChange.
		/// </summary>
		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.Power Get8960OpStatus()
		{
			return powerBtnState;
		}

		/// <summary>
		/// Re-arms the edge, so the next built frame resends the current start or stop state.
		/// </summary>
		public void Update8960OpStatus()
		{
			this._8960Power = powerBtnState;
		}

		/// <summary>
		/// Clamps to ±150. Example: 200 is stored as 150 and -180 as -150.
		/// </summary>
		public void Set8960Voltage(float value)
		{
			if (value > VOLTAGE_LIMIT)
			{
				voltageValue = VOLTAGE_LIMIT;
			}
			else if (value < -VOLTAGE_LIMIT)
			{
				voltageValue = -VOLTAGE_LIMIT;
			}
			else
			{
				voltageValue = value;
			}
		}

		/// <summary>
		/// Clamps to 0..150, so a negative value becomes 0.
		/// </summary>
		public void Set8960VoltagePlus(float value)
		{
			if (value > VOLTAGE_LIMIT)
			{
				voltagePlusValue = VOLTAGE_LIMIT;
			}
			else if (value < 0)
			{
				voltagePlusValue = 0;
			}
			else
			{
				voltagePlusValue = value;
			}
		}

		/// <summary>
		/// Clamps to -150..0, so a positive value becomes 0.
		/// </summary>
		public void Set8960VoltageNeg(float value)
		{
			if (value < -VOLTAGE_LIMIT)
			{
				voltageNegValue = -VOLTAGE_LIMIT;
			}
			else if (value > 0)
			{
				voltageNegValue = 0;
			}
			else
			{
				voltageNegValue = value;
			}
		}

		/// <summary>
		/// Clamps to ±5 A. The plus and negative variants below clamp to 0..5 and -5..0.
		/// </summary>
		public void Set8960Current(float value)
		{
			if (value > CURRENT_LIMIT)
			{
				currentValue = CURRENT_LIMIT;
			}
			else if (value < -CURRENT_LIMIT)
			{
				currentValue = -CURRENT_LIMIT;
			}
			else
			{
				currentValue = value;
			}
		}

		public void Set8960CurrentPlus(float value)
		{
			if (value > CURRENT_LIMIT)
			{
				currentPlusValue = CURRENT_LIMIT;
			}
			else if (value < 0)
			{
				currentPlusValue = 0;
			}
			else
			{
				currentPlusValue = value;
			}
		}

		public void Set8960CurrentNeg(float value)
		{
			if (value < -CURRENT_LIMIT)
			{
				currentNegValue = -CURRENT_LIMIT;
			}
			else if (value > 0)
			{
				currentNegValue = 0;
			}
			else
			{
				currentNegValue = value;
			}
		}

		/// <summary>
		/// Same ±150 clamp as the DC voltage.
		/// </summary>
		public void Set8960ACSourceVoltage(float value)
		{
			if (value > VOLTAGE_LIMIT)
			{
				acSourceVoltageValue = VOLTAGE_LIMIT;
			}
			else if (value < -VOLTAGE_LIMIT)
			{
				acSourceVoltageValue = -VOLTAGE_LIMIT;
			}
			else
			{
				acSourceVoltageValue = value;
			}
		}

		/// <summary>
		/// Clamps to ±1000; Build8960Cmd sends its low 16 bits.
		/// </summary>
		public void Set8960ACSourceOffset(int value)
		{
			if (value > OFFSET_LIMIT)
			{
				acSourceOffsetValue = OFFSET_LIMIT;
			}
			else if (value < -OFFSET_LIMIT)
			{
				acSourceOffsetValue = -OFFSET_LIMIT;
			}
			else
			{
				acSourceOffsetValue = value;
			}
		}

		/// <summary>
		/// Clamps to 10..100. Example: 5 becomes 10 and 120 becomes 100.
		/// </summary>
		public void Set8960ACSourceFrequency(int value)
		{
			if (value > FREQUENCY_LIMIT_MAX)
			{
				acSourceFrequencyValue = FREQUENCY_LIMIT_MAX;
			}
			else if (value < FREQUENCY_LIMIT_MIN)
			{
				acSourceFrequencyValue = FREQUENCY_LIMIT_MIN;
			}
			else
			{
				acSourceFrequencyValue = value;
			}
		}

		/// <summary>
		/// These charger and AC setters store values as given, with no clamping. Each is read on
		/// the next refresh by the state machine that uses it.
		/// </summary>
		public void Set8960AC50Voltage(float value)
		{
			ac50VoltageValue = value;
		}

		public void Set8960AC60Voltage(float value)
		{
			ac60VoltageValue = value;
		}

		public void Set8960FloFloatVoltage(float value)
		{
			floFloatVoltage = value;
		}

		public void Set8960FlaMaxCurrent(float value)
		{
			flaMaxCurrent = value;
		}

		public void Set8960FlaGassingVoltage(float value)
		{
			flaGassingVoltage = value;
		}

		public void Set8960FlaCCurrent(float value)
		{
			flaCCurrent = value;
		}

		public void Set8960FlaFloatVoltage(float value)
		{
			flaFloatVoltage = value;
		}

		public void Set8960CvCurrent(float value)
		{
			cvCurrent = value;
		}

		public void Set8960CvCutoffVoltage(float value)
		{
			cvVoltageCutoff = value;
		}

		public void Set8960TCO(float value)
		{
			tco = value;
		}

		public void Set8960TcCurrent(float value)
		{
			tcCurrent = value;
		}

		/// <summary>
		/// Hours; CalculParamTimedCharge compares elapsed seconds with value × 3600.
		/// </summary>
		public void Set8960TcTimeLimit(float value)
		{
			tcTimeLimit = value;
		}

		public void Set8960DVCurrent(float value)
		{
			dVCurrent = value;
		}

		public void Set8960DVdV(float value)
		{
			dVdV = value;
		}

		public void Set8960DTCurrent(float value)
		{
			dTCurrent = value;
		}

		public void Set8960DTdT(float value)
		{
			dTdT = value;
		}

		public void Set8960TscCurrent1(float value)
		{
			tscCurrent1 = value;
		}

		public void Set8960TscdT1(float value)
		{
			tscdT1 = value;
		}

		public void Set8960TscCurrent2(float value ){
			tscCurrent2 = value;
		}

		public void Set8960TscDuration2(float value ){
			// Minutes; step 2 ends after value × 60 seconds.
			tscDuration2 = value;
		}

		public void Set8960TscCurrent3(float value)
		{
			tscCurrent3 = value;
		}

		public void SetLVDACMode(LVApp.ExecutingMode mode)
		{
			this.modeLVDAC = mode;
		}

		public void Set8960DisCurrent(float value)
		{
			disCurrent = value;
		}

		public void Set8960DisDuration(float value)
		{
			// Minutes; the discharge ends after value × 60 seconds even if the voltage stays above
			// the cutoff.
			disDuration = value;
		}

		public void Set8960DisCutoffVoltage(float value)
		{
			disVoltageCutoff = value;
		}

		/// <summary>
		/// Clamps to 0..3/|pulleyRatio|. Example: with ratio 2 the ceiling is 1.5, and with ratio
		/// -1 it is 3.
		/// </summary>
		public void Set8960TqTorque2Quad(float value)
		{
			if (value < 0)
			{
				tqTorque2Quad = 0.0f;
			}
			else if (value >  TORQUE_LIMIT/(Math.Abs(pulleyRatio)))
			{
				tqTorque2Quad = TORQUE_LIMIT/(Math.Abs(pulleyRatio));
			}
			else
			{
				tqTorque2Quad = value;
			}
		}
		
		/// <summary>
		/// The limit is taken from the pulley ratio at call time, so the ratio must be set first to
		/// get the matching range.
		/// </summary>
		public void Set8960SpPrimeMover(float value)
		{
			// Speed limits grow with |ratio|. Example: with a ratio of 2 the limit is 5000.
			if (value < -SPEED_LIMIT*(Math.Abs(pulleyRatio)))
			{
				spPrimeMover = -((float)(SPEED_LIMIT*(Math.Abs(pulleyRatio))));
			}
			else if (value >  SPEED_LIMIT*(Math.Abs(pulleyRatio)))
			{
				spPrimeMover = SPEED_LIMIT*(Math.Abs(pulleyRatio));
			}
			else
			{
				spPrimeMover = value;
			}
		}
		
		public void Set8960SpeedDroop(RaltaLia.GarmeTec.PrivoTia.LVEms8960.SpeedDroopType value)
		{
			speedDroop = value;
		}

		public void Set8960Droop(float value)
		{
			droop = value;
		}

		public void Set8960NominalTorque(float value)
		{
			nominalTorque = value;
		}

		/// <summary>
		/// Clamps to 0..2500·|ratio|; the CCW setter mirrors it over -2500·|ratio|..0.
		/// </summary>
		public void Set8960SpPrimeMoverCW(float value)
		{
			if (value < 0)
			{
				spPrimeMoverCW = 0.0f;
			}
			else if (value >  SPEED_LIMIT*(Math.Abs(pulleyRatio)))
			{
				spPrimeMoverCW = SPEED_LIMIT*(Math.Abs(pulleyRatio));
			}
			else
			{
				spPrimeMoverCW = value;
			}
		}

		public void Set8960SpPrimeMoverCCW(float value)
		{
			if (value > 0)
			{
				spPrimeMoverCCW = 0.0f;
			}
			else if (value < -SPEED_LIMIT*(Math.Abs(pulleyRatio)))
			{
				spPrimeMoverCCW = -SPEED_LIMIT*(Math.Abs(pulleyRatio));
			}
			else
			{
				spPrimeMoverCCW = value;
			}
		}

		/// <summary>
		/// Same ranges as the plain prime-mover setters; these feed the constant-speed load types.
		/// </summary>
		public void Set8960SpCSPrimeMoverCW(float value)
		{
			if (value < 0)
			{
				spCSPrimeMoverCW = 0.0f;
			}
			else if (value > SPEED_LIMIT*(Math.Abs(pulleyRatio)))
			{
				spCSPrimeMoverCW = SPEED_LIMIT*(Math.Abs(pulleyRatio));
			}
			else
			{
				spCSPrimeMoverCW = value;
			}
		}

		public void Set8960SpCSPrimeMoverCCW(float value)
		{
			if (value > 0)
			{
				spCSPrimeMoverCCW = 0.0f;
			}
			else if (value <-SPEED_LIMIT*(Math.Abs(pulleyRatio)))
			{
				spCSPrimeMoverCCW = -SPEED_LIMIT*(Math.Abs(pulleyRatio));
			}
			else
			{
				spCSPrimeMoverCCW = value;
			}
		}

		/// <summary>
		/// Symmetric ±2500·|ratio|. It also supplies the speed for both friction-compensation load
		/// types.
		/// </summary>
		public void Set8960SpSpeed4Quad(float value)
		{
			if (value > SPEED_LIMIT*(Math.Abs(pulleyRatio)))
			{
				spSpeed4Quad = SPEED_LIMIT*(Math.Abs(pulleyRatio));
			}
			else if (value < -SPEED_LIMIT*(Math.Abs(pulleyRatio)))
			{
				spSpeed4Quad = -SPEED_LIMIT*(Math.Abs(pulleyRatio));
			}
			else
			{
				spSpeed4Quad = value;
			}
		}

		/// <summary>
		/// Symmetric ±3/|ratio|. The CT setters below clamp to one sign each.
		/// </summary>
		public void Set8960TqPrimeMover(float value)
		{
			if (value < -TORQUE_LIMIT/(Math.Abs(pulleyRatio)))
			{
				tqPrimeMover = -TORQUE_LIMIT/(Math.Abs(pulleyRatio));
			}
			else if (value > TORQUE_LIMIT/(Math.Abs(pulleyRatio)))
			{
				tqPrimeMover = TORQUE_LIMIT/(Math.Abs(pulleyRatio));
			}
			else
			{
				tqPrimeMover = value;
			}
		}

		public void Set8960TqCTPrimeMoverCW(float value)
		{
			if (value < 0)
			{
				tqCTPrimeMoverCW = 0.0f;
			}
			else if (value > TORQUE_LIMIT/(Math.Abs(pulleyRatio)))
			{
				tqCTPrimeMoverCW = TORQUE_LIMIT/(Math.Abs(pulleyRatio));
			}
			else
			{
				tqCTPrimeMoverCW = value;
			}
		}

		public void Set8960TqCTPrimeMoverCCW(float value)
		{
			if (value > 0)
			{
				tqCTPrimeMoverCCW = 0.0f;
			}
			else if (value < -TORQUE_LIMIT/(Math.Abs(pulleyRatio)))
			{
				tqCTPrimeMoverCCW = -TORQUE_LIMIT/(Math.Abs(pulleyRatio));
			}
			else
			{
				tqCTPrimeMoverCCW = value;
			}
		}

		public void Set8960MlInertia(float value)
		{
			mlInertia = value;
		}

		/// <summary>
		/// The array is kept by reference, so later changes by the caller reach the torque model.
		/// </summary>
		public void Set8960MlTNCurve(float[,] value)
		{
			mlTNCurve = value;
		}

		/// <summary>
		/// Sweep setters are read at every refresh, so a change during a sweep alters the remaining
		/// steps.
		/// </summary>
		public void Set8960SsStartSpeed(float value)
		{
			this.ssStartSpeed = value;
		}

		public void Set8960SsFinishSpeed(float value)
		{
			this.ssFinishSpeed = value;
		}

		public void Set8960SsStepNumber(float value)
		{
			this.ssStepNumber = value;
		}

		public void Set8960SsStepTime(float value)
		{
			this.ssStepTime = value;
		}

		public void Set8960TsStartTorque(float value)
		{
			this.tsStartTorque = value;
		}

		public void Set8960TsFinishTorque(float value)
		{
			this.tsFinishTorque = value;
		}

		public void Set8960TsStepNumber(float value)
		{
			this.tsStepNumber = value;
		}

		public void Set8960TsStepTime(float value)
		{
			this.tsStepTime = value;
		}

		/// <summary>
		/// The tangent-line constants depend on type, wind speed and air density, so these three
		/// setters recompute them.
		/// </summary>
		public void Set8960WtType(RaltaLia.GarmeTec.PrivoTia.LVEms8960.WindTurbineType value)
		{
			this.wtType = value;
			this.CalculWindturbineParameter();
		}

		public void Set8960WtWindSpeed(float value)
		{
			this.wtWindSpeed = value;
			CalculWindturbineParameter();
		}

		public void Set8960WtAirDensity(float value)
		{
			this.wtAirDensity = value;
			this.CalculWindturbineParameter();
		}

		/// <summary>
		/// Inertia and gear ratio are read directly in the feedback loop, so no recomputation is
		/// needed.
		/// </summary>
		public void Set8960WtInertia(float value)
		{
			this.wtInertia = value;
		}

		public void Set8960WtGearRatio(float value)
		{
			this.wtGearRatio = value;
		}

		/// <summary>
		/// In load mode the arrays are rebuilt but no table is sent.
		/// </summary>
		public void Set8960SpeNbrInSeries(int value)
		{
			this.speNbrInSeries = value;
			// Both arrays are rebuilt because CreateSolarPanelVoltage leaves ipv at the 1000 W/m²
			// single-string values.
			CreateSolarPanelVoltage();
			CreateSolarPanelCurrent();
			if(!loadSwitch)
				SetLookupSolarPanel();
		}

		/// <summary>
		/// Parallel strings only scale current, so the voltage curve is kept.
		/// </summary>
		public void Set8960SpeNbrInParallel(int value)
		{
			this.speNbrInParallel = value;
			CreateSolarPanelCurrent();
			if(!loadSwitch)
				SetLookupSolarPanel();
		}

		public void Set8960SpeIrradiance(int value)
		{
			// The UI value is in W/m², but the setting is kept as a fraction of 1000. Example: 800
			// becomes 0.8.
			this.speIrradiance = value/1000.0f;
			CreateSolarPanelCurrent();
			if(!loadSwitch)
				SetLookupSolarPanel();
		}

		public void Set8960HtType(RaltaLia.GarmeTec.PrivoTia.LVEms8960.HydraulicTurbineType value)
		{
			htType = value;
		}

		public void Set8960HtVaneSpeedMax(float value)
		{
			this.htVaneSpeedMax = value;
		}

		public void Set8960HtVaneSpeed(float value)
		{
			this.htVaneSpeed = value;
		}

		public void Set8960HtInertia(float value)
		{
			this.htInertia = value;
		}

		public void Set8960BiMass(float value)
		{
			this.biMass = value;
		}

		public void Set8960BiWheelDiam(float value)
		{
			this.biWheelDiam = value;
		}

		public void Set8960BiCoeffRoll(float value)
		{
			this.biCoeffRoll = value;
		}

		public void Set8960BiGearRatio(float value)
		{
			this.biGearRatio = value;
		}

		public void Set8960BiArea(float value)
		{
			this.biArea = value;
		}

		public void Set8960BiDrag(float value)
		{
			this.biDrag = value;
		}

		public void Set8960BiAirDensity(float value)
		{
			this.biAirDensity = value;
		}

		public void Set8960BiWindSpeed(float value)
		{
			this.biWindSpeed = value;
		}

		public void Set8960BiRoadGrade(float value)
		{
			this.biRoadGrade = value;
		}

		public void Set8960BiPowerRider(float value)
		{
			this.biPowerRider = value;
		}

		/// <summary>
		/// Stored only; they are sent when FlashTorqueValues is called.
		/// </summary>
		public void Set8960PositiveTorqueCalib(int value)
		{
			this.positiveTorque = value;
		}

		public void Set8960NegativeTorqueCalib(int value)
		{
			this.negativeTorque = value;
		}

		/// <summary>
		/// Stores the four bytes and queues the command at once with Always, so each call sends one
		/// command.
		/// </summary>
		public void Set8960LanguageAndUnits(byte language, byte units, byte analogOutputN, byte control)
		{
			this.language8960 = language;
			this.units8960 = units;
			this.analogOutputN8960 = analogOutputN;
			this.control8960 = control;
			Set8960LanguageAndUnits();
		}

		public void Get8960LangAndUnits(ref byte language, ref byte units, ref byte nScale, ref byte control)
		{
			// The receiver may be null; in that case the ref arguments are left as the caller
			// supplied them.
			if(data8960Receiver != null)
				data8960Receiver.Get8960LangAndUnits(ref language, ref units, ref nScale, ref control);
		}

		/// <summary>
		/// The ref arguments stay as passed while there is no receiver.
		/// </summary>
		public void Get8960CalibrationState(ref bool calibrated, ref bool compensated, ref bool speedCalibrated)
		{
			if(data8960Receiver != null)
				data8960Receiver.Get8960CalibrationState(ref calibrated, ref compensated, ref speedCalibrated);
		}

		/// <summary>
		/// Send a specific command that receives no answer.
		/// </summary>
		public void SendCustomCmd()
		{
			if(data8960Receiver != null)
				data8960Receiver.SendCustomCmd();
		}

		/// <summary>
		/// Resest specific values when the user changes a parameter during his run
		/// </summary>
		public void ResetValues()
		{
			// Only the dV/dt charger is sent back to Init, whatever charger is selected; the solar
			// table is also resent on the source side.
			dVdtStep = WithdVdt.Init;
			if (!loadSwitch)
			{
				if (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SolarPanel || (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.Emulators && _8960EmulatorTypePS == LVEms8960.EmulatorTypePSEnum.SolarPanel))
				{
					SetLookupSolarPanel();
				}
			}
		}

		/// <summary>
		/// Sets the edge, then puts the selected mode's state machine back in Init before
		/// refreshing, so the first frame carries the edge and the restarted setpoints.
		/// </summary>
		public void StartInFirmware(RaltaLia.GarmeTec.PrivoTia.LVEms8960.Power started)
		{
			_8960Power = started;
			if (!loadSwitch)
			{
				switch (_8960PowerSupplyType)
				{
					case (int)LVEms8960.PowerSupplyType.BatteryChargers:
						switch (_8960BatteryType)
						{
							case LVEms8960.BatteryTypeEnum.LeadAcid:
								switch (_8960ChargerTypeLeadAcid)
								{
									case LVEms8960.ChargerTypeLeadAcidEnum.FloatLeadAcid:
										// Float lead-acid waits for three completed means before
										// leaving Init; fast lead-acid waits for one.
										this.nbIteration = 3;
										floatStep = LVEms8960.FloatLeadAcidState.Init;
										break;
									case LVEms8960.ChargerTypeLeadAcidEnum.FastLeadAcid:
										this.nbIteration = 1;
										flaStep = LVEms8960.FastLeadAcidState.Init;
										break;
								}
								break;

							case LVEms8960.BatteryTypeEnum.NiMH:
								switch (_8960ChargerTypeNiMH)
								{
									case LVEms8960.ChargerTypeNiMHEnum.ThreeStepCharge:
										this.nbIteration = 3;
										// Clearing the sums makes the first mean cover only
										// samples taken after this start.
										ResetMeanCalcul();
										threeStepChargeStep = ThreeStepCharge.Init;
										break;
									case LVEms8960.ChargerTypeNiMHEnum.TimedCharge:
										this.nbIteration = 3;
										ResetMeanCalcul();
										timedChargeStep = TimedCharge.Init;
										break;
									case LVEms8960.ChargerTypeNiMHEnum.VoltageCutOff:
										this.nbIteration = 3;
										ResetMeanCalcul();
										cutOffStep = WithVoltageCutoff.Init;
										break;
									case LVEms8960.ChargerTypeNiMHEnum.WithdTdt:
										this.nbIteration = 3;
										ResetMeanCalcul();
										dTdtStep = WithdTdt.Init;
										break;
									case LVEms8960.ChargerTypeNiMHEnum.WithdVdt:
										this.nbIteration = 3;
										ResetMeanCalcul();
										dVdtStep = WithdVdt.Init;
										break;
								}
								break;
						}
						break;
					case (int)LVEms8960.PowerSupplyType.FloatLeadAcid:
						this.nbIteration = 3;
						floatStep = LVEms8960.FloatLeadAcidState.Init;
						break;
					case (int)LVEms8960.PowerSupplyType.FastLeadAcid:
						this.nbIteration = 1;
						flaStep = LVEms8960.FastLeadAcidState.Init;
						break;
					case (int)LVEms8960.PowerSupplyType.VoltageCutOff:
						this.nbIteration = 3;
						ResetMeanCalcul();
						cutOffStep = WithVoltageCutoff.Init;
						break;
					case (int)LVEms8960.PowerSupplyType.TimedCharge:
						this.nbIteration = 3;
						ResetMeanCalcul();
						timedChargeStep = TimedCharge.Init;
						break;
					case (int)LVEms8960.PowerSupplyType.WithdVdt:
						this.nbIteration = 3;
						ResetMeanCalcul();
						dVdtStep = WithdVdt.Init;
						break;
					case (int)LVEms8960.PowerSupplyType.WithdTdt:
						this.nbIteration = 3;
						ResetMeanCalcul();
						dTdtStep = WithdTdt.Init;
						break;
					case (int)LVEms8960.PowerSupplyType.ThreeStepCharge:
						this.nbIteration = 3;
						ResetMeanCalcul();
						threeStepChargeStep = ThreeStepCharge.Init;
						break;
					case (int)LVEms8960.PowerSupplyType.Discharger:
						// The discharger uses its own frame counter instead of mean windows.
						this.nbIterationForDischarger = 3;
						dischargeStep = DischargeStep.Init;
						break;
					case (int)LVEms8960.PowerSupplyType.Emulators:
						if (_8960EmulatorTypePS == LVEms8960.EmulatorTypePSEnum.SolarPanel)
						{
							// Starts or stops the irradiance poll for the solar emulator.
							UpdateTimerIrradiance();
						}
						break;
					case (int)LVEms8960.PowerSupplyType.SolarPanel:
						UpdateTimerIrradiance();
						break;
				}
			}
			else
			{
				switch (_8960LoadType)
				{
					// The sweeps restart at Init, which then waits for powerBtnState to be Start.
					case (int)LVEms8960.LoadType.SpeedSweep:
						this.speedSweepStep = SpeedSweep.Init;
						break;
					case (int)LVEms8960.LoadType.TorqueSweep:
						this.torqueSweepStep = TorqueSweep.Init;
						break;
					case (int)LVEms8960.LoadType.MechanicalLoad:
					case (int)LVEms8960.LoadType.Emulator:
					case (int)LVEms8960.LoadType.WindTurbine:
					case (int)LVEms8960.LoadType.HydraulicTurbine:
					case (int)LVEms8960.LoadType.Bicycle:
						if (started == LVEms8960.Power.Start)
						{
							// The 50 ms loop steps the simulated mechanical load. It runs only
							// while started, for load types that use a feedback loop.
							timerFirmwareLoop.Interval = 50;
							timerFirmwareLoop.Start();
						}
						else
						{
							timerFirmwareLoop.Stop();
						}
						break;
					default:
						// Load types without a feedback loop never keep the 50 ms timer running.
						timerFirmwareLoop.Stop();
						break;
				}
			}

			// Queues a data request at once, which carries the new edge.
			Refresh8960();
		}

		/// <summary>
		/// Order matters: the controller is registered for replies first, then setpoints are
		/// computed, and only then is the frame built from them by Ask8960data.
		/// </summary>
		public void Refresh8960()
		{
			if (data8960Receiver != null)
				data8960Receiver.Set8960Controller(this);
			if (!loadSwitch)
			{
				CalculSourceParameter();
				Ask8960data();
			}
			else
			{
				CalculLoadParameter();
				// The feedback loop also steps here, so sum advances on every refresh as well as
				// on each timer tick.
				CalculForFeedbackLoop();
				Ask8960data();
			}
		}

		/// <summary>
		/// Queues the init frame, which consumes any pending power edge.
		/// </summary>
		public void Init8960()
		{
			if (data8960Receiver != null)
				data8960Receiver.Set8960Controller(this);
			this.SetInit8960();
        }

		/// <summary>
		/// Queues a query that carries only its opcode byte and expects a 26-byte reply.
		/// </summary>
		public void Poll8960()
		{
			if (data8960Receiver != null)
				data8960Receiver.Set8960Controller(this);
			this.Ask8960Switch();
		}

		/// <summary>
		/// Only stores the flag; timers and tables follow on the next setter call or start.
		/// </summary>
		public void SetLoadSwitch(bool value)
		{
			this.loadSwitch = value;
		}

		public bool GetLoadSwitch()
		{
			return this.loadSwitch;
		}

		/// <summary>
		/// Needs data of at least 26 bytes (index 25 is read) and realData of at least 8 entries.
		/// Besides filling realData, it updates live values, feedback inputs and the weighted
		/// means.
		/// </summary>
		public unsafe void ConvertData(Byte[] data, float[] realData)
		{
			// Byte 0 is copied without conversion.
			realData[0] = data[0];
			if (loadSwitch)
			{
				// Bytes 3..4 form a signed 16-bit speed; the short cast keeps a negative
				// direction. Example: 0xFF,0x9C gives -100, which becomes -200 with pulleyRatio 2.
				realData[1] = (short)((data[3] * 256) + data[4]) * pulleyRatio;
				// Bytes 5..8 are read big-endian and reinterpreted as an IEEE-754 float, so the
				// firmware sends torque as a raw float bit pattern. The division by pulleyRatio
				// undoes the ratio that is applied when the command is built.
				int intValue = (data[5] << 24) + (data[6] << 16) + (data[7] << 8) + data[8];
				realData[2] = *((float*)&intValue)/pulleyRatio;
			}
			else
			{
				// In source mode bytes 1..4 and 5..8 are big-endian float bit patterns for voltage
				// and current, with no pulley scaling.
				int intValue = (data[1] << 24) + (data[2] << 16) + (data[3] << 8) + data[4];
				realData[1] = *((float*)&intValue);
				intValue = (data[5] << 24) + (data[6] << 16) + (data[7] << 8) + data[8];
				realData[2] = *((float*)&intValue);
			}
			// Bytes 9..10 hold the raw thermistor reading, unsigned 16-bit big-endian.
			realData[3] = (data[9] * 256) + data[10];
			// Byte 11 and bytes 12..13 are copied as unsigned values; byte 14 is reduced to a 0/1
			// flag.
			realData[4] = data[11];
			realData[5] = (data[12] * 256) + data[13];
			if (data[14] == 0)
			{
				realData[6] = 0;
			}
			else
			{
				realData[6] = 1;
			}
			// Speed-type loads read a signed 16-bit value from bytes 20..21; every other mode
			// reads a big-endian float from bytes 18..21.
			if (loadSwitch)
			{
				switch (_8960LoadType)
				{
					case (int)LVEms8960.LoadType.Speed:
					case (int)LVEms8960.LoadType.PrimeMoverCW:
					case (int)LVEms8960.LoadType.PrimeMoverCCW:
					case (int)LVEms8960.LoadType.CSPrimeMoverCW:
					case (int)LVEms8960.LoadType.CSPrimeMoverCCW:
					case (int)LVEms8960.LoadType.Speed4Quad:
						realData[7] = (short)((data[20] * 256) + data[21]);
						break;
					default:
						int intValue = (data[18] << 24) + (data[19] << 16) + (data[20] << 8) + data[21];
						realData[7] = *((float*)&intValue);
						break;
				}
			}
			else
			{
				int intValue = (data[18] << 24) + (data[19] << 16) + (data[20] << 8) + data[21];
				realData[7] = *((float*)&intValue);
			}

			if (loadSwitch)
			{
				// Signed speed and generator torque for the feedback loop. Example: 0x05DC in
				// bytes 24..25 gives tGen = 1.5.
				instantSpeed = (short)((data[22] * 256) + data[23]);
				tGen = (short)((data[24] * 256) + data[25])/1000.0f;
				if (this._8960ControlMode == (int)KnobControl.CommandInput)
				{
					// Only emulator, wind and hydraulic loads take an analog override, and only in
					// CommandInput mode.
					switch (this._8960LoadType)
					{
						case (int)RaltaLia.GarmeTec.PrivoTia.LVEms8960.LoadType.Emulator:
							switch (this._8960EmulatorType)
							{
								case RaltaLia.GarmeTec.PrivoTia.LVEms8960.EmulatorType.WindTurbine:
									// In emulation mode the analog input in bytes 20..21 replaces
									// the user setpoint. Full scale 2047 maps to 12 m/s, so 1023
									// gives about 6.0 m/s. The turbine curve constants are then
									// recomputed.
									wtWindSpeed = (short)((data[20] * 256) + data[21])/2047.0f*12.0f + 0.0f;
									realData[7] = wtWindSpeed;
									CalculWindturbineParameter();
									break;
								case RaltaLia.GarmeTec.PrivoTia.LVEms8960.EmulatorType.HydraulicTurbine:
									// The full 0..4095 input maps linearly onto
									// -htVaneSpeedMax..+htVaneSpeedMax. With a max of 100, an
									// input of 0 gives -100, 2047 gives about 0, and 4095 gives
									// +100.
									htVaneSpeed = (short)((data[20] * 256) + data[21])/4095.0f*(2.0f*htVaneSpeedMax)- htVaneSpeedMax;
									realData[7] = htVaneSpeed;
									break;
							}
							break;
						case (int)RaltaLia.GarmeTec.PrivoTia.LVEms8960.LoadType.WindTurbine:
							wtWindSpeed = (short)((data[20] * 256) + data[21])/2047.0f*12.0f + 0.0f;
							realData[7] = wtWindSpeed;
							CalculWindturbineParameter();
							break;
						case (int)RaltaLia.GarmeTec.PrivoTia.LVEms8960.LoadType.HydraulicTurbine:
							htVaneSpeed = (short)((data[20] * 256) + data[21])/4095.0f*(2.0f*htVaneSpeedMax)- htVaneSpeedMax;
							realData[7] = htVaneSpeed;
							break;
					}
				}
			}
			else
			{
				if (this._8960ControlMode == (int)KnobControl.CommandInput)
				{
					// The Emulators supply type is treated as solar here regardless of the
					// emulator selection.
					if (this._8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SolarPanel || this._8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.Emulators)
					{
						// 0..2047 maps to 0..1000 W/m². The lookup table is rebuilt only when the
						// reading moves more than 1 W/m² from the current setting, so noise does
						// not resend the 2 KB table on every frame.
						float irr = (short)((data[20] * 256) + data[21])/2047.0f*1000.0f + 0.0f;
						realData[7] = irr;
						if (irr > speIrradiance*1000.0f + 1 || irr < speIrradiance*1000.0f - 1)
						{
							Set8960SpeIrradiance((int)irr);
						}
					}
				}
			}
			lastTemperature = liveTemperature;

			if (loadSwitch)
			{
				// Live values follow the side decoded above; the other side's live values keep
				// their last readings.
				liveSpeed = realData[1];
				liveTorque = realData[2];
			}
			else
			{
				liveVoltage = realData[1];
				liveCurrent = realData[2];
			}

			// The 16-bit thermistor reading is divided by 16 to index a 256-entry table and is
			// clamped at 255. Example: a raw value of 4095 gives 255, and 4096 would give 256,
			// which is clamped.
			int index = (int)realData[3]/16;
			if (index > 255)
			{
				index = 255;
			}
			// Both tables are indexed by the same clamped index.
			if (_8960ThermistorType == LVEms8960.ThermistorType.T1)
			{
				// The table values are divided by 16; this is integer or float division depending
				// on the type of lutT1.
				liveTemperature = LVEms8960.lutT1[index]/16;
			}
			else
			{
				liveTemperature = LVEms8960.lutT2[index]/16;
			}
			// A mean is published only after NB_ITERATION_FOR_MEAN weighted samples. The weights
			// below set how many real samples that takes. Example: with weight 36, 180/36 gives 5
			// samples.
			if (this.iterationForMean >= NB_ITERATION_FOR_MEAN)
			{
				// The previous mean is saved before recomputing, so dT/dt compares two consecutive
				// windows.
				lastMeanTemperature = meanTemperature;
				readyToCheckNimhChargerdV = true;
				// Weighted sums divided by total weight. Example: five frames at weight 36 with
				// 12.0 V give 2160 / 180 = 12.0 V.
				meanVoltage = sumVoltage / iterationForMean;				
				meanCurrent = sumCurrent / iterationForMean;
				meanTemperature = sumTemperature / iterationForMean;
				// The sums are cleared only after the means are published.
				ResetMeanCalcul();
				// Each completed mean counts down nbIteration. The charger Init states wait for it
				// to reach 0, so 3 means three complete averaging windows.
				nbIteration--;
				//for discharger
				dischargerMeanReady = true;
				{
					// Stamps the window end; meanDelay is the time between the last two windows.
					meanInitTime = meanNewTime;
					meanNewTime = System.DateTime.Now.Ticks;
					// Ticks are 100 ns, so dividing by 10000 gives milliseconds; the next line
					// converts to seconds. meanDelay is the divisor of the dT/dt tests, and it is
					// zero or huge on the first window because meanInitTime starts at 0.
					meanDelay = (meanNewTime - meanInitTime) / 10000/*ticks per ms*/;
					meanDelay /= 1000/*ms per sec*/;
				}
			}
			else
			{
				if (data8960Receiver != null &&
					data8960Receiver.FormFactor == LVEmsGlobal.FormFactor.A4)
				{
					// On the A4 form factor each operating mode weights samples differently, so a
					// mean covers a different number of readings: fast lead-acid Init or
					// MaxCurrent uses 10, later fast lead-acid 45, discharger 36, dV/dt 5, and
					// everything else 1.
					if (!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.FastLeadAcid &&
						(flaStep == FastLeadAcidState.Init || flaStep == FastLeadAcidState.MaxCurrent))
					{
						// Weight 10 means 18 frames per mean.
						sumVoltage += liveVoltage * 10f;
						sumCurrent += liveCurrent * 10f;
						sumTemperature += liveTemperature * 10f;
						iterationForMean += 10;
					}
					else if (!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.FastLeadAcid)
					{//action each 45/15 steps instead of 3/15
						// Weight 45 means 4 frames per mean.
						sumVoltage += liveVoltage * 45f;
						sumCurrent += liveCurrent * 45f;
						sumTemperature += liveTemperature * 45f;
						iterationForMean += 45;
					}
					else if (!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.Discharger)
					{//action each 36/15 steps instead of 3/15
						// Weight 36 means 5 frames per mean.
						sumVoltage += liveVoltage * 36f;
						sumCurrent += liveCurrent * 36f;
						sumTemperature += liveTemperature * 36f;
						iterationForMean += 36;
					}					
					else if (!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.WithdVdt)
					{//action each 5/15 steps instead of 3/15
						// Weight 5 means 36 frames per mean.
						sumVoltage += liveVoltage * 5f;
						sumCurrent += liveCurrent * 5f;
						sumTemperature += liveTemperature * 5f;
						iterationForMean += 5;
					}
					// case NiMH
					else
					{
						sumVoltage += liveVoltage;
						// This array holds 181 slots. cntLiveVoltage only grows in this weight-1
						// branch and is reset together with iterationForMean, so it stays at or
						// below 180.
						this.arrayLiveVoltage[cntLiveVoltage] = liveVoltage;
						this.arrayLiveCurrent[cntLiveVoltage] = liveCurrent;
						cntLiveVoltage++;
						sumCurrent += liveCurrent;
						sumTemperature += liveTemperature;
						iterationForMean++;
					}
				}
				else
				{
					// Off A4: fast lead-acid Init uses weight 5 (36 frames), the discharger 36 (5
					// frames), and every other mode 1 (180 frames).
					if (!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.FastLeadAcid &&
						flaStep == FastLeadAcidState.Init)
					{
						sumVoltage += liveVoltage*5;//in preconditioning step
						sumCurrent += liveCurrent*5;
						sumTemperature += liveTemperature*5;
						iterationForMean += 5;
					}
					else if (!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.Discharger)
					{//action each 36/15 steps instead of 3/15
						sumVoltage += liveVoltage * 36f;
						sumCurrent += liveCurrent * 36f;
						sumTemperature += liveTemperature * 36f;
						iterationForMean += 36;
					}
					else
					{
						// Weight 1 on this form factor does not record per-sample values in the
						// arrays.
						sumVoltage += liveVoltage;
						sumCurrent += liveCurrent;
						sumTemperature += liveTemperature;
						iterationForMean++;
					}
				}
			}
			// The counter is decremented on every sample, with no mean needed. The discharger Init
			// state leaves once it reaches 0, so 3 here means three received frames.
			nbIterationForDischarger--;
		}
		/// <summary>
		/// Set on each published mean and cleared in the discharger's Init, so the cutoff test
		/// waits for a mean taken after the discharge started.
		/// </summary>
		private bool dischargerMeanReady;

		#region Auto-calibrations
		/// <summary>
		/// Clears the three results to -1 before queuing, so callers can poll the getters until
		/// ConvertValuesForInertia stores a reply.
		/// </summary>
		public bool Ask8960SpeedsForInertia()
		{
            this.speedForAutoCalib = -1;
			this.timeForAutoCalib = -1;
			this.currentForAutoCalib = -1;
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.Ask8960SpeedsForInertia;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.GetSpeedsForInertia;
			cmd.length = 4;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
		}

		/// <summary>
		/// Expects a 2-byte reply, matching the two bytes ConvertValuesForkVrmp reads.
		/// </summary>
		public bool Ask8960kVrpm()
		{
			kVrpmForAutoCalib = -1;
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.Ask8960kVrpm;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.GetkVrpm;
			cmd.length = 2;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
		}

		/// <summary>
		/// Queued with IfNotAdded and expects no reply.
		/// </summary>
		public bool Write8960kVrpmInFlash()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.Write8960kVrpm;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.WriteKVrpmToFlash;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
		}

		/// <summary>
		/// Returns -1 until a reply has been converted after the last Ask8960kVrpm.
		/// </summary>
		public float Get8960kVrpmFactor()
		{
			return this.kVrpmForAutoCalib;
		}

		/// <summary>
		/// Example: positiveTorque 1000 is packed as 0x03, 0xE8 in bytes 1 and 2.
		/// </summary>
		public bool FlashTorqueValues()
		{
			byte[] values = new byte[5];
			// Byte 0 is overwritten with the opcode below. Each torque value is packed big-endian,
			// and only its low 16 bits survive.
			values[1] = (byte)(positiveTorque >> 8);
			values[2] = (byte)(positiveTorque & 0xFF);
			values[3] = (byte)(negativeTorque >> 8);
			values[4] = (byte)(negativeTorque & 0xFF);
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.FlashTorqueValues;
			cmd.command = values;
			// The array is used directly as the payload, so the opcode is written into it after
			// the values.
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.FlasTorqueValues;
			cmd.length = 4;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
		}
		#endregion

		#region Convert data
		public void ConvertValuesForInertia(byte[] data)
		{
			// The frame layout is 2-byte speed, 4-byte time, then a current stored high byte
			// first. The bytes are swapped because BitConverter reads little-endian on this
			// platform.
			speedForAutoCalib = data[0] * 256 + data[1];
			// Bytes 2..5 are a big-endian 32-bit time.
			timeForAutoCalib = data[2] << 24 | data[3] << 16 | data[4] << 8 | data[5];
			byte[] value = new byte[2];
			// Bytes 6..7 are swapped into little-endian order for BitConverter.
			value[0] = data[7];
			value[1] = data[6];
            currentForAutoCalib = BitConverter.ToInt16(value, 0);
		}

		public void ConvertValuesForkVrmp(byte[] data)
		{
			float val = -1.0f;
			val = data[0] * 256 + data[1];
			// The 16-bit value is fixed point with 12 fractional bits. Example: 0x1800 = 6144
			// gives 6144/4096 = 1.5.
			kVrpmForAutoCalib = (val / 4096.0f);
		}

		/// <summary>
		/// These return -1 as a float until a reply has been converted.
		/// </summary>
		public float Get8960SpeedForAutoCalib()
		{
			return this.speedForAutoCalib;
		}
		
		public float Get8960TimeForAutoCalib()
		{
			return this.timeForAutoCalib;
		}
		
		public float Get8960CurrentForAutoCalib()
		{
			return this.currentForAutoCalib;
		}
		#endregion

		#region Get Data
		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.DischargeStep Get8960DischargerStep()
		{
			return dischargeStep;
		}

		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.ChargeStep Get8960ChargerStep()
		{
			return this.chargeStep;
		}

		/// <summary>
		/// Seconds since the discharge left Init, or the full configured duration once it stopped.
		/// </summary>
		public double Get8960DischargerDuration()
		{
			return this.dischargerActivatedDuration;
		}

		public RaltaLia.GarmeTec.PrivoTia.LVEms8960.StopParameter Get8960StopParameter()
		{
			return this.stopParameter;
		}

		/// <summary>
		/// On reconnection, transitions are held off for 20 s until OnDeconnexionTick sets
		/// reconnected again. On disconnection they are blocked at once.
		/// </summary>
		public void SetReconnectedState(bool stateReconnected)
		{
			// Reconnection starts the hold-off, and reconnected stays at its current value until
			// the timer fires.
			if(stateReconnected)
			{
				timerDeconnection.Start();
			}
			else
			{
				reconnected = false;
			}
		}
		#endregion

		#region Firmware commands
		/// <summary>
		/// The frame is built now, so it captures and consumes the current power edge.
		/// </summary>
		public bool SetInit8960()
		{			
			LVEmsCommand cmd = this.Get8960CmdInit();
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
		}

		/// <summary>
		/// Five bytes: the opcode, then the four stored values.
		/// </summary>
		public bool Set8960LanguageAndUnits()
		{			
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.Set8960LanguageAndUnits;
			cmd.command = new byte[5];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.SetLanguageUnits;
			cmd.command[1] = language8960;
			cmd.command[2] = units8960;
			cmd.command[3] = analogOutputN8960;
			cmd.command[4] = control8960;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		public bool Set8960FrictionLookup(int[] table)
		{
			// The firmware table has exactly 1024 entries of 2 bytes each, big-endian. Any other
			// length is rejected before anything is sent.
			if (table.Length != LOOKUP_FRICTION_8960_SIZE) throw new Exception("Friction table sizes differ!");
			// A new array on each call keeps any table still queued unchanged, because the queued
			// command refers to the old array.
			lookupFriction = new byte[2 * LOOKUP_FRICTION_8960_SIZE];
			for (int i = 0; i < LOOKUP_FRICTION_8960_SIZE; i++)
			{
				int val = table[i];
				// Example: 300 is stored as 0x01, 0x2C.
				lookupFriction[i * 2] = (byte)((val >> 8) & 0xff);
				lookupFriction[i * 2 + 1] = (byte)(val & 0xff);
			}
			return SendFrictionTable();
		}

		/// <summary>
		/// Resends the last encoded table. The payload carries no opcode byte, only the 2048 table
		/// bytes.
		/// </summary>
		public bool SendFrictionTable()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SetFrictionLookup8960;
			cmd.command = lookupFriction;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		/// <summary>
		/// Each of these calibration commands is a single opcode byte, queued with Always and
		/// expecting no reply.
		/// </summary>
		public bool Set8960FrictionCalibrationMode()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SetFrictionCompensationMode;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.StartFriction;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		public bool Set8960CancelFrictionCalibrationMode()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SetCancelFrictionCompensationMode;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.CancelFriction;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		public bool Set8960CopyDefaultFriction()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SetCopyDefaultFriction;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.CopyFriction;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		public bool Set8960StartCalibration()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SetInertiaCalibrationMode;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.StartInertia;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		public bool Set8960StartkVrpmCalibration()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SetkVrpmCalibrationMode;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.StartkVrpm;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		public bool Set8960StopCalibration()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SetCancelInertiaCalibrationMode;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.CancelInertia;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		public bool Set8960StopSpeedCalibration()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SetCancelkVrpmCalibrationMode;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.CancelkVrpm;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		/// <summary>
		/// Queued with Always, so repeated calls each send a start command.
		/// </summary>
		public bool Start8960()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.Start8960;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.Start8960;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		/// <summary>
		/// Uses the same close frame as Get8960CmdClose.
		/// </summary>
		public bool Close8960()
		{
			LVEmsCommand cmd = this.Get8960CmdClose();
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		public bool Set8960OverwriteFrictionLUT()
		{
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.OverwriteFrictionLUT;
			cmd.command = new byte[1];
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.OverwriteFrictionLUT;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}
		#endregion

		#region For IO monitoring
		/// <summary>
		/// Vane opening in percent for monitoring, updated by the hydraulic-turbine feedback step.
		/// </summary>
		public float VanePosition
		{
			get
			{
				return this.instantVanePosition;
			}
		}

		/// <summary>
		/// Returns a full 16-byte settings frame. Building it consumes the pending power edge even
		/// if the command is never queued.
		/// </summary>
		public LVEmsCommand Get8960CmdInit()
		{
			byte[] cmd = this.Build8960Cmd();
			return new LVEmsCommand { name = LVEmsGlobal.Commands.SetInit8960, command = cmd,
				length = 0, module = LVEmsGlobal.Module.Module8960 };
		}

		/// <summary>
		/// Query frame with the opcode byte only and a 26-byte reply.
		/// </summary>
		public LVEmsCommand Get8960CmdSwitch()
		{
			LVEmsCommand cmd = new LVEmsCommand { name = LVEmsGlobal.Commands.Ask8960Switch,
				command = new byte[1] };
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.GetSwitch8960;
			cmd.length = 26;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return cmd;
		}

		public LVEmsCommand Get8960CmdClose()
		{
			LVEmsCommand cmd = new LVEmsCommand { name = LVEmsGlobal.Commands.Close8960,
				command = new byte[1] };
			cmd.command[0] = (byte)LVEms8960.LVEms8960Commands.Close8960;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return cmd;
		}

		/// <summary>
		/// Same settings frame as the init command but waits for a 26-byte reply.
		/// </summary>
		public LVEmsCommand Get8960CmdAskData()
		{
			byte[] cmd = this.Build8960Cmd();
			return new LVEmsCommand { name = LVEmsGlobal.Commands.Ask8960Data, command = cmd,
				length = 26, module = LVEmsGlobal.Module.Module8960 };
		}
		#endregion

		/// <summary>/ ***************************** Source's command ***************************/</summary>
		#region Source commands
		#region Calcul source parameter
		public void CalculSourceParameter()
		{
			// Voltage modes send the current limit as the ceiling and current modes send the
			// voltage limit. Supply types not listed leave the previous setpoints in place.
			switch (this._8960PowerSupplyType)
			{
				//********** Voltage ***********
				case (int)LVEms8960.PowerSupplyType.DCVoltageSource:
					// A polarity outside the three cases leaves all setpoints unchanged.
					switch (this._8960Polarity)
					{
						case LVEms8960.PolarityEnum.Bipolar:
							this.parameterType = LV8960Controller.ParameterType.Voltage;
							this.voltage = this.voltageValue;
							this.current = CURRENT_LIMIT;
							this.frequency = 0;
							this.offset = 0;
							break;
						case LVEms8960.PolarityEnum.Negative:
							this.parameterType = LV8960Controller.ParameterType.Voltage;
							this.voltage = this.voltageNegValue;
							this.current = CURRENT_LIMIT;
							this.frequency = 0;
							this.offset = 0;
							break;
						case LVEms8960.PolarityEnum.Positive:
							this.parameterType = LV8960Controller.ParameterType.Voltage;
							this.voltage = this.voltagePlusValue;
							this.current = CURRENT_LIMIT;
							this.frequency = 0;
							this.offset = 0;
							break;
					}
					break;
				case (int)LVEms8960.PowerSupplyType.Voltage:
					this.parameterType = LV8960Controller.ParameterType.Voltage;
					this.voltage = this.voltageValue;
					this.current = CURRENT_LIMIT;
					this.frequency = 0;
					this.offset = 0;
					break;
				case (int)LVEms8960.PowerSupplyType.VoltagePlus:
					this.parameterType = LV8960Controller.ParameterType.Voltage;
					this.voltage = this.voltagePlusValue;
					this.current = CURRENT_LIMIT;
					this.frequency = 0;
					this.offset = 0;
					break;
				case (int)LVEms8960.PowerSupplyType.VoltageNeg:
					this.parameterType = LV8960Controller.ParameterType.Voltage;
					this.voltage = this.voltageNegValue;
					this.current = CURRENT_LIMIT;
					this.frequency = 0;
					this.offset = 0;
					break;
				// The general AC source uses the user's frequency and offset; the fixed types
				// below force 50 Hz or 60 Hz with zero offset.
				case (int)LVEms8960.PowerSupplyType.ACPowerSource:
					this.parameterType = LV8960Controller.ParameterType.ACVoltage;
					this.voltage = this.acSourceVoltageValue;
					this.current = CURRENT_LIMIT;
					this.frequency = this.acSourceFrequencyValue;
					this.offset = this.acSourceOffsetValue;
					break;
				case (int)LVEms8960.PowerSupplyType.ACPowerSource50Hz:
					this.parameterType = LV8960Controller.ParameterType.ACVoltage;
					this.voltage = this.ac50VoltageValue;
					this.current = CURRENT_LIMIT;
					this.frequency = 50;
					this.offset = 0;
					break;
				case (int)LVEms8960.PowerSupplyType.ACPowerSource60Hz:
					this.parameterType = LV8960Controller.ParameterType.ACVoltage;
					this.voltage = this.ac60VoltageValue;
					this.current = CURRENT_LIMIT;
					this.frequency = 60;
					this.offset = 0;
					break;
				// The fixed 200 V mode sends 200 directly, without going through the ±150 setter
				// clamp.
				case (int)LVEms8960.PowerSupplyType.DCFixed200V:
					this.parameterType = LV8960Controller.ParameterType.Voltage;
					this.voltage = 200.0f;
					this.current = CURRENT_LIMIT;
					this.frequency = 0;
					this.offset = 0;
					break;

				//********** Current ***********
				case (int)LVEms8960.PowerSupplyType.DCCurrentSource:
					switch (this._8960Polarity)
					{
						case LVEms8960.PolarityEnum.Bipolar:
							this.parameterType = LV8960Controller.ParameterType.Current;
							this.voltage = VOLTAGE_LIMIT;
							this.current = this.currentValue;
							this.frequency = 0;
							this.offset = 0;
							break;
						case LVEms8960.PolarityEnum.Negative:
							this.parameterType = LV8960Controller.ParameterType.Current;
							this.voltage = VOLTAGE_LIMIT;
							this.current = this.currentNegValue;
							this.frequency = 0;
							this.offset = 0;
							break;
						case LVEms8960.PolarityEnum.Positive:
							this.parameterType = LV8960Controller.ParameterType.Current;
							this.voltage = VOLTAGE_LIMIT;
							this.current = this.currentPlusValue;
							this.frequency = 0;
							this.offset = 0;
							break;
					}
					break;
				case (int)LVEms8960.PowerSupplyType.Current:
					this.parameterType = LV8960Controller.ParameterType.Current;
					this.voltage = VOLTAGE_LIMIT;
					this.current = this.currentValue;
					this.frequency = 0;
					this.offset = 0;
					break;
				case (int)LVEms8960.PowerSupplyType.CurrentPlus:
					this.parameterType = LV8960Controller.ParameterType.Current;
					this.voltage = VOLTAGE_LIMIT;
					this.current = this.currentPlusValue;
					this.frequency = 0;
					this.offset = 0;
					break;
				case (int)LVEms8960.PowerSupplyType.CurrentNeg:
					this.parameterType = LV8960Controller.ParameterType.Current;
					this.voltage = VOLTAGE_LIMIT;
					this.current = this.currentNegValue;
					this.frequency = 0;
					this.offset = 0;
					break;

				//********** Battery Charger ***********
				case (int)LVEms8960.PowerSupplyType.BatteryChargers:
					// The nested battery and charger selection dispatches to the same methods as
					// the flat supply types below.
					switch (this._8960BatteryType)
					{
						case LVEms8960.BatteryTypeEnum.LeadAcid:
							switch (this._8960ChargerTypeLeadAcid)
							{
								case LVEms8960.ChargerTypeLeadAcidEnum.FloatLeadAcid:
									CalculParamFloatLeadAcid();
									break;
								case LVEms8960.ChargerTypeLeadAcidEnum.FastLeadAcid:
									CalculParamFastLeadAcid();
									break;
							}
							break;
						case LVEms8960.BatteryTypeEnum.NiMH:
							switch (this._8960ChargerTypeNiMH)
							{
								case LVEms8960.ChargerTypeNiMHEnum.VoltageCutOff:
									CalculParamVoltageCutoff();
									break;
								case LVEms8960.ChargerTypeNiMHEnum.TimedCharge:
									CalculParamTimedCharge();
									break;
								case LVEms8960.ChargerTypeNiMHEnum.WithdVdt:
									CalculParamWithdVdt();
									break;
								case LVEms8960.ChargerTypeNiMHEnum.WithdTdt:
									CalculParamWithdTdt();
									break;
								case LVEms8960.ChargerTypeNiMHEnum.ThreeStepCharge:
									CalculParamThreeStepCharge();
									break;
							}
							break;
					}
					break;
				case (int)LVEms8960.PowerSupplyType.FloatLeadAcid:
					CalculParamFloatLeadAcid();
					break;
				case (int)LVEms8960.PowerSupplyType.FastLeadAcid:
					CalculParamFastLeadAcid();
					break;
				case (int)LVEms8960.PowerSupplyType.VoltageCutOff:
					CalculParamVoltageCutoff();
					break;
				case (int)LVEms8960.PowerSupplyType.TimedCharge:
					CalculParamTimedCharge();
					break;
				case (int)LVEms8960.PowerSupplyType.WithdVdt:
					CalculParamWithdVdt();
					break;
				case (int)LVEms8960.PowerSupplyType.WithdTdt:
					CalculParamWithdTdt();
					break;
				case (int)LVEms8960.PowerSupplyType.ThreeStepCharge:
					CalculParamThreeStepCharge();
					break;

				//********** Discharger ***********
				case (int)LVEms8960.PowerSupplyType.Discharger:
					CalculParamDischarger();
					break;

				//********** Solar Panel or Emulators ***********
				case (int)LVEms8960.PowerSupplyType.Emulators:
					// Only parameterType changes for the solar emulator; voltage, current,
					// frequency and offset keep their previous values.
					switch (this._8960EmulatorTypePS)
					{
						case LVEms8960.EmulatorTypePSEnum.SolarPanel:
							this.parameterType = LV8960Controller.ParameterType.SolarPanel;
							break;
					}
					break;
				case (int)LVEms8960.PowerSupplyType.SolarPanel:
					this.parameterType = LV8960Controller.ParameterType.SolarPanel;
					break;
			}
		}

		/// <summary>
		/// Runs regardless of powerBtnState. Init holds the float voltage until nbIteration reaches
		/// 0, then the step label changes to FloatVoltage.
		/// </summary>
		private void CalculParamFloatLeadAcid()
		{
			switch (this.floatStep)
			{
				case LVEms8960.FloatLeadAcidState.Init:
					this.parameterType = LV8960Controller.ParameterType.Voltage;
					this.chargeStep = ChargeStep.Init;
					this.voltage = this.floFloatVoltage;
					this.current = CURRENT_LIMIT;
					if (this.nbIteration <= 0)
					{
						this.floatStep = LVEms8960.FloatLeadAcidState.FloatVoltage;
					}
					break;
				case LVEms8960.FloatLeadAcidState.FloatVoltage:
					this.parameterType = LV8960Controller.ParameterType.Voltage;
					this.chargeStep = ChargeStep.FloatVoltage;
					this.voltage = this.floFloatVoltage;
					this.current = CURRENT_LIMIT;
					break;
			}
			this.frequency = 0;
			this.offset = 0;
		}

		/// <summary>
		/// Nothing changes while stopped, so the last setpoints stay in place.
		/// </summary>
		private void CalculParamFastLeadAcid()
		{
			if (powerBtnState == Power.Start)
			{
				// A clearly negative current means the battery is feeding the source. Any step is
				// aborted as a wrong setting.
				if (liveCurrent < -0.5f)
				{
					// The error state is set before the switch, so the same pass already runs the
					// StopError case.
					stopParameter = StopParameter.WrongBatterySetting;
					flaStep = LVEms8960.FastLeadAcidState.StopError;
					chargeStep = ChargeStep.StopError;
				}
				switch (this.flaStep)
				{
					case LVEms8960.FastLeadAcidState.Init:
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Init;
						this.current = this.flaMaxCurrent;
						// In constant-current steps the voltage limit is 10% above the gassing
						// voltage. With 14.4 V that is 15.84 V.
						this.voltage = this.flaGassingVoltage * 1.1f;
						// A battery that is already 3% over the gassing voltage at Init is treated
						// as full. With 14.4 V the threshold is 14.832 V.
						if (liveVoltage > this.flaGassingVoltage * 1.03f)
						{
							stopParameter = StopParameter.BatteryAlreadyFull;
							flaStep = LVEms8960.FastLeadAcidState.StopError;
						}
						if (this.nbIteration <= 0)
						{
							this.flaStep = LVEms8960.FastLeadAcidState.MaxCurrent;
						}
						break;
					// The constant-current step ends when the mean voltage reaches the gassing
					// voltage. Example: with 14.4 V a mean of 14.4 moves to the gassing step.
					case LVEms8960.FastLeadAcidState.MaxCurrent:
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.MaxCurrent;
						this.current = this.flaMaxCurrent;
						this.voltage = this.flaGassingVoltage * 1.1f;
						// Step transitions are blocked while reconnected is false, which lasts 20
						// s after a reconnection, so stale means cannot trigger a step.
						if (this.meanVoltage >= this.flaGassingVoltage && reconnected)
						{
							this.flaStep = LVEms8960.FastLeadAcidState.GassingVoltage;
						}
						break;
					// Voltage-regulated step with a current ceiling 10% above the max current; it
					// ends when the mean current drops to flaCCurrent.
					case LVEms8960.FastLeadAcidState.GassingVoltage:
						this.parameterType = LV8960Controller.ParameterType.Voltage;
						this.chargeStep = ChargeStep.GassingVoltage;
						this.voltage = this.flaGassingVoltage;
						this.current = this.flaMaxCurrent * 1.1f;
						if (this.meanCurrent <= this.flaCCurrent && reconnected)
						{
							stopParameter = StopParameter.FlaCCurrent;
							this.flaStep = LVEms8960.FastLeadAcidState.FloatVoltage;
						}
						break;
					case LVEms8960.FastLeadAcidState.FloatVoltage:
						this.parameterType = LV8960Controller.ParameterType.Voltage;
						this.chargeStep = ChargeStep.FloatVoltage;
						this.voltage = this.flaFloatVoltage;
						this.current = this.flaMaxCurrent;
						break;

					// Reports the error on every pass while in this state, with zero current.
					case LVEms8960.FastLeadAcidState.StopError:
						if (stopParameter == StopParameter.BatteryAlreadyFull)
						{
							data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.BATTERY_ALREADY_FULL);
						}
						else if (stopParameter == StopParameter.WrongBatterySetting)
						{
							data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.WRONG_BATTERY_SETTINGS);

						}
						this.chargeStep = ChargeStep.StopError;
						this.current = 0.0f;
						this.voltage = this.flaGassingVoltage;
						break;
				}
				this.frequency = 0;
				this.offset = 0;
			}
		}

		/// <summary>
		/// Nothing advances while stopped.
		/// </summary>
		private void CalculParamVoltageCutoff()
		{
			if (powerBtnState == Power.Start)
			{
				switch (this.cutOffStep)
				{
					case LVEms8960.WithVoltageCutoff.Init:
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Init;
						this.current = this.cvCurrent;
						this.voltage = VOLTAGE_LIMIT;
						// A battery already above the cutoff after more than 10 weighted samples
						// ends the charge during Init.
						if (this.iterationForMean > 10 && this.sumVoltage/this.iterationForMean > this.cvVoltageCutoff)
						{
							stopParameter = StopParameter.CvVoltageCutoff;
							this.cutOffStep = LVEms8960.WithVoltageCutoff.EndOfCharge;
						}
						if (this.nbIteration <= 0)
						{
							this.cutOffStep = LVEms8960.WithVoltageCutoff.Current;
						}
						break;
					case LVEms8960.WithVoltageCutoff.Current:
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Current;
						this.current = this.cvCurrent;
						this.voltage = VOLTAGE_LIMIT;
						// The temperature test comes first, so an over-temperature ends the charge
						// with stopParameter Tco even when the voltage cutoff is also reached.
						if (this.meanTemperature > this.tco)
						{
							stopParameter = StopParameter.Tco;
							this.cutOffStep = LVEms8960.WithVoltageCutoff.EndOfCharge;
						}
						else if (this.meanVoltage > this.cvVoltageCutoff && reconnected)
						{
							stopParameter = StopParameter.CvVoltageCutoff;
							this.cutOffStep = LVEms8960.WithVoltageCutoff.EndOfCharge;
						}
						break;
					// Cutoff lasts one pass: zero current is set, then the step moves to
					// EndOfCharge.
					case LVEms8960.WithVoltageCutoff.Cutoff:
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Cutoff;
						this.cutOffStep = LVEms8960.WithVoltageCutoff.EndOfCharge;
						this.current = 0.0f;
						this.voltage = VOLTAGE_LIMIT;
						break;
					// Reports END_CHARGING on every pass while the run stays started.
					case LVEms8960.WithVoltageCutoff.EndOfCharge:
						data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.END_CHARGING);
						this.chargeStep = ChargeStep.Cutoff;
						break;
				}
				this.frequency = 0;
				this.offset = 0;
				// Checked on every pass while started, independently of the step.
				if (liveTemperature <= TEMP_MIN && reconnected && powerBtnState == Power.Start)
				{
					data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.THERMISTOR_NOT_CONNECTED);
				}
			}
		}

		/// <summary>
		/// Init restamps initTime on each of its passes, so the time limit counts from the last
		/// Init pass.
		/// </summary>
		private void CalculParamTimedCharge()
		{
			if (powerBtnState == Power.Start)
			{
				switch (this.timedChargeStep)
				{
					case LVEms8960.TimedCharge.Init:
						this.initTime = System.DateTime.Now.Ticks;
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Init;
						this.current = this.tcCurrent;
						this.voltage = VOLTAGE_LIMIT;
						if (this.nbIteration <= 0)
						{
							this.timedChargeStep = LVEms8960.TimedCharge.Current;
						}
						break;
					case LVEms8960.TimedCharge.Current:
						this.newTime = System.DateTime.Now.Ticks;
						double res = this.newTime - this.initTime;
						// Elapsed time in seconds: 10^7 ticks per second.
						res = res / 10000000;
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Current;
						this.current = this.tcCurrent;
						this.voltage = VOLTAGE_LIMIT;
						if (this.meanTemperature > this.tco && reconnected)
						{
							this.stopParameter = StopParameter.Tco;
							this.timedChargeStep = LVEms8960.TimedCharge.EndOfCharge;
						}
						else if (res > this.tcTimeLimit * 3600 && reconnected)
						{
							stopParameter = StopParameter.TcTimeLimit;
							this.timedChargeStep = LVEms8960.TimedCharge.EndOfCharge;
						}
						else if (liveTemperature <= TEMP_MIN && res > 120 && reconnected)
						{
							this.stopParameter = StopParameter.ThermistorDisconnected;
							this.timedChargeStep = LVEms8960.TimedCharge.Cutoff;
						}
						break;
					case LVEms8960.TimedCharge.Cutoff:
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Cutoff;
						this.timedChargeStep = LVEms8960.TimedCharge.EndOfCharge;
						this.current = 0.0f;
						this.voltage = VOLTAGE_LIMIT;
						break;
					case LVEms8960.TimedCharge.EndOfCharge:
						data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.END_CHARGING);
						this.chargeStep = ChargeStep.Cutoff;
						break;
				}
				this.frequency = 0;
				this.offset = 0;
				if (liveTemperature <= TEMP_MIN && reconnected && powerBtnState == Power.Start)
				{
					data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.THERMISTOR_NOT_CONNECTED);
				}
			}
		}

		/// <summary>
		/// Unlike the other NiMH chargers, this one advances even while stopped.
		/// </summary>
		private void CalculParamWithdVdt()
		{
			switch (this.dVdtStep)
			{
				case LVEms8960.WithdVdt.Init:
					this.initTime = System.DateTime.Now.Ticks;
					// Both peak references are cleared in Init, so detection restarts on each run.
					this.maxVoltage = 0;
					this.parameterType = LV8960Controller.ParameterType.Current;
					this.chargeStep = ChargeStep.Init;
					this.current = this.dVCurrent;
					this.voltage = VOLTAGE_LIMIT;
					valIntervalTemps = 0;
					lastmeanVoltageFordVdtNimhCharger = 0;
					if (this.nbIteration <= 0)
					{
						this.dVdtStep = LVEms8960.WithdVdt.Current;
					}
					// This decrements nbIteration as well as ConvertData, so the Init state here
					// ends faster than in the other chargers.
					nbIteration--;
					break;
				case LVEms8960.WithdVdt.Current:
					this.newTime = System.DateTime.Now.Ticks;
					double res = this.newTime - this.initTime;
					res = res / 10000000;
					// A4 compares against the highest mean seen so far; other form factors compare
					// against maxVoltage, which is updated before the test.
					if (data8960Receiver != null &&
						data8960Receiver.FormFactor == LVEmsGlobal.FormFactor.A4)
					{
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Current;
						this.current = this.dVCurrent;
						this.voltage = VOLTAGE_LIMIT;
						// Write all values obtain by readingMean
						if (powerBtnState == Power.Start && readyToCheckNimhChargerdV)
						{
							if (modeLVDAC == LVApp.ExecutingMode.QCModeDbgFile)
							{
								if (!File.Exists(path))
								{
									string createText = DateTime.Now.ToString() + Environment.NewLine;
									File.WriteAllText(path, createText);
								}
							}
							// A4 detects -ΔV against the highest mean seen so far. The reference
							// is only raised, once per completed mean.
							if (this.meanVoltage - this.lastmeanVoltageFordVdtNimhCharger < -this.dVdV
								&& reconnected)
							{
								this.stopParameter = StopParameter.DVdV;
								dVdtStep = LVEms8960.WithdVdt.EndOfCharge;
								if (modeLVDAC == LVApp.ExecutingMode.QCModeDbgFile)
								{
									int iafter = (int)(this.meanVoltage * 1000);
									int T = (int)this.meanTemperature;
									int ibefore = (int)(this.lastmeanVoltageFordVdtNimhCharger * 1000);
									System.IO.File.AppendAllText(path, valIntervalTemps.ToString() + "," + iafter.ToString() + "," + T.ToString() + "," + (iafter - ibefore).ToString() + Environment.NewLine);
									Console.Beep(1500, 1000);
									string createText = (valIntervalTemps.ToString()) + "0,0,0,0," + Environment.NewLine;
									System.IO.File.AppendAllText(path, createText);
								}
							}
							else if (modeLVDAC == LVApp.ExecutingMode.QCModeDbgFile)
							{
								int iafter = (int)(this.meanVoltage * 1000);
								int T = (int)this.meanTemperature;
								int ibefore = (int)(this.lastmeanVoltageFordVdtNimhCharger * 1000);
								System.IO.File.AppendAllText(path, valIntervalTemps.ToString() + "," + iafter.ToString() + "," + T.ToString() + "," + (iafter - ibefore).ToString() + Environment.NewLine);
								Console.Beep(2500, 100);
							}
							readyToCheckNimhChargerdV = false;
							// Updated after the test, so a new mean is never compared with itself.
							if (this.meanVoltage > this.lastmeanVoltageFordVdtNimhCharger)
							{
								this.lastmeanVoltageFordVdtNimhCharger = this.meanVoltage;
							}
							// The log column advances 15 per completed mean.
							valIntervalTemps += 15;
						}
						//Test for all case (when -dTdt have same code of temperature
						if (this.meanTemperature > this.tco && reconnected)
						{
							this.stopParameter = StopParameter.Tco;
							this.dVdtStep = LVEms8960.WithdVdt.EndOfCharge;
						}
						else if (liveTemperature <= TEMP_MIN && res > 120 && reconnected)
						{
							this.stopParameter = StopParameter.ThermistorDisconnected;
							this.dVdtStep = LVEms8960.WithdVdt.Cutoff;
						}
					}
					else 
					{
						// Example: peak 14.20 V, dVdV 0.05, mean 14.14 V gives -0.06 < -0.05 and
						// stops.
						if (this.meanVoltage > this.maxVoltage)
						{
							this.maxVoltage = this.meanVoltage;
						}
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Current;
						this.current = this.dVCurrent;
						this.voltage = VOLTAGE_LIMIT;
						if (this.meanTemperature > this.tco && reconnected)
						{
							this.stopParameter = StopParameter.Tco;
							this.dVdtStep = LVEms8960.WithdVdt.Cutoff;
						}
						else if (this.meanVoltage - this.maxVoltage < -this.dVdV && reconnected)
						{
							this.stopParameter = StopParameter.DVdV;
							this.dVdtStep = LVEms8960.WithdVdt.Cutoff;
						}
						else if (liveTemperature <= TEMP_MIN && res > 120 && reconnected)
						{
							this.stopParameter = StopParameter.ThermistorDisconnected;
							this.dVdtStep = LVEms8960.WithdVdt.Cutoff;
						}
					}
					break;
				case LVEms8960.WithdVdt.Cutoff:
					this.parameterType = LV8960Controller.ParameterType.Current;
					this.chargeStep = ChargeStep.Cutoff;
					this.dVdtStep = LVEms8960.WithdVdt.EndOfCharge;
					this.current = 0.0f;
					this.voltage = VOLTAGE_LIMIT;
					break;
				case LVEms8960.WithdVdt.EndOfCharge:
					data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.END_CHARGING);
					this.chargeStep = ChargeStep.Cutoff;
					break;
			}
			this.frequency = 0;
			this.offset = 0;
			if (liveTemperature <= TEMP_MIN && reconnected && powerBtnState == Power.Start)
			{
				data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.THERMISTOR_NOT_CONNECTED);
			}
		}

		/// <summary>
		/// Nothing advances while stopped.
		/// </summary>
		private void CalculParamWithdTdt()
		{
			if (powerBtnState == Power.Start)
			{
				switch (this.dTdtStep)
				{
					case LVEms8960.WithdTdt.Init:
						this.initTime = System.DateTime.Now.Ticks;
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Init;
						this.current = this.dTCurrent;
						this.voltage = VOLTAGE_LIMIT;
						if (this.nbIteration <= 0)
						{
							this.dTdtStep = LVEms8960.WithdTdt.Current;
						}
						break;
					case LVEms8960.WithdTdt.Current:
						this.newTime = System.DateTime.Now.Ticks;
						double res = this.newTime - this.initTime;
						res = res / 10000000;
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Current;
						this.current = this.dTCurrent;
						this.voltage = VOLTAGE_LIMIT;
						if (this.meanTemperature > this.tco && reconnected)
						{
							this.stopParameter = StopParameter.Tco;
							this.dTdtStep = LVEms8960.WithdTdt.EndOfCharge;
						}
						else if ((this.meanTemperature - this.lastMeanTemperature) / this.meanDelay * 60 > this.dTdT && reconnected)
						{
							this.stopParameter = StopParameter.DTdT;
							this.dTdtStep = LVEms8960.WithdTdt.EndOfCharge;
						}
						else if (liveTemperature <= TEMP_MIN && res > 120 && reconnected)
						{
							this.stopParameter = StopParameter.ThermistorDisconnected;
							this.dTdtStep = LVEms8960.WithdTdt.Cutoff;
						}
						break;
					case LVEms8960.WithdTdt.Cutoff:
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Cutoff;
						this.dTdtStep = LVEms8960.WithdTdt.EndOfCharge;
						this.current = 0.0f;
						this.voltage = VOLTAGE_LIMIT;
						break;
					case LVEms8960.WithdTdt.EndOfCharge:
						data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.END_CHARGING);
						this.chargeStep = ChargeStep.Cutoff;
						break;
				}
				this.frequency = 0;
				this.offset = 0;
				if (liveTemperature <= TEMP_MIN && reconnected && powerBtnState == Power.Start)
				{
					data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.THERMISTOR_NOT_CONNECTED);
				}
			}
		}

		/// <summary>
		/// Step 1 ends on a dT/dt rise, step 2 after tscDuration2 minutes, and step 3 runs until
		/// the temperature cutoff or a thermistor fault.
		/// </summary>
		private void CalculParamThreeStepCharge()
		{
			if (powerBtnState == Power.Start)
			{
				switch (this.threeStepChargeStep)
				{
					case LVEms8960.ThreeStepCharge.Init:
						this.initTime = System.DateTime.Now.Ticks;
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Init;
						this.current = this.tscCurrent1;
						this.voltage = VOLTAGE_LIMIT;
						if (this.nbIteration <= 0)
						{
							this.threeStepChargeStep = LVEms8960.ThreeStepCharge.Current1;
						}
						break;
					case LVEms8960.ThreeStepCharge.Current1:
						this.newTime = System.DateTime.Now.Ticks;
						double res = this.newTime - this.initTime;
						res = res / 10000000;
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Current1;
						this.current = this.tscCurrent1;
						this.voltage = VOLTAGE_LIMIT;
						if (this.meanTemperature > this.tco && reconnected)
						{
							this.stopParameter = StopParameter.Tco;
							this.threeStepChargeStep = LVEms8960.ThreeStepCharge.EndOfCharge;
						}
						else if (liveTemperature <= TEMP_MIN && res > 120 && reconnected)
						{
							this.stopParameter = StopParameter.ThermistorDisconnected;
							this.threeStepChargeStep = LVEms8960.ThreeStepCharge.Cutoff;
						}
						else if ((this.meanTemperature - this.lastMeanTemperature) / this.meanDelay * 60 > this.tscdT1 && reconnected)
						{
							// The timer is restarted so that Current2 measures its duration from
							// its own start.
							this.initTime = System.DateTime.Now.Ticks;
							this.threeStepChargeStep = LVEms8960.ThreeStepCharge.Current2;
						}
						break;
					case LVEms8960.ThreeStepCharge.Current2:
						this.newTime = System.DateTime.Now.Ticks;
						// res is the variable declared in the Current1 section; switch sections
						// share one scope.
						res = this.newTime - this.initTime;
						res = res / 10000000;
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Current2;
						this.current = this.tscCurrent2;
						this.voltage = VOLTAGE_LIMIT;
						if (this.meanTemperature > this.tco && reconnected)
						{
							this.stopParameter = StopParameter.Tco;
							this.threeStepChargeStep = LVEms8960.ThreeStepCharge.EndOfCharge;
						}
						else if (liveTemperature <= TEMP_MIN && res > 120 && reconnected)
						{
							this.stopParameter = StopParameter.ThermistorDisconnected;
							this.threeStepChargeStep = LVEms8960.ThreeStepCharge.Cutoff;
						}
						else if (res > this.tscDuration2 * 60 && reconnected)
						{
							this.threeStepChargeStep = LVEms8960.ThreeStepCharge.Current3;
						}
						break;
					case LVEms8960.ThreeStepCharge.Current3:
						this.newTime = System.DateTime.Now.Ticks;
						res = this.newTime - this.initTime;
						res = res / 10000000;
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Current3;
						this.current = this.tscCurrent3;
						this.voltage = VOLTAGE_LIMIT;
						if (this.meanTemperature > this.tco && reconnected)
						{
							this.stopParameter = StopParameter.Tco;
							this.threeStepChargeStep = LVEms8960.ThreeStepCharge.EndOfCharge;
						}
						else if (liveTemperature <= TEMP_MIN && res > 120 && reconnected)
						{
							this.stopParameter = StopParameter.ThermistorDisconnected;
							this.threeStepChargeStep = LVEms8960.ThreeStepCharge.Cutoff;
						}
						break;
					case LVEms8960.ThreeStepCharge.Cutoff:
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.chargeStep = ChargeStep.Cutoff;
						this.threeStepChargeStep = LVEms8960.ThreeStepCharge.EndOfCharge;
						this.current = 0.0f;
						this.voltage = VOLTAGE_LIMIT;
						break;
					case LVEms8960.ThreeStepCharge.EndOfCharge:
						data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.END_CHARGING);
						this.chargeStep = ChargeStep.Cutoff;
						break;
				}
				this.frequency = 0;
				this.offset = 0;
				if (liveTemperature <= TEMP_MIN && reconnected && powerBtnState == Power.Start)
				{
					data8960Receiver?.SetErrorType8960(LVEmsGlobal.ErrorType.THERMISTOR_NOT_CONNECTED);
				} 
			}
		}

		/// <summary>
		/// Nothing advances while stopped.
		/// </summary>
		private void CalculParamDischarger()
		{
			if (powerBtnState == Power.Start)
			{
				switch (this.dischargeStep)
				{
					case LVEms8960.DischargeStep.Init:
						this.initTime = System.DateTime.Now.Ticks;
						dischargerActivatedDuration = 0;
						this.parameterType = LV8960Controller.ParameterType.Current;

						// The discharge current is sent negated, so the source sinks current.
						this.current = -(this.disCurrent);
						this.voltage = VOLTAGE_LIMIT;
						dischargerMeanReady = false;
						// Init is left after the frame counter reaches 0, without waiting for a
						// mean.
						if (this.nbIterationForDischarger <= 0)
						{
							this.dischargeStep = LVEms8960.DischargeStep.Current;
						}
						break;
					case LVEms8960.DischargeStep.Current:
						this.newTime = System.DateTime.Now.Ticks;
						double res = this.newTime - this.initTime;
						res = res / 10000000;
						dischargerActivatedDuration = res;
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.current = -(this.disCurrent);
						this.voltage = VOLTAGE_LIMIT;
						// The cutoff is only checked once a mean has been computed since Init,
						// which clears dischargerMeanReady.
						if (this.meanVoltage < this.disVoltageCutoff && dischargerMeanReady && reconnected)
						{
							stopParameter = StopParameter.DisVoltageCutoff;
							this.dischargeStep = LVEms8960.DischargeStep.Cutoff;
							// When stopping, the reported duration is set to the full configured
							// time.
							this.dischargerActivatedDuration = this.disDuration * 60;
						}
						else if (res > this.disDuration * 60 && reconnected)
						{
							stopParameter = StopParameter.DisDuration;
							this.dischargeStep = LVEms8960.DischargeStep.Cutoff;
							this.dischargerActivatedDuration = this.disDuration * 60;
						}
						break;
					// Stays in Cutoff with zero current; there is no end step and no error is
					// reported.
					case LVEms8960.DischargeStep.Cutoff:
						this.parameterType = LV8960Controller.ParameterType.Current;
						this.current = 0.0f;
						this.voltage = VOLTAGE_LIMIT;
						break;
				}
				this.frequency = 0;
				this.offset = 0;
			}
		}
		#endregion
		#endregion

		/// <summary>/ ***************************** Load's command ***************************/</summary>
		#region Load commands
		#region Calcul load parameter
		public void CalculLoadParameter()
		{
			// Load types not listed keep their previous speed, torque and parameterType.
			switch (this._8960LoadType)
			{
				//********** Brake ***********
				case (int)LVEms8960.LoadType.Brake:
				// Brake and Torque2Quad share the same torque setpoint and firmware code.
				case (int)LVEms8960.LoadType.Torque2Quad:
					this.parameterType = LV8960Controller.ParameterType.Torque;
					this.torque = this.tqTorque2Quad;
					this.speed = 0;
					break;
				//********** Prime Mover CW ***********
				case (int)LVEms8960.LoadType.PrimeMoverCW:
					this.parameterType = LV8960Controller.ParameterType.Voltage;
					this.speed = this.spPrimeMoverCW;
					this.torque = 0;
					break;
				//********** Prime Mover CCW ***********
				case (int)LVEms8960.LoadType.PrimeMoverCCW:
					this.parameterType = LV8960Controller.ParameterType.Voltage;
					this.speed = this.spPrimeMoverCCW;
					this.torque = 0;
					break;
				//********** Speed ***********
				case (int)LVEms8960.LoadType.Speed:
					this.parameterType = LV8960Controller.ParameterType.Speed;
					this.speed = this.spPrimeMover;
					this.torque = 0;
					break;
				//********** Constant Speed PM CW ***********
				case (int)LVEms8960.LoadType.CSPrimeMoverCW:
					this.parameterType = LV8960Controller.ParameterType.Speed;
					this.speed = this.spCSPrimeMoverCW;
					this.torque = 0;
					break;
				//********** Constant Speed PM CCW ***********
				case (int)LVEms8960.LoadType.CSPrimeMoverCCW:
					this.parameterType = LV8960Controller.ParameterType.Speed;
					this.speed = this.spCSPrimeMoverCCW;
					this.torque = 0;
					break;
				//********** Torque ***********
				case (int)LVEms8960.LoadType.Torque:
					this.parameterType = LV8960Controller.ParameterType.Torque;
					this.torque = this.tqPrimeMover;
					this.speed = 0;
					break;
				//********** Torque CT PM CW ***********
				case (int)LVEms8960.LoadType.CTPrimeMoverCW:
					this.parameterType = LV8960Controller.ParameterType.Torque;
					this.torque = this.tqCTPrimeMoverCW;
					this.speed = 0;
					break;
				//********** Torque CT PM CCW ***********
				case (int)LVEms8960.LoadType.CTPrimeMoverCCW:
					this.parameterType = LV8960Controller.ParameterType.Torque;
					this.torque = this.tqCTPrimeMoverCCW;
					this.speed = 0;
					break;
				//********** Speed 4 Quadrants ***********
				case (int)LVEms8960.LoadType.Speed4Quad:
				case (int)LVEms8960.LoadType.FrictionBeltCompensation:
				case (int)LVEms8960.LoadType.FrictionCompensation:
					this.parameterType = LV8960Controller.ParameterType.Speed;
					this.speed = this.spSpeed4Quad;
					this.torque = 0;
					break;
				//********** MechanicalLoad ***********
				case (int)LVEms8960.LoadType.MechanicalLoad:
					// Only inertia is set; the speed setpoint for feedback loads is sum, which
					// Build8960Cmd sends instead of speed.
					this.parameterType = LV8960Controller.ParameterType.Speed;
					this.inertia = this.mlInertia;
					break;
				//********** SpeedSweep ***********
				case (int)LVEms8960.LoadType.SpeedSweep:
					switch (this.speedSweepStep)
					{
						// Init restamps initTime on each pass until started, so the sweep timing
						// counts from the first started refresh.
						case SpeedSweep.Init:
							this.initTime = System.DateTime.Now.Ticks;
							dataTableStep = 1;
							this.parameterType = LV8960Controller.ParameterType.Speed;
							this.speed = this.ssStartSpeed;
							this.torque = 0;
							if (powerBtnState == Power.Start)
							{
								speedSweepStep = SpeedSweep.Process;
							}
							data8960Receiver?.SetEndSweep(false);
							break;
						case SpeedSweep.Process:
							this.newTime = System.DateTime.Now.Ticks;
							double res = this.newTime - this.initTime;
							res = res / 10000000;
							this.parameterType = LV8960Controller.ParameterType.Speed;
							// The speed rises in ssStepNumber equal steps from the start speed to
							// the finish speed. A step begins after ssInitTime plus ssStepTime per
							// earlier step. Example: 0→1000 in 25 steps gives 40 rpm per step.
							this.speed = ((this.dataTableStep - 1) * (this.ssFinishSpeed - this.ssStartSpeed) / this.ssStepNumber) + this.ssStartSpeed;
							if (this.ssFinishSpeed > this.ssStartSpeed)
							{
								if (this.speed > this.ssFinishSpeed)
								{
									this.speed = this.ssFinishSpeed;
								}
							}
							else
							{
								if (this.speed < this.ssFinishSpeed)
								{
									this.speed = this.ssFinishSpeed;
								}
							}
							this.torque = 0;
							// A row is recorded when elapsed time passes the end of the current
							// step, then the next step begins. Example: with a 15 s hold and 5 s
							// steps, step 1 ends at 15 s and step 2 at 20 s.
							if (res > ssInitTime+ssStepTime * (this.dataTableStep-1))
							{
								if(iDataTableProxy != null && _8960RecordData == RaltaLia.Settings.YesNo.Yes)
								{
									iDataTableProxy.RecordData();
								}
								dataTableStep = dataTableStep + 1;
							}
							// The sweep stops ssInitTime + N·ssStepTime seconds after Init.
							// Example: 15 + 25·5 = 140 s.
							if (res >= ssInitTime+ssStepTime * (this.ssStepNumber))
							{
								this.speedSweepStep = SpeedSweep.Stop;
							}
							break;
						// Runs on every refresh while in Stop, so each frame built afterward
						// carries the Stop edge again, and the end-of-sweep flag is set each time.
						case SpeedSweep.Stop:
							this.newTime = System.DateTime.Now.Ticks;
							res = this.newTime - this.initTime;
							res = res / 10000000;
							this._8960Power = Power.Stop;
							data8960Receiver?.SetEndSweep(true);
							break;
					}
					break;
				//********** TorqueSweep ***********
				case (int)LVEms8960.LoadType.TorqueSweep:
					switch (this.torqueSweepStep)
					{
						case TorqueSweep.Init:
							this.initTime = System.DateTime.Now.Ticks;
							dataTableStep = 1;
							this.parameterType = LV8960Controller.ParameterType.Torque;
							this.torque = this.tsStartTorque;
							this.speed = 0;
							if (powerBtnState == Power.Start)
							{
								torqueSweepStep = TorqueSweep.Process;
							}
							data8960Receiver?.SetEndSweep(false);
							break;
						case TorqueSweep.Process:
							this.newTime = System.DateTime.Now.Ticks;
							double res = this.newTime - this.initTime;
							res = res / 10000000;
							this.parameterType = LV8960Controller.ParameterType.Torque;
							// The torque sweep has no initial delay; the step index comes straight
							// from elapsed time. It stops after N+1 step times.
							this.torque = ((int)(res / this.tsStepTime) * (this.tsFinishTorque - this.tsStartTorque) / this.tsStepNumber) + this.tsStartTorque;
							if (this.tsFinishTorque > this.tsStartTorque)
							{
								if (this.torque > this.tsFinishTorque)
								{
									this.torque = this.tsFinishTorque;
								}
							}
							else
							{
								if (this.torque < this.tsFinishTorque)
								{
									this.torque = this.tsFinishTorque;
								}
							}
							this.speed = 0;
							// Unlike the speed sweep, this records whenever a proxy is set,
							// whatever the record setting.
							if (res > this.tsStepTime * (this.dataTableStep))
							{
								if(iDataTableProxy != null)
								{
									iDataTableProxy.RecordData();
								}
								dataTableStep = dataTableStep + 1;
							}
							if (res >= this.tsStepTime * (this.tsStepNumber+1))
							{
								this.torqueSweepStep = TorqueSweep.Stop;
							}
							break;
						case TorqueSweep.Stop:
							this._8960Power = Power.Stop;
							data8960Receiver?.SetEndSweep(true);
							break;
					}
					break;
				//********** Emulator ***********
				case (int)LVEms8960.LoadType.Emulator:
					// Emulators only set inertia here; their torque comes from the feedback loop.
					switch (this._8960EmulatorType)
					{
						case LVEms8960.EmulatorType.FlyWheel:
						case LVEms8960.EmulatorType.Fan:
						case LVEms8960.EmulatorType.Grinder:
						case LVEms8960.EmulatorType.Conveyor:
						case LVEms8960.EmulatorType.Calender:
						case LVEms8960.EmulatorType.Crane:
						case LVEms8960.EmulatorType.UserDefined:
							this.parameterType = LV8960Controller.ParameterType.Speed;
							this.inertia = this.mlInertia;
							break;
						case LVEms8960.EmulatorType.WindTurbine:
							this.parameterType = LV8960Controller.ParameterType.Speed;
							this.inertia = this.wtInertia;
							break;
						case LVEms8960.EmulatorType.HydraulicTurbine:
							this.parameterType = LV8960Controller.ParameterType.Speed;
							this.inertia = this.htInertia;
							break;
						case LVEms8960.EmulatorType.Bicycle:
							this.parameterType = LV8960Controller.ParameterType.Speed;
							// Equivalent inertia ∝ m·d²/gear². Example: 90·700²/1000/18² ≈ 136.
							this.inertia = this.biMass * this.biWheelDiam * this.biWheelDiam / 1000 / this.biGearRatio / this.biGearRatio;
							break;
					}
					break;
				//********** Wind Turbine ***********
				case (int)LVEms8960.LoadType.WindTurbine:
					this.parameterType = LV8960Controller.ParameterType.Speed;
					this.inertia = this.wtInertia;
					break;
				//********** Hydraulic Turbine ***********
				case (int)LVEms8960.LoadType.HydraulicTurbine:
					this.parameterType = LV8960Controller.ParameterType.Speed;
					this.inertia = this.htInertia;
					break;
				//********** Bicycle ***********
				case (int)LVEms8960.LoadType.Bicycle:
					this.parameterType = LV8960Controller.ParameterType.Speed;
					// Example: 90 kg, 700 mm, gear 18 gives 90·490000/1000/324 ≈ 136.
					this.inertia = this.biMass * this.biWheelDiam * this.biWheelDiam / 1000 / this.biGearRatio / this.biGearRatio;
					break;
			}
		}
		#endregion

		#region Irradiance management
		/// <summary>
		/// Polls while the timer runs; nothing else is checked here.
		/// </summary>
		private void OnSolarPanelLoopTick(Object sender, EventArgs e)
		{
			this.Ask8960Irradiance();
		}

		/// <summary>
		/// Ticks that arrive while the source side is active do nothing.
		/// </summary>
		private void OnFirmwareLoopTick(Object sender, EventArgs e)
		{
			if (loadSwitch)
			{
				CalculForFeedbackLoop();
				Ask8960Speed();
			}
		}
		#endregion

		#region Get Speed
		/// <summary>
		/// Called from the 50 ms timer and from Refresh8960, so deltaT is measured between
		/// whichever calls come first.
		/// </summary>
		private void CalculForFeedbackLoop()
		{
			// initTimeFB of 0 marks the first step after a mode change or start/stop. That step
			// uses deltaT = 0, so the speed does not jump by the time since the last run.
			if (initTimeFB == 0)
			{
				this.newTimeFB = System.DateTime.Now.Ticks;
				this.deltaT = 0;
				this.initTimeFB = this.newTimeFB;
			}
			else
			{
				this.newTimeFB = System.DateTime.Now.Ticks;
				this.deltaT = this.newTimeFB - this.initTimeFB;
				this.initTimeFB = this.newTimeFB;
			}
			// Torque uses the last measured speed, inertia is then refreshed, and the speed
			// integration uses both.
			CalculTorqueFromSpeed();
			CalculInertia();
			CalculNewSpeed();
		}
		#endregion

		/// <summary>
		/// Stops itself, so the timer fires once per reconnection.
		/// </summary>
		private void OnDeconnexionTick(Object sender, EventArgs e)
		{
			timerDeconnection.Stop();
			reconnected = true;
		}

		#region Feedback loop peripheral
		/// <summary>
		/// Load types not listed leave instantTorque at its last value.
		/// </summary>
		private void CalculTorqueFromSpeed()
		{
			switch (this._8960LoadType)
			{
				//********** MechanicalLoad ***********
				case (int)LVEms8960.LoadType.MechanicalLoad:
					this.instantTorque = this.CalculMLTorqueFromSpeed(this.instantSpeed);
					break;
				//********** Emulator ***********
				case (int)LVEms8960.LoadType.Emulator:
					switch (this._8960EmulatorType)
					{
						case LVEms8960.EmulatorType.FlyWheel:
						case LVEms8960.EmulatorType.Fan:
						case LVEms8960.EmulatorType.Grinder:
						case LVEms8960.EmulatorType.Conveyor:
						case LVEms8960.EmulatorType.Calender:
						case LVEms8960.EmulatorType.Crane:
						case LVEms8960.EmulatorType.UserDefined:
							this.instantTorque = this.CalculMLTorqueFromSpeed(this.instantSpeed);
							break;
						case LVEms8960.EmulatorType.WindTurbine:
							this.ApplyPulleyRatioToWtSpeed();
							this.instantTorque = this.CalculWTTorqueFromSpeed(this.wtScaledSpeed);
							this.ApplyPulleyRatioToWtTorque();
							break;
						case LVEms8960.EmulatorType.HydraulicTurbine:
							// The vane is moved first so that the torque uses the new opening.
							this.CalculVanePosition();
							this.instantTorque = this.CalculHTTorqueFromSpeed(this.instantSpeed);
							break;
						case LVEms8960.EmulatorType.Bicycle:
							this.instantTorque = this.CalculBiTorqueFromSpeed(this.instantSpeed);
							break;
					}
					break;
				//********** Wind Turbine ***********
				case (int)LVEms8960.LoadType.WindTurbine:
					this.ApplyPulleyRatioToWtSpeed();
					this.instantTorque = this.CalculWTTorqueFromSpeed(this.wtScaledSpeed);
					this.ApplyPulleyRatioToWtTorque();
					break;
				//********** Hydraulic Turbine ***********
				case (int)LVEms8960.LoadType.HydraulicTurbine:
					this.CalculVanePosition();
					this.instantTorque = this.CalculHTTorqueFromSpeed(this.instantSpeed);
					break;
				//********** Bicycle ***********
				case (int)LVEms8960.LoadType.Bicycle:
					this.instantTorque = this.CalculBiTorqueFromSpeed(this.instantSpeed);
					break;
			}
		}

		/// <summary>
		/// Other turbine types keep the measured speed unscaled.
		/// </summary>
		private void ApplyPulleyRatioToWtSpeed()
		{
			this.wtScaledSpeed = this.instantSpeed;
			switch (wtType)
			{
				case LVEms8960.WindTurbineType.Typical:
					// Dividing by 1/ratio is the same as multiplying by pulleyRatio.
					this.wtScaledSpeed = this.instantSpeed / (1.0f/this.pulleyRatio);
					break;
				case LVEms8960.WindTurbineType.Typical2:
					// Geared types divide by wtGearRatio. Example: 1500 rpm with gear 5 gives 300.
					this.wtScaledSpeed = this.instantSpeed / (this.wtGearRatio);
					break;
				case LVEms8960.WindTurbineType.Typical3:
					this.wtScaledSpeed = this.instantSpeed / (this.wtGearRatio);
					break;
			}
		}

		/// <summary>
		/// Torque is scaled by the same factor as the speed, so the geared result returns to the
		/// motor side.
		/// </summary>
		private void ApplyPulleyRatioToWtTorque()
		{
			switch (wtType)
			{
				case LVEms8960.WindTurbineType.Typical:
					this.instantTorque = this.instantTorque / (1.0f/this.pulleyRatio);
					break;
				case LVEms8960.WindTurbineType.Typical2:
					this.instantTorque = this.instantTorque / (this.wtGearRatio);
					break;
				case LVEms8960.WindTurbineType.Typical3:
					this.instantTorque = this.instantTorque / (this.wtGearRatio);
					break;
			}
		}

		/// <summary>
		/// Other feedback loads use inertia unscaled.
		/// </summary>
		private void CalculInertia()
		{
			this.instantInertia = this.inertia;
			if (this._8960LoadType == (int)RaltaLia.GarmeTec.PrivoTia.LVEms8960.LoadType.WindTurbine ||
				(this._8960LoadType == (int)RaltaLia.GarmeTec.PrivoTia.LVEms8960.LoadType.Emulator && this._8960EmulatorType == RaltaLia.GarmeTec.PrivoTia.LVEms8960.EmulatorType.WindTurbine))
			{
				// Geared turbine types reflect inertia through wtGearRatio; the typical type uses
				// the pulley ratio.
				if (this.wtType == RaltaLia.GarmeTec.PrivoTia.LVEms8960.WindTurbineType.Typical2 || this.wtType == RaltaLia.GarmeTec.PrivoTia.LVEms8960.WindTurbineType.Typical3)
				{
					this.instantInertia = this.inertia / (this.wtGearRatio);
				}				
				else
				{
					this.instantInertia = this.inertia / (1.0f/this.pulleyRatio);
				}
			}
		}
		#endregion

		#region Windturbine utility
		private void CalculWindturbineParameter()
		{
			// sLimit is the speed past which the torque polynomial is replaced by its tangent line
			// m·s+b, which reaches zero at s = sLimit. For 5 m/s it is about 990.
			this.sLimit = (float)(118.85491f * this.wtWindSpeed / WT_RAY);
			this.m = this.CalculWTSlopeFromSpeed(this.sLimit);
			// b puts the line through zero torque at sLimit, with the polynomial's slope there.
			this.b = -(this.m * this.sLimit);
		}
		#endregion

		#region Hydraulic turbine utility
		private void CalculVanePosition()
		{
			// deltaT in ticks becomes seconds, times percent per second. Example: 50 ms at 20 %/s
			// adds 1.
			instantVanePosition = instantVanePosition + (this.deltaT / 10000000.0f) * htVaneSpeed;
			if (instantVanePosition < 0)
			{
				instantVanePosition = 0;
			}
			if (instantVanePosition > 100)
			{
				instantVanePosition = 100;
			}
		}

		/// <summary>
		/// Returns torque from speed s in rpm. It uses the current vane opening and the mains
		/// network reported by the receiver.
		/// </summary>
		private float CalculHTTorqueFromSpeed(float s)
		{
			double a = 0.0001728;
			double b = 0.01993;
			double c = 1.007198499707E-08;
			double d = 6.52310212066700E-06;
			double e = 0.0757935530880;
			double f = 0.446528009026700;

			// The vane position 0..100 % maps to an opening radius of 0..25. The ratio below
			// normalises the efficiency to its value at the full radius.
			double r = this.instantVanePosition * 25/100.0;
			double r2 = r*r;
			double r0 = 25.0f;
			double r02 = r0*r0;
			double gamma = 360.0f;
			double w = s;
			double w2 = s*s;
			double w3 = s*s*s;

			// The polynomial coefficients depend on the mains network. For other networks the
			// defaults set above are kept.
			LVEmsGlobal.ACNetwork network = this.data8960Receiver.ACNetwork;
			switch(network)
			{
				case LVEmsGlobal.ACNetwork.Net120_60:
				case LVEmsGlobal.ACNetwork.Net220_60:
					a = 0.0001728;
					b = 0.01993;
					c = 1.007198499707E-08;
					d = 6.52310212066700E-06;
					e = 0.0757935530880;
					f = 0.446528009026700;
					break;
				case LVEmsGlobal.ACNetwork.Net220_50:
				case LVEmsGlobal.ACNetwork.Net230_50:
				case LVEmsGlobal.ACNetwork.Net240_50:
					a = 0.0001728;
					b = 0.01993;
					c = 1.78220E-08;
					d = 1.064270e-005;
					e = 0.089898989;
					f = 0.935841238;
					break;
			}

			// Power is an opening-dependent efficiency, normalised to full opening and scaled by
			// gamma/100, times a cubic in speed, minus a loss proportional to speed.
			this.turbineP = (-a*r2 + b*r)/(-a*r02 + b*r0)*gamma/100.0*(-c*w3 + d*w2 + e*w + f) + (-0.6f*Math.PI*s/60);

			float res;
			// Below 20 rpm the power is divided by the speed at 20 rpm, so T = P/ω does not blow
			// up near standstill.
			if(s < 20)
			{
				res = (float)((turbineP*60)/(2.0f*Math.PI*20.0f));
			}
			else
			{
				res = (float)((turbineP*60)/(2.0f*Math.PI*s));
			}
			return res;
		}
		#endregion

		#region Wind turbine calcul torque
		private float CalculWTTorqueFromSpeed(float s)
		{
			// The polynomial uses |s|, while the tangent-line branch below uses the signed speed.
			float omega = Math.Abs(s);
			float torque = 0.0f;
			float r = WT_RAY;
			switch(wtType)
			{
				// original air torque algorithm
				case LVEms8960.WindTurbineType.Typical:
				case LVEms8960.WindTurbineType.Typical2:
				{
					r = WT_RAY;
					// Below sLimit the polynomial applies; zero wind yields zero torque instead of
					// dividing by zero.
					if (s < this.sLimit)
					{
						if (this.wtWindSpeed == 0)
						{
							torque = 0;
						}
						else
						{						
							torque = (float)(this.wtAirDensity*(A0*Math.Pow(r, 9)*Math.Pow(omega, 6)/Math.Pow(this.wtWindSpeed, 4) -
								A1*Math.Pow(r, 8)*Math.Pow(omega, 5)/Math.Pow(this.wtWindSpeed, 3) + 
								A2*Math.Pow(r, 7)*Math.Pow(omega, 4)/Math.Pow(this.wtWindSpeed, 2) -
								A3*Math.Pow(r, 6)*Math.Pow(omega, 3)/this.wtWindSpeed + 
								A4*Math.Pow(r, 5)*Math.Pow(omega, 2) +
								A5*Math.Pow(r, 4)*omega*this.wtWindSpeed +
								A6*Math.Pow(r, 3)*Math.Pow(this.wtWindSpeed, 2)));
						}
					}
					else
					{
						torque = this.m*s+this.b;
					}
				}
					break;
				// from torque passive algorithm
				case LVEms8960.WindTurbineType.Typical3:
				{
					// Torque = Cq·ρ·V²·r·πr²/2. Example: Cq 0.07, ρ 1.225, V 5 m/s and r 0.36 give
					// about 0.157.
					r = WT_RAY_PASSIVE;
					// The tip-speed ratio is λ = 2πr·n/(60·V·gear); VOLTAGE_LIMIT_LOW supplies the
					// 60 that converts rpm. Example: 0.36 m at 500 rpm and 5 m/s gives λ ≈ 3.77.
					float lambda = 2*(float)Math.PI*r*omega/(VOLTAGE_LIMIT_LOW*this.wtWindSpeed*this.wtGearRatio);
					float tempCq;
					// A negative ratio takes the first table value and a ratio above 16.2 gives
					// zero.
					if(lambda < 0)
					{
						tempCq = (float)0.006;
					}
					else if(lambda > 16.2)
					{
						tempCq = (float)0;
					}
					else
					{
						// Linear interpolation is done in a Cq table with a step of 0.2, so the
						// index is λ·5. The guard above keeps λ within the table at or below 16.2.
						tempCq = (Cq[(int)(lambda*5)+1,1] - Cq[(int)(lambda*5),1])*(lambda*5 - (float)((int)(lambda*5))) + Cq[(int)(lambda*5),1];
					}
					//torque = Cq*airDensity/2*Av*r*windSpeed2
					torque = tempCq*this.wtAirDensity*((float)Math.Pow(this.wtWindSpeed, 2))*r*(float)Math.PI*r*r/2;
				}
					break;
			}
			return torque;
		}

		/// <summary>
		/// Derivative of the torque polynomial with respect to speed; the constant A6 term drops
		/// out.
		/// </summary>
		private float CalculWTSlopeFromSpeed(float s)
		{
			float r = WT_RAY;
			float m;
			if (this.wtWindSpeed == 0)
			{
				m = 0;
			}
			else
			{
				m = (float)(this.wtAirDensity*(A0*Math.Pow(r, 9)*6*Math.Pow(s, 5)/Math.Pow(this.wtWindSpeed, 4) -
					A1*Math.Pow(r, 8)*5*Math.Pow(s, 4)/Math.Pow(this.wtWindSpeed, 3) + 
					A2*Math.Pow(r, 7)*4*Math.Pow(s, 3)/Math.Pow(this.wtWindSpeed, 2) -
					A3*Math.Pow(r, 6)*3*Math.Pow(s, 2)/this.wtWindSpeed + 
					A4*Math.Pow(r, 5)*2*s +
					A5*Math.Pow(r, 4)*this.wtWindSpeed));
			}
			return m;
		}
		#endregion

		#region Bicycle calcul torque
		/// <summary>Calculate the counter torque from the speed for bicycle</summary>
		/// <param name="s">speed</param>
		private float CalculBiTorqueFromSpeed(float s)
		{
			// Wheel ground speed in m/s: diameter is in mm, VOLTAGE_LIMIT_LOW is 60 for rpm to
			// rev/s, divided by the gear ratio, with π·d taken as the circumference.
			float wheelSpeed = ((float)Math.PI*s*this.biWheelDiam/1000/VOLTAGE_LIMIT_LOW/this.biGearRatio);
			float tr;
			if (wheelSpeed > 0)
			{
				// Rolling resistance always opposes the direction of motion.
				tr = -this.biCoeffRoll*this.biMass*9.81f;
			}
			else
			{
				tr = this.biCoeffRoll*this.biMass*9.81f;
			}
			float td;
			if (wheelSpeed > 0)
			{
				// Drag uses the wind-relative speed squared, with its sign following the wheel
				// direction.
				td = -this.biDrag*this.biAirDensity*this.biArea*(wheelSpeed+this.biWindSpeed)*(wheelSpeed+this.biWindSpeed)/2;
			}
			else
			{
				td = this.biDrag*this.biAirDensity*this.biArea*(wheelSpeed+this.biWindSpeed)*(wheelSpeed+this.biWindSpeed)/2;
			}
			// The road grade is in percent (SP_RP is 100).
			float tg = -this.biMass*9.81f*this.biRoadGrade/SP_RP;
			// The sum of forces times wheel radius in metres, divided by the gear ratio, gives
			// motor torque. Example at 4.07 m/s with the defaults: (-8.83 - 4.47)·0.7/36 ≈ -0.26.
			float tb = ((tr+td+tg)*this.biWheelDiam/1000/(2*this.biGearRatio));
			float th;
			// Example at 2000 rpm with 150 W: th ≈ 0.72, so the total is about 0.46.
			if (s == 0)
			{
				// At zero speed the rider torque P/ω is replaced by 1000 to avoid dividing by
				// zero.
				th = (float)1e3;
			}
			else
			{
				// Rider torque is P/ω, with 60/2π converting rpm.
				th = (this.biPowerRider*VOLTAGE_LIMIT_LOW/(2*(float)Math.PI*Math.Abs(s)));
			}
			return tb + th;
		}
		#endregion

		#region Mechanicalload calcul torque
		/// <summary>Calculate the counter torque from the speed for mechanical load</summary>
		/// <param name="s">speed</param>
		private float CalculMLTorqueFromSpeed(float s)
		{
			if(this.mlTNCurve != null)
			{
				// The default is the last point's torque, used when the speed lies beyond the
				// curve.
				float torque = mlTNCurve[mlTNCurve.GetLength(0)-1,1];
				for(int i=1;i<mlTNCurve.GetLength(0);i++)
				{
					// The speed is converted to percent of 3000 rpm (SP_RP is 100) and compared
					// with the curve X column. The curve is assumed to be sorted in ascending X.
					if(s/3000f*SP_RP < mlTNCurve[i,0])
					{
						// Linear interpolation between points i-1 and i. Speeds beyond the last
						// point keep the last point's torque.
						torque = (s/3000f*SP_RP-mlTNCurve[i,0])*(mlTNCurve[i,1]-mlTNCurve[i-1,1])/(mlTNCurve[i,0]-mlTNCurve[i-1,0])+mlTNCurve[i,1];
						break;
					}
				}
				// Curve torque is in percent of full scale 3, so 50 gives 1.5.
				torque = torque / SP_RP * 3f;
				return torque;
			}
			return 0.0f;
		}
		#endregion

		#region Solar panel
		#region Create Voltage from Solar Panel
		private void CreateSolarPanelVoltage()
		{
			for (int i = 0; i < NB_SOLAR_PANEL_POINTS; i++)
			{
				// The cell voltage sweeps 0..0.539 V across the 512 points. Example: i = 511 gives
				// ECell = 0.539.
				float ECell = SP_ECC1 * i / (NB_SOLAR_PANEL_POINTS - 1);
				// This fills ipv only as an intermediate value; CreateSolarPanelCurrent replaces
				// it.
				ipv[i] = SP_ISC - SP_I0 * ((float)Math.Exp(ECell / SP_VT) - 1) - ECell / SP_RP;
				// Cell current comes from the single-diode model. The string voltage is 18 cells
				// per module times speNbrInSeries, minus the series-resistance drop, and is
				// clamped at 0.
				vpv[i] = 18 * (ECell - SP_RS*ipv[i])*speNbrInSeries;
				// Example: at i = 0 the series drop makes the voltage negative, so the first point
				// is 0 V.
				if (vpv[i] < 0)
				{
					vpv[i] = 0;
				}
			}
		}
		#endregion

		#region Create Current from Solar Panel
		/// <summary>
		/// Must run after CreateSolarPanelVoltage, because it overwrites ipv, which the voltage
		/// curve was computed from.
		/// </summary>
		private void CreateSolarPanelCurrent()
		{
			float irr = speIrradiance;
			if (irr == 0)
			{
				irr = 0.001f;
			}
			for (int i = 0; i < NB_SOLAR_PANEL_POINTS; i++)
			{
				float ECell = SP_ECC1 * i / (NB_SOLAR_PANEL_POINTS - 1);
				// Lower irradiance shifts the diode term by 0.02·(1-irr) V. Zero irradiance is
				// replaced by 0.001 so the curve does not collapse entirely to zero.
				float exponent = (ECell + 0.02f * (1 - irr)) / SP_VT;
				exponent = (float)Math.Exp(exponent) - 1;
				// Negative currents near open circuit are clamped to 0 below.
				ipv[i] = (SP_ISC - (SP_I0 * exponent) - (ECell / SP_RP));
				// The current scales linearly with parallel strings and irradiance. Example: 30
				// strings at 1.0 give about 3.18 A at short circuit.
				ipv[i] = ipv[i] * speNbrInParallel * irr;
				if (ipv[i] < 0)
				{
					ipv[i] = 0;
				}
			}
		}
		#endregion
		#endregion

		#region Build Firmware Commands
		/// <summary>
		/// An unmatched polarity, battery or charger type falls through the break to the 99 code.
		/// </summary>
		private byte ConvertPowerSupplyTypeForFirmware(LVEms8960.PowerSupplyType value)
		{
			switch (value)
			{
				case LVEms8960.PowerSupplyType.DCVoltageSource:
					switch (_8960Polarity)
					{
						case LVEms8960.PolarityEnum.Bipolar:
							return(byte)LVEms8960.LVEms8960Commands.DCVoltageSourceBipolar;
						case LVEms8960.PolarityEnum.Positive:
							return(byte)LVEms8960.LVEms8960Commands.DCVoltageSourcePlus;
						case LVEms8960.PolarityEnum.Negative:
							return(byte)LVEms8960.LVEms8960Commands.DCVoltageSourceNeg;
					}
					break;
				case LVEms8960.PowerSupplyType.Voltage:
					return(byte)LVEms8960.LVEms8960Commands.DCVoltageSourceBipolar;
				case LVEms8960.PowerSupplyType.VoltagePlus:
					return(byte)LVEms8960.LVEms8960Commands.DCVoltageSourcePlus;
				case LVEms8960.PowerSupplyType.VoltageNeg:
					return(byte)LVEms8960.LVEms8960Commands.DCVoltageSourceNeg;
				case LVEms8960.PowerSupplyType.DCCurrentSource:
					switch (_8960Polarity)
					{
						case LVEms8960.PolarityEnum.Bipolar:
							return(byte)LVEms8960.LVEms8960Commands.DCCurrentSourceBipolar;
						case LVEms8960.PolarityEnum.Positive:
							return(byte)LVEms8960.LVEms8960Commands.DCCurrentSourcePlus;
						case LVEms8960.PolarityEnum.Negative:
							return(byte)LVEms8960.LVEms8960Commands.DCCurrentSourceNeg;
					}
					break;
				case LVEms8960.PowerSupplyType.Current:
					return(byte)LVEms8960.LVEms8960Commands.DCCurrentSourceBipolar;
				case LVEms8960.PowerSupplyType.CurrentPlus:
					return(byte)LVEms8960.LVEms8960Commands.DCCurrentSourcePlus;
				case LVEms8960.PowerSupplyType.CurrentNeg:
					return(byte)LVEms8960.LVEms8960Commands.DCCurrentSourceNeg;
				case LVEms8960.PowerSupplyType.ACPowerSource:
					return(byte)LVEms8960.LVEms8960Commands.ACPowerSource;
				case LVEms8960.PowerSupplyType.ACPowerSource50Hz:
					return(byte)LVEms8960.LVEms8960Commands.ACPowerSource50Hz;
				case LVEms8960.PowerSupplyType.ACPowerSource60Hz:
					return(byte)LVEms8960.LVEms8960Commands.ACPowerSource60Hz;
				case LVEms8960.PowerSupplyType.DCFixed200V:
					return(byte)LVEms8960.LVEms8960Commands.DCFixed200V;
				case LVEms8960.PowerSupplyType.BatteryChargers:
					switch (_8960BatteryType)
					{
						case LVEms8960.BatteryTypeEnum.LeadAcid:
							switch (_8960ChargerTypeLeadAcid)
							{
								case LVEms8960.ChargerTypeLeadAcidEnum.FloatLeadAcid:
									return(byte)LVEms8960.LVEms8960Commands.FloatLeadAcid;
								case LVEms8960.ChargerTypeLeadAcidEnum.FastLeadAcid:
									return(byte)LVEms8960.LVEms8960Commands.FastLeadAcid;
							}
							break;
						case LVEms8960.BatteryTypeEnum.NiMH:
							switch (_8960ChargerTypeNiMH)
							{
								case LVEms8960.ChargerTypeNiMHEnum.VoltageCutOff:
									return(byte)LVEms8960.LVEms8960Commands.VoltageCutOff;
								case LVEms8960.ChargerTypeNiMHEnum.TimedCharge:
									return(byte)LVEms8960.LVEms8960Commands.TimedCharge;
								case LVEms8960.ChargerTypeNiMHEnum.WithdVdt:
									return(byte)LVEms8960.LVEms8960Commands.WithdVdt;
								case LVEms8960.ChargerTypeNiMHEnum.WithdTdt:
									return(byte)LVEms8960.LVEms8960Commands.WithdTdt;
								case LVEms8960.ChargerTypeNiMHEnum.ThreeStepCharge:
									return(byte)LVEms8960.LVEms8960Commands.ThreeStepCharge;
							}
							break;
					}
					break;
				case LVEms8960.PowerSupplyType.FloatLeadAcid:
					return (byte)LVEms8960.LVEms8960Commands.FloatLeadAcid;
				case LVEms8960.PowerSupplyType.FastLeadAcid:
					return (byte)LVEms8960.LVEms8960Commands.FastLeadAcid;
				case LVEms8960.PowerSupplyType.VoltageCutOff:
					return (byte)LVEms8960.LVEms8960Commands.VoltageCutOff;
				case LVEms8960.PowerSupplyType.TimedCharge:
					return (byte)LVEms8960.LVEms8960Commands.TimedCharge;
				case LVEms8960.PowerSupplyType.WithdVdt:
					return (byte)LVEms8960.LVEms8960Commands.WithdVdt;
				case LVEms8960.PowerSupplyType.WithdTdt:
					return (byte)LVEms8960.LVEms8960Commands.WithdTdt;
				case LVEms8960.PowerSupplyType.ThreeStepCharge:
					return (byte)LVEms8960.LVEms8960Commands.ThreeStepCharge;
				case LVEms8960.PowerSupplyType.Discharger:
					return (byte)LVEms8960.LVEms8960Commands.Discharger;
				case LVEms8960.PowerSupplyType.Emulators:
					switch (_8960EmulatorTypePS)
					{
						case LVEms8960.EmulatorTypePSEnum.SolarPanel:
							return (byte)LVEms8960.LVEms8960Commands.SolarPanel;
					}
					break;
				case LVEms8960.PowerSupplyType.SolarPanel:
					return (byte)LVEms8960.LVEms8960Commands.SolarPanel;
			}
			// 99 signals that no firmware mode matched the selection.
			return 0x63;//99
		}

		/// <summary>
		/// Unmatched direction or emulator types return 99, as does any load type not listed.
		/// </summary>
		private byte ConvertLoadTypeForFirmware(LVEms8960.LoadType value)
		{
			switch (value)
			{
				case LVEms8960.LoadType.Brake:
				case LVEms8960.LoadType.Torque2Quad:
					return (byte)LVEms8960.LVEms8960Commands.Brake;
				case LVEms8960.LoadType.PrimeMoverCW:
					return (byte)LVEms8960.LVEms8960Commands.PrimeMoverCW;
				case LVEms8960.LoadType.PrimeMoverCCW:
					return (byte)LVEms8960.LVEms8960Commands.PrimeMoverCCW;
				case LVEms8960.LoadType.Speed:
					switch (_8960DirectionType)
					{
						case LVEms8960.DirectionType.Clockwise:
							return (byte)LVEms8960.LVEms8960Commands.SpeedCW;
						case LVEms8960.DirectionType.CounterClockwise:
							return (byte)LVEms8960.LVEms8960Commands.SpeedCCW;
						case LVEms8960.DirectionType.Bidirectional:
							return (byte)LVEms8960.LVEms8960Commands.SpeedBidirectional;
						default:
							return 0x63; //99
					}
				case LVEms8960.LoadType.CSPrimeMoverCW:
					return (byte)LVEms8960.LVEms8960Commands.SpeedCW;
				case LVEms8960.LoadType.CSPrimeMoverCCW:
					return (byte)LVEms8960.LVEms8960Commands.SpeedCCW;
				case LVEms8960.LoadType.Torque:
					switch (_8960DirectionType)
					{
						case LVEms8960.DirectionType.Clockwise:
							return (byte)LVEms8960.LVEms8960Commands.TorqueCW;
						case LVEms8960.DirectionType.CounterClockwise:
							return (byte)LVEms8960.LVEms8960Commands.TorqueCCW;
						case LVEms8960.DirectionType.Bidirectional:
							return (byte)LVEms8960.LVEms8960Commands.TorqueBidirectional;
						default:
							return 0x63; //99
					}
				case LVEms8960.LoadType.CTPrimeMoverCW:
					return (byte)LVEms8960.LVEms8960Commands.TorqueCW;
				case LVEms8960.LoadType.CTPrimeMoverCCW:
					return (byte)LVEms8960.LVEms8960Commands.TorqueCCW;
				case LVEms8960.LoadType.Speed4Quad:
					return (byte)LVEms8960.LVEms8960Commands.SpeedBidirectional;
				case LVEms8960.LoadType.MechanicalLoad:
					return (byte)LVEms8960.LVEms8960Commands.MechanicalLoad;
				case LVEms8960.LoadType.SpeedSweep:
					return (byte)LVEms8960.LVEms8960Commands.SpeedSweep;
				case LVEms8960.LoadType.TorqueSweep:
					return (byte)LVEms8960.LVEms8960Commands.TorqueSweep;
				case LVEms8960.LoadType.Emulator:
					switch (_8960EmulatorType)
					{
						case LVEms8960.EmulatorType.FlyWheel:
						case LVEms8960.EmulatorType.Fan:
						case LVEms8960.EmulatorType.Grinder:
						case LVEms8960.EmulatorType.Conveyor:
						case LVEms8960.EmulatorType.Calender:
						case LVEms8960.EmulatorType.Crane:
						case LVEms8960.EmulatorType.UserDefined:
							return (byte)LVEms8960.LVEms8960Commands.MechanicalLoad;
						case LVEms8960.EmulatorType.WindTurbine:
							return (byte)LVEms8960.LVEms8960Commands.WindTurbine;
						case LVEms8960.EmulatorType.HydraulicTurbine:
							return (byte)LVEms8960.LVEms8960Commands.HydraulicTurbine;
						case LVEms8960.EmulatorType.Bicycle:
							return (byte)LVEms8960.LVEms8960Commands.Bicycle;
						default:
							return 0x63; //99
					}
				case LVEms8960.LoadType.WindTurbine:
					return (byte)LVEms8960.LVEms8960Commands.WindTurbine;
				case LVEms8960.LoadType.HydraulicTurbine:
					return (byte)LVEms8960.LVEms8960Commands.HydraulicTurbine;
				case LVEms8960.LoadType.Bicycle:
					return (byte)LVEms8960.LVEms8960Commands.Bicycle;
				case LVEms8960.LoadType.FrictionBeltCompensation:
					return (byte)LVEms8960.LVEms8960Commands.FrictionBeltCompensation;
				case LVEms8960.LoadType.FrictionCompensation:
					return (byte)LVEms8960.LVEms8960Commands.FrictionCompensation;
				case LVEms8960.LoadType.InertiaCalibration:
					return (byte)LVEms8960.LVEms8960Commands.InertiaCalibration;
				case LVEms8960.LoadType.TorqueCalibration:
					return (byte)LVEms8960.LVEms8960Commands.TorqueCalibration;
				case LVEms8960.LoadType.SpeedCalibration:
					return (byte)LVEms8960.LVEms8960Commands.SpeedCalibration;
				default:
					return 0x63; //99
			}
		}

		/// <summary>
		/// Frame layout: byte 0 side, byte 1 mode code, byte 2 control mode, byte 3 power edge,
		/// bytes 4..7 and 8..11 big-endian setpoints, and bytes 12..15 mode-specific.
		/// </summary>
		private byte[] Build8960Cmd()
		{
			byte[] cmd = new byte[16];
			if (this.loadSwitch)
			{
				// 0 selects load and 1 selects source.
				cmd[0] = 0x00;
			}
			else
			{
				cmd[0] = 0x01;
			}
			if (this.loadSwitch)
			{
				// The firmware receives the translated code, not the enum value.
				cmd[1] = this.ConvertLoadTypeForFirmware((LVEms8960.LoadType)_8960LoadType);
			}
			else
			{
				cmd[1] = this.ConvertPowerSupplyTypeForFirmware((LVEms8960.PowerSupplyType)_8960PowerSupplyType);
			}
			cmd[2] = (byte)this._8960ControlMode;
			cmd[3] = (byte)this._8960Power;
			// Start and Stop are sent only once. Every later frame carries NoChange until
			// Set8960OpStatus or StartInFirmware sets a new state, so rebuilding a command must
			// not resend the power edge.
			this._8960Power = Power.NoChange;
			int intValue;
			if (this.loadSwitch)
			{
				if(_8960LoadType == (int)LVEms8960.LoadType.MechanicalLoad 
					|| _8960LoadType == (int)LVEms8960.LoadType.Emulator
					|| _8960LoadType == (int)LVEms8960.LoadType.WindTurbine
					|| _8960LoadType == (int)LVEms8960.LoadType.HydraulicTurbine
					|| _8960LoadType == (int)LVEms8960.LoadType.Bicycle)
				{
					// For feedback-loop loads the speed setpoint is the integrated simulated speed
					// `sum`, rounded half up. Because of the cast, negative values truncate toward
					// zero instead of rounding down.
					intValue = (int)((sum + 0.5f));
				}
				else
				{
					// The motor shaft speed is the load speed divided by the pulley ratio.
					// Example: 1000 rpm with a ratio of 2 is sent as 500.
					intValue = (int)Math.Round(this.speed / pulleyRatio);
				}

				// Big-endian two's complement. Example: -1000 with ratio -1 is sent as FF FF FC
				// 18.
				cmd[4] = (byte)((intValue & 0xff000000) >> 24);
				cmd[5] = (byte)((intValue & 0xff0000) >> 16);
				cmd[6] = (byte)((intValue & 0xff00) >> 8);
				cmd[7] = (byte)((intValue & 0xff));

				// For the Speed load type bytes 8..11 hold the nominal torque in thousandths,
				// negated for CCW.
				if (_8960LoadType == (int)LVEms8960.LoadType.Speed)
				{
					if (this._8960DirectionType == LVEms8960.DirectionType.CounterClockwise)
					{
						intValue = (int)(-(this.nominalTorque*1000));
					}
					else
					{
						intValue = (int)(this.nominalTorque*1000.0f);
					}
				}
				else
				{
					float negativeFact = 1.0f;
					// On the A4 form factor, a brake with pulley index 0 (ratio -1) would already
					// be sign-flipped by the ratio, so this flips it back.
					if(data8960Receiver != null && data8960Receiver.FormFactor == LVEmsGlobal.FormFactor.A4 &&
						_8960LoadType == (int)LVEms8960.LoadType.Brake &&
						pRatioIndex == 0)
					{
						negativeFact = -1.0f;
					}
					// Torque is sent in milli-units, scaled by the ratio. Example: 1.5 with a
					// ratio of 2 gives 3000.
					intValue = (int)Math.Round(this.torque*pulleyRatio*negativeFact*1000.0f);
				}

				cmd[8] = (byte)((intValue & 0xff000000) >> 24);
				cmd[9] = (byte)((intValue & 0xff0000) >> 16);
				cmd[10] = (byte)((intValue & 0xff00) >> 8);
				cmd[11] = (byte)((intValue & 0xff));

				// Bytes 12..14 carry ratio index, droop switch and droop; byte 15 stays 0.
				cmd[12] = (byte)this.pRatioIndex;
				cmd[13] = (byte)(speedDroop == SpeedDroopType.On ? 1 : 0);
				// Droop is sent in tenths, so 2.5 becomes 25. Anything above 25.5 wraps around
				// when cast to a byte.
				cmd[14] = (byte)(droop*10);
			}
			else
			{
				// Voltage is sent in units of 1/100 (SP_RP is 100). Example: 13.8 becomes 1380,
				// and -150 becomes -15000, packed in two's complement.
				intValue = (int)Math.Round(this.voltage*SP_RP);
				cmd[4] = (byte)((intValue & 0xff000000) >> 24);
				cmd[5] = (byte)((intValue & 0xff0000) >> 16);
				cmd[6] = (byte)((intValue & 0xff00) >> 8);
				cmd[7] = (byte)((intValue & 0xff));
				// Current in thousandths. Example: 0.69 A becomes 690.
				intValue = (int)Math.Round(this.current*1000.0f);
				cmd[8] = (byte)((intValue & 0xff000000) >> 24);
				cmd[9] = (byte)((intValue & 0xff0000) >> 16);
				cmd[10] = (byte)((intValue & 0xff00) >> 8);
				cmd[11] = (byte)((intValue & 0xff));
				// Only AC modes use bytes 12..15 for frequency and offset.
				if (this._8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.ACPowerSource || 
					this._8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.ACPowerSource50Hz || 
					this._8960PowerSupplyType ==(int)LVEms8960.PowerSupplyType.ACPowerSource60Hz)
				{
					// Only the low 16 bits of frequency and offset are sent. A negative offset
					// such as -1000 is sent as 0xFC18.
					intValue = (int)(frequency+0.5f);
					// Frequency is rounded half up. Example: 50 becomes 0x00, 0x32.
					cmd[12] = (byte)((intValue & 0xff00) >> 8);
					cmd[13] = (byte)((intValue & 0xff));
					intValue = offset;
					cmd[14] = (byte)((intValue & 0xff00) >> 8);
					cmd[15] = (byte)((intValue & 0xff));
				}
				else
				{
					// For DC and charger modes, byte 12 tells the firmware whether voltage or
					// current is the regulated quantity.
					cmd[12] = (byte)this.parameterType;//type of parameter
				}
			}
			return cmd;
		}
		#endregion

		#region Firmware commands to send
		/// <summary>
		/// Builds a 2048-byte table: 512 voltage points, then 512 current points, two big-endian
		/// bytes each.
		/// </summary>
		private bool SetLookupSolarPanel()
		{
			byte[] lookup = new byte[2 * LOOKUP_FRICTION_8960_SIZE];
			int i, val;
			for (i = 0; i < 512; i++)
			{
				// Each panel voltage is mapped onto a 12-bit DAC range centred at zero. Example: 0
				// V gives about 2047.5 - 2048, which is 0 after the +0.5 truncation, and about
				// 154.6 V gives +2047.
				val = (int)(((vpv[i] - (-154.70592f)) / 309.3363f) * 4095.0f + 0.5f) - 2048;
				// Negative values are stored in two's complement. Example: -1 becomes 0xFF, 0xFF.
				lookup[i * 2] = (byte)((val >> 8) & 0xff);
				lookup[i * 2 + 1] = (byte)(val & 0xff);
			}
			for (i = 0; i < 512; i++)
			{
				// The current uses the same 12-bit signed mapping over about ±8.6 A. The current
				// half starts at byte 1024, after the 512 two-byte voltage points.
				val = (int)(((ipv[i] - (-8.6021f)) / 17.2f) * 4095.0f + 0.5f) - 2048;
				lookup[LOOKUP_FRICTION_8960_SIZE + i * 2] = (byte)((val >> 8) & 0xff);
				lookup[LOOKUP_FRICTION_8960_SIZE + i * 2 + 1] = (byte)(val & 0xff);
			}
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SetLookup8960;
			cmd.command = lookup;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			// Replace is used so that a newer table supersedes one still queued, rather than
			// queuing every irradiance change.
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Replace);
		}

		private bool SetLookup8960()
		{
			// This buffer is 1024 bytes, which is exactly 512 entries of 2 bytes.
			byte[] lookup = new byte[LOOKUP_FRICTION_8960_SIZE];
			int i, val;
			for (i = 0; i < 512; i++)
			{
				// Gains are scaled by 8192. Example: 0.25 becomes 2048, sent as 0x08, 0x00.
				val = (int)(this.lookup[i] * 8192);
				lookup[i * 2] = (byte)((val >> 8) & 0xff);
				lookup[i * 2 + 1] = (byte)(val & 0xff);
			}
			LVEmsCommand cmd = new LVEmsCommand();
			cmd.name = LVEmsGlobal.Commands.SetLookup8960;
			cmd.command = lookup;
			cmd.length = 0;
			cmd.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.Always);
		}

		/// <summary>
		/// The frame is built when queued, so it carries the setpoints of this refresh.
		/// </summary>
		bool Ask8960data()
		{//called in Refresh8960()
			LVEmsCommand cmd = this.Get8960CmdAskData();
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
		}

		bool Ask8960Switch()
		{
			LVEmsCommand cmd = this.Get8960CmdSwitch();
			return this.data8960Receiver.AddCommand8960(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
		}

		bool Ask8960Irradiance()
		{
			// A full settings frame is sent with no reply awaited; building it consumes the power
			// edge.
			byte[] cmd = this.Build8960Cmd();
			LVEmsCommand cmd2 = new LVEmsCommand();
			cmd2.name = LVEmsGlobal.Commands.Ask8960Irradiance;
			cmd2.command = cmd;
			cmd2.length = 0;
			cmd2.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd2, LVEmsGlobal.PoolAdding.IfNotAdded);
		}

		bool Ask8960Speed()
		{
			// Carries the freshly integrated sum as the speed setpoint and waits for the 26-byte
			// reply that ConvertData decodes.
			byte[] cmd = this.Build8960Cmd();
			LVEmsCommand cmd2 = new LVEmsCommand();
			cmd2.name = LVEmsGlobal.Commands.Ask8960Speed;
			cmd2.command = cmd;
			cmd2.length = 26;
			cmd2.module = LVEmsGlobal.Module.Module8960;
			return this.data8960Receiver.AddCommand8960(cmd2, LVEmsGlobal.PoolAdding.IfNotAdded);
		}
		#endregion

		private void CalculNewSpeed()
		{
			// This integrates J·dω/dt = T - Tgen. deltaT is in 100 ns ticks, and 60/2π converts
			// rad/s to rpm. Example: a net 0.1 over J = 0.01 for 50 ms adds about 4.8 rpm.
			float deltaSpeed = (float)(((instantTorque - tGen) / instantInertia) * deltaT / 10000000.0f * 60.0f / 2.0f / Math.PI);
			// The default range is 0..3000 for any load type not listed below.
			float min = 0.0f;
			float max = 3000f;
			switch (_8960LoadType)
			{
				case (int)LVEms8960.LoadType.MechanicalLoad:
					// Mechanical loads may run in reverse down to -3000.
					min = -3000f;
					break;
				case (int)LVEms8960.LoadType.Emulator:
					switch (_8960EmulatorType)
					{
						case LVEms8960.EmulatorType.FlyWheel:
						case LVEms8960.EmulatorType.Fan:
						case LVEms8960.EmulatorType.Grinder:
						case LVEms8960.EmulatorType.Conveyor:
						case LVEms8960.EmulatorType.Calender:
						case LVEms8960.EmulatorType.Crane:
						case LVEms8960.EmulatorType.UserDefined:
							min = -3000f;
							break;
						case LVEms8960.EmulatorType.WindTurbine:
						case LVEms8960.EmulatorType.HydraulicTurbine:
						case LVEms8960.EmulatorType.Bicycle:
							min = 0;
							break;
					}
					break;
				case (int)LVEms8960.LoadType.WindTurbine:
				case (int)LVEms8960.LoadType.HydraulicTurbine:
					min = 0;
					break;
				case (int)LVEms8960.LoadType.Bicycle:
					min = 0;
					break;
			}
			if(_8960LoadType == (int)LVEms8960.LoadType.Bicycle ||
				(_8960LoadType == (int)LVEms8960.LoadType.Emulator && _8960EmulatorType == LVEms8960.EmulatorType.Bicycle))
			{
				// Bicycle acceleration is capped at 500 rpm per step. At zero speed the rider
				// torque term is 1000, and without the cap the speed would jump.
				if(deltaSpeed > 500.0f)
				{
					deltaSpeed = 500.0f;
				}
			}
			// Only feedback loads integrate; for other types sum stays as it is.
			switch (_8960LoadType)
			{
				case (int)LVEms8960.LoadType.MechanicalLoad:
				case (int)LVEms8960.LoadType.Emulator:
				case (int)LVEms8960.LoadType.WindTurbine:
				case (int)LVEms8960.LoadType.HydraulicTurbine:
				case (int)LVEms8960.LoadType.Bicycle:
					// The simulated speed is clamped to -3000..3000 for mechanical loads and to
					// 0..3000 for turbines and the bicycle, so it never reverses.
					sum += deltaSpeed;

					if (sum > max)
					{
						sum = max;
					}
					else if (sum < min)
					{
						sum = min;
					}
					break;
			}
		}


	#endregion

	#region Utilitaries
		/// <summary>
		/// Called from several setters and StartInFirmware; the timer runs only for solar emulation
		/// on the source side in CommandInput mode, and is stopped otherwise.
		/// </summary>
		void UpdateTimerIrradiance()
		{
			bool stateIrr = false;
			if (!loadSwitch)
			{
				if (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SolarPanel || 
					(_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.Emulators && 
						_8960EmulatorTypePS == LVEms8960.EmulatorTypePSEnum.SolarPanel))
				{
					// The irradiance poll runs only for solar emulation in emulation mode with the
					// source side selected.
					if (_8960ControlMode == (int)KnobControl.CommandInput)
					{
						stateIrr = true;
					}
				}
			}
			if (stateIrr)
			{
				// The interval is reset before each start to the 1 s poll rate.
				timerSolarPanel.Interval = 1000;
				timerSolarPanel.Start();
			}
			else
			{
                timerSolarPanel.Stop();
            }
		}

        void ResetMeanCalcul()
        {
			// Published means are kept, so the previous values stay readable until the next window
			// completes.
			cntLiveVoltage = 0;
			iterationForMean = 0;
			sumVoltage = 0f;
			sumCurrent = 0f;
			sumTemperature = 0f;
		}
		#endregion
	}//eoc
}//eon
