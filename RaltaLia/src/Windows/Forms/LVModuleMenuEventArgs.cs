using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Summary description for LVModuleMenuEventArgs.
	/// </summary>
	internal class LVModuleMenuEventArgs : EventArgs
	{
		#region Property members
		/// <summary>
		/// Same id and item pair as the draw and measure event data, without any drawing context.
		/// </summary>
		protected string msId; 
		protected MenuItem mItem; 
		#endregion

		#region Constructor
		public LVModuleMenuEventArgs(string asId, MenuItem aItem)
		{
			// Neither argument is checked, so Id or Item can be null for the handler.
			msId = asId;
			mItem = aItem;
		}
		#endregion

		#region ID - varaible : String
		/// <summary>
		/// (Envent only) Identification of the item event.  
		/// </summary>
        [ComVisible(true)]
		public string Id
        {
            [ComVisible(true)]
            get
			{
			    return msId;
			}
            [ComVisible(true)]
            set
			{
				msId = value;
			}
		}
		#endregion
		#region Item - varaible : MenuItem
		/// <summary>
		/// (Envent only) The exact described MenuItem wich has casued the events
		/// </summary>
        [ComVisible(true)]
		public MenuItem Item
        {
            [ComVisible(true)]
            get
			{
			    return mItem;
			}
            [ComVisible(true)]
            set
			{
				mItem = value;
			}
		}
		#endregion
	}
}
