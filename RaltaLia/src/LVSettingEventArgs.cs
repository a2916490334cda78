namespace RaltaLia
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Event args used when notifing of setting changes.
    /// </summary>
    internal class LVSettingEventArgs : EventArgs
    {
        #region Data
        /// <summary>
        /// Holds the old value.
        /// </summary>
        protected object mOldValue;
        /// <summary>
        /// Holds the new value.
        /// </summary>
        protected object mNewValue;

        #endregion Data

        #region Properties

        /// <summary>
        /// Gets the old value.
        /// </summary>
        /// <value>The old value.</value>
        [ComVisible(true)]
        public object OldValue
        {
            get
            {
                return mOldValue;
            }
        }

        /// <summary>
        /// Gets the new value.
        /// </summary>
        /// <value>The new value.</value>
        [ComVisible(true)]
        public object NewValue
        {
            get
            {
                return mNewValue;
            }
        }

        #endregion Properties

        #region Methods
        /// <summary>
        /// Initializes a new instance of the <see cref="LVSettingEventArgs"/> class.
        /// </summary>
        /// <param name="oldValue">The old value.</param>
        /// <param name="newValue">The new value.</param>
        public LVSettingEventArgs(object oldValue, object newValue)
        {
            // Both values are kept as given, with no copy and no comparison; they may be equal or
            // null.
            mOldValue = oldValue;
            mNewValue = newValue;
        }

        #endregion Methods
    }
}
