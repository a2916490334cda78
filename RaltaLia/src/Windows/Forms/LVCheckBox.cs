/*
 * Translates a check box's label the same way LVButton does. The provider registered for the
 * top-level control supplies a translation ID. That ID is resolved through the nearest
 * ITranslatableContainer, then the nearest ITranslatableHeritedContainer if that left Text empty,
 * then the event's own resource manager. Dispose undoes the subscription made in the constructor.
 */
using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using RaltaLia.Localization;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	#region LVCheckBox Class
	/// <summary>
	/// Summary description for LVCheckBox.
	/// </summary>
	[ToolboxBitmap(typeof(LVCheckBox), "Resources.LVCheckBox.bmp")]
	internal class LVCheckBox : CheckBox, ITranslatable
	{
		#region Constructors
		public LVCheckBox()
			: base()
		{
			LVLanguage.Translate +=new EventHandler(this.OnTranslate);
		}
		#endregion

		#region Overrided Methods
		[ComVisible(true)]
		public void OnTranslate(object paramSender, EventArgs paramEvent)
		{
			// Stays null when there is no top-level control or the form is not a key of the
			// hashtable; the label is then left as is.
			LVLanguagePropertyProvider lLVLanguagePropertyProvider = null;
			if(this.TopLevelControl != null)
				lLVLanguagePropertyProvider = (LVLanguagePropertyProvider)((LVTranslateEventArgs)paramEvent).LanguagePropertyProviderHashtable[this.TopLevelControl];
			else
				System.Console.WriteLine("TRADUCTION : Le parent de " +this.Name + " est null)" );
			
			// An empty ID means no translation, so the label keeps its current text.
			string lCheckBoxLabelTranslationID = "";
			if(lLVLanguagePropertyProvider != null)
				lCheckBoxLabelTranslationID = lLVLanguagePropertyProvider.GetTranslationID(this);

			if(lCheckBoxLabelTranslationID != "")
			{
				ResourceManager lResourceManager = GetRessManager(this);
				ResourceManager lHeritedResourceManager = GetHeritedRessManager(this);
				if(lResourceManager != null || lHeritedResourceManager != null)
				{
					if (lResourceManager != null)
					{
						this.Text = lResourceManager.GetString(lCheckBoxLabelTranslationID);
						if (this.Text == "" && lHeritedResourceManager != null)
							this.Text = lHeritedResourceManager.GetString(lCheckBoxLabelTranslationID);
					}
					else
					{
						if (lHeritedResourceManager != null)
							this.Text = lHeritedResourceManager.GetString(lCheckBoxLabelTranslationID);
					}
				}
				else
				{
					this.Text = ((LVTranslateEventArgs)paramEvent).ResourceManager.GetString(lCheckBoxLabelTranslationID);
					System.Console.WriteLine("### Aucun parent implementant ITranslatableContainer n'a été trouvé pour l'objet : " +this.Name );
				}
			}
		}

		protected override void Dispose(bool disposing)
		{
			// Removing the handler stops translation events from reaching a disposed check box.
			LVLanguage.Translate -= new EventHandler(OnTranslate);
			base.Dispose (disposing);
		}

		/// <summary>
		/// Example: for a check box in a group box on a container form, three calls climb to the
		/// form and return its manager; returns null when no ancestor qualifies.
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
		/// Checks the control passed in, then its parents.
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
