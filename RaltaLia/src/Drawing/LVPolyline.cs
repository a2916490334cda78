/*
 * Holds one polyline drawing object that can be built from point arrays or from an XML element,
 * drawn through GDI+, hit-tested against a mouse position and written back to XML. The XML
 * constructor reads the coordinates, flips their Y sign and orders them by sequence number. It
 * also turns the pen, style, arrow, layer and shadow elements into the fields the other members
 * use. A drop shadow is an inner LVPolyline with offset points and the shadow colour, kept in
 * mLVVectorObject. Draw paints that shadow before the main line, and Export2Xml reports a shadow
 * whenever it exists. Draw also adds filled triangular arrowheads at either end, and IsPointOver
 * maps each segment to screen space and hands it to PointOnLine with a three-unit tolerance.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Xml;
using System.Globalization;

namespace RaltaLia.Drawing
{
    /// <summary>Summary description for LVPolyline.</summary>
    /// <remarks>Polyline optionally has start and end arrow</remarks>
    internal class LVPolyline : LVVectorObject
    {
        /// <summary>
        /// Both arrow flags start false in the point-array constructors and become true only
        /// through the XML constructor or the public properties; Draw reads them to decide whether
        /// to add the arrowheads.
        /// </summary>
        private bool mHasStartArrow;
        private bool mHasEndArrow;

        // constante de réglage de la longueur et la largeur
        // des flèches début et fin de polyline
        private const float CORRECTIF_LONGUEUR = 0.1F;
        /// <summary>
        /// Arrowhead size in drawing units: each triangle's base sits 0.1 back from the tip along
        /// the line and spreads 0.025 to each side, so every head is 0.1 long and 0.05 wide
        /// regardless of pen width.
        /// </summary>
        private const float CORRECTIF_LARGEUR = 0.025F;


        #region Public Methods

        /// <summary>Draws this segment on the provided drawing engine.</summary>
        /// <param name="paramDrawingEngine">Drawing engine.</param>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override void Draw(IDrawingEngine paramDrawingEngine)
        {
            //*************************************************************************
            // rajouté pour manager l'option visible/non visible   
            // voir classe LVObjectsManager 
            if (mIsVisible == false) return;
            //*************************************************************************

            Graphics graphics = paramDrawingEngine.GetGraphics();
            // draws the polyline

            if (mLVVectorObject != null)
            {
                // The shadow copy is painted first so the main line lands on top of it; the lock
                // holds the shadow pen's monitor during the call, so other code locking on the
                // same Pen cannot use it at the same time.
                lock (((LVPolyline)mLVVectorObject).DisplayInfo.Pen) graphics.DrawLines(((LVPolyline)mLVVectorObject).DisplayInfo.Pen, ((LVPolyline)mLVVectorObject).mPoints);
            }

            lock (mLVDisplayInfo.Pen) graphics.DrawLines(mLVDisplayInfo.Pen, mPoints);

            // The head is a filled triangle whose tip is the first point and whose base lies
            // toward the second point. Only the axis is examined: a level first segment gets a
            // horizontal head, and any other first segment, diagonal or not, gets a vertical one.
            // With this flag set mPoints[1] is read, so at least two points are needed.
            if (mHasStartArrow)
            {
                // on trace le triangle de la flèche au début avec la couleur du crayon
                float X2, X3, Y2, Y3;
                if (mPoints[0].Y == mPoints[1].Y)
                {
                    // Example: first point (5,2) and second point (3,2) put the tip at X 5 and the
                    // base at X 4.9, with corners at Y 2.025 and 1.975.
                    if (mPoints[0].X > mPoints[1].X)
                    {
                        X2 = mPoints[0].X - CORRECTIF_LONGUEUR;
                        X3 = mPoints[0].X - CORRECTIF_LONGUEUR;
                        Y2 = mPoints[0].Y + CORRECTIF_LARGEUR;
                        Y3 = mPoints[0].Y - CORRECTIF_LARGEUR;
                    }
                    else
                    {
                        X2 = mPoints[0].X + CORRECTIF_LONGUEUR;
                        X3 = mPoints[0].X + CORRECTIF_LONGUEUR;
                        Y2 = mPoints[0].Y + CORRECTIF_LARGEUR;
                        Y3 = mPoints[0].Y - CORRECTIF_LARGEUR;
                    }
                }
                else if (mPoints[0].Y > mPoints[1].Y)
                {
                    // A first point with the larger Y puts the base 0.1 toward smaller Y, which is
                    // toward the second point, with the corners spread 0.025 along X.
                    X2 = mPoints[0].X - CORRECTIF_LARGEUR;
                    X3 = mPoints[0].X + CORRECTIF_LARGEUR;
                    Y2 = mPoints[0].Y - CORRECTIF_LONGUEUR;
                    Y3 = mPoints[0].Y - CORRECTIF_LONGUEUR;
                }
                else
                {
                    X2 = mPoints[0].X - CORRECTIF_LARGEUR;
                    X3 = mPoints[0].X + CORRECTIF_LARGEUR;
                    Y2 = mPoints[0].Y + CORRECTIF_LONGUEUR;
                    Y3 = mPoints[0].Y + CORRECTIF_LONGUEUR;
                }

                // Tip first, then the two base corners; FillPolygon closes the triangle back to
                // the tip.
                PointF[] arrondBase = {new PointF(mPoints[0].X, mPoints[0].Y),
										 new PointF(X2, Y2),
										 new PointF(X3, Y3)};

                // Heads are filled in the main line's pen colour, so even a dashed or very thin
                // line gets a solid head.
                SolidBrush wBrush = new SolidBrush(mLVDisplayInfo.PenColor);
                graphics.FillPolygon(wBrush, arrondBase);
                wBrush.Dispose();
            }

            // Same construction mirrored on the last segment: the tip is the last point and the
            // base lies toward the point before it, so this branch also needs at least two points.
            if (mHasEndArrow)
            {
                // on trace le triangle de la flèche à la fin avec la couleur du crayon
                float X2, X3, Y2, Y3;
                if (mPoints[mPoints.Length - 1].Y == mPoints[mPoints.Length - 2].Y)
                {
                    // Example: last two points (3,2) then (5,2) put the tip at X 5 and the base at
                    // X 4.9, with corners at Y 2.025 and 1.975.
                    if (mPoints[mPoints.Length - 1].X > mPoints[mPoints.Length - 2].X)
                    {
                        X2 = mPoints[mPoints.Length - 1].X - CORRECTIF_LONGUEUR;
                        X3 = mPoints[mPoints.Length - 1].X - CORRECTIF_LONGUEUR;
                        Y2 = mPoints[mPoints.Length - 1].Y + CORRECTIF_LARGEUR;
                        Y3 = mPoints[mPoints.Length - 1].Y - CORRECTIF_LARGEUR;
                    }
                    else
                    {
                        X2 = mPoints[mPoints.Length - 1].X + CORRECTIF_LONGUEUR;
                        X3 = mPoints[mPoints.Length - 1].X + CORRECTIF_LONGUEUR;
                        Y2 = mPoints[mPoints.Length - 1].Y + CORRECTIF_LARGEUR;
                        Y3 = mPoints[mPoints.Length - 1].Y - CORRECTIF_LARGEUR;
                    }
                }
                else if (mPoints[mPoints.Length - 1].Y > mPoints[mPoints.Length - 2].Y)
                {
                    X2 = mPoints[mPoints.Length - 1].X - CORRECTIF_LARGEUR;
                    X3 = mPoints[mPoints.Length - 1].X + CORRECTIF_LARGEUR;
                    Y2 = mPoints[mPoints.Length - 1].Y - CORRECTIF_LONGUEUR;
                    Y3 = mPoints[mPoints.Length - 1].Y - CORRECTIF_LONGUEUR;
                }
                else
                {
                    X2 = mPoints[mPoints.Length - 1].X - CORRECTIF_LARGEUR;
                    X3 = mPoints[mPoints.Length - 1].X + CORRECTIF_LARGEUR;
                    Y2 = mPoints[mPoints.Length - 1].Y + CORRECTIF_LONGUEUR;
                    Y3 = mPoints[mPoints.Length - 1].Y + CORRECTIF_LONGUEUR;
                }

                PointF[] arrondBase = {new PointF(mPoints[mPoints.Length - 1].X, mPoints[mPoints.Length - 1].Y),
										 new PointF(X2, Y2),
										 new PointF(X3, Y3)};

                SolidBrush wBrush = new SolidBrush(mLVDisplayInfo.PenColor);
                graphics.FillPolygon(wBrush, arrondBase);
                wBrush.Dispose();
            }
        }

        /// <summary>Constructor.</summary>
        /// <remarks>Calls the base constructor.</remarks>
        /// <param name="paramPoints">Points of the polyline.</param>
        /// <param name="paramDisplayInfo">Display information.</param>
        public LVPolyline(PointF[] paramPoints, LVDisplayInfo paramDisplayInfo)
            : base(paramPoints, paramDisplayInfo)
        {
            // This constructor sets no shadow and no arrows, and both shadow-building paths use it
            // for the copy, so a shadow never has a shadow or arrowheads of its own.
            mIsVisible = true;
            mIsEnabled = true;

            mHasStartArrow = false;
            mHasEndArrow = false;
        }


        /// <summary>Constructor.</summary>
        /// <remarks>Calls the base constructor.</remarks>
        /// <param name="paramPoints">Points of the polyline.</param>
        /// <param name="paramDisplayInfo">Display information.</param>
        /// <param name="paramShadowCoord">Shadow coordinates.</param>
        public LVPolyline(PointF[] paramPoints, LVDisplayInfo paramDisplayInfo, PointF paramShadowCoord)
            : base(paramPoints, paramDisplayInfo)
        {
            mIsVisible = true;
            mIsEnabled = true;

            mHasStartArrow = false;
            mHasEndArrow = false;

            // A shadow is made only when both offsets are non-zero; an offset of (0, 0.1) or (0.1,
            // 0) leaves mLVVectorObject unset.
            mShadowCoord = paramShadowCoord;

            // Check if a shadow is needed.
            if ((mShadowCoord.X != 0F) && (mShadowCoord.Y != 0F))
            {
                // The point array is cloned so shifting it leaves the main line in place. Example:
                // point (1,2) with offset (0.1,0.1) becomes (1.1,2.1) in the shadow.
                PointF[] pts = (PointF[])paramPoints.Clone();
                for (int i = 0; i < pts.Length; ++i)
                {
                    pts[i].X += paramShadowCoord.X;
                    pts[i].Y += paramShadowCoord.Y;
                }

                // Create a new display info with the shadow color.
                LVDisplayInfo lvShadowDisplayInfo = (LVDisplayInfo)mLVDisplayInfo.Clone();
                lvShadowDisplayInfo.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;

                // Create a shadow object.
                mLVVectorObject = new LVPolyline(pts, lvShadowDisplayInfo);
            }
        }


        /// <summary>Real constructor.</summary>
        /// <param name="paramXmlNode">Contains the xml data for the polyline.</param>
        public LVPolyline(XmlNode paramXmlNode)
        {
            //*******************************************************************
            // on force le séparateur décimal à un '.' pour éviter les erreurs
            System.Globalization.NumberFormatInfo FormatInfo = new System.Globalization.CultureInfo("en-US", false).NumberFormat;

            // Coordinates, pen width and DrawingOrder always parse with '.' as the decimal
            // separator whatever the machine's culture, while the id and Layer integers parse with
            // the current culture.
            FormatInfo.NumberDecimalSeparator = ".";
            //*******************************************************************

            mIsVisible = true;

            /* variables utilisées dans le traitement */
            ArrayList lstCoordX = new ArrayList();
            // The two lists stay parallel: entry k of lstCoordX is the point whose sequence number
            // is entry k of lstCoordN, and every swap below moves both together.
            ArrayList lstCoordN = new ArrayList();

            // Defaults for absent elements: an empty line style matches neither NONE nor DOTTED,
            // so the line stays visible, and arrows and shadow stay off.
            string lineStyle = "";
            bool hasStartArrow = false;
            bool hasEndArrow = false;
            string Color = "";
            float width = 0;
            bool hasShadow = false;

            // The id and name are set only when the element's first attribute is named id; the
            // name becomes the element name, an underscore and the id, and Export2Xml later splits
            // it at the first underscore.
            if (paramXmlNode.Attributes[0].Name == "id")
            {
                mId = Convert.ToInt32(paramXmlNode.Attributes["id"].Value);
                mName = paramXmlNode.Name + "_" + paramXmlNode.Attributes["id"].Value;
            }

            // Child elements are matched by exact, case-sensitive name and unknown ones are
            // ignored. A repeated Pen, LineStyle, Layer or DrawingOrder replaces the earlier
            // value, a repeated Coordinate adds a point, and an arrow or shadow flag, once TRUE,
            // stays on.
            for (int i = 0; i < paramXmlNode.ChildNodes.Count; i++)
            {
                if (paramXmlNode.ChildNodes[i].Name == "Coordinate")
                {
                    // The y value is negated on load, flipping the file's Y axis. Each point is
                    // inserted at the front, so the lists hold the file order reversed until the
                    // sort below orders them by the n attribute.
                    lstCoordX.Insert(0, new PointF(float.Parse(paramXmlNode.ChildNodes[i].Attributes["x"].Value, FormatInfo), -float.Parse(paramXmlNode.ChildNodes[i].Attributes["y"].Value, FormatInfo)));
                    lstCoordN.Insert(0, int.Parse(paramXmlNode.ChildNodes[i].Attributes["n"].Value));
                }
                else if (paramXmlNode.ChildNodes[i].Name == "LineStyle")
                {
                    lineStyle = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
                }
                else if (paramXmlNode.ChildNodes[i].Name == "StartArrow")
                {
                    // Only the exact text TRUE turns an arrow on; any other value, including
                    // lower-case true, leaves it off. Export2Xml writes TRUE or FALSE to match.
                    if (paramXmlNode.ChildNodes[i].Attributes["value"].Value == "TRUE")
                    {
                        hasStartArrow = true;
                    }
                }
                else if (paramXmlNode.ChildNodes[i].Name == "EndArrow")
                {
                    if (paramXmlNode.ChildNodes[i].Attributes["value"].Value == "TRUE")
                    {
                        hasEndArrow = true;
                    }
                }
                else if (paramXmlNode.ChildNodes[i].Name == "Pen")
                {
                    Color = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
                    // This width applies only to SOLID or unstyled lines; DOTTED replaces it
                    // below.
                    width = float.Parse(paramXmlNode.ChildNodes[i].Attributes["width"].Value, FormatInfo);
                }
                else if (paramXmlNode.ChildNodes[i].Name == "ObjectStyle")
                {
                    string objectStyle = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
                }
                else if (paramXmlNode.ChildNodes[i].Name == "IsShadowed")
                {
                    if (paramXmlNode.ChildNodes[i].Attributes["value"].Value == "TRUE")
                    {
                        hasShadow = true;
                    }
                }

                else if (paramXmlNode.ChildNodes[i].Name == "Layer")
                {
                    // Export2Xml writes DrawingOrder with the invariant culture, so it reads back
                    // through the '.' format used here.
                    Layer = int.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value);
                }

                else if (paramXmlNode.ChildNodes[i].Name == "DrawingOrder")
                {
                    DrawingOrder = float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value, FormatInfo);
                }
            }

            // ranger les X et les Y dans l'ordre croissant du tableau
            // permettra par la suite d'avoir un tableau de point en
            // ordre technique et surtout dans l'ordre de tracé des lignes
            // Simple tri des points par ordre croissant
            // ------------------------------------------------------
            for (int i = 0; i < lstCoordX.Count; i++)
            {
                for (int j = 0; j < lstCoordX.Count; j++)
                {
                    // Comparing every pair (i, j) and swapping when n[i] < n[j] leaves both lists
                    // in ascending n order. Example: file order n = 1,2,3 arrives as [3,2,1]; at
                    // i=1 the swap with j=0 gives [2,3,1]; at i=2 the swaps with j=0 and j=1 give
                    // [1,3,2], then [1,2,3]. Equal numbers are never swapped with each other.
                    if ((int)lstCoordN[i] < (int)lstCoordN[j])
                    {
                        PointF tmpPointF;
                        tmpPointF = (PointF)lstCoordX[i];
                        lstCoordX[i] = lstCoordX[j];
                        lstCoordX[j] = tmpPointF;

                        int tmpInt;
                        tmpInt = (int)lstCoordN[i];
                        lstCoordN[i] = lstCoordN[j];
                        lstCoordN[j] = tmpInt;
                    }
                }
            }
            // -------------------------------------------------------

            mPoints = new System.Drawing.PointF[lstCoordX.Count];

            // Points land in ascending n order, which is the order DrawLines joins them and the
            // order the arrowheads use for first and last.
            for (int k = 0; k < lstCoordX.Count; k++)
            {
                mPoints.SetValue((PointF)lstCoordX[k], k);
            }

            ColorConverter myColorConverter = new ColorConverter();
            System.Drawing.Color myColor;
            int result;
            // A colour made only of hex digits is read as a 32-bit ARGB value whose top byte is
            // alpha: FF0000FF is opaque blue, while a six-digit value such as 00FF00 has alpha 0
            // and draws fully transparent. Anything else, such as a colour name, goes through
            // ColorConverter.
            if (int.TryParse(Color, System.Globalization.NumberStyles.AllowHexSpecifier, null, out result))
            {
                myColor = System.Drawing.Color.FromArgb(Convert.ToInt32(Color, 16));
            }
            else
            {
                myColor = (System.Drawing.Color)myColorConverter.ConvertFromString(Color);
            }

            if (hasStartArrow) mHasStartArrow = true;
            if (hasEndArrow) mHasEndArrow = true;

            // NONE hides the line, so Draw returns at once. No display info is built here and the
            // colour is kept only as the border colour; the visibility test in the shadow block
            // below keeps that block from cloning display info in this case.
            if (lineStyle == "NONE")
            {
                mIsVisible = false;
                base.BorderColor = myColor;
            }
            else
            {
                mLVDisplayInfo = new LVDisplayInfo(myColor, LVDisplayInfo.ColorMode.Outline);
                mLVDisplayInfo.PenWidth = width;
            }

            // DOTTED overrides the Pen width with a fixed 0.01 and a Dash pattern; Export2Xml
            // writes any non-solid dash style back as DOTTED.
            if (lineStyle == "DOTTED")
            {
                mLVDisplayInfo.PenDashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
                mLVDisplayInfo.PenWidth = 0.01F;
            }

            mIsEnabled = true;

            if (hasShadow == true)
            {
                // Shadows are built only for visible lines, so an invisible line with IsShadowed
                // TRUE gets none and Export2Xml will report no shadow for it.
                if (mIsVisible == true)
                {
                    // Copying first leaves mPoints untouched while the shadow points are shifted.
                    PointF[] shadowPoints = new PointF[mPoints.Length];

                    for (int i = 0; i < mPoints.Length; ++i)
                    {
                        shadowPoints[i] = mPoints[i];
                    }

                    // ajoute une valeur (ici 0.05 via les mises à jour des points en X/Y)
                    // en fonction de position du point de départ par rapport à largeur des lignes
                    // attention : il semble avoir besoin d'une petite différence pour qu'il
                    // affiche bien l'ombre portée, effet de bord !!!

                    for (int i = 0; i < shadowPoints.Length; ++i)
                    {
                        // Fixed offset of 0.05 on both axes, in place of the caller-supplied
                        // offset that the other constructor uses. Example: (2,-3) becomes
                        // (2.05,-2.95).
                        shadowPoints[i].X = shadowPoints[i].X + 0.05f;
                        shadowPoints[i].Y = shadowPoints[i].Y + 0.05f;
                    }

                    // Create a new display info with the shadow color.
                    LVDisplayInfo lvShadowDisplayInfo = (LVDisplayInfo)mLVDisplayInfo.Clone();
                    lvShadowDisplayInfo.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;

                    // Create a shadow object.
                    mLVVectorObject = new LVPolyline(shadowPoints, lvShadowDisplayInfo);
                }
            }
        }

        #endregion


        #region Protected Methods

        /// <summary>Computes the polyline bounding box.</summary>
        /// <returns>Polyline bounding box.</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override RectangleF GetBoundingBox()
        {
            // Starts from the first point, so an empty mPoints throws; index 0 is compared again
            // in the loop with no effect. The box covers only the vertices, not pen width,
            // arrowheads or the shadow. Example: (0,0), (2,-1) and (1,3) give X 0, Y -1, width 2,
            // height 4.
            float minX = mPoints[0].X;
            float minY = mPoints[0].Y;
            float maxX = mPoints[0].X;
            float maxY = mPoints[0].Y;

            for (int i = 0; i < mPoints.Length; ++i)
            {
                if (minX > mPoints[i].X)
                {
                    minX = mPoints[i].X;
                }

                if (minY > mPoints[i].Y)
                {
                    minY = mPoints[i].Y;
                }

                if (maxX < mPoints[i].X)
                {
                    maxX = mPoints[i].X;
                }

                if (maxY < mPoints[i].Y)
                {
                    maxY = mPoints[i].Y;
                }
            }
            // A single point gives a zero-size box, and points sharing one X or one Y give zero
            // width or zero height.
            return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }


        /// <summary>Sees if a point is on a polyline.</summary>
        /// <returns>Boolean.</returns>
        [System.Runtime.InteropServices.ComVisible(true)]
        public override bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor, float currentX, float currentY, Graphics g)
        {
            bool result = false;
            // Segments are tested one by one and the loop does not stop at the first hit; with
            // fewer than two points it returns false.
            for (int i = 0; i < mPoints.Length - 1; ++i)
            {
                // Each endpoint goes from drawing to screen units by adding the scroll offset and
                // then multiplying by the zoom. Example: (1,2) with currentX 10, currentY 5 and
                // zoom 2 becomes (22,14).
                PointF point1 = new PointF((mPoints[i].X + currentX) * zoomFactor, (mPoints[i].Y + currentY) * zoomFactor);
                PointF point2 = new PointF((mPoints[i + 1].X + currentX) * zoomFactor, (mPoints[i + 1].Y + currentY) * zoomFactor);

                // A vertical segment would give PointOnLine an infinite slope, so the click and
                // both endpoints have X and Y swapped, turning the segment into a horizontal one.
                if (point1.X == point2.X)
                {
                    if (this.PointOnLine(y, x, new PointF(point1.Y, point1.X), new PointF(point2.Y, point2.X)) == true)
                    {
                        result = true;
                    }
                }
                else
                {
                    if (this.PointOnLine(x, y, point1, point2) == true)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }
        #endregion


        #region Public Properties

        /// <summary>Return if we have to draw an arrow at the beggining of the polyline.</summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public bool HasStartArrow
        {
            // Changes take effect at the next Draw; a set flag there reads the first or last two
            // points, so the line needs at least two.
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return mHasStartArrow; }

            [System.Runtime.InteropServices.ComVisible(true)]
            set { mHasStartArrow = value; }
        }


        /// <summary>Return if we have to draw an arrow at the end of the polyline.</summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public bool HasEndArrow
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            get { return mHasEndArrow; }

            [System.Runtime.InteropServices.ComVisible(true)]
            set { mHasEndArrow = value; }
        }


        #endregion

        /*************************************************************/
        //
        // Fonction Export2Xml
        //
        // Cette fonction transforme le polyline en xml node
        //
        /*************************************************************/
        [System.Runtime.InteropServices.ComVisible(true)]
        public override XmlNode Export2Xml(XmlDocument aXmlDoc)
        {
            string lineStyle = "";

            // The line style is derived from the pen rather than stored: no pen gives NONE, a
            // solid pen SOLID, and every other dash style DOTTED, which the XML constructor reads
            // back as Dash with width 0.01.
            if (DisplayInfo.Pen == null)
            {
                lineStyle = "NONE";
            }
            else if (DisplayInfo.PenDashStyle == System.Drawing.Drawing2D.DashStyle.Solid)
            {
                lineStyle = "SOLID";
            }
            else
            {
                lineStyle = "DOTTED";
            }

            bool hasShadow = false;
            // A shadow is reported whenever the inner shadow object exists, whether it came from
            // IsShadowed or from the offset constructor; the offset itself is not written.
            if (this.VectorObject != null) hasShadow = true;

            // The element name is the part of Name before the first underscore, so Name must
            // contain one or Substring throws. Booleans go out as TRUE or FALSE to match the
            // loader's test, and the colour goes out as its upper-cased name.
            return LVVectorObjects2Xml.CreateSegmentObjectNode(aXmlDoc, this.Name.Substring(0, this.Name.IndexOf("_")), this.Id.ToString(), mPoints, lineStyle, DisplayInfo.PenWidth, HasStartArrow.ToString().ToUpper(), this.HasEndArrow.ToString().ToUpper(), DisplayInfo.PenColor.Name.ToString().ToUpper(), hasShadow, Layer.ToString(), DrawingOrder.ToString(CultureInfo.InvariantCulture));
        }

        // partie pour check des clics

        bool PointOnLine(int x, int y, PointF point1, PointF point2)
        {
            bool result = false;

            PointF p1, p2 = new PointF();

            // The endpoints are ordered by Y so the range test below can treat p1 as the low end
            // and p2 as the high end.
            if (point1.Y > point2.Y)
            {
                p1 = point2;
                p2 = point1;
            }
            else
            {
                p1 = point1;
                p2 = point2;
            }

            // Rejects clicks more than 3 units above or below the segment's Y span before any
            // slope is computed.
            if (y >= p1.Y - 3 && y <= p2.Y + 3)
            {
                // The two branches differ only in which endpoint bounds the X range; the slope and
                // the final test are the same.
                if (p1.X > p2.X)
                {
                    if (x >= p2.X - 3 && x <= p1.X + 3)
                    {
                        float a = (p2.Y - p1.Y) / (p2.X - p1.X);
                        float b = p1.Y - a * p1.X;
                        float yy = a * x + b;
                        // Tolerance is measured vertically from the line y = a·x + b, so for steep
                        // segments the band measured across the line is narrower than 3.
                        if (y >= yy - 3 && y <= yy + 3)
                        {
                            result = true;
                        }
                    }
                }
                else
                {
                    if (x >= p1.X - 3 && x <= p2.X + 3)
                    {
                        // Example: p1 (0,0) and p2 (10,5) give a 0.5 and b 0; a click at (4,3)
                        // gives yy 2 and hits, while one at (4,6) misses.
                        float a = (p2.Y - p1.Y) / (p2.X - p1.X);
                        float b = p1.Y - a * p1.X;
                        float yy = a * x + b;
                        if (y >= yy - 3 && y <= yy + 3)
                        {
                            result = true;
                        }
                    }
                }
            }
            return result;
        }



    }// end of class
}
