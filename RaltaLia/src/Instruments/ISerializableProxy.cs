/*
 * Reads and writes settings as IEmsSerializable; one SetSettings overload takes an extra version
 * string along with the settings.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal interface ISerializableProxy
    {
        [ComVisible(true)]
        IEmsSerializable GetSettings();

        [ComVisible(true)]
        void SetSettings(IEmsSerializable serializable);

        [ComVisible(true)]
        void SetSettings(IEmsSerializable serializable, string version);
    }
}
