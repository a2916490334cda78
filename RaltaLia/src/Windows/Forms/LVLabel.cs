namespace RaltaLia.Windows.Forms
{
    using RaltaLia.Localization;
    using System;
    using System.Drawing;
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Windows.Forms;

    /// <summary>
    /// Shadowed Label qui intègre les interfaces de traduction.
    /// </summary>
    [ToolboxBitmap(typeof(LVLabel), "Resources.LVLabel.bmp")]
    internal class LVLabel : Label, ITranslatable
    {
        /// <summary>
        /// Constructeur
        /// </summary>
        public LVLabel() : base()
        {
            // Every instance subscribes to the static Translate event, so the label stays
            // reachable from it until Dispose unsubscribes.
            LVLanguage.Translate +=new EventHandler(this.OnTranslate);
        }

                   #region Methodes

        /// <summary>
        /// Methode qui traduit la version textuelle de l'objet.
        /// </summary>
        /// <param name="paramSender">Objet appelant</param>
        /// <param name="paramEvent">Paramètres du message de traduction</param>
        [ComVisible(true)]
        public void OnTranslate(object paramSender, EventArgs paramEvent)
        {
            LVLanguagePropertyProvider lvProperty = null;

            // The provider table is keyed by the top-level form, so a label not yet placed on a
            // form gets no ID and its text is left unchanged.
            if (this.TopLevelControl != null)
                lvProperty = (LVLanguagePropertyProvider)((LVTranslateEventArgs)paramEvent).LanguagePropertyProviderHashtable[this.TopLevelControl];
            else
                Console.WriteLine("TRADUCTION : Le parent de " + this.Name + " est null)");

            //Obtain the ID of the Item top translate
            string id = "";
            // An empty ID, whether from no provider or no entry, means the label is not
            // translated.
            if (lvProperty != null) id = lvProperty.GetTranslationID(this);
            //FA in text mode
            if (id != "")
            {
                //Obtain the Ressource Manager
                ResourceManager ressourceManager = this.GetRessManager(this);
                ResourceManager ressourceManagerHerited = this.GetHeritedRessManager(this);
                //Get the string resource
                //fa1190 : we need to check both parents. we should use the current files, then the inherited
                //file if the resource is missing
                if (ressourceManager != null || ressourceManagerHerited != null)
                {
                    //FA1442
                    if(ressourceManager != null)
                    {
                        // The form's own resources win; the inherited form's resources are tried
                        // only when this lookup gives an empty string.
                        this.Text = ressourceManager.GetString(id);
                        if(this.Text == "" && ressourceManagerHerited != null)
                            this.Text = ressourceManagerHerited.GetString(id);
                    }
                    else if (ressourceManagerHerited != null)
                        this.Text = ressourceManagerHerited.GetString(id);
                }
                else
                {
                    // Fallback when no ancestor supplies resources: the resource manager carried
                    // by the event itself is used.
                    this.Text = ((LVTranslateEventArgs)paramEvent).ResourceManager.GetString(id);
                    Console.WriteLine("### Aucun parent implementant ITranslatableContainer n'a été trouvé pour l'objet : " + this.Name);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // A new delegate over the same target and method compares equal, so this removes the
            // handler added in the constructor.
            LVLanguage.Translate -= new EventHandler(this.OnTranslate);

            base.Dispose (disposing);        
        }

        /// <summary>
        /// Walks up the parent chain to the nearest ITranslatableContainer; returns null when none
        /// is found before the root.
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
            else if (c.Parent != null)
                return GetHeritedRessManager(c.Parent);
            // Walks up the parents; null when no inherited container is found before the root.
            return null;

        }
        #endregion
    }
}
