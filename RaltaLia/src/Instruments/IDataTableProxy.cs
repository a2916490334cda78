/*
 * Receives table settings, tagged by instrument and name, and data rows, removes settings by
 * instrument string, and hands back graph settings, units and data through ref ArrayLists.
 */
using System.Collections;
using System.Runtime.InteropServices;
using RaltaLia.AcqInterfaces;

namespace RaltaLia.Instruments
{
    internal interface IDataTableProxy
    {
        // Acquisition -> Data View
        [ComVisible(true)]
        void AddTableSetting(string instrument, string instrumentName, ArrayList setting);

        [ComVisible(true)]
        void RemoveTableSettings(string instrument);

        [ComVisible(true)]
        void AddTableData(ArrayList data);

        [ComVisible(true)]
        void DataAdded();

        /// <summary>
        /// Both lists are ref, so the implementer may put new ArrayList objects in place of the
        /// caller's.
        /// </summary>
        [ComVisible(true)]
        void GetGraphSetting(ref ArrayList setting, ref ArrayList units);

        [ComVisible(true)]
        void GetGraphData(ref ArrayList data);

        [ComVisible(true)]
        void RecordData();

        [ComVisible(true)]
        void EndOpening();
    }
}
