/*
 * Win32 helpers: find the WinForms control under a screen point and pack two ints into one uint.
 */
using System;
using System.Windows.Forms;
using System.Security.Permissions;
using System.Drawing;

namespace WeifenLuo.WinFormsUI.Docking
{
    internal static class Win32Helper
    {
        public static Control ControlAtPoint(Point pt)
        {
            IntPtr hWnd = NativeMethods.WindowFromPoint(pt);
            // Gives null when the window under the point has no WinForms control.
            return Control.FromChildHandle(hWnd);
        }

        public static uint MakeLong(int low, int high)
        {
            // For example, low 5 and high 2 give 131077. low is added rather than masked, so a
            // negative low borrows from the high half.
            return (uint)((high << 16) + low);
        }
    }
}
