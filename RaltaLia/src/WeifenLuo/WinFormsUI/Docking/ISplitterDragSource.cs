/*
 * Splitter drag source: BeginDrag and EndDrag bracket a drag, and MoveSplitter takes an offset,
 * with DragLimitBounds and IsVertical as limits and orientation.
 */
using System.Drawing;

namespace WeifenLuo.WinFormsUI.Docking
{
    internal interface ISplitterDragSource : IDragSource
    {
        void BeginDrag(Rectangle rectSplitter);
        void EndDrag();

        bool IsVertical { get; }

        Rectangle DragLimitBounds { get; }
        void MoveSplitter(int offset);
    }
}
