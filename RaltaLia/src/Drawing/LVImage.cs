/*
 * Draws a metafile image in a rectangle given by two corner points in mPoints plus a separate
 * width and height. It is built from points, a rectangle or an XML element. The XML path sorts
 * coordinates by their n attribute, negates Y, and puts the smaller values in the first corner. It
 * also records swapped axes so Export2Xml writes the corners back in their read order. The Width
 * and Height setters move the second corner, keeping corner-based and size-based readers in step.
 */
#region Namespace Declarations

using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Xml;
using System.Diagnostics;
using System.Collections;
using System.Globalization;
#endregion

namespace RaltaLia.Drawing
{
	#region LVImage class

	class LVImage : LVVectorObject
	{
		#region Private Fields

		private Metafile	mMetafile = null;
		private String		mPath	  = null;
		private float		mWidth    = 0,
							mHeight   = 0;

		#endregion

		#region Public Properties

		#region Path

		[ComVisible ( true )]
		public string Path
		{
			[ComVisible ( true )]
			get { return this.mPath; }
			[ComVisible ( true )]
			set { this.mPath = value;
				  // Reloads the metafile on every assignment. An exception from the Metafile
				  // constructor escapes the setter after mPath has already changed.
				  mMetafile = new Metafile ( mPath );
			}
		}

		#endregion

		#region Width

		[ComVisible ( true )]
		public float Width
		{
			[ComVisible ( true )]
			get { return this.mWidth; }
			[ComVisible ( true )]
			set { 
				this.mWidth = value; 
				// Keeps the second corner at first corner plus width, so IsPointOver, which reads
				// corners, agrees with Draw, which reads the width.
				this.mPoints[1].X = this.mPoints[0].X + this.mWidth;
			}
		}

		#endregion

		#region Height

		[ComVisible ( true )]
		public float Height
		{
			[ComVisible ( true )]
			get { return this.mHeight; }
			[ComVisible ( true )]
			set { 
				this.mHeight = value;
				this.mPoints[1].Y = this.mPoints[0].Y + this.mHeight;
			}
		}

		#endregion

		#endregion

		#region Draw ( IDrawingEngine paramDrawingEngine )

		/// <summary>
		/// Draw
		/// </summary>
		[ComVisible ( true )]
		public override void Draw ( IDrawingEngine paramDrawingEngine )
		{
			
			// A hidden image, or one whose metafile failed to load in the XML constructor, draws
			// nothing.
			if (mIsVisible && mMetafile != null)
			{
				paramDrawingEngine.GetGraphics().DrawImage (mMetafile, new RectangleF (new PointF (mPoints[0].X, mPoints[0].Y), new SizeF (mWidth, mHeight)));
			}
		}

		#endregion

		#region LVImage ( PointF[] paramPoints, String paramPath )

		/// <summary>
		/// Constructor
		/// </summary>
		public LVImage ( PointF[] paramPoints, String paramPath ) : base ( paramPoints )
		{
			// paramPoints needs at least two entries. Corners are not reordered here, so a second
			// corner left of or above the first gives a negative width or height.
			this.mWidth = paramPoints [ 1 ].X - paramPoints [ 0 ].X;
			this.mHeight = paramPoints [ 1 ].Y - paramPoints [ 0 ].Y;

			this.mIsVisible = true;

			this.mPath = paramPath;
			this.mMetafile = new Metafile ( this.mPath );
		}

		#endregion

		#region LVImage ( RectangleF paramRectangleF, String paramPath )

		/// <summary>
		/// Constructor
		/// </summary>
		public LVImage ( RectangleF paramRectangleF, String paramPath )
		{
			// No points go to the base class; mPoints is built below from the rectangle's top-left
			// and bottom-right corners.
			this.mIsVisible = true;

			this.mPath		= paramPath;
			this.mMetafile  = new Metafile ( this.mPath );

			this.mWidth     = paramRectangleF.Width;
			this.mHeight    = paramRectangleF.Height;
			this.mPoints    = new PointF [] { new PointF ( paramRectangleF.X, 
															paramRectangleF.Y ),
											  new PointF ( paramRectangleF.X + paramRectangleF.Width, 
															paramRectangleF.Y + paramRectangleF.Height ) };
		}

		#endregion

        #region LVImage ( PointF[] paramPoints, Metafile paramMetafile )

		/// <summary>
		/// Constructor
		/// </summary>
		public LVImage ( PointF[] paramPoints, Metafile paramMetafile ) : base ( paramPoints )
		{
			this.mWidth = paramPoints [ 1 ].X - paramPoints [ 0 ].X;
			this.mHeight = paramPoints [ 1 ].Y - paramPoints [ 0 ].Y;

			this.mIsVisible = true;

			// mPath stays null, and that null is what Export2Xml passes on.
			this.mMetafile = paramMetafile;
		}

		#endregion

		#region LVImage ( RectangleF paramRectangleF, Metafile paramMetafile )
		/// <summary>
		/// Constructor
		/// </summary>
		public LVImage ( RectangleF paramRectangleF, Metafile paramMetafile )
		{
			this.mIsVisible = true;
			this.mMetafile  = paramMetafile;

			this.mWidth     = paramRectangleF.Width;
			this.mHeight    = paramRectangleF.Height;
			this.mPoints    = new PointF [] { new PointF ( paramRectangleF.X, 
															paramRectangleF.Y ),
											  new PointF ( paramRectangleF.X + paramRectangleF.Width, 
															paramRectangleF.Y + paramRectangleF.Height ) };
		}

		#endregion

		#region LVImage( XmlNode node)
		/// <summary>
		/// Constructor from Xml
		/// </summary>
		/// <param name="paramXmlNode">XmlNode containing info</param>
      public LVImage(XmlNode paramXmlNode)
      {
			// An en-US format without user overrides, with "." as separator, makes coordinates and
			// DrawingOrder parse alike in any current culture.
			NumberFormatInfo nfo = new CultureInfo ( "en-US", false ).NumberFormat;

			nfo.NumberDecimalSeparator = ".";

			this.mIsVisible = true;

			ArrayList lPointsArrayList = new ArrayList ( );
			ArrayList lOrderArrayList  = new ArrayList ( );

			// Id and Name are set only when the first attribute is named id. An element Image with
			// id "12" gets Name Image_12, whose part before "_" Export2Xml writes as the type.
			if ( paramXmlNode.Attributes [0].Name == "id" )
			{
				this.mId = Convert.ToInt32 ( paramXmlNode.Attributes [ "id" ].Value );
				this.mName = paramXmlNode.Name + "_" + paramXmlNode.Attributes [ "id" ].Value;
			}

         for (int i=0; i<paramXmlNode.ChildNodes.Count; i++)
         {
             if(paramXmlNode.ChildNodes[i].Name == "Coordinate")
             {
					// Y is negated, and each coordinate goes to the front, so before sorting the
					// list is in reverse document order.
					lPointsArrayList.Insert ( 0, new PointF ( float.Parse ( paramXmlNode.ChildNodes [ i ].Attributes [ "x" ].Value, nfo ),
													-float.Parse ( paramXmlNode.ChildNodes [ i ].Attributes [ "y" ].Value, nfo ) ) );
					lOrderArrayList.Insert ( 0, int.Parse ( paramXmlNode.ChildNodes [ i ].Attributes [ "n" ].Value ) );
             }
             else if(paramXmlNode.ChildNodes[i].Name == "Path")
             {
					this.mPath = paramXmlNode.ChildNodes [ i ].Attributes [ "value" ].Value;
             }
             else if(paramXmlNode.ChildNodes[i].Name == "Layer")
             {
				 this.Layer = int.Parse ( paramXmlNode.ChildNodes [ i ].Attributes [ "value" ].Value );
             }
             else if(paramXmlNode.ChildNodes[i].Name == "DrawingOrder")
             {
             this.DrawingOrder = float.Parse ( paramXmlNode.ChildNodes [ i ].Attributes [ "value" ].Value, nfo );
             }
         }

			// Exchange sort on n, ascending, moving each point with its order number.
			for ( int i = 0; i < lPointsArrayList.Count; i++ )
			{
				for ( int j = 0; j < lPointsArrayList.Count; j++ )
				{
					if ( ( int ) lOrderArrayList[i] < ( int ) lOrderArrayList[j] )
					{
						PointF tempPoint = ( PointF ) lPointsArrayList[i];

						lPointsArrayList [ i ] = lPointsArrayList [ j ];
						lPointsArrayList [ j ] = tempPoint;

						int temp = ( int ) lOrderArrayList [ i ];
						lOrderArrayList [ i ] = lOrderArrayList [ j ];
						lOrderArrayList [ j ] = temp;
					}
				}
			}

			// At least two Coordinate children are needed because corners 0 and 1 are read below;
			// fewer throw IndexOutOfRangeException.
			this.mPoints = new PointF [ lPointsArrayList.Count ];

			for ( int i = 0; i < lPointsArrayList.Count; i++ )
			{
				this.mPoints.SetValue ( ( PointF ) lPointsArrayList [ i ], i );
			}

			// Swaps axes so the first corner holds the smaller X and Y, setting XIsModified or
			// YIsModified. Example: sorted points (10, -5) and (2, -8) become (2, -8) and (10,
			// -5), giving width 8 and height 3.
			if ( this.mPoints [ 0 ].X > this.mPoints [ 1 ].X )
			{
				float lFloat = this.mPoints [ 0 ].X;
				this.mPoints [ 0 ].X = this.mPoints [ 1 ].X;
				this.mPoints [ 1 ].X = lFloat;
				this.XIsModified = true;
			}

			if ( this.mPoints [ 0 ].Y > this.mPoints [ 1 ].Y )
			{
				float lFloat = this.mPoints [ 0 ].Y;
				this.mPoints [ 0 ].Y = this.mPoints [ 1 ].Y;
				this.mPoints [ 1 ].Y = lFloat;
				this.YIsModified = true;
			}

			this.mWidth = this.mPoints [ 1 ].X - this.mPoints [ 0 ].X;
			this.mHeight = this.mPoints [ 1 ].Y - this.mPoints [ 0 ].Y;

			// Any exception from loading, including one from a missing Path child, is caught and
			// traced. mMetafile stays null and Draw skips the image.
			try
			{
				this.mMetafile = new Metafile(this.mPath);
			}
			catch(Exception)
			{
                Trace.WriteLine ( "Unable to open image resource " + this.mPath );
			}
        }
		#endregion

		#region GetBoundingBox ()
		/// <summary>
		/// Retourne le boundingbox du Image
		/// </summary>
		/// <returns>BoundingBox</returns>
		[ComVisible ( true )]
		public override RectangleF GetBoundingBox()
		{
			return (new RectangleF(mPoints[0].X, mPoints[0].Y, mWidth, mHeight)); 
		}

		#endregion

		#region IsPointOver(int x, int y, Rectangle rect, float zoomFactor, float currentX, float currentY, Graphics g)
		/// <summary>
		/// Is the cursor over the rectangle.
		/// </summary>
		/// <param name="x">X Coordinate of the cursor</param>
		/// <param name="y">Y Coordinate of the cursor</param>
		/// <param name="rect">Rectangle of window</param>
		/// <param name="zoomFactor">Current ZoomFactor</param>
		/// <param name="currentX">Current X scroll</param>
		/// <param name="currentY">Current Y scroll</param>
		/// <param name="g">Current Graphics</param>
		[ComVisible ( true )]
		public override bool IsPointOver(int x, int y, Rectangle rect, float zoomFactor, float currentX, float currentY, Graphics g)
		{
			// Maps each corner to client pixels as (coordinate + scroll) * zoom and tests the
			// cursor offset from rect's top-left, edges included; g is not read. Example: X
			// corners 10 and 20, currentX 5 and zoom 2 give 30 to 50, so an offset of 40 is
			// inside. The first corner is assumed to be the smaller.
			if ((x - rect.Left >= (Points[0].X + currentX)*(zoomFactor)) && (x - rect.Left <= (Points[1].X + currentX)*(zoomFactor)) &&
				(y - rect.Top >= (Points[0].Y + currentY)*(zoomFactor)) && (y - rect.Top <= (Points[1].Y + currentY)*(zoomFactor)))
				return true;
			return false;
		}
		#endregion

		#region Export2Xml (XmlDocument aXmlDoc)
		/// <summary>
		/// Exports object to XmlNode.
		/// </summary>
		/// <param name="aXmlDoc">XmlDocument holding the exported object</param>
		[ComVisible ( true )]
		public override XmlNode Export2Xml(System.Xml.XmlDocument aXmlDoc)
		{
			// Copying means the swaps below change only the exported values, not the object's
			// corners.
			PointF[] points = new PointF[mPoints.Length];

			for (int i=0; i<points.Length; i++)
				points.SetValue(new PointF(((PointF)this.mPoints.GetValue(i)).X, ((PointF)this.mPoints.GetValue(i)).Y), i);

			// Undoes the reading-time swaps, so corners are written in their order after sorting
			// by n.
			if (this.XIsModified)
			{
				float lFloat = points[0].X;
				points[0].X = points[1].X;
				points[1].X = lFloat;
			}
			if (this.YIsModified)
			{
				float lFloat = points[0].Y;
				points[0].Y = points[1].Y;
				points[1].Y = lFloat;
			}

			// The shape type is the name up to the first "_"; a name without "_" makes Substring
			// throw. DrawingOrder is written with the invariant culture, matching the "." that
			// reading uses.
			return LVVectorObjects2Xml.CreateImageObjectNode(aXmlDoc, this.Name.Substring(0, this.Name.IndexOf("_")), this.Id.ToString(), points, this.mPath, this.Layer.ToString(), this.DrawingOrder.ToString(CultureInfo.InvariantCulture));
		}

		#endregion
	}
	#endregion
}
