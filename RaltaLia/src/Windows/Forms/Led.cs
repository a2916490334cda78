/*
 * Draws a shaded round LED whose diameter equals the control's client height, with a text label to
 * its right. Setting LightedLED or LedColor repaints it; the fill is a path gradient from an
 * off-center highlight out to the rim. InitializeSizeAndLocation snapshots the current size and
 * location, and SetItemSize later rescales both from that snapshot by a percentage, so the
 * snapshot must come first.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	//
	// Led
	//
	// DESCRIPTION
	// ===========
	// This class generate a user control for the virtual panels. This user control
	// implement a LED simulation.
	//
	internal class Led : UserControl, IScadaItem
	{
		#region Class variables
		private Color ledColor;
		private bool lightedLED;
		private Pen pen;
		private float itemSize;
		private Size initSize;
		private Point initLocation;
		/// <summary>
		/// Gap in pixels between the circle's right edge and the label.
		/// </summary>
		private const int TEXT_OFFSET = 10;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label textLabel;
		#endregion

		public Led()
		{
			ledColor = Color.Green;
			pen = new Pen(Color.Black);
			itemSize = 100;

			InitializeComponent();

			this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);

			// The label starts past the circle plus the gap, about vertically centered on it.
			textLabel.Location = new Point(this.ClientRectangle.Height + TEXT_OFFSET, this.ClientRectangle.Height / 2 - 5);
		}

		#region Public Interfaces
		[ComVisible(true)]
		public System.Drawing.Color LedColor
		{
			get
			{
				return ledColor;
			}
			set
			{
				ledColor = value;
				Refresh();
			}
		}

		[ComVisible(true)]
		public bool LightedLED
		{
			get
			{
				return lightedLED;
			}
			set
			{
				lightedLED = value;
				Refresh();
			}
		}

		[ComVisible(true)]
		public string TextLED
		{
			get
			{
				return this.textLabel.Text;
			}
			set
			{
				this.textLabel.Text = value;
				// The width grows to hold the circle, the gap and the label; the height is kept.
				this.ClientSize = new Size(this.ClientRectangle.Height + TEXT_OFFSET + this.textLabel.Width, this.ClientRectangle.Height);
				Refresh();
			}
		}

		[ComVisible(true)]
		public void InitializeSizeAndLocation()
		{
			initSize = this.Size;
			initLocation = this.Location;

		}

		[ComVisible(true)]
		public void SetItemSize(float value)
		{
			itemSize = value;

			// Scaling is percent of the snapshot: 40×20 at (10,10) with value 150 becomes 60×30 at
			// (15,15). Without a prior snapshot initSize is empty and every result is 0.
			this.Height = (int)(initSize.Height * itemSize / 100);
			this.Width = (int)(initSize.Width * itemSize / 100);
			this.Left = (int)(initLocation.X * itemSize / 100);
			this.Top = (int)(initLocation.Y * itemSize / 100);
		}
		#endregion

		#region Private methods
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			try
			{
				Color White_Color = Color.White;
				// Unlit shades scale each channel: green (0,128,0) gives (0,70,0) here and
				// (0,32,0) below, both fully opaque.
				Color Dark_Color = Color.FromArgb((int)(ledColor.R * 0.55),
												 (int)(ledColor.G * 0.55),
												 (int)(ledColor.B * 0.55));

				Color Darker_Color = Color.FromArgb((int)(ledColor.R * 0.25),
												 (int)(ledColor.G * 0.25),
												 (int)(ledColor.B * 0.25));

				Rectangle r = this.ClientRectangle;
				int radius = r.Height;

				Rectangle rect = new Rectangle(0, 0, radius, radius);

				GraphicsPath path = new GraphicsPath();
				path.AddEllipse(rect);
				Brush b = new PathGradientBrush(path);

				// The halving is integer division before the 0.75 factor: height 15 gives 7·0.75 =
				// 5.25, so the highlight sits up and left of the true center at 7.5.
				float x = (rect.Right - rect.Left) / 2 * 0.75F + rect.Left;
				float y = (rect.Bottom - rect.Top) / 2 * 0.75F + rect.Top;
				((PathGradientBrush)b).CenterPoint = new PointF(x, y);

				// Lit fades from white to the full color; unlit fades between the two darkened
				// shades.
				if (LightedLED)
				{
					((PathGradientBrush)b).CenterColor = White_Color;
					((PathGradientBrush)b).SurroundColors = new Color[] { ledColor };
				}
				else
				{
					((PathGradientBrush)b).CenterColor = Dark_Color;
					((PathGradientBrush)b).SurroundColors = new Color[] { Darker_Color };
				}

				// Width and height radius − 1 keep the outline inside the client area.
				e.Graphics.FillEllipse(b, 0, 0, radius - 1, radius - 1);
				e.Graphics.DrawEllipse(pen, 0, 0, radius - 1, radius - 1);

				b.Dispose();

			}
			catch
			{ }
		}
		#endregion

		#region Clean resources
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
		#endregion

		#region Forms designer stuff
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Led));
			this.textLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			//
			// textLabel
			//
			resources.ApplyResources(this.textLabel, "textLabel");
			this.textLabel.Name = "textLabel";
			//
			// Led
			//
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.textLabel);
			this.Name = "Led";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
	}
}
