/*
 * Serializable settings for an 8540 controller window: load function, operating status, speed,
 * torque, window geometry and state, dock proportion and splitter position. By default the
 * function is CSPrimeMoverCW, the size is 637x443 and every other value is zero. Properties read
 * and write the backing fields directly, with no checks.
 */
using System;
using RaltaLia.Instruments;
using System.Drawing;
using System.Windows.Forms;

namespace RaltaLia.GarmeTec.PrivoTia
{
	[Serializable]
	class LV8540CtrlSerializable:IEmsSerializable
	{
		private LVEms8540.Function ldType = LVEms8540.Function.CSPrimeMoverCW;
		private int opStatus = 0;
		private float speed = 0;
		private float torque = 0;
		private Size windowSize = new Size(637, 443);
		private  Point windowLocation;
		private FormWindowState windowState;
		private double dockRightPortion;
		private int splitter;

		public LV8540CtrlSerializable()
		{

		}

		/// <summary>
		/// Compares every property except WindowState; floats and doubles must match exactly.
		/// </summary>
		public bool Equals(LV8540CtrlSerializable compare)
		{
			if (this.LdType != compare.LdType)
				return false;
			if (this.OpStatus != compare.OpStatus)
				return false;
			if (this.Speed != compare.Speed)
				return false;
			if (this.Torque != compare.Torque)
				return false;
			if (this.WindowLocation != compare.WindowLocation)
				return false;
			if (this.WindowSize != compare.WindowSize)
				return false;
			if (this.DockRightPortion != compare.DockRightPortion)
				return false;
			if (this.Splitter != compare.Splitter)
				return false;

			return true;
	    }

		public LVEms8540.Function LdType
		{
			get
			{
				return ldType; 
			}
			set
			{
				ldType = value;
			}
		}

		public int OpStatus
		{
			get
			{
				return opStatus; 
			}
			set
			{
				opStatus = value;
			}
		}

		public float Speed
		{
			get
			{
				return speed;
			}
			set
			{
				speed = value;
			}
		}

		public float Torque
		{
			get
			{
				return torque;
			}
			set
			{
				torque = value;
			}
		}

		public Point WindowLocation
		{
			get
			{
				return windowLocation;
			}
			set
			{
				windowLocation = value;
			}
		}

		public Size WindowSize
		{
			get
			{
				return windowSize;
			}
			set
			{
				windowSize = value;
			}
		}

		public FormWindowState WindowState
		{
			get
			{
				return windowState;
			}
			set
			{
				windowState = value;
			}
		}

		public double DockRightPortion
		{
			get
			{
				return dockRightPortion;
			}
			set
			{
				dockRightPortion = value;
			}
		}

		public int Splitter
		{
			get
			{
				return splitter;
			}
			set
			{
				splitter = value;
			}
		}
	}
}
