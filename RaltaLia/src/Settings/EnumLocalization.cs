/*
 * Maps enum values to localized display text and back, using the TranslationAttribute on each enum
 * field, which names a resource base name and a key. The text comes from a ResourceManager built
 * on the enum type's own assembly. EnumerationConverter plugs this into the TypeDescriptor model
 * used by property grids. It offers the enum's values as a closed drop-down list, optionally
 * narrowed by a SettingModifier's AllowedEnumValues. It shows each value as its translated text
 * and maps a chosen string back to the value whose translation matches.
 */
using System;
using System.Collections;
using System.Text;
using System.Resources;
using System.Reflection;
using System.ComponentModel;
using System.Globalization;

namespace RaltaLia.Settings
{
    /// <summary>
    /// Classe static contenant quelques fonctions utiles pour un enum
    /// </summary>
    internal class EnumLocalization
    {
        /// <summary>
        /// Obtient la classe de ressources de traduction pour cette valeur d'un enum
        /// </summary>
        public static string GetStringsClass(object value)
        {
            Type reflect = value.GetType();
            // A value that is not an enum yields "" instead of throwing; a null value throws at
            // GetType.
            if (!(reflect.IsEnum)) return "";
            // Enum.GetName finds the declared field for the value, so a value with no named member
            // gives a null name and GetField fails; only the first TranslationAttribute found is
            // used.
            object[] att = reflect.GetField(Enum.GetName(reflect, value)).GetCustomAttributes(typeof(TranslationAttribute), false);
            if (att.Length != 0)
            {
                string key = ((TranslationAttribute)att[0]).StringsClass;
                return key;
            }
            return "";
        }
        /// <summary>
        /// Obtient la clé de traduction pour cette valeur d'un enum
        /// </summary>
        public static string GetTextKey(object value)
        {
            Type reflect = value.GetType();
            if (!(reflect.IsEnum)) return "";
            // Same reflection lookup as GetStringsClass, repeated on every call, but reading
            // NameKey instead of StringsClass.
            object[] att = reflect.GetField(Enum.GetName(reflect, value)).GetCustomAttributes(typeof(TranslationAttribute), false);
            if (att.Length != 0)
            {
                string key = ((TranslationAttribute)att[0]).NameKey;
                return key;
            }
            return "";
        }
        /// <summary>
        /// Obtient le texte traduit selon la langue CurrentCulture
        /// </summary>
        /// <param name="Value">valeur de l'enum</param>
        /// <returns>Le texte pour enum. "" si l'information necessaire est introuvable.</returns>
        public static string GetTranslatedText(object Value)
        {
            string strings = GetStringsClass(Value);
            string key = GetTextKey(Value); // ex: "VSWR Strings";
            // Both pieces must be non-empty; a missing attribute or an empty key gives "" without
            // ever building a ResourceManager.
            if(strings != "" && key != "")
                return GetText(Value.GetType(), strings, key);
            return "";
        }

        /// <summary>
        /// Obtient le texte traduit du ressource contenant les traductions
        /// </summary>
        /// <param name="type">Assembly du ressource</param>
        /// <param name="resources">le path vers le ressource</param>
        /// <param name="key">clé du texte à traduire</param>
        /// <returns>La valeur traduite</returns>
        private static string GetText(Type type, string resources, string key)
        {
            Assembly asbAssemblyFile = type.Assembly;
            // A new ResourceManager is created per lookup, so the resource must be embedded in the
            // enum type's assembly; GetString(key) resolves against the thread's current UI
            // culture.
            ResourceManager rmManager = new ResourceManager(resources, asbAssemblyFile);

            return rmManager.GetString(key);
        }

        /// <summary>
        /// Linear scan in Enum.GetValues order, where the first value whose translation equals the
        /// text wins; since untranslated values translate to "", passing "" returns the first
        /// untranslated value.
        /// </summary>
        public static Enum GetEnumFromTranslatedText(string text, Type enumType)
        {
            foreach(Enum val in Enum.GetValues(enumType))
            {
                if (GetTranslatedText(val) == text)
                    return val;
            }
            // Unlike EnumerationConverter.ConvertFrom, which falls back to the first value, this
            // throws when nothing matches.
            throw new ArgumentException("Le texte spécifié n'existe pour aucun élément de l'enum: " + enumType.ToString());
        }
    }

    /// <summary>
    /// Derives from StringConverter but works on the enum type given by
    /// context.PropertyDescriptor.PropertyType, so it needs a non-null context whenever it converts
    /// from text.
    /// </summary>
    internal class EnumerationConverter : StringConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
        {
            return true;
        }
        public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
        {
            TypeConverter.StandardValuesCollection col = null;

            // With no context the collection stays null.
            if(context != null)
            {
                Array values = Enum.GetValues(context.PropertyDescriptor.PropertyType); 
                Array allowedValues;

                // Restriction applies only to SettingModifier descriptors; null or empty
                // AllowedEnumValues means every value is offered. For enum {A,B,C} with
                // AllowedEnumValues {C,A}, the list is A then C, in enum order.
                if ((context.PropertyDescriptor is SettingModifier) || (typeof(SettingModifier).IsAssignableFrom(context.PropertyDescriptor.GetType())))
                    if (((SettingModifier)context.PropertyDescriptor).AllowedEnumValues == null)
                    {
                        allowedValues = values;
                    }
                    else if (((SettingModifier)context.PropertyDescriptor).AllowedEnumValues.Length == 0)
                    {
                        allowedValues = values;
                    }
                    else
                    {
                        ArrayList allowedValuesList = new ArrayList();
                        for (int i = 0; i < values.Length; i++)
                        {
                            if (IsValueContainedIn(((SettingModifier)context.PropertyDescriptor).AllowedEnumValues, values.GetValue(i)))
                                allowedValuesList.Add(values.GetValue(i));
                    }
                    allowedValues = allowedValuesList.ToArray();
                }
                else
                    allowedValues = values;
                col = new TypeConverter.StandardValuesCollection(allowedValues);
            }

            return col;
        }
        /// <summary>
        /// Equality is by identical runtime type plus identical ToString, so a boxed integer with
        /// the same number as an enum member does not match.
        /// </summary>
        private bool IsValueContainedIn(object[] array, object value)
        {
            bool valueFound = false;
            for (int j = 0; j < array.Length; j++)
            {
                if (array[j].GetType() == value.GetType() && array[j].ToString() == value.ToString())
                {
                    valueFound = true;
                    break;
                }
            }
            return valueFound;
        }
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
        {
            return true;
        }

        /// <summary>
        /// One entry per enum value in GetValues order, falling back to the member name when no
        /// translation exists.
        /// </summary>
        public static string[] ConvertEnumToStringArray(Type type)
        {
                Array val = Enum.GetValues(type);
                string[] enumStringValues = new string[val.Length];
                for (int i = 0; i < val.Length; i++)
                {
                string text = EnumLocalization.GetTranslatedText(val.GetValue(i));
                if (text == String.Empty)
                    text = val.GetValue(i).ToString();
                enumStringValues[i] = text; //Add the translated value to the array of strings
                }
            return enumStringValues;
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value.GetType() == typeof(string))
            {
                Array val = Enum.GetValues(context.PropertyDescriptor.PropertyType);
                for (int i = 0; i < val.Length; i++)
                {
                    // Matches the typed string against each value's translated text; an
                    // untranslated value has text "" and so matches an empty input.
                    if (EnumLocalization.GetTranslatedText(val.GetValue(i)) == value.ToString())
                        return val.GetValue(i);
                }
                // Unmatched text silently selects the first enum value rather than failing.
                return val.GetValue(0);
            }
            return base.ConvertFrom(context, culture, value);
        }
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
            {
                // Null shows as an empty string and strings pass through unchanged.
                if (value == null)
                    return "";

                if (value.GetType() == typeof(string))
                    return value;

                if (context != null)
                {
                    if (value.GetType() == context.PropertyDescriptor.PropertyType)
                        return EnumLocalization.GetTranslatedText(value);
                }
                
            }
            // Every other case, including any destination type, returns translated text, so an
            // untranslated value displays as "" rather than its name.
            return EnumLocalization.GetTranslatedText(value);
        }
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            if (sourceType == typeof(string))
                return true;
            // Enum sources are declared convertible, but ConvertFrom only handles strings itself
            // and passes them on to the base StringConverter.
            if(sourceType.IsEnum == true)
                return true;
            return base.CanConvertFrom(context, sourceType);
        }
        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(string))
                return true;
            return base.CanConvertTo(context, destinationType);
        }
    }
}
