using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Summary description for LVModuleMenuDrawEventArgs.	
	/// </summary>
	internal class LVModuleMenuDrawEventArgs : DrawItemEventArgs
	{
		#region Property members
		/// <summary>
		/// Both fields stay mutable through the Id and Item setters, so a handler can change them
		/// before the menu draws the item.
		/// </summary>
		protected string msId; 
		protected MenuItem mItem; 
		#endregion

		#region Constructor
		/// <summary>
		/// A modifaction of the DrawItemEventArgs which hold aditional 
		/// informations to modify the extented drawing in the LVModuleMenu class
		/// </summary>
		/// <param name="asId">The ID which will be showed</param>
		/// <param name="aItem">The menu item wich is copied</param>
		/// <param name="aEventArgs">The original EventDraw members</param>
		public LVModuleMenuDrawEventArgs(string asId, MenuItem aItem, DrawItemEventArgs aEventArgs)
			: base(aEventArgs.Graphics, aEventArgs.Font, aEventArgs.Bounds,	aEventArgs.Index, aEventArgs.State, aEventArgs.ForeColor, aEventArgs.BackColor)
		{
			// The graphics, bounds, state and colours come from the original event, so drawing
			// through this object paints the same item in the same place.
			msId = asId;
			// The menu item is stored by reference; handlers that change it change the item the
			// menu holds.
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
