using System;
using System.Runtime.InteropServices;
using RaltaLia.Instruments;

namespace RaltaLia.Instruments
{
	[Serializable()]
	internal class LVInstrumentEventArgs : EventArgs
	{
		// Constructor -- instantiate event with type of sender that changed settings
		public LVInstrumentEventArgs(IInstrument instrument)
		{
			// Only the runtime type of the instrument is kept, not the instrument itself, so these
			// args can be serialized and copied across domains.
			mInstrumentType = instrument.GetType();
		}

		// Constructor -- instantiate event with type of sender that changed settings
		public LVInstrumentEventArgs(IInstrument instrument, int index)
		{
			mInstrumentType = instrument.GetType();
			// Set only by this constructor; with the other one Instance stays 0 until the setter
			// is used.
			instance = index;
		}

		// Read-only property to get type of instrument that changed settings
		[ComVisible(true)]
		public Type InstrumentType
		{
			[ComVisible(true)]
			get
			{
				return mInstrumentType;
			}
		}

		[ComVisible(true)]
		public int Instance
		{
			[ComVisible(true)]
			get
			{
				return instance;
			}
			[ComVisible(true)]
			set
			{
				instance = value;
			}
		}

		// Private data member for instrument that changed settings
		private Type mInstrumentType;
		private int instance;

	}
}
