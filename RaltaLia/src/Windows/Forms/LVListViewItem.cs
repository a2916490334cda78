namespace RaltaLia.Windows.Forms
{
    using RaltaLia.Localization;
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Classe héritant du listviewItem pour l'intégrer à la gestion des langages.
    /// </summary>
    internal class LVListViewItem : ListViewItem, ITranslatable
    {
        /// <summary>
        /// Constructeur
        /// </summary>
        public LVListViewItem(LVTranslatableContent paramLVTranslatableContent) : base()
        {
            // The content supplies the text at each translation; the base text stays empty until
            // the first Translate event.
            this.mLVTranslatableContent = paramLVTranslatableContent;
            // Subscribing to the static event keeps this item alive until Dispose is called.
            LVLanguage.Translate += new EventHandler(this.OnTranslate);
        }


        #region Methodes

        /// <summary>
        /// Not IDisposable; the owning list view must call it, or the handler stays registered.
        /// </summary>
        [ComVisible(true)]
        public void Dispose()
        {
            LVLanguage.Translate -= new EventHandler(this.OnTranslate);
        }


        /// <summary>
        /// Méthode à appeler sur l'event de Translate.
        /// </summary>
        /// <param name="paramSender"></param>
        /// <param name="paramEvent">Paramètre de l'événement.</param>
        [ComVisible(true)]
        public void OnTranslate(object paramSender, System.EventArgs paramEvent)
        {
            // Text is re-read from the content each time the language changes.
            Text = mLVTranslatableContent.ToString();
        }


        #endregion


        #region Attributs

        private LVTranslatableContent mLVTranslatableContent;

        #endregion
    }
}
