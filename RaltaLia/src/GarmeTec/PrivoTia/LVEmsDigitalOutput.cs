/*
 * Defines the digital output's translated function type and on/off choices.
 */
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.PrivoTia
{
	internal class LVEmsDigitalOutput
	{
		public enum FunctionType
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeDOOnOff")]		OnOff	      = 0,
		}

		public enum OnOffEnum
		{
			/// <summary>
			/// On is 0 and Off is 1, so a zero-initialized value reads as On.
			/// </summary>
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","DigitalOutputOn")]  On = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","DigitalOutputOff")]	Off = 1, 
		}
	}
}
