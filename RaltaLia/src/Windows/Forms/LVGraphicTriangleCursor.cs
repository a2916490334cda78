using System.Drawing;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Base of the triangle-shaped chart cursors: the marker's length along its locked axis, half
	/// its width across the moving axis, and the side test that their hit tests are built from.
	/// </summary>
	internal abstract class LVGraphicTriangleCursor : LVGraphicDrawable
	{
		protected float cursorLength;
		protected float cursorSpan;

		/// <summary>
		/// True when p and a lie on the same side of the line through b and c; a point on the line
		/// counts as on both sides.
		/// </summary>
		protected bool SameSide(Point p, Point a, Point b, Point c)
		{
			long lSideP = (long)(c.X - b.X) * (p.Y - b.Y) - (long)(c.Y - b.Y) * (p.X - b.X);
			long lSideA = (long)(c.X - b.X) * (a.Y - b.Y) - (long)(c.Y - b.Y) * (a.X - b.X);
			return System.Math.Sign(lSideP) * System.Math.Sign(lSideA) >= 0;
		}
	}
}
