/*
 * Base instrument contract, extended by IDataTable. It is disposable and raises Loaded and
 * Closing, both with LVInstrumentEventArgs, so handlers for either event share one argument type.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
    
namespace RaltaLia.Instruments
{
    internal delegate void InstrumentLoadedHandler(LVInstrumentEventArgs e);

    internal delegate void InstrumentClosingHandler(LVInstrumentEventArgs e);

    internal interface IInstrument : IDisposable
    {
        [method: ComVisible(true)]
        event InstrumentClosingHandler Closing;

        [method: ComVisible(true)]
        event InstrumentLoadedHandler Loaded;
    }
}
