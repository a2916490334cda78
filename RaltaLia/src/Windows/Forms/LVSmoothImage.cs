/*
 * Draws its image at high quality by setting compositing, bicubic interpolation and smoothing on
 * the Graphics before the PictureBox base paint runs.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace RaltaLia.Windows.Forms
{
	internal class LVSmoothImage : PictureBox
	{
		protected override void OnPaint(PaintEventArgs pe)
		{
			pe.Graphics.CompositingQuality=CompositingQuality.HighQuality;
			pe.Graphics.InterpolationMode=InterpolationMode.HighQualityBicubic;
			pe.Graphics.SmoothingMode=SmoothingMode.HighQuality;
			base.OnPaint (pe);
		}
	}
}
