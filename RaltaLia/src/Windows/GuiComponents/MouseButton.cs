/*
 * Mouse button identifiers by declared order: Right is 0, Left is 1 and Middle is 2.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.GuiComponents
{
    enum MouseButton
    {
        [ComVisible(true)]
        Right,
        [ComVisible(true)]
        Left,
        [ComVisible(true)]
        Middle,
    }
}
