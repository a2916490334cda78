using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using System.Diagnostics;
using System.Reflection;

namespace RaltaLia.Windows.GuiComponents
{
	/// <summary>
	/// A <seealso cref="LVForm"/> that is ready for LV Modules.
	/// </summary>
	internal class LVModuleForm : RaltaLia.Windows.Forms.LVForm
	{
		#region Private attributes
		private System.ComponentModel.Container components = null;
		private Timer watchDogTimer;
		private bool logoVisible = true;
		private string processToWatch = "";
		#endregion

		#region Constructor

		/// <summary>  
		///Constructor. </summary>

		public LVModuleForm():
			base()
		{
			AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			ClientSize = new System.Drawing.Size(292, 266);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			Name = "LVModuleForm";
			Text = "Some LVModule";

			watchDogTimer = new Timer();
			// The watched process is checked every 2000 ms, but only after StartWatchDog runs; the
			// timer is not started here.
			watchDogTimer.Interval = 2000;
			watchDogTimer.Tick += new EventHandler(OnWatchDogTimerTick);

			// The watched name defaults to the last "/"-separated segment of this assembly's
			// CodeBase URI, so a CodeBase ending in "/Bin/Module.dll" gives "Module.dll". Use
			// SetProcessToWatch to watch a different executable.
			processToWatch = System.Reflection.Assembly.GetExecutingAssembly().CodeBase;
			processToWatch = processToWatch.Substring(processToWatch.LastIndexOf("/")+1);
		}
		#endregion

		#region Public Properties

		/// <summary>  
		///Logo visible Indicator. </summary>

		[ComVisibleAttribute(true)]
		public bool LogoVisible
		{
			[ComVisibleAttribute(true)]
			set
			{
				logoVisible = value;
			}
		}
		#endregion

		#region Interface methods

		/// <summary>  
		///Clean up any resources being used.</summary>
		///<param name="disposing">True for IDisposable disposing, false otherwiswise</param>

		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				watchDogTimer.Stop();
				watchDogTimer.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>  
		///Initializes the menu bar and the event handler</summary>

		protected virtual void Initialize()
		{
			if (Menu != null)
			{
				// Menu must be an LVModuleMenu, or this cast throws.
				Forms.LVModuleMenu module = ((Forms.LVModuleMenu)(Menu));
				module.ItemClick+=new EventHandler(OnMenuItemClick);
				module.ItemDraw+=new EventHandler(OnMenuItemDraw);
				module.ItemMesure+=new EventHandler(OnMenuItemMesure);
				module.ItemPopup+=new EventHandler(OnMenuPopUp);
			}
		}

		/// <summary>  
		///Method to remove the Units between the brackets from text. </summary> 

		protected string GetTextForDataTable(string text)
		{
			// For "Pressure (bar)", "(" is at 9, so this returns "Pressure " with its trailing
			// space. With no "(" or a leading "(", the whole text is returned.
			int i = text.IndexOf("(") - 1;
			if(i < 0 || i > text.Length - 1)
				i = text.Length - 1;
			return text.Substring(0, i + 1);
		}

		/// <summary>  
		///Method to extract the Units between the brackets from text </summary>

		protected string GetUnitsForDataTable(string text)
		{
			// For "Pressure (bar)", start is 10 and end is 12, giving "bar". Empty brackets or no
			// ")" give "".
			int start = text.IndexOf("(") + 1;
			int end = text.IndexOf(")") - 1;
			int length = end - start + 1;
			if(start > end || start < 0 || length < 1)
				return "";
			return text.Substring(start, end - start + 1);	
		}

		/// <summary>  
		///Method to start the watchdog timer </summary>

		protected void StartWatchDog()
		{
			watchDogTimer.Start();
		}

		/// <summary>  
		///Method to stop the watchdog timer </summary>

		protected void StopWatchDog()
		{
			watchDogTimer.Stop();
		}

		/// <summary>  
		///Method to set the Process to watch </summary>

		protected void SetProcessToWatch(string name)
		{
			processToWatch = name;
		}

		#endregion

		#region Event handler

		/// <summary>  
		///Event handler for the clicking on a module menu item.</summary>
		///<param name="sender">The module menu</param>
		///<param name="e">The <see cref="LVModuleMenuEventArgs"/></param>

		protected virtual void OnMenuItemClick(object sender, EventArgs e)
		{
			String id = ((Forms.LVModuleMenuEventArgs)(e)).Id;
			switch(id)
			{
			// Clicks on the logo item are ignored. Any other id not handled by an override shows a
			// message box.
			case "LogoZallevia":
				break;
			default:
				MessageBox.Show("Menu non géré");
				break;
			}
		}

		/// <summary>  
		///Event handler for the drawing on a module menu item.</summary>
		///<param name="sender">The module menu</param>
		///<param name="e">The <see cref="LVModuleMenuDrawEventArgs"/></param>

		protected virtual void OnMenuItemDraw(object sender, EventArgs e)
		{
			Forms.LVModuleMenuDrawEventArgs args = (Forms.LVModuleMenuDrawEventArgs)e;
			String id = args.Id;

			if(id == "LogoZallevia")
			{
				if(logoVisible)
				{
					Image img = GuiComponents.Properties.Resources.zalleviaLogo;
					int originalWidth = img.Width;
					// Scales the logo to the item height minus 4 px and keeps its aspect ratio.
					// For example, a 100x40 image in a 20 px item becomes 16 high and 100*16/40 =
					// 40 wide. Multiplying before dividing keeps integer precision.
					Size imgsize = new Size(originalWidth * (args.Bounds.Height - 4) / img.Height, args.Bounds.Height - 4);
					// Right-aligns the logo against the form's client width rather than the item
					// bounds, with a 2 px top margin.
					Rectangle destRect = new Rectangle(ClientSize.Width - imgsize.Width, args.Bounds.Y + 2, imgsize.Width, imgsize.Height);

					// Clear the menu area
					args.Graphics.Clip = new Region(new Rectangle(args.Bounds.X, args.Bounds.Y, ClientSize.Width - args.Bounds.X, args.Bounds.Height));
					// Clears from the item's left edge to the form's right edge, so a logo drawn
					// at an earlier width leaves nothing behind.
					args.Graphics.Clear(SystemColors.MenuBar);
					// Draw the logo at the right
					args.Graphics.DrawImage(GuiComponents.Properties.Resources.zalleviaLogo, destRect);
				}
			}
		}

		/// <summary>  
		///When Size changed </summary>

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (this.Menu == null)
				return;
			
			if(logoVisible)
			{
				foreach (MenuItem item in Menu.MenuItems)
				{
					if (item.OwnerDraw)
					{
						// Toggling Enabled makes the menu redraw the first owner-drawn item, so
						// the logo moves to the new right edge.
						item.Enabled = false;
						item.Enabled = true;
						break;
					}
				}
			}
		}

		/// <summary>  
		///Event handler for the mesURING on a module menu item.</summary>
		///<param name="sender">The module menu</param>
		///<param name="e">The event arguments</param>

		protected virtual void OnMenuItemMesure(object sender, EventArgs e)
		{
		}

		/// <summary>  
		///Event handler for the popup on a module menu item.</summary>
		///<param name="sender">The module menu</param>
		///<param name="e">The event arguments</param>

		protected virtual void OnMenuPopUp(object sender, EventArgs e)
		{
		}

		private bool IsProcessActive(string procName)
		{
			IntPtr hProcessSnap = IntPtr.Zero;
			Win32.PROCESSENTRY32 pe32 = new Win32.PROCESSENTRY32();
			pe32.dwSize = (uint)Marshal.SizeOf(typeof(Win32.PROCESSENTRY32));
			ArrayList list = new ArrayList();
			if(Environment.OSVersion.Platform == PlatformID.Unix)
				return Process.GetProcessesByName(procName.ToLower().EndsWith(".exe") ? procName.Substring(0, procName.Length - 4) : procName).Length > 0;
			// Flag 2 asks for a snapshot of running processes. The method returns true if any
			// entry's executable name matches.
			hProcessSnap = Win32.CreateToolhelp32Snapshot(0x00000002, 0);
			Win32.Process32First(hProcessSnap, ref pe32);
			if(pe32.szExeFile == procName)
				list.Add(pe32.th32ProcessID);
			while(Win32.Process32Next(hProcessSnap, ref pe32) != 0)
			{
				if(pe32.szExeFile.ToLower() == procName.ToLower())
					list.Add(pe32.th32ProcessID);
			}
			Win32.CloseHandle(hProcessSnap);
			return list.Count > 0;
		}

		private void OnWatchDogTimerTick(object sender, EventArgs e)
		{
			// The form closes as soon as one tick finds no matching process.
			if(!IsProcessActive(processToWatch))
				Close();
		}

		#endregion

    }
}
