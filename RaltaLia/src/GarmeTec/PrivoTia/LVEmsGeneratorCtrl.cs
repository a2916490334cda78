using RaltaLia.Instruments;
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.PrivoTia
{
	/// <summary>
	/// Defaults for the hydro generator controller: bus synchronisation limits, voltage and speed
	/// regulation, and excitation firing-angle limits.
	/// </summary>
	internal class LVEmsGeneratorCtrl
	{
		/// <summary>
		/// Explicit values, since the selected function is kept as a number; reordering would
		/// change which function saved settings pick.
		/// </summary>
		public enum FunctionType
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeHydropowerDeadBus")]       HydropowerDeadBus  = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeHydropowerInfiniteBus")]	   HydropowerInfiniteBus  = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeHydropowerInfiniteBusBal")] HydropowerInfiniteBusBal  = 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeHydropowerGenParalleling")] HydropowerGenParalleling  = 3,
		}
		public enum RelayOutputEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","RelayOutputNormal")]       Normal = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","RelayOutputHigh")]	       High = 1, 
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","RelayOutputLow")]          Low = 2,
		}
		public enum ControlModeEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","ControlModeManual")]       Manual = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","ControlModeAutomatic")]	   Automatic = 1, 
		}

		/// <summary>
		/// The generator voltage command (133) defaults to this same 208, so the machine starts at
		/// nominal voltage.
		/// </summary>
		public const float DEFAULT_NOMINAL_VOLTAGE = 208f;
		/// <summary>
		/// As in LVEmsDfig, the live-bus threshold must stay above the dead-bus threshold.
		/// </summary>
		public const float DEFAULT_LIVE_BUS_VOLTAGE_THRESHOLD = 90f; 
		public const float DEFAULT_VOLTAGE_DIFFERENCE = 5f; 
		public const float DEFAULT_FREQUENCY_DIFFERENCE = 0.2f; 
		public const float DEFAULT_PHASE_DIFFERENCE = 20f; 
		public const float DEFAULT_CB_OPERATE_TIME = 0.05f; 
		public const RelayOutputEnum DEFAULT_RELAY_OUTPUT = RelayOutputEnum.Normal;
		public const float DEFAULT_DEAD_BUS_VOLTAGE_THRESHOLD = 10f; 
		public const float DEFAULT_DEAD_TIME = 1f; 
		public const float DEFAULT_GENERATOR_VOLTAGE_COMMAND = 208f; 
		public const float DEFAULT_VOLTAGE_DROOP = 5f; 
		public const ControlModeEnum DEFAULT_CONTROL_MODE = ControlModeEnum.Automatic;
		/// <summary>
		/// The default firing angle equals the upper limit (120) and must stay within the 40 to 120
		/// range; a default outside it would exceed the limits at start.
		/// </summary>
		public const float DEFAULT_FIRING_ANGLE = 120f; 
		public const float DEFAULT_MIN_FIRING_ANGLE_LIMIT = 40f; 
		public const float DEFAULT_MAX_FIRING_ANGLE_LIMIT = 120f; 
		public const float DEFAUTL_VOLTAGE_KP = 5f; 
		public const float DEFAULT_VOLTAGE_KI = 20f;
		/// <summary>
		/// Unlike LVEmsDfig, the speed command here is a float.
		/// </summary>
		public const float DEFAULT_SPEED_COMMAND = 1800f; 
		public const float DEFAULT_SPEED_DROOP = 5f; 
		public const float DEFAULT_ACCELERATION = 30f;
		public const float DEFAULT_KP = 20f; 
		public const float DEFAULT_KD = 40f; 
		/// <summary>
		/// Uses the shared LVEms8960 turbine type, but the inertia default (0.3) differs from the
		/// wind generator's (0.2).
		/// </summary>
		public const LVEms8960.HydraulicTurbineType DEFAULT_HT_TYPE = LVEms8960.HydraulicTurbineType.Typical;

		public const float DEFAULT_HT_VANE_SPEED_MAX = 100f; 
		public const float DEFAULT_HT_INERTIA = 0.3f; 

		public const int NB_GENERATOR_CTRL_DATA = 7;
		public const int NB_GENERATOR_CTRL_SCADA_DATA = 32770;
		public const int NB_GENERATOR_CTRL_DATA_BYTES = 13;		

		/// <summary>
		/// Metering inputs of the stand-alone generator: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum GeneratorCtrlMeteringVirtualOuputEnum { E2 = 2, E3 = 4, I3 = 5, E4 = 6, I4 = 7 }

		/// <summary>
		/// Metering inputs of the generator paralleling: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum HydropowerGenParaMeteringVirtualOuputEnum { E2 = 2, E3 = 4, I3 = 5, E4 = 6, I4 = 7 }

		/// <summary>
		/// Metering inputs of the generator on an infinite bus: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum HydropowerInfiniteMeteringVirtualOuputEnum { E3 = 4, I3 = 5, E4 = 6, I4 = 7 }

		/// <summary>
		/// Metering inputs of the balanced generator on an infinite bus: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum HydropowerInfiniteBalMeteringVirtualOuputEnum { E3 = 4, I3 = 5, E4 = 6, I4 = 7 }
	}
}
