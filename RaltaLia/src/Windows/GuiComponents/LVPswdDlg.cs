/*
 * Shows a modal password prompt and controls what happens to its owner window depending on the
 * result. The typed text is encrypted with LVXmlFileSettings.EncryptValue and compared with the
 * encrypted password given to the constructor. Three failures, counted in mAttempts, abort the
 * dialog. The "forgotten" button instead accepts a CD in a drive whose label starts with the CD
 * key. When the dialog closes without a valid password, its owner is closed, or the whole process
 * is ended if there is no owner.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Alletec.SysInfo;
using System.Windows.Forms.Design;
using RaltaLia.Localization;
using RaltaLia.Util;
using RaltaLia.Windows.Forms;

namespace RaltaLia.Windows.GuiComponents
{
    internal class LVPswdDlg : RaltaLia.Windows.Forms.LVForm, RaltaLia.Localization.ITranslatableContainer
    {
        #region Constructor
        public LVPswdDlg(string cdKey, string encryptedSettingsPassword)
        {
            this.cdKey = "";
            this.cdKey = cdKey;
            this.mOwnerDialog = null;
            // The counter holds the number of the attempt now being made, so it starts at 1.
            mAttempts = 1; //first attempt
            this.encryptedSettingsPassword = encryptedSettingsPassword;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Registers the language provider before SetLanguage, so the texts assigned in
            // InitializeComponent are replaced by the current culture's translations.
            RaltaLia.Localization.LVLanguage.LanguagePropertyProviderHashtable.Add(this, mLanguageProvider);
            mPswdValid = false;
            SetLanguage(Thread.CurrentThread.CurrentUICulture.Name);
        }
        #endregion

        protected string cdKey;

        #region Methods::public
        [ComVisible(true)]
        public ResourceManager GetRessMgr()
        {
            return LVLanguage.GetTranslateResManager(Assembly.GetExecutingAssembly());
        }
        [ComVisible(true)]
        public bool PasswordValid
        {
            [ComVisible(true)]
            get { return mPswdValid; }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion
        #region Methods::component designer generated code
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mPswdLbl = new LVLabel();
            this.mPswdTb = new LVTextBox();
            this.mPswdBtn = new LVButton();
            this.mPswdForgotten = new LVButton();
            this.mLanguageProvider = new LVLanguagePropertyProvider(this.components);
            this.SuspendLayout();
            this.mPswdLbl.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F,
                System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
            this.mPswdLbl.Location = new System.Drawing.Point(16, 16);
            this.mPswdLbl.Name = "mPswdLbl";
            this.mPswdLbl.Size = new System.Drawing.Size(288, 32);
            this.mPswdLbl.TabIndex = 0;
            this.mPswdLbl.Text = "Please enter your password";
            mLanguageProvider.SetTranslationID(mPswdLbl, "LKEY_12");

            this.mPswdTb.Location = new System.Drawing.Point(16, 56);
            this.mPswdTb.Name = "mPswdTb";
            this.mPswdTb.PasswordChar = '*';
            this.mPswdTb.Size = new System.Drawing.Size(280, 20);
            this.mPswdTb.TabIndex = 1;

            this.mPswdBtn.Location = new System.Drawing.Point(224, 88);
            this.mPswdBtn.Name = "mPswdBtn";
            this.mPswdBtn.Size = new System.Drawing.Size(75, 23);
            this.mPswdBtn.TabIndex = 2;
            this.mPswdBtn.Text = "OK";
            mLanguageProvider.SetTranslationID(mPswdBtn, "LKEY_14");
            this.mPswdBtn.Click += new System.EventHandler(this.mPswdBtn_Click);

            this.mPswdForgotten.Location = new System.Drawing.Point(16, 88);
            this.mPswdForgotten.Name = "mPswdForgotten";
            this.mPswdForgotten.Size = new System.Drawing.Size(153, 23);
            this.mPswdForgotten.TabIndex = 3;
            this.mPswdForgotten.Text = "Forgot Password ?";
            mLanguageProvider.SetTranslationID(mPswdForgotten, "LKEY_13");
            this.mPswdForgotten.Click += new System.EventHandler(this.mPswdForgotten_Click);

            this.AcceptButton = this.mPswdBtn;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(314, 121);
            this.Controls.Add(this.mPswdForgotten);
            this.Controls.Add(this.mPswdBtn);
            this.Controls.Add(this.mPswdTb);
            this.Controls.Add(this.mPswdLbl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LVPswdDlg";
            this.mHelpProvider.SetShowHelp(this, true);
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Password Protection";
            mLanguageProvider.SetTranslationID(this, "LKEY_11");
            this.Closed += new System.EventHandler(this.LVPswdDlg_Closed);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
        #region Methods::public
        [ComVisible(true)]
        public static bool CheckAppCD(string cdKey)
        {
            string[] drives = Directory.GetLogicalDrives();
            foreach (string d in drives)
            {
                Uri uri;
                try
                {
                    uri = new Uri(d);
                    // Skips drive letters A and B and checks only drives that VolumeInfo reports
                    // as CD-ROM.
                    if (uri.AbsolutePath.Substring(0, 1) != "A" && uri.AbsolutePath.Substring(0, 1) != "B")
                    {
                        VolumeInfo v = new VolumeInfo(uri);
                        if (v.VolumeType == Alletec.SysInfo.VolumeTypes.CDROM)
                        {
                            if (v.Label.StartsWith(cdKey))
                                return true;
                        }
                    }
                }
                catch
                {
                    // Any exception while checking a drive ends the whole scan with false, even if
                    // later drives were not checked.
                    return false;
                }
            }
            return false;
        }
        #endregion
        #region non-public

        private int mAttempts;

        private string encryptedSettingsPassword;
        /// <summary>
        /// in addition to the Dialog.Owner property, another
        /// Owner to show when this dialog is done perfoming.
        /// </summary>
        private IWin32Window mOwnerDialog;

        /// <summary>
        /// Encrypts the candidate and compares it with the stored encrypted value, so the plain
        /// password is never compared directly.
        /// </summary>
        private bool ValidatePassword(string source)
        {
            string encryptedPass = LVXmlFileSettings.EncryptValue(source);            
            return (this.encryptedSettingsPassword.CompareTo(encryptedPass) == 0);
        }
        private void mPswdBtn_Click(object sender, System.EventArgs e)
        {
            try
            {
                // If validation throws, the error message is shown and the attempt is not counted.
                // CheckPassword is skipped and the text box keeps its contents.
                mPswdValid = ValidatePassword(mPswdTb.Text);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                mPswdValid = false;
                return;
            }
            mPswdTb.Text = "";
            CheckPassword();
        }

        private bool isClosing;

        private void LVPswdDlg_Closed(object sender, System.EventArgs e)
        {
            // A close without a valid password closes the owner as well. The isClosing flag stops
            // the owner's own close from starting this again.
            if (mPswdValid == false)
            {
                if (this.Owner != null)
                {
                    if (!this.Owner.Disposing && !isClosing)
                    {
                        isClosing = true;
                        this.Owner.Close();
                    }
                }
                else
                {
                    // With no owner window, a failed dialog ends the current process.
                    System.Diagnostics.Process thisProcess = System.Diagnostics.Process.GetCurrentProcess();
                    thisProcess.Kill();
                }
            }
        }
        #endregion
        [ComVisible(true)]
        public void CheckPassword()
        {
            if (!PasswordValid)
            {

                // Attempts run 1, 2, 3: after failures on attempts 1 and 2 the counter moves on
                // and the dialog stays shown. A failure on attempt 3 shows the final message and
                // closes the dialog with Abort.
                if (this.mAttempts == 3)
                {
                    string message = LVLanguage.GetText("LKEY_19", Assembly.GetExecutingAssembly());
                    string title = LVLanguage.GetText("LKEY_20", Assembly.GetExecutingAssembly());
                    MessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    DialogResult = DialogResult.Abort;
                    Close();
                }
                else
                {
                    string message = LVLanguage.GetText("LKEY_21", Assembly.GetExecutingAssembly());
                    string title = LVLanguage.GetText("LKEY_22", Assembly.GetExecutingAssembly());
                    MessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Stop);
                    mAttempts++;
                    Show();
                }
            }
            else
            {
                // On success the owner is shown again only when no extra owner dialog was given;
                // otherwise that case is handled in ShowDialog.
                mAttempts++;
                DialogResult = DialogResult.OK;
                Close();
                if (base.Owner != null && mOwnerDialog == null)
                {
                    base.Owner.Show();
                }
            }
        }
        /// <summary>
        /// Runs this dialog modally over owner. After a valid result it reopens owner as a modal
        /// dialog over ownerDialog, which requires owner to be a Form.
        /// </summary>
        [ComVisible(true)]
        public void ShowDialog(IWin32Window owner, IWin32Window ownerDialog)
        {
            mOwnerDialog = ownerDialog;
            base.ShowDialog(owner);
            if (mPswdValid == true)
            {
                ((Form)owner).ShowDialog(mOwnerDialog);
            }
        }
        private void mPswdForgotten_Click(object sender, EventArgs e)
        {
            // A matching CD marks the password as valid but closes with Abort, so callers that
            // check PasswordValid still let the user through.
            if (CheckAppCD(this.cdKey))
            {
                mPswdValid = true;
                this.DialogResult = DialogResult.Abort;
                this.Close();
            }
            else
            {
                string message = LVLanguage.GetText("LKEY_17", Assembly.GetExecutingAssembly());
                string title = LVLanguage.GetText("LKEY_18", Assembly.GetExecutingAssembly());
                MessageBox.Show(this, message, title, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private LVLanguagePropertyProvider mLanguageProvider;

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        private LVLabel mPswdLbl;
        private LVTextBox mPswdTb;
        private LVButton mPswdBtn;
        private LVButton mPswdForgotten;
        private bool mPswdValid;
    }
}
