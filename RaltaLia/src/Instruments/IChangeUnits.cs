/*
 * Disposable source of ChangeUnitsEvent, which reuses InstrumentModifyingHandler and so carries
 * LVInstrumentEventArgs.
 */
using System;

using System.Windows.Forms;

using RaltaLia.Acq;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal interface IChangeUnits : IDisposable
    {
        [method: ComVisible(true)]
        event InstrumentModifyingHandler ChangeUnitsEvent;
    }
}
