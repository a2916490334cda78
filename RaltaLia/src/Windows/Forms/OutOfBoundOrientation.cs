/*
 * Selects width or height as the dimension in question, valued 0 and 1.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    enum OutOfBoundOrientation
    {
        [ComVisible(true)]
        Width,
        [ComVisible(true)]
        Height,
    }
}
