/*
 * Wraps a Button as an LVStaticItem exposed to COM, with Tahoma, white-background defaults set
 * when it is built for a form. Clicks are re-raised with the item, not the inner button, as
 * sender.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	#region LVButtonItem Class
	/// <summary>
	/// Summary description for LVButtonItem.
	/// </summary>
	[Guid("7170C92B-A118-4ad5-A400-01E366553EF6"),
	ClassInterface(ClassInterfaceType.AutoDual)]
	internal class LVButtonItem
		: LVStaticItem
	{
		#region Constructors
		public LVButtonItem(Form paramParentForm)
			: base()
		{
			mControl = new Button();

			#region Set Default Property Values
			Font lFont = new System.Drawing.Font("Tahoma", (float)11, FontStyle.Regular, GraphicsUnit.World);
			mControl.Font = lFont;
			mControl.Text = "";
			mControl.BackColor = Color.White;
			mControl.Enabled = true;
			((Button)mControl).Click += new System.EventHandler(LVButtonItem_Click);
			#endregion

			mParentForm = paramParentForm;
		}
		#endregion

        #region Constructors
        /// <summary>
        /// Assigns neither mControl nor mParentForm itself, so members reaching the wrapped button
        /// need the other constructor.
        /// </summary>
        public LVButtonItem()
        {
        }
        #endregion

		#region Public Events
		[method: ComVisible(true)]
		new public event EventHandler Click;
		#endregion

		#region Protected Methods
		/// <summary>
		/// Re-raises the button's click with this item as sender; with no subscriber it does
		/// nothing.
		/// </summary>
		private void LVButtonItem_Click(object sender,System.EventArgs e)
		{
			if (Click != null)
				Click(this, e);
		}
		#endregion
	}
	#endregion
}
