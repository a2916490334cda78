using System;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Carries the index of the column (or other element) an event is about.
	/// </summary>
	internal class LVIndexEventArgs : EventArgs
	{
		private int mIndex;

		public LVIndexEventArgs(int aIndex)
		{
			mIndex = aIndex;
		}

		public int Index
		{
			get { return mIndex; }
		}
	}
}
