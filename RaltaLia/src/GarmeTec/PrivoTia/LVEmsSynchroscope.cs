#region Imports

using RaltaLia.Instruments;
using RaltaLia.Settings;

#endregion

namespace RaltaLia.GarmeTec.PrivoTia
{
	 internal class LVEmsSynchroscope
	{
		public LVEmsSynchroscope() { }

		#region Constants

        public const int NB_SYNCHROSCOPE_DATA = 5;
		public const int NB_SYNCHROSCOPE_DATA_BYTES = 13;

		#endregion

		#region Enumerations

		/// <summary>
		/// Synchroscope is 29, so a zero FunctionType here names no member.
		/// </summary>
		public enum FunctionType
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSynchroscope")]
			Synchroscope = 29
		}

		#endregion

		/// <summary>
		/// Metering inputs of the synchroscope: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum SynchroscopeVirtualOuputEnum { E3 = 4, E4 = 6 }
	}

}
