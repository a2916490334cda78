/*
 * Extender provider that attaches a Code string to objects. SetCode stores it in a hashtable keyed
 * by the object, and GetCode reads it back with an empty default. CanExtend offers the property
 * only for MenuItem targets.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using RaltaLia.Localization;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	#region LVCodePropertyProvider Class
	/// <summary>
	/// Summary description for LVCodePropertyProvider.
	/// </summary>
	[ToolboxBitmap(typeof(LVCodePropertyProvider), "Resources.LVCodePropertyProvider.bmp"),
	ProvideProperty("Code", typeof(Component))]
	internal class LVCodePropertyProvider : Component, IExtenderProvider
	{
		#region Constants
		private const string DEFAULT_TEXT = "";
		#endregion
		/// <summary>
		/// Values may be null, which GetCode treats like a missing key.
		/// </summary>
		private System.Collections.Hashtable mComponentsTable;

		public LVCodePropertyProvider(IContainer paramContainer)
		{
			mComponentsTable = new System.Collections.Hashtable();
			// Adding itself lets the container dispose it along with its other components.
			paramContainer.Add(this);
		}

		public LVCodePropertyProvider()
		{
			mComponentsTable = new System.Collections.Hashtable();
		}

		#region Public Methods
		[Category("Visibility"),
		DefaultValue(LVCodePropertyProvider.DEFAULT_TEXT),
		Description("String qui specifie dans quel etat cet item va s'afficher dans le menu."),
		ComVisible(true)]
		public string GetCode(object paramObject)
		{
			// Example: an object never set, or set to null, returns "".
			if(mComponentsTable.ContainsKey(paramObject) && mComponentsTable[paramObject] != null)
				return (string)mComponentsTable[paramObject];
			else
				return LVCodePropertyProvider.DEFAULT_TEXT;
		}

		[ComVisible(true)]
		public void SetCode(object paramObject,string paramString)
		{
			// The indexer adds or replaces, so a later call overwrites the earlier code.
			mComponentsTable[paramObject] = paramString;
		}

		bool IExtenderProvider.CanExtend(object paramTarget)
		{
			return (paramTarget is MenuItem);
		}
		#endregion
	}
	#endregion
}
