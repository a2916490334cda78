/*
 * Draws a gauge face: an arc across the top of a circle, evenly spaced ticks, optional end and
 * center labels or two bitmap symbols, a units label, and a needle from the circle's center. Each
 * public setter stores its value and calls Refresh, so the face is redrawn at once by the Paint
 * handler wired in InitializeComponent. The pens are created in the constructor before
 * InitializeComponent runs, because setting ForeColor there reaches OnForeColorChanged, which
 * locks and recolors backPen. Min and Max only feed the printed labels, while ScaleMin and
 * ScaleMax alone decide where the needle points.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Resources;

namespace RaltaLia.Windows.Forms
{
	//
	// AnalogMeterPanel
	//
	// DESCRIPTION
	//	This control provide to draw a meter with a needle. The angle and the number of division is
	//	parametrables.
	//
	internal class AnalogMeterPanel : System.Windows.Forms.UserControl
	{
		#region Form Designer
		/// <summary>
		/// needlePen draws only the needle; backPen draws the arc and ticks, supplies the brush for
		/// all text, and follows ForeColor.
		/// </summary>
		private System.Drawing.Pen needlePen;
		private System.Drawing.Pen backPen;

		/// <summary> 
		/// Clean all resources
		/// </summary>
		~AnalogMeterPanel()
		{
			needlePen.Dispose();
			backPen.Dispose();
		}
		#endregion

		#region Private vars
		/// <summary>
		/// The needle value, placed against scaleMin..scaleMax rather than against min and max.
		/// </summary>
		private double val;
		private string unitsTag;
		private double min;
		private double max;
		private double scaleMin;
		private double scaleMax;
		private bool showCeterTag;
		private bool showMinTag;
		private bool showMaxTag;
		private bool showNeedle;
		private bool showSymbols;
		private System.Drawing.Color needleColor;
		/// <summary>
		/// Half-sweep in degrees on each side of straight up; it is set only in the constructor, so
		/// the arc runs from 225 to 315 degrees.
		/// </summary>
		private double angle;
		/// <summary>
		/// Number of equal steps along the arc; the tick loop draws nbDivision + 1 ticks.
		/// </summary>
		private int nbDivision;
		/// <summary>
		/// Tick lengths in pixels, measured outward from the circle's edge; the long ones mark the
		/// ends and the middle.
		/// </summary>
		private int tickLength;
		private int bigTickLength;
		#endregion

		private System.ComponentModel.IContainer components;

		#region Public property
		[ComVisible(true)]
		public double Value
		{
			get
			{
				return val;
			}
			set
			{
				val = value;
				this.Refresh();
			}
		}
		[ComVisible(true)]
		public string UnitsTag
		{
			get
			{
				return unitsTag;
			}
			set
			{
				unitsTag = value;
				this.Refresh();
			}
		}
		[ComVisible(true)]
		public double Min
		{
			get
			{
				return min;
			}
			set
			{
				min = value;
				this.Refresh();
			}
		}
		[ComVisible(true)]
		public double Max
		{
			get
			{
				return max;
			}
			set
			{
				max = value;
				this.Refresh();
			}
		}
		[ComVisible(true)]
		public double ScaleMin
		{
			get
			{
				return scaleMin;
			}
			set
			{
				scaleMin = value;
				this.Refresh();
			}
		}
		[ComVisible(true)]
		public double ScaleMax
		{
			get
			{
				return scaleMax;
			}
			set
			{
				scaleMax = value;
				this.Refresh();
			}
		}
		[ComVisible(true)]
		public bool ShowCeterTag
		{
			get
			{
				return showCeterTag;
			}
			set
			{
				showCeterTag = value;
				this.Refresh();
			}
		}
		[ComVisible(true)]
		public bool ShowMinTag
		{
			get
			{
				return showMinTag;
			}
			set
			{
				showMinTag = value;
				this.Refresh();
			}
		}
		[ComVisible(true)]
		public bool ShowMaxTag
		{
			get
			{
				return showMaxTag;
			}
			set
			{
				showMaxTag = value;
				this.Refresh();
			}
		}
		[ComVisible(true)]
		public bool ShowNeedle
		{
			get
			{
				return showNeedle;
			}
			set
			{
				showNeedle = value;
				this.Refresh();
			}
		}
		[ComVisible(true)]
		public bool ShowSymbols
		{
			get
			{
				return showSymbols;
			}
			set
			{
				showSymbols = value;
				this.Refresh();
			}
		}
		[ComVisible(true)]
		public System.Drawing.Color NeedleColor
		{
			get
			{
				return needleColor;
			}
			set
			{
				needleColor = value;
				lock (needlePen)
				{
					needlePen.Color = needleColor;
				}
				this.Refresh();
			}
		}
		#endregion

		// Ctor
		public AnalogMeterPanel()
		{
			// init. var
			unitsTag = "%";
			max = 100;
			scaleMax = 100;
			showMinTag = true;
			showMaxTag = true;
			showNeedle = true;
			needleColor = System.Drawing.Color.Black;
			angle = 45;
			nbDivision = 10;
			tickLength = 3;
			bigTickLength = 6;

			// create pen
			needlePen = new Pen(needleColor);
			backPen = new Pen(this.ForeColor);

			InitializeComponent();

			// set style
			this.SetStyle(ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
		}

		#region Public methods
		protected override void OnForeColorChanged(EventArgs e)
		{
			base.OnForeColorChanged(e);

			// backPen is locked here and for the whole paint, so its color is not swapped partway
			// through drawing the face.
			lock (backPen)
			{
				backPen.Color = this.ForeColor;
			}
			this.Refresh();
		}

		#endregion

		#region Private methods
		private void OnPaint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// circle diameter
			double diameter = 4 * (double)this.ClientRectangle.Width / (5 * Math.Cos(Math.PI / 2 - Math.PI * angle / 180));
			// upper left corner of the circle rect
			int left = (int)((double)this.ClientRectangle.Width / 2 - diameter / 2);
			// For height 92, top = (int)29.9 = 29, giving center (100, 142), below the bottom
			// edge, so only the top of the circle shows.
			int top = (int)(6.5 * this.ClientRectangle.Height / 20);
			// circle center position
			System.Drawing.Point center = new Point((int)Math.Round((double)left + diameter / 2), (int)Math.Round((double)top + diameter / 2));
			// angles
			double angle0 = Math.PI * (270 - angle) / 180;
			double inc = Math.PI * (2 * angle / nbDivision) / 180;

			lock (backPen)
			{
				// draw the arc
				e.Graphics.DrawArc(backPen, new Rectangle(left, top, (int)(2 * diameter / 2), (int)(2 * diameter / 2)), 225, 90);

				// draw the ticks
				int d;
				// With 10 divisions, i runs 0..10, giving 11 ticks; i = 0, 10 and 5 get
				// bigTickLength. With an odd count no middle tick is lengthened.
				for (int i = 0; i <= nbDivision; i++)
				{
					// draw a tick
					if (i == 0 || i == nbDivision)
						// first or last tick
						d = bigTickLength;
					else if ((nbDivision / 2 == i) && (nbDivision % 2 == 0))
						// middle tick
						d = bigTickLength;
					else
						// normal tick
						d = tickLength;
					// Each tick is a radial segment from the circle's edge outward by d pixels at
					// angle angle0 + i·inc.
					e.Graphics.DrawLine(backPen, new Point((int)Math.Round(((diameter / 2) * Math.Cos(angle0 + i * inc))) + center.X, (int)Math.Round((diameter / 2) * Math.Sin(angle0 + i * inc)) + center.Y),
						new Point((int)Math.Round((diameter / 2 + d) * Math.Cos(angle0 + i * inc)) + center.X, (int)Math.Round((diameter / 2 + d) * Math.Sin(angle0 + i * inc)) + center.Y));
				}

				// On each paint both bitmaps are loaded from the assembly's resources and centered
				// just below the arc's two ends in place of the min and max labels; the center
				// label then reads 100.
				if (showSymbols)
				{
					// draw the symbols in place of the min and max value
					ResourceManager resManager = new ResourceManager("RaltaLia.Windows.Forms.Bitmaps",
					this.GetType().Assembly);
					Bitmap inductanceImg = (Bitmap)resManager.GetObject("inductance");
					Bitmap capacitanceImg = (Bitmap)resManager.GetObject("capacitance");

					e.Graphics.DrawImage(
						inductanceImg,
						new Point(
						(int)Math.Round((diameter / 2) * Math.Cos(angle0)) + center.X - (int)(inductanceImg.Width / 2),
						(int)Math.Round((diameter / 2) * Math.Sin(angle0)) + center.Y + 6));

					e.Graphics.DrawImage(
						capacitanceImg,
						new Point(
						(int)Math.Round((diameter / 2) * Math.Cos(angle0 + 2 * (Math.PI * angle / 180))) + center.X - (int)(capacitanceImg.Width / 2),
						(int)Math.Round((diameter / 2) * Math.Sin(angle0 + 2 * (Math.PI * angle / 180))) + center.Y + 4));

					// set the ceter value
					d = 100;
				}
				else
				{
					System.Drawing.SizeF size;

					// The min and max labels are centered horizontally on the arc's ends, 2 pixels
					// below them.
					if (showMinTag)
					{
						size = e.Graphics.MeasureString(min.ToString(), this.Font);
						e.Graphics.DrawString(min.ToString(), this.Font, backPen.Brush,
							new Point((int)Math.Round((diameter / 2) * Math.Cos(angle0)) + center.X - (int)(size.Width / 2),
							(int)Math.Round((diameter / 2) * Math.Sin(angle0)) + center.Y + 2));
					}

					if (showMaxTag)
					{
						size = e.Graphics.MeasureString(max.ToString(), this.Font);
						e.Graphics.DrawString(max.ToString(), this.Font, backPen.Brush,
							new Point((int)Math.Round((diameter / 2) * Math.Cos(angle0 + 2 * (Math.PI * angle / 180))) + center.X - (int)(size.Width / 2),
							(int)Math.Round((diameter / 2) * Math.Sin(angle0 + 2 * (Math.PI * angle / 180))) + center.Y + 2));
					}

					// ceter curr.
					d = (int)Math.Round(((max - min) / 2 + min));
				}

				// draw the center tags
				string t = d.ToString();
				// Both texts are centered on the middle of the arc: the center label ends 2 pixels
				// above the long tick, and the units text starts 4 pixels below the arc.
				if (showCeterTag)
				{
					var size = e.Graphics.MeasureString(t, this.Font);
					e.Graphics.DrawString(t, this.Font, backPen.Brush,
						new Point((int)Math.Round((diameter / 2) * Math.Cos(angle0 + Math.PI * angle / 180)) + center.X - (int)(size.Width / 2),
						(int)Math.Round((diameter / 2) * Math.Sin(angle0 + Math.PI * angle / 180)) + center.Y - (int)size.Height - bigTickLength - 2));
				}
				if (this.unitsTag != "")
				{
					var size = e.Graphics.MeasureString(this.unitsTag, this.Font);
					e.Graphics.DrawString(this.unitsTag, this.Font, backPen.Brush,
					new Point((int)Math.Round((diameter / 2) * Math.Cos(angle0 + Math.PI * angle / 180)) + center.X - (int)(size.Width / 2),
					(int)Math.Round((diameter / 2) * Math.Sin(angle0 + Math.PI * angle / 180)) + center.Y + 4));
				}

				// draw the needle
				if (showNeedle && scaleMax - scaleMin != 0)
				{
					// ensure min and max fonts are under the needle
					double needleAngle = Math.PI * ((val - scaleMin) / (scaleMax - scaleMin)) * (2 * angle) / 180;
					e.Graphics.DrawLine(needlePen, center,
						new Point((int)Math.Round((diameter / 2 + bigTickLength) * Math.Cos(angle0 + needleAngle)) + center.X,
						(int)Math.Round((diameter / 2 + bigTickLength) * Math.Sin(angle0 + needleAngle)) + center.Y));
				}
			}
		}

		private void OnClick(object sender, System.EventArgs e)
		{
		}

		private void OnResize(object sender, System.EventArgs e)
		{
		}
		#endregion

		#region Forms designer stuff
		/// <summary> 
		/// Clean all resources
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Paint is the only wired handler that draws; the Click and Resize handlers do nothing.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			//
			// AnalogMeterPanel
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.White;
			this.DoubleBuffered = true;
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 7F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.ForeColor = System.Drawing.Color.Gray;
			this.Margin = new System.Windows.Forms.Padding(2, 3, 2, 3);
			this.Name = "AnalogMeterPanel";
			this.Size = new System.Drawing.Size(200, 92);
			this.Paint += new PaintEventHandler(OnPaint);
			this.Click += new System.EventHandler(OnClick);
			this.Resize += new System.EventHandler(OnResize);
			this.ResumeLayout(false);
		}
		#endregion
	}
}
