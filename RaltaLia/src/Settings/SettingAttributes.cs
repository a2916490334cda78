/*
 * Two attributes for setting properties: ReloadableAttribute carries two flags, and StepAttribute
 * carries untyped coarse and fine step sizes.
 */
using System;

namespace RaltaLia.Settings
{
    class ReloadableAttribute : Attribute
    {
        bool reloadable = false;
        bool reloadableAttr = false;
        /// <summary>
        /// The one-argument form leaves attribute reloading off.
        /// </summary>
        public ReloadableAttribute(bool reloadValue) : this(reloadValue, false) { }
        public ReloadableAttribute(bool reloadValue, bool reloadAttributes)
        {
            this.reloadable = reloadValue;
            this.reloadableAttr = reloadAttributes;
        }

        public bool Reloadable
        {
            get
            {
                return reloadable;
            }
            set
            {
                reloadable = value;
            }
        }
        public bool ReloadableAttr
        {
            get
            {
                return reloadableAttr;
            }
            set
            {
                reloadableAttr = value;
            }
        }
    }
    class StepAttribute : Attribute
    {
        /// <summary>
        /// Steps are stored as object, so their runtime type must fit the converter's Step, which
        /// throws unless the step is a float for FloatTypeConverter or an int for IntTypeConverter
        /// and HexStringConverter.
        /// </summary>
        object coarseStep = null;
        object fineStep = null;
        // coarseStep : pas pour les grands changement de valeurs (laches)
        // fineStep : pas pour les petits changements de valeurs (lachés)
        public StepAttribute(object coarseStep, object fineStep)
        {
            this.coarseStep = coarseStep;
            this.fineStep = fineStep;
        }
        public object CoarseStep
        {
            get
            {
                return coarseStep;
            }
            set
            {
                coarseStep = value;
            }
        }
        public object FineStep
        {
            get
            {
                return fineStep;
            }
            set
            {
                fineStep = value;
            }
        }
    }
}
