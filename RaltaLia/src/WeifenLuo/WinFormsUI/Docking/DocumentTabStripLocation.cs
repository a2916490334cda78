/*
 * Chooses whether the document tab strip sits at the top or the bottom.
 */
namespace WeifenLuo.WinFormsUI.Docking
{
    
    internal enum DocumentTabStripLocation
    {
        Top,
        Bottom
    }
}
