using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	#region LVGraphicPolarCursor
	#region Class
	// This class defines a polar cursor. A polar cursor is a line from the minimum to the maximum radius.
    internal class LVGraphicPolarCursor : LVGraphicDrawable
    #endregion
    {
        #region Members
        #region Private
        protected float angle;							// Angular value of the polar cursor in Data coordinate. 
        protected LVGraphicPolarAxis mAxis;				// Axis associated to the polar cursor.
        protected bool canBeSelected;					// True if the chart canvas can select this polar cursor; False otherwise. 
        #endregion
        #endregion
        #region Constructors
        public LVGraphicPolarCursor() : base()
        {
            canBeSelected = true;
        }
        #endregion
        #region Properties
        #region COM
        [ComVisible(true)]
        public LVGraphicPolarAxis Axis
        {
            get { return mAxis; }
            set { mAxis = value; }
        }
        [ComVisible(true)]
        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }
        [ComVisible(true)]
        public bool CanBeSelected
        {
            get { return this.canBeSelected; }
            set { this.canBeSelected = value; }
        }
        #endregion
        #endregion
        #region Normal_Methods
        // Draw the polar cursor.
        // This function is called by the Area to which this polar cursor belongs. You should not call this function directly.
		#region COM
		[ComVisible(true)]
        public override void Draw(Graphics g)
        {
            // The cursor runs from the Min ring to the Max ring at a single angle. Axis must be
            // set first or this throws.
            Point tBegin = mAxis.GetImgDataFromAxisData(angle, mAxis.Min);
            Point tEnd = mAxis.GetImgDataFromAxisData(angle, mAxis.Max);
			// The line is drawn only when both ends fall inside the window; nothing is clipped
			// partly.
			if ((tBegin.X >= 0) && (tBegin.X <= this.WindowSize.Width) && (tEnd.X >= 0) && (tEnd.X <= this.WindowSize.Width) && (tBegin.Y >= 0) && (tBegin.Y <= this.WindowSize.Height) && (tEnd.Y >= 0) && (tEnd.Y <= this.WindowSize.Height)) {
				lock (mPen) { g.DrawLine(mPen, tBegin, tEnd);}
			}
            base.Draw(g);
        }
        #endregion
        #endregion
    }
	#endregion
}
