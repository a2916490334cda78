/*
 * Converts text typed for a property into a float. The text is first filtered down to digits, one
 * leading minus sign and a single decimal mark, and that mark is then switched to match the
 * current culture. ConvertFrom sends string input through StringAjusteToFloat, which calls
 * ValidateString, and then parses the result. When parsing fails, the property keeps its current
 * value and a shared error box shows a localized message.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace RaltaLia
{
    internal class LVFloatTypeConverter: TypeConverter
    {
        /// <summary>
        /// One error box is reused across conversions, and ConvertFrom creates a new one once this
        /// one has been disposed.
        /// </summary>
        private LVErrorMessageBox lvmb;

        public LVFloatTypeConverter()
        {
            lvmb = new LVErrorMessageBox("");
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo info, object value)
        {
            if (value.GetType() == typeof(String))
            {
                String s = StringAjusteToFloat((String)value);
                float ret = 0;

                try
                {
                    ret = float.Parse(s);
                }
                catch{
                    // Parsing can still fail after filtering: for example, "-" filters to "-" and
                    // does not parse. In that case the value comes from the context's
                    // PropertyValue property, read by reflection, so the property keeps its old
                    // value.
                    ret = (float)context.GetType().GetProperty("PropertyValue").GetValue(context,null);
                    if (lvmb.IsDisposed)
                    {
                        lvmb = new LVErrorMessageBox("");
                    }
                    // The box is only shown when it is not already visible, so repeated bad
                    // entries do not open more boxes.
                    if (!lvmb.Visible)
                    {
                        lvmb.Message = RaltaLia.Localization.LVLanguage.GetText("LKEY_2", Assembly.GetExecutingAssembly());
                        lvmb.Show();
                    }
                }
                return ret;
            }
            else
            {
                return base.ConvertFrom(context, info, value);
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            // String sources are handled by ConvertFrom, and every other source type goes to the
            // base converter.
            if (sourceType == typeof(String))
            {
                return true;
            }
            else
            {
                return base.CanConvertFrom(context, sourceType);
            }
        }

        private String StringAjusteToFloat(String s)
        {
            String newString = ValidateString(s);
            String dec = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Text with no digits, sign or mark, such as "abc", filters to an empty string and
            // becomes 0.
            if (newString == "") newString = "0";
            // Under a "." culture, "-12,53" becomes "-12.53". Cultures using any other separator
            // get the text back unchanged.
            if (dec == ".")
            {
                newString = newString.Replace(",",".");
            }
            else if(dec == ",")
            {
                newString = newString.Replace(".", ",");
            }

            return newString;
        }

        private String ValidateString(String s)
        {
            bool canBeNegative = true;//Only as the first character
            bool canHaveDecimalPoint = true;//Only one, either '.' or ','
            String ret = "";
            bool isPoinUsed = false;
            char[] charArray = s.ToCharArray();
            // A leading '-', the first '.' or ',' and all digits are kept, and everything else is
            // dropped. For example, "-1a2,5.3" yields "-12,53", because 'a' and the second mark
            // are skipped.
            for (int i = 0; i < charArray.Length; i++)
            {
                if (canBeNegative && charArray[i] == '-' && i == 0)
                {
                    ret += charArray[i].ToString();
                    continue;
                }

                if (!isPoinUsed && canHaveDecimalPoint)
                {
                    if (charArray[i] == '.' || charArray[i] == ',')
                    {
                        ret += charArray[i].ToString();
                        isPoinUsed = true;
                        continue;
                    }
                }


                if (charArray[i] == '0' || charArray[i] == '1' || charArray[i] == '2' || charArray[i] == '3' || charArray[i] == '4' || charArray[i] == '5' || charArray[i] == '6' || charArray[i] == '7' || charArray[i] == '8' || charArray[i] == '9')
                {
                    ret += charArray[i].ToString();
                    continue;
                }

            }

            return ret;
        }
    }
}
