/*
 * Draws a logarithmic axis for a graphic control and converts between axis values and pixel
 * offsets inside the axis window. mMin, mMax and mSpacing are exponents, not values. A pixel
 * offset maps linearly onto the exponent range, and the value is mBase raised to that exponent;
 * GetImgDataFromAxisData takes the logarithm to reverse this, so the two conversions undo each
 * other up to integer truncation. Draw picks a layout from mOrientation, with major ticks at equal
 * pixel steps, minor ticks at logarithmic offsets inside each step, and labels skipped when they
 * would overlap the previous one. When Invert is set, Draw hands the whole job to DrawInverted,
 * which mirrors only the horizontal orientations; both routes finish with the base class's Draw.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    /*	LVGraphicLogAxis
	
	Purpose: This object determines a LV Graphic Axis structure.  
	*/
    class LVGraphicLogAxis : LVGraphicAxis
    {
        /// <summary>
        /// How many equal value steps each major interval is split into for minor ticks.
        /// mSubSpacing - 1 minor ticks are drawn per interval, so a value of 1 or less draws none.
        /// </summary>
        protected int mSubSpacing;	
        /// <summary>
        /// Logarithm base for every conversion and label. It must be positive and not 1 for
        /// Math.Log and Math.Pow to give finite results.
        /// </summary>
        protected float mBase;
        public LVGraphicLogAxis()
            : base()
        {
            // With these defaults the exponents run from 0 to 110 with a major mark every 10. That
            // gives (110 - 0) / 10 = 11 intervals, labelled 10^0, 10^10 … 10^100, plus 10^110 at
            // the far end when the last number is shown.
            mMin = 0.0f;
            mMax = 110.0f;
            mSpacing = 10.0f;
            mSubSpacing = 10;
            mBase = 10.0f;
            // Major ticks are 4 px long, and minor ticks are half that (4 / 2 = 2 px, integer
            // division).
            mLineLength = 4;
        }

        #region Property Functions

        /// <summary>
        /// The setter stores the value without checks. Nothing derived from it is cached, so the
        /// new base applies from the next conversion or Draw.
        /// </summary>
        [ComVisible(true)]
        public float Base
        {
            get { return mBase; }
            set { this.mBase = value; }
        }
        /// <summary>
        /// The setter accepts any value. A value of 1 or less simply leaves the minor-tick loops in
        /// both draw methods empty.
        /// </summary>
        [ComVisible(true)]
        public int SubSpacing
        {
            get { return mSubSpacing; }
            set { this.mSubSpacing = value; }
        }

        #endregion

        #region Operation Functions

        /// <summary>
        /// Converts a pixel offset inside the axis window into an axis value. The offset is scaled
        /// linearly into the exponent range [mMin, mMax], and mBase is raised to the result.
        /// Example: width 200, mMin 0, mMax 2, base 10, offset 100 gives 2 / 200 * 100 + 0 = 1,
        /// which returns 10. Offsets are not range-checked, so offsets outside the window yield
        /// values beyond base^mMin to base^mMax.
        /// </summary>
        [ComVisible(true)]
        public override float GetAxisDataFromImgData(int aImgData)
        {
            float range;
            // Only the horizontal orientations use the width and honour Invert.
            if (this.Orientation == RaltaLia.Windows.Forms.Orientation.North || this.Orientation == RaltaLia.Windows.Forms.Orientation.South)
            {
                // If mMin equals mMax the scale factor is 0, so every offset returns base^mMin.
                range = this.mMax - this.mMin;
                // Inverted axes count the offset from the right edge, as GetImgDataFromAxisData does.
                if (Invert)
                    return ((float)Math.Pow((double)mBase, (double)(range / WindowSize.Width * (WindowSize.Width - aImgData) + this.mMin)));
                else
                    return ((float)Math.Pow((double)mBase, (double)(range / WindowSize.Width * aImgData + this.mMin)));
            }
            else if (this.Orientation == RaltaLia.Windows.Forms.Orientation.East || this.Orientation == RaltaLia.Windows.Forms.Orientation.West)
            {
                // Vertical orientations ignore Invert, matching both GetImgDataFromAxisData and
                // the West and East cases of DrawInverted.
                range = this.mMax - this.mMin;
                // Vertical axes count up from the bottom edge.
                return ((float)Math.Pow((double)mBase, (double)(range / WindowSize.Height * (WindowSize.Height - aImgData) + this.mMin)));
            }

            // Any other orientation has no mapping and yields 0.
            return 0.0f;
        }

        /// <summary>
        /// Convenience overload that always reports out-of-range results through OutOfBoundEvent.
        /// </summary>
        [ComVisible(true)]
        public override int GetImgDataFromAxisData(float mAxisData)
        {
            return GetImgDataFromAxisData(mAxisData, true);
        }

        /// <summary>
        /// Inverse of GetAxisDataFromImgData. It takes the base-mBase logarithm of the value,
        /// subtracts mMin, and scales that exponent distance by window size / range to get pixels,
        /// truncating on the cast to int. Example: width 200, mMin 0, mMax 2, base 10: value 10
        /// gives (1 - 0) * 100 = 100, and value 100 gives 200.
        /// </summary>
        [ComVisible(true)]
        public override int GetImgDataFromAxisData(float mAxisData, bool aOutOfBoundCheck)
        {
            int data;
            float range;
            // Only an exact zero is handled here. Math.Log of 0 is negative infinity, which has no
            // pixel position, so the method returns 0 at once.
            if (mAxisData == 0)
                return 0;

            if (this.Orientation == RaltaLia.Windows.Forms.Orientation.North || this.Orientation == RaltaLia.Windows.Forms.Orientation.South)
            {
                range = this.mMax - this.mMin;
                // Inverted horizontal axes measure from the right edge. With the example above,
                // value 10 still gives 200 - 100 = 100, while value 1 gives 200 and value 100
                // gives 0.
                if (Invert)
                    data = (int)(WindowSize.Width - ((((float)Math.Log(mAxisData, mBase) - this.mMin) * (WindowSize.Width / range))));
                else
                    data = (int)((((float)Math.Log(mAxisData, mBase) - this.mMin) * (WindowSize.Width / range))); 

                // The check only reports through OutOfBoundEvent, passing the computed pixel and
                // the edge it crossed; data is not changed and is returned as computed. Because
                // the test is >=, a value exactly at base^mMax on a non-inverted axis lands on the
                // full width and is reported.
                if (aOutOfBoundCheck)
                {
                    if (data >= WindowSize.Width)
                        this.OutOfBoundEvent(data, WindowSize.Width, OutOfBoundOrientation.Width);
                    if (data < 0)
                        this.OutOfBoundEvent(data, 0, OutOfBoundOrientation.Width);
                }

                return (data);
            }
            else if (this.Orientation == RaltaLia.Windows.Forms.Orientation.East || this.Orientation == RaltaLia.Windows.Forms.Orientation.West)
            {
                range = this.mMax - this.mMin;
                // Vertical axes measure up from the bottom: with height 200 and the same range,
                // value 10 gives 200 - 100 = 100 and value 100 gives 0. Here the cast to int
                // happens before the subtraction from the height.
                data = WindowSize.Height - ((int)((((float)Math.Log(mAxisData, mBase) - this.mMin) * (WindowSize.Height / range))));

                // On vertical axes a value at base^mMin maps to the full height and is reported.
                // Values above base^mMax come out negative.
                if (aOutOfBoundCheck)
                {
                    if (data >= WindowSize.Height)
                        this.OutOfBoundEvent(data, WindowSize.Height, OutOfBoundOrientation.Height);
                    if (data < 0)
                        this.OutOfBoundEvent(data, 0, OutOfBoundOrientation.Height);
                }

                return (data);
            }
            // Other orientations have no mapping, so no bound check is made and 0 is returned.
            return 0;
        }
        /// <summary>
        /// Renders the non-inverted axis, with mLocation as the window's top-left corner and
        /// WindowSize as its extent. Each orientation draws numberMarks major ticks starting from
        /// the low end, mSubSpacing - 1 minor ticks after each, and a label for each major tick
        /// that fits. It then draws the closing tick at the far end and, if mShowLastNumber is set,
        /// the base^mMax label.
        /// </summary>
        [ComVisible(true)]
        public override void Draw(System.Drawing.Graphics g)
        {
            // num first holds a label's value and is then reused for that label's pixel position.
            float num = 0;
            // maxX tracks the far edge of the last placed label. On horizontal axes that is its
            // right x; on vertical axes it is its top y. A new label is placed only when it clears
            // that edge.
            float maxX = 0;
            if (Invert == true)
            {
                // DrawInverted calls base.Draw itself, so returning here keeps the base drawing to
                // one call.
                DrawInverted(g);
                return;
            }
            // Number of major intervals, rounded to the nearest integer: (110 - 0) / 10 + .5 =
            // 11.5 truncates to 11. A result of 0 leaves the tick loops empty, so only the closing
            // tick and the optional last label appear.
            int numberMarks = (int)(((this.mMax - this.mMin) / mSpacing) + .5);
            switch (mOrientation)
            {
                case RaltaLia.Windows.Forms.Orientation.North:
                    // Pixels per major interval. The width is split evenly whatever the label
                    // values are, so a width of 220 with 11 marks gives 20 px per interval.
                    float endTickSpacing = (float)WindowSize.Width / (float)numberMarks;
                    for (int i = 0; i < numberMarks; i++)
                    {
                        // Every DrawLine and DrawString call in this class holds a lock on mPen or
                        // mTextPen. This serializes drawing with any other code that locks the
                        // same pen object.
                        lock (mPen)
                        {
                            // North ticks stand on the bottom edge of the window and point up by
                            // mLineLength.
                            g.DrawLine(mPen, new Point((int)(endTickSpacing * i) + mLocation.X, WindowSize.Height + mLocation.Y), new Point((int)(endTickSpacing * i) + mLocation.X, WindowSize.Height - mLineLength + mLocation.Y));
                        }
                        // Format string
                        num = (float)Math.Pow((double)mBase, i * mSpacing + this.mMin);
                        // The label of mark i shows mBase^(i * mSpacing + mMin), formatted with
                        // mFormat. With the defaults, mark 3 reads 10^30.
                        string s = num.ToString(mFormat);
                        // The measured size is used both to centre the label and for the overlap
                        // test below.
                        SizeF sz = g.MeasureString(s, mFont);
                        for (int j = 1; j < mSubSpacing; j++)
                        {
                            // Minor tick j sits log_base(1 + (mBase - 1) * j / mSubSpacing) of the
                            // way through the interval, which splits the values 1 to mBase into
                            // equal steps. Example: base 10, SubSpacing 10 and a 100 px interval.
                            // j = 1 gives log10(1.9) ≈ 0.279, or 27 px after truncation, and j = 9
                            // gives log10(9.1) ≈ 0.959, or 95 px. The division is done in float,
                            // so the step is not truncated.
                            float subEndTickSpacing = (float)Math.Log((double)((mBase - 1) / mSubSpacing * j + 1), mBase) * endTickSpacing;
                            lock (mPen)
                            {
                                // Minor ticks use half the major length, rounded down by integer
                                // division.
                                g.DrawLine(mPen, new Point((int)(endTickSpacing * i + subEndTickSpacing) + mLocation.X, WindowSize.Height + mLocation.Y), new Point((int)(endTickSpacing * i + subEndTickSpacing) + mLocation.X, WindowSize.Height - (mLineLength / 2) + mLocation.Y));
                            }
                        }
                        // The first label is left-aligned at the window's start rather than
                        // centred, so it stays inside the left edge.
                        if (i == 0)
                        {
                            num = mLocation.X;
                            maxX = num + sz.Width;
                            lock (mTextPen)
                            {
                                // The label sits above the tick with a 2 px gap: its top is the
                                // bottom edge minus (mLineLength + 2 + label height).
                                g.DrawString(s, mFont, mTextPen.Brush, num, WindowSize.Height - (mLineLength + 2 + sz.Height) + mLocation.Y);
                            }
                        }
                        else
                        {
                            // Later labels are centred horizontally on their tick.
                            num = mLocation.X + (endTickSpacing * i) - (sz.Width / 2);
                            // A label is placed only if it starts at or after the right edge of
                            // the last placed label. maxX advances even if the right-edge test
                            // below then stops the label from being drawn.
                            if (num >= maxX)
                            {
                                maxX = num + sz.Width;
                                // A label whose right edge passes the window's right edge is not
                                // drawn.
                                if ((maxX) <= (mLocation.X + WindowSize.Width))
                                {
                                    lock (mTextPen)
                                    {
                                        g.DrawString(s, mFont, mTextPen.Brush, num, WindowSize.Height - (mLineLength + 2 + sz.Height) + mLocation.Y);
                                    }
                                }
                            }
                        }
                    }
                    // The loop stops at numberMarks - 1, so the tick at the far right edge is
                    // drawn here.
                    lock (mPen)
                    {
                        g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, WindowSize.Height + mLocation.Y), new Point(WindowSize.Width + mLocation.X, WindowSize.Height - mLineLength + mLocation.Y));
                    }
                    SizeF measurement2 = new SizeF(0, 0);
                    // The base^mMax label is right-aligned to the window's right edge. It is not
                    // tested against maxX, so it can overlap the last label from the loop.
                    if (mShowLastNumber == true)
                    {
                        num = (float)Math.Pow((double)mBase, mMax);
                        string s = num.ToString(mFormat);
                        measurement2 = g.MeasureString(s, mFont);
                        lock (mTextPen)
                        {
                            g.DrawString(s, mFont, mTextPen.Brush, WindowSize.Width + mLocation.X - measurement2.Width, WindowSize.Height - (mLineLength + 2 + measurement2.Height) + mLocation.Y);
                        }
                    }

                    break;
                // Same layout as North flipped vertically: ticks hang down from the top edge of
                // the window, and labels sit below them starting at mLineLength + 2.
                case RaltaLia.Windows.Forms.Orientation.South:
                    endTickSpacing = (float)WindowSize.Width / (float)numberMarks;
                    for (int i = 0; i < numberMarks; i++)
                    {
                        lock (mPen)
                        {
                            g.DrawLine(mPen, new Point((int)(endTickSpacing * i) + mLocation.X, mLocation.Y), new Point((int)(endTickSpacing * i) + mLocation.X, mLineLength + mLocation.Y));
                        }
                        // Format string
                        num = (float)Math.Pow((double)mBase, i * mSpacing + this.mMin);
                        string s = num.ToString(mFormat);
                        SizeF sz = g.MeasureString(s, mFont);
                        for (int j = 1; j < mSubSpacing; j++)
                        {
                            float subEndTickSpacing = (float)Math.Log((double)((mBase - 1) / mSubSpacing * j + 1), mBase) * endTickSpacing;
                            lock (mPen)
                            {
                                g.DrawLine(mPen, new Point((int)(endTickSpacing * i + subEndTickSpacing) + mLocation.X, mLocation.Y), new Point((int)(endTickSpacing * i + subEndTickSpacing) + mLocation.X, (mLineLength / 2) + mLocation.Y));
                            }
                        }
                        // As in North, the first label is left-aligned at the window start so it
                        // does not cross the left edge.
                        if (i == 0)
                        {
                            num = mLocation.X;
                            maxX = num + sz.Width;
                            lock (mTextPen)
                            {
                                g.DrawString(s, mFont, mTextPen.Brush, num, mLineLength + 2 + mLocation.Y);
                            }
                        }
                        else
                        {
                            num = mLocation.X + (endTickSpacing * i) - (sz.Width / 2);
                            // Same overlap and right-edge tests as North, applied to labels placed
                            // below the ticks.
                            if (num >= maxX)
                            {
                                maxX = num + sz.Width;
                                if ((maxX) <= (mLocation.X + WindowSize.Width))
                                {
                                    lock (mTextPen)
                                    {
                                        g.DrawString(s, mFont, mTextPen.Brush, num, mLineLength + 2 + mLocation.Y);
                                    }
                                }
                            }
                        }
                    }
                    lock (mPen)
                    {
                        // Closing tick at the right edge, hanging from the top.
                        g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, mLocation.Y), new Point(WindowSize.Width + mLocation.X, mLineLength + mLocation.Y));
                    }
                    measurement2 = new SizeF(0, 0);
                    // The last label is right-aligned to the right edge, below the closing tick,
                    // without an overlap test.
                    if (mShowLastNumber == true)
                    {
                        num = (float)Math.Pow((double)mBase, mMax);
                        string s = num.ToString(mFormat);
                        measurement2 = g.MeasureString(s, mFont);
                        lock (mTextPen)
                        {
                            g.DrawString(s, mFont, mTextPen.Brush, WindowSize.Width + mLocation.X - measurement2.Width, mLineLength + 2 + mLocation.Y);
                        }
                    }
                    break;
                // Vertical axis with ticks on the right edge pointing left. Marks count up from
                // the bottom, so mark i sits at y = height - i * endTickSpacing.
                case RaltaLia.Windows.Forms.Orientation.West:
                    endTickSpacing = (float)WindowSize.Height / (float)numberMarks;
                    // maxX starts at the window's bottom y. It then holds the top of the last
                    // placed label as labels move upward.
                    maxX = WindowSize.Height + mLocation.Y;
                    for (int i = 0; i < numberMarks; i++)
                    {
                        lock (mPen)
                        {
                            g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i) + mLocation.Y), new Point(WindowSize.Width - mLineLength + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i) + mLocation.Y));
                        }
                        // Format string
                        num = (float)Math.Pow((double)mBase, i * mSpacing + this.mMin);
                        string s = num.ToString(mFormat);
                        SizeF sz = g.MeasureString(s, mFont);
                        for (int j = 1; j < mSubSpacing; j++)
                        {
                            float subEndTickSpacing = (float)Math.Log((double)((mBase - 1) / mSubSpacing * j + 1), mBase) * endTickSpacing;
                            lock (mPen)
                            {
                                // Minor ticks rise from their mark by the logarithmic offset and
                                // reach half the major length to the left.
                                g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i + subEndTickSpacing) + mLocation.Y), new Point(WindowSize.Width - (mLineLength / 2) + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i + subEndTickSpacing) + mLocation.Y));
                            }
                        }
                        if (i == 0)
                        {
                            // The first label sits with its bottom on the window's bottom edge so
                            // it stays inside, and its top becomes the limit for the next label.
                            maxX = WindowSize.Height - sz.Height + mLocation.Y;
                            num = maxX;
                            lock (mTextPen)
                            {
                                // The label is right-aligned against the tick with no gap: x =
                                // right edge - (mLineLength + label width).
                                g.DrawString(s, mFont, mTextPen.Brush, (WindowSize.Width - (mLineLength + sz.Width) + mLocation.X), maxX);
                            }
                        }
                        else
                        {
                            // Later labels are centred vertically on their tick.
                            num = mLocation.Y + (WindowSize.Height) - (endTickSpacing * i) - (sz.Height / 2);
                            // A label is placed only if its bottom is at or above the top of the
                            // last placed label. maxX then moves to this label's top, and the
                            // label is drawn only if that top is still inside the window.
                            if (num + sz.Height <= maxX)
                            {
                                maxX = num;
                                if (maxX >= mLocation.Y)
                                {
                                    lock (mTextPen)
                                    {
                                        g.DrawString(s, mFont, mTextPen.Brush, (WindowSize.Width - (mLineLength + sz.Width) + mLocation.X), num);
                                    }
                                }
                            }
                        }
                    }
                    lock (mPen)
                    {
                        // Closing tick at the window's top edge.
                        g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, mLocation.Y), new Point(WindowSize.Width - mLineLength + mLocation.X, mLocation.Y));
                    }
                    measurement2 = new SizeF(0, 0);
                    if (mShowLastNumber == true)
                    {
                        num = (float)Math.Pow((double)mBase, mMax);
                        string s = num.ToString(mFormat);
                        measurement2 = g.MeasureString(s, mFont);
                        lock (mTextPen)
                        {
                            // The base^mMax label is top-aligned at the window top, 2 px further
                            // left than the loop labels, without an overlap test.
                            g.DrawString(s, mFont, mTextPen.Brush, WindowSize.Width + mLocation.X - (mLineLength + 2 + measurement2.Width), mLocation.Y);
                        }
                    }

                    break;
                // Mirror of West: ticks stand on the left edge pointing right, and labels start
                // just right of the ticks at mLineLength.
                case RaltaLia.Windows.Forms.Orientation.East:
                    endTickSpacing = (float)WindowSize.Height / (float)numberMarks;
                    maxX = WindowSize.Height + mLocation.Y;
                    for (int i = 0; i < numberMarks; i++)
                    {
                        lock (mPen)
                        {
                            g.DrawLine(mPen, new Point(mLocation.X, WindowSize.Height - (int)(endTickSpacing * i) + mLocation.Y), new Point(mLineLength + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i) + mLocation.Y));
                        }
                        // Format string
                        num = (float)Math.Pow((double)mBase, i * mSpacing + this.mMin);
                        string s = num.ToString(mFormat);
                        SizeF sz = g.MeasureString(s, mFont);
                        for (int j = 1; j < mSubSpacing; j++)
                        {
                            float subEndTickSpacing = (float)Math.Log((double)((mBase - 1) / mSubSpacing * j + 1), mBase) * endTickSpacing;
                            lock (mPen)
                            {
                                g.DrawLine(mPen, new Point(mLocation.X, WindowSize.Height - (int)(endTickSpacing * i + subEndTickSpacing) + mLocation.Y), new Point((mLineLength / 2) + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i + subEndTickSpacing) + mLocation.Y));
                            }
                        }
                        if (i == 0)
                        {
                            maxX = WindowSize.Height - sz.Height + mLocation.Y;
                            num = maxX;
                            lock (mTextPen)
                            {
                                g.DrawString(s, mFont, mTextPen.Brush, (mLineLength + mLocation.X), maxX);
                            }
                        }
                        else
                        {
                            // Same vertical centring and bottom-to-top overlap test as West.
                            num = mLocation.Y + (WindowSize.Height) - (endTickSpacing * i) - (sz.Height / 2);
                            if (num + sz.Height <= maxX)
                            {
                                maxX = num;
                                if (maxX >= mLocation.Y)
                                {
                                    lock (mTextPen)
                                    {
                                        g.DrawString(s, mFont, mTextPen.Brush, (mLineLength + mLocation.X), num);
                                    }
                                }
                            }
                        }
                    }
                    lock (mPen)
                    {
                        // Closing tick at the top of the left edge.
                        g.DrawLine(mPen, new Point(mLocation.X, mLocation.Y), new Point(mLineLength + mLocation.X, mLocation.Y));
                    }
                    measurement2 = new SizeF(0, 0);
                    if (mShowLastNumber == true)
                    {
                        num = (float)Math.Pow((double)mBase, mMax);
                        string s = num.ToString(mFormat);
                        measurement2 = g.MeasureString(s, mFont);
                        lock (mTextPen)
                        {
                            // The last label is top-aligned, 2 px further right than the loop
                            // labels.
                            g.DrawString(s, mFont, mTextPen.Brush, mLineLength + mLocation.X + 2, mLocation.Y);
                        }
                    }

                    break;
            }
            // Runs after the axis drawing, so anything the base draws goes over the ticks and
            // labels.
            base.Draw(g);
        }

        /// <summary>
        /// Inverted layout for horizontal axes. The mark for exponent i * mSpacing + mMin is
        /// labelled at the mirrored position width - i * endTickSpacing, so values grow from right
        /// to left, as in the inverted conversions. West and East are drawn exactly as in Draw,
        /// because vertical axes ignore Invert.
        /// </summary>
        [ComVisible(true)]
        public void DrawInverted(System.Drawing.Graphics g)
        {
            float num = 0;
            float maxX = 0;
            // Same rounding of the interval count as in Draw.
            int numberMarks = (int)(((this.mMax - this.mMin) / mSpacing) + .5);
            switch (mOrientation)
            {
                case RaltaLia.Windows.Forms.Orientation.North:
                    float endTickSpacing = (float)WindowSize.Width / (float)numberMarks;
                    // Marks are visited from last to first so that their mirrored label positions
                    // run left to right, which the maxX overlap test needs.
                    for (int i = numberMarks - 1; i >= 0; i--)
                    {
                        lock (mPen)
                        {
                            // Major ticks are drawn at unmirrored positions 0, s … (n-1)s.
                            // Together with the closing tick at the width, these are the same
                            // positions as the mirrored s … width, so each label still lands on a
                            // tick.
                            g.DrawLine(mPen, new Point((int)(endTickSpacing * i) + mLocation.X, WindowSize.Height + mLocation.Y), new Point((int)(endTickSpacing * i) + mLocation.X, WindowSize.Height - mLineLength + mLocation.Y));
                        }
                        // Format string
                        num = (float)Math.Pow((double)mBase, i * mSpacing + this.mMin);
                        string s = num.ToString(mFormat);
                        SizeF sz = g.MeasureString(s, mFont);
                        for (int j = 1; j < mSubSpacing; j++)
                        {
                            float subEndTickSpacing = (float)Math.Log((double)((mBase - 1) / mSubSpacing * j + 1), mBase) * endTickSpacing;
                            lock (mPen)
                            {
                                // Minor ticks are mirrored. With width 300 and a 100 px interval,
                                // i = 0 and j = 1 give 300 - 27.9, truncated to 272.
                                g.DrawLine(mPen, new Point((int)(WindowSize.Width - (endTickSpacing * i + subEndTickSpacing)) + mLocation.X, WindowSize.Height + mLocation.Y), new Point((int)(WindowSize.Width - (endTickSpacing * i + subEndTickSpacing)) + mLocation.X, WindowSize.Height - (mLineLength / 2) + mLocation.Y));
                            }
                        }
                        // Each label is centred on its mirrored position. i = numberMarks - 1
                        // lands at mLocation.X + endTickSpacing, and i = 0 is centred on the right
                        // edge.
                        num = mLocation.X + (WindowSize.Width) - (endTickSpacing * i) - (sz.Width / 2);
                        // A label is kept only when it clears the previous one. Unlike Draw, there
                        // is no test against the right edge here.
                        if (num >= maxX)
                        {
                            maxX = num + sz.Width;
                            if (i == 0)
                            {
                                lock (mTextPen)
                                {
                                    g.DrawString(s, mFont, mTextPen.Brush, num, WindowSize.Height - (mLineLength + 2 + sz.Height) + mLocation.Y);
                                }
                            }
                            else
                            {
                                lock (mTextPen)
                                {
                                    g.DrawString(s, mFont, mTextPen.Brush, num, WindowSize.Height - (mLineLength + 2 + sz.Height) + mLocation.Y);
                                }
                            }
                        }
                    }
                    lock (mPen)
                    {
                        // Closing tick at the right edge, which is also the position of the label
                        // for i = 0.
                        g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, WindowSize.Height + mLocation.Y), new Point(WindowSize.Width + mLocation.X, WindowSize.Height - mLineLength + mLocation.Y));
                    }
                    SizeF measurement2 = new SizeF(0, 0);
                    // The base^mMax value belongs at the left end of an inverted axis, so it is
                    // left-aligned at mLocation.X without an overlap test.
                    if (mShowLastNumber == true)
                    {
                        num = (float)Math.Pow((double)mBase, mMax);
                        string s = num.ToString(mFormat);
                        measurement2 = g.MeasureString(s, mFont);
                        lock (mTextPen)
                        {
                            g.DrawString(s, mFont, mTextPen.Brush, mLocation.X, WindowSize.Height - (mLineLength + 2 + measurement2.Height) + mLocation.Y);
                        }
                    }
                    break;
                // Same mirrored layout as inverted North, but ticks hang from the top edge and
                // labels sit below them.
                case RaltaLia.Windows.Forms.Orientation.South:
                    endTickSpacing = (float)WindowSize.Width / (float)numberMarks;
                    for (int i = numberMarks - 1; i >= 0; i--)
                    {
                        lock (mPen)
                        {
                            g.DrawLine(mPen, new Point((int)(endTickSpacing * i) + mLocation.X, mLocation.Y), new Point((int)(endTickSpacing * i) + mLocation.X, mLineLength + mLocation.Y));
                        }
                        // Format string
                        num = (float)Math.Pow((double)mBase, i * mSpacing + this.mMin);
                        string s = num.ToString(mFormat);
                        SizeF sz = g.MeasureString(s, mFont);
                        for (int j = 1; j < mSubSpacing; j++)
                        {
                            float subEndTickSpacing = (float)Math.Log((double)((mBase - 1) / mSubSpacing * j + 1), mBase) * endTickSpacing;
                            lock (mPen)
                            {
                                // Minor ticks are mirrored from the right edge as in inverted
                                // North, hanging down half the major length.
                                g.DrawLine(mPen, new Point((int)(WindowSize.Width - (endTickSpacing * i + subEndTickSpacing)) + mLocation.X, mLocation.Y), new Point((int)(WindowSize.Width - (endTickSpacing * i + subEndTickSpacing)) + mLocation.X, (mLineLength / 2) + mLocation.Y));
                            }
                        }
                        // Labels are centred on mirrored positions and visited left to right, with
                        // the same overlap test as inverted North.
                        num = mLocation.X + (WindowSize.Width) - (endTickSpacing * i) - (sz.Width / 2);
                        if (num >= maxX)
                        {
                            maxX = num + sz.Width;
                            if (i == 0)
                            {
                                lock (mTextPen)
                                {
                                    g.DrawString(s, mFont, mTextPen.Brush, num, mLineLength + 2 + mLocation.Y);
                                }
                            }
                            else
                            {
                                lock (mTextPen)
                                {
                                    g.DrawString(s, mFont, mTextPen.Brush, num, mLineLength + 2 + mLocation.Y);
                                }
                            }
                        }
                    }
                    lock (mPen)
                    {
                        // Closing tick at the right edge, hanging from the top.
                        g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, mLocation.Y), new Point(WindowSize.Width + mLocation.X, mLineLength + mLocation.Y));
                    }
                    measurement2 = new SizeF(0, 0);
                    if (mShowLastNumber == true)
                    {
                        num = (float)Math.Pow((double)mBase, mMax);
                        string s = num.ToString(mFormat);
                        measurement2 = g.MeasureString(s, mFont);
                        lock (mTextPen)
                        {
                            // The base^mMax label is left-aligned at the window's left edge, below
                            // the ticks.
                            g.DrawString(s, mFont, mTextPen.Brush, mLocation.X, mLineLength + 2 + mLocation.Y);
                        }
                    }
                    break;
                // Identical to the West case in Draw, since Invert does not apply to vertical
                // axes.
                case RaltaLia.Windows.Forms.Orientation.West:
                    endTickSpacing = (float)WindowSize.Height / (float)numberMarks;
                    maxX = WindowSize.Height + mLocation.Y;
                    for (int i = 0; i < numberMarks; i++)
                    {
                        lock (mPen)
                        {
                            g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i) + mLocation.Y), new Point(WindowSize.Width - mLineLength + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i) + mLocation.Y));
                        }
                        // Format string
                        num = (float)Math.Pow((double)mBase, i * mSpacing + this.mMin);
                        string s = num.ToString(mFormat);
                        SizeF sz = g.MeasureString(s, mFont);
                        for (int j = 1; j < mSubSpacing; j++)
                        {
                            float subEndTickSpacing = (float)Math.Log((double)((mBase - 1) / mSubSpacing * j + 1), mBase) * endTickSpacing;
                            lock (mPen)
                            {
                                g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i + subEndTickSpacing) + mLocation.Y), new Point(WindowSize.Width - (mLineLength / 2) + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i + subEndTickSpacing) + mLocation.Y));
                            }
                        }
                        if (i == 0)
                        {
                            maxX = WindowSize.Height - sz.Height + mLocation.Y;
                            num = maxX;
                            lock (mTextPen)
                            {
                                g.DrawString(s, mFont, mTextPen.Brush, WindowSize.Width - (mLineLength + sz.Width) + mLocation.X, maxX);
                            }

                        }
                        else
                        {
                            num = mLocation.Y + (WindowSize.Height) - (endTickSpacing * i) - (sz.Height / 2);
                            if (num + sz.Height <= maxX)
                            {
                                maxX = num;
                                if (maxX >= mLocation.Y)
                                {
                                    lock (mTextPen)
                                    {
                                        g.DrawString(s, mFont, mTextPen.Brush, WindowSize.Width - (mLineLength + sz.Width) + mLocation.X, num);
                                    }
                                }
                            }
                        }
                    }
                    lock (mPen)
                    {
                        g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, mLocation.Y), new Point(WindowSize.Width - mLineLength + mLocation.X, mLocation.Y));
                    }
                    measurement2 = new SizeF(0, 0);
                    if (mShowLastNumber == true)
                    {
                        num = (float)Math.Pow((double)mBase, mMax);
                        string s = num.ToString(mFormat);
                        measurement2 = g.MeasureString(s, mFont);
                        lock (mTextPen)
                        {
                            g.DrawString(s, mFont, mTextPen.Brush, WindowSize.Width + mLocation.X - (mLineLength + 2 + measurement2.Width), mLocation.Y);
                        }
                    }
                    break;
                // Identical to the East case in Draw, since Invert does not apply to vertical
                // axes.
                case RaltaLia.Windows.Forms.Orientation.East:
                    endTickSpacing = (float)WindowSize.Height / (float)numberMarks;
                    maxX = WindowSize.Height + mLocation.Y;
                    for (int i = 0; i < numberMarks; i++)
                    {
                        lock (mPen)
                        {
                            g.DrawLine(mPen, new Point(mLocation.X, WindowSize.Height - (int)(endTickSpacing * i) + mLocation.Y), new Point(mLineLength + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i) + mLocation.Y));
                        }
                        // Format string
                        num = (float)Math.Pow((double)mBase, i * mSpacing + this.mMin);
                        string s = num.ToString(mFormat);
                        SizeF sz = g.MeasureString(s, mFont);
                        for (int j = 1; j < mSubSpacing; j++)
                        {
                            float subEndTickSpacing = (float)Math.Log((double)((mBase - 1) / mSubSpacing * j + 1), mBase) * endTickSpacing;
                            lock (mPen)
                            {
                                g.DrawLine(mPen, new Point(mLocation.X, WindowSize.Height - (int)(endTickSpacing * i + subEndTickSpacing) + mLocation.Y), new Point((mLineLength / 2) + mLocation.X, WindowSize.Height - (int)(endTickSpacing * i + subEndTickSpacing) + mLocation.Y));
                            }
                        }
                        if (i == 0)
                        {
                            maxX = WindowSize.Height - sz.Height + mLocation.Y;
                            num = maxX;
                            lock (mTextPen)
                            {
                                g.DrawString(s, mFont, mTextPen.Brush, (mLineLength + mLocation.X), maxX);
                            }
                        }
                        else
                        {
                            num = mLocation.Y + (WindowSize.Height) - (endTickSpacing * i) - (sz.Height / 2);
                            if (num + sz.Height <= maxX)
                            {
                                maxX = num;
                                if (maxX >= mLocation.Y)
                                {
                                    lock (mTextPen)
                                    {
                                        g.DrawString(s, mFont, mTextPen.Brush, (mLineLength + mLocation.X), num);
                                    }
                                }
                            }
                        }
                    }
                    lock (mPen)
                    {
                        g.DrawLine(mPen, new Point(mLocation.X, mLocation.Y), new Point(mLineLength + mLocation.X, mLocation.Y));
                    }
                    measurement2 = new SizeF(0, 0);
                    if (mShowLastNumber == true)
                    {
                        num = (float)Math.Pow((double)mBase, mMax);
                        string s = num.ToString(mFormat);
                        measurement2 = g.MeasureString(s, mFont);
                        lock (mTextPen)
                        {
                            g.DrawString(s, mFont, mTextPen.Brush, mLineLength + mLocation.X + 2, mLocation.Y);
                        }
                    }
                    break;
            }
            // Runs once for the inverted path; Draw returns right after calling this method.
            base.Draw(g);
        }

        #endregion
    }
}
