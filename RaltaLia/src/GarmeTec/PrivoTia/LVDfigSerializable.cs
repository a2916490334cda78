/*
 * Holds one saved set of DFIG settings together with window layout values, as a plain serializable
 * object. Each device value sits in a private field behind a property that reads or writes it
 * unchanged, and the window fields follow the same pattern. Equals walks the properties one by one
 * and reports a difference on the first mismatch, so a caller can tell whether two copies still
 * agree. No setter checks a range, so any int or float value is kept as given.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Instruments;

namespace RaltaLia.GarmeTec.PrivoTia
{
	/// <summary>
	/// Marked [Serializable], so formatter-based serialization writes every instance field, private
	/// ones included; renaming, removing or retyping a field changes what a stored copy holds.
	/// </summary>
	[Serializable]
	internal class LVDfigSerializable : IEmsSerializable
	{
		/// <summary>
		/// Selections and on/off values are kept as int rather than as an enum type, so the field
		/// accepts any integer, including ones that no enum member names.
		/// </summary>
		private int dfigType;
		private int speedControl;
		private float nominalVoltage;
		private int startStop;
		private float liveBusVoltageThreshold;
		private float voltageDifference;
		private float frequencyDifference;
		private float phaseDifference;
		private float cbOperateTime;
		private int relayOutput; 
		private float deadBusVoltageThreshold;	
		private float deadTime;
		private float tipSpeed; 
		private float turbineDiameter; 
		private float totalGearRatio; 
		private int speedCommand;
		private float speedKp;
		private float speedKi;
		private float dfigIq;
		private float fluxKp;
		private float fluxKi;
		private float torqueKp;
		private float torqueKi;
		private float reactiveKp;
		private float reactiveKi;
		private float reactiveCurrentCommand;
		private int phaseAjuster;
		private float activeCurrentKp;
		private float activeCurrentKi;
		private float reactiveCurrentKp;
		private float reactiveCurrentKi;
		private float dcBusVoltage;
		private float controllerKp;
		private float controllerKi;
		private int startStopPWMRectifier;

		/// <summary>
		/// Window layout values, kept beside the device values and saved in the same object.
		/// </summary>
		private Point windowLocation;
		/// <summary>
		/// A new instance starts at 805 by 619 rather than Size.Empty, so a set that never had a
		/// size assigned still carries a nonzero size.
		/// </summary>
		private Size windowSize = new Size(805,619);
		private FormWindowState windowState;
		private double dockRightPortion;
		private int splitter;
		private int splitterPwm;
		private int splitter8960;

		/// <summary>
		/// Leaves every other field at its default: zero for numbers, Point (0, 0) for the location
		/// and FormWindowState.Normal, whose value is 0, for the window state.
		/// </summary>
		public LVDfigSerializable()
		{	
		}

		/// <summary>
		/// Overload taking this type, chosen only when the argument's static type is
		/// LVDfigSerializable; Equals(object) and GetHashCode stay those inherited from object,
		/// which compare references. compare must not be null, since its properties are read
		/// without a check.
		/// </summary>
		public bool Equals(LVDfigSerializable compare)
		{
			// Floats and the double are compared with exact !=, so a value that differs only in
			// its last bit counts as a change; Point and Size compare both of their members, so
			// (10, 20) against (10, 21) differs.
			if (   (DfigType					!= compare.DfigType)
				|| (NominalVoltage              != compare.NominalVoltage)
				|| (StartStop					!= compare.StartStop)
				|| (LiveBusVoltageThreshold		!= compare.LiveBusVoltageThreshold)
				|| (VoltageDifference			!= compare.VoltageDifference)
				|| (FrequencyDifference			!= compare.FrequencyDifference)
				|| (PhaseDifference				!= compare.PhaseDifference)
				|| (CBOperateTime				!= compare.CBOperateTime)
				|| (RelayOutput					!= compare.RelayOutput)
				|| (DeadBusVoltageThreshold		!= compare.DeadBusVoltageThreshold)
				|| (DeadTime					!= compare.DeadTime)
				|| (TipSpeed					!= compare.TipSpeed)
				|| (TurbineDiameter				!= compare.TurbineDiameter)
				|| (TotalGearRatio				!= compare.TotalGearRatio)
				|| (SpeedControl				!= compare.SpeedControl)
				|| (SpeedCommand				!= compare.SpeedCommand)
				|| (SpeedKp						!= compare.SpeedKp)
				|| (SpeedKi						!= compare.SpeedKi)
				|| (DfigIq						!= compare.DfigIq)
				|| (FluxKp						!= compare.FluxKp)
				|| (FluxKi						!= compare.FluxKi)
				|| (TorqueKp					!= compare.TorqueKp)
				|| (TorqueKi					!= compare.TorqueKi)
				|| (ReactiveKp					!= compare.ReactiveKp)
				|| (ReactiveKi					!= compare.ReactiveKi)
				|| (ReactiveCurrentCommand		!= compare.ReactiveCurrentCommand)
				|| (PhaseAjuster				!= compare.PhaseAjuster)
				|| (ActiveCurrentKp				!= compare.ActiveCurrentKp)
				|| (ActiveCurrentKi				!= compare.ActiveCurrentKi)
				|| (ReactiveCurrentKp			!= compare.ReactiveCurrentKp)
				|| (ReactiveCurrentKi			!= compare.ReactiveCurrentKi)
				|| (DCBusVoltage				!= compare.DCBusVoltage)
				|| (ControllerKp				!= compare.ControllerKp)
				|| (ControllerKi				!= compare.ControllerKi)
				|| (StartStopPWMRectifier		!= compare.StartStopPWMRectifier)
				
				|| (WindowLocation				!= compare.WindowLocation)
				|| (WindowSize					!= compare.WindowSize)
				|| (DockRightPortion			!= compare.DockRightPortion)
				|| (Splitter					!= compare.Splitter)
				|| (SplitterPwm					!= compare.SplitterPwm)
				|| (Splitter8960				!= compare.Splitter8960))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Each property from here on passes straight through to its field with no validation or
		/// conversion, so a negative or out-of-range value is stored as is.
		/// </summary>
		public int DfigType
		{
			get { return dfigType; }
			set { dfigType = value; }		
		}
		public int SpeedControl
		{
			get { return speedControl; }
			set { speedControl = value; }		
		}
		public float NominalVoltage
		{
			get { return nominalVoltage; }
			set { nominalVoltage = value; }		
		}
		public int StartStop
		{
			get { return startStop; }
			set { startStop = value; }		
		}
		public float LiveBusVoltageThreshold
		{
			get { return liveBusVoltageThreshold; }
			set { liveBusVoltageThreshold = value; }		
		}
		public float VoltageDifference
		{
			get { return voltageDifference; }
			set { voltageDifference = value; }		
		}
		public float FrequencyDifference
		{
			get { return frequencyDifference; }
			set { frequencyDifference = value; }		
		}
		public float PhaseDifference
		{
			get { return phaseDifference; }
			set { phaseDifference = value; }		
		}
		public float CBOperateTime
		{
			get { return cbOperateTime; }
			set { cbOperateTime = value; }		
		}
		public int RelayOutput
		{
			get { return relayOutput; }
			set { relayOutput = value; }		
		}
		public float DeadBusVoltageThreshold
		{
			get { return deadBusVoltageThreshold; }
			set { deadBusVoltageThreshold = value; }		
		}
		public float DeadTime
		{
			get { return deadTime; }
			set { deadTime = value; }		
		}
		public float TipSpeed
		{
			get { return tipSpeed; }
			set { tipSpeed = value; }		
		}
		public float TurbineDiameter
		{
			get { return turbineDiameter; }
			set { turbineDiameter = value; }		
		}
		public float TotalGearRatio
		{
			get { return totalGearRatio; }
			set { totalGearRatio = value; }		
		}
		public int SpeedCommand
		{
			get { return speedCommand; }
			set { speedCommand = value; }		
		}
		public float SpeedKp
		{
			get { return speedKp; }
			set { speedKp = value; }		
		}
		public float SpeedKi
		{
			get { return speedKi; }
			set { speedKi = value; }		
		}
		public float DfigIq
		{
			get { return dfigIq; }
			set { dfigIq = value; }		
		}
		public float FluxKp
		{
			get { return fluxKp; }
			set { fluxKp = value; }		
		}
		public float FluxKi
		{
			get { return fluxKi; }
			set { fluxKi = value; }		
		}
		public float TorqueKp
		{
			get { return torqueKp; }
			set { torqueKp = value; }		
		}
		public float TorqueKi
		{
			get { return torqueKi; }
			set { torqueKi = value; }		
		}
		public float ReactiveKp
		{
			get { return reactiveKp; }
			set { reactiveKp = value; }		
		}
		public float ReactiveKi
		{
			get { return reactiveKi; }
			set { reactiveKi = value; }		
		}
		public float ReactiveCurrentCommand
		{
			get { return reactiveCurrentCommand; }
			set { reactiveCurrentCommand= value; }		
		}
		public int PhaseAjuster
		{
			get { return phaseAjuster; }
			set { phaseAjuster = value; }		
		}
		public float ActiveCurrentKp
		{
			get { return activeCurrentKp; }
			set { activeCurrentKp = value; }		
		}
		public float ActiveCurrentKi
		{
			get { return activeCurrentKi; }
			set { activeCurrentKi = value; }		
		}
		public float ReactiveCurrentKp
		{
			get { return reactiveCurrentKp; }
			set { reactiveCurrentKp = value; }		
		}
		public float ReactiveCurrentKi
		{
			get { return reactiveCurrentKi; }
			set { reactiveCurrentKi = value; }		
		}
		public float DCBusVoltage
		{
			get { return dcBusVoltage; }
			set { dcBusVoltage = value; }		
		}
		public float ControllerKp
		{
			get { return controllerKp; }
			set { controllerKp = value; }		
		}
		public float ControllerKi
		{
			get { return controllerKi; }
			set { controllerKi = value; }		
		}
		public int StartStopPWMRectifier
		{
			get { return startStopPWMRectifier; }
			set { startStopPWMRectifier = value; }		
		}
		/// <summary>
		/// WindowSize returns 805 by 619 until a value is assigned.
		/// </summary>
		public Point WindowLocation
		{
			get { return windowLocation; }
			set { windowLocation = value; }				
		}
		public Size WindowSize
		{
			get { return windowSize; }
			set { windowSize = value; }			
		}
		public FormWindowState WindowState
		{
			get { return windowState; }
			set { windowState = value; }			
		}	
		/// <summary>
		/// Stored as double while the device values use float, so Equals compares it at double
		/// precision.
		/// </summary>
		public double DockRightPortion
		{
			get { return dockRightPortion; }
			set { dockRightPortion = value; }			
		}
		/// <summary>
		/// Three separate splitter positions are kept as plain ints, and Equals compares each of
		/// them.
		/// </summary>
		public int Splitter
		{
			get { return splitter; }
			set { splitter= value; }			
		}	
		public int SplitterPwm
		{
			get { return splitterPwm; }
			set { splitterPwm= value; }			
		}	
		public int Splitter8960
		{
			get { return splitter8960; }
			set { splitter8960= value; }			
		}	
	}
}
