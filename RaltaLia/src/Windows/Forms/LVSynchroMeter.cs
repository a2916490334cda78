/*
 * Draws a round dial with a needle that sweeps an angle span, set inside a rectangular frame with
 * four small terminal circles, labelled boxes and texts on both sides. Value maps linearly between
 * the MinValue..MaxValue range and the MinAngle..MaxAngle span, and is stored as the needle angle
 * currentPos. UpdateTick precomputes the tick segments into tickPoints from knobMiddle and the
 * radii, so it must run again after any change to the centre, radius, span or step; CalculMiddle
 * and the property setters do this. OnResize derives the radius and frame size from the client
 * area, and OnPaint draws everything from these shared fields while locking each pen or brush, the
 * same objects the colour setters lock.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Description résumée de LVSynchroMeter.
	/// </summary>
	internal class LVSynchroMeter : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Variable nécessaire au concepteur.
		/// </summary>
		private System.ComponentModel.Container components;

		/// <summary>
		/// Needle angle limits in degrees, -180 to 180 by default, which is one full turn.
		/// </summary>
		private float minAngle, maxAngle;

		
		/// <summary>
		/// Value range mapped onto the angle range; minValue stays 0 unless it is set, and maxValue
		/// defaults to 360.
		/// </summary>
		private float minValue, maxValue;
		
		
		
		private bool tickMarkVisible;
	

		/// <summary>
		/// Spacing in degrees between tick marks, 15 by default.
		/// </summary>
		private float tickMarkDegre;

		
		
		/// <summary>
		/// Outer radius of the dial in pixels; each tick runs inward from it by graduationLenght.
		/// </summary>
		private float radius;
		/// <summary>
		/// Set only in OnResize, to radius*2+50, so both are 0 until the first resize.
		/// </summary>
		private float frameWidth, frameHeight;

		/// <summary>
		/// slowText is drawn left of the centre and fastText right of it, inside the disc.
		/// </summary>
		private string slowText, fastText;

		/// <summary>
		/// genText is drawn at the left edge and netText at the right edge, level with the centre.
		/// </summary>
		private string genText, netText;

		private System.Drawing.Font textFont;

		private System.Drawing.Pen blackPen;
		
		

		private System.Drawing.Pen arrowPen;
		private System.Drawing.SolidBrush middleBrush;

		private System.Drawing.Font angleFont;

		private System.Drawing.SolidBrush indicatorBrush;

		private System.Drawing.Pen indicatorPen;
		/// <summary>
		/// Centre of the dial; every drawn position is relative to it, so tickPoints must be
		/// rebuilt whenever it moves.
		/// </summary>
		private System.Drawing.Point knobMiddle;
		/// <summary>
		/// Needle angle in degrees, held within minAngle..maxAngle by the setters.
		/// </summary>
		private float currentPos;
		/// <summary>
		/// Radius of the grey disc: radius - graduationLenght - graduationDistance.
		/// </summary>
		private float middleRadius;

		private float indicatorLength;
		private float graduationLenght;
		private float graduationDistance;
		/// <summary>
		/// Diameter of the four terminal circles at the sides.
		/// </summary>
		private float circleD;
		/// <summary>
		/// Alternating outer and inner endpoints, one pair per tick mark.
		/// </summary>
		private Point[] tickPoints;


		/// <summary>
		/// Sets the defaults and then InitializeComponent, which sizes the control to 112x152. With
		/// radius 150, middleRadius becomes 150-6-0=144 and indicatorLength 72, and the needle
		/// starts at minAngle.
		/// </summary>
		public LVSynchroMeter()
		{
			minAngle=-180; maxAngle=180;
			maxValue=360;
			tickMarkVisible=true;
			tickMarkDegre=15;
			radius=150;
			slowText="Slow"; fastText="Fast";	
			genText="Gen.";netText="Net.";
			textFont = new System.Drawing.Font("Arial", 12);
			angleFont = new System.Drawing.Font("Arial", 8);
			circleD=8;
			float knobTopDistance=0;

			InitializeComponent();
			// ResizeRedraw repaints on every resize; DoubleBuffer with UserPaint and
			// AllPaintingInWmPaint draws off-screen before showing the result.
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.DoubleBuffer, true);
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);

			blackPen = new System.Drawing.Pen(Color.Black, 1);
			graduationLenght=6;
			graduationDistance=0;
			middleBrush = new System.Drawing.SolidBrush(Color.FromArgb(230, 230, 230));
			middleRadius=radius-graduationLenght-graduationDistance;
			arrowPen = new System.Drawing.Pen(Color.Black, 3);
			indicatorPen = new System.Drawing.Pen(Color.Black, 3);
			indicatorBrush = new System.Drawing.SolidBrush(Color.Black);
			indicatorLength = middleRadius/2;
			// knobTopDistance is 0 here, so the centre lands at half the client height.
			knobTopDistance = (ClientSize.Height-knobTopDistance)/2;
			knobMiddle = new System.Drawing.Point(this.ClientSize.Width / 2, (int)knobTopDistance);
			currentPos=minAngle;
			UpdateTick();
		}


		~LVSynchroMeter()
		{
			blackPen.Dispose();
			middleBrush.Dispose();
			indicatorPen.Dispose();
			indicatorBrush.Dispose();
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public Color MiddleColor
		{
			set
			{
				// OnPaint locks the same brush while filling the disc, so the colour change waits
				// for any fill in progress.
				lock(middleBrush)
				{
					middleBrush.Color=value;
				}
				// Refresh repaints at once, so the new colour shows immediately.
				Refresh();
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public Color IndicatorColor
		{
			set
			{
				// The needle line and the centre hub are recoloured together.
				lock(indicatorPen)
				{indicatorPen.Color=value;}
				lock(indicatorBrush)
				{indicatorBrush.Color=value;}
				Refresh();
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public float MinAngle
		{
			get
			{
				return(minAngle);
			}
			set
			{
				// Raising the lower limit pulls the needle up to it; the ticks are rebuilt because
				// they start at minAngle.
				minAngle=value;
				if (currentPos<minAngle)
					currentPos=minAngle;
				UpdateTick();
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public float MaxAngle
		{
			get
			{
				return(maxAngle);
			}
			set
			{
				// Lowering the upper limit pulls the needle down to it.
				maxAngle=value;
				if (currentPos>maxAngle)
					currentPos=maxAngle;
				UpdateTick();
			}
		}



		[System.Runtime.InteropServices.ComVisible(true)]
		public float MinValue
		{
			get
			{
				return(minValue);
			}
			set
			{
				// Neither value limit moves the needle or repaints; a new range takes effect at
				// the next Value get or set.
				minValue=value;
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public float MaxValue
		{
			get
			{
				return(maxValue);
			}
			set
			{
				maxValue=value;
			}
		}


		[System.Runtime.InteropServices.ComVisible(true)]
		public float Value
		{
			get
			{
				// With the defaults (-180..180 mapped to 0..360), currentPos 0 gives 180*360/360+0
				// = 180.
				return ((currentPos-minAngle) * (maxValue-minValue) / (maxAngle-minAngle) + minValue);
			}
			set
			{
				// Values at or beyond the range snap to the angle limits. If minValue equals
				// maxValue, every value is caught here, so the division is never reached.
				if (value<=minValue)
					CurrentPos=minAngle;
				else if (value>=maxValue)
					CurrentPos=maxAngle;
				else
					CurrentPos=((value-minValue) * (maxAngle-minAngle) / (maxValue-minValue) + minAngle);
				// Repainting goes through LVThreadSafe.Refresh instead of calling Refresh
				// directly.
				LVThreadSafe.Refresh(this);
			}
		}
		
		[System.Runtime.InteropServices.ComVisible(true)]
		public bool TickMarkVisible
		{
			get
			{
				return(tickMarkVisible);
			}
			set
			{	
				tickMarkVisible=value;
				// The tick points do not depend on visibility; the call is for its repaint.
				UpdateTick();
			}
		}
	
		[System.Runtime.InteropServices.ComVisible(true)]
		public float TickMarkDegre
		{
			get
			{
				return(tickMarkDegre);
			}
			set
			{
				tickMarkDegre=value;
				UpdateTick();
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public float Radius
		{
			get
			{
				return (radius);
			}
			set
			{
				radius=value;
				// Example: radius 115 gives middleRadius 115-6-0=109 and indicatorLength 54.5.
				middleRadius=radius-graduationLenght-graduationDistance;
				indicatorLength=middleRadius/2;
				UpdateTick();
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public Font TextFont
		{
			get
			{
				return textFont;
			}
			set
			{
				textFont=value;
				// The font does not affect the layout; this re-centres the dial and rebuilds the
				// ticks.
				CalculMiddle();
			}
		}

		
		[System.Runtime.InteropServices.ComVisible(true)]
		public string MinText
		{
			get
			{
				return slowText;
			}
			set
			{
				slowText=value;
				Refresh();
			}
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public string MaxText
		{
			get
			{
				return fastText;
			}
			set
			{
				fastText=value;
				Refresh();
			}
		}

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void UpdateTick()
		{
			int numberOfTicks;
			// Spans wider than one turn are limited to 360° of ticks.
			if (maxAngle-minAngle>360)
			{
				numberOfTicks=(int) (360/tickMarkDegre);
			}
			else
			{
				numberOfTicks=(int) ((maxAngle-minAngle)/tickMarkDegre);
			}
			// One more tick than steps, so both ends get a mark. Example: a span of 360 at 15°
			// gives 24 steps, 25 ticks and 50 points; the ticks at -180 and 180 coincide.
			tickPoints = new Point[(numberOfTicks+1)*2];
			for (int i=0; i<numberOfTicks+1; i++)
			{
				// The outer point lies at middleRadius+graduationLenght+graduationDistance, which
				// equals radius. Adding 90° puts 0° directly below the centre and 90° directly
				// left.
				tickPoints[i*2]=new Point(
					(int) (knobMiddle.X+(middleRadius+graduationLenght+graduationDistance)*Math.Cos((System.Math.PI/180)*(tickMarkDegre*i+minAngle)+(Math.PI/2))),
					(int) (knobMiddle.Y+(middleRadius+graduationLenght+graduationDistance)*Math.Sin((System.Math.PI/180)*(tickMarkDegre*i+minAngle)+(Math.PI/2))));
				// The inner point lies on the disc edge, at middleRadius+graduationDistance.
				tickPoints[i*2+1]=new Point(
					(int) (knobMiddle.X+(middleRadius+graduationDistance)*Math.Cos((System.Math.PI/180)*(tickMarkDegre*i+minAngle)+(Math.PI/2))),
					(int) (knobMiddle.Y+(middleRadius+graduationDistance)*Math.Sin((System.Math.PI/180)*(tickMarkDegre*i+minAngle)+(Math.PI/2))));
			}
			LVThreadSafe.Refresh(this);
		}
		
		private float CurrentPos
		{
			get
			{
				return currentPos;
			}
			set
			{
				// Clamps only when the angle actually changes; the same value is a no-op.
				if (currentPos!=value)
				{
					currentPos=value;
					if (currentPos>maxAngle)
					{
						currentPos=maxAngle;
					}
					if (currentPos<minAngle)
					{
						currentPos=minAngle;
					}
				}
			}
		}
		
		private void CalculMiddle()
		{
			float knobTopDistance=0;
			knobTopDistance+=middleRadius;
			// The middleRadius terms cancel: (H-m)/2+m/2 = H/2. For a height of 300 the centre Y
			// is 150 whatever the radius.
			knobTopDistance = (ClientSize.Height-knobTopDistance)/2+(float)(middleRadius/2);
			knobMiddle = new System.Drawing.Point(this.ClientSize.Width / 2, (int)knobTopDistance);
			// The centre may have moved, so the tick points are recomputed from it.
			UpdateTick();
		}


		/// <summary>
		/// Size is set before the Resize handler is attached, so that assignment does not run
		/// OnResize.
		/// </summary>
		private void InitializeComponent()
		{
			Name = "LVSynchroMeter";
			Size = new Size(112, 152);
			Resize += new EventHandler(this.OnResize);
			Paint += new PaintEventHandler(this.OnPaint);
		}

		private void OnResize(object sender, EventArgs e)
		{	
				
			// The dial fits the smaller of the height and the width less 80. At 400x300, 300<320
			// gives radius 150-35=115. At 300x400 it is (220)/2-35=75.
			if (this.ClientSize.Height<(this.ClientSize.Width-80))
			{
				Radius=this.ClientSize.Height/2f-35;
			}
			else
			{
				Radius=(this.ClientSize.Width-80)/2f-35;
			}
			// The frame is 50 px larger than the dial. At 300x400 it is 200 px square, which
			// leaves 50 px on each side for the terminals.
			frameHeight=radius*2+50;
			frameWidth=radius*2+50;

			// Must follow the Radius set, whose UpdateTick used the previous centre.
			CalculMiddle();
		}

		private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// Any exception while drawing is discarded, so the handler returns with whatever was
			// already drawn.
			try
			{
				lock (blackPen)
				{
					SizeF netTextsize= e.Graphics.MeasureString(netText,textFont);
					// Halfway between the circle and the frame's left edge, plus 10. At width 300,
					// centre X 150 and frame 200, this gives 10+(8+50)/2=39 on the left side;
					// leftTextLocationX mirrors it to 300-10-29=261.
					float rightTextLocationX=10+((circleD+knobMiddle.X-((int)frameWidth/2))/2);
					// These rows sit a quarter of the frame height above and below the centre, and
					// their midpoint is the centre Y.
					float firstTextLocationY=((int)knobMiddle.Y-((int)frameHeight/4));
					float secondTextLocationY=((int)knobMiddle.Y+(int)frameHeight/4);
					float rectaWidth=30;

					Size ClientSize = this.ClientSize;
					float leftTextLocationX=ClientSize.Width-10-((circleD+knobMiddle.X-((int)frameWidth/2))/2);
					float rectlHeight=30;
					
					// Frame rectangle centred on knobMiddle.
					e.Graphics.DrawRectangle(blackPen,knobMiddle.X-((int)frameWidth/2),knobMiddle.Y-((int)frameHeight/2),(int)frameWidth,(int)frameHeight);
					// Terminal circles at x=20 on the two rows; the right pair sits 20 px from the
					// right edge.
					e.Graphics.DrawEllipse(blackPen,20,knobMiddle.Y-((int)frameHeight/4)-(circleD/2),circleD,circleD);
					e.Graphics.DrawEllipse(blackPen,20,knobMiddle.Y+((int)frameHeight/4)-(circleD/2),circleD,circleD);
					Size size3 = this.ClientSize;
					e.Graphics.DrawEllipse(blackPen,size3.Width-20-(circleD),knobMiddle.Y-((int)frameHeight/4)-(circleD/2),circleD,circleD);
					Size size21 = this.ClientSize;
					e.Graphics.DrawEllipse(blackPen,size21.Width-20-(circleD),knobMiddle.Y+((int)frameHeight/4)-(circleD/2),circleD,circleD);
					// Wires from the left circles to the frame's left edge.
					e.Graphics.DrawLine(blackPen,20+circleD,(int)(knobMiddle.Y-((int)frameHeight/4)),(int)(knobMiddle.X-((int)frameWidth/2)),knobMiddle.Y-((int)frameHeight/4));
					e.Graphics.DrawLine(blackPen,20+circleD,(int)(knobMiddle.Y+((int)frameHeight/4)),(int)(knobMiddle.X-((int)frameWidth/2)),knobMiddle.Y+((int)frameHeight/4));

					// Vertical line between the two rows, broken by a 30x30 box centred at the
					// centre Y.
					e.Graphics.DrawLine(blackPen,rightTextLocationX,firstTextLocationY,rightTextLocationX,firstTextLocationY+((secondTextLocationY-firstTextLocationY)/2)-rectlHeight/2);
					e.Graphics.DrawLine(blackPen,rightTextLocationX,firstTextLocationY+((secondTextLocationY-firstTextLocationY)/2)+rectlHeight/2,rightTextLocationX,secondTextLocationY);
					e.Graphics.DrawRectangle(blackPen,rightTextLocationX-rectaWidth/2,firstTextLocationY+((secondTextLocationY-firstTextLocationY)/2)-rectlHeight/2,(int)rectaWidth,(int)rectlHeight);

					Size size22 = this.ClientSize;
					e.Graphics.DrawLine(blackPen,size22.Width-20-circleD,(int)(knobMiddle.Y-((int)frameHeight/4)),(int)(knobMiddle.X+((int)frameWidth/2)),knobMiddle.Y-((int)frameHeight/4));
					Size size1 = this.ClientSize;
					e.Graphics.DrawLine(blackPen,size1.Width-20-circleD,(int)(knobMiddle.Y+((int)frameHeight/4)),(int)(knobMiddle.X+((int)frameWidth/2)),knobMiddle.Y+((int)frameHeight/4));
					
					
					e.Graphics.DrawLine(blackPen,leftTextLocationX,firstTextLocationY,leftTextLocationX,firstTextLocationY+((secondTextLocationY-firstTextLocationY)/2)-rectlHeight/2);
					e.Graphics.DrawLine(blackPen,leftTextLocationX,firstTextLocationY+((secondTextLocationY-firstTextLocationY)/2)+rectlHeight/2,leftTextLocationX,secondTextLocationY);
					e.Graphics.DrawRectangle(blackPen,leftTextLocationX-rectaWidth/2,firstTextLocationY+((secondTextLocationY-firstTextLocationY)/2)-rectlHeight/2,(int)rectaWidth,(int)rectlHeight);

						
					

					// The letters sit at the far edges, centred on each row using netText's
					// height.
					e.Graphics.DrawString("A",textFont,blackPen.Brush,0,knobMiddle.Y-((int)frameHeight/4)-(netTextsize.Height/2));
					e.Graphics.DrawString("B",textFont,blackPen.Brush,0,knobMiddle.Y+((int)frameHeight/4)-(netTextsize.Height/2));
					Size size2 = this.ClientSize;
					e.Graphics.DrawString("C",textFont,blackPen.Brush,size2.Width-20,knobMiddle.Y-((int)frameHeight/4)-(netTextsize.Height/2));
					Size size = this.ClientSize;
					e.Graphics.DrawString("D",textFont,blackPen.Brush,size.Width-20,knobMiddle.Y+((int)frameHeight/4)-(netTextsize.Height/2));

					// E3 and E4 are centred in the boxes using netText's measured size, not their
					// own.
					e.Graphics.DrawString(RaltaLia.Windows.Forms.Resources.Translation.Strings.E3,textFont,blackPen.Brush,rightTextLocationX-netTextsize.Width/2+5,firstTextLocationY+((secondTextLocationY-firstTextLocationY)/2)-netTextsize.Height/2);
					e.Graphics.DrawString(RaltaLia.Windows.Forms.Resources.Translation.Strings.E4,textFont,blackPen.Brush,leftTextLocationX-netTextsize.Width/2+5,firstTextLocationY+((secondTextLocationY-firstTextLocationY)/2)-netTextsize.Height/2);
					
					e.Graphics.DrawString(genText,textFont,blackPen.Brush,0,knobMiddle.Y-netTextsize.Height/2);
					Size size4 = this.ClientSize;
					// Right-aligned by subtracting netText's width from the client width.
					e.Graphics.DrawString(netText,textFont,blackPen.Brush,size4.Width-netTextsize.Width,knobMiddle.Y-netTextsize.Height/2);
				}

				lock (middleBrush)
				{
					// Filled disc, drawn after the frame so it covers anything beneath it.
					e.Graphics.FillEllipse(middleBrush,knobMiddle.X-(int)middleRadius, knobMiddle.Y-(int)middleRadius, middleRadius*2, middleRadius*2);				
				}

				lock (blackPen)
				{
					e.Graphics.DrawEllipse(blackPen,knobMiddle.X-(int)middleRadius, knobMiddle.Y-(int)middleRadius, middleRadius*2, middleRadius*2);

					//Dessin des textes de référence
					SizeF textSize= e.Graphics.MeasureString(slowText,textFont);
					// Anchor point a quarter radius left of the centre and half a radius above it;
					// the text is centred horizontally on it.
					Point textPoint = new Point(knobMiddle.X-(int)(middleRadius/4),knobMiddle.Y-(int)(middleRadius/2));
					e.Graphics.DrawString(slowText,textFont,blackPen.Brush,textPoint.X-textSize.Width/2,textPoint.Y);

					textSize= e.Graphics.MeasureString(fastText,textFont);
					textPoint = new Point(knobMiddle.X+(int)(middleRadius/4),knobMiddle.Y-(int)(middleRadius/2));
					e.Graphics.DrawString(fastText,textFont,blackPen.Brush,textPoint.X-textSize.Width/2,textPoint.Y);

					//Dessin des Indications d'angle
					for (int I =-180; I<180; I=I+15)
					{
						// Labels are fixed at 24 positions, -180..165 in 15° steps, whatever the
						// span or TickMarkDegre; negative angles show their absolute value.
						// Subtracting 90° puts 0 at the top and 90 at the right, 20 px outside the
						// disc and lifted 5 px.
						int angleInt=Math.Abs(I);
						string angleText = angleInt.ToString();
						textSize= e.Graphics.MeasureString(angleText+"°",angleFont);
						int anglePointX = (int)(knobMiddle.X+(middleRadius+20)*Math.Cos((System.Math.PI/180)*I-(Math.PI/2)));
						int anglePointY = (int)(knobMiddle.Y-5+(middleRadius+20)*Math.Sin((System.Math.PI/180)*I-(Math.PI/2)));
						textPoint=new Point(anglePointX,anglePointY);
						e.Graphics.DrawString(angleText+"°",angleFont,blackPen.Brush,textPoint.X-textSize.Width/2,textPoint.Y);
						
					}
					
					
				}   

				//Dessin des flèches autour du cadran				
				lock (arrowPen)
				{	
					
					// GDI+ arc angles run clockwise from the +x axis; this arc spans 210°–240° on
					// a circle of 0.75*middleRadius.
					e.Graphics.DrawArc(arrowPen,(int)(knobMiddle.X-(middleRadius*3/4)),(int)(knobMiddle.Y-(middleRadius*3/4)),middleRadius*1.5f,middleRadius*1.5f,210,30);
					// This head sits at 330°, the outer end of the next arc (300°–330°); barbs
					// back to 320° at 0.8 and 0.7 of middleRadius make it point clockwise.
					int endArrowPointX=(int)(knobMiddle.X+(middleRadius*3/4)*Math.Cos((360-30)*Math.PI/180));
					int endArrowPointY=(int)(knobMiddle.Y+(middleRadius*3/4)*Math.Sin((360-30)*Math.PI/180));

					int endArrowRightStartPointX=(int)(knobMiddle.X+middleRadius*0.8f*Math.Cos((360-40)*Math.PI/180));  
					int endArrowRightStartPointY=(int)(knobMiddle.Y+middleRadius*0.8f*Math.Sin((360-40)*Math.PI/180));

					int endArrowLeftStartPointX=(int)(knobMiddle.X+middleRadius*0.7f*Math.Cos((360-40)*Math.PI/180));  
					int endArrowLeftStartPointY=(int)(knobMiddle.Y+middleRadius*0.7f*Math.Sin((360-40)*Math.PI/180));

					e.Graphics.DrawLine(arrowPen,new Point(endArrowPointX,endArrowPointY),new Point(endArrowRightStartPointX,endArrowRightStartPointY));
					e.Graphics.DrawLine(arrowPen,new Point(endArrowPointX,endArrowPointY),new Point(endArrowLeftStartPointX,endArrowLeftStartPointY));
					
					e.Graphics.DrawArc(arrowPen,(int)(knobMiddle.X-(middleRadius*3/4)),(int)(knobMiddle.Y-(middleRadius*3/4)),middleRadius*1.5f,middleRadius*1.5f,300,30);
					// Negating cos and sin of 390° and 400° gives the points at 210° and 220°, so
					// this head sits at the first arc's outer end and points counter-clockwise.
					endArrowPointX=(int)(knobMiddle.X-(middleRadius*3/4)*Math.Cos((360+30)*Math.PI/180));
					endArrowPointY=(int)(knobMiddle.Y-(middleRadius*3/4)*Math.Sin((360+30)*Math.PI/180));

					endArrowRightStartPointX=(int)(knobMiddle.X-middleRadius*0.8f*Math.Cos((360+40)*Math.PI/180));  
					endArrowRightStartPointY=(int)(knobMiddle.Y-middleRadius*0.8f*Math.Sin((360+40)*Math.PI/180));

					endArrowLeftStartPointX=(int)(knobMiddle.X-middleRadius*0.7f*Math.Cos((360+40)*Math.PI/180));  
					endArrowLeftStartPointY=(int)(knobMiddle.Y-middleRadius*0.7f*Math.Sin((360+40)*Math.PI/180));

					e.Graphics.DrawLine(arrowPen,new Point(endArrowPointX,endArrowPointY),new Point(endArrowRightStartPointX,endArrowRightStartPointY));
					e.Graphics.DrawLine(arrowPen,new Point(endArrowPointX,endArrowPointY),new Point(endArrowLeftStartPointX,endArrowLeftStartPointY));
					
				}   

				//Dessin du traceur
				lock (indicatorPen)
				{
					// Needle tip at 0.95 of middleRadius, using the same +90° convention as the
					// ticks; for middleRadius 144 it is 136.8 px long.
					int endIndicatorPointX=knobMiddle.X+(int)(middleRadius*0.95*Math.Cos((System.Math.PI/180)*currentPos+(Math.PI/2)));
					int endIndicatorPointY=knobMiddle.Y+(int)(middleRadius*0.95*Math.Sin((System.Math.PI/180)*currentPos+(Math.PI/2)));
					int startIndicatorPointX=knobMiddle.X;
					int startIndicatorPointY=knobMiddle.Y;
					e.Graphics.DrawLine(indicatorPen,new Point(endIndicatorPointX,endIndicatorPointY),new Point(startIndicatorPointX,startIndicatorPointY));
				}   

				lock (indicatorBrush)
				{
					// Hub of radius middleRadius/15, drawn over the needle's base; about 9.6 px
					// for 144.
					e.Graphics.FillEllipse(indicatorBrush,knobMiddle.X-middleRadius/15, knobMiddle.Y-middleRadius/15, middleRadius/15*2, middleRadius/15*2);
				}
				
				//Dessin des tickpoints
				if (tickMarkVisible)
				{
					// Steps by two through the outer/inner pairs that UpdateTick stored.
					for (int i=0; i<tickPoints.Length;i=i+2)
					{
						lock(blackPen)
						{
							e.Graphics.DrawLine(blackPen,tickPoints[i],tickPoints[i+1]);
						}
					}				
				}
			}
			catch
			{
			}
		}	
	}
}
