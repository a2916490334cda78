/*
 * Contract for an item that can set up its size and location and be resized by a float value.
 */
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
    internal interface IScadaItem
    {
        [ComVisible(true)]
        void InitializeSizeAndLocation();

        [ComVisible(true)]
        void SetItemSize(float value);
    }
}
