/*
 * Lists four styles for presenting documents, from DockingMdi to SystemMdi.
 */
namespace WeifenLuo.WinFormsUI.Docking
{
    internal enum DocumentStyle
    {
        DockingMdi,
        DockingWindow,
        DockingSdi,
        SystemMdi
    }
}
