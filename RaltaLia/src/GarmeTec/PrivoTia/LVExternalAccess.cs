using System;
using System.Collections;
using System.Threading;
using System.Globalization;


using RaltaLia.Acq;
using RaltaLia.Instruments;
using RaltaLia.Windows.Forms;
using RaltaLia.Settings;
using RaltaLia.AcqInterfaces;






#if INTERNAL_SERVICES_USED
using RaltaLia.GarmeTec.Services;
#endif
#if FORM_DESIGNER	
#else
#if OPC
using RaltaLia.OpcInterface;
#endif
#endif

namespace RaltaLia.GarmeTec.PrivoTia
{
	class LVAppSettings:RaltaLia.LVCommonSettings
	{
		/// <summary>
		/// The settings the module's settings panel shows.
		/// </summary>
		public static readonly LVSettingCategory Category = new LVSettingCategory("Module");

		public LVAppSettings():base()
		{
			mSettings.Add(new LVSetting("en", (int)LVAppSettings.Setting.Language, typeof(string), null));
			System.Diagnostics.FileVersionInfo fileVersionInfo = System.Diagnostics.FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location);
			mSettings.Add(new LVSetting(fileVersionInfo.ProductVersion, (int)LVAppSettings.Setting.Version, typeof(string)));
			mSettings.Add(new LVSetting(2009, (int)LVAppSettings.Setting.FromYear, typeof(int)));
			mSettings.Add(new LVSetting(DateTime.Now.Year,  (int)LVAppSettings.Setting.ToYear, typeof(int)));
			// The serial port (COM n) of the 8540 inverter, which the module hands to its controller.
			mSettings.Add(new LVSetting(1, (int)LVAppSettings.Setting.Port8540, "Port8540", "Category8540", "Port8540Description", typeof(int), new LVSettingCategory[] { Category }, null, null));
		}

		protected override void OnSettingsChanged(object sender, EventArgs args)
		{
		}

		public LVSetting this[Setting s]
		{
			get
			{
				return base[(int)s];
			}
		}
		
		public enum Setting : int
		{
			Language,
			Version,
			FromYear,
			ToYear,
			Port8540
		}
	}


	class LVAppFactory : MarshalByRefObject, AcqInterfaces.IFactory
	{
		private Hashtable mRemoteObjects = new Hashtable();

		public LVAppFactory()
		{
		}

		public virtual object CreateInstance(Type interfaceType, object[] args)
		{
			return null;
		}
		
		public object GetInstanceOf(Type type)
		{			
			throw new NotImplementedException();
		}

		public object CreateMultiInstance(Type type, int index, object[] args)
		{
			return null;
		}

		public object GetMultiInstanceOf(Type type, int index)
		{
			throw new NotImplementedException();
		}

		public int GetNbInstance(Type type)
		{
			throw new NotImplementedException();
		}

		public void RemoveInstance(Type type, int index)
		{
			throw new NotImplementedException();
		}

		public override Object InitializeLifetimeService()
		{
			return null;
		}
	}

	/// <summary>
	/// This class acts as a proxy to a form that runs on an other computer.
	/// </summary>
	class LVAppFormProxy : MarshalByRefObject, IWindowsFormProxy, IEmsProxy, IDataInstrumentProxy, ISerializableProxy, IEmsOpcProxy
	{
		#region delegates
		public delegate void GetTableSettingThreadSafe(ref String instrument, ref String instrumentName, ref ArrayList setting);
		public delegate void GetTableSettingPart2ThreadSafe(ref String instrument, ref String instrumentName, ref ArrayList setting);
		public delegate void GetTableDataThreadSafe(ref ArrayList data);
		public delegate void GetTableDataPart2ThreadSafe(ref ArrayList data);

		public delegate void SetLanguageGoodThread(String language);
		public delegate void SetConnectionStateThreadSafe(String serialNumber, LVEmsGlobal.ConnectionState state);
		public delegate void SetFormFactorThreadSafe(LVEmsGlobal.FormFactor formFactor);
		public delegate void SetACNetworkThreadSafe(LVEmsGlobal.ACNetwork network);
		public delegate void SetRevisionBoardThreadSafe(int revisionBoard);

		public delegate void UpdateFromOpcThreadSafe(IDataInstrument data);

		public delegate void UnitsChangedThreadSafe(int units);
		public delegate void AvailablePackagesThreadSafe(int[] packages9063, int packages8960);
		public delegate void AIChangedThreadSafe(int[] types);
		public delegate void AIMaxChangedThreadSafe(float[] max);
		public delegate void AIMinChangedThreadSafe(float[] min);
		#endregion

		protected bool mInstrumentIsClosing = false;
		protected System.Windows.Forms.Form mInstrumentMainForm;
		protected int instrumentIndex = -1;

		public LVAppFormProxy(System.Windows.Forms.Form f)
		{
			mInstrumentMainForm = f;
			f.Closing += new System.ComponentModel.CancelEventHandler(f_Closing);
			mInstrumentIsClosing = false;
		}

		public System.Windows.Forms.Form Owner { set { mInstrumentMainForm.Owner = value; } }

		public virtual void Close()
		{
		}

		public object GetRealObject()
		{
			return mInstrumentMainForm;
		}

		public virtual void SetLanguage(string language)
		{
		}

		public virtual void ResetSettings()
		{
		}

		public void Show()
		{
			mInstrumentMainForm.Show();
		}

		public void Activate()
		{
			mInstrumentMainForm.Activate();
		}

		public virtual void GetTableSetting(ref String instrument, ref String instrumentName, ref ArrayList setting)
		{
			if (mInstrumentMainForm.InvokeRequired)
			{
				object[] param = new object[3];
				param[0] = instrument;
				param[1] = instrumentName;
				param[2] = setting;
				mInstrumentMainForm.Invoke(new GetTableSettingThreadSafe(GetTableSetting), param);
				instrument = (string)param[0];
				instrumentName = (string)param[1];
				setting = (ArrayList)param[2];
			}
			else
			{
				InstrumentModuleForm f = (InstrumentModuleForm)mInstrumentMainForm;
				f.GetTableSetting(ref instrument, ref instrumentName, ref setting);
			}
		}

		public virtual void GetTableSettingPart2(ref String instrument, ref String instrumentName, ref ArrayList setting)
		{
			if (mInstrumentMainForm.InvokeRequired)
			{
				object[] param = new object[3];
				param[0] = instrument;
				param[1] = instrumentName;
				param[2] = setting;
				mInstrumentMainForm.Invoke(new GetTableSettingPart2ThreadSafe(GetTableSettingPart2), param);
				instrument = (string)param[0];
				instrumentName = (string)param[1];
				setting = (ArrayList)param[2];
			}
			else
			{
				InstrumentModuleForm f = (InstrumentModuleForm)mInstrumentMainForm;
				f.GetTableSettingPart2(ref instrument, ref instrumentName, ref setting);
			}
		}

		public virtual void GetTableData(ref ArrayList data)
		{
			if (mInstrumentMainForm.InvokeRequired)
			{
				object[] param = new object[1];
				param[0] = data;
				mInstrumentMainForm.Invoke(new GetTableDataThreadSafe(GetTableData), param);
				data = (ArrayList)param[0];
			}
			else
			{
				InstrumentModuleForm f = (InstrumentModuleForm)mInstrumentMainForm;
				f.GetTableData(ref data);
			}
		}

		public virtual void GetTableDataPart2(ref ArrayList data)
		{
			if (mInstrumentMainForm.InvokeRequired)
			{
				object[] param = new object[1];
				param[0] = data;
				mInstrumentMainForm.Invoke(new GetTableDataThreadSafe(GetTableDataPart2), param);
				data = (ArrayList)param[0];
			}
			else
			{
				InstrumentModuleForm f = (InstrumentModuleForm)mInstrumentMainForm;
				f.GetTableDataPart2(ref data);
			}
		}


		public void SetMWGain(int port, int gain)
		{}

		public void SetRFPower(bool rfPower)
		{}

		public override object InitializeLifetimeService()
		{
			return null;
		}

		public virtual IEmsSerializable GetSettings()
		{
			return null;
		}

		public virtual void SetSettings(IEmsSerializable chopperDeserialize)
		{
		}

		public virtual void SetSettings(IEmsSerializable chopperDeserialize, string daiVersion)
		{}

		public virtual int GetIndex()
		{
			return 0;
		}

		public virtual void AIChanged(int[] types)
		{
		}

		public virtual void AIMaxChanged(float[] max)
		{
		}

		public virtual void AIMinChanged(float[] min)
		{
		}

		public virtual void UnitsChanged(int unitsType)
		{
		}

		public virtual void AvailablePackages(int[] packages9063, int packages8960)
		{
		}

		public virtual void ActivateInstrument(string instrument)
		{
		}

		public virtual void StopChopper()
		{
		}

		public virtual void StopPmsm()
		{
		}

		public virtual void StopVelo()
		{
		}

		public virtual void StopGeneratorCtrl()
		{
		}

		public virtual void StopHomeEnergy()
		{
		}

		public virtual void StopThyristor()
		{
		}

		public virtual void StopSvc()
		{
		}

		public virtual void StopHvdc()
		{
		}

		public virtual void StopPWMRectifier()
		{
		}

		public virtual void StopSynchroscope()
		{
		}

		public virtual void StopStatCom()
		{
		}

		public virtual void StopDfig()
		{
		}

		public virtual void Stop8960()
		{
		}

		public virtual void Stop8540()
		{
		}

		public virtual void Reconnect8960()
		{
		}

		public virtual void ReconnectChopper()
		{
		}

		public virtual void ReconnectThyristor()
		{
		}
		public virtual void ReconnectHomeEnergy()
		{
		}

		public virtual void ReconnectPWMRectifier()
		{
		}

		public virtual void ReconnectPmsm()
		{
		}

		public virtual void ReconnectGeneratorCtrl()
		{
		}

		public virtual void ReconnectHvdc()
		{
		}

		public virtual void ReconnectSvc()
		{
		}

		public virtual void ReconnectStatCom()
		{
		}

		public virtual void ReconnectDfig()
		{
		}

		public virtual void SetConnectionState(String serialNumber, LVEmsGlobal.ConnectionState state)
		{
		}

		public virtual LVEmsGlobal.ConnectionState GetConnectionState()
		{
			return LVEmsGlobal.ConnectionState.Unconnected;
		}

		public virtual void SetACNetwork(LVEmsGlobal.ACNetwork network)
		{
		}

		public virtual void SetFormFactor(LVEmsGlobal.FormFactor formFactor)
		{
		}

		public virtual void SetRevisionBoard(int revisionBoard)
		{
		}

		public virtual void Set8960NotAvailable()
		{}

		public virtual void Set8960Available()
		{}

		public virtual void SetDAIOpened(int moduleIndex)
		{}

		public virtual void SetDAIClosed()
		{}

		public virtual void DAISlaveAvailable(bool value)
		{}

		public virtual void SetModuleIndexForScadaStatCom(int index)
		{
		}

        public virtual void SetModuleIndexForPMSG(int index)
        {
        }

        public virtual void SetModuleIndexForDFIGDual(int index)
        {
        }

		public virtual void EnablePmsg(bool value)
		{
			// Do nothing
		}


		public virtual void EnableDfigDual(bool value)
		{
			// Do nothing
		}

		public virtual void EnableApp(bool value)
		{}
		

		public void UpdateFromOpc(IDataInstrument data)
		{
			if (mInstrumentMainForm.InvokeRequired)
			{
				mInstrumentMainForm.BeginInvoke(new UpdateFromOpcThreadSafe(UpdateFromOpc), new object[] { data });
			}
			else
			{
				OpcInstrumentModuleForm f = (OpcInstrumentModuleForm)mInstrumentMainForm;
				f.UpdateFromOpc(data);
			}
		}


		public void SetCurrentLanguage(String language)
		{
			System.Threading.Thread.CurrentThread.CurrentUICulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);
			System.Threading.Thread.CurrentThread.CurrentCulture = System.Globalization.CultureInfo.CreateSpecificCulture(language);		
		}

		private void f_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			mInstrumentIsClosing = true;
		}

		internal void KeepInstrumentOnTop(object sender, System.EventArgs e)
		{
			Win32.SetWindowPos((UInt32)mInstrumentMainForm.Handle, -2, mInstrumentMainForm.Location.X, mInstrumentMainForm.Location.Y, mInstrumentMainForm.Width, mInstrumentMainForm.Height, 0x43u);
		}

	}
}
