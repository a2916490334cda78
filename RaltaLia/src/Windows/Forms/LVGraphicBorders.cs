/*
 * Draws a frame around the window area with the shared pen, one line per enabled side, then calls
 * the base drawable. Each side is tested on its own, so any subset of the four edges can be shown.
 * The pen is locked separately for each line, so it is never held across the whole frame.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	[
	ComVisible(false),
	ClassInterface(ClassInterfaceType.None)
	]
	internal class LVGraphicBorders : LVGraphicDrawable
	{
		// data members
		protected bool mWestBorder;
		protected bool mEastBorder;
		protected bool mNorthBorder;
		protected bool mSouthBorder;

		// default constructor
		public LVGraphicBorders()
		{
			// All four sides are drawn by default.
			mWestBorder = true;
			mEastBorder = true;
			mNorthBorder = true;
			mSouthBorder = true;

		}

		//public properties
		[ComVisible(true)] public bool WestBorder
		{
			get
			{
				return mWestBorder;
			}
			
			set
			{
				mWestBorder = value;
			}

		}

		[ComVisible(true)] public bool EastBorder
		{
			get
			{
				return mEastBorder;
			}
			
			set
			{
				mEastBorder = value;
			}

		}

		[ComVisible(true)] public bool NorthBorder
		{
			get
			{
				return mNorthBorder;
			}
			
			set
			{
				mNorthBorder = value;
			}

		}

		[ComVisible(true)] public bool SouthBorder
		{
			get
			{
				return mSouthBorder;
			}
			
			set
			{
				mSouthBorder = value;
			}

		}

		// public methods
		[ComVisible(true)] public override void Draw(Graphics g)
		{
			if (mSouthBorder == true) 
			{
				// draw south border
				lock(mPen)
				{
					// The south and east lines lie at the full height and width. For example, a
					// 300 by 200 window puts the south line at y 200 and the east line at x 300.
					g.DrawLine(mPen, 
						new Point(0 , WindowSize.Height), 
						new Point(WindowSize.Width, WindowSize.Height ));
				}
			}

			if (mNorthBorder == true) 
			{
				// draw north border
				lock(mPen)
				{
					g.DrawLine(mPen, 
						new Point(0 , 0), 
						new Point(WindowSize.Width, 0 ));
				}
			}
			
			// The west and north lines run along the origin edges, x 0 and y 0.
			if (mWestBorder == true) 
			{
				// draw west border
				lock(mPen)
				{
					g.DrawLine(mPen, 
						new Point(0 , 0), 
						new Point(0 , WindowSize.Height ));
				}
			}

			if (mEastBorder == true) 
			{
				// draw east border
				lock(mPen)
				{
					g.DrawLine(mPen, 
						new Point(WindowSize.Width , 0), 
						new Point(WindowSize.Width , WindowSize.Height ));
				}
			}

			base.Draw(g);
		}

	}
}
