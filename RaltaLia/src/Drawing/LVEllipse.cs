/*
 * Models an ellipse or a pie in the vector drawing as a top-left corner in mPoints[0] plus mWidth
 * and mHeight; a StartAngle equal to NO_ANGLE means a full ellipse, and any other value means a
 * pie. Objects are built from two corners, a rectangle or an XML node. The shadowed variants also
 * build a second LVEllipse, shifted by 0.05 in both axes and painted in the shadow colour, and
 * keep it in mLVVectorObject. Draw paints that shadow before the shape itself, IsPointOver
 * hit-tests in screen pixels, and Export2Xml writes the shape back out as a circle node.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using RaltaLia.Drawing;
using System.Runtime.InteropServices;
using System.Xml;
using System.Collections;
using System.Globalization;

namespace RaltaLia.Drawing
{
	internal class LVEllipse : LVVectorObject
	{
		/// <summary>
		/// The corner constructors compute this as end X minus start X, so it is negative when the
		/// end corner has the smaller X. The XML constructor instead swaps the corners before
		/// computing it.
		/// </summary>
		private float mWidth;
        [ComVisible(true)]
        public float Width {
			[ComVisible(true)]
			get { return mWidth; }
			[ComVisible(true)]
			set { mWidth = value; }
		}

		private float mHeight;
        [ComVisible(true)]
        public float Height {
			[ComVisible(true)]
			get { return mHeight; }
			[ComVisible(true)]
			set { mHeight = value; }
		}

        private float mStartAngle;
        [ComVisible(true)]
        public float StartAngle {
			[ComVisible(true)]
			get { return mStartAngle; }
			[ComVisible(true)]
			set { mStartAngle = value; }
		}

        private float mSweepAngle;
        [ComVisible(true)]
        public float SweepAngle {
			[ComVisible(true)]
			get { return mSweepAngle; }
			[ComVisible(true)]
			set { mSweepAngle = value; }
		}

		/// <summary>
		/// Sentinel for both angles. Draw compares only StartAngle with it, so a StartAngle of
		/// exactly -1 selects the full ellipse and the sweep is then ignored.
		/// </summary>
		static readonly float NO_ANGLE = -1;

		/// <summary>
		/// Dessine l'ellipse.
		/// </summary>
		[ComVisible(true)]
		public override void Draw(IDrawingEngine paramDrawingEngine)
		{
			// The paint order sets the layering: shadow outline, shadow fill, own fill, own
			// outline. The shape therefore covers its shadow, and its outline sits on top of its
			// fill. The choice between ellipse and pie comes from this object's StartAngle, for
			// the shadow as well.
			if(mIsVisible)
			{
				System.Drawing.Graphics g = paramDrawingEngine.GetGraphics();

				// The shadow outline is drawn only when this object has a pen, but it uses the
				// shadow's own pen, position and size.
				if(mLVVectorObject != null && mLVDisplayInfo.Pen != null)
				{
					if (mStartAngle == NO_ANGLE)
					{
                        // Locking the Pen serialises its use with any other code that locks the
                        // same Pen object.
                        lock (mLVVectorObject.DisplayInfo.Pen)
                        {
                            g.DrawEllipse(mLVVectorObject.DisplayInfo.Pen, mLVVectorObject.Points[0].X, mLVVectorObject.Points[0].Y, ((LVEllipse)mLVVectorObject).mWidth, ((LVEllipse)mLVVectorObject).mHeight);
                        }
                    }
					else
					{
                        lock (mLVVectorObject.DisplayInfo.Pen)
                        {
                            g.DrawPie(mLVVectorObject.DisplayInfo.Pen, mLVVectorObject.Points[0].X, mLVVectorObject.Points[0].Y, ((LVEllipse)mLVVectorObject).mWidth, ((LVEllipse)mLVVectorObject).mHeight, ((LVEllipse)mLVVectorObject).mStartAngle, ((LVEllipse)mLVVectorObject).mSweepAngle);
                        }
					}
				}

				// The shadow is filled only when the main shape is filled, whatever the shadow's
				// own IsFilled flag says.
				if(mIsFilled)
				{
					if (mStartAngle == NO_ANGLE)
					{
                        if (mLVVectorObject != null)
						{
                            lock (mLVVectorObject.DisplayInfo.Brush)
                            {
                                g.FillEllipse(mLVVectorObject.DisplayInfo.Brush, mLVVectorObject.Points[0].X, mLVVectorObject.Points[0].Y, ((LVEllipse)mLVVectorObject).mWidth, ((LVEllipse)mLVVectorObject).mHeight);
                            }
                        }

                        lock (mLVDisplayInfo.Brush)
                        {
                            g.FillEllipse(mLVDisplayInfo.Brush, mPoints[0].X, mPoints[0].Y, mWidth, mHeight);
                        }
                    }
					else
					{
                        if (mLVVectorObject != null)
                        {
                            lock (mLVVectorObject.DisplayInfo.Brush)
                            {
                                g.FillPie(mLVVectorObject.DisplayInfo.Brush, mLVVectorObject.Points[0].X, mLVVectorObject.Points[0].Y, ((LVEllipse)mLVVectorObject).mWidth, ((LVEllipse)mLVVectorObject).mHeight, ((LVEllipse)mLVVectorObject).mStartAngle, ((LVEllipse)mLVVectorObject).mSweepAngle);
                            }
                        }

                        lock (mLVDisplayInfo.Brush)
                        {
                            g.FillPie(mLVDisplayInfo.Brush, mPoints[0].X, mPoints[0].Y, mWidth, mHeight, mStartAngle, mSweepAngle);
                        }
                    }
				}

				if (mLVDisplayInfo.Pen != null)
				{
					if (mStartAngle == NO_ANGLE)
					{
                        lock (mLVDisplayInfo.Pen)
                        {
                            g.DrawEllipse(mLVDisplayInfo.Pen, mPoints[0].X, mPoints[0].Y, mWidth, mHeight);
                        }
                    }
					else
					{
                        lock (mLVDisplayInfo.Pen)
                        {
                            g.DrawPie(mLVDisplayInfo.Pen, mPoints[0].X, mPoints[0].Y, mWidth, mHeight, mStartAngle, mSweepAngle);
                        }
                    }
				}

			}
		}

		#region Construction / Destruction

		#region Constructeur aux specs variables

		/// <summary>
		/// Constructeur.
		/// </summary>
		/// <param name="paramStartPointF">Coordonnée de la paire en bas à gauche du rectangle de bordure.</param>
		/// <param name="paramEndPointF">Coordonnée de la paire en haut à droite du rectangle de bordure.</param>
		/// <param name="paramDisplayInfo">Informations sur l'affichage.</param>
		/// <param name="paramIsFilled">Valeur spécifiant s'il faut remplir l'ellipse ou non.</param>
		public LVEllipse(System.Drawing.PointF paramStartPointF, System.Drawing.PointF paramEndPointF, LVDisplayInfo paramDisplayInfo, bool paramIsFilled) : base(paramDisplayInfo)
		{
			// The angles stay at the sentinel, so this overload always yields a full ellipse.
			mStartAngle = NO_ANGLE;
			mSweepAngle = NO_ANGLE;

			mIsVisible = true;
			mIsEnabled = true;
			mIsFilled = paramIsFilled;
			// Example: start (1,2) and end (4,6) give width 3 and height 4, and mPoints keeps both
			// corners.
			mWidth = paramEndPointF.X - paramStartPointF.X;
			mHeight = paramEndPointF.Y - paramStartPointF.Y;
			mPoints = new PointF[] {paramStartPointF, paramEndPointF};
		}

		public LVEllipse(System.Drawing.PointF paramStartPointF, System.Drawing.PointF paramEndPointF, LVDisplayInfo paramDisplayInfo, bool paramIsFilled, bool paramIsShadowed) : base(paramDisplayInfo)
		{
			mStartAngle = NO_ANGLE;
			mSweepAngle = NO_ANGLE;

			mIsVisible = true;
			mIsEnabled = true;
			mIsFilled = paramIsFilled;
			mWidth = paramEndPointF.X - paramStartPointF.X;
			mHeight = paramEndPointF.Y - paramStartPointF.Y;

			if (paramIsShadowed)
			{
				// mShadowCoord records the 0.05 offset, and the shadow rectangle is this ellipse's
				// rectangle moved by that amount.
				mShadowCoord = new PointF(0.05F, 0.05F);
				System.Drawing.RectangleF rect = new System.Drawing.RectangleF( paramStartPointF.X, paramStartPointF.Y, mWidth, mHeight );
				rect.Offset( mShadowCoord.X, mShadowCoord.Y );
				// The shadow colours are set on a clone, so the shadow gets its own LVDisplayInfo
				// instead of changing mLVDisplayInfo.
				LVDisplayInfo infos = (LVDisplayInfo) mLVDisplayInfo.Clone();
				infos.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				infos.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				// The rectangle overload gives the shadow NO_ANGLE and makes it filled whatever
				// paramIsFilled says.
				mLVVectorObject = new LVEllipse( rect, infos, true );
			}

			mPoints = new PointF[] {paramStartPointF, paramEndPointF};
		}


		/// <summary>
		/// Constructeur.
		/// </summary>
		/// <param name="paramStartPointF">Coordonnée de la paire en bas à gauche du rectangle de bordure.</param>
		/// <param name="paramEndPointF">Coordonnée de la paire en haut à droite du rectangle de bordure.</param>
		/// <param name="paramDisplayInfo">Informations sur l'affichage.</param>
		/// <param name="paramIsFilled">Valeur spécifiant s'il faut remplir l'ellipse ou non.</param>
		public LVEllipse(System.Drawing.PointF paramStartPointF, System.Drawing.PointF paramEndPointF, LVDisplayInfo paramDisplayInfo, float paramStartAngle, float paramSweepAngle, bool paramIsFilled) : base(paramDisplayInfo)
		{
			// The sentinels are overwritten just below by the caller's angles, which
			// Graphics.DrawPie and FillPie take in degrees.
			mStartAngle = NO_ANGLE;
			mSweepAngle = NO_ANGLE;

			mIsVisible = true;
			mIsEnabled = true;
			mIsFilled = paramIsFilled;
			mWidth = paramEndPointF.X - paramStartPointF.X;
			mHeight = paramEndPointF.Y - paramStartPointF.Y;
			mStartAngle = paramStartAngle;
			mSweepAngle = paramSweepAngle;

			mPoints = new PointF[] {paramStartPointF, paramEndPointF};
		}

		public LVEllipse(System.Drawing.PointF paramStartPointF, System.Drawing.PointF paramEndPointF, LVDisplayInfo paramDisplayInfo, float paramStartAngle, float paramSweepAngle, bool paramIsFilled, bool paramIsShadowed) : base(paramDisplayInfo)
		{
			mStartAngle = NO_ANGLE;
			mSweepAngle = NO_ANGLE;

			mIsVisible = true;
			mIsEnabled = true;
			mIsFilled = paramIsFilled;
			mWidth = paramEndPointF.X - paramStartPointF.X;
			mHeight = paramEndPointF.Y - paramStartPointF.Y;
			mStartAngle = paramStartAngle;
			mSweepAngle = paramSweepAngle;
			if (paramIsShadowed)
			{
				LVDisplayInfo infos = (LVDisplayInfo) mLVDisplayInfo.Clone();
				infos.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				infos.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				// The shadow keeps the pie's angles and is built from both corners shifted by
				// 0.05.
				mLVVectorObject = new LVEllipse( new PointF(paramStartPointF.X + 0.05F,paramStartPointF.Y + 0.05F), new PointF(paramEndPointF.X + 0.05F,paramEndPointF.Y + 0.05F), infos, mStartAngle, mSweepAngle, true );
			}

			mPoints = new PointF[] {paramStartPointF, paramEndPointF};
		}

		/// <summary>
		/// Constructeur.
		/// </summary>
		/// <param name="paramRectangleF">Rectangle qui spécifie les bornes de l'ellipse.</param>
		/// <param name="paramDisplayInfo">Informations sur l'affichage.</param>
		/// <param name="paramIsFilled">Valeur spécifiant s'il faut remplir l'ellipse ou non.</param>
		public LVEllipse(System.Drawing.RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo, bool paramIsFilled) : base(paramDisplayInfo)
		{
			mStartAngle = NO_ANGLE;
			mSweepAngle = NO_ANGLE;

			mIsVisible = true;
			mIsEnabled = true;
			mIsFilled = paramIsFilled;
			mWidth = paramRectangleF.Width;
			mHeight = paramRectangleF.Height;

			// The second point is the opposite corner: rectangle (2,3,4,5) gives points (2,3) and
			// (6,8).
			mPoints = new PointF[] {new PointF(paramRectangleF.Location.X, paramRectangleF.Location.Y), new PointF(paramRectangleF.Location.X + mWidth, paramRectangleF.Location.Y + mHeight)};
		}

		public LVEllipse(System.Drawing.RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo, bool paramIsFilled, bool paramIsShadowed) : base(paramDisplayInfo)
		{
			mStartAngle = NO_ANGLE;
			mSweepAngle = NO_ANGLE;

			mIsVisible = true;
			mIsEnabled = true;
			mIsFilled = paramIsFilled;
			mWidth = paramRectangleF.Width;
			mHeight = paramRectangleF.Height;

			if (paramIsShadowed)
			{
				mShadowCoord = new PointF(0.05F, 0.05F);
				System.Drawing.RectangleF rect = new System.Drawing.RectangleF( paramRectangleF.X, paramRectangleF.Y, mWidth, mHeight );
				rect.Offset( mShadowCoord.X, mShadowCoord.Y );
				LVDisplayInfo infos = (LVDisplayInfo) mLVDisplayInfo.Clone();
				infos.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				infos.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				mLVVectorObject = new LVEllipse( rect, infos, true );
			}

			mPoints = new PointF[] {new PointF(paramRectangleF.Location.X, paramRectangleF.Location.Y), new PointF(paramRectangleF.Location.X + mWidth, paramRectangleF.Location.Y + mHeight)};
		}


		/// <summary>
		/// Constructeur.
		/// </summary>
		/// <param name="paramRectangleF">Rectangle qui spécifie les bornes de l'ellipse.</param>
		/// <param name="paramDisplayInfo">Informations sur l'affichage.</param>
		/// <param name="paramIsFilled">Valeur spécifiant s'il faut remplir l'ellipse ou non.</param>
		public LVEllipse(System.Drawing.RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo, float paramStartAngle, float paramSweepAngle, bool paramIsFilled) : base(paramDisplayInfo)
		{
			mStartAngle = NO_ANGLE;
			mSweepAngle = NO_ANGLE;

			mIsVisible = true;
			mIsEnabled = true;
			mIsFilled = paramIsFilled;
			mWidth = paramRectangleF.Width;
			mHeight = paramRectangleF.Height;
			mStartAngle = paramStartAngle;
			mSweepAngle = paramSweepAngle;

			mPoints = new PointF[] {new PointF(paramRectangleF.Location.X, paramRectangleF.Location.Y), new PointF(paramRectangleF.Location.X + mWidth, paramRectangleF.Location.Y + mHeight)};
		}

		public LVEllipse(System.Drawing.RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo, float paramStartAngle, float paramSweepAngle, bool paramIsFilled, bool paramIsShadowed) : base(paramDisplayInfo)
		{
			mStartAngle = NO_ANGLE;
			mSweepAngle = NO_ANGLE;

			mIsVisible = true;
			mIsEnabled = true;
			mIsFilled = paramIsFilled;
			mWidth = paramRectangleF.Width;
			mHeight = paramRectangleF.Height;
			mStartAngle = paramStartAngle;
			mSweepAngle = paramSweepAngle;

			mPoints = new PointF[] {new PointF(paramRectangleF.Location.X, paramRectangleF.Location.Y), new PointF(paramRectangleF.Location.X + mWidth, paramRectangleF.Location.Y + mHeight)};
			if (paramIsShadowed)
			{
				mShadowCoord = new PointF(0.05F, 0.05F);
				System.Drawing.RectangleF rect = new System.Drawing.RectangleF( paramRectangleF.X, paramRectangleF.Y, mWidth, mHeight );
				rect.Offset( mShadowCoord.X, mShadowCoord.Y );
				LVDisplayInfo infos = (LVDisplayInfo) mLVDisplayInfo.Clone();
				infos.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				infos.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				// The shadow keeps the same angles, so a pie from this constructor is shadowed by
				// a pie.
				mLVVectorObject = new LVEllipse( rect, infos, mStartAngle, mSweepAngle, true );
			}

		}

		#endregion

		#region Constructeur XML

		/// <summary>
		/// Constructeur qui instancie une ellipse à partir d'un fichier XML.
		/// </summary>
		/// <param name="paramXmlNode">Fichier XML d'où il faut obtenir les infos.</param>
		public LVEllipse(XmlNode paramXmlNode)
		{
			// No child element sets the angles, so an ellipse read from XML is always a full
			// ellipse.
			mStartAngle = NO_ANGLE;
			mSweepAngle = NO_ANGLE;

			// Floats are parsed with a fixed "." decimal separator, so the file reads the same
			// under any current culture. The integer parses for n and Layer use the current
			// culture instead.
			NumberFormatInfo nfi = new CultureInfo("en-US", false).NumberFormat;  
			nfi.NumberDecimalSeparator = "."; 
			mIsVisible = true;
            ArrayList coordArr = new ArrayList();
            ArrayList coordNumber = new ArrayList();
			String lineStyle = "";
			String penColor = "";
			float penWidth = 0;
			String brushColor = "";
			String brushType = "";
			String objectStyle = "";
			float radius = 0;
			bool isShadowed = false;

			// The id is read only when it is the first attribute. mName becomes the element name,
			// "_" and the id, which is the form Export2Xml relies on when it cuts the name at the
			// first "_".
			if (paramXmlNode.Attributes[0].Name == "id")
			{
				mId = Convert.ToInt32(paramXmlNode.Attributes["id"].Value);
				mName = paramXmlNode.Name + "_" + paramXmlNode.Attributes["id"].Value;
			}

			for (int i = 0; i < paramXmlNode.ChildNodes.Count; i++)
			{
				if (paramXmlNode.ChildNodes[i].Name == "Coordinate")
				{
					// Y is negated on read. Each coordinate is inserted at the front, so coordArr
					// holds them in reverse document order, and coordNumber stays parallel to it
					// with each one's n.
					coordArr.Insert(0, new PointF(float.Parse(paramXmlNode.ChildNodes[i].Attributes["x"].Value, nfi),-float.Parse(paramXmlNode.ChildNodes[i].Attributes["y"].Value, nfi)) );
					coordNumber.Insert(0, Int32.Parse(paramXmlNode.ChildNodes[i].Attributes["n"].Value) );
				}
				else if (paramXmlNode.ChildNodes[i].Name == "LineStyle")
				{
					lineStyle = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
				}
				else if (paramXmlNode.ChildNodes[i].Name == "Pen")
				{
					penColor = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
					penWidth = float.Parse(paramXmlNode.ChildNodes[i].Attributes["width"].Value, nfi);
				}
				else if (paramXmlNode.ChildNodes[i].Name == "Brush")
				{
					brushColor = paramXmlNode.ChildNodes[i].Attributes["color"].Value;
					brushType = paramXmlNode.ChildNodes[i].Attributes["brushType"].Value;
				}
				else if (paramXmlNode.ChildNodes[i].Name == "ObjectStyle")
				{
					objectStyle = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
				}
				else if (paramXmlNode.ChildNodes[i].Name == "IsShadowed")
				{
					// Only the exact upper-case string TRUE turns the shadow on.
					if(paramXmlNode.ChildNodes[i].Attributes["value"].Value == "TRUE")
					{
						isShadowed = true;
					}
				}
				else if (paramXmlNode.ChildNodes[i].Name == "Radius")
				{
					radius = float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value, nfi);
				}
				else if (paramXmlNode.ChildNodes[i].Name == "Layer")
				{
					Layer = int.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value);
				}
				else if (paramXmlNode.ChildNodes[i].Name == "DrawingOrder")
				{
					DrawingOrder = float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value, nfi);
				}
			}


			// With no radius, the points are sorted by ascending n. For every pair, element i is
			// swapped with element j when its n is smaller, an O(n^2) exchange sort. Example: n
			// values 2,1 become 1,2.
			if(radius == 0)
			{
				for (int i = 0; i < coordArr.Count; i++)
				{
					for (int j = 0; j < coordArr.Count; j++)
					{
						if ((int)coordNumber[i] < (int)coordNumber[j] )
						{
							PointF pntTemp = (PointF)coordArr[i];
							coordArr[i] = coordArr[j];
							coordArr[j] = pntTemp;
							
							int iTemp = (int)coordNumber[i];
							coordNumber[i] = coordNumber[j];
							coordNumber[j] = iTemp;
						}
					}
				}
			}
			
			// The code below needs at least one coordinate, and two when the radius is 0.
			mPoints = new PointF[coordArr.Count];

			for(int i = 0; i < coordArr.Count; i++)
			{
				mPoints.SetValue((PointF)coordArr[i], i);
			}


			// Swaps the corners so that mPoints[0] holds the minimum in each axis, and sets
			// XIsModified or YIsModified when a swap happens. Example: (4,1) and (1,3) become
			// (1,1) and (4,3), with width 3 and height 2.
			if(radius == 0)
			{
				if (mPoints[0].X > mPoints[1].X)
				{
					float temp = mPoints[0].X;
					mPoints[0].X = mPoints[1].X;
					mPoints[1].X = temp;
					XIsModified = true;
				}
				if (mPoints[0].Y > mPoints[1].Y)
				{
					float temp = mPoints[0].Y;
					mPoints[0].Y = mPoints[1].Y;
					mPoints[1].Y = temp;
					YIsModified = true;
				}

				Width = ((PointF)mPoints.GetValue(1)).X - ((PointF)mPoints.GetValue(0)).X;
				Height = ((PointF)mPoints.GetValue(1)).Y - ((PointF)mPoints.GetValue(0)).Y;
			}
			else
			{
				// A radius turns the first coordinate from a centre into the top-left corner of a
				// square 2r wide. Centre (5,-3) with radius 2 gives corner (3,-5) and a size of 4
				// by 4.
				mPoints[0].X -= radius;
				mPoints[0].Y -= radius;

				mWidth = radius * 2;
				mHeight = radius * 2;
			}

			System.Drawing.ColorConverter converter = new System.Drawing.ColorConverter();
			int num;
			System.Drawing.Color pencolor = System.Drawing.Color.Empty;
			// A colour string made only of hex digits is read as a 32-bit ARGB value, so its alpha
			// also comes from the string: FF0000FF is opaque blue, while six digits give alpha 0.
			// Any other string goes to ColorConverter as a colour name.
			if(Int32.TryParse(penColor, System.Globalization.NumberStyles.AllowHexSpecifier, null, out num))
			{
				//Hex
				pencolor = Color.FromArgb(Convert.ToInt32(penColor,16));
			}
			else
			{
				pencolor = (System.Drawing.Color)converter.ConvertFromString(penColor);
			}
			System.Drawing.Color color = System.Drawing.Color.Empty;
			if(Int32.TryParse(brushColor, System.Globalization.NumberStyles.AllowHexSpecifier, null, out num))
			{
				//Hex
				color = Color.FromArgb(Convert.ToInt32(brushColor,16));
			}
			else
			{
				color = (Color)converter.ConvertFromString(brushColor);
			}
			// FULL and EMPTY decide whether the shape is filled and whether the display info gets
			// a pen, a brush or both. FULL with line style NONE keeps the pen colour only as
			// BorderColor, and EMPTY keeps the brush colour as FillColor, so Export2Xml can still
			// write both colours back.
			if(objectStyle == "FULL") //full color
			{
				mIsFilled = true;
				if(lineStyle == "NONE")
				{
					mLVDisplayInfo = new LVDisplayInfo(color, LVDisplayInfo.ColorMode.Fill);
					BorderColor = pencolor;
				}
				else
				{
					mLVDisplayInfo = new LVDisplayInfo(pencolor, color);
					mLVDisplayInfo.PenWidth = penWidth;
				}
			}
			else if(objectStyle == "EMPTY")
			{
				mIsFilled = false;
				if(lineStyle == "NONE")
				{
					// With neither outline nor fill the shape is hidden, which also stops a shadow
					// from being created below.
					mLVDisplayInfo = new LVDisplayInfo(Color.Transparent, Color.Transparent);
					mIsVisible = false;
				}
				else
				{
					mLVDisplayInfo = new LVDisplayInfo(pencolor, LVDisplayInfo.ColorMode.Outline);
					mLVDisplayInfo.PenWidth = penWidth;
				}
				FillColor = color;
			}
			// DOTTED is applied after the style branches and replaces the pen width read from the
			// file with 0.01.
			if(lineStyle == "DOTTED")
			{
				mLVDisplayInfo.PenDashStyle = DashStyle.Dash;
				mLVDisplayInfo.PenWidth = 0.01f;
			}

			mIsEnabled = true;
			PointF[] pointsPointF = null;
			// The corners are copied into a new array, and since PointF is a struct, shifting the
			// copies by 0.05 leaves mPoints unchanged.
			if(radius == 0)
			{
				pointsPointF = new PointF[2] {mPoints[0], mPoints[1]};
			}
			else
			{
				pointsPointF = new PointF[1] {mPoints[0]};
			}
			if(isShadowed && mIsVisible)
			{
				for(int i = 0; i < pointsPointF.Length; i++)
				{
					pointsPointF[i].X += 0.05F;
					pointsPointF[i].Y += 0.05F;
				}
				LVDisplayInfo infos = (LVDisplayInfo) mLVDisplayInfo.Clone();
				infos.PenColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				infos.BrushColor = LVDisplayInfo.DEFAULTSHADOWCOLOR;
				// With a radius only one corner exists, so the shadow's far corner is rebuilt from
				// that corner plus the diameter. Here the shadow takes mIsFilled rather than
				// always being filled.
				if(radius == 0)
				{
					mLVVectorObject = new LVEllipse(pointsPointF[0], pointsPointF[1], infos, mIsFilled);
				}
				else
				{
					mLVVectorObject = new LVEllipse(pointsPointF[0], new PointF(pointsPointF[0].X + radius * 2, pointsPointF[0].Y + radius * 2), infos, mIsFilled);
				}
			}
		}

		#endregion

		#region GetBoundingBox()

		/// <summary>
		/// Obtenir le rectangle qui délimite cette ellipse.
		/// </summary>
		/// <returns>Le rectangle qui délimite cette ellipse.</returns>
		[ComVisible(true)]
		public override System.Drawing.RectangleF GetBoundingBox()
		{
			// Built from the stored corner and size only, so a pie reports the box of its whole
			// ellipse.
			return new RectangleF(mPoints[0].X, mPoints[0].Y, mWidth, mHeight);
		}

		#endregion

		[ComVisible(true)]
		public override bool IsPointOver(int x, int y, System.Drawing.Rectangle rect, float zoomFactor, float currentX, float currentY, System.Drawing.Graphics g)
		{
			// Makes the mouse position relative to rect, then tests it against the zoomed, panned
			// ellipse with dx^2/a^2 + dy^2/b^2 <= 1, ignoring any pie angles.
			Point pip = new Point(x-rect.Left, y-rect.Top);
			if (Points.Length>1) 
			{
				// The semi-axes are half the zoomed corner distance, truncated to whole pixels.
				// Example: corners (0,0) and (4,2) at zoom 10 with no pan give a = 20, b = 10 and
				// centre (20,10). A point at (30,10) then yields 100/400 = 0.25, so it counts as
				// over the shape.
				float a = (int)(((Points[1].X + currentX) * zoomFactor - (Points[0].X + currentX) * zoomFactor)/2);
				float b = (int)(((Points[1].Y + currentY)* zoomFactor - (Points[0].Y + currentY)* zoomFactor)/2);
				
				int centerX = (int)((Points[0].X + currentX) * zoomFactor + a);
				int centerY = (int)((Points[0].Y + currentY)* zoomFactor + b);
				
				double dxSquare = Math.Pow(pip.X - centerX, 2);
				double aSquare = Math.Pow(a,2);
				double dySquare = Math.Pow(pip.Y - centerY, 2);
				double bSquare = Math.Pow(b,2);

				// A zero semi-axis makes a term infinite or NaN, and both fail the <= 1 test, so a
				// flattened ellipse never reports a hit.
				double number = dxSquare/aSquare + dySquare/bSquare;

				if (number<=1)
					return true;
			}
			else
			{
				// A single stored point only arises from the XML radius form, so the semi-axes
				// come from Width and Height here, without truncation.
				float a = Width * zoomFactor / 2;
				float b = Height * zoomFactor / 2;

				int centerX = (int)((Points[0].X + currentX) * zoomFactor + a);
				int centerY = (int)((Points[0].Y + currentY)* zoomFactor + b);

				double dxSquare = Math.Pow(pip.X - centerX, 2);
				double aSquare = Math.Pow(a,2);
				double dySquare = Math.Pow(pip.Y - centerY, 2);
				double bSquare = Math.Pow(b,2);

				double number = dxSquare/aSquare + dySquare/bSquare;

				if (number<=1)
					return true;
			}

			return false;
		}

		#endregion

		/// <summary>
		/// Méthode qui retourne le noeud XML d'une Ellipse.
		/// </summary>
		/// <param name="aXmlDoc">Document XML dans lequel va se trouver le noeud XML.</param>
		/// <returns>Le noeud XML de l'ellipse.</returns>
		[ComVisible(true)]
		public override XmlNode Export2Xml(XmlDocument aXmlDoc)
		{
			// Pen style is NONE without a pen, SOLID for a solid dash style and DOTTED for any
			// other dash style.
			string penStyle = "";
			if(DisplayInfo.Pen == null)
			{
				penStyle = "NONE";
			}
			else
			{
				if(DisplayInfo.PenDashStyle == DashStyle.Solid)
				{
					penStyle = "SOLID";
				}
				else
				{
					penStyle = "DOTTED";
				}
			}
			bool createShadow = false;
			// The shadow flag is written whenever a shadow object exists, whichever constructor
			// made it.
			if(VectorObject != null)
			{
				createShadow = true;
			}
			string objectStyle = "EMPTY";
			if(IsFilled)
			{
				objectStyle = "FULL";
			}
			float penSize = 0;
			if(DisplayInfo.Pen != null)
			{
				penSize = DisplayInfo.PenWidth;
			}

			// The element name is the part of Name before the first "_", so a Name without "_"
			// makes Substring throw ArgumentOutOfRangeException. Colours go out as upper-case
			// Color names, and an unnamed colour's name is its ARGB hex, which the XML constructor
			// reads back as hex. DrawingOrder is written in the invariant culture to match that
			// constructor's "." parsing.
			return LVVectorObjects2Xml.CreateCircleObjectNode(aXmlDoc, this.Name.Substring(0, this.Name.IndexOf("_")),
				this.Id.ToString(),
				// The centre is the first corner plus half the width; the export assumes a circle
				// whose radius is half the width.
				new PointF(mPoints[0].X+(float)(Width/2), mPoints[0].Y+(float)(Width/2)),
				penStyle,
				1.0F,
				objectStyle,
				(float)(Width/2),
				this.BorderColor.Name.ToString().ToUpper(),
				penSize,
				this.FillColor.Name.ToString().ToUpper(),
				"SOLID",
				createShadow,
				this.Layer.ToString(),
				this.DrawingOrder.ToString(CultureInfo.InvariantCulture));
		}
    }
}
