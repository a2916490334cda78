/*
 * Represents one text item in a vector drawing, placed either at a point or inside a rectangle,
 * optionally with an offset shadow copy kept in mLVVectorObject. Constructors build it from a
 * point array, a rectangle, a single point or an XML node. Each one fills mString, the placement
 * fields and mPoints, and the shadowed variants also create a second LVVectorText that uses the
 * shadow brush color. Draw paints the shadow first and the text over it. IsPointOver hit-tests
 * using the measured text width, font line height, alignment and zoom. Export2Xml writes the
 * object back in the same element vocabulary the XML constructor reads.
 */
using System;
using System.Drawing;
using System.Xml;
using System.Runtime.InteropServices;
using System.Globalization;

namespace RaltaLia.Drawing
{
    /// <summary>
    /// Inherits from LVVectorObject the fields this class reads but does not declare:
    /// mLVVectorObject, mLVDisplayInfo, mPoints, mIsVisible and the id and name fields.
    /// </summary>
    internal class LVVectorText : LVVectorObject
    {
        /// <summary>
        /// Drawn by Draw and measured by IsPointOver and GetBoundingBox. Those read its Length, so
        /// a null string makes them throw.
        /// </summary>
        private string mString;
        /// <summary>
        /// Target rectangle, used only when mIsRectangleF is true. It is set from the first two
        /// points by the point-array constructors and directly by the rectangle constructors.
        /// </summary>
        private RectangleF mRectangleF;
        /// <summary>
        /// Anchor point, used only when mIsRectangleF is false. In the XML constructor it holds the
        /// flipped, font-shifted coordinate that is also stored in mPoints[0].
        /// </summary>
        private PointF mPointF;
        /// <summary>
        /// Chooses which placement field Draw passes to DrawString, the rectangle or the point.
        /// </summary>
        private bool mIsRectangleF;
        /// <summary>
        /// Id read from a TextContainer XML child. It stays null otherwise unless set through the
        /// property, and Export2Xml writes it back.
        /// </summary>
        private string mTextContainerId;

        /// <summary>
        /// Every constructor starts this at -1. Among the constructors, only a TextContainer child
        /// in the XML overwrites it.
        /// </summary>
        int mOrder;

        /// <summary>
        /// Text contained in the object
        /// </summary>
        [ComVisible(true)]
        public string Text
        {
            [ComVisible(true)]
            get { return mString; }

            [ComVisible(true)]
            set { mString = value; }
        }

        /// <summary>
        /// Bounding rectangle containing the text (if mIsRectangleF is true)
        /// </summary>
        [ComVisible(true)]
        public RectangleF RectangleF
        {
            [ComVisible(true)]
            get { return mRectangleF; }

            [ComVisible(true)]
            set { mRectangleF = value; }
        }

        /// <summary>
        /// X,Y coordinate giving the location to write the text (if mIsRectangleF is false)
        /// </summary>
        [ComVisible(true)]
        public PointF PointF
        {
            [ComVisible(true)]
            get { return mPointF; }

            [ComVisible(true)]
            set { mPointF = value; }
        }

        /// <summary>
        /// True if the text should be contained in the bounding rectangle (see RectangleF), false
        /// if the text should start at the coordinate (see PointF)
        /// </summary>
        [ComVisible(true)]
        public bool IsRectangleF
        {
            [ComVisible(true)]
            get { return mIsRectangleF; }

            [ComVisible(true)]
            set { mIsRectangleF = value; }
        }

        [ComVisible(true)]
        public string TextContainerId
        {
            [ComVisible(true)]
            get { return mTextContainerId; }
            [ComVisible(true)]
            set { mTextContainerId = value; }
        }

        /// <summary>
        /// Zorder index
        /// </summary>
        [ComVisible(true)]
        public int Order
        {
            [ComVisible(true)]
            get { return mOrder; }
            [ComVisible(true)]
            set { mOrder = value; }
        }

        /// <summary>
        /// Draws this object using the specified drawing engine.
        /// </summary>
        /// <param name="paramDrawingEngine"></param>
        [ComVisible(true)]
        public override void Draw(IDrawingEngine paramDrawingEngine)
        {
            // Hidden objects draw nothing, including their shadow.
            if (mIsVisible)
            {
                Graphics aG = paramDrawingEngine.GetGraphics();

                // Without a format, DrawString places the text's top left at the point or lays it
                // out from the rectangle's top left. With a format, its alignment decides where
                // the text sits relative to the point or rectangle.
                if (mLVDisplayInfo.StringFormat == null)
                {
                    if (!mIsRectangleF)
                    {
                        // The shadow is drawn first so the main text covers it. The cast assumes
                        // mLVVectorObject is an LVVectorText, which is what the constructors in
                        // this class create; any other type throws InvalidCastException.
                        if (mLVVectorObject != null)
                        {
                            // Brush and font are locked around each DrawString so other threads
                            // using the same GDI+ objects wait. Every branch takes the brush
                            // before the font, so two threads here cannot hold them in opposite
                            // order.
                            lock ((((LVVectorText)mLVVectorObject).mLVDisplayInfo.Brush))
                            {
                                lock ((((LVVectorText)mLVVectorObject).mLVDisplayInfo.Font))
                                {
                                    aG.DrawString(((LVVectorText)mLVVectorObject).mString,
                                        ((LVVectorText)mLVVectorObject).mLVDisplayInfo.Font,
                                        ((LVVectorText)mLVVectorObject).mLVDisplayInfo.Brush,
                                        ((LVVectorText)mLVVectorObject).mPointF);
                                }
                            }
                        }

                        lock (mLVDisplayInfo.Brush)
                        {
                            lock (mLVDisplayInfo.Font)
                            {
                                aG.DrawString(mString, mLVDisplayInfo.Font,
                                    mLVDisplayInfo.Brush,
                                    mPointF);
                            }
                        }
                    }
                    else
                    {
                        // Same shadow pass in rectangle mode, using the shadow's own rectangle,
                        // which the shadowed rectangle constructor offsets 0.05 units right and
                        // down.
                        if (mLVVectorObject != null)
                        {
                            lock ((((LVVectorText)mLVVectorObject).mLVDisplayInfo.Brush))
                            {
                                lock ((((LVVectorText)mLVVectorObject).mLVDisplayInfo.Font))
                                {
                                    aG.DrawString(((LVVectorText)mLVVectorObject).mString,
                                        ((LVVectorText)mLVVectorObject).mLVDisplayInfo.Font,
                                        ((LVVectorText)mLVVectorObject).mLVDisplayInfo.Brush,
                                        ((LVVectorText)mLVVectorObject).mRectangleF);
                                }
                            }
                        }

                        lock (mLVDisplayInfo.Brush)
                        {
                            lock (mLVDisplayInfo.Font)
                            {
                                aG.DrawString(mString, mLVDisplayInfo.Font,
                                    mLVDisplayInfo.Brush,
                                    mRectangleF);
                            }
                        }
                    }
                }
                else
                {
                    if (!mIsRectangleF)
                    {
                        // With a format present, the shadow is drawn using the StringFormat of its
                        // own display info.
                        if (mLVVectorObject != null)
                        {
                            lock ((((LVVectorText)mLVVectorObject).mLVDisplayInfo.Brush))
                            {
                                lock ((((LVVectorText)mLVVectorObject).mLVDisplayInfo.Font))
                                {
                                    aG.DrawString(((LVVectorText)mLVVectorObject).mString,
                                        ((LVVectorText)mLVVectorObject).mLVDisplayInfo.Font,
                                        ((LVVectorText)mLVVectorObject).mLVDisplayInfo.Brush,
                                        ((LVVectorText)mLVVectorObject).mPointF,
                                        ((LVVectorText)mLVVectorObject).mLVDisplayInfo.StringFormat);
                                }
                            }
                        }

                        lock (mLVDisplayInfo.Brush)
                        {
                            lock (mLVDisplayInfo.Font)
                            {
                                aG.DrawString(mString,
                                    mLVDisplayInfo.Font,
                                    mLVDisplayInfo.Brush,
                                    mPointF,
                                    mLVDisplayInfo.StringFormat);
                            }
                        }
                    }
                    else
                    {
                        if (mLVVectorObject != null)
                        {
                            lock ((((LVVectorText)mLVVectorObject).mLVDisplayInfo.Brush))
                            {
                                lock ((((LVVectorText)mLVVectorObject).mLVDisplayInfo.Font))
                                {
                                    aG.DrawString(((LVVectorText)mLVVectorObject).mString,
                                        ((LVVectorText)mLVVectorObject).mLVDisplayInfo.Font,
                                        ((LVVectorText)mLVVectorObject).mLVDisplayInfo.Brush,
                                        ((LVVectorText)mLVVectorObject).mRectangleF,
                                        ((LVVectorText)mLVVectorObject).mLVDisplayInfo.StringFormat);
                                }
                            }
                        }

                        // Sets trimming on the main text's format just before the rectangle draw,
                        // so text that overflows the rectangle ends at a whole word followed by an
                        // ellipsis. The change stays on that StringFormat for every later draw
                        // that uses it.
                        mLVDisplayInfo.StringFormat.Trimming = StringTrimming.EllipsisWord;

                        lock (mLVDisplayInfo.Brush)
                        {
                            lock (mLVDisplayInfo.Font)
                            {
                                aG.DrawString(mString,
                                    mLVDisplayInfo.Font,
                                    mLVDisplayInfo.Brush,
                                    mRectangleF,
                                    mLVDisplayInfo.StringFormat);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Two or more points select rectangle mode from the first two, and any extra points are
        /// ignored. One point selects point mode. An empty array throws IndexOutOfRangeException at
        /// paramPoints[0].
        /// </summary>
        public LVVectorText(PointF[] paramPoints, string paramString, LVDisplayInfo paramDisplayInfo) : base(paramPoints, paramDisplayInfo)
        {
            mOrder = -1;
            mIsVisible = true;
            mString = paramString;
            if (paramPoints.Length > 1)
            {
                // Width and height are the differences of the two points. For example, (10,20) and
                // (110,60) give a rectangle at (10,20) of size 100 by 40; a second point left of
                // or above the first gives a negative size.
                mRectangleF = new RectangleF(paramPoints[0].X, paramPoints[0].Y,
                    paramPoints[1].X - paramPoints[0].X, 
                    paramPoints[1].Y - paramPoints[0].Y);

                mIsRectangleF = true;
            }
            else
            {
                mPointF = new PointF(paramPoints[0].X, paramPoints[0].Y);       
                mIsRectangleF = false;
            }
        }

        /// <summary>
        /// Same placement rules as the three-argument point-array constructor; paramIsShadowed adds
        /// a shadow copy.
        /// </summary>
        public LVVectorText(PointF[] paramPoints, string paramString, LVDisplayInfo paramDisplayInfo, bool paramIsShadowed): 
			base(paramPoints, paramDisplayInfo)
		{
            mOrder = -1;
            mIsVisible = true;
            mString = paramString;
            if (paramPoints.Length > 1)
            {
                mRectangleF = new RectangleF(paramPoints[0].X, paramPoints[0].Y,
                    paramPoints[1].X - paramPoints[0].X,
                    paramPoints[1].Y - paramPoints[0].Y);
                mIsRectangleF = true;

            }
            else
            {
                mPointF = new PointF(paramPoints[0].X, paramPoints[0].Y);
                mIsRectangleF = false;
            }

            if (paramIsShadowed)
            {
				// Clone gives a separate array of PointF values, so shifting the copies leaves
				// paramPoints, already handed to the base constructor, unchanged.
				PointF[] aShadowPoints = (PointF[]) paramPoints.Clone();
				
				for (int i = 0; i < aShadowPoints.Length; i++)
				{
					// Each point moves 0.05 units right and down, so (10,20) becomes
					// (10.05,20.05). Because both points move equally, the shadow rectangle keeps
					// the same size.
					aShadowPoints[i].X += 0.05f;
					aShadowPoints[i].Y += 0.05f;
				}

				// The shadow gets a clone of the display info recolored to DEFAULTSHADOWCOLOR,
				// keeping the font and format of the main text.
				LVDisplayInfo aLVDisplayInfo = (LVDisplayInfo) DisplayInfo.Clone();
				aLVDisplayInfo.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				// The shadow is built with the non-shadowed constructor, so it has no shadow of
				// its own.
				mLVVectorObject = new LVVectorText(aShadowPoints, paramString, aLVDisplayInfo);
			}
        }

        /// <summary>
        /// mPoints is filled here with the rectangle's top-left and bottom-right corners; a
        /// rectangle at (5,5) of size 20 by 10 gives (5,5) and (25,15). IsPointOver and
        /// GetBoundingBox read mPoints[0].
        /// </summary>
        public LVVectorText(RectangleF paramRectangleF, string paramString, LVDisplayInfo paramDisplayInfo)
            : base(paramDisplayInfo)
        {
            mOrder = -1;
            mIsVisible = true;
            mString = paramString;
            mRectangleF = paramRectangleF;
            mIsRectangleF = true;
            mPoints = new PointF[2];
            mPoints[0] = new PointF(mRectangleF.Location.X, mRectangleF.Location.Y);
            mPoints[1] = new PointF(mRectangleF.Location.X + mRectangleF.Width, mRectangleF.Y + mRectangleF.Height);
        }

        /// <summary>
        /// Rectangle mode with the same corner points as the constructor above; paramIsShadowed
        /// adds a shadow offset by 0.05 units in both axes.
        /// </summary>
        public LVVectorText(RectangleF paramRectangleF, string paramString, LVDisplayInfo paramDisplayInfo, bool paramIsShadowed)
			: base(paramDisplayInfo)
		{
            mOrder = -1;
            mIsVisible = true;
            mString = paramString;
            mRectangleF = paramRectangleF;
            mIsRectangleF = true;
            mPoints = new PointF[2];
            mPoints[0] = new PointF(mRectangleF.X, mRectangleF.Y);
            mPoints[1] = new PointF(mRectangleF.X + mRectangleF.Width, mRectangleF.Y + mRectangleF.Height);

            if (paramIsShadowed)
            {
				// A separate rectangle value, so Offset moves only the shadow copy and keeps its
				// width and height.
				RectangleF aShadowRect = new RectangleF(mRectangleF.X, mRectangleF.Y, 
                        mRectangleF.Width, mRectangleF.Height);

				aShadowRect.Offset(0.05f, 0.05f);

				LVDisplayInfo aLVDisplayInfo = (LVDisplayInfo) DisplayInfo.Clone();
				aLVDisplayInfo.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				mLVVectorObject = new LVVectorText(aShadowRect, paramString, aLVDisplayInfo);
			}
		}

        /// <summary>
        /// Point mode with a single-entry mPoints holding the anchor, which hit testing and the
        /// bounding box use.
        /// </summary>
        public LVVectorText(PointF paramPointF, string paramString, LVDisplayInfo paramDisplayInfo)
            : base(paramDisplayInfo)
        {
            mOrder = -1;
            mIsVisible = true;
            mString = paramString;
            mPointF = paramPointF;
            mIsRectangleF = false;
            mPoints = new PointF[1];
            mPoints[0] = new PointF(paramPointF.X, paramPointF.Y);
        }

        /// <summary>
        /// Point-mode constructor whose shadow offset comes from the base field mShadowCoord rather
        /// than the fixed 0.05 used by the other constructors.
        /// </summary>
        public LVVectorText(PointF paramPointF, string paramString, LVDisplayInfo paramDisplayInfo, bool paramIsShadowed)
            : base(paramDisplayInfo)
        {
            mOrder = -1;
            mIsVisible = true;
            mString = paramString;
            mPointF = paramPointF;
            mIsRectangleF = false;
            mPoints = new PointF[1];
            mPoints[0] = new PointF(paramPointF.X, paramPointF.Y);

			if (paramIsShadowed)
			{
				// PointF is a struct, so aShadowCoord is a copy, and adding mShadowCoord moves
				// only the shadow, not mPoints[0].
				PointF aShadowCoord = mPoints[0];
				aShadowCoord.X += mShadowCoord.X;
				aShadowCoord.Y += mShadowCoord.Y;

				LVDisplayInfo aLVDisplayInfo = (LVDisplayInfo) DisplayInfo.Clone();
				aLVDisplayInfo.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				mLVVectorObject = new LVVectorText(aShadowCoord, paramString, aLVDisplayInfo);

			}
        }


        /// <summary>
        /// Reads a text element's id attribute and its Coordinate, Text, Justification, Font,
        /// IsShadowed, Layer, DrawingOrder and TextContainer children. Unknown children are
        /// skipped, and missing ones leave the defaults declared below.
        /// </summary>
        public LVVectorText(XmlNode paramXmlNode)
        {
            mOrder = -1;

            // A fixed en-US format with '.' as the decimal separator makes "12.5" parse as twelve
            // and a half, whatever the current thread culture is.
            NumberFormatInfo aDecimalNumberFormat = new CultureInfo("en-US", false).NumberFormat;
            aDecimalNumberFormat.NumberDecimalSeparator = ".";

            mIsVisible = true;

            string aString = "";
            string aJustification = "";
            string aFontName = "";
            float aFontSize = 0f;
            string aColor = "";
            string aStyle = "";
            bool aIsShadowed = false;

            for (int i = 0; i < paramXmlNode.ChildNodes.Count; i++)
            {
                // The id is read only when the element's first attribute is named id. It runs once
                // per child with the same result each time, so an element with no child nodes
                // never sets mId or mName.
                if (paramXmlNode.Attributes[0].Name == "id")
                {
                    mId = Convert.ToInt32(paramXmlNode.Attributes["id"].Value);
                    // mName becomes the element name, an underscore and the id, so element Text
                    // with id 7 gives Text_7. Export2Xml takes the part before the first
                    // underscore as the element name.
                    mName = paramXmlNode.Name + "_" + paramXmlNode.Attributes["id"].Value;
                }

                if (paramXmlNode.ChildNodes[i].Name == "Coordinate")
                {
                    // The y value is negated, so y="12.5" is stored as -12.5.
                    mPointF = new PointF(float.Parse(paramXmlNode.ChildNodes[i].Attributes["x"].Value, aDecimalNumberFormat),
                        -float.Parse(paramXmlNode.ChildNodes[i].Attributes["y"].Value, aDecimalNumberFormat));

                }
                else if (paramXmlNode.ChildNodes[i].Name == "Text")
                {
                    aString = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
                }
                else if (paramXmlNode.ChildNodes[i].Name == "Justification")
                {
                    aJustification = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
                }
                else if (paramXmlNode.ChildNodes[i].Name == "Font")
                {
                    aFontName = paramXmlNode.ChildNodes[i].Attributes["name"].Value;
                    // The size is both the font's pixel height and the amount the anchor is
                    // shifted after the loop.
                    aFontSize = float.Parse(paramXmlNode.ChildNodes[i].Attributes["size"].Value, aDecimalNumberFormat);
                    aColor = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
                    aStyle = paramXmlNode.ChildNodes[i].Attributes["style"].Value;
                }
                else if (paramXmlNode.ChildNodes[i].Name == "IsShadowed")
                {
                    // Only the exact uppercase TRUE enables the shadow; any other value, including
                    // "true", leaves it off.
                    if (paramXmlNode.ChildNodes[i].Attributes["value"].Value == "TRUE")
                    {
                        aIsShadowed = true;
                    }
                }
                else if (paramXmlNode.ChildNodes[i].Name == "Layer")
                {
                    // int.Parse throws FormatException on a non-integer value, which aborts the
                    // whole load.
                    this.Layer = int.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value);
                }
                else if (paramXmlNode.ChildNodes[i].Name == "DrawingOrder")
                {
                    // Parsed with the '.' format; Export2Xml writes it with the invariant culture,
                    // so the decimal point survives a round trip.
                    this.DrawingOrder = float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value, aDecimalNumberFormat);
                }
                else if (paramXmlNode.ChildNodes[i].Name == "TextContainer")
                {
                    TextContainerId = paramXmlNode.ChildNodes[i].Attributes["id"].Value;
                    Order = int.Parse(paramXmlNode.ChildNodes[i].Attributes["order"].Value);
                }
            }

            mString = aString;

            // Moves the anchor up by the font size: a file y of 12.5 with size 10 ends at -12.5 -
            // 10 = -22.5. Export2Xml adds the size back.
            mPointF.Y = mPointF.Y - aFontSize;

            // This constructor produces only point mode, so mPoints has one entry and
            // mIsRectangleF stays false.
            mPoints = new PointF[1];
            mPoints[0] = mPointF;

            FontFamily aFontFamily = new FontFamily(aFontName);

            FontStyle aCurrentStyle = FontStyle.Regular;
            // Only single styles are recognized. Unknown text, a combined style or a missing Font
            // child all fall to Regular.
            switch (aStyle)
            {
                case "BOLD":
                    aCurrentStyle = FontStyle.Bold;
                    break;
                case "ITALIC":
                    aCurrentStyle = FontStyle.Italic;
                    break;
                case "UNDERLINE":
                    aCurrentStyle = FontStyle.Underline;
                    break;
                case "STRIKEOUT":
                    aCurrentStyle = FontStyle.Strikeout;
                    break;
                default:  // Includes Regular
                    aCurrentStyle = FontStyle.Regular;
                    break;
            }

            // GraphicsUnit.Pixel makes aFontSize a pixel height. A size of 0, left when no Font
            // child exists, makes the Font constructor throw ArgumentException.
            Font aFont = new Font(aFontFamily, (float)aFontSize, aCurrentStyle, GraphicsUnit.Pixel);

            StringFormat aStringFormat = new StringFormat();
            // Each justification maps to a vertical (LineAlignment) and horizontal (Alignment)
            // placement around the anchor. Anything unlisted, including an empty value, centers
            // both ways like MIDDLECENTER. Export2Xml holds the reverse table.
            switch (aJustification)
            {
                case "TOPLEFT":
                    aStringFormat.LineAlignment = StringAlignment.Near;
                    aStringFormat.Alignment = StringAlignment.Near;
                    break;
                case "TOPCENTER":
                    aStringFormat.LineAlignment = StringAlignment.Near;
                    aStringFormat.Alignment = StringAlignment.Center;
                    break;
                case "TOPRIGHT":
                    aStringFormat.LineAlignment = StringAlignment.Near;
                    aStringFormat.Alignment = StringAlignment.Far;
                    break;
                case "MIDDLELEFT":
                    aStringFormat.LineAlignment = StringAlignment.Center;
                    aStringFormat.Alignment = StringAlignment.Near;
                    break;
                case "MIDDLECENTER":
                    aStringFormat.LineAlignment = StringAlignment.Center;
                    aStringFormat.Alignment = StringAlignment.Center;
                    break;
                case "MIDDLERIGHT":
                    aStringFormat.LineAlignment = StringAlignment.Center;
                    aStringFormat.Alignment = StringAlignment.Far;
                    break;
                case "BOTTOMLEFT":
                    aStringFormat.LineAlignment = StringAlignment.Far;
                    aStringFormat.Alignment = StringAlignment.Near;
                    break;
                case "BOTTOMCENTER":
                    aStringFormat.LineAlignment = StringAlignment.Far;
                    aStringFormat.Alignment = StringAlignment.Center;
                    break;
                case "BOTTOMRIGHT":
                    aStringFormat.LineAlignment = StringAlignment.Far;
                    aStringFormat.Alignment = StringAlignment.Far;
                    break;
                default:
                    aStringFormat.LineAlignment = StringAlignment.Center;
                    aStringFormat.Alignment = StringAlignment.Center;
                    break;
            }
            ColorConverter aColorConvertor = new ColorConverter();

            int aNumeric = 0;
            Color aSelectedColor;

            // A string that parses as hex is read as a 32-bit ARGB value: FF0000FF gives opaque
            // blue, while six digits such as 0000FF leave the alpha byte 0. Other strings go
            // through ColorConverter, which resolves color names.
            if (int.TryParse(aColor, System.Globalization.NumberStyles.AllowHexSpecifier, null, out aNumeric))
            {
                aSelectedColor = Color.FromArgb(Convert.ToInt32(aColor, 16));
            }
            else
            {
                aSelectedColor = (Color)aColorConvertor.ConvertFromString(aColor);
            }

            // Display info is built only after every child has been read, because it needs the
            // color, font and format together. The shadow below clones it.
            mLVDisplayInfo = new LVDisplayInfo(aSelectedColor, aFont, aStringFormat);

            mIsEnabled = true;

            // The shadow uses DEFAULTSHADOWCOLOR and sits 0.05 units right and down from the
            // anchor after the font-size shift.
            if (aIsShadowed)
            {
                LVDisplayInfo aLVDisplayInfo = (LVDisplayInfo)DisplayInfo.Clone();
                aLVDisplayInfo.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;

                if (mIsRectangleF)
                {
                    RectangleF aShadowRect = new RectangleF(mRectangleF.X, mRectangleF.Y,
                        mRectangleF.Width, mRectangleF.Height);
                    aShadowRect.Offset(0.05f, 0.05f);
                    mLVVectorObject = new LVVectorText(aShadowRect, mString, aLVDisplayInfo);
                }
                else
                {
                    PointF aShadowCoord = new PointF(mPointF.X, mPointF.Y);
                    aShadowCoord.X += 0.05f;
                    aShadowCoord.Y += 0.05f;
                    mLVVectorObject = new LVVectorText(aShadowCoord, mString, aLVDisplayInfo);
                }
            }
            
        }

        /// <summary>
        /// Returns an approximate bounding box of the text, centered horizontally on its first point.
        /// </summary>
        /// <returns>Bounding rectangle.</returns>
        [ComVisible(true)]
        public override RectangleF GetBoundingBox()
        {
            // Width estimates each character as one font size wide, centered on mPoints[0].X. For
            // "abc" at x 100 with size 10, this gives left 85, width 30, top at the anchor y and
            // height 10.
            return new RectangleF(mPoints[0].X - mString.Length * mLVDisplayInfo.FontSize / 2f,
                mPoints[0].Y,
                mString.Length * mLVDisplayInfo.FontSize,
                mLVDisplayInfo.FontSize);
        }
       
        /// <summary>
        /// Determines whether the specified point is over this object.
        /// </summary>
        /// <param name="x">X value of the point.</param>
        /// <param name="y">Y value of the point.</param>
        /// <param name="rect">Rectangle.</param>
        /// <param name="zoomFactor">Zoom factor.</param>
        /// <param name="currentX">Current X</param>
        /// <param name="currentY">Current Y</param>
        /// <returns>True if the point is over this object, false otherwise.</returns>
        [ComVisible(true)]
        public override bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor,
										 float currentX, float currentY, Graphics g)
        {
            // Each axis is tested separately, and the point counts as over the text only when both
            // tests pass.
            bool aIsPointOverX = false;
            bool aIsPointOverY = false;
            
            int aLenText = Text.Length;
            GraphicsUnit aUnit = DisplayInfo.FontUnit;
            // Line height is ascent plus descent converted from design units to the font size.
            // With ascent 1536, descent 512 and em height 2048 at size 16, this gives 12 + 4 = 16.
            int aLineSpaceFont = DisplayInfo.FontFamily.GetCellAscent(FontStyle.Regular);
            float aLineHeightTopToBaseline = ((float)DisplayInfo.FontSize * aLineSpaceFont) / (float)DisplayInfo.Font.FontFamily.GetEmHeight(FontStyle.Regular);

            int aDescent = DisplayInfo.FontFamily.GetCellDescent(FontStyle.Regular);
            float aLineHeightBaselineToBottom = ((float)DisplayInfo.FontSize * aDescent) / (float)DisplayInfo.Font.FontFamily.GetEmHeight(FontStyle.Regular);

            float aLineHeight = (float)aLineHeightBaselineToBottom + aLineHeightTopToBaseline;


            // GenericTypographic measures without the padding the default format adds. The 1000
            // layout width makes longer text wrap, but only the measured Width is used below.
            StringFormat aFormat = new StringFormat(StringFormat.GenericTypographic);
            // Without a StringFormat, Draw puts the text's top left at the point.
            StringFormat aAlignment = DisplayInfo.StringFormat ?? new StringFormat();
            
            SizeF aStrSize;

            // Locked as in Draw, so measuring does not overlap another thread's use of the same
            // font.
            lock (DisplayInfo.Font)
            {
                aStrSize = g.MeasureString(Text, DisplayInfo.Font, 1000, aFormat);
            }

            // Both sizes are scaled by zoomFactor to match the screen coordinates of x and y. The
            // height comes from the font metrics, not the measured height, so it covers one line.
            float aStrWidth = aStrSize.Width * zoomFactor;
            float aStrHeight = aLineHeight * zoomFactor;

            // x relative to rect.Left is compared with the anchor (Points[0].X + currentX) *
            // zoomFactor, with both ends inclusive. For anchor x 10, currentX 5, zoom 2 and scaled
            // width 80, the anchor is 30: Near hits 30..110, Far hits -50..30 and Center hits
            // -10..70.
            if ((int)aAlignment.Alignment == (int)StringAlignment.Near)
            {
                if ((x - rect.Left) >= ((Points[0].X + currentX) * zoomFactor) && (x - rect.Left) <=
                    ((Points[0].X + currentX) * zoomFactor) + aStrWidth)
                {
                    aIsPointOverX = true;
                }
            }
            else if ((int)aAlignment.Alignment == (int)StringAlignment.Far)
            {
                if ((x - rect.Left) >= ((Points[0].X + currentX) * zoomFactor) - aStrWidth && (x - rect.Left) <=
                    (Points[0].X + currentX) * zoomFactor)
                {
                    aIsPointOverX = true;
                }

            }
            else if ((x - rect.Left) >= ((Points[0].X + currentX) * zoomFactor) - (aStrWidth / 2) && (x - rect.Left) <=
                ((Points[0].X + currentX) * zoomFactor) + (aStrWidth / 2))
            {
                aIsPointOverX = true;
            }

            // The vertical test mirrors the horizontal one using the line height: Near spans down
            // from the anchor, Far up to it, and Center half each way.
            if ((int)aAlignment.LineAlignment == (int)StringAlignment.Near)
            {
                if ((y - rect.Top) >= ((Points[0].Y + currentY) * zoomFactor) && (y - rect.Top) <=
                    ((Points[0].Y + currentY) * zoomFactor) + aStrHeight)
                {
                    aIsPointOverY = true;
                }
            }
            else if ((int)aAlignment.LineAlignment == (int)StringAlignment.Far)
            {
                if ((y - rect.Top) >= ((Points[0].Y + currentY) * zoomFactor) - aStrHeight && (y - rect.Top) <=
                    (Points[0].Y + currentY) * zoomFactor)
                {
                    aIsPointOverY = true;
                }

            }
            else if ((y - rect.Top) >= ((Points[0].Y + currentY) * zoomFactor) - (aStrHeight / 2) && (y - rect.Top) <=
                ((Points[0].Y + currentY) * zoomFactor) + (aStrHeight / 2))
            {
                aIsPointOverY = true;
            }

            if (aIsPointOverX & aIsPointOverY)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Exports a LVVectorText object to an XmlNode after fully populating its 
        /// attributes.
        /// </summary>
        /// <param name="aXmlDoc">XmlDocument.</param>
        /// <returns>XmlNode.</returns>
        [ComVisible(true)]
        public override XmlNode Export2Xml(XmlDocument aXmlDoc)
        {
            // The shadow flag reflects only whether a shadow object exists. Its offset and color
            // are not written, so loading recreates it with the fixed 0.05 offset and the default
            // shadow color.
            bool aShadow = false;

            if (VectorObject != null)
            {
                aShadow = true;
            }
            // Starts at MIDDLECENTER, so any alignment pair not listed keeps that value. A null
            // StringFormat falls back to new StringFormat(), whose Near/Near defaults export as
            // TOPLEFT.
            string aJustification = "MIDDLECENTER";
            StringFormat aAlignment = DisplayInfo.StringFormat ?? new StringFormat();

            if(aAlignment.LineAlignment == StringAlignment.Near && 
                aAlignment.Alignment == StringAlignment.Near)
            {
                aJustification = "TOPLEFT";
            }
            else if (aAlignment.LineAlignment == StringAlignment.Near && 
                aAlignment.Alignment == StringAlignment.Center)
            {
                aJustification = "TOPCENTER";
            }
            else if (aAlignment.LineAlignment == StringAlignment.Near &&
                aAlignment.Alignment == StringAlignment.Far)
            {
                aJustification = "TOPRIGHT";
            }
            else if (aAlignment.LineAlignment == StringAlignment.Center &&
                aAlignment.Alignment == StringAlignment.Near)
            {
                aJustification = "MIDDLELEFT";
            }
            else if (aAlignment.LineAlignment == StringAlignment.Center &&
                aAlignment.Alignment == StringAlignment.Center)
            {
                aJustification = "MIDDLECENTER";
            }
            else if (aAlignment.LineAlignment == StringAlignment.Center &&
                aAlignment.Alignment == StringAlignment.Far)
            {
                aJustification = "MIDDLERIGHT";
            }
            else if (aAlignment.LineAlignment == StringAlignment.Far &&
                aAlignment.Alignment == StringAlignment.Near)
            {
                aJustification = "BOTTOMLEFT";
            }
            else if (aAlignment.LineAlignment == StringAlignment.Far &&
                aAlignment.Alignment == StringAlignment.Center)
            {
                aJustification = "BOTTOMCENTER";
            }
            else if (aAlignment.LineAlignment == StringAlignment.Far &&
                aAlignment.Alignment == StringAlignment.Far)
            {
                aJustification = "BOTTOMRIGHT";
            }

            // Styles are compared by equality, so a combined style such as Bold with Italic is
            // written as REGULAR. This matches the load side, which reads one style only.
            string aFontStyle = "REGULAR";
            if (this.DisplayInfo.FontStyle == FontStyle.Bold)
            {
                aFontStyle = "BOLD";
            }
            else if (DisplayInfo.FontStyle == FontStyle.Italic)
            {
                aFontStyle = "ITALIC";
            }
            else if (DisplayInfo.FontStyle == FontStyle.Underline)
            {
                aFontStyle = "UNDERLINE";
            }
            else if (this.DisplayInfo.FontStyle == FontStyle.Strikeout)
            {
                aFontStyle = "STRIKEOUT";
            }

            // This undoes the font-size shift applied on load, on a copy so the text stays put.
            PointF[] aPoints = (PointF[])mPoints.Clone();
            aPoints[0] = new PointF(aPoints[0].X, aPoints[0].Y + DisplayInfo.FontSize);
            // The element name is the part of Name before the first underscore, as in names built
            // by the XML constructor. If Name has no underscore, IndexOf returns -1 and Substring
            // throws ArgumentOutOfRangeException. Font family and color names are upper-cased, and
            // DrawingOrder uses the invariant culture so its decimal point is '.'.
            return LVVectorObjects2Xml.CreateTextObjectNode(aXmlDoc, this.Name.Substring(0, this.Name.IndexOf("_")),
                                 this.Id.ToString(), aPoints, this.Text, aJustification, this.DisplayInfo.FontFamily.Name.ToString().ToUpper(), DisplayInfo.FontSize,
                                 this.DisplayInfo.ActiveBrushColor.Name.ToString().ToUpper(),
                                 aFontStyle, aShadow, this.Layer.ToString(), this.DrawingOrder.ToString(CultureInfo.InvariantCulture),
                                 null, TextContainerId, Order.ToString());
        }

    }
}
