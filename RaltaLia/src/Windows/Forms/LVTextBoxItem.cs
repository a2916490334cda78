using System;
using System.Drawing;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// A grid cell holding an editable LVTextBox; its TextChanged is raised with the item as sender.
	/// </summary>
	internal class LVTextBoxItem : LVStaticItem, ITranslatable
	{
		/// <summary>
		/// Leaves mControl for the derived cell to create.
		/// </summary>
		public LVTextBoxItem()
		{
		}

		public LVTextBoxItem(Form paramParentForm)
		{
			mControl = new LVTextBox();
			mControl.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.World);
			mControl.Text = "";
			mControl.BackColor = Color.White;
			((TextBox)mControl).BorderStyle = BorderStyle.Fixed3D;
			((TextBox)mControl).AutoSize = false;
			mControl.TextChanged += new EventHandler(LVTextBoxItem_TextChanged);
			mParentForm = paramParentForm;
		}

		public event EventHandler TextChanged;

		/// <summary>
		/// The cell holds the user's data, so a language change leaves it as it is.
		/// </summary>
		public virtual void OnTranslate(object paramSender, EventArgs paramEvent)
		{
		}

		protected void LVTextBoxItem_TextChanged(object sender, EventArgs e)
		{
			if (TextChanged != null)
				TextChanged(this, e);
		}
	}
}
