using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.Windows.Forms;

namespace RaltaLia.Settings
{
    /// <summary>
    /// Cette classe réprésente une propriété très spécifique d'une collection de paramètres (SettingCollection<T>)
    /// </summary>
	internal class SettingCollectionModifier<T> : PropertyDescriptor, IDisposable where T : ExpandableSetting
	{
        /// <summary>
        /// The collection is held by reference, and every lookup goes through Index, so this
        /// descriptor follows its item by id even after the collection is reordered.
        /// </summary>
        private SettingCollection<T> collection = null;
        protected bool disposed = false;
        /// <summary>
        /// Linear search by id on each access. It returns -1 when the id is no longer present, and
        /// callers that index the collection with it (GetValue, PropertyType, Name) will then see
        /// -1.
        /// </summary>
        private int Index
        {
            get
            {
                for (int i = 0; i < collection.Count; i++)
                    if (collection[i].Id == id) return i;
                return -1;
            }
        }
        /// <summary>
        /// The id identifies the item. The index given to the constructor is used only for the
        /// initial descriptor name.
        /// </summary>
        private string id = "";
        private bool readOnly = false;
        private bool visible = true;
        private bool localizable = false;
        private Type typeConverter = null;
        private Type typeEditor = null;
        private Type typeEditorBase = null;
        private bool serializable = false;

        /// <summary>
        /// Construit une nouvelle instance d'un SettingCollectionModifier
        /// </summary>
        /// <param name="coll">Collection de paramètres de laquelle on veut obtenir une propriété privée</param>
        /// <param name="index">Index correspondant à cette propriété dans la collection</param>
        public SettingCollectionModifier(SettingCollection<T> coll, int index, string id)
            : base("#" + index.ToString(), null)
        {
            collection = coll;
            this.id = id;
        }
        //Attribut dynamique
        private Attribute[] GetAttributes()
        {
            System.Collections.Generic.List<Attribute> a = new List<Attribute>();
            int i = Index;
            // When the item is no longer in the collection, an empty set is returned. The grid
            // then has no Browsable or ReadOnly attribute to go by for this entry.
            if (i >= 0 && i < collection.Count)
            {
                // An empty display name, category or description adds no attribute, so the grid
                // falls back to its defaults for that entry.
                if (collection[i].GeneralDisplayName != "") a.Add(new DisplayNameAttribute(collection[i].GeneralDisplayName));
                if (collection[i].GeneralCategory != "") a.Add(new CategoryAttribute(collection[i].GeneralCategory));
                if (collection[i].GeneralDescription != "") a.Add(new DescriptionAttribute(collection[i].GeneralDescription));
                // The editor attribute needs both types. Setting only one of them has no effect.
                if (typeEditor != null && typeEditorBase != null) a.Add(new EditorAttribute(typeEditor, typeEditorBase));
                a.Add(new BrowsableAttribute(visible));
                a.Add(new ReadOnlyAttribute(readOnly));
                a.Add(new LocalizableAttribute(localizable));
                if (serializable) a.Add(new SerializableAttribute());
                // Only the presence of typeConverter matters here. The attribute always names
                // ExpandableSettingConverter, whatever type was assigned.
                if (typeConverter != null) a.Add(new TypeConverterAttribute(typeof(ExpandableSettingConverter)));
            }
            return a.ToArray();
        }
        /// <summary>
        /// Obtient les attributs de cette propriété
        /// </summary>
        public override AttributeCollection Attributes
        {
            get
            {
                return new AttributeCollection(GetAttributes());
            }
        }
        /// <summary>
        /// Sets the flag only. No resources are released.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                disposed = true;
            }
        }
        /// <summary>
        /// Disposer de cet objet
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Détermine si on peut restaurer la valeur par défaut de la propriété
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override bool CanResetValue(Object component)
        {
            return true;
        }
        /// <summary>
        /// Type du parent de ce modifier
        /// </summary>
        public override Type ComponentType
        {
            get
            {
                return collection.GetType();
            }
        }
        /// <summary>
        /// Valeur de la propriété associée au modifier
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override object GetValue(Object component)
        {
            return collection[Index];
        }
        /// <summary>
        /// La propriété associée au modifier est-elle en lecture seule?
        /// </summary>
        public override bool IsReadOnly
        {
            get
            {
                return readOnly;
            }
        }
        /// <summary>
        /// Nom du modifier
        /// </summary>
        public override string Name
        {
            get
            {
                return "#" + Index.ToString();
            }
        }
        /// <summary>
        /// Type de la propriété
        /// </summary>
        public override Type PropertyType
        {
            get
            {
                return collection[Index].GetType();
            }
        }
        /// <summary>
        /// Remet la valeur de la propriété à son état par défaut
        /// </summary>
        /// <param name="component"></param>
        public override void ResetValue(Object component)
        {
        }
        /// <summary>
        /// Détermine si on doit sauvegarder la valeur de la propriété
        /// </summary>
        /// <param name="component"></param>
        /// <returns></returns>
        public override bool ShouldSerializeValue(Object component)
        {
            return true;
        }
        /// <summary>
        /// Assigne une valeur à la propriété
        /// </summary>
        /// <param name="component"></param>
        /// <param name="value"></param>
        public override void SetValue(Object component, Object value)
        {
        }

        /// <summary>
        /// Obtient ou défini si la propriété sera en read-only
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return readOnly;
            }
            set
            {
                // Raises the refresh notification only when the value actually changes, so setting
                // the same value repeatedly does not redraw the grid. The other setters below
                // follow the same rule.
                if (readOnly != value)
                {
                    readOnly = value;
                    collection.SendRefreshNotification();
                }
            }
        }
        /// <summary>
        /// Obtient ou défini si la propriété est visible
        /// </summary>
        public bool Visible
        {
            get
            {
                return visible;
            }
            set
            {
                if (visible != value)
                {
                    visible = value;
                    collection.SendRefreshNotification();
                }
            }
        }
        /// <summary>
        /// Obtient ou défini si l'attribut Localizable sera vrai ou faux pour cette propriété
        /// </summary>
        public bool Localizable
        {
            get
            {
                return localizable;
            }
            set
            {
                if (localizable != value)
                {
                    localizable = value;
                    collection.SendRefreshNotification();
                }
            }
        }
        /// <summary>
        /// Obtient ou défini le type de convertisseur de cette propriété
        /// </summary>
        public Type TypeConverter
        {
            get
            {
                return typeConverter;
            }
            set
            {
                if (typeConverter != value)
                {
                    typeConverter = value;
                    collection.SendRefreshNotification();
                }
            }
        }
        /// <summary>
        /// Obtient ou défini le type d'éditeur de cette propriété
        /// </summary>
        public Type TypeEditor
        {
            get
            {
                return typeEditor;
            }
            set
            {
                if (typeEditor != value)
                {
                    typeEditor = value;
                    collection.SendRefreshNotification();
                }
            }
        }
        /// <summary>
        /// Obtient ou défini le type de base utilisé pour l'édition de cette propriété
        /// </summary>
        public Type TypeEditorBase
        {
            get
            {
                return typeEditorBase;
            }
            set
            {
                if (typeEditorBase != value)
                {
                    typeEditorBase = value;
                    collection.SendRefreshNotification();
                }
            }
        }
        /// <summary>
        /// Obtient une instance du convertisseur associé à cette propriété
        /// </summary>
        public TypeConverter Converter
        {
            get
            {
                if (typeConverter == null)
                return null;
                object obj = null;
                // Only a public parameterless constructor is looked for. A converter type without
                // one yields null rather than an exception.
                ConstructorInfo ctor = typeConverter.GetConstructor(new Type[] { });
                if (ctor != null)
                    obj = ctor.Invoke(new object[] { });
                // The cast throws InvalidCastException if the assigned type does not derive from
                // TypeConverter.
                return (TypeConverter)obj;
            }
        }

        /// <summary>
        /// Obtient ou défini si la propriété est sérialisable
        /// </summary>
        public bool Serializable
        {
            get
            {
                return serializable;
            }
            set
            {
                if (serializable != value)
                {
                    serializable = value;
                    collection.SendRefreshNotification();
                }
            }
        }

    }

    /// <summary>
    /// Convertisseur des ExpandableSetting, éléments de base des modifiers (propriétés) créés par le SettingCollectionModifier
    /// </summary>
    internal class ExpandableSettingConverter : ExpandableObjectConverter
    {
        /// <summary>
        /// Transformer cet objet grâce au convertisseur actuel
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            // An ExpandableSetting shown collapsed in the grid displays its GeneralDisplayValue
            // text instead of its type name.
            if (destType == typeof(string) && value is ExpandableSetting) return (value as ExpandableSetting).GeneralDisplayValue;
            return base.ConvertTo(context, culture, value, destType);
        }
    }

    internal class FloatTypeConverter : SingleConverter, IStepConverter, IValidator
    {
        public void MouseWheel(int delta, int x, int y, bool ctrl, SettingModifier modifier)
        {
            StepHelper.MouseWheel(delta, ctrl, modifier, new StepOperation(Step), Validate);
        }

        public object Step(object val, object step, int nbSteps)
        {
                if (val is float && step is float)
                {
                    // Example: val 1.5, step 0.1, nbSteps -3 gives 1.2 (subject to float
                    // rounding).
                    return (float)val + (float)step * (float)nbSteps;
                }
                else throw new Exception("Mauvais Type");
        }

        /// <summary>
        /// Rounds the value through its display format so the stored number matches what is shown.
        /// For example, with format "0.00", 1.234f becomes 1.23f.
        /// </summary>
        public object Validate(object obj, SettingModifier modifier)
        {
            if (modifier.FormatAffectInternal)
            {


                // This cast runs before the type check, so a non-float obj throws
                // InvalidCastException here whenever FormatAffectInternal is true.
                float val = (float)obj;
                if (obj is float)
                {
                    try
                    {
                        if (modifier.Format != null && modifier.Format != "")
                        {
                            float value = (float)obj;
                            // Parsed with the current culture, the same culture ToString used, so
                            // the decimal separator round-trips.
                            return System.Single.Parse(value.ToString(modifier.Format));
                        }
                    }
                    catch
                    {
                    }
                }
            }
            return obj;
        }

        /// <summary>
        /// Vérifier si la valeur est valide et la convertir au format de la propriété
        /// </summary>
        /// <param name="context">Contexte du convertisseur</param>
        /// <param name="culture">Culture du convertisseur</param>
        /// <param name="value">Valeur à convertir</param>
        /// <returns>Valeur convertie</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                // Cleans the text down to a numeric form before parsing, for example "abc-1,5x"
                // becomes "-1.5" when the culture uses ".".
                string s = StringAjusteToFloat((string)value);

                try
                {
                    float i;
                    try
                    {
                        i = float.Parse(s);
                    }
                    catch
                    {
                        // Text that is still unparseable after cleaning becomes 0 rather than an
                        // error.
                        i = 0;
                    }
                    // Throws if context is null. The outer catch then falls back to the base
                    // conversion of the raw string.
                    ValidationAttribute att = (ValidationAttribute)context.PropertyDescriptor.Attributes[typeof(ValidationAttribute)];
                    if (att != null)
                    {
                        // Clamps to [Bottom, Up]. Both are unboxed as float, so a bound stored as
                        // another boxed type throws and the raw text is converted unchanged.
                        if (i < (float)att.Bottom) i = (float)att.Bottom;
                        if (i > (float)att.Up) i = (float)att.Up;
                        s = i.ToString();
                    }
                }
                catch
                {
                    return base.ConvertFrom(context, culture, value);
                }
                return base.ConvertFrom(context, culture, s);
            }
            else
                return base.ConvertFrom(context, culture, value);
        }
        /// <summary>
        /// Fait l'ajustement de la chaine. Convertit les "," ou "." pour avoir le bon caractère.
        /// Change les - et + en caractères valides.
        /// </summary>
        /// <param name="s">String à ajuster</param>
        /// <returns>String ajustée</returns>
        private string StringAjusteToFloat(string s)
        {
            string res = ValidateString(s);
            string separator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // Empty input becomes "0", so an empty cell commits zero.
            if (res == "")
                res = "0";
            // Commas and points are swapped to the culture's separator. Other separators are left
            // as typed.
            if (separator == ".")
                res = res.Replace(",", ".");
            else if (separator == ",")
                res = res.Replace(".", ",");
            return res;
        }
        /// <summary>
        /// Teste la chaine de caractère pour ne pas avoir plus d'un point ou d'une virgule, 
        /// puis efface tous les caractères invalides.
        /// </summary>
        /// <param name="s">S.</param>
        /// <returns></returns>
        private string ValidateString(string s)
        {
            // The minus, Exponent and Value flags are never cleared, so several 'e' markers can
            // pass through and make the later parse fail.
            bool minus = true;
            bool Exponent = true;
            bool Value = true;
            string res = "";
            bool bPoint = false;
            char[] chars = s.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                char a = chars[i];
                // A minus sign is kept only as the first character. Any other minus is dropped,
                // unless it directly follows an exponent marker.
                if (minus && a.Equals('-') && i == 0) res += a.ToString();
                else if (Exponent && Value && (a.Equals('E')||a.Equals('e')))
                {
                    res += a.ToString();
                    if (i + 1 < chars.Length && (chars[i + 1].Equals('-') || chars[i + 1].Equals('+')))
                    {
                        i++;
                        res += chars[i].ToString();
                    }
                }
                else if (!bPoint && Value && (a.Equals('.')||(a.Equals(','))))
                {
                    res += a.ToString();
                    bPoint = true;
                }
                else if (a.Equals('0') || a.Equals('1') || a.Equals('2') || a.Equals('3') || a.Equals('4') || a.Equals('5') || a.Equals('6') || a.Equals('7') || a.Equals('8') || a.Equals('9')) res += a.ToString();
            }
            return res;
        }

        /// <summary>
        /// Converti l'object pour un autre type (string)
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {

            // Throws if context is null.
            ValidationAttribute att = (ValidationAttribute)context.PropertyDescriptor.Attributes[typeof(ValidationAttribute)];

            if (value is float && att != null && att.Format != null && att.Format != "")
            {
                // Leading spaces produced by a padding format are trimmed before display.
                return ((float)value).ToString(att.Format).TrimStart(' ');
            }
            else return base.ConvertTo(context, culture, value, destinationType);
        }
    }

    /// <summary>
    /// HexStringConverter est utilisé pour transformer une chaine de caractère en hexadécimal ou d'autres types de conversions pour ce même objet.
    /// </summary>
    internal class HexStringConverter : StringConverter, IComparator, IValidator, IStepConverter
    {
        /// <summary>
        /// Indique si les espaces sont permis.
        /// </summary>
        protected bool allowSpaces = true;


        public void MouseWheel(int delta, int x, int y, bool ctrl, SettingModifier modifier)
        {
            StepHelper.MouseWheel(delta, ctrl, modifier, new StepOperation(Step), Compare, Validate);
        }

        public int Compare(object a, object b)
        {
            if (a is string && b is string)
            {
                string a_ = ((string)a).ToUpper();
                string b_ = ((string)b).ToUpper();
                // Non-hex characters, such as the group spaces inserted by Step and Validate, are
                // stripped before parsing. An empty result makes Convert.ToUInt32 return 0 for
                // that side, and more than 8 hex digits overflow.
                if (a_ != "") for (int k = a_.Length - 1; k >= 0; k--)
                        if (a_[k] != '0' && a_[k] != '1' && a_[k] != '2' && a_[k] != '3'
                            && a_[k] != '4' && a_[k] != '5' && a_[k] != '6' && a_[k] != '7'
                            && a_[k] != '8' && a_[k] != '9' && a_[k] != 'A'
                            && a_[k] != 'B' && a_[k] != 'C' && a_[k] != 'D'
                            && a_[k] != 'E' && a_[k] != 'F') a_ = a_.Remove(k, 1);
                if (b_ != "") for (int k = b_.Length - 1; k >= 0; k--)
                        if (b_[k] != '0' && b_[k] != '1' && b_[k] != '2' && b_[k] != '3'
                            && b_[k] != '4' && b_[k] != '5' && b_[k] != '6' && b_[k] != '7'
                            && b_[k] != '8' && b_[k] != '9' && b_[k] != 'A'
                            && b_[k] != 'B' && b_[k] != 'C' && b_[k] != 'D'
                            && b_[k] != 'E' && b_[k] != 'F') b_ = b_.Remove(k, 1);
                uint val = a_ == "" ? 0 : Convert.ToUInt32(a_, 16);
                uint val2 = b_ == "" ? 0 : Convert.ToUInt32(b_, 16);
                uint res;
                // The unsigned difference saturates to the int range instead of wrapping, so the
                // sign of the result is always correct.
                if (val2 > val)
                {
                    res = val2 - val;
                    if (res > int.MaxValue)
                        return int.MinValue;
                    else return (-1) * (int)res;
                }
                else
                {
                    res = val - val2;
                    if (res > int.MaxValue)
                        return int.MaxValue;
                    else return (int)res;
                }
            }
            else throw new Exception("Mauvais Type");
        }
        public object Step(object val, object step, int nbSteps)
        {
            if (val is string && step is int)
            {
                string va = ((string)val).ToUpper();
                if (va != "") for (int k = va.Length - 1; k >= 0; k--)
                    if (va[k] != '0' && va[k] != '1' && va[k] != '2' && va[k] != '3'
                        && va[k] != '4' && va[k] != '5' && va[k] != '6' && va[k] != '7'
                        && va[k] != '8' && va[k] != '9' && va[k] != 'A'
                        && va[k] != 'B' && va[k] != 'C' && va[k] != 'D'
                        && va[k] != 'E' && va[k] != 'F') va = va.Remove(k, 1);
                // Arithmetic is done on 32 bits and wraps. For example, "0" with step -1 and
                // nbSteps 1 gives "FFFFFFFF".
                if (va != "")
                    va = Convert.ToString((Int64)((UInt32)((Int32)Convert.ToUInt32(va, 16) + (Int32)step * (Int32)nbSteps)), 16).ToUpper();
                // Spaces are inserted every four digits from the right. For example, "12345678"
                // becomes "1234 5678".
                if (va != "" && allowSpaces)
                {
                    int count = 0;
                    for (int k = va.Length - 1; k >= 0; k--)
                    {
                        if (count == 3)
                        {
                            count = 0;
                            va = va.Insert(k, " ");
                        }
                        else count++;
                    }
                }
                return va;
            }
            else throw new Exception("Mauvais Type");
        }
        /// <summary>
        /// Like Compare and Step, the input is upper-cased, so lowercase a through f are kept.
        /// </summary>
        public object Validate(object obj, SettingModifier modifier)
        {
            string res = "";

            if (obj == null)
                return res;
            if (obj is string)
            {
                string val = ((string)obj).ToUpper();
                if (val != "") for (int k = val.Length - 1; k >= 0; k--)
                        if (val[k] != '0' && val[k] != '1' && val[k] != '2' && val[k] != '3'
                            && val[k] != '4' && val[k] != '5' && val[k] != '6' && val[k] != '7'
                            && val[k] != '8' && val[k] != '9' && val[k] != 'A'
                            && val[k] != 'B' && val[k] != 'C' && val[k] != 'D'
                            && val[k] != 'E' && val[k] != 'F') val = val.Remove(k, 1);
                if (val != "" && allowSpaces)
                {
                    int count = 0;
                    for (int k = val.Length - 1; k >= 0; k--)
                        if (count == 3)
                        {
                            count = 0;
                            val = val.Insert(k, " ");
                        }
                        else count++;
                }
                val = val.Trim();
                string existingFormat = modifier.Format;

                // Left-pads with the leading characters of Format to reach its length.
                if(existingFormat != null && existingFormat.Length > val.Length)
                {
                    val = val.Insert(0, existingFormat.Substring(0, existingFormat.Length - val.Length));
                }
                res = val;
            }
            return res;
        }
    }
    /// <summary>
    /// Convertisseur entier (Int32).
    /// </summary>
    internal class IntTypeConverter : Int32Converter, IStepConverter
    {
        public void MouseWheel(int delta, int x, int y, bool ctrl, SettingModifier modifier)
        {
            StepHelper.MouseWheel(delta, ctrl, modifier, new StepOperation(Step));
        }

        public object Step(object val, object step, int nbSteps)
        {
                if (val is int && step is int)
                {
                    // No overflow check. In the default unchecked context, the result wraps past
                    // int.MaxValue.
                    return (int)val + (int)step * (int)nbSteps;
                }
                else throw new Exception("Mauvais Type");

        }

        /// <summary>
        /// Vérifier si la valeur est valide et la convertir au format de la propriété
        /// </summary>
        /// <param name="context">Contexte du convertisseur</param>
        /// <param name="culture">Culture du convertisseur</param>
        /// <param name="value">Valeur à convertir</param>
        /// <returns>Valeur convertie</returns>
        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string)
            {
                string s = (string)value;
                char[] chars = s.ToCharArray();
                s = "";
                for (int i = 0; i < chars.Length; i++)
                {
                    // A minus sign is kept only in the first position.
                    if (chars[i] == '-' && i == 0) s += chars[i].ToString();
                    if (chars[i] == '0' || chars[i] == '1' || chars[i] == '2' || chars[i] == '3' || chars[i] == '4' || chars[i] == '5' ||
                        chars[i] == '6' || chars[i] == '7' || chars[i] == '8' || chars[i] == '9') s += chars[i].ToString();
                    // Everything after the first decimal separator is dropped. The value is
                    // truncated, not rounded, so "12,9" becomes 12.
                    if (chars[i] == '.' || chars[i] == ',') break;
                }
                // An empty entry or a lone "-" becomes 0.
                if (s == "" || s == "-") s = "0";
                try
                {
                    int i = int.Parse(s);
                    ValidationAttribute att = (ValidationAttribute)context.PropertyDescriptor.Attributes[typeof(ValidationAttribute)];
                    // With no ValidationAttribute the cleaned text is passed on unclamped.
                    if (att != null)
                    {
                        if (i < (int)att.Bottom) i = (int)att.Bottom;
                        if (i > (int)att.Up) i = (int)att.Up;
                        s = i.ToString();
                    }
                    return base.ConvertFrom(context, culture, s);
                }
                catch
                {
                    return base.ConvertFrom(context, culture, value);
                }
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// Converti l'object pour un autre type (string)
        /// </summary>
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            ValidationAttribute att = (ValidationAttribute)context.PropertyDescriptor.Attributes[typeof(ValidationAttribute)];

            if (value is int && att != null && att.Format != null && att.Format != "")
            {
                return ((int)value).ToString(att.Format).TrimStart(' ');
            }
            else return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
