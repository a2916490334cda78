/*
 * Edits a setting stored as a fixed-width string of binary digits. MouseWheel steps the number up
 * or down, wraps or clamps it between the modifier's Bottom and Up, and writes the result back to
 * the modifier. It calls Step, then Compare against the bounds, then Validate, then Compare again
 * against the current value. Every method first removes all characters other than '0' and '1'.
 * While allowSpaces is true, Step and Validate put a space before each block of four digits,
 * counted from the right.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RaltaLia.Settings
{
    internal class BinarySequenceConverter : StringConverter, IComparator, IValidator, IStepConverter
    {

        /// <summary>
        /// When true, Step and Validate insert grouping spaces; being protected, a derived class
        /// can switch it off.
        /// </summary>
        protected bool allowSpaces = true;
        
        /// <summary>
        /// Nothing happens unless Up, Bottom, FineStep and CoarseStep are all set.
        /// </summary>
        public void MouseWheel(int delta, int x, int y, bool ctrl, SettingModifier modifier)
        {
            if (modifier.Up != null && modifier.Bottom != null && modifier.FineStep != null && modifier.CoarseStep != null)
            {
                object val;
                // Holding Ctrl selects the fine step, otherwise the coarse one; delta is passed on
                // as the number of steps.
                if (ctrl)
                {
                    val = Step(modifier.Value, modifier.FineStep, delta);
                }
                else
                {
                    val = Step(modifier.Value, modifier.CoarseStep, delta);
                }

                // With LoopStep, passing one bound lands on the other, so stepping past Up gives
                // Bottom; without it the value is clamped to the bound it crossed.
                if (modifier.LoopStep)
                {
                    if(Compare(val, modifier.Up) > 0)
                    {
                        val = modifier.Bottom;
                    }
                    if (Compare(val, modifier.Bottom) < 0)
                    {
                        val = modifier.Up;
                    }
                }
                else
                {
                    if (Compare(val, modifier.Up) > 0)
                    {
                        val = modifier.Up;
                    }
                    if (Compare(val, modifier.Bottom) < 0)
                    {
                        val = modifier.Bottom;
                    }
                }

                // Validate runs after bounding so the stored text carries grouping and Format
                // padding; the value is assigned only when Compare reports a difference, otherwise
                // modifier.Value is left untouched.
                val = Validate(val, modifier);
                if (Compare(val, modifier.Value) != 0)
                {
                    modifier.Value = val;
                }
            }
        }

        /// <summary>
        /// Orders two binary strings by digit count first, numeric value second, and raw length
        /// last; throws when either argument is not a string. An empty string sorts below any
        /// non-empty one and yields int.MinValue or int.MaxValue rather than -1 or 1.
        /// </summary>
        public int Compare(object a, object b)
        {
            int result = 0;
            if (a is string && b is string)
            {
                string valA = (string)a;
                string valB = (string)b;

                if (valA == "" && valB == "")
                {
                    return 0;
                }
                if (valB == "")
                {
                    return int.MaxValue;
                }
                if (valA == "")
                {
                    return int.MinValue;
                }

                //clean
                for (int i = valA.Length - 1; i >= 0; i--)
                {
                    if (valA[i] != '0' && valA[i] != '1')
                    {
                        valA = valA.Remove(i, 1);
                    }
                }
                for (int i = valB.Length - 1; i >= 0; i--)
                {
                    if (valB[i] != '0' && valB[i] != '1')
                    {
                        valB = valB.Remove(i, 1);
                    }
                }
                // A string with no binary digits left counts as "0".
                if (valA == "")
                {
                    valA = "0";
                }
                if (valB == "")
                {
                    valB = "0";
                }

                //test size
                if (valA.Length > 32)
                {
                    valA = valA.Remove(32, valA.Length - 32);
                }
                if (valB.Length > 32)
                {
                    valB = valB.Remove(32, valB.Length - 32);
                }

                //test equal
                uint iA = Convert.ToUInt32(valA, 2);
                uint iB = Convert.ToUInt32(valB, 2);
                // Width decides first: "0011" against "11" gives 4 - 2 = 2, so the wider sequence
                // is greater even though the values are equal.
                result = valA.Length - valB.Length;
                if (result == 0)
                {
                    // Subtracting as doubles keeps the sign of the difference without uint
                    // wrap-around, and only -1, 0 or 1 comes out.
                    double c = ((double)iA - (double)iB);
                    if (c < 0)
                    {
                        result = -1;
                    }
                    else if (c > 0)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = 0;
                    }
                }
                // Equal digits with different raw text, such as "1010" against "10 10", are split
                // by raw length: the longer text is greater, and equal raw lengths give -1.
                if (result == 0 && (string) a != (string) b)
                {
                    if (((string)a).Length > ((string)b).Length)
                    {
                        result = 1;
                    }
                    else
                    {
                        result = -1;
                    }
                }
                
                return result;
            }
            throw new Exception("Mauvais Type");
        }

        /// <summary>
        /// Adds step * nbSteps to the binary value while keeping the original digit count, so the
        /// value wraps within its width; needs a string value and an int step.
        /// </summary>
        public object Step(object val, object step, int nbSteps)
        {
            if (val is string && step is int)
            {
                string valS = (string)val;

                if (valS != "")
                {
                    for (int i = valS.Length - 1; i >= 0; i--)
                    {
                        if (valS[i] != '0' && valS[i] != '1')
                        {
                            valS = valS.Remove(i, 1);
                        }
                    }
                }

                if (valS != "")
                {
                    int l = valS.Length;
                    // Parsing as Int64 leaves room for the sum; Convert.ToString prints a negative
                    // sum as its 64-bit two's complement, so "0000" stepped by -1 becomes 64 ones.
                    valS = Convert.ToString((Convert.ToInt64(valS, 2) + ((int)step) * nbSteps), 2);
                    // Shorter results are padded back with leading zeros: "0011" + 1 gives "100",
                    // which becomes "0100".
                    if (valS.Length < l)
                    {
                        string rr = "";
                        for (int i = 0; i < l - valS.Length; i++)
                        {
                            rr += "0";
                        }
                        valS = rr + valS;
                    }
                    // Longer results lose their leading digits: "1111" + 1 gives "10000", cut to
                    // "0000", and the 64 ones above are cut to "1111".
                    if (valS.Length > l)
                    {
                        valS = valS.Remove(0, valS.Length - l);
                    }
                }

                // Walking from the right, a space goes in before every fourth digit: "10110"
                // becomes "1 0110" and "101010101" becomes "1 0101 0101".
                if (valS != "" && allowSpaces)
                {
                    int offset = 0;
                    for (int i = valS.Length - 1; i >= 0; i--)
                    {
                        if (offset == 3)
                        {
                            offset = 0;
                            valS = valS.Insert(i, " ");
                        }
                        else
                        {
                            offset++;
                        }
                    }
                }

                // An empty result is skipped because Substring needs at least one character.
                if (valS != "" && valS.Substring(0, 1) == " ")
                {
                    // A digit count that is a multiple of four leaves a space at index 0, as in "
                    // 1010", and this removes it.
                    valS = valS.Remove(0, 1);
                }

                return valS;
            }
            throw new Exception("Mauvais Type");
        }

        /// <summary>
        /// Normalises input to grouped binary text. Null and non-string input give "". A string
        /// keeps its binary digits, is cut to the first 32, grouped, and left-padded from Format.
        /// </summary>
        public object Validate(object obj, SettingModifier modifier)
        {
            string result = "";
            if (obj == null)
            {
                return result;
            }
            if (obj is string)
            {
                string v = (string)obj;
                if (v != "")
                {
                    for (int i = v.Length - 1; i >= 0; i--)
                    {
                        if (v[i] != '0' && v[i] != '1')
                        {
                            v = v.Remove(i, 1);
                        }
                    }
                }
                if (v.Length > 32)
                {
                    v = v.Remove(32, v.Length - 32);
                }

                if (v != "" && allowSpaces)
                {
                    int offset = 0;
                    for (int i = v.Length - 1; i >= 0; i--)
                    {
                        if (offset == 3)
                        {
                            offset = 0;
                            v = v.Insert(i, " ");
                        }
                        else
                        {
                            offset++;
                        }
                    }
                }
                // Input with no binary digits is stored as "0".
                if (v == "")
                {
                    v = "0";
                }
                // Trim removes the leading space that grouping leaves when the digit count is a
                // multiple of four.
                v = v.Trim();

                // Format acts as a template: when it is longer than the value, its first
                // characters fill the gap. For example, Format "0000 0000" with "1 0110" inserts
                // "000" to give "0001 0110".
                string format = (string)modifier.Format;
                if (format != null && format.Length > v.Length)
                {
                    v = v.Insert(0, format.Substring(0, format.Length - v.Length));
                }

                result = v;

            }
            return result;
        }
    }
}
