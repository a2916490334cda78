using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    /// <summary>
    /// Lets the OPC side push values into an instrument window.
    /// </summary>
    internal interface IEmsOpcProxy
    {
        [ComVisible(true)]
        void UpdateFromOpc(IDataInstrument data);
    }
}
