namespace RaltaLia
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// One recorded value: the instrument it came from, the item measured and the value as a float.
    /// </summary>
    [Serializable]
    internal class LVRecordData
    {
        #region DATA

        private string instrument;
        private string item;
        private float data;
        
        #endregion DATA

        #region PROPERTIES

        /// <summary>
        /// Gets or sets the instrument.
        /// </summary>
        /// <value>The instrument.</value>
        [ComVisible(true)]
        public string Instrument
        {
            get
            {
                return this.instrument;
            }
            set
            {
                this.instrument = value;
            }
        }

        /// <summary>
        /// Gets or sets the item.
        /// </summary>
        /// <value>The item.</value>
        [ComVisible(true)]
        public string Item
        {
            get
            {
                return this.item;
            }
            set
            {
                this.item = value;
            }
        }

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        /// <value>The data.</value>
        [ComVisible(true)]
        public float Data
        {
            get
            {
                return this.data;
            }
            set
            {
                this.data = value;
            }
        }
		
        #endregion PROPERTIES

        #region METHODS

        /// <summary>
        /// Initializes a new instance of the <see cref="LVRecordData"/> class.
        /// </summary>
        public LVRecordData()
        {
            this.instrument = "";
            this.item = "";
            // Defaults are empty strings instead of null, so callers can compare or concatenate
            // without null checks.
            this.data = 0.0f;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LVRecordData"/> class.
        /// </summary>
        /// <param name="aInstrument">The instrument.</param>
        /// <param name="aItem">The item.</param>
        /// <param name="aData">The data.</param>
        public LVRecordData(string aInstrument, string aItem, float aData)
        {
            this.instrument = aInstrument;
            this.item = aItem;
            this.data = aData;
        }
        
        /// <summary>
        /// Initializes the specified a instrument.
        /// </summary>
        /// <param name="aInstrument">The instrument.</param>
        /// <param name="aItem">The item.</param>
        /// <param name="aData">The data.</param>
        [ComVisible(true)]
        public void Init(string aInstrument,string aItem,float aData)
        {
            this.instrument = aInstrument;
            this.item = aItem;
            // Same as the three-argument constructor, but it lets an existing instance be
            // refilled.
            this.data = aData;
        }

        #endregion METHODS
    }
}
