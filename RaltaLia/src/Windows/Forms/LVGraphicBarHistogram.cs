/*
 * Fills one rectangle per histogram bar. The bar's start and end go through the horizontal axis
 * and its value through the vertical axis to get pixels, and selected bars use the selected pen's
 * brush. The base drawable is drawn last, on top.
 */
using System.Runtime.InteropServices;
using System.Drawing;


namespace RaltaLia.Windows.Forms
{
	[
	ComVisible(false),
	ClassInterface(ClassInterfaceType.None)
	]
	internal class LVGraphicBarHistogram : LVGraphicHistogram
	{

		public LVGraphicBarHistogram()
		{
		}

		[ComVisible(true)] public override void Draw(Graphics g )
		{
			for (int i = 0; i < mBarList.Count; i++)
			{
				// If Start maps to x 50, End to x 80 and mBarSpacing is 2, the bar spans x 52 with
				// width 28. If its value maps to y 40 in a window 200 high, the bar reaches down
				// to the bottom edge with height 160.
				Rectangle bar = new Rectangle(
					mHorizontalAxis.GetImgDataFromAxisData(((LVHistogramBar)mBarList[i]).Start) + mBarSpacing ,
					mVerticalAxis.GetImgDataFromAxisData(((LVHistogramBar)mBarList[i]).Value),
					mHorizontalAxis.GetImgDataFromAxisData(((LVHistogramBar)mBarList[i]).End) 
					- mHorizontalAxis.GetImgDataFromAxisData(((LVHistogramBar)mBarList[i]).Start) 
					- mBarSpacing,
					(WindowSize.Height)
					- mVerticalAxis.GetImgDataFromAxisData(((LVHistogramBar)mBarList[i]).Value)
					);

				if(((LVHistogramBar)mBarList[i]).IsSelected)
				{
					lock(mSelectedPen)
					{
						g.FillRectangle(mSelectedPen.Brush, bar);
					}
				}
				else
				{
					lock(mPen)
					{
						g.FillRectangle(mPen.Brush, bar);
					}
				}
			}
			base.Draw (g);
		}
	}
}
