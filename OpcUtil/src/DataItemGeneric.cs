using System;

namespace OpcUtil
{
    /// <summary>
    /// Base of the data items that the OPC forms show: each kind copies its own fields to another
    /// item of its kind, all of them or only the value, and releases what it holds on Disconnect.
    /// </summary>
    [Serializable]
    public abstract class DataItemGeneric
    {
        public abstract void Disconnect();

        public abstract void CopyAllTo(DataItemGeneric dataItem);

        public abstract void CopyValueTo(DataItemGeneric dataItem);
    }
}
