using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;

namespace RaltaLia.Settings
{
    /// <summary>
    /// Base of the settings objects. A property grid sees its properties as SettingModifier
    /// descriptors built from the Settings attributes; SaveXml and LoadXml keep them in an XML file
    /// with one element per property, readable and editable by hand.
    /// </summary>
    internal class Setting : ISetting, ICustomTypeDescriptor, IDisposable
    {
        private ISetting mySettingParent;
        private PropertyDescriptorCollection modifiers;

        public event EventHandler RefreshNotification;
        public event EventHandler DeepRefreshNotification;

        public ISetting GetMySettingParent()
        {
            return mySettingParent;
        }

        public void SetMySettingParent(ISetting parent)
        {
            mySettingParent = parent;
        }

        /// <summary>
        /// The settings and collections held in this object's properties.
        /// </summary>
        private ArrayList Children()
        {
            ArrayList children = new ArrayList();
            foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(this, true))
            {
                object value = pd.GetValue(this);
                if (value is ISetting)
                    children.Add(value);
            }
            return children;
        }

        /// <summary>
        /// Makes this object the parent of the settings it holds, down the whole tree.
        /// </summary>
        public void PropagateSettingParent()
        {
            foreach (ISetting child in Children())
            {
                child.SetMySettingParent(this);
                if (child is Setting)
                    ((Setting)child).PropagateSettingParent();
                else if (child is ISettingCollection)
                    ((ISettingCollection)child).PropagateSettingParent();
            }
        }

        /// <summary>
        /// The descriptors read their texts in the current language, so a refresh redraws them
        /// translated.
        /// </summary>
        public virtual void Translate()
        {
            foreach (ISetting child in Children())
            {
                child.Translate();
            }
            SendRefreshNotification();
        }

        public void SendRefreshNotification()
        {
            if (RefreshNotification != null)
            {
                RefreshNotification(this, new EventArgs());
            }
        }

        public void SendDeepRefreshNotification()
        {
            if (DeepRefreshNotification != null)
            {
                DeepRefreshNotification(this, new EventArgs());
            }
        }

        /// <summary>
        /// The descriptor of the property named id, or null.
        /// </summary>
        public PropertyDescriptor GetModifier(string id)
        {
            return GetProperties()[id];
        }

        /// <summary>
        /// Drops the listeners.
        /// </summary>
        public virtual void Dispose()
        {
            RefreshNotification = null;
            DeepRefreshNotification = null;
        }

        #region XML

        /// <summary>
        /// Writes the public read-write properties of setting (not those marked XmlIgnore) as
        /// elements named after them; settings and lists held are written inside their element.
        /// </summary>
        public static void SaveXml(string path, object setting)
        {
            XmlDocument doc = new XmlDocument();
            doc.AppendChild(WriteElement(doc, setting.GetType().Name, setting));
            doc.Save(path);
        }

        /// <summary>
        /// A new object of the type with the values of the file; null when the file is missing,
        /// locked or not valid.
        /// </summary>
        public static object LoadXml(string path, Type type)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                return ReadElement(doc.DocumentElement, type, null);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static PropertyInfo[] StoredProperties(Type type)
        {
            ArrayList stored = new ArrayList();
            foreach (PropertyInfo p in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (p.CanRead && (p.CanWrite || typeof(IList).IsAssignableFrom(p.PropertyType))
                    && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(XmlIgnoreAttribute), true))
                    stored.Add(p);
            }
            return (PropertyInfo[])stored.ToArray(typeof(PropertyInfo));
        }

        private static XmlElement WriteElement(XmlDocument doc, string name, object value)
        {
            XmlElement element = doc.CreateElement(name);
            if (value is IList)
            {
                foreach (object item in (IList)value)
                    element.AppendChild(WriteElement(doc, item.GetType().Name, item));
            }
            else if (value is Setting)
            {
                foreach (PropertyInfo p in StoredProperties(value.GetType()))
                {
                    object v = p.GetValue(value, null);
                    if (v != null)
                        element.AppendChild(WriteElement(doc, p.Name, v));
                }
            }
            else
                element.InnerText = TypeDescriptor.GetConverter(value).ConvertToInvariantString(value);
            return element;
        }

        /// <summary>
        /// Fills value (a new object of type when null) from element. List items are read as the
        /// list's item type.
        /// </summary>
        private static object ReadElement(XmlElement element, Type type, object value)
        {
            if (!typeof(IList).IsAssignableFrom(type) && !typeof(Setting).IsAssignableFrom(type))
                return TypeDescriptor.GetConverter(type).ConvertFromInvariantString(element.InnerText);
            if (value == null)
                value = Activator.CreateInstance(type, true);
            if (value is IList)
            {
                Type itemType = type.IsGenericType ? type.GetGenericArguments()[0] : typeof(string);
                ((IList)value).Clear();
                foreach (XmlNode node in element.ChildNodes)
                {
                    if (node is XmlElement)
                        ((IList)value).Add(ReadElement((XmlElement)node, itemType, null));
                }
            }
            else
            {
                foreach (PropertyInfo p in StoredProperties(type))
                {
                    XmlElement e = element[p.Name];
                    if (e == null)
                        continue;
                    object v = ReadElement(e, p.PropertyType, p.GetValue(value, null));
                    if (p.CanWrite)
                        p.SetValue(value, v, null);
                }
            }
            return value;
        }

        #endregion

        #region ICustomTypeDescriptor Members

        public string GetClassName()
        {
            return TypeDescriptor.GetClassName(this, true);
        }

        public AttributeCollection GetAttributes()
        {
            return TypeDescriptor.GetAttributes(this, true);
        }

        public string GetComponentName()
        {
            return TypeDescriptor.GetComponentName(this, true);
        }

        public TypeConverter GetConverter()
        {
            return TypeDescriptor.GetConverter(this, true);
        }

        public EventDescriptor GetDefaultEvent()
        {
            return TypeDescriptor.GetDefaultEvent(this, true);
        }

        public PropertyDescriptor GetDefaultProperty()
        {
            return null;
        }

        public object GetEditor(Type editorBaseType)
        {
            return TypeDescriptor.GetEditor(this, editorBaseType, true);
        }

        public EventDescriptorCollection GetEvents(Attribute[] attributes)
        {
            return TypeDescriptor.GetEvents(this, attributes, true);
        }

        public EventDescriptorCollection GetEvents()
        {
            return TypeDescriptor.GetEvents(this, true);
        }

        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// The descriptors of the properties matching the attributes asked for (the grid asks for
        /// the browsable ones).
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            ArrayList list = new ArrayList();
            foreach (PropertyDescriptor pd in GetProperties())
            {
                if (attributes == null || pd.Attributes.Contains(attributes))
                    list.Add(pd);
            }
            return new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
        }

        /// <summary>
        /// One SettingModifier per public property, made once.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            if (modifiers == null)
            {
                ArrayList list = new ArrayList();
                foreach (PropertyDescriptor pd in TypeDescriptor.GetProperties(this, true))
                {
                    list.Add(new SettingModifier(this, pd));
                }
                modifiers = new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
            }
            return modifiers;
        }

        #endregion
    }
}
