/*
 * Shows and edits a double counted in hours as "hh:mm:ss" text. ConvertFrom parses up to three
 * colon-separated fields and carries overflowing seconds and minutes upward. It then clamps the
 * hours to the property's ValidationAttribute range when one is present. ConvertTo rounds to whole
 * seconds and formats back. Wheel stepping goes through StepHelper, with Step adding step times
 * the wheel delta and Validate returning the value unchanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

namespace RaltaLia.Settings
{
    class TimeConverter : DoubleConverter, IStepConverter, IValidator
    {
        public void MouseWheel(int delta, int x, int y, bool ctrl, SettingModifier modifier)
        {
            StepHelper.MouseWheel(delta, ctrl, modifier, Step ,Validate);
        }
        public object Step(object val, object step, int nbSteps)
        {
            // nbSteps is the delta handed to MouseWheel, unscaled: 2.5 with step 0.25 and delta -2
            // gives 2.0. Non-double inputs throw.
            if(val is double && step is double)
            {
                return (double)val + (double)step * (double)nbSteps;
            }
            throw new Exception("Mauvais Type");
        }
        public object Validate(object obj, SettingModifier modifier)
        {
            return obj;
        }


        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string s = (string)value;
                List<int> a = new List<int>();
                string temp = "";
                String[] st;
                try
                {
                    // Spaces are removed and empty fields dropped, so "1::30" yields only two
                    // fields.
                    s = s.Replace(" ", "");
                    st = s.Split(new string[] { ":" }, StringSplitOptions.RemoveEmptyEntries);
                    // Three numbers are always produced, missing ones padded at the front: "5:30"
                    // gives [0,5,30] and "45" gives [0,0,45], so a lone number counts as seconds.
                    // Fields past the third are ignored.
                    for (int i = 0; i < 3; i++)
                    {
                        if (i < st.Length)
                        {
                            temp = "";
                            char[] some = st[i].ToCharArray();
                            // Only digits are kept, so "1h" reads as 1 and a minus sign is
                            // dropped. A field with no digits leaves temp empty, Convert.ToInt32
                            // throws, and the catch falls back.
                            for (int j = 0; j < some.Length; j++)
                            {
                                if (some[j] == '0' || some[j] == '1' || some[j] == '2' || some[j] == '3' ||
                                    some[j] == '4' || some[j] == '5' || some[j] == '6' || some[j] == '7' ||
                                    some[j] == '8' || some[j] == '9')
                                {
                                    temp += some[j].ToString();
                                }
                            }
                            a.Add(Convert.ToInt32(temp));
                        }
                        else
                        {
                            a.Insert(0, 0);
                        }
                    }
                    // Seconds carry before minutes so they can push minutes past 59: 0:59:125
                    // becomes 0:61:5, then 1:1:5.
                    if (a[2] > 59)
                    {
                        int save = a[2];
                        a[2] = a[2] % 60;
                        a[1] += save / 60;
                    }
                    if (a[1] > 59)
                    {
                        int save = a[1];
                        a[1] = a[1] % 60;
                        a[0] += save / 60;
                    }
                    // Hours as a fraction, e.g. 1:30:36 gives 1 + 0.5 + 0.01 = 1.51.
                    double val = ((double)a[0] + ((double)a[1] / 60) + ((double)a[2] / 3600));
                    // Bottom and Up must be boxed doubles or the unboxing throws, which sends the
                    // text to the catch.
                    ValidationAttribute attr = (context != null && context.PropertyDescriptor != null)
                        ? (ValidationAttribute)context.PropertyDescriptor.Attributes[typeof(ValidationAttribute)]
                        : null;
                    if (attr != null)
                    {
                        if (val < (Double)attr.Bottom)
                        {
                            val = (Double)attr.Bottom;
                        }
                        if (val > (Double)attr.Up)
                        {
                            val = (Double)attr.Up;
                        }
                    }
                    return val;
                }
                catch
                {
                    // Any failure defers to DoubleConverter with the original text, which parses a
                    // plain number or throws.
                    return base.ConvertFrom(context, culture, value);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ValidationAttribute attr = (context != null && context.PropertyDescriptor != null)
                ? (ValidationAttribute)context.PropertyDescriptor.Attributes[typeof(ValidationAttribute)]
                : null;
            if (value is double)
            {
                // Works in whole seconds: 1.51 hours is 5436 s, split into 36 s, 30 min and 1 h.
                double val = Math.Round((double)value * (3600));
                int h, m, f;
                h = 0;
                m = 0;
                f = 0;
                f = (int)(val % 60d);
                m = (int)(((val - f) / 60d) % 60d);
                h = (int)(((((val - f) / 60d) - m) / 60d));

                // "#00" pads to at least two digits; hours of 100 or more print in full.
                return ((int)h).ToString("#00") + ":" + ((int)m).ToString("#00") + ":" + ((int)f).ToString("#00");
            }
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
