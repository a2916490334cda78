/*
 * Disposable source of SettingsForDataTableChanged, a parameterless event, so handlers receive no
 * settings with it.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal delegate void InstrumentSettingsForDataTableChangedHandler();
    internal interface IDataTableEms : IDisposable
    {
        [method: ComVisible(true)]
        event InstrumentSettingsForDataTableChangedHandler SettingsForDataTableChanged;
    }
}
