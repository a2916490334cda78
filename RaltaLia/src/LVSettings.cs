namespace RaltaLia
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Xml;

    /// <summary>
    /// Holds a collection of settings.
    /// </summary>
    internal class LVSettings
    {
        #region Data
        /// <summary>
        /// Settings are keyed by their integer Id, and the category and name lookups scan the
        /// values in order.
        /// </summary>
        private Hashtable mSettings;
        #endregion Data

        #region Events
        /// <summary>
        /// Occurs when settings have changed..
        /// </summary>
        [method: ComVisible (true)]
        public event EventHandler SettingsChanged;
        #endregion Events

        #region Properties


        /// <summary>
        /// Gets or sets the <see cref="RaltaLia.LVSetting"/> with the specified key.
        /// </summary>
        public LVSetting this[int key]
        {
            [ComVisible (true)]
            get
            {
                return (LVSetting) mSettings[key];
            }
            [ComVisible (true)]
            set
            {
                // Storing under a key directly bypasses Add, so no change handler is attached to
                // the setting.
                mSettings[key] = value;
            }
        }

        /// <summary>
        /// Gets the <see cref="RaltaLia.LVSetting"/> with the specified category and name.
        /// </summary>
        public LVSetting this[string category, string name]
        {
            [ComVisible (true)]
            get
            {
                return GetSetting(category, name);
            }
            [ComVisible (true)]
            set
            {
                // The setting found under this category and name is replaced.
                LVSetting old = GetSetting(category, name);
                if (old != null)
                    mSettings[old.Id] = value;
            }
        }

        /// <summary>
        /// Gets the settings with the specified setting category.
        /// </summary>
        public LVSetting[] this[LVSettingCategory settingCategory]
        {
            [ComVisible (true)]
            get
            {
                ArrayList settings = new ArrayList();

                // Hashtable order is not defined, so the returned array has no guaranteed order.
                foreach (LVSetting setting in mSettings.Values)
                {
                    if (setting.IsInCategory(settingCategory))
                    {
                        settings.Add(setting);
                    }
                }
                return (LVSetting[])settings.ToArray(typeof(LVSetting));
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="LVSettings"/> class.
        /// </summary>
        public LVSettings()
        {
            mSettings = new Hashtable();
        }

        /// <summary>
        /// Adds the specified setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        [ComVisible (true)]
        public void Add(LVSetting setting)
        {
            // Null and already-held instances are ignored, but another instance with an Id already
            // in use makes Hashtable.Add throw after the handler is attached.
            if (!mSettings.ContainsValue(setting) && (setting != null))
            {
                setting.SettingChanged+=new EventHandler(OnSettingChanged);
                mSettings.Add(setting.Id, setting);
            }
        }

        /// <summary>
        /// Removes the specified setting.
        /// </summary>
        /// <param name="setting">The setting.</param>
        [ComVisible (true)]
        public void Remove(LVSetting setting)
        {
            // Unhooking first stops the removed setting from raising SettingsChanged later; a null
            // setting throws here.
            setting.SettingChanged-= new EventHandler(OnSettingChanged);
            mSettings.Remove(setting.Id);
        }

        /// <summary>
        /// Gets the setting.
        /// </summary>
        /// <param name="category">The category.</param>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        protected LVSetting GetSetting(string category, string name)
        {
            // Returns the first match, or null when no setting has that category and name.
            LVSetting ret = null;

            foreach (LVSetting setting in mSettings.Values)
            {
                if (setting.Category == category && setting.Name == name)
                {
                    ret = setting;
                    break;
                }
            }
            return ret;
        }

        internal void LoadFromXml(XmlNode loadFrom)
        {
            // Each child is expected to carry type, name and value attributes, the form SaveToXml
            // writes: the name is parsed back to an enum member whose integer value is the setting
            // key.
            if (loadFrom.ChildNodes.Count > 0)
            {
                for (XmlNode node = loadFrom.FirstChild;node != null; node = node.NextSibling)
                {
                    try
                    {
                        Type type = System.Type.GetType(node.Attributes["type"].Value);
                        object key = Enum.Parse(type, node.Attributes["name"].Value);
                        this[(int) key].Parse(node.Attributes["value"].Value);
                    }
                    catch (Exception) { }
                }
            }
        }

        internal void SaveToXml(XmlDocument doc, XmlNode appendTo)
        {
            foreach (LVSetting setting in mSettings.Values)
            {
                // Only settings whose Tag holds their enum Type are saved, since that type is
                // needed to write the name and read it back.
                if (setting.Tag != null)
                {
                    Type type = (Type)setting.Tag;
                    XmlNode node = doc.CreateElement("Setting");
                    XmlAttribute typeAttribute = doc.CreateAttribute("type");
                    // Type full name plus assembly name, a form Type.GetType can resolve when
                    // loading.
                    typeAttribute.Value = type.FullName + "," + type.Assembly.GetName().Name;
                    XmlAttribute nameAttribute = doc.CreateAttribute("name");
                    nameAttribute.Value = System.Enum.GetName(type, setting.Id);
                    XmlAttribute valueAttribute = doc.CreateAttribute("value");
                    valueAttribute.Value = setting.Value.ToString();
                    node.Attributes.Append(typeAttribute);
                    node.Attributes.Append(nameAttribute);
                    node.Attributes.Append(valueAttribute);
                    appendTo.AppendChild(node);
                }
            }
        }

        /// <summary>
        /// Called when [setting changed].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected void OnSettingChanged(object sender, EventArgs args)
        {
            // Returns early when nothing is subscribed; the original sender is passed on so
            // handlers can tell which setting changed.
            if (SettingsChanged == null)
            {
                return;
            }
            SettingsChanged(sender ,args);
        }
        #endregion Methods
    }
}
