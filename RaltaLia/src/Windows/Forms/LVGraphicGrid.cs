/*
 * Draws a rectangular grid of lines across the drawable's window, then a border around it, and
 * finally calls the base class's Draw. Draw picks one of three layouts from Style. Normal splits
 * the window into equal bands by the two division counts. Special1 first draws one line at a fixed
 * height from the top and splits the rest into equal bands. Spacing lays lines at fixed pixel
 * steps from two offsets. Inner lines use the inherited mPen, whose dash style LinesStyle exposes,
 * while the border uses its own pen, coloured through BorderColor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Drawing.Drawing2D;




namespace RaltaLia.Windows.Forms
{
	internal class LVGraphicGrid : LVGraphicDrawable
	{
		//******************************************************************************************
		//
		//	Enums
		//
		//******************************************************************************************
		//*************************
		//	StyleEnum
		//*************************
		[ComVisible(true)]
        public enum StyleEnum
        {
            [ComVisible(true)]
            Normal,
            [ComVisible(true)]
            Special1,
            [ComVisible(true)]
            Spacing
        }	//	Enum StyleEnum
		//******************************************************************************************
		//
		//	Data Members
		//
		//******************************************************************************************
		private StyleEnum style;

		private Pen mBorderPen;
		/// <summary>
		/// Distance in pixels from the top of the window to the extra line Special1 draws; only the
		/// height below it is shared by the horizontal divisions.
		/// </summary>
		private int firstDivisionHeight;

		/// <summary>
		/// Starting positions for the Spacing style: offsetWidth is the x of the first vertical
		/// line, and offsetHeight is how far above the bottom edge the first horizontal line sits.
		/// </summary>
		private float offsetWidth;
		private float offsetHeight;

		private int mHorizontalDivisionNb;
		private int mVerticalDivisionNb;
		/// <summary>
		/// Pixel steps for the Spacing style; horizontalSpacing separates vertical lines and
		/// verticalSpacing separates horizontal lines.
		/// </summary>
		private float horizontalSpacing;
		private float verticalSpacing;
		//******************************************************************************************
		//
		//	Constructors/Destructors
		//
		//******************************************************************************************
		//*************************
		//	LVGraphicGrid
		//*************************
		public LVGraphicGrid()
		{
			// With one division each way, Normal and Special1 draw no inner lines. With spacing
			// 1.0, the Spacing style draws a line on every pixel row and column until these values
			// are changed.
			mHorizontalDivisionNb = 1;
			mVerticalDivisionNb = 1;
			horizontalSpacing = 1.0f;
			verticalSpacing = 1.0f;
			style = StyleEnum.Normal;
			mBorderPen = new Pen(Color.Black, 1.0f);
		}	//	LVGraphicGrid()
		//*************************
		//	~LVGraphicGrid
		//*************************
		~LVGraphicGrid()
		{
			mBorderPen.Dispose();
		}	//	~LVGraphicGrid()
		//******************************************************************************************
		//
		//	Properties
		//
		//******************************************************************************************
		//*************************
		//	Style
		//*************************
		[ComVisible(true)]
		public StyleEnum Style
		{
            [ComVisible(true)]
			get
			{
				return style;
			}
            [ComVisible(true)]
			set
			{
				style = value;
			}
		}	//	Style
		//*************************
		//	HorizontalDivisionNb
		//*************************
		[ComVisible(true)]
		public int HorizontalDivisionNb
		{
            [ComVisible(true)]
			get
			{
				return mHorizontalDivisionNb;
			}
            [ComVisible(true)]
			set
			{
				mHorizontalDivisionNb = value;
			}
		}
		//*************************
		//	VerticalDivisionNb
		//*************************
		[ComVisible(true)]
		public int VerticalDivisionNb
		{
            [ComVisible(true)]
			get
			{
				return mVerticalDivisionNb;
			}
            [ComVisible(true)]
			set
			{
				mVerticalDivisionNb = value;
			}
		}
		//*************************
		//	LinesStyle
		//*************************
		[ComVisible(true)]
		public DashStyle LinesStyle
		{
            [ComVisible(true)]
			get
			{
				// The dash style applies to every inner grid line but not to the border, which
				// uses mBorderPen.
				return mPen.DashStyle;
			}
            [ComVisible(true)]
			set
			{
				mPen.DashStyle = value;
			}
		}
		//*************************
		//	BorderColor
		//*************************
		[ComVisible(true)]
		public Color BorderColor
		{
            [ComVisible(true)]
			get
			{
				return mBorderPen.Color;
			}
            [ComVisible(true)]
			set
			{
				mBorderPen.Color = value;
			}
		}
		//*************************
		//	FirstDivisionHeight
		//*************************
		[ComVisible(true)]
		public int FirstDivisionHeight
		{
            [ComVisible(true)]
			get
			{
				return firstDivisionHeight;
			}
            [ComVisible(true)]
			set
			{
				firstDivisionHeight = value;
			}
		}

		[ComVisible(true)]
		public float OffsetWidth
		{
            [ComVisible(true)]
			get
			{
				return this.offsetWidth;
			}
            [ComVisible(true)]
			set
			{
				offsetWidth = value;
			}
		}

		[ComVisible(true)]
		public float OffsetHeight
		{
            [ComVisible(true)]
			get
			{
				return this.offsetHeight;
			}
            [ComVisible(true)]
			set
			{
				offsetHeight = value;
			}
		}

		[ComVisible(true)]
		public float HorizontalSpacing
		{
            [ComVisible(true)]
			get
			{
				return this.horizontalSpacing;
			}
            [ComVisible(true)]
			set
			{
				horizontalSpacing = value;
			}
		}

		[ComVisible(true)]
		public float VerticalSpacing
		{
            [ComVisible(true)]
			get
			{
				return this.verticalSpacing;
			}
            [ComVisible(true)]
			set
			{
				this.verticalSpacing = value;
			}
		}
		//******************************************************************************************
		//
		//	Methods
		//
		//******************************************************************************************
		//*************************
		//	Draw
		//*************************
		[ComVisible(true)]
		public override void Draw(Graphics g)
		{
			// Any Style value outside the three named members falls back to the Normal layout.
			switch(style)
			{
				case StyleEnum.Normal:
					this.DrawNormal(g);
					break;
				case StyleEnum.Special1:
					this.DrawSpecial1(g);
					break;
				case StyleEnum.Spacing:
					this.DrawSpacing(g);
					break;
				default:
					this.DrawNormal(g);
					break;
			}

			// The border is drawn after the inner lines so it lies on top of them at the window
			// edges.
			lock(this.mBorderPen)
			{
				g.DrawRectangle(this.mBorderPen, 0, 0, WindowSize.Width, WindowSize.Height);
			}			
			base.Draw(g);
		}	// Draw()
		protected virtual void  DrawNormal(Graphics g)
		{
			// A division count of zero makes this an infinity rather than an exception, and the
			// loops below then draw nothing.
			float spaceHeight = WindowSize.Height/(float)mHorizontalDivisionNb;
			float spaceWidth = WindowSize.Width/(float)VerticalDivisionNb;

			// Lines i = 1 to count-1 sit between bands, measured up from the bottom edge; a height
			// of 100 with four divisions puts them at y = 75, 50 and 25.
			for(int i = 1 ; i < mHorizontalDivisionNb ; i++)
			{
				int height = WindowSize.Height - (int)(spaceHeight*i);
				lock(mPen)
				{
					g.DrawLine(mPen, new Point(0, height), new Point(WindowSize.Width, height));
				}
			}
			// Vertical lines run left to right; a width of 200 with three divisions places them at
			// x = 66 and 133 after truncation.
			for(int i = 1 ; i < VerticalDivisionNb ; i++)
			{
				int height = (int)(spaceWidth*i);
				lock(mPen)
				{
					g.DrawLine(mPen, new Point(height, 0), new Point(height, WindowSize.Height));
				}
			}
		}	// DrawNormal()
		protected virtual void  DrawSpacing(Graphics g)
		{
			//	ligne horizontal
			float linevariable = WindowSize.Height - this.offsetHeight;

			// Horizontal lines climb from the offset row by verticalSpacing while y stays above
			// zero, so this loop never draws the top edge itself. With a height of 100,
			// offsetHeight 10 and spacing 30, lines land at 90, 60 and 30. The loop ends only if
			// the spacing is positive.
			while(linevariable > 0)
			{
				lock(this.mPen)
				{
				g.DrawLine(this.mPen,new Point(0,(int)Math.Round(linevariable)),new Point(WindowSize.Width,(int)Math.Round(linevariable)));
				}
				linevariable -= this.verticalSpacing;
			}

			//	ligne vertical
			linevariable = this.offsetWidth;

			// Vertical lines step right from offsetWidth by horizontalSpacing until they reach the
			// right edge, which the border covers.
			while(linevariable < this.WindowSize.Width)
			{
				lock(this.mPen)
				{
					g.DrawLine(this.mPen,new Point((int)Math.Round(linevariable),0),new Point((int)Math.Round(linevariable),this.WindowSize.Height));
				}
				linevariable += this.horizontalSpacing;
			}
		}	//	DrawSpacing()
		protected virtual void  DrawSpecial1(Graphics g)
		{
			// Only the height below the first division line is split into bands; a height of 120,
			// FirstDivisionHeight 20 and four divisions give 25-pixel bands.
			float spaceHeight = (WindowSize.Height - firstDivisionHeight)/(float)mHorizontalDivisionNb;
			float spaceWidth = WindowSize.Width/(float)VerticalDivisionNb;

			lock(mPen)
			{
				g.DrawLine(mPen, new Point(0, firstDivisionHeight), new Point(WindowSize.Width, firstDivisionHeight));
			}

			// Band lines are still measured from the bottom, giving y = 95, 70 and 45 in that
			// example, so the topmost band ends on the fixed line at 20.
			for(int i = 1 ; i < mHorizontalDivisionNb ; i++)
			{
				int height = WindowSize.Height - (int)(spaceHeight*i);
				lock(mPen)
				{
					g.DrawLine(mPen, new Point(0, height), new Point(WindowSize.Width, height));
				}
			}
			for(int i = 1 ; i < VerticalDivisionNb ; i++)
			{
				int height = (int)(spaceWidth*i);
				lock(mPen)
				{
					g.DrawLine(mPen, new Point(height, 0), new Point(height, WindowSize.Height));
				}
			}
		}	// DrawSpecial1()
	}	// Class LVGraphicGrid
}	//	ns RaltaLia.Windows.Forms
