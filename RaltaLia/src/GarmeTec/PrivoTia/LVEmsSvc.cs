/*
 * Collects the SVC function's default gains, reference values, data-size constants and option
 * enums in a class with no instance state. Each enum member names its display text through a
 * Translation attribute, and a metering enum lists the inputs E3 to AI1 at values 4 to 8.
 */
#region Imports

using RaltaLia.Settings;

#endregion

namespace RaltaLia.GarmeTec.PrivoTia
{
	internal class LVEmsSvc
	{
		public LVEmsSvc() { }

		#region Constants

		public const float DEFAULT_KP_VOLTAGE = 1f;
		public const float DEFAULT_KI_VOLTAGE = 4f;
		public const float DEFAULT_KP_VAR = 0.5f;
		public const float DEFAULT_KI_VAR = 6f;
		/// <summary>
		/// Three separate reference defaults of 120, 220 and 240; nothing in this class chooses
		/// among them.
		/// </summary>
		public const float DEFAULT_REFERENCE_120 = 120f;
		public const float DEFAULT_REFERENCE_220 = 220f;
		public const float DEFAULT_REFERENCE_240 = 240f;
		public const float DEFAULT_PHASE_ADJUSTER = 0f;

		public const int NB_SVC_DATA = 4;
		public const int NB_SVC_SCADA_DATA = 32770;
		public const int NB_SVC_DATA_BYTES = 13;

		#endregion

		#region Enumerations

		public enum CtrlModeSVC
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlModeSVCManual")]
			Manual = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlModeSVCAutomaticReactivePower")]
			AutomaticReactivePower = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlModeSVCAutomaticVoltage")]
			AutomaticVoltage = 2
		}

		/// <summary>
		/// Uses the same resource keys as LVEmsHvdc.ControlInputEnum, so both show the same text
		/// for Knob and AI1 and share the values 0 and 1.
		/// </summary>
		public enum FiringAngleControlEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlInputKnob")]
			Knob = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlInputAI1")]
			AI1 = 1
		}

		public enum FunctionType
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeStaticVarCompensator")]
			StaticVarCompensator = 0
		}

		public enum TscControlEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TscControlButton")]
			Button = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TscControlDI")]
			DI = 1
		}

		/// <summary>
		/// SwitchedIn is 0, so an unset TscState reads as SwitchedIn.
		/// </summary>
		public enum TscState
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TscStateSwitchedIn")]
			SwitchedIn = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TscStateSwitchedOut")]
			SwitchedOut = 1
		}

		#endregion

		/// <summary>
		/// Metering inputs of the SVC: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum SvcMeteringVirtualOuputEnum { E3 = 4, I3 = 5, E4 = 6, I4 = 7, AI1 = 8 }
	}
}
