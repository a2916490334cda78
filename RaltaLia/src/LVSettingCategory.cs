namespace RaltaLia
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// A named group of settings, used with IsInCategory to pick settings out of a collection.
    /// </summary>
    internal class LVSettingCategory
    {
        #region Data

        protected string mName;

        #endregion Data

        #region Properties

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>The name.</value>
        [ComVisible(true)]
        public string Name
        {
            get
            {
                return mName;
            }
        }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Initializes a new instance of the <see cref="LVSettingCategory"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        public LVSettingCategory(string name)
        {
            this.mName = string.Empty;
            // The empty-string assignment is overwritten right away, so Name is whatever the
            // caller passes, null included.
            this.mName = name;
        }

        #endregion Methods
    }
}
