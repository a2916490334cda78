/*
 * Draws grid lines at the tick positions of two anchor axes, then a border, inside a window whose
 * coordinates start at 0,0. Draw repeats the axes' anchor arithmetic: the horizontal lines use
 * mHorAxis's range and anchor spread over the window height, the vertical lines use mVerAxis's
 * spread over the width, and mBorderPen outlines the window before base.Draw runs.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    internal class LVGraphicAnchorGrid : LVGraphicDrawable
    {
        protected LVGraphicAnchorAxis mVerAxis;
        protected LVGraphicAnchorAxis mHorAxis;

        /// <summary>
        /// A separate pen for the border, so its colour can change apart from the grid lines in
        /// mPen; it is created in the constructor and disposed in the finalizer.
        /// </summary>
        private Pen mBorderPen;
    	private int firstDivisionHeight;

        public LVGraphicAnchorGrid(LVGraphicAnchorAxis aVAxis, LVGraphicAnchorAxis aHAxis)
        {
            mVerAxis = aVAxis;
            mHorAxis = aHAxis;

            mBorderPen = new Pen(Color.Black, 1.0F);
        }
        ~LVGraphicAnchorGrid()
        {
            mBorderPen.Dispose();
        }
        /// <summary>
        /// The dash style applies to the inherited mPen, so to every grid line but not to the
        /// border.
        /// </summary>
        [ComVisibleAttribute(true)]
        public System.Drawing.Drawing2D.DashStyle LinesStyle
        {
            get { return mPen.DashStyle; }
            set { mPen.DashStyle = value; }
        }
        [ComVisibleAttribute(true)]
        public Color BorderColor
        {
            get { return mBorderPen.Color; }
            set { mBorderPen.Color = value; }
        }
        [ComVisibleAttribute(true)]
        public int FirstDivisionHeight
        {
            get { return firstDivisionHeight; }
            set { firstDivisionHeight = value; }
        }

        [ComVisibleAttribute(true)]
        public override void Draw(Graphics g)
        {
            
            // The axes are read at draw time, so their current Min, Max, Spacing and Anchor decide
            // where the lines fall.
            float nDivisions = (mHorAxis.Max - mHorAxis.Min) / mHorAxis.Spacing;
            float nInDivisions = (mHorAxis.Max - mHorAxis.Anchor) / mHorAxis.Spacing;
            float nOutDivisions = nDivisions - nInDivisions;
            float nAnchorFraction = nOutDivisions / nDivisions;

            float nSpacing = WindowSize.Height / nDivisions;

            for (int i = -(int)Math.Floor(nOutDivisions); i < Math.Ceiling(nInDivisions); i++)
            {
              // Same arithmetic as the West/East ticks of the axis, measured up from the bottom of
              // the grid window without a location offset.
              int nx = WindowSize.Height - (int)(WindowSize.Height * nAnchorFraction) - (int)(nSpacing * i);

              lock (mPen)
              {
				  g.DrawLine(mPen, new Point(0, nx), new Point(WindowSize.Width, nx));
              }
            }

            nDivisions = (mVerAxis.Max - mVerAxis.Min) / mVerAxis.Spacing;
            nInDivisions = (mVerAxis.Max - mVerAxis.Anchor) / mVerAxis.Spacing;
            nOutDivisions = nDivisions - nInDivisions;
            nAnchorFraction = nOutDivisions / nDivisions;

            nSpacing = WindowSize.Width / nDivisions;

            for (int i = -(int)Math.Floor(nOutDivisions); i < Math.Ceiling(nInDivisions); i++)
            {
              // Vertical lines follow the North/South tick formula, with x measured from the left
              // edge.
              int nx = 0 + (int)(nSpacing * i);
              nx = nx + (int)(WindowSize.Width * nAnchorFraction);

              lock (mPen)
              {
                g.DrawLine(mPen, new Point(nx, 0), new Point(nx, WindowSize.Height));
              }
            }

            lock (mBorderPen)
            {
                g.DrawRectangle(mBorderPen, 0, 0, WindowSize.Width, WindowSize.Height);
            }             
        
            base.Draw(g);
        }
    }
}
