/*
 * Four corner placements for text, TopLeft through BottomRight, implicitly valued 0 to 3.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    enum TextPosition
    {
        [ComVisible(true)]
        TopLeft,
        [ComVisible(true)]
        TopRight,
        [ComVisible(true)]
        BottomLeft,
        [ComVisible(true)]
        BottomRight,
    }
}
