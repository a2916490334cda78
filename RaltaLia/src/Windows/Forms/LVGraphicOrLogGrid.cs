namespace RaltaLia.Windows.Forms
{
	/// <summary>Grid with logarithmic horizontal lines and linear vertical lines</summary>
	internal class LVGraphicOrLogGrid : LVGraphicDrawable
	{
		#region "Methods"

		/// <summary>Constructor</summary>
		public LVGraphicOrLogGrid() : base()
		{
			mHorizontalBase = 10.0f;
			// The border uses its own pen, so BorderColor does not change the colour of the grid
			// lines in mPen.
			mBorderPen = new System.Drawing.Pen(System.Drawing.Color.Black, 1);
		}

		/// <summary>Remove class contents from memory when destructing the class</summary>
		~LVGraphicOrLogGrid()
		{
			// The border pen is released only when the object is finalized.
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

		/// <summary>Lines style of grid lines</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public System.Drawing.Drawing2D.DashStyle LinesStyle
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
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
		#endregion


		#region "Implementation"

		/// <summary>Drawing function</summary>
		/// <param name="g">Graphics object where to draw</param>
		[System.Runtime.InteropServices.ComVisible(true)]
		public override void Draw(System.Drawing.Graphics g)
		{
			// Height of one decade band for the logarithmic horizontal lines, measured up from the
			// bottom edge.
			float xHEnd = (float) this.WindowSize.Height / (float) mHorizontalDivisionNb;
			// Width of one equal step. Vertical lines are linear, so they have no base and no
			// subdivisions.
			float yVEnd = (float) WindowSize.Width / (float) mVerticalDivisionNb;
			// Subdivides the lowest band, because the division loop below starts at 1.
			for (int hSD=1; hSD<mHorizontalSubDivisionNb; hSD++)
			{
				// Offset is log_base(1 + (base-1)*k/n) times the band height. For example, with
				// base 10, n = 2, k = 1 and a 50 px band: log10(5.5) * 50 = 37.0 px above the band
				// start.
				float xHPos = (float)(System.Math.Log((((mHorizontalBase-1)/mHorizontalSubDivisionNb)*hSD) + 1, mHorizontalBase)*xHEnd);
				lock (mPen)
				{
					g.DrawLine(mPen, new System.Drawing.Point(0, this.WindowSize.Height - (int) xHPos), new System.Drawing.Point(WindowSize.Width, WindowSize.Height - (int) xHPos));
				}
			}

			for (int hDN=1; hDN<mHorizontalDivisionNb; hDN++)
			{
				lock (mPen)
				{
					g.DrawLine(mPen, new System.Drawing.Point(0, this.WindowSize.Height - (int) (xHEnd*hDN)), new System.Drawing.Point(WindowSize.Width, WindowSize.Height - (int) (xHEnd*hDN)));
				}
				for (int hSD=1; hSD<mHorizontalSubDivisionNb; hSD++)
				{
					float xHPos = (float)(System.Math.Log((((mHorizontalBase-1)/mHorizontalSubDivisionNb)*hSD) + 1, mHorizontalBase)*xHEnd);
					lock (mPen)
					{
						g.DrawLine(mPen, new System.Drawing.Point(0, this.WindowSize.Height - (int) (xHEnd*hDN + xHPos)), new System.Drawing.Point(WindowSize.Width, WindowSize.Height - (int) (xHEnd*hDN + xHPos)));
					}
				}
			}

			// Vertical lines are evenly spaced at yVEnd*vDN. The left and right edges come from
			// the border rectangle.
			for (int vDN = 1; vDN < mVerticalDivisionNb; vDN++)
			{
				lock (mPen)
				{
					g.DrawLine(mPen, new System.Drawing.Point((int) (yVEnd*vDN), 0), new System.Drawing.Point((int) (yVEnd*vDN), WindowSize.Height));
				}
			}

			lock (mPen)
			{
				// The border is drawn after the grid so it covers the ends of the grid lines.
				g.DrawRectangle(mBorderPen, 0, 0, WindowSize.Width, WindowSize.Height);
			}

			// Child objects are drawn last, on top of the grid and the border.
			base.Draw(g);
		}
		#endregion

		#region "Attributes"

		/// <summary>Number of vertical divisions in the grid</summary>
		int mHorizontalDivisionNb;

		/// <summary>Number of horizontal divisions in the grid</summary>
		int mVerticalDivisionNb;

		/// <summary>Number of vertical subdivisions in the grid</summary>
		int mHorizontalSubDivisionNb;

		/// <summary>Base use to build the horizontal grid</summary>
		float mHorizontalBase;

		/// <summary>Pen to use to draw the border</summary>
		System.Drawing.Pen mBorderPen;
		#endregion
	}
}
