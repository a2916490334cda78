/*
 * Drives one 8960 unit in either source mode or load mode, chosen by loadSwitch. Public setters
 * store the user's settings and clamp them to the device limits. CalculSourceParameter or
 * CalculLoadParameter turns those settings into setpoints, and the charger, discharger and sweep
 * state machines advance one step each time they run from Refresh8960 or StartInFirmware.
 * Build8960Cmd packs the setpoints into a 16-byte frame, and every command goes onto the
 * LV8960Receiver queue rather than straight to the device. Replies come back through ConvertData,
 * which decodes a 26-byte frame and updates the live readings and the running means that the state
 * machines test. Three timers run alongside: a 50 ms loop that integrates the emulated shaft
 * speed, a 1 s irradiance poll and a 20 s reconnection delay.
 */
using System;
using L8540;
using System.Diagnostics;
using System.Threading;
using System.IO;

using System.Timers;

using RaltaLia.GarmeTec.PrivoTia;
using static RaltaLia.GarmeTec.PrivoTia.LVEms8960;
using static RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal;
using RaltaLia.DataAcquisition;
using RaltaLia.Instruments;
using RaltaLia.Settings;

using System.Reflection;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// The constructor assigns the base class's instrument and dataReceiver through the class name,
    /// so those fields are static. Building any controller sets them for every instance of
    /// LVEmsInstrumentController.
    /// </summary>
    public class LV8960Controller : LVEmsInstrumentController
    {
        /// <summary>
        /// The speed and torque sweeps call RecordData on this once per step. When it is null, the
        /// sweeps still run their steps but record nothing.
        /// </summary>
        private IDataTableProxy iDataTableProxy;
        /// <summary>
        /// Log file that the Quad dV/dt charger appends to, and only when modeLVDAC is Standalone.
        /// AppendStandaloneLog ignores I/O and permission errors on it.
        /// </summary>
        private string path = @"N:\Operator\MyTest.txt";

        // 8960 var
        private int _8960ControlMode;
        /// <summary>
        /// Holds an LVEms8960.PowerSupplyType as an int. It selects the source setpoints while
        /// loadSwitch is false, and ConvertPowerSupplyTypeForFirmware turns it into the code sent
        /// in byte 1.
        /// </summary>
        private int _8960PowerSupplyType;
        /// <summary>
        /// Holds an LVEms8960.LoadType as an int. It selects the load setpoints while loadSwitch is
        /// true, and it also decides which load types are driven by the speed integrator instead of
        /// a direct speed.
        /// </summary>
        private int _8960LoadType;
        private DirectionType _8960DirectionType;
        private EmulatorType _8960EmulatorType;
        private PolarityEnum _8960Polarity;

        private BatteryTypeEnum          _8960BatteryType;
        private EmulatorTypePSEnum       _8960EmulatorTypePS;
        private ChargerTypeLeadAcidEnum  _8960ChargerTypeLeadAcid;
        private ChargerTypeNiMHEnum      _8960ChargerTypeNiMH;
        private YesNo _8960RecordData;

        /// <summary>
        /// ConvertData uses this to choose between lutT1 and lutT2 when it converts the raw reading
        /// into liveTemperature.
        /// </summary>
        private ThermistorType _8960ThermistorType = ThermistorType.Type1;
        private float _8960OverHeat = 200; // 200°C

        /// <summary>
        /// One-shot power request written into frame byte 3. Build8960Cmd sets it back to NotSet
        /// after every frame it builds. The sweeps set it to Off to end themselves.
        /// </summary>
        private Power _8960Power;
        /// <summary>
        /// Lasting power state set by Set8960OpStatus. Most charger methods and the discharger act
        /// only while it is On, and Update8960OpStatus copies it back into the one-shot request.
        /// </summary>
        private Power powerBtnState;

        /// <summary>
        /// Signed ratio between the machine side and the device side. Speeds read from the device
        /// are multiplied by it, speed setpoints are divided by it, and torques are scaled the
        /// other way round. A ratio of −1 flips the direction without scaling.
        /// </summary>
        private float pulleyRatio = 1;
        /// <summary>
        /// The raw index passed to Set8960PulleyRatio. It is sent unchanged as frame byte 12 in
        /// load mode, and the Quad MotorQ1 torque path tests it for 0.
        /// </summary>
        private int pRatioIndex;
        private float voltageValue;
        private float voltagePlusValue;
        private float voltageNegValue;
        private float currentValue;
        private float currentPlusValue;
        private float currentNegValue;
        private float acSourceVoltageValue;
        private int acSourceOffsetValue;
        private int acSourceFrequencyValue;
        private float ac50VoltageValue;
        private float ac60VoltageValue;

        private SpeShadingEnum speShading;
        private double speCosTeta;
        private float speIrradiance = 1;
        /// <summary>
        /// The series count multiplies the table voltages and the parallel count multiplies the
        /// table currents in CreateSolarPanelTables. The defaults are 6 and 30.
        /// </summary>
        private float speNbrInSeries = 6;
        private float speNbrInParallel = 30;
        private PanelCtrlEnum spePanelCtrl = PanelCtrlEnum.Normal;

        private float tqTorque2Quad;

        private float spPrimeMover;
        private SpeedDroopType speedDroop;
        private float droop;
        private float nominalTorque;
        private float spPrimeMoverCW;
        private float spPrimeMoverCCW;
        private float spCSPrimeMoverCW;
        private float spCSPrimeMoverCCW;
        private float spSpeed4Quad;

        private float tqPrimeMover;
        private float tqCTPrimeMoverCW;
        private float tqCTPrimeMoverCCW;

        private float mlInertia = 0.01f;
        /// <summary>
        /// Rows of (speed as a percentage of 3000 rpm, torque as a percentage of 3 N·m) read by
        /// CalculMLTorqueFromSpeed. The search returns the first row whose speed is above the
        /// query, so the rows need to be in rising speed order.
        /// </summary>
        private float[,] mlTNCurve;

        private float ssStartSpeed;
        private float ssFinishSpeed = 1000;
        private float ssStepNumber = 25;
        /// <summary>
        /// Seconds each speed-sweep step is held. ssInitTime adds a settling time before the first
        /// step is recorded.
        /// </summary>
        private float ssStepTime = 5;
        private float ssInitTime = 15;

        private float tsStartTorque;
        private float tsFinishTorque = 3;
        private float tsStepNumber = 25;
        private float tsStepTime = 5;

        /// <summary>
        /// Wind speed in m/s for the turbine model. The setter also recomputes sLimit and the
        /// straight-line tail used above it. In control mode 2, ConvertData overwrites this value
        /// from each frame.
        /// </summary>
        private float wtWindSpeed = 5;
        private float wtAirDensity = 1.225f;
        private float wtPitch;
        private WindTurbineType wtType;
        /// <summary>
        /// Turbine inertia before reflection. CalculInertia scales it by |pulleyRatio| or divides
        /// it by wtGearRatio, depending on wtType.
        /// </summary>
        private float wtInertia = 0.02831f;
        private float wtGearRatio = 1;

        private HydraulicTurbineType htType;
        /// <summary>
        /// Sets the span of the vane-speed decode in ConvertData, where a 12-bit reading covers
        /// −htVaneSpeedMax to +htVaneSpeedMax.
        /// </summary>
        private float htVaneSpeedMax = 100;
        private float htVaneSpeed;
        private float htInertia = 0.3f;

        private float biMass = 90;
        /// <summary>
        /// Wheel diameter in millimetres. Every use divides it by 1000 to get metres.
        /// </summary>
        private float biWheelDiam = 700;
        private float biCoeffRoll = 0.01f;
        private float biGearRatio = 18;
        private float biArea = 0.5f;
        private float biDrag = 0.88f;
        private float biAirDensity = 1.225f;
        private float biWindSpeed;
        /// <summary>
        /// Road grade in percent. CalculBiTorqueFromSpeed turns it into a slope force of
        /// mass·g·grade/100.
        /// </summary>
        private float biRoadGrade;
        /// <summary>
        /// Rider power in watts. It becomes a torque that falls as the speed rises, P·60/(2π·n).
        /// </summary>
        private float biPowerRider = 150;

        /// <summary>
        /// One step field per charger, discharger and sweep state machine. StartInFirmware puts the
        /// selected one back to Init, and each call of the matching Calcul method may move it
        /// forward one step.
        /// </summary>
        private FloatLeadAcidState floatStep;
        private TimedCharge timedChargeStep;
        private WithdVdt dVdtStep;
        private WithdTdt dTdtStep;
        private ThreeStepCharge threeStepChargeStep;
        private ChargeStep chargeStep;
        private FastLeadAcidState flaStep = FastLeadAcidState.Step0;
        private WithVoltageCutoff cutOffStep = WithVoltageCutoff.Step0;
        private DischargeStep dischargeStep;
        private SpeedSweep speedSweepStep;
        private TorqueSweep torqueSweepStep;
        /// <summary>
        /// Execution mode given by SetLVDACMode. Only Standalone turns on the dV/dt log lines and
        /// beeps.
        /// </summary>
        private LVApp.ExecutingMode modeLVDAC;

        /// <summary>
        /// Clamp used by every voltage setter. It is also the compliance voltage sent while a
        /// current setpoint is active.
        /// </summary>
        private const float VOLTAGE_LIMIT = 150;
        private const float VOLTAGE_LIMIT_LOW = 60;
        /// <summary>
        /// Clamp used by every current setter. It is also the compliance current sent while a
        /// voltage setpoint is active.
        /// </summary>
        private const float CURRENT_LIMIT = 5;
        /// <summary>
        /// Bounds for the programmable AC source: the offset is held within ±1000 and the frequency
        /// within 10–100.
        /// </summary>
        private const int OFFSET_LIMIT = 1000;
        private const int FREQUENCY_LIMIT_MIN = 10;
        private const int FREQUENCY_LIMIT_MAX = 100;
        /// <summary>
        /// Limits on the device side of the pulley. Speed setters allow ±2500·|pulleyRatio| rpm and
        /// torque setters allow ±3/|pulleyRatio| N·m, both evaluated when the setter runs.
        /// </summary>
        private const int SPEED_LIMIT = 2500;
        private const int TORQUE_LIMIT = 3;
        /// <summary>
        /// In the NiMH chargers, a liveTemperature at or below this raises the thermistor error and
        /// can end the charge through the TMIN stop.
        /// </summary>
        private const float TEMP_MIN = 19.13f;
        private const int NB_SOLAR_PANEL_POINTS = 512;
        /// <summary>
        /// Constants of the single-diode cell model in CreateSolarPanelTables. The current is ISC
        /// minus the diode term I0·(e^(V/VT) − 1) minus the shunt term V/RP, and RS drops part of
        /// the voltage. The 512-point voltage sweep ends at SP_ECC1.
        /// </summary>
        private const float SP_ECC1 = 0.539f;
        private const float SP_ISC = 0.106f;
        private const float SP_VT = 0.0257f;
        private const float SP_I0 = 8.295e-11f;
        private const float SP_RP = 100f;
        private const float SP_RS = 0.35f;
        /// <summary>
        /// Point counts: 512 for the solar and generic lookups and 1024 for each friction table.
        /// SetLookupSolarPanel also uses LOOKUP_FRICTION_8960_SIZE as the byte offset where the
        /// current half starts.
        /// </summary>
        private const int LOOKUP_8960_SIZE = 512;
        private const int LOOKUP_FRICTION_8960_SIZE = 1024;
        private const int NB_ITERATION_FOR_MEAN = 180;
        /// <summary>
        /// Rotor radii in metres for the wind torque formulas. WT_RAY_PASSIVE is used for the
        /// passive turbine and WT_RAY for the others. WT_RAY also sets sLimit and the bearing-loss
        /// term of the hydraulic model.
        /// </summary>
        private const float WT_RAY = 0.6f;
        private const float WT_RAY_PASSIVE = 0.36f;

        /// <summary>
        /// Source-mode setpoints written by CalculSourceParameter and the charger methods, then
        /// packed by Build8960Cmd. A step that does not assign one of them leaves its previous
        /// value in the next frame.
        /// </summary>
        private float voltage;
        private float current;
        private float frequency;
        private int offset;

        /// <summary>
        /// Load-mode setpoints. speed and torque are sent for the direct modes. inertia is the
        /// unreflected value that CalculInertia starts from for the emulated-inertia modes.
        /// </summary>
        private float torque;
        private float speed;
        private float inertia;
        /// <summary>
        /// Reflected inertia, used as the divisor in CalculNewSpeed. It is recomputed from inertia
        /// on every feedback step.
        /// </summary>
        private float instantInertia = 1;
        /// <summary>
        /// Shaft speed decoded from frame bytes 22–23. CalculTorqueFromSpeed then rescales it in
        /// place before the torque model reads it.
        /// </summary>
        private float instantSpeed;
        private float instantTorque;
        /// <summary>
        /// Integrated speed setpoint in rpm for the emulated-inertia load types. Build8960Cmd sends
        /// it instead of speed, and Set8960OpStatus resets it to 0.
        /// </summary>
        private float sum;

        /// <summary>
        /// Latest decoded readings. In source mode liveVoltage and liveCurrent come from the frame,
        /// and in load mode liveSpeed and liveTorque do. liveTemperature is updated in both modes.
        /// </summary>
        private float liveVoltage;
        private float liveCurrent;
        private float liveTemperature;
        private float liveTorque;
        private float liveSpeed;
        /// <summary>
        /// Generator torque in N·m from frame bytes 24–25. CalculNewSpeed subtracts it from the
        /// model torque.
        /// </summary>
        private float tGen;

        // Timer for firmware loop
        private System.Timers.Timer timerFirmwareLoop;
        /// <summary>
        /// Tick stamps in 100 ns units for the charger and sweep timing. The FB pair belongs to the
        /// feedback loop, where an initTimeFB of 0 means the next step has no previous time.
        /// </summary>
        private long initTime;
        private long newTime;
        private long initTimeFB;
        private long newTimeFB;
        /// <summary>
        /// Ticks since the previous feedback step. CalculNewSpeed and CalculVanePosition divide it
        /// by 10⁷ to get seconds.
        /// </summary>
        private long deltaT;
        
        // Timer for solar panel
        private System.Timers.Timer timerSolarPanel;
        private float lastTemperature;

        /// <summary>
        /// Highest mean voltage seen by the non-Quad dV/dt charger. Its Init step resets it to 0.
        /// </summary>
        private float maxVoltage;

        /// <summary>
        /// Published means and the running sums behind them. The sums may be weighted, so
        /// iterationForMean counts weight, not frames.
        /// </summary>
        private float meanTemperature;
        private float sumTemperature;
        private int nbIteration;
        private float lastMeanTemperature;
        /// <summary>
        /// Peak reference for the Quad dV/dt test. Only rises are stored into it, and the dV/dt
        /// Init step sets it back to 0.
        /// </summary>
        private float lastmeanVoltageFordVdtNimhCharger;

        private int cntLiveVoltage = 0;
        private int valIntervalTemps;
        private float meanVoltage;
        private float sumVoltage;
        /// <summary>
        /// ConvertData sets this when a new mean is ready, and the Quad dV/dt step clears it after
        /// judging that mean, so each mean is tested once.
        /// </summary>
        private bool readyToCheckNimhChargerdV = false;
        private float meanCurrent;
        private float sumCurrent;
        private int positiveTorque;
        private int negativeTorque;
        private int iterationForMean = 0;
        /// <summary>
        /// Tick stamps of the last two published means. meanDelay is their gap in seconds and is
        /// the time base of every dT/dt test.
        /// </summary>
        private long meanInitTime;
        private long meanNewTime;
        private double meanDelay;

        /// <summary>
        /// Frame countdown that the discharger Init step waits on. StartInFirmware sets it to 3,
        /// and ConvertData decrements it on every frame.
        /// </summary>
        private int nbIterationForDischarger;
        /// <summary>
        /// Seconds since the discharger left Init, returned by Get8960DischargerDuration. It is
        /// replaced by the full programmed duration once a stop condition fires.
        /// </summary>
        private double dischargerActivatedDuration;
        /// <summary>
        /// Solar I–V table. vpv and ipv hold matching voltage and current points, which
        /// CreateSolarPanelTables rebuilds and SetLookupSolarPanel encodes.
        /// </summary>
        private float[] ipv = new float[LOOKUP_8960_SIZE];
        private float[] vpv = new float[LOOKUP_8960_SIZE];

        private float[] arrayLiveVoltage = new float[181];
        private float[] arrayLiveCurrent = new float[181];

        // Variable for encoder auto-calibration
        private int speedForAutoCalib = -1;
        private int timeForAutoCalib = -1;
        private int currentForAutoCalib = -1;
        /// <summary>
        /// Calibration results. The request methods reset them to −1 before queuing, and the
        /// Convert methods fill them from the replies.
        /// </summary>
        private float kVrpmForAutoCalib = -1;

        // Variables for Inertia emulator loop
        private float sLimit;
        /// <summary>
        /// Straight line m·s + b that replaces the fixed and variable-pitch wind torque polynomial
        /// above sLimit rpm. CalculWindturbineParameter recomputes all three values.
        /// </summary>
        private float m;
        private float b;

        //Variables for Reconnection loop
        private System.Timers.Timer timerDeconnection;

        // Parameter type variable
        public enum ParameterType
        {
            /// <summary>
            /// Build8960Cmd sends these numeric values as byte 12 in source mode, so renumbering
            /// them changes what the device receives.
            /// </summary>
            Voltage   = 0,
            Current   = 1,
            ACVoltage = 2,
            Speed     = 3,
            Torque    = 4,
            SolarPanel    = 5
        }
        private ParameterType parameterType = ParameterType.Current;

        public enum SpeedSweep
        {
            /// <summary>
            /// Init waits for power On, Process steps the speed and records points, and Stop clears
            /// the power and marks the sweep as ended.
            /// </summary>
            Init    = 0,
            Process = 1,
            Stop    = 2
        }

        public enum TorqueSweep
        {
            Init    = 0,
            Process = 1,
            Stop    = 2
        }

        // Lookup table for solar panel
        private float[] lookup = new float[LOOKUP_8960_SIZE];
        /// <summary>
        /// true selects load mode and false selects source mode. Nearly every method branches on
        /// it. SetLoadSwitch changes it without sending anything.
        /// </summary>
        private bool loadSwitch = true;
        /// <summary>
        /// While this is false, the charger and discharger stop tests are skipped.
        /// OnDeconnexionTick sets it back to true.
        /// </summary>
        private bool reconnected = true;
        /// <summary>
        /// Reason the last charge or discharge ended, read through Get8960StopParameter. It stays
        /// TCO until a stop sets another value.
        /// </summary>
        private StopParameter stopParameter = StopParameter.TCO;

        private byte language8960;
        private byte units8960;
        private byte analogOutputN8960;
        private byte control8960;
        /// <summary>
        /// Encoded friction tables of 2048 bytes each. They are kept so SendFrictionTable and
        /// SendFrictionTableCCW can send them again without rebuilding.
        /// </summary>
        private byte[] lookupFriction = new byte[LOOKUP_FRICTION_8960_SIZE * 2];
        private byte[] lookupFrictionCCW = new byte[LOOKUP_FRICTION_8960_SIZE * 2];

        /// <summary>
        /// 1-based sweep step counter. It advances each time a step's record time passes.
        /// </summary>
        private int dataTableStep;
        private LV8960Receiver data8960Receiver;

        /// <summary>
        /// Vane position, held within 0–100. CalculVanePosition integrates it from htVaneSpeed, and
        /// VanePosition exposes it.
        /// </summary>
        private float instantVanePosition;
        private double turbineP;

        // Friction Coefficients (Newton/(rad/s))
        private double A0 = 6.78617252 * Math.Pow(10, -13);
        /// <summary>
        /// Coefficients of the polynomial that gives the fixed and variable-pitch wind torque from
        /// shaft speed and wind speed. CalculWTSlopeFromSpeed uses the same coefficients for its
        /// derivative.
        /// </summary>
        private double A1 = 3.37466353 * Math.Pow(10, -10);
        private double A2 = 6.231902399 * Math.Pow(10, -8);
        private double A3 = 5.094927083 * Math.Pow(10, -6);
        private double A4 = 1.497639313 * Math.Pow(10, -4);
        private double A5 = 4.904742461 * Math.Pow(10, -4);
        private double A6 = 3.53303356 * Math.Pow(10, -2);

        /// <summary>
        /// Coefficients of the pitch-dependent expression evaluated in the VPitchWithLookup case of
        /// CalculWTTorqueFromSpeed.
        /// </summary>
        private double C1 = 0.5176;
        private double C2 = 116;
        private double C3 = 0.4;
        private double C4 = 5;
        private double C5 = 21;
        private double C6 = 0.0068;

        /// <summary>
        /// Passive-turbine torque coefficient against tip-speed ratio, in 0.2 steps from 0 to 16.2,
        /// giving 82 rows. The row for a ratio λ is λ·5. For example, λ = 5.1 falls halfway between
        /// rows 25 and 26 and interpolates to about 0.0691.
        /// </summary>
        private float[,] Cq = {	
                              {0.0000f, 0.0060f},
                              {0.2000f, 0.0060f},
                              {0.4000f, 0.0060f},
                              {0.6000f, 0.0060f},
                              {0.8000f, 0.0060f},
                              {1.0000f, 0.0060f},
                              {1.2000f, 0.0060f},
                              {1.4000f, 0.0060f},
                              {1.6000f, 0.0060f},
                              {1.8000f, 0.0062f},
                              {2.0000f, 0.0064f},
                              {2.2000f, 0.0068f},
                              {2.4000f, 0.0080f},
                              {2.6000f, 0.0095f},
                              {2.8000f, 0.0114f},
                              {3.0000f, 0.0137f},
                              {3.2000f, 0.0166f},
                              {3.4000f, 0.0197f},
                              {3.6000f, 0.0228f},
                              {3.8000f, 0.0268f},
                              {4.0000f, 0.0313f},
                              {4.2000f, 0.0371f},
                              {4.4000f, 0.0450f},
                              {4.6000f, 0.0543f},
                              {4.8000f, 0.0625f},
                              {5.0000f, 0.0674f},
                              {5.2000f, 0.0708f},
                              {5.4000f, 0.0716f},
                              {5.6000f, 0.0723f},
                              {5.8000f, 0.0721f},
                              {6.0000f, 0.0715f},
                              {6.2000f, 0.0710f},
                              {6.4000f, 0.0700f},
                              {6.6000f, 0.0689f},
                              {6.8000f, 0.0678f},
                              {7.0000f, 0.0666f},
                              {7.2000f, 0.0653f},
                              {7.4000f, 0.0638f},
                              {7.6000f, 0.0622f},
                              {7.8000f, 0.0608f},
                              {8.0000f, 0.0594f},
                              {8.2000f, 0.0577f},
                              {8.4000f, 0.0562f},
                              {8.6000f, 0.0547f},
                              {8.8000f, 0.0531f},
                              {9.0000f, 0.0514f},
                              {9.2000f, 0.0499f},
                              {9.4000f, 0.0482f},
                              {9.6000f, 0.0466f},
                              {9.8000f, 0.0450f},
                              {10.0000f, 0.0434f},
                              {10.2000f, 0.0418f},
                              {10.4000f, 0.0403f},
                              {10.6000f, 0.0387f},
                              {10.8000f, 0.0372f},
                              {11.0000f, 0.0355f},
                              {11.2000f, 0.0341f},
                              {11.4000f, 0.0327f},
                              {11.6000f, 0.0311f},
                              {11.8000f, 0.0297f},
                              {12.0000f, 0.0283f},
                              {12.2000f, 0.0269f},
                              {12.4000f, 0.0254f},
                              {12.6000f, 0.0240f},
                              {12.8000f, 0.0224f},
                              {13.0000f, 0.0214f},
                              {13.2000f, 0.0198f},
                              {13.4000f, 0.0184f},
                              {13.6000f, 0.0172f},
                              {13.8000f, 0.0158f},
                              {14.0000f, 0.0143f},
                              {14.2000f, 0.0130f},
                              {14.4000f, 0.0117f},
                              {14.6000f, 0.0105f},
                              {14.8000f, 0.0093f},
                              {15.0000f, 0.0081f},
                              {15.2000f, 0.0069f},
                              {15.4000f, 0.0057f},
                              {15.6000f, 0.0044f},
                              {15.8000f, 0.0031f},
                              {16.0000f, 0.0018f},
                              {16.2000f, 0.0000f}
                              };
    
        /// <summary>
        /// dr goes into the static base field, and dr2 receives every queued command. The three
        /// timers are created here, but none of them is started.
        /// </summary>
        public LV8960Controller(LVAcqEmsDaiDataReceiver dr, LV8960Receiver dr2) : base()
        {
            LVEmsInstrumentController.instrument = Instrument.LV8960;

            LVEmsInstrumentController.dataReceiver = dr;
            data8960Receiver = dr2;

            // Builds the I–V tables at once, so vpv and ipv hold values before any lookup can be
            // sent.
            CreateSolarPanelTables();

            // Initializing timer for solar panel
            timerSolarPanel = new System.Timers.Timer();
            // 1 s irradiance poll. Only UpdateTimerIrradiance starts or stops it.
            timerSolarPanel.Interval = 1000;
            timerSolarPanel.Elapsed += new ElapsedEventHandler(OnSolarPanelLoopTick);

            // Initializing timer for firmware loop
            timerFirmwareLoop = new System.Timers.Timer();
            // 50 ms feedback loop. Only StartInFirmware starts or stops it.
            timerFirmwareLoop.Interval = 50;
            timerFirmwareLoop.Elapsed += new ElapsedEventHandler(OnFirmwareLoopTick);

            timerDeconnection = new System.Timers.Timer();
            // 20 s delay after a reconnection. SetReconnectedState starts it, and its own tick
            // stops it.
            timerDeconnection.Interval = 20000;
            timerDeconnection.Elapsed += new ElapsedEventHandler(OnDeconnexionTick);
        }

        public void SetIDataTableProxy(IDataTableProxy i)
        {
            this.iDataTableProxy = i;
        }

        /// <summary>
        /// The control mode decides whether the irradiance poll runs, so the timer is re-evaluated
        /// on every change.
        /// </summary>
        public void Set8960ControlMode(int controlMode )
        {
            _8960ControlMode = controlMode;
            UpdateTimerIrradiance();
        }

        /// <summary>
        /// Each setter clamps with the ratio in force when it runs. Values already stored are not
        /// clamped again when the ratio changes later.
        /// </summary>
        public void Set8960PulleyRatio(int pRatioMode)
        {
            pRatioIndex = pRatioMode;

            // Index 0 stores a ratio of −1, meaning direct drive with inverted rotation. Other
            // indices leave the ratio unchanged. The limits below divide or multiply by |ratio|,
            // so with a ratio of 2 the speed limit is 5000 rpm and the torque limit 1.5 N·m.
            switch (pRatioMode)
            {
                case 0:
                    pulleyRatio = -1.0f;
                    break;
                case 1:
                    pulleyRatio = 2.0f;
                    break;
                case 2:
                    pulleyRatio = 1.0f;
                    break;
                case 3:
                    pulleyRatio = 0.75f;
                    break;
                default:
                    break;
            }
        }

        // Getters and setters for several properties
        // PowerSupplyType, LoadType, DirectionType, EmulatorType, Polarity, BatteryType, EmulatorTypePS, ChargerTypeLeadAcid, ChargerTypeNiMH, RecordData

        public int PowerSupplyType
        {
            // When the new type is a solar variant, the lookup is queued at once, whatever
            // loadSwitch holds. The Manual and Autonomous tests read EmulatorTypePS, so
            // EmulatorTypePS must already be set for an SPEmulator table to be sent here.
            set { 
                _8960PowerSupplyType = value;
                UpdateTimerIrradiance();
                if (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEvenVoltage ||
                    _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEvenCurrent ||
                    (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEmulator && _8960EmulatorTypePS == EmulatorTypePSEnum.Manual) ||
                    (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEmulator && _8960EmulatorTypePS == EmulatorTypePSEnum.Autonomous))
                {
                    SetLookupSolarPanel();
                }
            }
            get { 
                return _8960PowerSupplyType; 
            }
        }

        public int LoadType
        {
            set { 
                // Resetting initTimeFB makes the next feedback step use Δt = 0. Time spent under
                // the previous load type is therefore not integrated into the new one.
                _8960LoadType = value;
                initTimeFB = 0;
                UpdateTimerIrradiance();
            }
            get { 
                return _8960LoadType; 
            }
        }

        public DirectionType DirectionType
        {
            set { _8960DirectionType = value; }
            get { return _8960DirectionType; }
        }

        public EmulatorType EmulatorType
        {
            set { _8960EmulatorType = value; }
            get { return _8960EmulatorType; }
        }

        public PolarityEnum Polarity
        {
            set { _8960Polarity = value; }
            get { return _8960Polarity; }
        }

        public BatteryTypeEnum BatteryType
        {
            set { _8960BatteryType = value; }
            get { return _8960BatteryType; }
        }

        public EmulatorTypePSEnum EmulatorTypePS
        {
            set { _8960EmulatorTypePS = value; }
            get { return _8960EmulatorTypePS; }
        }

        public ChargerTypeLeadAcidEnum ChargerTypeLeadAcid
        {
            set { _8960ChargerTypeLeadAcid = value; }
            get { return _8960ChargerTypeLeadAcid; }
        }

        public ChargerTypeNiMHEnum ChargerTypeNiMH
        {
            set { _8960ChargerTypeNiMH = value; }
            get { return _8960ChargerTypeNiMH; }
        }

        public void Set8960RecordData(YesNo recordData)
        {
            _8960RecordData = recordData;
        }

        public ThermistorType ThermistorType
        {
            set { _8960ThermistorType = value; }
            get { return _8960ThermistorType; }
        }

        public float OverHeat
        {
            set { _8960OverHeat = value; }
            get { return _8960OverHeat; }
        }

        // Setters and getters for multiple powersupply paramaters

        public void Set8960OpStatus(int operationStatus)
        {

            // Any nonzero status counts as On.
            _8960Power = operationStatus == 0 ? Power.Off : Power.On;
            powerBtnState = _8960Power;

            if(powerBtnState == Power.Off || powerBtnState == Power.On)
            {
                // Both switching on and switching off clear the integrated speed and the model
                // torques, so each run starts from standstill.
                sum = 0;
                instantSpeed = 0;
                instantTorque = 0;
                tGen = 0;

                // For the emulated-inertia load types, the feedback clock is reset as well.
                if (loadSwitch == true)
                {
                    switch (_8960LoadType)
                    {
                        case (int)LVEms8960.LoadType.MotorTN:
                        case (int)LVEms8960.LoadType.EMSynchro:
                        case (int)LVEms8960.LoadType.RCCurrentRSC:
                        case (int)LVEms8960.LoadType.RCCurrentRC:
                        case (int)LVEms8960.LoadType.RSCurrentRSC:
                            initTimeFB = 0;
                            break;
                    }
                }
                // In source mode, the solar table is queued again for the solar variants on every
                // power change.
                if(loadSwitch == false)
                {
                    if (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEvenVoltage ||
                        _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEvenCurrent ||
                        (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEmulator && _8960EmulatorTypePS == EmulatorTypePSEnum.Manual) ||
                        (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEmulator && _8960EmulatorTypePS == EmulatorTypePSEnum.Autonomous))
                    {
                        SetLookupSolarPanel();
                    }
                }

            }
            
        }
        /// <summary>
        /// Returns the lasting state, not the one-shot request, which is usually NotSet once a
        /// frame has been built.
        /// </summary>
        public Power Get8960OpStatus()
        {
            return powerBtnState;
        }

        /// <summary>
        /// Copies the lasting state into the one-shot field, so the next frame built repeats the
        /// last on or off request.
        /// </summary>
        public void Update8960OpStatus()
        {
            this._8960Power = powerBtnState;
        }

        /// <summary>
        /// For example, 200 is stored as 150 and −180 as −150.
        /// </summary>
        public void Set8960Voltage(float value)
        {
            if (value > VOLTAGE_LIMIT)
                voltageValue = VOLTAGE_LIMIT;
            else if (value < -VOLTAGE_LIMIT)
                voltageValue = -VOLTAGE_LIMIT;
            else
                voltageValue = value;
        }

        /// <summary>
        /// Positive-only voltage. For example, −5 is stored as 0 and 160 as 150.
        /// </summary>
        public void Set8960VoltagePlus(float value)
        {
            if (value > VOLTAGE_LIMIT)
                voltagePlusValue = VOLTAGE_LIMIT;
            else if (value < 0)
                voltagePlusValue = 0;
            else
                voltagePlusValue = value;
        }

        /// <summary>
        /// Negative-only counterpart of the plus setter. For example, 5 is stored as 0 and −160 as
        /// −150.
        /// </summary>
        public void Set8960VoltageNeg(float value)
        {
            if (value < -VOLTAGE_LIMIT)
                voltageNegValue = -VOLTAGE_LIMIT;
            else if (value > 0)
                voltageNegValue = 0;
            else
                voltageNegValue = value;
        }

        /// <summary>
        /// Bipolar current held within ±5 A. For example, 6 is stored as 5 and −7 as −5.
        /// </summary>
        public void Set8960Current(float value)
        {
            if (value > CURRENT_LIMIT)
                currentValue = CURRENT_LIMIT;
            else if (value < -CURRENT_LIMIT)
                currentValue = -CURRENT_LIMIT;
            else
                currentValue = value;
        }

        /// <summary>
        /// Positive-only current, held within 0…5 A.
        /// </summary>
        public void Set8960CurrentPlus(float value)
        {
            if (value > CURRENT_LIMIT)
                currentPlusValue = CURRENT_LIMIT;
            else if (value < 0)
                currentPlusValue = 0;
            else
                currentPlusValue = value;
        }

        /// <summary>
        /// Negative-only current, held within −5…0 A.
        /// </summary>
        public void Set8960CurrentNeg(float value)
        {
            if (value < -CURRENT_LIMIT)
                currentNegValue = -CURRENT_LIMIT;
            else if (value > 0)
                currentNegValue = 0;
            else
                currentNegValue = value;
        }

        /// <summary>
        /// AC amplitude, with the same ±150 clamp as the DC voltage.
        /// </summary>
        public void Set8960ACSourceVoltage(float value)
        {
            if (value > VOLTAGE_LIMIT)
                acSourceVoltageValue = VOLTAGE_LIMIT;
            else if (value < -VOLTAGE_LIMIT)
                acSourceVoltageValue = -VOLTAGE_LIMIT;
            else
                acSourceVoltageValue = value;
        }

        /// <summary>
        /// Offset clamp of ±1000. Build8960Cmd sends the value as a 16-bit two's-complement number.
        /// </summary>
        public void Set8960ACSourceOffset(int value)
        {
            if (value > OFFSET_LIMIT)
                acSourceOffsetValue = OFFSET_LIMIT;
            else if (value < -OFFSET_LIMIT)
                acSourceOffsetValue = -OFFSET_LIMIT;
            else
                acSourceOffsetValue = value;
        }

        /// <summary>
        /// For example, 5 Hz is stored as 10 and 120 Hz as 100.
        /// </summary>
        public void Set8960ACSourceFrequency(int value)
        {
            if (value > FREQUENCY_LIMIT_MAX)
                acSourceFrequencyValue = FREQUENCY_LIMIT_MAX;
            else if (value < FREQUENCY_LIMIT_MIN)
                acSourceFrequencyValue = FREQUENCY_LIMIT_MIN;
            else
                acSourceFrequencyValue = value;
        }

        /// <summary>
        /// The 50 Hz and 60 Hz voltages are stored without clamping, and CalculSourceParameter uses
        /// them as given.
        /// </summary>
        public void Set8960AC50Voltage(float value)
        {
            ac50VoltageValue = value;
        }

        public void Set8960AC60Voltage(float value)
        {
            ac60VoltageValue = value;
        }

        /// <summary>
        /// Float lead-acid target voltage, used in both the Init and Off steps of
        /// CalculParamFloatLeadAcid.
        /// </summary>
        private float floFloatVoltage = 13.8f;
        public void Set8960FloFloatVoltage(float value)
        {
            floFloatVoltage = value;
        }

        /// <summary>
        /// Fast lead-acid settings. flaMaxCurrent is the bulk current, flaGassingVoltage the
        /// switch-over voltage, flaCCurrent the current that ends the charge and flaFloatVoltage
        /// the voltage held afterwards.
        /// </summary>
        private float flaMaxCurrent = 0.69f;
        public void Set8960FlaMaxCurrent(float value)
        {
            flaMaxCurrent = value;
        }

        private float flaGassingVoltage = 14.4f;
        public void Set8960FlaGassingVoltage(float value)
        {
            flaGassingVoltage = value;
        }

        private float flaCCurrent = 0.23f;
        public void Set8960FlaCCurrent(float value)
        {
            flaCCurrent = value;
        }

        private float flaFloatVoltage = 13.8f;
        public void Set8960FlaFloatVoltage(float value)
        {
            flaFloatVoltage = value;
        }

        /// <summary>
        /// Current of the voltage-cutoff charger, and the mean voltage that ends it. Its Init step
        /// also compares an early running average with cvVoltageCutoff.
        /// </summary>
        private float cvCurrent = 0.1f;
        public void Set8960CvCurrent(float value)
        {
            cvCurrent = value;
        }

        private float cvVoltageCutoff = 14.5f;
        public void Set8960CvCutoffVoltage(float value)
        {
            cvVoltageCutoff = value;
        }

        /// <summary>
        /// Temperature cutoff compared with meanTemperature by every NiMH charger. It is in the
        /// same units as the values from the thermistor tables.
        /// </summary>
        private float tco = 50;
        public void Set8960TCO(float value)
        {
            tco = value;
        }

        /// <summary>
        /// Timed-charge current. tcTimeLimit is in hours, so the default 15 ends the charge after
        /// 54000 s.
        /// </summary>
        private float tcCurrent = 0.2f;
        public void Set8960TcCurrent(float value)
        {
            tcCurrent = value;
        }

        private float tcTimeLimit = 15;
        public void Set8960TcTimeLimit(float value)
        {
            tcTimeLimit = value;
        }

        /// <summary>
        /// dV/dt charger current. dVdV is the drop below the peak mean voltage, in volts, that
        /// stops the charge.
        /// </summary>
        private float dVCurrent = 1;
        public void Set8960DVCurrent(float value)
        {
            dVCurrent = value;
        }

        private float dVdV = 0.05f;
        public void Set8960DVdV(float value)
        {
            dVdV = value;
        }

        /// <summary>
        /// dT/dt charger current. dTdT is the allowed rise of the mean temperature per minute,
        /// since the tests divide by meanDelay in seconds and multiply by 60.
        /// </summary>
        private float dTCurrent = 1;
        public void Set8960DTCurrent(float value)
        {
            dTCurrent = value;
        }

        private float dTdT = 0.85f;
        public void Set8960DTdT(float value)
        {
            dTdT = value;
        }

        /// <summary>
        /// Three-step charger: tscCurrent1 is used until the rise rate exceeds tscdT1 per minute,
        /// then tscCurrent2 for tscDuration2 minutes, then tscCurrent3 to maintain.
        /// </summary>
        private float tscCurrent1 = 1;
        public void Set8960TscCurrent1(float value)
        {
            tscCurrent1 = value;
        }

        private float tscdT1 = 0.85f;
        public void Set8960TscdT1(float value)
        {
            tscdT1 = value;
        }

        private float tscCurrent2 = 0.2f;
        public void Set8960TscCurrent2(float value)
        {
            tscCurrent2 = value;
        }

        /// <summary>
        /// Minutes. The default 30 gives a 1800 s top-up.
        /// </summary>
        private float tscDuration2 = 30;
        public void Set8960TscDuration2(float value)
        {
            tscDuration2 = value;
        }

        private float tscCurrent3 = 0.06f;
        public void Set8960TscCurrent3(float value)
        {
            tscCurrent3 = value;
        }

        public void SetLVDACMode(LVApp.ExecutingMode mode)
        {
            this.modeLVDAC = mode;
        }

        /// <summary>
        /// Discharge current as a positive number. CalculParamDischarger sends its negative.
        /// </summary>
        private float disCurrent = 1;
        public void Set8960DisCurrent(float value)
        {
            disCurrent = value;
        }

        /// <summary>
        /// Minutes. The default 60 ends the discharge after 3600 s unless the voltage cutoff fires
        /// first.
        /// </summary>
        private float disDuration = 60;
        public void Set8960DisDuration(float value)
        {
            disDuration = value;
        }

        /// <summary>
        /// Mean voltage below which the discharge ends, once a mean computed since Init exists.
        /// </summary>
        private float disVoltageCutoff = 9.8f;
        public void Set8960DisCutoffVoltage(float value)
        {
            disVoltageCutoff = value;
        }

        public void Set8960TqTorque2Quad(float value)
        {
            // The upper bound is the 3 N·m device torque limit reflected through |pulley ratio|.
            // Negative requests are raised to 0.
            if (value < 0)
                tqTorque2Quad = 0;
            else if(value > (TORQUE_LIMIT / (float)Math.Abs(pulleyRatio)))
                tqTorque2Quad =  TORQUE_LIMIT / (float)Math.Abs(pulleyRatio);
            else
                tqTorque2Quad = value;
        }

        /// <summary>
        /// Bipolar speed clamp of ±2500·|ratio|. For example, a ratio of 0.75 allows ±1875 rpm.
        /// </summary>
        public void Set8960SpPrimeMover(float value)
        {
            if (value < -SPEED_LIMIT * Math.Abs(pulleyRatio))
                spPrimeMover = -SPEED_LIMIT * Math.Abs(pulleyRatio);
            else if (value > SPEED_LIMIT * Math.Abs(pulleyRatio))
                spPrimeMover = SPEED_LIMIT * Math.Abs(pulleyRatio);
            else
                spPrimeMover = value;
        }

        public void Set8960SpeedDroop(SpeedDroopType value)
        {
            speedDroop = value;
        }

        /// <summary>
        /// Sent as droop·10 in a single byte, so 2.5 goes out as 25.
        /// </summary>
        public void Set8960Droop(float value)
        {
            droop = value;
        }

        /// <summary>
        /// Used only for LoadMachineDynamometer, where it is sent in mN·m with the sign of the
        /// chosen direction.
        /// </summary>
        public void Set8960NominalTorque(float value)
        {
            nominalTorque = value;
        }

        /// <summary>
        /// CW speeds are kept within 0…2500·|ratio|, and a negative request becomes 0.
        /// </summary>
        public void Set8960SpPrimeMoverCW(float value)
        {
            if (value < 0)
                spPrimeMoverCW = 0;
            else if (value > SPEED_LIMIT * Math.Abs(pulleyRatio))
                spPrimeMoverCW = SPEED_LIMIT * Math.Abs(pulleyRatio);
            else
                spPrimeMoverCW = value;
        }

        /// <summary>
        /// CCW speeds are kept within −2500·|ratio|…0, and a positive request becomes 0.
        /// </summary>
        public void Set8960SpPrimeMoverCCW(float value)
        {
            if (value > 0)
                spPrimeMoverCCW = 0;
            else if (value < -SPEED_LIMIT * Math.Abs(pulleyRatio))
                spPrimeMoverCCW = -SPEED_LIMIT * Math.Abs(pulleyRatio);
            else
                spPrimeMoverCCW = value;
        }

        public void Set8960SpCSPrimeMoverCW(float value)
        {
            if (value < 0)
                spCSPrimeMoverCW = 0;
            else if (value > SPEED_LIMIT * Math.Abs(pulleyRatio))
                spCSPrimeMoverCW = SPEED_LIMIT * Math.Abs(pulleyRatio);
            else
                spCSPrimeMoverCW = value;
        }

        public void Set8960SpCSPrimeMoverCCW(float value)
        {
            if (value > 0)
                spCSPrimeMoverCCW = 0;
            else if (value < -SPEED_LIMIT * Math.Abs(pulleyRatio))
                spCSPrimeMoverCCW = -SPEED_LIMIT * Math.Abs(pulleyRatio);
            else
                spCSPrimeMoverCCW = value;
        }

        /// <summary>
        /// Four-quadrant speed, used for RSCurrentRC and the friction and inertia calibration load
        /// types.
        /// </summary>
        public void Set8960SpSpeed4Quad(float value)
        {
            if (value > SPEED_LIMIT * Math.Abs(pulleyRatio))
                spSpeed4Quad = SPEED_LIMIT * Math.Abs(pulleyRatio);
            else if (value < -SPEED_LIMIT * Math.Abs(pulleyRatio))
                spSpeed4Quad = -SPEED_LIMIT * Math.Abs(pulleyRatio);
            else
                spSpeed4Quad = value;
        }

        /// <summary>
        /// Bipolar torque clamp of ±3/|ratio|. For example, a ratio of 0.75 allows ±4 N·m.
        /// </summary>
        public void Set8960TqPrimeMover(float value)
        {
            if (value < -TORQUE_LIMIT / Math.Abs(pulleyRatio))
                tqPrimeMover = -TORQUE_LIMIT / Math.Abs(pulleyRatio);
            else if (value > TORQUE_LIMIT / Math.Abs(pulleyRatio))
                tqPrimeMover = TORQUE_LIMIT / Math.Abs(pulleyRatio);
            else
                tqPrimeMover = value;
        }

        /// <summary>
        /// CW torque, kept within 0…3/|ratio|.
        /// </summary>
        public void Set8960TqCTPrimeMoverCW(float value)
        {
            if (value < 0)
                tqCTPrimeMoverCW = 0;
            else if (value > TORQUE_LIMIT / Math.Abs(pulleyRatio))
                tqCTPrimeMoverCW = TORQUE_LIMIT / Math.Abs(pulleyRatio);
            else
                tqCTPrimeMoverCW = value;
        }

        /// <summary>
        /// CCW torque, kept within −3/|ratio|…0.
        /// </summary>
        public void Set8960TqCTPrimeMoverCCW(float value)
        {
            if (value > 0)
                tqCTPrimeMoverCCW = 0;
            else if (value < -TORQUE_LIMIT / Math.Abs(pulleyRatio))
                tqCTPrimeMoverCCW = -TORQUE_LIMIT / Math.Abs(pulleyRatio);
            else
                tqCTPrimeMoverCCW = value;
        }

        public void Set8960MlInertia(float value)
        {
            mlInertia = value;
        }

        /// <summary>
        /// Stores the array reference. Later edits by the caller therefore change the curve used by
        /// the next torque step.
        /// </summary>
        public void Set8960MlTNCurve(float[,] value)
        {
            mlTNCurve = value;
        }

        /// <summary>
        /// The sweep may run downward. The Process step clamps toward whichever end is the finish
        /// value.
        /// </summary>
        public void Set8960SsStartSpeed(float value)
        {
            ssStartSpeed = value;
        }

        public void Set8960SsFinishSpeed(float value)
        {
            ssFinishSpeed = value;
        }

        public void Set8960SsStepNumber(float value)
        {
            ssStepNumber = value;
        }

        public void Set8960SsStepTime(float value)
        {
            ssStepTime = value;
        }

        public void Set8960TsStartTorque(float value)
        {
            tsStartTorque = value;
        }

        public void Set8960TsFinishTorque(float value)
        {
            tsFinishTorque = value;
        }

        public void Set8960TsStepNumber(float value)
        {
            tsStepNumber = value;
        }

        public void Set8960TsStepTime(float value)
        {
            tsStepTime = value;
        }

        /// <summary>
        /// Each of the four wind setters recomputes sLimit, m and b, because the line depends on
        /// wind speed, air density, type and pitch.
        /// </summary>
        public void Set8960WtWindSpeed(float value)
        {
            wtWindSpeed = value;
            CalculWindturbineParameter();
        }
        public void Set8960WtAirDensity(float value)
        {
            wtAirDensity = value;
            CalculWindturbineParameter();
        }
        public void Set8960WtType(WindTurbineType value)
        {
            wtType = value;
            CalculWindturbineParameter();
        }
        public void Set8960WtPitch(float value)
        {
            wtPitch = value;
            CalculWindturbineParameter();
        }
        /// <summary>
        /// Inertia and gear ratio are not part of the line tail, so these two setters do not
        /// recompute it.
        /// </summary>
        public void Set8960WtInertia( float value )
        {
            wtInertia = value;
        }

        public void Set8960WtGearRatio(float value)
        {
            wtGearRatio = value;
        }

        public void Set8960SpeShading(SpeShadingEnum value)
        {
            speShading = value;
            CreateSolarPanelTables();
            // The lookup is re-sent only in source mode. In load mode the tables are just rebuilt.
            if (!loadSwitch)
            {
                SetLookupSolarPanel();
            }
        }

        public void Set8960SpeNbrInSeries(int value)
        {
            speNbrInSeries = value;
            CreateSolarPanelTables();
            if (!loadSwitch)
            {
                SetLookupSolarPanel();
            }
        }

        public void Set8960SpeNbrInParallel(int value)
        {
            speNbrInParallel = value;
            CreateSolarPanelTables();
            if (!loadSwitch)
            {
                SetLookupSolarPanel();
            }
        }

        public void Set8960SpePanelCtrl(PanelCtrlEnum value)
        {
            spePanelCtrl = value;
            CreateSolarPanelTables();
            if (!loadSwitch)
            {
                SetLookupSolarPanel();
            }
        }

        /// <summary>
        /// Used only when spePanelCtrl is Tilt, where it multiplies the irradiance.
        /// </summary>
        public void Set8960SpeCosTeta(double value)
        {
            speCosTeta = value;
            CreateSolarPanelTables();
            if (!loadSwitch)
            {
                SetLookupSolarPanel();
            }
        }

        public void Set8960SpeIrradiance(int value)
        {
            // The irradiance is stored as a fraction of 1000 W/m². For example, 800 is stored as
            // 0.8, which is the per-unit value the panel tables use.
            speIrradiance = value / 1000.0f;
            CreateSolarPanelTables();
            if (!loadSwitch)
            {
                SetLookupSolarPanel();
            }
        }

        public void Set8960HtType(HydraulicTurbineType value)
        {
            htType = value;
        }

        /// <summary>
        /// Also rescales the vane-speed decode in ConvertData, so changing it moves the whole
        /// decoded range.
        /// </summary>
        public void Set8960HtVaneSpeedMax(float value)
        {
            htVaneSpeedMax = value;
        }

        public void Set8960HtVaneSpeed(float value)
        {
            // In control mode 2, ConvertData overwrites this value from every frame.
            htVaneSpeed = value;
        }
        public void Set8960HtInertia(float value)
        {
            htInertia = value;
        }

        /// <summary>
        /// The bike inertia and torque models read these values directly, so none of these setters
        /// needs to recompute anything.
        /// </summary>
        public void Set8960BiMass(float value)
        {
            biMass = value;
        }

        public void Set8960BiWheelDiam(float value)
        {
            biWheelDiam = value;
        }

        public void Set8960BiCoeffRoll(float value)
        {
            biCoeffRoll = value;
        }

        public void Set8960BiGearRatio(float value)
        {
            biGearRatio = value;
        }

        public void Set8960BiArea(float value)
        {
            biArea = value;
        }

        public void Set8960BiDrag(float value)
        {
            biDrag = value;
        }

        public void Set8960BiAirDensity(float value)
        {
            biAirDensity = value;
        }

        public void Set8960BiWindSpeed(float value)
        {
            biWindSpeed = value;
        }

        public void Set8960BiRoadGrade(float value)
        {
            biRoadGrade = value;
        }

        public void Set8960BiPowerRider(float value)
        {
            biPowerRider = value;
        }

        /// <summary>
        /// Stored here and sent only by FlashTorqueValues, as big-endian 16-bit values.
        /// </summary>
        public void Set8960PositiveTorqueCalib(int value)
        {
            positiveTorque = value;
        }

        public void Set8960NegativeTorqueCalib(int value)
        {
            negativeTorque = value;
        }

        /// <summary>
        /// Stores the four bytes and queues the message at once.
        /// </summary>
        public void Set8960LanguageAndUnits( byte language, byte units, byte analogOutputN, byte control )
        {
            this.language8960 = language;
            this.units8960 = units;
            this.analogOutputN8960 = analogOutputN;
            this.control8960 = control;

            Set8960LanguageAndUnits();
        }

        /// <summary>
        /// Forwards the call to the receiver. When the receiver is null, the ref arguments keep the
        /// values they came in with.
        /// </summary>
        public void Get8960LangAndUnits(ref byte language, ref byte units, ref byte nScale, ref byte control)
        {
            data8960Receiver?.Get8960LangAndUnits(ref language, ref units, ref nScale, ref control);
        }

        public void Get8960CalibrationState(ref bool calibrated, ref bool compensated,ref  bool speedCalibrated  )
        {
            data8960Receiver?.Get8960CalibrationState(ref calibrated, ref compensated, ref speedCalibrated);
        }

        // For Debug only
        public void SendCustomCmd()
        {
            data8960Receiver?.SendCustomCmd();
        }


        // Specific methods for LoadType RC || PV
        public void ResetValues()
        {
            // Only the dV/dt charger is put back to Init here. In source mode, the solar table is
            // then queued again for the solar types.
            dVdtStep = RaltaLia.GarmeTec.PrivoTia.LVEms8960.WithdVdt.Init;

            if (loadSwitch == false)
            {
                if (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEvenVoltage ||
                _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEvenCurrent ||
                (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEmulator && _8960EmulatorTypePS == EmulatorTypePSEnum.Manual) ||
                (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEmulator && _8960EmulatorTypePS == EmulatorTypePSEnum.Autonomous))
                {
                    SetLookupSolarPanel();
                }
            }
        }

        /// <summary>
        /// Puts the selected state machine back to Init, starts or stops the timers for the mode,
        /// and then refreshes once. It reads the current types and values, so those should be set
        /// before it is called.
        /// </summary>
        public void StartInFirmware(Power started)
        {
            this._8960Power = started;

            //Solar Panel datatable management
            if (loadSwitch == false)
            {
                switch (_8960PowerSupplyType)
                {
                    case (int)LVEms8960.PowerSupplyType.BatteryCharger:
                        switch (_8960BatteryType)
                        {
                            case BatteryTypeEnum.LeadAcid:
                                switch (_8960ChargerTypeLeadAcid)
                                {
                                    case ChargerTypeLeadAcidEnum.FloatLeadAcid:
                                        // Float lead-acid leaves Init after three published means,
                                        // and fast lead-acid after one.
                                        nbIteration = 3;
                                        floatStep = FloatLeadAcidState.Init;
                                        break;
                                    case ChargerTypeLeadAcidEnum.FastLeadAcid:
                                        nbIteration = 1;
                                        flaStep = FastLeadAcidState.Init;
                                        break;
                                }
                                break;
                            case BatteryTypeEnum.NiMH:
                                switch (_8960ChargerTypeNiMH)
                                {
                                    case ChargerTypeNiMHEnum.ThreeStepCharge:
                                        nbIteration = 3;
                                        // The NiMH chargers also clear the running sums, so their
                                        // first mean holds only samples taken after the start.
                                        ResetMeanCalcul();
                                        threeStepChargeStep = ThreeStepCharge.Init;
                                        break;
                                    case ChargerTypeNiMHEnum.TimedCharge:
                                        nbIteration = 3;
                                        ResetMeanCalcul();
                                        timedChargeStep = TimedCharge.Init;
                                        break;
                                    case ChargerTypeNiMHEnum.WithVoltageCutoff:
                                        nbIteration = 3;
                                        ResetMeanCalcul();
                                        cutOffStep = WithVoltageCutoff.Init;
                                        break;
                                    case ChargerTypeNiMHEnum.WithdTdt:
                                        nbIteration = 3;
                                        ResetMeanCalcul();
                                        dTdtStep = WithdTdt.Init;
                                        break;
                                    case ChargerTypeNiMHEnum.WithdVdt:
                                        nbIteration = 3;
                                        ResetMeanCalcul();
                                        dVdtStep = WithdVdt.Init;
                                        break;
                                }
                                break;
                        }
                        break;
                    case (int)LVEms8960.PowerSupplyType.ChargerTypeFloat:
                        nbIteration = 3;
                        floatStep = FloatLeadAcidState.Init;
                        break;
                    case (int)LVEms8960.PowerSupplyType.ChargerTypeFloatQuick:
                        nbIteration = 1;
                        flaStep = FastLeadAcidState.Init;
                        break;
                    case (int)LVEms8960.PowerSupplyType.ChargerTypeCutOff:
                        nbIteration = 3;
                        ResetMeanCalcul();
                        cutOffStep = WithVoltageCutoff.Init;
                        break;
                    case (int)LVEms8960.PowerSupplyType.ChargerTypeTimed:
                        nbIteration = 3;
                        ResetMeanCalcul();
                        timedChargeStep = TimedCharge.Init;
                        break;
                    case (int)LVEms8960.PowerSupplyType.ChargerTypedVdt:
                        nbIteration = 3;
                        ResetMeanCalcul();
                        dVdtStep = WithdVdt.Init;
                        break;
                    case (int)LVEms8960.PowerSupplyType.ChargerTypedTdt:
                        nbIteration = 3;
                        ResetMeanCalcul();
                        dTdtStep = WithdTdt.Init;
                        break;
                    case (int)LVEms8960.PowerSupplyType.ChargerType3Step:
                        nbIteration = 3;
                        ResetMeanCalcul();
                        threeStepChargeStep = ThreeStepCharge.Init;
                        break;
                    case (int)LVEms8960.PowerSupplyType.BatteryDischarger:
                        // The discharger counts frames instead of means.
                        nbIterationForDischarger = 3;
                        dischargeStep = DischargeStep.Init;
                        break;
                    case (int)LVEms8960.PowerSupplyType.SPEmulator:
                        switch (_8960EmulatorTypePS)
                        {
                            // SPECE
                            case EmulatorTypePSEnum.Manual:
                                // SPE
                            case EmulatorTypePSEnum.Autonomous:
                                // Solar sources only need the irradiance poll re-evaluated.
                                UpdateTimerIrradiance();
                                break;
                        }
                        break;
                    case (int)LVEms8960.PowerSupplyType.SPEvenVoltage:
                        // SPEV
                    case (int)LVEms8960.PowerSupplyType.SPEvenCurrent:
                        // SPEI
                        UpdateTimerIrradiance();
                        break;
                }
            }

            //Firmware loop management
            if (loadSwitch == true)
            {
                switch (_8960LoadType)
                {
                    // The sweeps restart at Init, which waits for power On before stepping.
                    case (int)LVEms8960.LoadType.MotorQ1SS:
                        speedSweepStep = SpeedSweep.Init;
                        break;
                    case (int)LVEms8960.LoadType.LoadMachineDynamometerTS:
                        torqueSweepStep = TorqueSweep.Init;
                        break;
                    // Inertia, Wind, Hyd, Bike
                    case (int)LVEms8960.LoadType.MotorTN:
                    case (int)LVEms8960.LoadType.EMSynchro:
                    case (int)LVEms8960.LoadType.RCCurrentRSC:
                    case (int)LVEms8960.LoadType.RCCurrentRC:
                    case (int)LVEms8960.LoadType.RSCurrentRSC:
                        // Only the emulated-inertia load types need the 50 ms host loop. Every
                        // other load type stops it.
                        if (started == Power.On)
                        {
                            timerFirmwareLoop.Interval = 50;
                            timerFirmwareLoop.Start();
                        }
                        else
                        {
                            timerFirmwareLoop.Stop();
                        }
                        break;
                    default:
                        timerFirmwareLoop.Stop();
                        break;
                }
            }

            // This always ends by recomputing and queuing a data request, so the new state reaches
            // the device at once.
            Refresh8960();
        }

        /// <summary>
        /// Each call registers this controller with the receiver again, recomputes the setpoints
        /// (advancing any active state machine by one step) and queues a data request built from
        /// them.
        /// </summary>
        public void Refresh8960()
        {
            data8960Receiver?.Set8960Controller(this);

            // Power campaign
            if (loadSwitch == false)
            {
                // Calculate parameter to send and send it to 8960
                CalculSourceParameter();
                // Source mode queues the request right after computing and runs no feedback step.
                Ask8960data();
            }
            else
            {
                // Calculate parameter to send and send it to 8960
                CalculLoadParameter();
                // In load mode a feedback step also runs here, so the integrator advances on each
                // refresh as well as on each 50 ms tick.
                CalculForFeedbackLoop();
                Ask8960data();
            }
        }

        /// <summary>
        /// Queues the init frame built from the current state.
        /// </summary>
        public void Init8960()
        {
            data8960Receiver?.Set8960Controller(this);

            SetInit8960();
        }

        /// <summary>
        /// Queues a switch read whose length of 26 matches a data frame.
        /// </summary>
        public void Poll8960()
        {
            data8960Receiver?.Set8960Controller(this);
            Ask8960Switch();
        }

        /// <summary>
        /// Takes effect from the next frame that is computed. Nothing is sent here.
        /// </summary>
        public void SetLoadSwitch(bool value)
        {
            loadSwitch = value;
        }

        public bool GetLoadSwitch()
        {
            return loadSwitch;
        }

        /// <summary>
        /// Decodes one reply frame of at least 26 bytes into realData[0..7] and updates the live
        /// values, the thermistor temperature and the running means. Source and load modes lay out
        /// bytes 1–8 differently.
        /// </summary>
        public unsafe void ConvertData(byte[] data, float[] realData)
        {
            int number8960;
            // Byte 0 is passed through unchanged.
            realData[0] = (float)data[0];


            // R / S
            // Conversion des données (speed) 16bits signed   (mrps)
            if (loadSwitch)
            {
                // In load mode, the speed arrives as a signed 16-bit value in bytes 3–4 and is
                // multiplied by the pulley ratio to give the shaft speed.
                realData[1] = (short)((data[3] << 8) + data[4]) * pulleyRatio;
            }
            // PV will return signed float so their conversion is done differently
            else
            {
                // The four bytes are assembled big-endian and their bits reinterpreted as an
                // IEEE-754 single. This is the reason the method is unsafe.
                number8960 = (data[1] << 24) + (data[2] << 16) + (data[3] << 8) + (data[4]);
                realData[1] = (float)(*(float*)(&number8960));
            }

            // R / S
            // Conversion des données (torque) floating point 32 bits     (mN-m)
            if (loadSwitch)
            {
                // For example, a torque reading of 3.0 with a ratio of 2 is reported as 1.5. With
                // a ratio of −1, only the sign changes.
                number8960 = (data[5] << 24) + (data[6] << 16) + (data[7] << 8) + (data[8]);
                // The torque is divided by the pulley ratio, the inverse of what Build8960Cmd
                // applies when sending.
                realData[2] = (float)(*(float*)(&number8960)) / pulleyRatio;
            }
            // PV will return signed float
            else
            {
                number8960 = (data[5] << 24) + (data[6] << 16) + (data[7] << 8) + (data[8]);
                realData[2] = (float)(*(float*)(&number8960));
            }

            // Conversion des données (frequency) 16bits unsigned
            realData[3] = ((data[9] << 8) + (data[10]));

            // Conversion des données (offset) 8bits unsigned (prope)
            realData[4] = (float)data[11];

            // Conversion des données (pas utilisé)  16bits unsigned
            realData[5] = ((data[12] << 8) + (data[13]));

            // Conversion des données (overheat) 8bits unsigned (prope)   0=no overheat and 1=overheat
            realData[6] = data[14] == 0 ? 0 : 1;

            // R / S
            // Conversion des données (MG valeur temp) signed   16bits
            if (loadSwitch)
            {
                // These load types report bytes 20–21 as a signed 16-bit value. Every other load
                // type, and all source types, read bytes 18–21 as a big-endian float.
                switch (_8960LoadType)
                {
                    case (int)LVEms8960.LoadType.LoadMachineDynamometer:
                    case (int)LVEms8960.LoadType.LoadMachineGeneratorSpeedControlCW:
                    case (int)LVEms8960.LoadType.LoadMachineGeneratorSpeedControlCCW:
                    case (int)LVEms8960.LoadType.LoadMachineDynamometerSpeedControlCW:
                    case (int)LVEms8960.LoadType.LoadMachineDynamometerSpeedControlCCW:
                    case (int)LVEms8960.LoadType.RSCurrentRC:
                        realData[7] = (short)((data[20] << 8) + (data[21]));
                        break;
                    default:
                        // PV will return floating point 32 bits (ac freq)    Hz
                        number8960 = (data[18] << 24) + (data[19] << 16) + (data[20] << 8) + (data[21]);
                        realData[7] = (float)(*(float*)(&number8960));
                        break;
                }
            }
            else
            {
                number8960 = (data[18] << 24) + (data[19] << 16) + (data[20] << 8) + (data[21]);
                realData[7] = (float)(*(float*)(&number8960));
            }

            if (loadSwitch)
            {
                // Bytes 22–23 hold the shaft speed that the feedback loop integrates from, and
                // bytes 24–25 hold the generator torque in mN·m.
                instantSpeed = (short)((data[22] << 8) + (data[23]));
                // tGen arrives in mN·m and is kept in N·m for the speed integrator.
                tGen = (float)(short)((data[24] << 8) + (data[25])) / 1000;

                // If LVDAC window is open change DataTable for Simulated wind and Simulated hydraulic mode

                if (_8960ControlMode == 2)
                {
                    // In control mode 2, the emulator inputs come from bytes 20–21. They overwrite
                    // both realData[7] as decoded above and the stored setting.
                    switch (_8960LoadType)
                    {
                        // Bike
                        case (int)LVEms8960.LoadType.RSCurrentRSC:
                            break;
                        case (int)LVEms8960.LoadType.EMSynchro:
                            switch (_8960EmulatorType)
                            {
                                // Wind turbine
                                case EmulatorType.Wind:
                                    // Conversion des données (wind speed) 12bits signed
                                    wtWindSpeed = (short)((data[20] << 8) + (data[21])) / 2047.0f * 12f + 0f;
                                    // A reading of 2047 maps to 12 m/s. For example, 1023 gives
                                    // about 6.0. The line tail is recomputed because it depends on
                                    // the wind speed.
                                    realData[7] = wtWindSpeed;
                                    CalculWindturbineParameter();
                                    break;
                                // Hydraulic
                                case EmulatorType.Hydraulic:
                                    // Conversion des données (vane speed) 12bits signed
                                    htVaneSpeed = (short)((data[20] << 8) + (data[21])) / 4095.0f * (2f * htVaneSpeedMax) - htVaneSpeedMax;
                                    // A reading of 0 maps to −htVaneSpeedMax and 4095 to
                                    // +htVaneSpeedMax. With the default of 100, 2048 gives about
                                    // 0.02.
                                    realData[7] = htVaneSpeed;
                                    break;
                                default:
                                    break;
                            }
                            break;
                        case (int)LVEms8960.LoadType.RCCurrentRSC:
                            // Conversion des données (wind speed) 12bits signed
                            wtWindSpeed = (short)((data[20] << 8) + (data[21])) / 2047.0f * 12f + 0f;
                            realData[7] = wtWindSpeed;
                            CalculWindturbineParameter();
                            break;
                        case (int)LVEms8960.LoadType.RCCurrentRC:
                            // Conversion des données (vane speed) 12bits signed
                            htVaneSpeed = (short)((data[20] << 8) + (data[21])) / 4095.0f * (2f * htVaneSpeedMax) - htVaneSpeedMax;
                            realData[7] = htVaneSpeed;
                            break;
                        default:
                            break;
                    }
                }
            }
            else if (_8960ControlMode == 2)
            {
                switch (_8960PowerSupplyType)
                {
                    case (int)LVEms8960.PowerSupplyType.SPEvenCurrent:
                    case (int)LVEms8960.PowerSupplyType.SPEvenVoltage:
                    case (int)LVEms8960.PowerSupplyType.SPEmulator:
                        // Conversion des données (irradiance) 12bits signed
                        float convertedData = (short)((data[20] << 8) + (data[21])) / 2047f * 1000.0f + 0f;
                        // A reading of 2047 maps to 1000 W/m². For example, 1638 gives about 800.
                        realData[7] = convertedData;
                        // The tables are rebuilt and re-sent only when the reading moves by more
                        // than 1 W/m² from the stored value. This avoids resending the 2048-byte
                        // table on every frame.
                        if (convertedData > (speIrradiance * 1000) + 1 || convertedData < (speIrradiance * 1000) - 1)
                        {
                            // Set8960SpeIrradiance rebuilds the tables and, in source mode, queues
                            // the lookup again.
                            Set8960SpeIrradiance((int)convertedData);
                        }
                        break;
                }
            }

            // Monitoring
            lastTemperature = liveTemperature;
            // Reading word
            if (loadSwitch)
            {
                liveSpeed = realData[1];
                liveTorque = realData[2];
            }
            else
            {
                liveVoltage = realData[1];
                liveCurrent = realData[2];
            }

            // Reading thermistor via LUT (but no LUT in firmware 3.2). For this version, use value coming from 8960

            number8960 = (int)realData[3] / 16;
            // The reading from bytes 9–10 is divided by 16 and capped at 255 to index the
            // thermistor table. For example, 4000 gives 250 and 5000 is capped at 255.
            if (number8960 > 255)
            {
                number8960 = 255;
            }
            if (this._8960ThermistorType == RaltaLia.GarmeTec.PrivoTia.LVEms8960.ThermistorType.Type1)
            {
                liveTemperature = RaltaLia.GarmeTec.PrivoTia.LVEms8960.lutT1[number8960] / 16;
            }
            else
            {
                liveTemperature = RaltaLia.GarmeTec.PrivoTia.LVEms8960.lutT2[number8960] / 16;
            }

            

            // Every NB_ITERATION_FOR_MEAN (180) counted samples, one mean is published.
            // nbIteration counts down the completed means that the charger Init states wait for
            // before leaving Init.
            if (iterationForMean >= NB_ITERATION_FOR_MEAN)
            {
                // The previous mean temperature is kept so the dT/dt tests can compare two
                // consecutive means.
                lastMeanTemperature = meanTemperature;
                this.readyToCheckNimhChargerdV = true;
                
                meanVoltage = (sumVoltage / iterationForMean);
                meanCurrent = (sumCurrent / iterationForMean);
                meanTemperature = (sumTemperature / iterationForMean);
                ResetMeanCalcul();
                nbIteration--;
                // This signals to the discharger that a fresh mean exists since its Init, so its
                // cutoff test never uses a mean carried over from before the start.
                dischargerMeanReady = true;

                meanInitTime = meanNewTime;
                // meanDelay is the time between two published means. Ticks are divided by 10000 to
                // give ms, then by 1000 to give seconds. The dT/dt checks divide by it.
                meanNewTime = DateTime.Now.Ticks;
                meanDelay = (meanNewTime - meanInitTime) / 10000;
                meanDelay = meanDelay / 1000;
            }
            else
            {
                // On the Quad form factor, some source modes weight each frame so a mean completes
                // sooner. For fast lead-acid, the weight also depends on its step.
                if (this.data8960Receiver != null && this.data8960Receiver.FormFactor == FormFactor.Quad)
                {
                    if (!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.ChargerTypeFloatQuick &&
                        (this.flaStep == FastLeadAcidState.Init || this.flaStep == FastLeadAcidState.Step0))
                    {
                        // Weighting a frame by 10 makes a mean complete after 18 frames instead of
                        // 180, so this mode reaches its decisions sooner. By the same rule, a
                        // weight of 45 needs 4 frames, 36 needs 5 and 5 needs 36.
                        sumVoltage += liveVoltage * 10;
                        sumCurrent += liveCurrent * 10;
                        sumTemperature += liveTemperature * 10;
                        iterationForMean += 10;
                    }
                    else if ((!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.ChargerTypeFloatQuick))
                    {
                        sumVoltage += liveVoltage * 45;
                        sumCurrent += liveCurrent * 45;
                        sumTemperature += liveTemperature * 45;
                        iterationForMean += 45;
                    }
                    else if ((!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.BatteryDischarger))
                    {
                        sumVoltage += liveVoltage * 36;
                        sumCurrent += liveCurrent * 36;
                        sumTemperature += liveTemperature * 36;
                        iterationForMean += 36;
                    }
                    else if ((!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.ChargerTypedVdt))
                    {
                        sumVoltage += liveVoltage * 5;
                        sumCurrent += liveCurrent * 5;
                        sumTemperature += liveTemperature * 5;
                        iterationForMean += 5;
                    }
                    else
                    {
                        sumVoltage += liveVoltage;
                        // cntLiveVoltage indexes arrays of 181 entries. ResetMeanCalcul sets it
                        // back to 0 when each mean completes.
                        arrayLiveVoltage[cntLiveVoltage] = liveVoltage;
                        arrayLiveCurrent[cntLiveVoltage] = liveCurrent;
                        cntLiveVoltage++;
                        

                        sumCurrent += liveCurrent;
                        sumTemperature += liveTemperature;
                        iterationForMean++;
                    }
                }
                else if ((!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.ChargerTypeFloatQuick && this.flaStep == FastLeadAcidState.Init))
                {
                    sumVoltage += liveVoltage * 5;
                    sumCurrent += liveCurrent * 5;
                    sumTemperature += liveTemperature * 5;
                    iterationForMean += 5;
                }
                else if ((!loadSwitch && _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.BatteryDischarger))
                {
                    sumVoltage += liveVoltage * 36;
                    sumCurrent += liveCurrent * 36;
                    sumTemperature += liveTemperature * 36;
                    iterationForMean += 36;
                }
                else
                {
                    // A weight of 1 means 180 frames per mean.
                    sumVoltage += liveVoltage;
                    sumCurrent += liveCurrent;
                    sumTemperature += liveTemperature;
                    iterationForMean++;
                }
            }

           
            // This is decremented on every frame. DischargeStep.Init leaves once it reaches 0,
            // which is about three frames after StartInFirmware sets it to 3.
            nbIterationForDischarger--;
        }

        /// <summary>
        /// data8960Receiver must be set, because this and the other queue methods call it directly,
        /// unlike the forwarding methods.
        /// </summary>
        public bool Ask8960SpeedsForInertia()
        {
            // These results are reset to −1 so that callers can tell "no answer yet" from a real
            // value.
            speedForAutoCalib = -1;
            timeForAutoCalib = -1;
            currentForAutoCalib = -1;

            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_800_DATASPEEDFORINERTIACALIB;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x19;
            newCommand.length = 4;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.FirstToLast);
        }

        /// <summary>
        /// Get8960kVrpmFactor returns −1 until ConvertValuesForkVrmp has decoded a reply.
        /// </summary>
        public bool Ask8960kVrpm()
        {
            kVrpmForAutoCalib = -1;
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_820_DATAKVRPM;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x21;
            newCommand.length = 2;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.FirstToLast);
        }

        /// <summary>
        /// Queues the command that stores the kVrpm factor. It carries only the opcode.
        /// </summary>
        public bool Write8960kVrpmInFlash()
        {
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_850_WRITE_kVrpm;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x1f;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.FirstToLast);
        }

        public float Get8960kVrpmFactor()
        {
            return kVrpmForAutoCalib;
        }

        /// <summary>
        /// For example, a positiveTorque of 1000 is sent as 0x03, 0xE8 in bytes 1–2. Only the low
        /// 16 bits of each value are sent.
        /// </summary>
        public bool FlashTorqueValues()
        {
            int number;
            byte[] parameter = new byte[5];

            parameter[0] = 0;
            number = positiveTorque;
            // Each calibration value is sent as a big-endian 16-bit value. Byte 0 is then
            // overwritten with the command code.
            parameter[1] = (byte)((number >> 8));
            parameter[2] = (byte)((number & 0xFF));
            number = negativeTorque;
            parameter[3] = (byte)((number >> 8));
            parameter[4] = (byte)((number & 0xFF));

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_800_TORQUECALIBRATION;
            newCommand.command = parameter;
            newCommand.command[0] = 0x0E;

            newCommand.length = 4;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.FirstToLast);

        }

        /// <summary>
        /// Decodes the inertia-calibration reply: bytes 0–1 are an unsigned speed, 2–5 the time and
        /// 6–7 a signed current. For example, bytes 0x01, 0xF4 give a speed of 500.
        /// </summary>
        public void ConvertValuesForInertia(byte[] data)
        {
            speedForAutoCalib = (data[0] << 8) + data[1];
            // The time is a 32-bit big-endian value built from two 16-bit halves.
            timeForAutoCalib = (((data[2] << 8) + data[3]) << 16) + ((data[4] << 8) + data[5]);
            byte[] bt = new byte[2];
            // The current bytes are swapped into little-endian order for BitConverter. This
            // assumes a little-endian host.
            bt[0] = (byte)data[7];
            bt[1] = (byte)data[6];
            currentForAutoCalib = BitConverter.ToInt16(bt, 0);
        }

        public void ConvertValuesForkVrmp(byte[] data)
        {
            // The raw value is unsigned, so the factor ranges from 0 to just under 16.
            float normalNumber = -1;
            normalNumber = (data[0] << 8) + data[1];
            // kVrpm is a fixed-point value with 12 fractional bits. For example, 4096 is 1.0.
            kVrpmForAutoCalib = (normalNumber / 4096);
        }

        public float Get8960SpeedForAutoCalib()
        {
            return speedForAutoCalib;
        }

        public float Get8960TimeForAutoCalib()
        {
            return timeForAutoCalib;
        }

        public float Get8960CurrentForAutoCalib()
        {
            return currentForAutoCalib;
        }

        public DischargeStep Get8960DischargerStep()
        {
            return dischargeStep;
        }

        public ChargeStep Get8960ChargerStep()
        {
            return chargeStep;
        }

        public double Get8960DischargerDuration()
        {
            return dischargerActivatedDuration;
        }

        public StopParameter Get8960StopParameter()
        {
            return stopParameter;
        }

        /// <summary>
        /// Passing false suspends the stop tests at once. Passing true leaves them suspended until
        /// the 20 s timer fires.
        /// </summary>
        public void SetReconnectedState(bool stateReconnected)
        {
            if(stateReconnected == true)
            {
                // The 20 s timer sets reconnected back to true. Until then, the charger stop
                // conditions remain suspended.
                timerDeconnection.Start();
            }
            else
            {
                reconnected = false;
            }
        }

        // Specific methods for LoadType EMS || RCCORSC || RSCORC || RSCORSC
        // The method order is : Vanepos, rpmmax, speed, torque
        public bool SetInit8960()
        {
            // Building the frame uses up the one-shot power request, so the init frame carries any
            // pending on or off and the next frame does not.
            LVEmsCommand newCommand = Get8960CmdInit();
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.FirstToLast);
        }

        /// <summary>
        /// Sends the four bytes last stored by the four-argument overload.
        /// </summary>
        public bool Set8960LanguageAndUnits()
        {
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_18_SET_STARTINGMESSAGE; // 0x18
            newCommand.command = new byte[5];
            newCommand.command[0] = 0x01;  // LangAndUnits command
            newCommand.command[1] = this.language8960;
            newCommand.command[2] = this.units8960;
            newCommand.command[3] = this.analogOutputN8960;
            newCommand.command[4] = this.control8960;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            // Queued LastToFirst, unlike the data requests, which are queued FirstToLast.
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        /// <summary>
        /// For example, a point of 1000 becomes 0x03, 0xE8, and only the low 16 bits of each point
        /// survive the byte casts. A table of any other length throws before anything is stored.
        /// </summary>
        public bool Set8960FrictionLookup(int[] table, bool ccw)
        {
            // Exactly 1024 points are required. Each point is sent as a 16-bit big-endian value,
            // which needs 2048 bytes.
            if (table.Length != LOOKUP_FRICTION_8960_SIZE)
                throw new Exception("Friction table sizes differ!");

            int number;
            byte[] lookup = new byte[LOOKUP_FRICTION_8960_SIZE * 2];

            for (int t = 0; t < LOOKUP_FRICTION_8960_SIZE; t++)
            {
                number = (int)table[t];
                lookup[t * 2] = (byte)((number >> 8));
                lookup[t * 2 + 1] = (byte)((number & 0xFF));
            }
            if(ccw == true)
            {
                // The encoded table is kept so it can be sent again later without rebuilding.
                lookupFrictionCCW = lookup;
                return SendFrictionTableCCW();
            }
            else
            {
                lookupFriction = lookup;
                return SendFrictionTable();
            }
            
        }

        public bool SendFrictionTable()
        {
            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            // Both directions use the same command name. Which table goes out depends only on the
            // method called.
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_1872_SET_FRICTIONLUT_STEP;
            newCommand.command = lookupFriction;

            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);

        }

        public bool SendFrictionTableCCW()
        {
            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_1872_SET_FRICTIONLUT_STEP;
            newCommand.command = lookupFrictionCCW;

            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);

        }

        /// <summary>
        /// This and the calibration and power commands below carry a single opcode byte and set
        /// length 0, unlike the data requests, whose length of 26 matches the frame ConvertData
        /// reads.
        /// </summary>
        public bool Set8960FrictionCalibrationMode()
        {
            // Parameter
            // Nothing

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_2256_STARTFRICTIONCALIBRATION;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x04;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        public bool Set8960CancelFrictionCalibrationMode()
        {
            // Parameter
            // Nothing

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = Commands.CMD_3088_CANCELFRICTIONCALIBRATION;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x0E;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        public bool Set8960CopyDefaultFriction()
        {
            // Parameter
            // Nothing

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_2272_COPYDEFAULTFRICTION;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x05;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        public bool Set8960StartCalibration()
        {
            // Parameter
            // Nothing

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_3089_STARTAUTOCALIBRATION;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x0F;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        public bool Set8960StartkVrpmCalibration()
        {
            // Parameter
            // Nothing

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_3091_START_kVrpm;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x16;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        public bool Set8960StopCalibration()
        {
            // Parameter
            // Nothing

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_3072_STOPAUTOCALIBRATION;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x10;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        public bool Set8960StopSpeedCalibration()
        {
            // Parameter
            // Nothing

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_3092_STOP_kVrpm;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x17;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        public bool Start8960()
        {
            // Parameter
            // Nothing

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            // Switches the unit on with its own opcode, separately from the power byte in the
            // parameter frame.
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_1280_POWERON;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x06;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        public bool Close8960()
        {
            // Uses the same close command that Get8960CmdClose also returns to other callers.
            LVEmsCommand newCommand = Get8960CmdClose();
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        public bool Set8960OverwriteFrictionLUT()
        {
            // Parameter
            // Nothing

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_368_COPYCOMPENSATIONLUT;
            newCommand.command = new byte[1];
            newCommand.command[0] = 0x08;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        public float VanePosition
        {
            get { return instantVanePosition; }
        }

        public LVEmsCommand Get8960CmdInit()
        {
            // Like every Build8960Cmd call, building the init frame clears the one-shot power
            // request.
            byte[] parameter = Build8960Cmd();

            LVEmsCommand newLvEmsCommand = new LVEmsCommand
            {
                name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_800_INITPARAMETERS,
                command = parameter,
                length = 0,
                module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960
            };
            return newLvEmsCommand;
        }

        public LVEmsCommand Get8960CmdSwitch()
        {
            // Carries only the opcode. Its length of 26 is the same as a data frame.
            LVEmsCommand newLvEmsCommand = new LVEmsCommand
            {
                name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_528_SETSWITCHES,
                command = new byte[]{ 0x0D }, // Command first byte,
                length = 26,
                module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960
            };
            return newLvEmsCommand;
        }

        public LVEmsCommand Get8960CmdClose()
        {
            LVEmsCommand newLvEmsCommand = new LVEmsCommand
            {
                name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_1282_POWEROFF,
                command = new byte[] { 0x07 }, // Command first byte
                length = 0,
                module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960
            };
            return newLvEmsCommand;
        }

        public LVEmsCommand Get8960CmdAskData()
        {
            // Carries the full 16-byte parameter frame. The length of 26 matches ConvertData,
            // which reads bytes 0–25.
            byte[] parameter = Build8960Cmd();

            LVEmsCommand newLvEmsCommand = new LVEmsCommand
            {
                name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_16_SET_TESTPARAMETER,
                command = parameter,
                length = 26,
                module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960
            };
            return newLvEmsCommand;
        }

        /// <summary>
        /// Chooses the setpoint for the source type. Voltage modes send the chosen voltage with the
        /// 5 A limit, and current modes send the chosen current with the 150 V limit. Charger and
        /// discharger types leave the choice to their state machines, which may change the values
        /// on each call.
        /// </summary>
        public void CalculSourceParameter()
        {
            switch (_8960PowerSupplyType)
            {
                // PSU
                case (int)LVEms8960.PowerSupplyType.ConstantPolarity:
                    // Under ConstantPolarity, Positive uses the bipolar voltage value and Bip uses
                    // the plus-only value.
                    switch (_8960Polarity)
                    {
                        case PolarityEnum.Positive:
                            parameterType = ParameterType.Voltage;
                            voltage = voltageValue;
                            current = CURRENT_LIMIT;
                            frequency = 0;
                            offset = 0;
                            break;
                        case PolarityEnum.Negative:
                            parameterType = ParameterType.Voltage;
                            voltage = voltageNegValue;
                            current = CURRENT_LIMIT;
                            frequency = 0;
                            offset = 0;
                            break;
                        case PolarityEnum.Bip:
                            parameterType = ParameterType.Voltage;
                            voltage = voltagePlusValue;
                            current = CURRENT_LIMIT;
                            frequency = 0;
                            offset = 0;
                            break;
                    }
                    break;
                case (int)LVEms8960.PowerSupplyType.BipolarPolarity:
                    parameterType = ParameterType.Voltage;
                    voltage = voltageValue;
                    current = CURRENT_LIMIT;
                    frequency = 0;
                    offset = 0;
                    break;
                case (int)LVEms8960.PowerSupplyType.PositivePolarity:
                    parameterType = ParameterType.Voltage;
                    voltage = voltagePlusValue;
                    current = CURRENT_LIMIT;
                    frequency = 0;
                    offset = 0;
                    break;
                case (int)LVEms8960.PowerSupplyType.NegativePolarity:
                    parameterType = ParameterType.Voltage;
                    voltage = voltageNegValue;
                    current = CURRENT_LIMIT;
                    frequency = 0;
                    offset = 0;
                    break;
                case (int)LVEms8960.PowerSupplyType.Programmable:
                    // Only the programmable source sends a user offset and frequency. The fixed 50
                    // Hz and 60 Hz types send an offset of 0.
                    parameterType = ParameterType.ACVoltage;
                    voltage = acSourceVoltageValue;
                    current = CURRENT_LIMIT;
                    frequency = acSourceFrequencyValue;
                    offset = acSourceOffsetValue;
                    break;
                case (int)LVEms8960.PowerSupplyType.AC50Hz:
                    parameterType = ParameterType.ACVoltage;
                    voltage = ac50VoltageValue;
                    current = CURRENT_LIMIT;
                    frequency = 50;
                    offset = 0;
                    break;
                case (int)LVEms8960.PowerSupplyType.AC60Hz:
                    parameterType = ParameterType.ACVoltage;
                    voltage = ac60VoltageValue;
                    current = CURRENT_LIMIT;
                    frequency = 60;
                    offset = 0;
                    break;
                case (int)LVEms8960.PowerSupplyType.DC200V:
                    parameterType = ParameterType.Voltage;
                    // DC200V bypasses the setters, so 200 V goes out as 20000 after the ×100
                    // scaling.
                    voltage = 200;
                    current = CURRENT_LIMIT;
                    frequency = 0;
                    offset = 0;
                    break;
                // PSI
                case (int)LVEms8960.PowerSupplyType.Polarity:
                    // The current follows the same polarity split: Positive uses currentValue,
                    // Negative uses currentNegValue and Bip uses currentPlusValue.
                    switch (_8960Polarity)
                    {
                        case PolarityEnum.Positive:
                            parameterType = ParameterType.Current;
                            voltage = VOLTAGE_LIMIT;
                            current = currentValue;
                            frequency = 0;
                            offset = 0;
                            break;
                        case PolarityEnum.Negative:
                            parameterType = ParameterType.Current;
                            voltage = VOLTAGE_LIMIT;
                            current = currentNegValue;
                            frequency = 0;
                            offset = 0;
                            break;
                        case PolarityEnum.Bip:
                            parameterType = ParameterType.Current;
                            voltage = VOLTAGE_LIMIT;
                            current = currentPlusValue;
                            frequency = 0;
                            offset = 0;
                            break;
                    }
                    break;
                case (int)LVEms8960.PowerSupplyType.BipolarPolarityI:
                    parameterType = ParameterType.Current;
                    voltage = VOLTAGE_LIMIT;
                    current = currentValue;
                    frequency = 0;
                    offset = 0;
                    break;
                case (int)LVEms8960.PowerSupplyType.PositivePolarityI:
                    parameterType = ParameterType.Current;
                    voltage = VOLTAGE_LIMIT;
                    current = currentPlusValue;
                    frequency = 0;
                    offset = 0;
                    break;
                case (int)LVEms8960.PowerSupplyType.NegativePolarityI:
                    parameterType = ParameterType.Current;
                    voltage = VOLTAGE_LIMIT;
                    current = currentNegValue;
                    frequency = 0;
                    offset = 0;
                    break;
                // BCD
                case (int)LVEms8960.PowerSupplyType.BatteryCharger:
                    switch (_8960BatteryType)
                    {
                        case BatteryTypeEnum.LeadAcid:
                            switch (_8960ChargerTypeLeadAcid)
                            {
                                case ChargerTypeLeadAcidEnum.FloatLeadAcid:
                                    CalculParamFloatLeadAcid();
                                    break;
                                case ChargerTypeLeadAcidEnum.FastLeadAcid:
                                    CalculParamFastLeadAcid();
                                    break;
                            }
                            break;
                        case BatteryTypeEnum.NiMH:
                            switch (_8960ChargerTypeNiMH)
                            {
                                case ChargerTypeNiMHEnum.ThreeStepCharge:
                                    CalculParamThreeStepCharge();
                                    break;
                                case ChargerTypeNiMHEnum.TimedCharge:
                                    CalculParamTimedCharge();
                                    break;
                                case ChargerTypeNiMHEnum.WithVoltageCutoff:
                                    CalculParamVoltageCutoff();
                                    break;
                                case ChargerTypeNiMHEnum.WithdTdt:
                                    CalculParamWithdTdt();
                                    break;
                                case ChargerTypeNiMHEnum.WithdVdt:
                                    CalculParamWithdVdt();
                                    break;
                            }
                            break;
                    }
                    break;
                case (int)LVEms8960.PowerSupplyType.ChargerTypeFloat:
                    CalculParamFloatLeadAcid();
                    break;
                case (int)LVEms8960.PowerSupplyType.ChargerTypeFloatQuick:
                    CalculParamFastLeadAcid();
                    break;
                case (int)LVEms8960.PowerSupplyType.ChargerTypeCutOff:
                    CalculParamVoltageCutoff();
                    break;
                case (int)LVEms8960.PowerSupplyType.ChargerTypeTimed:
                    CalculParamTimedCharge();
                    break;
                case (int)LVEms8960.PowerSupplyType.ChargerTypedVdt:
                    CalculParamWithdVdt();
                    break;
                case (int)LVEms8960.PowerSupplyType.ChargerTypedTdt:
                    CalculParamWithdTdt();
                    break;
                case (int)LVEms8960.PowerSupplyType.ChargerType3Step:
                    CalculParamThreeStepCharge();
                    break;
                case (int)LVEms8960.PowerSupplyType.BatteryDischarger:
                    CalculParamDischarger();
                    break;
                // SPEC
                case (int)LVEms8960.PowerSupplyType.SPEmulator:
                    // Solar types set only parameterType. Voltage and current keep the values last
                    // computed.
                    switch (_8960EmulatorTypePS)
                    {
                        // SPECE
                        case EmulatorTypePSEnum.Manual:
                            // SPE
                        case EmulatorTypePSEnum.Autonomous:
                            parameterType = ParameterType.SolarPanel;
                            break;
                    }
                    break;
                case (int)LVEms8960.PowerSupplyType.SPEvenVoltage:
                    // SPEV
                case (int)LVEms8960.PowerSupplyType.SPEvenCurrent:
                    // SPEI
                    parameterType = ParameterType.SolarPanel;
                    break;
            }

        }

        /// <summary>
        /// Cleared in the discharger Init step and set by ConvertData each time a mean completes.
        /// </summary>
        private bool dischargerMeanReady = false;
        /// <summary>
        /// Unlike the other charger methods, this one runs whether power is on or not. Init holds
        /// the float voltage until nbIteration reaches 0, and Off then holds it with no further
        /// exit.
        /// </summary>
        private void CalculParamFloatLeadAcid()
        {
            switch (floatStep)
            {
                case FloatLeadAcidState.Init:
                    parameterType = ParameterType.Voltage;
                    chargeStep = ChargeStep.Init;
                    voltage = floFloatVoltage;
                    current = CURRENT_LIMIT;

                    if (nbIteration <= 0)
                    {
                        floatStep = FloatLeadAcidState.Off;
                    }

                    break;

                case FloatLeadAcidState.Off:
                    parameterType = ParameterType.Voltage;
                    chargeStep = ChargeStep.Float;
                    voltage = floFloatVoltage;
                    current = CURRENT_LIMIT;
                    break;
            }
            frequency = 0;
            offset = 0;
        }

        private void CalculParamFastLeadAcid()
        {
            // While power is off, nothing changes here, so every setpoint keeps its last value.
            if (powerBtnState == Power.On)
            {
                // RéseauBDécharger doit se départager par le courant et se couper dès que c'est trop haut.
                if (liveCurrent < -0.5)
                {
                    // A net discharge of more than 0.5 A overrides any step. The switch below then
                    // runs the Cutoff branch in the same call.
                    stopParameter = StopParameter.NerbDecharge;
                    flaStep = FastLeadAcidState.Cutoff;
                    chargeStep = ChargeStep.NetBatteryDischarging;
                }

                switch (flaStep)
                {
                    case FastLeadAcidState.Init:
                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Init;
                        current = flaMaxCurrent;
                        // The voltage limit is 10% above the gassing voltage. For example, 14.4 V
                        // gives 15.84 V.
                        voltage = flaGassingVoltage * 1.1f;

                        // If the voltage is already 3% above gassing voltage during Init, the
                        // charge stops.
                        if (liveVoltage > flaGassingVoltage * 1.03f)
                        {
                            stopParameter = StopParameter.Icc;
                            flaStep = FastLeadAcidState.Cutoff;
                        }

                        if (nbIteration <= 0)
                        {
                            // After one published mean, the charger moves to Precharge.
                            flaStep = FastLeadAcidState.Step0;
                            
                        }
                        break;

                    case FastLeadAcidState.Step0:
                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Precharge;
                        current = flaMaxCurrent;
                        voltage = flaGassingVoltage * 1.1f;
                        // Each transition waits for reconnected. After a reconnection,
                        // SetReconnectedState holds it false until the 20 s timer sets it back, so
                        // readings taken during the gap cannot end a charge.
                        if (meanVoltage >= flaGassingVoltage && reconnected == true)
                        {
                            flaStep = FastLeadAcidState.Charge;
                        }
                        break;

                    case FastLeadAcidState.Charge:
                        parameterType = ParameterType.Voltage;
                        chargeStep = ChargeStep.Charge;
                        voltage = flaGassingVoltage;
                        // In the charge step, the current limit is 10% above flaMaxCurrent. For
                        // example, 0.69 A gives 0.759 A.
                        current = flaMaxCurrent * 1.1f;
                        if (meanCurrent <= flaCCurrent && reconnected == true)
                        {
                            stopParameter = StopParameter.I;
                            flaStep = FastLeadAcidState.Off;
                        }
                        break;

                    // Off holds the float voltage and has no further transition.
                    case FastLeadAcidState.Off:
                        parameterType = ParameterType.Voltage;
                        chargeStep = ChargeStep.Float;
                        voltage = flaFloatVoltage;
                        current = flaMaxCurrent;
                        break;

                    // Cutoff sends zero current and raises its error again on every call.
                    case FastLeadAcidState.Cutoff:
                        if(stopParameter == StopParameter.Icc)
                        {
                            data8960Receiver?.SetErrorType8960(ErrorType.ErrIcc); // courant trop élevé
                        }
                        else if(stopParameter == StopParameter.NerbDecharge)
                        {
                            data8960Receiver?.SetErrorType8960(ErrorType.ErrNer); // Réseau b à decharger
                        }
                        
                        chargeStep = ChargeStep.NetBatteryDischarging;
                        current = 0;
                        voltage = flaGassingVoltage;
                        break;
                }
                frequency = 0;
                offset = 0;
            }
        }

        /// <summary>
        /// The steps go Init, then Step0 (bulk charge at cvCurrent), then Fin, which raises the
        /// stop error on every call.
        /// </summary>
        private void CalculParamVoltageCutoff()
        {
            if (powerBtnState == Power.On)
            {
                switch (cutOffStep)
                {
                    case WithVoltageCutoff.Init:
                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Init;
                        current = cvCurrent;
                        voltage = VOLTAGE_LIMIT;
                        // The early cutoff test needs more than 10 samples in the running sum
                        // before its average is trusted. It uses FREQUENCY_LIMIT_MIN only as that
                        // count.
                        if (iterationForMean > FREQUENCY_LIMIT_MIN)
                        {
                            // For example, 12 samples summing 175.2 V average 14.6 V, which is
                            // above the default 14.5 V, so the charge stops while still in Init.
                            if (sumVoltage / iterationForMean > cvVoltageCutoff)
                            {
                                stopParameter = StopParameter.CUTOFF;
                                cutOffStep = WithVoltageCutoff.Fin;
                            }
                        }

                        if (nbIteration <= 0)
                        {
                            cutOffStep = WithVoltageCutoff.Step0;
                        }
                        break;

                    case WithVoltageCutoff.Step0:
                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Bulk;
                        current = cvCurrent;
                        voltage = VOLTAGE_LIMIT;
                        // TCO is tested before the voltage cutoff, so when both conditions hold,
                        // the stop is reported as TCO.
                        if (meanTemperature > tco && reconnected == true)
                        {
                            stopParameter = StopParameter.TCO;
                            cutOffStep = WithVoltageCutoff.Fin;
                        }
                        else if (meanVoltage > cvVoltageCutoff && reconnected == true)
                        {
                            stopParameter = StopParameter.CUTOFF;
                            cutOffStep = WithVoltageCutoff.Fin;
                        }
                        break;

                    case WithVoltageCutoff.Step1:
                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Over;
                        cutOffStep = WithVoltageCutoff.Fin;

                        current = 0;
                        voltage = VOLTAGE_LIMIT;
                        break;

                    case WithVoltageCutoff.Fin:
                        data8960Receiver?.SetErrorType8960(ErrorType.ErrArret); // Erreur d'arrêt
                        chargeStep = ChargeStep.Over;
                        break;
                }
                frequency = 0;
                offset = 0;

                // Checked on every call while power is on, whatever the current step.
                if (liveTemperature <= TEMP_MIN && reconnected == true && powerBtnState == Power.On)
                {
                    data8960Receiver?.SetErrorType8960(ErrorType.ErrThermistance);   // Erreur de thermistance avec message personalisé    
                }
            }
        }

        private void CalculParamTimedCharge()
        {
            if (powerBtnState == Power.On)
            {
                switch (timedChargeStep)
                {
                    case TimedCharge.Init:
                        // Init stamps the clock on each call, so the charge time counts from the
                        // last call spent in Init.
                        initTime = DateTime.Now.Ticks;

                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Init;
                        current = tcCurrent;
                        voltage = VOLTAGE_LIMIT;

                        if (nbIteration <= 0)
                        {
                            timedChargeStep = TimedCharge.Step0;
                        }
                        break;

                    // Step0 tests three conditions in order: mean temperature above tco, elapsed
                    // time above tcTimeLimit hours, then a low thermistor reading after 120 s. The
                    // first one that holds sets the stop reason.
                    case TimedCharge.Step0:
                        newTime = DateTime.Now.Ticks;
                        double diff = newTime - initTime;
                        // Ticks are in units of 100 ns. Dividing by 10⁷ gives seconds, which are
                        // compared with the time limit in hours · 3600.
                        diff /= 10000000;

                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Bulk;
                        current = tcCurrent;
                        voltage = VOLTAGE_LIMIT;

                        if (meanTemperature > tco && reconnected == true)
                        {
                            stopParameter = StopParameter.TCO;
                            timedChargeStep = TimedCharge.Step2;
                        }
                        else if (diff > (tcTimeLimit * 3600) && reconnected == true) // float conversion of diff to calculate tcTimeLimit
                        {
                            stopParameter = StopParameter.TEMPS;
                            timedChargeStep = TimedCharge.Step2;
                        }
                        else if (liveTemperature <= TEMP_MIN && diff > 120 && reconnected == true)
                        {
                            // The low-temperature stop counts only after more than 120 s in Step0.
                            // It passes through Step1, which sends zero current for one call
                            // before Step2.
                            stopParameter = StopParameter.TMIN;
                            timedChargeStep = TimedCharge.Step1;
                        }
                        break;

                    case TimedCharge.Step1:
                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Over;
                        timedChargeStep = TimedCharge.Step2;

                        current = 0;
                        voltage = VOLTAGE_LIMIT;
                        break;

                    // Step2 raises the stop error again on every call.
                    case TimedCharge.Step2:
                        data8960Receiver?.SetErrorType8960(ErrorType.ErrArret);
                        chargeStep = ChargeStep.Over;
                        break;
                }
                frequency = 0;
                offset = 0;

                if (liveTemperature <= TEMP_MIN && reconnected == true && powerBtnState == Power.On)
                {
                    data8960Receiver?.SetErrorType8960(ErrorType.ErrThermistance);   // Erreur de thermistance avec message personalisé    
                }
            }
        }

        /// <summary>
        /// Like the float charger, this method runs whether power is on or not. Only the Quad dV
        /// test checks powerBtnState.
        /// </summary>
        private void CalculParamWithdVdt()
        {
            switch (dVdtStep)
            {
                case WithdVdt.Init:
                    initTime = DateTime.Now.Ticks;
                    maxVoltage = 0;

                    parameterType = ParameterType.Current;
                    chargeStep = ChargeStep.Init;
                    current = dVCurrent;
                    voltage = VOLTAGE_LIMIT;
                    valIntervalTemps = 0;
                    this.lastmeanVoltageFordVdtNimhCharger = 0;
                    if (nbIteration <= 0)
                    {
                        // With nbIteration at 3 and no mean completing, the fourth call moves to
                        // Step0.
                        dVdtStep = WithdVdt.Step0;
                    }
                    // Unlike the other chargers, Init here also counts nbIteration down on each
                    // call, in addition to ConvertData.
                    nbIteration--;
                    break;

                case WithdVdt.Step0:
                    newTime = DateTime.Now.Ticks;
                    double dif = newTime - initTime;
                    dif /= 10000000;

                    // On Quad, each new mean is compared once with the highest earlier mean. On
                    // other form factors, the mean is compared with maxVoltage on every call.
                    if (this.data8960Receiver != null && this.data8960Receiver.FormFactor == FormFactor.Quad)
                    {
                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Bulk;
                        current = dVCurrent;
                        voltage = VOLTAGE_LIMIT;
                        if (powerBtnState == Power.On && readyToCheckNimhChargerdV == true)
                        {
                            // A header line holding the current date and time is written only when
                            // the log file does not exist yet.
                            if (this.modeLVDAC == LVApp.ExecutingMode.Standalone)
                            {
                                if (!File.Exists(path))
                                {
                                    string createText = DateTime.Now.ToString() + Environment.NewLine;
                                    AppendStandaloneLog(createText);
                                }
                            }
                            // On Quad, the charge stops when the new mean falls more than dVdV
                            // below the highest mean seen. For example, with a peak of 14.20 V and
                            // dVdV = 0.05, a mean of 14.14 stops it.
                            if ((meanVoltage - this.lastmeanVoltageFordVdtNimhCharger) < (-dVdV) && reconnected == true)
                            {
                            
                                stopParameter = StopParameter.dVdt;
                                dVdtStep = WithdVdt.EndStep0;

                                if (this.modeLVDAC == LVApp.ExecutingMode.Standalone)
                                {
                                    Int32 convertedMeanVoltage = (Int32)(meanVoltage * 1000);
                                    Int32 convertedmeanTemperature = (Int32)(meanTemperature);
                                    Int32 convertedlastMeanVoltage = (Int32)(this.lastmeanVoltageFordVdtNimhCharger * 1000);
                                    // Each evaluated mean is logged as the interval, the mean
                                    // voltage in mV, the mean temperature and the voltage change
                                    // in mV.
                                    AppendStandaloneLog(valIntervalTemps.ToString() + "," + convertedMeanVoltage.ToString() + "," + convertedmeanTemperature.ToString() + "," + (convertedMeanVoltage - convertedlastMeanVoltage).ToString() + Environment.NewLine);
                                    System.Console.Beep(1500, 1000);
                                    string otherText = (valIntervalTemps).ToString() + "0,0,0,0," + Environment.NewLine;
                                    AppendStandaloneLog(otherText);
                                }
                            }
                            else
                            {
                                if (this.modeLVDAC == LVApp.ExecutingMode.Standalone)
                                {
                                    Int32 convertedMeanVoltage = (Int32)(meanVoltage * 1000);
                                    Int32 convertedmeanTemperature = (Int32)(meanTemperature);
                                    Int32 convertedlastMeanVoltage = (Int32)(this.lastmeanVoltageFordVdtNimhCharger * 1000);
                                    AppendStandaloneLog(valIntervalTemps.ToString() + "," + convertedMeanVoltage.ToString() + "," + convertedmeanTemperature.ToString() + "," + (convertedMeanVoltage - convertedlastMeanVoltage).ToString() + Environment.NewLine);
                                    System.Console.Beep(2500, 100);
                                }
                            }


                            // Each completed mean is evaluated once. ConvertData sets the flag
                            // again when the next mean is ready.
                            readyToCheckNimhChargerdV = false;
                            // Only rises update the reference, so it tracks the peak voltage.
                            if (meanVoltage > this.lastmeanVoltageFordVdtNimhCharger)
                            {
                                this.lastmeanVoltageFordVdtNimhCharger = meanVoltage;
                            }
                            // The interval column advances by 15 for each evaluated mean.
                            this.valIntervalTemps += 15;
                        }



                        // On Quad, the temperature cutoff goes straight to EndStep0, like the dV
                        // stop. The low-temperature stop passes through Step1 instead.
                        if (meanTemperature > tco && reconnected == true)
                        {
                            stopParameter = StopParameter.TCO;
                            dVdtStep = WithdVdt.EndStep0;
                        }
                        else if (liveTemperature <= TEMP_MIN && dif > 120 && reconnected == true)
                        {
                            stopParameter = StopParameter.TMIN;
                            dVdtStep = WithdVdt.Step1;
                        }
                    }
                    else
                    {
                        if (meanVoltage > maxVoltage)
                        {
                            // Outside Quad, the peak is updated on every call, so the same mean
                            // may be compared several times.
                            maxVoltage = meanVoltage;
                        }

                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Bulk;
                        current = dVCurrent;
                        voltage = VOLTAGE_LIMIT;

                        if (meanTemperature > tco && reconnected == true)
                        {
                            stopParameter = StopParameter.TCO;
                            dVdtStep = WithdVdt.Step1;
                        }
                        else if ((meanVoltage - maxVoltage) < (-dVdV) && reconnected == true)
                        {
                            // For example, a peak of 14.20 V and a new mean of 14.14 V give −0.06,
                            // which is below −0.05, so the charge stops.
                            stopParameter = StopParameter.dVdt;
                            dVdtStep = WithdVdt.Step1;
                        }
                        else if (liveTemperature <= TEMP_MIN && dif > 120 && reconnected == true)
                        {
                            stopParameter = StopParameter.TMIN;
                            dVdtStep = WithdVdt.Step1;
                        }
                    }
                    break;

                case WithdVdt.Step1:
                    parameterType = ParameterType.Current;
                    chargeStep = ChargeStep.Over;
                    dVdtStep = WithdVdt.EndStep0;

                    current = 0;
                    voltage = VOLTAGE_LIMIT;
                    break;

                // EndStep0 raises the stop error again on every call.
                case WithdVdt.EndStep0:
                    data8960Receiver?.SetErrorType8960(ErrorType.ErrArret);
                    chargeStep = ChargeStep.Over;
                    break;
            }
            frequency = 0;
            offset = 0;

            if (liveTemperature <= TEMP_MIN && reconnected == true && powerBtnState == Power.On)
            {
                data8960Receiver?.SetErrorType8960(ErrorType.ErrThermistance);   // Erreur de thermistance avec message personalisé    
            }
        }

        /// <summary>
        /// I/O and permission errors are swallowed, so a failed log write never interrupts the
        /// charger. Any other exception still propagates.
        /// </summary>
        private void AppendStandaloneLog(string text)
        {
            try
            {
                File.AppendAllText(path, text);
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        private void CalculParamWithdTdt()
        {
            if (powerBtnState == Power.On)
            {
                switch (dTdtStep)
                {
                    case WithdTdt.Init:
                        initTime = DateTime.Now.Ticks;

                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Init;
                        current = dTCurrent;
                        voltage = VOLTAGE_LIMIT;

                        if (nbIteration <= 0)
                        {
                            dTdtStep = WithdTdt.Step0;
                        }
                        break;

                    case WithdTdt.Step0:
                        newTime = DateTime.Now.Ticks;
                        double diff = newTime - initTime;
                        diff /= 10000000;

                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Bulk;
                        current = dTCurrent;
                        voltage = VOLTAGE_LIMIT;
                        if (meanTemperature > tco && reconnected == true)
                        {
                            stopParameter = StopParameter.TCO;
                            dTdtStep = WithdTdt.Step2;
                        }
                        else if (((meanTemperature - lastMeanTemperature) / meanDelay * 60) > dTdT && reconnected == true)
                        {
                            // For example, means of 30.0 and then 30.9 taken 60 s apart give a
                            // rise of 0.9 per minute, above the default 0.85, so the charge stops.
                            stopParameter = StopParameter.dTdt;
                            dTdtStep = WithdTdt.Step2;
                        }
                        else if (liveTemperature <= TEMP_MIN && diff > 120 && reconnected == true)
                        {
                            stopParameter = StopParameter.TMIN;
                            dTdtStep = WithdTdt.Step1;
                        }
                        break;

                    case WithdTdt.Step1:
                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Over;
                        dTdtStep = WithdTdt.Step2;

                        current = 0;
                        voltage = VOLTAGE_LIMIT;
                        break;

                    case WithdTdt.Step2:
                        data8960Receiver?.SetErrorType8960(ErrorType.ErrArret);
                        chargeStep = ChargeStep.Over;
                        break;
                }
                frequency = 0;
                offset = 0;

                if (liveTemperature <= TEMP_MIN && reconnected == true && powerBtnState == Power.On)
                {
                    data8960Receiver?.SetErrorType8960(ErrorType.ErrThermistance);   // Erreur de thermistance avec message personalisé    
                }
            }
        }

        /// <summary>
        /// Fast charge, then a timed top-up, then maintenance. TCO ends any of these through Step3,
        /// and a low thermistor reading ends them through Step2.
        /// </summary>
        private void CalculParamThreeStepCharge()
        {
            if (powerBtnState == Power.On)
            {
                double diff;
                switch (threeStepChargeStep)
                {
                    case ThreeStepCharge.Init:
                        initTime = DateTime.Now.Ticks;

                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Init;
                        current = tscCurrent1;
                        voltage = VOLTAGE_LIMIT;

                        if (nbIteration <= 0)
                        {
                            threeStepChargeStep = ThreeStepCharge.Step0;
                        }
                        break;

                    // Leaves fast charge when the mean temperature rises faster than tscdT1 per
                    // minute. This test comes after the TCO and low-temperature tests.
                    case ThreeStepCharge.Step0:
                        newTime = DateTime.Now.Ticks;
                        diff = newTime - initTime;
                        diff /= 10000000;

                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.FastCharge;
                        current = tscCurrent1;
                        voltage = VOLTAGE_LIMIT;

                        if (meanTemperature > tco && reconnected == true)
                        {
                            stopParameter = StopParameter.TCO;
                            threeStepChargeStep = ThreeStepCharge.Step3;
                        }
                        else if (liveTemperature <= TEMP_MIN && diff > 120 && reconnected == true)
                        {
                            stopParameter = StopParameter.TMIN;
                            threeStepChargeStep = ThreeStepCharge.Step2;
                        }
                        else if (((meanTemperature - lastMeanTemperature) / meanDelay * 60) > tscdT1 && reconnected == true)
                        {
                            // The clock restarts so that the top-up duration is measured from
                            // entry into Step1.
                            initTime = DateTime.Now.Ticks;
                            threeStepChargeStep = ThreeStepCharge.Step1;
                        }
                        break;

                    case ThreeStepCharge.Step1:
                        newTime = DateTime.Now.Ticks;
                        diff = newTime - initTime;
                        diff /= 10000000;

                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Topup;
                        current = tscCurrent2;
                        voltage = VOLTAGE_LIMIT;

                        if (meanTemperature > tco && reconnected == true)
                        {
                            stopParameter = StopParameter.TCO;
                            threeStepChargeStep = ThreeStepCharge.Step3;
                        }
                        else if (liveTemperature <= TEMP_MIN && diff > 120 && reconnected == true)
                        {
                            stopParameter = StopParameter.TMIN;
                            threeStepChargeStep = ThreeStepCharge.Step2;
                        }
                        else if (diff > (tscDuration2 * 60) && reconnected == true)
                        {
                            // With the default of 30 minutes, the charger moves to Step4 after
                            // 1800 s.
                            threeStepChargeStep = ThreeStepCharge.Step4;
                        }
                        break;

                    // Step4 keeps the clock started on entry to Step1, so the 120 s condition for
                    // the low-temperature stop is already met. This step has no timed exit.
                    case ThreeStepCharge.Step4:
                        newTime = DateTime.Now.Ticks;
                        diff = newTime - initTime;
                        diff /= 10000000;

                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Maintain;
                        current = tscCurrent3;
                        voltage = VOLTAGE_LIMIT;

                        if (meanTemperature > tco && reconnected == true)
                        {
                            stopParameter = StopParameter.TCO;
                            threeStepChargeStep = ThreeStepCharge.Step3;
                        }
                        else if (liveTemperature <= TEMP_MIN && diff > 120 && reconnected == true)
                        {
                            stopParameter = StopParameter.TMIN;
                            threeStepChargeStep = ThreeStepCharge.Step2;
                        }
                        break;

                    case ThreeStepCharge.Step2:
                        parameterType = ParameterType.Current;
                        chargeStep = ChargeStep.Over;
                        threeStepChargeStep = ThreeStepCharge.Step3;

                        current = 0;
                        voltage = VOLTAGE_LIMIT;
                        break;

                    case ThreeStepCharge.Step3:
                        data8960Receiver?.SetErrorType8960(ErrorType.ErrArret);
                        chargeStep = ChargeStep.Over;
                        break;
                }
                frequency = 0;
                offset = 0;

                if (liveTemperature <= TEMP_MIN && reconnected == true && powerBtnState == Power.On)
                {
                    data8960Receiver?.SetErrorType8960(ErrorType.ErrThermistance);           // Erreur de thermistance avec message personalisé    
                }
            }
        }

        private void CalculParamDischarger()
        {
            if (powerBtnState == Power.On)
            {
                switch (dischargeStep)
                {
                    case DischargeStep.Init:
                        initTime = DateTime.Now.Ticks;
                        dischargerActivatedDuration = 0;

                        parameterType = ParameterType.Current;
                        // The discharger draws current, so the setpoint is negative.
                        current = -disCurrent;
                        voltage = VOLTAGE_LIMIT;
                        dischargerMeanReady = false;
                        // For example, three frames after StartInFirmware the countdown reaches 0,
                        // and the next call moves to Step0.
                        if (nbIterationForDischarger <= 0)
                        {
                            dischargeStep = DischargeStep.Step0;
                        }
                        break;

                    case DischargeStep.Step0:
                        newTime = DateTime.Now.Ticks;
                        double diff = newTime - initTime;
                        diff /= 10000000;
                        // The reported duration follows the elapsed seconds until a stop replaces
                        // it.
                        dischargerActivatedDuration = diff;

                        parameterType = ParameterType.Current;
                        current = -disCurrent;
                        voltage = VOLTAGE_LIMIT;

                        // The voltage cutoff is honoured only after a mean computed since Init
                        // exists.
                        if (meanVoltage < disVoltageCutoff && dischargerMeanReady && reconnected == true)
                        {
                            stopParameter = StopParameter.DOD;
                            dischargeStep = DischargeStep.Step1;
                            // On either stop, the reported duration is set to the full programmed
                            // duration.
                            dischargerActivatedDuration = disDuration * 60;
                        }
                        else if (diff > (disDuration * 60) && reconnected == true)
                        {
                            stopParameter = StopParameter.DURATION;
                            dischargeStep = DischargeStep.Step1;
                            dischargerActivatedDuration = disDuration * 60;
                        }
                        break;

                    // Step1 holds zero current and raises no error, unlike the end steps of the
                    // chargers.
                    case DischargeStep.Step1:
                        parameterType = ParameterType.Current;
                        current = 0;
                        voltage = VOLTAGE_LIMIT;
                        break;
                }
                frequency = 0;
                offset = 0;
            }
        }

        /// <summary>
        /// Picks the speed or torque setpoint for the load type. In load mode, Build8960Cmd sends
        /// speed (or sum) and torque but not parameterType, because byte 12 carries the pulley
        /// index.
        /// </summary>
        public void CalculLoadParameter()
        {
            switch (_8960LoadType)
            {
                // LM
                case (int)LVEms8960.LoadType.MotorQ1:
                case (int)LVEms8960.LoadType.LoadMachineGenerator:
                    parameterType = ParameterType.Torque;
                    torque = tqTorque2Quad;
                    speed = 0;
                    break;
                case (int)LVEms8960.LoadType.LoadMachineGeneratorSpeedControlCW:
                    parameterType = ParameterType.Voltage;
                    speed = spPrimeMoverCW;
                    torque = 0;
                    break;
                case (int)LVEms8960.LoadType.LoadMachineGeneratorSpeedControlCCW:
                    parameterType = ParameterType.Voltage;
                    speed = spPrimeMoverCCW;
                    torque = 0;
                    break;
                case (int)LVEms8960.LoadType.LoadMachineDynamometer:
                    parameterType = ParameterType.Speed;
                    speed = spPrimeMover;
                    torque = 0;
                    break;
                case (int)LVEms8960.LoadType.LoadMachineDynamometerSpeedControlCW:
                    parameterType = ParameterType.Speed;
                    speed = spCSPrimeMoverCW;
                    torque = 0;
                    break;
                case (int)LVEms8960.LoadType.LoadMachineDynamometerSpeedControlCCW:
                    parameterType = ParameterType.Speed;
                    speed = spCSPrimeMoverCCW;
                    torque = 0;
                    break;
                case (int)LVEms8960.LoadType.LoadMachineMotor:
                    parameterType = ParameterType.Torque;
                    torque = tqPrimeMover;
                    speed = 0;
                    break;
                case (int)LVEms8960.LoadType.LoadMachineMotorTorqueControlCW:
                    parameterType = ParameterType.Torque;
                    torque = tqCTPrimeMoverCW;
                    speed = 0;
                    break;
                case (int)LVEms8960.LoadType.LoadMachineMotorTorqueControlCCW:
                    parameterType = ParameterType.Torque;
                    torque = tqCTPrimeMoverCCW;
                    speed = 0;
                    break;
                // ML
                case (int)LVEms8960.LoadType.MotorTN:
                    // MotorTN sets only the inertia. Its speed setpoint is the integrated sum.
                    parameterType = ParameterType.Speed;
                    inertia = mlInertia;
                    break;
                // SS
                case (int)LVEms8960.LoadType.MotorQ1SS:
                    switch (speedSweepStep)
                    {
                        case SpeedSweep.Init:
                            // Init restarts the clock on every call, so the step timing starts
                            // from the call that moves to Process.
                            initTime = DateTime.Now.Ticks;
                            dataTableStep = 1;

                            parameterType = ParameterType.Speed;
                            speed = ssStartSpeed;
                            torque = 0;

                            // The sweep stays in Init, and the step timer keeps restarting, until
                            // the power button is on.
                            if (powerBtnState == Power.On)
                            {
                                speedSweepStep = SpeedSweep.Process;
                            }
                            this.data8960Receiver?.SetEndSweep(false);
                            break;

                        case SpeedSweep.Process:
                            newTime = DateTime.Now.Ticks;
                            double diff = newTime - initTime;
                            diff /= 10000000;

                            parameterType = ParameterType.Speed;
                            // Step k of the speed sweep is at start + (k − 1)·(finish − start)/N.
                            // The defaults (0 to 1000 rpm in 25 steps) give 40 rpm per step.
                            speed = ((dataTableStep - 1) * (ssFinishSpeed - ssStartSpeed) / ssStepNumber) + ssStartSpeed;
                            if (ssFinishSpeed > ssStartSpeed)
                            {
                                if (speed > ssFinishSpeed)
                                {
                                    speed = ssFinishSpeed;
                                }
                            }
                            else
                            {
                                if (speed < ssFinishSpeed)
                                {
                                    speed = ssFinishSpeed;
                                }
                            }
                            torque = 0;

                            // Each step is recorded once its time has passed, counted from an
                            // initial settling time. The default sweep ends at 15 + 5·25 = 140 s.
                            if (diff > ssInitTime + (ssStepTime * (dataTableStep - 1)))
                            {
                                if (this.iDataTableProxy != null && this._8960RecordData == YesNo.Yes)
                                {
                                    iDataTableProxy.RecordData();
                                }

                                // For example, step 1 is recorded after 15 s at the start speed
                                // and step 2 after 20 s, and step 26 reaches the default 1000 rpm.
                                dataTableStep++;
                            }
                            if (diff >= (ssInitTime + (ssStepTime * ssStepNumber)))
                            {
                                // With the defaults, Stop is reached at 140 s.
                                speedSweepStep = SpeedSweep.Stop;
                            }
                            break;

                        case SpeedSweep.Stop:
                            newTime = DateTime.Now.Ticks;
                            double temp = newTime - initTime;
                            temp /= 10000000;

                            // Clearing power makes the next frame send an off command, which ends
                            // the sweep on the device.
                            _8960Power = Power.Off;
                            this.data8960Receiver?.SetEndSweep(true);
                            break;
                    }
                    break;
                // TS
                case (int)LVEms8960.LoadType.LoadMachineDynamometerTS:
                    switch (torqueSweepStep)
                    {
                        case TorqueSweep.Init:
                            // Works like the speed sweep Init: the clock restarts until power is
                            // on.
                            initTime = DateTime.Now.Ticks;
                            dataTableStep = 1;

                            parameterType = ParameterType.Torque;
                            torque = tsStartTorque;
                            speed = 0;

                            if (powerBtnState == Power.On)
                            {
                                torqueSweepStep = TorqueSweep.Process;
                            }
                            this.data8960Receiver?.SetEndSweep(false);
                            break;

                        case TorqueSweep.Process:
                            newTime = DateTime.Now.Ticks;
                            double diff = newTime - initTime;
                            diff /= 10000000;

                            parameterType = ParameterType.Torque;
                            // The torque step follows elapsed time as floor(t/stepTime). The
                            // defaults (0 to 3 N·m in 25 steps, 5 s) give 0.12 N·m per step and
                            // stop at 5·26 = 130 s.
                            torque = ((int)(diff / tsStepTime)) * (tsFinishTorque - tsStartTorque) / tsStepNumber + tsStartTorque;
                            if (tsFinishTorque > tsStartTorque)
                            {
                                if (torque > tsFinishTorque)
                                {
                                    torque = tsFinishTorque;
                                }
                            }
                            else
                            {
                                if (torque < tsFinishTorque)
                                {
                                    torque = tsFinishTorque;
                                }
                            }
                            speed = 0;

                            // Records at each step boundary (5 s, 10 s and so on) with no settling
                            // time. Unlike the speed sweep, it records whatever _8960RecordData
                            // holds.
                            if (diff > tsStepTime * dataTableStep)
                            {
                                if (this.iDataTableProxy != null)
                                {
                                    iDataTableProxy.RecordData();
                                }

                                dataTableStep++;
                            }
                            if (diff >= tsStepTime * (tsStepNumber + 1))
                            {
                                torqueSweepStep = TorqueSweep.Stop;
                            }
                            break;

                        case TorqueSweep.Stop:
                            // Clears the power and flags the end of the sweep on every call.
                            _8960Power = Power.Off;
                            this.data8960Receiver?.SetEndSweep(true);
                            break;
                    }
                    break;

                // Inertia, Wind, Hyd, Bike
                case (int)LVEms8960.LoadType.EMSynchro:
                    // EMSynchro picks the inertia by emulator type. All of its variants are
                    // speed-controlled through the integrator.
                    switch (_8960EmulatorType)
                    {
                        case EmulatorType.Friction:
                        case EmulatorType.CustomFriction:
                        case EmulatorType.SafetyMode:
                        case EmulatorType.SmallDCMotor:
                        case EmulatorType.GenericMotor:
                        case EmulatorType.UnilineIM:
                        case EmulatorType.MultilineIM:
                            parameterType = ParameterType.Speed;
                            inertia = mlInertia;
                            break;
                        case EmulatorType.Wind:
                            parameterType = ParameterType.Speed;
                            inertia = wtInertia;
                            break;
                        case EmulatorType.Hydraulic:
                            parameterType = ParameterType.Speed;
                            inertia = htInertia;
                            break;
                        case EmulatorType.Bike:
                            parameterType = ParameterType.Speed;
                            // This is the bike's reflected inertia from mass, wheel diameter in mm
                            // and gear ratio. The defaults (90, 700, 18) give 90·700²/1000/18² ≈
                            // 136.
                            inertia = biMass * biWheelDiam * biWheelDiam / 1000 / biGearRatio / biGearRatio;
                            break;
                    }
                    break;
                // Wind
                case (int)LVEms8960.LoadType.RCCurrentRSC:
                    parameterType = ParameterType.Speed;
                    inertia = wtInertia;
                    break;
                // Hydraulic
                case (int)LVEms8960.LoadType.RCCurrentRC:
                    parameterType = ParameterType.Speed;
                    inertia = htInertia;
                    break;
                // These load types send a direct speed instead of the integrated sum.
                case (int)LVEms8960.LoadType.RSCurrentRC:
                case (int)LVEms8960.LoadType.FrictionCalibration:
                case (int)LVEms8960.LoadType.InertiaCalibration:
                    parameterType = ParameterType.Speed;
                    speed = spSpeed4Quad;
                    torque = 0;
                    break;
                // Bike
                case (int)LVEms8960.LoadType.RSCurrentRSC:
                    parameterType = ParameterType.Speed;
                    inertia = biMass * biWheelDiam * biWheelDiam / 1000 / biGearRatio / biGearRatio;
                    break;
            }
        }

        /// <summary>
        /// Runs on a timer thread. It queues an irradiance request built from a full frame, which
        /// also uses up any pending power request.
        /// </summary>
        private void OnSolarPanelLoopTick(object sender, EventArgs e)
        {
            Ask8960Irradiance();
        }
        // For Inertia
        private void OnFirmwareLoopTick(object sender, System.EventArgs e)
        {
            // The 50 ms tick steps the integrator only in load mode, then queues a speed frame
            // that carries the new sum.
            if (loadSwitch == true)
            {
                CalculForFeedbackLoop();
                Ask8960Speed();
            }
        }

        /// <summary>
        /// Runs one integration step. Both the 50 ms tick and Refresh8960 call it in load mode.
        /// </summary>
        private void CalculForFeedbackLoop()
        {
            // The first tick after a reset only records the time and uses Δt = 0, so no speed step
            // is taken from a stale timestamp. LoadType and Set8960OpStatus reset initTimeFB to 0
            // for this reason.
            if (initTimeFB == 0)
            {
                newTimeFB = DateTime.Now.Ticks;
                deltaT = 0;
                initTimeFB = newTimeFB;
            }
            else
            {
                newTimeFB = DateTime.Now.Ticks;
                deltaT = newTimeFB - initTimeFB;
                initTimeFB = newTimeFB;
            }

	        // The order matters. The torque needs the current speed, the inertia must be set
	        // before the integration step, and the new speed uses both.
	        CalculTorqueFromSpeed();
            CalculInertia();
            CalculNewSpeed();
        }

        /// <summary>
        /// A one-shot timer: it stops itself and then re-enables the charger stop tests.
        /// </summary>
        private void OnDeconnexionTick(object sender, EventArgs e)
        {
            timerDeconnection.Stop();
            reconnected = true;
        }

        /// <summary>
        /// Converts instantSpeed in place to the model side, evaluates the selected torque model,
        /// and converts the resulting torque back to the device side.
        /// </summary>
        private void CalculTorqueFromSpeed()
        {
            switch (_8960LoadType)
            {
                case (int)LVEms8960.LoadType.MotorTN:
                    // With the inverted pulley (ratio −1), the speed is flipped before the curve
                    // lookup and the torque is flipped back afterwards. The curve is thus always
                    // read for forward rotation.
                    if (pulleyRatio == -1)
                        instantSpeed = -instantSpeed;
                    instantTorque = CalculMLTorqueFromSpeed(instantSpeed);
                    if (pulleyRatio == -1)
                        instantTorque = -instantTorque;
                    break;
                case (int)LVEms8960.LoadType.EMSynchro:
                    switch (_8960EmulatorType)
                    {
                        case EmulatorType.Friction:
                        case EmulatorType.CustomFriction:
                        case EmulatorType.SafetyMode:
                        case EmulatorType.SmallDCMotor:
                        case EmulatorType.GenericMotor:
                        case EmulatorType.UnilineIM:
                        case EmulatorType.MultilineIM:
	                        if (pulleyRatio == -1)
		                        instantSpeed = -instantSpeed;
	                        instantTorque = CalculMLTorqueFromSpeed(instantSpeed);
	                        if (pulleyRatio == -1)
		                        instantTorque = -instantTorque;
                            break;
                        case EmulatorType.Wind:
	                        ApplyPulleyRatioToWtSpeed();
	                        instantTorque = CalculWTTorqueFromSpeed(instantSpeed);
	                        ApplyPulleyRatioToWtTorque();
                            break;
                        case EmulatorType.Hydraulic:
	                        CalculVanePosition();
	                        // For example, with a ratio of 2, a device speed of 300 rpm is
	                        // modelled at 600 rpm, and the model torque is doubled on the way
	                        // back.
	                        instantSpeed *= pulleyRatio;
	                        instantTorque = CalculHTTorqueFromSpeed(instantSpeed);
	                        instantTorque *= pulleyRatio;
                            break;
                        case EmulatorType.Bike:
	                        instantSpeed *= pulleyRatio;
	                        instantTorque = CalculBiTorqueFromSpeed(instantSpeed);
	                        instantTorque *= pulleyRatio;
                            break;
                    }
                    break;
                // Wind
                case (int)LVEms8960.LoadType.RCCurrentRSC:
                    ApplyPulleyRatioToWtSpeed();
                    instantTorque = CalculWTTorqueFromSpeed(instantSpeed);
                    ApplyPulleyRatioToWtTorque();
                    break;
                // Hydraulic
                case (int)LVEms8960.LoadType.RCCurrentRC:
                    CalculVanePosition();
                    instantSpeed *= pulleyRatio;
                    instantTorque = CalculHTTorqueFromSpeed(instantSpeed);
                    instantTorque *= pulleyRatio;
                    break;
                // Bike
                case (int)LVEms8960.LoadType.RSCurrentRSC:
	                instantSpeed *= pulleyRatio;
	                instantTorque = CalculBiTorqueFromSpeed(instantSpeed);
	                instantTorque *= pulleyRatio;
                    break;
            }
        }

	    private void ApplyPulleyRatioToWtSpeed()
	    {
		    switch (wtType)
		    {
			    case WindTurbineType.Fixed35Degree:
				    // Fixed35Degree scales by the pulley ratio. The other turbine types scale by
				    // the turbine gear ratio instead, so the two ratios never apply together.
				    instantSpeed *= pulleyRatio;
				    break;
			    case WindTurbineType.VPitchControl:
			    case WindTurbineType.Passive:
			    case WindTurbineType.VPitchWithLookup:
				    instantSpeed /= wtGearRatio;
				    break;
		    }
        }
        	
        private void ApplyPulleyRatioToWtTorque()
        {
            switch (wtType)
            {
                // For each turbine type, the torque is scaled the same way as the speed.
                case WindTurbineType.Fixed35Degree:
                    instantTorque *= pulleyRatio;
                    break;
                case WindTurbineType.VPitchControl:
                case WindTurbineType.Passive:
                case WindTurbineType.VPitchWithLookup:
                    instantTorque /= wtGearRatio;
                    break;
            }
        }
	
        private void CalculInertia()
        {
            // The inertia starts from the value chosen in CalculLoadParameter and is then
            // reflected through the pulley or gear ratio. Reflection uses |ratio| so an inverted
            // pulley never makes it negative.
            instantInertia = inertia;
		    switch (_8960LoadType)
		    {
			    case (int)LVEms8960.LoadType.EMSynchro:
				    switch (_8960EmulatorType)
				    {
					    case EmulatorType.Wind:
						    ApplyPulleyRatioToWtInertia();
						    break;
					    case EmulatorType.Hydraulic:
						    instantInertia *= Math.Abs(pulleyRatio);
						    break;
					    case EmulatorType.Bike:
						    instantInertia *= Math.Abs(pulleyRatio);
						    break;
				    }
				    break;
			    // Wind
			    case (int)LVEms8960.LoadType.RCCurrentRSC:
				    ApplyPulleyRatioToWtInertia();
				    break;
			    // Hydraulic
			    case (int)LVEms8960.LoadType.RCCurrentRC:
				    instantInertia *= Math.Abs(pulleyRatio);
				    break;
			    // Bike
			    case (int)LVEms8960.LoadType.RSCurrentRSC:
				    instantInertia *= Math.Abs(pulleyRatio);
				    break;
		    }
        }

        private void ApplyPulleyRatioToWtInertia()
        {
            switch (wtType)
            {
                case WindTurbineType.Fixed35Degree:
                    // Fixed35Degree multiplies by |ratio|, and the other types divide by the gear
                    // ratio, so a gear ratio of 2 halves the inertia.
                    instantInertia = inertia * Math.Abs(pulleyRatio);
                    break;
                case WindTurbineType.VPitchControl:
                case WindTurbineType.Passive:
                case WindTurbineType.VPitchWithLookup:
                    instantInertia = inertia / wtGearRatio;
                    break;
            }
        }
	

        private void CalculWindturbineParameter()
        {
		    // This marks the speed beyond which the torque polynomial is replaced by a straight
		    // line. For example, wind at 5 m/s gives 118.85491·5/0.6 ≈ 990 rpm.
		    sLimit = (118.85491f * wtWindSpeed) / WT_RAY;
		    m = CalculWTSlopeFromSpeed(sLimit);
		    // The intercept is chosen so that the line m·s + b passes through zero at sLimit.
		    b = -(m * sLimit);
	    }

        private void CalculVanePosition()
        {
            // The vane position integrates the vane speed in units per second, with deltaT in 100
            // ns ticks. It is then held within 0–100.
            instantVanePosition += deltaT / 10000000f * htVaneSpeed;
            // 0 - 100 degree
            if (instantVanePosition < 0)
                instantVanePosition = 0;

            // For example, a vane speed of 10 over a 50 ms step adds 0.5, and a position of 99.8
            // plus 0.5 is held at 100.
            if (instantVanePosition > 100)
                instantVanePosition = 100;
        }

        /// <summary>
        /// Hydraulic turbine torque at shaft speed s in rpm, computed from the vane position and
        /// the coefficient set for the AC network. data8960Receiver must be set because its
        /// ACNetwork is read directly.
        /// </summary>
        private float CalculHTTorqueFromSpeed(float s)
        {
            double turbineGain,turbineOffset,turbineR1,turbineR2,turbineB,turbineC;
            double v;
            double v2;
            double vangle;
            double vangle2;
            double rpmMax = 360.0;
            double windSpeed = s;
            double windSpeed2 = windSpeed * windSpeed;
            double windSpeed3 = windSpeed * windSpeed * windSpeed;

            // 50 Hz 220 V, T1 and any unlisted network share one coefficient set. 50 Hz 230 V and
            // both 60 Hz entries share the other.
            switch (data8960Receiver.ACNetwork)
            {
                case ACNetwork.Hz50_220V:
                case ACNetwork.T1:
                    turbineGain = 0.0001728;
                    turbineOffset = 0.01993;
                    turbineR1 = 1.007198499707E-8;
                    turbineR2 = 6.523102120667E-6;
                    turbineB = 0.075793553088;
                    turbineC = 0.4465280090267;
                    break;
                case ACNetwork.Hz50_230V:
                case ACNetwork.Hz60_100V:
                case ACNetwork.Hz60_127V:
                    turbineGain = 0.0001728;
                    turbineOffset = 0.01993;
                    turbineR1 = 1.7822E-08;
                    turbineR2 = 1.06427E-05;
                    turbineB = 0.089898989;
                    turbineC = 0.935841238;
                    break;
                default:
                    turbineGain = 0.0001728;
                    turbineOffset = 0.01993;
                    turbineR1 = 1.007198499707E-8;
                    turbineR2 = 6.523102120667E-6;
                    turbineB = 0.075793553088;
                    turbineC = 0.4465280090267;
                    break;
            }

            // The vane position 0–100 is mapped to 0–25, the range of the vane-angle term. At 100
            // the ratio in turbineP is exactly 1.
            v = (instantVanePosition*25.0/100.0);
            v2 = v*v;
            vangle = 25.0;
            vangle2 = vangle*vangle;
            // The vane term runs from 0 to 1 and is scaled by rpmMax/100 = 3.6. For example, with
            // the vane at 100 and s = 0 on the first coefficient set, this gives 3.6·0.4465 ≈
            // 1.61, and the torque below comes to about 0.77.
            turbineP = ((-turbineGain*v2)+(turbineOffset*v))/((-turbineGain*vangle2)+(turbineOffset*vangle)) * rpmMax / 100.0 *  // RPMMax
                        (-(turbineR1*windSpeed3) + (turbineR2*windSpeed2) + (turbineB*windSpeed) + turbineC)    // Turbine Torque
                            - WT_RAY * Math.PI * windSpeed / 60;                                             // Ball Bearing Loss   


            
            // Power is converted to torque with T = P·60/(2π·n). Below 20 rpm the divisor is held
            // at 20 rpm, so the torque stays finite at standstill instead of growing without bound
            // as the speed approaches zero.
            float spTorque;
            if (s < 20)
            {
                spTorque = (float)(turbineP * 60f / (2 * Math.PI * 20));
            }
            else
            {
                spTorque = (float)(turbineP * 60f / (2 * Math.PI * s));
            }
            return spTorque;
            
        }

        /// <summary>
        /// Wind torque at shaft speed s in rpm. The polynomial uses |s|, while the sLimit test uses
        /// s itself.
        /// </summary>
        private float CalculWTTorqueFromSpeed(float s)
        {
		    float spTorque;
		    float winSpe =  Math.Abs(s);
            float wtRay = 0;
        
		    float wtCq;
		    // With no wind the torque is forced to zero. Several terms below divide by the wind
		    // speed.
		    if(wtWindSpeed == 0)
		    {
			    spTorque = 0;
			    return spTorque;
		    }
        
		    switch(wtType)
		    {
			    case WindTurbineType.Fixed35Degree:
			    case WindTurbineType.VPitchControl:
                    wtRay = WT_RAY;
                    //Fixed 35;
                    if (s < sLimit)
                    {
                        spTorque = (float)(wtAirDensity * (A0 * Math.Pow((double)wtRay, 9) * Math.Pow((double)winSpe, 6) / Math.Pow((double)wtWindSpeed, 4)
                                - A1 * Math.Pow(wtRay, 8) * Math.Pow(winSpe, 5) / Math.Pow(wtWindSpeed, 3)
                                + A2 * Math.Pow(wtRay, 7) * Math.Pow(winSpe, 4) / Math.Pow(wtWindSpeed, 2)
                                - A3 * Math.Pow(wtRay, 6) * Math.Pow(winSpe, 3) / wtWindSpeed
                                + A4 * Math.Pow(wtRay, 5) * winSpe * winSpe + A5 * Math.Pow(wtRay, 4) * winSpe * wtWindSpeed
                                + A6 * Math.Pow(wtRay, 3) * Math.Pow(wtWindSpeed, 2)));
                    }
                    else
                    {
                        // Above sLimit, the line through (sLimit, 0) with slope m replaces the
                        // polynomial.
                        spTorque = m * s + b;
                    }
                    break;
                case WindTurbineType.Passive:
                    wtRay = WT_RAY_PASSIVE;
                    //Passive Cq;
                    float param1 = (float)(2.0f * Math.PI * wtRay * winSpe / (60.0f * wtWindSpeed * wtGearRatio));
                    // param1 is the tip-speed ratio: 2π·r·n/60 divided by the wind speed and the
                    // gear ratio. It comes from |s|, so it is never negative, and above 16.2 the
                    // coefficient is 0.
                    if (param1 < 0)
                        wtCq = 0.006f;
                    else if (param1 > 16.2)
                        wtCq = 0.000f;
                    else
                        wtCq = (Cq[(int)(param1 * 5.0f) + 1, 1] - Cq[(int)(param1 * 5.0f), 1]) * (param1 * 5.0f - (int)(param1 * 5.0f)) +
                            Cq[(int)(param1 * 5.0f), 1];
                    // The torque is Cq·ρ·V²·π·r³/2, which is the swept area π·r² times the lever
                    // arm r.
                    spTorque = wtCq * wtAirDensity * (float)Math.Pow(wtWindSpeed, 2)
                        * wtRay * (float)Math.PI * wtRay * wtRay / 2;
                    break;
                case WindTurbineType.VPitchWithLookup:
                    // A zero speed is nudged to 0.01 so that param1, which is later divided into,
                    // is never 0.
                    if (winSpe == 0)
                        winSpe = 0.01f;
                    wtRay = WT_RAY;
                    //VPitch with Lookup;
                    param1 = (float)(2.0f * Math.PI * wtRay * winSpe / (60.0f * wtWindSpeed * wtGearRatio));
                    // param2 is a tip-speed ratio adjusted for pitch. param3 divides the resulting
                    // power coefficient by param1 to give a torque coefficient.
                    float param2 = (float)(1.0f / (1.0f / (param1 + 0.08f * wtPitch) - (0.035f / (Math.Pow(wtPitch, 3) + 1))));
                    float param3 = (float)((C1 * (C2 / param2 - C3 * (double)wtPitch - C4) *
                                        Math.Pow(Math.E, (-C5 / param2)) + C6 * param1) / param1);
                    spTorque = param3 * wtAirDensity * (float)Math.Pow(wtWindSpeed, 2)
                        * wtRay * (float)Math.PI * wtRay * wtRay / 2;
                    break;

                default:
                    return 0;
            }
        	return spTorque;
        }

        /// <summary>
        /// Derivative of the CalculWTTorqueFromSpeed polynomial with respect to s. Each term is
        /// multiplied by its power of speed and that power is lowered by one, so the constant A6
        /// term drops out.
        /// </summary>
        private float CalculWTSlopeFromSpeed(float s)
        {
            float slopeWT;
            float wtRay = WT_RAY;
            if (wtWindSpeed == 0)
            {
                slopeWT = 0;
            }
            else
            {
                slopeWT = (float)(wtAirDensity * (A0 * Math.Pow((double)wtRay, 9) * 6 * Math.Pow((double)s, 5) / Math.Pow((double)wtWindSpeed, 4)
                                                - A1 * Math.Pow((double)wtRay, 8) * 5 * Math.Pow((double)s, 4) / Math.Pow((double)wtWindSpeed, 3)
                                                + A2 * Math.Pow((double)wtRay, 7) * 4 * Math.Pow((double)s, 3) / Math.Pow((double)wtWindSpeed, 2)
                                                - A3 * Math.Pow((double)wtRay, 6) * 3 * Math.Pow((double)s, 2) / wtWindSpeed
                                                + A4 * Math.Pow((double)wtRay, 5) * 2 * s + A5 * Math.Pow((double)wtRay, 4) * wtWindSpeed));
            }
            /*
             * torque = m*vitesse + b
             * m = pentes
             * b = ordonnes a l'origine
             */
            return slopeWT;
        }

        private float CalculBiTorqueFromSpeed(float s)
        {
            float fRollRes, fAirRes, fSlope;
            // The motor rpm is converted to road speed via the wheel diameter in mm and the gear
            // ratio.
            float angularspeed = (float)(Math.PI * s * (biWheelDiam / 1000) / 60 / biGearRatio);
            // The resistances oppose motion: a positive road speed gets negative forces, and
            // otherwise the forces are positive.
            if (angularspeed > 0)    // Negative == in same direction
            {
                fRollRes = -(biCoeffRoll * biMass * 9.81f);           // Calculate rolling resistance [N]
            }
            else
            {
                fRollRes = (biCoeffRoll * biMass * 9.81f);           // Calculate rolling resistance [N]
            }
            if (angularspeed > 0)    // Negative == in same direction
            {
                // The wind speed adds to the road speed, so a headwind is a positive biWindSpeed.
                fAirRes = -(biDrag * biAirDensity * biArea * (angularspeed + biWindSpeed) * (angularspeed + biWindSpeed) / 2);           // Calculate the aerodynamic drag [N]
            }
            else
            {
                fAirRes = (biDrag * biAirDensity * biArea * (angularspeed + biWindSpeed) * (angularspeed + biWindSpeed) / 2);           // Calculate the aerodynamic drag [N]
            }
            // The grade is in percent, so 5 means a rise of 5 m per 100 m.
            fSlope = -biMass * 9.81f * biRoadGrade / 100;   // Calculate the slope [N]

            // The forces are multiplied by the wheel radius in metres and divided by the gear
            // ratio. For example, at standstill with the defaults, the 8.83 N of rolling
            // resistance gives 8.83·0.7/36 ≈ 0.17 N·m.
            float spTorque = (fRollRes + fAirRes + fSlope) * biWheelDiam / 1000 / (2 * biGearRatio);

            float spCycTorque;

            // Power Calculation
            if (s == 0)
            {
                // At exactly 0 rpm, where P·60/(2π·n) has no value, the rider torque is fixed at
                // 1000.
                spCycTorque = 1000;
            }
            else
            {
                // For example, 150 W at 60 rpm gives 150·60/(2π·60) ≈ 23.9 N·m.
                spCycTorque = (biPowerRider * 60 / (2 * (float)Math.PI * (float)Math.Abs(s)));
            }

            spTorque = spTorque + spCycTorque;
            return spTorque;
        }

        private float CalculMLTorqueFromSpeed(float s)
        {
            // With no curve set, the ML torque is 0.
            if (mlTNCurve != null)
            {
                // Speeds at or beyond the last curve point keep the last point's torque, because
                // the loop finds no row to interpolate in.
                float torque = mlTNCurve[mlTNCurve.GetLength(0) - 1, 1];
                for (int i = 1; i < mlTNCurve.GetLength(0); i++)
                {
                    // The speed is expressed as a percentage of 3000 rpm to match the curve's x
                    // axis. The curve's y axis is a percentage of 3 N·m. For example, 1500 rpm
                    // reads the curve at 50, and a curve value of 40 returns 1.2 N·m.
                    if (s / 3000 * 100 < mlTNCurve[i, 0])
                    {
                        // Linear interpolation between rows i−1 and i of the curve.
                        torque = ((s / 3000 * 100 - mlTNCurve[i, 0]) * (mlTNCurve[i, 1] - mlTNCurve[i - 1, 1]) / (mlTNCurve[i, 0] - mlTNCurve[i - 1, 0]) + mlTNCurve[i, 1]);
                        break;
                    }
                }
                torque = torque / 100 * 3;
                return torque;
            }
            return 0;
        }

	    // Lookup definition for Solar Panel
        private void CreateSolarPanelTables()
        {
            // The effective irradiance is the irradiance times cosθ in Tilt mode, and the plain
            // irradiance otherwise.
            float iMpp;
            if (spePanelCtrl == PanelCtrlEnum.Tilt)
            {
                iMpp = (float)(this.speIrradiance * speCosTeta);
            }
            else
            {
                iMpp = this.speIrradiance;
            }
            // A zero irradiance is replaced by 0.001, so the shaded-string terms never see exactly
            // 0.
            if (iMpp == 0)
            {
                iMpp = 0.001f;
            }
            float DiodeCnt = 0;
            float shading = 0;
            float ShadingMode = 0;
            // Even voltage: no diode drop, the full series count, and a current scaled by the
            // irradiance.
            if (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEvenVoltage)
            {
                DiodeCnt = 0;
                ShadingMode = speNbrInSeries;
                shading = iMpp;
            }
            else if (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEvenCurrent)
            {
                switch (speShading)
                {
                    case SpeShadingEnum.Total:
                        // For total shading, the bypass-diode voltage is a polynomial in the
                        // irradiance. One module fewer is counted in series.
                        DiodeCnt = (float)(-675 * Math.Pow(iMpp, 6) + 2308 * Math.Pow(iMpp, 5) - 3097 * Math.Pow(iMpp, 4) + 2063 * Math.Pow(iMpp, 3) - 711 * Math.Pow(iMpp, 2) + 120 * iMpp + 1.6);
                        // For example, at full irradiance the diode polynomial above gives 9.6.
                        ShadingMode = speNbrInSeries - 1;
                        shading = iMpp;
                        break;
                    case SpeShadingEnum.Partial:
                        // Partial shading: a fixed diode drop of 0.7, one module fewer in series,
                        // and an unscaled current.
                        DiodeCnt = 0.7f;
                        ShadingMode = speNbrInSeries - 1;
                        shading = 1;
                        break;
                }
            }

            for (int T = 0; T < LOOKUP_8960_SIZE; T++)
            {
                // The 512 points span the cell voltage from 0 to SP_ECC1. Each voltage is scaled
                // by the series count and 18, and each current by the parallel count and the
                // shading factor.
                float ECC1_T = SP_ECC1 * T / 511.0f;
                // For example, at T = 0 with even voltage and 6 modules in series: 0 − 0.35·0.106
                // = −0.0371, and multiplying by 6·18 gives about −4.0, which the check below
                // clamps to 0.
                vpv[T] = (float)((ECC1_T - SP_RS * (SP_ISC - SP_I0 * (Math.Exp(ECC1_T / SP_VT) - 1) - ECC1_T / SP_RP)) * ShadingMode) * 18 + DiodeCnt;
                // For example, at T = 0 with 30 in parallel and a shading factor of 1, the current
                // is 0.106·30 = 3.18 A. The 0.02·(1 − shading) term shifts the diode voltage
                // whenever the shading factor is below 1.
                ipv[T] = (float)((SP_ISC -
                                (SP_I0 * (Math.Exp((ECC1_T + 0.02f * (1 - shading)) / SP_VT) - 1)) -
                                (ECC1_T / SP_RP)) * speNbrInParallel * shading);
                // Negative points are clamped to 0, so the curve never reports reverse voltage or
                // current.
                if (vpv[T] < 0)
                {
                    vpv[T] = 0;
                }
                if (ipv[T] < 0)
                {
                    ipv[T] = 0;
                }
            }
        }

        // Useful methods for sending and receiving data

        private byte ConvertPowerSupplyTypeForFirmware(PowerSupplyType value)
        {
            // The value 99 remains for any type not listed.
            byte psType = 99;
            // Maps the source type to the firmware code sent in byte 1. Several types share a
            // code: for example, the lead-acid float charger is 7 whether it is chosen as
            // BatteryCharger or as ChargerTypeFloat, and every solar variant is 18.
            switch (value)
            {
                // PSU
                case LVEms8960.PowerSupplyType.ConstantPolarity:
                    switch (_8960Polarity)
                    {
                        case PolarityEnum.Positive:
                            psType = 8;
                            break;
                        case PolarityEnum.Bip:
                            psType = 0;
                            break;
                        case PolarityEnum.Negative:
                            psType = 1;
                            break;
                    }
                    break;
                case LVEms8960.PowerSupplyType.BipolarPolarity:
                    psType = 8;
                    break;
                case LVEms8960.PowerSupplyType.PositivePolarity:
                    psType = 0;
                    break;
                case LVEms8960.PowerSupplyType.NegativePolarity:
                    psType = 1;
                    break;
                // PSI
                case LVEms8960.PowerSupplyType.Polarity:
                    switch (_8960Polarity)
                    {
                        case PolarityEnum.Positive:
                            psType = 9;
                            break;
                        case PolarityEnum.Bip:
                            psType = 2;
                            break;
                        case PolarityEnum.Negative:
                            psType = 3;
                            break;
                    }
                    break;
                case LVEms8960.PowerSupplyType.BipolarPolarityI:
                    psType = 9;
                    break;
                case LVEms8960.PowerSupplyType.PositivePolarityI:
                    psType = 2;
                    break;
                case LVEms8960.PowerSupplyType.NegativePolarityI:
                    psType = 3;
                    break;
                // Both
                case LVEms8960.PowerSupplyType.Programmable:
                    psType = 10;
                    break;
                case LVEms8960.PowerSupplyType.AC50Hz:
                    psType = 4;
                    break;
                case LVEms8960.PowerSupplyType.AC60Hz:
                    psType = 5;
                    break;
                case LVEms8960.PowerSupplyType.DC200V:
                    psType = 6;
                    break;
                // BCD
                case LVEms8960.PowerSupplyType.BatteryCharger:
                switch (_8960BatteryType)
                {
                    // The lead-acid and NiMH charger choices map to the same codes as the
                    // standalone charger types below.
                    case BatteryTypeEnum.LeadAcid:
                        switch (_8960ChargerTypeLeadAcid)
                        {
                            case ChargerTypeLeadAcidEnum.FloatLeadAcid:
                                psType = 7;
                                break; // LeadAcidFloat
                            case ChargerTypeLeadAcidEnum.FastLeadAcid:
                                psType = 11;
                                break; // LeadAcidQuickFloat
                        }
                        break;
                    case BatteryTypeEnum.NiMH:
                        switch (_8960ChargerTypeNiMH)
                        {
                            case ChargerTypeNiMHEnum.WithVoltageCutoff:
                                psType = 12;
                                break; // NiMHCutoff
                            case ChargerTypeNiMHEnum.TimedCharge:
                                psType = 13;
                                break; // NiMHCharge
                            case ChargerTypeNiMHEnum.WithdVdt:
                                psType = 14;
                                break; // NiMHDvDt
                            case ChargerTypeNiMHEnum.WithdTdt:
                                psType = 15;
                                break; // NiMHDtDt
                            case ChargerTypeNiMHEnum.ThreeStepCharge:
                                psType = 16;
                                break; // NiMH3Step
                        }
                        break;
                } break;
                // SSC
                case LVEms8960.PowerSupplyType.ChargerTypeFloat:
                    psType = 7;
                    break; // LeadAcidFloat
                case LVEms8960.PowerSupplyType.ChargerTypeFloatQuick:
                    psType = 11;
                    break; // LeadAcidQuickFloat
                case LVEms8960.PowerSupplyType.ChargerTypeCutOff:
                    psType = 12;
                    break; // NiMHCutoff
                case LVEms8960.PowerSupplyType.ChargerTypeTimed:
                    psType = 13;
                    break; // NiMHCharge
                case LVEms8960.PowerSupplyType.ChargerTypedVdt:
                    psType = 14;
                    break; // NiMHDvDt
                case LVEms8960.PowerSupplyType.ChargerTypedTdt:
                    psType = 15;
                    break; // NiMHDtDt
                case LVEms8960.PowerSupplyType.ChargerType3Step:
                    psType = 16;
                    break; // NiMH3Step
                case LVEms8960.PowerSupplyType.BatteryDischarger:
                    psType = 17;
                    break; // BatteryDischarger
                // SPESpec
                case LVEms8960.PowerSupplyType.SPEmulator:
                    switch (_8960EmulatorTypePS)
                    {
                        // SPECE
                        case EmulatorTypePSEnum.Manual:
                            psType = 18;
                            break; // SPECE
                        // SPE
                        case EmulatorTypePSEnum.Autonomous:
                            psType = 18;
                            break; // SPE
                    }
                    break;
                case LVEms8960.PowerSupplyType.SPEvenVoltage:
                    psType = 18;
                    break; // SPEV
                case LVEms8960.PowerSupplyType.SPEvenCurrent:
                    psType = 18;
                    break; // SPEI
            }

            return psType;
        }

        /// <summary>
        /// Load types also share codes. For example, a clockwise LoadMachineDynamometer and
        /// LoadMachineDynamometerSpeedControlCW both send 1.
        /// </summary>
        private byte ConvertLoadTypeForFirmware(LoadType value)
        {
            byte lmType = 99;
            switch (value)
            {
                // LM
                case LVEms8960.LoadType.MotorQ1:
                case LVEms8960.LoadType.LoadMachineGenerator:
                    lmType = 0;
                    break; // MotorQ1
                case LVEms8960.LoadType.LoadMachineGeneratorSpeedControlCCW:
                    lmType = 6;
                    break; // LMGeneratorSpeedCtrlCCW
                case LVEms8960.LoadType.LoadMachineGeneratorSpeedControlCW:
                    lmType = 5;
                    break; // LMGeneratorSpeedCtrlCW
                case LVEms8960.LoadType.LoadMachineDynamometer:
                    switch (_8960DirectionType)
                    {
                        case DirectionType.Clockwise:
                            lmType = 1;
                            break;
                        case DirectionType.CounterClockwise:
                            lmType = 2;
                            break;
                        case DirectionType.Bidirectional:
                            lmType = 7;
                            break;
                    }
                    break; // LMDynamometer
                case LVEms8960.LoadType.LoadMachineDynamometerSpeedControlCCW:
                    lmType = 2;
                    break; // LMDynamometerSpeedCtrlCCW
                case LVEms8960.LoadType.LoadMachineDynamometerSpeedControlCW:
                    lmType = 1;
                    break; // LMDynamometerSpeedCtrlCW
                case LVEms8960.LoadType.LoadMachineMotor:
                    switch (_8960DirectionType)
                    {
                        case DirectionType.Clockwise:
                            lmType = 3;
                            break;
                        case DirectionType.CounterClockwise:
                            lmType = 4;
                            break;
                        case DirectionType.Bidirectional:
                            lmType = 8;
                            break;
                    }
                    break; // LMMotor
                case LVEms8960.LoadType.LoadMachineMotorTorqueControlCCW:
                    lmType = 4;
                    break; // LMMotorTorqueCtrlCCW
                case LVEms8960.LoadType.LoadMachineMotorTorqueControlCW:
                    lmType = 3;
                    break; // LMMotorTorqueCtrlCW
                case LVEms8960.LoadType.RSCurrentRC:
                    lmType = 7;
                    break;  // RSCurrentRC

                // ML
                case LVEms8960.LoadType.MotorTN:
                    lmType = 9;
                    break; // MotorTN
                // SS
                case LVEms8960.LoadType.MotorQ1SS:
                    lmType = 10;
                    break; // MotorQ1-SWS
                // TS
                case LVEms8960.LoadType.LoadMachineDynamometerTS:
                    lmType = 11;
                    break; // LMDynamometerSWTS

                // Inertia, Wind, Hyd, Bike
                case LVEms8960.LoadType.EMSynchro:
                    switch (_8960EmulatorType)
                    {
                        case EmulatorType.Friction:
                        case EmulatorType.CustomFriction:
                        case EmulatorType.SafetyMode:
                        case EmulatorType.SmallDCMotor:
                        case EmulatorType.GenericMotor:
                        case EmulatorType.UnilineIM:
                        case EmulatorType.MultilineIM:
                            lmType = 9;
                            break; // EMSynchro
                        case EmulatorType.Wind:
                            lmType = 12;
                            break; // EMWindSynchro
                        case EmulatorType.Hydraulic:
                            lmType = 13;
                            break; // EMHydSynchro
                        case EmulatorType.Bike:
                            lmType = 14;
                            break; // EMCycSynchro
                    }
                    break;
                case LVEms8960.LoadType.RCCurrentRSC:
                    lmType = 12;
                    break;  // Wind
                case LVEms8960.LoadType.RCCurrentRC:
                    lmType = 13;
                    break;  // Hydraulic
                case LVEms8960.LoadType.RSCurrentRSC:
                    lmType = 14;
                    break;  // Bike
                case LVEms8960.LoadType.FrictionCalibration:
                case LVEms8960.LoadType.InertiaCalibration:
                case LVEms8960.LoadType.TorqueCalibration:
                case LVEms8960.LoadType.SpeedCalibration:
                case LVEms8960.LoadType.ServiceMode:
                    // Calibration and service load types are passed to the firmware as their own
                    // enum value.
                    lmType = (byte)value;
                    break;
            }
            return lmType;
        }

        /// <summary>
        /// Frame layout: byte 0 is the mode (0 load, 1 source), byte 1 the type code, byte 2 the
        /// control mode, byte 3 the power request, bytes 4–7 the speed or voltage·100, bytes 8–11
        /// the torque in mN·m or current in mA, and bytes 12–15 mode-specific extras.
        /// </summary>
        private byte[] Build8960Cmd()
        {
            int convertedValue;
            byte[] parameter = new byte[16];

            // Mode
            parameter[0] = (byte)(this.loadSwitch ? 0 : 1);

            // LoadType
            parameter[1] = loadSwitch ? ConvertLoadTypeForFirmware((LoadType)_8960LoadType) : ConvertPowerSupplyTypeForFirmware((PowerSupplyType)_8960PowerSupplyType);

            // ControlMode
            parameter[2] = (byte)_8960ControlMode;

            // Power
            parameter[3] = (byte)_8960Power;
            // The power command is sent once, then cleared to NotSet. Later frames therefore do
            // not repeat an on or off request unless Set8960OpStatus, Update8960OpStatus or
            // StartInFirmware sets it again.
            _8960Power = Power.NotSet;

            // Load-mode extras: byte 12 holds the pulley index, byte 13 the droop enable and byte
            // 14 the droop·10, while byte 15 stays 0.
            if (loadSwitch)
            {
                if (_8960LoadType == (int)LVEms8960.LoadType.MotorTN ||
                    _8960LoadType == (int)LVEms8960.LoadType.EMSynchro ||
                    _8960LoadType == (int)LVEms8960.LoadType.RCCurrentRSC ||
                    _8960LoadType == (int)LVEms8960.LoadType.RCCurrentRC ||
                    _8960LoadType == (int)LVEms8960.LoadType.RSCurrentRSC)
                {
                    // Adding 0.5 before the int cast rounds positive sums to the nearest rpm. For
                    // negative sums the cast truncates toward zero.
                    convertedValue = (int)(sum + 0.5f);
                }
                else
                {
                    // The device works on the machine side of the pulley, so the setpoint is
                    // divided by the ratio. For example, 1000 rpm with a ratio of 2 is sent as
                    // 500, and a ratio of −1 only flips the sign.
                    convertedValue = (int)Math.Round(speed / pulleyRatio);
                }

                // Big-endian 32-bit packing. The firmware frame expects the most significant byte
                // first.
                parameter[4] = (byte)((convertedValue & 0xFF000000) >> 24);
                parameter[5] = (byte)((convertedValue & 0x00FF0000) >> 16);
                parameter[6] = (byte)((convertedValue & 0x0000FF00) >> 8);
                parameter[7] = (byte)((convertedValue & 0x000000FF));

                // LoadType Resistive PSDone : need torque for Friction to adjust in realtime from LVSIMU
                if (_8960LoadType == (int)LVEms8960.LoadType.LoadMachineDynamometer)
                {
                    if (_8960DirectionType == DirectionType.CounterClockwise)
                    {
                        // For example, 0.8 N·m counter-clockwise is sent as −800.
                        convertedValue = (int)(-nominalTorque * 1000);
                    }
                    else
                    {
                        convertedValue = (int)(nominalTorque * 1000);
                    }
                }
                else
                {
                    float dataBf = 1;
                    if (data8960Receiver != null && data8960Receiver.FormFactor == FormFactor.Quad)
                    {
                        if (_8960LoadType == (int)LVEms8960.LoadType.MotorQ1)
                        {
                            if (pRatioIndex == 0)
                            {
                                // On the Quad form factor in MotorQ1, pulley index 0 flips the
                                // sign once more.
                                dataBf = -1; // Inverted Pulley Ratio
                            }
                        }
                    }
                    // Torque is sent in mN·m after the pulley ratio is applied. For example, 1.5
                    // N·m with a ratio of 2 is sent as 3000.
                    convertedValue = (int)Math.Round(this.torque * pulleyRatio * dataBf * 1000);
                }
                parameter[8] = (byte)((convertedValue & 0xFF000000) >> 24);
                parameter[9] = (byte)((convertedValue & 0x00FF0000) >> 16);
                parameter[10] = (byte)((convertedValue & 0x0000FF00) >> 8);
                parameter[11] = (byte)((convertedValue & 0x000000FF));

                // PulleyRatio
                parameter[12] = (byte)(this.pRatioIndex);

                // SpeedDroop
                parameter[13] = (byte)(speedDroop == SpeedDroopType.Enable ? 1 : 0);

                // Droop
                parameter[14] = (byte)(droop * 10);
            }
            else
            {
                // The voltage is scaled by 100 (SP_RP) before sending. For example, 13.8 V is sent
                // as 1380.
                convertedValue = (int)Math.Round(this.voltage * SP_RP);
                // A negative voltage goes out as a 32-bit two's-complement value. For example, −1
                // V becomes −100, sent as FF FF FF 9C.
                parameter[4] = (byte)((convertedValue & 0xFF000000) >> 24);
                parameter[5] = (byte)((convertedValue & 0x00FF0000) >> 16);
                parameter[6] = (byte)((convertedValue & 0x0000FF00) >> 8);
                parameter[7] = (byte)((convertedValue & 0x000000FF));

                // The current is sent in mA. For example, 0.69 A is sent as 690.
                convertedValue = (int)Math.Round(this.current * 1000);
                parameter[8] = (byte)((convertedValue & 0xFF000000) >> 24);
                parameter[9] = (byte)((convertedValue & 0x00FF0000) >> 16);
                parameter[10] = (byte)((convertedValue & 0x0000FF00) >> 8);
                parameter[11] = (byte)((convertedValue & 0x000000FF));

                // If battery charger type or SPE parameter, or SPE autonomous, we send the type of parameter the first byte, and the voltage (float), current (float) parameters are ignored
                // If AC source, we send in parameters frequency (0-100), and offset (-1000 / 1000)
                // Else, we parameters that will be ignored
                if (this._8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.Programmable ||
                    this._8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.AC50Hz ||
                    this._8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.AC60Hz)
                {
                    // The frequency is sent as a rounded 16-bit big-endian value in bytes 12–13.
                    convertedValue = (int)(this.frequency + 0.5f);
                    // For example, 50 Hz goes out as 0x00, 0x32.
                    parameter[12] = (byte)(convertedValue >> 8);
                    parameter[13] = (byte)(convertedValue & 0xFF);

                    // The offset is a signed value in −1000…1000. Only its low 16 bits are sent,
                    // so a negative offset travels as two's complement.
                    convertedValue = this.offset;
                    // For example, an offset of −1 goes out as 0xFF, 0xFF.
                    parameter[14] = (byte)(convertedValue >> 8);
                    parameter[15] = (byte)(convertedValue & 0xFF);
                } else
                {
                    // For all other source types, byte 12 tells the firmware which of voltage,
                    // current or solar table the setpoint refers to.
                    parameter[12] = (byte)this.parameterType;
                }
            }

            return parameter;
        }

        /// <summary>
        /// Encodes vpv into the first 1024 bytes and ipv into the second 1024. Each point is a
        /// signed 16-bit offset from the midpoint of a 12-bit scale.
        /// </summary>
        private bool SetLookupSolarPanel()
        {
            int number;
            byte[] lookup2048 = new byte[LOOKUP_8960_SIZE * 4];
            for (int t = 0; t < LOOKUP_8960_SIZE; t++)
            {
                // Each voltage point is mapped onto a 12-bit code centred on 0 by subtracting
                // 2048. For example, vpv = 0 gives 2048 − 2048 = 0.
                number = (int)(((this.vpv[t] - (-154.70592f)) / 309.3363f * 4095f + 0.5f)) - 2048;
                // For example, vpv = 50 gives (50 + 154.70592)/309.3363·4095 + 0.5 ≈ 2710, and
                // subtracting 2048 leaves 662.
                lookup2048[t * 2] = (byte)((number >> 8));
                lookup2048[t * 2 + 1] = (byte)((number & 0xFF));
            }

            for (int t = 0; t < LOOKUP_8960_SIZE; t++)
            {
                // The current half follows the voltage half at byte offset 1024
                // (LOOKUP_FRICTION_8960_SIZE). Each half holds 512 big-endian 16-bit points, which
                // fills the 2048-byte buffer exactly.
                number = (int)((this.ipv[t] - (-8.6021f)) / 17.2f * 4095f + 0.5f) - 2048;
                // For example, ipv = 3 gives about 2762, and subtracting 2048 leaves 714.
                lookup2048[LOOKUP_FRICTION_8960_SIZE + t * 2] = (byte)((number >> 8));
                lookup2048[LOOKUP_FRICTION_8960_SIZE + t * 2 + 1] = (byte)((number & 0xFF));
            }
            
            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_832_SENDLOOKUPDATA;
            newCommand.command = lookup2048;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            // This is queued in the dedicated SolarPanel pool rather than the ordinary ones.
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.SolarPanel);
        }

        /// <summary>
        /// Packs the 512 lookup values two bytes each, high byte first, into a 1024-byte buffer. It
        /// is queued under the same command name as the solar lookup.
        /// </summary>
        private bool SetLookup8960()
        {
            int number;
            byte[] lookup1024 = new byte[LOOKUP_FRICTION_8960_SIZE];
            for (int t = 0; t < LOOKUP_8960_SIZE; t++)
            {
                // Table values are sent as 16-bit fixed point with 13 fractional bits. For
                // example, 0.5 is sent as 4096.
                number = (int)(this.lookup[t] * 8192);
                lookup1024[t * 2] = (byte)((number >> 8));
                lookup1024[t * 2 + 1] = (byte)((number & 0xFF));
            }

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_832_SENDLOOKUPDATA;
            newCommand.command = lookup1024;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.LastToFirst);
        }

        /// <summary>
        /// The frame is built now, so it carries the setpoints just computed and clears the
        /// one-shot power request.
        /// </summary>
        private bool Ask8960data()
        {
            LVEmsCommand newCommand = Get8960CmdAskData();
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.FirstToLast);
        }

        private bool Ask8960Switch()
        {
            LVEmsCommand newCommand = Get8960CmdSwitch();
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.FirstToLast);
        }

        /// <summary>
        /// Queued with length 0 even though it carries the full parameter frame.
        /// </summary>
        private bool Ask8960Irradiance()
        {
            // SendCommand Ask data for Irradiance
            // Parameter

            byte[] parameter = Build8960Cmd();

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_817_GETIRRADIANCE;
            newCommand.command = parameter;
            newCommand.length = 0;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.FirstToLast);
        }

        /// <summary>
        /// Speed request that carries the full frame with the updated sum. Its length of 26 matches
        /// a data frame.
        /// </summary>
        private bool Ask8960Speed()
        {
            // Parameter
            byte[] parameter = Build8960Cmd();

            // Commande
            LVEmsCommand newCommand = new LVEmsCommand();
            newCommand.name = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Commands.CMD_530_SETSPEEDATTIME;
            newCommand.command = parameter;
            newCommand.length = 26;
            newCommand.module = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.Module.LVEms8960;
            return this.data8960Receiver.AddCommand8960(newCommand, RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.PoolAdding.FirstToLast);
        }

        private void CalculNewSpeed()
        {
            // One step of the rotor equation. Δω = (T − tGen)/J·Δt, where deltaT is in 100 ns
            // ticks, and the result is converted from rad/s to rpm. For example, with a net torque
            // of 0.1 N·m, J = 0.01 and Δt = 50 ms, Δω = 0.5 rad/s, which is about 4.8 rpm added to
            // the speed sum.
            float speed1 = (float)((instantTorque - tGen) / instantInertia * deltaT / 10000000.0f * 60.0f / 2.0f / Math.PI);
            // Load types not listed keep the 0…3000 rpm range, but the sum is not updated for
            // them.
            float minSpeed = 0;
            float maxSpeed = 3000;

            switch (_8960LoadType)
            {
                case (int)LVEms8960.LoadType.MotorTN:
                    minSpeed = -3000;
                    maxSpeed = 3000;
                    break;
                // Inertia, Wind, Hyd, Bike
                case (int)LVEms8960.LoadType.EMSynchro:
                    switch (_8960EmulatorType)
                    {
                        case EmulatorType.Friction:
                        case EmulatorType.CustomFriction:
                        case EmulatorType.SafetyMode:
                        case EmulatorType.SmallDCMotor:
                        case EmulatorType.GenericMotor:
                        case EmulatorType.UnilineIM:
                        case EmulatorType.MultilineIM:
                            minSpeed = -3000;
                            maxSpeed = 3000;
                            break;
                        case EmulatorType.Wind:
                        case EmulatorType.Hydraulic:
                            // With an inverted pulley, the speed for these emulators is limited to
                            // −3000…0. Otherwise it is limited to 0…3000, so the turbine or bike
                            // never runs backwards.
                            minSpeed = (pulleyRatio == -1) ? -3000 : 0;
                            // −0 equals 0, so with the inverted pulley the range is −3000…0.
                            maxSpeed = (pulleyRatio == -1) ? -0 : 3000;
                            break;
                        case EmulatorType.Bike:
                            minSpeed = (pulleyRatio == -1) ? -3000 : 0;
                            maxSpeed = (pulleyRatio == -1) ? -0 : 3000;
                            break;
                    }
                    break;
                case (int)LVEms8960.LoadType.RCCurrentRSC:
                case (int)LVEms8960.LoadType.RCCurrentRC:
                    minSpeed = (pulleyRatio == -1) ? -3000 : 0;
                    maxSpeed = (pulleyRatio == -1) ? -0 : 3000;
                    break;
                case (int)LVEms8960.LoadType.RSCurrentRSC:
                    minSpeed = (pulleyRatio == -1) ? -3000 : 0;
                    maxSpeed = (pulleyRatio == -1) ? -0 : 3000;
                    break;
            }

            // For the bike, a single step may add at most 500 rpm. This bounds the jump when a
            // large rider torque meets a small effective inertia.
            if (_8960LoadType == (int)LVEms8960.LoadType.RSCurrentRSC || (_8960LoadType == (int)LVEms8960.LoadType.EMSynchro && _8960EmulatorType == EmulatorType.Bike))
            {
                if (speed1 > 500)
                {
                    speed1 = 500;
                }
            }

            // Only the emulated-inertia load types integrate the speed step into sum. Build8960Cmd
            // sends sum rounded as the speed setpoint, so these modes are driven by this
            // integrator, not by the speed field.
            if (_8960LoadType == (int)LVEms8960.LoadType.MotorTN ||
                    _8960LoadType == (int)LVEms8960.LoadType.EMSynchro ||
                    _8960LoadType == (int)LVEms8960.LoadType.RCCurrentRSC ||
                    _8960LoadType == (int)LVEms8960.LoadType.RCCurrentRC ||
                    _8960LoadType == (int)LVEms8960.LoadType.RSCurrentRSC)
            {
                // The sum is clamped after every step, so it never leaves the range chosen above.
                sum += speed1;
                if (sum > maxSpeed)
                {
                    sum = maxSpeed;
                }
                else if (sum < minSpeed)
                {
                    sum = minSpeed;
                }

            }
        }

        // Function used to control the start / Stop of asking worksheet/suiveur in 8960
        // Puts it on / off on the following cases
        // SPEMan & SPEI / SPEV

        private void UpdateTimerIrradiance()
        {
            // Works out whether the irradiance poll should run, then starts or stops it. Starting
            // a timer that is already running leaves it running.
            bool valToStart = false;
            if (loadSwitch == false)
            {
                if (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEvenVoltage ||
                    _8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEvenCurrent ||
                    (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEmulator && _8960EmulatorTypePS == EmulatorTypePSEnum.Manual) ||
                    (_8960PowerSupplyType == (int)LVEms8960.PowerSupplyType.SPEmulator && _8960EmulatorTypePS == EmulatorTypePSEnum.Autonomous))
                {
                    // Control mode 2 is the one in which the irradiance comes from the device. The
                    // 1 s irradiance poll runs only in that mode and only for solar-panel source
                    // types.
                    if (_8960ControlMode == 2)
                    {
                        valToStart = true;
                    }
                }
            }

            if (valToStart == true)
            {
                timerSolarPanel.Interval = 1000;
                timerSolarPanel.Start();
            }
            else
            {
                timerSolarPanel.Stop();
            }
        }

        private void ResetMeanCalcul()
        {
            // This clears every accumulator together, so the next mean starts from zero samples.
            cntLiveVoltage = 0;
            iterationForMean = 0;
            sumVoltage = 0;
            sumCurrent = 0; 
            sumTemperature = 0;
        }
    }
}
