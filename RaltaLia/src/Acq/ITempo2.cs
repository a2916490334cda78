/*
 * Declares one member that takes a PointF curve and a Size and returns points.
 */
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Acq
{
    internal interface ITempo2
    {
        [ComVisible(true)]
        PointF[] FitCurveToSize(PointF[] curve, Size screenSize);
    }
}
