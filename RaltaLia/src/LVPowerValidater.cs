namespace RaltaLia
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Validates a power of 2.
    /// </summary>
    internal class LVPowerValidater : IValidater
    {
        #region Data

        /// <summary>
        /// Holds the number to check for accuracy that it is a power to 2.
        /// </summary>
        private int mNumberToCheckFor;

        #endregion Data

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="LVPowerValidater"/> class.
        /// </summary>
        /// <param name="i">The inumber to validate.</param>
        public LVPowerValidater(int i)
        {
            this.mNumberToCheckFor = i;
        }

        #endregion Constructors

        #region Methods

        /// <summary>
        /// Validates the specified value.
        /// </summary>
        /// <param name="val">The value.</param>
        /// <returns><c>true</c> if successful <c>false</c> otherwise.</returns>
        [ComVisible(true)]
        public bool Validate(object val)
        {
            bool isOk = false;
            // The bit test clears the lowest set bit; 8 & 7 is 0 and passes, 6 & 5 is 4 and fails.
            // Zero also passes.
            if(((int)val & ((int)val - 1)) == 0)
            {
                isOk = true;
            }
            return isOk;
        }

        #endregion Methods
    }
}
