/*
 * Callback that receives only a KnobButtonEventArgs, with no sender parameter.
 */
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
    internal delegate void KnobButtonChanged(KnobButtonEventArgs e);
}
