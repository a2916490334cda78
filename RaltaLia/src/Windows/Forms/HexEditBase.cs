/*
 * Extends RichTextBox with helpers for a hex-style editor. It reads caret and line/column
 * positions through Win32 messages, checks whether Shift or Ctrl is down, and shows each byte as a
 * single glyph. It also sizes tab stops from the font and parses hex digits. The nested
 * CharPosition, Window and Keyboard classes hold the position type and the user32 imports that the
 * control's members call. Derived editors set themselves up by overriding InitializeComponent,
 * which the constructor calls.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
	class HexEditBase : System.Windows.Forms.RichTextBox
	{
		protected bool noUpdate;

		/// <summary>
		/// Contains the context menu
		/// </summary>
		protected ContextMenu menuContext;

		#region Windows constants

		/// <summary>
		/// EM_LINEINDEX asks the edit control for the character index of the first character on a
		/// given line; LineIndex sends it.
		/// </summary>
		protected const int EM_LINEINDEX	= 0xBB;
		protected const int EM_LINEFROMCHAR = 0xC9;
		protected const int EM_GETSEL		= 0xB0;

		#endregion

		public HexEditBase()
		{
			// This is a virtual call from the constructor, so an override in a derived class runs
			// before that class's own constructor body.
			InitializeComponent();
		}

		#region Common referenced classes

		[ComVisible(true)]
		public class CharPosition
		{
			#region CharPosition data storage

			protected int line, chartr;

			#endregion

			#region CharPosition methods

			public CharPosition() {}

			public CharPosition(int line, int chartr)
			{
				LinePos = line;
				CharPos = chartr;
			}

			[ComVisible(true)]
			public int LinePos
			{
				get {return line;}
				set {line = value;}
			}

			[ComVisible(true)]
			public int CharPos
			{
				get {return chartr;}
				set {chartr = value;}
			}

			[ComVisible(true)]
			public override string ToString() {return string.Format("{{L={0}, C={1}}}", LinePos, CharPos);}

			#endregion
		}

		[ComVisible(true)]
		public class Window
		{
			[ComVisible(true)]
			public enum Msgs
			{
				WM_KEYDOWN = 0x100,
			}

			[ComVisible(true)]
			[DllImport("user32", EntryPoint="SendMessage")]
			public static extern IntPtr SendMessage(HandleRef hWnd, int msg,int wParam, int lParam);
			
			[ComVisible(true)]
			[DllImport("user32", EntryPoint="GetCaretPos")]
			public static extern int GetCaretPos(ref Point lpPoint);
		}

		[ComVisible(true)]
		public class Keyboard
		{
			#region CAPITAL INFORMATION FROM TECH REFERENCE DOCS
			/*
			 * 
			 * Virtual Keys from MSDN
			 * 
			 * '' VK_LSHIFT(New)	Left SHIFT key
			 * '' VK_RSHIFT(New)	Right SHIFT key
			 * '' VK_LCONTROL(New)	Left CONTROL key
			 * '' VK_RCONTROL(New)	Right CONTROL key
			 * '' VK_LMENU(New)		Left MENU key
			 * '' VK_RMENU(New)		Right MENU key
			 * 
			 * VK_F1	F1 key
			 * VK_F2	F2 key
			 * VK_F3	F3 key
			 * VK_F4	F4 key
			 * VK_F5	F5 key
			 * VK_F6	F6 key
			 * VK_F7	F7 key
			 * VK_F8	F8 key
			 * VK_F9	F9 key
			 * VK_F10	F10 key
			 * VK_F11	F11 key
			 * VK_F12	F12 key
			 * 
			 * 
			 * Below are ascii representatives
			 * 
			 * VK_KEY_F	F key
			 * 
			 */
			#endregion
			#region virtual key enums

			[ComVisible(true)]
			public enum VirtualKeys
			{
				LSHIFT	= 0xA0,
				RSHIFT	= 0xA1,
				LCONTROL = 0xA2,
				RCONTROL = 0xA3,
				LMENU	= 0xA4,
				RMENU	= 0xA5,
				F1	= 0x70,
				F2	= 0x71,
				F3	= 0x72,
				F4	= 0x73,
				F5	= 0x74,
				F6	= 0x75,
				F7	= 0x76,
				F8	= 0x77,
				F9	= 0x78,
				F10	= 0x79,
				F11	= 0x7A,
				F12	= 0x7B, 	
				KEY_F	= 0x46,
			}

			#endregion

			#region dll imports

			[ComVisible(true)]
			[DllImport("user32.dll", EntryPoint="GetKeyState", ExactSpelling=true, CharSet=System.Runtime.InteropServices.CharSet.Auto)]
			public static extern ushort GetKeyState(int keyCode);

			#endregion

			#region public methods

			[ComVisible(true)]
			public static bool ShiftPressed
			{
				get
				{
					ushort stateLeft = 0, stateRight = 0;
					stateLeft = GetKeyState((int)VirtualKeys.LSHIFT);
					stateRight = GetKeyState((int)VirtualKeys.RSHIFT);

					// GetKeyState sets the high-order bit while a key is down, so bit 15 of either
					// the left or the right state decides the result; the low toggle bit is
					// ignored.
					return (stateLeft >> 15 & 1) != 0 || (stateRight >> 15 & 1) != 0;
				}
			}

			[ComVisible(true)]
			public static bool CtrlPressed
			{
				get
				{
					ushort stateLeft = 0, stateRight = 0;
					stateLeft = GetKeyState((int)VirtualKeys.LCONTROL);
					stateRight = GetKeyState((int)VirtualKeys.RCONTROL);

					return (stateLeft >> 15 & 1) != 0 || (stateRight >> 15 & 1) != 0;
				}
			}

			#endregion
		}

		#endregion
		#region virtual methods

		#region overridden methods

				
		[ComVisible(true)]
		public Point	CaretPosition
		{
			get
			{
				Point caretpt = Point.Empty;
				// GetCaretPos reports the caret in client coordinates of the window that holds it.
				Window.GetCaretPos(ref caretpt);
				return caretpt;
			}
		}

		[ComVisible(true)]
		public int		LineIndex(int line)
		{
			return (int)Window.SendMessage(new HandleRef(this, this.Handle), EM_LINEINDEX, line,0);
		}

		[ComVisible(true)]
		public int		LineIndex()
		{
			// Passing -1 makes the control use the line that contains the caret.
			return LineIndex(-1);
		}

		[ComVisible(true)]
		public CharPosition	Position
		{
			get
			{
				return new CharPosition(
					this.GetLineFromCharIndex(this.SelectionStart),
					this.SelectionStart-this.LineIndex());
			}
		}



		#endregion
		#region private methods
		
		protected char GetDisplayChar(char data)
		{
			// Values below 0x20 are shown as a middle dot, so each value still takes exactly one
			// glyph.
			if (0x20 > data)
				data = '·';

			return data;
		}

		protected char GetDisplayChar(byte data)
		{
			// The byte widens to the char with the same code, so 0x41 shows as 'A' and values from
			// 0x20 up pass through unchanged.
			return this.GetDisplayChar((char)data);
		}

		protected int GetFontWidth()
		{
			Graphics gx = this.CreateGraphics();
			string testString = "WWWWWWWWWWWWWWWW";


			// Averages the width of sixteen W glyphs: the total plus 0.09 is truncated to int
			// before the integer division, so 160.95 pixels becomes 161 / 16 = 10.
			return (int) (gx.MeasureString(testString, this.Font).Width+.09)/testString.Length;
		}

		[ComVisible(true)]
		public void SetTextTabLocations()
		{
			int numTabs = 4;
			int maxTabSize = 32;
			int [] tabs = new int[maxTabSize];
			int charW = this.GetFontWidth();

			// Builds 32 stops, one every four character widths; with charW 10 they fall at 40, 80,
			// ... 1280 pixels.
			for (int i=0; i<maxTabSize; i++)
				tabs[i] = charW * ((i+1) * numTabs);

			this.SelectionTabs = tabs;

		}


		protected byte HexCtoB(char var)
		{
			byte ndx = 0;
			// Digits map to 0-9 and any other char is treated as an uppercase hex letter, so 'A'
			// gives 10 and 'F' gives 15.
			if (var >= '0' && var <= '9')
				ndx = (byte)(var - '0');
			else
				ndx =(byte) (var - 'A' + 10);
			return ndx;
		}
		[ComVisible(true)]
		public virtual void InitializeComponent()
		{

		}

		#endregion
		#endregion
	}
}
