/*
 * Holds a series of (x, y) points in mData and draws them as a polyline, mapping x through
 * HorizontalAxis and y through VerticalAxis to pixels. AddData appends a point, updates the
 * running y extremes and trims the oldest points once MaxDataNumber is exceeded. ClearData empties
 * the list and resets the extremes. Draw, AddData, CloneData and GetYAtXPosition all lock the same
 * list, so a concurrent AddData waits until a draw ends. Both axes must be set before Draw is
 * called, and GetYAtXPosition expects the points in ascending x order.
 */
using System.Drawing;
using System.Collections;
                                        
namespace RaltaLia.Windows.Forms
{
   internal class LVGraphicCurve : LVGraphicDrawable
   {

      protected LVGraphicAxis mHorizontalAxis;
      protected LVGraphicAxis mVerticalAxis;
      /// <summary>
      /// Boxed PointF values in insertion order. Every read casts the items back to PointF.
      /// </summary>
      protected ArrayList mData;

      /// <summary>
      /// -1 means no limit. Any other value is the most points kept, with the oldest dropped first.
      /// </summary>
      protected int mMaxDataNumber;

      protected string mId;

      protected bool squared;
      protected bool leftToRight;

      /// <summary>
      /// Largest and smallest y passed to AddData since construction or the last ClearData. They
      /// start at the opposite float extremes, so the first point sets both.
      /// </summary>
      private float maxValue;
      private float minValue;

      [System.Runtime.InteropServices.ComVisible(true)]
      public string Id
      {
         get { return mId; }
         set { mId = value; }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public bool TraceLeftToRightOnly
      {
         get { return leftToRight; }
         set { leftToRight = value; }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public ArrayList Data
      {
         get
         {
            lock(mData) { return mData; }
         }
         set
         {
            lock(mData) { mData = value; }
         }
      }
      [System.Runtime.InteropServices.ComVisible(true)]
      public LVGraphicAxis HorizontalAxis
      {
         get { return mHorizontalAxis; }
         set { mHorizontalAxis = value; }
      }


      [System.Runtime.InteropServices.ComVisible(true)]
      public int MaxDataNumber
      {
         get { return mMaxDataNumber; }
         set
         {
            mMaxDataNumber = value;
            lock(mData)
            {
               // Trims from the front so the newest points stay. For example, 10 points with a
               // limit of 4 removes indices 0 to 5.
               if((mData.Count > mMaxDataNumber) && (mMaxDataNumber != -1))
               {
                  mData.RemoveRange(0, (mData.Count - mMaxDataNumber));
               }
            }
         }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public LVGraphicAxis VerticalAxis
      {
         get { return mVerticalAxis; }
         set { mVerticalAxis = value; }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public bool Squared
      {
         get { return squared; }
         set { squared = value; }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public float MaxValue
      {
         get
         {
            // With no points the extremes still hold their starting values, so NaN is returned
            // instead.
            if(mData.Count > 0)
               return maxValue;
            return float.NaN;
         }
      }
      [System.Runtime.InteropServices.ComVisible(true)]
      public float MinValue
      {
         get
         {
            if(mData.Count > 0)
               return minValue;
            return float.NaN;
         }
      }

      public LVGraphicCurve()
      {
         mMaxDataNumber = -1;
         maxValue = float.MinValue;
         minValue = float.MaxValue;
         mData = new ArrayList();
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public virtual void ClearData()
      {
         lock(mData)
         {
            mData.Clear();
            maxValue = float.MinValue;
            minValue = float.MaxValue;
         }
      }

      #region Dessin
      [System.Runtime.InteropServices.ComVisible(true)]
      public override void Draw(Graphics g)
      {
         lock(mData)
         {
            // Draws Count - 1 segments, each between neighbouring points. Zero or one point draws
            // no line.
            for(int i = 0; i < mData.Count - 1; i++)
            {
               Point source = new Point(mHorizontalAxis.GetImgDataFromAxisData(((PointF)mData[i]).X),
                                        mVerticalAxis.GetImgDataFromAxisData(((PointF)mData[i]).Y));
               Point destination = new Point(mHorizontalAxis.GetImgDataFromAxisData(((PointF)mData[i + 1]).X),
                                             mVerticalAxis.GetImgDataFromAxisData(((PointF)mData[i + 1]).Y));


               // With TraceLeftToRightOnly set, a segment whose end lies left of its start in
               // pixels is skipped. For example, a segment from pixel x 200 back to 50 is not
               // drawn.
               if(!(leftToRight && (destination.X < source.X)))
               {
                  // An exception while drawing one segment is ignored, and the loop moves on to
                  // the next segment.
                  try
                  {
                     lock(mPen)
                     {
                        if(squared == true)
                        {
                           // Step shape: first horizontal at the start's y out to the end's x,
                           // then vertical. For example, (0,10) to (5,20) draws (0,10)-(5,10) and
                           // then (5,10)-(5,20).
                           Point middle = new Point(destination.X, source.Y);

                           g.DrawLine(mPen, source, middle);
                           g.DrawLine(mPen, middle, destination);
                        }
                        else
                           g.DrawLine(mPen, source, destination);
                     }
                  }
                  catch { }
               }
            }
         }
         // Children are drawn after the curve, so they appear on top of it.
         base.Draw(g);
      }
      #endregion

      [System.Runtime.InteropServices.ComVisible(true)]
      public virtual void AddData(float x, float y)
      {
         lock(mData)
         {
            mData.Add(new PointF(x, y));
            // Only y is tracked for extremes. Nothing checks the order of x.
            if(y > maxValue) maxValue = y;
            if(y < minValue) minValue = y;
            // This is the same trim as the MaxDataNumber setter, so Count is at most the limit
            // whenever a limit is set.
            if((mData.Count > mMaxDataNumber) && (mMaxDataNumber != -1))
            {
               mData.RemoveRange(0, (mData.Count - mMaxDataNumber));
            }
         }
      }


      [System.Runtime.InteropServices.ComVisible(true)]
      public ArrayList CloneData()
      {
         // Returns a separate list, so callers can iterate or change it without holding the lock
         // or affecting the curve.
         ArrayList Result = new ArrayList();
         lock(mData)
         {
            for(int i = 0; i < mData.Count; i++)
            {
               Result.Add(new PointF(((PointF)mData[i]).X, ((PointF)mData[i]).Y));
            }
         }
         return Result;
      }


      [System.Runtime.InteropServices.ComVisible(true)]
      public float GetYAtXPosition(float x)
      {
         // This value is returned unchanged when the list is empty, when x lies beyond the last
         // point, or when an exception is caught.
         float y = -1000000;

         int index = 0;

         try
         {
            lock(mData)
            {
               for(; index < mData.Count; index++)
               {
                  // The linear scan stops at the first point whose X is equal to or greater than
                  // x. That point and the one before it bracket x only if the points are in
                  // ascending X.
                  if(((PointF)mData[index]).X == x)
                  {
                     y = ((PointF)mData[index]).Y;
                     break;
                  }
                  else if(((PointF)mData[index]).X > x)
                  {
                     // When x lies before the first point, the first point's y is returned instead
                     // of extrapolating.
                     if(index == 0)
                     {
                        y = ((PointF)mData[index]).Y;
                        break;
                     }
                     else
                     {
                        PointF pt1 = (PointF)mData[index - 1];
                        PointF pt2 = (PointF)mData[index];
                        // Here pt1.X < x < pt2.X, so the denominator is not zero. For example, pt1
                        // (2,4), pt2 (4,8) and x 3 give a = 2, b = 0 and y = 6.
                        float a = (pt2.Y - pt1.Y) / (pt2.X - pt1.X); //slope
                        float b = pt2.Y - (pt2.X * a);
                        y = (a * x) + b;
                        break;
                     }
                  }
               }
            }
         }
         catch { }
         return y;
      }

   } // end class
} // end namespace
