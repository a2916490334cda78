/*
 * Shared base of the drawables here. Each instance owns a pen, a DoDraw flag and a list of child
 * drawables in Objects, forming a tree that Draw walks depth first. Setting WindowSize,
 * VisibleWindowSize or VisibleWindowLocation stores the value and pushes it down to every child,
 * and each child passes it on to its own children. The subclasses shown draw their own shapes and
 * then call base Draw, so children land on top.
 */
using System.Drawing;
using System.Collections;

namespace RaltaLia.Windows.Forms
{
   internal abstract class LVGraphicDrawable
   {

      /// <summary>
      /// Children are cast to LVGraphicDrawable when drawn or resized, so an item of any other type
      /// throws InvalidCastException.
      /// </summary>
      protected ArrayList mObjectsList;
      protected bool mDoDraw;
      protected Color mBackgroundColor;
      protected Size mWindowSize;
      protected Size mVisibleWindowSize;
      protected Point mVisibleWindowLocation;
      /// <summary>
      /// Line pen used by subclasses. It is black and 1 pixel wide by default, and it is locked
      /// whenever it is read or changed.
      /// </summary>
      protected Pen mPen;
      protected int majorId;
      protected int minorId;

      protected Graphics parentGraphics;

      [System.Runtime.InteropServices.ComVisible(true)]
      public Color BackgroundColor
      {
         get { return mBackgroundColor; }
         set { mBackgroundColor = value; }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public bool DoDraw
      {
         get { return mDoDraw; }
         set { mDoDraw = value; }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public Color ItemColor
      {
         get { lock(mPen) { return mPen.Color; } }
         set { lock(mPen) { mPen.Color = value; } }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public float LineWidth
      {
         get { lock(mPen) { return mPen.Width; } }
         set { lock(mPen) { mPen.Width = value; } }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public virtual Size WindowSize
      {
         get { return mWindowSize; }
         set
         {
            mWindowSize = value;
            // Children added after this assignment keep their own size until the next assignment.
            for(int i = 0; i < mObjectsList.Count; i++)
            {
               ((LVGraphicDrawable)mObjectsList[i]).WindowSize = value;
            }
         }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public virtual Size VisibleWindowSize
      {
         get { return mVisibleWindowSize; }
         set
         {
            mVisibleWindowSize = value;
            for(int i = 0; i < mObjectsList.Count; i++)
            {
               ((LVGraphicDrawable)mObjectsList[i]).VisibleWindowSize = value;
            }
         }
      }

      [System.Runtime.InteropServices.ComVisible(true)]
      public virtual Point VisibleWindowLocation
      {
         get { return mVisibleWindowLocation; }
         set
         {
            mVisibleWindowLocation = value;
            for(int i = 0; i < mObjectsList.Count; i++)
            {
               ((LVGraphicDrawable)mObjectsList[i]).VisibleWindowLocation = value;
            }
         }
      }

      public LVGraphicDrawable()
      {
         mDoDraw = true;
         majorId = -1;
         minorId = -1;

         mPen = new Pen(Color.Black, 1);
         mBackgroundColor = Color.White;
         mObjectsList = new ArrayList();
      }
      /// <summary>
      /// Releases the pen's GDI+ resources when the object is collected.
      /// </summary>
      ~LVGraphicDrawable()
      {
         mPen.Dispose();
      }
      #region Dessin
      [System.Runtime.InteropServices.ComVisible(true)]
      public virtual void Draw(Graphics g)
      {
         // Children are drawn in list order, so later items paint over earlier ones. A child with
         // DoDraw false is skipped together with all of its own children.
         for(int i = 0; i < mObjectsList.Count; i++)
         {
            if(((LVGraphicDrawable)mObjectsList[i]).DoDraw)
            {
               ((LVGraphicDrawable)mObjectsList[i]).Draw(g);
            }
         }
      }
      #endregion

      /// <summary>
      /// Returns the live list, not a copy, so adding an item here attaches a child.
      /// </summary>
      [System.Runtime.InteropServices.ComVisible(true)]
      public ArrayList Objects { get { return mObjectsList; } }


      [System.Runtime.InteropServices.ComVisible(true)]
      public int MajorId
      {
         get { return majorId; }
         set { majorId = value; }
      }


      [System.Runtime.InteropServices.ComVisible(true)]
      public int MinorId
      {
         get { return minorId; }
         set { minorId = value; }
      }

      /// <summary>
      /// Parent Graphics item
      /// </summary>
      [System.Runtime.InteropServices.ComVisible(true)]
      public Graphics ParentGraphics
      {
         get { return parentGraphics; }
         set { parentGraphics = value; }
      }

   } // end class
} // end namespace
