using System.Runtime.InteropServices;

namespace RaltaLia.Acq
{
    /// <summary>
    /// Connection and life cycle of an acquisition controller and of the 8960 and 8540 it drives.
    /// </summary>
    internal interface IController
    {
        [ComVisible(true)]
        void Connect();
        [ComVisible(true)]
        void Disconnect();
        [ComVisible(true)]
        bool IsConnected();
        /// <summary>
        /// Tells the modules that the program closes; true when they all took the command.
        /// </summary>
        [ComVisible(true)]
        bool CloseLVDAM();
        [ComVisible(true)]
        bool Start8960();
        [ComVisible(true)]
        bool Close8960();
        [ComVisible(true)]
        bool Start8540();
        [ComVisible(true)]
        bool Close8540();
    }
}
