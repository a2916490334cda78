/*
 * Holds the saved settings of a harmonic view as a plain [Serializable] object behind
 * IEmsSerializable. The settings are input selection, scale, fundamental frequency, harmonic and
 * cursor choices, and window size, position, state, docking portion and splitter layout.
 * Properties read and write their fields with no checks, and Equals tells whether two such objects
 * hold the same values.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using RaltaLia.Instruments;

namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// Runtime serialization stores the private fields by name, so renaming or retyping a field
    /// changes what earlier saved data loads into.
    /// </summary>
    [Serializable]
	internal class LVHarmonicEmsSerializable : IEmsSerializable
	{
		#region Variables

        private int input;
        /// <summary>
        /// The only field with a non-zero start value; a new object opens at 957 by 555 while
        /// location, state and the rest start at their defaults (Point.Empty,
        /// FormWindowState.Normal, 0).
        /// </summary>
        private Size windowSize = new Size(957, 555);

		private int scaleType;
		private int scaleSetting;
		private int fundFreqType;
		private float fundFreqValue;
		private int harmonics;
		private int cursors;
        private double dockRightPortion;
        private int splitter;
        private Point windowLocation;
        private FormWindowState windowState;

		#endregion

		#region Properties

        public int Input
        {
            get { return input;}
            set { input = value;}
        }

		public int ScaleType
		{
			get { return scaleType; }
			set { scaleType = value; }
		}

		public int ScaleSetting
		{
			get { return scaleSetting; }
			set { scaleSetting = value; }
		}

		public int FundFreqType
		{
			get { return fundFreqType; }
			set { fundFreqType = value; }
		}

		public float FundFreqValue
		{
			get { return fundFreqValue; }
			set { fundFreqValue = value; }
		}

		public int Harmonics
		{
			get { return harmonics; }
			set { harmonics = value; }
        }

		public int Cursors
		{
			get { return cursors; }
			set { cursors = value; }
		}

        public Point WindowLocation
        {
            get { return this.windowLocation; }
            set { this.windowLocation = value; }
        }
        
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
            get { return this.dockRightPortion; }
            set { this.dockRightPortion = value; }
        }

        public int Splitter
        {
            get { return this.splitter; }
            set { this.splitter = value; }
        }

		#endregion

		#region EmsCompare

		/// <summary>
		/// The argument is cast without a type check, so null or another type throws instead of
		/// returning false. The float and double values are compared exactly, and WindowState is
		/// not among the compared fields, so two objects differing only in it count as equal.
		/// </summary>
		public override bool Equals(object compare)
		{
			if (this.Input != ((LVHarmonicEmsSerializable)compare).Input ||
				this.ScaleType != ((LVHarmonicEmsSerializable)compare).ScaleType ||
				this.ScaleSetting != ((LVHarmonicEmsSerializable)compare).ScaleSetting ||
				this.FundFreqType != ((LVHarmonicEmsSerializable)compare).FundFreqType ||
				this.FundFreqValue != ((LVHarmonicEmsSerializable)compare).FundFreqValue ||
				this.Harmonics != ((LVHarmonicEmsSerializable)compare).Harmonics ||
				this.Cursors != ((LVHarmonicEmsSerializable)compare).Cursors ||
                this.WindowLocation != ((LVHarmonicEmsSerializable)compare).WindowLocation ||
                this.WindowSize != ((LVHarmonicEmsSerializable)compare).WindowSize ||
                this.DockRightPortion != ((LVHarmonicEmsSerializable)compare).DockRightPortion ||
                this.Splitter != ((LVHarmonicEmsSerializable)compare).Splitter)
					return false;

			return true;
		}

		#endregion
	}
}
