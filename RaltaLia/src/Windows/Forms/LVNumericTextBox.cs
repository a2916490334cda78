/*
 * A text box that limits input to decimal or hexadecimal numbers in two stages. On key down,
 * Base10KeyDown or Base16KeyDown checks the key against the current text and sets mNumericalEntry,
 * and OnKeyPress reads that flag to swallow the typed character. Every write to Text, including
 * the corrections made in OnTextChanged and OnKeyUp, goes through ValidateString to strip
 * disallowed characters and then through SetTextThreadSafe, which runs the write on the control's
 * thread. NumericValue converts the text to a float in the current base, and OnValidated reformats
 * it with ValueMask when one is set.
 */
using System.Windows.Forms;
using System.Drawing;
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace RaltaLia.Windows.Forms
{
    /// <summary>
    /// Summary description for LVNumericTextBox.
    /// </summary>
    [ToolboxBitmap(typeof(LVNumericTextBox), "Resources.LVNumericTextBox.bmp")]
    internal class LVNumericTextBox : LVTextBox
    {
        #region Members
        /// <summary>
        /// Set by the key-down handlers and read by OnKeyPress for the same keystroke, since
        /// WinForms raises KeyDown before KeyPress; false makes OnKeyPress mark the character
        /// handled so it is not inserted.
        /// </summary>
        protected bool mNumericalEntry;
        /// <summary>
        /// Holds 10 or 16: the constructor sets 10 and the BaseMode setter ignores any other value.
        /// </summary>
        protected int baseMode;
        /// <summary>
        /// Format string for float.ToString, used by OnValidated and the NumericValue setter in
        /// base 10; an empty string turns reformatting off.
        /// </summary>
        protected string valueMask;
        /// <summary>
        /// Backing field for AllowZero; the constructor sets it to true.
        /// </summary>
        private bool fgZero;
        protected bool mAllowNegative;
        protected bool mAllowFloat;
		/// <summary>
		/// Raised from OnKeyDown for a Return key without modifiers; callers subscribe through
		/// EnterKeyPressed.
		/// </summary>
		private event EventHandler EnterKeyDown;
        delegate void SetTextCallback(string text);
        #endregion

        #region Constructor
        public LVNumericTextBox()
        {
            mNumericalEntry = true;
            baseMode = 10;
            valueMask = "";
            // This assignment goes through the overriding Text setter, so even the empty string
            // passes ValidateString and SetTextThreadSafe.
            Text = "";
            AllowZero = true;
        }
        #endregion
        #region Methods
        /// <summary>
        /// 
        /// </summary>
        /// <param name="text"></param>
        [ComVisible(true)]
        public void SetTextThreadSafe(string text)
        {
            try
            {
                // When called off the thread that owns the handle, the method queues itself with
                // BeginInvoke and returns without waiting, so Text can still hold the old value
                // right after the call.
                if (this.InvokeRequired)
                {
                    SetTextCallback d = new SetTextCallback(SetTextThreadSafe);
                    this.BeginInvoke(d, new object[] { text });
                }
                else
                {
                    // Writes base.Text because the value was already filtered by the Text setter;
                    // assigning this.Text here would call this method again without end.
                    base.Text = text;
                }
            }
            catch
            {

            }
        }
        

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // validation des caractres en entre
            switch (baseMode)
            {
                case 10:
                    Base10KeyDown(e);
                    break;
                case 16:
                    Base16KeyDown(e);
                    break;
                default:
                    Console.WriteLine("Unsupported decimal base. Actual supported values for BaseMode are 10, 16");
                    break;
            }
			
            base.OnKeyDown(e);
            // KeyData carries modifiers, so Shift+Return or Ctrl+Return do not raise the event.
            if (e.KeyData == Keys.Return && EnterKeyDown != null)
            {
                EnterKeyDown(this, new EventArgs());
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyUp(KeyEventArgs e)
        {
            // lorsque tout est effac on laisse bien la possibilit d'crire un nombre
            double value;
            // With AllowZero false, any text that parses to zero, such as "0" or "0.0", is cleared so the user can type
            // a fresh number.
            if (this.Text == "" || (!AllowZero && double.TryParse(this.Text, out value) && value == 0))
            {
                // Setting Text raises OnTextChanged again; for an empty string that pass changes
                // nothing.
                Text = "";
            }
            base.OnKeyUp(e);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Applies the key-down decision for this keystroke; base.OnKeyPress still runs, so
            // KeyPress subscribers such as the copy and paste handler in LVNumericTextBoxItem see
            // the event even when the character is suppressed.
            if (!mNumericalEntry)
            {
                e.Handled = true;
            }
            base.OnKeyPress(e);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            // Rebuilds the text without any minus sign after the first character, in base 10 only;
            // for example "12-3" becomes "123". In base 16 ValidateBase16String already drops
            // every minus.
            string r = "";
            bool includesNegativeSign = false;
            char[] o = this.Text.ToCharArray();

            // on accepte aucun autre signe ngatif qu'au dbut
            for (int i = 0; i < o.Length; i++)
            {
                if (o[i] == (char)45 && i != 0 && baseMode == 10)
                {
                    includesNegativeSign = true;
                }
                else
                {
                    r += o[i].ToString();
                }
            }

            // si on a entr des signes ngatifs illgaux, recorriger le texte
            if (includesNegativeSign)
            {
                // Assigning Text raises OnTextChanged again through validation; that second pass
                // finds no stray minus sign, so it stops after one level.
                this.Text = r;
            }
            base.OnTextChanged(e);
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="str"></param>
        protected string ValidateString(string str)
        {
            // An unsupported base gives the empty string.
            string s = "";
            switch (this.baseMode)
            {
                case 10:
                    s = ValidateBase10String(str);
                    break;
                case 16:
                    s = ValidateBase16String(str);
                    break;
                default:
                    // valeur inconnue
                    Console.WriteLine("Unsupported decimal base. Actual supported values for BaseMode are 10, 16");
                    break;
            }
            return s;
        }
        /// <summary>
        /// 
        /// </summary>
        /// <param name="str"></param>
        protected string ValidateBase10String(string str)
        {
            // Keeps a leading minus only when negatives are allowed, the first separator matching
            // the current culture only when floats are allowed, and ASCII digits; everything else
            // is dropped. With AllowNegative, AllowFloat and separator ".", "-12.3.4a" becomes
            // "-12.34": the second "." and the "a" are discarded.
            string s = "";
            bool includesDecimalSeparator = false;
            string decimalSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            char[] o = str.ToCharArray();
            for (int i = 0; i < o.Length; i++)
            {
                if (mAllowNegative && o[i] == (char)45 && i == 0)
                {
                    s += o[i].ToString();
                }
                else
                {
                    // A separator of the other convention is dropped, not converted, so with
                    // separator "." the input "1,5" becomes "15".
                    if (!includesDecimalSeparator && mAllowFloat &&
                        ((o[i] == ',' && decimalSeparator == ",") || (o[i] == '.' && decimalSeparator == ".")))
                    {
                        s += o[i].ToString();
                        includesDecimalSeparator = true;
                    }
                    else if (o[i] == '0' || o[i] == '1' || o[i] == '2' || o[i] == '3' || o[i] == '4' || o[i] == '5' || o[i] == '6' || o[i] == '7' || o[i] == '8' || o[i] == '9')
                    {
                        s += o[i].ToString();
                    }
                }
            }
            return s;
        }

        protected string ValidateBase16String(string str)
        {
            // Keeps hexadecimal digits of either case and drops everything else, including a minus
            // sign, so "-0x1F" becomes "01F".
            string s = "";
            char[] o = str.ToCharArray();
            for (int i = 0; i < o.Length; i++)
            {
                if (((o[i] >= '0' && o[i] <= '9')) || ((o[i] >= 'A' && o[i] <= 'F') || (o[i] >= 'a' && o[i] <= 'f')))
                {
                    s += o[i].ToString();
                }
            }
            return s;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="e"></param>
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            // An empty mask or base 16 leaves the text as typed; otherwise it is reformatted on validation.
            if (valueMask != "" && baseMode == 10)
            {
                float parsed;
                // Parsing uses the current culture; with mask "0.00", "3.1" is rewritten as
                // "3.10". The result is filtered again through Text, so with AllowFloat off that
                // same result becomes "310".
                if (float.TryParse(Text, out parsed))
                {
                    Text = parsed.ToString(this.valueMask);
                }
                else
                {
                    // An empty or unparsable box shows a formatted zero, for example "0.00" with mask "0.00".
                    Text = 0.ToString(valueMask);
                }
            }
        }
        
        /// <summary>
        /// Decides from the key and the text as it stands before the keystroke. The tests run in
        /// order and the first match wins, so a minus or separator key refused by its own test
        /// falls through to the digit test and is rejected there.
        /// </summary>
        private void Base10KeyDown(KeyEventArgs e)
        {
            bool includesDecimalSeparator = false;
            bool includesNegativeSign = false;
            bool empty = this.Text == "";

            char[] o = this.Text.ToCharArray();
            string decimalSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            // on regarde si des signes ngatifs et/ou de sparateurs sont dj inclus
            for (int i = 0; i < o.Length; i++)
            {
                if ((o[i] == ',' && decimalSeparator == ",") || (o[i] == '.' && decimalSeparator == "."))
                {
                    includesDecimalSeparator = true;
                }
                // A minus anywhere in the text counts, so once one is present no further minus key
                // is accepted, wherever the caret is.
                if (o[i] == (char)45)
                {
                    includesNegativeSign = true;
                }
            }

            // on bloque le signe ngatif pour la saisie numrique sauf s'il est en premire position dans un nombre ngatif
            if (!includesNegativeSign && mAllowNegative && (e.KeyData == Keys.Subtract || e.KeyData == Keys.OemMinus))
            {
                mNumericalEntry = true;
            }
            // on bloke aussi le sparateur pour sile nombre est entier sauf s'il n'y en a pas dj un
            else if (!includesDecimalSeparator && mAllowFloat && (e.KeyData == Keys.Decimal ||
                (e.KeyData == Keys.Oemcomma && decimalSeparator == ",") ||
                (e.KeyData == Keys.OemPeriod && decimalSeparator == ".")))
            {
                mNumericalEntry = true;
            }
            else if ((e.KeyData == Keys.D0 || e.KeyData == Keys.NumPad0) && empty && !AllowZero)
            {
                // With AllowZero off, a 0 typed into an empty box is refused; this test runs
                // before the general digit test, while a 0 after other digits is still accepted.
                mNumericalEntry = false;
            }
            else if (((((int)(e.KeyData) >= 48) && ((int)(e.KeyData) <= 57)) ||
                (((int)(e.KeyData) >= 96) && ((int)(e.KeyData) <= 105))) ||
                ((e.KeyData == Keys.Delete) || (e.KeyData == Keys.Back)))
            {
                // Codes 48 to 57 are Keys.D0 to D9 and 96 to 105 are Keys.NumPad0 to NumPad9;
                // because KeyData includes modifiers, Shift with a digit falls outside these
                // ranges and is refused.
                mNumericalEntry = true;
            }
            else
            {
                // Every other key, Ctrl combinations included, is refused; the refusal only takes
                // effect in OnKeyPress, so keys that produce no character are not blocked.
                mNumericalEntry = false;
            }
            // backspace aussi est OK
        }

        /// <summary>
        /// Accepts digits, numpad digits, A to F (codes 65 to 70) with or without Shift, Delete and
        /// Backspace; both letter cases pass, matching ValidateBase16String, which keeps either
        /// case.
        /// </summary>
        private void Base16KeyDown(KeyEventArgs e)
        {
            char[] o = this.Text.ToCharArray();
            if (((((int)(e.KeyData) >= 48) && ((int)(e.KeyData) <= 57)) ||
                (((int)(e.KeyData) >= 96) && ((int)(e.KeyData) <= 105))) ||
                (((int)(e.KeyData) >= 65) && ((int)(e.KeyData) <= 70)) ||
                // these are for shift-<char>
                (((((int)(e.KeyCode) >= 65) && ((int)(e.KeyCode) <= 70)) &&
                ((Keys.Shift & e.Modifiers) == Keys.Shift)) ||
                ((e.KeyData == System.Windows.Forms.Keys.Delete) || (e.KeyData == System.Windows.Forms.Keys.Back)))
                )
            {
                mNumericalEntry = true;
            }
            else
            {
                mNumericalEntry = false;
            }
        }

        #endregion

        #region Properties
        /// <summary>
        /// 
        /// </summary>
        [ComVisible(true)]
        public override string Text
        {
            [ComVisible(true)]
            get
            {
                return base.Text;
            }
            [ComVisible(true)]
            set
            {
                // Every assignment is filtered first and then written on the control's thread; in
                // base 10 "12a" is stored as "12".
                this.SetTextThreadSafe(ValidateString(value));
            }
        }
        /// <summary>
        /// 
        /// </summary>
        [ComVisible(true)]
        public float NumericValue
        {
            [ComVisible(true)]
            get
            {
                // Reading the value also writes the filtered text back to the box.
                string s = ValidateString(Text);
                Text = s;
                string decimalSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
                switch (baseMode)
                {
                    case 10:
                    // The default label shares the base-10 path.
                    default:
                        if (s == "")
                        {
                            s = "0";
                        }
                        // Separators are normalized to the current culture before conversion.
                        if (decimalSeparator == ".")
                        {
                            s = s.Replace(",", ".");
                        }
                        else if (decimalSeparator == ",")
                        {
                            s = s.Replace(".", ",");
                        }
                        // A lone separator or minus sign such as "." or "-" reads as 0 instead of failing to parse.
                        if (s == decimalSeparator || s == "-" || s == "-" + decimalSeparator)
                        {
                            s = "0";
                        }
                        return (float)Convert.ToDouble(s);
                    case 16:
                        if (s == "")
                        {
                            s = "0";
                        }
                        // Parsed as a 32-bit hexadecimal value, so "1F" gives 31 and "FFFFFFFF"
                        // gives -1; more than eight significant hex digits make Convert.ToInt32
                        // throw an overflow exception.
                        return (float)(Convert.ToInt32(s, 16));
                }
            }
            [ComVisible(true)]
            set
            {
                if (baseMode == 16)
                {
                    // The value is truncated to int and written as uppercase hex, so 255.7 becomes
                    // "FF".
                    Text = ((int)value).ToString("X");
                }
                else if (valueMask != "")
                {
                    // The formatted text is filtered again through Text, so any characters the
                    // mask adds besides digits, a separator and a leading minus are dropped.
                    Text = value.ToString(valueMask);
                }
                else
                {
                    Text = value.ToString();
                }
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
                return mAllowNegative;
            }
            [ComVisible(true)]
            set
            {
                mAllowNegative = value;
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
                return mAllowFloat;
            }
            [ComVisible(true)]
            set
            {
                mAllowFloat = value;
            }
        }
        /// <summary>
        /// 
        /// </summary>
        [ComVisible(true)]
        public string ValueMask
        {
            [ComVisible(true)]
            get
            {
                return valueMask;
            }
            [ComVisible(true)]
            set
            {
                valueMask = value;
            }
        }


        [ComVisible(true)]
        public int BaseMode
        {
            [ComVisible(true)]
            get
            {
                return baseMode;
            }
            [ComVisible(true)]
            set
            {
                // Values other than 10 and 16 are written to the console and ignored, leaving the
                // previous base in place.
                switch (value)
                {
                    case 10:
                        baseMode = 10;
                        break;
                    case 16:
                        baseMode = 16;
                        break;
                    default:
                        Console.WriteLine("Unsupported decimal base. Actual supported values for BaseMode are 10, 16");
                        break;
                }
            }
        }

        /// <summary>
        /// determine si le contrle numrique accepte une valeur nulle
        /// </summary>
        [ComVisible(true)]
        public bool AllowZero
        {
            [ComVisible(true)]
            get { return this.fgZero; }
            [ComVisible(true)]
            set { this.fgZero = value; }
        }
        #endregion
        #region events
        public event EventHandler EnterKeyPressed
        {
            [ComVisible(true)]
            add
            {
                // Updates the delegate field without a lock: each pass combines the handler with a
                // snapshot, and CompareExchange stores the result only if the field still equals
                // that snapshot; otherwise the loop retries with the newer value, so a concurrent
                // subscription is not lost.
                EventHandler eh = EnterKeyDown;
                EventHandler eh2;
                do
                {
                    eh2 = eh;
                    EventHandler eh3 = (EventHandler)Delegate.Combine(eh2, value);
                    eh = System.Threading.Interlocked.CompareExchange(ref EnterKeyDown, eh3, eh2);
                } while (eh != eh2);
            }
            [ComVisible(true)]
            remove
            {
                // Same retry loop as add, using Delegate.Remove.
                EventHandler eh = EnterKeyDown;
                EventHandler eh2;
                do
                {
                    eh2 = eh;
                    EventHandler eh3 = (EventHandler)Delegate.Remove(eh2, value);
                    eh = System.Threading.Interlocked.CompareExchange(ref EnterKeyDown, eh3, eh2);
                } while (eh != eh2);
            }
        }
        #endregion
    }
}
