using System;

namespace RaltaLia
{
	/// <summary>
	/// The settings of an application, module or instrument. The settings panel shows them in a
	/// PropertyBag per LVSettingCategory and reads and writes them through GetValue and
	/// SetValue.
	/// </summary>
	internal class LVCommonSettings
	{
		protected LVSettings mSettings;

		public LVCommonSettings()
		{
			mSettings = new LVSettings();
			mSettings.SettingsChanged += new EventHandler(OnSettingsChanged);
		}

		public LVSetting this[int id]
		{
			get { return mSettings[id]; }
		}

		public LVSetting[] this[LVSettingCategory category]
		{
			get { return mSettings[category]; }
		}

		/// <summary>
		/// PropertyBag.GetValue handler: the value of the setting the spec was made from.
		/// </summary>
		public void GetValue(object sender, PropertySpecEventArgs e)
		{
			LVSetting setting = mSettings[e.Property.Category, e.Property.Name];
			if (setting != null)
				e.Value = setting.GetValueForUI();
		}

		/// <summary>
		/// PropertyBag.SetValue handler: stores the value edited in the grid.
		/// </summary>
		public void SetValue(object sender, PropertySpecEventArgs e)
		{
			LVSetting setting = mSettings[e.Property.Category, e.Property.Name];
			if (setting != null)
				setting.SetValueFromUI(e.Value);
		}

		/// <summary>
		/// Called when one of the settings changes; sender is the setting.
		/// </summary>
		protected virtual void OnSettingsChanged(object sender, EventArgs args)
		{
		}
	}
}
