/*
 * Applies one mouse-wheel step to a SettingModifier's value. A caller-supplied step function
 * computes a candidate from the current value. The candidate is then wrapped around or clamped to
 * the Bottom..Up range and passed through an optional validator. It is written back only when it
 * differs from the current value. The ctrl flag selects FineStep over CoarseStep. Ordering uses
 * the given CompareOperation, or IComparable when none is passed, and the shorter overloads always
 * pass none.
 */
using System;

namespace RaltaLia.Settings
{
    /// <summary>
    /// Only the sign of the result is used: positive when val1 is greater, negative when smaller,
    /// zero when equal, as with IComparable.CompareTo.
    /// </summary>
    public delegate int CompareOperation(object val1, object val2);

    internal static class StepHelper
    {
        public static void MouseWheel(int delta, bool ctrl, SettingModifier modifier,
            StepOperation step,
            CompareOperation compare,
            ValidateOperation validate)
        {
            // The step is skipped entirely unless all four of these are set; Value itself is not
            // checked here.
            if (modifier.Up != null && modifier.Bottom != null
                && modifier.FineStep != null && modifier.CoarseStep != null)
            {
                object _val;
                
                if (ctrl)
                    _val = step(modifier.Value, modifier.FineStep, delta);
                else
                    _val = step(modifier.Value, modifier.CoarseStep, delta);
                if (compare == null)
                {
                    if (modifier.LoopStep)
                    {
                        // Wrap-around: with range 0..10, value 9 and step 3 the candidate 12
                        // becomes 0. The second check sees the result of the first.
                        if (CompareComparable((IComparable)_val, (IComparable)modifier.Up) > 0)
                        {
                            _val = modifier.Bottom;
                        }
                        if (CompareComparable((IComparable)_val, (IComparable)modifier.Bottom) < 0)
                        {
                            _val = modifier.Up;
                        }

                    }
                    else
                    {
                        // Clamping: the same 12 becomes 10, and -2 becomes 0.
                        if (CompareComparable((IComparable)_val, (IComparable)modifier.Up) > 0)
                        {
                            _val = modifier.Up;
                        }
                        if (CompareComparable((IComparable)_val, (IComparable)modifier.Bottom) < 0)
                        {
                            _val = modifier.Bottom;
                        }
                    }
                    // The validator runs after the range checks, so whatever it returns is not
                    // bounded again.
                    if (validate != null)
                    {
                        _val = validate(_val, modifier);
                    }
                    // Value is assigned only on a real change, so a step that is clamped at a
                    // bound leaves it untouched.
                    if (CompareComparable((IComparable)_val, (IComparable)modifier.Value) != 0) modifier.Value = _val;
                }
                else
                {
                    // Same wrap and clamp rules, ordered by the caller's comparer, so values and
                    // bounds need not implement IComparable.
                    if (modifier.LoopStep)
                    {
                        if (compare(_val, modifier.Up) > 0)
                        {
                            _val = modifier.Bottom;
                        }
                        if (compare(_val, modifier.Bottom) < 0)
                        {
                            _val = modifier.Up;
                        }
                    }
                    else
                    {
                        if (compare(_val, modifier.Up) > 0)
                        {
                            _val = modifier.Up;
                        }
                        if (compare(_val, modifier.Bottom) < 0)
                        {
                            _val = modifier.Bottom;
                        }
                    }
                    if (validate != null)
                    {
                        _val = validate(_val, modifier);
                    }
                    if (compare(_val, modifier.Value) != 0) modifier.Value = _val;
                }
            }
        }
        public static void MouseWheel(int delta, bool ctrl, SettingModifier modifier,
           StepOperation step)
        {
            MouseWheel(delta, ctrl, modifier, step, null, null);
        }
        public static void MouseWheel(int delta, bool ctrl, SettingModifier modifier,
        StepOperation step, ValidateOperation validate)
        {
            MouseWheel(delta, ctrl, modifier, step, null, validate);
        }

        /// <summary>
        /// Callers cast both sides to IComparable, so a non-comparable value throws
        /// InvalidCastException there, and a null a throws here.
        /// </summary>
        public static int CompareComparable(IComparable a, IComparable b)
        {
            return a.CompareTo(b);
        }
    }
}
