/*
 * Tells analog devices from digital ones, with explicit values 1 and 2.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    enum DeviceType
    {
        [ComVisible(true)]
        Analog = 0x01,
        [ComVisible(true)]
        Digital = 0x02,
    }   
}
