using System;

namespace RaltaLia
{
	/// <summary>
	/// One property of a PropertyBag: its name, type, grid texts, default value, editor and
	/// converter (assembly-qualified type names, "" for none), and the bounds Bottom and Up that
	/// the wheel converters and LVIntEditor keep it in.
	/// </summary>
	internal class PropertySpec
	{
		private Attribute[] mAttributes;
		private string mName;
		private Type mType;
		private string mCategory;
		private string mDescription;
		private object mDefaultValue;
		private string mEditorTypeName = "";
		private Type mEditorType;
		private string mConverterTypeName = "";
		private object mUp;
		private object mBottom;

		public PropertySpec(string name, Type type, string category, string description)
		{
			mName = name;
			mType = type;
			mCategory = category;
			mDescription = description;
		}

		public PropertySpec(string name, Type type, string category, string description, object defaultValue)
			: this(name, type, category, description)
		{
			mDefaultValue = defaultValue;
		}

		public PropertySpec(string name, Type type, string category, string description, object defaultValue, string editorTypeName, string converterTypeName)
			: this(name, type, category, description, defaultValue)
		{
			mEditorTypeName = editorTypeName;
			mConverterTypeName = converterTypeName;
		}

		public PropertySpec(string name, Type type, string category, string description, object defaultValue, Type editorType, string converterTypeName, object up, object bottom)
			: this(name, type, category, description, defaultValue, "", converterTypeName)
		{
			mEditorType = editorType;
			mUp = up;
			mBottom = bottom;
		}

		/// <summary>
		/// Extra attributes given to the property in the grid, e.g. ReadOnly or Browsable.
		/// </summary>
		public Attribute[] Attributes
		{
			get { return mAttributes; }
			set { mAttributes = value; }
		}

		public string Name
		{
			get { return mName; }
		}

		public Type Type
		{
			get { return mType; }
		}

		public string Category
		{
			get { return mCategory; }
		}

		public string Description
		{
			get { return mDescription; }
		}

		public object DefaultValue
		{
			get { return mDefaultValue; }
		}

		public string EditorTypeName
		{
			get { return mEditorTypeName; }
		}

		public Type EditorType
		{
			get { return mEditorType; }
		}

		public string ConverterTypeName
		{
			get { return mConverterTypeName; }
		}

		public object Up
		{
			get { return mUp; }
		}

		public object Bottom
		{
			get { return mBottom; }
		}
	}
}
