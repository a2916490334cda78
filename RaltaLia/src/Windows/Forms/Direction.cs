/*
 * Up or down direction, with implicit values 0 and 1.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    enum Direction
    {
        [ComVisible(true)]
        UP,
        [ComVisible(true)]
        DOWN,
    }
}
