/*
 * Converts a double setting to and from text and steps it with the mouse wheel. ConvertFrom
 * filters typed text down to a number, switches the decimal separator to the current culture's,
 * parses it, clamps it to the property's ValidationAttribute Bottom and Up, and hands the result
 * to DoubleConverter. ConvertTo applies the attribute's Format. MouseWheel passes Step and
 * Validate to StepHelper.MouseWheel, and Validate can round the value through the modifier's
 * Format.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace RaltaLia.Settings
{
    internal class DoubleTypeConverter : DoubleConverter, IStepConverter, IValidator
    {
        public void MouseWheel(int delta, int x, int y, bool ctrl, SettingModifier modifier)
        {
            //compare and ref useless parameter are not send
            StepHelper.MouseWheel(delta, ctrl, modifier, new StepOperation(Step), new ValidateOperation(Validate));
        }

        /// <summary>
        /// The value and the step must both be boxed doubles; otherwise it throws.
        /// </summary>
        public object Step(object val, object step, int nbSteps)
        {
            if (val is double && step is double)
            {
                return (((double)val) + ((double)step * nbSteps));
            }
            throw new Exception("Mauvais Type");
        }

        /// <summary>
        /// When FormatAffectInternal is set, the value is rounded by printing it with Format and
        /// parsing it back: 1.23456 with "0.00" becomes 1.23. A failed format or parse returns obj
        /// unchanged.
        /// </summary>
        public object Validate(object obj, SettingModifier modifier)
        {
            if (modifier.FormatAffectInternal)
            {
                double v = (double)obj;
                if (obj is double)
                {
                    try
                    {
                        if (modifier.Format != null && modifier.Format != "")
                        {
                            double o = (double)obj;
                            return double.Parse(o.ToString(modifier.Format));
                        }
                    }
                    catch { }
                }
            }
            return obj;
        }

        /// <summary>
        /// Strings are filtered before parsing, so letters or a second separator do not stop the
        /// conversion; text that still will not parse becomes 0.
        /// </summary>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string result = StringAjusteToFloat((string)value);
                try
                {
                    double j;
                    try
                    {
                        j = double.Parse(result);
                    }
                    catch
                    {
                        j = 0;
                    }
                    // Bottom and Up are cast to double, so the attribute must hold doubles. Any
                    // exception in this block sends the original, unfiltered text to the base
                    // converter.
                    ValidationAttribute va = (ValidationAttribute)context.PropertyDescriptor.Attributes[typeof(ValidationAttribute)];
                    if (va != null)
                    {
                        if (j < (double)va.Bottom)
                        {
                            j = (double)va.Bottom;
                        }
                        if (j > (double)va.Up)
                        {
                            j = (double)va.Up;
                        }
                        result = j.ToString();
                    }
                }
                catch { return base.ConvertFrom(context, culture, value); }

                // The base converter receives the clamped text, or the filtered text when the
                // property has no ValidationAttribute.
                return base.ConvertFrom(context, culture, result);
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Produces text that parses in the current culture. Empty input becomes "0", and a '.' or
        /// ',' is turned into the culture's separator when that separator is one of the two, so
        /// "1,5" becomes "1.5" where the separator is '.'.
        /// </summary>
        private string StringAjusteToFloat(string s)
        {
            string r = ValidateString(s);

            string ndp = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;

            if (r == "")
            {
                r = "0";
            }

            if (ndp == ".")
            {
                r = r.Replace(",", ".");
            }
            else if (ndp == ",")
            {
                r = r.Replace(".", ",");
            }
            return r;
        }

        /// <summary>
        /// Keeps a leading '-', digits, the first '.' or ',', and each 'E' or 'e' together with a
        /// sign directly after it; all other characters are dropped. For example "-12a.3,4e+5"
        /// becomes "-12.34e+5".
        /// </summary>
        private string ValidateString(string s)
        {
            bool f = true;
            bool scientific = true;
            bool flotting = true;
            string result = "";
            bool point = false;
            char[] charTable = s.ToCharArray();
            for (int i = 0; i < charTable.Length; i++)
            {
                if (f && charTable[i] == '-' && i == 0)
                {
                    result += charTable[i].ToString();
                }
                else if (scientific && flotting && (charTable[i] == 'E' || charTable[i] == 'e'))
                {
                    result += charTable[i].ToString();
                    if (charTable.Length > i + 1 && (charTable[i + 1] == '-' || charTable[i + 1] == '+'))
                    {
                        i++;
                        result += charTable[i].ToString();
                    }
                }
                else if (flotting && (!point && (charTable[i] == '.' || charTable[i] == ',')))
                {
                    result += charTable[i].ToString();
                    point = true;
                }
                else if (charTable[i] == '0' || charTable[i] == '1' || charTable[i] == '2' || charTable[i] == '3' || charTable[i] == '4' || charTable[i] == '5' || charTable[i] == '6' || charTable[i] == '7' || charTable[i] == '8' || charTable[i] == '9')
                {
                    result += charTable[i].ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Formats with the attribute's Format and strips the leading spaces the format can
        /// produce; without a Format the base DoubleConverter is used.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ValidationAttribute va = (ValidationAttribute)context.PropertyDescriptor.Attributes[typeof(ValidationAttribute)];
            if(value is double && va != null && va.Format != null && va.Format != "")
            {
                return ((double)value).ToString(va.Format).TrimStart(new char[] { ' ' });
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
