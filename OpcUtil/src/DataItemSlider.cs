/*
 * Holds a serializable slider-style data item: a double value with a minimum, maximum and units
 * text, as a DataItemGeneric subtype. The base setters just store what they are given and raise no
 * events; the four change events fire only when the protected On helpers are called. Both copy
 * methods cast their target to DataItemSlider, so any other DataItemGeneric subtype throws
 * InvalidCastException.
 */
using System;

namespace OpcUtil
{
    /// <summary>
    /// Summary description for DataItemSlider.
    /// </summary>
    [Serializable]
    public class DataItemSlider : DataItemGeneric
    {

        public DataItemSlider()
        {
        }


        // Members

        private double itemValue;
        /// <summary>
        /// Min and max start at 0, and nothing keeps Value inside them or keeps min at or below
        /// max.
        /// </summary>
        private double min;
        private double max;
        private string units = "";


        // Properties

        public virtual double Value
        {
            get
            {
                return itemValue;
            }
            set
            {
                itemValue = value;
            }
        }

        public virtual string Units
        {
            get
            {
                return units;
            }
            set
            {
                units = value;
            }
        }

        public virtual double Min
        {
            get
            {
                return min;
            }
            set
            {
                min = value;
            }
        }

        public virtual double Max
        {
            get
            {
                return max;
            }
            set
            {
                max = value;
            }
        }


        // Methods

        public override void Disconnect()
        {
            // Do nothing.
        } // End Disconnect


        /// <summary>
        /// Writes through the target's virtual setters, so a subclass that overrides them runs its
        /// own logic for each of the four values.
        /// </summary>
        public override void CopyAllTo(DataItemGeneric dataItemSlider)
        {
            ((DataItemSlider)dataItemSlider).Value = this.Value;
            ((DataItemSlider)dataItemSlider).Units = this.Units;
            ((DataItemSlider)dataItemSlider).Min = this.Min;
            ((DataItemSlider)dataItemSlider).Max = this.Max;
        }


        /// <summary>
        /// Only Value moves across; the target keeps its own Min, Max and Units.
        /// </summary>
        public override void CopyValueTo(DataItemGeneric dataItemSlider)
        {
            ((DataItemSlider)dataItemSlider).Value = this.Value;
        }


        // Events
        public event System.EventHandler ValueChanged;
        /// <summary>
        /// The sender and e arguments are ignored: handlers always get this instance and a new
        /// EventArgs. The null check skips raising when no handler is attached.
        /// </summary>
        protected void OnValueChanged(object sender, System.EventArgs e)
        {
            if (ValueChanged != null)
            {
                ValueChanged(this, new System.EventArgs());
            }
        }


        public event System.EventHandler MinChanged;
        protected void OnMinChanged(object sender, System.EventArgs e)
        {
            if (MinChanged != null)
            {
                MinChanged(this, new System.EventArgs());
            }
        }


        public event System.EventHandler MaxChanged;
        protected void OnMaxChanged(object sender, System.EventArgs e)
        {
            if (MaxChanged != null)
            {
                MaxChanged(this, new System.EventArgs());
            }
        }


        public event System.EventHandler UnitsChanged;
        protected void OnUnitsChanged(object sender, System.EventArgs e)
        {
            if (UnitsChanged != null)
            {
                UnitsChanged(this, new System.EventArgs());
            }
        }
    }
}
