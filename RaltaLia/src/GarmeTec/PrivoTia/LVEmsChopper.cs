/*
 * Collects the choice enums and default values for the chopper settings as public enums and
 * constants. Each enum member carries a Translation attribute with a resource set and a key for
 * its label. Several enums reuse the same keys, so their members show the same text. The class
 * holds no state or methods. Its constants are compile-time values, so code that uses them takes
 * in their values when it is built.
 */
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.PrivoTia
{
    internal class LVEmsChopper
    {
        #region Public constants

        /// <summary>
        /// BuckChopperHigh through InsulatedDCToDCConverter take implicit values 0 to 12. The last
        /// two members are set explicitly to 26 and 27, so 13 to 25 are unused in this enum.
        /// LVEmsPwmRectifier.FunctionType uses 23 and 24, so the two enums' values do not overlap.
        /// </summary>
        public enum FunctionType
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeBuckChopperHigh")]
            BuckChopperHigh,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeBuckChopperLow")]
            BuckChopperLow,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeBuckBoostChopper")]
            BuckBoostChopper,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeBoostChopper")]
            BoostChopper,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeFourQuadChopper")]
            FourQuadChopper,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeFeedbackBuckChopper")]
            FeedbackBuckChopper,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeFeedbackBoostChopper")]
            FeedbackBoostChopper,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSinglePhase180")]
            SinglePhase180,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSinglePhasePWM")]
            SinglePhasePWM,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeThreePhase180")]
            ThreePhase180,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeThreePhasePWM")]
            ThreePhasePWM,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeThreePhaseVf")]
            ThreePhaseVf,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeInsulatedDCToDCConverter")]
            InsulatedDCToDCConverter,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeDCMotorDriveWithoutCC")]
            DCMotorDriveWithoutCC = 26,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeDCMotorDrive")]
            DCMotorDrive = 27
        }

        /// <summary>
        /// BuckBoostChopper, value 2.
        /// </summary>
        public const FunctionType DEFAULT_CHOPPER_TYPE = FunctionType.BuckBoostChopper;

        public enum DCBusEnum
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "DCBusUnipolar")]
            Unipolar,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "DCBusBipolar")]
            Bipolar
        }

        /// <summary>
        /// Unipolar is the first member, value 0.
        /// </summary>
        public const DCBusEnum DEFAULT_DC_BUS = DCBusEnum.Unipolar;

        /// <summary>
        /// The general default of 1000, against the 20 * 1000 = 20000 used by the two constants
        /// below.
        /// </summary>
        public const int DEFAULT_SW = 1000;

        /// <summary>
        /// Written as 20 * 1000 and folded at compile time to 20000. The same value is used for
        /// both the feedback and drive defaults.
        /// </summary>
        public const int DEFAULT_SW_FEEDBACK = 20 * 1000;
        public const int DEFAULT_SW_DRIVE = 20 * 1000;

        /// <summary>
        /// Knob and AI1 reuse the RefInputKnob and RefInputAI1 keys of ReferenceInputEnum, so the
        /// two lists show the same labels for their first two members.
        /// </summary>
        public enum FrequencyControlEnum
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "RefInputKnob")]
            Knob,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "RefInputAI1")]
            AI1,
        }

        public const FrequencyControlEnum DEFAULT_FREQUENCY_CONTROL = FrequencyControlEnum.Knob;

        /// <summary>
        /// AI1 and AI1Full use different keys, RefInputAI1 and RefInputFullAI1, so the list shows
        /// three separate labels.
        /// </summary>
        public enum ReferenceInputEnum
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "RefInputKnob")]
            Knob0_100,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "RefInputAI1")]
            AI1,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "RefInputFullAI1")]
            AI1Full
        }

        public const ReferenceInputEnum DEFAULT_REFERENCE_INPUT = ReferenceInputEnum.Knob0_100;

        /// <summary>
        /// Three members, 0 to 2, with FwdRev last.
        /// </summary>
        public enum RotationEnum
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Fwd")]
            Fwd,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Rev")]
            Rev,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "FwdRev")]
            FwdRev
        }

        public const RotationEnum DEFAULT_ROTATION = RotationEnum.Fwd;

        /// <summary>
        /// A float zero, unlike the int defaults around it.
        /// </summary>
        public const float DEFAULT_CURRENT_CMD = 0;

        public const int DEFAULT_REFERENCE = 100;

        public const int DEFAULT_SPEED_COMMAND = 0;

        /// <summary>
        /// C# identifiers cannot start with a digit, hence the leading underscore. _24_12 is 0 and
        /// _24_24 is 1.
        /// </summary>
        public enum PulleyRatio
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PulleyRatio2412")]
            _24_12,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PulleyRatio2424")]
            _24_24
        }

        public const PulleyRatio DEFAULT_PULLEY_RATIO = PulleyRatio._24_12;

        /// <summary>
        /// Both this and DEFAULT_KNEE_FREQUENCY are the float 60.
        /// </summary>
        public const float DEFAULT_FREQUENCY = 60;

        public const int DEFAULT_DUTY_CYCLE = 0;

        /// <summary>
        /// Knob reuses RefInputKnob, so it shows the same label as the Knob members of the other
        /// input enums.
        /// </summary>
        public enum VoltageControlEnum
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "RefInputKnob")]
            Knob,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "RefInputAI2")]
            AI2,
        }

        public const VoltageControlEnum DEFAULT_VOLTAGE_CONTROL = VoltageControlEnum.Knob;

        /// <summary>
        /// Both this and DEFAULT_KNEE_VOLTAGE are the int 100.
        /// </summary>
        public const int DEFAULT_VOLTAGE = 100;

        public const int DEFAULT_KNEE_VOLTAGE = 100;

        public const float DEFAULT_KNEE_FREQUENCY = 60;

        public enum ModulationTypeEnum
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ModulationTypeSinusoidal")]
            Sinusoidal,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ModulationTypeSpaceVector")]
            SpaceVector
        }

        public const ModulationTypeEnum DEFAULT_MODULATION_TYPE = ModulationTypeEnum.Sinusoidal;

        /// <summary>
        /// DEFAULT_KP is 2.0 and DEFAULT_KI is 100.0. The drive pair below is 60 and 8000.
        /// </summary>
        public const float DEFAULT_KP = 2.0f;

        public const float DEFAULT_KI = 100.0f;

        public const float DEFAULT_WCC_DRIVE_KP = 40f;

        // default Kp and Ki for speed control with current control
        public const float DEFAULT_DRIVE_KP = 60f;
        public const float DEFAULT_DRIVE_KI = 8000f;

        /// <summary>
        /// The current pair defaults to 1 and 250.
        /// </summary>
        public const float DEFAULT_CURRENT_KP = 1f;

        public const float DEFAULT_CURRENT_KI = 250f;

        /// <summary>
        /// Five members, 0 to 4. E4I4 is last and has its own key, FeedbackE4I4.
        /// </summary>
        public enum FeedbackEnum
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "FeedbackE4")]
            E4,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "FeedbackI4")]
            I4,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "FeedbackSpeed")]
            Speed,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "FeedbackAI2")]
            AI2,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "FeedbackE4I4")]
            E4I4
        }

        public enum FeedbackRange
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Range4")]
            Range4,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Range40")]
            Range40,
        }

        /// <summary>
        /// Range40 is the second member, value 1, not the zero-valued Range4.
        /// </summary>
        public const FeedbackRange DEFAULT_FEEDBACK_RANGE = FeedbackRange.Range40;

        /// <summary>
        /// 1000 is the general default and 250 the drive default, a quarter of it.
        /// </summary>
        public const int DEFAULT_CUTOFF_FREQ = 1000;
        public const int DEFAULT_CUTOFF_FREQ_DRIVE = 250;

        /// <summary>
        /// The literal 2 is an int converted to float implicitly. 6.7 below needs the f suffix
        /// because a bare 6.7 is a double.
        /// </summary>
        public const float DEFAULT_CURRENT_LIMIT_LOW = 2;

        public const float DEFAULT_CURRENT_LIMIT_HIGH = 6.7f;

        /// <summary>
        /// Five members valued 0 to 4, from Off to SixSteps.
        /// </summary>
        public enum QState
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateOff")]
            Off,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateOn")]
            On,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStatePWM")]
            PWM,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QState180")]
            Modulation180,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateSixSteps")]
            SixSteps
        }

        /// <summary>
        /// Knob0_100 is 0 and AI1 is 1, each with its own DutyCycleInput key.
        /// </summary>
        public enum DutyCycleInputEnum
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "DutyCycleInputKnob")]
            Knob0_100,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "DutyCycleInputAI1")]
            AI1
        }

        // Data in [chopperData] for the chopper control.
        public const int NB_CHOPPER_DATA = 5;

        public const int NB_CHOPPER_CTRL_SCADA_DATA = 32770;

        /// <summary>
        /// With NB_CHOPPER_DATA at 5 this is (5 * 2) + 3 = 13, and it follows automatically if the
        /// data count changes.
        /// </summary>
        public const int NB_CHOPPER_DATA_BYTES = (NB_CHOPPER_DATA * 2) + 3;

        #endregion Public constants
    }
}
