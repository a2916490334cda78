/*
 * Edits a setting stored as a binary number in a string of free width. Step adds to the value,
 * floors it at zero and drops leading zeros, while Compare orders strings by numeric value.
 * MouseWheel passes Step, Compare and Validate as delegates to StepHelper.MouseWheel, together
 * with the Ctrl state and the modifier. Each method first removes every character other than '0'
 * and '1', and allowSpaces makes Step and Validate group the digits in fours from the right.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace RaltaLia.Settings
{
    internal class BinaryStringConverter : StringConverter, IComparator, IValidator, IStepConverter
    {

        protected bool allowSpaces = true;
        
        public void MouseWheel(int delta, int x, int y, bool ctrl, SettingModifier modifier)
        {
            StepHelper.MouseWheel(delta, ctrl, modifier, new StepOperation(Step), new CompareOperation(Compare), new ValidateOperation(Validate));
        }

        /// <summary>
        /// Returns the difference of the two numeric values, clamped to the int range; throws when
        /// either argument is not a string. "0011" and "11" are equal here in value and fall
        /// through to the raw-length tie-break.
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

                if (valA != "")
                {
                    for (int i = valA.Length - 1; i >= 0; i--)
                    {
                        if (valA[i] != '0' && valA[i] != '1')
                        {
                            valA = valA.Remove(i, 1);
                        }
                    }
                }
                if (valB != "")
                {
                    for (int i = valB.Length - 1; i >= 0; i--)
                    {
                        if (valB[i] != '0' && valB[i] != '1')
                        {
                            valB = valB.Remove(i, 1);
                        }
                    }
                }

                // A string with no binary digits left counts as 0; Convert.ToInt64 accepts up to
                // 64 binary digits.
                long iA = valA == "" ? 0 : Convert.ToInt64(valA, 2);
                long iB = valB == "" ? 0 : Convert.ToInt64(valB, 2);

                // Clamping keeps a large difference from wrapping when cast to int: 2^40 minus 0
                // returns int.MaxValue.
                if ((iA - iB) < int.MinValue)
                {
                    result = int.MinValue;
                }
                else if ((iA - iB) > int.MaxValue)
                {
                    result = int.MaxValue;
                }
                else
                {
                    result = (int)(iA - iB);
                }
                
                // Equal values with different raw text are split by raw length, with the longer
                // text greater; equal raw lengths give -1.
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
        /// Adds step * nbSteps without keeping the width: "0011" + 1 gives "100", and any sum below
        /// zero gives "0".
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
                    // Convert.ToInt32 in base 2 takes at most 32 digits, and Math.Max floors the
                    // sum at 0 before it is printed.
                    valS = Convert.ToString(Math.Max(0, Convert.ToInt32(valS, 2) + ((int)step) * nbSteps), 2);
                }

                // A space goes in before every fourth digit from the right; a digit count that is
                // a multiple of four also leaves a leading space, as in " 1000", and Step does not
                // strip it.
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
                
                return valS;
            }
            throw new Exception("Mauvais Type");
        }

        /// <summary>
        /// Keeps only binary digits, groups them, trims, and pads from Format. There is no 32-digit
        /// cut, and input with no digits stays "" before padding.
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
                // Trim drops the leading space that grouping can leave.
                v = v.Trim();

                // When Format is longer, its leading characters are inserted in front: Format
                // "00000000" with "101" gives "00000101".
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
