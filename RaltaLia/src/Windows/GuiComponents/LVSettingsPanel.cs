/*
 * Hosts a PropertyGrid in a dockable panel and shows a PropertyBag built by the overridable
 * InitializePropertyGrid. The constructor builds the bag, creates the grid, attaches the bag and
 * subscribes to the LVLanguage.Translate event; Dispose unsubscribes, and each translate event
 * rebuilds the bag on the grid's thread. Subclasses fill the bag through ActivateSection, which
 * adds a settings object's specs and routes the bag's get/set requests to that object. Public
 * methods find specs or grid items by name and category to change their attributes, expand or
 * select them. Mouse wheel turns over either the panel or the grid go to converters that implement
 * IPropertyEventReceiver.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WeifenLuo.WinFormsUI.Docking;
using RaltaLia.Localization;
using RaltaLia.Windows.Forms;

namespace RaltaLia.Windows.GuiComponents {
    /// <summary>
    /// The settings panel could be integrated with the other panels by editing the constructor and
    /// the <see cref="InitializePropertyGrid"/>. 
    /// </summary>
    internal class LVSettingsPanel : DockContent {
        #region Private delegates
        /// <summary>
        /// Matches the signature of OnTranslate so the handler can re-post itself through
        /// BeginInvoke.
        /// </summary>
        private delegate void OnTranslateDelegate(object paramSender, EventArgs paramEvent);
        #endregion

        #region Private members
        /// <summary>The property grid</summary>
        protected PropertyGrid propertyGrid;
        /// <summary>
        /// Owns lvLanguagePropertyProvider1 and is disposed in Dispose when disposing is true.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Holds the translation IDs given to the grid and the panel in InitializeComponent.
        /// </summary>
        private LVLanguagePropertyProvider lvLanguagePropertyProvider1;
        #endregion

        #region public members
        #region Constructor method
        /// <summary>
        /// Constructor method
        /// </summary>
        public LVSettingsPanel() {
            // Runs before InitializeComponent, so propertyGrid is still null inside
            // InitializePropertyGrid and overrides must not use it there.
            PropertyBag bag = InitializePropertyGrid();
            InitializeComponent();
            // Both the panel and the grid feed the same wheel handler, so wheel turns reach it
            // whichever control has focus.
            this.MouseWheel += new System.Windows.Forms.MouseEventHandler(LVSettingsPanel_MouseWheel);
            propertyGrid.SelectedObject = bag;
            propertyGrid.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular);
            propertyGrid.MouseWheel += new MouseEventHandler(LVSettingsPanel_MouseWheel);
            // Paired with the removal in Dispose, which stops the static event from keeping this
            // panel alive.
            LVLanguage.Translate += new EventHandler(OnTranslate);
        }
        #endregion

        #region Public methods
        /// <summary>
        /// Refreshes the property grid.
        /// </summary>
        [ComVisible(true)]
        public void RefreshGrid() {
            LVThreadSafe.Refresh(propertyGrid);
        }


        /// <summary>Set a specific setting to the desired read only.</summary>
        /// <param name="readOnly">Read only value.</param>
        /// <param name="name">Name of the setting</param>
        /// <param name="category">Name of the category</param>
        [ComVisible(true)]
        public void SetSettingReadOnly(bool readOnly, string name, string category) {
            if (propertyGrid != null) {
                // The cast runs before the null test; a null SelectedObject casts to null without
                // error, but a non-PropertyBag object throws InvalidCastException.
                PropertyBag bag = (PropertyBag)propertyGrid.SelectedObject;
                if (propertyGrid.SelectedObject != null) {
                    // Every spec matching both name and category is updated, not just the first,
                    // and nothing happens when none matches.
                    for (int i = 0; i < bag.Properties.Count; i++) {
                        if (bag.Properties[i].Name == name && bag.Properties[i].Category == category) {
                            if (readOnly) {
                                // The new array replaces all of the spec's attributes, so a later
                                // SetSettingVisible call drops this read-only flag and this call
                                // drops any earlier visibility flag.
                                bag.Properties[i].Attributes = new Attribute[] { ReadOnlyAttribute.Yes };
                            } else {
                                bag.Properties[i].Attributes = new Attribute[] { ReadOnlyAttribute.No };
                            }
                        }
                    }
                }
            }
        }


        /// <summary>Set the visibility of a specific setting to the desired visibility.</summary>
        /// <param name="visible">Visibility value.</param>
        /// <param name="name">Name of the setting</param>
        /// <param name="category">Name of the category</param>
        [ComVisible(true)]
        public void SetSettingVisible(bool visible, string name, string category) {
            if (propertyGrid != null) {
                PropertyBag bag = (PropertyBag)propertyGrid.SelectedObject;
                if (propertyGrid.SelectedObject != null) {
                    for (int i = 0; i < bag.Properties.Count; i++) {
                        if (bag.Properties[i].Name == name && bag.Properties[i].Category == category) {
                            if (visible) {
                                // Replaces the whole attribute array, so any ReadOnlyAttribute set
                                // earlier on this spec is dropped.
                                bag.Properties[i].Attributes = new Attribute[] { BrowsableAttribute.Yes };
                            } else {
                                bag.Properties[i].Attributes = new Attribute[] { BrowsableAttribute.No };
                            }
                        }
                    }
                }
            }
        }


        /// <summary>Set a specific setting to the desired read only on a specific bag.</summary>
        /// <param name="readOnly">Read only value.</param>
        /// <param name="name">Name of the setting</param>
        /// <param name="category">Name of the category</param>
        /// <param name="bag">Bag of the setting</param>
        [ComVisible(true)]
        public void SetSettingReadOnly(bool readOnly, string name, string category, PropertyBag bag) {
            // Acts on the given bag, which need not be the grid's selected object, yet still does
            // nothing while the grid has no selected object; a null bag throws
            // NullReferenceException.
            if (propertyGrid != null) {
                if (propertyGrid.SelectedObject != null) {
                    for (int i = 0; i < bag.Properties.Count; i++) {
                        if (bag.Properties[i].Name == name && bag.Properties[i].Category == category) {
                            if (readOnly) {
                                bag.Properties[i].Attributes = new Attribute[] { ReadOnlyAttribute.Yes };
                            } else {
                                bag.Properties[i].Attributes = new Attribute[] { ReadOnlyAttribute.No };
                            }
                        }
                    }
                }
            }
        }


        /// <summary>Set the visibility of a specific setting to the desired visibility on a specific bag.</summary>
        /// <param name="visible">Visibility value.</param>
        /// <param name="name">Name of the setting</param>
        /// <param name="category">Name of the category</param>
        /// <param name="bag">Bag of the setting</param>
        [ComVisible(true)]
        public void SetSettingVisible(bool visible, string name, string category, PropertyBag bag) {
            if (propertyGrid != null) {
                if (propertyGrid.SelectedObject != null) {
                    for (int i = 0; i < bag.Properties.Count; i++) {
                        if (bag.Properties[i].Name == name && bag.Properties[i].Category == category) {
                            if (visible) {
                                bag.Properties[i].Attributes = new Attribute[] { BrowsableAttribute.Yes };
                            } else {
                                bag.Properties[i].Attributes = new Attribute[] { BrowsableAttribute.No };
                            }
                        }
                    }
                }
            }
        }


        /// <summary>Records things that should happen when the language changes</summary>
        /// <param name="paramSender">Object sending the event</param>
        /// <param name="paramEvent">Event parameters</param>
        [ComVisible(true)]
        public virtual void OnTranslate(object paramSender, EventArgs paramEvent) {
            if (propertyGrid != null) {
                // BeginInvoke queues this same method on the grid's thread and returns at once, so
                // the rebuild finishes after this call returns.
                if (propertyGrid.InvokeRequired) {
                    propertyGrid.BeginInvoke(new OnTranslateDelegate(this.OnTranslate), new object[] { paramSender, paramEvent });
                } else {
                    // Builds a new bag rather than changing the old one, so the grid shows the
                    // specs exactly as InitializePropertyGrid creates them for the new language.
                    propertyGrid.SelectedObject = InitializePropertyGrid();
                }
            }
        }


        /// <summary>Expand category.</summary>
        /// <param name="category">Name of the category</param>
        /// <param name="expand">Expand or collapse</param>
        [ComVisible(true)]
        public void ExpandCategory(string category, bool expand) {
            GridItem gridItem = propertyGrid.SelectedGridItem;
            if (propertyGrid != null && propertyGrid.SelectedObject != null) {
                // Only in categorized views are the root's children categories; in alphabetical
                // views the method does nothing.
                if (propertyGrid.PropertySort == PropertySort.Categorized || propertyGrid.PropertySort == PropertySort.CategorizedAlphabetical) {
                    // Any exception is swallowed; with no selected grid item, gridItem is null,
                    // reading its Parent throws, and the call has no effect.
                    try {
                        //Record the gridItem of the framewrok setting
                        GridItem g;
                        if (gridItem.Parent != null) {
                            g = gridItem.Parent;
                        } else {
                            g = gridItem;
                        }
                        // Climbs to the root grid item, whose GridItems are the top-level entries
                        // of the view.
                        while (g.Parent != null) {
                            g = g.Parent;
                        }
                        //Get the subitem with the correspondant label
                        foreach (GridItem it in g.GridItems) {
                            // Compares against the displayed label exactly and stops at the first
                            // match.
                            if (it.Label == category) {
                                it.Expanded = expand;
                                break;
                            }
                        }
                    } catch {
                    }
                }
            }
        }

        /// <summary>Select category.</summary>
        /// <param name="category">Name of the category</param>
        [ComVisible(true)]
        public virtual void SelectCategory(string category) {
            GridItem gridItem = propertyGrid.SelectedGridItem;
            // Unlike ExpandCategory there is no view check, so in an alphabetical view a property
            // whose label equals the given text is selected instead.
            if (propertyGrid != null && propertyGrid.SelectedObject != null) {
                try {
                    //Record the gridItem of the framewrok setting
                    GridItem g;
                    if (gridItem.Parent != null) {
                        g = gridItem.Parent;
                    } else {
                        g = gridItem;
                    }
                    while (g.Parent != null) {
                        g = g.Parent;
                    }
                    //Select the subitem with the correspondant label
                    foreach (GridItem it in g.GridItems) {
                        if (it.Label == category) {
                            propertyGrid.SelectedGridItem = it;
                            break;
                        }
                    }
                } catch {
                }
            }
        }


        #endregion

        #endregion

        #region Protected members

        #region Methods
        /// <summary>
        /// Activate a specific section of the settings.
        /// </summary>
        /// <param name="settings">Settings</param>
        /// <param name="bag">Bag</param>
        /// <param name="category">Category</param>
        protected void ActivateSection(LVCommonSettings settings, PropertyBag bag, LVSettingCategory category) {
            // One counter for the whole section, so at most 20 spaces are added across all its
            // settings, not per setting; once it reaches 20, later clashing names are added as
            // they are.
            int i = 0;
            LVSetting[] lvSetting = settings[category];
            // Each call adds handlers, so the bag raises get/set requests to every settings object
            // activated on it, and activating the same settings twice subscribes them twice.
            bag.GetValue += new PropertySpecEventHandler(settings.GetValue);
            bag.SetValue += new PropertySpecEventHandler(settings.SetValue);
            // Prepare the propertyspec for the BrowsableObject (ExpandableObjectPropertyGridConverter)
            for (int j = 0; j < lvSetting.Length; j++) {
                // Pads NameAdd with one more space per pass; the loop ends when IsSpecNameUnique
                // accepts Name or the shared counter hits 20.
                while (!IsSpecNameUnique(bag, lvSetting[j].Name) && i < 20) {
                    lvSetting[j].NameAdd = lvSetting[j].NameAdd + " ";
                    i++;
                }
                // The spec is added even if its name is still a duplicate.
                bag.Properties.Add(lvSetting[j].PropertySpec);
            }
        }


        /// <summary>The key pressed.</summary>
        /// <param name="msg">Message</param>
        /// <param name="keyData">Keys</param>
        /// <returns>bool</returns>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {

            // Key handling is fully left to the base class; this override only gives subclasses a
            // point to hook.
            return base.ProcessCmdKey(ref msg, keyData);
        }


        /// <summary>Indicate if a name is used in the settings.</summary>
        /// <param name="bag">Bag</param>
        /// <param name="name">Name</param>
        /// <returns>bool</returns>
        protected bool IsSpecNameUnique(PropertyBag bag, string name) {
            // Linear scan with exact, case-sensitive comparison over all specs in the bag,
            // whatever their category.
            for (int i = 0; i < bag.Properties.Count; i++) {
                if (bag.Properties[i].Name == name) {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Disposing</param>
        protected override void Dispose(bool disposing) {
            // A new delegate with the same target and method compares equal, so this removes the
            // handler added in the constructor; it runs even when disposing is false.
            LVLanguage.Translate -= new EventHandler(OnTranslate);
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>Initialize the property grid.</summary>
        /// <returns>Initial Property bag</returns>
        protected virtual PropertyBag InitializePropertyGrid() {
            // The base panel shows an empty grid, and the SetSetting methods without a bag
            // parameter do nothing, because SelectedObject stays null.
            return null;
        }
        #endregion

        #region Methods::MouseWheel
        /// <summary>Mouse wheel</summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">MouseEventArgs</param>
        protected virtual void LVSettingsPanel_MouseWheel(object sender, MouseEventArgs e) {
            int delta = 0;
            int x = 0;
            int y = 0;
            bool isControlKeyPressed = false;
            // The wheel is ignored when no grid item is selected.
            if (!IsDisposed && (propertyGrid.SelectedGridItem != null) && (propertyGrid.SelectedGridItem.PropertyDescriptor != null)) {
                if (propertyGrid.SelectedGridItem.PropertyDescriptor.Converter is IPropertyEventReceiver) {
                    // Truncates to whole notches of 120: a Delta of 240 gives 2, -120 gives -1,
                    // and 60 gives 0.
                    delta = (int)(e.Delta / 120.0f); // wheel click
                    // Coordinates are relative to whichever control raised the event, the panel or
                    // the grid.
                    x = e.X;
                    y = e.Y;
                    // Assumes the selected object is a PropertyBag; any other type throws
                    // InvalidCastException.
                    PropertyBag pb = (PropertyBag)propertyGrid.SelectedObject;
                    for (int i = 0; i < pb.Properties.Count; i++) {
                        // Finds the bag's spec for the selected row by category and name and skips
                        // read-only rows, so they ignore the wheel.
                        if ((propertyGrid.SelectedGridItem.PropertyDescriptor.Category == pb.Properties[i].Category) && (propertyGrid.SelectedGridItem.PropertyDescriptor.Name == pb.Properties[i].Name)
                            && !propertyGrid.SelectedGridItem.PropertyDescriptor.IsReadOnly) {
                            // True only when Control is the sole modifier; Ctrl+Shift gives false.
                            isControlKeyPressed = (ModifierKeys == Keys.Control);
                            ((IPropertyEventReceiver)propertyGrid.SelectedGridItem.PropertyDescriptor.Converter).MouseWheel(delta, x, y, propertyGrid.SelectedGridItem.PropertyDescriptor, pb.Properties[i], isControlKeyPressed);
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        #endregion

        #region Private Methods

        /// <summary>
        /// The grid fills the panel between 3-pixel top and bottom padding, and HideOnClose makes
        /// closing hide the panel rather than dispose it.
        /// </summary>
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.propertyGrid = new System.Windows.Forms.PropertyGrid();
            this.lvLanguagePropertyProvider1 = new RaltaLia.Windows.Forms.LVLanguagePropertyProvider(this.components);
            this.SuspendLayout();
            // 
            // propertyGrid
            // 
            this.propertyGrid.CommandsVisibleIfAvailable = true;
            this.propertyGrid.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGrid.LargeButtons = false;
            this.propertyGrid.LineColor = System.Drawing.SystemColors.ScrollBar;
            this.propertyGrid.Location = new System.Drawing.Point(0, 3);
            this.propertyGrid.Name = "propertyGrid";
            this.propertyGrid.Size = new System.Drawing.Size(200, 194);
            this.propertyGrid.TabIndex = 0;
            this.propertyGrid.Text = "PropertyGrid";
            this.lvLanguagePropertyProvider1.SetTranslationID(this.propertyGrid, "LKEY_67");
            this.propertyGrid.ViewBackColor = System.Drawing.SystemColors.Window;
            this.propertyGrid.ViewForeColor = System.Drawing.SystemColors.WindowText;
            // 
            // LVSettingsPanel
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(200, 200);
            this.Controls.Add(this.propertyGrid);
            this.DockPadding.Bottom = 3;
            this.DockPadding.Top = 3;
            this.HideOnClose = true;
            this.Name = "LVRtsDprModuleSettingsPanel";
            this.ShowHint = WeifenLuo.WinFormsUI.Docking.DockState.DockRight;
            this.Text = "Properties";
            this.lvLanguagePropertyProvider1.SetTranslationID(this, "LKEY_68");
            this.ResumeLayout(false);
        }
        #endregion
    }
}
