/*
 * Converts text typed for an integer property into an int. The text is first reduced to ASCII
 * digits plus at most one '.' or ',' separator. The separator is then changed to the current
 * culture's, the fractional part is cut off, and what remains is parsed. If parsing fails, the
 * property's existing value is returned, read by reflection from a "PropertyValue" property on the
 * context object, and a shared error box shows a localized message. Input that is not a string
 * goes to the base TypeConverter.
 */
using System;
using System.Globalization;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Reflection;
using RaltaLia.Localization;

namespace RaltaLia
{
    internal class LVIntTypeConverter : TypeConverter
    {
        /// <summary>
        /// A single message box is reused across conversions and rebuilt only after it has been
        /// disposed.
        /// </summary>
        private LVErrorMessageBox lvmb;

        public LVIntTypeConverter()
        {
            lvmb = new LVErrorMessageBox("");
        }

        [ComVisible(true)]
        public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo info, Object value)
        {
            if (value.GetType() == typeof(string))
            {
                string strValue = StringAjusteToInt((string)value);
                int retValue = 0;
                try
                {
                    retValue = Int32.Parse(strValue);
                }
                catch
                {
                    // Reached when Int32.Parse throws, for example on a digit string too large for
                    // Int32, so the property keeps its current value. This relies on the context's
                    // runtime type exposing a readable PropertyValue that holds an int.
                    retValue = (int)context.GetType().GetProperty("PropertyValue").GetValue(context, null);

                    // A closed form is disposed and cannot be shown again, so a new box is built
                    // first.
                    if (lvmb.IsDisposed)
                    {
                        lvmb = new LVErrorMessageBox("");
                    }
                    // If the box is already on screen, a repeated failure leaves it as it is
                    // rather than showing it again.
                    if (!lvmb.Visible)
                    {
                        lvmb.Message = LVLanguage.GetText("LKEY_19", Assembly.GetExecutingAssembly());
                        lvmb.Show();
                    }
                }
                return retValue;
            }
            else
            {
                return base.ConvertFrom(context, info, value);
            }
        }

        [ComVisible(true)]
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // Reporting string as convertible is what makes the conversion accept typed text.
            if (sourceType == typeof(string))
                return true;

            return base.CanConvertFrom(context, sourceType);
        }

        private string StringAjusteToInt(string s)
        {
            string str = ValidateString(s);
            //get the decimal separator
            string decimalSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Input with no digits or separator becomes "0", so Parse gets a valid number.
            if (str == "")
            {
                str = "0";
            }
            //then update text with the correct decimal separator
            if (decimalSeparator == ".")
            {
                str = str.Replace(",", ".");
            }
            else if (decimalSeparator == ",")
            {
                str = str.Replace(".", ",");
            }
            //remove decimal part
            int separatorIndex = str.IndexOf(decimalSeparator);
            // Everything from the separator on is dropped, truncating toward zero: "12,9" in a '.'
            // culture becomes "12.9" and then "12". The text ".5" leaves "", which is turned into
            // "0".
            if (separatorIndex >= 0)
            {
                str = str.Substring(0, separatorIndex);
                if (str == "")
                {
                    str = "0";
                }
            }

            return str;
        }

        private string ValidateString(string s)
        {
            bool isANegativeNumber = false; //allow a negative number
            bool decimalSeparatorAllowedHere = true; //allow one decimal separator in the text, the decimal part is removed afterwards
            string retString = "";
            bool decimalSeparatorFound = false;
            char[] charArray = s.ToCharArray();
            for (int i = 0; i < charArray.Length; i++)
            {
                if (isANegativeNumber && charArray[i] == '-' && i == 0)
                {
                    retString += charArray[i].ToString();
                    continue;
                }
                // Only the first '.' or ',' is kept, and later ones are discarded like any other
                // non-digit. So "1.2.3" becomes "1.23" and then "1".
                if (!decimalSeparatorFound && decimalSeparatorAllowedHere && (charArray[i] == '.' || charArray[i] == ','))
                {
                    retString += charArray[i].ToString();
                    decimalSeparatorFound = true;
                    continue;
                }
                // Comparing against each character restricts the result to ASCII 0 to 9; letters,
                // spaces and signs are all dropped.
                if (charArray[i] == '0' || charArray[i] == '1' || charArray[i] == '2' || charArray[i] == '3' || charArray[i] == '4'
                    || charArray[i] == '5' || charArray[i] == '6' || charArray[i] == '7' || charArray[i] == '8' || charArray[i] == '9')
                {
                    retString += charArray[i].ToString();
                }
            }
            return retString;
        }
    }
}
