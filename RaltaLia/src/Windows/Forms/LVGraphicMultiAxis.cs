/*
 * Lays out several axis objects inside one drawing area, splitting its height or width among the
 * axes that are set to draw, and then draws a partial frame with separator lines between
 * neighbouring axes. AddAxis gives each axis the container's current orientation and appends it to
 * Objects. Setting WindowSize runs SetAxisWindowSize, which gives each drawn axis a location and a
 * size and records the separator offsets in mLineSpace; every other child gets the full size. Draw
 * only reads mLineSpace, so it shows the layout from the last WindowSize assignment. Adding axes
 * or changing the orientation has no effect on the layout until WindowSize is set again.
 */
namespace RaltaLia.Windows.Forms
{
	/// <summary>This class is a graphic container for of multiple axis.</summary>
	internal class LVGraphicMultiAxis : LVGraphicDrawable
	{
		#region "Methods"

		/// <summary>Constructor</summary>
		public LVGraphicMultiAxis() : base()
		{
			// Created here so that SetAxisWindowSize and Draw work before any layout has been
			// done; the list stays empty until WindowSize is first set.
			mLineSpace = new System.Collections.ArrayList();
		}
		#endregion


		#region "Properties"

		/// <summary>Axis orientation: North, East, South, West</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public Orientation AxisOrientation
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mAxisOrientation;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				// Only the stored value changes: axes added earlier keep the orientation AddAxis
				// gave them, and the layout is not recomputed.
				mAxisOrientation = value;
			}
		}

		/// <summary>Add an axis to the axis graphic container</summary>
		/// <param name="aAxis">Axis to add</param>
		[System.Runtime.InteropServices.ComVisible(true)]
		public void AddAxis(LVGraphicAxis aAxis)
		{
			// Every added axis gets empty text, a header and the container's orientation at the
			// time of the call, so AxisOrientation must be set before axes are added.
			aAxis.Text = "";
			aAxis.UseHeader = true;
			aAxis.Orientation = mAxisOrientation;
			this.Objects.Add (aAxis);
		}

		/// <summary>Window size</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public override System.Drawing.Size WindowSize
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return mWindowSize;
			}

            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mWindowSize = value;
				// Axes are sized first, each to its own slice; the loop below then gives every
				// non-axis child the whole area.
				SetAxisWindowSize();
                for (int i=0; i<mObjectsList.Count;i++)
                {
                    // Axes are skipped here because SetAxisWindowSize has already sized them.
                    if (!(mObjectsList[i] is LVGraphicAxis))
                    {
                        ((LVGraphicDrawable)mObjectsList[i]).WindowSize = value;
                    }
                }
			}
		}

		/// <summary>Sets the windows size of objects of the container</summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		public void SetAxisWindowSize()
		{
			// Only axes with DoDraw set count, so a hidden axis gets no slot and keeps its
			// previous size and location.
			int nbAxis = 0;
			int axisSize = 0;
			int severalPixelsNeed = 0;
			int currentCumSize = 0;

			//Get the number of objects to share the control with
			for (int i=0; i<mObjectsList.Count;i++)
			{
				if ((mObjectsList[i] is LVGraphicAxis) && (((LVGraphicAxis)mObjectsList[i]).DoDraw))
				{
					nbAxis ++;
				}
			}

			//Use default values if there is no axis inside the control
			if (nbAxis <= 0)
			{
                // These defaults are never applied, because the placement loop below finds no
                // drawn axis; mLineSpace then ends up empty.
                axisSize = 1;
                severalPixelsNeed = 0;
			}
			else
			{
				//Make the new size calculation 
				switch (AxisOrientation)
				{
					case Orientation.North:
						// Integer division already truncates, and the remainder is handed out one
						// pixel at a time below. For a height of 100 with 3 axes, axisSize is 33
						// and severalPixelsNeed is 1.
						axisSize = (int) System.Math.Floor((double) (mWindowSize.Height / nbAxis));
						severalPixelsNeed = mWindowSize.Height - axisSize*nbAxis;
						break;
					case Orientation.South:
						axisSize = (int) System.Math.Floor((double) (mWindowSize.Height / nbAxis));
						severalPixelsNeed = mWindowSize.Height - axisSize*nbAxis;
						break;
					// West and East split the width with the same formula that North and South use
					// for the height.
					case Orientation.West:
						axisSize = (int) System.Math.Floor((double) (mWindowSize.Width / nbAxis));
						severalPixelsNeed = mWindowSize.Width - axisSize*nbAxis;
						break;
					case Orientation.East:
						axisSize = (int) System.Math.Floor((double) (mWindowSize.Width / nbAxis));
						severalPixelsNeed = mWindowSize.Width - axisSize*nbAxis;
						break;
				}
			}

			//Apply new size calculated
			mLineSpace.Clear();
			for (int i=0; i<mObjectsList.Count;i++)
			{
				if ((mObjectsList[i] is LVGraphicAxis) && (((LVGraphicAxis)mObjectsList[i]).DoDraw))
				{
					switch (this.AxisOrientation)
					{
						case Orientation.North:
							((LVGraphicAxis)mObjectsList[i]).Location = new System.Drawing.Point (0, currentCumSize);
							// mLineSpace records the starting offset of each drawn axis, in list
							// order.
							mLineSpace.Add (currentCumSize);
							//If some pixels are needed divide them between each graph
							if (severalPixelsNeed > 0)
							{
								((LVGraphicDrawable)mObjectsList[i]).WindowSize = new System.Drawing.Size(mWindowSize.Width, axisSize+1);
								// The first severalPixelsNeed axes each get one extra pixel, so
								// the slices add up to the full dimension. With 100 and 3 axes,
								// the heights are 34, 33 and 33, at offsets 0, 34 and 67.
								currentCumSize += axisSize + 1;
								severalPixelsNeed -=1;
							}
							else
							{
								((LVGraphicDrawable)mObjectsList[i]).WindowSize = new System.Drawing.Size(mWindowSize.Width, axisSize);
								currentCumSize +=axisSize;
							}
							break;
						case Orientation.South:
							mLineSpace.Add (currentCumSize);
							((LVGraphicAxis)mObjectsList[i]).Location = new System.Drawing.Point (0, currentCumSize);
							//If some pixels are needed divide them between each graph
							if (severalPixelsNeed > 0)
							{
								((LVGraphicDrawable)mObjectsList[i]).WindowSize = new System.Drawing.Size(mWindowSize.Width, axisSize+1);
								currentCumSize += axisSize + 1;
								severalPixelsNeed -=1;
							}
							else
							{
								((LVGraphicDrawable)mObjectsList[i]).WindowSize = new System.Drawing.Size(mWindowSize.Width, axisSize);
								currentCumSize +=axisSize;
							}
							break;
						case Orientation.West:
							mLineSpace.Add (currentCumSize);
							((LVGraphicAxis)mObjectsList[i]).Location = new System.Drawing.Point (currentCumSize, 0);
							//If some pixels are needed divide them between each graph
							if (severalPixelsNeed > 0)
							{
								((LVGraphicDrawable)mObjectsList[i]).WindowSize = new System.Drawing.Size(axisSize+1, mWindowSize.Height);
								currentCumSize +=axisSize+1;
								severalPixelsNeed-=1;
							}
							else
							{
								((LVGraphicDrawable)mObjectsList[i]).WindowSize = new System.Drawing.Size(axisSize, mWindowSize.Height);
								currentCumSize +=axisSize;
							}
							break;
						case Orientation.East:
							mLineSpace.Add (currentCumSize);
							((LVGraphicAxis)mObjectsList[i]).Location = new System.Drawing.Point (currentCumSize, 0);
							//If some pixels are needed divide them between each graph
							if (severalPixelsNeed > 0)
							{
								((LVGraphicDrawable)mObjectsList[i]).WindowSize = new System.Drawing.Size(axisSize+1, mWindowSize.Height);
								currentCumSize +=axisSize+1;
								severalPixelsNeed-=1;
							}
							else
							{
								((LVGraphicDrawable)mObjectsList[i]).WindowSize = new System.Drawing.Size(axisSize, mWindowSize.Height);
								currentCumSize +=axisSize;
							}
							break;
					}
				}
			}
			if (mLineSpace.Count > 0)
			{
				// The first offset is always 0, an edge the frame already covers. Removing it
				// leaves only the boundaries between neighbours, such as 34 and 67.
				mLineSpace.RemoveAt(0); //Remove to draw the position separations			
			}
		}

		/// <summary>Drawing function</summary>
		/// <param name="g">Graphics object where to draw</param>
		[System.Runtime.InteropServices.ComVisible(true)]
		public override void Draw(System.Drawing.Graphics g)
		{
			//draw the rectangle of the axis
			System.Drawing.Point p0;
			System.Drawing.Point p1;
			System.Drawing.Point p2;
			System.Drawing.Point p3;
			// Each orientation draws three sides of the frame and leaves one open: North leaves
			// the bottom, South the top, West the right and East the left.
			switch (mAxisOrientation)
			{
				case Orientation.North:
					p0 = new System.Drawing.Point( 0, 0);
					p1 = new System.Drawing.Point( WindowSize.Width, 0);
					p2 = new System.Drawing.Point( 0, WindowSize.Height);
					p3 = new System.Drawing.Point( WindowSize.Width, WindowSize.Height);

					lock (mPen)
					{
						g.DrawLine(mPen, p0, p1);
						g.DrawLine(mPen, p0, p2);
						g.DrawLine(mPen, p1, p3);				
					}
					break;
				case Orientation.South:
					p0 = new System.Drawing.Point( 0, WindowSize.Height);
					p1 = new System.Drawing.Point( WindowSize.Width, 0);
					p2 = new System.Drawing.Point( 0, 0);
					p3 = new System.Drawing.Point( WindowSize.Width, WindowSize.Height);

					lock (mPen)
					{
						g.DrawLine(mPen, p0, p3);
						g.DrawLine(mPen, p2, p0);
						g.DrawLine(mPen, p1, p3);
					}
					break;
				case Orientation.West:
					bool drawHeader = false;
					int headerIndex = 0;
					// Only LVGraphicLinAxis entries are checked, and the search stops at the first
					// one that has a header and is drawn.
					for (int i=0; i<Objects.Count; i++)
					{
						if (Objects[i] is LVGraphicLinAxis) 
						{
							if (((LVGraphicAxis)Objects[i]).UseHeader && ((LVGraphicAxis)Objects[i]).DoDraw)
							{
								drawHeader = true;
								headerIndex = i;
								break;
							}
						}
					}

					if (drawHeader)
					{
						// The division count is taken from the axis that met the test above.
						// That axis must have a non-zero Spacing.
						float yDivNb = (((LVGraphicAxis)Objects[headerIndex]).Max - ((LVGraphicAxis)Objects[headerIndex]).Min)/((LVGraphicAxis)Objects[headerIndex]).Spacing;
						// divSize is the pixel height of one division. For example, Max 10, Min 0
						// and Spacing 2 give 5 divisions, and a height of 100 gives 20 pixels
						// each.
						float divSize= ((float)WindowSize.Height)/((float)yDivNb);
						System.Drawing.SolidBrush fillBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Silver);
						// The fill height is Height minus (int)(divSize*(yDivNb-0.5)): 100 - 90 =
						// 10, half a division at the top. It starts one pen width in from the
						// top-left corner.
						g.FillRectangle(fillBrush, new System.Drawing.RectangleF(new System.Drawing.PointF(0+mPen.Width, 0+mPen.Width), new System.Drawing.SizeF(WindowSize.Width, WindowSize.Height - (int)(divSize*(yDivNb-0.5f)))));
						// A new brush is made on every draw and disposed of at once, so nothing is
						// kept between calls.
						fillBrush.Dispose();
					}

					p0 = new System.Drawing.Point( 0, 0);
					p1 = new System.Drawing.Point( WindowSize.Width, 0);
					p2 = new System.Drawing.Point( 0, WindowSize.Height);
					p3 = new System.Drawing.Point( WindowSize.Width, WindowSize.Height);

					lock (mPen)
					{
						g.DrawLine(mPen, p0, p1);
						g.DrawLine(mPen, p2, p3);
						g.DrawLine(mPen, p0, p2);
					}
					break;
				case Orientation.East:
					p0 = new System.Drawing.Point( 0, 0);
					p1 = new System.Drawing.Point( WindowSize.Width, 0);
					p2 = new System.Drawing.Point( 0, WindowSize.Height);
					p3 = new System.Drawing.Point( WindowSize.Width, WindowSize.Height);

					lock (mPen)
					{
						g.DrawLine(mPen, p0, p1);
						g.DrawLine(mPen, p2, p3);
						g.DrawLine(mPen, p1, p3);
					}
					break;
			}

			// draw all line separation
			for (int i=0; i<mLineSpace.Count; i++)
			{
				// For North and South the separators are horizontal lines at y offsets; for West
				// and East they are vertical lines at x offsets.
				switch (mAxisOrientation)
				{
					case Orientation.North:
						lock (mPen)
						{
							g.DrawLine(mPen, new System.Drawing.Point(0, (int)mLineSpace[i]), new System.Drawing.Point(WindowSize.Width, (int)mLineSpace[i]));
						}
						break;
					case Orientation.South:
						lock (mPen)
						{
							g.DrawLine(mPen, new System.Drawing.Point(0, (int)mLineSpace[i]), new System.Drawing.Point(WindowSize.Width, (int)mLineSpace[i]));
						}
						break;
					case Orientation.West:
						lock (mPen)
						{
							g.DrawLine(mPen, new System.Drawing.Point((int)mLineSpace[i], 0), new System.Drawing.Point((int)mLineSpace[i], WindowSize.Height));
						}
						break;
					case Orientation.East:
						lock (mPen)
						{
							g.DrawLine(mPen, new System.Drawing.Point((int)mLineSpace[i], 0), new System.Drawing.Point((int)mLineSpace[i], WindowSize.Height));
						}
						break;
				}
			}

			// This runs after the frame, header fill and separators, so anything the base class
			// paints goes on top of them.
			base.Draw(g);	
		}
		#endregion


		#region "Attributes"

		/// <summary>Orientation of the axis graphic container</summary>
		protected Orientation mAxisOrientation;

		/// <summary>Array list of the position of separation between each axis</summary>
		protected System.Collections.ArrayList mLineSpace;
		#endregion
	}
}
