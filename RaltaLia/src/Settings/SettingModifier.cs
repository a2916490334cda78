using System;
using System.ComponentModel;
using System.Resources;

namespace RaltaLia.Settings
{
    /// <summary>
    /// Descriptor of one property of a Setting as the grid and the step converters see it: its
    /// bounds, format and steps come from its Validation, Step and AllowedEnumValues attributes,
    /// and its name, category and description from its Translation attribute in the current
    /// language.
    /// </summary>
    internal class SettingModifier : PropertyDescriptor
    {
        private Setting setting;
        private PropertyDescriptor property;

        public SettingModifier(Setting setting, PropertyDescriptor property)
            : base(property)
        {
            this.setting = setting;
            this.property = property;
        }

        private ValidationAttribute Validation
        {
            get { return (ValidationAttribute)Attributes[typeof(ValidationAttribute)]; }
        }

        private StepAttribute Steps
        {
            get { return (StepAttribute)Attributes[typeof(StepAttribute)]; }
        }

        /// <summary>
        /// Null without a Validation attribute; stepping then does nothing.
        /// </summary>
        public object Up
        {
            get { return Validation == null ? null : Validation.Up; }
        }

        public object Bottom
        {
            get { return Validation == null ? null : Validation.Bottom; }
        }

        public bool LoopStep
        {
            get { return Validation != null && Validation.LoopStep; }
        }

        public string Format
        {
            get { return Validation == null ? "" : Validation.Format; }
        }

        public bool FormatAffectInternal
        {
            get { return Validation != null && Validation.FormatAffectInternal; }
        }

        public object CoarseStep
        {
            get { return Steps == null ? null : Steps.CoarseStep; }
        }

        public object FineStep
        {
            get { return Steps == null ? null : Steps.FineStep; }
        }

        /// <summary>
        /// Null without an AllowedEnumValues attribute: every value of the enum is allowed.
        /// </summary>
        public object[] AllowedEnumValues
        {
            get
            {
                AllowedEnumValuesAttribute a = (AllowedEnumValuesAttribute)Attributes[typeof(AllowedEnumValuesAttribute)];
                return a == null ? null : a.AllowedValues;
            }
        }

        public object Value
        {
            get { return GetValue(setting); }
            set { SetValue(setting, value); }
        }

        public override string DisplayName
        {
            get { return Translate(Translation == null ? "" : Translation.NameKey, base.DisplayName); }
        }

        public override string Category
        {
            get { return Translate(Translation == null ? "" : Translation.CategoryKey, base.Category); }
        }

        public override string Description
        {
            get { return Translate(Translation == null ? "" : Translation.DescriptionKey, base.Description); }
        }

        private TranslationAttribute Translation
        {
            get { return (TranslationAttribute)Attributes[typeof(TranslationAttribute)]; }
        }

        /// <summary>
        /// The text of key in the resources the Translation attribute names, taken from the
        /// assembly of the setting's type; the untranslated text when there is none.
        /// </summary>
        private string Translate(string key, string text)
        {
            if (key == null || key == "")
                return text;
            try
            {
                string s = new ResourceManager(Translation.StringsClass, property.ComponentType.Assembly).GetString(key);
                if (s != null)
                    return s;
            }
            catch (MissingManifestResourceException) { }
            return text;
        }

        public override Type ComponentType
        {
            get { return property.ComponentType; }
        }

        public override bool IsReadOnly
        {
            get { return property.IsReadOnly; }
        }

        public override Type PropertyType
        {
            get { return property.PropertyType; }
        }

        public override bool CanResetValue(object component)
        {
            return false;
        }

        public override void ResetValue(object component)
        {
        }

        public override bool ShouldSerializeValue(object component)
        {
            return true;
        }

        public override object GetValue(object component)
        {
            return property.GetValue(setting);
        }

        /// <summary>
        /// Stores the value in the setting and tells its listeners to refresh.
        /// </summary>
        public override void SetValue(object component, object value)
        {
            property.SetValue(setting, value);
            setting.SendRefreshNotification();
        }
    }
}
