/*
 * Carries a saved state object together with the type of the instrument it came from and an
 * instance index, all set once by a constructor and then only read, so the whole object can be
 * serialized when sent to another domain.
 */
using System;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
	[Serializable()]
	internal class LVSavedStateEventArgs : EventArgs
	{
		public LVSavedStateEventArgs(IEmsSerializable state, Type instrument)
		{
			savedState = state;
			instrumentType = instrument;
			// Zero is the index stored when the caller gives none.
			instanceIndex = 0;
		}

		public LVSavedStateEventArgs(IEmsSerializable state, Type instrument, int index)
		{
			savedState = state;
			instrumentType = instrument;
			instanceIndex = index;
		}

		[ComVisible(true)]
		public IEmsSerializable SavedState
		{
			[ComVisible(true)]
			get
			{
				return savedState;
			}
		}

		[ComVisible(true)]
		public Type InstrumentType
		{
			[ComVisible(true)]
			get
			{
				return instrumentType;
			}
		}

		[ComVisible(true)]
		public int Index
		{
			[ComVisible(true)]
			get
			{
				return instanceIndex;
			}
		}

		private IEmsSerializable savedState;
		private Type instrumentType;
		private int instanceIndex;
	}

}
