/*
 * Pairs the NotifyingOpcServer event with NotifyOpcServer, which takes the same OpcServerEventArgs
 * that the event's handlers receive.
 */
using System.Windows.Forms;
using RaltaLia.Acq;
using RaltaLia.Instruments;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal delegate void InstrumentNotifyingOpcServer(OpcServerEventArgs e);

    // Acq -> OPC
    internal interface IOpcInstrument
    {
        [method: ComVisible(true)]
        event InstrumentNotifyingOpcServer NotifyingOpcServer;

        [ComVisible(true)]
        void NotifyOpcServer(OpcServerEventArgs args);
    }
}
