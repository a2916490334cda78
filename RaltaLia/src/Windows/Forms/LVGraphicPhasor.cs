/*
 * Draws a phasor diagram: vectors set by an RMS magnitude, a phase in degrees and a per-vector
 * scale, drawn from the center of four concentric rings, with a degree scale around the outer
 * ring. The constructors copy the input arrays and store each scale divided by 1000. Draw calls
 * InitGraph to size and center the circle from WindowSize, then draws the rings and axes, then the
 * vectors in order of falling RMS, then the rim labels and ticks. The axis conversion methods use
 * mainRadius, which only holds a value once InitGraph has run.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;


namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// LVGraphicPhasor
	///		This class is a representation of an diagram
	/// </summary>
	
	internal class LVGraphicPhasor : LVGraphicAxis
	{
		//Private Variables
		private int border; //Size of Unused Rectangle Border
		private int borderOffset; //Offset of Unused Rectangle Border
		private Point mainCenter; //Location of Center
		private Point mainPos; //Location of Rectangle Border (Left or Top location of Circle)
		private int mainRadius; //Radius of Circle
		private Point[] phasorpoint;
		/// <summary>
		/// Scale of each phasor, one ring per unit: the constructor's div divided by 1000, so
		/// rms/unitdiv gives the length in rings.
		/// </summary>
		private double[] unitdiv;
		/// <summary>
		/// Phase of each phasor in degrees; positive angles turn counterclockwise on screen because
		/// Draw subtracts the Y component.
		/// </summary>
		private double[] pha;
		private double[] rms;
		/// <summary>
		/// One pen color per phasor, indexed like rms; when null, Draw does not set a color per
		/// phasor.
		/// </summary>
		private Color[] Couleurs;
		private Color Graph;//Defining the arrays used to create the Phasor diagram
		
		//Public Variables
		[ComVisible(true)]
		public Point Center
		{
			[ComVisible(true)]
			get{return this.mainCenter;} //get the location of the center of the circle
		}
		
		/// <summary>
		/// Adds two border offsets to the ring radius, so mainRadius 100 gives 142.
		/// </summary>
		[ComVisible(true)]
		public int ExternalRadius
		{
			[ComVisible(true)]
			get{return this.mainRadius+this.borderOffset*2;} //get the value of the radius of the circle defined
		}

		/// <summary>
		/// Leaves rms, pha and unitdiv null and phasorpoint empty, so Draw shows only rings, axes
		/// and scale.
		/// </summary>
		public LVGraphicPhasor()
		{
			this.phasorpoint=new Point[0];
			this.borderOffset=21;
			this.border=3*this.borderOffset;
			this.mainCenter=new Point();
			mainPos=new Point();
			this.mFont=new Font(SystemFonts.DefaultFont.ToString(),11f,FontStyle.Bold);
		}
		/// <summary>
		/// Every array is read up to RMS.Length, so phase and div must be at least that long.
		/// </summary>
		public LVGraphicPhasor(double[] RMS, double[] phase, double[] div)
		{
			this.phasorpoint=new Point[RMS.Length];
			this.unitdiv=new double[div.Length];
			this.pha=new double[phase.Length];
			this.rms=new double[RMS.Length];
			
			for (int i=0;i<this.phasorpoint.Length;i++)
			{
				rms[i]=RMS[i];
				pha[i]=phase[i];
				unitdiv[i]=div[i]/1000;
			}
			this.borderOffset=21;
			this.border=3*this.borderOffset;
			this.mainCenter=new Point();
			mainPos=new Point();
			this.mFont=new Font(SystemFonts.DefaultFont.ToString(),11f,FontStyle.Bold);
		}
		/// <summary>
		/// Couleur, like phase and div, is read up to RMS.Length.
		/// </summary>
		public LVGraphicPhasor(double[] RMS, double[] phase, double[] div, Color[] Couleur)
		{
			this.phasorpoint=new Point[RMS.Length];
			this.unitdiv=new double[div.Length];
			this.pha=new double[phase.Length];
			this.rms=new double[RMS.Length];
			this.Couleurs=new Color[Couleur.Length];
			
			for (int i=0;i<this.phasorpoint.Length;i++)
			{
				rms[i]=RMS[i];
				pha[i]=phase[i];
				unitdiv[i]=div[i]/1000;
				Couleurs[i]=Couleur[i];
			}
			this.borderOffset=21;
			this.border=3*this.borderOffset;
			this.mainCenter=new Point();
			mainPos=new Point();
			this.mFont=new Font(SystemFonts.DefaultFont.ToString(),11f,FontStyle.Bold);
		}
		/// <summary>
		/// Graphique colors the rings, axes and scale; an empty Color leaves them black.
		/// </summary>
		public LVGraphicPhasor(double[] RMS, double[] phase, double[] div, Color[] Couleur, Color Graphique)
		{
			this.phasorpoint=new Point[RMS.Length];
			this.unitdiv=new double[div.Length];
			this.pha=new double[phase.Length];
			this.rms=new double[RMS.Length];
			this.Couleurs=new Color[Couleur.Length];
			this.Graph=new Color();
			
			for (int i=0;i<this.phasorpoint.Length;i++)
			{
				rms[i]=RMS[i];
				pha[i]=phase[i];
				unitdiv[i]=div[i]/1000;
				this.Couleurs[i]=Couleur[i];
			}
			this.Graph=Graphique;
			this.borderOffset=21;
			this.border=3*this.borderOffset;
			this.mainCenter=new Point();
			mainPos=new Point();
			this.mFont=new Font(SystemFonts.DefaultFont.ToString(),11f,FontStyle.Bold);
		}
		[ComVisible(true)]
		public override void Draw(Graphics g)
		{
			// Smallest outer radius used for drawing, whatever InitGraph computed.
			int TAILLE=25; //Defining the length of the ticks on the outer border
			int posx=0; //Defining the axis delimitation
			int posy=0;
			//Definition of Draw points
			Point coords = new Point();
			StringFormat mStringFormat = new StringFormat();
			mStringFormat.Alignment=StringAlignment.Center;
			SolidBrush c1 = new SolidBrush(this.TextColor);
			
			//Set values for future use
			this.mPen.Width=2f;
			
			// index holds the draw order, indexval1 each length in rings and indexval2 whether
			// that length fit inside the outer ring.
			int [] index = new int[this.phasorpoint.Length];
			double [] indexval1 = new double[this.phasorpoint.Length];
			bool [] indexval2 = new bool[this.phasorpoint.Length];
		
			this.InitGraph(g);
			
			try
			{
				Color c=Color.Black;
				if(!this.Graph.IsEmpty) c=this.Graph;
				this.mPen.Color=c;
				int taille;
				// taille is the outer ring radius: mainRadius, but never below 25, even when a
				// small window makes mainRadius negative.
				if (this.mainRadius>TAILLE)
				{
					taille=this.mainRadius;
				}
				else
				{
					taille=TAILLE;
				}
				g.DrawEllipse(this.mPen,this.mainCenter.X,this.mainCenter.Y,1,1);
				// Ring ee has radius taille/4*ee with integer division; taille 100 gives radii 25,
				// 50, 75 and 100.
				for (int ee=1;ee<=4;ee++)
				{
					g.DrawEllipse(this.mPen,this.mainCenter.X-taille/2*ee/2, this.mainCenter.Y-taille/2*ee/2,taille/2*ee, taille/2*ee);
				}
				g.DrawLine(this.mPen,this.mainCenter.X-taille,this.mainCenter.Y,this.mainCenter.X+taille,this.mainCenter.Y);
				g.DrawLine(this.mPen,this.mainCenter.X,this.mainCenter.Y-taille,this.mainCenter.X,this.mainCenter.Y+taille);

				// Draw phasors
				if(this.phasorpoint!=null)
				{
					int ia;
					for (ia=0; ia<this.phasorpoint.Length;ia++)
					{
						index[ia]=ia;
						// Length in rings, capped at 4 (the outer ring); a capped phasor loses its
						// arrowhead to show it runs past the scale. rms 0.25 with div 100 gives
						// unitdiv 0.1 and 2.5 rings.
						indexval1[ia]=(this.rms[ia]/this.unitdiv[ia]);
						indexval2[ia]=true;
						if(indexval1[ia] > 4.0)
						{
							indexval1[ia]=4.0;
							indexval2[ia]=false;
						}
					}

					int yay;
					double tester;
					int sorter;
					int hold;
					// Selection sort of index by rms, largest first, so smaller phasors are drawn
					// later and stay visible on top; equal values keep their earlier order.
					for(yay=0;yay<this.phasorpoint.Length-1;yay++)
					{
						tester=this.rms[index[yay]];
						for(sorter=yay+1;sorter<this.phasorpoint.Length;sorter++)
						{
							if(this.rms[index[sorter]]>tester)
							{
								hold=index[yay];
								index[yay]=index[sorter];
								index[sorter]=hold;
								tester=this.rms[index[yay]];
							}
						}
					}

					AdjustableArrowCap watch=new AdjustableArrowCap(5,5);

					for (int ib=0; ib<this.phasorpoint.Length;ib++)
					{
						int order=index[ib];
						// With pha 90, taille 100 and 2.5 rings, X is 0 and Y is 62.
						this.phasorpoint[order].X=(int)(Math.Cos(this.pha[order]*Math.PI/180)*(taille/4.0)*indexval1[order]);
						this.phasorpoint[order].Y=(int)(Math.Sin(this.pha[order]*Math.PI/180)*(taille/4.0)*indexval1[order]);
						if(this.Couleurs!=null)
						{
							this.mPen.Color=this.Couleurs[order];
						}
						this.mPen.Width=2f;

						if (indexval2[order])
						{
							this.mPen.CustomEndCap=watch;
						}
						else
						{
							this.mPen.EndCap=LineCap.NoAnchor;
						}
						// Y is subtracted because screen Y grows downward.
						g.DrawLine(this.mPen,this.mainCenter.X,this.mainCenter.Y,this.mainCenter.X+this.phasorpoint[order].X, this.mainCenter.Y-this.phasorpoint[order].Y);
						// Restores the pen so the next phasor and the rim start from black, width
						// 1 and no arrowhead.
						this.mPen.Color=Color.Black;
						this.mPen.Width=1f;
						this.mPen.EndCap=LineCap.NoAnchor;
					}
				}
				c=Color.Black;
				if(!this.Graph.IsEmpty) c=this.Graph;
				this.mPen.Color=c;

				//Defining Graphic values of values to be calculated by function formulas:
				c1.Color=c;
				// Walks the rim in 5-degree steps from 180 to -175; screen Y is not negated here,
				// so negative i lies above the center and is labeled -i, matching the phasor
				// angles (i = -90 is at the top and reads 90).
				for (int i=180; i>-180; i-=5)
				{
					coords.X=(int)(Math.Cos(i*Math.PI/180)*(taille));
					coords.Y=(int)(Math.Sin(i*Math.PI/180)*(taille));
					g.TranslateTransform(this.mainCenter.X+coords.X, this.mainCenter.Y+coords.Y);

					// Pushes the text outside the ring: left of the vertical axis it shifts left,
					// in the upper half it shifts up.
					if (Math.Abs(i)>90) 
					{
						posx=-19;
					}
					else if (Math.Abs(i)<90) 
					{
						posx=13;
					}
					else 
					{
						posx=0;
					}
					if (i==180 || i==0) 
					{
						posy=-10;
					}
					else if (i<0) 
					{
						posy=-16;
					}
					else if (i>0) 
					{
						posy=0;
					}
					// 180 is always labeled; otherwise the label spacing depends on taille: every
					// 45 degrees below 100, every 30 up to 199, every 10 from 200.
					if(i==180)
					{
						g.DrawString("±180",this.mFont,c1,posx,posy,mStringFormat);
						// Turning by i+90 makes the 5-pixel tick point from the rim toward the
						// center.
						g.RotateTransform(i+90);
						g.DrawLine(this.mPen,0,0,0,5);
					}
					else if(taille>=100 && taille<200 && (i%30==0) )
					{
						g.DrawString((-i).ToString(),this.mFont,c1,posx,posy,mStringFormat);
						g.RotateTransform(i+90);
						g.DrawLine(this.mPen,0,0,0,5);
					}
					else if(taille<100 && (i%45==0))
					{
						g.DrawString((-i).ToString(),this.mFont,c1,posx,posy,mStringFormat);
						g.RotateTransform(i+90);
						g.DrawLine(this.mPen,0,0,0,5);
					}
					else if(taille>=200 && (i%10==0) )
					{
						g.DrawString((-i).ToString(),this.mFont,c1,posx,posy,mStringFormat);
						g.RotateTransform(i+90);
						g.DrawLine(this.mPen,0,0,0,5);
					}
					// Clears the translate and rotate so the next step starts from the
					// untransformed origin.
					g.ResetTransform();
				}
			}
			catch
			{
			}
		}
		private void InitGraph(Graphics g)
		{
			try
			{
				// In a 400x300 window the radius is 300*0.55 - 63 = 102; mainPos is the top-left
				// corner of the circle's bounding square.
				this.mainRadius=(int)(Math.Min(this.WindowSize.Height,this.WindowSize.Width)*0.55-this.border);
				this.mainCenter.X=this.WindowSize.Width/2;
				this.mainCenter.Y=this.WindowSize.Height/2; 
				this.mainPos.X=this.WindowSize.Width/2-this.mainRadius; 
				this.mainPos.Y=this.WindowSize.Height/2-this.mainRadius;
				this.mPen.Color=Color.Black;
				g.SmoothingMode=SmoothingMode.AntiAlias;
				g.TextRenderingHint=TextRenderingHint.AntiAlias;
			}
			catch {}
		}//Definition of Phasor's shape and location
		[ComVisible(true)]
		public override float GetAxisDataFromImgData(int aImgData)
		{
			// Every pixel value maps back to 0.
			return 0.0f;
		}
		[ComVisible(true)]
		public override int GetImgDataFromAxisData(float mAxisData)
		{
			return this.GetImgDataFromAxisData(mAxisData, true);
		}
		[ComVisible(true)]
		public override int GetImgDataFromAxisData(float mAxisData, bool aOutOfBoundCheck)
		{
			// Values below 1 map to pixel 0.
			if (mAxisData<1)
			{
				return 0;
			}
			// Equals 2*floor(R*a/(a+1)) - R: with R 100, a = 1 gives 0 and a = 3 gives 50, and
			// larger values approach R.
			int ret = this.mainRadius-2*(this.mainRadius-(int)(this.mainRadius*mAxisData/(mAxisData+1)));
			
			if (aOutOfBoundCheck)
			{
				if (ret>this.mainRadius)
				{
					this.OutOfBoundEvent(ret, this.mainRadius, OutOfBoundOrientation.Width);
				}
			}
			return ret;
		}
	}
}
