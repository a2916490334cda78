using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    /// <summary>
    /// This enum gives the type of input mode that is enabled in a dragable input area.
    /// </summary>
    enum DragType
    {
        /// <summary>
        /// Proportional is 0 and so the default input mode for unset fields.
        /// </summary>
        [ComVisible(true)]
        Proportional,
        [ComVisible(true)]
        Direct,
        [ComVisible(true)]
        Step
    }
}
