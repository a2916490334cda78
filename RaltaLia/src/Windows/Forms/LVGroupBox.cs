using System;
using System.Resources;
using System.Windows.Forms;
using RaltaLia.Localization;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// GroupBox that takes its text from the resources when the language changes, like LVLabel: the
	/// form's LVLanguagePropertyProvider gives its TranslationID and the nearest
	/// ITranslatableContainer, or else the application, the resources. Without an ID it keeps its text.
	/// </summary>
	internal class LVGroupBox : GroupBox, ITranslatable
	{
		public LVGroupBox()
			: base()
		{
			LVLanguage.Translate += new EventHandler(this.OnTranslate);
		}

		public void OnTranslate(object paramSender, EventArgs paramEvent)
		{
			TranslateText(this, paramEvent);
		}

		/// <summary>
		/// Gives the control the text of its TranslationID; LVTextBox translates the same way.
		/// </summary>
		internal static void TranslateText(Control aControl, EventArgs paramEvent)
		{
			LVLanguagePropertyProvider lProvider = null;
			if (aControl.TopLevelControl != null)
				lProvider = (LVLanguagePropertyProvider)((LVTranslateEventArgs)paramEvent).LanguagePropertyProviderHashtable[aControl.TopLevelControl];
			string lId = lProvider != null ? lProvider.GetTranslationID(aControl) : "";
			if (lId == "")
				return;

			ResourceManager lResourceManager = ((LVTranslateEventArgs)paramEvent).ResourceManager;
			for (Control c = aControl; c != null; c = c.Parent)
			{
				if (c is ITranslatableContainer)
				{
					lResourceManager = ((ITranslatableContainer)c).GetRessMgr();
					break;
				}
			}
			aControl.Text = lResourceManager.GetString(lId);
		}

		protected override void Dispose(bool disposing)
		{
			LVLanguage.Translate -= new EventHandler(this.OnTranslate);
			base.Dispose(disposing);
		}
	}
}
