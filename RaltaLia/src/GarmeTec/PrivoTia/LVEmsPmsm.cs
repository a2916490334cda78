/*
 * Collects the default settings, data-size constants and option enums of the PMSM functions in a
 * class with no instance state. The DEFAULT_ constants are typed with the nested enums, so they
 * compile only against members that exist, and one of them borrows the turbine type enum of
 * LVEms8960. The enums carry Translation attributes for their displayed text. Three further enums
 * list the metering inputs used by each function type; they are numbered from 5 or 8 rather than
 * from zero, so code must use their values, not their positions.
 */
#region Imports

using RaltaLia.Instruments;
using RaltaLia.Settings;

#endregion

namespace RaltaLia.GarmeTec.PrivoTia
{
	 internal class LVEmsPmsm
	{
		public LVEmsPmsm() { }

		#region Constants

		public const FunctionType DEFAULT_FUNCTION_TYPE = FunctionType.ThreePhase;
		public const ControlModeEnum DEFAULT_CONTROL_MODE = ControlModeEnum.SixSteps120;
		/// <summary>
		/// DEFAULT_SW_FREQUENCY and DEFAULT_VF_SW_FREQUENCY hold the same value but are separate
		/// constants, so either can change without the other.
		/// </summary>
		public const int DEFAULT_SW_FREQUENCY = 20000;
		public const int DEFAULT_VF_SW_FREQUENCY = 20000;
		/// <summary>
		/// The default is Fwd123 (2), not Forward (0), so a zero-initialized PhaseSequenceEnum
		/// field does not equal this default until it is assigned.
		/// </summary>
		public const PhaseSequenceEnum DEFAULT_PHASE_SEQUENCE = PhaseSequenceEnum.Fwd123;
		public const int DEFAULT_DUTY_CYCLE = 0;

		public const FrequencyControlEnum DEFAULT_FREQUENCY_CONTROL = FrequencyControlEnum.Knob;
		public const float DEFAULT_FREQUENCY = 60;
		public const int DEFAULT_KNEE_VOLTAGE = 100;
		public const float DEFAULT_KNEE_FREQUENCY = 300;
		public const int DEFAULT_BOOST_VOLTAGE = 20;
		public const ModulationTypeEnum DEFAULT_MODULATION_TYPE = ModulationTypeEnum.Sinusoidal;
		public const float DEFAULT_ACC_RAMP = 0f;
		public const float DEFAULT_DEC_RAMP = 0f;
		public const StartStopStatus DEFAULT_START_STOP = StartStopStatus.Stopped;

		/// <summary>
		/// The default is On (1), while a zero-initialized MPPTrackerEnum is Off, so new settings
		/// match this default only after it is assigned explicitly.
		/// </summary>
		public const MPPTrackerEnum DEFAULT_MPP_TRACKER = MPPTrackerEnum.On;
		public const float DEFAULT_TIP_SPEED = 8;
		public const float DEFAULT_TURBINE_DIAMETER = 1.15f;
		public const float DEFAULT_TOTAL_GEAR_RATIO = 12;

		public const CommandInputEnum DEFAULT_COMMAND_INPUT = CommandInputEnum.Knob;
		public const int DEFAULT_SPEED_COMMAND = 1000;
		public const float DEFAULT_SPEED_KP = 25f;
		public const float DEFAULT_SPEED_KI = 2f;
		public const float DEFAULT_ID = 0f;
		public const float DEFAULT_IQ = 3f;
		public const float DEFAULT_FLUX_KP = 0.1f;
		public const float DEFAULT_FLUX_KI = 0.05f;
		public const float DEFAULT_TORQUE_KP = 0.2f;
		public const float DEFAULT_TORQUE_KI = 0.05f;

        /// <summary>
        /// Written with the qualified LVEmsPmsm.QState, which is the same nested type the
        /// unqualified QState names inside this class. All six switches default to Off (0).
        /// </summary>
        public const LVEmsPmsm.QState DEFAULT_Q1 = QState.Off;
        public const LVEmsPmsm.QState DEFAULT_Q2 = QState.Off;
        public const LVEmsPmsm.QState DEFAULT_Q3 = QState.Off;
        public const LVEmsPmsm.QState DEFAULT_Q4 = QState.Off;
        public const LVEmsPmsm.QState DEFAULT_Q5 = QState.Off;
        public const LVEmsPmsm.QState DEFAULT_Q6 = QState.Off;

		public const float DEFAULT_DC_BUS_VOLTAGE = 180f;

		/// <summary>
		/// Takes its type from LVEms8960, so this constant follows that enum;
		/// HydraulicTurbineType.Typical must exist there for this class to compile.
		/// </summary>
		public const LVEms8960.HydraulicTurbineType DEFAULT_HT_TYPE = LVEms8960.HydraulicTurbineType.Typical;
		public const float DEFAULT_HT_VANE_SPEED_MAX = 100f;
		public const float DEFAULT_HT_INERTIA = 0.2f;

		/// <summary>
		/// NB_PMSM_DATA_BYTES is 13, the same as NB_STATCOM_DATA_BYTES, NB_SVC_DATA_BYTES and
		/// NB_SYNCHROSCOPE_DATA_BYTES, yet each is its own constant and changes independently.
		/// </summary>
		public const int NB_PMSM_DATA = 4;
		public const int NB_PMSM_DATA_BYTES = 13;

		#endregion

		#region Enumerations

		/// <summary>
		/// Numbered 0 to 2 with AI4 names, while LVEmsHvdc.CommandInputEnum uses 0, 2 and 3 for
		/// other names; the two types are unrelated despite the shared name.
		/// </summary>
		public enum CommandInputEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CommandInputKnob")]
			Knob = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CommandInputAI4")]
			AI4 = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CommandInputAI4Full")]
			AI4Full = 2
		}

		/// <summary>
		/// SixSteps120 is 0, so it is both DEFAULT_CONTROL_MODE and the value of an unset field.
		/// </summary>
		public enum ControlModeEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PMSMControlModeSixSteps120")]
			SixSteps120 = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PMSMControlModeSixStepsPwm")]
			SixStepsPwm = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PMSMControlVfRatio")]
			ConstantVfRatio = 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PMSMControlModeFOC")]
			VectorControl = 3
		}

		public enum FrequencyControlEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "FrequencyControlKnob")]
			Knob = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "FrequencyControlAI1")]
			AI1 = 1
		}

		/// <summary>
		/// ThreePhase (0) serves as DEFAULT_FUNCTION_TYPE and is also the value of an unset field;
		/// the other function types run from 1 to 3.
		/// </summary>
		public enum FunctionType
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypePMSMThreePhase")]
			ThreePhase = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypePMSMBrushlessDCMotor")]
			BrushlessDCMotor = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypePMSMController")]
			PmsmController = 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypePMSGController")]
			PmsgController = 3
		}

		public enum MPPTrackerEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "MPPTOff")]
			Off = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "MPPTOn")]
			On = 1
		}

		public enum ModulationTypeEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ModulationTypeSinusoidal")]
			Sinusoidal = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ModulationTypeSpaceVector")]
			SpaceVector = 1
		}

		/// <summary>
		/// Three pairs of forward and reverse names plus FwdRev, numbered 0 to 6. Each has its own
		/// resource key, so Forward (0) and Fwd123 (2) are distinct values and must not be merged.
		/// </summary>
		public enum PhaseSequenceEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PMSMPhaseSequenceForward")]
			Forward = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PMSMPhaseSequenceReverse")]
			Reverse = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Fwd")]
			Fwd123 = 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Rev")]
			Rev132 = 3,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Fwduvw")]
			Fwduvw = 4,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Revuwv")]
			Revuwv = 5,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "PMSMPhaseSequenceFwdRev")]
			FwdRev = 6
		}

		/// <summary>
		/// Six states numbered 0 to 5, where 2 means PWM here but PhaseControl in LVEmsHvdc.QState.
		/// Values stored as integers must be read back with the matching type.
		/// </summary>
		public enum QState
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateOff")]
			Off = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateOn")]
			On = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStatePWM")]
			PWM = 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QState180")]
			Modulation180 = 3,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateSixStep120")]
			SixStep120 = 4,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateSixSteps")]
			SixSteps = 5
		}
		#endregion

		/// <summary>
		/// Metering inputs of the PMSM controller: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum PmsmMeteringVirtualOuputEnum { I3 = 5, E4 = 6, I4 = 7, AI1 = 8, AI2 = 9, AI3 = 10, AI4 = 11 }

		/// <summary>
		/// Metering inputs of the PMSG controller: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum PmsgMeteringVirtualOuputEnum { I3 = 5, E4 = 6, I4 = 7, AI1 = 8, AI2 = 9, AI3 = 10, AI4 = 11 }

		/// <summary>
		/// Metering inputs of the brushless DC motor: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum BPmsmMeteringVirtualInputEnum { AI1 = 8, AI2 = 9, AI3 = 10 }
	}

}
