/*
 * Shows a diagram image in an always-on-top window that the user can zoom with the mouse wheel and
 * pan by dragging. The wheel and drag handlers only compute a proposed bounds for the picture
 * control and pass it to ValidateImagePosition, which alone writes the control's position and
 * size. ValidateImagePosition snaps back to the unzoomed view when the picture would be smaller
 * than the viewport, and otherwise clamps the offsets so no blank area shows. Closing by the user
 * hides the form, so it can be shown again later.
 */
#pragma warning disable 1591

namespace RaltaLia.GarmeTec.PrivoTia
{
    using System;
    using RaltaLia.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    internal class LVConnectionsForm : LVForm
    {
        /// <summary>
        /// The viewport is the form's Width and Height less these margins, on the right and bottom
        /// only.
        /// </summary>
        const int MARGIN_LEFT = 0;
        const int MARGIN_TOP = 0;
        const int MARGIN_RIGHT = 15;
        const int MARGIN_BOTTOM = 40;

        private LVEmsGlobal.ACNetwork acNetwork;
        private int mouseDownX;
        private int mouseDownY;

        private System.ComponentModel.IContainer components;
        private RaltaLia.Windows.Forms.LVSmoothImage pictureDiagram;

        public LVConnectionsForm()
            : base()
        {
            InitializeComponent();
        }

        public System.Drawing.Image Picture
        {
            get
            {
                return pictureDiagram.Image;
            }
            set
            {
                pictureDiagram.Image = value;
            }
        }

        public override void OnTranslate(object paramSender, System.EventArgs paramEvent)
        {
            base.OnTranslate(paramSender, paramEvent);
        }

        /// <summary>
        /// Other close reasons, such as application shutdown, are not cancelled here.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            if (e.CloseReason == CloseReason.UserClosing)
            {
                e.Cancel = true;
                Hide();
            }
        }

        protected LVSmoothImage PictureDiagram
        {
            get
            {
                return pictureDiagram;
            }
        }

        /// <summary>
        /// Wired to the form's MouseWheel, so e.X and e.Y are in the same coordinates as the
        /// picture's Left and Top.
        /// </summary>
        private void OnMouseWheel(object sender, MouseEventArgs e)
        {
            int newLeft = pictureDiagram.Left;
            int newWidth = pictureDiagram.Width;
            int newTop = pictureDiagram.Top;
            int newHeight = pictureDiagram.Height;

            // Width and height both change by the same raw e.Delta in pixels, so zoom steps are
            // additive rather than proportional.
            int customDelta = pictureDiagram.Width + e.Delta;

            newWidth = customDelta;
            newHeight = pictureDiagram.Height + e.Delta;

            // Keeps the point under the cursor fixed: with X=400, Left=0, Width=800 and Delta=120,
            // the width becomes 920 and Left becomes 400-460=-60.
            newLeft = e.X - (int)(((float)(e.X - newLeft)) / pictureDiagram.Width * newWidth);
            newTop = e.Y - (int)(((float)(e.Y - newTop)) / pictureDiagram.Height * newHeight);

            ValidateImagePosition(newLeft, newTop, newWidth, newHeight);
        }

        private void OnMouseDown(object sender, MouseEventArgs e)
        {
            // Wired to the picture itself, so this is the grab point relative to the picture.
            mouseDownX = e.X;
            mouseDownY = e.Y;
        }

        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                int newLeft = pictureDiagram.Left;
                int newTop = pictureDiagram.Top;

                // Because e.X is also relative to the moving picture, this offset keeps the grab
                // point under the cursor without updating mouseDownX.
                newLeft += (e.X - mouseDownX);
                newTop += (e.Y - mouseDownY);

                ValidateImagePosition(newLeft, newTop, pictureDiagram.Width, pictureDiagram.Height);
            }
        }

        private void ValidateImagePosition(int l, int t, int w2, int h2)
        {
            double originalWidth = 1545;
            double originalHeight = 1355;

            // True when the viewport is wider than the fixed 1545:1355 ratio, so height is the
            // axis that limits the fitted image.
            bool widthRestricted =
                ((double)(Width - MARGIN_RIGHT) / (double)(Height - MARGIN_BOTTOM)) >
                (originalWidth / originalHeight);

            // Zooming below the fitted size on the limiting axis resets the picture to fill the
            // viewport at the origin.
            if ((widthRestricted && h2 < (Height - MARGIN_BOTTOM)) ||
                (!widthRestricted && w2 < (Width - MARGIN_RIGHT)))
            {
                pictureDiagram.Height = Height - MARGIN_BOTTOM;
                pictureDiagram.Top = 0;
                pictureDiagram.Width = Width - MARGIN_RIGHT;
                pictureDiagram.Left = 0;
                return;
            }
            else
            {
                pictureDiagram.Height = h2;
            }

            if (t > 0)
            {
                pictureDiagram.Top = 0;
            }
            else
            {
                // Clamps Top to the range from viewport height minus h2 up to 0: with a viewport
                // of 300 and h2=460, Top stays between -160 and 0.
                if (t < Height - MARGIN_BOTTOM - h2)
                {
                    pictureDiagram.Top = Height - MARGIN_BOTTOM - h2;
                }
                else
                {
                    pictureDiagram.Top = t;
                }
            }

            pictureDiagram.Width = w2;

            if (l > 0)
            {
                pictureDiagram.Left = 0;
            }
            else
            {
                // Left is clamped the same way against the viewport width.
                if (l < Width - MARGIN_RIGHT - w2)
                {
                    pictureDiagram.Left = Width - MARGIN_RIGHT - w2;
                }
                else
                {
                    pictureDiagram.Left = l;
                }
            }
        }

        #region Component Designer

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.pictureDiagram = new RaltaLia.Windows.Forms.LVSmoothImage();
            ((System.ComponentModel.ISupportInitialize)(this.pictureDiagram)).BeginInit();
            this.SuspendLayout();
            //
            // pictureDiagram
            //
            this.pictureDiagram.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right)));
            this.pictureDiagram.BackColor = System.Drawing.SystemColors.Window;
            this.pictureDiagram.Location = new System.Drawing.Point(0, 0);
            this.pictureDiagram.Name = "pictureDiagram";
            this.pictureDiagram.Size = new System.Drawing.Size(800, 340);
            this.pictureDiagram.SizeMode = PictureBoxSizeMode.Zoom;
            this.pictureDiagram.TabIndex = 0;
            this.pictureDiagram.TabStop = false;
            this.pictureDiagram.MouseDown += new MouseEventHandler(OnMouseDown);
            this.pictureDiagram.MouseMove += new MouseEventHandler(OnMouseMove);
            //
            // LVConnectionsForm
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 340);
            this.Controls.Add(this.pictureDiagram);
            this.Name = "LVConnectionsForm";
            this.mHelpProvider.SetShowHelp(this, true);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "LVChopperCTRLConnectionsForm";
            this.TopMost = true;
            this.MouseWheel += new MouseEventHandler(OnMouseWheel);
            ((System.ComponentModel.ISupportInitialize)(this.pictureDiagram)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
