using System;
using System.Drawing;
using System.Windows.Forms;

namespace RaltaLia
{
	/// <summary>
	/// Modeless box telling the user that a typed value was refused; the grid keeps running
	/// while it is shown.
	/// </summary>
	internal class LVErrorMessageBox : Form
	{
		private Label mLabel;

		public LVErrorMessageBox(string message)
		{
			mLabel = new Label();
			mLabel.Dock = DockStyle.Fill;
			mLabel.TextAlign = ContentAlignment.MiddleCenter;
			Button ok = new Button();
			ok.Text = "OK";
			ok.Dock = DockStyle.Bottom;
			ok.Click += new EventHandler(OnOk);
			Controls.Add(mLabel);
			Controls.Add(ok);
			AcceptButton = ok;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			TopMost = true;
			ClientSize = new Size(300, 100);
			Message = message;
		}

		public string Message
		{
			get { return mLabel.Text; }
			set { mLabel.Text = value; }
		}

		private void OnOk(object sender, EventArgs e)
		{
			Close();
		}
	}
}
