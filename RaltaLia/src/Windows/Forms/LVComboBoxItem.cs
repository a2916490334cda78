/*
 * Wraps a ComboBox as an LVStaticItem exposed to COM. The form constructor creates a
 * drop-down-list combo box in Tahoma on white. Each property passes straight through to it, so the
 * item holds no state beyond the wrapped control and parent form. Selection changes come back out
 * as the item's own SelectedIndexChanged and SelectedValueChanged events, with the item as sender.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	#region LVComboBoxItem Class
	/// <summary>
	/// Summary description for LVComboBoxItem.
	/// </summary>
	[Guid("7E082608-7AAF-4f0d-87E4-A90A716B288D"),
	ClassInterface(ClassInterfaceType.AutoDual)]
	internal class LVComboBoxItem
		: LVStaticItem
	{
		#region Constructors
		public LVComboBoxItem(Form paramParentForm)
			: base()
		{
			// Every property casts mControl to ComboBox, and the cast holds because this
			// constructor creates one.
			mControl = new ComboBox();
			
			#region Set Default Property Values
			Font lFont = new System.Drawing.Font("Tahoma", (float)11, FontStyle.Regular, GraphicsUnit.World);
			mControl.Font = lFont;
			mControl.Text = "";
			mControl.BackColor = Color.White;
			((ComboBox)mControl).DropDownStyle = ComboBoxStyle.DropDownList;
			mControl.Enabled = true;
			((ComboBox)mControl).SelectedIndexChanged += new System.EventHandler(LVComboBoxItem_SelectedIndexChanged);
			((ComboBox)mControl).SelectedValueChanged += new System.EventHandler(LVComboBoxItem_SelectedValueChanged);

			#endregion

			mParentForm = paramParentForm;
		}

        #region Constructors
        /// <summary>
        /// Creates no control; the properties need the combo box the form constructor makes.
        /// </summary>
        public LVComboBoxItem()
        {
        }
        #endregion
        #endregion
		
		#region Public Events
		/// <summary>
		/// Both events use new to hide same-named inherited members and are raised from the
		/// handlers wired in the constructor.
		/// </summary>
		[method: ComVisible(true)]
		new public event EventHandler SelectedIndexChanged;

		[method: ComVisible(true)]
		new public event EventHandler SelectedValueChanged;

		#endregion

		#region Public Properties
		[ComVisible(true)]
		public ComboBox.ObjectCollection Items
		{
			[ComVisible(true)]
			get
			{
				// Returns the live collection, so changes made through it act on the combo box
				// directly.
				return ((ComboBox)mControl).Items;
			}
		}
	
		[ComVisible(true)]
		public object SelectedItem
		{
			[ComVisible(true)]
			get
			{
				return ((ComboBox)mControl).SelectedItem;
			}
			[ComVisible(true)]
			set
			{
				((ComboBox)mControl).SelectedItem = value;
			}
		}
	
		[ComVisible(true)]
		public int MaxDropDownItems
		{
			[ComVisible(true)]
			get
			{
				return ((ComboBox)mControl).MaxDropDownItems;
			}
			[ComVisible(true)]
			set
			{
				((ComboBox)mControl).MaxDropDownItems = value;
			}
		}
	
		[ComVisible(true)]
		public string SelectedText
		{
			[ComVisible(true)]
			get
			{
				return ((ComboBox)mControl).SelectedText;
			}
			[ComVisible(true)]
			set
			{
				((ComboBox)mControl).SelectedText = value;
			}
		}
	
		[ComVisible(true)]
		public object SelectedValue
		{
			[ComVisible(true)]
			get
			{
				return ((ComboBox)mControl).SelectedValue;
			}
			[ComVisible(true)]
			set
			{
				((ComboBox)mControl).SelectedValue = value;
			}
		}
	
		/// <summary>
		/// Setting it fires SelectedIndexChanged, which the item re-raises; -1 clears the selection
		/// and an index past the last item throws.
		/// </summary>
		[ComVisible(true)]
		public int SelectedIndex
		{
			[ComVisible(true)]
			get
			{
				return ((ComboBox)mControl).SelectedIndex;
			}
			[ComVisible(true)]
			set
			{
				((ComboBox)mControl).SelectedIndex = value;
			}
		}
	
		/// <summary>
		/// Turning Sorted on reorders Items, so saved indexes may then point at other entries.
		/// </summary>
		[ComVisible(true)]
		public bool Sorted
		{
			[ComVisible(true)]
			get
			{
				return ((ComboBox)mControl).Sorted;
			}
			[ComVisible(true)]
			set
			{
				((ComboBox)mControl).Sorted = value;
			}
		}
		#endregion

		#region Protected Methods
		/// <summary>
		/// Re-raises with this item as sender; with no subscriber nothing is called.
		/// </summary>
		private void LVComboBoxItem_SelectedIndexChanged(object sender,System.EventArgs e)
		{
			if (SelectedIndexChanged != null)
				SelectedIndexChanged(this, e);
		}

		/// <summary>
		/// Same forwarding for value changes, again with this item as sender.
		/// </summary>
		private void LVComboBoxItem_SelectedValueChanged(object sender,System.EventArgs e)
		{
			if (SelectedValueChanged != null)
				SelectedValueChanged(this, e);
		}
		#endregion
	}
	#endregion
}
