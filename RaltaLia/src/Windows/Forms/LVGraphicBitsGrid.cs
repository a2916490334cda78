/*
 * Draws horizontal grid lines across the full window width, at axis values kept in an ascending
 * list, converting each value to a pixel row through the vertical axis. Nothing is drawn unless
 * DoDrawGrid is set. Lines can be added one at a time or replaced as a whole list.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Drawing;

namespace RaltaLia.Windows.Forms
{
	[
	ComVisible(false),
	ClassInterface(ClassInterfaceType.None)
	]
	internal class LVGraphicBitsGrid : LVGraphicGrid
	{
		
		// data members
		ArrayList horizontalLinePos;

		protected LVGraphicAxis verticalAxis;
		bool doDrawGrid;

		// constructor

		// default constructor
		public LVGraphicBitsGrid()
		{
			horizontalLinePos = new ArrayList();
		}

		// public methods
		[ComVisible(true)] public ArrayList HorizontalLinePos
		{
			get
			{
				return(horizontalLinePos);
			}
			set
			{
				horizontalLinePos = value;
			}
		}

		[ComVisible(true)] public bool DoDrawGrid
		{
			get
			{
				return doDrawGrid;
			}
			set
			{
				doDrawGrid = value;
			}
		}


		[ComVisible(true)] public LVGraphicAxis VerticalAxis
		{
			get
			{
				return (verticalAxis);
			}
			set
			{
				verticalAxis = value;
			}
		}

		/// <summary>
		/// Re-sorting after each add keeps the list ascending; duplicate positions are kept.
		/// </summary>
		[ComVisible(true)] public void AddHorizontalLine(float linePos)
		{
			// add the new horizontal line
			horizontalLinePos.Add(linePos);

			// refresh the list
			horizontalLinePos.Sort();
		}

		[ComVisible(true)] public void ClearLines()
		{
			horizontalLinePos.Clear();
		}

		protected override void DrawNormal(Graphics g)
		{
			if (doDrawGrid == false)
				return;

			for(int i = 0; i < horizontalLinePos.Count ; i++)
			{

				// Each entry must be a boxed float, as AddHorizontalLine adds, or this cast
				// throws. verticalAxis must be set before any line is drawn.
				float linePos = (float)horizontalLinePos[i];
				Point p;
				lock(mPen)
				{
					p = new Point( 
						0,
						verticalAxis.GetImgDataFromAxisData( linePos ) );
					
					g.DrawLine( mPen, 
						p.X, 
						p.Y,
						WindowSize.Width, 
						verticalAxis.GetImgDataFromAxisData( linePos ));
				}
			}
		}
	}
}
