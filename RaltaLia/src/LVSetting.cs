using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Resources;
using System.Reflection;
using System.Threading;
using RaltaLia;
using RaltaLia.Localization;
using System.Drawing.Design;

namespace RaltaLia
{
	/// <summary>
	/// Represents a RaltaLia setting abstraction.
	/// </summary>
	internal class LVSetting
	{
		/// <summary>
		/// Contains the description of the setting.
		/// </summary>
		protected string mDescription = String.Empty;
		/// <summary>
		/// Contains the category of the setting.
		/// </summary>
		protected string mCategory = String.Empty;
		/// <summary>
		/// Contains the name of the setting.
		/// </summary>
		protected string mName = String.Empty;
		/// <summary>
		/// Contains the value of the setting.
		/// </summary>
		protected object mValue = null;
		/// <summary>
		/// Contains the unique ID of the setting.
		/// </summary>
		protected int mId;
		/// <summary>
		/// Contains the persistors that can store this setting.
		/// </summary>
		protected IPersistor[] mSupportedPersistor = null;
		/// <summary>
		/// Contains all the validaters that must be used when the value of the setting is changed.
		/// </summary>
		protected IValidater[] mValidaters = null;
		/// <summary>
		/// Contains all the categories the setting belongs to.
		/// </summary>
		protected ArrayList mCategories = new ArrayList();
		/// <summary>
		/// Contains the type of the setting.
		/// </summary>
		protected Type mType;
		/// <summary>
		/// Assembly-qualified type name of a converter. Empty means no custom converter.
		/// </summary>
		protected string mTypeConverter = "";
		/// <summary>
		/// Appended to the localized name after the missing-text fallback.
		/// </summary>
		protected string nameAdd = "";
		protected bool mSupportGrid;
		protected Type mUITypeEditor = null;
		protected bool mUseDefaultValueInGrid = false;
		protected object mTag = null;
		/// <summary>
		/// Assembly whose resources supply the localized name, category and description.
		/// </summary>
		protected Assembly mAssembly;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">Value of the setting.</param>
		/// <param name="id">ID of the setting.</param>
		/// <param name="type">Type of the setting.</param>
		/// <param name="validationTests">Validators that must be executed when the value is changed.</param>
		public LVSetting(object val, int id, Type type, IValidater[] validationTests)
		{
			// The validators must be stored before Value is assigned, so the initial value is
			// checked too. No handler can be attached yet, so no SettingChanged is raised here.
			mValidaters = validationTests;
			Value = val;
			mId = id;
			mType = type;
			mSupportGrid = false;
			mUseDefaultValueInGrid = false;
			// Each public constructor reads the calling assembly again after chaining. Inside a
			// chained call the caller is this class's own assembly, so the last assignment is the
			// one that records the code that created the setting. LVLanguage uses it to look up
			// the texts.
			mAssembly = Assembly.GetCallingAssembly();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">Value of the setting.</param>
		/// <param name="id">ID of the setting.</param>
		/// <param name="type">Type of the setting.</param>
		public LVSetting(object val, int id, Type type)
			: this(val, id, type, null)
		{
			mAssembly = Assembly.GetCallingAssembly();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">Value of the setting.</param>
		/// <param name="id">ID of the setting.</param>
		/// <param name="name">Name of the setting.</param>
		/// <param name="category">Category of the setting.</param>
		/// <param name="description">Describes what represent this setting.</param>
		/// <param name="type">Type of the setting.</param>
		/// <param name="settingCategory">Categories the setting belongs to.</param>
		/// <param name="supportedPersistor">Persistors that can store this setting.</param>
		/// <param name="validationTests">Validators that must be executed when the value is changed.</param>
		public LVSetting(object val, int id, string name, string category, string description, Type type, LVSettingCategory[] settingCategory, IPersistor[] supportedPersistor, IValidater[] validationTests)
			: this(val, id, name, category, description, type, settingCategory, null, supportedPersistor, validationTests)
		{
			mAssembly = Assembly.GetCallingAssembly();
		}

		public LVSetting(object val, int id, string name, string category, string description, Type type, LVSettingCategory[] settingCategory, IPersistor[] supportedPersistor, IValidater[] validationTests, string typeConverter)
			: this(val, id, name, category, description, type, settingCategory, null, supportedPersistor, validationTests)
		{
			mAssembly = Assembly.GetCallingAssembly();
			// The chained constructor takes no converter, so the name is stored afterwards.
			mTypeConverter = typeConverter;
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="val">Value of the setting.</param>
		/// <param name="id">ID of the setting.</param>
		/// <param name="name">Name of the setting.</param>
		/// <param name="category">Category of the setting.</param>
		/// <param name="description">Describes what represent this setting.</param>
		/// <param name="type">Type of the setting.</param>
		/// <param name="settingCategory">Categories the setting belongs to.</param>
		/// <param name="typeEditor">UI type editor (used for Grid support).</param>
		/// <param name="supportedPersistor">Persistors that can store this setting.</param>
		/// <param name="validationTests">Validators that must be executed when the value is changed.</param>
		public LVSetting(object val, int id, string name, string category, string description, Type type, LVSettingCategory[] settingCategory, Type typeEditor, IPersistor[] supportedPersistor, IValidater[] validationTests)
			: this(val, id, type, validationTests)
		{
			mName = name;			
			mCategory = category;			
			mDescription = description;
			if (settingCategory != null)
			{
				for (int i = 0; i < settingCategory.Length; i++)
				{
					mCategories.Add(settingCategory[i]);
				}
			}
			mSupportedPersistor = supportedPersistor;
			mSupportGrid = true;
			mUITypeEditor = typeEditor;
			mAssembly = Assembly.GetCallingAssembly();
		}

		/// <summary>
		/// Property representing the property form containing this setting
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public virtual PropertySpec PropertySpec
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get 
			{
				// Only the constructor taking a type editor sets grid support. Settings built by
				// the shorter constructors yield null here.
				if (!mSupportGrid)
					return null;
				// Without a declared type, the grid type comes from the current value, so mValue
				// must not be null.
				if (mType == null)
					return new PropertySpec(Name, mValue.GetType(), Category, Description);

				string n = mType.FullName;
				PropertySpec ps;
				switch (n)
				{
					case "System.Single":
						// A UI type editor takes priority over a converter name. When only a
						// converter name is given, the base UITypeEditor is passed.
						if (mUITypeEditor != null)
							ps = new PropertySpec(Name, mType, Category, Description, GetGridDefaultValue(), mUITypeEditor, mTypeConverter, Up, Bottom);
						else
							if (mTypeConverter != null && mTypeConverter != "")
							ps = new PropertySpec(Name, mType, Category, Description, GetGridDefaultValue(), typeof(UITypeEditor), mTypeConverter, Up, Bottom);
						else
							ps = new PropertySpec(Name, mType, Category, Description, GetGridDefaultValue(), "", "RaltaLia.LVFloatTypeConverter, RaltaLia");
						break;
					case "System.Int32":
						if (mUITypeEditor != null)
							ps = new PropertySpec(Name, mType, Category, Description, GetGridDefaultValue(), mUITypeEditor, mTypeConverter, Up, Bottom);
						else
							if (mTypeConverter != null && mTypeConverter != "")
							ps = new PropertySpec(Name, mType, Category, Description, GetGridDefaultValue(), typeof(UITypeEditor), mTypeConverter, Up, Bottom);
						else
							ps = new PropertySpec(Name, mType, Category, Description, GetGridDefaultValue(), "", "RaltaLia.LVIntTypeConverter, RaltaLia");
						break;
					default:
						if (mUITypeEditor == null)
						{
							if (mTypeConverter != null && mTypeConverter != "")
								ps = new PropertySpec(Name, mType, Category, Description, GetGridDefaultValue(), typeof(UITypeEditor), mTypeConverter, Up, Bottom);
							else
								ps = new PropertySpec(Name, mType, Category, Description, GetGridDefaultValue());
						}
						else
							if (mUITypeEditor != null)
							ps = new PropertySpec(Name, mType, Category, Description, GetGridDefaultValue(), mUITypeEditor, mTypeConverter, Up, Bottom);
						else
							ps = new PropertySpec(Name, mType, Category, Description, GetGridDefaultValue());
						break;

				}
			return ps;
			}
		}

		/// <summary>
		/// Property representing the unique ID of the setting
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public int Id
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get { return mId; }
		}

		/// <summary>
		/// Property representing the Tag of the setting
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public object Tag
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get { return mTag; }
            [System.Runtime.InteropServices.ComVisible(true)]
			set { mTag = value; }
		}

		/// <summary>
		/// Property representing the value of the setting
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public virtual object Value
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get { return mValue; }
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				Object oldValue = mValue;
				// Validation runs before the assignment. A validator that throws leaves mValue
				// unchanged and raises no event.
				ValidateValue(value);
				mValue = value;
				if (SettingChanged != null)
					SettingChanged(this, new LVSettingEventArgs(oldValue == null ? String.Empty : oldValue.ToString(), value == null ? String.Empty : value.ToString()));
			}
		}

		/// <summary>
		/// Method of setting the mValue without calling ValidateValue(...)
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public void SetValue(object val) 
		{
			// This sets the value without running validators and without raising SettingChanged.
			mValue = val;
		}

        [System.Runtime.InteropServices.ComVisible(true)]
		public object Bottom
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get 
			{
				// Only the first LVDomainValidater gives the bound. This returns null when no
				// domain validator exists.
				if (mValidaters != null)
					for (int i = 0; i < mValidaters.Length; i++)
						if (mValidaters[i] is LVDomainValidater)
							return (mValidaters[i] as LVDomainValidater).Bottom;
				return null;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				// Unlike the getter, this sets the bound on every LVDomainValidater present.
				if (mValidaters != null)
					for (int i = 0; i < mValidaters.Length; i++)
						if (mValidaters[i] is LVDomainValidater)
							(mValidaters[i] as LVDomainValidater).Bottom = value;
			}
		}

        [System.Runtime.InteropServices.ComVisible(true)]
		public object Up
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get 
			{
				if (mValidaters != null)
					for (int i = 0; i < mValidaters.Length; i++)
						if (mValidaters[i] is LVDomainValidater)
							return (mValidaters[i] as LVDomainValidater).Up;
				return null;
			}
            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				if (mValidaters != null)
					for (int i = 0; i < mValidaters.Length; i++)
						if (mValidaters[i] is LVDomainValidater)
							(mValidaters[i] as LVDomainValidater).Up = value;
			}
		}

		/// <summary>
		/// Converts the value into a string representation.
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public override string ToString()
		{						
			return Value.ToString();
		}

        [System.Runtime.InteropServices.ComVisible(true)]
		public virtual int ToInt()
		{
			// This is an unboxing cast, so Value must hold exactly an Int32. A boxed float 3.0f
			// throws InvalidCastException.
			return (int)Value;
		}

        [System.Runtime.InteropServices.ComVisible(true)]
        public virtual float ToFloat()
		{
			// The boxed type must be exactly Single. A boxed int 3 throws instead of giving 3.0.
			return (float)Value;
		}

		/// <summary>
		/// Runs all the validaters on the given value.
		/// </summary>
		protected virtual void ValidateValue(object value)
		{
			if (mValidaters != null)
				for (int i = 0; i < mValidaters.Length; i++)
					mValidaters[i].Validate(value);
		}

		/// <summary>
		/// Property representing all the persistors that can store this setting.
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public IPersistor[] Persistors
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get { return mSupportedPersistor; }
		}

		/// <summary>
		/// Property representing the name of the setting
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public string Name
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				string name = LVLanguage.GetText(mName, mAssembly);
				// When a key has no translation, it is shown as "!_" plus the key, so untranslated
				// texts stand out. With key "Speed", no translation and NameAdd " (2)", the result
				// is "!_Speed (2)".
				if (name == "")
					name = "!_" + mName;
				name = name + nameAdd;
				return name;
			}
		}

		/// <summary>
		/// Property representing text to append name for display
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public string NameAdd
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get
			{
				return nameAdd;
			}

            [System.Runtime.InteropServices.ComVisible(true)]
			set
			{
				nameAdd = value;
			}
		}

		/// <summary>
		/// Property representing the category of the setting
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public string Category
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get 
            {
				string category = LVLanguage.GetText(mCategory, mAssembly);
				if (category == "")
					category = "!_" + mCategory;
				return category; 
			}
		}

		/// <summary>
		/// Property representing the description of the setting
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public string Description
		{
            [System.Runtime.InteropServices.ComVisible(true)]
			get 
			{
				string desc = LVLanguage.GetText(mDescription, mAssembly);
				if (desc == "")
					desc = "!_" + mDescription;
				return desc;
			}
		}

        [System.Runtime.InteropServices.ComVisible(true)]
		public virtual object GetValueForUI()
		{
			return this.Value;
		}

		/// <summary>
		/// Allows parsing from string
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public void Parse(string val)
		{
			// Enums are handled first because their FullName would fall to the default case. Every
			// branch assigns through Value, so validators and SettingChanged apply.
			if (mType.IsEnum)
			{
				Value = Enum.Parse(mType, val);
				return;
			}
			switch (mType.FullName)
			{
				case "System.String":
					Value = val;
					break;
				case "System.Int32":
					Value = int.Parse(val);
					break;
				case "System.Int64":
					Value = long.Parse(val);
					break;
				case "System.Single":
					// Both ',' and '.' become the current culture's decimal separator. Under a ','
					// culture, "2.5" becomes "2,5" and parses as 2.5. A group separator breaks
					// this, since "1,000.5" becomes "1.000.5" and fails. Other numeric cases parse
					// with the culture as is.
					val = val.Replace(",", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					val = val.Replace(".", Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator);
					Value = float.Parse(val);
					break;
				case "System.Double":
					Value = double.Parse(val);
					break;
				case "System.Boolean":
					Value = bool.Parse(val);
					break;
				default :
					throw new NotImplementedException("Assignation of " + this.GetType().FullName + " of type " + mType.FullName + " from a string representation is not implemented.");
			}
		}

		/// <summary>
		/// Convert data from UI to internal format
		/// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
		public virtual void SetValueFromUI(object val)
		{
			this.Value = val;
		}

        [System.Runtime.InteropServices.ComVisible(true)]
		public bool IsInCategory(LVSettingCategory settingCategory)
		{
			for (int i = 0; i < mCategories.Count; i ++)
			{
				// Categories match by Name, not by reference. Every stored item must be an
				// LVSettingCategory.
				if (settingCategory.Name == (mCategories[i] as LVSettingCategory).Name)
					return true;
			}
			return false;
		}

		/// <summary>
		/// Gets the default value for Grid use according to the desired strategy
		/// </summary>
		protected object GetGridDefaultValue()
		{
			// The constructors shown leave the flag false, so the grid gets null as its default
			// unless a subclass sets it.
			if (mUseDefaultValueInGrid)
				return mValue;
			else
				return null;
		}

        [System.Runtime.InteropServices.ComVisible(true)]
		public static void SetStateSetting(PropertyBag bag, bool disable, LVSetting setting)
		{
			for (int i = 0; i < bag.Properties.Count; i++)
			{
				// The match uses the localized Name, including NameAdd, and Category, so it must
				// agree with what the bag was built from. Only the first match changes.
				if (bag.Properties[i].Name == setting.Name && bag.Properties[i].Category == setting.Category)
				{
					if (disable)
						bag.Properties[i].Attributes = new Attribute[] { ReadOnlyAttribute.Yes };
					else
						bag.Properties[i].Attributes = new Attribute[] { ReadOnlyAttribute.No };
					break;
				}
			}
		}

		/// <summary>
		/// For subclasses. All fields keep their defaults, including a null mType and mAssembly.
		/// </summary>
		protected LVSetting()
		{
		}

		/// <summary>
		/// Destructor.
		/// </summary>
		~LVSetting()
		{
		}

		/// <summary>
		/// Event raised when the Value is changed.
		/// </summary>
		public event EventHandler SettingChanged;
	}
}
