using System;
using System.Runtime.InteropServices;

namespace RaltaLia
{
	/// <summary>
	/// Range of an LVSetting: Bottom and Up give the bounds of its property spec, and a value
	/// outside them does not validate.
	/// </summary>
	internal class LVDomainValidater : IValidater
	{
		private object mBottom;
		private object mUp;

		public LVDomainValidater(object bottom, object up)
		{
			mBottom = bottom;
			mUp = up;
		}

		[ComVisible(true)]
		public object Bottom
		{
			get { return mBottom; }
			set { mBottom = value; }
		}

		[ComVisible(true)]
		public object Up
		{
			get { return mUp; }
			set { mUp = value; }
		}

		[ComVisible(true)]
		public bool Validate(object val)
		{
			return ((IComparable)val).CompareTo(mBottom) >= 0 && ((IComparable)val).CompareTo(mUp) <= 0;
		}
	}
}
