/*
 * Keeps a string Id for each menu item in a table keyed by the item, and offers it in the designer
 * as an extender property that only MenuItem objects receive; an item never set, or set to null,
 * reads back as the empty string.
 */
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Gives each menu item a string Id, which the menus hand on with their item events.
	/// </summary>
	[ProvideProperty("Id", typeof(Component))]
	internal class LVIdPropertyProvider : Component, IExtenderProvider
	{
		private const string DEFAULT_TEXT = "";
		private Hashtable mComponentsTable;

		public LVIdPropertyProvider(IContainer paramContainer)
		{
			mComponentsTable = new Hashtable();
			paramContainer.Add(this);
		}

		public LVIdPropertyProvider()
		{
			mComponentsTable = new Hashtable();
		}

		[Category("Behavior"), DefaultValue(DEFAULT_TEXT), Description("The id the menu events give for this item.")]
		public string GetId(object paramObject)
		{
			if (mComponentsTable.ContainsKey(paramObject) && mComponentsTable[paramObject] != null)
				return (string)mComponentsTable[paramObject];
			return DEFAULT_TEXT;
		}

		public void SetId(object paramObject, string paramString)
		{
			mComponentsTable[paramObject] = paramString;
		}

		bool IExtenderProvider.CanExtend(object paramTarget)
		{
			// The designer shows the Id property only on objects for which this returns true.
			return (paramTarget is MenuItem);
		}
	}
}
