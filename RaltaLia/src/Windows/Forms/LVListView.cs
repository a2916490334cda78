namespace RaltaLia.Windows.Forms
{
    using RaltaLia.Localization;
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// ListView intégrée à la gestion des langages.
    /// </summary>
    [ToolboxBitmap(typeof(LVListView), "Resources.LVListView.bmp")]
    internal class LVListView : ListView, ITranslatable
    {
        /// <summary>
        /// Constructeur.
        /// </summary>
        public LVListView() : base()
        {
            // The default constructor does not subscribe to Translate; only CreateListViewContent
            // does.
            this.ColumnClick +=new ColumnClickEventHandler(this.OnColumnClick);
        }


        /// <summary>
        /// Constructeur2
        /// </summary>
        /// <param name="paramHeader"></param>
        /// <param name="paramContent">Tableau d'items de listview.</param>
        public LVListView(LVTranslatableContent[] paramHeader, LVTranslatableContent[] paramContent) : base()
        {
            // Columns must exist before the content, because sub-items fill the columns by
            // position.
            this.CreateColumnHeader(paramHeader);
            this.CreateListViewContent(paramContent);
            this.ColumnClick +=new ColumnClickEventHandler(this.OnColumnClick);
        }


        #region Methodes

        /// <summary>
        /// Methode pour créer les headers des colonnes.
        /// </summary>
        /// <param name="paramColumnHeader">Tableau de paramètres pour les headers des colonnes.</param>
        [ComVisible(true)]
        public void CreateColumnHeader(LVTranslatableContent[] paramColumnHeader)
        {
            // Columns are appended at Columns[i], so this assumes the list starts with no columns;
            // otherwise the width is set on the wrong column.
            this.SetParents(paramColumnHeader);
            for (int i = 0; i < paramColumnHeader.Length; i++)
            {
                this.Columns.Add(new LVColumnHeader(paramColumnHeader[i]));
                // Width -2 sizes the column to fit both its header and its content.
                this.Columns[i].Width = -2;
            }
        }


        /// <summary>
        /// Methode pour créer le contenu de la listview.
        /// </summary>
        /// <param name="paramContent">Tableau d'items de listview.</param>
        [ComVisible(true)]
        public void CreateListViewContent(LVTranslatableContent[] paramContent)
        {
            // Each content gives the first column, and each mLVTranslatableContent entry gives one
            // more column in order.
            this.SetParents(paramContent);
            for (int i = 0; i < paramContent.Length; i++)
            {
                LVListViewItem lLVListViewItem = new LVListViewItem(paramContent[i]);
                //On crée les sous-items du items (les autres colonnes)
                for (int j = 0; j < paramContent[i].mLVTranslatableContent.Length; j++)
                {
                    lLVListViewItem.SubItems.Add(new LVListViewSubItem(paramContent[i].mLVTranslatableContent[j], lLVListViewItem));
                }
                this.Items.AddRange(new LVListViewItem[] { lLVListViewItem });
            }
            // Calling this twice subscribes twice, while Dispose removes only one subscription.
            LVLanguage.Translate += new EventHandler(this.OnTranslate);
        }


        /// <summary>
        /// Méthode à appeler sur l'event de Translate.
        /// </summary>
        /// <param name="paramSender"></param>
        /// <param name="paramEvent">Paramètre de l'événement.</param>
        [ComVisible(true)]
        public void OnTranslate(object paramSender, System.EventArgs paramEvent)
        {
            // The text itself is updated by the items and sub-items; this only re-fits the widths
            // to the new text length and centres the headers.
            for (int i = 0; i < this.Columns.Count; i++)
            {
                this.Columns[i].Width = -2;
                this.Columns[i].TextAlign = HorizontalAlignment.Center;
            }
        }


        /// <summary>
        /// Méthode à appeler sur le ClickOnColumn.
        /// </summary>
        /// <param name="paramSender"></param>
        /// <param name="paramEvent">Paramètre de l'événement.</param>
        private void OnColumnClick(Object paramSender, ColumnClickEventArgs paramEvent)
        {

            // Each click toggles the direction, whatever the column; clicking a new column can
            // therefore start out descending.
            if (this.Sorting == SortOrder.Ascending)
                this.Sorting = SortOrder.Descending;
            else
                this.Sorting = SortOrder.Ascending;

            // Assigning a new sorter makes the ListView sort again at once.
            this.ListViewItemSorter = new ListViewItemComparer(paramEvent.Column, this.Sorting);
        }


        /// <summary>
        /// Unsubscribe first, then release the item and sub-item handlers, so none of them stays
        /// referenced by the static event.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            LVLanguage.Translate -= new EventHandler(this.OnTranslate);

            // Item Dispose only unsubscribes, so the sub-items can still be read afterwards.
            for (int i = 0; i < this.Items.Count; i++)
            {
                if (this.Items[i] is LVListViewItem)
                {
                    ((LVListViewItem)this.Items[i]).Dispose();

                    for (int j = 0; j < ((LVListViewItem)this.Items[i]).SubItems.Count; j++)
                    {
                        if (this.Items[i] is LVListViewItem && ((LVListViewItem)this.Items[i]).SubItems[j] is LVListViewSubItem)
                        {
                            ((LVListViewSubItem)((LVListViewItem)this.Items[i]).SubItems[j]).Dispose();
                        }
                    }
                }
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Recursive, so nested contents also get this list view as their parent.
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


    /// <summary>
    /// Classe permettant de trier la liste par valeur croissante ou décroissante.
    /// </summary>
    internal class ListViewItemComparer : IComparer
    {
        #region Attributs

        /// <summary>
        /// Index into SubItems; 0 is the item's own text. A row with fewer sub-items throws.
        /// </summary>
        private System.Int32 mColumn;
        /// <summary>
        /// Only Descending reverses the order; any other value sorts ascending.
        /// </summary>
        private SortOrder mSortOrder;

        #endregion


        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="paramColumn">Numéro de la colonne à trier.</param>
        /// <param name="paramSortOrder">SortOrder associé</param>
        public ListViewItemComparer(System.Int32 paramColumn, SortOrder paramSortOrder)
        {
            this.mColumn = paramColumn;
            this.mSortOrder = paramSortOrder;
        }


        #region Methodes

        /// <summary>
        /// Méthode permettant de faire une comparaison croissante ou décroissante.
        /// </summary>
        /// <param name="paramX">Paramètre xe.</param>
        /// <param name="paramY">Paramètre ye.</param>
        /// <returns>1, 0 ou -1</returns>
        [ComVisible(true)]
        public int Compare(object paramX, object paramY)
        {
            // Overwritten at once; the -1 start never reaches the caller.
            System.Int32 lCompareResult = -1;

            // A culture-sensitive string comparison, so numbers sort as text: "10" comes before
            // "9".
            lCompareResult = String.Compare(((ListViewItem)paramX).SubItems[this.mColumn].Text, ((ListViewItem)paramY).SubItems[this.mColumn].Text);

            // Negating swaps the order, for example 1 becomes -1.
            if (this.mSortOrder == SortOrder.Descending)
                lCompareResult *= (-1);

            return lCompareResult;
        }

        #endregion
    }
}
