/*
 * Contract for a holder of nested dock panes that exposes its dock state, display rectangle, all
 * and visible panes, and floating flag.
 */
using System.Drawing;

namespace WeifenLuo.WinFormsUI.Docking
{
    internal interface INestedPanesContainer
    {
        DockState DockState { get; }
        Rectangle DisplayingRectangle { get; }
        NestedPaneCollection NestedPanes { get; }
        VisibleNestedPaneCollection VisibleNestedPanes { get; }
        bool IsFloat { get; }
    }
}
