/*
 * Static drawing helpers for docking controls. The RtlTransform overloads mirror a point or
 * rectangle horizontally only when the control's RightToLeft is Yes. GetRoundedCornerTab builds a
 * tab outline with 3-pixel rounded corners on either the top or the bottom edge.
 * CalculateGraphicsPathFromBitmap scans a bitmap and returns a path covering every pixel that
 * differs from a transparent color.
 */
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Drawing;

namespace WeifenLuo.WinFormsUI.Docking
{
    internal static class DrawHelper
    {
        public static Point RtlTransform(Control control, Point point)
        {
            // Both overloads return the input unchanged for RightToLeft.No and Inherit; only Yes
            // mirrors.
            if (control.RightToLeft != RightToLeft.Yes)
                return point;

            // This mirrors against control.Right, which is in parent coordinates, while the
            // rectangle overload uses ClientRectangle.Right. With Right 200 and X 30, the point
            // becomes X 170.
            Point ptTransformed = new Point(control.Right - point.X, point.Y);
            return ptTransformed;
        }

        public static Rectangle RtlTransform(Control control, Rectangle rectangle)
        {
            if (control.RightToLeft != RightToLeft.Yes)
                return rectangle;

            // This reflects the right edge. With client right 200 and a rectangle at X 10, width
            // 50 (right 60), the result starts at X 140 and spans 140 to 190.
            Rectangle rectTransformed = new Rectangle(control.ClientRectangle.Right - rectangle.Right, rectangle.Y, rectangle.Width, rectangle.Height);
            return rectTransformed;
        }

        public static GraphicsPath GetRoundedCornerTab(GraphicsPath path, Rectangle rect, bool upCorner)
        {
            // A passed-in path is reset and reused, so its earlier figures are lost; with null a
            // new path is made, and the caller owns and disposes the returned path.
            if (path == null)
                path = new GraphicsPath();
            else
                path.Reset();

            // Integer division gives arcWidth / 2 = 3, which meets the 6x6 arc boxes at their
            // 3-pixel radius so the lines and arcs join.
            int arcWidth = 6;

            if (upCorner)
            {
                // The outline runs up the left side, arcs from 180 degrees through the top-left
                // corner, crosses the top, arcs to 0 degrees and comes down the right side; the
                // bottom is never drawn and no CloseFigure is called.
                path.AddLine(rect.Left, rect.Bottom, rect.Left, rect.Top + arcWidth / 2);
                path.AddArc(new Rectangle(rect.Left, rect.Top, 6, 6), 180, 90);
                path.AddLine(rect.Left + arcWidth / 2, rect.Top, rect.Right - arcWidth / 2, rect.Top);
                path.AddArc(new Rectangle(rect.Right - 6, rect.Top, 6, 6), -90, 90);
                path.AddLine(rect.Right, rect.Top + arcWidth / 2, rect.Right, rect.Bottom);
            }
            else
            {
                // This is the mirror case: down the right side, around the bottom-right and
                // bottom-left corners and up the left side, leaving the top edge open.
                path.AddLine(rect.Right, rect.Top, rect.Right, rect.Bottom - arcWidth / 2);
                path.AddArc(new Rectangle(rect.Right - 6, rect.Bottom - 6, 6, 6), 0, 90);
                path.AddLine(rect.Right - arcWidth / 2, rect.Bottom, rect.Left + arcWidth / 2, rect.Bottom);
                path.AddArc(new Rectangle(rect.Left, rect.Bottom - 6, 6, 6), 90, 90);
                path.AddLine(rect.Left, rect.Bottom - arcWidth / 2, rect.Left, rect.Top);
            }

            return path;
        }

        /// <summary>
        /// To handle transparency.
        /// </summary>
        /// <param name="bitmap">The bitmap from which to create the non-transparent region.</param>
        /// <returns>The GraphicsPath.</returns>
        public static GraphicsPath CalculateGraphicsPathFromBitmap(Bitmap bitmap)
        {
            // Color.Empty tells the other overload to take the top-left pixel's color as
            // transparent.
            return CalculateGraphicsPathFromBitmap(bitmap, Color.Empty);
        }

        /// <summary>
        /// To handle transparency.
        /// </summary>
        /// <param name="bitmap">The bitmap from which to create the non-transparent region.</param>
        /// <param name="colorTransparent">The color that will be left out from the GraphicsPath.</param>
        /// <returns>The GraphicsPath.</returns>
        public static GraphicsPath CalculateGraphicsPathFromBitmap(Bitmap bitmap, Color colorTransparent)
        {
            GraphicsPath objGraphicsPath = new GraphicsPath();
            if (colorTransparent == Color.Empty)
                colorTransparent = bitmap.GetPixel(0, 0);

            // Each row is cut into runs of non-transparent pixels, and each run becomes a
            // 1-pixel-high rectangle. For example, the row T O O T O gives (1,0,2,1) and
            // (4,0,1,1).
            for (int row = 0; row < bitmap.Height; row++)
            {
                for (int col = 0; col < bitmap.Width; col++)
                {
                    if (bitmap.GetPixel(col, row) != colorTransparent)
                    {
                        int colOpaquePixel = col;

                        int col2 = col;
                        for (col2 = colOpaquePixel; col2 < bitmap.Width; col2++)
                        {
                            if (bitmap.GetPixel(col2, row) == colorTransparent)
                                break;
                        }

                        objGraphicsPath.AddRectangle(new Rectangle(colOpaquePixel, row, col2 - colOpaquePixel, 1));
                        // col2 is either the first transparent pixel or Width, so the loop's col++
                        // skips a pixel already known to be transparent.
                        col = col2;
                    }
                }
            }

            return objGraphicsPath;
        }
    }
}
