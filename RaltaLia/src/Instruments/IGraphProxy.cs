/*
 * Accepts graph settings with their units, then data, as ArrayLists, the same shapes
 * IDataTableProxy hands out by ref.
 */
using System.Collections;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal interface IGraphProxy
    {
        [ComVisible(true)]
        void AddGraphSetting(ArrayList setting, ArrayList units);

        [ComVisible(true)]
        void AddGraphData(ArrayList data);
    }
}
