/*
 * Carries three values for an out-of-bound axis event: an int point, an int bound and an
 * orientation. The constructor sets them, and COM-visible properties keep them writable. It holds
 * no logic, and nothing checks how the point relates to the bound.
 */
using System;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Description résumée de LVOutOfBoundEvent.
	/// </summary>
	internal class OutOfBoundAxisEventArgs : System.EventArgs
	{

		protected int mPoint;
		protected int mBound;
		protected OutOfBoundOrientation mOrientation;

		public OutOfBoundAxisEventArgs(int aPoint, int aBound, OutOfBoundOrientation aOrientation)
		{
			mPoint = aPoint;
			mBound = aBound;
			mOrientation = aOrientation;
		}
		[ComVisible(true)]
		public int Point
		{
			[ComVisible(true)]
			get {return mPoint;}
			[ComVisible(true)]
			set {mPoint = value;}
		}
		[ComVisible(true)]
		public int Bound
		{
			[ComVisible(true)]
			get {return mBound;}
			[ComVisible(true)]
			set {mBound = value;}
		}
		[ComVisible(true)]
		public OutOfBoundOrientation Orientation
		{
			[ComVisible(true)]
			get {return mOrientation;}
			[ComVisible(true)]
			set {mOrientation = value;}
		}
	}
}
