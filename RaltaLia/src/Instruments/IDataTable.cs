/*
 * Delegates for instrument requests and changes, all taking LVInstrumentEventArgs, plus
 * IDataTable, which raises three of them.
 */
using System.Windows.Forms;

using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal delegate void InstrumentAskingHandler(LVInstrumentEventArgs e);

    internal delegate void InstrumentModifyingHandler(LVInstrumentEventArgs e);

    internal delegate void InstrumentModifyingSettingsHandler(LVInstrumentEventArgs e);

    internal delegate void InstrumentOpeningGraphHandler(LVInstrumentEventArgs e);

    /// <summary>
    /// Extends IInstrument, so implementers also raise Closing and Loaded and must implement
    /// Dispose.
    /// </summary>
    internal interface IDataTable : IInstrument
    {
        [method: ComVisible(true)]
        event InstrumentAskingHandler AskingData;

        [method: ComVisible(true)]
        event InstrumentModifyingSettingsHandler ModifyingSettings;

        [method: ComVisible(true)]
        event InstrumentModifyingHandler ModifyingData;
    }
}
