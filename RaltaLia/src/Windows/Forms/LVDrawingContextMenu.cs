/*
 * Hides and shows the items of a context menu by named codes, and re-raises the events of its
 * items as its own. SetCode turns a comma-separated list of names into a bit mask, where each
 * name's bit comes from its position in Codes. SetVisibility then walks the menu tree and shows
 * the items whose own code, read from CodeProvider, shares a bit with that mask. EnableItemEvents,
 * called once the items exist, hooks every item, and the handlers forward to ItemClick, ItemDraw
 * and the others with this menu as sender.
 */
#region Using directives
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
#endregion

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Need to inherit from base object LVContextMenu
	/// </summary>
	internal class LVDrawingContextMenu : LVContextMenu
	{
		#region public EVENTS
		/// <summary>
		/// Each event is raised by its handler below with this menu as sender and, as arguments,
		/// the item and the id IdProvider gives for it.
		/// </summary>
		[method: ComVisible(true)]public event System.EventHandler ItemPopup;
		[method: ComVisible(true)]public event System.EventHandler ItemClick;
		[method: ComVisible(true)]public event System.EventHandler ItemSelect;
		[method: ComVisible(true)]public event System.EventHandler ItemMesure;
		[method: ComVisible(true)]public event System.EventHandler ItemDraw;
		[method: ComVisible(true)]public event System.EventHandler ItemDispose;
		#endregion
		#region protected MEMBERS
		/// <summary>
		/// A name's position sets its bit: index 0 gives no bit, and index i gives 2^(i-1).
		/// </summary>
		protected string[] mCodes;
		protected LVCodePropertyProvider mCodeProvider;
		protected LVIdPropertyProvider mIdProvider;
		#endregion
		#region public METHODS
		public LVDrawingContextMenu()
		{
		}
		/// <summary>
		/// Does nothing until both CodeProvider and Codes are set. Spaces are dropped anywhere,
		/// tokens are split on commas, and their bits are summed rather than OR-ed, so a repeated
		/// name adds its bit twice. Example: with Codes {"x","A","B","C"}, "A, C" gives 1 + 4 = 5.
		/// </summary>
		[ComVisible(true)]
		public void SetCode(string code)
		{
			if (mCodeProvider != null && mCodes != null)
			{
				char[] c = code.ToCharArray();
				string cs = "";
				int i = 0;

				for(int j = 0; j < c.Length; j++)
					if (c[j] != ' ')
						if (c[j] == ',')
						{
							i += GetStringIndice(cs);
							cs = "";
						}
						else
							cs += c[j].ToString();

				// The last token has no trailing comma, so it is added after the loop.
				i += GetStringIndice(cs);
				SetVisibility(MenuItems, i);
			}
		}
		[ComVisible(true)]
		public LVCodePropertyProvider CodeProvider
		{
			[ComVisible(true)]
			get { return mCodeProvider; }
			[ComVisible(true)]
			set { mCodeProvider = value; }
		}
		[ComVisible(true)]
		public LVIdPropertyProvider IdProvider
		{
			[ComVisible(true)]
			get { return mIdProvider; }
			[ComVisible(true)]
			set { mIdProvider = value; }
		}
		[ComVisible(true)]
		public string[] Codes
		{
			[ComVisible(true)]
			get { return mCodes; }
			[ComVisible(true)]
			set { mCodes = value; }
		}
		/// <summary>
		/// Subscribes anew on each call, so calling it twice makes every event fire twice, and
		/// items added later are not hooked.
		/// </summary>
		[ComVisible(true)]
		public void EnableItemEvents()
		{
			ConnectToEvents(MenuItems);
		}
		#endregion
		#region protected METHODS
		/// <summary>
		/// Every item is first hidden, then shown when its code's bit meets the mask. An item whose
		/// code is unknown or is the first entry of Codes gets 0 and stays hidden. Only shown items
		/// are recursed into, so submenus of hidden items keep their former visibility.
		/// </summary>
		protected void SetVisibility(Menu.MenuItemCollection itemCollection, int code)
		{
			for(int i = 0; i < itemCollection.Count; i++)
			{
				itemCollection[i].Visible = false;
				if ((GetStringIndice(mCodeProvider.GetCode(itemCollection[i])) & code) != 0)
				{
					itemCollection[i].Visible = true;
					SetVisibility(itemCollection[i].MenuItems, code);
				}
			}
		}
		/// <summary>
		/// The first equal entry wins; Math.Pow yields a double that is cast back to int.
		/// </summary>
		protected int GetStringIndice(string str)
		{
			for(int i = 0; i < mCodes.Length; i++)
			  if (mCodes[i] == str)
				if (i == 0)
					return 0;
				else
					return (int) System.Math.Pow(2, i - 1);

			return 0;
		}
		/// <summary>
		/// Recurses into submenus before hooking the item itself, so every level of the tree is
		/// subscribed.
		/// </summary>
		protected void ConnectToEvents(Menu.MenuItemCollection aItems)
		{
			for (int i = 0; i < aItems.Count; i++)
			{
				if (aItems[i].IsParent) ConnectToEvents(aItems[i].MenuItems);
				aItems[i].Click += new EventHandler(OnItemClick);
				aItems[i].Disposed += new EventHandler(OnItemDisposed);
				aItems[i].DrawItem += new DrawItemEventHandler(OnItemDrawItem);
				aItems[i].MeasureItem += new MeasureItemEventHandler(OnItemMeasureItem);
				aItems[i].Popup += new EventHandler(OnItemPopup);
				aItems[i].Select += new EventHandler(OnItemSelect);
			}
		}
		#endregion
		#region PROTECTED METHODS HANDLERS (PASS THROUGH)
		/// <summary>
		/// Each handler casts sender to MenuItem and needs IdProvider set once its event has a
		/// subscriber.
		/// </summary>
		protected void OnItemClick(Object sender, System.EventArgs e)
		{
			if (ItemClick != null)
				ItemClick(this, new LVModuleMenuEventArgs(mIdProvider.GetId((MenuItem)sender),(MenuItem)sender));
		}
		protected void OnItemDisposed(object sender, System.EventArgs e)
		{
			if (ItemDispose != null)
				ItemDispose(this, new LVModuleMenuEventArgs(mIdProvider.GetId((MenuItem)sender),(MenuItem)sender));
		}
		protected void OnItemDrawItem(Object sender, System.Windows.Forms.DrawItemEventArgs e)
		{
			if (ItemDraw!=null)
			ItemDraw(this, new LVModuleMenuDrawEventArgs(mIdProvider.GetId((MenuItem)sender),(MenuItem)sender,e));
		}
		/// <summary>
		/// Subscribers set the size on the wrapper arguments, which is then copied back into e.
		/// Without a subscriber the item keeps the size e already had.
		/// </summary>
		protected void OnItemMeasureItem(Object sender, System.Windows.Forms.MeasureItemEventArgs e)
		{ 
			if (ItemMesure != null)
			{
				LVModuleMenuMesureEventArgs l = new LVModuleMenuMesureEventArgs(mIdProvider.GetId((MenuItem)sender), (MenuItem)sender, e);

				ItemMesure(this, l);
				e.ItemHeight = l.ItemHeight;
				e.ItemWidth = l.ItemWidth;
			}
		}
		protected void OnItemPopup(object sender, System.EventArgs e)
		{
			if (ItemPopup != null)
				ItemPopup(this, new LVModuleMenuEventArgs(mIdProvider.GetId((MenuItem)sender),(MenuItem)sender));
		}
		protected void OnItemSelect(object sender, System.EventArgs e)
		{
			if (ItemSelect != null)
				ItemSelect(this, new LVModuleMenuEventArgs(mIdProvider.GetId((MenuItem)sender), (MenuItem)sender));
		}
		#endregion
	}
}
