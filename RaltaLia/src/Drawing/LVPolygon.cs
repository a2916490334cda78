/*
 * Represents a closed polygon built either from a point array with display settings or from an XML
 * node, optionally carrying a shadow polygon in mLVVectorObject offset from the original points.
 * Draw paints in layers: the shadow's outline and fill, then this polygon's fill, then its
 * outline, holding a Monitor lock on each pen or brush while GDI+ uses it. Hit testing adds up
 * through Angle2D the signed angles each edge spans around the mouse point, and GetBoundingBox
 * scans the points for their extremes. Export2Xml writes the line style, fill state and shadow
 * flag back as keywords the XML constructor reads.
 */
using System;
using System.Runtime.CompilerServices;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections;
using System.CodeDom.Compiler;
using System.Drawing.Design;
using System.Globalization;
using System.Management;
using System.Resources;
using System.Runtime.Remoting;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using System.Threading;
namespace RaltaLia.Drawing{
	/// <summary>
	/// Classe qui représente un type d'élément de la retranscription vectorielle. C'est un polygone fermé.
	/// </summary>
	internal class LVPolygon : LVVectorObject
	{
        
		/// <summary>
		/// Dessiner un objet dans le IDrawingEngine
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public override void  Draw(IDrawingEngine paramDrawingEngine)
		{
			// A hidden polygon draws nothing, including its shadow.
			if (mIsVisible)
			{
				Graphics graphicsTemp = paramDrawingEngine.GetGraphics();
				// The shadow is drawn first so the polygon covers it. Its outline is drawn only
				// when this polygon's own pen is set, and mLVVectorObject must be an LVPolygon, as
				// both shadow-building constructors make it.
				if (mLVVectorObject != null)
				{
					if (mLVDisplayInfo.Pen != null)
					{
                        Pen penTmp = ((LVPolygon)mLVVectorObject).DisplayInfo.Pen;
                        bool _paramLockTaken = false;
                        try
                        {
                            // The lock is held on the pen object itself, so other threads that
                            // lock the same pen wait while it is in use here; the flag makes Exit
                            // run only if Enter took the lock.
                            System.Threading.Monitor.Enter(penTmp, ref _paramLockTaken);
                            graphicsTemp.DrawPolygon(((LVPolygon)mLVVectorObject).DisplayInfo.Pen, ((LVPolygon)mLVVectorObject).mPoints);
                        }
                        finally
                        {
                            if (_paramLockTaken)
                                System.Threading.Monitor.Exit(penTmp);
                        }
                    }
				}
				// Filling depends on this polygon's mIsFilled, not the shadow's, and the shadow is
				// filled before this polygon's own fill.
				if (mIsFilled)
				{
					if (mLVVectorObject != null)
					{
                        SolidBrush brushTmp = ((LVPolygon)mLVVectorObject).DisplayInfo.Brush;
                        bool _paramLockTaken = false;
                        try
                        {
                            System.Threading.Monitor.Enter(brushTmp, ref _paramLockTaken);
                            graphicsTemp.FillPolygon(((LVPolygon)mLVVectorObject).DisplayInfo.Brush, ((LVPolygon)mLVVectorObject).mPoints);
                        }
                        finally
                        {
                            if (_paramLockTaken)
                                System.Threading.Monitor.Exit(brushTmp);
                        }
                    }
                    SolidBrush brushTmp2 = mLVDisplayInfo.Brush;
                    bool _paramLockTaken2 = false;
                    try
                    {
                        System.Threading.Monitor.Enter(brushTmp2, ref _paramLockTaken2);
                        graphicsTemp.FillPolygon(mLVDisplayInfo.Brush, mPoints);
                    }
                    finally
                    {
                        if (_paramLockTaken2)
                            System.Threading.Monitor.Exit(brushTmp2);
                    }
                }
				//Proceder une deuxieme fois pour ajouter la bordure noire
				//au pourtour de l'objet
				if (mLVDisplayInfo.Pen != null)
				{
                    // Drawn last so that the border lies over the fill.
                    Pen penTmp = mLVDisplayInfo.Pen;
                    bool _paramLockTaken = false;
                    try
                    {
                        System.Threading.Monitor.Enter(penTmp, ref _paramLockTaken);
                        graphicsTemp.DrawPolygon(mLVDisplayInfo.Pen, mPoints);
                    } 
                    finally
                    {
                        if (_paramLockTaken)
                            System.Threading.Monitor.Exit(penTmp);
                    }
                }
            }
        }
        
		/// <summary>
		/// Builds a polygon without a shadow; the base constructor takes the points and display
		/// settings.
		/// </summary>
		public LVPolygon(PointF[] paramPoints, LVDisplayInfo paramDisplayInfo, bool paramIsFilled):base(paramPoints, paramDisplayInfo)
		{
			mIsVisible = true;
			mIsEnabled = true;
        	mIsFilled = paramIsFilled;
        }
        
		public LVPolygon(PointF[] paramPoints, LVDisplayInfo paramDisplayInfo, bool paramIsFilled, bool paramIsShadowed):base(paramPoints, paramDisplayInfo)
		{
			mIsVisible = true;
			mIsEnabled = true;
        	mIsFilled = paramIsFilled;
        	// The shadow copy is shifted by mShadowCoord and is always built unfilled, whatever
        	// paramIsFilled is.
        	if (paramIsShadowed == true)
        	{//Ajouter le décalage au objet branché
				// Clone copies the PointF values, so shifting the shadow leaves paramPoints
				// untouched.
				PointF[] cloneArray = (PointF[]) paramPoints.Clone();
				for (int i = 0; i < cloneArray.Length; i++)
				{
					cloneArray[i].X = cloneArray[i].X + mShadowCoord.X;
					cloneArray[i].Y = cloneArray[i].Y + mShadowCoord.Y;
				}
        		
				// The shadow gets its own display info from Clone before both of its colours are
				// set to the shadow colour.
				LVDisplayInfo tempLVDisplayInfo = (LVDisplayInfo) mLVDisplayInfo.Clone();
				tempLVDisplayInfo.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				tempLVDisplayInfo.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				mLVVectorObject = new LVPolygon(cloneArray, tempLVDisplayInfo, false);
            }
        }
        
		/// <summary>
		/// Permet de créer un objet LVPolygon à partir d'un xml
		/// </summary>
		public LVPolygon(XmlNode paramXmlNode)
		{
			NumberFormatInfo formatProvider = new CultureInfo("en-US", false).NumberFormat;
			formatProvider.NumberDecimalSeparator = ".";
			mIsVisible = true;
			ArrayList arrayListPoints = new ArrayList();
			ArrayList arrayListN = new ArrayList();
			string lineStyle = "";
			float penWidth = 0;
			string objectStyle = "";
			string hexPenColor = "";
			string hexBrushColor = "";
			bool isShadowed = false;
			// Id and name are taken only when the first attribute is named id; Export2Xml later
			// relies on the underscore in the name.
			if (paramXmlNode.Attributes[0].Name == "id")
			{
				this.mId = Convert.ToInt32(paramXmlNode.Attributes["id"].Value);
				this.mName = paramXmlNode.Name + "_" + paramXmlNode.Attributes["id"].Value;
			}
			for (int i = 0; i < paramXmlNode.ChildNodes.Count; i++)
			{
				if (paramXmlNode.ChildNodes[i].Name == "Coordinate")
				{
					// Points are inserted at the front with y negated, and their n indexes are
					// kept in step in arrayListN.
					arrayListPoints.Insert(0, new PointF(float.Parse(paramXmlNode.ChildNodes[i].Attributes["x"].Value, formatProvider), -float.Parse(paramXmlNode.ChildNodes[i].Attributes["y"].Value, formatProvider)));
					arrayListN.Insert(0, int.Parse(paramXmlNode.ChildNodes[i].Attributes["n"].Value));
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
					hexPenColor = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
					penWidth = float.Parse(paramXmlNode.ChildNodes[i].Attributes["width"].Value, formatProvider);
				}
				else if (paramXmlNode.ChildNodes[i].Name == "Brush")
				{
					hexBrushColor = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
					string xmlBrushType = paramXmlNode.ChildNodes[i].Attributes["brushType"].Value;
				}
				else if (paramXmlNode.ChildNodes[i].Name == "IsShadowed")
				{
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
					this.DrawingOrder = float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value, formatProvider);
				}
			}
            // Same exchange sort as the text object: comparing every pair and swapping when n[j] <
            // n[k] leaves the points in ascending n order.
            for (int j = 0; j < arrayListPoints.Count; j++)
            {
                for (int k = 0; k < arrayListPoints.Count; k++)
                {
                    if ((int)arrayListN[j] < (int)arrayListN[k])
                    {
                        PointF temp = (PointF)arrayListPoints[j];
                        arrayListPoints[j] = arrayListPoints[k];
                        arrayListPoints[k] = temp;
                        int tempN = (int)arrayListN[j];
                        arrayListN[j] = arrayListN[k];
                        arrayListN[k] = tempN;
                    }
                }
            }
            mPoints = new PointF[arrayListPoints.Count];
			for (int l = 0; l < arrayListPoints.Count; l++)
			{
				mPoints.SetValue((PointF) arrayListPoints[l], l);
			}
			ColorConverter colorConverter = new ColorConverter();
			int dummy = 0;
			Color penColor;
			// Values made only of hex digits are read as packed ARGB (six digits or fewer as opaque
			// RGB), and other text goes through ColorConverter as a colour name.
			if (int.TryParse(hexPenColor, NumberStyles.AllowHexSpecifier, null, out dummy))
			{ //C'est une couleur en code hexa 6 caractères
				penColor = Color.FromArgb(System.Convert.ToInt32(hexPenColor, 16));
				// Example: 0000FF has alpha 0 after parsing and is made opaque blue.
				if (hexPenColor.Length <= 6)
					penColor = Color.FromArgb(255, penColor);
			}
			else
			{
				penColor = (Color) colorConverter.ConvertFromString(hexPenColor);
			}
			Color brushColor;
			// The brush colour is read by the same rule. A missing Brush child leaves the string
			// empty, which fails the hex test and goes to ColorConverter.
			if (int.TryParse(hexBrushColor, NumberStyles.AllowHexSpecifier, null, out dummy))
			{ //C'est une couleur en code hexa 6 caractères
				brushColor = Color.FromArgb(System.Convert.ToInt32(hexBrushColor, 16));
				if (hexBrushColor.Length <= 6)
					brushColor = Color.FromArgb(255, brushColor);
			}
			else
			{
				brushColor = (Color) colorConverter.ConvertFromString(hexBrushColor);
			}
			//Il existe 4 manières de tracer un objet avec les outils disponibles
			//1. Objet vide, bordure pointillés;
			//2. Objet vide, bordure continue;
			//3. Objet rempli, bordure pointillés;
			//4. Objet rempli, bordure continue.
			if (objectStyle == "FULL")
			{ //Remplir l'objet
				mIsFilled = true;
				if (lineStyle == "NONE")
				{ //Ne pas tracer de bordure mais remplir
					mLVDisplayInfo = new LVDisplayInfo(brushColor, LVDisplayInfo.ColorMode.Fill);
					BorderColor = penColor; //Cela corrige le cas des objets remplis sans bordure.
				}
				else
				{ //Tracer une bordure et remplir
					mLVDisplayInfo = new LVDisplayInfo(penColor, brushColor);
					mLVDisplayInfo.PenWidth = penWidth;
				}
			}
			else if (objectStyle == "EMPTY")
			{ //Objet vide
				mIsFilled = false;
				if (lineStyle == "NONE")
				{ //Ne pas tracer de bordure mais remplir avec une couleur
					//Transparente car l'objet ne sera pas rempli
					mLVDisplayInfo = new LVDisplayInfo(Color.Transparent, Color.Transparent);
					// An empty object without a border has nothing to show, so it is hidden; this
					// also keeps the shadow below from being built.
					mIsVisible = false;
				}
				else
				{ //Tracer une bordure et ne pas remplir l'objet
					mLVDisplayInfo = new LVDisplayInfo(penColor, LVDisplayInfo.ColorMode.Outline);
					mLVDisplayInfo.PenWidth = penWidth;
				}
				//On sauve la couleur de remplissage au cas où,
				// par exemple, l'utilisateur sélectionne remplir l'objet
				FillColor = brushColor;
			}
			// DOTTED switches to a dashed line and replaces the pen width read from the Pen child
			// with 0.01, for filled and empty objects alike.
			if (lineStyle == "DOTTED")
			{
				mLVDisplayInfo.PenDashStyle = DashStyle.Dash;
				mLVDisplayInfo.PenWidth = 1e-2F;
			}
			mIsEnabled = true;
			// The XML shadow is offset by a fixed 0.05 on both axes rather than by mShadowCoord,
			// and it copies this polygon's fill state.
			if (isShadowed && mIsVisible)
			{
				// The points are copied one by one into a new array, so the offsets below do not
				// move mPoints.
				PointF[] cloneArray = new PointF[mPoints.Length];
				for (int j = 0; j < mPoints.Length; j++)
				{
					cloneArray[j] = mPoints[j];
				}
				for (int k = 0; k < cloneArray.Length; k++)
				{
					cloneArray[k].X = cloneArray[k].X + 0.05F;
					cloneArray[k].Y = cloneArray[k].Y + 0.05F;
				}
				LVDisplayInfo tempLVDisplayInfo = (LVDisplayInfo) mLVDisplayInfo.Clone();
				tempLVDisplayInfo.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				tempLVDisplayInfo.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				mLVVectorObject = new LVPolygon(cloneArray, tempLVDisplayInfo, mIsFilled);
            }
        }
        
		/// <summary>
		/// Méthode qui permet d'obtenir le BoundingBox d'un objet (utilisateurs seulement)
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public override RectangleF GetBoundingBox()
		{
			// The extremes are seeded with the first point, so an empty point array throws here.
			// Example: (1,4), (3,2) and (2,5) give min (1,2) and max (3,5), a box at (1,2) of size
			// 2 by 3.
			float minX = mPoints[0].X;
			float minY = mPoints[0].Y;
			float maxX = mPoints[0].X;
			float maxY = mPoints[0].Y;
			for (int i = 0; i < mPoints.Length; i++)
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
			return new RectangleF(minX, minY, maxX - minX, maxY - minY);
        }
        
		/// <summary>
		/// Retourne true si un point appartient à l'objet (utilisateurs seulement)
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public override bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor, float currentX, float currentY, Graphics g)
		{
			// Winding test: each vertex is mapped to device pixels and taken relative to the mouse
			// position, and the signed angles between consecutive vertices are summed, with the
			// modulo closing the polygon through the last-to-first edge. Around an inside point
			// the sum is about plus or minus 2π, around an outside one about 0, so π is the split.
			// Example: a square around the point gives four edges of π/2 each, 2π in total, a hit.
			float angle = 0;
			for (int i = 0; i < mPoints.Length; i++)
			{
				PointF p1 = new PointF((mPoints[i].X + currentX) * zoomFactor - (x - rect.Left), (mPoints[i].Y + currentY) * zoomFactor - (y - rect.Top));
				PointF p2 = new PointF((mPoints[(i + 1) % mPoints.Length].X + currentX) * zoomFactor - (x - rect.Left), (mPoints[(i + 1) % mPoints.Length].Y + currentY) * zoomFactor - (y - rect.Top));
				angle = angle + Angle2D(new PointF(p1.X, p1.Y), new PointF(p2.X, p2.Y));
			}
			// With no points the loop does nothing, so the sum stays 0 and the result is false.
			if (System.Math.Abs(angle) < System.Math.PI)
			{
				return false;
			}
			return true;
        }

        
		/// <summary>
		/// Permet de sauvegarder l'objet en format .xml
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public override XmlNode Export2Xml(XmlDocument aXmlDoc)
		{
			// A missing pen is written as NONE, a solid pen as SOLID and any other dash style as
			// DOTTED, which the constructor reads back as a dashed line of width 0.01.
			string lineStyle = "";
			if (DisplayInfo.Pen == null)
			{
				lineStyle = "NONE";
			}
			else if (DisplayInfo.PenDashStyle == DashStyle.Solid)
			{
				lineStyle = "SOLID";
			}
			else
			{
				lineStyle = "DOTTED";
			}
            
			// The shadow flag is true whenever an object is attached through VectorObject; the
			// shadow's offset itself is not passed.
			bool isShadowed = false;
			if (this.VectorObject != null)
			{
				isShadowed = true;
			}
            
			string objectstyle = "EMPTY";
			if (this.IsFilled)
			{
				objectstyle = "FULL";
			}
            
			// FillColor, not the display info's brush colour, is written as the brush colour, and
			// the brush type is always SOLID. For an unnamed colour, Color.Name is its ARGB hex,
			// so after upper-casing it reads back through the constructor's hex branch with its
			// alpha kept. The name split needs an underscore, as in the text object's export.
			return LVVectorObjects2Xml.CreateVariousObjectNode(aXmlDoc, this.Name.Substring(0, Name.IndexOf("_")), this.Id.ToString(), this.mPoints, lineStyle, this.DisplayInfo.PenWidth, objectstyle, this.DisplayInfo.PenColor.Name.ToString().ToUpper(), this.FillColor.Name.ToString().ToUpper(), "SOLID", isShadowed, this.Layer.ToString(), this.DrawingOrder.ToString(CultureInfo.InvariantCulture));
        }
        
		/// <summary>
		/// Retourne L'angle de 2 points
		/// </summary>
		private float Angle2D(PointF vector1, PointF vector2)
		{
			// Returns the signed turn from vector1 to vector2, brought into the range −π to π by
			// whole turns. Example: angles of 170° and −170° differ by −340°, which becomes 20°.
			float theta1 = (float) System.Math.Atan2(vector1.Y, vector1.X);
			float theta2 = (float) System.Math.Atan2(vector2.Y, vector2.X);
			float dtheta = theta2 - theta1;
			while (dtheta > System.Math.PI)
			{
				dtheta = dtheta - (float) ((2 * System.Math.PI));
			}
			while (dtheta < - System.Math.PI)
			{
				dtheta = dtheta + (float) ((2 * System.Math.PI));
			}
			return dtheta;
		}
	}
}
