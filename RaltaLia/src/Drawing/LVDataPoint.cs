/*
 * Models a rectangular box defined by two corners, drawn with its top third in the display brush,
 * its lower two-thirds in white, two horizontal rules at one and two thirds of its height and a
 * vertical rule down the middle of the lower part. A shadowed box owns a second LVDataPoint,
 * offset by 0.05 in both axes and coloured with the default shadow colour, which Draw paints
 * before the box itself. The XML constructor sorts the coordinates by their "n" attribute and
 * reorders the first two corners so point 0 is the top-left one. It records each swap in
 * XIsModified or YIsModified so that Export2Xml can write the corners back in their loaded order.
 * IsPointOver hit-tests a pixel against the corners after panning and zooming.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Xml;
namespace RaltaLia.Drawing
{
    internal class LVDataPoint : LVVectorObject
    {
        /// <summary>
        /// The point and rectangle constructors do not reorder corners, so an end point left of or
        /// above the start gives a negative size here; only the XML constructor normalizes the
        /// corners first.
        /// </summary>
        float mWidth;
        float mHeight;

        int mDP;

        [ComVisible(true)]
        public float Width
        {
            [ComVisible(true)]
            get
            {
                return mWidth;
            }
            [ComVisible(true)]
            set
            {
                // Copies the new width to the shadow object so both boxes keep the same size; the
                // shadow's position is left unchanged.
                mWidth = value;
                if (VectorObject != null)
                    ((LVDataPoint)VectorObject).Width = mWidth;
            }
        }

        [ComVisible(true)]
        public float Height
        {
            [ComVisible(true)]
            get
            {
                return mHeight;
            }
            [ComVisible(true)]
            set
            {
                mHeight = value;
                // Keeps the shadow's height equal to this box's height, as the Width setter does
                // for width.
                if (VectorObject != null)
                    ((LVDataPoint)VectorObject).Height = mHeight;
            }
        }

        [ComVisible(true)]
        public int DP
        {
            [ComVisible(true)]
            get
            {
                return mDP;
            }
            [ComVisible(true)]
            set
            {
                mDP = value;
            }
        }

        [ComVisible(true)]
        public override void Draw(IDrawingEngine paramDrawingEngine)
        {
            // Invisible boxes paint nothing, and neither does their shadow, since it is only drawn
            // from inside this branch.
            if (mIsVisible)
            {
                Graphics g = paramDrawingEngine.GetGraphics();

                // Holds the display-info lock for the whole paint, so another thread locking the
                // same object cannot change pen or brush partway through.
                lock (mLVDisplayInfo)
                {
                    // Rule positions: with mHeight 9 and mWidth 4, the horizontal rules sit 3 and
                    // 6 units below the top edge and the vertical rule sits 2 units from the left
                    // edge.
                    float mHeight_temp = (float)mHeight / 3;
                    float mHeight_temp2 = 2 * (float)mHeight / 3;
                    float mWidth_temp = (float)mWidth / 2;

                    // The shadow is painted before the box so the box covers it and only the 0.05
                    // offset strip shows along the right and bottom edges.
                    if (mLVVectorObject != null)
                    {
                        if (mLVDisplayInfo.Pen != null)
                        {
                            lock (mLVVectorObject.DisplayInfo.Pen)
                            {
                                g.DrawRectangle(mLVVectorObject.DisplayInfo.Pen, mLVVectorObject.Points[0].X, mLVVectorObject.Points[0].Y, ((LVDataPoint)mLVVectorObject).mWidth, ((LVDataPoint)mLVVectorObject).mHeight);
                            }
                        }
                    }

                    if (mIsFilled)
                    {
                        // Although every constructor builds its shadow as filled, the shadow is
                        // filled only when this box's own mIsFilled is set.
                        if (mLVVectorObject != null)
                        {
                            lock (mLVVectorObject.DisplayInfo.Brush)
                            {
                                g.FillRectangle(mLVVectorObject.DisplayInfo.Brush, mLVVectorObject.Points[0].X, mLVVectorObject.Points[0].Y, ((LVDataPoint)mLVVectorObject).mWidth, ((LVDataPoint)mLVVectorObject).mHeight);

                            }
                        }
                        lock (mLVDisplayInfo.Brush)
                        {
                            // Only the top third takes the display brush; the band below is
                            // painted white in the next step.
                            g.FillRectangle(mLVDisplayInfo.Brush, mPoints[0].X, mPoints[0].Y, mWidth, mHeight_temp);
                        }

                    }

                    if (mIsFilled)
                    {
                        // A new white brush is created and disposed on each call; its band starts
                        // at one third of the height and is two thirds tall, so it ends exactly at
                        // the bottom edge.
                        Brush mBrush_temp = new SolidBrush(Color.White);
                        g.FillRectangle(mBrush_temp, mPoints[0].X, mPoints[0].Y + mHeight_temp, mWidth, mHeight_temp2);
                        mBrush_temp.Dispose();
                    }

                    if (mLVDisplayInfo.Pen != null)
                    {
                        lock (mLVDisplayInfo.Pen)
                        {
                            // The outline and rules come last so they lie on top of both fills;
                            // the vertical rule starts at the first horizontal rule, which leaves
                            // the top band undivided.
                            g.DrawRectangle(mLVDisplayInfo.Pen, mPoints[0].X, mPoints[0].Y, mWidth, mHeight);
                            g.DrawLine(mLVDisplayInfo.Pen, mPoints[0].X, mPoints[0].Y + mHeight_temp, mPoints[0].X + mWidth, mPoints[0].Y + mHeight_temp);
                            g.DrawLine(mLVDisplayInfo.Pen, mPoints[0].X, mPoints[0].Y + mHeight_temp2, mPoints[0].X + mWidth, mPoints[0].Y + mHeight_temp2);
                            g.DrawLine(mLVDisplayInfo.Pen, mPoints[0].X + mWidth_temp, mPoints[0].Y + mHeight_temp, mPoints[0].X + mWidth_temp, mPoints[0].Y + mHeight);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores both corners as given, with no shadow; the size is end minus start.
        /// </summary>
        public LVDataPoint(PointF paramStartPointF, PointF paramEndPointF, LVDisplayInfo paramDisplayInfo, bool paramIsFilled) : base(paramDisplayInfo)
        {
            mIsVisible = true;
            mIsEnabled = true;

            mIsFilled = paramIsFilled;

            mWidth = paramEndPointF.X - paramStartPointF.X;
            mHeight = paramEndPointF.Y - paramStartPointF.Y;
            mPoints = new PointF[] { paramStartPointF, paramEndPointF };

        }

        /// <summary>
        /// Builds the same box as the plain corner constructor and, when paramIsShadowed is set,
        /// adds a filled shadow copy offset by (0.05, 0.05).
        /// </summary>
        public LVDataPoint(PointF paramStartPointF, PointF paramEndPointF, LVDisplayInfo paramDisplayInfo, bool paramIsFilled, bool paramIsShadowed) : base(paramDisplayInfo)
        {
            mIsVisible = true;
            mIsEnabled = true;
            mIsFilled = paramIsFilled;
            mWidth = paramEndPointF.X - paramStartPointF.X;
            mHeight = paramEndPointF.Y - paramStartPointF.Y;

            if (paramIsShadowed)
            {
                mShadowCoord = new PointF(0.05f, 0.05f);
                RectangleF mRectangleF_temp = new RectangleF(paramStartPointF.X, paramStartPointF.Y, mWidth, mHeight);
                mRectangleF_temp.Offset(mShadowCoord.X, mShadowCoord.Y);
                // The shadow takes a clone of the display info, so only the clone receives the
                // shadow colour for its pen and brush.
                LVDisplayInfo mLVDisplayInfo_temp = (LVDisplayInfo)mLVDisplayInfo.Clone();
                mLVDisplayInfo_temp.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                mLVDisplayInfo_temp.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                mLVVectorObject = new LVDataPoint(mRectangleF_temp, mLVDisplayInfo_temp, true);
            }
            mPoints = new PointF[] { paramStartPointF, paramEndPointF };


        }
        /// <summary>
        /// The second stored point is the opposite corner, location plus size; for example, a
        /// rectangle at (1, 2) of size 3 by 4 yields points (1, 2) and (4, 6).
        /// </summary>
        public LVDataPoint(RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo, bool paramIsFilled) : base(paramDisplayInfo)
        {
            mIsVisible = true;
            mIsEnabled = true;
            mIsFilled = paramIsFilled;

            mWidth = paramRectangleF.Width;
            mHeight = paramRectangleF.Height;
            mPoints = new PointF[] { new PointF(paramRectangleF.Location.X, paramRectangleF.Location.Y), new PointF(paramRectangleF.Location.X + mWidth, paramRectangleF.Location.Y + mHeight) };

        }
        /// <summary>
        /// The rectangle form of the shadowed constructor, building the same offset shadow from the
        /// rectangle's location and size.
        /// </summary>
        public LVDataPoint(RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo, bool paramIsFilled, bool paramIsShadowed) : base(paramDisplayInfo)
        {
            mIsVisible = true;
            mIsEnabled = true;
            mIsFilled = paramIsFilled;
            mWidth = paramRectangleF.Width;
            mHeight = paramRectangleF.Height;
            if (paramIsShadowed)
            {
                mShadowCoord = new PointF(0.05f, 0.05f);
                RectangleF mRectangleF_temp = new RectangleF(paramRectangleF.X, paramRectangleF.Y, mWidth, mHeight);
                mRectangleF_temp.Offset(mShadowCoord.X, mShadowCoord.Y);
                LVDisplayInfo mLVDisplayInfo_temp = (LVDisplayInfo)mLVDisplayInfo.Clone();
                mLVDisplayInfo_temp.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                mLVDisplayInfo_temp.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                mLVVectorObject = new LVDataPoint(mRectangleF_temp, mLVDisplayInfo_temp, true);
            }
            mPoints = new PointF[] { new PointF(paramRectangleF.Location.X, paramRectangleF.Location.Y), new PointF(paramRectangleF.Location.X + mWidth, paramRectangleF.Location.Y + mHeight) };

        }
        public LVDataPoint(XmlNode paramXmlNode)
        {
            // An en-US format with "." as decimal separator makes values such as "1.5" parse the
            // same whatever the current culture is.
            NumberFormatInfo num_temp = new CultureInfo("en-US", false).NumberFormat;
            num_temp.NumberDecimalSeparator = ".";

            mIsVisible = true;

            ArrayList mArrayListPoint_temp = new ArrayList();
            ArrayList mArrayListN_temp = new ArrayList();

            string sLineStyle_temp = "";
            string sBorderLineColor_temp = "";
            float sBorderLineWidth_temp = 0;
            string sFillColor_temp = "";
            string sObjectStyle_temp = "";
            bool sIsShadowed_temp = false;

            // The id is read only when it is the node's first attribute; the name joins the
            // element name and id with "_" (for example "Box_7"), and Export2Xml later cuts the
            // name at the first "_" to get the element name back.
            if (paramXmlNode.Attributes[0].Name == "id")
            {
                mId = Convert.ToInt32(paramXmlNode.Attributes["id"].Value);
                mName = paramXmlNode.Name + "_" + paramXmlNode.Attributes["id"].Value;
            }

            for (int i = 0; i < paramXmlNode.ChildNodes.Count; i++)
            {
                if (paramXmlNode.ChildNodes[i].Name == "Coordinate")
                {
                    // Each y value is negated on reading. Points are inserted at the front, but
                    // their order does not matter because the sort below reorders them by "n".
                    mArrayListPoint_temp.Insert(0, new PointF(float.Parse(paramXmlNode.ChildNodes[i].Attributes["x"].Value, num_temp), -(float.Parse(paramXmlNode.ChildNodes[i].Attributes["y"].Value, num_temp))));
                    mArrayListN_temp.Insert(0, int.Parse(paramXmlNode.ChildNodes[i].Attributes["n"].Value));
                }
                else if (paramXmlNode.ChildNodes[i].Name == "LineStyle")
                {
                    sLineStyle_temp = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
                }
                else if (paramXmlNode.ChildNodes[i].Name == "ObjectStyle")
                {
                    sObjectStyle_temp = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
                }
                else if (paramXmlNode.ChildNodes[i].Name == "Pen")
                {
                    sBorderLineColor_temp = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
                    sBorderLineWidth_temp = (float.Parse(paramXmlNode.ChildNodes[i].Attributes["width"].Value, num_temp));
                }
                else if (paramXmlNode.ChildNodes[i].Name == "Brush")
                {
                    sFillColor_temp = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
                    String sBrushType_temp = paramXmlNode.ChildNodes[i].Attributes["brushType"].Value;
                }
                else if (paramXmlNode.ChildNodes[i].Name == "IsShadowed")
                {
                    // Only the exact uppercase value "TRUE" turns the shadow on; any other value
                    // leaves it off.
                    if (paramXmlNode.ChildNodes[i].Attributes["value"].Value == "TRUE")
                        sIsShadowed_temp = true;
                }
                else if (paramXmlNode.ChildNodes[i].Name == "Layer")
                {
                    Layer = int.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value);
                }
                else if (paramXmlNode.ChildNodes[i].Name == "DrawingOrder")
                {
                    DrawingOrder = (float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value, num_temp));
                }
            }

            // Exchange sort over every pair (i, j) that leaves points ascending by "n", with
            // points and numbers swapped together; for n = [2, 1], the pass at i = 1, j = 0 swaps
            // them into [1, 2].
            for (int i = 0; i < mArrayListPoint_temp.Count; i++)
            {
                for (int j = 0; j < mArrayListPoint_temp.Count; j++)
                {
                    if ((int)mArrayListN_temp[i] < (int)mArrayListN_temp[j])
                    {
                        PointF mTempPointF_temp = (PointF)mArrayListPoint_temp[i];
                        mArrayListPoint_temp[i] = mArrayListPoint_temp[j];
                        mArrayListPoint_temp[j] = mTempPointF_temp;

                        int tempInt = (int)mArrayListN_temp[i];
                        mArrayListN_temp[i] = mArrayListN_temp[j];
                        mArrayListN_temp[j] = tempInt;
                    }
                }
            }
            // Later steps read indices 0 and 1, so the node needs at least two Coordinate
            // children; any further points are stored but not used for the size.
            mPoints = new PointF[mArrayListPoint_temp.Count];
            for (int i = 0; i < mArrayListPoint_temp.Count; i++)
                mPoints.SetValue((PointF)mArrayListPoint_temp[i], i);

            // Normalizes the corners: for (5, -2) and (1, -8), X is swapped to give 1 and 5, and Y
            // is swapped to give -8 and -2, so both flags are set and the width and height come
            // out as 4 and 6.
            if (mPoints[0].X > mPoints[1].X)
            {
                float temp_temp = mPoints[0].X;
                mPoints[0].X = mPoints[1].X;
                mPoints[1].X = temp_temp;
                XIsModified = true;
            }
            if (mPoints[0].Y > mPoints[1].Y)
            {
                float temp_temp = mPoints[0].Y;
                mPoints[0].Y = mPoints[1].Y;
                mPoints[1].Y = temp_temp;
                YIsModified = true;
            }


            mWidth = ((PointF)mPoints.GetValue(1)).X - ((PointF)mPoints.GetValue(0)).X;
            mHeight = ((PointF)mPoints.GetValue(1)).Y - ((PointF)mPoints.GetValue(0)).Y;

            ColorConverter cc_temp = new ColorConverter();
            Color aBorderLineColor_temp;
            Color aFillColor_temp;

            int num_try;
            // A string that parses as hex is read as a packed ARGB value: "FF0000FF" is opaque
            // blue, while a six-digit "0000FF" has alpha zero. Any other string is resolved as a
            // colour name by ColorConverter.
            if (int.TryParse(sBorderLineColor_temp, System.Globalization.NumberStyles.AllowHexSpecifier, null, out num_try))
            {
                aBorderLineColor_temp = Color.FromArgb(Convert.ToInt32(sBorderLineColor_temp, 16));
            }
            else
            {
                aBorderLineColor_temp = (Color)cc_temp.ConvertFromString(sBorderLineColor_temp);
            }
            if (int.TryParse(sFillColor_temp, System.Globalization.NumberStyles.AllowHexSpecifier, null, out num_try))
            {
                aFillColor_temp = Color.FromArgb(Convert.ToInt32(sFillColor_temp, 16));
            }
            else
            {
                aFillColor_temp = (Color)cc_temp.ConvertFromString(sFillColor_temp);
            }


            // FULL without a line gets a fill-only display info and keeps the border colour only
            // in BorderColor, for export. FULL with a line gets both pen and brush plus the pen
            // width read from the Pen element. Any ObjectStyle value other than FULL or EMPTY
            // assigns neither branch.
            if (sObjectStyle_temp == "FULL")
            {
                mIsFilled = true;
                if (sLineStyle_temp == "NONE")
                {
                    mLVDisplayInfo = new LVDisplayInfo(aFillColor_temp, LVDisplayInfo.ColorMode.Fill);
                    BorderColor = aBorderLineColor_temp;
                }
                else
                {
                    mLVDisplayInfo = new LVDisplayInfo(aBorderLineColor_temp, aFillColor_temp);
                    mLVDisplayInfo.PenWidth = sBorderLineWidth_temp;

                }

            }
            else if (sObjectStyle_temp == "EMPTY")
            {
                mIsFilled = false;

                if (sLineStyle_temp == "NONE")
                {
                    // EMPTY with no line draws nothing, so the box is made invisible; this also
                    // keeps the shadow from being created below.
                    mLVDisplayInfo = new LVDisplayInfo(Color.Transparent, Color.Transparent);

                    mIsVisible = false;
                }
                else
                {
                    mLVDisplayInfo = new LVDisplayInfo(aBorderLineColor_temp, LVDisplayInfo.ColorMode.Outline);
                    mLVDisplayInfo.PenWidth = sBorderLineWidth_temp;
                }
                // The fill colour is kept for an empty box as well, so Export2Xml writes back the
                // colour it read.
                FillColor = aFillColor_temp;

            }

            // DOTTED replaces the pen with a dashed one of width 0.01, overriding any width read
            // from the Pen element.
            if (sLineStyle_temp == "DOTTED")
            {
                mLVDisplayInfo.PenDashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                mLVDisplayInfo.PenWidth = 0.01f;
            }

            mIsEnabled = true;

            if (sIsShadowed_temp && mIsVisible)
            {
                // Copies the two normalized corners, then shifts each by 0.05 in both axes; the
                // shadow follows this box's fill flag.
                PointF[] mRectanglePointFArray_temp = { mPoints[0], mPoints[1] };

                for (int i = 0; i < mRectanglePointFArray_temp.Length; i++)
                {
                    mRectanglePointFArray_temp[i].X += 0.05f;
                    mRectanglePointFArray_temp[i].Y += 0.05f;
                }

                LVDisplayInfo mLVDisplayInfo_temp = (LVDisplayInfo)mLVDisplayInfo.Clone();
                mLVDisplayInfo_temp.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                mLVDisplayInfo_temp.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                mLVVectorObject = new LVDataPoint(mRectanglePointFArray_temp[0], mRectanglePointFArray_temp[1], mLVDisplayInfo_temp, mIsFilled);
            }

        }

        [ComVisible(true)]
        public override RectangleF GetBoundingBox()
        {
            // Correct for boxes loaded from XML, whose point 0 is the top-left corner; with
            // reversed corners the width or height is negative.
            return new RectangleF(mPoints[0].X, mPoints[0].Y, mWidth, mHeight);
        }

        [ComVisible(true)]
        public override bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor, float currentX, float currentY, Graphics g)
        {
            // Converts the pixel into control-relative coordinates and compares it with the
            // corners after panning and zooming. For example, rect.Left 10 and x 60 give 50;
            // Points[0].X 2, currentX 3 and zoom 10 give 50, so a pixel on the edge counts as a
            // hit. With reversed corners the ranges are empty and the result is false.
            if ((x - rect.Left) >= ((Points[0].X + currentX) * zoomFactor) && (x - rect.Left) <= ((Points[1].X + currentX) * zoomFactor) && (y - rect.Top) >= ((Points[0].Y + currentY) * zoomFactor) && (y - rect.Top) <= ((Points[1].Y + currentY) * zoomFactor))
            {
                return true;
            }
            return false;
        }
        [ComVisible(true)]
        public override XmlNode Export2Xml(XmlDocument aXmlDoc)
        {

            string sLineStyle_temp = "";
            // No pen means no line, and any dash style other than solid is written as DOTTED,
            // matching what the XML constructor reads back.
            if (DisplayInfo.Pen == null)
            {
                sLineStyle_temp = "NONE";
            }
            else
            {
                if (DisplayInfo.PenDashStyle == System.Drawing.Drawing2D.DashStyle.Solid)
                {
                    sLineStyle_temp = "SOLID";
                }
                else
                {
                    sLineStyle_temp = "DOTTED";
                }
            }

            bool isShadowed_temp = false;
            // The shadow is not stored as a flag; a present VectorObject is what marks the box as
            // shadowed.
            if (VectorObject != null)
            {
                isShadowed_temp = true;
            }

            string sObjectStyle_temp = "EMPTY";
            if (IsFilled)
            {
                sObjectStyle_temp = "FULL";
            }

            float sBorderLineWidth_temp = 0;
            sBorderLineWidth_temp = DisplayInfo.PenWidth;

            // Copies the points so the swaps below do not change the live geometry. Each swap
            // undoes the one made on loading, so corners come out in the order they had after
            // sorting by "n".
            PointF[] mPoints_temp = new PointF[mPoints.Length];

            for (int i = 0; i < mPoints_temp.Length; i++)
            {
                mPoints_temp.SetValue(new PointF(((PointF)mPoints.GetValue(i)).X, ((PointF)mPoints.GetValue(i)).Y), i);
            }
            if (XIsModified)
            {
                float x_temp = mPoints_temp[0].X;
                mPoints_temp[0].X = mPoints_temp[1].X;
                mPoints_temp[1].X = x_temp;
            }
            if (YIsModified)
            {
                float y_temp = mPoints_temp[0].Y;
                mPoints_temp[0].Y = mPoints_temp[1].Y;
                mPoints_temp[1].Y = y_temp;
            }

            // Color.Name gives the ARGB hex for unnamed colours, which after upper-casing the
            // loader parses as hex again; DrawingOrder uses the invariant culture so its decimal
            // point matches the en-US parse.
            return LVVectorObjects2Xml.CreateVariousObjectNode(aXmlDoc, Name.Substring(0, Name.IndexOf("_")), Id.ToString(), mPoints_temp, sLineStyle_temp, sBorderLineWidth_temp, sObjectStyle_temp, BorderColor.Name.ToString().ToUpper(), FillColor.Name.ToString().ToUpper(), "SOLID", isShadowed_temp, Layer.ToString(), DrawingOrder.ToString(CultureInfo.InvariantCulture));
        }
    }
}
