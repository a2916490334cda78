/*
 * Draws an open cardinal spline through a list of points with a given tension, optionally drawing
 * first a shadow copy shifted by an offset in the default shadow color. The shadow is a second
 * LVCurve kept in mLVVectorObject, which Draw paints before the main curve. The XmlNode
 * constructor reads points, pen, line style, tension, shadow flag, layer and drawing order, sorts
 * the points by their n attribute, and builds the pen settings. Export2Xml writes the same fields
 * back. IsPointOver hit-tests the straight segments between consecutive points with a 3-pixel
 * tolerance, using PointOnLine.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Xml;

namespace RaltaLia.Drawing
{
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	[ComVisible(true)]
	internal class LVCurve : LVVectorObject
	{
		/// <summary>
		/// Spline tension passed to DrawCurve; it stays 0 when no TENSION node is read, and tension
		/// 0 draws straight segments between the points.
		/// </summary>
		private float tension;

		[ComVisible(true)]
		public override void Draw(IDrawingEngine paramDrawingEngine)
		{
			if(mIsVisible)
			{
				Graphics g = paramDrawingEngine.GetGraphics();
                // The shadow is drawn first so the main curve paints over it.
                if (this.mLVVectorObject != null)
                {
                    Pen pen = ((LVCurve)mLVVectorObject).DisplayInfo.Pen;
                    // Drawing happens inside a lock on the pen object, so other code that locks
                    // the same pen cannot use it at the same moment.
                    lock (pen) {
                        g.DrawCurve(((LVCurve)mLVVectorObject).DisplayInfo.Pen, ((LVCurve)mLVVectorObject).mPoints, tension);
                    }
                }
                {
                    // This block has no condition, so the main curve is drawn whenever the object
                    // is visible, with or without a shadow.
                    Pen pen = mLVDisplayInfo.Pen;
                    lock (pen) {
                        g.DrawCurve(mLVDisplayInfo.Pen, mPoints, tension);
                    }
                }
			}
		}
		
		public LVCurve(PointF[] paramPoints, LVDisplayInfo paramDisplayInfo) : base(paramPoints, paramDisplayInfo)
		{
			this.mIsVisible = true;
			this.mIsEnabled = true;
		}

		public LVCurve(PointF[] paramPoints, LVDisplayInfo paramDisplayInfo, PointF paramShadowCoord) : base(paramPoints, paramDisplayInfo)
		{
			this.mIsVisible = true;
			this.mIsEnabled = true;
			this.mShadowCoord = paramShadowCoord;
			
			// A shadow is made only when both offsets are non-zero. An offset such as (2, 0) gives
			// none.
			if(mShadowCoord.X != 0 && mShadowCoord.Y != 0)
			{
				// Clone copies the PointF values, so shifting them leaves paramPoints unchanged.
				// Example: offset (2, 3) moves (10, 10) to (12, 13).
				PointF[] myPoints = (PointF[])paramPoints.Clone();

				for(int i = 0 ; i<myPoints.Length ; i++)
				{
					myPoints[i].X += paramShadowCoord.X;
					myPoints[i].Y += paramShadowCoord.Y;
				}

				LVDisplayInfo shadowDisplayInfo = (LVDisplayInfo)mLVDisplayInfo.Clone();
				shadowDisplayInfo.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;

				// The shadow is built with the two-argument constructor, so it has no shadow of
				// its own.
				mLVVectorObject = new LVCurve(myPoints, shadowDisplayInfo);
			}
		}

		/// <summary>
		/// XmlNode constructor : LVCurve
		/// </summary>
		/// <param name="paramXmlNode"></param>
		public LVCurve(XmlNode paramXmlNode)
		{
			// A fixed en-US culture with "." as the decimal separator makes values like "1.5"
			// parse the same on any machine culture.
			System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US", false);
			System.Globalization.NumberFormatInfo nfi = ci.NumberFormat;
			nfi.NumberDecimalSeparator = ".";

			mIsVisible = true;

			System.Collections.ArrayList aPoints = new System.Collections.ArrayList();
			System.Collections.ArrayList aIndex = new System.Collections.ArrayList();

			string penDashType = "";
			string strColor = "";
			float penWidth = 0f;
			bool isShadowed = false;

			if(paramXmlNode.Attributes[0].Name == "id")
			{
				this.mId = Convert.ToInt32(paramXmlNode.Attributes["id"].Value);
				this.mName = paramXmlNode.Name +"_"+ paramXmlNode.Attributes["id"].Value;
			}

			for(int i=0; i<paramXmlNode.ChildNodes.Count; i++)
			{
				if(paramXmlNode.ChildNodes[i].Name == "Coordinate") 
				{
					// As with the other shapes, points are prepended in reverse document order
					// with y negated, and aIndex is kept parallel for the sort below.
					aPoints.Insert(0, new PointF(float.Parse(paramXmlNode.ChildNodes[i].Attributes["x"].Value, nfi), -float.Parse(paramXmlNode.ChildNodes[i].Attributes["y"].Value, nfi)));
					aIndex.Insert(0, int.Parse(paramXmlNode.ChildNodes[i].Attributes["n"].Value));

					continue;
				}
				if(paramXmlNode.ChildNodes[i].Name == "LineStyle") 
				{
					penDashType = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
					continue;
				}
				else if(paramXmlNode.ChildNodes[i].Name == "Pen") 
				{
                    // The color is kept as text and converted after the loop, once every child has
                    // been read.
                    strColor = paramXmlNode.ChildNodes[i].Attributes["color"].Value;

					penWidth = float.Parse(paramXmlNode.ChildNodes[i].Attributes["width"].Value, nfi);
					continue;
				}
				else if(paramXmlNode.ChildNodes[i].Name == "ObjectStyle")
				{
					string style = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
					continue;
				}
				else if(paramXmlNode.ChildNodes[i].Name == "IsShadowed")
				{
					if(paramXmlNode.ChildNodes[i].Attributes["value"].Value == "TRUE")
						isShadowed = true;
					continue;
				}
				else if(paramXmlNode.ChildNodes[i].Name == "TENSION")
				{
					// Tension is stored in the field directly; if it is absent it keeps its
					// default value.
					this.tension = float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value, nfi);
					continue;
				}
               if (paramXmlNode.ChildNodes[i].Name == "Layer")
               {
                  this.Layer = int.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value);
               }
               if (paramXmlNode.ChildNodes[i].Name == "DrawingOrder")
               {
                  this.DrawingOrder = float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value, nfi);
               }
			}

			// Classement des points par ordre croissant de ID
			for(int i=0; i<aPoints.Count; i++)
			{
				for(int j=0; j<aPoints.Count; j++)
				{
					// The same ascending sort by n as the other shapes; the final order depends
					// only on the n values, not on document order.
					if((int)aIndex[i] < (int)aIndex[j])
					{
						// swaping
						PointF pt = (PointF)aPoints[i];
						aPoints[i] = aPoints[j];
						aPoints[j] = pt;
						
						int n = (int)aIndex[i];
						aIndex[i] = aIndex[j];
						aIndex[j] = n;
					}
				}
			}
			mPoints = new PointF[aPoints.Count];
			for(int i=0; i<aPoints.Count; i++)
			{
				mPoints.SetValue((PointF)aPoints[i], i);
			}

			ColorConverter colorConverter = new ColorConverter();
            int result;
            Color c;
            // A string that parses as hex is read as a packed ARGB value. For example, "FF0000FF"
            // gives alpha 255 and blue 255, an opaque blue. Other strings, such as "RED", go
            // through ColorConverter as color names.
            if (Int32.TryParse(strColor, System.Globalization.NumberStyles.AllowHexSpecifier, null, out result))
            {
                c = Color.FromArgb(Convert.ToInt32(strColor, 16));
            }
            else {
                c = (Color)colorConverter.ConvertFromString(strColor);
            }

            // With line style NONE the curve is hidden and no display info is created here; the
            // color is kept only as the border color.
            if (penDashType == "NONE") 
			{
				mIsVisible = false;
				BorderColor = c;
			}
			else 
			{
				mLVDisplayInfo = new LVDisplayInfo(c, LVDisplayInfo.ColorMode.Outline);
				mLVDisplayInfo.PenWidth = penWidth;
			}
			// A DOTTED style replaces the width read from the Pen node with 0.01.
			if(penDashType == "DOTTED") 
			{
				mLVDisplayInfo.PenDashStyle = DashStyle.Dash;
				mLVDisplayInfo.PenWidth = 0.01f;
			}
				
			this.mIsEnabled = true;

			// The XML shadow uses a fixed offset of 0.05 on both axes, and is built only for a
			// visible curve.
			if(isShadowed && mIsVisible)
			{
				PointF[] pointsArray = new PointF[mPoints.Length];
				for(int i=0; i<mPoints.Length; i++)
				{
					pointsArray[i] = mPoints[i];
				}
				for(int i=0; i<pointsArray.Length; i++)
				{
					pointsArray[i].X += 0.05f;
					pointsArray[i].Y += 0.05f;
				}

				LVDisplayInfo shadowDisplayInfo = (LVDisplayInfo)mLVDisplayInfo.Clone();
				shadowDisplayInfo.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;

				mLVVectorObject = new LVCurve(pointsArray, shadowDisplayInfo);
			}
		}
		
		[ComVisible(true)]
		public override RectangleF GetBoundingBox()
		{
			// Needs at least one point; the box spans the smallest and largest x and y over all
			// points.
			float minX = this.mPoints[0].X;
			float minY = this.mPoints[0].Y;
			float maxX = this.mPoints[0].X;
			float maxY = this.mPoints[0].Y;
			for(int i=0; i<mPoints.Length;i ++)
			{
				if(minX > this.mPoints[i].X)
					minX = this.mPoints[i].X;
				if(minY > this.mPoints[i].Y)
					minY = this.mPoints[i].Y;
				if(maxX < this.mPoints[i].X)
					maxX = this.mPoints[i].X;
				if(maxY < this.mPoints[i].Y)
					maxY = this.mPoints[i].Y;
			}

			return new RectangleF(minX, minY, maxX - minX, maxY - minY);
		}
		
		[ComVisible(true)]
		public override bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor, float currentX, float currentY, Graphics g)
		{
			bool result = false;
			// Tests the straight segments between consecutive points, not the drawn spline; a
			// curve with fewer than two points never reports a hit.
			for(int i=0; i<this.mPoints.Length-1; i++)
			{
				// Points are converted to screen pixels by adding the pan offset and scaling by
				// zoom. The mouse x and y are compared with them directly, without subtracting
				// rect.
				PointF point1 = new PointF((mPoints[i].X + currentX)*zoomFactor, 					
										   (mPoints[i].Y + currentY)*zoomFactor);
				PointF point2 = new PointF((mPoints[i+1].X + currentX)*zoomFactor, 		
										   (mPoints[i+1].Y + currentY)*zoomFactor);

				// For a vertical segment the axes are swapped before calling PointOnLine, so its
				// slope is computed on a non-vertical line and avoids dividing by zero.
				if(point1.X == point2.X)
				{
					if(PointOnLine(y, x, new PointF(point1.Y, point1.X), new PointF(point2.Y, point2.X)))
						result = true;
				}
				else if(PointOnLine(x, y, point1, point2))
				{
					result = true;
				}			
			}

			return result;
		}
		
		[ComVisible(true)]
		public override XmlNode Export2Xml(XmlDocument aXmlDoc)
		{
			string style = "";
			// The style written out is NONE when there is no pen, SOLID for a solid dash style,
			// and DOTTED for any other style.
			if(this.DisplayInfo.Pen == null)
			{
				style = "NONE";
			}
			else if(this.DisplayInfo.PenDashStyle == DashStyle.Solid)
			{
				style = "SOLID";
			}
			else
			{
				style = "DOTTED";
			}
			bool shadow = false;
			if(this.VectorObject != null) shadow = true;
			// Color.Name gives a known color's name or, for an ARGB color, its hex digits.
			// Upper-cased, both forms parse back through the XML constructor's color rules.
			return LVVectorObjects2Xml.CreateCurveObjectNode(aXmlDoc,this.Name.Substring(0,this.Name.IndexOf("_")),this.Id.ToString(), 
															this.mPoints, style, this.DisplayInfo.PenWidth,
															this.tension,
															this.DisplayInfo.PenColor.Name.ToString().ToUpper(), shadow,
                                                            this.Layer.ToString(),
                                                            this.DrawingOrder.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}

		[ComVisible(true)]
		public float Tension
		{
			[ComVisible(true)]
			get{ return tension; }
			[ComVisible(true)]
			set{ tension = value; }
		}

		/// <summary>
		/// Accepts the point when it lies within 3 pixels of the segment's box and within 3 pixels
		/// vertically of the line through both ends. Example: for segment (0,0) to (10,10), the
		/// point (5,7) passes because the line gives 5 at x = 5.
		/// </summary>
		private bool PointOnLine(int x, int y, PointF point1, PointF point2)
		{
			bool POSeg = false; //PointOnSegment
			PointF third;
			PointF last;
			if(point1.Y > point2.Y)
			{
				third	= point2;
				last	= point1;
			}
			else
			{
				third	= point1;
				last	= point2;
			}
			float a;
			float b;
			float foo;
			// third is the end with the smaller y, so this checks y against the segment's y range
			// widened by 3 on each side.
			if(y >= third.Y-3 && y <= last.Y+3)
			{
				if(third.X > last.X)
				{
					if(x >= last.X-3 && x <= third.X+3)
					{
						// Slope and intercept of the line through both ends. If both ends are the
						// same point, the slope is 0/0 (NaN), every comparison is false, and the
						// result is false.
						a = (last.Y - third.Y)/(last.X - third.X);
						b = third.Y - a*third.X;
						foo = a*x +b;
						if(y >= foo-3 && y <= foo+3)
						{
							POSeg = true;
						}
					}				
				}
				else
				{
					if(x >= third.X-3 && x <= last.X+3)
					{
						a = (last.Y - third.Y)/(last.X - third.X);
						b = third.Y - a*third.X;
						foo = a*x +b;
						if(y >= foo-3 && y <= foo+3)
						{
							POSeg = true;
						}
					}				
				}
			}
			return POSeg;
		}


	}
}
