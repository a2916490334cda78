/*
 * Scroll-bar selector values 0 to 3, typed as uint to match the Win32 SB_ constants.
 */
namespace WeifenLuo.WinFormsUI.Docking.Win32
{
    internal enum ScrollBars : uint
    {
        SB_HORZ = 0x00000000,
        SB_VERT = 0x00000001,
        SB_CTL = 0x00000002,
        SB_BOTH = 0x00000003
    }
}
