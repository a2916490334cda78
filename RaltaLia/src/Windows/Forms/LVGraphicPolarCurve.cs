using System;
using System.Collections;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	#region LVGraphicPolarCurve
	#region Class
	// This class defines a curve on Polar coordinate. 
	// The curve is defined by a series of points; each point is associated with a Theta and a R value.
    internal class LVGraphicPolarCurve : LVGraphicDrawable
    #endregion
    {
        #region Members
        #region Private
        /// <summary>
        /// A value of -1 means unlimited. Otherwise the oldest points are dropped from the front of
        /// the list.
        /// </summary>
        protected int mMaxDataNumber;						// Maximum number of Data that should be saved in each curve. 
                                        // The buffer of points will discard oldest entries automatically. 
        protected LVGraphicPolarAxis mAxis;					// Axis attached to the curve. 
        protected System.Collections.ArrayList mData;		// Buffer points saved in a series.
        protected int offset;								// Offset value of the curve.
        private bool canBeShifted;							// True if the curve can be shifted.
        private bool circular;								// True if the curve should be close.
        /// <summary>
        /// This is kept between calls so ShiftData can apply only the difference from the previous
        /// shift.
        /// </summary>
        private int currentAngle;							// Theta value associated to the last shift of the buffer.
        private float maxValue;								// Maximum value of the curve in Data unit.
        private float minValue;								// Minimum value of the curve in Data unit.
        #endregion
        #endregion
        #region Constructors
        public LVGraphicPolarCurve() : base()
        {
            mMaxDataNumber = -1;
            canBeShifted = true;
            // The bounds start reversed so that the first AddData sets both. They are never
            // lowered when points are trimmed, so they cover every point ever added since the last
            // clear.
            maxValue = float.MinValue;
            minValue = float.MaxValue;
            mData = new ArrayList();
        }
        #endregion
        #region Properties
        #region COM
        /// <summary>
        /// The setter swaps in the list without recalculating the min/max or applying
        /// MaxDataNumber. Items must be PointF or Draw throws.
        /// </summary>
        [ComVisible(true)]
        public System.Collections.ArrayList Data
        {
            get { return mData; }
            set { mData = value; }
        }
        [ComVisible(true)]
        public LVGraphicPolarAxis Axis
        {
            get { return mAxis; }
            set { mAxis = value; }
        }
        [ComVisible(true)]
        public int Offset
        {
            get { return offset; }
            set { offset = value; }
        }
        [ComVisible(true)]
        public bool Circular
        {
            get { return this.circular; }
            set { this.circular = value; }
        }
        [ComVisible(true)]
        public float MaxValue
        {
            get
            {
                // An empty curve returns NaN rather than the reversed starting values.
                if (mData.Count > 0)
                    return maxValue;
                else
                    return float.NaN;
            }
        }
        [ComVisible(true)]
        public float MinValue
        {
            get
            {
                if (mData.Count > 0)
                    return minValue;
                else
                    return float.NaN;
            }
        }
        [ComVisible(true)]
        public int MaxDataNumber
        {
            get { return mMaxDataNumber; }
            set
            {
                mMaxDataNumber = value;
                if ((mData.Count > mMaxDataNumber) && (mMaxDataNumber != -1))
                {
                    mData.RemoveRange(0, mData.Count - mMaxDataNumber);
                }
            }
        }
        [ComVisible(true)]
        public bool CanBeShifted
        {
            get { return canBeShifted; }
            set { canBeShifted = value; }
        }
        #endregion
        #endregion
        #region Normal_Methods
        #region COM
        /// <summary>
		/// Deletes the Data by clearing the array. it also resets the min and max.
		/// </summary>
		[ComVisible(true)]
        public virtual void ClearData()
        {
            mData.Clear();
            maxValue = float.MinValue;
            minValue = float.MaxValue;
        }
        /// <summary>
		/// Draws the polar curve. Implements functionality on drawing 
		/// a curve in a polar coordinates
		/// </summary>
        [ComVisible(true)]
		public override void Draw(System.Drawing.Graphics g)
        {
            // Consecutive points are joined in order, and a segment is skipped whole if either end
            // falls outside the window.
            for (int i = 0; i < (mData.Count - 1); i++)
            {

                Point tStart = mAxis.GetImgDataFromAxisData(((PointF)(mData[i])).X, ((PointF)(mData[i])).Y);
                Point tEnd = mAxis.GetImgDataFromAxisData(((PointF)(mData[i + 1])).X, ((PointF)(mData[i + 1])).Y);
                if (tStart.X >= 0 && tStart.X <= this.WindowSize.Width && tEnd.X >= 0 && tEnd.X <= this.WindowSize.Width && tStart.Y >= 0 && tStart.Y <= this.WindowSize.Height && tEnd.Y >= 0 && tEnd.Y <= this.WindowSize.Height) {
                    lock (mPen) { g.DrawLine(mPen, tStart, tEnd); }
                }
            }

            // A closing segment from the last point to the first is added only when there are at
            // least two points.
            if (circular && mData.Count > 1)
            {

                Point tStart = mAxis.GetImgDataFromAxisData(((PointF)(mData[mData.Count - 1])).X, ((PointF)(mData[mData.Count - 1])).Y);
                Point tEnd = mAxis.GetImgDataFromAxisData(((PointF)(mData[0])).X, ((PointF)(mData[0])).Y);
				if (tStart.X >= 0 && tStart.X <= this.WindowSize.Width && tEnd.X >= 0 && tEnd.X <= this.WindowSize.Width && tStart.Y >= 0 && tStart.Y <= this.WindowSize.Height && tEnd.Y >= 0 && tEnd.Y <= this.WindowSize.Height) {
					lock (mPen) {g.DrawLine(mPen, tStart, tEnd);}
				}
					
            }
            base.Draw(g);
        }
        /// <summary>
		/// Implements functionality on adding Data to the curve
		/// </summary>
		/// <param name="theta">Angular value to be added to the Data series</param>
		/// <param name="r">Radius value to be added to the Data series</param>
        [ComVisible(true)]
		public virtual void AddData(float theta, float r)
        {
            mData.Add(new PointF(theta, r));

            // The min/max follow only the radius values (r), not theta.
            if (r > maxValue)
                maxValue = r;
            if (r < minValue)
                minValue = r;
            // Trimming happens after the insert, so the newest point is kept and the oldest is
            // dropped.
            if ((mData.Count > mMaxDataNumber) && (mMaxDataNumber != -1))
            {
                mData.RemoveRange(0, mData.Count - mMaxDataNumber);
            }

        }
        /// <summary>
        /// Implements functionality for shifting drawing of the curve by the shiftAngle
        /// </summary>
        /// <param name="shiftAngle"></param>
        [ComVisible(true)]
        public void ShiftData(int shiftAngle)
        {
            ArrayList tData = new ArrayList();
            PointF tp = new PointF(0, 0);
            // The delta is taken before the CanBeShifted check, but currentAngle is only updated
            // when the shift is actually done.
            int deltaAngle = shiftAngle - currentAngle;
            if (!canBeShifted)
            {
                Console.WriteLine("Polar curve can not be shifted. Set property CanBeShifted to true");
                return;
            }
            currentAngle = shiftAngle;

            for (int i = 0; i < mData.Count; i++)
            {
                int j = (-deltaAngle + i) % mData.Count;
                // In C# the % operator keeps the sign of the dividend, so a negative result is
                // wrapped back into range here.
                if (j < 0)
                {
                    j = j + mData.Count;
                }
                tp.X = ((PointF)(mData[i])).X;
                tp.Y = ((PointF)(mData[j])).Y;
                // PointF is a struct, so each Add stores a copy and reusing tp is fine.
                tData.Add(tp);
            }

            // Values are written back into the same list instead of replacing it, so outside
            // holders of the Data reference see the shift.
            for (int i = 0; i < mData.Count; i++)
            {
                mData[i] = tData[i];
            }
        }
        /// <summary>
		/// This method is used to set the current angle back to 0
		/// </summary>
		[ComVisible(true)]
        public void ClearCurrentAngle()
        {
            // Only the reference angle is reset; data that was already shifted is not undone.
            currentAngle = 0;
        }
        #endregion
        #endregion
    }
	#endregion
}
