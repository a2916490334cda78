using System;

namespace RaltaLia.Acq
{
    /// <summary>
    /// Event data of a ConnectEventHandler notice.
    /// </summary>
    [Serializable]
    internal class ConnectEventArgs : EventArgs
    {
    }
}
