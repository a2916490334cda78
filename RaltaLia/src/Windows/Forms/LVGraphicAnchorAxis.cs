/*
 * Draws a linear axis whose ticks are laid out from an anchor value rather than from Min, so every
 * tick value is Anchor plus a whole multiple of Spacing that falls between Min and Max. Draw first
 * works out how many spacings lie on each side of the anchor and where the anchor sits as a
 * fraction of the window. Then, for the current Orientation, it draws ticks along one edge of
 * WindowSize offset by mLocation, and labels that collide with neither the previous label nor the
 * units text. It adds a closing tick at the far end, optional Min and Max labels and the units
 * string. Each use of mPen or mTextPen is made under a lock on that pen, and drawing ends with a
 * call to BaseDraw.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    /// <summary>
    /// Adds an anchor to the inherited linear axis; Min, Max, Spacing, mLineLength, mFormat, mFont,
    /// mUnits and the show flags are inherited and all feed Draw.
    /// </summary>
    internal class LVGraphicAnchorAxis : LVGraphicLinAxis
    {
        /// <summary>
        /// Value the ticks are aligned on; it need not equal Min, and ticks run from it in both
        /// directions in steps of Spacing.
        /// </summary>
        protected float mAnchor;

        /// <summary>
        /// With these defaults Draw sees 11 divisions, none of them below the anchor, and labels
        /// the ticks 0 to 100; the first and last numbers are hidden, so only tick labels show.
        /// </summary>
        public LVGraphicAnchorAxis()
        {
            mMin = 0;
            mMax = 110;
            mSpacing = 10;
            mLineLength = 4;
            mAnchor = 0;

            mShowFirstNumber = false;
            mShowLastNumber = false;
        }
        [ComVisibleAttribute(true)]
        public float Anchor
        {
            get { return mAnchor; }
            set { mAnchor = value; }
        }

        [ComVisibleAttribute(true)]
        public override void Draw(Graphics g)
        {
            float nLeft = 0;
            float nRight = 0;

            // Worked example: Min 0, Max 110, Spacing 10 and Anchor 25 give 11 divisions, 8.5
            // above the anchor and 2.5 below it, so the anchor sits 2.5/11 ≈ 0.227 of the axis
            // length from its start.
            float nDivisions = (mMax - mMin) / mSpacing;
            float nInDivisions = (mMax - Anchor) / mSpacing;
            float nOutDivisions = nDivisions - nInDivisions;
            float nAnchorFraction = nOutDivisions / nDivisions;

            switch (mOrientation)
            {
                case Orientation.North:
                    {
                        float nSpacing = WindowSize.Width / nDivisions;

                        // i counts whole spacings from the anchor: with the numbers above it runs
                        // from -2 to 8, giving ticks at 5, 15, ..., 105, all inside Min..Max;
                        // negative i places ticks before the anchor.
                        for (int i = -(int)Math.Floor(nOutDivisions); i < Math.Ceiling(nInDivisions); i++) //X axis
                        {
                            lock (mPen)
                            {
                                // The tick rises from the bottom edge by mLineLength; the spacing
                                // offset and the anchor offset are each truncated to int
                                // separately, so a tick can sit a pixel away from the float
                                // position used for its label.
                                g.DrawLine(mPen, new Point((int)(nSpacing * i) + mLocation.X + (int)(WindowSize.Width * nAnchorFraction), WindowSize.Height + mLocation.Y),
                                             new Point((int)(nSpacing * i) + mLocation.X + (int)(WindowSize.Width * nAnchorFraction), WindowSize.Height - mLineLength + mLocation.Y));
                            }

                            // The label value comes from the anchor, not from Min, so it matches
                            // the tick's position.
                            float nn = i * mSpacing + mAnchor;
                            string sn = nn.ToString(mFormat);

                            SizeF sf = g.MeasureString(sn, mFont);

                            // nLeft centres the label on the tick; nRight holds the right edge of
                            // the last accepted label, starting at 0, so a label is accepted only
                            // if it starts at or past that edge.
                            nLeft = WindowSize.Width * nAnchorFraction + mLocation.X + nSpacing * i - (sf.Width / 2);

                            if (nLeft >= nRight)
                            {
                                // nRight advances even when the label is then dropped by the units
                                // check or by mShowNumbers, so hidden labels still reserve their
                                // space.
                                nRight = nLeft + sf.Width;

                                SizeF s = g.MeasureString(mUnits, mFont);
                                // The units string is right-aligned at the window's right edge, so
                                // a label must end at least the units' width before that edge.
                                if ((nRight <= mLocation.X + WindowSize.Width - s.Width)) //no overlap with units
                                {
                                    if (mShowNumbers)
                                        lock (mTextPen)
                                        {
                                            // The label sits above the tick, 2 pixels clear of it.
                                            g.DrawString(sn, mFont, mTextPen.Brush, nLeft, WindowSize.Height - (mLineLength + 2 + sf.Height) + mLocation.Y);
                                        }
                                }
                            }
                        }

                        lock (mPen)
                        {
                            // The closing tick at the right edge is drawn whether or not a loop
                            // tick already landed there.
                            g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, WindowSize.Height + mLocation.Y),
                                         new Point(WindowSize.Width + mLocation.X, WindowSize.Height - mLineLength + mLocation.Y));
                        }

                        // Holds the size of the Min or Max label drawn below; when both are shown
                        // the Min label's size wins because it is assigned last, and the size
                        // stays zero when neither is shown.
                        SizeF nUnitsSize = new SizeF(0, 0);

                        if (mShowLastNumber)
                        {
                            float nn = mMax;

                            string s = nn.ToString(mFormat);

                            SizeF sfS = g.MeasureString(s, mFont);
                            nUnitsSize = sfS;

                            lock (mTextPen)
                            {
                                // The Max label is right-aligned to the window's right edge.
                                g.DrawString(s, mFont, mTextPen.Brush, WindowSize.Width + mLocation.X - sfS.Width, WindowSize.Height - (mLineLength + 2 + sfS.Height) + mLocation.Y);
                            }

                        }

                        if (mShowFirstNumber)
                        {
                            float nn = mMin;

                            string s = nn.ToString(mFormat);

                            SizeF sfS = g.MeasureString(s, mFont);
                            nUnitsSize = sfS;

                            lock (mTextPen)
                            {
                                // The Min label is left-aligned at mLocation.X.
                                g.DrawString(s, mFont, mTextPen.Brush, mLocation.X, WindowSize.Height - (mLineLength + 2 + sfS.Height) + mLocation.Y);
                            }

                        }

                        if (mUnitsEnabled)
                        {
                            SizeF sfS = g.MeasureString(mUnits, mFont);

                            // Adding the number's height lifts the units text one label row above
                            // the Min/Max label so the two stack; with no number shown, the units
                            // sit on the label row.
                            sfS.Height += nUnitsSize.Height;

                            lock (mTextPen)
                            {
                                g.DrawString(mUnits, mFont, mTextPen.Brush, WindowSize.Width + mLocation.X - sfS.Width, WindowSize.Height - (mLineLength + 2 + sfS.Height) + mLocation.Y);
                            }

                        }

                        break;
                    }
                case Orientation.South:
                    {
                        // South mirrors North, with ticks hanging down from the top edge and
                        // labels below them; the anchor and overlap arithmetic are the same.
                        float nSpacing = WindowSize.Width / nDivisions;

                        for (int i = -(int)Math.Floor(nOutDivisions); i < Math.Ceiling(nInDivisions); i++) //X axis
                        {
                            lock (mPen)
                            {
                                g.DrawLine(mPen, new Point((int)(nSpacing * i) + mLocation.X + (int)(WindowSize.Width * nAnchorFraction), mLocation.Y),
                                                 new Point((int)(nSpacing * i) + mLocation.X + (int)(WindowSize.Width * nAnchorFraction), mLineLength + mLocation.Y));
                            }

                            float nn = i * mSpacing + mAnchor;
                            string sn = nn.ToString(mFormat);

                            SizeF sf = g.MeasureString(sn, mFont);

                            nLeft = mLocation.X + WindowSize.Width * nAnchorFraction + nSpacing * i - (sf.Width / 2);

                            if (nLeft >= nRight)
                            {
                                nRight = nLeft + sf.Width;

                                SizeF s = g.MeasureString(mUnits, mFont);
                                if ((nRight <= mLocation.X + WindowSize.Width - s.Width)) //no overlap with units
                                {
                                    if (mShowNumbers)
                                        lock (mTextPen)
                                        {
                                            // The label sits below the tick, 2 pixels clear of its
                                            // end.
                                            g.DrawString(sn, mFont, mTextPen.Brush, nLeft, mLineLength + 2 + mLocation.Y);
                                        }
                                }
                            }
                        }

                        // Unlike North, the closing tick at the right edge is drawn only when
                        // numbers are shown.
                        if (mShowNumbers)
                        {
                            lock (mPen)
                            {
                                g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, mLocation.Y),
                                                 new Point(WindowSize.Width + mLocation.X, mLineLength + mLocation.Y));
                            }

                        }

                        SizeF nUnitsSize = new SizeF(0, 0);

                        if (mShowLastNumber)
                        {
                            float nn = mMax;

                            string s = nn.ToString(mFormat);

                            SizeF sfS = g.MeasureString(s, mFont);
                            nUnitsSize = sfS;

                            lock (mTextPen)
                            {
                                g.DrawString(s, mFont, mTextPen.Brush, WindowSize.Width + mLocation.X - sfS.Width, mLineLength + 2 + mLocation.Y);
                            }

                        }

                        if (mShowFirstNumber)
                        {
                            float nn = mMin;

                            string s = nn.ToString(mFormat);

                            SizeF sfS = g.MeasureString(s, mFont);
                            nUnitsSize = sfS;

                            lock (mTextPen)
                            {
                                g.DrawString(s, mFont, mTextPen.Brush, mLocation.X, mLineLength + 2 + mLocation.Y);
                            }

                        }

                        if (mUnitsEnabled)
                        {
                            SizeF sfS = g.MeasureString(mUnits, mFont);

                            lock (mTextPen)
                            {
                                // The units go one label row below the Min/Max label because
                                // nUnitsSize.Height is added to the y offset.
                                g.DrawString(mUnits, mFont, mTextPen.Brush, WindowSize.Width + mLocation.X - sfS.Width, mLineLength + 2 + mLocation.Y + nUnitsSize.Height);
                            }
                        }

                        break;
                    }
                case Orientation.West:
                    {
                        // Vertical axis along the window's right edge: spacing comes from the
                        // height, and values increase upward, so positions are subtracted from the
                        // bottom.
                        float nSpacing = WindowSize.Height / nDivisions;

                        // On vertical axes nRight tracks the top edge of the last accepted label
                        // and starts at the window's bottom, because labels are placed from bottom
                        // to top as i grows.
                        nRight = WindowSize.Height + mLocation.Y;

                        for (int i = -(int)Math.Floor(nOutDivisions); i < Math.Ceiling(nInDivisions); i++) //Y axis
                        {
                            lock (mPen)
                            {
                                // The tick starts at the right edge and points left by
                                // mLineLength; its y is the bottom minus the anchor offset minus i
                                // spacings, each truncated to int.
                                g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, WindowSize.Height - (int)(WindowSize.Height * nAnchorFraction) - (int)(nSpacing * i) + mLocation.Y),
                                             new Point(WindowSize.Width - mLineLength + mLocation.X, WindowSize.Height - (int)(WindowSize.Height * nAnchorFraction) - (int)(nSpacing * i) + mLocation.Y));
                            }

                            float nn = i * mSpacing + mAnchor;
                            string sn = nn.ToString(mFormat);

                            SizeF sf = g.MeasureString(sn, mFont);

                            Font f = mFont;

                            // This compares an int with a float, so it fires only when the
                            // division count is whole; with the defaults that is i = 10, the last
                            // tick.
                            if (i == nDivisions - 1 && UseHeader)
                            {
                                SizeF szfh = g.MeasureString(Header, f);
                                lock (mTextPen)
                                {
                                    // With the defaults, the tick for i = 10 is one division below
                                    // the top, the full-width separator line half a division below
                                    // the top, and the header, centred horizontally, 0.3 of a
                                    // division below the top.
                                    g.DrawString(Header, f, mTextPen.Brush, WindowSize.Width - szfh.Width - (WindowSize.Width - szfh.Width) / 2 + mLocation.X, WindowSize.Height - nSpacing * (i + 0.7f) - szfh.Height / 2 + mLocation.Y);
                                }
                                lock (mPen)
                                {
                                    g.DrawLine(mPen, new Point(mLocation.X, WindowSize.Height - (int)(nSpacing * (i + 0.5f))), new Point(WindowSize.Width + mLocation.X, WindowSize.Height - (int)(nSpacing * (i + 0.5f))));
                                }
                                lock (mTextPen)
                                {
                                    // This tick's label bypasses the overlap and units checks and
                                    // sits 2 pixels closer to the tick than ordinary labels.
                                    g.DrawString(sn, f, mTextPen.Brush, WindowSize.Width - (mLineLength + sf.Width) + mLocation.X, WindowSize.Height * (1 - nAnchorFraction) - nSpacing * i - sf.Height / 2 + mLocation.Y);
                                }

                                // continue skips the bookkeeping below, so nRight is not moved by
                                // this label.
                                continue;
                            }

                            // For vertical axes nLeft is the label's top y, centred on the tick.
                            nLeft = mLocation.Y + WindowSize.Height * (1 - nAnchorFraction) - nSpacing * i - sf.Height / 2;

                            // A label is accepted only if its bottom is at or above the top of the
                            // last accepted one; for example, with nRight 200, a 14-pixel label
                            // with its top at 190 ends at 204 and is dropped.
                            if (nLeft + sf.Height <= nRight)
                            {
                                nRight = nLeft;

                                SizeF s = g.MeasureString(mUnits, mFont);
                                // The units text sits at the top of the window, so a label must
                                // start at least its height below mLocation.Y.
                                if ((nRight >= mLocation.Y + s.Height)) //no overlap with units
                                {
                                    if (mShowNumbers)
                                        lock (mTextPen)
                                        {
                                            g.DrawString(sn, f, mTextPen.Brush, WindowSize.Width - (mLineLength + 2 + sf.Width) + mLocation.X, nLeft);
                                        }
                                }
                            }
                        }

                        lock (mPen)
                        { //draw last line
                            g.DrawLine(mPen, new Point(WindowSize.Width + mLocation.X, mLocation.Y), new Point(WindowSize.Width - mLineLength + mLocation.X, mLocation.Y));
                        }

                        // Max is assigned last here, so when both labels are shown its size wins
                        // and the units can be placed beside it.
                        SizeF nUnitsSize = new SizeF(0, 0);

                        if (mShowFirstNumber)
                        {
                            float nn = mMin;

                            string s = nn.ToString(mFormat);

                            SizeF sfF = g.MeasureString(s, mFont);
                            nUnitsSize = sfF;

                            lock (mTextPen)
                            {
                                // The Min label is bottom-aligned at the window's bottom edge,
                                // left of the ticks.
                                g.DrawString(s, mFont, mTextPen.Brush, WindowSize.Width + mLocation.X - (mLineLength + 2 + sfF.Width), mLocation.Y + WindowSize.Height - sfF.Height);
                            }

                        }

                        if (mShowLastNumber)
                        {
                            float nn = mMax;

                            string s = nn.ToString(mFormat);

                            SizeF sfL = g.MeasureString(s, mFont);
                            nUnitsSize = sfL;

                            lock (mTextPen)
                            {
                                // The Max label is top-aligned at mLocation.Y, on the same row as
                                // the units.
                                g.DrawString(s, mFont, mTextPen.Brush, WindowSize.Width + mLocation.X - (mLineLength + 2 + sfL.Width), mLocation.Y);
                            }

                        }

                        if (mUnitsEnabled)
                        {
                            SizeF sfS = g.MeasureString(mUnits, mFont);
                            // Widening by the Max label's width places the units to the left of
                            // that label on the top row, instead of over it.
                            sfS.Width += nUnitsSize.Width;

                            lock (mTextPen)
                            {
                                g.DrawString(mUnits, mFont, mTextPen.Brush, WindowSize.Width + mLocation.X - (mLineLength + 2 + sfS.Width), mLocation.Y);
                            }

                        }

                        break;
                    }
                case Orientation.East:
                    {
                        // East mirrors West, with ticks on the left edge pointing right and labels
                        // to their right; it has no header handling.
                        float nSpacing = WindowSize.Height / nDivisions;

                        nRight = WindowSize.Height + mLocation.Y;

                        for (int i = -(int)Math.Floor(nOutDivisions); i < Math.Ceiling(nInDivisions); i++) //Y axis
                        {
                            lock (mPen)
                            {
                                g.DrawLine(mPen, new Point(mLocation.X, WindowSize.Height - (int)(WindowSize.Height * nAnchorFraction) - (int)(nSpacing * i) + mLocation.Y),
                                                 new Point(mLineLength + mLocation.X, WindowSize.Height - (int)(WindowSize.Height * nAnchorFraction) - (int)(nSpacing * i) + mLocation.Y));
                            }

                            float nn = i * mSpacing + mAnchor;
                            string sn = nn.ToString(mFormat);

                            SizeF sf = g.MeasureString(sn, mFont);

                            nLeft = mLocation.Y + WindowSize.Height * (1 - nAnchorFraction) - nSpacing * i - sf.Height / 2;

                            if (nLeft + sf.Height <= nRight)
                            {
                                nRight = nLeft;

                                SizeF s = g.MeasureString(mUnits, mFont);
                                if ((nRight >= mLocation.Y + s.Height)) //no overlap with units
                                {
                                    if (mShowNumbers)
                                        lock (mTextPen)
                                        {
                                            // Labels start 2 pixels right of the tick's end.
                                            g.DrawString(sn, mFont, mTextPen.Brush, mLineLength + 2 + mLocation.X, nLeft);
                                        }
                                }
                            }
                        }

                        lock (mPen)
                        { //draw last line
                            g.DrawLine(mPen, new Point(mLocation.X, mLocation.Y), new Point(mLineLength + mLocation.X, mLocation.Y));
                        }

                        SizeF nUnitsSize = new SizeF(0, 0);

                        if (mShowFirstNumber)
                        {
                            float nn = mMin;

                            string s = nn.ToString(mFormat);

                            SizeF sfF = g.MeasureString(s, mFont);
                            nUnitsSize = sfF;

                            lock (mTextPen)
                            {
                                g.DrawString(s, mFont, mTextPen.Brush, mLineLength + mLocation.X + 2, WindowSize.Height - sfF.Height + mLocation.Y);
                            }
                        }

                        if (mShowLastNumber)
                        {
                            float nn = mMax;

                            string s = nn.ToString(mFormat);

                            SizeF sfL = g.MeasureString(s, mFont);
                            nUnitsSize = sfL;

                            lock (mTextPen)
                            {
                                g.DrawString(s, mFont, mTextPen.Brush, mLineLength + mLocation.X + 2, mLocation.Y);
                            }

                        }

                        if (mUnitsEnabled)
                        {
                            lock (mTextPen)
                            {
                                // The units share the top row, shifted right past the width of the
                                // Min or Max label stored in nUnitsSize.
                                g.DrawString(mUnits, mFont, mTextPen.Brush, mLocation.X + mLineLength + 2 + nUnitsSize.Width, mLocation.Y);
                            }
                        }

                        break;
                    }
            }
            // Reached after every orientation, including a value matching no case, for which only
            // BaseDraw runs.
            BaseDraw(g);
        }
    }
}
