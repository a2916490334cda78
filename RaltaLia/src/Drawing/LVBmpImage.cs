/*
 * Loads a bitmap from a file path or takes a given Bitmap, and draws it stretched into a rectangle
 * given by two corner points. The first Draw copies the source into a cached 32-bit
 * premultiplied-alpha bitmap, and later draws reuse that copy until Path is set again. The XmlNode
 * constructor reads corners, path, layer and drawing order. It reorders the corners so mPoints[0]
 * is the minimum corner, and records each axis it swapped in XIsModified/YIsModified. Export2Xml
 * uses those flags to swap the corners back before building the XML node. IsPointOver hit-tests
 * the same rectangle in screen pixels.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Xml;


namespace RaltaLia.Drawing
{
	[ClassInterface(ClassInterfaceType.AutoDispatch)]
	internal class LVBmpImage : LVVectorObject
	{
		/// <summary>
		/// Premultiplied copy of mBmp that Draw builds on first use; null means it is rebuilt on
		/// the next Draw.
		/// </summary>
		protected System.Drawing.Bitmap cachedBitmap;
		/// <summary>
		/// Set by Draw to mBmp, and read there only for the pixel size of the cache.
		/// </summary>
		protected System.Drawing.Image originalImage;

		[ComVisible(true)]
		public System.String Path 
		{
			[ComVisible(true)]
			get{ return mPath; }
			[ComVisible(true)]
			set 
			{ 
				// mPath is assigned before the file is loaded, so if the Bitmap constructor
				// throws, Path already reports the new value while mBmp still holds the old image.
				mPath = value;
				// Clearing the cache below makes the next Draw rebuild it from the new image
				// instead of drawing the previous one.
				mBmp = new Bitmap(mPath);

				// Reinit cache
				cachedBitmap = null;
			}
		}

		private Bitmap mBmp;
		private System.String mPath;
		/// <summary>
		/// Size in drawing units; Draw stretches the bitmap to this size whatever its pixel
		/// dimensions are.
		/// </summary>
		private float mWidth;
		private float mHeight;

		[ComVisible(true)]
		public float Width
		{
			[ComVisible(true)]
			get{ return mWidth; }
			// Width and Height move mPoints[1] relative to mPoints[0], so the bounding box and the
			// hit test follow the new size; this needs mPoints to hold at least two points.
			[ComVisible(true)]
			set { mWidth = value; mPoints[1].X = mPoints[0].X + mWidth; }
		}

		[ComVisible(true)]
		public float Height
		{
			[ComVisible(true)]
			get{ return mHeight; }
			[ComVisible(true)]
			set { mHeight = value; mPoints[1].Y = mPoints[0].Y + mHeight; }
		}
		
		[ComVisible(true)]
		public override void Draw(IDrawingEngine paramDrawingEngine)
		{
			// An object built from XML with no Path node has no bitmap and draws nothing.
			if (mIsVisible && mBmp != null)
			{
				Graphics g = paramDrawingEngine.GetGraphics();

				if (cachedBitmap == null)
				{
					originalImage = mBmp;

					// Pour avoir un beau rendu d'image avec transparence sur toutes les plateformes
					// on utilise un format pixel 32bits avec alpha preemultiplied.
					cachedBitmap = new Bitmap(originalImage.Width,
											  originalImage.Height,
											  System.Drawing.Imaging.PixelFormat.Format32bppPArgb);

					// Draw original image into the cached bitmap
					Graphics newGr = Graphics.FromImage(cachedBitmap);
					
					// Passing explicit width and height draws the source at exactly its pixel
					// size, so the copy fills the cache regardless of the source's resolution.
					newGr.DrawImage(mBmp, 0, 0, originalImage.Width, originalImage.Height);
					newGr.Dispose();
				}

				// Affichage
				g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.High;
				// Example: mPoints[0] = (10, 20), mWidth = 30 and mHeight = 15 stretch the cached
				// image over the rectangle from (10, 20) to (40, 35).
				g.DrawImage(cachedBitmap, new RectangleF(new PointF(mPoints[0].X, mPoints[0].Y), new SizeF(mWidth, mHeight)));
			}
		}

		/// <summary>
		/// The size comes from the corner difference. For example, corners (2, 3) and (12, 8) give
		/// 10 by 5. The corners are not reordered here, so reversed corners give a negative size.
		/// </summary>
		public LVBmpImage(PointF[] paramPoints, String paramPath) : base(paramPoints)
		{ 
			mWidth = paramPoints[1].X - paramPoints[0].X;
			mHeight = paramPoints[1].Y - paramPoints[0].Y;
			mIsVisible = true;
			mPath = paramPath;
			mBmp = new Bitmap(mPath);
		}

		/// <summary>
		/// Builds the two corner points from the rectangle: (X, Y) and (X + Width, Y + Height).
		/// </summary>
		public LVBmpImage(RectangleF paramRectangleF, String paramPath)
		{ 
			mIsVisible = true;
			mPath = paramPath;
			mBmp = new Bitmap(mPath);
			mWidth = paramRectangleF.Width;
			mHeight = paramRectangleF.Height;
			
			mPoints = new PointF[]{new PointF(paramRectangleF.X, paramRectangleF.Y), new PointF(paramRectangleF.X + paramRectangleF.Width, paramRectangleF.Y + paramRectangleF.Height)};
		}

		/// <summary>
		/// The Bitmap overloads leave mPath null.
		/// </summary>
		public LVBmpImage(PointF[] paramPoints, Bitmap paramBmp) : base(paramPoints)
		{ 
			mWidth = paramPoints[1].X - paramPoints[0].X;
			mHeight = paramPoints[1].Y - paramPoints[0].Y;
			mIsVisible = true;
			mBmp = paramBmp;
		}

		public LVBmpImage(RectangleF paramRectangleF, Bitmap paramBmp)
		{ 
			mIsVisible = true;
			mBmp = paramBmp;
			mWidth = paramRectangleF.Width;
			mHeight = paramRectangleF.Height;
			
			mPoints = new PointF[]{new PointF(paramRectangleF.X, paramRectangleF.Y), new PointF(paramRectangleF.X + paramRectangleF.Width, paramRectangleF.Y + paramRectangleF.Height)};
		}
		
		/// <summary>
		/// XmlNode constructor : LVBmpImage
		/// </summary>
		/// <param name="paramXmlNode"></param>
		public LVBmpImage(XmlNode paramXmlNode)
		{
			System.Globalization.CultureInfo ci = new System.Globalization.CultureInfo("en-US", false);
			System.Globalization.NumberFormatInfo nfi = ci.NumberFormat;
			nfi.NumberDecimalSeparator = ".";

			mIsVisible = true;

			System.Collections.ArrayList aPoints = new System.Collections.ArrayList();
			System.Collections.ArrayList aIndex = new System.Collections.ArrayList();

			// The id is read only when it is the node's first attribute; otherwise mId and mName
			// are left unset here.
			if(paramXmlNode.Attributes[0].Name == "id")
			{
				this.mId = Convert.ToInt32(paramXmlNode.Attributes["id"].Value);
				this.mName = paramXmlNode.Name +"_"+ paramXmlNode.Attributes["id"].Value;
			}
			 
			for(int i=0; i<paramXmlNode.ChildNodes.Count; i++)
			{
				if(paramXmlNode.ChildNodes[i].Name == "Coordinate") 
				{
					// Insert(0) stores the points in reverse document order, and y is negated on
					// read. aIndex is kept parallel to aPoints so the sort below can move both
					// lists together.
					aPoints.Insert(0, new PointF(float.Parse(paramXmlNode.ChildNodes[i].Attributes["x"].Value, nfi), -float.Parse(paramXmlNode.ChildNodes[i].Attributes["y"].Value, nfi)));
					aIndex.Insert(0, int.Parse(paramXmlNode.ChildNodes[i].Attributes["n"].Value));

					continue;
				}
				if(paramXmlNode.ChildNodes[i].Name == "Path") 
				{
					mPath = paramXmlNode.ChildNodes[i].Attributes["value"].Value;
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
					// For each i, this compares against every j and swaps when index i is smaller,
					// which leaves the lists in ascending n. Example: [2, 1] becomes [1, 2] at i =
					// 1, j = 0.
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
			// At least two Coordinate nodes are needed, because the code below reads mPoints[0]
			// and mPoints[1].
			mPoints = new PointF[aPoints.Count];
			
			for(int i=0; i<aPoints.Count; i++)
			{
				mPoints.SetValue((PointF)aPoints[i], i);
			}

			// Makes mPoints[0] the minimum corner so that width, height, the bounding box and the
			// hit test are non-negative. The flag lets Export2Xml restore the read order.
			if(mPoints[0].X > mPoints[1].X)
			{
				float a = mPoints[0].X;
				mPoints[0].X = mPoints[1].X;
				mPoints[1].X = a;
				this.XIsModified = true;
			}

			if(mPoints[0].Y > mPoints[1].Y)
			{
				float a = mPoints[0].Y;
				mPoints[0].Y = mPoints[1].Y;
				mPoints[1].Y = a;
				this.YIsModified = true;
			}
			mWidth = mPoints[1].X - mPoints[0].X;
			mHeight = mPoints[1].Y - mPoints[0].Y;
			// With no Path node mPath stays null, so no bitmap is loaded.
			if(!String.IsNullOrEmpty(mPath))
				mBmp = new Bitmap(mPath);
		}
		
		/// <summary>
		/// This method returns the Bounding Box of the object.
		/// </summary>
		/// <returns>The Bounding Box coordinates of the object.</returns>
		[ComVisible(true)]
		public override RectangleF GetBoundingBox()
		{
			// Relies on mPoints[0] being the minimum corner and on the size fields matching the
			// corners.
			return new RectangleF(mPoints[0].X, mPoints[0].Y, mWidth, mHeight);
		}

		[ComVisible(true)]
		public override bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor, float currentX, float currentY, Graphics g)
		{
			// Compares the mouse position relative to rect with each edge, offset by currentX or
			// currentY and then scaled. Example: Points[0].X = 10, currentX = 5 and zoomFactor = 2
			// put the left edge 30 pixels right of rect.Left.
			if( (((x - rect.Left) >= (this.Points[0].X + currentX)*(zoomFactor))) && (((x - rect.Left) <= (this.Points[1].X + currentX)*(zoomFactor))) &&
				(((y - rect.Top) >= (this.Points[0].Y  + currentY)*(zoomFactor))) && (((y - rect.Top) <= (this.Points[1].Y  + currentY)*(zoomFactor))))
				return true;

			return false;
		}
		
		[ComVisible(true)]
		public override XmlNode Export2Xml(XmlDocument aXmlDoc)
		{
			PointF[] exportPointFArray = new PointF[mPoints.Length];
			for(int i =0; i<exportPointFArray.Length;i++)
			{
				exportPointFArray.SetValue(new PointF(((PointF)mPoints.GetValue(i)).X,((PointF)mPoints.GetValue(i)).Y),i);
			}

			// Exports a copy of the points, and swaps back each axis the XML constructor reordered
			// so the corners come out in their read order.
			if(this.XIsModified == true)
			{
				float temp = exportPointFArray[0].X;
				exportPointFArray[0].X = exportPointFArray[1].X;
				exportPointFArray[1].X = temp;
			}

			if((this.YIsModified == true))
			{
				float temp = exportPointFArray[0].Y;
				exportPointFArray[0].Y = exportPointFArray[1].Y;
				exportPointFArray[1].Y = temp;
			}
			// The node name is taken as the part of Name before the first "_", as in the NAME_id
			// form the XML constructor builds. A Name without "_" makes Substring throw.
			return LVVectorObjects2Xml.CreateImageObjectNode(aXmlDoc,this.Name.Substring(0,this.Name.IndexOf("_")),
															 this.Id.ToString(),exportPointFArray,mPath,
                                                             this.Layer.ToString(),
                                                             this.DrawingOrder.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}
}
