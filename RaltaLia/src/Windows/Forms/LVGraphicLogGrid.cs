namespace RaltaLia.Windows.Forms
{
	/// <summary>Logarithmic grid on both axes</summary>
	internal class LVGraphicLogGrid : LVGraphicDrawable
	{
		#region "Methods"

		/// <summary>Constructor</summary>
		public LVGraphicLogGrid() : base()
		{
			mVerticalBase = 10.0f;
			mHorizontalBase = 10.0f;
			// The border uses its own pen, so BorderColor does not change the colour of the grid
			// lines in mPen.
			mBorderPen = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
		}

		/// <summary>Remove class contents from memory when destructing the class</summary>
		~LVGraphicLogGrid()
		{
			// The border pen is released only here, when the object is finalized. The class offers
			// no Dispose.
			mBorderPen.Dispose();
		}
		#endregion


		#region "Properties"

		/// <summary>Number of division between horizontal grid lines</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public int HorizontalDivisionNb
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mHorizontalDivisionNb;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mHorizontalDivisionNb = value;
			}
		}

		/// <summary>Number of subdivisions between horizontal grid lines</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public int HorizontalSubDivisionNb
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mHorizontalSubDivisionNb;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mHorizontalSubDivisionNb = value;
			}
		}

		/// <summary>Base of the logarithmic graphic</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public float HorizontalBase
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mHorizontalBase;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mHorizontalBase = value;
			}
		}

		/// <summary>Number of division between vertical grid lines</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public int VerticalDivisionNb
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mVerticalDivisionNb;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mVerticalDivisionNb = value;
			}
		}

		/// <summary>Number of subdivisions between vertical grid lines</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public int VerticalSubDivisionNb
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mVerticalSubDivisionNb;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mVerticalSubDivisionNb = value;
			}
		}

		/// <summary>Lines style of grid lines</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public System.Drawing.Drawing2D.DashStyle LinesStyle
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				// Locking on the pen keeps a style change from interleaving with a line being
				// drawn under the same lock.
				lock (mPen)
				{
					return mPen.DashStyle;
				}
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				lock (mPen)
				{
					mPen.DashStyle = value;
				}
			}
		}

		/// <summary>Base of the logarithmic graphic</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public float VerticalBase
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mVerticalBase;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mVerticalBase = value;
			}
		}


		/// <summary>Border color</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public System.Drawing.Color BorderColor
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				lock (mBorderPen)
				{
					return mBorderPen.Color;
				}
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				lock (mBorderPen)
				{
					mBorderPen.Color = value;
				}
			}
		}

		/// <summary>X axis inversion</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public bool InvertX
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return invertX;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				invertX = value;
			}
		}
		#endregion


		#region "Implementation"

		/// <summary>Drawing function</summary>
		/// <param name="g">Graphics object where to draw</param>
		[System.Runtime.InteropServices.ComVisible(true)]
		public override void Draw(System.Drawing.Graphics g)
		{
			// Grid lines are drawn first so that the border rectangle is painted over their ends.
			DrawHorizontalLines(g);
			if (InvertX)
			{
				DrawVerticalLinesInverted(g);
			}
			else
			{
				DrawVerticalLines(g);
			}

			lock (mBorderPen)
			{
				// Width and Height are passed as the size. GDI+ then strokes the right and bottom
				// edges at x = Width and y = Height.
				g.DrawRectangle(mBorderPen, 0, 0, WindowSize.Width, WindowSize.Height);
			}

			// Child objects are drawn last, on top of the grid and the border.
			base.Draw(g);
		}

		/// <summary>Draw the horizontal lines of the control</summary>
		/// <param name="g">Graphics object where to draw</param>
		private void DrawHorizontalLines(System.Drawing.Graphics g)
		{
			// Height of one decade band. Values are measured up from the bottom edge, so every y
			// below is Height minus an offset.
			float xHEnd = (float) this.WindowSize.Height / (float) mHorizontalDivisionNb;
			// Draws the subdivisions of the first band. The main loop starts at 1, so without this
			// pass the lowest band would have no subdivisions.
			for (int hSD=1; hSD<mHorizontalSubDivisionNb; hSD++)
			{
				// Offset inside a band is log_base(1 + (base-1)*k/n) times the band height. For
				// example, with base 10, n = 10, k = 1 and a 100 px band: log10(1.9) * 100 = 27.9,
				// which draws at 27 px. At k = n the offset would equal the full band, so the loop
				// stops at n-1 and the next division line covers that position.
				float xHPos = (float)(System.Math.Log((((mHorizontalBase-1)/mHorizontalSubDivisionNb)*hSD) + 1, mHorizontalBase)*xHEnd);
				lock (mPen)
				{
					g.DrawLine(mPen, new System.Drawing.Point(0, this.WindowSize.Height - (int) xHPos), new System.Drawing.Point(WindowSize.Width, WindowSize.Height - (int) xHPos));
				}
			}

			// Division lines run from 1 to DivisionNb-1. The bottom edge and the top edge are left
			// to the border rectangle.
			for (int hDN=1; hDN<mHorizontalDivisionNb; hDN++)
			{
				lock (mPen)
				{
					g.DrawLine(mPen, new System.Drawing.Point(0, this.WindowSize.Height - (int) (xHEnd*hDN)), new System.Drawing.Point(WindowSize.Width, WindowSize.Height - (int) (xHEnd*hDN)));
				}
				for (int hSD=1; hSD<mHorizontalSubDivisionNb; hSD++)
				{
					// Same offset as above. It does not depend on hDN, so every band is subdivided
					// identically.
					float xHPos = (float)(System.Math.Log((((mHorizontalBase-1)/mHorizontalSubDivisionNb)*hSD) + 1, mHorizontalBase)*xHEnd);
					lock (mPen)
					{
						// The band start is added before the int cast, so rounding happens once on
						// the full position and does not accumulate per band.
						g.DrawLine(mPen, new System.Drawing.Point(0, this.WindowSize.Height - (int) (xHEnd*hDN + xHPos)), new System.Drawing.Point(WindowSize.Width, WindowSize.Height - (int) (xHEnd*hDN + xHPos)));
					}
				}
			}
		}

		/// <summary>Draw the veritcal lines of the control</summary>
		/// <param name="g">Graphics object where to draw</param>
		private void DrawVerticalLines(System.Drawing.Graphics g)
		{
			// Width of one decade band. x grows from the left edge, so positions are used
			// directly, unlike the horizontal lines.
			float yVEnd = (float) WindowSize.Width / (float) mVerticalDivisionNb;
			for (int vSD=1; vSD<mVerticalSubDivisionNb; vSD++)
			{
				// Same log offset as the horizontal grid. With base 10, n = 10 and k = 9 it gives
				// log10(9.1), about 0.959 of the band.
				float yVPos = (float)(System.Math.Log((((mVerticalBase-1)/mVerticalSubDivisionNb)*vSD) + 1, mVerticalBase)*yVEnd);
				lock (mPen)
				{
					g.DrawLine(mPen, new System.Drawing.Point((int) yVPos, 0), new System.Drawing.Point((int) yVPos, WindowSize.Height));
				}
			}

			for (int vDN = 1; vDN < mVerticalDivisionNb; vDN++)
			{
				lock (mPen)
				{
					g.DrawLine(mPen, new System.Drawing.Point((int) (yVEnd*vDN), 0), new System.Drawing.Point((int) (yVEnd*vDN), WindowSize.Height));
				}
				for (int vSD=1; vSD<mVerticalSubDivisionNb; vSD++)
				{
					float yVPos = (float)(System.Math.Log((((mVerticalBase-1)/mVerticalSubDivisionNb)*vSD) + 1, mVerticalBase)*yVEnd);
					lock (mPen)
					{
						g.DrawLine(mPen, new System.Drawing.Point((int) (yVEnd*vDN + yVPos), 0), new System.Drawing.Point((int) (yVEnd*vDN + yVPos), WindowSize.Height));
					}
				}
			}
		}

		/// <summary>Draw the veritcal lines of the control starting from the right side</summary>
		/// <param name="g">Graphics object where to draw</param>
		private void DrawVerticalLinesInverted(System.Drawing.Graphics g)
		{
			// This mirrors the left-to-right layout: each position p is drawn at Width - p, so the
			// decades start at the right edge.
			float yVEnd = (float) WindowSize.Width / (float) mVerticalDivisionNb;
			for (int vSD=1; vSD<mVerticalSubDivisionNb; vSD++)
			{
				float yVPos = (float)(System.Math.Log((((mVerticalBase-1)/mVerticalSubDivisionNb)*vSD) + 1, mVerticalBase)*yVEnd);
				lock (mPen)
				{
					// The subtraction is done in float before the cast, so mirrored lines can fall
					// one pixel off from the unmirrored ones.
					g.DrawLine(mPen, new System.Drawing.Point((int) (WindowSize.Width - yVPos), 0), new System.Drawing.Point((int) (WindowSize.Width - yVPos), WindowSize.Height));
				}
			}

			for (int vDN = 1; vDN < mVerticalDivisionNb; vDN++)
			{
				lock (mPen)
				{
					g.DrawLine(mPen, new System.Drawing.Point((int) (WindowSize.Width-(yVEnd*vDN)), 0), new System.Drawing.Point((int) (WindowSize.Width - (yVEnd*vDN)), WindowSize.Height));
				}
				for (int vSD=1; vSD<mVerticalSubDivisionNb; vSD++)
				{
					float yVPos = (float)(System.Math.Log((((mVerticalBase-1)/mVerticalSubDivisionNb)*vSD) + 1, mVerticalBase)*yVEnd);
					lock (mPen)
					{
						g.DrawLine(mPen, new System.Drawing.Point((int) (WindowSize.Width - (yVEnd*vDN + yVPos)), 0), new System.Drawing.Point((int) (WindowSize.Width - (yVEnd*vDN + yVPos)), WindowSize.Height));
					}
				}
			}
		}
		#endregion


		#region "Attributes"

		/// <summary>Number of vertical divisions in the grid</summary>
		int mHorizontalDivisionNb;

		/// <summary>Number of horizontal divisions in the grid</summary>
		int mVerticalDivisionNb;

		/// <summary>Number of horizontal subdivisions in the grid</summary>
		int mVerticalSubDivisionNb;

		/// <summary>Number of vertical subdivisions in the grid</summary>
		int mHorizontalSubDivisionNb;

		/// <summary>Base use to build the vertical grid</summary>
		float mVerticalBase;

		/// <summary>Base use to build the horizontal grid</summary>
		float mHorizontalBase;

		/// <summary>Pen to use to draw the border</summary>
		System.Drawing.Pen mBorderPen;

		/// <summary>Flag to know if the X axis must be inverted</summary>
		bool invertX;
		#endregion
	}
}
