/*
 * Collects the enums, defaults and metering index sets for the DFIG functions. Each enum member
 * carries a Translation attribute naming a key in the shared strings resource, and explicit values
 * fix the number stored for each choice. The one- and two-converter metering sets list the same
 * six indexes, 5 to 10, while vector control uses only index 8.
 */
using RaltaLia.Instruments;
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.PrivoTia
{
	internal class LVEmsDfig
	{
		/// <summary>
		/// VectorControl is 0, so an int left at its zero default reads as VectorControl.
		/// </summary>
		public enum FunctionType
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeDFIGVectorControl")]     VectorControl  = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeDFIGSingleConverter")]	 DfigSingleConverter  = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeDFIGDualConverter")] DfigDualConverter  = 2,
		}
		/// <summary>
		/// Same names and values as the relay enum of the generator control, but a distinct type,
		/// so values pass between the two only through a cast.
		/// </summary>
		public enum RelayOutputEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","RelayOutputNormal")]       Normal = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","RelayOutputHigh")]	       High = 1, 
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","RelayOutputLow")]          Low = 2,
		}
		/// <summary>
		/// Knob is 0 and AI1 is 1; any other stored int names no member.
		/// </summary>
		public enum SpeedControlEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","SpeedControlKnob")]       Knob = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","SpeedControlAI1")]		  AI1 = 1, 
		}

		/// <summary>
		/// The function, relay output and speed control defaults are each their enum's 0 member, so
		/// they equal what a zero-initialized value holds.
		/// </summary>
		public const FunctionType DEFAULT_FUNCTION_TYPE = FunctionType.VectorControl; 
		public const float DEFAULT_NOMINAL_VOLTAGE = 208f; 
		public const StartStopStatus DEFAULT_START_STOP = StartStopStatus.Stopped; 
		public const float DEFAULT_LIVE_BUS_VOLTAGE_THRESHOLD = 90f;
		public const float DEFAULT_VOLTAGE_DIFFERENCE = 5f; 
		public const float DEFAULT_FREQUENCY_DIFFERENCE = 0.2f; 
		public const float DEFAULT_PHASE_DIFFERENCE = 20f; 
		public const float DEFAULT_CB_OPERATE_TIME = 0.05f; 
		public const RelayOutputEnum DEFAULT_RELAY_OUTPUT = RelayOutputEnum.Normal; 
		public const float DEFAULT_DEAD_BUS_VOLTAGE_THRESHOLD = 10f; 
		public const float DEFAULT_DEAD_TIME = 1f; 
		public const float DEFAULT_TIP_SPEED = 8.0f;    
		public const float DEFAULT_TURBINE_DIAMETER = 1.15f; 
		public const float DEFAULT_TOTAL_GEAR_RATIO = 12.0f; 
		public const SpeedControlEnum DEFAULT_SPEED_CONTROL = SpeedControlEnum.Knob;
		/// <summary>
		/// The speed command default is an int, 1000, while the neighbouring defaults are floats.
		/// </summary>
		public const int DEFAULT_SPEED_COMMAND = 1000; 
		public const float DEFAULT_SPEED_KP = 25f; 
		public const float DEFAULT_SPEED_KI = 25f; 
		public const float DEFAULT_IQ = 3f; 
		public const float DEFAULT_FLUX_KP = 1f; 
		public const float DEFAULT_FLUX_KI = 2f; 
		public const float DEFAULT_TORQUE_KP = 1f;
		public const float DEFAULT_TORQUE_KI = 2f; 
		public const float DEFAULT_REACTIVE_KP = 5f; 
		public const float DEFAULT_REACTIVE_KI = 15f; 
		public const float DEFAULT_DC_BUS_VOLTAGE = 180f; 
		/// <summary>
		/// The hydraulic turbine defaults use the enum defined on LVEms8960, so that type must stay
		/// reachable from here.
		/// </summary>
		public const LVEms8960.HydraulicTurbineType DEFAULT_HT_TYPE = LVEms8960.HydraulicTurbineType.Typical;
		public const float DEFAULT_HT_VANE_SPEED_MAX = 100F; 
		public const float DEFAULT_HT_INERTIA = 0.2F; 

		public const int NB_DFIG_DATA = 7;
		public const int NB_DFIG_DATA_BYTES = 13;		

		/// <summary>
		/// Metering inputs of the one-converter DFIG function: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum OneConvMeteringVirtualOutputEnum { I3 = 5, E4 = 6, I4 = 7, AI1 = 8, AI2 = 9, AI3 = 10 }

		/// <summary>
		/// Metering inputs of the two-converter DFIG function: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum TwoConvMeteringVirtualOutputEnum { I3 = 5, E4 = 6, I4 = 7, AI1 = 8, AI2 = 9, AI3 = 10 }

		/// <summary>
		/// Metering inputs of the DFIG vector control: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum VectorCtrlMeteringVirtualOuputEnum { AI1 = 8 }
	}
}
