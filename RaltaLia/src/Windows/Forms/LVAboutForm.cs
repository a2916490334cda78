using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.Win32;
using RaltaLia.Localization;
using RaltaLia.Windows.Forms.Resources.Translation;
using System.Resources;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
	class LVAboutForm : LVForm, ITranslatableContainer
	{
		[ComVisible(true)]
		public ResourceManager GetRessMgr()
		{
			// Returns the translation resources of the assembly that contains this form.
			return LVLanguage.GetTranslateResManager(Assembly.GetExecutingAssembly());
		}
	#region Variables

		protected PictureBox mPictureBox;
		protected LVLabel mNameLabel;
		protected LVLabel mVersionLabel;
		protected LVLabel mCopyrightLabel;
		protected LVLanguagePropertyProvider mLanguageProvider;
		protected LinkLabel mLink;
		private LVButton mOkButton;
		private System.ComponentModel.IContainer components;

	#endregion

	#region Component methods

		/// <summary>
		/// The OK button is both AcceptButton and CancelButton, so Enter and Escape both trigger it
		/// and hide the form.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.mPictureBox = new System.Windows.Forms.PictureBox();
			this.mNameLabel = new RaltaLia.Windows.Forms.LVLabel();
			this.mVersionLabel = new RaltaLia.Windows.Forms.LVLabel();
			this.mCopyrightLabel = new RaltaLia.Windows.Forms.LVLabel();
			this.mLanguageProvider = new RaltaLia.Windows.Forms.LVLanguagePropertyProvider(this.components);
			this.mOkButton = new RaltaLia.Windows.Forms.LVButton();
			this.mLink = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// mPictureBox
			// 
			this.mPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)));
			this.mPictureBox.Location = new System.Drawing.Point(16, 16);
			this.mPictureBox.Name = "mPictureBox";
			this.mPictureBox.Size = new System.Drawing.Size(66, 187);
			this.mPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.mPictureBox.TabIndex = 0;
			this.mPictureBox.TabStop = false;
			// 
			// mNameLabel
			// 
			this.mNameLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mNameLabel.Location = new System.Drawing.Point(96, 24);
			this.mNameLabel.Name = "mNameLabel";
			this.mNameLabel.Size = new System.Drawing.Size(350, 32);
			this.mNameLabel.TabIndex = 1;
			// 
			// mVersionLabel
			// 
			this.mVersionLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mVersionLabel.Location = new System.Drawing.Point(100, 65);
			this.mVersionLabel.Name = "mVersionLabel";
			this.mVersionLabel.Size = new System.Drawing.Size(346, 23);
			this.mVersionLabel.TabIndex = 2;
			// 
			// mCopyrightLabel
			// 
			this.mCopyrightLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.mCopyrightLabel.Location = new System.Drawing.Point(101, 97);
			this.mCopyrightLabel.Name = "mCopyrightLabel";
			this.mCopyrightLabel.Size = new System.Drawing.Size(346, 34);
			this.mCopyrightLabel.TabIndex = 4;
			// 
			// mOkButton
			// 
			this.mOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.mOkButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.mOkButton.Location = new System.Drawing.Point(371, 182);
			this.mOkButton.Name = "mOkButton";
			this.mOkButton.Size = new System.Drawing.Size(75, 23);
			this.mOkButton.TabIndex = 6;
			this.mOkButton.Text = "OK";
			this.mLanguageProvider.SetTranslationID(this.mOkButton, "LKEY_3");
			this.mOkButton.Click += new System.EventHandler(this.mOkButton_Click);
			// 
			// mLink
			// 
			this.mLink.Location = new System.Drawing.Point(101, 131);
			this.mLink.Name = "mLink";
			this.mLink.Size = new System.Drawing.Size(152, 23);
			this.mLink.TabIndex = 7;
			this.mLink.TabStop = true;
			this.mLink.Text = "Visit our web site";
			this.mLanguageProvider.SetTranslationID(this.mLink, "LKEY_4");
			this.mLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.mLink_LinkClicked);
			// 
			// LVAboutForm
			// 
			this.AcceptButton = this.mOkButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.mOkButton;
			this.ClientSize = new System.Drawing.Size(458, 217);
			this.ControlBox = false;
			this.Controls.Add(this.mLink);
			this.Controls.Add(this.mOkButton);
			this.Controls.Add(this.mCopyrightLabel);
			this.Controls.Add(this.mVersionLabel);
			this.Controls.Add(this.mNameLabel);
			this.Controls.Add(this.mPictureBox);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LVAboutForm";
			this.mHelpProvider.SetShowHelp(this, true);
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "About";
			this.Closing += new System.ComponentModel.CancelEventHandler(this.OnClosing);
			((System.ComponentModel.ISupportInitialize)(this.mPictureBox)).EndInit();
			this.ResumeLayout(false);

		}

		public LVAboutForm()
		{
			InitializeComponent();

			// This line is necessary to enable translations for this form
			LVLanguage.LanguagePropertyProviderHashtable.Add(this, mLanguageProvider);
		}

	#endregion

	#region Event handling

		private void mOkButton_Click(object sender, System.EventArgs e)
		{
			this.Hide();
		}

		private void OnClosing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			// Cancelling the close keeps the form from being disposed; it is hidden instead so it
			// can be reshown.
			e.Cancel = true;
			this.Hide();
		}

    private void mLink_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
    {
      bool error = false;

      try
      {
        // The shell opens the URL with its default handler; any exception switches to the registry
        // fallback below.
        Process.Start("http://www.vendor-site.example");
      }
      catch
      {
        error = true;
      }

      if (error)
      {
        try
        {
          // Reads the open command registered for htmlfile and cuts it down to the executable
          // path: a command such as "C:\x\b.exe" -nohome loses its leading quote and then
          // everything after .exe, leaving C:\x\b.exe.
          string browserName = Microsoft.Win32.Registry.ClassesRoot.OpenSubKey(@"htmlfile\shell\open\command").GetValue("").ToString();
          if (browserName.Length > 1 && browserName[0] == '"')
          {
            browserName = browserName.Remove(0, 1);
          }

          int ndx = browserName.IndexOf(".exe");
          browserName = browserName.Remove(ndx + 4, browserName.Length - ndx - 4);

          // Any error in the fallback is swallowed, so a failed launch shows nothing to the user.
          Process.Start(browserName, "http://www.vendor-site.example");
        }
        catch
        {
        }
      }
    }

    [ComVisible(true)]
	public override void OnTranslate(object paramSender, System.EventArgs paramEvent)
	{
		base.OnTranslate (paramSender, paramEvent);
		// The link caption is set again after the base translation pass, so it follows the current
		// language.
		mLink.Text = Strings.VisitOurWebsite;
	}

	#endregion

	#region Exposed public methods and properties

		/// <summary>
		/// The title that is displayed at the top of the dialog.
		/// </summary>
		[ComVisible(true)]
		public string Title
		{
			get {return Text;}
			set {Text = value;}
		}

		/// <summary>
		/// The name of the software to be displayed. Obviously.
		/// </summary>
		[ComVisible(true)]
		public string SoftName
		{
			get {return mNameLabel.Text;}
			set {mNameLabel.Text = value;}
		}

		/// <summary>
		/// The version of the software to be displayed.
		/// </summary>
		[ComVisible(true)]
		public string Version
		{
			// This property is write-only; it prefixes the value with the translated LKEY_1 text
			// and a space.
			set {mVersionLabel.Text = LVLanguage.GetText("LKEY_1", Assembly.GetExecutingAssembly())+" "+value;}
		}

		/// <summary>
		/// The year of the copyright to be displayed.
		/// </summary>
		[ComVisible(true)]
		public string Year
		{
			// It follows the same pattern as Version, using the translated LKEY_2 text as the
			// prefix.
			set {mCopyrightLabel.Text = LVLanguage.GetText("LKEY_2", Assembly.GetExecutingAssembly())+" "+value;}
		}

		/// <summary>
		/// The text that will be displayed in the link textbox
		/// </summary>
		[ComVisible(true)]
		public string VisitOurWebsiteLabel
		{
			set {mLink.Text = value;}
		}

		/// <summary>
		/// The picture box used to display the logo
		/// </summary>
		[ComVisible(true)]
		public	PictureBox PictureBox
		{
			get {return mPictureBox;}
			set {mPictureBox = value;}
		}

		/// <summary>
		/// The label used to display the name of the software
		/// </summary>
		[ComVisible(true)]
		public	LVLabel NameLabel
		{
			get {return mNameLabel;}
			set {mNameLabel = value;}
		}

		/// <summary>
		/// The label used to display the version of the software
		/// </summary>
		[ComVisible(true)]
		public LVLabel VersionLabel
		{
			get {return mVersionLabel;}
			set {mVersionLabel = value;}
		}

		/// <summary>
		/// The label used to display the copyright
		/// </summary>
		[ComVisible(true)]
		public LVLabel CopyrightLabel
		{
			get {return mCopyrightLabel;}
			set {mCopyrightLabel = value;}
		}

	#endregion
	}
}
