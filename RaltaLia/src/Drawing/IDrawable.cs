/*
 * Lets an object paint itself through a supplied IDrawingEngine.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Drawing
{
    internal interface IDrawable
    {
        [ComVisible(true)]
        void Draw(IDrawingEngine drawingEngine);
    }
}
