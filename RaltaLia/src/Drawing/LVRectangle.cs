/*
 * Holds a rectangle as a corner point plus a width and a height, and draws it through a drawing
 * engine's Graphics, optionally filled and optionally with an offset shadow. The shadow is a
 * second LVRectangle kept in the inherited vector-object slot. Draw paints the shadow first, then
 * this rectangle. Width and Height changes are copied onto the shadow. The XML constructor reads a
 * diagram node, sorts its coordinates, and swaps corners so width and height come out
 * non-negative, recording each swap in XIsModified and YIsModified. Export2Xml reverses those
 * swaps, so an import followed by an export writes the corners in their read order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Xml;
using System.Globalization;
using System.Runtime.InteropServices;

namespace RaltaLia.Drawing
{
    /// <summary>
    /// This class handles all modifications of rectangles within the program. It can
    /// take two different types of input parameters.
    /// </summary>
    [ComVisible(true)]
    internal class LVRectangle : LVVectorObject
    {
        #region Members
        /// <summary>
        /// Horizontal extent measured from mPoints[0]; the constructors compute it as end X minus
        /// start X, so it is negative when the end point lies left of the start.
        /// </summary>
        private float mWidth;
        /// <summary>
        /// Vertical extent measured from mPoints[0], derived like mWidth; the XML constructor keeps
        /// it non-negative by swapping Y values first.
        /// </summary>
        private float mHeight;
        #endregion

        #region Properties
        /// <summary>
        /// Gets or sets the width of the LVRectangleF.
        /// </summary>
        [ComVisible(true)]
        public float Width
        {
            [ComVisible(true)]
            get { return mWidth; }
            [ComVisible(true)]
            set { mWidth = value;
                  // Keeps the shadow rectangle, when present, the same size as this one, so it
                  // stays aligned after a resize.
                  if (VectorObject != null)
                  {
                      ((LVRectangle)VectorObject).Width = mWidth;
                  }
            }
        }

        /// <summary>
        /// Gets or sets the height of the LVRectangleF.
        /// </summary>
        [ComVisible(true)]
        public float Height
        {
            [ComVisible(true)]
            get { return mHeight; }
            [ComVisible(true)]
            set { mHeight = value;
                  // Same propagation as Width, so the shadow's height follows this rectangle's
                  // height.
                  if (VectorObject != null)
                  {
                      ((LVRectangle)VectorObject).Height = mHeight;
                  }
            }
        }
        #endregion

        #region Methods
            // ---------------------------------------------------------------------
            /// <summary>
            /// Draws the LVRectangle, using the active Pen and Brush.
            /// </summary>
            /// <param name="paramDrawingEngine">Drawing engine to draw the <see cref="LVRectangle"/> on.</param>
            // ---------------------------------------------------------------------
            [ComVisible(true)]
            public override void Draw(IDrawingEngine paramDrawingEngine)
            {
                // An invisible rectangle draws nothing, including its shadow; the XML constructor
                // sets this to false for an EMPTY object with line style NONE.
                if (mIsVisible)
                {
                    Graphics aGraphics = paramDrawingEngine.GetGraphics();
                   
                    // The shadow is painted before this rectangle's own fill and outline, so this
                    // rectangle covers it except along the offset edges.
                    if (mLVVectorObject != null)
                    {
                            // Whether the shadow outline is drawn is decided by this rectangle's
                            // own pen, while the pen actually used is the shadow's.
                            if(mLVDisplayInfo.Pen != null)
                            {
                                // Locking the shared Pen keeps other code that locks the same
                                // object from using it during this call.
                                lock (mLVVectorObject.DisplayInfo.Pen)
                                {
                                    aGraphics.DrawRectangle(mLVVectorObject.DisplayInfo.Pen, mLVVectorObject.Points[0].X,
                                        mLVVectorObject.Points[0].Y, ((LVRectangle)mLVVectorObject).mWidth,
                                        ((LVRectangle)mLVVectorObject).mHeight);
                                }
                            }
                                
                          
                        // The shadow's fill also depends on this rectangle's filled flag, not on
                        // the shadow's own flag.
                        if (mIsFilled == true)
                        {

                            lock (mLVVectorObject.DisplayInfo.Brush)
                            {
                                aGraphics.FillRectangle(mLVVectorObject.DisplayInfo.Brush, mLVVectorObject.Points[0].X, 
                                    mLVVectorObject.Points[0].Y, ((LVRectangle)mLVVectorObject).mWidth, 
                                    ((LVRectangle)mLVVectorObject).mHeight);
                            }
                        }
                    }
                    
                    // The fill goes down before the outline, so the border stays visible on top of
                    // the filled area.
                    if (mIsFilled == true)
                    {
                        lock (mLVDisplayInfo.Brush)
                        {
                            aGraphics.FillRectangle(mLVDisplayInfo.Brush, mPoints[0].X, 
                                mPoints[0].Y, mWidth, mHeight);
                        }
                    }

                    // A null pen means there is no border, which matches the NONE line style
                    // written by Export2Xml.
                    if(mLVDisplayInfo.Pen != null)
                    {
                        lock (mLVDisplayInfo.Pen)
                        {
                            aGraphics.DrawRectangle(mLVDisplayInfo.Pen, mPoints[0].X,
                                mPoints[0].Y, mWidth, mHeight);
                        }
                    }
                }

            }
        #endregion

        #region Constructors/Destructors
            // ---------------------------------------------------------------------
            /// <summary>
            /// Initializes a new instance of the <see cref="LVRectangle"/> class with an extra boolean for filled stuff.
            /// </summary>
            /// <param name="paramStartPointF">Start <see cref="PointF"/> of this <see cref="LVRectangle"/>instance.</param>
            /// <param name="paramEndPointF">End <see cref="PointF"/> of this <see cref="LVRectangle"/>instance.</param>
            /// <param name="paramDisplayInfo"><see cref="LVDisplayInfo"/> of this <see cref="LVRectangle"/>instance.</param>
            /// <param name="paramIsFilled">Tells wheter or not this <see cref="LVRectangle"/> should be filled.</param>
            // ---------------------------------------------------------------------
            public LVRectangle(PointF paramStartPointF, PointF paramEndPointF, LVDisplayInfo paramDisplayInfo,bool paramIsFilled) : base(paramDisplayInfo)
            {
                // New rectangles start visible and enabled; only the XML constructor can switch
                // visibility off.
                mIsVisible = true;
                mIsEnabled = true;
                mIsFilled = paramIsFilled;
                // Example: start (10,20) and end (40,60) give mWidth 30 and mHeight 40.
                mWidth = paramEndPointF.X - paramStartPointF.X;
                mHeight = paramEndPointF.Y - paramStartPointF.Y;
                // Both corners are kept, so Points[1] can be read later by IsPointOver and
                // Export2Xml.
                mPoints = new PointF[] { paramStartPointF, paramEndPointF };
            }

            // ---------------------------------------------------------------------
            /// <summary>
            /// Initializes a new instance of the <see cref="LVRectangle"/> class with an extra boolean for filled
            /// stuff and a shadow option.
            /// </summary>
            /// <param name="paramStartPointF">Start <see cref="PointF"/> of this <see cref="LVRectangle"/>instance.</param>
            /// <param name="paramEndPointF">End <see cref="PointF"/> of this <see cref="LVRectangle"/>instance.</param>
            /// <param name="paramDisplayInfo"><see cref="LVDisplayInfo"/> of this <see cref="LVRectangle"/>instance.</param>
            /// <param name="paramIsFilled">Tells wheter or not this <see cref="LVRectangle"/> should be filled.</param>
            /// <param name="paramIsShadowed">Tells wheter or not this <see cref="LVRectangle"/> should be shadowed.</param>
            // ---------------------------------------------------------------------
            public LVRectangle(PointF paramStartPointF, PointF paramEndPointF, LVDisplayInfo paramDisplayInfo, bool paramIsFilled, bool paramIsShadowed)
                : base(paramDisplayInfo)
            {
                mIsVisible = true;
                mIsEnabled = true;
                mIsFilled = paramIsFilled;
                mWidth = paramEndPointF.X - paramStartPointF.X;
                mHeight = paramEndPointF.Y - paramStartPointF.Y;
                // The shadow is a filled copy moved 0.05 units right and down, drawn in the
                // default shadow color.
                if (paramIsShadowed)
                {
                    // mShadowCoord is recorded first because the offset below reads it.
                    mShadowCoord = new PointF(0.05f, 0.05f);
                    // The shadow starts with the same origin and size as this rectangle before it
                    // is moved.
                    RectangleF aRect2 = new RectangleF(paramStartPointF.X, paramStartPointF.Y, mWidth, mHeight);
                    //Shadow color edit
                    aRect2.Offset(mShadowCoord.X, mShadowCoord.Y);
                    // The display info is cloned so that recoloring the shadow leaves this
                    // rectangle's pen and brush unchanged.
                    LVDisplayInfo aDisplayInfo = (LVDisplayInfo) mLVDisplayInfo.Clone();
                    aDisplayInfo.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                    aDisplayInfo.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                    // The shadow is built with the non-shadow constructor, so it has no shadow of
                    // its own and is always filled.
                    mLVVectorObject = new LVRectangle(aRect2, aDisplayInfo, true);
                }
                // mPoints holds the unshifted corners; only the shadow carries the offset.
                mPoints = new PointF[] { paramStartPointF, paramEndPointF };
            }

            // ---------------------------------------------------------------------
            /// <summary>
            /// Initializes a new instance of the <see cref="LVRectangle"/> class with an extra boolean for filled stuff.
            /// </summary>
            /// <param name="paramRectangleF">Rectangle to use for this <see cref="LVRectangle"/>instance.</param>
            /// <param name="paramDisplayInfo"><see cref="LVDisplayInfo"/> of this <see cref="LVRectangle"/>instance.</param>
            /// <param name="paramIsFilled">Tells wheter or not this <see cref="LVRectangle"/> should be filled.</param>
            // ---------------------------------------------------------------------
            public LVRectangle(RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo, bool paramIsFilled) : base(paramDisplayInfo)
            {
                // Same defaults as the point-based constructors.
                mIsVisible = true;
                mIsEnabled = true;
                mIsFilled = paramIsFilled;
                mWidth = paramRectangleF.Width;
                mHeight = paramRectangleF.Height;
                // The second corner is rebuilt as location plus size. Example: a rectangle at
                // (1,2) of size 3x4 gives corners (1,2) and (4,6).
                mPoints = new PointF[] { new PointF(paramRectangleF.Location.X, paramRectangleF.Location.Y), 
                    new PointF(paramRectangleF.Location.X + mWidth, paramRectangleF.Location.Y + mHeight) };
            }

            // ---------------------------------------------------------------------
            /// <summary>
            /// Initializes a new instance of the <see cref="LVRectangle"/> class with an extra boolean for filled
            /// stuff and a shadow option.
            /// </summary>
            /// <param name="paramRectangleF">Rectangle to use for this <see cref="LVRectangle"/>instance.</param>
            /// <param name="paramDisplayInfo"><see cref="LVDisplayInfo"/> of this <see cref="LVRectangle"/>instance.</param>
            /// <param name="paramIsFilled">Tells wheter or not this <see cref="LVRectangle"/> should be filled.</param>
            /// <param name="paramIsShadowed">Tells wheter or not this <see cref="LVRectangle"/> should be shadowed.</param>
            // ---------------------------------------------------------------------
            public LVRectangle(RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo, bool paramIsFilled, bool paramIsShadowed)
                : base(paramDisplayInfo)
            {
                mIsVisible = true;
                mIsEnabled = true;
                mIsFilled = paramIsFilled;
                mWidth = paramRectangleF.Width;
                mHeight = paramRectangleF.Height;
                // Shadow setup is identical to the point-based overload: 0.05 offset, cloned
                // display info, shadow colors, always filled.
                if (paramIsShadowed)
                {
                    mShadowCoord = new PointF(0.05f, 0.05f);
                    RectangleF aRect2 = new RectangleF(paramRectangleF.X, paramRectangleF.Y, mWidth, mHeight);
                    //Shadow color edit
                    aRect2.Offset(mShadowCoord.X, mShadowCoord.Y);
                    LVDisplayInfo aDisplayInfo = (LVDisplayInfo) mLVDisplayInfo.Clone();
                    aDisplayInfo.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                    aDisplayInfo.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                    mLVVectorObject = new LVRectangle(aRect2, aDisplayInfo, true);
                }
                // Assigned after the shadow block; the shadow uses only the rectangle parameter,
                // so this order does not affect it.
                mPoints = new PointF[] { new PointF(paramRectangleF.Location.X, paramRectangleF.Location.Y), 
                    new PointF(paramRectangleF.Location.X + mWidth, paramRectangleF.Location.Y + mHeight) };
            }

            /// <summary>
            /// Initializes a new instance of the LVRectangle class.
            /// </summary>
            /// <param name="paramXmlNode">The source XmlNode.</param>
            public LVRectangle(XmlNode paramXmlNode)
            {
                // A fixed en-US format with "." as the decimal separator makes the coordinate
                // parsing independent of the machine's culture.
                NumberFormatInfo provider = new CultureInfo("en-US", false).NumberFormat;
                provider.NumberDecimalSeparator = ".";
                mIsVisible = true;
                // Coordinates and their "n" sequence numbers are collected in two parallel lists
                // that are reordered together below.
                ArrayList pointsArissa = new ArrayList();
                ArrayList pointNumber = new ArrayList();
                // Empty defaults mean a node without LineStyle or ObjectStyle children matches
                // none of the style branches below.
                string lineStyle = "";
                string penColor = "";
                float nPenWidth = 0;
                string brushColor = "";
                string objectStyle = "";
                bool isShadowed = false;

                // The id is read only when it is the node's first attribute; the name becomes the
                // element name, an underscore and the id, which Export2Xml later splits at the
                // underscore.
                if (paramXmlNode.Attributes[0].Name == "id")
                {
                    mId = Convert.ToInt32(paramXmlNode.Attributes["id"].Value);
                    mName = paramXmlNode.Name + "_" + paramXmlNode.Attributes["id"].Value;
                }
                
                // Children are matched by element name; unknown elements are skipped.
                for (int i = 0; i < paramXmlNode.ChildNodes.Count; i++)
                {
                    if (paramXmlNode.ChildNodes[i].Name == "Coordinate")
                    {
                        // Each point is inserted at the front, so the list ends up in reverse
                        // document order. The stored Y is the negated attribute, so y="2" becomes
                        // -2.
                        pointsArissa.Insert(0,new PointF(float.Parse(paramXmlNode.ChildNodes[i].Attributes["x"].Value, provider), -float.Parse(paramXmlNode.ChildNodes[i].Attributes["y"].Value, provider)));
                        // The sequence number is inserted at the same index as its point, which
                        // keeps the two lists aligned.
                        pointNumber.Insert(0,int.Parse(paramXmlNode.ChildNodes[i].Attributes["n"].Value));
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
                        // The pen width is parsed with the invariant-style provider; a DOTTED line
                        // style later replaces it.
                        nPenWidth = float.Parse(paramXmlNode.ChildNodes[i].Attributes["width"].Value, provider);
                    }
                    else if (paramXmlNode.ChildNodes[i].Name == "Brush")
                    {
                        brushColor = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
                        string brushType = paramXmlNode.ChildNodes[i].Attributes["brushType"].Value;
                    }
                    else if (paramXmlNode.ChildNodes[i].Name == "IsShadowed")
                    {
                        // Only the exact uppercase text "TRUE" turns the shadow on; any other
                        // value leaves it off.
                        if (paramXmlNode.ChildNodes[i].Attributes["value"].Value == "TRUE")
                        {
                            isShadowed = true;
                    }
                }
                    else if (paramXmlNode.ChildNodes[i].Name == "Layer")
                {
                        // Assigned through the inherited Layer property while the node is read.
                        Layer = int.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value); 
                }
                    else if (paramXmlNode.ChildNodes[i].Name == "DrawingOrder")
                {
                        DrawingOrder = float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value, provider); 
                    }
                }
                // Move poinst
                for (int i = 0; i < pointsArissa.Count; i++)
                {
                    for (int j = 0; j < pointsArissa.Count; j++)
                    {
                        if ((int)pointNumber[i] < (int)pointNumber[j])
                        {
                            //switch
                            PointF temp = (PointF)pointsArissa[i];
                            pointsArissa[i] = pointsArissa[j];
                            pointsArissa[j] = temp;

                            int n = (int)pointNumber[i];
                            pointNumber[i] = pointNumber[j];
                            pointNumber[j] = n;
                        }
                    }
                }
                
                // From here the code indexes mPoints[0] and mPoints[1], so the node needs at least
                // two Coordinate children.
                mPoints = new PointF[pointsArissa.Count];
                for(int i=0; i<pointsArissa.Count; i++)
                {
                    mPoints.SetValue((PointF)pointsArissa[i], i);
                }

                
                // Puts the smaller X in the first point so the width is non-negative, and records
                // the swap so Export2Xml can undo it.
                if(mPoints[0].X > mPoints[1].X)
                {
                    float temp = mPoints[0].X;
                    mPoints[0].X = mPoints[1].X;
                    mPoints[1].X = temp;
                    XIsModified = true;
                }

                // Same for Y. Example: after negation the points (5,-1) and (2,-4) become (2,-4)
                // and (5,-1), which gives width 3 and height 3.
                if(mPoints[0].Y > mPoints[1].Y)
                {
                    float temp = mPoints[0].Y;
                    mPoints[0].Y = mPoints[1].Y;
                    mPoints[1].Y = temp;
                    YIsModified = true;
                }

                // Both extents are taken from the first two points only, after the swaps, so
                // neither is negative.
                mWidth = ((PointF)mPoints.GetValue(1)).X - ((PointF)mPoints.GetValue(0)).X;
                mHeight = ((PointF)mPoints.GetValue(1)).Y - ((PointF)mPoints.GetValue(0)).Y;
                
                // Convert hex color to color.
                ColorConverter colconv = new ColorConverter();
                int nResult = 0;
                Color aColor;
                // A string that parses as hexadecimal is read as a packed ARGB value, so
                // "FF0000FF" gives opaque blue. Anything else, such as "Red", is converted by
                // name.
                if (Int32.TryParse(penColor, NumberStyles.AllowHexSpecifier, null, out nResult))
                {
                    aColor = Color.FromArgb(Convert.ToInt32(penColor,16));
                }
                else
                {
                    aColor = (Color)colconv.ConvertFromString(penColor);
                }
                
                Color aBrushColor;
                // The brush color follows the same hex-or-name rule as the pen color.
                if (Int32.TryParse(brushColor, NumberStyles.AllowHexSpecifier, null, out nResult))
                {
                    aBrushColor = Color.FromArgb(Convert.ToInt32(brushColor, 16));
                }
                else
                {
                    aBrushColor = (Color)colconv.ConvertFromString(brushColor);
                }

                // Any ObjectStyle other than FULL or EMPTY leaves the filled flag and the display
                // info unchanged here.
                if (objectStyle == "FULL")
                {
                    mIsFilled = true;
                    // A filled rectangle with no line gets a fill-only display info. The pen color
                    // is still stored as BorderColor so that Export2Xml can write it back.
                    if (lineStyle == "NONE")
                    {
                        mLVDisplayInfo = new LVDisplayInfo(aBrushColor, LVDisplayInfo.ColorMode.Fill);
                        BorderColor = aColor;
                    }
                    else
                    {
                        // A filled rectangle with a line gets both pen and brush colors, and the
                        // parsed pen width.
                        mLVDisplayInfo = new LVDisplayInfo(aColor, aBrushColor);
                        mLVDisplayInfo.PenWidth = nPenWidth;
                    }
                }
                else if (objectStyle == "EMPTY")
                {
                    mIsFilled = false;
                    if (lineStyle == "NONE")
                    {
                        // An unfilled rectangle with no line has nothing to show, so it is made
                        // transparent and hidden. This hidden state also keeps a shadow from being
                        // created below.
                        mLVDisplayInfo = new LVDisplayInfo(Color.Transparent, Color.Transparent);
                        mIsVisible = false;
                    }
                    else
                    {
                        mLVDisplayInfo = new LVDisplayInfo(aColor, LVDisplayInfo.ColorMode.Outline);
                        mLVDisplayInfo.PenWidth = nPenWidth;
                    }
                    // The brush color is stored even for an unfilled rectangle, so Export2Xml
                    // writes the fill color back unchanged.
                    FillColor = aBrushColor;
                }

                // A dotted line is drawn dashed with a fixed width of 0.01, replacing any width
                // read from the Pen element.
                if (lineStyle == "DOTTED")
                {
                    mLVDisplayInfo.PenDashStyle = DashStyle.Dash;
                    mLVDisplayInfo.PenWidth = (float)0.01;
                }

                mIsEnabled = true;
                
                // The shadow is built only after the display info is final, so the clone it starts
                // from carries the dash style and widths.
                if (isShadowed)
                {
                    if (mIsVisible)
                    {
                        // The corners are copied into a new array, so the 0.05 shift below does
                        // not move this rectangle's own points.
                        PointF[] pointsImporated = { mPoints[0], mPoints[1] };

                        for (int i = 0; i < pointsImporated.Length; i++)
                        {
                            pointsImporated[i].X += (float)0.05;
                            pointsImporated[i].Y += (float)0.05;
                        }

                        LVDisplayInfo aDisplayInfo = (LVDisplayInfo) mLVDisplayInfo.Clone();
                        aDisplayInfo.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                        aDisplayInfo.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
                        // Unlike the other shadow constructors, this shadow follows the
                        // rectangle's own filled flag.
                        mLVVectorObject = new LVRectangle(pointsImporated[0], pointsImporated[1], aDisplayInfo, mIsFilled);
                    }
                }
            }
        #endregion

        #region Methods
        /// <summary>
        /// Compute the bounding box of the graphic object.
        /// </summary>
        /// <returns>The bounding box of the graphic object.</returns>
        [ComVisible(true)]
        public override RectangleF GetBoundingBox()
        {
            // The box starts at the first point and uses the stored extents. After an XML import
            // the first point is the top-left corner, so the box is never inverted there.
            RectangleF aRectangle = new RectangleF(mPoints[0].X, mPoints[0].Y, mWidth, mHeight);
            return (aRectangle);

        }  

        [ComVisible(true)]
        public override bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor, float currentX, 
            float currentY, Graphics g)
        {
            // The rectangle's corners are turned into pixel positions relative to the control:
            // world coordinate plus the pan offset, times the zoom. For example, Points[0].X=1,
            // currentX=0.5 and zoom 100 give a left edge at 150 px. The edges count as inside.
            if ((x-rect.Left >= ((Points[0].X + currentX) * zoomFactor))
                && (x-rect.Left <= ((Points[1].X + currentX) * zoomFactor))
                && (y-rect.Top >= ((Points[0].Y + currentY) * zoomFactor))
                && (y-rect.Top <= ((Points[1].Y + currentY) * zoomFactor)))
            {
                return true;
            }
            else
                return false;
        }
        #endregion

        #region Export methods
        /// <summary>
        /// Exports an object to XML.
        /// </summary>
        /// <param name="aXmlDoc">XmlDocument of the project.</param>
        /// <returns>The RaltaLia Diagram standard XmlNode equivalent of this Rectangle.</returns>
        [ComVisible(true)]
        public override XmlNode Export2Xml(XmlDocument aXmlDoc)
        {
            //Create xml node
            //Get Line Style
            string linestyle = "";
            // No pen maps to NONE, a solid pen to SOLID, and every other dash style to DOTTED,
            // which mirrors how the XML constructor reads these values.
            if (this.DisplayInfo.Pen == null)
            {
                linestyle = "NONE";
            }
            else if (this.DisplayInfo.PenDashStyle == System.Drawing.Drawing2D.DashStyle.Solid)
            {
                linestyle = "SOLID";
            }
            else
            {
                linestyle = "DOTTED";
            }

            //Get Shadow info
            bool shadow = false;
            // A shadow is reported whenever a secondary vector object exists.
            if (this.VectorObject != null)
            {
                shadow = true;
            }
            string objectStyle = "EMPTY";
            if (this.IsFilled == true)
            {
                objectStyle = "FULL";
            }

            float penWidth = 0 ;
            // Without a pen there is no border, so the width is written as 0.
            if (DisplayInfo.Pen != null)
            {
                penWidth = this.DisplayInfo.PenWidth;
            }
            else
            {
                penWidth = 0;
            }



            // Works on a copy of the points, so undoing the import swaps never changes the
            // rectangle itself.
            PointF[] arrayPoints = new PointF[mPoints.Length];
            for (int index = 0; index < arrayPoints.Length; index++)
            {
                arrayPoints.SetValue(new PointF(((PointF)mPoints.GetValue(index)).X, ((PointF)mPoints.GetValue(index)).Y), index);
            }
            
            //Flipping points back to their original order, since they were
            //reordered on import to keep width and height positive
            if (XIsModified)
            {
                float temp = arrayPoints[0].X;
                arrayPoints[0].X = arrayPoints[1].X;
                arrayPoints[1].X = temp;
            }
            if (YIsModified)
            {
                float temp = arrayPoints[0].Y;
                arrayPoints[0].Y = arrayPoints[1].Y;
                arrayPoints[1].Y = temp ;
            }
            

            // The element name is the part of Name before the first underscore, so Name must
            // contain one. Colors are written as upper-cased color names, and the drawing order is
            // written with the invariant culture so it can be read back with a "." separator.
            return LVVectorObjects2Xml.CreateVariousObjectNode(aXmlDoc, Name.Substring(0, Name.IndexOf("_")),
                Id.ToString(), arrayPoints, linestyle,
                penWidth, objectStyle, this.BorderColor.Name.ToString().ToUpper(), this.FillColor.Name.ToString().ToUpper(),
                "SOLID", shadow, Layer.ToString(), DrawingOrder.ToString(CultureInfo.InvariantCulture));
        }
        #endregion
    }
}
