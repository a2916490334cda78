/*
 * Changes a float property on a mouse-wheel event by delta hundredths, or by delta thousandths
 * while Ctrl is held. The result is rounded to that precision, and a value that passes the Up or
 * Bottom bound wraps to the opposite bound.
 */
using System;
using System.ComponentModel;

namespace RaltaLia
{
    class IncCentiFloatTypeConverter : LVFloatTypeConverter, IPropertyEventReceiver
    {
        public IncCentiFloatTypeConverter()
        {
            step = 0.01f;
            fineStep = 0.001f;
        }

        protected float step;
        protected float fineStep;

        public void MouseWheel(int delta, int x, int y, System.ComponentModel.PropertyDescriptor descriptor, PropertySpec spec, bool ctrl)
        {

            // Does nothing unless both bounds are set, and both bounds at 0 mean no range limit.
            if (spec.Up != null && spec.Bottom != null)
            {
                float newUp;
                if (ctrl)
                {
                    newUp = (float)Math.Round((float)descriptor.GetValue(spec) + (delta * fineStep), 3);
                }
                else
                {
                    newUp = (float)Math.Round((float)descriptor.GetValue(spec) + (delta * step), 2);
                }
                if ((((float)spec.Up) != 0) || (((float)spec.Bottom) != 0))
                {
                    // With Bottom 0, Up 1 and value 1.00, one step up gives 1.01, which wraps to
                    // 0.
                    if (newUp > ((float)spec.Up))
                    {
                        newUp = (float)spec.Bottom;
                    }

                    if (newUp < ((float)spec.Bottom))
                    {
                        newUp = (float)spec.Up;
                    }

                } if (newUp != (float)descriptor.GetValue(spec))
                {
                    descriptor.SetValue(spec, newUp);
                }
            }
        }
    }
}
