/*
 * Move callback that carries the sender and the x and y coordinates.
 */
namespace RaltaLia.Windows.Forms
{
    internal delegate void ObjectMove(object sender, int x, int y);
}
