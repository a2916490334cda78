/*
 * Builds a list item that shows a color swatch next to its R,G,B values inside a white panel, and
 * lets the user pick a new color by clicking either label. The form-taking constructor creates the
 * panel and both labels and wires both labels' Click to OnClick. OnClick opens a color dialog,
 * writes the chosen color back through ItemColor so the swatch and text update together, and then
 * raises ColorChanged.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Summary description for LVColorItem.
	/// </summary>
	class LVColorItem : LVStaticItem
	{
		public LVColorItem(System.Windows.Forms.Form paramParentForm)
		{
			// Starting at -1 means clicks do nothing until a caller sets Index to another value.
			index = -1;

			mControl = new System.Windows.Forms.Panel();
			System.Drawing.Font newFont = new System.Drawing.Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.World);
			mControl.Font = newFont;
			((Panel)mControl).Text = "";
			mControl.BackColor = System.Drawing.Color.White;
			mControl.Enabled = true;

			colorLabel = new LVLabel();
			mControl.Controls.Add(colorLabel);
			colorLabel.Location = new System.Drawing.Point(2, 2); ;
			colorLabel.Name = "colorLabel";
			colorLabel.Size = new System.Drawing.Size(15, 12);
			colorLabel.BackColor = System.Drawing.Color.White;
			colorLabel.Text = "";
			colorLabel.Click += new EventHandler(this.OnClick);

			txtColorLabel = new LVLabel();
			mControl.Controls.Add(txtColorLabel);
			txtColorLabel.Location = new System.Drawing.Point(colorLabel.Right + 2, 0); ;
			txtColorLabel.Name = "txtColorLabel";
			// The panel still has its default size here, so the text label copies that size, and
			// nothing in this class resizes it later.
			txtColorLabel.Size = new System.Drawing.Size(mControl.Width, mControl.Height);
			txtColorLabel.Text = "";
			txtColorLabel.BackColor = System.Drawing.Color.White;
			txtColorLabel.Click += new EventHandler(this.OnClick);

			mParentForm = paramParentForm;
		}

		private LVLabel colorLabel;
		private LVLabel txtColorLabel;

		private int index;

		public LVColorItem()
		{
			index = -1;
		}

		/// <summary>
		/// The color used as the backcolor of the item
		/// </summary>
        [ComVisible(true)]
        public System.Drawing.Color ItemColor
        {
            [ComVisible(true)]
            get
            {
                return colorLabel.BackColor;
            }
            [ComVisible(true)]
            set
            {
                colorLabel.BackColor = value;

                // Shows each component in decimal, so a color of (255, 128, 0) reads "255,128,0";
                // the alpha value is not shown.
                txtColorLabel.Text = value.R.ToString("0") + "," +
                    value.G.ToString("0") + "," + value.B.ToString("0");
            }
        }

        [ComVisible(true)]
        public int Index
        {
            [ComVisible(true)]
            get
            {
                return index;
            }
            [ComVisible(true)]
            set
            {
                index = value;
            }
        }

        [ComVisible(true)]
        public BorderStyle BorderStyle
        {
            [ComVisible(true)]
            set
            {
                colorLabel.BorderStyle = value;
            }
        }

        [ComVisible(true)]
        public bool TextVisible
        {
            [ComVisible(true)]
            set
            {
                txtColorLabel.Visible = value;
            }
        }

        [ComVisible(true)]
        public override void Dispose()
        {
            // The parameterless constructor never creates the labels, so both may be null here.
            if (colorLabel != null)
                colorLabel.Dispose();
            if (txtColorLabel != null)
                txtColorLabel.Dispose();

            base.Dispose();
        }

		/// <summary>
		/// This event is raised when a new color is selected.
		/// </summary>
        [method: ComVisible(true)]
        public event EventHandler ColorChanged;

		/// <summary>
		/// This event method is raised when the color swatch or its text is clicked
		/// </summary>
		/// <param name="sender">the source of the event</param>
		/// <param name="e">The event arguments.</param>
		private void OnClick(object sender, EventArgs e)
		{
			System.Windows.Forms.ColorDialog cd = new System.Windows.Forms.ColorDialog();

			// A value of -1 marks the item as not yet indexed, and clicks on either label are
			// ignored.
			if (index != -1)
			{
				cd.Color = colorLabel.BackColor;
				cd.ShowDialog();
				// The dialog result is not checked; after Cancel, cd.Color keeps the preset swatch
				// color, so that color is written back and ColorChanged still fires.
				ItemColor = cd.Color;
				// Listeners receive this item as the sender and the original click's arguments.
				if (ColorChanged != null)
					ColorChanged(this, e);
			}
		}
	}
}
