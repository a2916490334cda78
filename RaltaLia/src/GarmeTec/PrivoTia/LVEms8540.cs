/*
 * Groups the function and power enums and default constants for the 8540; explicit member values
 * keep each stored number fixed even if members are reordered.
 */
using RaltaLia.Instruments;
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.PrivoTia
{
	internal class LVEms8540
	{
		public enum Function
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeTorque2Quad")] Torque2Quad	      = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeCSpeedCW")]    CSPrimeMoverCW	  = 1, 
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeCSpeedCCW")]   CSPrimeMoverCCW  = 2,
		}
		public enum Power
		{
			Stop  = 0,
			Start = 1, 
		}

		public const float DEFAULT_SPEED = 0f;
		public const float DEFAULT_TORQUE = 0f;
		public const StartStopStatus DEFAULT_OP_STATUS = StartStopStatus.Stopped; 
		/// <summary>
		/// The default function is CSPrimeMoverCW, value 1, not the zero member Torque2Quad, so an
		/// unset int and this default differ.
		/// </summary>
		public const Function DEFAULT_LD_TYPE = Function.CSPrimeMoverCW;

		public const int NB_8540_DATA = 2;
		public const int NB_8540_DATA_BYTES = 4;		
		
		public const string RESOURCES = "RaltaLia.Instruments.LV8540Ctrl.Resources.Translation.Strings";
	}
}
