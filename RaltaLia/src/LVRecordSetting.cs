namespace RaltaLia
{
    using System;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Represents a record setting in a LVStorage object.
    /// </summary>
    [Serializable]
    internal class LVRecordSetting
    {
        #region DATA
        /// <summary>
        /// Holds the instrument
        /// </summary>
        private string instrument;
        /// <summary>
        /// Holds the item.
        /// </summary>
        private string item;
        /// <summary>
        /// Holds the mode.
        /// </summary>
        private string mode;
        /// <summary>
        /// Holds the unit.
        /// </summary>
        private string unit;
        /// <summary>
        /// The item description.
        /// </summary>
        private string description;
        /// <summary>
        /// Holds the column position.
        /// </summary>
        private int colNumber;
        /// <summary>
        /// The record parent input.
        /// </summary>
        private string input;
        /// <summary>
        /// Is this record setting enabled?
        /// </summary>
        private bool enabled;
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
        /// Gets or sets the mode.
        /// </summary>
        /// <value>The mode.</value>
        [ComVisible(true)]
        public string Mode
        {
            get
            {
                return this.mode;
            }
            set
            {
                this.mode = value;
            }
        }

        /// <summary>
        /// Gets or sets the unit.
        /// </summary>
        /// <value>The unit.</value>
        [ComVisible(true)]
        public string Unit
        {
            get
            {
                return this.unit;
            }
            set
            {
                this.unit = value;
            }
        }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>The description.</value>
        [ComVisible(true)]
        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = value;
            }
        }

        /// <summary>
        /// Gets or sets the ColNumber.
        /// </summary>
        /// <value>The ColNumber.</value>
        [ComVisible(true)]
        public int ColNumber
        {
            get
            {
                return this.colNumber;
            }
            set
            {
                this.colNumber = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="LVRecordSetting"/> is enabled.
        /// </summary>
        /// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
        [ComVisible(true)]
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the input.
        /// </summary>
        /// <value>The input.</value>
        [ComVisible(true)]
        public string Input
        {
            get
            {
                return this.input;
            }
            set
            {
                this.input = value;
            }
        }
        #endregion PROPERTIES

        #region METHODS
        /// <summary>
        /// Initializes a new instance of the <see cref="LVRecordSetting"/> class.
        /// </summary>
        public LVRecordSetting()
        {
            this.instrument = "";
            this.item = "";
            this.mode = "";
            this.unit = "";
            this.description = "";
            // A column number of -1 stands for no column assigned yet; every constructor and Init
            // sets it this way.
            this.colNumber = -1;
            this.input = "";
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="LVRecordSetting"/> class.
        /// </summary>
        /// <param name="aInstrument">Instrument's name.</param>
        /// <param name="aItem">The item.</param>
        /// <param name="aUnit">The unit.</param>
        /// <param name="aDescription">The description.</param>
        public LVRecordSetting(string aInstrument, string aItem, string aUnit, string aDescription)
        {
            this.instrument = aInstrument;
            this.item = aItem;
            // Mode and input default to empty strings; enabled stays false because only the
            // seven-argument constructor sets it.
            this.mode = "";
            this.unit = aUnit;
            this.description = aDescription;
            this.colNumber = -1;
            this.input = "";
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LVRecordSetting"/> class.
        /// </summary>
        /// <param name="aInstrument">The instrument.</param>
        /// <param name="aItem">The item.</param>
        /// <param name="aMode">The mode.</param>
        /// <param name="aUnit">The unit.</param>
        /// <param name="aDescription">The description.</param>
        /// <param name="aInput">The input.</param>
        public LVRecordSetting(string aInstrument, string aItem, string aMode, string aUnit, string aDescription, string aInput)
        {
            this.instrument = aInstrument;
            this.item = aItem;
            this.mode = aMode;
            this.unit = aUnit;
            this.description = aDescription;
            // The column is never taken from the arguments and is left at -1 until ColNumber is
            // set.
            this.colNumber = -1;
            this.input = aInput;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LVRecordSetting"/> class.
        /// </summary>
        /// <param name="aInstrument">The instrument.</param>
        /// <param name="aItem">The item.</param>
        /// <param name="aMode">The mode.</param>
        /// <param name="aUnit">The unit.</param>
        /// <param name="aDescription">The description.</param>
        /// <param name="aInput">The input.</param>
        /// <param name="aEnabled">if set to <c>true</c> [a enabled].</param>
        public LVRecordSetting(string aInstrument, string aItem, string aMode, string aUnit, string aDescription, string aInput, bool aEnabled)
        {
            this.instrument = aInstrument;
            this.item = aItem;
            this.mode = aMode;
            this.unit = aUnit;
            this.description = aDescription;
            this.colNumber = -1;
            this.input = aInput;
            this.enabled = aEnabled;
        }

        /// <summary>
        /// Initializes the specified a instrument.
        /// </summary>
        /// <param name="aInstrument">The instrument.</param>
        /// <param name="aItem">The item.</param>
        /// <param name="aUnit">The unit.</param>
        /// <param name="aDescription">The description.</param>
        [ComVisible(true)]
        public void Init(string aInstrument,string aItem,string aUnit,string aDescription)
        {
            this.instrument = aInstrument;
            this.item = aItem;
            // This overload clears mode and input as well, so the instance is fully reset apart
            // from enabled.
            this.mode = "";
            this.unit = aUnit;
            this.description = aDescription;
            this.colNumber = -1;
            this.input = "";
        }

        /// <summary>
        /// Initializes the specified a instrument.
        /// </summary>
        /// <param name="aInstrument">The instrument.</param>
        /// <param name="aItem">The item.</param>
        /// <param name="aUnit">The unit.</param>
        /// <param name="aDescription">The description.</param>
        /// <param name="aInput">The input.</param>
        [ComVisible(true)]
        public void Init(string aInstrument, string aItem, string aUnit, string aDescription, string aInput)
        {
            // Unlike the four-argument Init, this overload keeps the current mode and enabled
            // state.
            this.instrument = aInstrument;
            this.item = aItem;
            this.unit = aUnit;
            this.description = aDescription;
            this.colNumber = -1;
            this.input = aInput;
        }
        #endregion METHODS
    }
}
