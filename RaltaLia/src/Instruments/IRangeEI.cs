/*
 * Disposable source of RangeUpdateNeeded, whose handler gets an int value and an int
 * module9063Index.
 */
using System;
using RaltaLia.Instruments;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal delegate void InstrumentRangeUpdateNeededHandler(int value, int module9063Index);

    internal interface IRangeEI : IDisposable
    {
        [method: ComVisible(true)]
        event InstrumentRangeUpdateNeededHandler RangeUpdateNeeded;
    }
}
