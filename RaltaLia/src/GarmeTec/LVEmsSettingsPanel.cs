using System.Windows.Forms;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Windows.GuiComponents;

namespace RaltaLia.GarmeTec
{
	/// <summary>
	/// The module's settings in a property grid.
	/// </summary>
	internal class LVEmsSettingsPanel : LVSettingsPanel
	{
		private LVCommonSettings mSettings;

		public LVEmsSettingsPanel(LVCommonSettings settings)
		{
			mSettings = settings;
			// The base constructor asked for the bag before the settings were known.
			propertyGrid.SelectedObject = InitializePropertyGrid();
		}

		protected override PropertyBag InitializePropertyGrid()
		{
			if (mSettings == null)
				return null;
			PropertyBag bag = new PropertyBag();
			ActivateSection(mSettings, bag, LVAppSettings.Category);
			return bag;
		}

		/// <summary>
		/// Shown as a window of its own (no dock panel), the panel hides on close as HideOnClose
		/// asks, so that it can be shown again (DockContent.Hide works through a dock panel).
		/// </summary>
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			if (e.CloseReason == CloseReason.UserClosing)
			{
				e.Cancel = true;
				Visible = false;
			}
		}
	}
}
