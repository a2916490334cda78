/*
 * Checks that a value is a non-empty string made only of the digits 0 and 1, with spaces allowed
 * as an option. Returns true when the check passes and throws a localized LVValidaterException
 * when it fails.
 */
using System;
using RaltaLia.Localization;
using System.Reflection;

namespace RaltaLia
{
    class BinaryNumberValidator : IValidater
    {
        protected bool acceptSpaces;

        public BinaryNumberValidator() { }

        public BinaryNumberValidator(bool acceptSpaces)
        {
            this.acceptSpaces = acceptSpaces;
        }

        /// <summary>
        /// Null, non-string and empty input return false without throwing; with acceptSpaces set,
        /// an all-space string such as "  " passes.
        /// </summary>
        public bool Validate(object val)
        {
            bool valid = false;
            if (val != null)
            {
                if (val is string)
                {
                    string s = (string)val;
                    if (s != "")
                    {
                        // Removing every allowed character leaves only the offending ones, so
                        // "1021" leaves "2" and fails.
                        s = s.Replace("0", "");
                        s = s.Replace("1", "");

                        if (acceptSpaces)
                        {
                            s = s.Replace(" ", "");
                        }

                        if (s.Length == 0)
                        {
                            return true;
                        }
                        else
                        {
                            throw new LVValidaterException(LVLanguage.GetText("LKEY_17",Assembly.GetExecutingAssembly()));
                        }
                    }
                }
            }
            return valid;
        }


    }
}
