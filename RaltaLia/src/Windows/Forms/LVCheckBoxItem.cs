/*
 * Wraps a CheckBox as an LVStaticItem exposed to COM. The form constructor builds the check box
 * with Tahoma, a white background and unchecked defaults. Every property reads or writes the
 * wrapped control directly, so the item caches nothing. Changes of the checked state come back out
 * as CheckChanged with the item as sender.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	#region LVCheckBoxItem Class
	/// <summary>
	/// Summary description for LVCheckBoxItem.
	/// </summary>
	[Guid("5F7BD5E2-7FEE-469d-B0BD-0EC3683162D1"),
	ClassInterface(ClassInterfaceType.AutoDual)]
	internal class LVCheckBoxItem
		: LVStaticItem
	{
		#region Constructors
		public LVCheckBoxItem(Form paramParentForm)
			: base()
		{
			mControl = new CheckBox();
			
			#region Set Default Property Values
			// GraphicsUnit.World sizes the font in world units, not points.
			Font lFont = new System.Drawing.Font("Tahoma", (float)11, FontStyle.Regular, GraphicsUnit.World);
			mControl.Font = lFont;
			mControl.Text = "";
			mControl.BackColor = Color.White;
			mControl.Enabled = true;
			((CheckBox)mControl).Checked = false;
			((CheckBox)mControl).CheckedChanged += new System.EventHandler(LVCheckBoxItem_CheckedChanged);
			#endregion

			mParentForm = paramParentForm;
		}

        #region Constructors
        /// <summary>
        /// Creates no control here; the properties cast mControl to CheckBox and rely on the
        /// control the other constructor makes.
        /// </summary>
        public LVCheckBoxItem()
        {
        }
        #endregion
		#endregion
		
		#region Public Properties
		[ComVisible(true)]
		public bool Checked
		{
			[ComVisible(true)]
			get
			{
				return ((CheckBox)mControl).Checked;
			}
			[ComVisible(true)]
			set
			{
				((CheckBox)mControl).Checked = value;
			}
		}
	
		[ComVisible(true)]
		public Appearance Appearance
		{
			[ComVisible(true)]
			get
			{
				return ((CheckBox)mControl).Appearance;
			}
			[ComVisible(true)]
			set
			{
				((CheckBox)mControl).Appearance = value;
			}
		}
	
		[ComVisible(true)]
		public FlatStyle FlatStyle
		{
			[ComVisible(true)]
			get
			{
				return ((CheckBox)mControl).FlatStyle;
			}
			[ComVisible(true)]
			set
			{
				((CheckBox)mControl).FlatStyle = value;
			}
		}
	
		[ComVisible(true)]
		public Color CheckedBackColor
		{
			[ComVisible(true)]
			get
			{
				// Lives on the check box's FlatAppearance rather than on the control itself.
				return ((CheckBox)mControl).FlatAppearance.CheckedBackColor;
			}
			[ComVisible(true)]
			set
			{
				((CheckBox)mControl).FlatAppearance.CheckedBackColor = value;
			}
		}
	
		[ComVisible(true)]
		public ContentAlignment CheckAlign
		{
			[ComVisible(true)]
			get
			{
				return ((CheckBox)mControl).CheckAlign;
			}
			[ComVisible(true)]
			set
			{
				((CheckBox)mControl).CheckAlign = value;
			}
		}
	
		[ComVisible(true)]
		public ContentAlignment TextAlign
		{
			[ComVisible(true)]
			get
			{
				return ((CheckBox)mControl).TextAlign;
			}
			[ComVisible(true)]
			set
			{
				((CheckBox)mControl).TextAlign = value;
			}
		}
		#endregion

		#region Public Events
		/// <summary>
		/// Raised each time the wrapped control's CheckedChanged fires, which includes setting
		/// Checked through the property above.
		/// </summary>
		[method: ComVisible(true)]
		new public event EventHandler CheckChanged;
		#endregion

		#region Protected Methods
		/// <summary>
		/// Forwards with this item as sender, so handlers see the wrapper rather than the inner
		/// CheckBox; with no subscriber nothing happens.
		/// </summary>
		protected void LVCheckBoxItem_CheckedChanged(object sender,System.EventArgs e)
		{
			if (CheckChanged != null)
				CheckChanged(this, e);
		}
		#endregion
	}
	#endregion
}
