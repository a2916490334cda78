/*
 * Builds the EMS module's main window. The menu gets four items tagged with string ids, the last
 * an owner-drawn logo with empty text; the settings panel, connections diagram window and About
 * box are then created once, up front. A menu click is routed by its id to show one of those
 * windows, and any other id goes to the base class. The three windows live as long as this form
 * and are disposed with it.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Windows.Forms;
using RaltaLia.Windows.GuiComponents;

namespace RaltaLia.GarmeTec
{
	/// <summary>
	/// The module's main window: its menu opens the module's settings, the connection diagrams
	/// and the About box, and carries the logo.
	/// </summary>
	internal class LVEmsModuleForm : LVModuleForm
	{
		private LVEmsSettingsPanel mSettingsPanel;
		private LVConnectionsForm mConnectionsForm;
		private LVAboutForm mAboutForm;

		public LVEmsModuleForm(LVEmsModule module)
		{
			LVAppSettings settings = (LVAppSettings)module.Settings;
			LVModuleMenu menu = new LVModuleMenu();
			menu.IdProvider = new LVIdPropertyProvider();
			// These ids are what OnMenuItemClick switches on, so renaming one here means renaming
			// its case there too.
			foreach (string id in new string[] { "Settings", "Connections", "About", "LogoZallevia" })
			{
				MenuItem item = new MenuItem(id == "LogoZallevia" ? "" : id);
				item.OwnerDraw = (id == "LogoZallevia");
				menu.MenuItems.Add(item);
				menu.IdProvider.SetId(item, id);
			}
			menu.EnableItemEvents();
			Menu = menu;
			FormBorderStyle = FormBorderStyle.Sizable;
			ClientSize = new Size(800, 500);
			Text = LVModule.GetModuleName(typeof(LVEmsModule), CultureInfo.CurrentUICulture);
			Initialize();

			mSettingsPanel = new LVEmsSettingsPanel(settings);
			mConnectionsForm = new LVConnectionsForm();
			mConnectionsForm.Text = "Connections";
			// If the resource name does not match the embedded name, GetManifestResourceStream
			// returns null and building the image fails in this constructor.
			mConnectionsForm.Picture = Image.FromStream(GetType().Assembly.GetManifestResourceStream("RaltaLia.GarmeTec.Resources.Connections.png"));
			mAboutForm = new LVAboutForm();
			mAboutForm.SoftName = Text;
			mAboutForm.Version = settings[LVAppSettings.Setting.Version].ToString();
			// The two year settings are joined as text around a hyphen, whatever their values.
			mAboutForm.Year = settings[LVAppSettings.Setting.FromYear] + "-" + settings[LVAppSettings.Setting.ToYear];
		}

		/// <summary>
		/// The windows the menu opens go with the module's window.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				mSettingsPanel.Dispose();
				mConnectionsForm.Dispose();
				mAboutForm.Dispose();
			}
			base.Dispose(disposing);
		}

		protected override void OnMenuItemClick(object sender, EventArgs e)
		{
			// The cast assumes every click reaches this handler with LVModuleMenuEventArgs; the
			// logo's id has no case and falls to the default.
			switch (((LVModuleMenuEventArgs)e).Id)
			{
			case "Settings":
				mSettingsPanel.Show();
				break;
			case "Connections":
				mConnectionsForm.Show();
				break;
			case "About":
				mAboutForm.Show();
				break;
			default:
				base.OnMenuItemClick(sender, e);
				break;
			}
		}

		/// <summary>
		/// The logo item gets the bar's height, which LVModuleForm scales the logo to.
		/// </summary>
		protected override void OnMenuItemMesure(object sender, EventArgs e)
		{
			((MeasureItemEventArgs)e).ItemHeight = SystemInformation.MenuHeight;
			((MeasureItemEventArgs)e).ItemWidth = 120;
		}
	}
}
