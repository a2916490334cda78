using System;
using System.Windows.Forms;

namespace RaltaLia
{
	/// <summary>
	/// Base of the applications and instruments: the main window, the application context it
	/// runs in, and the settings of the application.
	/// </summary>
	internal class LVApp : IDisposable
	{
		/// <summary>
		/// How the application runs; QCModeDbgFile makes the 8960 controller write its
		/// end-of-charge readings to a debug file.
		/// </summary>
		public enum ExecutingMode
		{
			Normal,
			QCModeDbgFile
		}

		protected Form mMainForm;
		/// <summary>
		/// Window handle of the host's main window, when a host starts the instrument.
		/// </summary>
		protected IntPtr mhMainWnd = IntPtr.Zero;
		protected LVCommonSettings mSettings;
		private ApplicationContext mApplicationContext;

		public LVApp()
		{
		}

		public LVApp(Form mainForm, LVCommonSettings settings)
		{
			mMainForm = mainForm;
			mSettings = settings;
		}

		/// <summary>
		/// The context Application.Run runs the main window in.
		/// </summary>
		public ApplicationContext ApplicationContext
		{
			get { return mApplicationContext; }
			set { mApplicationContext = value; }
		}

		/// <summary>
		/// Closes the main window.
		/// </summary>
		public virtual void Dispose()
		{
			if (mMainForm != null && !mMainForm.IsDisposed)
				mMainForm.Dispose();
		}
	}
}
