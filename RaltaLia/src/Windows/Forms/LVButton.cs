/*
 * Keeps a button's caption in the current language. On each LVLanguage.Translate event,
 * OnTranslate asks the provider registered for the button's top-level control for a translation
 * ID. It then resolves that ID through GetRessManager and GetHeritedRessManager, which climb the
 * parent chain separately. The container's manager wins, and the herited one fills in when it
 * leaves Text empty. Dispose removes the subscription the constructor adds.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using RaltaLia.Localization;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	#region LVButton Class
	/// <summary>
	/// Summary description for LVButton.
	/// </summary>
	[ToolboxBitmap(typeof(LVButton), "Resources.LVButton.bmp")]
	internal class LVButton : Button, ITranslatable
	{
		#region Constructors
		public LVButton()
			: base()
		{
			LVLanguage.Translate += new EventHandler(OnTranslate);
		}
		#endregion

		#region Overrided Methods
		[ComVisible(true)]
		public void OnTranslate(object paramSender, EventArgs paramEvent)
		{
			LVLanguagePropertyProvider lLVLanguagePropertyProvider = null;
			// A button not yet placed on a form has no top-level control, and a form missing from
			// the hashtable yields null from its indexer. Either way the provider stays null and
			// Text is left unchanged.
			if (this.TopLevelControl != null)
				lLVLanguagePropertyProvider = (LVLanguagePropertyProvider)((LVTranslateEventArgs)paramEvent).LanguagePropertyProviderHashtable[this.TopLevelControl];
			else
				System.Console.WriteLine("TRADUCTION : Le parent de " +this.Name + " est null)" );
			
			string lButtonLabelTranslationID = "";
			if(lLVLanguagePropertyProvider != null)
				lButtonLabelTranslationID = lLVLanguagePropertyProvider.GetTranslationID(this);
			else
				System.Console.WriteLine("TRADUCTION : Le parent de " +this.Name + " n'a surement pas été ajouté dans la hashtable pour la traduction." );

			// An empty ID, which is also the result when no provider was found, means the button
			// is not translated.
			if(lButtonLabelTranslationID != "")
			{
				ResourceManager lResourceManager = GetRessManager(this);
				ResourceManager lHeritedResourceManager = GetHeritedRessManager(this);
				// Example: if the form's manager returns nothing for the ID but a herited manager
				// higher up has it, Text ends with the herited string.
				if(lResourceManager != null || lHeritedResourceManager != null)
				{
					if (lResourceManager != null)
					{
						this.Text = lResourceManager.GetString(lButtonLabelTranslationID);
						if (this.Text == "" && lHeritedResourceManager != null)
							this.Text = lHeritedResourceManager.GetString(lButtonLabelTranslationID);
					}
					else
					{
						if (lHeritedResourceManager != null)
							this.Text = lHeritedResourceManager.GetString(lButtonLabelTranslationID);
					}
				}
				else
				{
					// Last resort, used when no ancestor implements either container interface.
					this.Text = ((LVTranslateEventArgs)paramEvent).ResourceManager.GetString(lButtonLabelTranslationID);
					System.Console.WriteLine("TRADUCTION : Aucun parent implementant ITranslatableContainer n'a été trouvé pour l'objet : " +this.Name );
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			LVLanguage.Translate -= new EventHandler(OnTranslate);
			base.Dispose(disposing);
		}

		/// <summary>
		/// Tests c before its parents, so the nearest container wins; returns null at the root.
		/// </summary>
		protected ResourceManager GetRessManager(Control c)
		{
			if(c is ITranslatableContainer)
				return ((ITranslatableContainer)c).GetRessMgr();
			else if(c.Parent != null)
				return GetRessManager(c.Parent);
			else
				return null;
		}

		/// <summary>
		/// Like GetRessManager, the given control and then its parents are tested.
		/// </summary>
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
	}
	#endregion
}
