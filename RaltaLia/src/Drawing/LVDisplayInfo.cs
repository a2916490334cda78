/*
 * Holds the GDI+ pen, brush and optional font that vector objects draw with, and keeps for both
 * pen and brush an active colour and a grey inactive colour derived from it. A constructor decides
 * which of pen and brush exist, either from a colour pair or from a ColorMode, and calls SetColor
 * to store the active colours and compute the greys. UpdateColor later copies one set or the other
 * into the live pen and brush. Clone builds a new pen and brush with the same stored colours,
 * which LVDataPoint uses to make grey shadow copies. Changes to pen and brush colours are made
 * under locks on those objects, which LVDataPoint's Draw also locks while drawing.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;
namespace RaltaLia.Drawing
{
    /// <summary>
    /// Pen, brush and font settings for vector objects. Each colour has an active form and a greyed
    /// inactive form, and UpdateColor switches between them.
    /// </summary>
    internal class LVDisplayInfo : ICloneable
    {
        #region Attributes & Objects

        /// <summary>
        /// Shared by every instance. LVDataPoint assigns it to both the pen and brush colour of a
        /// cloned display info to make a shadow, and ShadowColor always returns it.
        /// </summary>
        [ComVisible(true)] public static readonly Color DEFAULTSHADOWCOLOR = Color.Gray;

        /// <summary>
        /// Null when the object was built in Fill mode or with the brush-and-font constructor. Its
        /// colour is the live colour that UpdateColor overwrites.
        /// </summary>
        private Pen mPen;
        /// <summary>
        /// Null in Outline mode, or after the Brush setter is given null.
        /// </summary>
        private SolidBrush mBrush;

        /// <summary>
        /// Set only by the font-taking constructors or the Font setter, and null otherwise.
        /// </summary>
        private Font mFont;
        private StringFormat mStringFormat;

        /// <summary>
        /// UpdateColor copies these four stored colours into the live pen and brush. Changing them
        /// alone does not change what is drawn.
        /// </summary>
        private Color mActiveBrushColor;
        private Color mInactiveBrushColor;
        private Color mActivePenColor;
        private Color mInactivePenColor;


        #endregion

        #region Methods

        #region Setters & Getters

        /// <summary>
        /// Returns null when both pen and brush are null. The constructors never produce that
        /// state, but the Pen and Brush setters can.
        /// </summary>
        [ComVisible(true)]
        public Object Clone()
        {
            LVDisplayInfo displayInfo = null;

            // Cloning copies colours, dash style and width into a new pen and brush. The font and
            // string format are shared by reference, not copied.
            if (mPen != null && mBrush != null)
            {
                // The pen is locked before the brush. Any other code that holds both should take
                // them in the same order, or two threads could deadlock.
                lock (mPen)
                {
                    lock (mBrush)
                    {

                        // The constructor derives greys from the live colours, which may already
                        // be the inactive greys after UpdateColor(false). The assignments below
                        // overwrite them with the stored pairs, so the clone keeps the same active
                        // and inactive colours.
                        displayInfo = new LVDisplayInfo(mPen.Color, mBrush.Color);
                        displayInfo.mActiveBrushColor = mActiveBrushColor;
                        displayInfo.mInactiveBrushColor = mInactiveBrushColor;
                        displayInfo.mActivePenColor = mActivePenColor;
                        displayInfo.mInactivePenColor = mInactivePenColor;
                        displayInfo.PenDashStyle = mPen.DashStyle;
                        // The new pen starts at width 0 and solid, so the dash style and width are
                        // copied explicitly.
                        displayInfo.PenWidth = mPen.Width;
                    }
                }

            }
            else if (mPen == null && mBrush != null)
            {
                lock (mBrush)
                {
                    // In this fill-only copy no pen exists, so only the brush pair is carried over
                    // and the clone's pen colours keep their default values.
                    displayInfo = new LVDisplayInfo(mBrush.Color, LVDisplayInfo.ColorMode.Fill);

                    displayInfo.mActiveBrushColor = mActiveBrushColor;
                    displayInfo.mInactiveBrushColor = mInactiveBrushColor;
                }


            }
            else if (mPen != null && mBrush == null)
            {
                lock (mPen)
                {
                    // In this outline-only copy the clone gets no brush, so a later BrushColor
                    // assignment on it, as in the shadow code, has no effect.
                    displayInfo = new LVDisplayInfo(mPen.Color, LVDisplayInfo.ColorMode.Outline);

                    displayInfo.mActivePenColor = mActivePenColor;
                    displayInfo.mInactivePenColor = mInactivePenColor;
                    displayInfo.PenDashStyle = mPen.DashStyle;
                    displayInfo.PenWidth = mPen.Width;
                }

            }

            // Without a font, the clone's font and string format both stay null, even when the
            // source has a string format.
            if (displayInfo != null && mFont != null)
            {
                lock (mFont)
                {
                    displayInfo.mFont = mFont;
                    displayInfo.mStringFormat = mStringFormat;
                    displayInfo.mFont = mFont;
                    displayInfo.mStringFormat = mStringFormat;
                    displayInfo.mFont = mFont;
                    displayInfo.mStringFormat = mStringFormat;
                }
            }

            return displayInfo;
        }

        [ComVisible(true)]
        public Pen Pen
        {
            [ComVisible(true)]
            get
            {
                return mPen;
            }
            [ComVisible(true)]
            set
            {
                // The lock is taken on this object, since the current pen may be null.
                lock (this)
                {
                    // This is the same object LVDataPoint.Draw locks for a whole frame, so
                    // replacing the pen waits until a draw in progress has finished.
                    mPen = value;
                }
            }
        }

        [ComVisible(true)]
        public SolidBrush Brush
        {
            [ComVisible(true)]
            get
            {
                return mBrush;
            }
            [ComVisible(true)]
            set
            {
                // Same as Pen: the lock is taken on this object, since the current brush may be null.
                lock (this)
                {
                    mBrush = value;
                }
            }
        }

        [ComVisible(true)]
        public Color PenColor
        {
            [ComVisible(true)]
            get
            {
                if (mPen != null)
                {
                    return mPen.Color;
                }
                else
                {
                    // White is returned when there is no pen, so callers never get an empty
                    // colour.
                    return Color.White;
                }
            }
            [ComVisible(true)]
            set
            {
                // With no pen the new colour is dropped, and no pen is created.
                if (mPen != null)
                {
                    lock (mPen)
                    {
                        mPen.Color = value;
                    }
                }
            }
        }

        [ComVisible(true)]
        public float PenWidth
        {
            [ComVisible(true)]
            get
            {
                if (mPen != null)
                {
                    return mPen.Width;
                }
                else
                {
                    // A missing pen reads as width 0, the same as a fresh hairline pen, so
                    // LVDataPoint.Export2Xml writes 0 for a fill-only shape.
                    return 0;
                }
            }
            [ComVisible(true)]
            set
            {
                if (mPen != null)
                {
                    lock (mPen)
                    {
                        mPen.Width = value;
                    }
                }
            }
        }

        [ComVisible(true)]
        public DashStyle PenDashStyle
        {
            [ComVisible(true)]
            get
            {
                if (mPen != null)
                {
                    return mPen.DashStyle;
                }
                else
                {
                    // Lets callers read a dash style without first checking for a pen. Export2Xml
                    // checks Pen itself before it reads this.
                    return DashStyle.Solid;
                }
            }
            [ComVisible(true)]
            set
            {
                if (mPen != null)
                {
                    lock (mPen)
                    {
                        mPen.DashStyle = value;
                    }

                }
            }
        }

        [ComVisible(true)]
        public Color BrushColor
        {
            [ComVisible(true)]
            get
            {
                if (mBrush != null)
                {
                    return mBrush.Color;
                }
                else
                {
                    // As with PenColor, a missing brush reads as white.
                    return Color.White;
                }
            }
            [ComVisible(true)]
            set
            {
                // With no brush the assignment is ignored, so an outline-only shadow clone gets no
                // grey fill.
                if (mBrush != null)
                {
                    lock (mBrush)
                    {
                        mBrush.Color = value;
                    }
                }
            }
        }

        [ComVisible(true)]
        public FontStyle FontStyle
        {
            [ComVisible(true)]
            get
            {
                // The font getters assume a font is set. Display infos built with the colour-only
                // constructors have none.
                return mFont.Style;
            }
        }

        [ComVisible(true)]
        public FontFamily FontFamily
        {
            [ComVisible(true)]
            get
            {
                return mFont.FontFamily;
            }
        }

        [ComVisible(true)]
        public float FontSize
        {
            [ComVisible(true)]
            get
            {
                return mFont.Size;
            }
        }

        [ComVisible(true)]
        public GraphicsUnit FontUnit
        {
            [ComVisible(true)]
            get
            {
                return mFont.Unit;
            }
        }

        [ComVisible(true)]
        public Font Font
        {
            [ComVisible(true)]
            get
            {
                return mFont;
            }
            [ComVisible(true)]
            set
            {
                // Same lock target as the Pen and Brush setters.
                lock (this)
                {
                    mFont = value;
                }
            }
        }

        [ComVisible(true)]
        public Color ShadowColor
        {
            [ComVisible(true)]
            get
            {
                // Independent of this instance's colours.
                return DEFAULTSHADOWCOLOR;
            }
        }

        [ComVisible(true)]
        public Color ActiveBrushColor
        {
            [ComVisible(true)]
            get
            {
                return mActiveBrushColor;
            }
            [ComVisible(true)]
            set
            {
                // A new active colour shows on screen only after UpdateColor(true) runs.
                mActiveBrushColor = value;
            }
        }

        [ComVisible(true)]
        public Color InactiveBrushColor
        {
            [ComVisible(true)]
            get
            {
                return mInactiveBrushColor;
            }
            [ComVisible(true)]
            set
            {
                mInactiveBrushColor = value;
            }
        }

        [ComVisible(true)]
        public Color ActivePenColor
        {
            [ComVisible(true)]
            get
            {
                return mActivePenColor;
            }
            [ComVisible(true)]
            set
            {
                mActivePenColor = value;
            }
        }

        [ComVisible(true)]
        public Color InactivePenColor
        {
            [ComVisible(true)]
            get
            {
                return mInactivePenColor;
            }
            [ComVisible(true)]
            set
            {
                mInactivePenColor = value;
            }
        }

        [ComVisible(true)]
        public StringFormat StringFormat
        {
            [ComVisible(true)]
            get
            {
                return mStringFormat;
            }
            [ComVisible(true)]
            set
            {
                mStringFormat = value;
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// With both colours given, pen and brush both exist, and SetColor(Color, Color) stores
        /// both active colours and their greys.
        /// </summary>
        public LVDisplayInfo(Color paramOutlineColor, Color paramFillColor)
        {
            // A width of 0 gives GDI+'s thinnest line, one pixel at any zoom.
            this.mPen = new Pen(paramOutlineColor, 0);
            this.mBrush = new SolidBrush(paramFillColor);
            

            SetColor(paramOutlineColor, paramFillColor);
        }

        public LVDisplayInfo(Color paramColor, ColorMode paramColorMode)
        {
            // Any value other than Outline, including an undefined ColorMode, takes the Fill
            // branch.
            if (paramColorMode == ColorMode.Outline)
            {
                // In Outline mode no brush is created, so Brush stays null.
                this.mPen = new Pen(paramColor, 0);
                SetColor(paramColor, ColorMode.Outline);
            }
            else
            {
                // A Fill-mode object has no pen, so LVDataPoint.Draw skips the outline and band
                // lines for it.
                this.mPen = null;
                this.mBrush = new SolidBrush(paramColor);
                SetColor(paramColor, ColorMode.Fill);
            }
            
        }

        /// <summary>
        /// Fill-only constructor that also holds a font: it creates a brush and no pen.
        /// </summary>
        public LVDisplayInfo(Color paramBrushColor, Font paramFont, StringFormat paramStringFormat)
        {
            this.mPen = null;
            this.mBrush = new SolidBrush(paramBrushColor);

            SetColor(paramBrushColor, ColorMode.Fill);

            mFont = paramFont;
            mStringFormat = paramStringFormat;
        }

        /// <summary>
        /// Like the two-colour constructor, but it also keeps a font and string format.
        /// </summary>
        public LVDisplayInfo(Color paramPenColor, Color paramBrushColor, Font paramFont, StringFormat paramStringFormat)
        {
            this.mPen = new Pen(paramPenColor, 0);
            this.mBrush = new SolidBrush(paramBrushColor);

            SetColor(paramPenColor, paramBrushColor);

            mFont = paramFont;
            mStringFormat = paramStringFormat;
        }

        #endregion

        #region Destructor

        /// <summary>
        /// The finalizer disposes the GDI+ pen and brush, since the class offers no Dispose of its
        /// own.
        /// </summary>
        ~LVDisplayInfo()
        {
            if (mPen != null)
            {
                this.mPen.Dispose();
            }
            if (mBrush != null)
            {
                this.mBrush.Dispose();
            }

        }
        #endregion

        [ComVisible(true)]
        public void UpdateColor(bool paramIsEnabled)
        {
            // This swaps the live pen and brush colours. The stored active and inactive colours
            // are not changed.
            if (paramIsEnabled)
            {
                // In Fill or Outline mode one of the two objects is null, and only the other is
                // recoloured.
                if (mBrush != null)
                {
                    lock (mBrush)
                    {
                        mBrush.Color = ActiveBrushColor;
                    }
                }

                if (mPen != null)
                {
                    lock (mPen)
                    {
                        mPen.Color = ActivePenColor;
                    }
                }


            }
            else
            {
                if (mBrush != null)
                {
                    lock (mBrush)
                    {
                        mBrush.Color = InactiveBrushColor;
                    }
                }

                if (mPen != null)
                {
                    lock (mPen)
                    {
                        mPen.Color = InactivePenColor;
                    }
                }
            }
        }

        [ComVisible(true)]
        public void SetColor(Color paramPenColor, Color paramBrushColor)
        {
            // The channel sum is at most 765, so an int holds it. The division by 3 then
            // truncates, giving an integer average from 0 to 255.
            int num;
            num = paramBrushColor.R;
            num += paramBrushColor.G;
            num += paramBrushColor.B;
            // The grey level moves the colour's average one fifth of the way from 245. Example:
            // black gives 245 + (0 - 245) / 5 = 196, and white (average 255) gives 247.
            num = 245 + (num / 3 - 245) / 5;
            // The inactive colour is a fully opaque grey, so the source colour's alpha is dropped.
            mInactiveBrushColor = Color.FromArgb(num, num, num);
            // The active colour is stored as given, alpha included.
            mActiveBrushColor = paramBrushColor;


            // The pen's grey is computed from the pen colour alone. Example: red (255, 0, 0) sums
            // to 255 and averages 85, so 245 + (85 - 245) / 5 = 213.
            num = paramPenColor.R;
            num += paramPenColor.G;
            num += paramPenColor.B;
            // C# integer division truncates toward zero. An average of 250 gives 245 + 5 / 5 =
            // 246, while 244 gives 245 + (-1) / 5 = 245, so every result lies between 196 and 247.
            num = 245 + (num / 3 - 245) / 5;
            mInactivePenColor = Color.FromArgb(num, num, num);
            mActivePenColor = paramPenColor;
        }

        /// <summary>
        /// The side that is not chosen keeps its previous colours. In a newly built object these
        /// are the default Color value.
        /// </summary>
        [ComVisible(true)]
        public void SetColor(Color paramColor, ColorMode paramColorMode)
        {
            int num;
            num = paramColor.R;
            num += paramColor.G;
            num += paramColor.B;
            // Same grey formula as the two-colour overload, applied only to the pen or the brush
            // side.
            num = 245 + (num / 3 - 245) / 5;
            // As in the constructor, every value other than Outline is treated as Fill.
            if (paramColorMode == ColorMode.Outline)
            {
                mInactivePenColor = Color.FromArgb(num, num, num);
                mActivePenColor = paramColor;
            }
            else
            {
                mInactiveBrushColor = Color.FromArgb(num, num, num);
                mActiveBrushColor = paramColor;
            }

        }


        #endregion

        #region Types

        /// <summary>
        /// Chooses whether a one-colour constructor or SetColor overload works on the pen (Outline)
        /// or the brush (Fill).
        /// </summary>
        [ComVisible(true)]
        public enum ColorMode
        {
            [ComVisible(true)] Outline = 0,
            [ComVisible(true)] Fill = 1
        }

        #endregion
    }

}
