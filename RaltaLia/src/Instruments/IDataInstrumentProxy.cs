/*
 * Callers pass variables by ref and the implementer fills in instrument strings, settings and data
 * as ArrayLists, with each Part2 call giving a second portion.
 */
using System;

using System.Collections;
using System.Windows.Forms;

using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal interface IDataInstrumentProxy
    {
        /// <summary>
        /// Because the parameters are ref, the implementer may replace the caller's strings and
        /// list, not only fill the list.
        /// </summary>
        [ComVisible(true)]
        void GetTableSetting(ref string instrument, ref string instrumentName, ref ArrayList setting);

        [ComVisible(true)]
        void GetTableSettingPart2(ref string instrument, ref string instrumentName, ref ArrayList setting);

        [ComVisible(true)]
        void GetTableData(ref ArrayList data);

        [ComVisible(true)]
        void GetTableDataPart2(ref ArrayList data);

        [ComVisible(true)]
        void SetMWGain( int port, int gain);

        [ComVisible(true)]
        void SetRFPower(Boolean rfPower);
    }
}
