/*
 * Holds a typed list of settings and shows each one to a property grid as its own property.
 * Inserting an item through the CollectionBase hooks sets the item's parent, creates a
 * SettingCollectionModifier keyed by the item's Id, and subscribes to the item's refresh,
 * deep-refresh and destroy events. Removal, replacement, clearing and an item's own destroy
 * notification undo that and dispose the modifier. The ICustomTypeDescriptor members expose the
 * browsable modifiers as the collection's properties. Item events are forwarded to the
 * collection's own events, and the Refresh flag suppresses deep refreshes and the refresh sent to
 * newly inserted items.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Collections;

namespace RaltaLia.Settings
{
    /// <summary>
    /// Carries the Id and list position of an inserted item for ElementInsertComplete.
    /// </summary>
    internal class OnInsertEventArgs : EventArgs
    {
        public OnInsertEventArgs(string id, int index)
        {
            this.id = id;
            this.index = index;
        }

        private string id;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        private int index;
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
    }
    
    /// <summary>
    /// Carries an item's Id for RemoveElement.
    /// </summary>
    internal class OnRemoveEventArgs : EventArgs
    {
        public OnRemoveEventArgs(string id)
        {
            this.id = id;
        }

        private string id;
        public string Id
        {
            get { return id; }
            set { id = value; }
        }
    }

    internal class SettingCollection<T> : CollectionBase, ISettingCollection, ICustomTypeDescriptor, ISetting where T : ExpandableSetting
    {
        /// <summary>
        /// Maps each item's Id to the descriptor that represents it; an item missing from this
        /// table does not appear among the properties.
        /// </summary>
        private Dictionary<string, SettingCollectionModifier<T>> settingTable = new Dictionary<string, SettingCollectionModifier<T>>();

        private ISetting mySettingParent;
        
        public SettingCollection()
        {

        }

        //The parent setting is use to find item from collection.
        public ISetting GetMySettingParent()
        {
            return mySettingParent;
        }

        public void SetMySettingParent(ISetting parent)
        {
            mySettingParent = parent;
        }

        #region User Implementation

        //Collection Method

        public void Add(T setting)
        {
            this.List.Add(setting);
        }

        public void Insert(int index, T setting)
        {
            try
            {
                // An index outside 0..Count makes CollectionBase throw; the exception is swallowed
                // and nothing is inserted.
                this.List.Insert(index, setting);
            }
            catch (Exception)
            {
                
            }
        }

        /// <summary>
        /// Removes only the first item with the Id and reports whether one was found; List.RemoveAt
        /// runs OnRemoveComplete, which releases that item's modifier.
        /// </summary>
        public bool RemoveWithID(string id)
        {
            for (int i = 0; i < this.List.Count; i++)
            {
                if (((T)this.List[i]).Id == id)
                {
                    this.List.RemoveAt(i);
                    return true;
                }
            }
            return false;
        }

        public bool Remove(T setting)
        {
            return RemoveWithID(setting.Id);
        }

        /// <summary>
        /// The cast throws if the setting is not a T.
        /// </summary>
        public void Add(ExpandableSetting setting)
        {
            Add((T) setting);
        }

        public bool Remove(ExpandableSetting setting)
        {
            return RemoveWithID(setting.Id);
        }

        public void PropagateSettingParent()
        {
            foreach (Setting item in this.List)
            {
                item.PropagateSettingParent();
            }
        }
        

        //Collection Listener

        private bool refresh = true;

        /// <summary>
        /// CollectionBase calls this before it empties the list, so the items are still present to
        /// be unsubscribed and have their modifiers released.
        /// </summary>
        protected override void OnClear()
        {
            if (ClearingAllElements != null)
            {
                ClearingAllElements(this, new EventArgs());
            }
            for (int i = 0; i < this.List.Count; i++)
            {
                if (this.List[i] is T || (typeof(T).IsAssignableFrom(this.List[i].GetType())))
                {
                    T tempListI = (T)this.List[i];
                    string t = tempListI.Id;
                    tempListI.RefreshNotification -= new EventHandler(ItemSetting_RefreshNotification);
                    tempListI.DestroyNotification -= new EventHandler(ItemSetting_DestroyNotification);
                    tempListI.DeepRefreshNotification -= new EventHandler(ItemSetting_DeepRefreshNotification);
                    if (this.settingTable.ContainsKey(t))
                    {
                        this.settingTable[t].Dispose();
                        this.settingTable.Remove(t);
                    }
                    
                }
            }
            base.OnClear();
            SendDeepRefreshNotification();
        }

        /// <summary>
        /// An item whose Id is already in settingTable gets no new modifier and no handlers of its
        /// own.
        /// </summary>
        protected override void OnInsertComplete(int index, object value)
        {
            if (value is T || (typeof(T).IsAssignableFrom(value.GetType())))
            {
                T tempValue = (T)value;
                tempValue.SetMySettingParent(this);
                if (!this.settingTable.ContainsKey(tempValue.Id))
                {
                    this.settingTable.Add(tempValue.Id, new SettingCollectionModifier<T>(this, index, tempValue.Id));
                    tempValue.RefreshNotification += new EventHandler(ItemSetting_RefreshNotification);
                    tempValue.DestroyNotification += new EventHandler(ItemSetting_DestroyNotification);
                    tempValue.DeepRefreshNotification += new EventHandler(ItemSetting_DeepRefreshNotification);
                    // With Refresh off, the new item is not asked to refresh, and the
                    // SendDeepRefreshNotification call below does nothing either.
                    if (refresh)
                    {
                        tempValue.SendRefreshNotification();
                    }
                }
            }
            base.OnInsertComplete(index, value);
            SendDeepRefreshNotification();
            // ElementInsertComplete is raised last, after the deep refresh, with the item's Id and
            // position.
            if (value is T || (typeof(T).IsAssignableFrom(value.GetType())))
            {
                if (ElementInsertComplete != null)
                {
                    ElementInsertComplete(this, new OnInsertEventArgs(((T)value).Id, index));
                }
            }
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            if (value is T || (typeof(T).IsAssignableFrom(value.GetType())))
            {
                T tempValue = (T)value;
                string t = tempValue.Id;
                tempValue.RefreshNotification -= new EventHandler(ItemSetting_RefreshNotification);
                tempValue.DestroyNotification -= new EventHandler(ItemSetting_DestroyNotification);
                tempValue.DeepRefreshNotification -= new EventHandler(ItemSetting_DeepRefreshNotification);
                if (this.settingTable.ContainsKey(t))
                {
                    this.settingTable[t].Dispose();
                    this.settingTable.Remove(t);
                }
                
            }
            base.OnRemoveComplete(index, value);
            SendDeepRefreshNotification();
        }

        /// <summary>
        /// A replacement is handled as removing the old item and then inserting the new one at the
        /// same index, so with Refresh on it raises two deep refreshes.
        /// </summary>
        protected override void OnSetComplete(int index, object oldValue, object newValue)
        {
            OnRemoveComplete(index, oldValue);
            OnInsertComplete(index, newValue);
            base.OnSetComplete(index, oldValue, newValue);
        }

        /// <summary>
        /// Raises RemoveElement with the given item's Id; nothing is removed from the list here.
        /// </summary>
        public void OnRemoveElement(object value)
        {
            if (value is T || (typeof(T).IsAssignableFrom(value.GetType())))
            {
                if (RemoveElement != null)
                {
                    RemoveElement(this, new OnRemoveEventArgs(((T)value).Id));
                }
            }
        }

        //Indexer
 
        public T this[int index]
        {
            // Positions outside the list give null instead of throwing, and the setter ignores
            // them; an in-range set runs OnSetComplete.
            get
            {
                if (index >= 0 && index < this.List.Count)
                {
                    return (T)this.List[index];
                }
                return null;
            }
            set
            {
                if (index >= 0 && index < this.List.Count)
                {
                    this.List[index] = value;
                }
            }
        }

        /// <summary>
        /// The string is read as a position, not an Id: "2" gives the modifier of the third item.
        /// Non-numeric text, a negative number and a position past the end all give null.
        /// </summary>
        public SettingCollectionModifier<T> this[string index]
        {
            get
            {
                int s = 0;
                try
                {
                    s = Convert.ToInt32(index);
                    if(s < this.Count)
                    {
                        if(this.settingTable.ContainsKey(this[s].Id))
                        {
                            return this.settingTable[this[s].Id];
                        }
                    }
                }
                catch{}
                return null;
            }
        }

        public bool Refresh
        {
            get { return refresh; }
            set { refresh = value; }
        }

        /// <summary>
        /// id is handed to the string indexer, so it is also read as a position.
        /// </summary>
        public PropertyDescriptor GetModifier(string id)
        {
            return this[id];
        }

        /// <summary>
        /// Asks each item in list order to translate itself.
        /// </summary>
        public void Translate()
        {
            for (int i = 0; i < this.Count; i++)
            {
                this[i].Translate();
            }
        }

        #endregion

        #region MultiSetting Implementation

        /// <summary>
        /// Item events are forwarded with the item, not the collection, as the sender.
        /// </summary>
        private void ItemSetting_RefreshNotification(object sender, EventArgs e)
        {
            if (RefreshNotification != null)
            {
                RefreshNotification(sender, e);
            }
        }

        private void ItemSetting_DeepRefreshNotification(object sender, EventArgs e)
        {
            if (DeepRefreshNotification != null)
            {
                DeepRefreshNotification(sender, e);
            }
        }

        public void SendRefreshNotification()
        {
            if (RefreshNotification != null)
            {
                RefreshNotification(this, new EventArgs());
            }
        }

        /// <summary>
        /// Only deep refreshes respect the Refresh flag; SendRefreshNotification always raises its
        /// event.
        /// </summary>
        public void SendDeepRefreshNotification()
        {
            if (refresh == false)
            {
                return;
            }
            if (DeepRefreshNotification != null)
            {
                DeepRefreshNotification(this, new EventArgs());
            }
        }

        /// <summary>
        /// A destroyed item loses its handlers and its modifier but stays in the list; because
        /// GetProperties needs a settingTable entry, the item no longer shows as a property.
        /// </summary>
        private void ItemSetting_DestroyNotification(object sender, EventArgs e)
        {
            if (sender is T || (typeof(T).IsAssignableFrom(sender.GetType())))
            {
                T tempSender = (T)sender;
                string t = tempSender.Id;
                tempSender.RefreshNotification -= new EventHandler(ItemSetting_RefreshNotification);
                tempSender.DestroyNotification -= new EventHandler(ItemSetting_DestroyNotification);
                tempSender.DeepRefreshNotification -= new EventHandler(ItemSetting_DeepRefreshNotification);
                if (this.settingTable.ContainsKey(t))
                {
                    this.settingTable[t].Dispose();
                    this.settingTable[t] = null;
                    this.settingTable.Remove(t);
                }
                if (RefreshNotification != null)
                {
                    RefreshNotification(sender, e);
                }
            }
        }

        public event EventHandler RefreshNotification;
        public event EventHandler DeepRefreshNotification;
        public event EventHandler ClearingAllElements;
        public event InsertComplete ElementInsertComplete;
        public event RemoveElementHandler RemoveElement;

        #endregion

        /// <summary>
        /// Same lookup as the string indexer, but by number; index must not be negative, since only
        /// the upper bound is checked and col[index] returns null below zero.
        /// </summary>
        public static SettingCollectionModifier<T> Modify(SettingCollection<T> col, int index)
        {
            if (index < col.Count)
            {
                if (col.settingTable.ContainsKey(col[index].Id))
                {
                    return col.settingTable[col[index].Id];
                }
            }
            return null;
        }

        #region Unmanaged Release

        /// <summary>
        /// Once set, later Dispose calls do nothing.
        /// </summary>
        protected bool disposed = false;

        /// <summary>
        /// Disposing releases every modifier and empties the table.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    foreach (SettingCollectionModifier<T> s in settingTable.Values)
                    {
                        s.Dispose();
                    }
                    settingTable.Clear();
                }
                disposed = true;
            }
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

        /// <summary>
        /// Only the first item is checked: its modifier is returned if it has one, otherwise null.
        /// </summary>
        public PropertyDescriptor GetDefaultProperty()
        {
            foreach (T t in this)
            {
                if (this.settingTable.ContainsKey(t.Id))
                {
                    return this.settingTable[t.Id];
                }
                return null;
            }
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

        /// <summary>
        /// The collection owns every item property, so the grid reads and writes values through it.
        /// </summary>
        public object GetPropertyOwner(PropertyDescriptor pd)
        {
            return this;
        }

        /// <summary>
        /// The attribute filter is ignored and the same browsable modifiers are returned.
        /// </summary>
        public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
        {
            return GetProperties();
        }

        /// <summary>
        /// Items are listed in list order, skipping any without a modifier or whose modifier is not
        /// browsable.
        /// </summary>
        public PropertyDescriptorCollection GetProperties()
        {
            List<SettingCollectionModifier<T>> listPd = new List<SettingCollectionModifier<T>>();
            foreach (T item in this.List)
            {
                if (this.settingTable.ContainsKey(item.Id) && this.settingTable[item.Id].IsBrowsable)
                {
                    listPd.Add(this.settingTable[item.Id]);
                }
            }
            PropertyDescriptor[] propArray = listPd.ToArray();
            return new PropertyDescriptorCollection(propArray);
        }

        #endregion
    }
}
