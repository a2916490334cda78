/*
 * Holds one enum for the metering function, with a single AllMeters member at 0, so an unset value
 * reads AllMeters.
 */
#region Imports

using RaltaLia.Settings;

#endregion

namespace RaltaLia.GarmeTec.PrivoTia
{
	internal class LVEmsMetering
	{
		public LVEmsMetering() { }

		#region Enumerations

		public enum FunctionType
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AllMeters")]
			AllMeters = 0
		}
		#endregion
	}
}
