using System;
using System.Windows.Forms;
using System.Drawing;
using RaltaLia;

namespace RaltaLia
{
    /// <summary>
    /// Shows a MessageBox owned by a hidden, topmost 1x1 form, so the dialog appears above other
    /// applications' windows. Each call blocks until the user answers.
    /// </summary>
    static class TopMostMessageBox
    {
        [System.Runtime.InteropServices.ComVisible(true)]
        public static DialogResult Show(string message)
        {
            // Uses an empty title and a single OK button.
            return TopMostMessageBox.Show(message, String.Empty, MessageBoxButtons.OK);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static DialogResult Show(string message, string title)
        {
            return TopMostMessageBox.Show(message, title, MessageBoxButtons.OK);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static DialogResult Show(string message, string title, MessageBoxButtons buttons)
        {
            // Create a host form that is a TopMost window which will be the 
            // parent of the MessageBox.
            Form topmostForm = new Form();
            // We do not want anyone to see our Host Form so we will set its size to 1x1
            topmostForm.Size = new Size(1, 1);
            // Manual placement is required; otherwise the Location set below is replaced by a
            // default position when the form is shown.
            topmostForm.StartPosition = FormStartPosition.Manual;
            // We try to set the location of the host form outside the visible area of the 
            // virtual screen, so when a user uses alt-tab or other means the host form
            // will not be visible.
            Rectangle rect = SystemInformation.VirtualScreen;
            topmostForm.Location = new Point((rect.Bottom + 10), (rect.Right + 10));
            // Make sure that the host form stays on top of all other windows
            topmostForm.Show();
            // Focus only takes effect on a visible form, so Show must come first.
            topmostForm.Focus();
            topmostForm.BringToFront();
            topmostForm.TopMost = true;

            // Show our MessageBox with the host form as the owner
            DialogResult result = MessageBox.Show(topmostForm, message, title, buttons);

            // We do not need the host form anymore, so get rid of it.
            topmostForm.Dispose();

            // Return the result from MessageBox.
            return result;
        }
        /// <summary>
        /// Follows the same steps as the three-argument overload, so keep the two bodies in step.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public static DialogResult Show(string message, string title, MessageBoxButtons buttons, MessageBoxIcon icon, MessageBoxDefaultButton defaultButton)
        {
            // Create a host form that is a TopMost window which will be the 
            // parent of the MessageBox.
            Form topmostForm = new Form();
            // We do not want anyone to see our Host Form so we will set its size to 1x1
            topmostForm.Size = new Size(1, 1);
            topmostForm.StartPosition = FormStartPosition.Manual;
            // We try to set the location of the host form outside the visible area of the 
            // virtual screen, so when a user uses alt-tab or other means the host form
            // will not be visible.
            Rectangle rect = SystemInformation.VirtualScreen;
            topmostForm.Location = new Point((rect.Bottom + 10), (rect.Right + 10));
            // Make sure that the host form stays on top of all other windows
            topmostForm.Show();
            topmostForm.Focus();
            topmostForm.BringToFront();
            topmostForm.TopMost = true;

            // Show our MessageBox with the host form as the owner
            DialogResult result = MessageBox.Show(topmostForm, message, title, buttons, icon, defaultButton);

            // We do not need the host form anymore, so get rid of it.
            topmostForm.Dispose();

            // Return the result from MessageBox.
            return result;
        }
    }
}
