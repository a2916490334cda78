/*
 * Modes Single, Multi, MoreThan6, MoreThan9 and MoreThan12, implicitly valued 0 to 4 in that
 * declared order.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.GuiComponents
{
    enum FunctionnalyMode
    {
        [ComVisible(true)]
        Single,
        [ComVisible(true)]
        Multi,
        [ComVisible(true)]
        MoreThan6,
        [ComVisible(true)]
        MoreThan9,
        [ComVisible(true)]
        MoreThan12,
    }
}
