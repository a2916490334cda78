namespace RaltaLia.Windows.Forms
{
    using System;
    using System.Drawing;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Shadowed MainMenu qui fournit des events supplémentaires de la classe MenuItem.
    /// </summary>
    [ToolboxBitmap(typeof(LVModuleMenu), "Resources.LVModuleMenu.bmp")]
    internal class LVModuleMenu : LVMainMenu
    {
        #region Events

        /// <summary>
        /// Event déclenché quand le menu est sur le point d'apparaître (clique avec la souris ou select d'item).
        /// </summary>
        [method: ComVisible(true)]
        public event EventHandler ItemPopup;

        /// <summary>
        /// Event déclenché quand un item est cliqué.
        /// </summary>
        [method: ComVisible(true)]
        public event EventHandler ItemClick;

        /// <summary>
        /// Event déclenché quand on scroll sur un item (highlighted).
        /// </summary>
        [method: ComVisible(true)]
        public event EventHandler ItemSelect;

        /// <summary>
        /// Event déclenché quand la taille d'un item du menu est mesurée.
        /// </summary>
        [method: ComVisible(true)]
        public event EventHandler ItemMesure;

        /// <summary>
        /// Event déclenché quand un item du menu est dessiné.
        /// </summary>
        [method: ComVisible(true)]
        public event EventHandler ItemDraw;

        /// <summary>
        /// Event déclenché quand on dispose un item du menu.
        /// </summary>
        [method: ComVisible(true)]
        public event EventHandler ItemDispose;

        #endregion

        /// <summary>
        /// Must be set before any item event fires: every handler calls GetId on it without a null
        /// check.
        /// </summary>
        protected LVIdPropertyProvider mIdProvider;

        #region Methodes

        /// <summary>
        /// Constructeur.
        /// </summary>
        public LVModuleMenu() : base()
        {
            // Subscription to Translate happens in the base constructor.
            return;
        }


        /// <summary>
        /// Obtenir l'idProvider.
        /// </summary>
        [ComVisible(true)]
        public LVIdPropertyProvider IdProvider
        {
            // Read by every item event handler to resolve the ID of the sender.
            [ComVisible(true)]
            get
            {
                return this.mIdProvider;
            }
            // Set this before calling EnableItemEvents or showing the menu.
            [ComVisible(true)]
            set
            {
                this.mIdProvider = value;
            }
        }


        /// <summary>
        /// Activer les events.
        /// </summary>
        [ComVisible(true)]
        public void EnableItemEvents()
        {
            // Items added after this call get no handlers; calling it twice doubles every event.
            this.ConnectToEvents(this.MenuItems);
        }


        /// <summary>
        /// Connection aux event de la classe MenuItem pour l'ensemble de la liste.
        /// </summary>
        /// <param name="aItems">Liste des items</param>
        protected void ConnectToEvents(Menu.MenuItemCollection aItems)
        {
            // Submenus are connected first, then the parent item itself, so both levels raise
            // events.
            for (int i = 0; i < aItems.Count; i++)
            {
                if (aItems[i].IsParent)
                    this.ConnectToEvents(aItems[i].MenuItems);
                    
                // Handlers are never removed; they go away with the items.
                aItems[i].Click +=new EventHandler(this.OnItemClick);
                aItems[i].Disposed +=new EventHandler(this.OnItemDisposed);
                aItems[i].DrawItem +=new DrawItemEventHandler(this.OnItemDrawItem);
                aItems[i].MeasureItem +=new MeasureItemEventHandler(this.OnItemMeasureItem);
                aItems[i].Popup +=new EventHandler(this.OnItemPopup);
                aItems[i].Select +=new EventHandler(this.OnItemSelect);
            }
        }


        /// <summary>
        /// Méthode appelée sur le click d'un item.
        /// </summary>
        /// <param name="sender">Item</param>
        /// <param name="e">Paramètres associés à l'événement.</param>
        protected void OnItemClick(Object sender, EventArgs e)
        {
            // Raise the event if someone is registered for it.
            if (this.ItemClick != null)
                this.ItemClick(this, new LVModuleMenuEventArgs(this.mIdProvider.GetId((MenuItem) sender), (MenuItem) sender));
        }


        /// <summary>
        /// Méthode appelée sur le dispose d'un item.
        /// </summary>
        /// <param name="sender">Item</param>
        /// <param name="e">Paramètres associés à l'événement.</param>
        protected void OnItemDisposed(Object sender, EventArgs e)
        {
            // Raised once per item during disposal; mIdProvider must still be set then.
            if (this.ItemDispose != null)
                this.ItemDispose(this, new LVModuleMenuEventArgs(this.mIdProvider.GetId((MenuItem) sender), (MenuItem) sender));
        }


        /// <summary>
        /// Méthode appelée sur le DrawItem d'un item.
        /// </summary>
        /// <param name="sender">Item</param>
        /// <param name="e">Paramètres associés à l'événement.</param>
        protected void OnItemDrawItem(Object sender, DrawItemEventArgs e)
        {
            // DrawItem is raised only for owner-drawn items.
            if (this.ItemDraw != null)
                this.ItemDraw(this, new LVModuleMenuDrawEventArgs(this.mIdProvider.GetId((MenuItem) sender), (MenuItem) sender, e));
        }


        /// <summary>
        /// Méthode appelée sur le mesure d'un item.
        /// </summary>
        /// <param name="sender">Item</param>
        /// <param name="e">Paramètres associés à l'événement.</param>
        protected void OnItemMeasureItem(Object sender, MeasureItemEventArgs e)
        {
            // Without a subscriber the measure event is left unchanged, so the default size stays.
            if (this.ItemMesure != null)
            {
                // Built from the original measure arguments so a handler can start from the
                // default size.
                LVModuleMenuMesureEventArgs lparams = new LVModuleMenuMesureEventArgs(this.mIdProvider.GetId((MenuItem) sender), (MenuItem) sender, e);
                // Runs synchronously, so the size set by the handler is available just below.
                this.ItemMesure(this, lparams);
                // Copies the handler's size back into the Windows Forms arguments; this is what
                // changes the item size.
                e.ItemHeight = lparams.ItemHeight;
                e.ItemWidth = lparams.ItemWidth;
            }
        }


        /// <summary>
        /// Méthode appelée sur le popup d'un item.
        /// </summary>
        /// <param name="sender">Item</param>
        /// <param name="e">Paramètres associés à l'événement.</param>
        protected void OnItemPopup(Object sender, EventArgs e)
        {
            // Popup fires only for items that have sub-items.
            if (this.ItemPopup != null)
                this.ItemPopup(this, new LVModuleMenuEventArgs(this.mIdProvider.GetId((MenuItem) sender), (MenuItem) sender));
        }


        /// <summary>
        /// Méthode appelée sur le select d'un item.
        /// </summary>
        /// <param name="sender">Item</param>
        /// <param name="e">Paramètres associés à l'événement.</param>
        protected void OnItemSelect(Object sender, EventArgs e)
        {
            // Raised while the item is highlighted, not when it is clicked.
            if (this.ItemSelect != null)
                this.ItemSelect(this, new LVModuleMenuEventArgs(this.mIdProvider.GetId((MenuItem) sender), (MenuItem) sender));
        }

        #endregion
    }
}
