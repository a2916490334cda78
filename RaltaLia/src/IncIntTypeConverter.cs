/*
 * Changes an integer property by delta on a mouse-wheel event, ignoring Ctrl. A value that passes
 * the Up or Bottom bound wraps to the opposite bound.
 */
using System.ComponentModel;

namespace RaltaLia
{
    class IncIntTypeConverter : LVIntTypeConverter, IPropertyEventReceiver
    {
        public IncIntTypeConverter()
        {
            step = 1;
        }

        protected int step;

        public void MouseWheel(int delta, int x, int y, System.ComponentModel.PropertyDescriptor descriptor, PropertySpec spec, bool ctrl)
        {

            if (spec.Up != null && spec.Bottom != null)
            {
                int newUp;
                newUp = (int)descriptor.GetValue(spec) + (delta * step);

                // Both bounds at 0 mean no range, so the value moves without wrapping.
                if ((((int)spec.Up) != 0) || (((int)spec.Bottom) != 0))
                {
                    if (newUp > ((int)spec.Up))
                    {
                        newUp = (int)spec.Bottom;
                    }

                    // A value below Bottom jumps to Up: with Bottom 1, Up 10 and value 1, delta -1
                    // gives 0, which becomes 10.
                    if (newUp < ((int)spec.Bottom))
                    {
                        newUp = (int)spec.Up;
                    }
                }
                if (newUp != (int)descriptor.GetValue(spec))
                {
                    descriptor.SetValue(spec, newUp);
                }
            }
        }
    }
}
