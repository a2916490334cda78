/*
 * Disposable source of SettingRFPower, whose handler gets the instrument event args plus a bool
 * rfPowerState.
 */
using System;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal delegate void InstrumentSettingRFPowerHandler(RaltaLia.Instruments.LVInstrumentEventArgs e, Boolean rfPowerState);

    internal interface IRFPower : IDisposable
    {
        [method: ComVisible(true)]
        event InstrumentSettingRFPowerHandler SettingRFPower;
    }
}
