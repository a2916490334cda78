/*
 * Builds a filled shape from three parts kept in the inherited parts array: an arc at each end of
 * a bounding box and a rectangle joining them, with the arc diameter equal to the box's shorter
 * side. Each constructor, whether it starts from two points, a rectangle or an XML node, picks the
 * long axis, computes the radius and start angles and creates the parts in the order ellipse,
 * rectangle, ellipse; later code casts by that index order. Changing Width or Height re-runs the
 * same layout on the existing parts through RepositionBanana, which then rebuilds the offset
 * shadow copies if the first part has one. Draw renders each part and then fills its shape, and
 * Export2Xml writes the corners back in the order they were read.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Xml;
using System.Runtime.InteropServices;

namespace RaltaLia.Drawing
{
    /// <summary>
    /// Holds its size in mWidth and mHeight alongside the two corners in mPoints; for positive
    /// sizes the constructors leave mPoints[0] as the minimum corner, and the layout, bounding box
    /// and hit test all measure from it.
    /// </summary>
    internal class LVBanana : LVComposite
    {
        #region Member variables
        /// <summary>
        /// Box extent from mPoints[0].X to mPoints[1].X; compared with mHeight to choose a
        /// horizontal or vertical layout.
        /// </summary>
        private float mWidth;
        private float mHeight;

        /// <summary>
        /// Each arc spans 184 degrees, a half turn plus 2 degrees at each side.
        /// </summary>
        private const float SWEEP_ANGLE = 184;
        /// <summary>
        /// Horizontal layout: the first arc runs from 88 to 272 degrees and the second from 268
        /// around to 92, so the two start angles differ by exactly half a turn.
        /// </summary>
        private const float START_ANGLE_HORIZONTAL_1 = 88;
        private const float START_ANGLE_HORIZONTAL_2 = 268;
        /// <summary>
        /// Vertical layout: 178 to 362 (that is 2) for the first arc and 358 to 542 (182) for the
        /// second; each start is the horizontal one plus 90.
        /// </summary>
        private const float START_ANGLE_VERTICAL_1 = 178;
        private const float START_ANGLE_VERTICAL_2 = 358;
        #endregion

        #region Properties
        [ComVisible(true)]
        public float Width
        {
            [ComVisible(true)]
            get { return mWidth; }
            // Only resizes the parts; mPoints is left as it is, so RepositionBanana lays out from
            // the unchanged corners.
            [ComVisible(true)]
            set { mWidth = value; RepositionBanana(); }
        }
        [ComVisible(true)]
        public float Height
        {
            [ComVisible(true)]
            get { return mHeight; }
            [ComVisible(true)]
            set { mHeight = value; RepositionBanana(); }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Takes the top-left and bottom-right corners; the end point must lie strictly right of
        /// and below the start point or the size check throws.
        /// </summary>
        public LVBanana(PointF paramStartPoint, PointF paramEndPoint, LVDisplayInfo paramDisplayInfo)
        {
            mPoints = new PointF[2] { paramStartPoint, paramEndPoint };
            RectangleF rectangleF = new RectangleF(mPoints[0], new SizeF(mPoints[1].X - mPoints[0].X, mPoints[1].Y - mPoints[0].Y));

            mIsVisible = true;
            mIsFilled = true;
            // Fields are set directly because the Width and Height setters call RepositionBanana,
            // which reads the parts array that is only created further down.
            this.mWidth = rectangleF.Size.Width;
            this.mHeight = rectangleF.Size.Height;

            // Zero or negative extent on either axis is rejected; for example (0,0) to (10,0)
            // throws because the height is 0.
            if (mWidth <= 0 || mHeight <= 0)
            {
                throw new Exception("The given coordinates for the LVBanana object are invalid.");
            }

            mLVVectorObjectArray = new LVVectorObject[3];
            float rayon = 0;
            float startAngle1 = -1;
            float startAngle2 = -1;
            // A strictly wider box lays the parts out horizontally; a square box falls to the
            // vertical branch. Example: (0,0) to (10,4) gives width 10, height 4 and radius 2.
            if (mWidth > mHeight)
            {
                rayon = mHeight / 2;
                startAngle1 = (float)START_ANGLE_HORIZONTAL_1;
                startAngle2 = (float)START_ANGLE_HORIZONTAL_2;
            }
            else
            {
                rayon = mWidth / 2;
                startAngle1 = (float)START_ANGLE_VERTICAL_1;
                startAngle2 = (float)START_ANGLE_VERTICAL_2;
            }
            // The first arc's bounding square, 2 * radius on each side, is anchored at the start
            // corner; (0,0)-(4,4) in the example.
            mLVVectorObjectArray.SetValue(new LVEllipse(mPoints[0], new PointF(mPoints[0].X + (rayon * 2), mPoints[0].Y + (rayon * 2)), paramDisplayInfo, startAngle1, (float)SWEEP_ANGLE, true), 0);

            if (mWidth > mHeight)
            {
                // Horizontal: the rectangle is inset by the radius at both ends, so for
                // (0,0)-(10,4) it covers (2,0)-(8,4).
                mLVVectorObjectArray.SetValue(new LVRectangle(new PointF(mPoints[0].X + rayon, mPoints[0].Y), new PointF(mPoints[1].X - rayon, mPoints[1].Y), paramDisplayInfo, true), 1);
            }
            else
            {
                // Vertical: inset at top and bottom instead; a square box such as (0,0)-(6,6) gets
                // radius 3 and a rectangle of zero height, (0,3)-(6,3).
                mLVVectorObjectArray.SetValue(new LVRectangle(new PointF(mPoints[0].X, mPoints[0].Y + rayon), new PointF(mPoints[1].X, mPoints[1].Y - rayon), paramDisplayInfo, true), 1);
            }
                // The second arc's square is anchored at the end corner, (6,0)-(10,4) in the
                // horizontal example.
                mLVVectorObjectArray.SetValue(new LVEllipse(new PointF(mPoints[1].X - (rayon * 2), mPoints[1].Y - (rayon * 2)), mPoints[1], paramDisplayInfo, startAngle2, (float)SWEEP_ANGLE, true), 2);

            mIsEnabled = true;
        }
        /// <summary>
        /// Same layout as the constructor above, with each of the three parts also given the shadow
        /// flag.
        /// </summary>
        public LVBanana(PointF paramStartPoint, PointF paramEndPoint, LVDisplayInfo paramDisplayInfo, bool paramIsShadowed)
        {
            mPoints = new PointF[2] { paramStartPoint, paramEndPoint };
            RectangleF rectangleF = new RectangleF(mPoints[0], new SizeF(mPoints[1].X - mPoints[0].X, mPoints[1].Y - mPoints[0].Y));

            mIsVisible = true;
            mIsFilled = true;
            this.mWidth = rectangleF.Size.Width;
            this.mHeight = rectangleF.Size.Height;

            if (mWidth <= 0 || mHeight <= 0)
            {
                throw new Exception("The given coordinates for the LVBanana object are invalid.");
            }

            mLVVectorObjectArray = new LVVectorObject[3];
            float rayon = 0;
            float startAngle1 = -1;
            float startAngle2 = -1;
            if (mWidth > mHeight)
            {
                rayon = mHeight / 2;
                startAngle1 = (float)START_ANGLE_HORIZONTAL_1;
                startAngle2 = (float)START_ANGLE_HORIZONTAL_2;
            }
            else
            {
                rayon = mWidth / 2;
                startAngle1 = (float)START_ANGLE_VERTICAL_1;
                startAngle2 = (float)START_ANGLE_VERTICAL_2;
            }
            mLVVectorObjectArray.SetValue(new LVEllipse(mPoints[0], new PointF(mPoints[0].X + (rayon * 2), mPoints[0].Y + (rayon * 2)), paramDisplayInfo, startAngle1, (float)SWEEP_ANGLE, true, paramIsShadowed), 0);

            if (mWidth > mHeight)
            {
                mLVVectorObjectArray.SetValue(new LVRectangle(new PointF(mPoints[0].X + rayon, mPoints[0].Y), new PointF(mPoints[1].X - rayon, mPoints[1].Y), paramDisplayInfo, true, paramIsShadowed), 1);
            }
            else
            {
                mLVVectorObjectArray.SetValue(new LVRectangle(new PointF(mPoints[0].X, mPoints[0].Y + rayon), new PointF(mPoints[1].X, mPoints[1].Y - rayon), paramDisplayInfo, true, paramIsShadowed), 1);
            }
            mLVVectorObjectArray.SetValue(new LVEllipse(new PointF(mPoints[1].X - (rayon * 2), mPoints[1].Y - (rayon * 2)), mPoints[1], paramDisplayInfo, startAngle2, (float)SWEEP_ANGLE, true, paramIsShadowed), 2);

            mIsEnabled = true;
        }
        /// <summary>
        /// Builds mPoints from the rectangle's location and size; the size is taken as given, with
        /// no check that width and height are positive.
        /// </summary>
        public LVBanana(RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo)
        {
            mIsVisible = true;
            mIsFilled = true;
            this.mWidth = paramRectangleF.Size.Width;
            this.mHeight = paramRectangleF.Size.Height;
            this.mPoints = new PointF[2] { new PointF(paramRectangleF.Location.X, paramRectangleF.Location.Y), new PointF(paramRectangleF.Location.X + mWidth, paramRectangleF.Location.Y + mHeight) };
            mLVVectorObjectArray = new LVVectorObject[3];
            float rayon = 0;
            float startAngle1 = -1;
            float startAngle2 = -1;
            if (mWidth > mHeight)
            {
                rayon = mHeight / 2;
                startAngle1 = (float)START_ANGLE_HORIZONTAL_1;
                startAngle2 = (float)START_ANGLE_HORIZONTAL_2;
            }
            else
            {
                rayon = mWidth / 2;
                startAngle1 = (float)START_ANGLE_VERTICAL_1;
                startAngle2 = (float)START_ANGLE_VERTICAL_2;
            }
            mLVVectorObjectArray.SetValue(new LVEllipse(mPoints[0], new PointF(mPoints[0].X + (rayon * 2), mPoints[0].Y + (rayon * 2)), paramDisplayInfo, startAngle1, (float)SWEEP_ANGLE, true), 0);

            if (mWidth > mHeight)
            {
                mLVVectorObjectArray.SetValue(new LVRectangle(new PointF(mPoints[0].X + rayon, mPoints[0].Y), new PointF(mPoints[1].X - rayon, mPoints[1].Y), paramDisplayInfo, true), 1);
            }
            else
            {
                mLVVectorObjectArray.SetValue(new LVRectangle(new PointF(mPoints[0].X, mPoints[0].Y + rayon), new PointF(mPoints[1].X, mPoints[1].Y - rayon), paramDisplayInfo, true), 1);
            }
            mLVVectorObjectArray.SetValue(new LVEllipse(new PointF(mPoints[1].X - (rayon * 2), mPoints[1].Y - (rayon * 2)), mPoints[1], paramDisplayInfo, startAngle2, (float)SWEEP_ANGLE, true), 2);

            mIsEnabled = true;
        }
        /// <summary>
        /// Rectangle form with the shadow flag passed on to all three parts.
        /// </summary>
        public LVBanana(RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo, bool paramIsShadowed)
        {
            mIsVisible = true;
            mIsFilled = true;
            this.mWidth = paramRectangleF.Size.Width;
            this.mHeight = paramRectangleF.Size.Height;
            this.mPoints = new PointF[2] { new PointF(paramRectangleF.Location.X, paramRectangleF.Location.Y), new PointF(paramRectangleF.Location.X + mWidth, paramRectangleF.Location.Y + mHeight) };
            mLVVectorObjectArray = new LVVectorObject[3];
            float rayon = 0;
            float startAngle1 = -1;
            float startAngle2 = -1;
            if (mWidth > mHeight)
            {
                rayon = mHeight / 2;
                startAngle1 = (float)START_ANGLE_HORIZONTAL_1;
                startAngle2 = (float)START_ANGLE_HORIZONTAL_2;
            }
            else
            {
                rayon = mWidth / 2;
                startAngle1 = (float)START_ANGLE_VERTICAL_1;
                startAngle2 = (float)START_ANGLE_VERTICAL_2;
            }
            mLVVectorObjectArray.SetValue(new LVEllipse(mPoints[0], new PointF(mPoints[0].X + (rayon * 2), mPoints[0].Y + (rayon * 2)), paramDisplayInfo, startAngle1, (float)SWEEP_ANGLE, true, paramIsShadowed), 0);

            if (mWidth > mHeight)
            {
                mLVVectorObjectArray.SetValue(new LVRectangle(new PointF(mPoints[0].X + rayon, mPoints[0].Y), new PointF(mPoints[1].X - rayon, mPoints[1].Y), paramDisplayInfo, true, paramIsShadowed), 1);
            }
            else
            {
                mLVVectorObjectArray.SetValue(new LVRectangle(new PointF(mPoints[0].X, mPoints[0].Y + rayon), new PointF(mPoints[1].X, mPoints[1].Y - rayon), paramDisplayInfo, true, paramIsShadowed), 1);
            }
            mLVVectorObjectArray.SetValue(new LVEllipse(new PointF(mPoints[1].X - (rayon * 2), mPoints[1].Y - (rayon * 2)), mPoints[1], paramDisplayInfo, startAngle2, (float)SWEEP_ANGLE, true, paramIsShadowed), 2);

            mIsEnabled = true;
        }
        /// <summary>
        /// Reads a shape element: an optional id attribute, Coordinate children carrying x, y and
        /// an order number n, plus style children; children with other names are skipped.
        /// </summary>
        public LVBanana(XmlNode paramXmlNode)
        {
            // Get decimal separator as point
            CultureInfo providerEN = new CultureInfo("en-US", false);
            // The culture is a new instance built without user overrides, so its number format can
            // be changed here and is unaffected by local settings.
            NumberFormatInfo nfi = providerEN.NumberFormat;
            nfi.NumberDecimalSeparator = ".";
            // Set the object to visible
            mIsVisible = true;
            // The two lists are parallel: index k in arrListX and arrListN always refers to the
            // same Coordinate element, and the sort below swaps both together.
            ArrayList arrListX = new ArrayList();
            ArrayList arrListN = new ArrayList();
            String lineStyle = ""; //Valid values : NONE, SOLID, DOTTED
            String penColor = "";
            float penWidth = 0;
            String brushColor = "";
            String penBrushStyle = "";
            string objectStyle = "";
            bool isShadowed = false;
            // Only the first attribute is checked, so an id listed after other attributes is not
            // read and mId and mName are not set here.
            if (paramXmlNode.Attributes[0].Name == "id") // Check if we have an ID
            {
                this.mId = Convert.ToInt32(paramXmlNode.Attributes["id"].Value);
                this.mName = paramXmlNode.Name + "_" + paramXmlNode.Attributes["id"].Value;
            }
            // Fetch the info hold by XML object
            for (int i = 0; i < paramXmlNode.ChildNodes.Count; i++)
            {
                // Each coordinate's y is stored negated, and each point and its order number are
                // inserted at the front of their lists.
                if (paramXmlNode.ChildNodes[i].Name == "Coordinate")
                {
                    // Get the point and its order
                    arrListX.Insert(0, new PointF((float)Single.Parse(paramXmlNode.ChildNodes[i].Attributes["x"].Value, nfi), -Single.Parse(paramXmlNode.ChildNodes[i].Attributes["y"].Value, nfi)));
                    arrListN.Insert(0, int.Parse(paramXmlNode.ChildNodes[i].Attributes["n"].Value));
                }
                else if (paramXmlNode.ChildNodes[i].Name == "LineStyle")
                {
                    lineStyle = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
                }
                else if (paramXmlNode.ChildNodes[i].Name == "ObjectStyle")
                {
                    objectStyle = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
                }
                else if (paramXmlNode.ChildNodes[i].Name == "Pen")
                {
                    penColor = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
                    penWidth = Single.Parse(paramXmlNode.ChildNodes[i].Attributes["width"].Value, nfi);
                }
                else if (paramXmlNode.ChildNodes[i].Name == "Brush")
                {
                    brushColor = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
                    penBrushStyle = paramXmlNode.ChildNodes[i].Attributes["brushType"].Value;

                }
                else if (paramXmlNode.ChildNodes[i].Name == "IsShadowed")
                {
                    // Only the exact uppercase text TRUE turns the shadow on; any other value
                    // leaves it off.
                    if (paramXmlNode.ChildNodes[i].Attributes["value"].Value == "TRUE")
                    {
                        isShadowed = true;
                    }
                }
                else if (paramXmlNode.ChildNodes[i].Name == "Layer")
                {
                    this.Layer = int.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value);
                }
                else if (paramXmlNode.ChildNodes[i].Name == "DrawingOrder")
                {
                    // Parsed with the point-separator format, which matches the invariant culture
                    // Export2Xml writes it with.
                    this.DrawingOrder = Single.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value, nfi);
                }
            }
            // Sort the coordinates before affecting them
            // Bubble Sort
            for (int i = 0; i < arrListX.Count; i++)
            {
                // Comparing every pair (i, j) over the whole range and swapping when n[i] < n[j]
                // leaves both lists in ascending n order; for example n values 2,1 become 1,2 with
                // their points moved along.
                for (int j = 0; j < arrListX.Count; j++)
                {
                    if ((int)arrListN[i] < (int)arrListN[j])
                    {
                        PointF tempX = (PointF)arrListX[i];
                        arrListX[i] = arrListX[j];
                        arrListX[j] = tempX;

                        int tempN = (int)arrListN[i];
                        arrListN[i] = arrListN[j];
                        arrListN[j] = tempN;
                    }
                }
            }
            // Checking and reversing coordinates
            mPoints = new PointF[arrListX.Count];
            // At least two coordinates are needed, since the corner checks below read mPoints[1].
            for (int i = 0; i < arrListX.Count; i++)
            {
                mPoints.SetValue(((PointF)arrListX[i]), i);
            }

            // Puts the smaller X first and records the swap so Export2Xml can write the corners in
            // their loaded order; x values 10 and 2 become 2 and 10 with XIsModified set.
            if (mPoints[0].X > mPoints[1].X)
            {
                float tempPts = mPoints[0].X;
                mPoints[0].X = mPoints[1].X;
                mPoints[1].X = tempPts;
                XIsModified = true;
            }
            // Same normalisation for Y, tracked by its own flag, so each axis may be swapped
            // independently.
            if (mPoints[0].Y > mPoints[1].Y)
            {
                float tempPts = mPoints[0].Y;
                mPoints[0].Y = mPoints[1].Y;
                mPoints[1].Y = tempPts;
                YIsModified = true;
            }

            // No positivity check is made on this path; equal coordinates give a zero size.
            mWidth = ((PointF)mPoints.GetValue(1)).X - ((PointF)mPoints.GetValue(0)).X;
            mHeight = ((PointF)mPoints.GetValue(1)).Y - ((PointF)mPoints.GetValue(0)).Y;

            ColorConverter colorConverter = new ColorConverter();

            Color penC;
            // A string that parses as hexadecimal is used as a packed ARGB value, so FF0000FF
            // gives alpha 255 and blue 255; anything else goes to the color converter, which
            // accepts color names.
            if (Int32.TryParse(penColor, System.Globalization.NumberStyles.AllowHexSpecifier, null, out int temp))
            {
                penC = Color.FromArgb(Convert.ToInt32(penColor, 16));
            }
            else
            {
                penC = (Color)(colorConverter.ConvertFromString(penColor));
            }
            Color brushC;
            if (Int32.TryParse(brushColor, System.Globalization.NumberStyles.AllowHexSpecifier, null, out temp))
            {
                brushC = Color.FromArgb(Convert.ToInt32(brushColor, 16));
            }
            else
            {
                brushC = (Color)(colorConverter.ConvertFromString(brushColor));
            }
            // Assign objects variables according to their style
            if (objectStyle == "FULL")
            {
                // With no line the display info only fills with the brush color and the pen color
                // is kept in BorderColor; otherwise both pen and brush are set, with the parsed
                // width.
                mIsFilled = true;
                if (lineStyle == "NONE") // PenStyle = None 
                {
                    mLVDisplayInfo = new LVDisplayInfo(brushC, LVDisplayInfo.ColorMode.Fill);
                    BorderColor = penC;
                }
                else // PenStyle = Solid or Dotted
                {
                    mLVDisplayInfo = new LVDisplayInfo(penC, brushC);
                    mLVDisplayInfo.PenWidth = penWidth;
                }
            }
            else if (objectStyle == "EMPTY")
            {
                // Outline style: with a line the brush is transparent, and with no line as well
                // both colors are transparent and the shape is hidden.
                mIsFilled = false;
                if (lineStyle == "NONE") // PenStyle = None = No visible object whatsoever
                {
                    mLVDisplayInfo = new LVDisplayInfo(Color.Transparent, Color.Transparent);
                    mIsVisible = false;
                }
                else // PenStyle = Solid or Dotted
                {
                    mLVDisplayInfo = new LVDisplayInfo(penC, Color.Transparent);
                    mLVDisplayInfo.PenWidth = penWidth;
                }
                FillColor = brushC; // Keep the brush color as the fill color
            }
            // Set the dash-style
            if (lineStyle == "DOTTED")
            {
                // A dotted line also replaces the width read from the Pen element with 0.01.
                mLVDisplayInfo.PenDashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                mLVDisplayInfo.PenWidth = 0.01f;
            }

            mLVVectorObjectArray = new LVVectorObject[3];
            float rayon = 0;
            float startAngle1 = -1;
            float startAngle2 = -1;
            if (mWidth > mHeight)
            {
                rayon = mHeight / 2;
                startAngle1 = (float)START_ANGLE_HORIZONTAL_1;
                startAngle2 = (float)START_ANGLE_HORIZONTAL_2;
            }
            else
            {
                rayon = mWidth / 2;
                startAngle1 = (float)START_ANGLE_VERTICAL_1;
                startAngle2 = (float)START_ANGLE_VERTICAL_2;
            }
            // The layout matches the other constructors, with the display info and shadow flag
            // taken from the XML.
            mLVVectorObjectArray.SetValue(new LVEllipse(mPoints[0], new PointF(mPoints[0].X + (rayon * 2), mPoints[0].Y + (rayon * 2)), mLVDisplayInfo, startAngle1, (float)SWEEP_ANGLE, true, isShadowed), 0);

            if (mWidth > mHeight)
            {
                mLVVectorObjectArray.SetValue(new LVRectangle(new PointF(mPoints[0].X + rayon, mPoints[0].Y), new PointF(mPoints[1].X - rayon, mPoints[1].Y), mLVDisplayInfo, true, isShadowed), 1);
            }
            else
            {
                mLVVectorObjectArray.SetValue(new LVRectangle(new PointF(mPoints[0].X, mPoints[0].Y + rayon), new PointF(mPoints[1].X, mPoints[1].Y - rayon), mLVDisplayInfo, true, isShadowed), 1);
            }
            mLVVectorObjectArray.SetValue(new LVEllipse(new PointF(mPoints[1].X - (rayon * 2), mPoints[1].Y - (rayon * 2)), mPoints[1], mLVDisplayInfo, startAngle2, (float)SWEEP_ANGLE, true, isShadowed), 2);

            mIsEnabled = true;
            // Hiding is passed down to each part so the parts' own IsVisible agrees with the
            // shape's.
            if (mIsVisible == false)
            {
                for (int i = 0; i < mLVVectorObjectArray.Length; i++)
                {
                    mLVVectorObjectArray[i].IsVisible = false;
                }
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Recomputes radius and angles from the current Width and Height and writes them into the
        /// existing parts in place, anchored at Points[0] for the first arc and Points[1] for the
        /// second; the parts must exist in the order ellipse, rectangle, ellipse or the casts throw
        /// InvalidCastException.
        /// </summary>
        [ComVisible(true)]
        public void RepositionBanana()
        {
            float rayon = 0;
            float startAngle1 = -1;
            float startAngle2 = -1;
            // Example: Width 10, Height 4 with corners (0,0)-(10,4) gives radius 2, a rectangle at
            // (2,0)-(8,4) sized 6 by 4, and two arcs sized 4 by 4.
            if (Width > Height)
            {
                rayon = Height / 2;
                startAngle1 = START_ANGLE_HORIZONTAL_1;
                startAngle2 = START_ANGLE_HORIZONTAL_2;
            }
            else
            {
                rayon = Width / 2;
                startAngle1 = START_ANGLE_VERTICAL_1;
                startAngle2 = START_ANGLE_VERTICAL_2;
            }
            // Recad ellipse 1
            ((LVEllipse)VectorObjectArray.GetValue(0)).Points[0] = this.Points[0];
            ((LVEllipse)VectorObjectArray.GetValue(0)).Points[1] = new PointF(Points[0].X + (rayon * 2), Points[0].Y + (rayon * 2));
            ((LVEllipse)VectorObjectArray.GetValue(0)).StartAngle = startAngle1;
            ((LVEllipse)VectorObjectArray.GetValue(0)).Width = rayon * 2;
            ((LVEllipse)VectorObjectArray.GetValue(0)).Height = rayon * 2;
            // Recad rectangle
            if (Width > Height)
            {
                ((LVRectangle)VectorObjectArray.GetValue(1)).Points[0] = new PointF(Points[0].X + rayon, Points[0].Y);
                ((LVRectangle)VectorObjectArray.GetValue(1)).Points[1] = new PointF(Points[1].X - rayon, Points[1].Y);
                ((LVRectangle)VectorObjectArray.GetValue(1)).Width = Width - rayon * 2;
                ((LVRectangle)VectorObjectArray.GetValue(1)).Height = Height;
            }
            else
            {
                ((LVRectangle)VectorObjectArray.GetValue(1)).Points[0] = new PointF(Points[0].X, Points[0].Y + rayon);
                ((LVRectangle)VectorObjectArray.GetValue(1)).Points[1] = new PointF(Points[1].X, Points[1].Y - rayon);
                ((LVRectangle)VectorObjectArray.GetValue(1)).Width = Width;
                ((LVRectangle)VectorObjectArray.GetValue(1)).Height = Height - rayon * 2;
            }
            // Ellipse 2
            ((LVEllipse)VectorObjectArray.GetValue(2)).Points[0] = new PointF(Points[1].X - (rayon * 2), Points[1].Y - (rayon * 2));
            ((LVEllipse)VectorObjectArray.GetValue(2)).Points[1] = this.Points[1];
            ((LVEllipse)VectorObjectArray.GetValue(2)).StartAngle = startAngle2;
            ((LVEllipse)VectorObjectArray.GetValue(2)).Width = rayon * 2;
            ((LVEllipse)VectorObjectArray.GetValue(2)).Height = rayon * 2;
            
            // A shadow exists only when the first part has a child object; it is rebuilt after the
            // parts move because it is copied from their new points.
            if (((LVVectorObject)VectorObjectArray.GetValue(0)).VectorObject != null)
            {
                RepositionShadow();
            }
        }
        /// <summary>
        /// Replaces each part's child object with a copy shifted by 0.05 on both axes and colored
        /// with the default shadow color; it reads the parts' current points, so it must run after
        /// they are laid out.
        /// </summary>
        [ComVisible(true)]
        public void RepositionShadow()
        {
            float startAngle1 = -1;
            float startAngle2 = -1;
            if (Width > Height)
            {
                startAngle1 = START_ANGLE_HORIZONTAL_1;
                startAngle2 = START_ANGLE_HORIZONTAL_2;
            }
            else
            {
                startAngle1 = START_ANGLE_VERTICAL_1;
                startAngle2 = START_ANGLE_VERTICAL_2;
            }
            // PointF is a struct, so the array holds copies and the offsets below leave the parts'
            // own points untouched; (0,0) becomes (0.05,0.05).
            PointF[] ptsTemp = { ((LVEllipse)VectorObjectArray.GetValue(0)).Points[0], ((LVEllipse)VectorObjectArray.GetValue(0)).Points[1] };
            for (int j = 0; j < ptsTemp.Length; j++)
            {
                ptsTemp[j].X += 0.05f;
                ptsTemp[j].Y += 0.05f;
            }
            // The shadow colors are set on the result of Clone, not on DisplayInfo itself; the
            // shadow parts use the constructor forms without a shadow flag and take IsFilled from
            // the shape.
            LVDisplayInfo shadowDisplayInfo = (LVDisplayInfo)DisplayInfo.Clone();
            shadowDisplayInfo.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
            shadowDisplayInfo.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
            ((LVEllipse)VectorObjectArray.GetValue(0)).VectorObject = new LVEllipse(ptsTemp[0], ptsTemp[1], shadowDisplayInfo, startAngle1, (float)SWEEP_ANGLE, IsFilled);
            ptsTemp = new PointF[2] { ((LVRectangle)VectorObjectArray.GetValue(1)).Points[0], ((LVRectangle)VectorObjectArray.GetValue(1)).Points[1] };
            for (int j = 0; j < ptsTemp.Length; j++)
            {
                ptsTemp[j].X += 0.05f;
                ptsTemp[j].Y += 0.05f;
            }
            ((LVRectangle)VectorObjectArray.GetValue(1)).VectorObject = new LVRectangle(ptsTemp[0], ptsTemp[1], shadowDisplayInfo, IsFilled);
            ptsTemp = new PointF[2] { ((LVEllipse)VectorObjectArray.GetValue(2)).Points[0], ((LVEllipse)VectorObjectArray.GetValue(2)).Points[1] };
            for (int j = 0; j < ptsTemp.Length; j++)
            {
                ptsTemp[j].X += 0.05f;
                ptsTemp[j].Y += 0.05f;
            }
            ((LVEllipse)VectorObjectArray.GetValue(2)).VectorObject = new LVEllipse(ptsTemp[0], ptsTemp[1], shadowDisplayInfo, startAngle2, (float)SWEEP_ANGLE, IsFilled);
        }
        /// <summary>
        /// Does nothing when hidden; otherwise calls each part's own Draw, then fills each part's
        /// full box straight on the engine's Graphics with that part's brush.
        /// </summary>
        [ComVisible(true)]
        public override void Draw(IDrawingEngine paramDrawingEngine)
        {
            if (mIsVisible)
            {
                Graphics g = paramDrawingEngine.GetGraphics();
                for (int i = 0; i < mLVVectorObjectArray.Length; i++)
                {
                    ((LVVectorObject)mLVVectorObjectArray.GetValue(i)).Draw(paramDrawingEngine);
                }
                for (int i = 0; i < mLVVectorObjectArray.Length; i++)
                {
                    // Part type is matched by exact class name, so a part of any other class,
                    // including a subclass, gets no extra fill.
                    if (mLVVectorObjectArray.GetValue(i).GetType().Name == "LVEllipse")
                    {
                        // Locking on the brush serializes its use with any other code that locks
                        // on the same object, as GDI+ objects do not support concurrent use.
                        lock (((LVEllipse)mLVVectorObjectArray.GetValue(i)).DisplayInfo.Brush)
                        {
                            // FillEllipse fills the whole ellipse in the part's box, not only the
                            // arc set by its start and sweep angles.
                            g.FillEllipse((Brush)((LVEllipse)mLVVectorObjectArray.GetValue(i)).DisplayInfo.Brush,
                            ((LVEllipse)mLVVectorObjectArray.GetValue(i)).Points[0].X,
                            ((LVEllipse)mLVVectorObjectArray.GetValue(i)).Points[0].Y,
                            ((LVEllipse)mLVVectorObjectArray.GetValue(i)).Width,
                            ((LVEllipse)mLVVectorObjectArray.GetValue(i)).Height);
                        }
                                
                    }
                    else if (mLVVectorObjectArray.GetValue(i).GetType().Name == "LVRectangle")
                    {
                        lock (((LVRectangle)mLVVectorObjectArray.GetValue(i)).DisplayInfo.Brush)
                        {
                            g.FillRectangle((Brush)((LVRectangle)mLVVectorObjectArray.GetValue(i)).DisplayInfo.Brush,
                            ((LVRectangle)mLVVectorObjectArray.GetValue(i)).Points[0].X,
                            ((LVRectangle)mLVVectorObjectArray.GetValue(i)).Points[0].Y,
                            ((LVRectangle)mLVVectorObjectArray.GetValue(i)).Width,
                            ((LVRectangle)mLVVectorObjectArray.GetValue(i)).Height);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Relies on mPoints[0] being the minimum corner, as the constructors leave it for positive
        /// sizes.
        /// </summary>
        [ComVisible(true)]
        public override RectangleF GetBoundingBox()
        {
            return new RectangleF(mPoints[0].X, mPoints[0].Y, mWidth, mHeight);
        }
        /// <summary>
        /// Tests against the bounding box only, so points in the corners outside the arcs also
        /// count. The mouse position is made relative to rect, and the box is panned by currentX
        /// and currentY, then scaled by zoomFactor, edges inclusive. Example: mPoints[0] at (10,5),
        /// size 20 by 10, no pan and zoom 2 accept x - rect.Left from 20 to 60 and y - rect.Top
        /// from 10 to 30.
        /// </summary>
        [ComVisible(true)]
        public override bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor, float currentX, float currentY, Graphics g)
        {
            if (x - rect.Left >= ((mPoints[0].X + currentX) * zoomFactor) && x - rect.Left <= (((mPoints[0].X + currentX) + mWidth) * zoomFactor) &&
                    y - rect.Top >= ((mPoints[0].Y + currentY) * zoomFactor) && y - rect.Top <= (((mPoints[0].Y + currentY) + mHeight) * zoomFactor))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Rebuilds the XML node from the current state: pen style from the display info, shadow
        /// presence from the parts, fill style from IsFilled, and the corners restored to the order
        /// they were loaded in.
        /// </summary>
        [ComVisible(true)]
        public override XmlNode Export2Xml(XmlDocument aXmlDoc)
        {
            //Determine pen style
            string pen_style = "";
            // No pen means NONE; a solid dash style is SOLID, and any other dash style is written
            // as DOTTED.
            if (DisplayInfo.Pen == null)
            {
                pen_style = "NONE";
            }
            else if (DisplayInfo.PenDashStyle == System.Drawing.Drawing2D.DashStyle.Solid)
            {
                pen_style = "SOLID";
            }
            else
            {
                pen_style = "DOTTED";
            }

            // Determine if a shadow exists
            bool shadowExists = false;
            // The loop stops at the first part that has a child object, since one is enough to set
            // the shadow flag.
            for (int i = 0; i < VectorObjectArray.Length && shadowExists == false; i++)
            {
                if (((LVVectorObject)VectorObjectArray.GetValue(i)).VectorObject != null)
                {
                    shadowExists = true;
                }
            }

            String objectStyle = "EMPTY";
            if (IsFilled)
            {
                objectStyle = "FULL";
            }
            // Points are copied so undoing the load-time swaps below changes only the exported
            // values, not mPoints.
            PointF[] tempPts= new PointF[this.mPoints.Length];
            for (int i = 0; i < tempPts.Length; i++)
            {
                tempPts.SetValue(new PointF(((PointF)this.mPoints.GetValue(i)).X, ((PointF)this.mPoints.GetValue(i)).Y), i);
            }
            // Reverses the X swap made by the XML constructor: loaded x values 10 and 2, stored as
            // 2 and 10, are written as 10 and 2 again.
            if (XIsModified)
            {
                float tempPts0 = tempPts[0].X;
                tempPts[0].X = tempPts[1].X;
                tempPts[1].X = tempPts0;
            }
            if (YIsModified)
            {
                var tempPts1 = tempPts[0].Y;
                tempPts[0].Y = tempPts[1].Y;
                tempPts[1].Y = tempPts1;
            }

            // The element name is the part of Name before the first underscore, as the XML
            // constructor builds Name as node name, underscore, id; a Name without an underscore
            // makes Substring throw ArgumentOutOfRangeException.
            return LVVectorObjects2Xml.CreateVariousObjectNode(aXmlDoc,
                Name.Substring(0, Name.IndexOf("_")),
                Id.ToString(),
                tempPts,
                pen_style,
                DisplayInfo.PenWidth,
                objectStyle,
                DisplayInfo.PenColor.Name.ToString().ToUpper(), // Return the hex value if its set to FromRgb()
                FillColor.Name.ToString().ToUpper(), // Return the hex value if its set to FromRgb()
                "SOLID",
                shadowExists,
                Layer.ToString(),
                DrawingOrder.ToString(CultureInfo.InvariantCulture));
        }
        #endregion
    }
}
