using System;
using System.Drawing;
using System.Windows.Forms;
using RaltaLia.Localization;
using System.Resources;

namespace RaltaLia.Windows.Forms
{
	[ToolboxBitmap(typeof(LVDomainUpDown), "Resources.LVDomainUpDown.bmp")]
	internal class LVDomainUpDown : System.Windows.Forms.DomainUpDown, ITranslatable
	{
		/// <summary>
		/// This constructor does not subscribe; ActivateOnTranslate must be called before language
		/// changes reach this control.
		/// </summary>
		public LVDomainUpDown():base()
		{
		}

		public LVDomainUpDown(LVTranslatableContent[] paramLVTranslatableContent):base()
		{
			// Parents are set before the items are added, so every nested content already points
			// at this control.
			SetParents(paramLVTranslatableContent);
			this.Items.AddRange(paramLVTranslatableContent);
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public void ActivateOnTranslate()
		{
			LVLanguage.Translate +=new EventHandler(OnTranslate);
		}

		[System.Runtime.InteropServices.ComVisible(true)]
		public void OnTranslate(object paramSender, EventArgs paramEvent)
		{
			// With no selection, the control's own Text is translated. Otherwise the selected item
			// is re-selected so its text is shown again.
			if(this.SelectedIndex == -1)
			{
				LVLanguagePropertyProvider lDUPProvider = null;
			
				if (this.TopLevelControl != null)
				{
					lDUPProvider = (LVLanguagePropertyProvider)((LVTranslateEventArgs)paramEvent).LanguagePropertyProviderHashtable[this.TopLevelControl];
				}
				else
				{
					Console.WriteLine("TRADUCTION : Le parent de " + this.Name + " est null)");
				}

				string lID = "";
				if (lDUPProvider !=null) {lID = lDUPProvider.GetTranslationID(this);}

				if (lID != "")
				{
					ResourceManager ressManager = this.GetRessManager(this);
					ResourceManager heritedRessManager = this.GetHeritedRessManager(this);

					if(ressManager != null || heritedRessManager != null)
					{
						if(ressManager != null)
						{
							this.Text = ressManager.GetString(lID);

							if(this.Text == "" && heritedRessManager != null)
							{
								this.Text = heritedRessManager.GetString(lID);
							}
						}
						else if(heritedRessManager != null)
						{
							this.Text = heritedRessManager.GetString(lID);
						}
					}
					else
					{
						this.Text = ((LVTranslateEventArgs)paramEvent).ResourceManager.GetString(lID);
						Console.WriteLine("### Aucun parent implementant ITranslatableContainer n'a été trouvé pour l'objet : " + this.Name);
					}
				}
			}
			else
			{
				// L'idée est d'appeler l'événement déclenche de la liste de ce domain up down
				// Si on est avec un Selected Index de -1, on l'affecte à 0 pour vérifier le
				// traduction du premier élément, car lorsqu'on traduit un sélectionné comme lister
				// qui se fait avec un selected index de -1, on retourne pas le premier élément
				// et on traduit pas cet élément dans le langage.
				int lSelectedIndex = this.SelectedIndex;
				// The -1 step makes the next assignment a real change of index, so the text is
				// read again from the item.
				this.SelectedIndex = -1;
				this.SelectedIndex = lSelectedIndex;
			}
		}

		protected override void Dispose( bool disposing )
		{
			// Removing a handler that was never added does nothing, so this is fine even if
			// ActivateOnTranslate was never called.
			LVLanguage.Translate -= new EventHandler(OnTranslate);
			// clean the items if needed - all items from an api are not necessarily a LVTranslatableContent
			for(int lIndex = 0; lIndex < Items.Count; lIndex++)
			{
				// Only LVTranslatableContent items are owned and disposed here; other item types
				// are left alone.
				if(Items[lIndex] is LVTranslatableContent)
				{
					((LVTranslatableContent)Items[lIndex]).Dispose();
				}
			}
			base.Dispose( disposing );
		}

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

		protected ResourceManager GetHeritedRessManager(Control c)
		{
			if (c is ITranslatableHeritedContainer)
			{
				return ((ITranslatableHeritedContainer)c).GetHeritedRessMgr();
			}
			else if (c.Parent != null)
			{
				return GetHeritedRessManager(c.Parent);
			}
			return null;
		}

		/// <summary>
		/// Every nested level gets this control as its Parent, not the content that encloses it.
		/// aContents must not be null, while null nested arrays are skipped.
		/// </summary>
		protected void SetParents(LVTranslatableContent[] aContents)
		{
			for(int lIndex = 0; lIndex < aContents.Length; lIndex++)
			{
				aContents[lIndex].Parent = this;

				if(aContents[lIndex].TranslatableContent != null && aContents[lIndex].TranslatableContent.Length > 0)
				{
					SetParents(aContents[lIndex].TranslatableContent);
				}
			}
		}
	}
}
