/*
 * Base drag-source contract that exposes the control being dragged.
 */
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    internal interface IDragSource
    {
        Control DragControl
        {
            get;
        }
    }
}
