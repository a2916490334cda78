/*
 * Wraps an LVNumericTextBox as an LVTextBoxItem. The form constructor builds and styles the
 * control, hooks its events, and the item re-raises the control's LostFocus and EnterKeyPressed
 * with itself as sender. A KeyPress handler adds Ctrl+C copy and Ctrl+V paste of the numeric value
 * through the clipboard, and NumericValue, AllowFloat and AllowNegative read and write the wrapped
 * control directly.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using RaltaLia.Localization;
using System.Runtime.InteropServices;

namespace RaltaLia.Windows.Forms
{
    /// <summary>
    /// Summary description for LVNumericTextBoxItem.
    /// </summary>
    internal class LVNumericTextBoxItem : LVTextBoxItem
    {
        #region events
        /// <summary>
        /// Handlers of this item's LostFocus, raised from the inner control's LostFocus handler.
        /// </summary>
        private EventHandler leavetext;
        /// <summary>
        /// Handlers of this item's EnterKeyPressed, raised when the inner control reports Return.
        /// </summary>
        private EventHandler enterkey;

        public event EventHandler LostFocus
        {
            [ComVisible(true)]
            add
            {
                EventHandler eh = leavetext;
                EventHandler eh2;
                // CompareExchange stores the combined delegate only if the field is unchanged
                // since it was read; otherwise the loop retries, so subscriptions from two threads
                // are both kept.
                do
                {
                    eh2 = eh;
                    EventHandler eh3 = (EventHandler)Delegate.Combine(eh2, value);
                    eh = System.Threading.Interlocked.CompareExchange(ref leavetext, eh3, eh2);
                } while (eh != eh2);
            }
            [ComVisible(true)]
            remove
            {
                EventHandler eh = leavetext;
                EventHandler eh2;
                do
                {
                    eh2 = eh;
                    EventHandler eh3 = (EventHandler)Delegate.Remove(eh2, value);
                    eh = System.Threading.Interlocked.CompareExchange(ref leavetext, eh3, eh2);
                } while (eh != eh2);
            }
        }
        public event EventHandler EnterKeyPressed
        {
            [ComVisible(true)]
            add
            {
                EventHandler eh = enterkey;
                EventHandler eh2;
                do
                {
                    eh2 = eh;
                    EventHandler eh3 = (EventHandler)Delegate.Combine(eh2, value);
                    eh = System.Threading.Interlocked.CompareExchange(ref enterkey, eh3, eh2);
                } while (eh != eh2);
            }
            [ComVisible(true)]
            remove
            {
                EventHandler eh = enterkey;
                EventHandler eh2;
                do
                {
                    eh2 = eh;
                    EventHandler eh3 = (EventHandler)Delegate.Remove(eh2, value);
                    eh = System.Threading.Interlocked.CompareExchange(ref enterkey, eh3, eh2);
                } while (eh != eh2);
            }
        }
        #endregion
        #region constructors
        public LVNumericTextBoxItem(Form paramParentForm)
        {
            // The properties below cast mControl to LVNumericTextBox, so they depend on the
            // control created here.
            this.mControl = new LVNumericTextBox();
            Font _font = new Font("Tahoma", 11, FontStyle.Regular, GraphicsUnit.World);
            this.mControl.Font = _font;
            this.mControl.Text = "";
            this.mControl.BackColor = Color.White;
            this.mControl.Enabled = true;
            ((TextBox)this.mControl).TextChanged += new EventHandler(LVTextBoxItem_TextChanged);
            ((TextBox)this.mControl).BorderStyle = BorderStyle.Fixed3D;
            ((TextBox)this.mControl).AutoSize = false;
            ((LVNumericTextBox)this.mControl).LostFocus += new EventHandler(LVNumericTextBoxItem_LostFocus);
            ((LVNumericTextBox)this.mControl).EnterKeyPressed += new EventHandler(LVNumericTextBoxItem_EnterKeyPressed);
            ((LVNumericTextBox)this.mControl).KeyPress += new KeyPressEventHandler(LVNumericTextBoxItem_KeyPress);
            this.mParentForm = paramParentForm;
            // Subscribes to LVLanguage.Translate so OnTranslate runs whenever that event is
            // raised.
            LVLanguage.Translate += new EventHandler(OnTranslate);
        }

        /// <summary>
        /// Creates no control and subscribes to nothing, so mControl is not set by this
        /// constructor.
        /// </summary>
        public LVNumericTextBoxItem()
        {
        }
        #endregion
        #region methods
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LVNumericTextBoxItem_LostFocus(object sender, EventArgs e)
        {
            // The item, not the inner text box, is passed as sender.
            if (this.leavetext != null)
            {
                leavetext(this, new EventArgs());
            }
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LVNumericTextBoxItem_EnterKeyPressed(object sender, EventArgs e)
        {
            if (this.enterkey != null)
            {
                enterkey(this, new EventArgs());
            }
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LVNumericTextBoxItem_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Char 0x03 is what Ctrl+C produces in KeyPress. Copying reads NumericValue, which
            // also rewrites the box with its filtered text, and an empty box copies as "0".
            if (System.Windows.Forms.Control.ModifierKeys.HasFlag(Keys.Control) && e.KeyChar == (char)0x03)
            {
                Clipboard.SetText(this.NumericValue.ToString());
            }
            else if (System.Windows.Forms.Control.ModifierKeys.HasFlag(Keys.Control) && e.KeyChar == (Char)0x16)
            {
                float number;
                // A failed parse leaves number at 0, so unparsable clipboard text and a real 0 are
                // both ignored. Char 0x16 is what Ctrl+V produces.
                float.TryParse(Clipboard.GetText(), out number);
                if (number == 0)
                    return;
                // The pasted number is shaped to the control's rules: Math.Abs drops the sign when
                // negatives are off and the int cast truncates toward zero when floats are off, so
                // "-3.7" with both off becomes 3.
                if (AllowFloat && AllowNegative)
                    this.NumericValue = number;
                else if (AllowFloat && !AllowNegative)
                    this.NumericValue = Math.Abs(number);
                else if (!AllowFloat && AllowNegative)
                    this.NumericValue = (int)number;
                else
                    this.NumericValue = Math.Abs((int)number);
            }
        }
        #endregion
        #region Properties
        /// <summary>
        /// 
        /// </summary>
        [ComVisible(true)]
        public float NumericValue
        {
            [ComVisible(true)]
            get
            {
                return ((LVNumericTextBox)this.mControl).NumericValue;
            }
            [ComVisible(true)]
            set
            {
                ((LVNumericTextBox)this.mControl).NumericValue = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        [ComVisible(true)]
        public bool AllowFloat
        {
            [ComVisible(true)]
            get
            {
                return ((LVNumericTextBox)this.mControl).AllowFloat;
            }
            [ComVisible(true)]
            set
            {
                ((LVNumericTextBox)this.mControl).AllowFloat = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        [ComVisible(true)]
        public bool AllowNegative
        {
            [ComVisible(true)]
            get
            {
                return ((LVNumericTextBox)this.mControl).AllowNegative;
            }
            [ComVisible(true)]
            set
            {
                ((LVNumericTextBox)this.mControl).AllowNegative = value;
            }
        }
        #endregion
    }
}
