using System.ComponentModel;
using RaltaLia.Settings;

namespace RaltaLia
{
	/// <summary>
	/// Display text of a value, mostly an enum member, for lists and messages.
	/// </summary>
	internal class LVDescGetter
	{
		/// <summary>
		/// The Description attribute of an enum member, or else the value's own text.
		/// </summary>
		public static string GetDesc(object value)
		{
			if (value == null)
				return "";
			if (value.GetType().IsEnum)
			{
				string name = System.Enum.GetName(value.GetType(), value);
				if (name != null)
				{
					object[] att = value.GetType().GetField(name).GetCustomAttributes(typeof(DescriptionAttribute), false);
					if (att.Length != 0)
						return ((DescriptionAttribute)att[0]).Description;
				}
			}
			return value.ToString();
		}

		/// <summary>
		/// The text its Translation attribute gives in the current language, or else GetDesc.
		/// </summary>
		public static string GetTranslateDesc(object value)
		{
			string text = value == null ? "" : EnumLocalization.GetTranslatedText(value);
			if (text == null || text == "")
				return GetDesc(value);
			return text;
		}
	}
}
