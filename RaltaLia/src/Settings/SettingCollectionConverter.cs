/*
 * Lets a property grid expand a SettingCollection, and shows it collapsed as a bracketed count of
 * its browsable items.
 */
using System;
using System.Globalization;
using System.ComponentModel;

namespace RaltaLia.Settings
{
    internal class SettingCollectionConverter : ExpandableObjectConverter
    {
        #region Converter

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destType)
        {
            if (destType == (typeof(string)))
            {
                Type vType = value.GetType();
                // Matches a SettingCollection of any item type. Only positions whose modifier
                // exists and is browsable are counted, so three items with one hidden show "[2]".
                if (vType.IsGenericType && (vType.GetGenericTypeDefinition() == typeof(SettingCollection<>)))
                {
                    int o = 0;
                    for (int i = 0; i < ((System.Collections.CollectionBase)value).Count; i++ )
                    {
                        if(((ISetting)value).GetModifier(i.ToString()) != null && ((ISetting)value).GetModifier(i.ToString()).IsBrowsable)
                        {
                            o++;
                        }
                    }
                    return "[" + o.ToString() + "]";
                }
            }
            // Other target types and other values fall back to the expandable converter.
            return base.ConvertTo(context, culture, value, destType);
        }
        #endregion
    }
}
