using System;
using System.Collections;
using System.Windows.Forms;
using System.Runtime.Remoting;
using RaltaLia.Windows.GuiComponents;
using System.Management;

namespace RaltaLia
{
	/// <summary>
	/// Base class for applications made of selectable functional modules.
	/// </summary>
	abstract class LVModularApp : LVApp
	{
		protected object			mCurrentModule;
		protected ArrayList			mModules = new ArrayList();
		protected System.Drawing.Icon icon;
		protected string helpNamespace = "";
		protected HelpNavigator helpNavigator = HelpNavigator.AssociateIndex;
		protected string helpKeyword="";
		protected string helpFileName="";

		/// <summary>
		/// The class constructor.
		/// </summary>
		protected LVModularApp(){}


		/// <summary>
		/// Gets a reference to the application's current module.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public object CurrentModule
		{
			[System.Runtime.InteropServices.ComVisibleAttribute(true)]
			get{return mCurrentModule;}
		}


		/// <summary>
		/// Releases the application and its resources.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public override void Dispose()
		{
			if(mCurrentModule != null) ((LVModule)mCurrentModule).Dispose();
			base.Dispose();
		}
		
		
		/// <summary>
		/// Lets the user select a functionality and creates the corresponding module.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public virtual bool DoFunctSelection()
		{
			LVModule.ModuleInfo info = ShowFunctSelector();
			if(info != null)
			{
				if(mCurrentModule != null)
				{
						((LVModule)mCurrentModule).Dispose();
						// Forces finalizers of the disposed module to run before the next module
						// is created.
						GC.Collect();
						GC.WaitForPendingFinalizers();
				}

				// info.Type needs a public parameterless constructor and must derive from
				// LVModule, or the casts below throw.
				mCurrentModule = Activator.CreateInstance(info.Type);
				((LVModule)mCurrentModule).ConnectionMode = info.ConnectionMode;
				// ConnectionMode is set first so that Initialize can rely on it.
				if(mCurrentModule is IInitializable)((IInitializable)mCurrentModule).Initialize();
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Executes the applications.
		/// </summary>
		[System.Runtime.InteropServices.ComVisibleAttribute(true)]
		public virtual Form StartApp()
		{
			if(DoFunctSelection())
			{
				// Only the first LVModuleForm becomes the main form; if none is found, mMainForm
				// keeps its previous value.
				foreach(Control control in ((LVModule)CurrentModule).Controls)
				{
					if(control is LVModuleForm)
					{
						LVModuleForm form = (LVModuleForm)control;
						mMainForm =(Form) control;
						if(ApplicationContext != null)
						{
							ApplicationContext.MainForm = mMainForm;
							ApplicationContext.MainForm.Show();
						}
						else
							ApplicationContext = new ApplicationContext(mMainForm);
						break;
					}
				}
				return mMainForm;
				
			}
			else
				return null;
		}


		/// <summary>
		/// Display the functionality selection screen.
		/// </summary>
		protected LVModule.ModuleInfo ShowFunctSelector()
		{
			
			// mModules must contain only ModuleInfo entries, or ToArray throws
			// InvalidCastException.
			LVFunctSelector functSelector = new LVFunctSelector((LVModule.ModuleInfo[])mModules.ToArray(typeof(LVModule.ModuleInfo)));
			functSelector.HelpNamespace = helpNamespace;
			functSelector.HelpFileName = helpFileName;
			functSelector.HelpKeyword = helpKeyword;
			functSelector.HelpNavigator = helpNavigator;
			if(icon!=null)
			{
				functSelector.Icon = icon;
			}
			// Reading Handle creates the window, so it can be brought to the front before the
			// modal dialog opens.
			if(Environment.OSVersion.Platform != PlatformID.Unix)
				Win32.SetForegroundWindow((uint)functSelector.Handle);
			functSelector.ShowDialog();
			// Read before Dispose; a null selection makes DoFunctSelection return false.
			LVModule.ModuleInfo selection = functSelector.SelectedFunctionality;
			functSelector.Dispose();
			return selection;
		}


		/// <summary>
		/// Searches the application's startup folder, in a separate application domain,
		/// for module types that derive from the given type.
		/// </summary>
		protected Type[] GetExternalModuleTypes(Type moduleType)
		{
			AppDomain newAppDomain = AppDomain.CreateDomain("ApplicationLoader");
			
			// The finder lives in the loader domain and is reached through a proxy, so it must not
			// be used after the domain is unloaded.
			ApplicationFinder finder = (ApplicationFinder)newAppDomain.CreateInstanceFromAndUnwrap(Application.StartupPath + "\\RaltaLia.Windows.GuiComponents.dll", "RaltaLia.Windows.GuiComponents.ApplicationFinder");
			Type[] moduleTypes = finder.SearchForModules(Application.StartupPath,  moduleType);
			AppDomain.Unload(newAppDomain);
			return moduleTypes;
		}
	}
}
