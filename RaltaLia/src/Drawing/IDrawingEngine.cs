/*
 * Hands drawables the System.Drawing Graphics surface they paint onto.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Drawing
{
    internal interface IDrawingEngine
    {
        [ComVisible(true)]
        Graphics GetGraphics();
    }
}
