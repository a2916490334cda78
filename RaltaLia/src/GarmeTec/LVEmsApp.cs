using System;
using System.Windows.Forms;

namespace RaltaLia.GarmeTec
{
	/// <summary>
	/// The program: a modular application whose one functionality is the EMS module.
	/// </summary>
	internal class LVEmsApp : LVModularApp
	{
		public LVEmsApp()
		{
			mModules.Add(LVModule.GetModuleInfo(typeof(LVEmsModule)));
		}

		/// <summary>
		/// Shows the selector, runs the chosen module's window until it is closed, then releases
		/// the module and its controller.
		/// </summary>
		[STAThread]
		public static void Main()
		{
			LVEmsApp app = new LVEmsApp();
			if (app.StartApp() != null)
				Application.Run(app.ApplicationContext);
			app.Dispose();
		}
	}
}
