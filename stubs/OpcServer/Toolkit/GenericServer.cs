// Stand-in for the base class that the OPC server toolkit gives a server plug-in (GenericServer),
// written from what NSPlugin.AppPlugin calls. It plays the server core's item cache: AddItem
// registers an item under the plug-in's handle and SetItemValue updates it, which a client (here
// the host example or a test) reads back and hears of through ItemChanged.
using System;
using System.Collections.Generic;

namespace NSPlugin
{
    /// <summary>
    /// One item of the server's cache.
    /// </summary>
    public class ServerItem
    {
        public int Handle;
        public string ItemId;
        public int AccessRights;
        public object Value;
        public short Quality;
        public DateTime Timestamp;
        public int ScanRate;

        internal ServerItem Copy()
        {
            return (ServerItem)MemberwiseClone();
        }
    }

    public class GenericServer
    {
        private readonly SortedDictionary<int, ServerItem> items = new SortedDictionary<int, ServerItem>();

        /// <summary>
        /// Raised on each SetItemValue, on the plug-in's thread.
        /// </summary>
        public event Action<ServerItem> ItemChanged;

        /// <summary>
        /// A copy of the items, in the order of their handles.
        /// </summary>
        public ServerItem[] ServerItems
        {
            get
            {
                lock (items)
                {
                    List<ServerItem> copy = new List<ServerItem>();
                    foreach (ServerItem item in items.Values)
                        copy.Add(item.Copy());
                    return copy.ToArray();
                }
            }
        }

        public int AddItem(int handle, string itemId, int accessRights, object initValue, short quality, DateTime timestamp, int scanRate)
        {
            lock (items)
            {
                items[handle] = new ServerItem { Handle = handle, ItemId = itemId, AccessRights = accessRights, Value = initValue, Quality = quality, Timestamp = timestamp, ScanRate = scanRate };
            }
            return HRESULTS.S_OK;
        }

        /// <summary>
        /// Updates a registered item; an unknown handle gets OPC_E_INVALIDHANDLE.
        /// </summary>
        public int SetItemValue(int handle, object value, short quality, DateTime timestamp)
        {
            ServerItem item;
            lock (items)
            {
                if (!items.TryGetValue(handle, out item))
                    return HRESULTS.OPC_E_INVALIDHANDLE;
                item.Value = value;
                item.Quality = quality;
                item.Timestamp = timestamp;
                item = item.Copy();
            }
            Action<ServerItem> handler = ItemChanged;
            if (handler != null)
                handler(item);
            return HRESULTS.S_OK;
        }
    }
}
