/*
 * Drag interaction style: None, Radial or Linear, implicitly valued 0 to 2.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    enum DragMode
    {
        [ComVisible(true)]
        None,
        [ComVisible(true)]
        Radial,
        [ComVisible(true)]
        Linear,
    }
}
