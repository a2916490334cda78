/*
 * Mouse action kinds: down, up or double click, valued 0 to 2.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.GuiComponents
{
    enum MouseEvent
    {
        [ComVisible(true)]
        MouseDown,
        [ComVisible(true)]
        MouseUp,
        [ComVisible(true)]
        DoubleClick,
    }
}
