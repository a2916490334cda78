/*
 * Holds the on/off enum for the phasor function; Off is 0, so an unset value reads Off, and each
 * member's text comes from its resource key.
 */
#region Imports

using RaltaLia.Settings;

#endregion

namespace RaltaLia.GarmeTec.PrivoTia
{
	 internal class LVEmsPhasor
	{
		public LVEmsPhasor() { }

		#region Enumerations
        public enum OnOffEnumPhasor
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_31")]
            Off = 0,

            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_11")]
            On = 1,
           
        }

        #endregion

    }
}
