/*
 * Holds one snapshot of generator control settings and window layout as a serializable set of
 * fields behind plain get/set properties, and compares two snapshots field by field. No property
 * checks its value, so whatever is set is stored and serialized as it is. Equals tests every
 * property except WindowState in a fixed order and returns false at the first difference.
 */
#region Imports

using RaltaLia.Instruments;
using System;
using System.Drawing;
using System.Windows.Forms;

#endregion

namespace RaltaLia.GarmeTec.PrivoTia
{
	/// <summary>
	/// [Serializable] lets the runtime formatters write every field, private ones included, so
	/// renaming, removing or retyping a field changes the stored form.
	/// </summary>
	[Serializable]
	internal class LVGeneratorCtrlSerializable : IEmsSerializable
	{
		private int generatorCtrlType;
		private int startStop;
		private float nominalVoltage;
		private float liveBusVoltageThreshold;
		private float voltageDifference;
		private float frequencyDifference;
		private float phaseDifference;
		private float cbOperateTime;
		private int relayOutput;
		private float deadBusVoltageThreshold;
		private float deadTime;
		private float generatorVoltageCommand;
		private float voltageDroop;
		private int controlMode;
		private float firingAngle;
		private float minFiringAngleLimit;
		private float maxFiringAngleLimit;
		private float voltageKp;
		private float voltageKi;
		private float speedCommand;
		private float speedDroop;
		private float acceleration;
		private float kp;
		private float kd;
		private Point windowLocation;
		/// <summary>
		/// Only windowSize has an initializer, 805 by 619. The other fields start at zero, so
		/// windowLocation is (0,0), windowState is FormWindowState.Normal and every number is 0
		/// until set.
		/// </summary>
		private Size windowSize = new Size(805, 619);
		private FormWindowState windowState;
		/// <summary>
		/// dockRightPortion, splitter and splitter8960 store layout values without any range check,
		/// so a negative or out-of-window value is kept as given.
		/// </summary>
		private double dockRightPortion;
		private int splitter;
		private int splitter8960;

		/// <summary>
		/// This overload takes the concrete type and does not override object.Equals or
		/// GetHashCode, so collections and object.Equals calls still use reference equality.
		/// compare must not be null, because reading compare.GeneratorCtrlType would throw
		/// NullReferenceException.
		/// </summary>
		public bool Equals(LVGeneratorCtrlSerializable compare)
		{
			// The checks run in field order and stop at the first mismatch. A new field needs its
			// own check here; otherwise Equals keeps returning true when only that field differs.
			if(GeneratorCtrlType != compare.GeneratorCtrlType) return false;
			if (StartStop != compare.StartStop) return false;
			// Floats and the double DockRightPortion are compared with exact !=, so values that
			// differ only by rounding count as different. A NaN in any of them makes even an
			// instance compared with itself unequal.
			if (NominalVoltage != compare.NominalVoltage) return false;
			if (LiveBusVoltageThreshold != compare.LiveBusVoltageThreshold)	return false;
			if (VoltageDifference != compare.VoltageDifference) return false;
			if (FrequencyDifference != compare.FrequencyDifference) return false;
			if (PhaseDifference != compare.PhaseDifference) return false;
			if (CBOperateTime != compare.CBOperateTime) return false;
			if (RelayOutput != compare.RelayOutput) return false;
			if (DeadBusVoltageThreshold != compare.DeadBusVoltageThreshold) return false;
			if (DeadTime != compare.DeadTime) return false;
			if (GeneratorVoltageCommand != compare.GeneratorVoltageCommand) return false;
			if (VoltageDroop != compare.VoltageDroop) return false;
			if (ControlMode != compare.ControlMode) return false;
			if (FiringAngle != compare.FiringAngle) return false;
			if (MinFiringAngleLimit != compare.MinFiringAngleLimit) return false;
			if (MaxFiringAngleLimit != compare.MaxFiringAngleLimit) return false;
			if (VoltageKp != compare.VoltageKp) return false;
			if (VoltageKi != compare.VoltageKi) return false;
			if (SpeedCommand != compare.SpeedCommand) return false;
			if (SpeedDroop != compare.SpeedDroop) return false;
			if (Acceleration != compare.Acceleration) return false;
			if (Kp != compare.Kp) return false;
			if (Kd != compare.Kd) return false;
			// Point and Size compare by value, X and Y for one and Width and Height for the other.
			if (WindowLocation != compare.WindowLocation) return false;
			if (WindowSize != compare.WindowSize) return false;
			// WindowState is skipped, so two instances that differ only in window state compare
			// equal.
			if (DockRightPortion != compare.DockRightPortion) return false;
			if (Splitter != compare.Splitter) return false;
			if (Splitter8960 != compare.Splitter8960) return false;
			// Reached only when all 29 compared properties match.
			return true;
		}

		#region Properties

		/// <summary>
		/// Each property reads and writes its backing field directly, with no validation and no
		/// change notification.
		/// </summary>
		public int GeneratorCtrlType
		{
			get { return this.generatorCtrlType; }
			set { this.generatorCtrlType = value; }
		}
		public int StartStop
		{
			get { return this.startStop; }
			set { this.startStop = value; }
		}
		public float NominalVoltage
		{
			get { return this.nominalVoltage; }
			set { this.nominalVoltage = value; }
		}
		public float LiveBusVoltageThreshold
		{
			get { return this.liveBusVoltageThreshold; }
			set { this.liveBusVoltageThreshold = value; }
		}
		public float VoltageDifference
		{
			get { return this.voltageDifference; }
			set { this.voltageDifference = value; }
		}
		public float FrequencyDifference
		{
			get { return this.frequencyDifference; }
			set { this.frequencyDifference = value; }
		}
		public float PhaseDifference
		{
			get { return this.phaseDifference; }
			set { this.phaseDifference = value; }
		}
		public float CBOperateTime
		{
			get { return this.cbOperateTime; }
			set { this.cbOperateTime = value; }
		}
		public int RelayOutput
		{
			get { return this.relayOutput; }
			set { this.relayOutput = value; }
		}
		public float DeadBusVoltageThreshold
		{
			get { return this.deadBusVoltageThreshold; }
			set { this.deadBusVoltageThreshold = value; }
		}
		public float DeadTime
		{
			get { return this.deadTime; }
			set { this.deadTime = value; }
		}
		public float GeneratorVoltageCommand
		{
			get { return this.generatorVoltageCommand; }
			set { this.generatorVoltageCommand = value; }
		}
		public float VoltageDroop
		{
			get { return this.voltageDroop; }
			set { this.voltageDroop = value; }
		}
		public int ControlMode
		{
			get { return this.controlMode; }
			set { this.controlMode = value; }
		}
		public float FiringAngle
		{
			get { return this.firingAngle; }
			set { this.firingAngle = value; }
		}
		public float MinFiringAngleLimit
		{
			get { return this.minFiringAngleLimit; }
			set { this.minFiringAngleLimit = value; }
		}
		public float MaxFiringAngleLimit
		{
			get { return this.maxFiringAngleLimit; }
			set { this.maxFiringAngleLimit = value; }
		}
		public float VoltageKp
		{
			get { return this.voltageKp; }
			set { this.voltageKp = value; }
		}
		public float VoltageKi
		{
			get { return this.voltageKi; }
			set { this.voltageKi = value; }
		}
		public float SpeedCommand
		{
			get { return this.speedCommand; }
			set { this.speedCommand = value; }
		}
		public float SpeedDroop
		{
			get { return this.speedDroop; }
			set { this.speedDroop = value; }
		}
		public float Acceleration
		{
			get { return this.acceleration; }
			set { this.acceleration = value; }
		}
		public float Kp
		{
			get { return this.kp; }
			set { this.kp = value; }
		}
		public float Kd
		{
			get { return this.kd; }
			set { this.kd = value; }
		}
		public Point WindowLocation
		{
			get { return this.windowLocation; }
			set { this.windowLocation = value; }
		}
		/// <summary>
		/// Setting WindowSize replaces the 805 by 619 default, and there is no lower bound, so a
		/// zero size is stored as given.
		/// </summary>
		public Size WindowSize
		{
			get { return this.windowSize; }
			set { this.windowSize = value; }
		}
		public FormWindowState WindowState
		{
			get { return this.windowState; }
			set { this.windowState = value; }
		}
		public double DockRightPortion
		{
			get { return dockRightPortion; }
			set { dockRightPortion = value; }
		}
		public int Splitter
		{
			get { return splitter; }
			set { splitter = value; }
		}
		public int Splitter8960
		{
			get { return splitter8960; }
			set { splitter8960 = value; }
		}

		#endregion
	}
}
