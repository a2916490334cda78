/*
 * Rotation sense, clockwise or counterclockwise, implicitly valued 0 and 1.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    enum LVRotationDir
    {
        [ComVisible(true)]
        Clockwise,
        [ComVisible(true)]
        CounterClockwise,
    }
}
