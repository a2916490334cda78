using System;
using System.Runtime.InteropServices;     // Required for MarshalAs and DllImport
using System.Text;

namespace RaltaLia
{
    /// <summary>
    /// Holds only static declarations; being abstract keeps it from being instantiated.
    /// </summary>
    abstract class Win32
    {
        // Declarations for GetVolumeInformation function
        [DllImport("kernel32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern long GetVolumeInformation(string PathName, StringBuilder VolumeNameBuffer, uint VolumeNameSize, ref uint VolumeSerialNumber, ref uint MaximumComponentLength, ref uint FileSystemFlags, StringBuilder FileSystemNameBuffer, uint FileSystemNameSize);

        // Used for Font initialisation

        [System.Runtime.InteropServices.ComVisible(true)]
        public const int LF_FACESIZE = 32;
        /// <summary>
        /// Sequential layout marshals fields in declaration order, so order and types must match
        /// the native LOGFONT. CharSet.Auto must stay the same here, on NONCLIENTMETRICS and on
        /// SystemParametersInfo, so the face name width matches the entry point used.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        [System.Runtime.InteropServices.ComVisible(true)]
        public struct LOGFONT
        {
            /// <summary>
            /// Negative means character height, positive means cell height, and zero picks a
            /// default.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public int lfHeight;
            [System.Runtime.InteropServices.ComVisible(true)]
            public int lfWidth;
            [System.Runtime.InteropServices.ComVisible(true)]
            public int lfEscapement;
            [System.Runtime.InteropServices.ComVisible(true)]
            public int lfOrientation;
            /// <summary>
            /// Ranges from 0 to 1000, where 400 is normal and 700 is bold.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public int lfWeight;
            /// <summary>
            /// Nonzero means italic; lfUnderline and lfStrikeOut follow the same rule.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public byte lfItalic;
            [System.Runtime.InteropServices.ComVisible(true)]
            public byte lfUnderline;
            [System.Runtime.InteropServices.ComVisible(true)]
            public byte lfStrikeOut;
            [System.Runtime.InteropServices.ComVisible(true)]
            public byte lfCharSet;
            [System.Runtime.InteropServices.ComVisible(true)]
            public byte lfOutPrecision;
            [System.Runtime.InteropServices.ComVisible(true)]
            public byte lfClipPrecision;
            [System.Runtime.InteropServices.ComVisible(true)]
            public byte lfQuality;
            [System.Runtime.InteropServices.ComVisible(true)]
            public byte lfPitchAndFamily;
            /// <summary>
            /// Marshalled as an inline buffer of exactly LF_FACESIZE characters, including the
            /// terminating null, so longer names are cut.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = LF_FACESIZE)]
            [System.Runtime.InteropServices.ComVisible(true)]
            public string lfFaceSize;
        }

        // For Getting System Caption Font used by this system
        [System.Runtime.InteropServices.ComVisible(true)]
        public const int SPI_GETNONCLIENTMETRICS = 0x0029;
        /// <summary>
        /// Embeds five LOGFONT values inline, so any change to LOGFONT also changes this struct's
        /// size.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
        [System.Runtime.InteropServices.ComVisible(true)]
        public struct NONCLIENTMETRICS
        {
            /// <summary>
            /// Must be set to Marshal.SizeOf(typeof(NONCLIENTMETRICS)) before calling
            /// SystemParametersInfo with SPI_GETNONCLIENTMETRICS, or the call fails.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            public Int32 cbSize;
            [System.Runtime.InteropServices.ComVisible(true)]
            public Int32 iBorderWidth;
            [System.Runtime.InteropServices.ComVisible(true)]
            public Int32 iScrollWidth;
            [System.Runtime.InteropServices.ComVisible(true)]
            public Int32 iScrollHeight;
            [System.Runtime.InteropServices.ComVisible(true)]
            public Int32 iCaptionWidth;
            [System.Runtime.InteropServices.ComVisible(true)]
            public Int32 iCaptionHeight;
            [System.Runtime.InteropServices.ComVisible(true)]
            public LOGFONT lfCaptionFont;
            [System.Runtime.InteropServices.ComVisible(true)]
            public Int32 iSmCaptionWidth;
            [System.Runtime.InteropServices.ComVisible(true)]
            public Int32 iSmCaptionHeight;
            [System.Runtime.InteropServices.ComVisible(true)]
            public LOGFONT lfSmCaptionFont;
            [System.Runtime.InteropServices.ComVisible(true)]
            public Int32 iMenuWidth;
            [System.Runtime.InteropServices.ComVisible(true)]
            public Int32 iMenuHeight;
            [System.Runtime.InteropServices.ComVisible(true)]
            public LOGFONT lfMenuFont;
            [System.Runtime.InteropServices.ComVisible(true)]
            public LOGFONT lfStatusFont;
            [System.Runtime.InteropServices.ComVisible(true)]
            public LOGFONT lfMessageFont;
        } // End of NONCLIENTMETRICS Structure

        /// <summary>
        /// With SetLastError, the failure reason after a false return can be read through
        /// Marshal.GetLastWin32Error.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern bool SystemParametersInfo(
            int uiAction,   // system parameter to query or set
            int uiParam,    // depends on action to be taken
            ref NONCLIENTMETRICS ncMetrics, // depends on action to be taken
            int fWinIni     // user profile update flag
        );

        // Could use the framework "Parent" method, but that triggers a security
        // which is not desirable if the application is run from a network share.
        [DllImport("user32.dll", EntryPoint = "SetParent")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern IntPtr SetParent(IntPtr hWndChild, IntPtr hWndNewParent);

        /// <summary>
        /// Index passed to SetWindowLong to replace a window's owner.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public static int GWW_HWNDPARENT = -8;

        /// <summary>
        /// Returns the previous value stored at Index.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLong")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern IntPtr SetWindowLong(IntPtr hWndChild, int Index, IntPtr hWndParent);

        // These method will be used to paint in other application
        [DllImport("gdi32.dll", EntryPoint = "BitBlt")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        [DllImport("gdi32.dll", EntryPoint = "GetDeviceCaps")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern int GetDeviceCaps(int hdc, int nIndex);

        /// <summary>
        /// Each DC taken with GetDC must be given back with ReleaseDC for the same window handle.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetDC")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern IntPtr GetDC(IntPtr ptr);

        [DllImport("user32.dll", EntryPoint = "ReleaseDC")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);

        /// <summary>
        /// This group takes window handles as uint rather than IntPtr, so handles obtained
        /// elsewhere must be converted first.
        /// </summary>
        [DllImport("user32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern int SetForegroundWindow(uint hWnd);

        // Used to close some windows
        [DllImport("user32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern int FindWindow(string lpClassName, string lpWindowName);

        /// <summary>
        /// CloseWindow minimizes the window; it neither destroys it nor closes its application.
        /// </summary>
        [DllImport("user32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern bool CloseWindow(uint hWnd);

        [DllImport("user32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern bool EndTask(uint hWnd, bool fShutDown, bool fForce);

        /// <summary>
        /// Only a window created by the calling thread can be destroyed this way.
        /// </summary>
        [DllImport("user32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern bool DestroyWindow(uint hWnd);

        /// <summary>
        /// Blocks until the target window has processed the message. Sending Msg.WM_SYSCOMMAND with
        /// Cmd.SC_CLOSE asks the window to close as if chosen from its system menu.
        /// </summary>
        [DllImport("user32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern int SendMessage(uint hWnd, uint Msg, int wParam, int lParam);
        
        // Used to show and hide windows
        [DllImport("user32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern bool ShowWindow(uint hWnd, int nCmdShow);
        /// <summary>
        /// hWndInsertAfter takes a SetWindowPosZ value or a window handle, and uFlags takes a
        /// combination of FlagsSetWindowPos values. SWP_NOMOVE and SWP_NOSIZE make x, y, cx and cy
        /// ignored.
        /// </summary>
        [DllImport("user32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern bool SetWindowPos(uint hWnd, int hWndInsertAfter, int x, int y, int cx, int cy, uint uFlags);

        /// <summary>
        /// Enumeration for Cuurent Window Handle Position
        /// </summary>
        [Flags]
        [System.Runtime.InteropServices.ComVisible(true)]
        public enum FlagsSetWindowPos : uint
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_NOSIZE = 0x0001,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_NOMOVE = 0x0002,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_NOZORDER = 0x0004,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_NOREDRAW = 0x0008,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_NOACTIVATE = 0x0010,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_FRAMECHANGED = 0x0020,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_SHOWWINDOW = 0x0040,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_HIDEWINDOW = 0x0080,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_NOCOPYBITS = 0x0100,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_NOOWNERZORDER = 0x0200,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_NOSENDCHANGING = 0x0400,
            /// <summary>
            /// These aliases share values with other members, so ToString on such a value may show
            /// either name.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_DRAWFRAME = SWP_FRAMECHANGED,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_NOREPOSITION = SWP_NOOWNERZORDER,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_DEFERERASE = 0x2000,
            [System.Runtime.InteropServices.ComVisible(true)]
            SWP_ASYNCWINDOWPOS = 0x4000
        }
        /// <summary>
        /// Enumeration for New z position of Window
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public enum SetWindowPosZ : int
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            HWND_TOP = 0,
            [System.Runtime.InteropServices.ComVisible(true)]
            HWND_BOTTOM = 1,
            /// <summary>
            /// The negative values are special markers, not window handles.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            HWND_TOPMOST = -1,
            [System.Runtime.InteropServices.ComVisible(true)]
            HWND_NOTOPMOST = -2
        }

        // The following stuff is for winows messages

        /// <summary>
        /// Enumeration containing all windows possible messaged 
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public enum Msg : uint
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            WM_SYSCOMMAND = 0x0112
        }; //end of enum Msg

        /// <summary>
        /// Enumeration of all window commands possible messaged 
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public enum Cmd : int
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            SC_CLOSE = 0xF060
        }; //end of enum Cmd

        
        // Windows like styles
        /// <summary>
        /// Enumeration of Show Window Styles
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public enum ShowWindowStyles : short
        {
            /// <summary>Hides the window and activates another window.</summary>
            /// <remarks>See SW_HIDE</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_HIDE = 0,
            /// <summary>Activates and displays a window. If the window is minimized 
            /// or maximized, the system restores it to its original size and position. 
            /// An application should specify this flag when displaying the window 
            /// for the first time.</summary>
            /// <remarks>See SW_SHOWNORMAL</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_SHOWNORMAL = 1,
            /// <summary>Same as SW_SHOWNORMAL.</summary>
            /// <remarks>See SW_NORMAL</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_NORMAL = 1,
            /// <summary>Activates the window and displays it as a minimized window.</summary>
            /// <remarks>See SW_SHOWMINIMIZED</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_SHOWMINIMIZED = 2,
            /// <summary>Activates the window and displays it as a maximized window.</summary>
            /// <remarks>See SW_SHOWMAXIMIZED</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_SHOWMAXIMIZED = 3,
            /// <summary>Maximizes the specified window.</summary>
            /// <remarks>See SW_MAXIMIZE</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_MAXIMIZE = 3,
            /// <summary>Displays a window in its most recent size and position. 
            /// This value is similar to the SW_SHOWNORMAL, except 
            /// the window is not actived.</summary>
            /// <remarks>See SW_SHOWNOACTIVATE</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_SHOWNOACTIVATE = 4,
            /// <summary>Activates the window and displays it in its current size 
            /// and position.</summary>
            /// <remarks>See SW_Show</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_SHOW = 5,
            /// <summary>Minimizes the specified window and activates the next 
            /// top-level window in the Z order.</summary>
            /// <remarks>See SW_MINIMIZE</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_MINIMIZE = 6,
            /// <summary>Displays the window as a minimized window. This value is 
            /// similar to SW_SHOWMINIMIZED, except the 
            /// window is not activated.</summary>
            /// <remarks>See SW_SHOWMINNOACTIVE</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_SHOWMINNOACTIVE = 7,
            /// <summary>Displays the window in its current size and position. This 
            /// value is similar to SW_SHOW, except that the 
            /// window is not activated.</summary>
            /// <remarks>See SW_SHOWNA</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_SHOWNA = 8,
            /// <summary>Activates and displays the window. If the window is minimized 
            /// or maximized, the system restores it to its original size and 
            /// position. An application should specify this flag when restoring 
            /// a minimized window.</summary>
            /// <remarks>See SW_RESTORE</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_RESTORE = 9,
            /// <summary>Sets the show state based on the SW_* value specified in the 
            /// STARTUPINFO structure passed to the CreateProcess function by the 
            /// program that started the application.</summary>
            /// <remarks>See SW_SHOWDEFAULT</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_SHOWDEFAULT = 10,
            /// <summary>Minimizes a window, even if the thread that owns the window 
            /// is not responding. This flag should only be used when minimizing windows 
            /// from a different thread.</summary>
            /// <remarks>See SW_FORCEMINIMIZE</remarks>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_FORCEMINIMIZE = 11,
            /// <summary>
            /// Same value as SW_FORCEMINIMIZE: it marks the highest command, and passing it forces
            /// a minimize. The enum is short while ShowWindow takes int, so values need a cast.
            /// </summary>
            [System.Runtime.InteropServices.ComVisible(true)]
            SW_MAX = 11
        }

        /// <summary>
        /// Frequency is in hertz and length in milliseconds; the call blocks until the tone ends.
        /// </summary>
        [DllImport("kernel32.dll", EntryPoint = "Beep")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern bool Beep(int freq, int length);

        // Keybord focus

        [DllImport("user32.dll", EntryPoint = "SetActiveWindow")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern long SetActiveWindow(long hwnd);

        [DllImport("user32.dll", EntryPoint = "SetFocus")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern long SetFocus(long hwnd);


        /// <summary>
        /// With no CharSet the string marshals as ANSI, matching the ANSI Process32First and
        /// Process32Next exports bound below. dwSize must be set to
        /// Marshal.SizeOf(typeof(PROCESSENTRY32)) before Process32First, or the call fails.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public struct PROCESSENTRY32
        {
            [System.Runtime.InteropServices.ComVisible(true)]
            public uint dwSize;
            [System.Runtime.InteropServices.ComVisible(true)]
            public uint cntUsage;
            [System.Runtime.InteropServices.ComVisible(true)]
            public uint th32ProcessID;
            [System.Runtime.InteropServices.ComVisible(true)]
            public IntPtr th32DefaultHeapID;
            [System.Runtime.InteropServices.ComVisible(true)]
            public uint th32ModuleID;
            [System.Runtime.InteropServices.ComVisible(true)]
            public uint cntThreads;
            [System.Runtime.InteropServices.ComVisible(true)]
            public uint th32ParentProcessID;
            [System.Runtime.InteropServices.ComVisible(true)]
            public int pcPriClassBase;
            [System.Runtime.InteropServices.ComVisible(true)]
            public uint dwFlags;

            /// <summary>
            /// The buffer must stay at 260 characters so the struct keeps its native size.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValTStr, SizeConst = 260)]
            [System.Runtime.InteropServices.ComVisible(true)]
            public string szExeFile;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public const int TH32CS_SNAPPROCESS = 0x00000002;

        /// <summary>
        /// Pass TH32CS_SNAPPROCESS to list processes; processid is then ignored. A failed call
        /// returns INVALID_HANDLE_VALUE (-1), not zero, and a valid handle must be closed with
        /// CloseHandle.
        /// </summary>
        [DllImport("kernel32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern IntPtr CreateToolhelp32Snapshot(uint flags, uint processid);

        /// <summary>
        /// Returns nonzero when an entry was copied into lppe. Call Process32First once, then
        /// Process32Next until it returns zero.
        /// </summary>
        [DllImport("kernel32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern int Process32First(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll")]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern int Process32Next(IntPtr hSnapshot, ref PROCESSENTRY32 lppe);

        [DllImport("kernel32.dll", SetLastError = true)]
        [System.Runtime.InteropServices.ComVisible(true)]
        public static extern bool CloseHandle(IntPtr handle);

        /// <summary>
        /// Message sent to a button so it shows the elevation shield; a nonzero lParam shows it and
        /// zero hides it.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public const uint BCM_SETSHIELD = 0x1604;
        /// <summary>
        /// List-view message whose lParam packs the horizontal spacing in its low word and the
        /// vertical spacing in its high word.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public const int LVM_SETICONSPACING = 0x1035;
    }
}
