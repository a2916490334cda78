namespace RaltaLia
{
    using System.Collections;
    using System.Collections.Specialized;
    using System.Reflection;
    using System.Runtime.InteropServices;

    using RaltaLia.Localization;

    /// <summary>
    /// Validates a setting.
    /// </summary>
    internal class LVSettingValidater : IValidater
    {
        #region Data
        /// <summary>
        /// Holds the validation list.
        /// </summary>
        private ListDictionary mDict;
        /// <summary>
        /// Holds the value to check.
        /// </summary>
        private object mValeur;
        /// <summary>
        /// Holds the settings to validate.
        /// </summary>
        private LVSettings mSettings;
        #endregion Data

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="LVSettingValidater"/> class.
        /// </summary>
        /// <param name="val">The value to check.</param>
        /// <param name="aSettings">A settings object to check.</param>
        /// <param name="aDict">A list of values.</param>
        public LVSettingValidater(object val, LVSettings aSettings, ListDictionary aDict)
        {
            mValeur = val;
            mDict = aDict;
            mSettings = aSettings;
        }

        /// <summary>
        /// Validates the specified value against the list of values and the
        /// list of settings.
        /// </summary>
        /// <param name="val">The value</param>
        /// <returns></returns>
        [ComVisible(true)]
        public bool Validate(object val)
        {
            string settingName = "";
            string settingValue ="";
            bool isOk = true;
            // Checks apply only when val's text matches the watched value; any other value passes
            // without looking at the dependencies.
            if (val.ToString() == mValeur.ToString())
            {
                isOk=false;
                IDictionaryEnumerator idict = mDict.GetEnumerator();
                while (idict.MoveNext() && !isOk)
                {
                    // Each dictionary entry maps a setting key to an ArrayList of allowed values,
                    // compared as strings; a value of another type throws here.
                    System.Collections.IEnumerator i = ((System.Collections.ArrayList)idict.Value).GetEnumerator();
                    i.Reset();
                    while (i.MoveNext() && !isOk)
                    {
                        // One dependent setting whose current value is in its list is enough to
                        // pass.
                        if (mSettings[(int)idict.Key].Value.ToString() == i.Current.ToString())
                        {
                            isOk=true;
                        }
                        else
                        {
                            // Only the first mismatch is kept, so the error message names that
                            // setting and its value.
                            if (settingName == "" && settingValue == "")
                            {
                                settingName = mSettings[(int)idict.Key].Name;
                                settingValue = LVDescGetter.GetTranslateDesc(mSettings[(int)idict.Key].Value);
                            }
                        }
                    }
                }
                if (!isOk)
                {
                    // Failure is reported by throwing, with a localized message, rather than by
                    // returning false.
                    throw new LVValidaterException(string.Format(LVLanguage.GetText("LKEY_20", Assembly.GetExecutingAssembly()), LVDescGetter.GetTranslateDesc(val), settingName, settingValue));
                }
            }
            return isOk;
        }

        #endregion Methods
    }
}
