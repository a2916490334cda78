/*
 * Converts between axis values and pixel offsets for a linear chart axis, and paints its tick
 * marks, numeric labels, units text and optional header onto a GDI+ Graphics surface. Draw picks
 * one of three layouts in a fixed order: Invert first, then StartAtZero, otherwise the normal
 * layout. Each layout then branches on the orientation: North and South run along
 * WindowSize.Width, and East and West run along WindowSize.Height. The layouts share the inherited
 * state: mMin, mMax, mSpacing, window size, location, pens, font, format and visibility flags. The
 * normal and inverted layouts offset their marks by mLocation and lock the pens while drawing,
 * while the start-at-zero layout draws in window coordinates without locks.
 */
namespace RaltaLia.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Horizontal orientations lay the scale out from the left edge, and vertical ones from the
    /// bottom edge upward, so on East and West a larger value has a smaller pixel y. The conversion
    /// methods and the painters all derive their pixel positions from the same ratio of window size
    /// to mMax - mMin.
    /// </summary>
    internal class LVGraphicLinAxis : LVGraphicAxis
    {
        /// <summary>
        /// Backing field for StartAtZero; the constructor sets it to false.
        /// </summary>
        private bool dm;

        /// <summary>
        /// The defaults give a range of 0 to 110 in steps of 10, which is eleven partitions. The
        /// normal layouts draw ticks for 0 through 100 in their loop and the closing tick for 110
        /// after it, each 4 pixels long.
        /// </summary>
        public LVGraphicLinAxis()
        {
            mMin = (float)(0.0);
            mMax = (float)(110.0);
            mSpacing = (float)(10.0);
            mLineLength = 4;
            // With StartAtZero false and Invert left to the base class, Draw uses the normal or
            // inverted layout until a caller turns this on.
            this.StartAtZero = false;
        }

        /// <summary>
        /// Draw honours this only while Invert is false. The zero-anchored layout it selects paints
        /// South and West axes only, so North and East draw nothing of their own while it is set.
        /// </summary>
        [ComVisible(true)]
        public bool StartAtZero
        {
            [ComVisible(true)]
            get
            {
                return this.dm;
            }

            [ComVisible(true)]
            set
            {
                this.dm = value;
            }
        }

        /// <summary>
        /// Maps a pixel offset inside the window back to an axis value. It is the inverse of
        /// GetImgDataFromAxisData, apart from the integer truncation there, and orientations other
        /// than the four handled return 0.
        /// </summary>
        [ComVisible(true)]
        public override float GetAxisDataFromImgData(int aImgData)
        {
            float range;

            // Horizontal axes scale linearly across the width, as value = mMin + pixel * (mMax -
            // mMin) / Width.
            if ((this.Orientation == RaltaLia.Windows.Forms.Orientation.North) || (this.Orientation == RaltaLia.Windows.Forms.Orientation.South))
            {
                range = (float)(this.mMax - this.mMin);
                if (this.Invert)
                {
                    // Counts down from mMax. With mMin 0, mMax 110 and width 220, pixel 40 maps to
                    // 20 normally and to 110 - 20 = 90 when inverted.
                    return (float)(this.mMax - ((float)(range / this.WindowSize.Width) * aImgData));
                }

                // Pixel 0 gives mMin and pixel Width gives mMax; with mMin 0, mMax 110 and width
                // 220 that is 0.5 units per pixel.
                return (float)(((float)(range / this.WindowSize.Width) * aImgData) + (float)this.mMin);
            }

            // Vertical axes measure from the bottom edge, so pixel 0 (the top) gives mMax and
            // pixel Height gives mMin, and Invert is not consulted. Example: height 200, range 0
            // to 110, pixel 50 gives 110 / 200 * 150 = 82.5.
            if ((this.Orientation == RaltaLia.Windows.Forms.Orientation.East) || (this.Orientation == RaltaLia.Windows.Forms.Orientation.West))
            {
                range = (float)(this.mMax - this.mMin);
                return (float)(((float)(range / ((float)(this.WindowSize.Height))) * ((float)(this.WindowSize.Height) - (float)(aImgData)))
                                + this.mMin);
            }

            // Fallback for orientation values outside the four handled; no pixel maps to a real
            // value then.
            return (float)(0.0);
        }

        /// <summary>
        /// Convenience overload that always asks for the out-of-bound check.
        /// </summary>
        [ComVisible(true)]
        public override int GetImgDataFromAxisData(float mAxisData)
        {
            return this.GetImgDataFromAxisData(mAxisData, true);
        }

        /// <summary>
        /// Maps an axis value to a pixel offset inside the window; the int cast truncates toward
        /// zero. When aOutOfBoundCheck is true, a result at or past the far edge, or below 0,
        /// raises OutOfBoundEvent with the pixel, the edge it crossed and the dimension. The
        /// unchecked result is returned either way, so callers that need clamping must do it
        /// themselves.
        /// </summary>
        [ComVisible(true)]
        public override int GetImgDataFromAxisData(float mAxisData, bool aOutOfBoundCheck)
        {
            float range;
            int result;

            if ((this.Orientation == RaltaLia.Windows.Forms.Orientation.North) || (this.Orientation == RaltaLia.Windows.Forms.Orientation.South))
            {
                // Horizontal mapping is pixel = Width * (value - mMin) / range. Example: width
                // 220, range 0 to 110, value 20 gives 40 normally and 220 - 40 = 180 inverted,
                // which GetAxisDataFromImgData maps back to 20 and 90.
                range = (float)(this.mMax - this.mMin);
                if (this.Invert)
                {
                    // Invert counts the same offset back from the right edge, so mMin lands at
                    // Width and mMax at 0.
                    result = (int)((this.WindowSize.Width - (this.WindowSize.Width / range * (mAxisData - this.mMin))));
                }
                else
                {
                    result = (int)((this.WindowSize.Width / range * (mAxisData - this.mMin)));
                }

                // The window is treated as the half-open range 0 to Width - 1: a pixel equal to
                // Width is reported against the Width edge and any negative pixel against 0. Both
                // tests run, but a single result can fail only one of them.
                if (aOutOfBoundCheck)
                {
                    if (result >= this.WindowSize.Width)
                    {
                        this.OutOfBoundEvent(result, this.WindowSize.Width, OutOfBoundOrientation.Width);
                    }

                    if (result < 0)
                    {
                        this.OutOfBoundEvent(result, 0, OutOfBoundOrientation.Width);
                    }
                }
            }
            else if ((this.Orientation == RaltaLia.Windows.Forms.Orientation.East) || (this.Orientation == RaltaLia.Windows.Forms.Orientation.West))
            {
                // Vertical mapping flips the offset so that larger values sit higher, as pixel =
                // Height - truncated(Height * (value - mMin) / range). Example: height 200, range
                // 0 to 110, value 82.5 gives 200 - 150 = 50. Invert is not applied on this branch.
                range = (float)(this.mMax - this.mMin);
                result = this.WindowSize.Height - (int)(this.WindowSize.Height / range * (mAxisData - this.mMin));

                // Uses the same half-open test against Height that the horizontal branch uses
                // against Width.
                if (aOutOfBoundCheck)
                {
                    if (result >= this.WindowSize.Height)
                    {
                        this.OutOfBoundEvent(result, this.WindowSize.Height, OutOfBoundOrientation.Height);
                    }

                    if (result < 0)
                    {
                        this.OutOfBoundEvent(result, 0, OutOfBoundOrientation.Height);
                    }
                }
            }
            else
            {
                // Unknown orientations map every value to pixel 0 and raise no event.
                result = 0;
            }

            return result;
        }

        /// <summary>
        /// Paints this axis's own marks first and then calls base.Draw, so whatever the base class
        /// paints is drawn over them.
        /// </summary>
        [ComVisible(true)]
        public override void Draw(Graphics g)
        {
            // Invert takes precedence over StartAtZero; with both false the normal layout runs.
            if (this.Invert)
            {
                this.DrawInverted(g);
            }
            else if (this.StartAtZero)
            {
                this.DrawStartAtZero(g);
            }
            else
            {
                this.DrawNormal(g);
            }

            // Runs for every layout, including the start-at-zero one that draws nothing for North
            // and East.
            base.Draw(g);
        }

        /// <summary>
        /// Normal layout: routes to one orientation painter by the mOrientation field; any other
        /// value paints nothing here.
        /// </summary>
        private void DrawNormal(Graphics g)
        {
            // Draw Orientation
            if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.North)
            {
                this.DrawNorth(g);
            }
            else if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.South)
            {
                this.DrawSouth(g);
            }
            else if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.West)
            {
                this.DrawWest(g);
            }
            else if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.East)
            {
                this.DrawEast(g);
            }
        }

        /// <summary>
        /// Horizontal axis whose ticks rise from the bottom edge of the window, with labels above
        /// them. The loop draws the ticks for steps 0 to ceil(count) - 1, and the closing tick at
        /// the right edge is drawn after it. Example: width 220, range 0 to 110, step 30 gives
        /// ticks for 0, 30, 60 and 90 at x 0, 60, 120 and 180, then 110 at x 220.
        /// </summary>
        private void DrawNorth(Graphics g)
        {
            // lastCMin and lastCMax hold the left and right x of the last label placed. A new
            // label is placed only if it starts at or to the right of lastCMax, which keeps labels
            // from overlapping.
            float lastCMin = (float)(0.0);
            float lastCMax = (float)(0.0);
            // count is the number of mSpacing steps in the range and may be fractional, and
            // partitionWidth is the pixels per step. Range 110 with step 30 gives count 3.67, and
            // on a width of 220 that is 60 pixels per step.
            float count = (this.mMax - this.mMin) / mSpacing;
            float partitionWidth = this.WindowSize.Width / count;
            string measureCopy;

            SizeF size;

            int i;
            for (i = 0; i < Math.Ceiling(count); i++)
            {
                // Each use of the shared pen is wrapped in a lock on it, so other code that locks
                // the same pen object cannot draw with it at the same moment.
                lock (this.mPen)
                {
                    g.DrawLine(
                        this.mPen,
                        new Point((int)(partitionWidth * i) + this.mLocation.X, this.WindowSize.Height + this.mLocation.Y),
                        new Point((int)(partitionWidth * i) + this.mLocation.X, this.WindowSize.Height - this.mLineLength + this.mLocation.Y));
                }

                // The label comes from the step index, not from the pixel, so step i always shows
                // mMin + i * mSpacing formatted with mFormat.
                measureCopy = ((float)(i * this.mSpacing + this.mMin)).ToString(mFormat);

                size = g.MeasureString(measureCopy, this.mFont);
                // The first label is left-aligned to the axis start instead of centred on its
                // tick, so it does not reach left of the window. When mShowFirstNumber is false,
                // lastCMax stays 0 for the next comparison.
                if (i == 0)
                {
                    if (this.mShowFirstNumber)
                    {
                        lastCMin = (float)(this.mLocation.X);
                        lastCMax = lastCMin + size.Width;

                        lock (this.mTextPen)
                        {
                            // The y value puts the text's bottom 2 pixels above the top of the
                            // tick: Height - (lineLength + 2 + text height), offset by
                            // mLocation.Y.
                            g.DrawString(
                                measureCopy,
                                this.mFont,
                                this.mTextPen.Brush,
                                lastCMin,
                                this.WindowSize.Height - (this.mLineLength + 2 + size.Height) + this.mLocation.Y);
                        }
                    }
                }
                else
                {
                    // Later labels are centred on their tick. Example: partitionWidth 20, i 3,
                    // text width 16 gives a left edge 52 pixels right of mLocation.X. The label is
                    // placed only if that is at or past lastCMax, and lastCMax then moves to 68
                    // even when mShowNumbers hides the text, so the same labels are skipped
                    // whether or not numbers are shown.
                    lastCMin = this.mLocation.X + ((partitionWidth * i) - (size.Width / 2.0f));
                    if (lastCMin >= lastCMax)
                    {
                        lastCMax = lastCMin + size.Width;
                        SizeF unitSize = g.MeasureString(this.mUnits, this.mFont);
                        if (this.mShowNumbers)
                        {
                            lock (this.mTextPen)
                            {
                                g.DrawString(
                                    measureCopy,
                                    this.mFont,
                                    this.mTextPen.Brush,
                                    lastCMin,
                                    this.WindowSize.Height - (this.mLineLength + 2 + size.Height) + this.mLocation.Y);
                            }
                        }
                    }
                }
            }

            // Closing tick at the right edge for mMax. The loop never reaches it, because its last
            // index, ceil(count) - 1, is always below count.
            lock (this.mPen)
            {
                g.DrawLine(
                    this.mPen,
                    new Point(this.WindowSize.Width + this.mLocation.X, this.WindowSize.Height + this.mLocation.Y),
                    new Point(this.WindowSize.Width + this.mLocation.X, this.WindowSize.Height - this.mLineLength + this.mLocation.Y));
            }

            string measure = "";
            SizeF msize = new SizeF((float)(0.0), (float)(0.0));
            // mMax is right-aligned so that its text ends at the right edge, and it is placed
            // without consulting lastCMax.
            if (this.mShowLastNumber)
            {
                measure = ((float)this.mMax).ToString(this.mFormat);

                msize = g.MeasureString(measure, this.mFont);
                lock (this.mTextPen)
                {
                    g.DrawString(
                        measure,
                        this.mFont,
                        this.mTextPen.Brush,
                        (this.WindowSize.Width + this.mLocation.X) - msize.Width,
                        this.WindowSize.Height - (this.mLineLength + 2 + msize.Height) + this.mLocation.Y);
                }
            }

            // The units text is right-aligned at the right edge and lifted by the height of the
            // mMax label, which stacks it above that label. When mShowLastNumber is false, msize
            // stays zero and the units take the label row.
            if (this.mUnitsEnabled)
            {
                size = g.MeasureString(this.mUnits, this.mFont);

                size.Height += msize.Height;
                lock (this.mTextPen)
                {
                    g.DrawString(
                        this.mUnits,
                        this.mFont,
                        this.mTextPen.Brush,
                        (this.WindowSize.Width + this.mLocation.X) - size.Width,
                        this.WindowSize.Height - (this.mLineLength + 2 + size.Height) + this.mLocation.Y);
                }
            }
        }

        /// <summary>
        /// Mirror of DrawNorth for ticks hanging down from the top edge, with labels below them. It
        /// uses the same step maths, the same left-to-right overlap test and the same closing tick
        /// and mMax handling.
        /// </summary>
        private void DrawSouth(Graphics g)
        {
            float lastCMin = (float)(0.0);
            float lastCMax = (float)(0.0);
            float count = (this.mMax - this.mMin) / mSpacing;
            float partitionWidth = this.WindowSize.Width / count;
            string measureCopy;
            SizeF size;

            int i;
            for (i = 0; i < Math.Ceiling(count); i++)
            {
                lock (this.mPen)
                {
                    g.DrawLine(
                        this.mPen,
                        new Point((int)(partitionWidth * i + this.mLocation.X), this.mLocation.Y),
                        new Point((int)(partitionWidth * i) + this.mLocation.X, this.mLineLength + this.mLocation.Y));
                }

                // As in DrawNorth, the label value comes from the step index, not from the pixel
                // position.
                measureCopy = ((float)(i * this.mSpacing + this.mMin)).ToString(mFormat);

                size = g.MeasureString(measureCopy, this.mFont);
                if (i == 0)
                {
                    if (this.mShowFirstNumber)
                    {
                        // The first label starts at the axis start, and its right edge becomes the
                        // limit for the next label.
                        lastCMin = (float)(this.mLocation.X);
                        lastCMax = lastCMin + size.Width;
                        lock (this.mTextPen)
                        {
                            // Labels hang lineLength + 2 pixels below the window top, just under
                            // the tick.
                            g.DrawString(measureCopy, this.mFont, this.mTextPen.Brush, lastCMin, this.mLineLength + 2 + this.mLocation.Y);
                        }
                    }
                }
                else
                {
                    // Centred on the tick; skipped when its left edge would fall before the
                    // previous label's right edge.
                    lastCMin = this.mLocation.X + ((partitionWidth * i) - (size.Width / 2.0f));
                    if (lastCMin >= lastCMax)
                    {
                        lastCMax = lastCMin + size.Width;
                        SizeF unitSize = g.MeasureString(this.mUnits, this.mFont);
                        if (this.mShowNumbers)
                        {
                            lock (this.mTextPen)
                            {
                                g.DrawString(
                                    measureCopy,
                                    this.mFont,
                                    this.mTextPen.Brush,
                                    lastCMin,
                                    this.mLineLength + 2 + this.mLocation.Y);
                            }
                        }
                    }
                }
            }

            // Closing tick at the right edge for mMax; the loop stops before reaching it.
            lock (this.mPen)
            {
                g.DrawLine(
                    this.mPen,
                    new Point(this.WindowSize.Width + this.mLocation.X, this.mLocation.Y),
                    new Point(this.WindowSize.Width + this.mLocation.X, this.mLineLength + this.mLocation.Y));
            }

            string measure = "";
            SizeF msize = new SizeF((float)(0.0), (float)(0.0));
            // mMax is right-aligned to end at the right edge, on the same row as the other labels.
            if (this.mShowLastNumber)
            {
                measure = ((float)this.mMax).ToString(this.mFormat);

                msize = g.MeasureString(measure, this.mFont);
                lock (this.mTextPen)
                {
                    g.DrawString(
                        measure,
                        this.mFont,
                        this.mTextPen.Brush,
                        this.WindowSize.Width + this.mLocation.X - msize.Width,
                        this.mLineLength + 2 + this.mLocation.Y);
                }
            }

            // Here the units go below the mMax label, offset by msize.Height, which is zero when
            // the last number is hidden.
            if (this.mUnitsEnabled)
            {
                size = g.MeasureString(this.mUnits, this.mFont);
                lock (this.mTextPen)
                {
                    g.DrawString(
                        this.mUnits,
                        this.mFont,
                        this.mTextPen.Brush,
                        this.WindowSize.Width + this.mLocation.X - size.Width,
                        this.mLineLength + 2 + this.mLocation.Y + msize.Height);
                }
            }
        }

        /// <summary>
        /// Vertical axis with ticks pointing left from the right edge and labels to their left.
        /// Step 0 sits at the bottom and later steps move up, with partitionWidth as pixels per
        /// step of height. Example: height 220, range 0 to 110, step 10 puts ticks every 20 pixels
        /// from y 220 up to y 20, then the closing tick at the top.
        /// </summary>
        private void DrawWest(Graphics g)
        {
            float lastCMin = (float)(0.0);
            float lastCMax = (float)(0.0);

            float count = (this.mMax - this.mMin) / mSpacing;
            float partitionWidth = this.WindowSize.Height / count;

            // lastCMax starts at the window bottom and then holds the top y of the last label
            // placed. Labels are placed bottom to top, and a new one must end at or above that
            // line.
            lastCMax = this.WindowSize.Height + this.mLocation.Y;

            string measureCopy;
            SizeF size;
            Font tFont;
            SizeF unitSize;

            int i;
            for (i = 0; i < Math.Ceiling(count); i++)
            {
                // Tick at height Height - partitionWidth * i, truncated to whole pixels before
                // mLocation.Y is added.
                lock (this.mPen)
                {
                    g.DrawLine(
                        this.mPen,
                        new Point(this.WindowSize.Width + this.mLocation.X, this.WindowSize.Height - (int)(partitionWidth * i) + this.mLocation.Y),
                        new Point(this.WindowSize.Width - this.mLineLength + this.mLocation
                                  .X, this.WindowSize.Height - (int)(partitionWidth * i) + this.mLocation.Y));
                }

                measureCopy = ((float)(i * this.mSpacing + this.mMin)).ToString(mFormat);

                // tFont restarts from mFont for every label, so each label is shrunk on its own.
                size = g.MeasureString(measureCopy, this.mFont);
                tFont = this.mFont;
                // A label wider than the room left of the tick is shrunk by 0.1 of font size at a
                // time until it fits within Width - 1.25 * lineLength. With width 40 and
                // lineLength 4 that limit is 35.
                while (size.Width > this.WindowSize.Width - this.mLineLength * 1.25f)
                {
                    tFont = new Font(tFont.FontFamily, tFont.Size - (float)0.1, tFont.Style, tFont.Unit, tFont.GdiCharSet, tFont.GdiVerticalFont);
                    size = g.MeasureString(measureCopy, tFont);
                }

                // The first label sits with its bottom on the window bottom, and its top becomes
                // the limit for the next label.
                if (i == 0)
                {
                    if (this.mShowFirstNumber)
                    {
                        lastCMin = this.WindowSize.Height - size.Height + this.mLocation.Y;
                        lastCMax = lastCMin;

                        lock (this.mTextPen)
                        {
                            g.DrawString(
                                measureCopy,
                                tFont,
                                this.mTextPen.Brush,
                                (this.WindowSize.Width - (this.mLineLength + size.Width)) + this.mLocation.X,
                                lastCMin);
                        }
                    }
                }
                else if ((i == (Math.Ceiling(count) - 1)) && this.UseHeader)
                {
                    // With UseHeader set, the last loop step also draws Header between the last
                    // tick and the top, with a divider line. The label for this step is centred on
                    // its tick without the overlap test or a check of mShowNumbers, and it does
                    // not update lastCMax.
                    SizeF hSize = g.MeasureString(this.Header, tFont);
                    lock (this.mTextPen)
                    {
                        // The header is centred horizontally in the window, with its middle 0.3
                        // partition below the top, between the last tick and the top.
                        g.DrawString(
                            this.Header,
                            tFont,
                            this.mTextPen.Brush,
                            this.WindowSize.Width - (hSize.Width + ((this.WindowSize.Width - hSize.Width) / 2)) +
                            this.mLocation.X, this.WindowSize.Height - (partitionWidth * (count - (float)(0.3))) - (hSize.Height / 2) + this.mLocation.Y);
                    }

                    // middle line of header
                    lock (this.mPen)
                    {
                        // The divider runs 0.5 partition below the top, where the multi-axis header
                        // band ends. Its y omits mLocation.Y, unlike the other marks in this method.
                        g.DrawLine(
                            this.mPen,
                            new Point(this.mLocation.X, this.WindowSize.Height - (int)(partitionWidth * (count - (float)(0.5)))),
                            new Point(this.WindowSize.Width
                                      + this.mLocation.X, this.WindowSize.Height - (int)(partitionWidth * (count - (float)(0.5)))));
                    }

                    // right aligned
                    lock (this.mTextPen)
                    {
                        // Vertically centred on its tick; its right edge touches the tick, with no
                        // extra 2-pixel gap.
                        g.DrawString(
                            measureCopy,
                            tFont,
                            this.mTextPen.Brush,
                            (this.WindowSize.Width - (this.mLineLength + size.Width)) + this.mLocation.X,
                            (this.WindowSize.Height - (partitionWidth * i) - (size.Height / 2)) + this.mLocation.Y);
                    }
                }
                else
                {
                    // Other labels are centred on their tick. Example: height 220, partitionWidth
                    // 20, text height 14, first label top at 206: step 1 spans 193 to 207 and is
                    // skipped because 207 > 206, while step 2 spans 173 to 187 and is drawn.
                    lastCMin = (this.mLocation.Y + this.WindowSize.Height - (partitionWidth * i)) - (size.Height / 2);
                    if (lastCMin + size.Height <= lastCMax)
                    {
                        lastCMax = lastCMin;
                        unitSize = g.MeasureString(this.mUnits, this.mFont);
                        // lastCMax has already moved, so a label hidden by mShowNumbers still
                        // blocks its neighbours as if it were drawn.
                        if (this.mShowNumbers)
                        {
                            lock (this.mTextPen)
                            {
                                g.DrawString(
                                    measureCopy,
                                    tFont,
                                    this.mTextPen.Brush,
                                    (this.WindowSize.Width - (this.mLineLength + 2 + size.Width)) + this.mLocation.X,
                                    lastCMin);
                            }
                        }
                    }
                }
            }

            // Closing tick at the top edge for mMax.
            lock (this.mPen)
            {
                g.DrawLine(
                    this.mPen,
                    new Point(this.WindowSize.Width + this.mLocation.X, this.mLocation.Y),
                    new Point(this.WindowSize.Width - this.mLineLength + this.mLocation.X, this.mLocation.Y));
            }

            string measure = "";
            SizeF msize = new SizeF((float)(0.0), (float)(0.0));
            // mMax is top-aligned with the window top and ends 2 pixels left of the tick. It is
            // drawn in mFont, so it is not shrunk like the loop labels.
            if (this.mShowLastNumber)
            {
                measure = ((float)this.mMax).ToString(this.mFormat);

                msize = g.MeasureString(measure, this.mFont);
                lock (this.mTextPen)
                {
                    g.DrawString(measure, this.mFont, this.mTextPen.Brush, (this.WindowSize.Width + this.mLocation.X) - (this.mLineLength + 2 + msize.Width), this.mLocation.Y);
                }
            }

            // Adding the mMax label's width puts the units on the same top row, just left of that
            // label.
            if (this.mUnitsEnabled)
            {
                size = g.MeasureString(this.mUnits, this.mFont);
                size.Width += msize.Width;
                lock (this.mTextPen)
                {
                    g.DrawString(this.mUnits, this.mFont, this.mTextPen.Brush, (this.WindowSize.Width + this.mLocation.X) - (this.mLineLength + 2 + size.Width), this.mLocation.Y);
                }
            }
        }

        /// <summary>
        /// Mirror of DrawWest with ticks pointing right from the left edge and labels to their
        /// right. It has no font shrinking and no header branch, but the same bottom-to-top overlap
        /// test.
        /// </summary>
        private void DrawEast(Graphics g)
        {
            float lastCMin = (float)(0.0);
            float lastCMax = (float)(0.0);

            float count = (this.mMax - this.mMin) / mSpacing;
            float partitionWidth = this.WindowSize.Height / count;

            lastCMax = this.WindowSize.Height + this.mLocation.Y;

            string measureCopy;
            SizeF size;
            SizeF unitSize;

            int i;
            for (i = 0; i < Math.Ceiling(count); i++)
            {
                lock (this.mPen)
                {
                    g.DrawLine(
                        this.mPen,
                        new Point(this.mLocation.X, this.WindowSize.Height - (int)(partitionWidth * i) + this.mLocation.Y),
                        new Point(this.mLineLength + this.mLocation.X, this.WindowSize.Height - (int)(partitionWidth * i) + this.mLocation.Y));
                }

                measureCopy = ((float)(i * this.mSpacing + this.mMin)).ToString(mFormat);
                size = g.MeasureString(measureCopy, this.mFont);

                if (i == 0)
                {
                    if (this.mShowFirstNumber)
                    {
                        lastCMin = this.WindowSize.Height - size.Height + this.mLocation.Y;
                        lastCMax = lastCMin;

                        lock (this.mTextPen)
                        {
                            // Labels start lineLength + 2 pixels right of the left edge, past the
                            // end of the tick.
                            g.DrawString(measureCopy, this.mFont, this.mTextPen.Brush, this.mLineLength + 2 + this.mLocation.X, lastCMin);
                        }
                    }
                }
                else
                {
                    // Centred on the tick; placed only if its bottom is at or above the top of the
                    // last label placed.
                    lastCMin = (this.mLocation.Y + this.WindowSize.Height - (partitionWidth * i)) - (size.Height / 2);
                    if (lastCMin + size.Height <= lastCMax)
                    {
                        lastCMax = lastCMin;
                        unitSize = g.MeasureString(this.mUnits, this.mFont);
                        if (this.mShowNumbers)
                        {
                            lock (this.mTextPen)
                            {
                                g.DrawString(measureCopy, this.mFont, this.mTextPen.Brush, this.mLineLength + 2 + this.mLocation.X, lastCMin);
                            }
                        }
                    }
                }
            }

            lock (this.mPen)
            {
                // Closing tick at the top edge for mMax.
                g.DrawLine(this.mPen, new Point(this.mLocation.X, this.mLocation.Y), new Point(this.mLineLength + this.mLocation.X, this.mLocation.Y));
            }

            string measure = "";
            SizeF msize = new SizeF((float)(0.0), (float)(0.0));
            if (this.mShowLastNumber)
            {
                measure = ((float)this.mMax).ToString(this.mFormat);

                msize = g.MeasureString(measure, this.mFont);
                lock (this.mTextPen)
                {
                    // mMax is top-aligned at the window top, past the end of the tick.
                    g.DrawString(measure, this.mFont, this.mTextPen.Brush, this.mLineLength + this.mLocation.X + 2, this.mLocation.Y);
                }
            }

            if (this.mUnitsEnabled)
            {
                lock (this.mTextPen)
                {
                    // The units follow the mMax label on the same row; msize is zero when that
                    // label is hidden, so the units then start where the label would have started.
                    g.DrawString(this.mUnits, this.mFont, this.mTextPen.Brush, this.mLocation.X + this.mLineLength + 2 + msize.Width, this.mLocation.Y);
                }
            }
        }

        /// <summary>
        /// Paints only what the base class Draw paints, skipping this class's axis marks.
        /// </summary>
        protected void BaseDraw(Graphics g)
        {
            base.Draw(g);
        }

        /// <summary>
        /// Inverted layout: routes to one orientation painter by mOrientation; any other value
        /// paints nothing here.
        /// </summary>
        protected void DrawInverted(Graphics g)
        {
            if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.North)
            {
                this.DrawInvertedNorth(g);
            }
            else if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.South)
            {
                this.DrawInvertedSouth(g);
            }
            else if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.West)
            {
                this.DrawInvertedWest(g);
            }
            else if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.East)
            {
                this.DrawInvertedEast(g);
            }
        }

        /// <summary>
        /// Horizontal axis with ticks rising from the bottom edge and the scale reversed: step i
        /// sits i partitions left of the right edge, so mMin is at the right and mMax at the left.
        /// This matches GetAxisDataFromImgData with Invert set. Example: width 220, range 0 to 110,
        /// step 10: the loop draws steps 10 down to 1 at x 20 to 200, labelled 100 to 10.
        /// </summary>
        private void DrawInvertedNorth(Graphics g)
        {
            float lastCMin = (float)(0.0);
            float lastCMax = (float)(0.0);
            // Unlike the normal layout, count is rounded to the nearest whole number instead of
            // ceiling. With a range of 110 and step 30, 3.67 becomes 4. With step 40, 2.75 becomes
            // 3. With step 50, 2.2 becomes 2 where the normal layout uses 3. The partition width
            // comes from the unrounded ratio, so each tick and label sits at its value.
            float count = (int)((this.mMax - this.mMin) / mSpacing + 0.5);
            float partitionWidth = this.WindowSize.Width / ((this.mMax - this.mMin) / mSpacing);
            string measureCopy;
            SizeF size;

            // Counting i down moves left to right across the window, so the same left-to-right
            // overlap test as DrawNorth applies. Step 0 is left to the tick drawn at the right
            // edge after the loop. Labels that pass the test are drawn without checking
            // mShowNumbers.
            for (int i = (int)count - 1; i > 0; i--)
            {
                lock (this.mPen)
                {
                    g.DrawLine(
                        this.mPen,
                        new Point((int)(this.WindowSize.Width - partitionWidth * i) + this.mLocation.X, this.WindowSize.Height + this.mLocation.Y),
                        new Point((int)(this.WindowSize.Width - partitionWidth * i) + this.mLocation.X, this.WindowSize.Height - this.mLineLength + this.mLocation
                                  .Y));
                }

                measureCopy = ((float)(i * this.mSpacing + this.mMin)).ToString(mFormat);
                size = g.MeasureString(measureCopy, this.mFont);
                // Centred on the tick at Width - partitionWidth * i.
                lastCMin = (this.WindowSize.Width - partitionWidth * i) - (size.Width / 2) + this.mLocation.X;
                if (lastCMin >= lastCMax)
                {
                    lastCMax = lastCMin + size.Width;
                    SizeF unitSize = g.MeasureString(this.mUnits, this.mFont);
                    lock (this.mTextPen)
                    {
                        g.DrawString(
                            measureCopy,
                            this.mFont,
                            this.mTextPen.Brush,
                            lastCMin,
                            this.WindowSize.Height - (this.mLineLength + 2 + size.Height) + this.mLocation.Y);
                    }
                }
            }

            // mMin belongs at the right end. It is drawn only while units are off, right-aligned
            // and shifted left by the measured width of the mUnits text.
            if (this.mShowFirstNumber && !this.mUnitsEnabled)
            {
                measureCopy = ((float)this.mMin).ToString(mFormat);
                size = g.MeasureString(measureCopy, this.mFont);

                SizeF unitSize = g.MeasureString(this.mUnits, this.mFont);
                lock (this.mTextPen)
                {
                    g.DrawString(
                        measureCopy,
                        this.mFont,
                        this.mTextPen.Brush,
                        (this.WindowSize.Width + this.mLocation.X) - size.Width - unitSize.Width,
                        this.WindowSize.Height - (this.mLineLength + 2 + size.Height) + this.mLocation.Y);
                }
            }

            // Tick at the right edge, the position of step 0 and mMin.
            lock (this.mPen)
            {
                g.DrawLine(
                    this.mPen,
                    new Point(this.WindowSize.Width + this.mLocation.X, this.WindowSize.Height + this.mLocation.Y),
                    new Point(this.WindowSize.Width + this.mLocation.X, this.WindowSize.Height - this.mLineLength + this.mLocation.Y));
            }

            string measure = "";
            SizeF msize = new SizeF((float)(0.0), (float)(0.0));
            // The mMax label's text ends at mLocation.X, so it sits just left of the window rather
            // than inside it.
            if (this.mShowLastNumber)
            {
                measure = ((float)this.mMax).ToString(this.mFormat);

                msize = g.MeasureString(measure, this.mFont);
                lock (this.mTextPen)
                {
                    g.DrawString(
                        measure,
                        this.mFont,
                        this.mTextPen.Brush,
                        this.mLocation.X - msize.Width,
                        this.WindowSize.Height - (this.mLineLength + 2 + msize.Height) + this.mLocation.Y);
                }
            }

            // The units are right-aligned at the right end and lifted above the label row by the
            // mMax label's height, or sit on that row when msize is zero.
            if (this.mUnitsEnabled)
            {
                size = g.MeasureString(this.mUnits, this.mFont);
                size.Height += msize.Height;
                lock (this.mTextPen)
                {
                    g.DrawString(
                        this.mUnits,
                        this.mFont,
                        this.mTextPen.Brush,
                        (this.WindowSize.Width + this.mLocation.X) - size.Width,
                        this.WindowSize.Height - (this.mLineLength + 2 + size.Height) + this.mLocation.Y);
                }
            }
        }

        /// <summary>
        /// Mirror of DrawInvertedNorth with ticks hanging from the top edge and labels below them.
        /// mMin is at the right, mMax at the left, and the count is rounded in the same way.
        /// </summary>
        private void DrawInvertedSouth(Graphics g)
        {
            float lastCMin = (float)(0.0);
            float lastCMax = (float)(0.0);
            float count = (int)((this.mMax - this.mMin) / mSpacing + 0.5);
            float partitionWidth = this.WindowSize.Width / ((this.mMax - this.mMin) / mSpacing);
            string measureCopy;
            SizeF size;

            // Runs from step count - 1 down to 1, moving left to right, and leaves step 0 to the
            // closing tick at the right edge.
            for (int i = (int)count - 1; i > 0; i--)
            {
                lock (this.mPen)
                {
                    g.DrawLine(
                        this.mPen,
                        new Point((int)(this.WindowSize.Width - partitionWidth * i + this.mLocation.X), this.mLocation.Y),
                        new Point((int)(this.WindowSize.Width - partitionWidth * i) + this.mLocation.X, this.mLineLength + this.mLocation.Y));
                }

                measureCopy = ((float)(i * this.mSpacing + this.mMin)).ToString(mFormat);

                size = g.MeasureString(measureCopy, this.mFont);
                // Centred on its tick; the overlap test runs left to right from lastCMax 0, and
                // mShowNumbers is not consulted.
                lastCMin = (this.WindowSize.Width - partitionWidth * i) - (size.Width / 2) + this.mLocation.X;
                if (lastCMin >= lastCMax)
                {
                    lastCMax = lastCMin + size.Width;
                    SizeF unitSize = g.MeasureString(this.mUnits, this.mFont);
                    lock (this.mTextPen)
                    {
                        g.DrawString(
                            measureCopy,
                            this.mFont,
                            this.mTextPen.Brush,
                            lastCMin,
                            this.mLineLength + 2 + this.mLocation.Y);
                    }
                }
            }

            // As in DrawInvertedNorth, mMin is drawn only while units are off, shifted left by the
            // width of the mUnits text.
            if (this.mShowFirstNumber && !this.mUnitsEnabled)
            {
                measureCopy = ((float)this.mMin).ToString(mFormat);
                size = g.MeasureString(measureCopy, this.mFont);

                SizeF unitSize = g.MeasureString(this.mUnits, this.mFont);
                lock (this.mTextPen)
                {
                    g.DrawString(
                        measureCopy,
                        this.mFont,
                        this.mTextPen.Brush,
                        this.WindowSize.Width + this.mLocation.X - size.Width - unitSize.Width,
                        this.mLineLength + 2 + this.mLocation.Y);
                }
            }

            // Tick at the right edge for step 0.
            lock (this.mPen)
            {
                g.DrawLine(
                    this.mPen,
                    new Point(this.WindowSize.Width + this.mLocation.X, this.mLocation.Y),
                    new Point(this.WindowSize.Width + this.mLocation.X, this.mLineLength + this.mLocation.Y));
            }

            string measure = "";
            SizeF msize = new SizeF((float)(0.0), (float)(0.0));
            if (this.mShowLastNumber)
            {
                measure = ((float)this.mMax).ToString(this.mFormat);

                msize = g.MeasureString(measure, this.mFont);
                lock (this.mTextPen)
                {
                    // The mMax label starts msize.Width pixels right of mLocation.X.
                    g.DrawString(measure, this.mFont, this.mTextPen.Brush, this.mLocation.X + msize.Width, this.mLineLength + 2 + this.mLocation.Y);
                }
            }

            // The units are right-aligned at the right end, below the label row by the mMax
            // label's height.
            if (this.mUnitsEnabled)
            {
                size = g.MeasureString(this.mUnits, this.mFont);
                lock (this.mTextPen)
                {
                    g.DrawString(
                        this.mUnits,
                        this.mFont,
                        this.mTextPen.Brush,
                        this.WindowSize.Width + this.mLocation.X - size.Width,
                        this.mLineLength + 2 + this.mLocation.Y + msize.Height);
                }
            }
        }

        /// <summary>
        /// Vertical axis with ticks pointing left from the right edge. Despite Invert, values still
        /// rise from mMin at the bottom as in DrawWest, matching GetAxisDataFromImgData, which
        /// ignores Invert for vertical axes. The differences from DrawWest are the rounded count,
        /// header placement tied to the last index, and labels drawn without checking mShowNumbers.
        /// </summary>
        private void DrawInvertedWest(Graphics g)
        {
            float lastCMin = (float)(0.0);
            float lastCMax = this.WindowSize.Height + this.mLocation.Y;
            // The step count is rounded to nearest, but the pixel pitch keeps the exact ratio, so
            // each tick still sits at its value.
            float count = (int)((this.mMax - this.mMin) / mSpacing + 0.5);
            float partitionWidth = this.WindowSize.Height / ((this.mMax - this.mMin) / mSpacing);
            string measureCopy;
            SizeF size;
            Font tFont;
            SizeF unitSize;

            int i;
            // With range 110 and step 50, DrawWest draws steps 0 to 2, placing 100 at 0.91 of the
            // height. Here count rounds to 2, so only steps 0 and 1 come before the closing tick
            // labelled 110.
            for (i = 0; i < count; i++)
            {
                lock (this.mPen)
                {
                    g.DrawLine(
                        this.mPen,
                        new Point(this.WindowSize.Width + this.mLocation.X, this.WindowSize.Height - (int)(partitionWidth * i) + this.mLocation.Y),
                        new Point(this.WindowSize.Width - this.mLineLength + this.mLocation
                                  .X, this.WindowSize.Height - (int)(partitionWidth * i) + this.mLocation.Y));
                }

                measureCopy = ((float)(i * this.mSpacing + this.mMin)).ToString(mFormat);
                size = g.MeasureString(measureCopy, this.mFont);
                tFont = this.mFont;

                // Same shrinking rule as DrawWest: 0.1 of font size at a time until the label fits
                // within Width - 1.25 * lineLength.
                while (size.Width > this.WindowSize.Width - this.mLineLength * 1.25f)
                {
                    tFont = new Font(tFont.FontFamily, tFont.Size - (float)0.1, tFont.Style, tFont.Unit, tFont.GdiCharSet, tFont.GdiVerticalFont);
                    size = g.MeasureString(measureCopy, tFont);
                }

                // The first label's bottom sits on the window bottom, and its top becomes the
                // overlap limit.
                if (i == 0)
                {
                    if (this.mShowFirstNumber)
                    {
                        lastCMin = this.WindowSize.Height - size.Height + this.mLocation.Y;
                        lastCMax = lastCMin;
                        lock (this.mTextPen)
                        {
                            g.DrawString(
                                measureCopy,
                                tFont,
                                this.mTextPen.Brush,
                                (this.WindowSize.Width - (this.mLineLength + size.Width)) + this.mLocation.X,
                                lastCMin);
                        }
                    }
                }
                else if ((i == (count - 1)) && this.UseHeader)
                {
                    // Header branch on the last loop index. The header centre lies i + 0.7
                    // partitions above the bottom, which equals DrawWest's count - 0.3 when the
                    // range divides evenly. Example: height 220 and 11 steps give i 10 and a
                    // centre at 220 - 20 * 10.7 = 6.
                    SizeF hSize = g.MeasureString(this.Header, tFont);

                    lock (this.mTextPen)
                    {
                        g.DrawString(
                            this.Header,
                            tFont,
                            this.mTextPen.Brush,
                            this.WindowSize.Width - (hSize.Width + ((this.WindowSize.Width - hSize.Width) / 2)) +
                            this.mLocation.X, this.WindowSize.Height - (partitionWidth * (i + (float)(0.7))) - (hSize.Height / 2) + this.mLocation.Y);
                    }

                    // middle line of header
                    lock (this.mPen)
                    {
                        // The divider runs i + 0.5 partitions above the bottom and, as in
                        // DrawWest, its y leaves out mLocation.Y.
                        g.DrawLine(
                            this.mPen,
                            new Point(this.mLocation.X, this.WindowSize.Height - (int)(partitionWidth * (i + (float)(0.5)))),
                            new Point(this.WindowSize.Width
                                      + this.mLocation.X, this.WindowSize.Height - (int)(partitionWidth * (i + (float)(0.5)))));
                    }

                    // right aligned
                    lock (this.mTextPen)
                    {
                        // The last step's label is centred on its tick with its right edge
                        // touching the tick, and it does not move lastCMax.
                        g.DrawString(
                            measureCopy,
                            tFont,
                            this.mTextPen.Brush,
                            (this.WindowSize.Width - (this.mLineLength + size.Width)) + this.mLocation.X,
                            (this.WindowSize.Height - (partitionWidth * i) - (size.Height / 2)) + this.mLocation.Y);
                    }
                }
                else
                {
                    // Centred on the tick and placed only when its bottom is at or above the top
                    // of the last label placed.
                    lastCMin = (this.mLocation.Y + this.WindowSize.Height - (partitionWidth * i)) - (size.Height / 2);
                    if (lastCMin + size.Height <= lastCMax)
                    {
                        lastCMax = lastCMin;
                        unitSize = g.MeasureString(this.mUnits, this.mFont);

                        lock (this.mTextPen)
                        {
                            g.DrawString(
                                measureCopy,
                                tFont,
                                this.mTextPen.Brush,
                                (this.WindowSize.Width - (this.mLineLength + 2 + size.Width)) + this.mLocation.X,
                                lastCMin);
                        }
                    }
                }
            }

            // Closing tick at the top edge for mMax.
            lock (this.mPen)
            {
                g.DrawLine(
                    this.mPen,
                    new Point(this.WindowSize.Width + this.mLocation.X, this.mLocation.Y),
                    new Point(this.WindowSize.Width - this.mLineLength + this.mLocation.X, this.mLocation.Y));
            }

            string measure = "";
            SizeF msize = new SizeF((float)(0.0), (float)(0.0));
            if (this.mShowLastNumber)
            {
                measure = ((float)this.mMax).ToString(this.mFormat);

                msize = g.MeasureString(measure, this.mFont);

                lock (this.mTextPen)
                {
                    // mMax is top-aligned at the window top and ends 2 pixels left of the tick.
                    g.DrawString(
                        measure,
                        this.mFont,
                        this.mTextPen.Brush,
                        (this.WindowSize.Width + this.mLocation.X) - (this.mLineLength + 2 + msize.Width),
                        this.mLocation.Y);
                }
            }

            if (this.mUnitsEnabled)
            {
                size = g.MeasureString(this.mUnits, this.mFont);
                // Widening by the mMax label puts the units just left of it on the top row.
                size.Width += msize.Width;

                lock (this.mTextPen)
                {
                    g.DrawString(
                        this.mUnits,
                        this.mFont,
                        this.mTextPen.Brush,
                        (this.WindowSize.Width + this.mLocation.X) - (this.mLineLength + 2 + size.Width),
                        this.mLocation.Y);
                }
            }
        }

        /// <summary>
        /// Same as DrawEast except for the rounded count and labels drawn without checking
        /// mShowNumbers. Values still rise from mMin at the bottom, with ticks pointing right from
        /// the left edge.
        /// </summary>
        private void DrawInvertedEast(Graphics g)
        {
            float lastCMin = (float)(0.0);
            float lastCMax = this.WindowSize.Height + this.mLocation.Y;
            float count = (int)((this.mMax - this.mMin) / mSpacing + 0.5);
            float partitionWidth = this.WindowSize.Height / ((this.mMax - this.mMin) / mSpacing);
            string measureCopy;
            SizeF size;
            SizeF unitSize;

            // The loop stops at the rounded count, so with range 110 and step 50 only steps 0 and
            // 1 are drawn before the top tick.
            for (int i = 0; i < count; i++)
            {
                lock (this.mPen)
                {
                    g.DrawLine(
                        this.mPen,
                        new Point(this.mLocation.X, this.WindowSize.Height - (int)(partitionWidth * i) + this.mLocation.Y),
                        new Point(this.mLineLength + this.mLocation.X, this.WindowSize.Height - (int)(partitionWidth * i) + this.mLocation.Y));
                }

                measureCopy = ((float)(i * this.mSpacing + this.mMin)).ToString(mFormat);

                size = g.MeasureString(measureCopy, this.mFont);
                // The first label sits with its bottom on the window bottom, and its top becomes
                // the limit for the next label.
                if (i == 0)
                {
                    if (this.mShowFirstNumber)
                    {
                        lastCMin = this.WindowSize.Height - size.Height + this.mLocation.Y;
                        lastCMax = lastCMin;
                        lock (this.mTextPen)
                        {
                            g.DrawString(measureCopy, this.mFont, this.mTextPen.Brush, this.mLineLength + 2 + this.mLocation.X, lastCMin);
                        }
                    }
                }
                else
                {
                    // Centred on the tick; placed only when it ends at or above the top of the
                    // last label placed.
                    lastCMin = (this.mLocation.Y + this.WindowSize.Height - (partitionWidth * i)) - (size.Height / 2);
                    if (lastCMin + size.Height <= lastCMax)
                    {
                        lastCMax = lastCMin;
                        unitSize = g.MeasureString(this.mUnits, this.mFont);

                        lock (this.mTextPen)
                        {
                            g.DrawString(measureCopy, this.mFont, this.mTextPen.Brush, this.mLineLength + 2 + this.mLocation.X, lastCMin);
                        }
                    }
                }
            }

            lock (this.mPen)
            {
                // Closing tick at the top edge for mMax.
                g.DrawLine(this.mPen, new Point(this.mLocation.X, this.mLocation.Y), new Point(this.mLineLength + this.mLocation.X, this.mLocation.Y));
            }

            string measure = "";
            SizeF msize = new SizeF((float)(0.0), (float)(0.0));
            if (this.mShowLastNumber)
            {
                measure = ((float)this.mMax).ToString(this.mFormat);

                msize = g.MeasureString(measure, this.mFont);
                lock (this.mTextPen)
                {
                    // mMax is top-aligned at the window top, right of the tick.
                    g.DrawString(measure, this.mFont, this.mTextPen.Brush, this.mLineLength + this.mLocation.X + 2, this.mLocation.Y);
                }
            }

            if (this.mUnitsEnabled)
            {
                lock (this.mTextPen)
                {
                    // The units follow the mMax label on the top row, or start at its place when
                    // msize is zero.
                    g.DrawString(this.mUnits, this.mFont, this.mTextPen.Brush, this.mLocation.X + this.mLineLength + 2 + msize.Width, this.mLocation.Y);
                }
            }
        }

        /// <summary>
        /// Zero-anchored layout: ticks step outward from value 0 rather than from mMin, so labels
        /// are whole multiples of mSpacing whatever mMin is. Only South and West are handled.
        /// Drawing uses window coordinates with no mLocation offset and no pen locks.
        /// </summary>
        private void DrawStartAtZero(Graphics g)
        {
            if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.South ||
                this.mOrientation == RaltaLia.Windows.Forms.Orientation.West)
            {
                // The zero tick comes first, then the ticks on the positive side and then those on
                // the negative side; each part checks its own range condition.
                this.DrawZeroTickMark(g);
                this.DrawPositiveSideTickMarks(g);
                this.DrawNegativeSideTickMarks(g);
            }
        }

        private void DrawZeroTickMark(Graphics g)
        {
            // Zero gets a tick only when it lies in the range, ends included.
            if (!this.IsZeroBetweenMinMax)
            {
                return;
            }

            if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.South)
            {
                this.DrawZeroTickMarkSouth(g);
            }
            else if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.West)
            {
                this.DrawZeroTickMarkWest(g);
            }
        }

        /// <summary>
        /// The zero tick hangs from the top edge. Its "0" label is centred below it, but uses Near
        /// alignment at x 0 (mMin 0) and Far at or past the right edge (mMax 0), so the text stays
        /// inside the window. Example: width 200 and range -100 to 0 put zero at 200 with Far
        /// alignment.
        /// </summary>
        private void DrawZeroTickMarkSouth(Graphics g)
        {
            g.DrawLine(this.mPen, this.ZeroXLocation, 0, this.ZeroXLocation, this.mLineLength);
            StringFormat sf = new StringFormat() { Alignment = StringAlignment.Center };

            if (this.ZeroXLocation == 0)
            {
                sf.Alignment = StringAlignment.Near;
            }
            else if (this.ZeroXLocation >= this.mWindowSize.Width)
            {
                sf.Alignment = StringAlignment.Far;
            }

            g.DrawString("0", this.mFont, this.mTextPen.Brush, this.ZeroXLocation, this.mLineLength + 2, sf);
        }

        /// <summary>
        /// The zero tick points left from the right edge at ZeroYLocation. Its "0" label is
        /// right-aligned, ending 2 pixels left of the tick.
        /// </summary>
        private void DrawZeroTickMarkWest(Graphics g)
        {
            g.DrawLine(this.mPen, this.mWindowSize.Width, this.ZeroYLocation, this.mWindowSize.Width - this.mLineLength, this.ZeroYLocation);
            StringFormat sf = new StringFormat() { Alignment = StringAlignment.Far };

            float x = this.mWindowSize.Width - this.mLineLength - 2;
            // Font.Height is an integer, so halving it truncates: a height of 15 puts the text top
            // 7 pixels above the tick.
            float y = this.ZeroYLocation - this.mFont.Height / 2;

            g.DrawString("0", this.mFont, this.mTextPen.Brush, x, y, sf);
        }

        /// <summary>
        /// The positive side is drawn when either bound is above zero, even if zero itself is
        /// outside the range.
        /// </summary>
        private void DrawPositiveSideTickMarks(Graphics g)
        {
            if (!this.HasPositiveValues)
            {
                return;
            }

            if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.South)
            {
                this.DrawPositiveSideTickMarksSouth(g);
            }
            else if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.West)
            {
                this.DrawPositiveSideTickMarksWest(g);
            }
        }

        /// <summary>
        /// Steps right from zero: tick i sits at ZeroXLocation + i * SpacingXInPixels and is kept
        /// only within 0 to Width - 1. Example: width 200, range -50 to 50, step 20: zero is at 100
        /// with 40 pixels per step, and ceil(2.5) = 3 steps fall at 140, 180 and 220. The tick at
        /// 220 is dropped, leaving labels 20 and 40.
        /// </summary>
        private void DrawPositiveSideTickMarksSouth(Graphics g)
        {
            float tickXLocation = (float)(0.0);
            float numberOfTicks = this.mMax / this.mSpacing;
            float spacingXInPixels = this.SpacingXInPixels;
            StringFormat sf = new StringFormat() { Alignment = StringAlignment.Center };

            // When zero lies left of the window, early steps fall outside and are filtered. Range
            // 20 to 100 on width 200 puts zero at -50 with 50 pixels per step, so ticks land at 0,
            // 50, 100 and 150 for 20 through 80, and the one at 200 is dropped.
            for (int i = 1; i <= Math.Ceiling(numberOfTicks); i++)
            {
                tickXLocation = this.ZeroXLocation + spacingXInPixels * i;
                if (tickXLocation >= 0 && tickXLocation < this.mWindowSize.Width)
                {
                    g.DrawLine(this.mPen, tickXLocation, 0, tickXLocation, this.mLineLength);

                    // The label counts from zero, as i * mSpacing, not from mMin.
                    float nextNumber = this.mSpacing * i;
                    string numberAsString = nextNumber.ToString(this.mFormat);

                    float stringXLocation = tickXLocation;
                    float stringYLocation = this.mLineLength + 2;

                    // sf is shared across passes, so its alignment is set on every pass. Near
                    // makes a tick at exactly x 0 start its text at the left edge, as with 20 in
                    // the range 20 to 100 example.
                    if (tickXLocation == 0)
                    {
                        sf.Alignment = StringAlignment.Near;
                    }
                    else
                    {
                        sf.Alignment = StringAlignment.Center;
                    }

                    g.DrawString(numberAsString, this.mFont, this.mTextPen.Brush, stringXLocation, stringYLocation, sf);
                }
            }
        }

        /// <summary>
        /// Steps up from zero: tick i sits at ZeroYLocation - i * SpacingYInPixels and is kept only
        /// within 0 to Height - 1. The label is right-aligned 2 pixels left of the tick.
        /// </summary>
        private void DrawPositiveSideTickMarksWest(Graphics g)
        {
            float tickYLocation = (float)(0.0);
            float numberOfTicks = this.mMax / this.mSpacing;
            PointF zeroLocation = new PointF(this.mWindowSize.Width, this.ZeroYLocation);
            float spacingYInPixels = this.SpacingYInPixels;
            StringFormat sf = new StringFormat() { Alignment = StringAlignment.Far };

            for (int i = 1; i <= Math.Ceiling(numberOfTicks); i++)
            {
                tickYLocation = this.ZeroYLocation - spacingYInPixels * i;
                if (tickYLocation >= 0 && tickYLocation < this.mWindowSize.Height)
                {
                    g.DrawLine(this.mPen, this.mWindowSize.Width, tickYLocation, this.mWindowSize.Width - this.mLineLength, tickYLocation);

                    float nextNumber = this.mSpacing * i;
                    string numberAsString = nextNumber.ToString(this.mFormat);

                    float stringXLocation = this.mWindowSize.Width - this.mLineLength - 2;
                    // Vertically centred on the tick using the truncated half of Font.Height.
                    float stringYLocation = tickYLocation - this.mFont.Height / 2;

                    g.DrawString(numberAsString, this.mFont, this.mTextPen.Brush, stringXLocation, stringYLocation, sf);
                }
            }
        }

        /// <summary>
        /// The negative side is drawn when either bound is below zero.
        /// </summary>
        private void DrawNegativeSideTickMarks(Graphics g)
        {
            if (!this.HasNegativeValues)
            {
                return;
            }

            if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.South)
            {
                this.DrawNegativeSideTickMarksSouth(g);
            }
            else if (this.mOrientation == RaltaLia.Windows.Forms.Orientation.West)
            {
                this.DrawNegativeSideTickMarksWest(g);
            }
        }

        /// <summary>
        /// Steps left from zero, with labels -i * mSpacing. With width 200, range -50 to 50 and
        /// step 20, ceil(2.5) = 3 steps fall at 60, 20 and -20. The last is dropped, leaving -20
        /// and -40.
        /// </summary>
        private void DrawNegativeSideTickMarksSouth(Graphics g)
        {
            float tickXLocation = (float)(0.0);
            // Math.Abs turns the negative mMin into a step count; for mMin -50 and step 20 that is
            // 2.5, rounded up to 3 by the loop.
            float numberOfTicks = Math.Abs(this.mMin / this.mSpacing);
            float spacingXInPixels = this.SpacingXInPixels;
            StringFormat sf = new StringFormat() { Alignment = StringAlignment.Center };

            for (int i = 1; i <= Math.Ceiling(numberOfTicks); i++)
            {
                tickXLocation = this.ZeroXLocation - spacingXInPixels * i;
                if (tickXLocation >= 0 && tickXLocation < this.mWindowSize.Width)
                {
                    g.DrawLine(this.mPen, this.ZeroXLocation - spacingXInPixels * i, 0, this.ZeroXLocation - spacingXInPixels * i, this.mLineLength);

                    float nextNumber = -this.mSpacing * i;
                    string numberAsString = nextNumber.ToString(this.mFormat);

                    float stringXLocation = this.ZeroXLocation - spacingXInPixels * i;
                    float stringYLocation = this.mLineLength + 2;

                    // The alignment is reset on every pass because sf is reused; only a tick at
                    // exactly x 0 starts its text at the edge.
                    if (tickXLocation == 0)
                    {
                        sf.Alignment = StringAlignment.Near;
                    }
                    else
                    {
                        sf.Alignment = StringAlignment.Center;
                    }

                    g.DrawString(numberAsString, this.mFont, this.mTextPen.Brush, stringXLocation, stringYLocation, sf);
                }
            }
        }

        /// <summary>
        /// Steps down from zero: tick i sits at ZeroYLocation + i * SpacingYInPixels, is kept only
        /// within 0 to Height - 1, and is labelled -i * mSpacing.
        /// </summary>
        private void DrawNegativeSideTickMarksWest(Graphics g)
        {
            float tickYLocation = (float)(0.0);
            float numberOfTicks = Math.Abs(this.mMin / this.mSpacing);
            float spacingYInPixels = this.SpacingYInPixels;
            StringFormat sf = new StringFormat() { Alignment = StringAlignment.Far };

            for (int i = 1; i <= Math.Ceiling(numberOfTicks); i++)
            {
                tickYLocation = this.ZeroYLocation + spacingYInPixels * i;
                if (tickYLocation >= 0 && tickYLocation < this.mWindowSize.Height)
                {
                    g.DrawLine(this.mPen, this.mWindowSize.Width, tickYLocation, this.mWindowSize.Width - this.mLineLength, tickYLocation);

                    float nextNumber = -this.mSpacing * i;
                    string numberAsString = nextNumber.ToString(this.mFormat);

                    float stringXLocation = this.mWindowSize.Width - this.mLineLength - 2;
                    // The label is right-aligned 2 pixels left of the tick and centred on it using
                    // the truncated half of Font.Height.
                    float stringYLocation = tickYLocation - this.mFont.Height / 2;

                    g.DrawString(numberAsString, this.mFont, this.mTextPen.Brush, stringXLocation, stringYLocation, sf);
                }
            }
        }

        /// <summary>
        /// Pixels per mSpacing along the width, Width / range * mSpacing; for width 200, range -50
        /// to 50 and step 20 that is 40.
        /// </summary>
        private float SpacingXInPixels
        {
            get
            {
                return this.mWindowSize.Width / (this.mMax - this.mMin) * this.mSpacing;
            }
        }

        /// <summary>
        /// Pixels per mSpacing along the height, Height / range * mSpacing; for height 200, range 0
        /// to 100 and step 10 that is 20.
        /// </summary>
        private float SpacingYInPixels
        {
            get
            {
                return this.mWindowSize.Height / (this.mMax - this.mMin) * this.mSpacing;
            }
        }

        /// <summary>
        /// Window x where value 0 falls, -Width * mMin / range. Width 200 gives 100 for the range
        /// -50 to 50, and -50, left of the window, for 20 to 100.
        /// </summary>
        private float ZeroXLocation
        {
            get
            {
                return -(this.mWindowSize.Width * this.mMin) / (this.mMax - this.mMin);
            }
        }

        /// <summary>
        /// Window y where value 0 falls, measured from the top, as Height + Height * mMin / range.
        /// Height 200 gives 100 for -50 to 50, 200 (the bottom) for 0 to 100, and 0 (the top) for
        /// -100 to 0.
        /// </summary>
        private float ZeroYLocation
        {
            get
            {
                return this.mWindowSize.Height * this.mMin / (this.mMax - this.mMin) + this.mWindowSize.Height;
            }
        }

        /// <summary>
        /// Both ends are inclusive, so a range starting or ending at 0 still gets its zero tick.
        /// </summary>
        private bool IsZeroBetweenMinMax
        {
            get
            {
                return this.mMin <= (float)0.0 && this.mMax >= (float)0.0;
            }
        }

        /// <summary>
        /// Tests both bounds, so the answer does not depend on which bound is larger.
        /// </summary>
        private bool HasNegativeValues
        {
            get
            {
                return this.mMin < (float)0.0 || this.mMax < (float)0.0;
            }
        }

        /// <summary>
        /// Tests both bounds, so a range such as 0 to 100 counts as positive through mMax alone.
        /// </summary>
        private bool HasPositiveValues
        {
            get
            {
                return this.mMin > (float)0.0 || this.mMax > (float)0.0;
            }
        }
    }
}
