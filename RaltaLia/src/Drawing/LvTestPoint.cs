/*
 * Builds a breadboard test point as a two-part composite: slot 0 of mLVVectorObjectArray is an
 * LVEllipse for the circular body and slot 1 an LVBanana for the pin inside it. Every constructor
 * fills mPoints with the circle's top-left and bottom-right corners and places the pin box from
 * those corners and mRadius, so the Radius setter has to rebuild both parts whenever the size
 * changes. The XML constructor reads a centre and a radius, and Export2Xml adds the radius back to
 * write a centre again. Hit testing, docking and distance all use only the ellipse part's bounding
 * box, offset and scaled to screen units.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Xml;
using System.Globalization;


namespace RaltaLia.Drawing
{	

	/// <summary>
	/// A LVTestPoint is a composite graphical object representing a breadboard test point. It is composed of a central metal piece 
	/// which constitutes the middle of the test point, and a banana pin for external connections.
	/// </summary>
	internal class LVTestPoint:LVComposite
	{

		/// <summary>
		/// Fractions of the radius used to inset the pin box from the circle's corners: SMALL_SIDE
		/// vertically and BIG_SIDE horizontally, which makes the pin tall and narrow.
		/// </summary>
		private const float SMALL_SIDE=(float)0.2;
		private const float BIG_SIDE=(float)0.8;
		/// <summary>
		/// Half the circle's width; every part's geometry is derived from it together with
		/// mPoints[0].
		/// </summary>
		private float mRadius;
		private int mTP;
		private BrireTro mInstruments;

		#region Constructors
		/// <summary>
		/// Creates a test point from the starting point of the circle, its radius. It uses the LVDisplayInfo object to know how the test
		/// point must be drawn.
		/// </summary>
		/// <param name="paramStartPointF">The top left point of the circle</param>
		/// <param name="paramDisplayInfo">The LVDisplayInfo object indicating how to draw the test point</param>
		/// <param name="paramRadius">The radius of the circle</param>

		public LVTestPoint(PointF paramStartPointF, LVDisplayInfo paramDisplayInfo,float paramRadius)
		{
			mIsVisible = true;
			this.mRadius = paramRadius;

			// The second point is the opposite corner of a square of side 2*radius, e.g. start
			// (0,0) with radius 10 gives (20,20).
			mPoints = new PointF[2]{paramStartPointF,new PointF(paramStartPointF.X+mRadius*2,paramStartPointF.Y+mRadius*2)};
			mLVVectorObjectArray = new LVVectorObject[2];
			mLVVectorObjectArray.SetValue(new LVEllipse(mPoints[0],mPoints[1],paramDisplayInfo,true), 0);

			// The pin is always drawn with a silver fill, whatever display info the caller passes
			// for the body.
			LVDisplayInfo tempDI = new LVDisplayInfo(System.Drawing.Color.Silver,LVDisplayInfo.ColorMode.Fill);

			// With start (0,0) and radius 10 the pin box runs from (8,2) to (12,18): 4 wide and 16
			// tall, centred horizontally in the 20 by 20 circle.
			mLVVectorObjectArray.SetValue(new LVBanana(new PointF(mPoints[0].X+(mRadius*BIG_SIDE),mPoints[0].Y+(mRadius*SMALL_SIDE)),
				new PointF(mPoints[1].X-(mRadius*BIG_SIDE),mPoints[1].Y-(mRadius*SMALL_SIDE)),tempDI,false), 1);

			mIsEnabled = true;

		}

		/// <summary>
		/// Creates a test point from the starting point of the circle, its radius. It uses the LVDisplayInfo object to know how the test
		/// point must be drawn.
		/// </summary>
		/// <param name="paramStartPointF">The top left point of the circle</param>
		/// <param name="paramDisplayInfo">The LVDisplayInfo object indicating how to draw the test point</param>
		/// <param name="paramRadius">The radius of the circle</param>
		public LVTestPoint(PointF paramStartPointF, LVDisplayInfo paramDisplayInfo,float paramRadius,bool paramIsShadowed)
		{
			mIsVisible = true;
			this.mRadius = paramRadius;

			mPoints = new PointF[2]{paramStartPointF,new PointF(paramStartPointF.X+mRadius*2,paramStartPointF.Y+mRadius*2)};
			mLVVectorObjectArray = new LVVectorObject[2];
			// Same layout as the constructor above; the only difference is that the shadow flag is
			// passed on to the ellipse.
			mLVVectorObjectArray.SetValue(new LVEllipse(mPoints[0],mPoints[1],paramDisplayInfo,true,paramIsShadowed), 0);

			LVDisplayInfo tempDI = new LVDisplayInfo(System.Drawing.Color.Silver,LVDisplayInfo.ColorMode.Fill);

			mLVVectorObjectArray.SetValue(new LVBanana(new PointF(mPoints[0].X+(mRadius*BIG_SIDE),mPoints[0].Y+(mRadius*SMALL_SIDE)),
				new PointF(mPoints[1].X-(mRadius*BIG_SIDE),mPoints[1].Y-(mRadius*SMALL_SIDE)),tempDI,false), 1);

			mIsEnabled = true;
		}

		/// <summary>
		/// Creates a test point using a rectangle (RectangleF). It uses the LVDisplayInfo object to know how the test
		/// point must be drawn.
		/// </summary>
		/// <param name="paramRectangleF">The rectangle where the test point will be drawn.</param>
		/// <param name="paramDisplayInfo">The LVDisplayInfo object indicating how to draw the test point</param>

		public LVTestPoint(RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo)
		{
			// The two comparisons on width and height together reject any rectangle that is not an
			// exact square, and the last two reject zero or negative sizes, since a circle needs
			// equal sides.
			if(paramRectangleF.Width>paramRectangleF.Height ||	paramRectangleF.Height>paramRectangleF.Width ||	paramRectangleF.Width<=0 || paramRectangleF.Height<=0)
			{
				throw new Exception("The given coordinates for the LVTestPoint object are invalid.");
			}

			mIsVisible = true;

			mPoints = new PointF[2]{new PointF(paramRectangleF.Location.X,paramRectangleF.Location.Y),
									   new PointF(paramRectangleF.Location.X+paramRectangleF.Size.Width,paramRectangleF.Location.Y+paramRectangleF.Size.Height)};
			// Radius is taken from the square's width, e.g. a 10 by 10 rectangle at (2,3) gives
			// corners (2,3) and (12,13) and radius 5.
			mRadius = (mPoints[1].X - mPoints[0].X) / 2;
			mLVVectorObjectArray = new LVVectorObject[2];
			mLVVectorObjectArray.SetValue(new LVEllipse(mPoints[0],mPoints[1],paramDisplayInfo,true), 0);

			LVDisplayInfo tempDI = new LVDisplayInfo(System.Drawing.Color.Silver,LVDisplayInfo.ColorMode.Fill);

			mLVVectorObjectArray.SetValue(new LVBanana(new PointF(mPoints[0].X+(mRadius*BIG_SIDE),mPoints[0].Y+(mRadius*SMALL_SIDE)),
				new PointF(mPoints[1].X-(mRadius*BIG_SIDE),mPoints[1].Y-(mRadius*SMALL_SIDE)),tempDI,false), 1);

			mIsEnabled = true;
		}

		/// <summary>
		/// Creates a test point using a rectangle (RectangleF). It uses the LVDisplayInfo object to know how the test
		/// point must be drawn.
		/// </summary>
		/// <param name="paramRectangleF">The rectangle where the test point will be drawn.</param>
		/// <param name="paramDisplayInfo">The LVDisplayInfo object indicating how to draw the test point</param>
		public LVTestPoint(RectangleF paramRectangleF, LVDisplayInfo paramDisplayInfo,bool paramIsShadowed)
		{
			if(paramRectangleF.Width>paramRectangleF.Height ||	paramRectangleF.Height>paramRectangleF.Width ||	paramRectangleF.Width<=0 || paramRectangleF.Height<=0)
			{
				throw new Exception("The given coordinates for the LVTestPoint object are invalid.");
			}

			mIsVisible = true;

			mPoints = new PointF[2]{new PointF(paramRectangleF.Location.X,paramRectangleF.Location.Y),
									new PointF(paramRectangleF.Location.X+paramRectangleF.Size.Width,paramRectangleF.Location.Y+paramRectangleF.Size.Height)};
			mRadius = (mPoints[1].X - mPoints[0].X) / 2;
			mLVVectorObjectArray = new LVVectorObject[2];
			// Identical to the rectangle constructor above apart from passing the shadow flag to
			// the ellipse.
			mLVVectorObjectArray.SetValue(new LVEllipse(mPoints[0],mPoints[1],paramDisplayInfo,true,paramIsShadowed), 0);

			LVDisplayInfo tempDI = new LVDisplayInfo(System.Drawing.Color.Silver,LVDisplayInfo.ColorMode.Fill);

			mLVVectorObjectArray.SetValue(new LVBanana(new PointF(mPoints[0].X+(mRadius*BIG_SIDE),mPoints[0].Y+(mRadius*SMALL_SIDE)),
				new PointF(mPoints[1].X-(mRadius*BIG_SIDE),mPoints[1].Y-(mRadius*SMALL_SIDE)),tempDI,false), 1);

			mIsEnabled = true;
		}

		/// <summary>
		/// Constructs a LVTestPoint object from a given XmlNode object.
		/// </summary>
		/// <param name="paramXmlNode">The XmlNode containg the LVTestPoint information</param>
		public LVTestPoint(XmlNode paramXmlNode)
		{
		
			// Numbers in the XML are parsed with a '.' decimal separator so that files read the
			// same under any current culture.
			NumberFormatInfo provider = new CultureInfo("en-US", false).NumberFormat;
			provider.NumberDecimalSeparator = ".";

			this.mIsVisible = true;

			ArrayList points = new ArrayList();
			ArrayList npoints = new ArrayList();

			string strLineStyle="";
			string strPenColor="";
			float PenWidth=0;
			string strBrushStyle="";
			string strBrushColor="";
			float radius=0;
			string strBanana="";

			bool IsShadowed=false;

			// The id is read only when it is the node's first attribute; the name is built as node
			// name, underscore, id, which Export2Xml later splits at the first underscore.
			if(paramXmlNode.Attributes.Item(0).Name=="id") {
				mId=Convert.ToInt32(paramXmlNode.Attributes["id"].Value);
				mName=paramXmlNode.Name+"_"+paramXmlNode.Attributes["id"].Value;
			}

			for(int i=0;i<paramXmlNode.ChildNodes.Count;i++) {
				if(paramXmlNode.ChildNodes[i].Name=="Coordinate") {
					// Y is negated on read, and each point goes to the front of the list, so the
					// file order is reversed until the sort below reorders by n.
					points.Insert(0,new PointF(float.Parse(paramXmlNode.ChildNodes[i].Attributes["x"].Value,provider),-float.Parse(paramXmlNode.ChildNodes[i].Attributes["y"].Value,provider)));
					npoints.Insert(0,int.Parse(paramXmlNode.ChildNodes[i].Attributes["n"].Value));
				}
				else if(paramXmlNode.ChildNodes[i].Name=="LineStyle") {
					strLineStyle=paramXmlNode.ChildNodes[i].Attributes["value"].Value;
				}
				else if(paramXmlNode.ChildNodes[i].Name=="ObjectStyle") {
					strBanana=paramXmlNode.ChildNodes[i].Attributes["value"].Value;
				}
				else if(paramXmlNode.ChildNodes[i].Name=="Pen") {
					strPenColor=paramXmlNode.ChildNodes[i].Attributes["color"].Value;
					PenWidth=float.Parse(paramXmlNode.ChildNodes[i].Attributes["width"].Value,provider);
				}
				else if(paramXmlNode.ChildNodes[i].Name=="Brush") {
					strBrushColor=paramXmlNode.ChildNodes[i].Attributes["color"].Value;
					strBrushStyle=paramXmlNode.ChildNodes[i].Attributes["brushType"].Value;
				}
				else if(paramXmlNode.ChildNodes[i].Name=="IsShadowed") {
					// Only the exact upper-case string TRUE turns shadowing on; any other value
					// leaves it off.
					if(paramXmlNode.ChildNodes[i].Attributes["value"].Value=="TRUE")
						IsShadowed=true;
				}
				else if(paramXmlNode.ChildNodes[i].Name=="Radius") {
					radius=float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value,provider);
				}
				else if(paramXmlNode.ChildNodes[i].Name=="Layer") {
					this.Layer=int.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value);
				}
				else if(paramXmlNode.ChildNodes[i].Name=="DrawingOrder") {
					this.DrawingOrder=float.Parse(paramXmlNode.ChildNodes[i].Attributes["value"].Value,provider);
				}
			}

			// If there is no Radius element the radius stays 0, so both corners end up at the
			// centre point.
			this.mRadius=radius;

			//sorting
			for(int i=0;i<points.Count;i++) {
				// Each element is compared with every element and swapped when it is smaller,
				// which leaves points sorted by ascending n, e.g. n values [2,1] become [1,2] with
				// the points moved along with them.
				for(int j=0;j<points.Count;j++) {
					if((int)npoints[i]<(int)npoints[j]) {
						PointF tp=(PointF)points[i];
						points[i]=points[j];
						points[j]=tp;

						int temp=(int)npoints[i];
						npoints[i]=npoints[j];
						npoints[j]=temp;
					}
				}
			}

			//Create arrays
			mPoints=new PointF[points.Count+1];
			// The stored coordinate is the circle's centre; it is copied in here and turned into
			// the top-left corner below.
			for(int cnt=0;cnt<points.Count;cnt++) {
				mPoints.SetValue((PointF)points[cnt],cnt);
			}

			//Set container points
			mPoints[0].X-=mRadius;
			// Subtracting the radius from the centre gives the top-left corner, e.g. centre (5,-3)
			// with radius 2 gives (3,-5), and index 1 is then overwritten with the opposite corner
			// (7,-1).
			mPoints[0].Y-=mRadius;
			mPoints.SetValue(new PointF(((PointF)mPoints.GetValue(0)).X+(mRadius*2),((PointF)mPoints.GetValue(0)).Y+(mRadius*2)),1);

			//Create LVDisplayInfo Object
			ColorConverter colorConverter = new ColorConverter();

			Color penColor;
			// A string that parses as hex is read as a full 32-bit ARGB value with alpha in the
			// top byte, e.g. FFFF0000 is opaque red; otherwise it is handed to ColorConverter as a
			// colour name.
			if(int.TryParse(strPenColor,NumberStyles.AllowHexSpecifier,null,out int parsedInt))
			{
				penColor=Color.FromArgb(Convert.ToInt32(strPenColor, 16));
			}
			else
			{
				penColor=(Color)colorConverter.ConvertFromString(strPenColor);
			}


			Color brushColor;
			if(int.TryParse(strBrushColor,NumberStyles.AllowHexSpecifier,null,out parsedInt))
			{
				brushColor=Color.FromArgb(Convert.ToInt32(strBrushColor, 16));
			}
			else
			{
				brushColor=(Color)colorConverter.ConvertFromString(strBrushColor);
			}

			// ObjectStyle picks filled or outline drawing; the pen colour is still kept as
			// BorderColor in the fill-only case so that Export2Xml can write it out again.
			if(strBanana=="FULL") 
			{
				this.mIsFilled=true;

				if(strLineStyle=="NONE") 
				{
					mLVDisplayInfo=new LVDisplayInfo(brushColor,LVDisplayInfo.ColorMode.Fill);
					BorderColor=penColor;
				}
				else 
				{
					mLVDisplayInfo=new LVDisplayInfo(penColor,brushColor);
					mLVDisplayInfo.PenWidth=PenWidth;
				}
			}
			else if(strBanana=="EMPTY") 
			{
				this.mIsFilled=false;

				// An empty circle with no line has nothing to draw, so it becomes transparent and
				// invisible, and the loop at the end of this constructor hides both parts as well.
				if(strLineStyle=="NONE") 
				{
					mLVDisplayInfo=new LVDisplayInfo(Color.Transparent,Color.Transparent);
					mIsVisible=false;
				}
				else {
					mLVDisplayInfo=new LVDisplayInfo(penColor,LVDisplayInfo.ColorMode.Outline);
					mLVDisplayInfo.PenWidth=PenWidth;
				}
				// FillColor is stored even for an empty circle so that Export2Xml writes the same
				// brush colour back.
				this.FillColor=brushColor;
			}

			switch(strLineStyle)
			{
				case "DOTTED":
					mLVDisplayInfo.PenDashStyle=System.Drawing.Drawing2D.DashStyle.Dash;
					// A dotted line always gets a fixed pen width of 0.01, replacing any width
					// read from the Pen element.
					mLVDisplayInfo.PenWidth=(float)0.01;
					break;
				default:
					break;
			}

			mLVVectorObjectArray=new LVVectorObject[2];
			// Unlike the other constructors, the body here uses the display info built from the
			// XML rather than one passed in by the caller.
			mLVVectorObjectArray.SetValue(new LVEllipse(mPoints[0],mPoints[1],mLVDisplayInfo,true,IsShadowed), 0);

			// This constructor gives the pin a black and white display info instead of the silver
			// fill used by the other constructors.
			LVDisplayInfo tempDI = new LVDisplayInfo(System.Drawing.Color.Black,System.Drawing.Color.White);

			mLVVectorObjectArray.SetValue(new LVBanana(new PointF(mPoints[0].X+(mRadius*BIG_SIDE),mPoints[0].Y+(mRadius*SMALL_SIDE)),
				new PointF(mPoints[1].X-(mRadius*BIG_SIDE),mPoints[1].Y-(mRadius*SMALL_SIDE)),tempDI,false), 1);
			mIsEnabled = true;

			// The parts carry their own visibility flags, so hiding the composite alone would not
			// stop them from being drawn by anything that draws them directly.
			if(!mIsVisible) 
			{
				for(int i=0;i<mLVVectorObjectArray.Length;i++) 
				{
					mLVVectorObjectArray[i].IsVisible=false;
				}
			}

		}
		#endregion
		#region Accessors
		[System.Runtime.InteropServices.ComVisible(true)]		
		public float Radius
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mRadius;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set 
			{
				mRadius=value;
				// Only the bottom-right corner moves, so resizing grows or shrinks the circle from
				// its fixed top-left corner, not from its centre.
				mPoints.SetValue(new PointF(((PointF)mPoints.GetValue(0)).X+mRadius*2,((PointF)mPoints.GetValue(0)).Y+mRadius*2),1);

				bool bIsShadowed=false;
				// A non-null VectorObject on the old ellipse is taken as meaning it was shadowed,
				// and the rebuilt ellipse keeps that flag along with the old display info.
				if(((LVEllipse)mLVVectorObjectArray.GetValue(0)).VectorObject!=null)
					bIsShadowed=true;

				mLVVectorObjectArray.SetValue(new LVEllipse(mPoints[0],mPoints[1],((LVEllipse)mLVVectorObjectArray.GetValue(0)).DisplayInfo,true,bIsShadowed), 0);

				// The banana keeps no display info of its own; its parts hold the pin's colours.
				LVDisplayInfo tempDI = ((LVComposite)mLVVectorObjectArray[1]).VectorObjectArray[0].DisplayInfo;

				mLVVectorObjectArray.SetValue(new LVBanana(new PointF(mPoints[0].X+(mRadius*BIG_SIDE),mPoints[0].Y+(mRadius*SMALL_SIDE)),
					new PointF(mPoints[1].X-(mRadius*BIG_SIDE),mPoints[1].Y-(mRadius*SMALL_SIDE)),tempDI,false), 1);
			}
		
		}

		#endregion
		#region Draw

		/// <summary>
		/// Draws the LVTestPoint object on a Graphics object.
		/// </summary>
		/// <param name="paramDrawingEngine">The IDrawingEngine object where the LVTestPoint object is drawn.</param>
		[System.Runtime.InteropServices.ComVisible(true)]
		public override void Draw(IDrawingEngine paramDrawingEngine)
		{
			if(mIsVisible) 
			{
				// Each part draws itself first; the second loop then refills the ellipse with its
				// brush and draws the pin again, so the pin ends up on top of the fill. Drawing
				// the pin only before the fill would let the fill cover it.
				Graphics g=paramDrawingEngine.GetGraphics();
				for(int i=0;i<this.mLVVectorObjectArray.Length;i++) 
				{
					((LVVectorObject)this.mLVVectorObjectArray.GetValue(i)).Draw(paramDrawingEngine);
				}

				for(int i=0;i<this.mLVVectorObjectArray.Length;i++) 
				{
					// Parts are matched by their exact runtime type name, so a subclass with a
					// different name would be skipped by both branches.
					if(this.mLVVectorObjectArray.GetValue(i).GetType().Name=="LVEllipse") 
					{
	
						// Workaround for .NET crash.
						lock(((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).DisplayInfo.Brush)
						{
							g.FillEllipse(((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).DisplayInfo.Brush,((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Points[0].X,((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Points[0].Y,((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Width,((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Height);
						}
					}
					else if(this.mLVVectorObjectArray.GetValue(i).GetType().Name=="LVBanana") 
					{
						((LVBanana)this.mLVVectorObjectArray.GetValue(i)).Draw(paramDrawingEngine);
					}
				}
			}
		}

		#endregion

		#region Detection

		[System.Runtime.InteropServices.ComVisible(true)]
		public override bool IsPointOver(int x,int y,Rectangle rect,float zoomFactor, float currentX,float currentY,Graphics g) 
		{
			for(int i=0;i<this.mLVVectorObjectArray.Length;i++) 
			{
				if(this.mLVVectorObjectArray.GetValue(i).GetType().Name=="LVEllipse") 
				{
					// A bounding-box test in screen pixels: each model edge is shifted by the view
					// offset and multiplied by the zoom, e.g. an ellipse at X 10 and width 4 with
					// zoom 2 and offset 0 covers 20 to 28 pixels from rect.Left. Only the ellipse
					// is tested, not the pin.
					if(x-rect.Left>=(((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Points[0].X+currentX)*zoomFactor 
						&& x-rect.Left<=(((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Points[0].X+currentX+((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Width)*zoomFactor 
						&& y-rect.Top>=(((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Points[0].Y+currentY)*zoomFactor 
						&& y-rect.Top<=(((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Points[0].Y+currentY+((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Height)*zoomFactor) 
						return true;
				}
			}
			return false;
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public bool IsPointNearTP(int x,int y,Rectangle rect,float zoomFactor, float currentX,float currentY,Graphics g) 
		{
			for(int i=0;i<this.mLVVectorObjectArray.Length;i++) 
			{
				if(this.mLVVectorObjectArray.GetValue(i).GetType().Name=="LVEllipse") 
				{
					// Same box test as IsPointOver, widened by 10 pixels on every side; the margin
					// is added after zooming, so it stays 10 pixels at any zoom.
					if(x-rect.Left>=(((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Points[0].X+currentX)*zoomFactor - 10 
						&& x-rect.Left<=(((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Points[0].X+currentX+((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Width)*zoomFactor + 10 
						&& y-rect.Top>=(((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Points[0].Y+currentY)*zoomFactor - 10
						&& y-rect.Top<=(((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Points[0].Y+currentY+((LVEllipse)this.mLVVectorObjectArray.GetValue(i)).Height)*zoomFactor + 10)
						return true;
				}
			}
			return false;
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public Point GetDockPosition(float zoomFactor,float currentX,float currentY)
		{
			Point vLVPoint = new Point(0,0);
			for(int i=0;i<this.mLVVectorObjectArray.Length;i++)
			{
				if(this.mLVVectorObjectArray.GetValue(i).GetType().Name=="LVEllipse") 
				{
					// vBottom holds the smaller screen Y and vTop the larger one; only their
					// midpoint is used, so the naming does not change the result.
					float vLeft=(((LVEllipse)mLVVectorObjectArray.GetValue(i)).Points[0].X+currentX)* zoomFactor;
					float vRight=(((LVEllipse)mLVVectorObjectArray.GetValue(i)).Points[0].X+currentX+((LVEllipse)mLVVectorObjectArray.GetValue(i)).Width)*zoomFactor;
					float vBottom=(((LVEllipse)mLVVectorObjectArray.GetValue(i)).Points[0].Y+currentY)*zoomFactor;
					float vTop=(((LVEllipse)mLVVectorObjectArray.GetValue(i)).Points[0].Y+currentY+((LVEllipse)mLVVectorObjectArray.GetValue(i)).Height)*zoomFactor;


					// The midpoint is rounded up to whole pixels, e.g. left 20.5 and right 27.5
					// give 24. The first ellipse found decides the result, and (0,0) comes back if
					// there is none.
					vLVPoint.X=(int)Math.Ceiling(vLeft+((vRight-vLeft)/2));
					vLVPoint.Y=(int)Math.Ceiling(vBottom+((vTop-vBottom)/2));
					return vLVPoint;
				}
			}
			return vLVPoint;
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public float GetDistanceFromPoint(int x,int y,float zoomFactor,float currentX,float currentY)
		{
			Point vLVPoint = new Point(0,0);
			for(int i=0;i<this.mLVVectorObjectArray.Length;i++)
			{
				if(this.mLVVectorObjectArray.GetValue(i).GetType().Name=="LVEllipse") 
				{
					float vLeft=(((LVEllipse)mLVVectorObjectArray.GetValue(i)).Points[0].X+currentX)* zoomFactor;
					float vRight=(((LVEllipse)mLVVectorObjectArray.GetValue(i)).Points[0].X+currentX+((LVEllipse)mLVVectorObjectArray.GetValue(i)).Width)*zoomFactor;
					float vBottom=(((LVEllipse)mLVVectorObjectArray.GetValue(i)).Points[0].Y+currentY)*zoomFactor;
					float vTop=(((LVEllipse)mLVVectorObjectArray.GetValue(i)).Points[0].Y+currentY+((LVEllipse)mLVVectorObjectArray.GetValue(i)).Height)*zoomFactor;

					
					vLVPoint.X=(int)Math.Ceiling(vLeft+((vRight-vLeft)/2));
					vLVPoint.Y=(int)Math.Ceiling(vBottom+((vTop-vBottom)/2));


					// Straight-line distance from (x,y) to the rounded dock centre; x and y are
					// used as given, with no rect offset, so they must be in the same coordinates
					// as GetDockPosition's result. The method returns -1 when there is no ellipse.
					return (float)Math.Sqrt(Math.Pow(vLVPoint.X-x,2)+Math.Pow(vLVPoint.Y-y,2));
				}
			}
			return -1;

		}

		#endregion
		
		#region Accessors

		[System.Runtime.InteropServices.ComVisible(true)]
		public int TP
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get 
			{
				return this.mTP;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set 
			{
				this.mTP=value;
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public BrireTro Instruments
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get 
			{
				return this.mInstruments;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set 
			{
				this.mInstruments=value;
			}
		}

		#endregion
		#region Export2Xml

		[System.Runtime.InteropServices.ComVisible(true)]
		public override XmlNode Export2Xml(XmlDocument aXmlDoc)
		{
			string strLineStyle="";
			// The line style is derived from the pen: no pen gives NONE, a solid dash style SOLID,
			// and any other dash style DOTTED, which matches the three cases the XML constructor
			// reads.
			if(this.DisplayInfo.Pen==null)
			{
				strLineStyle="NONE";
			}
			else
			{
				if(this.DisplayInfo.PenDashStyle==System.Drawing.Drawing2D.DashStyle.Solid)
				{
					strLineStyle="SOLID";
				}
				else
				{
					strLineStyle="DOTTED";
				}
			}
			bool bShadowed=false;
			if(this.VectorObject!=null)
				bShadowed=true;
			string strFill="EMPTY";
			if(this.IsFilled==true) 
			{
				strFill="FULL";
			}
			float fWidth=0;
			if(this.DisplayInfo.Pen!=null)
			{
				fWidth=this.DisplayInfo.PenWidth;
			}
			else
			{
				fWidth=0;
			}

			// Adding the radius to each stored point undoes the constructor's subtraction, so
			// tempPoints[0] is the circle's centre again.
			PointF[] tempPoints = new PointF[this.mPoints.Length];

			for(int p=0;p<tempPoints.Length;p++) 
			{
				tempPoints.SetValue(new PointF(((PointF)this.mPoints.GetValue(p)).X+this.Radius,((PointF)this.mPoints.GetValue(p)).Y+this.Radius),p);
			}			

			// When XIsModified is set, the exported X is taken from the second stored point and
			// not the first; only tempPoints[0] is written out.
			if(XIsModified) 
			{
				float tempFloat = tempPoints[0].X;
				tempPoints[0].X=tempPoints[1].X;
				tempPoints[1].X=tempFloat;
			}

			if(YIsModified) 
			{
				float tempFloat = tempPoints[0].Y;
				tempPoints[0].Y=tempPoints[1].Y;
				tempPoints[1].Y=tempFloat;
			}

			// The element name is the part of Name before the first underscore, e.g. NAME_7 gives
			// NAME. Color.Name gives a hex ARGB string for unnamed colours, which the
			// constructor's hex branch reads back. DrawingOrder uses the invariant culture so that
			// it matches the '.' separator used when reading.
			return LVVectorObjects2Xml.CreateCircleObjectNode(aXmlDoc,this.Name.Substring(0,(this.Name.IndexOf("_"))),this.Id.ToString(),
				tempPoints[0],strLineStyle,1,strFill,this.Radius,
				this.BorderColor.Name.ToString().ToUpper(),fWidth,
				this.FillColor.Name.ToString().ToUpper(),"SOLID",
				bShadowed,Layer.ToString(),DrawingOrder.ToString(CultureInfo.InvariantCulture));
		}

		#endregion


	}
}
