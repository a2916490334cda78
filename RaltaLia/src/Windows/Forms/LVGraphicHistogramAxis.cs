/*
 * Maps between axis values and pixel positions along one edge of its window, and draws tick marks
 * with numeric labels on the edge that Orientation selects. Each label is centred in the interval
 * after its tick rather than on the tick itself. NumberSpacing thins the labels to every n-th
 * tick. All drawing is shifted by mLocation. Any orientation outside the four compass values
 * converts to 0 and draws no ticks.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	internal class LVGraphicHistogramAxis : LVGraphicAxis
	{
		//******************************************************************************************
		//
		//	Data Members
		//
		//******************************************************************************************
		protected float mNumberSpacing;
		//******************************************************************************************
		//
		//	Constructors/Destructors
		//
		//******************************************************************************************
		//*************************
		//	LVGraphicHistogramAxis
		//*************************
		public LVGraphicHistogramAxis()
		{
			// The defaults give a 0 to 110 range with a tick and a label every 10 units, which is
			// 11 intervals, and ticks 4 pixels long.
			mMin = 0.0f;
			mMax = 110.0f;
			mSpacing = 10.0f;
			mNumberSpacing = 10.0f;
			mLineLength = 4;
		}	//	LVGraphicHistogramAxis()
		//******************************************************************************************
		//
		//	Methods
		//
		//******************************************************************************************
		//*************************
		//	NumberSpacing
		//*************************
		[ComVisible(true)]
		public float NumberSpacing
		{
			[ComVisible(true)]
			get
			{
				return mNumberSpacing;
			}
			[ComVisible(true)]
			set
			{
				mNumberSpacing = value;
			}
		}	//	NumberSpacing
		//*************************
		//	GetAxisDataFromImgData()
		//*************************
		[ComVisible(true)]
		public override float GetAxisDataFromImgData(int aImgData)
		{
			float axisData;
			
			// North/South map x across the width and East/West y up the height, as
			// GetImgDataFromAxisData does.
			if(Orientation == Orientation.North || Orientation == Orientation.South)
			{
				// A linear map from pixel to value, truncated to a whole number by the int cast;
				// with a width of 220 and the default range, pixel 45 gives 22.5 and then 22.
				axisData = (int)((((float)mMax - (float)mMin) / (float)WindowSize.Width)
					* (float)aImgData + (float)mMin);
			}
			else if(Orientation == Orientation.East || Orientation == Orientation.West)
				axisData = (int)((((float)mMax - (float)mMin)/((float)WindowSize.Height))
					* (float)((float)WindowSize.Height - (float)aImgData) + (float)mMin);
			else
				axisData = 0;

			return axisData;
		}	//	GetAxisDataFromImgData()
		//*************************
		//	GetImgDataFromAxisData()
		//*************************
		[ComVisible(true)]
		public override int GetImgDataFromAxisData(float mAxisData)
		{
			int imgData;
			if(Orientation == Orientation.North || Orientation == Orientation.South)
			{
				// This is the inverse of GetAxisDataFromImgData apart from its truncation: value
				// 22 on a 220-pixel width over 0 to 110 lands at x = 44.
				imgData = (int)((WindowSize.Width/(mMax - mMin)) * (mAxisData - mMin));
			}
			else if(Orientation == Orientation.East || Orientation == Orientation.West)
			{
				// The vertical result is flipped against the height, so with a height of 110 over
				// 0 to 110, the value 100 lands at y = 10, near the top.
				imgData = WindowSize.Height - (int)((WindowSize.Height/(mMax - mMin))*(mAxisData - mMin));
			}
			else
				imgData = 0;
			return imgData;
		} // GetImgDataFromAxisData
		//*************************
		//	GetImgDataFromAxisData()
		//*************************
		[ComVisible(true)]
		public override int GetImgDataFromAxisData(float mAxisData, bool aOutOfBoundCheck)
		{
			// The out-of-bound flag does not change the result, so values outside Min to Max map
			// to pixels outside the window either way.
			return GetImgDataFromAxisData(mAxisData);
		}	//	GetImgDataFromAxisData()
		//*************************
		//	Draw
		//*************************
		[ComVisible(true)]
		public override void Draw(Graphics g)
		{
			float nb;
			float space;
			int spacing;
			switch(mOrientation)
			{
				case Orientation.North:
					// nb is a float, so a range that is not a whole number of steps still gets a
					// tick for each step started: 0 to 105 by 10 gives nb 10.5 and ticks for i = 0
					// through 10.
					nb = (mMax - mMin)/mSpacing;
					space = WindowSize.Width/(float)nb;

					// spacing is the number of ticks per label. NumberSpacing 20 with Spacing 10
					// gives 2, which labels i = 0, 2, 4 and so on. Any NumberSpacing below Spacing
					// labels every tick.
					if(mNumberSpacing < mSpacing)
						spacing = 1;
					else
						spacing = (int)(mNumberSpacing/mSpacing);
					for(int i = 0 ; i < nb ; i++)
					{
						lock(mPen)
						{
								//	draw the line
								g.DrawLine(mPen, new Point((int)(space * i) + mLocation.X, WindowSize.Height+mLocation.Y),
									new Point((int)(space * i) + mLocation.X, WindowSize.Height- mLineLength+mLocation.Y));
						}
						string s;
						// When the first number does not use the standard format, the
						// FirstNumberFormat string itself is drawn as the label text instead of a
						// formatted value.
						if(FirstNumberUsingStandardFormat == false && i == 0)
						{
							s = FirstNumberFormat;
						}
						else
						{
							float temp = (i*mSpacing+mMin);
							s = temp.ToString(mFormat);
						}
						SizeF temp1 = g.MeasureString(s, mFont);
						if(i % spacing == 0)
						{
							lock(mTextPen)
							{
								// North labels sit above the tick row at the bottom edge, centred
								// horizontally in the interval after their tick.
								g.DrawString(s, mFont, mTextPen.Brush, space * i +mLocation.X + space/2 - (int)((temp1.Width/2)), WindowSize.Height - (mLineLength+2 + temp1.Height)+mLocation.Y);
							}
						}
					}
					// The loop stops before the far end, so the closing tick at the right edge is
					// drawn separately.
					lock(mPen)
					{
						g.DrawLine(mPen, new Point(WindowSize.Width+mLocation.X, WindowSize.Height+mLocation.Y),
							new Point(WindowSize.Width+mLocation.X, WindowSize.Height- mLineLength+mLocation.Y));
					}
					break;
				case Orientation.South:
					nb = (mMax - mMin)/mSpacing;
					space = WindowSize.Width/(float)nb;
					if(mNumberSpacing < mSpacing)
						spacing = 1;
					else
						spacing = (int)(mNumberSpacing/mSpacing);
					for(int i = 0 ; i < nb ; i++)
					{
						lock(mPen)
						{
							// South puts ticks along the top edge pointing down, with labels below
							// them.
							g.DrawLine(mPen, new Point((int)(space * i)+mLocation.X, 0+mLocation.Y), new Point((int)(space * i) + mLocation.X, mLineLength+mLocation.Y));
						}
						string s;
						if(FirstNumberUsingStandardFormat == false && i == 0)
						{
							s = FirstNumberFormat;
						}
						else
						{
							float temp = (i*mSpacing+mMin);
							s = temp.ToString(mFormat);
						}
						SizeF temp1 = g.MeasureString(s, mFont);
						if(i % spacing == 0)
						{
							lock(mTextPen)
							{
								float tmpWidth = space * i + mLocation.X + space/2 - (int)((temp1.Width/2));
								// The first label's centred x can go negative when its text is
								// wider than the interval, so it is held at the left edge.
								if(tmpWidth < 0)
									tmpWidth = 0;
								g.DrawString(s, mFont, mTextPen.Brush, tmpWidth, mLineLength+2+mLocation.Y);
							}
						}
					}
					lock(mPen)
					{
						g.DrawLine(mPen, new Point(WindowSize.Width+mLocation.X, 0+mLocation.Y), new Point(WindowSize.Width+mLocation.X, mLineLength+mLocation.Y));
					}
					break;
				case Orientation.West:
					nb = (mMax - mMin)/mSpacing;
					space = WindowSize.Height/(float)nb;
					if(mNumberSpacing < mSpacing)
						spacing = 1;
					else
						spacing = (int)(mNumberSpacing/mSpacing);
					for(int i = 0 ; i < nb ; i++)
					{
						lock(mPen)
						{
							// West draws ticks on the right edge pointing left, stepping upward
							// from the bottom, with labels right-aligned against the ticks.
							g.DrawLine(mPen, new Point(WindowSize.Width+mLocation.X, WindowSize.Height - (int)(space * i)+mLocation.Y), 
								new Point(WindowSize.Width - mLineLength+mLocation.X, WindowSize.Height - (int)(space*i)+mLocation.Y));
						}
						string s;
						if(FirstNumberUsingStandardFormat == false && i == 0)
						{
							s = FirstNumberFormat;
						}
						else
						{
							float temp = (i*mSpacing+mMin);
							s = temp.ToString(mFormat);
						}
						SizeF temp1 = g.MeasureString(s, mFont);
						if(i % spacing == 0)
						{
							lock(mTextPen)
							{
								// Subtracting half the label height and half an interval centres
								// the label vertically in the interval above its tick.
								g.DrawString(s, mFont, mTextPen.Brush, WindowSize.Width - (mLineLength+ temp1.Width)+mLocation.X, WindowSize.Height - space * i - temp1.Height/2 +mLocation.Y - space/2);								
							}
						}
					}
					lock(mPen)
					{
						// The closing tick sits at the top edge, which the loop never reaches.
						g.DrawLine(mPen, new Point(WindowSize.Width+mLocation.X, 0+mLocation.Y), new Point(WindowSize.Width - mLineLength+mLocation.X,0+mLocation.Y));
					}
					break;
				case Orientation.East:
                    nb = (mMax - mMin) / mSpacing;
					space = WindowSize.Height/(float)nb;
					if(mNumberSpacing < mSpacing)
						spacing = 1;
					else
						spacing = (int)(mNumberSpacing/mSpacing);
					for(int i = 0 ; i < nb ; i++)
					{
						lock(mPen)
						{
							// East mirrors West, with ticks on the left edge and labels starting
							// just right of them.
							g.DrawLine(mPen, new Point(0+mLocation.X, WindowSize.Height - ((int)(space*i))+mLocation.Y), new Point(mLineLength+mLocation.X, WindowSize.Height - ((int)(space*i))+mLocation.Y));
						}
						string s;
						if(FirstNumberUsingStandardFormat == false && i == 0)
						{
							s = FirstNumberFormat;
						}
						else
						{
							float temp = (i*mSpacing+mMin);
							s = temp.ToString(mFormat);
						}
						SizeF temp1 = g.MeasureString(s, mFont);
						if(i % spacing == 0)
						{
							lock(mTextPen)
							{
								g.DrawString(s, mFont, mTextPen.Brush, mLineLength+mLocation.X, WindowSize.Height - space * i - temp1.Height/2 +mLocation.Y - space/2);
							}
						}
					}
					lock(mPen)
					{
						g.DrawLine(mPen, new Point(0+mLocation.X, 0+mLocation.Y), new Point(mLineLength+mLocation.X,0+mLocation.Y));
					}
					break;
			}
			base.Draw(g);
		}	//	Draw()
	}	//	LVGraphicHistogramAxis
} //	ns RaltaLia.Windows.Forms
