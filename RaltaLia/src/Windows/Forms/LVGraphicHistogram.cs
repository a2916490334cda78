/*
 * Holds a histogram's bars in an ordered list, together with references to its horizontal and
 * vertical axes, a bar spacing and a pen for selected items. Its Draw override adds no drawing of
 * its own and only calls the base class. Bars are addressed by their position in the list: adding
 * appends at the end, and removing shifts every later bar down one index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	internal class LVGraphicHistogram : LVGraphicDrawable
	{
		//******************************************************************************************
		//
		//	Data Members
		//
		//******************************************************************************************
		protected Pen mSelectedPen;
		/// <summary>
		/// This is an untyped list, and every element is expected to be an LVHistogramBar because
		/// GetBar casts each item it returns.
		/// </summary>
		protected ArrayList mBarList;
		protected LVGraphicAxis mHorizontalAxis;
		protected LVGraphicAxis mVerticalAxis;
		protected int mBarSpacing;
		//******************************************************************************************
		//
		//	Constructors/Destructors
		//
		//******************************************************************************************
		//*************************
		//	LVGraphicHistogram()
		//*************************
		public LVGraphicHistogram()
		{
			mSelectedPen = new Pen(Color.Red, 1.0f);
			this.mBarList = new ArrayList();
		}	//	LVGraphicHistogram()
		//*************************
		//	~LVGraphicHistogram()
		//*************************
		~LVGraphicHistogram()
		{
			mSelectedPen.Dispose();
		}	//	~LVGraphicHistogram()
		//******************************************************************************************
		//
		//	Properties
		//
		//******************************************************************************************
		//*************************
		//	SelectedItemColor
		//*************************
		[ComVisible(true)]
		public Color SelectedItemColor
		{
			[ComVisible(true)]
			get
			{
				// The colour is read and written under a lock on the pen, so a change cannot
				// interleave with other code that locks the same pen.
				lock(mSelectedPen)
				{
					return mSelectedPen.Color;
				}
			}
			[ComVisible(true)]
			set
			{
				lock(mSelectedPen)
				{
					mSelectedPen.Color = value;
				}
			}
		}	//	SelectedItemColor
		//******************************************************************************************
		//
		//	Methods
		//
		//******************************************************************************************
		//*************************
		//	Bar Routine
		//*************************
		[ComVisible(true)]
		public LVHistogramBar GetBar(int aIndex)
		{
			// An out-of-range index returns null instead of throwing; with three bars, index 3 and
			// index -1 both give null.
			if(aIndex >= 0 && aIndex < mBarList.Count)
				return (LVHistogramBar)(mBarList[aIndex]);
			else
				return null;
		}	//	GetBar()
		[ComVisible(true)]
		public int GetBarQty()
		{
			if(mBarList != null)
				return mBarList.Count;
			else
				return 0;
		}	//	GetBarQty()
		[ComVisible(true)]
		public void ClearBars()
		{
			if(mBarList != null)
				mBarList.Clear();
		}	//	ClearBars()
		[ComVisible(true)]
		public int AddBar(LVHistogramBar aBar)
		{
			// Returns the new bar's index, which equals the bar count before the call.
			return mBarList.Add(aBar);
		}	//	AddBar()
		[ComVisible(true)]
		public void RemoveBar(int aIndex)
		{
			// Unlike GetBar, an out-of-range index throws here, as ArrayList.RemoveAt does.
			mBarList.RemoveAt(aIndex);
		}	//	RemoveBar()
		//*************************
		//	Axis Properties
		//*************************
		[ComVisible(true)]
		public LVGraphicAxis HorizontalAxis
		{
			[ComVisible(true)]
			get
			{
				// Null until a caller assigns an axis.
				return mHorizontalAxis;
			}
			[ComVisible(true)]
			set
			{
				mHorizontalAxis = value;
			}
		}	//	HorizontalAxis
		[ComVisible(true)]
		public LVGraphicAxis VerticalAxis
		{
			[ComVisible(true)]
			get
			{
				return mVerticalAxis;
			}
			[ComVisible(true)]
			set
			{
				mVerticalAxis = value;
			}
		}	//	VerticalAxis
		//*************************
		//	BarSpacing
		//*************************
		[ComVisible(true)]
		public int BarSpacing
		{
			[ComVisible(true)]
			get
			{
				return mBarSpacing;
			}
			[ComVisible(true)]
			set
			{
				mBarSpacing = value;
			}
		}	//	BarSpacing
		//*************************
		//	Draw
		//*************************
		[ComVisible(true)]
		public override void Draw(Graphics g)
		{
			base.Draw(g);
		}	//	Draw()
	}	//	LVGraphicHistogram
} // RaltaLia.Windows.Forms
