using System;
using System.Drawing;
using System.Windows.Forms;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// One cell of the static grids and info tables. It wraps the control shown in the cell, which
	/// the column places on its panel. The plain cell is a text label; the typed cells (button,
	/// check box, combo box, colour, text box) derive from this class and make their own control.
	/// </summary>
	internal class LVStaticItem
	{
		protected Control mControl;
		protected Form mParentForm;
		private bool mShowItem;

		/// <summary>
		/// Leaves mControl for the derived cell to create.
		/// </summary>
		public LVStaticItem()
		{
			mShowItem = true;
		}

		public LVStaticItem(Form paramParentForm)
			: this()
		{
			mControl = new Label();
			mControl.Font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.World);
			mControl.Text = "";
			mControl.BackColor = Color.White;
			mControl.Click += new EventHandler(OnControlClick);
			mParentForm = paramParentForm;
		}

		/// <summary>
		/// Raised with this item as sender when the plain cell is clicked.
		/// </summary>
		public event EventHandler Click;

		public Control Control
		{
			get { return mControl; }
		}

		public Point Location
		{
			get { return mControl.Location; }
			set { mControl.Location = value; }
		}

		public Size Size
		{
			get { return mControl.Size; }
			set { mControl.Size = value; }
		}

		public Color BackColor
		{
			get { return mControl.BackColor; }
			set { mControl.BackColor = value; }
		}

		public Form ParentForm
		{
			get { return mParentForm; }
			set { mParentForm = value; }
		}

		/// <summary>
		/// A hidden cell takes no room when its grid is rebuilt.
		/// </summary>
		public bool ShowItem
		{
			get { return mShowItem; }
			set { mShowItem = value; }
		}

		public virtual void Dispose()
		{
			if (mControl != null)
				mControl.Dispose();
		}

		private void OnControlClick(object sender, EventArgs e)
		{
			if (Click != null)
				Click(this, e);
		}
	}
}
