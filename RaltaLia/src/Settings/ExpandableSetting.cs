/*
 * Base class for settings kept in a SettingCollection. Each instance gets an Id, which the
 * collection uses as its key, and an event that tells the collection the instance is being
 * destroyed.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
namespace RaltaLia.Settings
{
    internal class ExpandableSetting : Setting
    {
        public ExpandableSetting()
        {
            // Each instance starts with a fresh GUID string, so newly created items have distinct
            // Ids.
            id = Guid.NewGuid().ToString();
        }
        public event EventHandler DestroyNotification;
        /// <summary>
        /// Handlers run before Dispose, while the object and its Id can still be read.
        /// </summary>
        internal void SendDestroyNotification()
        {
            if (DestroyNotification != null)
            {
                DestroyNotification.Invoke(this, new EventArgs());
            }
            Dispose();
        }
        protected string id = "";
        [Browsable(false)]
        public virtual string GeneralDisplayName
        {
            get { return ""; }
        }
        [Browsable(false)]
        public virtual string GeneralDisplayValue
        {
            get { return ""; }
        }
        [Browsable(false)]
        public virtual string GeneralCategory
        {
            get { return ""; }
        }
        [Browsable(false)]
        public virtual string GeneralDescription
        {
            get { return ""; }
        }
        /// <summary>
        /// XmlIgnore keeps Id out of XML serialization, so a deserialized instance keeps the GUID
        /// its constructor made.
        /// </summary>
        [Browsable(false), XmlIgnore]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
    }
}
