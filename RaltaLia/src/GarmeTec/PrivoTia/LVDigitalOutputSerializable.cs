/*
 * Holds one saved set of digital output settings, a function type and two output values, with
 * window location, size, state, dock portion and splitter values, as a serializable object whose
 * properties read and write their fields unchanged; Equals compares the values one by one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Instruments;

namespace RaltaLia.GarmeTec.PrivoTia
{
	[Serializable]
	internal class LVDigitalOutputSerializable : IEmsSerializable
	{
		/// <summary>
		/// The function and both outputs are plain ints, so any integer is accepted.
		/// </summary>
		private int functionType;	
		private int output1;
		private int output2;
		private Point windowLocation;
		/// <summary>
		/// A new instance starts at 805 by 619 rather than Size.Empty.
		/// </summary>
		private Size windowSize = new Size(805,619);
		private FormWindowState windowState;
		private double dockRightPortion;
		private int splitter;

		public LVDigitalOutputSerializable()
		{	
		}

		/// <summary>
		/// Overload for this type only; compare must not be null, and the double DockRightPortion
		/// is compared exactly.
		/// </summary>
		public bool Equals(LVDigitalOutputSerializable compare)
		{
			if (   (FunctionType        != compare.FunctionType)
				|| (WindowLocation		!= compare.WindowLocation)
				|| (WindowSize			!= compare.WindowSize)
				|| (Output1				!= compare.Output1)
				|| (Output2				!= compare.Output2)
				|| (DockRightPortion    != compare.DockRightPortion)
				|| (Splitter			!= compare.Splitter))
			{
				return false;
			}
			return true;
		}

		public int FunctionType
		{
			get { return functionType; }
			set { functionType = value; }		
		}
		public int Output1
		{
			get { return output1; }
			set { output1 = value; }		
		}
		public int Output2
		{
			get { return output2; }
			set { output2 = value; }		
		}
		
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
	}
}
