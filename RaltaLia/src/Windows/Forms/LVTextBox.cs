using System;
using System.Windows.Forms;
using RaltaLia.Localization;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// TextBox that takes its text from the resources when the language changes, like LVLabel: the
	/// form's LVLanguagePropertyProvider gives its TranslationID and the nearest
	/// ITranslatableContainer, or else the application, the resources. Without an ID it keeps its text.
	/// </summary>
	internal class LVTextBox : TextBox, ITranslatable
	{
		public LVTextBox()
			: base()
		{
			LVLanguage.Translate += new EventHandler(this.OnTranslate);
		}

		public void OnTranslate(object paramSender, EventArgs paramEvent)
		{
			LVGroupBox.TranslateText(this, paramEvent);
		}

		protected override void Dispose(bool disposing)
		{
			LVLanguage.Translate -= new EventHandler(this.OnTranslate);
			base.Dispose(disposing);
		}
	}
}
