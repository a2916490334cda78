/*
 * Disposable source of a parameterless OpModeChanged event: listeners learn only that the mode
 * changed, not what it became.
 */
using System;

using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal delegate void Instrument8960CtrlOpModeChangedHandler();

    internal interface I8960CtrlOperationMode : IDisposable
    {
        [method: ComVisible(true)]
        event Instrument8960CtrlOpModeChangedHandler OpModeChanged;
    }
}
