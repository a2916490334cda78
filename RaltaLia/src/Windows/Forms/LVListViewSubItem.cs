namespace RaltaLia.Windows.Forms
{
    using RaltaLia.Localization;
    using System;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Classe héritant du ListViewSubItem pour l'intégrer à la gestion des langages.
    /// </summary>
    internal class LVListViewSubItem : ListViewItem.ListViewSubItem, ITranslatable
    {
        #region Constructeurs

        /// <summary>
        /// Constructeur
        /// </summary>
        public LVListViewSubItem(LVTranslatableContent paramLVTranslatableContent, ListViewItem paramParent) : base(paramParent, paramLVTranslatableContent.mId)
        {
            // The base starts with mId as its text until the first translation replaces it.
            this.mLVTranslatableContent = paramLVTranslatableContent;
            // Subscribing to the static event keeps this sub-item alive until Dispose is called.
            LVLanguage.Translate += new EventHandler(this.OnTranslate);
        }
        #endregion


        #region Methodes

        /// <summary>
        /// RAZ des vars avant suppression.
        /// </summary>
        [ComVisible(true)]
        public void Dispose()
        {
            // Must be called by the owner; LVListView.Dispose does so.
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
