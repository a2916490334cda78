using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using RaltaLia.Localization;
using System;
using System.Resources;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    /// <summary>
    /// A RadioButton typically found on industrial equipment.
    /// </summary>
    [ToolboxBitmap(typeof(LVRadioButton), "Resources.LVRadioButton.bmp")]
    internal class LVRadioButton : RadioButton, ITranslatable
    {
        #region LVRadioButton members
        /// <summary>
        /// Default constructor
        /// </summary>
        public LVRadioButton()
        {
            // The static Translate event keeps this button referenced until Dispose unsubscribes
            // it.
            LVLanguage.Translate += new System.EventHandler(OnTranslate);
        }
        #endregion

        #region LVLanguage related functionalities
        /// <summary>
        /// This method will be called whenever an event containing an instance of type
        /// LVTranslateEventArgs is captured by the current instance of this class.
        /// </summary>
        [ComVisible(true)]
        public void OnTranslate(object paramSender, EventArgs paramEvent)
        {
            // Translation uses an id from the provider that is registered for the top-level
            // control.
            LVLanguagePropertyProvider oProvider = null;
            String oSTR = "";

            // update labels
            if (this.TopLevelControl != null) oProvider = (LVLanguagePropertyProvider)(((LVTranslateEventArgs)paramEvent).LanguagePropertyProviderHashtable[TopLevelControl]);
            else Console.WriteLine("TRADUCTION : Le parent de " + this.Name + " est null)");
            // Without a provider or an id the text is left unchanged.
            if (oProvider != null) oSTR = oProvider.GetTranslationID(this);
            if (oSTR != "")
            {
                ResourceManager oRessManager = GetRessManager(this);
                ResourceManager oHeritedRessManager = GetHeritedRessManager(this);
                // The nearest container's resources take priority; the inherited manager is used
                // only if that lookup gives an empty string.
                if ((oRessManager != null) || (oHeritedRessManager != null))
                {
                    if (oRessManager != null)
                    {
                        this.Text = oRessManager.GetString(oSTR);
                        if ((this.Text == "") && (oHeritedRessManager != null)) this.Text = oHeritedRessManager.GetString(oSTR);
                    }
                    else if (oHeritedRessManager != null) this.Text = oHeritedRessManager.GetString(oSTR);
                }
                else
                {
                    // With no container, the manager carried by the event is used.
                    this.Text = ((LVTranslateEventArgs)paramEvent).ResourceManager.GetString(oSTR);
                    Console.WriteLine("### Aucun parent implementant ITranslatableContainer n'a été trouvé pour l'objet : " + Name);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // A new delegate for the same method and instance removes the earlier subscription.
            LVLanguage.Translate -= new System.EventHandler(OnTranslate);
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Memoize the ResourceManager stored by itself or by its nearest container.
        /// If no container (parent) are found so return null.
        /// </summary>
        protected ResourceManager GetRessManager(Control c)
        {
            // Walks up the parents until a translatable container is found; the top with none
            // gives null.
            if (c is ITranslatableContainer) return ((ITranslatableContainer)c).GetRessMgr();
            else if (c.Parent != null) return GetRessManager(c.Parent);
            return null;
        }

        /// <summary> 
        /// Returns the inherited ResourceManager stored by the control or its nearest parent.
        /// If none provides one, return null.
        /// </summary>
        protected ResourceManager GetHeritedRessManager(Control c)
        {
            if (c is ITranslatableHeritedContainer) return ((ITranslatableHeritedContainer)c).GetHeritedRessMgr();
            if (c.Parent != null) return GetHeritedRessManager(c.Parent);
            return null;
        }
        #endregion
    }
}
