/*
 * Combo box whose items are LVTranslatableContent objects and whose own text can be translated.
 * Items added through the constructor or AddItems get their Parent set recursively. Once
 * ActivateOnTranslate subscribes, OnTranslate translates the displayed text only while nothing is
 * selected, then refreshes every item so the list shows current strings. Dispose unsubscribes and
 * disposes each item that is LVTranslatableContent.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using RaltaLia.Localization;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	#region LVComboBox Class
	/// <summary>
	/// Summary description for LVComboBox.
	/// </summary>
	[ToolboxBitmap(typeof(LVComboBox), "Resources.LVComboBox.bmp")]
	internal class LVComboBox : ComboBox, ITranslatable
	{
		#region Constructors

		/// <summary>
		/// Neither constructor subscribes to LVLanguage.Translate; OnTranslate runs only after
		/// ActivateOnTranslate.
		/// </summary>
		public LVComboBox():base()
		{}

		/// <summary>
		/// Construit un control de type ComboBox qui peut etre Translate.
		/// </summary>
		public LVComboBox(LVTranslatableContent[] paramLVTranslatableContent)
		{
			this.SetParents(paramLVTranslatableContent);
			this.Items.AddRange(paramLVTranslatableContent);
		}
		#endregion

		#region Public Properties
		[ComVisible(true)]
		public void AddItems(LVTranslatableContent[] paramLVTranslatableContent)
		{
			this.SetParents(paramLVTranslatableContent);
			this.Items.AddRange(paramLVTranslatableContent);
		}
		
		[ComVisible(true)]
		public void ActivateOnTranslate()
		{
			LVLanguage.Translate +=new EventHandler(this.OnTranslate);
		}
		#endregion
	
		#region Overrided Methods
		[ComVisible(true)]
		public void OnTranslate(object paramSender, EventArgs paramEvent)
		{
			// With a selection, Text shows the selected item, so the label lookup is skipped and
			// only the items are refreshed.
			if(this.SelectedIndex == -1)
			{
				LVLanguagePropertyProvider lLVLanguagePropertyProvider = null;
				if(this.TopLevelControl != null)
					lLVLanguagePropertyProvider = (LVLanguagePropertyProvider)((LVTranslateEventArgs)paramEvent).LanguagePropertyProviderHashtable[this.TopLevelControl];
				else
					System.Console.WriteLine("TRADUCTION : Le parent de " +this.Name + " est null)" );
			
				string lLabelTranslationID = "";
				if(lLVLanguagePropertyProvider != null)
					lLabelTranslationID = lLVLanguagePropertyProvider.GetTranslationID(this);
			
				// An empty ID, which is also the result when no provider was found, leaves Text
				// unchanged.
				if(lLabelTranslationID != "")
				{
					ResourceManager lResourceManager = GetRessManager(this);
					ResourceManager lHeritedResourceManager = GetHeritedRessManager(this);
					// Precedence is the nearest container's manager, then the herited manager if
					// that left Text empty, then the event args' manager.
					if(lResourceManager != null || lHeritedResourceManager != null)
					{
						if (lResourceManager != null)
						{
							this.Text = lResourceManager.GetString(lLabelTranslationID);
							if (this.Text == "" && lHeritedResourceManager != null)
								this.Text = lHeritedResourceManager.GetString(lLabelTranslationID);
						}
						else
						{
							if (lHeritedResourceManager != null)
								this.Text = lHeritedResourceManager.GetString(lLabelTranslationID);
						}
					}
					else
					{
						this.Text = ((LVTranslateEventArgs)paramEvent).ResourceManager.GetString(lLabelTranslationID);
						System.Console.WriteLine("### Aucun parent implementant ITranslatableContainer n'a été trouvé pour l'objet : " +this.Name );
					}
				}
			}
			
			// RefreshItem re-reads each item's string so translated contents redraw; with no items
			// the loop does nothing.
			for(int i=0;i<this.Items.Count;i++)
				this.RefreshItem(i);
		}
		
		protected override void Dispose(bool disposing)
		{
			LVLanguage.Translate -= new EventHandler(OnTranslate);
			// Only LVTranslatableContent items are disposed; any other objects in the list are
			// skipped.
			for (int i = 0; i < Items.Count; i++)
			{
				if (Items[i] is LVTranslatableContent)
					((LVTranslatableContent)Items[i]).Dispose();
			}	
			base.Dispose(disposing);
		}

		protected ResourceManager GetRessManager(Control c)
		{
			if(c is ITranslatableContainer)
				return ((ITranslatableContainer)c).GetRessMgr();
			else if(c.Parent != null)
				return GetRessManager(c.Parent);
			else
				return null;
		}
		
		protected ResourceManager GetHeritedRessManager(Control c)
		{
			if(c is ITranslatableHeritedContainer)
				return ((ITranslatableHeritedContainer)c).GetHeritedRessMgr();
			else if (c.Parent != null)
				return GetHeritedRessManager(c.Parent);
			else
				return null;
		}
		#endregion
	
		#region Private Methods
		/// <summary>
		/// Permet de rajouter les references vers l'objet propritaire du LVLanguagePropertyProvider aux objets qui ont ete construit avant 
		/// que la collection Translatable ne soit construite.
		/// </summary>
		protected void SetParents(LVTranslatableContent[] aContents)
		{
			// A null array is skipped, but a null element would still throw on the Parent
			// assignment.
			if(aContents != null)
			{
				for(int i=0; i<aContents.Length; i++)
				{
					aContents[i].Parent = this;
					// Example: an item holding two sub-contents gets this combo box as Parent, and
					// so do both sub-contents; null or empty arrays end the recursion.
					if(aContents[i].TranslatableContent != null && aContents[i].TranslatableContent.Length != 0)
						SetParents(aContents[i].TranslatableContent);
				}
			}
		}
		#endregion
	}
	#endregion
}
