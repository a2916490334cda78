/*
 * Maps between window pixels and polar data (angle, radius) and paints a polar grid made of an
 * outer border arc, concentric rings, spokes and their text labels. Both coordinate conversions
 * and Draw fit a square plot into the shorter side of WindowSize less BorderLength, centred along
 * the longer side. They use the inherited mMin, mMax and mSpacing as the radius range and ring
 * step. Draw works out the centre and pixel radius once and hands them to the private painters,
 * which read the angular settings (range, spacing, ZeroPosition, RotationDir) so that spokes and
 * labels agree with the conversions. The border and angular-text pens are owned here and kept in
 * step with their colour properties.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	#region LVGraphicPolarAxis
	#region Class
	// This class define the Axis in polar coordinates.
	internal class LVGraphicPolarAxis : LVGraphicAxis
    #endregion
    {
        #region Members
        #region Private
        /// <summary>
        /// CounterClockwise makes increasing angles turn counter-clockwise on screen, both in the
        /// conversions and in the drawing, where it becomes a direction factor of -1.
        /// </summary>
        protected LVRotationDir mRotationDir;		//  Rotation direction of the angle data drawing. 
        protected float mAngularSpacing;			//	Spacing between lines of angular grid in Data unit. 
        protected float mAngularMin;					//	Minimum angular value in Data unit. 
        protected float mAngularMax;					//	Maximum angular value in Data unit. 
        /// <summary>
        /// AngularMin is placed this many degrees counter-clockwise from the positive x-axis
        /// whatever the rotation direction, so 90 puts it at the top.
        /// </summary>
        protected float mZeroPosition;				//	Angular offset of zero position in Data unit. 
        protected int mBorderLength;					//	Space between the axes and the border of the drawing area in pixels. 
        protected Color mBorderColor;					//	Color of the borders and of the main horizontal and vertical lines of the grid(default : black). 
        protected Color mAngularTextColor;				//	Color of the name of angular grid graduations (default : black). 
        protected string mAngularUnits;				//	Measurement unit of angular grid graduations.
        protected bool mScaleInverted;				//	True if the radius scale is inverted (maximum at the center).
        protected float mAngularGradOffset;			//	Angular grid Offset
        protected bool scaleDoubled;					//	True if the radius graduations are also drawn on the opposite side.
        protected bool mAngularUnitsEnabled;			//	True if angular units should be shown
        protected bool grid;							//	If true the scale for the x and y axis is displayed.
        protected Pen mBorderPen;					//	Pen used to draw vertical and horizontal lines of the axes ) and borders.
        /// <summary>
        /// Each gap between rings is split into this many parts by thinner rings; 1 adds none.
        /// </summary>
        protected int nbSubSpacing;					//	Number of sub spacing
        protected int nbAngSubSpacing;				//	Number of sub angular spacing
        protected Pen mAngularTextPen;				//	Pen used to draw the name of angular units.
        #endregion
        #endregion
        #region Constructors
        /// <summary>
        /// The defaults give a full 0 to 360 degree circle with a spoke every 45 degrees, and
        /// angles grow counter-clockwise from the right-hand side.
        /// </summary>
        public LVGraphicPolarAxis() : base()
        {
            mRotationDir = LVRotationDir.CounterClockwise;
            mAngularSpacing = 45;
            mAngularMax = 360;
            mBorderLength = 25;
            mBorderColor = Color.Black;
            mAngularTextColor = Color.Black;
            mAngularUnits = UnitsDegrees;
            grid = true;
            nbSubSpacing = 1;
            nbAngSubSpacing = 1;

            // The colour setters recolour these same pen objects rather than creating new ones.
            mBorderPen = new Pen(mBorderColor);
            mAngularTextPen = new Pen(mAngularTextColor);
        }
        ~LVGraphicPolarAxis()
        {
            mBorderPen.Dispose();
            mAngularTextPen.Dispose();
        }
        #endregion
        #region Properties
        #region COM
        [ComVisible(true)]
        public bool ScaleInverted
        {
            get { return mScaleInverted; }
            set { mScaleInverted = value; }
        }
        [ComVisible(true)]
        public bool ScaleDoubled
        {
            get { return scaleDoubled; }
            set { scaleDoubled = value; }
        }
        [ComVisible(true)]
        public LVRotationDir RotationDir
        {
            get { return mRotationDir; }
            set { mRotationDir = value; }
        }
        [ComVisible(true)]
        public float AngularSpacing
        {
            get { return mAngularSpacing; }
            set { mAngularSpacing = value; }
        }
        [ComVisible(true)]
        public int SubSpacing
        {
            get { return nbSubSpacing; }
            set { nbSubSpacing = value; }
        }
        [ComVisible(true)]
        public int AngularSubSpacing
        {
            get { return nbAngSubSpacing; }
            set { nbAngSubSpacing = value; }
        }
        [ComVisible(true)]
        public float AngularMin
        {
            get { return mAngularMin; }
            set { mAngularMin = value; }
        }
        [ComVisible(true)]
        public float AngularMax
        {
            get { return mAngularMax; }
            set { mAngularMax = value; }
        }
        [ComVisible(true)]
        public float ZeroPosition
        {
            get { return mZeroPosition; }
            set { mZeroPosition = value; }
        }
        [ComVisible(true)]
        public int BorderLength
        {
            get { return mBorderLength; }
            set { mBorderLength = value; }
        }
        [ComVisible(true)]
        public Color BorderColor
        {
            get { return mBorderColor; }
            set
            {
                mBorderColor = value;
                // The pen is recoloured under the same lock that the drawing methods take around
                // it, so a paint in progress does not see it half changed.
                lock (mBorderPen) { mBorderPen.Color = mBorderColor; }
            }
        }
        [ComVisible(true)]
        public Color AngularTextColor
        {
            get { return mAngularTextColor; }
            set
            {
                mAngularTextColor = value;
                lock (mAngularTextPen) { mAngularTextPen.Color = mAngularTextColor; }
            }
        }
        [ComVisible(true)]
        public string AngularUnits
        {
            get { return mAngularUnits; }
            set { mAngularUnits = value; }
        }
        [ComVisible(true)]
        public float AngularOffset
        {
            get { return mAngularGradOffset; }
            set { mAngularGradOffset = value; }
        }
        [ComVisible(true)]
        public bool ShowAngularUnits
        {
            get { return mAngularUnitsEnabled; }
            set { mAngularUnitsEnabled = value; }
        }
        [ComVisible(true)]
        public bool ShowGrid
        {
            get { return grid; }
            set { grid = value; }
        }
        [ComVisible(true)]
        public static string UnitsDegrees
        {
            // The leading space separates the unit from the number when it is appended to the
            // angular label format.
            get { return " °"; }
        }
        [ComVisible(true)]
        public static string UnitsRad
        {
            get { return " rad"; }
        }
        #endregion
        #endregion
        #region Normal_Methods
        #region COM
        [ComVisible(true)]
        public PointF GetAxisDataFromImgData(System.Drawing.Point aImgPoint)
        {
            // Number of rings, found as the radius range divided by the ring step: (10 - 0) / 2 =
            // 5 for a 0 to 10 range with spacing 2.
            float nRadiusSpacing = (mMax - mMin) / mSpacing;
            int nXCorrection = 0;
            int nYCorrection = 0;
            Point lCenterImageCoordinate = new Point(0, 0);
            SizeF lImageSize = new SizeF(0, 0);
            Size lSize = WindowSize;
            int nRadiusData;

            // The plot fits the shorter side: nRadiusData becomes whole pixels per ring and the
            // correction centres the longer side. For a 400 x 300 window, BorderLength 25 and 5
            // rings, this gives (150 - 25) / 5 = 25 pixels per ring and an x correction of (400 -
            // 300) / 2 = 50.
            if (lSize.Height > lSize.Width)
            {

                lSize = WindowSize;
                nRadiusData = (int)(((lSize.Width / 2f) - mBorderLength) / nRadiusSpacing);
                lSize = WindowSize;
                nYCorrection = ((lSize.Height) - (lSize.Width)) / 2;
            }
            else
            {
                lSize = WindowSize;
                nRadiusData = (int)(((lSize.Height / 2f) - mBorderLength) / nRadiusSpacing);
                lSize = WindowSize;
                nXCorrection = ((lSize.Width) - (lSize.Height)) / 2;
            }

            // A window smaller than twice the border gives a negative count, which is clamped here
            // to zero.
            if (nRadiusData < 0)
            {
                nRadiusData = 0;
            }
            // The pixel radius is the ring count times whole pixels per ring, so it is rounded
            // down to a whole step. In the example the centre is (200, 150) and the radius is 5 *
            // 25 = 125.
            lCenterImageCoordinate = new Point((int)(mBorderLength + nXCorrection + nRadiusSpacing * nRadiusData), (int)(mBorderLength + nYCorrection + nRadiusSpacing * nRadiusData));
            lImageSize = new SizeF(nRadiusSpacing * nRadiusData, nRadiusSpacing * nRadiusData);
            // These two lines reduce to the offset from the centre scaled into data units, with y
            // flipped so that up is positive. Pixel (263, 150) gives x = (63 + 125) * 10 / 125 -
            // 10 = 5.04 and y = 0.
            double nXData = (double)(aImgPoint.X - lCenterImageCoordinate.X + lImageSize.Width) * Math.Abs(mMax - mMin) / lImageSize.Width - Math.Abs(mMax - mMin);
            double nYData = (double)(-aImgPoint.Y + lCenterImageCoordinate.Y + lImageSize.Height) * Math.Abs(mMax - mMin) / lImageSize.Height - Math.Abs(mMax - mMin);
            double nTheta;
            // Undoes the angle mapping of GetImgDataFromAxisData by taking the screen angle in
            // degrees less the ZeroPosition-to-AngularMin offset, or its mirror for clockwise. The
            // result is not wrapped, so it spans -180 to 180 shifted by that offset; the example
            // point gives 0 with the defaults.
            if (mRotationDir == (LVRotationDir.CounterClockwise))
            {
                nTheta = (((Math.Atan2(nYData, nXData)) / Math.PI) * 180) - (mZeroPosition - mAngularMin);
            }
            else
            {
                nTheta = -(((Math.Atan2(nYData, nXData)) / Math.PI) * 180) + (mZeroPosition - mAngularMin);
            }
            double nR;
            // Distance from the centre is the radius above mMin, or below mMax when the scale is
            // inverted; the example point gives 5.04.
            if (mScaleInverted)
            {
                nR = mMax - Math.Sqrt(nXData * nXData + nYData * nYData);
            }
            else
            {
                // The centre is Min, so Min is added back to the distance from the centre.
                nR = Math.Sqrt(nXData * nXData + nYData * nYData) + mMin;
            }
            return new PointF((float)nTheta, (float)nR);
        }
        /// <summary>
        /// This method convert from the Image coordinate in the Axis coordinate for Polar axes
        /// </summary>
        /// <param name="aImgX"></param>
        /// <param name="aImgY"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public PointF GetAxisDataFromImgData(int aImgX, int aImgY)
        {

            return GetAxisDataFromImgData(new Point(aImgX, aImgY));
        }
        /// <summary>
        /// This function converts from the Axis coordinate to the Image coordinate for the Polar axes. The center of Polar axis is located at (0, 0) in Axis coordinate.
        /// </summary>
        /// <param name="lAngle"></param>
        /// <param name="lRadius"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public System.Drawing.Point GetImgDataFromAxisData(float lAngle, float lRadius)
        {
            float nXData = 0;
            float nYData = 0;
            // Same pixel geometry as the inverse conversion, so keep the two in step when changing
            // either one.
            float nRadiusSpacing = (mMax - mMin) / mSpacing;
            int nXCorrection = 0;
            int nYCorrection = 0;
            Point lCenterImageCoordinate = new Point(0, 0);
            SizeF lImageSize = new SizeF(0, 0);
            Size lSize = WindowSize;
            int nRadiusData;

            if (lSize.Height > lSize.Width)
            {

                lSize = WindowSize;
                nRadiusData = (int)(((lSize.Width / 2f) - mBorderLength) / nRadiusSpacing);
                lSize = WindowSize;
                nYCorrection = ((lSize.Height) - (lSize.Width)) / 2;
            }
            else
            {
                lSize = WindowSize;
                nRadiusData = (int)(((lSize.Height / 2f) - mBorderLength) / nRadiusSpacing);
                lSize = WindowSize;
                nXCorrection = ((lSize.Width) - (lSize.Height)) / 2;
            }

            if (nRadiusData < 0)
            {
                nRadiusData = 0;
            }
            lCenterImageCoordinate = new Point((int)(mBorderLength + nXCorrection + nRadiusSpacing * nRadiusData), (int)(mBorderLength + nYCorrection + nRadiusSpacing * nRadiusData));
            lImageSize = new SizeF(nRadiusSpacing * nRadiusData, nRadiusSpacing * nRadiusData);
            float nTheta;
            // Angle in radians, measured counter-clockwise from the positive x-axis; clockwise
            // rotation subtracts the data angle instead of adding it.
            if (mRotationDir == (LVRotationDir.CounterClockwise))
            {
                nTheta = (float)(Math.PI * (lAngle + mZeroPosition - mAngularMin) / 180d);
            }
            else
            {
                nTheta = (float)(Math.PI * ((mZeroPosition - mAngularMin) - lAngle) / 180d);
            }
            // Radius offset from the centre in data units, placed in a square whose side is twice
            // the radius range and whose centre is at (mMax - mMin, mMax - mMin). The sine is
            // negated because image y grows downward.
            if (mScaleInverted)
            {
                nXData = (float)((mMax - lRadius) * Math.Cos(nTheta) + (mMax - mMin));
                nYData = (float)((mMax - lRadius) * -Math.Sin(nTheta) + (mMax - mMin));
            }
            else
            {
                nXData = (float)((lRadius - mMin) * Math.Cos(nTheta) + (mMax - mMin));
                nYData = (float)((lRadius - mMin) * -Math.Sin(nTheta) + (mMax - mMin));
            }

            // Scales by pixel radius over data range and shifts from the square's top-left corner.
            // Angle 0 and radius 5 in the example give x = (int)(15 * 12.5) + 75 = 262 and y =
            // (int)(10 * 12.5) + 25 = 150. Truncation means converting 262 back yields 4.96 rather
            // than 5.
            return new Point((int)(nXData * (lImageSize.Width * 2f / ((mMax - mMin) * 2f))) + (int)(lCenterImageCoordinate.X - lImageSize.Width), (int)(nYData * (lImageSize.Height * 2f / ((mMax - mMin) * 2f))) + (int)(lCenterImageCoordinate.Y - lImageSize.Height));
        }
        /// <summary>
        /// Unused for polar axis, just avoid warning
        /// </summary>
        /// <param name="aImgData"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public override float GetAxisDataFromImgData(int aImgData)
        {
            // The one-dimensional conversions of the base axis have no polar meaning here, so each
            // of these returns 0 whatever the input.
            return 0;
        }
        /// <summary>
        /// Unused for polar axis, just avoid warning
        /// </summary>
        /// <param name="mAxisData"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public override int GetImgDataFromAxisData(float mAxisData)
        {
            return 0;
        }
        /// <summary>
        /// Unused for polar axis, just avoid warning
        /// </summary>
        /// <param name="mAxisData"></param>
        /// <param name="aOutOfBoundCheck"></param>
        /// <returns></returns>
        [ComVisible(true)]
        public override int GetImgDataFromAxisData(float mAxisData, bool aOutOfBoundCheck)
        {
            return 0;
        }
        /// <summary>
        /// Draw the axis. This function is called by the Area to which this Axis belongs, you should not call this function directly.
        /// </summary>
        /// <param name="g"></param>
        [ComVisible(true)]
        public override void Draw(Graphics g)
        {
            int nLeftSpacing;
            float nZeroPosition = 0;
            // GDI+ angles grow clockwise on screen because y points down, so -1 turns
            // counter-clockwise data into negative sweeps and angles.
            float mRotDir = (mRotationDir == LVRotationDir.CounterClockwise) ? -1 : 1;
            Point lCenter = new Point(0, 0);

            // Same square fit as the conversions: the shorter side sets the radius and the spare
            // length of the longer side is split evenly on both sides.
            if (WindowSize.Height > WindowSize.Width)
            {

                // This is the plot radius in pixels, the same one that the coordinate
                // conversions use before they round it to whole pixels per ring.
                nZeroPosition = (WindowSize.Width / 2.0f - mBorderLength);
                nLeftSpacing = (WindowSize.Height - WindowSize.Width) / 2;
                lCenter.X = (int)(mBorderLength + nZeroPosition);
                lCenter.Y = (int)(mBorderLength + nLeftSpacing + nZeroPosition);
            }
            else
            {

                nZeroPosition = (WindowSize.Height / 2.0f - mBorderLength);
                nLeftSpacing = (WindowSize.Width - WindowSize.Height) / 2;
                lCenter.X = (int)(mBorderLength + nLeftSpacing + nZeroPosition);
                lCenter.Y = (int)(mBorderLength + nZeroPosition);
            }

            // Nothing is painted when the border leaves no room for a plot.
            if (nZeroPosition <= 0)
            {
                return;
            }

            // Rings go first so that spokes and text are painted over them; DrawCircles paints the
            // border arc even when ShowGrid is off.
            DrawCircles(g, lCenter, nZeroPosition, mRotDir);
            if (grid)
            {
                DrawCirclesGraduations(g, lCenter, nZeroPosition, mRotDir);
            }
            if (grid)
            {
                DrawRadius(g, lCenter, nZeroPosition, mRotDir);
            }
            // Angular labels are drawn whatever ShowGrid says.
            DrawPolarGraduation(g, lCenter, nZeroPosition, mRotDir);
        }
        #endregion
        #region Private
        private void DrawCircles(Graphics g, Point center, float radius, float direction)
        {
            // A half-width copy of the grid pen, used for the sub-rings and local to this call.
            Pen tPen = (Pen)mPen.Clone();
            tPen.Width = mPen.Width / 2.0f;
            float nRadiusNumber = ((mMax - mMin) / mSpacing);
            // Whole pixels per ring, at least 1. With 125 pixels and 5 rings this is 25, and ring
            // i gets radius (5 - i) * 25, so i = 0 is the outermost ring. A fractional count such
            // as 5.5 runs i up to 5 and adds a last ring of half a step.
            int nSpacing = Math.Max(1, (int)(radius / nRadiusNumber));
            for (int i = 0; i < nRadiusNumber; i++)
            {
                // With ShowGrid off, only the outer ring (i = 0) is kept, drawn with the border
                // pen.
                if (grid || i == 0)
                {
                    float x = center.X - radius + i * nSpacing;
                    float y = center.Y - radius + i * nSpacing;
                    float tWidth = (nRadiusNumber - i) * 2 * nSpacing;
                    float tHeight = (nRadiusNumber - i) * 2 * nSpacing;
                    // The arc starts at ZeroPosition, where the spokes and labels put AngularMin,
                    // negated to turn the GDI+ clockwise convention into the mathematical one.
                    float tStartAngle = -(float)(mZeroPosition);
                    // The sweep covers the angular range; for the default counter-clockwise full
                    // circle it is -360.
                    float tSweepAngle = (float)(direction * (mAngularMax - mAngularMin));
                    if (i == 0)
                    {
                        lock (mBorderPen) { g.DrawArc(mBorderPen, x, y, tWidth, tHeight, tStartAngle, tSweepAngle); }
                    }
                    else
                    {
                        lock (mPen) { g.DrawArc(mPen, x, y, tWidth, tHeight, tStartAngle, tSweepAngle); }
                    }
                    // nSpacing and nbSubSpacing are both integers, so this divides whole pixels:
                    // 25 pixels in 2 parts gives 12. The guard avoids dividing by zero, and counts
                    // of zero or less draw no sub-rings.
                    float nSubSpacingRadius = nbSubSpacing > 0 ? nSpacing / nbSubSpacing : 0;
                    for (int i2 = 1; i2 < nbSubSpacing; i2++)
                    {
                        // Sub-ring i2 lies i2 sub-steps inside ring i and shares its centre.
                        tWidth = 2 * ((nRadiusNumber - i) * nSpacing - i2 * nSubSpacingRadius);
                        tHeight = tWidth;
                        x = center.X - tWidth / 2;
                        y = center.Y - tHeight / 2;
                        lock (tPen) { g.DrawArc(tPen, x, y, tWidth, tHeight, tStartAngle, tSweepAngle); }
                    }
                }
            }
        }
        private void DrawCirclesGraduations(Graphics g, Point center, float radius, float direction)
        {
            StringFormat tFormat = new StringFormat();
            tFormat.Alignment = StringAlignment.Far;
            // Ring count and pixel step are found the same way as in DrawCircles, so each label
            // sits on its ring.
            float nRadiusNumber = ((mMax - mMin) / mSpacing);
            int nSpacing = (int)(radius / nRadiusNumber);
            for (int i = 0; i < nRadiusNumber; i++)
            {
                float nValue;
                string nString;
                // Labels start from the outer ring with mMax, or with mMin when inverted, and step
                // by mSpacing inward. The example reads 10, 8, 6, 4, 2, and the centre gets no
                // label.
                if (mScaleInverted)
                {
                    nValue = (float)(i * mSpacing + mMin);
                    nString = nValue.ToString(mFormat);
                }
                else
                {
                    nValue = (float)(mMax - i * mSpacing);
                    nString = nValue.ToString(mFormat);
                }
                SizeF tStringSize = g.MeasureString(nString, mFont);
                // Labels sit along the ray at -ZeroPosition degrees, the direction of the
                // AngularMin spoke. They are offset by half the text size so they lie beside that
                // spoke rather than across it.
                float mTheta = (float)(Math.PI * -mZeroPosition / 180);
                float mDX = (float)(Math.Cos(mTheta));
                float mDY = (float)(Math.Sin(mTheta));
                // With ZeroPosition 0 the cosine is 1 and the sine is 0. x then reduces to the
                // ring crossing, where the far-aligned text ends, and y to the centre line, so the
                // text hangs just below the spoke.
                float nX = center.X + tStringSize.Width / 2 + (nRadiusNumber - i) * nSpacing * mDX - tStringSize.Width / 2 * mDX - Math.Abs((tStringSize.Width / 2) * mDY);
                float nY = center.Y - tStringSize.Height / 2 + (nRadiusNumber - i) * nSpacing * mDY - (tStringSize.Height / 2 + 2) * mDY + Math.Abs((tStringSize.Height) / 2 * mDX);
                lock (mTextPen) { g.DrawString(nString, mFont, mTextPen.Brush, (int)nX, (int)nY, tFormat); }
                // The doubled copy is mirrored through the centre onto the opposite half of the
                // spoke line.
                if (scaleDoubled)
                {
                    nX = center.X + tStringSize.Width / 2 - ((nRadiusNumber - i) * nSpacing - tStringSize.Width / 2) * mDX - Math.Abs((tStringSize.Width / 2) * mDY);
                    nY = center.Y - tStringSize.Height / 2 - ((nRadiusNumber - i) * nSpacing - (tStringSize.Height / 2 + 2)) * mDY + Math.Abs((tStringSize.Height) / 2 * mDX);

                    lock (mTextPen) { g.DrawString(nString, mFont, mTextPen.Brush, (int)nX, (int)nY, tFormat); }
                }


                // The unit label is drawn once, just beyond the outer ring.
                if ((i == 0) && (mUnitsEnabled == true))
                {
                    tStringSize = g.MeasureString(mUnits, mFont);

                    nX = center.X - tStringSize.Width / 2 - tStringSize.Width / 2 * mDX + nRadiusNumber * nSpacing * mDX + Math.Abs((tStringSize.Width / 2) * mDY);
                    nY = center.Y - tStringSize.Height / 2 + (nRadiusNumber * nSpacing - (tStringSize.Height / 2 + 2)) * mDY - Math.Abs((tStringSize.Height) / 2 * mDX);
                    lock (mTextPen) { g.DrawString(mUnits, mFont, mTextPen.Brush, (int)nX, (int)nY); }
                }
            }
        }
        private void DrawRadius(Graphics g, Point center, float radius, float direction)
        {
            // Spoke count from the angular range: 360 / 45 = 8 gaps. The loop runs to 8 inclusive,
            // so 9 spokes are drawn and the last one closes the sector; on a full circle it lies
            // on the first.
            float mAngularNumber = ((mAngularMax - mAngularMin) / mAngularSpacing);
            Pen tPen = (Pen)mPen.Clone();
            tPen.Width = mPen.Width / 2.0f;
            for (int i = 0; i <= mAngularNumber; i++)
            {
                // Screen angle in degrees, where the direction factor turns step i either way and
                // ZeroPosition is subtracted because screen angles grow clockwise. With the
                // defaults, step 2 gives -90 degrees, straight up.
                float mTheta = (float)(Math.PI * (direction * i * mAngularSpacing - mZeroPosition) / 180);
                float mDX = (float)(Math.Cos(mTheta));
                float mDY = (float)(Math.Sin(mTheta));
                Point tStart = new Point(center.X, center.Y);
                // Adding 0.5 before the int cast rounds positive coordinates to the nearest pixel.
                Point tEnd = new Point((int)(center.X + radius * mDX + 0.5), (int)(center.Y + radius * mDY + 0.5));
                // The final spoke takes the border pen as the sector's closing edge.
                if (i == mAngularNumber)
                {
                    lock (mBorderPen) { g.DrawLine(mBorderPen, tStart, tEnd); }
                }
                else
                {
                    lock (mPen) { g.DrawLine(mPen, tStart, tEnd); }
                }
                // Sub-spokes split each gap into nbAngSubSpacing parts and use the half-width pen;
                // 45 / 3 gives one every 15 degrees.
                float nSubSpacingAngle = mAngularSpacing / nbAngSubSpacing;
                for (int i2 = 1; i2 < nbAngSubSpacing; i2++)
                {
                    // Each sub-spoke is measured from ZeroPosition as its main spoke is, i2
                    // sub-spacings further on.
                    mTheta = (float)(Math.PI * (direction * (i * mAngularSpacing + i2 * nSubSpacingAngle) - mZeroPosition) / 180);
                    mDX = (float)(Math.Cos(mTheta));
                    mDY = (float)(Math.Sin(mTheta));
                    tEnd = new Point((int)(center.X + radius * mDX + 0.5), (int)(center.Y + radius * mDY + 0.5));
                    lock (tPen) { g.DrawLine(tPen, tStart, tEnd); }
                }
            }
        }
        private void DrawPolarGraduation(Graphics g, Point center, float radius, float direction)
        {
            float mAngularNumber = ((mAngularMax - mAngularMin) / mAngularSpacing);
            // Labels use i < count, so a full circle gets 8 labels from 0 to 315 and none at 360
            // on top of 0.
            for (int i = 0; i < mAngularNumber; i++)
            {
                float nValue = i * mAngularSpacing + mAngularMin;
                // A spoke whose value is exactly -180 is labelled 180. A -180 to 180 range
                // therefore reads 180 on its first spoke, which on a full circle is also where 180
                // lies.
                if (nValue == -180f)
                {
                    nValue = 180f;
                }
                string nString;
                if (mAngularUnitsEnabled)
                {
                    // The units string is appended to the numeric format, so the number and its
                    // unit come from one ToString call.
                    nString = nValue.ToString(mFormat + mAngularUnits);
                }
                else
                {
                    nString = nValue.ToString(mFormat);
                }
                // Same screen angle as the matching spoke in DrawRadius.
                float mTheta = (float)(Math.PI * (direction * i * mAngularSpacing - mZeroPosition) / 180);
                float mDX = (float)(Math.Cos(mTheta));
                float mDY = (float)(Math.Sin(mTheta));
                SizeF tStringSize = g.MeasureString(nString, mFont);
                // The label centre is pushed out past the outer circle by 6 pixels, half the text
                // width and AngularOffset. The y distance uses a quarter of the width instead, so
                // labels sit closer to the circle above and below than at the sides.
                float nX = center.X - tStringSize.Width / 2 + 2 + (radius + 6 + tStringSize.Width / 2 + mAngularGradOffset) * mDX;
                float nY = center.Y - tStringSize.Height / 2 + (radius + 6 + tStringSize.Width / 4 + mAngularGradOffset) * mDY;

                lock (mAngularTextPen) { g.DrawString(nString, mFont, mAngularTextPen.Brush, (int)nX, (int)nY); }
            }
        }
        #endregion
        #endregion
    }
    #endregion
}
