/*
 * Lists button kinds, None through AnalogDisplay, implicitly valued 0 to 5; each member carries
 * ComVisible(true).
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    enum ButtonTypeEnum
    {
        [ComVisible(true)]
        None,
        [ComVisible(true)]
        OnOff,
        [ComVisible(true)]
        Mode,
        [ComVisible(true)]
        Scale,
        [ComVisible(true)]
        Function,
        [ComVisible(true)]
        AnalogDisplay
    }
}
