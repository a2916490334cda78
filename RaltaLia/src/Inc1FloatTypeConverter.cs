using System;
using System.ComponentModel;

namespace RaltaLia
{
    /// <summary>
    /// Changes a float property on a mouse-wheel event by delta whole units, or by delta tenths
    /// while Ctrl is held. The result is rounded to the precision of the step used, and a value
    /// that passes the Up or Bottom bound wraps to the opposite bound.
    /// </summary>
    class Inc1FloatTypeConverter : LVFloatTypeConverter, IPropertyEventReceiver
    {
        public Inc1FloatTypeConverter()
        {
            step = 1f;
            fineStep = 0.1f;
        }

        protected float step;
        protected float fineStep;

        public void MouseWheel(int delta, int x, int y, System.ComponentModel.PropertyDescriptor descriptor, PropertySpec spec, bool ctrl)
        {

            if (spec.Up != null && spec.Bottom != null)
            {
                float newUp;
                if (ctrl)
                {
                    // Rounding to one decimal puts the fine step on the tenths grid and absorbs
                    // float error.
                    newUp = (float)Math.Round((float)descriptor.GetValue(spec) + (delta * fineStep),1);
                }
                else
                {
                    // Rounding to whole numbers also drops any fraction, so 2.3 with delta 1
                    // becomes 3.
                    newUp = (float)Math.Round((float)descriptor.GetValue(spec) + (delta * step),0);
                }
                if ((((float)spec.Up) != 0) || (((float)spec.Bottom) != 0))
                {
                    if (newUp > ((float)spec.Up))
                    {
                        newUp = (float)spec.Bottom;
                    }

                    if (newUp < ((float)spec.Bottom))
                    {
                        newUp = (float)spec.Up;
                    }
                }
                if (newUp != (float)descriptor.GetValue(spec))
                {
                    descriptor.SetValue(spec, newUp);
                }
            }
        }
    }
}
