/*
 * Shows a single message label in a small tool-window form that works in two modes, chosen by
 * LVMessagePopper.Type. In Tooltip mode, becoming visible places it beside the cursor, sizes it
 * from the text length, and flips it to the left if it would run off the screen. SetMaxExposure
 * starts a timer whose handler asks LVMessagePopper to close the popup. WndProc swallows hit-test
 * and set-cursor messages.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Timers;
using RaltaLia.Windows.Forms;

namespace RaltaLia
{
    internal class LVMessageWindow : System.Windows.Forms.Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.Container components;
        private System.Windows.Forms.Label mMessageLabel;
        /// <summary>
        /// Decides the tooltip behaviour in VisibleChanged and SetMaxExposure; the parameterless
        /// constructor sets Message.
        /// </summary>
        private LVMessagePopper.Type mType;
        /// <summary>
        /// With no SynchronizingObject set, System.Timers.Timer raises Elapsed on a thread-pool
        /// thread rather than the UI thread.
        /// </summary>
        private System.Timers.Timer mTimer;

        /// <summary>
        /// Win32 message numbers for WM_SETCURSOR and WM_NCHITTEST, the two messages that WndProc
        /// filters out.
        /// </summary>
        private const int WM_SETCURSOR = 32;
        private const int WM_NCHITTEST = 132;

        public LVMessageWindow()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            mType = LVMessagePopper.Type.Message;
        }

        public LVMessageWindow(string message, LVMessagePopper.Type type)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            mMessageLabel.Text = message;

            mType = type;
        }

        public LVMessageWindow(Form owner, string message, LVMessagePopper.Type type)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            Owner = owner;

            mMessageLabel.Text = message;

            mType = type;
        }

        [ComVisible(true)]
        public void ChangeMessage(string message)
        {
            // Null becomes empty, so the Text.Length used when sizing the tooltip stays valid.
            if (message == null)
            {
                message = "";
            }
            mMessageLabel.Text = message;
        }

        [ComVisible(true)]
        public void ChangeFont(Font font)
        {
            mMessageLabel.Font = font;
        }

        [ComVisible(true)]
        public void ChangeSize(Size size)
        {
            // The label and the form get the same size so that the label fills the window.
            mMessageLabel.Size = size;
            Size = size;
        }

        [ComVisible(true)]
        public void SetMaxExposure(int milliseconds)
        {
            // Only tooltip windows get a timer; for other types the call does nothing. Each call
            // creates another timer.
            if (mType == LVMessagePopper.Type.Tooltip)
            {
                mTimer = new System.Timers.Timer();
                mTimer.Interval = (double)milliseconds;
                mTimer.Enabled = true;
                mTimer.Elapsed += new ElapsedEventHandler(mTimer_Elapsed);
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.mMessageLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // mMessageLabel
            // 
            this.mMessageLabel.BackColor = System.Drawing.Color.Transparent;
            this.mMessageLabel.Location = new System.Drawing.Point(0, 0);
            this.mMessageLabel.Name = "mMessageLabel";
            this.mMessageLabel.Size = new System.Drawing.Size(440, 64);
            this.mMessageLabel.TabIndex = 0;
            this.mMessageLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // LVMessageWindow
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(440, 64);
            this.ControlBox = false;
            this.Controls.Add(this.mMessageLabel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LVMessageWindow";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.VisibleChanged += new System.EventHandler(this.LVMessageWindow_VisibleChanged);
            this.ResumeLayout(false);

        }
        #endregion

        private void LVMessageWindow_VisibleChanged(object sender, EventArgs e)
        {
            // Runs only when the window is shown, not when it is hidden.
            if (mType == LVMessagePopper.Type.Tooltip && Visible)
            {
                DesktopLocation = new Point(Cursor.Position.X + 20, Cursor.Position.Y + 10);

                this.MinimumSize = new Size(0, 0);
                this.Font = new Font("Times New Roman", 10);
                // Width is estimated at 8 pixels per character, so a 25-character message gives a
                // client area of 200x20.
                ClientSize = new Size(mMessageLabel.Text.Length * 8, 20);
                this.BackColor = Color.Beige;
                mMessageLabel.Size = ClientSize;

                // If the right edge passes the screen, the window moves left of the cursor: with
                // the cursor at x = 1900 and a width of 200, it goes to x = 1680.
                if (Location.X + Width > Screen.GetBounds(this).Right)
                {
                    DesktopLocation = new Point(Cursor.Position.X - 20 - Width, Cursor.Position.Y + 10);
                }
            }
        }


        private void mTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // The timer is stopped and released before closing, so the close happens only once.
            mTimer.Enabled = false;
            mTimer = null;
            LVMessagePopper.Close();
        }

        protected override void WndProc(ref Message m)
        {
            // These two messages never reach the base handler, so the form's standard hit-testing
            // and cursor handling are skipped.
            if ((m.Msg == WM_NCHITTEST) || (m.Msg == WM_SETCURSOR))
            {
                //do not do anything
            }
            else
            {
                base.WndProc(ref m);
            }
        }
    }
}
