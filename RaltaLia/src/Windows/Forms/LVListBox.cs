namespace RaltaLia.Windows.Forms
{
    using RaltaLia.Localization;
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// ListBox intégrée à la gestion des langages.
    /// </summary>
    [ToolboxBitmap(typeof(LVListBox), "Resources.LVListBox.bmp")]
    internal class LVListBox : ListBox, ITranslatable
    {
        /// <summary>
        /// Constructeur
        /// </summary>
        public LVListBox() : base()
        {
        }


        /// <summary>
        /// Constructeur 2
        /// </summary>
        /// <param name="paramLVTranslatableContent">Ensemble du contenu à traduire.</param>
        public LVListBox(LVTranslatableContent[] paramLVTranslatableContent) : base()
        {
            // Parents are set before the items are added, so each content can reach this list box
            // once the list box asks it for text.
            this.SetParents(paramLVTranslatableContent);
            // The list box shows each item's ToString(), so refreshing an item re-reads its
            // translated text.
            this.Items.AddRange(paramLVTranslatableContent);
        }


        #region Methodes

        /// <summary>
        /// Activer sur l'evenement de traduction pour cette ListBox.
        /// </summary>
        [ComVisible(true)]
        public void ActivateOnTranslate()
        {
            // Unlike the other controls, this one subscribes only when asked; Dispose unsubscribes
            // either way.
            LVLanguage.Translate += new EventHandler(this.OnTranslate);
        }


        /// <summary>
        /// Methode appelée quand l'interface est traduite.
        /// </summary>
        /// <param name="paramSender"></param>
        /// <param name="paramEvent">Evenement associé.</param>
        [ComVisible(true)]
        public void OnTranslate(object paramSender, System.EventArgs paramEvent)
        {
            //On rafraichi le contenu de la liste.
            for (int i = 0; i < this.Items.Count; i++)
                this.RefreshItem(i);
        }


        /// <summary>
        /// Unsubscribing first stops the static event from keeping the control alive or calling it
        /// after disposal.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            LVLanguage.Translate -= new EventHandler(this.OnTranslate);

            // Owned contents are disposed here; non-translatable items are left untouched.
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (this.Items[i] is LVTranslatableContent)
                    ((LVTranslatableContent)this.Items[i]).Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Recursive, so every nested content also points at this control.
        /// </summary>
        protected void SetParents(LVTranslatableContent[] aContents)
        {
            for (int i = 0; i < aContents.Length; i++)
            {
                aContents[i].Parent = this;
                if (aContents[i].TranslatableContent != null && aContents[i].TranslatableContent.Length > 0)
                    this.SetParents(aContents[i].TranslatableContent);
            }
        }
        #endregion
    }
}
