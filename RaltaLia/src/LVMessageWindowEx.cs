/*
 * Adds one button under the inherited message label and forwards its clicks as the parameterless
 * ButtonClick event. The base constructor builds the label first, then this class's
 * InitializeComponent adds the button and enlarges the client area to 440x112.
 */
using RaltaLia.Windows.Forms;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia
{
    internal class LVMessageWindowEx : LVMessageWindow
    {
        [ComVisible(true)]
        public delegate void LVMessageWindowExEvent();
        [method: ComVisible(true)]
        public event LVMessageWindowExEvent ButtonClick;

        private System.ComponentModel.IContainer components;
        private LVButton buttonItem;

        public LVMessageWindowEx() : base()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
        }

        public LVMessageWindowEx(string message, string buttonText, LVMessagePopper.Type type) : base(message, type)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // Set after InitializeComponent because that method gives the button the default text
            // "OK".
            buttonItem.Text = buttonText;
        }

        public LVMessageWindowEx(Form owner, string message, string buttonText, LVMessagePopper.Type type)
            : base(owner, message, type)
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            // The owner constructor likewise overrides the default "OK" once the button exists.
            buttonItem.Text = buttonText;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnButtonItemClick(object sender, EventArgs e)
        {
            // The delegate is null when nothing has subscribed, so the click is ignored in that
            // case.
            if (ButtonClick != null)
            {
                ButtonClick();
            }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.buttonItem = new RaltaLia.Windows.Forms.LVButton();
            this.SuspendLayout();
            // 
            // buttonItem
            // 
            this.buttonItem.AutoSize = true;
            this.buttonItem.Location = new System.Drawing.Point(186, 77);
            this.buttonItem.Name = "buttonItem";
            this.buttonItem.Size = new System.Drawing.Size(75, 23);
            this.buttonItem.TabIndex = 1;
            this.buttonItem.Text = "OK";
            this.buttonItem.UseVisualStyleBackColor = true;
            this.buttonItem.Click += new System.EventHandler(this.OnButtonItemClick);
            // 
            // LVMessageWindowEx
            // 
            this.ClientSize = new System.Drawing.Size(440, 112);
            this.Controls.Add(this.buttonItem);
            this.Name = "LVMessageWindowEx";
            this.Controls.SetChildIndex(this.buttonItem, 0);
            this.ResumeLayout(false);
            this.PerformLayout();

        }


        #endregion

    }
}
