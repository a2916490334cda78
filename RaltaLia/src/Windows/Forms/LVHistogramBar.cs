/*
 * Holds one histogram bar as plain data: the start and end of the range it covers, its value, and
 * whether it is selected. Each property reads or writes its field directly.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;




namespace RaltaLia.Windows.Forms
{
	internal class LVHistogramBar
	{
		//******************************************************************************************
		//
		//	Data Members
		//
		//******************************************************************************************
		protected float mStart;
		protected float mEnd;
		protected float mValue;
		protected bool mIsSelected;
		//******************************************************************************************
		//
		//	Constructors/Destructors
		//
		//******************************************************************************************
		//*************************
		//	LVHistogramBar()
		//*************************
		public LVHistogramBar()
		{
			// A default bar covers 0 to 1 with a value of 0 and is not selected.
			mEnd = 1.0f;
		}	//	LVHistogramBar()
		//*************************
		//	LVHistogramBar()
		//*************************
		public LVHistogramBar(float aStart, float aEnd, float aValue)
		{
			mEnd = 1.0f;
			// The arguments are stored as given, with no check that aStart is below aEnd.
			mStart = aStart;
			mEnd = aEnd;
			mValue = aValue;
		}	//	LVHistogramBar()
		//******************************************************************************************
		//
		//	Properties
		//
		//******************************************************************************************
		//*************************
		//	Start
		//*************************
		[ComVisible(true)]
		public float Start
		{
			[ComVisible(true)]
			get
			{
				return mStart;
			}
			[ComVisible(true)]
			set
			{
				mStart = value;
			}
		}	//	Start
		//*************************
		//	End
		//*************************
		[ComVisible(true)]
		public float End
		{
			[ComVisible(true)]
			get
			{
				return mEnd;
			}
			[ComVisible(true)]
			set
			{
				mEnd = value;
			}
		}	//	End
		//*************************
		//	Value
		//*************************
		[ComVisible(true)]
		public float Value
		{
			[ComVisible(true)]
			get
			{
				return mValue;
			}
			[ComVisible(true)]
			set
			{
				mValue = value;
			}
		}	//	Value
		//*************************
		//	IsSelected
		//*************************
		[ComVisible(true)]
		public bool IsSelected
		{
			[ComVisible(true)]
			get
			{
				return mIsSelected;
			}
			[ComVisible(true)]
			set
			{
				// Only the flag is stored; this class draws nothing itself.
				mIsSelected = value;
			}
		}	//	IsSelected
	}	//	LVHistogramBar
}	//	RaltaLiaWindowsForms
