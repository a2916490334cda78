/*
 * Callback with no parameters for a mouse-up on objects.
 */
namespace RaltaLia.Windows.Forms
{
    internal delegate void ObjectMouseUp();
}
