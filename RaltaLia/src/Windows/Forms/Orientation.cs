/*
 * Five positions, four compass directions plus Middle, implicitly valued 0 to 4 in declared order.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    enum Orientation
    {
        [ComVisible(true)]
        North,
        [ComVisible(true)]
        South,
        [ComVisible(true)]
        East,
        [ComVisible(true)]
        West,
        [ComVisible(true)]
        Middle,
    }
}
