/*
 * Click callback that gives the x and y coordinates and an array of drawables.
 */
namespace RaltaLia.Windows.Forms
{
    internal delegate void ObjectClick(object sender, int x, int y, LVGraphicDrawable[] obj);
}
