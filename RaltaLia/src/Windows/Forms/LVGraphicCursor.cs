/*
 * Draws a movable marker line across the plot at a data value. Axis converts mPosition to a pixel
 * coordinate, and Orientation picks whether the line runs top to bottom (Vertical) or left to
 * right (Horizontal). Draw paints in a fixed order: an optional half-transparent band CursorWidth
 * pixels thick centred on the line, then the line with the inherited pen, then optional triangles
 * at both ends, then any child drawables through the base class. Axis must be set before Draw is
 * called, and WindowSize must hold the plot size, because the line's far end comes from it. The
 * pens and the brush are locked while they are read or changed, so a colour change does not
 * overlap a draw.
 */
using System;
using System.Drawing;

namespace RaltaLia.Windows.Forms
{
   internal class LVGraphicCursor : LVGraphicDrawable
   {

      protected Color mTriangleColor;
      protected Pen mTrianglePen;
      /// <summary>
      /// Cursor location in axis units, not pixels. Axis converts it again on every draw.
      /// </summary>
      protected float mPosition;
      /// <summary>
      /// Fill for the wide band. Its alpha is held at 128 both by the constructor and by
      /// WideBandColor.
      /// </summary>
      protected SolidBrush wideBrush;
      protected CursorOrientation mOrientation;
      protected bool mTriangles;
      /// <summary>
      /// Band thickness in pixels, centred on the cursor line. The default is 20.
      /// </summary>
      protected float mCursorWidth;
      protected LVGraphicAxis mAxis;
      protected bool mWideCursor;

      [System.Runtime.InteropServices.ComVisible(true)]
      public LVGraphicAxis Axis
      {
         get { return mAxis; }
         set { mAxis = value; }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public float Position
      {
         get { return mPosition; }
         set {
            mPosition = value;
            // Raised on every assignment, even when the value is unchanged. The field is updated
            // first, so handlers read the new position.
            if(PositionChanged != null)
               PositionChanged.Invoke(this, new EventArgs());
         }
      }
      [method: System.Runtime.InteropServices.ComVisible(true)]
      public event EventHandler PositionChanged;

      [System.Runtime.InteropServices.ComVisible(true)]
      public Color TriangleColor
      {
         // The triangle colour is stored in the pen itself. The lock matches the one Draw holds
         // while it fills with the pen's brush.
         get { lock(mTrianglePen) { return mTrianglePen.Color; } }
         set { lock(mTrianglePen) { mTrianglePen.Color = value; } }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public Color WideBandColor
      {
         get { lock(wideBrush) { return wideBrush.Color; } }
         // Alpha is forced to 128 whatever the caller passes. For example, opaque red becomes
         // half-transparent red, so the plot shows through the band.
         set { lock(wideBrush) { wideBrush.Color = Color.FromArgb(128, value); } }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public bool DrawTriangles
      {
         get { return mTriangles; }
         set { mTriangles = value; }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public CursorOrientation Orientation
      {
         get { return mOrientation; }
         set { mOrientation = value; }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public bool WideCursor
      {
         get { return mWideCursor; }
         set { mWideCursor = value; }
      }


      [System.Runtime.InteropServices.ComVisible(true)]
      public float CursorWidth
      {
         get { return mCursorWidth; }
         set { mCursorWidth = value; }
      }


      public LVGraphicCursor()
      {
         mTriangles = true;
         mCursorWidth = 20;
         mTrianglePen = new Pen(Color.Black, 1);
         mTriangleColor = Color.Black;
         mOrientation = CursorOrientation.Vertical;
         // mPen already exists because the base constructor runs first. The band therefore starts
         // as half-transparent black, matching the default line colour.
         wideBrush = new SolidBrush(Color.FromArgb(128, mPen.Color));
      }
      /// <summary>
      /// Releases the pen and brush that this class creates. mPen is released by the base
      /// finalizer.
      /// </summary>
      ~LVGraphicCursor()
      {
         mTrianglePen.Dispose();
         wideBrush.Dispose();
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public enum CursorOrientation
      {
         Horizontal = 0,
         Vertical = 1,
      }


      #region Dessin
      [System.Runtime.InteropServices.ComVisible(true)]
      public override void Draw(Graphics g)
      {

         // Any other orientation value skips all cursor drawing but still draws the children.
         if(mOrientation == CursorOrientation.Vertical)
         {
            // DRAW WIDE CURSOR IF NEEDED
            if(WideCursor == true)
            {
               lock(wideBrush)
               {
                  // The band is centred on the cursor. If the position maps to pixel 100 and
                  // CursorWidth is 20, the band spans x 90 to 110 over the full height.
                  g.FillRectangle(wideBrush,
                      new RectangleF(Axis.GetImgDataFromAxisData(mPosition) - mCursorWidth / 2,
                                    0,
                                    // Fill whole height
                                    mCursorWidth, WindowSize.Height));
               }
            } // end if wideCursor == true


            // DRAW CURSOR
            lock(mPen)
            {
               // Drawn after the band so the solid line sits on top of it.
               g.DrawLine(mPen,
                        new Point(Axis.GetImgDataFromAxisData(mPosition), 0),
                        new Point(Axis.GetImgDataFromAxisData(mPosition), WindowSize.Height));
            } // end lock(mPen)



            // DRAW TRIANGLES IF NEEDED
            if(mTriangles == true)
            {
               // DRAW TOP TRIANGLE
               lock(mTrianglePen)
               {
                  g.FillPolygon(mTrianglePen.Brush,
                     new Point[]      {
                                   new Point(Axis.GetImgDataFromAxisData(mPosition)      , 10),
                                    new Point(Axis.GetImgDataFromAxisData(mPosition) - 6, 00),
                                    new Point(Axis.GetImgDataFromAxisData(mPosition) + 6, 00),
                             });
               } // end lock(mTrianglePen)

               // DRAW BOTTOM TRIANGLE
               lock(mTrianglePen)
               {
                  // Mirror of the top marker, pointing up from the bottom edge with its tip 10
                  // pixels above it.
                  g.FillPolygon(mTrianglePen.Brush,
                     new Point[]      {
                                   new Point(Axis.GetImgDataFromAxisData(mPosition)      , WindowSize.Height - 10),
                                   new Point(Axis.GetImgDataFromAxisData(mPosition) - 6, WindowSize.Height    ),
                                   new Point(Axis.GetImgDataFromAxisData(mPosition) + 6, WindowSize.Height    ),
                             });
               } // end lock(mTrianglePen)
            } // end if triangle == true


         } // end if vertical
         else if(mOrientation == CursorOrientation.Horizontal)
         {
            // DRAW WIDE CURSOR IF NEEDED
            if(WideCursor == true)
            {
               lock(wideBrush)
               {
                  // The same centring applied on the y axis, spanning the full width.
                  g.FillRectangle(wideBrush,
                      new RectangleF(0,
                                    Axis.GetImgDataFromAxisData(mPosition) - mCursorWidth / 2,
                                    // Fill whole width
                                    WindowSize.Width, mCursorWidth));
               }
            } // end if wideCursor == true

            // DRAW CURSOR
            lock(mPen)
            {
               g.DrawLine(mPen, new Point(0, Axis.GetImgDataFromAxisData(mPosition)),
                            new Point(WindowSize.Width, Axis.GetImgDataFromAxisData(mPosition)));
            } // end lock(mPen)

            // DRAW TRIANGLES IF NEEDED
            if(mTriangles == true)
            {
               // DRAW LEFT TRIANGLE
               lock(mTrianglePen)
               {
                  // Right-pointing marker at the left edge, with its tip 10 pixels in and a base
                  // 12 pixels tall.
                  g.FillPolygon(mTrianglePen.Brush,
                     new Point[]      {
                                   new Point(10, Axis.GetImgDataFromAxisData(mPosition)),
                                    new Point(00, Axis.GetImgDataFromAxisData(mPosition) - 6),
                                    new Point(00, Axis.GetImgDataFromAxisData(mPosition) + 6),
                             });
               }//end lock(mTrianglePen)

               // DRAW RIGHT TRIANGLE
               lock(mTrianglePen)
               {
                  // Left-pointing marker at the right edge, mirroring the left one.
                  g.FillPolygon(mTrianglePen.Brush,
                     new Point[]      {
                                    new Point(WindowSize.Width - 10, Axis.GetImgDataFromAxisData(mPosition)),
                                    new Point(WindowSize.Width    , Axis.GetImgDataFromAxisData(mPosition) - 6),
                                    new Point(WindowSize.Width    , Axis.GetImgDataFromAxisData(mPosition) + 6),
                             });

               }//end lock(mTrianglePen)
            } // end if mTriangles == true
         } // end if mOrientation==Horizontal
         // Child drawables are painted last, so they appear over the cursor.
         base.Draw(g);
      }

      #endregion




   } // end class
} // end namespace
