/*
 * Changes a float property on a mouse-wheel event by delta tenths, or by delta times 0.005 while
 * Ctrl is held. The result is rounded, and a value that passes the Up or Bottom bound wraps to the
 * opposite bound.
 */
using System;
using System.ComponentModel;

namespace RaltaLia
{
    class IncFloatTypeConverter : LVFloatTypeConverter, IPropertyEventReceiver
    {
        public IncFloatTypeConverter()
        {
            step = 0.1f;
            fineStep = 0.005f;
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
                    // Three decimals keep the 0.005 fine step exact.
                    newUp = (float)Math.Round((float)descriptor.GetValue(spec) + (delta * fineStep), 3);
                }
                else
                {
                    // Rounding to one decimal puts the result on the tenths grid, so 0.33 plus 0.1
                    // becomes 0.4, not 0.43.
                    newUp = (float)Math.Round((float)descriptor.GetValue(spec) + (delta * step), 1);
                }
                // Both bounds at 0 turn the wrap off.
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
