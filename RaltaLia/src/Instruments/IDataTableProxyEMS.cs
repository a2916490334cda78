/*
 * Declares the SavingState event; each handler receives one LVSavedStateEventArgs.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal delegate void InstrumentSavingStateHandler(LVSavedStateEventArgs e);

    internal interface ISavingStateInstrument
    {
        [method: ComVisible(true)]
        event InstrumentSavingStateHandler SavingState;
    }
}
