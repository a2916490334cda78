/*
 * Proxy over a window. Owner can be set but not read, GetRealObject returns an object typed only
 * as object, and the other calls mirror Form calls, plus resetting settings and setting the
 * language by string.
 */
using System.Windows.Forms;
using System.Runtime.InteropServices;


namespace RaltaLia.Instruments
{
    internal interface IWindowsFormProxy
    {
        [ComVisible(true)]
        Form Owner
        {
            [ComVisible(true)]
            set;
        }

        [ComVisible(true)]
        object GetRealObject();
        [ComVisible(true)]
        void Show();
        [ComVisible(true)]
        void Activate();
        [ComVisible(true)]
        void Close();
        [ComVisible(true)]
        void ResetSettings();
        [ComVisible(true)]
        void SetLanguage(string language);
    }
}
