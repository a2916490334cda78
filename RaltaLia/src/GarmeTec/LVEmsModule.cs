using System;
using System.IO;
using RaltaLia.AcqInterfaces;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Instruments;

namespace RaltaLia.GarmeTec
{
	/// <summary>
	/// The EMS module: the controller of the modules, reached through the acquisition plug-in,
	/// the module's settings and its window.
	/// </summary>
	internal class LVEmsModule : LVModule, IInitializable
	{
		private IEmsDaiController mController;

		public void Initialize()
		{
			mSettings = new LVAppSettings();
			InitializeAcq();
			mControls.Add(new LVEmsModuleForm(this));
		}

		/// <summary>
		/// Loads the plug-in from the program's folder and starts its controller on the first
		/// modules: stand-alone runs the modules' simulator, connect the modules of the USB link.
		/// </summary>
		protected override void InitializeAcq()
		{
			mAcqFactory = LVAcqFactory.CreateInstance(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RaltaLia.GarmeTec.Acq.dll"));
			mController = (IEmsDaiController)mAcqFactory.CreateMultiInstance(typeof(IEmsDaiController), 0, null);
			mController.SetConnectionMode(mConnectionMode == ModuleConnectionMode.StandAlone ? ModuleConnectionMode.Simulation : ModuleConnectionMode.Connect);
			mController.SetModule9063Index(0);
			mController.SetModule8960Index(0);
			// The 8540's serial link (COM n); a simulator has no port.
			mController.SetPortCom8540(((LVAppSettings)mSettings)[LVAppSettings.Setting.Port8540].ToInt());
			// A module that refuses its device id has said so in its own message.
			if (mController.InitModules())
			{
				mController.StartThread9063();
				mController.StartThread8960();
				mController.StartThread8540();
			}
		}

		public override void StartInstrument(Type instrument)
		{
		}

		protected override void OnInstrumentClosing(LVInstrumentEventArgs e)
		{
		}

		protected override void OnInstrumentLoaded(LVInstrumentEventArgs e)
		{
		}

		protected override void InitRemotingRelationship(Type[] types, string knownInstrumentName, string channelUri)
		{
		}

		/// <summary>
		/// Stops the controller's threads and releases it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && mController != null)
			{
				mController.Dispose();
				mAcqFactory.RemoveInstance(typeof(IEmsDaiController), 0);
				mController = null;
			}
			base.Dispose(disposing);
		}
	}
}
