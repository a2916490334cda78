using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace RaltaLia
{
	/// <summary>
	/// An object whose properties are listed at run time as PropertySpec items. A property grid
	/// shows it like any other object; the values are read and written through the GetValue and
	/// SetValue events, so the bag itself holds none.
	/// </summary>
	internal class PropertyBag : ICustomTypeDescriptor
	{
		/// <summary>
		/// Grid descriptor of one spec. The component it is handed is ignored: the value always
		/// goes through the events of its bag.
		/// </summary>
		internal class PropertySpecDescriptor : PropertyDescriptor
		{
			/// <summary>
			/// The spec whose drop-down editor (LVIntEditor) is open.
			/// </summary>
			public static PropertySpec ItemOfCurrentEditor;

			private PropertyBag mBag;
			private PropertySpec mItem;

			public PropertySpecDescriptor(PropertySpec item, PropertyBag bag, Attribute[] attributes)
				: base(item.Name, attributes)
			{
				mBag = bag;
				mItem = item;
			}

			public override Type ComponentType
			{
				get { return typeof(PropertyBag); }
			}

			public override bool IsReadOnly
			{
				get { return Attributes.Matches(ReadOnlyAttribute.Yes); }
			}

			public override Type PropertyType
			{
				get { return mItem.Type; }
			}

			public override bool CanResetValue(object component)
			{
				return mItem.DefaultValue != null && !mItem.DefaultValue.Equals(GetValue(component));
			}

			public override object GetValue(object component)
			{
				PropertySpecEventArgs e = new PropertySpecEventArgs(mItem, mItem.DefaultValue);
				mBag.OnGetValue(e);
				return e.Value;
			}

			public override void ResetValue(object component)
			{
				SetValue(component, mItem.DefaultValue);
			}

			public override void SetValue(object component, object value)
			{
				mBag.OnSetValue(new PropertySpecEventArgs(mItem, value));
			}

			public override bool ShouldSerializeValue(object component)
			{
				return CanResetValue(component);
			}
		}

		// The specs of the bag, in the order the grid gets them.
		private List<PropertySpec> mProperties = new List<PropertySpec>();

		public event PropertySpecEventHandler GetValue;
		public event PropertySpecEventHandler SetValue;

		public List<PropertySpec> Properties
		{
			get { return mProperties; }
		}

		protected virtual void OnGetValue(PropertySpecEventArgs e)
		{
			if (GetValue != null)
				GetValue(this, e);
		}

		protected virtual void OnSetValue(PropertySpecEventArgs e)
		{
			if (SetValue != null)
				SetValue(this, e);
		}

		#region ICustomTypeDescriptor Members

		public string GetClassName()
		{
			return TypeDescriptor.GetClassName(this, true);
		}

		public AttributeCollection GetAttributes()
		{
			return TypeDescriptor.GetAttributes(this, true);
		}

		public string GetComponentName()
		{
			return TypeDescriptor.GetComponentName(this, true);
		}

		public TypeConverter GetConverter()
		{
			return TypeDescriptor.GetConverter(this, true);
		}

		public EventDescriptor GetDefaultEvent()
		{
			return TypeDescriptor.GetDefaultEvent(this, true);
		}

		public PropertyDescriptor GetDefaultProperty()
		{
			return null;
		}

		public object GetEditor(Type editorBaseType)
		{
			return TypeDescriptor.GetEditor(this, editorBaseType, true);
		}

		public EventDescriptorCollection GetEvents(Attribute[] attributes)
		{
			return TypeDescriptor.GetEvents(this, attributes, true);
		}

		public EventDescriptorCollection GetEvents()
		{
			return TypeDescriptor.GetEvents(this, true);
		}

		public object GetPropertyOwner(PropertyDescriptor pd)
		{
			return this;
		}

		public PropertyDescriptorCollection GetProperties()
		{
			return GetProperties(new Attribute[0]);
		}

		/// <summary>
		/// One descriptor per spec that matches the attributes asked for (the grid asks for the
		/// browsable ones), carrying its texts, default value, editor, converter and extra
		/// attributes.
		/// </summary>
		public PropertyDescriptorCollection GetProperties(Attribute[] attributes)
		{
			ArrayList props = new ArrayList();
			foreach (PropertySpec spec in mProperties)
			{
				ArrayList attrs = new ArrayList();
				if (spec.Category != null)
					attrs.Add(new CategoryAttribute(spec.Category));
				if (spec.Description != null)
					attrs.Add(new DescriptionAttribute(spec.Description));
				if (spec.DefaultValue != null)
					attrs.Add(new DefaultValueAttribute(spec.DefaultValue));
				if (spec.EditorType != null)
					attrs.Add(new EditorAttribute(spec.EditorType, typeof(UITypeEditor)));
				else if (spec.EditorTypeName != null && spec.EditorTypeName != "")
					attrs.Add(new EditorAttribute(spec.EditorTypeName, typeof(UITypeEditor)));
				if (spec.ConverterTypeName != null && spec.ConverterTypeName != "")
					attrs.Add(new TypeConverterAttribute(spec.ConverterTypeName));
				if (spec.Attributes != null)
					attrs.AddRange(spec.Attributes);
				PropertySpecDescriptor pd = new PropertySpecDescriptor(spec, this, (Attribute[])attrs.ToArray(typeof(Attribute)));
				if (attributes == null || pd.Attributes.Contains(attributes))
					props.Add(pd);
			}
			return new PropertyDescriptorCollection((PropertyDescriptor[])props.ToArray(typeof(PropertyDescriptor)));
		}

		#endregion
	}
}
