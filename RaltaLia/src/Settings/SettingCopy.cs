/*
 * SettingCopy is a plain snapshot of one setting property's metadata and value, keyed by the
 * property name given at construction. Every member is a simple get/set with no validation or
 * change notification. SettingCollectionCopy hides Value so that it reads and writes an element of
 * a SettingCollection instead of the stored field.
 */
using System;

namespace RaltaLia.Settings
{
    class SettingCopy
    {
        /// <summary>
        /// Text metadata defaults to empty strings, not null.
        /// </summary>
        string category = "";
        string displayName = "";
        protected string description = "";
        bool readOnly = false;
        /// <summary>
        /// Visible starts true and LoopStep starts true; the other flags start false.
        /// </summary>
        bool visible = true;
        bool localizable = false;
        int order = 0;
        string stringClass = "";
        string categoryKey = "";
        string nameKey = "";
        string descriptionKey = "";
        Type typeConverter = null;
        Type typeEditor = null;
        Type typeEditorBase = null;
        /// <summary>
        /// Type metadata stays null until assigned.
        /// </summary>
        Type validationType = null;
        
        /// <summary>
        /// Bounds are untyped and null by default; nothing checks that they match the property's
        /// type.
        /// </summary>
        object bottom = null;
        object up = null;

        string format = "";
        bool loopStep = true;
        /// <summary>
        /// Starts as an empty array; EnumerationConverter treats an empty list, like a null one, as
        /// "all values allowed" when it comes from a SettingModifier.
        /// </summary>
        object[] allowedEnumValues = new object[] { };     
 
        /// <summary>
        /// Mirrors StepAttribute's coarse and fine steps.
        /// </summary>
        object coarseStep = null;
        object fineStep = null; 

        /// <summary>
        /// Mirrors the two ReloadableAttribute flags.
        /// </summary>
        bool reloadable = false; 
        bool reloadableAttr = false;
        bool serializable = false;
        object defaultValue = null;

        /// <summary>
        /// Holds the reference as given, so a reference-type value is shared with whoever set it.
        /// </summary>
        object val;
        /// <summary>
        /// Set only by the constructor; PropertyName exposes it without a setter.
        /// </summary>
        string propertyName;
        public SettingCopy(string name)
        {
            this.propertyName = name;
        }

        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                readOnly = value;
            }
        }
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                visible = value;
            }
        }
        public bool Localizable
        {
            get
            {
                return localizable;
            }
            set
            {
                localizable = value;
            }
        }

        public string Category
        {
            get
            {
                return category;
            }
            set
            {
                category = value;
            }
        }
        public string DisplayName
        {
            get
            {
                return displayName;
            }
            set
            {
                displayName = value;
            }
        }
        public string Description
        {
            get
            {
                return description;
            }
            set
            {
                description = value;
            }
        }
        public int Order
        {
            get
            {
                return order;
            }
            set
            {
                order = value;
            }
        }
        public string StringsClass
        {
            get
            {
                return stringClass;
            }
            set
            {
                stringClass = value;
            }
        }
        public string CategoryKey
        {
            get
            {
                return categoryKey;
            }
            set
            {
                categoryKey = value;
            }
        }
        public string NameKey
        {
            get
            {
                return nameKey;
            }
            set
            {
                nameKey = value;
            }
        }
        public string DescriptionKey
        {
            get
            {
                return descriptionKey;
            }
            set
            {
                descriptionKey = value;
            }
        }
        public Type TypeConverter
        {
            get
            {
                return typeConverter;
            }
            set
            {
                typeConverter = value;
            }
        }
        public Type TypeEditor
        {
            get
            {
                return typeEditor;
            }
            set
            {
                typeEditor = value;
            }
        }
        public Type TypeEditorBase
        {
            get
            {
                return typeEditorBase;
            }
            set
            {
                typeEditorBase = value;
            }
        }
        public Type ValidationType
        {
            get
            {
                return validationType;
            }
            set
            {
                validationType = value;
            }
        }
        public object Bottom
        {
            get
            {
                return bottom;
            }
            set
            {
                bottom = value;
            }
        }
        public object Up
        {
            get
            {
                return up;
            }
            set
            {
                up = value;
            }
        }

        /// <summary>
        /// Empty by default rather than null.
        /// </summary>
        public string Format
        {
            get
            {
                return format;
            }
            set
            {
                format = value;
            }
        }
        public bool LoopStep
        {
            get
            {
                return loopStep;
            }
            set
            {
                loopStep = value;
            }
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
        /// <summary>
        /// The setter accepts null as well as an empty array.
        /// </summary>
        public object[] AllowedEnumValues
        {
            get
            {
                return allowedEnumValues;
            }
            set
            {
                allowedEnumValues = value;
            }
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
        public bool Serializable
        {
            get
            {
                return serializable;
            }
            set
            {
                serializable = value;
            }
        }
        /// <summary>
        /// Null until assigned.
        /// </summary>
        public object DefaultValue
        {
            get
            {
                return defaultValue;
            }
            set
            {
                defaultValue = value;
            }
        }
        public object Value
        {
            get
            {
                return val;
            }
            set
            {
                val = value;
            }
        }
        public string PropertyName
        {
            get
            {
                return propertyName;
            }
        }
    }
    /// <summary>
    /// Index and collection locate the element that Value reads and writes; the base Value field is
    /// not used through this class's accessor.
    /// </summary>
    class SettingCollectionCopy<T> : SettingCopy where T : ExpandableSetting
    {
        SettingCollection<T> collection;
        int index;
        public SettingCollectionCopy(string name) : base(name)
        {
        }
        /// <summary>
        /// Declared with new, so this accessor runs only through a SettingCollectionCopy-typed
        /// reference; through a SettingCopy reference, the base field is used instead.
        /// </summary>
        new public object Value
        {
            get
            {
                // Returns null while no collection is attached.
                if (collection != null) return collection[index];
                return null;
            }
            set
            {
                // Writes are silently dropped unless a collection is attached, the index is below
                // Count, and the value is a T.
                if (collection != null && collection.Count > index && value is T) collection[index] = (T)value;
            }
        }

    }
}
