using System;

namespace RaltaLia
{
	/// <summary>
	/// Follows the sender plus event-args pattern so it can back an event.
	/// </summary>
	internal delegate void PropertySpecEventHandler(object sender, PropertySpecEventArgs e);

	/// <summary>
	/// The spec whose value a PropertyBag asks for or hands on, and that value.
	/// </summary>
	internal class PropertySpecEventArgs : EventArgs
	{
		private PropertySpec mProperty;
		private object mValue;

		public PropertySpecEventArgs(PropertySpec property, object val)
		{
			mProperty = property;
			mValue = val;
		}

		public PropertySpec Property
		{
			get { return mProperty; }
		}

		public object Value
		{
			get { return mValue; }
			set { mValue = value; }
		}
	}
}
