/*
 * Draws each histogram bar as a thin filled strip, BarHeight pixels tall, at the bar's value
 * rather than as a full column. Selected bars are filled with the selected pen's brush.
 */
using System.Drawing;

namespace RaltaLia.Windows.Forms
{
   internal class LVGraphicEqualizer : LVGraphicHistogram
   {
      protected int mBarHeight;

      [System.Runtime.InteropServices.ComVisible(true)]
      public int BarHeight
      {
         get { return mBarHeight; }
         set { mBarHeight = value; }
      }

      public LVGraphicEqualizer()
      {
         mBarHeight = 4;
      }

      #region Dessin
      [System.Runtime.InteropServices.ComVisible(true)]
      public override void Draw(Graphics g)
      {
         for(int i = 0; i < mBarList.Count; i++)
         {
            // The strip runs from Start's pixel plus BarSpacing to End's pixel and is centred on
            // Value. For example, Start 10, End 30, spacing 2 and height 4 give x 12 and width 18.
            // An odd height such as 5 halves to 2, leaving one extra pixel below the value.
            Rectangle r = new Rectangle(mHorizontalAxis.GetImgDataFromAxisData(((LVHistogramBar)mBarList[i]).Start) + mBarSpacing,
                                       mVerticalAxis.GetImgDataFromAxisData(((LVHistogramBar)mBarList[i]).Value) - (mBarHeight / 2),
                                       mHorizontalAxis.GetImgDataFromAxisData(((LVHistogramBar)mBarList[i]).End) - mHorizontalAxis.GetImgDataFromAxisData(((LVHistogramBar)mBarList[i]).Start) - (mBarSpacing),
                                       mBarHeight);
            if(((LVHistogramBar)mBarList[i]).IsSelected == true)
            {
               lock(mSelectedPen)
               {
                  g.FillRectangle(mSelectedPen.Brush, r);
               }
            }
            else
            {
               lock(mPen)
               {
                  g.FillRectangle(mPen.Brush, r);
               }
            }
         }
         base.Draw(g);
      }
      #endregion
   } // end class
} // end namespace
