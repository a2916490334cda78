/*
 * Attribute holding an array of allowed values, set by its constructor and replaceable through
 * AllowedValues.
 */
using System;

namespace RaltaLia.Settings{
	class AllowedEnumValuesAttribute : Attribute {
		// Fields
		private object[] allowedValues = new object[0];

		// Methods
		public AllowedEnumValuesAttribute(object[] allowedValues)
		{
			this.allowedValues = allowedValues;
		}

		// Properties
		public object[] AllowedValues
		{
			get
			{
				return this.allowedValues;
			}
			set
			{
				this.allowedValues = value;
			}
		}
	}
}
