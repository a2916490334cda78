/*
 * Instrument data contract: it copies all state or only values into an IDataApp, produces a
 * converted IDataInstrument through ConvertOpcToData, reports its proxy Type and disconnects.
 */
using System;
using RaltaLia.Plugins;
using System.Runtime.InteropServices;
using RaltaLia.Acq;

namespace RaltaLia.Instruments
{
    internal interface IDataInstrument
    {
        [ComVisible(true)]
        void CopyAllTo( IDataApp dataApp );

        [ComVisible(true)]
        void CopyValues( IDataApp dataApp );

        [ComVisible(true)]
        IDataInstrument ConvertOpcToData();

        [ComVisible(true)]
        Type GetProxyType();

        [ComVisible(true)]
        void Disconnect();
    }
}
