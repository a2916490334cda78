/*
 * Collects the enums, default gains and metering indexes for the home energy functions. Every enum
 * member carries a Translation attribute naming a key in the shared strings resource, and explicit
 * values fix the number stored for each choice. The constants give starting controller gains, with
 * a separate pair for the MPPT-off case.
 */
using RaltaLia.Instruments;
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.PrivoTia
{
	internal class LVEmsHomeEnergy
	{
		public enum FunctionType
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeStandAloneInverter")]		   StandAloneInverter	= 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeGridTiedInverter")]			   GridTiedInverter	    = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeSolarPowerInverterLF")]		   SolarPowerInverterLF	    = 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","TypeSolarWindPowerInverterHF")]	   SolarWindPowerInverterHF	= 3,
		}

		/// <summary>
		/// The active and reactive control enums both use 1 for the analog choice, AI1 here and AI2
		/// below, so a stored 1 means a different input depending on which enum reads it.
		/// </summary>
		public enum ActiveCurrentControlEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","ActiveCurrentControlKnob")]	Knob = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","ActiveCurrentControlAI1")]	AI1	 = 1,
		}

		public enum ReactiveCurrentControlEnum  
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","ReactiveCurrentControlKnob")]	Knob = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","ReactiveCurrentControlAI2")] 	AI2	 = 1,
		}

		/// <summary>
		/// Switch states run 0 to 4; Off is 0, so a zero-initialized value reads as Off.
		/// </summary>
		public enum QState
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","QStateOff")]					Off			= 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","QStateOn")]						On			= 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","QStatePWM")]					PWM			= 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","QState180")]					Modulation180 = 3,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","QStateSixSteps")]				SixSteps	  = 4,
		}

		public enum ModulationTypeEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","ModulationTypeSinusoidal")]		Sinusoidal   = 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","ModulationTypeSpaceVector")]	SpaceVector  = 1,
		}

		/// <summary>
		/// Off and On sit at 2 and 3 after the two tracker kinds, so a value of 0 means solar panel
		/// tracking, not off.
		/// </summary>
		public enum MPPTrackerEnum
		{
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","MPPTSolarPanel")]			MPPTSolarPanel	= 0,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","MPPTWindTurbine")]			MPPTWindTurbine = 1,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","MPPTOff")]					MPPTOff			= 2,
			[Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings","MPPTOn")]					MPPTOn			= 3,
		}

		/// <summary>
		/// Both current-control defaults are the Knob member, value 0.
		/// </summary>
		public const ActiveCurrentControlEnum DEFAULT_ACTIVE_CURRENT_CONTROL = ActiveCurrentControlEnum.Knob;
		public const ReactiveCurrentControlEnum DEFAULT_REACTIVE_CURRENT_CONTROL = ReactiveCurrentControlEnum.Knob;

		/// <summary>
		/// The GT pair holds 2 and 20, the same numbers as the DC bus pair, but as separate
		/// constants, so editing one leaves the other unchanged.
		/// </summary>
		public const float DEFAULT_GT_KP = 2f;
		public const float DEFAULT_GT_KI = 20f;
		
		public const float DEFAULT_DC_VOLTAGE_KP = 2f; // DC bus Voltage Kp
		public const float DEFAULT_DC_VOLTAGE_KI = 20f; // DC bus Voltage Ki
		public const float DEFAULT_KP = 6f; // Kp for inverter
		public const float DEFAULT_KI = 250f; // Ki for inverter
		
		/// <summary>
		/// The MPPT-off gains are larger than the inverter gains above: 15 against 6 and 500
		/// against 250.
		/// </summary>
		public const float DEFAULT_KP_MPPT_OFF = 15f; // Kp for inverter when MPPT off
		public const float DEFAULT_KI_MPPT_OFF = 500f; // Ki for inverter when MPPT off
		
		public const int NB_HOME_ENERGY_DATA = 7;
		public const int NB_HOME_ENERGY_DATA_BYTES = 13;		

		/// <summary>
		/// Metering inputs of the home energy function: indexes of the enabled metering inputs, in
		/// acquisition order (LVEmsGlobal.VirtualInputEnum).
		/// </summary>
		public enum HomeEnergyMeteringVirtualOuputEnum { E2 = 2, I2 = 3, E3 = 4, I3 = 5, E4 = 6, I4 = 7, AI1 = 8, AI2 = 9 }
	}
}
