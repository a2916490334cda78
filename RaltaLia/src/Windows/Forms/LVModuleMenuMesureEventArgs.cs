using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Summary description for LVModuleMenuMesureEventArgs.	
	/// </summary>
	internal class LVModuleMenuMesureEventArgs : MeasureItemEventArgs
	{
		#region Property members
		/// <summary>
		/// The id and item travel with the measure data so a handler can size each menu entry by
		/// its identity.
		/// </summary>
		protected string msId; 
		protected MenuItem mItem; 
		#endregion

		#region Constructor
		/// <summary>
		/// A modifaction of the MeasureItemEventArgs which hold aditional 
		/// informations to modify the extented measureing in the LVModuleMenu class
		/// </summary>
		/// <param name="asId">The ID which will be showed</param>
		/// <param name="aItem">The menu item wich is copied</param>
		/// <param name="aEventArgs">The original EventDraw members</param>
		public LVModuleMenuMesureEventArgs(string asId, MenuItem aItem, MeasureItemEventArgs aEventArgs)
			:	base(aEventArgs.Graphics, aEventArgs.Index, aEventArgs.ItemHeight)
		{
			// The base constructor takes only graphics, index and height, so the width has to be
			// copied separately below.
			msId = asId;
			mItem = aItem;
			// Without this copy ItemWidth would start at its default instead of the width already
			// measured.
			this.ItemWidth = aEventArgs.ItemWidth;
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
		/// (Envent only) The exact described MenuItem wich must be measured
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
