/*
 * Paint callback that receives WinForms PaintEventArgs, which holds the Graphics and the clip
 * rectangle.
 */
using System.Windows.Forms;

namespace RaltaLia.Windows.GuiComponents
{
    internal delegate void Painter(PaintEventArgs e);
}
