// Stand-in for the OPC server toolkit's item types that NSPlugin.AppPlugin uses (ItemDef,
// ConfigData, DeviceItemValue, HRESULTS), written from its calls.
using System;

namespace NSPlugin
{
    /// <summary>
    /// An item's name and value.
    /// </summary>
    public class ItemDef
    {
        public string name;
        public object Value;

        public ItemDef(string name, object value)
        {
            this.name = name;
            this.Value = value;
        }
    }

    /// <summary>
    /// The items of a plug-in, indexed by their handle; it keeps its own copies, so that writing
    /// Items[i].Value leaves the definitions it was made from as they are.
    /// </summary>
    public class ConfigData
    {
        public ItemDef[] Items;

        public ConfigData(ItemDef[] items)
        {
            Items = new ItemDef[items.Length];
            for (int i = 0; i < items.Length; i++)
                Items[i] = new ItemDef(items[i].name, items[i].Value);
        }
    }

    /// <summary>
    /// A value that a client writes to the item of the handle.
    /// </summary>
    public class DeviceItemValue
    {
        public int Handle;
        public object Value;
    }

    public static class HRESULTS
    {
        public const int S_OK = 0;
        public const int OPC_E_INVALIDHANDLE = unchecked((int)0xC0040001);

        /// <summary>
        /// A result code succeeds when its severity bit is clear.
        /// </summary>
        public static bool Succeeded(int hr)
        {
            return hr >= 0;
        }
    }
}
