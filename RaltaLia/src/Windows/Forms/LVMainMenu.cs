namespace RaltaLia.Windows.Forms
{
    using RaltaLia.Localization;
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Shadowed MainMenu qui intègre les interfaces de traduction.
    /// </summary>
    [ToolboxBitmap(typeof(LVMainMenu), "Resources.LVMainMenu.bmp")]
    internal class LVMainMenu : MainMenu, ITranslatable
    {
        /// <summary>
        /// Constructeurs.
        /// </summary>
        public LVMainMenu() : base()
        {
            // Subscribes to the static event; Dispose unsubscribes.
            LVLanguage.Translate +=new EventHandler(this.OnTranslate);
        }

        /// <summary>
        /// Does not chain to base() explicitly, but the parameterless base constructor still runs.
        /// </summary>
        public LVMainMenu(MenuItem[] paramMenuItems)
        {
            this.MenuItems.AddRange(paramMenuItems);
            LVLanguage.Translate +=new EventHandler(this.OnTranslate);
        }

        /// <summary>
        /// Methode qui traduit la version textuelle de l'objet.
        /// </summary>
        /// <param name="paramSender">Objet appelant</param>
        /// <param name="paramEvent">Paramètres du message de traduction</param>
        [ComVisible(true)]
        public void OnTranslate(object paramSender, EventArgs paramEvent)
        {
            //this function is called when a language change is called from the client application
            //the current form may be completely wrong with the Invoke method.
            //So we call OnTranslate() in the thread of the current form.
            if (this.GetForm() != null && this.GetForm().InvokeRequired)
            {
                // BeginInvoke does not wait, so the new text appears on the form's thread once the
                // handler has returned.
                this.GetForm().BeginInvoke(new TranslateMenuItemsDelegate(this.TranslateMenuItems), new object[] { this.MenuItems, paramEvent });
            }
            else
            {
                // Also used when no form is found; the provider is then null, so no item is
                // translated.
                this.TranslateMenuItems(this.MenuItems, paramEvent);
            }
        }

        /// <summary>
        /// Unsubscribing first stops the static event from calling a disposed menu.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            LVLanguage.Translate -= new EventHandler(this.OnTranslate);

            base.Dispose(disposing);
        }

        /// <summary>
        /// Matches TranslateMenuItems so it can be queued with BeginInvoke.
        /// </summary>
        private delegate void TranslateMenuItemsDelegate(Menu.MenuItemCollection paramMenuItemCollection, EventArgs paramEvent);
        
        /// <summary>
        /// Walks up the parents from the form to the nearest ITranslatableContainer. A null control
        /// here throws.
        /// </summary>
        protected ResourceManager GetRessManager(Control c)
        {
            if (c is ITranslatableContainer)
                return ((ITranslatableContainer)c).GetRessMgr();
            else if (c.Parent != null)
                return GetRessManager(c.Parent);
            return null;                        
        }


        //fa1402
        protected ResourceManager GetHeritedRessManager(Control c)
        {
            //if form is inherited
            if (c is ITranslatableHeritedContainer)
                return ((ITranslatableHeritedContainer)c).GetHeritedRessMgr();
            // Only the form itself is tested, with no walk up the parents.
            return null;

        }

        /// <summary>
        /// Recursive: submenus are done first, then the parent item's own text.
        /// </summary>
        private void TranslateMenuItems(Menu.MenuItemCollection paramMenuItemCollection, EventArgs paramEvent)
        {
            // Looked up once per call, and again for each submenu level.
            LVLanguagePropertyProvider lvProperty = null;

            // Same rule as for labels: without a form there is no provider, so no item gets an ID.
            if (this.GetForm() != null)
            {
                lvProperty = (LVLanguagePropertyProvider)((LVTranslateEventArgs)paramEvent).LanguagePropertyProviderHashtable[this.GetForm()];
            }
            else
            {
                Console.WriteLine("TRADUCTION : Le parent de MenuItem est null)");
            }

            // Items whose text is "-" are separators and keep their text.
            for (int k = 0; k < paramMenuItemCollection.Count; ++k)
            {
                if (paramMenuItemCollection[k].IsParent)
                    this.TranslateMenuItems(paramMenuItemCollection[k].MenuItems, paramEvent);

                if (paramMenuItemCollection[k].Text != "-")
                {
                    //Obtain the ID of the MenuItem top translate
                    string id = "";
                    if (lvProperty != null) id = lvProperty.GetTranslationID(paramMenuItemCollection[k]);
                    //FA in text mode
                    if (id != "")
                    {
                        // Resource lookup and the text update can throw InvalidOperationException
                        // once the form's thread is gone; that item is then skipped.
                        try
                        {
                            //Obtain the Ressource Manager
                            ResourceManager ressourceManager = this.GetRessManager(this.GetForm());
                            ResourceManager ressourceManagerHerited = this.GetHeritedRessManager(this.GetForm());
                            //Get the string resource
                            //fa1190 : we need to check both parents. we should use the current files, then the inherited
                            //file if the resource is missing
                            if (ressourceManager != null || ressourceManagerHerited != null)
                            {
                                //FA1442
                                if (ressourceManager != null)
                                {
                                    // The form's own resources win; the inherited ones are used
                                    // only when this lookup gives an empty string.
                                    paramMenuItemCollection[k].Text = ressourceManager.GetString(id);
                                    if (paramMenuItemCollection[k].Text == "" && ressourceManagerHerited != null)
                                        paramMenuItemCollection[k].Text = ressourceManagerHerited.GetString(id);
                                }
                                else if (ressourceManagerHerited != null)
                                    paramMenuItemCollection[k].Text = ressourceManagerHerited.GetString(id);
                            }
                            else
                            {
                                // Fallback when no ancestor supplies resources: the manager
                                // carried by the event is used.
                                paramMenuItemCollection[k].Text = ((LVTranslateEventArgs)paramEvent).ResourceManager.GetString(id);
                                Console.WriteLine("### Aucun parent implementant ITranslatableContainer n'a été trouvé pour l'objet MenuItem");
                            }
                        }
                        catch (InvalidOperationException)
                        {
                            //This exception occurs if the thread is no longer valid.
                        }
                    }
                }
            }
        }
    }
}
