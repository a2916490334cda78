/*
 * Declares AskingAI, whose handlers receive LVInstrumentEventArgs, the same argument type used by
 * the other instrument events.
 */
using RaltaLia.Acq;
using RaltaLia.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal delegate void InstrumentAskingAI(LVInstrumentEventArgs e);

    internal interface IMetering
    {
        // Acquisition -> Metering
        [method: ComVisible(true)]
        event InstrumentAskingAI AskingAI;
    }
}
