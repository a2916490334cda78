/*
 * A context menu that re-labels its items each time the shared LVLanguage.Translate event fires;
 * the constructors subscribe OnTranslate and Dispose unsubscribes it. Each item's translation ID
 * comes from the property provider keyed by ParentForm, and its text comes from a resource manager
 * found from that form. If ParentForm is unset, no ID is found and items keep their text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Localization;
using System.Resources;

namespace RaltaLia.Windows.Forms
{
	[ToolboxBitmap(typeof(LVContextMenu), "Resources.LVContextMenu.bmp")]
	internal class LVContextMenu : ContextMenu, ITranslatable
	{
		private Form mParentForm;
		[System.Runtime.InteropServices.ComVisible(true)]
		public Form ParentForm
		{
			[System.Runtime.InteropServices.ComVisible(true)]
			get 
			{
				return mParentForm;
			}
			[System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				mParentForm = value;
			}
		}

		public LVContextMenu()
		{
			LVLanguage.Translate +=new EventHandler(OnTranslate);
		}

		public LVContextMenu(MenuItem[] paramMenuItems)
		{

			this.MenuItems.AddRange(paramMenuItems);

			LVLanguage.Translate +=new EventHandler(OnTranslate);
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public void OnTranslate(object paramSender, EventArgs paramEvent)
		{
			TranslateMenuItems(this.MenuItems, paramEvent);	
		
		}

		private void TranslateMenuItems(Menu.MenuItemCollection paramMenuItemCollection, EventArgs paramEvent)
		{
			LVLanguagePropertyProvider lMIProvider = null;

			if (mParentForm != null)
			{
				// The event args must be LVTranslateEventArgs; the provider table is keyed by the
				// form.
				lMIProvider = (LVLanguagePropertyProvider)((LVTranslateEventArgs)paramEvent).LanguagePropertyProviderHashtable[mParentForm];
			}
			else
			{
				Console.WriteLine("TRADUCTION : Le parent de LVContextMenu est null)");
			}

			for (int i = 0; i < paramMenuItemCollection.Count; i++)
			{
				// Submenus are translated by recursion, so nested items at any depth are covered.
				if(paramMenuItemCollection[i].IsParent)
				{
					TranslateMenuItems(paramMenuItemCollection[i].MenuItems, paramEvent);
				}
				// Separator items, whose text is "-", are skipped.
				if (paramMenuItemCollection[i].Text!="-")
				{
					string lID = "";
					if (lMIProvider !=null) {lID = lMIProvider.GetTranslationID(paramMenuItemCollection[i]);}

					if (lID != "")
					{
						ResourceManager ressManager = this.GetRessManager(this.ParentForm);
						ResourceManager heritedRessManager = this.GetHeritedRessManager(this.ParentForm);

						if(ressManager != null || heritedRessManager != null)
						{
							if(ressManager != null)
							{
								paramMenuItemCollection[i].Text = ressManager.GetString(lID);

								// An empty string from the form's own manager falls back to the
								// inherited manager.
								if(paramMenuItemCollection[i].Text == "" && heritedRessManager != null)
								{
									paramMenuItemCollection[i].Text = heritedRessManager.GetString(lID);
								}
							}
							else if(heritedRessManager != null)
							{
								paramMenuItemCollection[i].Text = heritedRessManager.GetString(lID);
							}
						}
						else
						{
							// With no container manager on the form, the event's own resource
							// manager is used.
							paramMenuItemCollection[i].Text = ((LVTranslateEventArgs)paramEvent).ResourceManager.GetString(lID);
							Console.WriteLine("### Aucun parent implementant ITranslatableContainer n'a été trouvé pour l'objet MenuItem");
						}
					}
				}
			}
		}

		protected override void Dispose( bool disposing )
		{
			LVLanguage.Translate -= new EventHandler(OnTranslate);
			
			base.Dispose( disposing );
		}

		/// <summary>
		/// Walks up the Parent chain to the first ITranslatableContainer and returns its manager,
		/// or null at the top.
		/// </summary>
		protected ResourceManager GetRessManager(Control c)
		{
			if (c is ITranslatableContainer)
			{
				return ((ITranslatableContainer)c).GetRessMgr();
			}
			else if (c.Parent != null)
			{
				return GetRessManager(c.Parent);
			}
			return null;
		}

		/// <summary>
		/// Unlike GetRessManager, this checks only the given control and not its parents.
		/// </summary>
		protected ResourceManager GetHeritedRessManager(Control c)
		{
			if (c is ITranslatableHeritedContainer)
			{
				return ((ITranslatableHeritedContainer)c).GetHeritedRessMgr();
			}
			return null;
		}
	}
}
