namespace RaltaLia
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents an element of a combo or a list as a setting's value.
    /// </summary>
    internal class LVSettingElement
    {
        #region DATA

        /// <summary>
        /// Stores the internal key.
        /// </summary>
        private object mKey;
        /// <summary>
        /// Storesthe internal value.
        /// </summary>
        private object mValue;
        #endregion DATA

        #region PROPERTIES

        /// <summary>
        /// Gets or sets the key.
        /// </summary>
        /// <value>The key.</value>
        [ComVisible (true)]
        public object Key
        {
            // Key and value are untyped, so any object can stand for a combo or list entry.
            get
            {
                return mKey;
            }
            set
            {
                mKey = value;
            }
        }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>The value.</value>
        [ComVisible (true)]
        public object Value
        {
            get
            {
                return mValue;
            }
            set
            {
                mValue = value;
            }
        }
        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// Initializes a new instance of the <see cref="LVSettingElement"/> class.
        /// </summary>
        public LVSettingElement() : this("", null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LVSettingElement"/> class.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public LVSettingElement(object key, object value)
        {
            mKey = key;
            mValue = value;
        }
        #endregion METHODS

    }
}
