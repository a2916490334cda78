/*
 * Display condition: Normal, Clipping or Exceeded, implicitly valued 0 to 2.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    enum DisplayState
    {
        [ComVisible(true)]
        Normal,
        [ComVisible(true)]
        Clipping,
        [ComVisible(true)]
        Exceeded,
    }
}
