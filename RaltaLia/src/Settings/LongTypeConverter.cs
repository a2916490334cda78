/*
 * Converts a long setting to and from text and steps it with the mouse wheel. ConvertFrom reduces
 * the input to an optional leading minus and digits, parses it, clamps it to the property's
 * ValidationAttribute Bottom and Up, and hands it to Int64Converter. ConvertTo applies the
 * attribute's Format. MouseWheel passes only Step to StepHelper.MouseWheel.
 */
using System;
using System.ComponentModel;
namespace RaltaLia.Settings
{
    internal class LongTypeConverter : Int64Converter, IStepConverter
    {
        public void MouseWheel(int delta, int x, int y, bool ctrl, SettingModifier modifier)
        {
            StepHelper.MouseWheel(delta, ctrl, modifier, new StepOperation(Step));
        }

        public object Step(object val, object step, int nbSteps)
        {
            // The value and the step must both be boxed longs; otherwise it throws.
            if (val is long && step is long)
            {
                return ((long)val + ((long)step * nbSteps));
            }
            throw new Exception("Mauvais Type");
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Spaces are removed first, so a minus sign followed by spaces still ends up at
                // index 0: "- 1 234x" becomes "-1234".
                string s = ((string)value).Replace(" ", "");
                char[] cr = s.ToCharArray();
                s = "";
                for (int i = 0; i < cr.Length; i++)
                {
                    if (cr[i] == '-' && i == 0)
                    {
                        s += cr[i].ToString();
                    }
                    if (cr[i] == '0' || cr[i] == '1' || cr[i] == '2' || cr[i] == '3' || cr[i] == '4' || cr[i] == '5' || cr[i] == '6' || cr[i] == '7' || cr[i] == '8' || cr[i] == '9')
                    {
                        s += cr[i].ToString();
                    }
                }
                // Text with no digits or minus left becomes 0; a lone "-" fails to parse and takes
                // the catch path.
                if (s == "")
                {
                    s = "0";
                }
                try
                {
                    // A number outside the long range makes long.Parse throw, and the original
                    // text then goes to the base converter; Bottom and Up must hold longs for the
                    // casts below.
                    long j = long.Parse(s);
                    ValidationAttribute va = (ValidationAttribute)context.PropertyDescriptor.Attributes[typeof(ValidationAttribute)];
                    if (va != null)
                    {
                        if (j < (long)va.Bottom)
                        {
                            j = (long)va.Bottom;
                        }
                        if (j > (long)va.Up)
                        {
                            j = (long)va.Up;
                        }
                        s = j.ToString();
                    }
                    // Without a ValidationAttribute the cleaned text is passed on unclamped.
                    return base.ConvertFrom(context, culture, s);
                }
                catch { return base.ConvertFrom(context, culture, value); }
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Formats with the attribute's Format and trims leading spaces; otherwise the base
        /// Int64Converter is used.
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            ValidationAttribute va = (ValidationAttribute)context.PropertyDescriptor.Attributes[typeof(ValidationAttribute)];
            if (value is long && va != null && va.Format != null && va.Format != "")
            {
                return ((long)value).ToString(va.Format).TrimStart(new char[] { ' ' });
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
