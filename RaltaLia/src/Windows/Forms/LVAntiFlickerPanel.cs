using System;
using System.Windows.Forms;
using RaltaLia.Localization;

namespace RaltaLia.Windows.Forms
{
	#region LVAntiFlickerPanel Class
	/// <summary>
	/// Summary description for LVAntiFlickerPanel.
	/// </summary>
	internal class LVAntiFlickerPanel
		:Panel
	{
		#region Constructors
		public LVAntiFlickerPanel()
		{
			// Double buffereing is used to eliminate flicker.
			this.SetStyle(ControlStyles.DoubleBuffer, true);
			// ResizeRedraw repaints the whole panel on every resize, not just the newly exposed
			// strip.
			this.SetStyle(ControlStyles.ResizeRedraw, true);
			this.SetStyle(ControlStyles.UserPaint, true);
			// DoubleBuffer hides flicker only when UserPaint and AllPaintingInWmPaint are also
			// set, as here.
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
		}
		#endregion
	}
	#endregion
}
