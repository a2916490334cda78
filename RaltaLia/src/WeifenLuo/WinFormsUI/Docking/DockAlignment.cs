/*
 * Lists four sides for aligning docked content, with explicit values 0 to 3.
 */
namespace WeifenLuo.WinFormsUI.Docking
{
    internal enum DockAlignment
    {
        Left = 0,
        Right = 1,
        Top = 2,
        Bottom = 3,
    }
}
