using System.Collections;
using System.Windows.Forms;

namespace RaltaLia
{
    /// <summary>
    /// Kinds of the LVMessageWindow pop-ups, and their closing.
    /// </summary>
    internal class LVMessagePopper
    {
        /// <summary>
        /// A Message stays until it is closed; a Tooltip sits by the cursor and may close by itself.
        /// </summary>
        public enum Type
        {
            Message,
            Tooltip
        }

        /// <summary>
        /// Closes the open message windows. It may be called from any thread (the windows' timers
        /// call it); each window is closed on its own thread.
        /// </summary>
        public static void Close()
        {
            foreach (Form form in new ArrayList(Application.OpenForms))
            {
                if (form is LVMessageWindow && !form.IsDisposed)
                    form.BeginInvoke(new MethodInvoker(form.Close));
            }
        }
    }
}
