/*
 * Holds default controller gains, data-size constants and option enums for the STATCOM function in
 * a class without instance state. Translation attributes supply each enum member's text, and a
 * metering enum lists the inputs E1 to I4 at values 0 to 7.
 */
#region Imports

using RaltaLia.Settings;

#endregion

namespace RaltaLia.GarmeTec.PrivoTia
{
	 internal class LVEmsStatCom
	{
		public LVEmsStatCom() { }

		#region Constants

		public const float DEFAULT_IQ_REF = 0f;
		public const float DEFAULT_KP_ACTIVE = 5f;
		public const float DEFAULT_KI_ACTIVE = 20f;
		public const float DEFAULT_KP_REACTIVE = 10f;
		public const float DEFAULT_KI_REACTIVE = 20f;
		public const float DEFAULT_KP_DC_BUS = 5f;
		public const float DEFAULT_KI_DC_BUS = 5f;
		public const float DEFAULT_KP_AC_BUS = 2.5f;
		public const float DEFAULT_KI_AC_BUS = 10f;
		/// <summary>
		/// The _VAR gains start equal to the ones above (5, 20, 10, 20, 5, 5, 2.5, 10) but are
		/// separate constants, so tuning one set leaves the other unchanged.
		/// </summary>
		public const float DEFAULT_KP_ACTIVE_VAR = 5f;
		public const float DEFAULT_KI_ACTIVE_VAR = 20f;
		public const float DEFAULT_KP_REACTIVE_VAR = 10f;
		public const float DEFAULT_KI_REACTIVE_VAR = 20f;
		public const float DEFAULT_KP_DC_BUS_VAR = 5f;
		public const float DEFAULT_KI_DC_BUS_VAR = 5f;
		public const float DEFAULT_KP_AC_BUS_VAR = 2.5f;
		public const float DEFAULT_KI_AC_BUS_VAR = 10f;

		public const int NB_STATCOM_DATA = 5;
		public const int NB_STATCOM_SCADA_DATA = 32770;
		public const int NB_STATCOM_DATA_BYTES = 13;

		#endregion

		#region Enumerations

		public enum CtrlMode
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlModeVoltage")]
			Voltage = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlModeVar")]
			Var = 1
		}

		/// <summary>
		/// StatCom is 25, not 0, so a zero-initialized value of this type has no named member.
		/// </summary>
		public enum FunctionType
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeStatCom")]
			StatCom = 25,
		}

		#endregion

		/// <summary>
		/// Metering inputs of the STATCOM: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum StatComMeteringVirtualOuputEnum { E1 = 0, I1 = 1, E2 = 2, I2 = 3, E3 = 4, I3 = 5, E4 = 6, I4 = 7 }
	}
}
