using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;
using System.Security.Permissions;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Summary description for LVGauge.
	/// </summary>
	[DefaultProperty("ColorProportions")]
	internal class LVGaugeControl : System.Windows.Forms.UserControl, IScadaItem
	{
		#region Private fields
		private Size initSize;
		private Point initLocation;
		private LinearGradientBrush GradiantBrush;
		private System.ComponentModel.IContainer components;
		#endregion

		#region Constructor

		public LVGaugeControl()
		{
			this.maxLevel = 10;
			this.level = 10;
			this.widthBorder = 1;
			this.isDegradable = true;
			this.itemSize = 100.0f;
			//constructeur
			m_colorProportion = new ArrayList();
			maxLevel = 10;
			isDegradable = true;
			InitializeComponent();
		}

		#endregion

		#region Delegate

		private delegate void RefreshDelegate();

		#endregion

		#region Local Variable

		private int maxLevel;
		private int level;
		private int widthBorder;
		private bool isDegradable;
		private float itemSize;		

		#endregion

		#region Public Properties

		private ArrayList m_colorProportion = null;
		/// <summary>
		/// Gets the color proportions collection
		/// </summary>
		[ComVisible(true)]
		[Category("Behavior"),
		Description("The contacts collection"),		
		DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
		Editor(typeof(ColorProportionCollectionEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public ArrayList ColorProportions
		{
			[ComVisible(true)]
			get { return m_colorProportion; }
			[ComVisible(true)]
			set {Console.WriteLine("passage dans le set de la proprietes");  ValidateCountProportion(value); m_colorProportion = value; RefreshThreadSafe(); }
		}

		[ComVisible(true)]
		public bool Degradable
		{
			[ComVisible(true)]
			get {return isDegradable;}
			[ComVisible(true)]
			set { isDegradable = value; RefreshThreadSafe();}
		}

		[ComVisible(true)]
		public int MaxLevel
		{
			[ComVisible(true)]
			get { return maxLevel; }
			[ComVisible(true)]
			set { maxLevel = (value < 1) ? 1 : value; if (level > maxLevel) {level = maxLevel;} RefreshThreadSafe(); }
		}

		[Category("Configuration"),
		Description("Le niveau actuel de la jauge (par rapport au niveau max défini dans le constructeur"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[ComVisible(true)]
		public int Level
		{
			[ComVisible(true)]
			get { return level; }

			[ComVisible(true)]
			set
			{
				// Only the upper bound is applied here.
				level = (value > maxLevel) ? maxLevel : value;
				RefreshThreadSafe();
			}
		}

		[Category("Configuration"),
		Description("L'épaisseur de la bordure"),
		Browsable(true),
		DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[ComVisible(true)]
		public int WidthBorder
		{
			[ComVisible(true)]
			get { return widthBorder; }

			[ComVisible(true)]
			set
			{
				widthBorder = (value < 1) ? 1 : value;
				this.Refresh();
			}
		}


		#endregion

		#region Children Methods

		[ComVisible(true)]
		public void InitializeSizeAndLocation()
		{
			this.initSize = this.Size;
			this.initLocation = this.Location;
		}

		/// <summary>
		/// Aggrandie l'élément en fonction d'un pourcentage spécifié
		/// </summary>
		/// <param name="value">Pourcentage (100.0f pour la taille initiale)</param>
		[ComVisible(true)]
		public void SetItemSize(float value)
		{
			this.itemSize = value;
			// Scales from the values captured by InitializeSizeAndLocation. At 150 with an initial
			// 40x200 at (10,20), the result is 60x300 at (15,30). Position scales too.
			this.Height = (int)(initSize.Height * itemSize / 100.0f);
			this.Width = (int)(initSize.Width * itemSize / 100.0f);
			this.Left = (int)(initLocation.X * itemSize / 100.0f);
			this.Top = (int)(initLocation.Y * itemSize / 100.0f);
		}

		#endregion

		#region Overriden methods

		protected override void OnPaint(PaintEventArgs e)
		{
			Graphics dc = e.Graphics;
			// The bar is painted before the border so that the border stays on top.
			DrawBar(dc);
			DrawBorder(dc);

			base.OnPaint(e);
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			// The bar geometry depends on the control size, so a resize needs a full repaint.
			this.Invalidate();
		}
		
		#endregion

		#region Private helping Methods
		/// <summary>
		/// DrawBorder - Draws the border of the gauge without any colours.
		/// </summary>
		/// <param name="dc"></param>
		private void DrawBorder(Graphics dc)
		{
			#region dessine les border du gauge
			Color topColor, bottomColor;
			topColor = ControlPaint.Dark(this.BackColor);
			bottomColor = ControlPaint.Dark(this.BackColor);
			
			Pen p = new Pen(topColor, widthBorder);
			dc.DrawLine(p, this.Width, 0, 0, 0);
			dc.DrawLine(p, 0, 0, 0, this.Height);

			p = new Pen(bottomColor, 1);
			dc.DrawLine(p, 0, this.Height, this.Width, this.Height);
			dc.DrawLine(p, this.Width, this.Height, this.Width, 0);
			#endregion
		}

		/// <summary>
		/// DrawBar - Calculates the borders of the bar based on the control size
		/// and then sends them to DrawColourBar.
		/// </summary>
		/// <param name="dc"></param>
		private void DrawBar(Graphics dc)
		{
			#region preparation avant le dessin
			int xBorder, yBorder;
			if (this.Width > 4 || this.Height > 2)
			{
				xBorder = 1;
				yBorder = this.Height - 1;
			}
			else
			{
				//on sort de la methode si la taille est trop petite
				return;
			}
			#endregion
			DrawColorBar(dc, xBorder, yBorder, this.Width, this.Height);
		}


		/// <summary>
		/// DrawColourBar - Draws the fraction of the gauge that is filled 
		/// in different colours based on the static colours and current value.
		/// </summary>
		private void DrawColorBar(Graphics dc, int xBorder, int yBorder, int width, int height)
		{
			#region declarations
			//yBarHeight c'est la hauteur des colorproportion dessinés, initiée a 0 a chaque dessin
			float yBarHeight = 0;
			float yBarLevel = yBorder;
			bool barEnded = false;
			// Top of the filled part, measured from the top edge. With MaxLevel 10, Level 4 and
			// Height 200, it is round(6 / 10 * 200) = 120, so the bottom 80 pixels are filled.
			// MaxLevel is kept at least 1, so the division never hits zero.
			float yBarEnd = (float)Math.Round((double)(this.maxLevel-Level) / (double)maxLevel * this.Height);
			#endregion
			
			if (m_colorProportion != null)
			{
				#region preparation avant le dessin
				RectangleF[] boundRect = new RectangleF[m_colorProportion.Count];
				int i = 0;
				#endregion
				#region dessin des couleurs
				foreach (ColorProportion color in m_colorProportion)
				{
					// Bands are stacked upward from the bottom in list order; a 30% band in a
					// 200-pixel control is 60 pixels tall.
					yBarHeight = height * (float)(color.Proportion / 100d);
					yBarLevel = yBarLevel - yBarHeight;

					#region coupure de la boucle
					// A band crossing the fill line is trimmed to end exactly at yBarEnd, and no
					// band above it is drawn. Entries of boundRect for undrawn bands keep height
					// 0.
					if (yBarLevel < yBarEnd)
					{
						yBarHeight = yBarHeight - (yBarEnd - yBarLevel);
						yBarLevel = yBarEnd;
						barEnded = true;
					}
					#endregion
					
					boundRect[i] = new RectangleF(xBorder, yBarLevel, width, yBarHeight);
					dc.FillRectangle(
						new SolidBrush(color.Color), boundRect[i++]);
					if(barEnded)
					{
						break;
					}
				}
				#endregion
				#region degradation des couleurs
				//gradient fill for the transition regions
				if(isDegradable)
				{
					// Copied into an array so each band can be paired with the one above it by
					// index.
					ColorProportion[] colorArray = new ColorProportion[m_colorProportion.Count];
					int index = 0;
			
					//first copy it into array, to preserve order
					foreach(ColorProportion point in m_colorProportion)
					{
						colorArray[index++] = point;
					}
					
					barEnded = false;
					//now process transition with 6th height
					for( index = 0 ; index < colorArray.Length-1 ; index ++)
					{
						// A transition is two thirds of the smaller neighbouring band. For bands
						// of 60 and 90 pixels, h = 2 * min(20, 30) = 40.
						float h = 2 * (float)(Math.Min( (1/3.0)* (float)(boundRect[index].Height), (1/3.0) * (float)(boundRect[index+1].Height)));
						// Centres the transition on the boundary between the two bands, so with h
						// = 40 it spans 20 pixels on each side.
						float w = boundRect[index].Y - (float)(h / 2d);
						// Transitions stop at the fill line, like the bands.
						if(w < yBarEnd)
						{
							w = yBarEnd;
							barEnded = true;
						}
						
						// The brush rectangle starts one pixel higher and is one pixel taller than
						// the filled area. The upper band's colour runs from the top and the lower
						// band's from the bottom.
						RectangleF gradRect = new RectangleF( xBorder, w-1 ,width, h+1);

						// Only the latest brush is kept in the field; each earlier one is disposed
						// before being replaced.
						if(GradiantBrush != null)
							GradiantBrush.Dispose();

						GradiantBrush = 
							new LinearGradientBrush( 
							gradRect,
							colorArray[index+1].Color,
							colorArray[index].Color, 
							LinearGradientMode.Vertical);

						//fill the transition region rect
						dc.FillRectangle(GradiantBrush, xBorder, w, width, h);
						if(barEnded)
						{
							break;
						}
					}//end of for
				}//end of gradient fill
				#endregion
			}
		}

		/// <summary>
		/// Vérifie que la somme des pourcentages soit égale à 100
		/// </summary>
		/// <param name="prop"></param>
		private void ValidateCountProportion(ArrayList prop)
		{
			int total = 0;
			// An empty list totals 0 and is rejected.
			foreach (ColorProportion point in prop) { total += point.Proportion; }

			if (total != 100)
				throw new Exception("The sum of the proportions is not equal to 100");
		}

		/// <summary>
		/// Refreshes the control on its own thread.
		/// </summary>
		private void RefreshThreadSafe()
		{
			if (this.InvokeRequired)
			{
				// Posts the call to the UI thread without waiting; it comes back here and takes
				// the Refresh branch.
				this.BeginInvoke(new RefreshDelegate(RefreshThreadSafe));
			}
			else
			{
				this.Refresh();
			}
		}

		#endregion

		#region Cleaning up

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#endregion

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = AutoScaleMode.Font;
		}
		#endregion
	}
}
