using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using RaltaLia.Windows.Forms;

namespace RaltaLia.Windows.GuiComponents
{
	/// <summary>
	/// Event data holding an id, a TP value and an instrument. Every property also has a setter, so
	/// receivers can change them.
	/// </summary>
	internal class LVProbeEventArgs: EventArgs
	{
		#region Constructeur

		/// <summary>
		/// Values are stored as given, with no checks.
		/// </summary>
		public LVProbeEventArgs(int id, int tp, BrireTro instrument)
		{
			mId = id;
			mTp = tp;
			mInstrument = instrument;
		}
		#endregion

		#region public properties

		///<summary>
		/// <para> Get or Set ID </para>
		///</summary>

		[ComVisible(true)]
		public int ID
		{
			[ComVisible(true)]
			get
			{
				return mId;
			}

			[ComVisible(true)]
			set
			{
				mId = value;
			}
		}

		///<summary>
		/// <para> Get or Set TP </para>
		///</summary>

		[ComVisible(true)]
		public int TP
		{
			[ComVisible(true)]
			get
			{
				return mTp;
			}

			[ComVisible(true)]
			set
			{
				mTp = value;
			}
		}

		///<summary>
		/// <para> Get or Set Instrument </para>
		///</summary>

		[ComVisible(true)]
		public BrireTro Instrument
		{
			[ComVisible(true)]
			get
			{
				return mInstrument;
			}

			[ComVisible(true)]
			set
			{
				mInstrument = value;
			}
		}
		#endregion

		#region protected members
		/// <summary>
		/// Parameter
		/// </summary>
		protected int mId;

		/// <summary>
		/// Parameter
		/// </summary>
		protected int mTp;

		/// <summary>
		/// Parameter
		/// </summary>
		protected BrireTro mInstrument;

		#endregion

	}
}
