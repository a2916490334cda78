/*
 * Abstract base for a module that holds its acquisition factory, common settings, UI components,
 * known instrument types, connection mode and client and server ports, and routes instrument
 * events to overridable handlers. The constructor creates the collections and an
 * LVInstrumentEventSink, then subscribes a handler of this class to each sink event it wires up.
 * Derived classes must supply InitializeAcq, StartInstrument, InitRemotingRelationship and the
 * closing and loaded handlers; the other handlers default to doing nothing. The static
 * GetModuleInfo and GetModuleName build display metadata from a type's assembly: an embedded icon
 * resource and a translated name looked up by the type's full name. Disposal uses a flag so that
 * Dispose(bool) acts once, whether it is reached from Dispose() or from the finalizer.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Collections.Generic;

using RaltaLia.Instruments;
using RaltaLia.Localization;
using RaltaLia.Net;
using RaltaLia.Windows.GuiComponents;
using RaltaLia.AcqInterfaces;

namespace RaltaLia
{
	/// <summary>
	/// Summary description for LVModule.
	/// </summary>
	abstract class LVModule : IDisposable
	{
		#region Non-Public Enumerations, Classes and Type Definitions
		/// <summary>
		/// Pairs an instrument Type with the list of remote objects created for it; its Name is the
		/// type's short name, so types with equal short names in different namespaces get the same
		/// Name.
		/// </summary>
		protected class KnownInstrumentType
		{
			#region Private Fields
			private Type mInstrumentType;
			private ArrayList mRemoteObjects;
			#endregion Private Fields

			#region Constructors and Destructors
			/// <summary>
			/// Creates a new instance of the <see cref="KnownInstrumentType"/> class.
			/// This constructor can be accessed externally as it is
			/// added to collections of other type.
			/// </summary>
			public KnownInstrumentType(Type instrumentType)
			{
				mName = String.Empty;
				mInstrumentType = instrumentType;
				// The list starts empty and is handed out by reference through RemoteObjects, so
				// callers add and remove entries directly.
				mRemoteObjects = new ArrayList();
				// Type.Name excludes the namespace; a null instrumentType throws
				// NullReferenceException here.
				mName = instrumentType.Name;
			}
			#endregion Constructors and Destructors

			#region Properties
			private string mName;
			[ComVisible(true)]
			public string Name
			{
				[ComVisible(true)]
				get { return mName; }
			}

			/// <summary>
			/// Gets the type object representing a LVInstrument class.
			/// </summary>
			[ComVisible(true)]
			public Type Type
			{
				[ComVisible(true)]
				get { return mInstrumentType; }
			}

			/// <summary>
			/// Gets a collection of LVInstrument derived classes currently initialized
			/// for this type.
			/// </summary>
			[ComVisible(true)]
			public IList RemoteObjects
			{
				[ComVisible(true)]
				get { return mRemoteObjects; }
			}
			#endregion Properties
		} // Class KnownInstrumentType.

		/// <summary>
		/// Typed wrapper over CollectionBase for KnownInstrumentType entries, indexable by position
		/// or by name.
		/// </summary>
		protected class KnownInstrumentTypes : CollectionBase
		{
			[ComVisible(true)]
			public int Add(KnownInstrumentType remoteInstrumentType)
			{
				// Returns the index of the new entry; entries with a name already present are not
				// rejected.
				return this.List.Add(remoteInstrumentType);
			}

			[ComVisible(true)]
			public KnownInstrumentType this[int index]
			{
				[ComVisible(true)]
				get
				{
					return (KnownInstrumentType)this.List[index];
				}
			}

			/// <summary>
			/// The name indexer is a linear scan using case-sensitive ordinal string equality; with
			/// duplicate names the first match wins, and null is returned when none matches.
			/// </summary>
			[ComVisible(true)]
			public KnownInstrumentType this[string name]
			{
				[ComVisible(true)]
				get
				{
					KnownInstrumentType retval = null;

					foreach(KnownInstrumentType knownInstrument in this.List)
					{
						if(knownInstrument.Name == name)
						{
							retval = knownInstrument;
							break;
						}
					}

					return retval;
				}
			}
		}
		#endregion Non-Public Enumerations, Classes and Type Definitions

		#region Public Classes
		[ComVisible(true)]
		public class ModuleInfo
		{
			#region Non-Public Instance Fields
			private Type mModuleType;
			private Bitmap mIcon;
			private string mName;
			#endregion Non-Public Instance Fields

			#region Non-Public Properties
			/// <summary>
			/// The constructor sets the same default, so a ModuleInfo starts in Connect mode until
			/// ConnectionMode is assigned.
			/// </summary>
			private ModuleConnectionMode mConnectionMode = ModuleConnectionMode.Connect;
			#endregion Non-Public Properties

			#region Constructors and Destructors
			/// <summary>
			/// Keeping the parameterless constructor private means every ModuleInfo must be built
			/// with an icon, type and name.
			/// </summary>
			private ModuleInfo()
			{
			}

			public ModuleInfo(Bitmap icon, Type t, string name)
			{
				mConnectionMode = ModuleConnectionMode.Connect;
				mIcon = icon;
				mModuleType = t;
				mName = name;
			}
			#endregion Constructors and Destructors

			#region Public Properties
			[ComVisible(true)]
			public Bitmap Icon
			{
				[ComVisible(true)]
				get { return mIcon; }
			}

			[ComVisible(true)]
			public Type Type
			{
				[ComVisible(true)]
				get { return mModuleType; }
			}

			[ComVisible(true)]
			public string Name
			{
				// The stored mName is not used: each read repeats the resource lookup on
				// Type.FullName, and with no try/catch here, a failing lookup throws to the caller
				// instead of falling back to "Unnamed Module" as GetModuleInfo does.
				[ComVisible(true)]
				get
				{
					// Return the english name of the module regardless of its instance settings.
					return LVLanguage.GetTranslateResManager(Type.Assembly).GetString(Type.FullName);
				}
			}

			/// <summary>
			/// Gets or sets the connection mode the module should adopt when being loaded.
			/// </summary>
			[ComVisible(true)]
			public ModuleConnectionMode ConnectionMode
			{
				[ComVisible(true)]
				get { return mConnectionMode; }

				[ComVisible(true)]
				set { mConnectionMode = value; }
			}
			#endregion Public Properties
		}

		/// <summary>
		/// Typed list of Components belonging to the module; ModuleForm searches it for the
		/// module's form.
		/// </summary>
		[ComVisible(true)]
		public class ControlsCollection : System.Collections.CollectionBase
		{
			[ComVisible(true)]
			public int Add(Component c)
			{
				return List.Add(c);
			}

			[ComVisible(true)]
			public void Insert(int index, Component c)
			{
				List.Insert(index, c);
			}

			[ComVisible(true)]
			public void Remove(Component c)
			{
				List.Remove(c);
			}

			[ComVisible(true)]
			public bool Contains(Component c)
			{
				return List.Contains(c);
			}

			[ComVisible(true)]
			public int IndexOf(Component c)
			{
				return List.IndexOf(c);
			}

			[ComVisible(true)]
			public void CopyTo(Component[] array, int index)
			{
				List.CopyTo(array,index);
			}

			[ComVisible(true)]
			public Component this[int index]
			{
				[ComVisible(true)]
				get
				{
					return (Component)List[index];
				}
				[ComVisible(true)]
				set
				{
					List[index] = value;
				}
			}
		}
		#endregion Public Classes

		#region Non-Public Constants and Read-Only Instance Fields
		/// <summary>
		/// Folder-like namespace segment between a module type's namespace and its icon file name
		/// when GetModuleInfo builds the embedded resource name.
		/// </summary>
		private const string RESOURCES_NAMESPACE = "Resources";
		#endregion Non-Public Constants and Read-Only Instance Fields


		#region Non-Public Instance Fields
		/// <summary>
		/// An AcqFactory object used to access real acquisition modules hardware or 
		/// simulation modules equipments.
		/// </summary>
		protected IFactory mAcqFactory;
		/// <summary>
		/// Exposed read-only through Functionality; only derived classes can assign it.
		/// </summary>
		protected object mFunctionality;
		/// <summary>
		/// Used to handle common settings in modules.
		/// </summary>
		protected LVCommonSettings mSettings;
		protected ControlsCollection mControls;
		/// <summary>
		/// Instrument types this module knows about, each with its remote objects, looked up by
		/// index or short type name.
		/// </summary>
		protected KnownInstrumentTypes mKnownInstruments;
		/// <summary>
		/// Tells how should a module be loaded when it is created.
		/// </summary>
		protected ModuleConnectionMode mConnectionMode;
		/// <summary>
		/// Created in the constructor; its events are bound to the On... handlers below.
		/// </summary>
		protected LVInstrumentEventSink mInstrumentEventSink;
		/// <summary>
		/// Used internally by the remoting relationship code to make sure we don't enter
		/// the creation code path by mistake.
		/// </summary>
		protected bool mRemotingInitializationInProgress;
		/// <summary>
		/// Both ports use -1 as "not set"; the ClientPort and ServerPort getters throw for any
		/// value outside 1 to 65535.
		/// </summary>
		protected int clientPort;
		protected int serverPort;

		/// <summary>
		/// Set by the first Dispose(bool) call so later calls do nothing.
		/// </summary>
		private bool disposed;
		#endregion Non-Public Instance Fields


		#region Constructors and Destructors
		public LVModule()
		{
			mControls = new ControlsCollection();
			mKnownInstruments = new KnownInstrumentTypes();
			mConnectionMode = ModuleConnectionMode.Connect;
			mInstrumentEventSink = new LVInstrumentEventSink();

			// serverPort keeps -1 until ServerPort is assigned, so reading ServerPort before then
			// throws.
			this.clientPort = -1;
			this.serverPort = -1;

			// The delegates bind to virtual and abstract methods, so they call the derived
			// overrides; an event raised before the derived constructor finishes runs those
			// overrides on a partly built object.
			mInstrumentEventSink.InstrumentClosing +=
				new InstrumentClosingHandler(OnInstrumentClosing);
			mInstrumentEventSink.InstrumentLoaded +=
				new InstrumentLoadedHandler(OnInstrumentLoaded);

			mInstrumentEventSink.DataTableAskingData +=
				new InstrumentAskingHandler(OnDataTableAskingData);
			mInstrumentEventSink.DataTableModifyingSettings +=
				new InstrumentModifyingSettingsHandler(OnDataTableModifyingSettings);
			mInstrumentEventSink.DataTableModifyingData +=
				new InstrumentModifyingHandler(OnDataTableModifyingData);
			mInstrumentEventSink.DataTableOpeningGraph +=
				new InstrumentOpeningGraphHandler(OnDataTableOpeningGraph);
			mInstrumentEventSink.SettingRFPower += new InstrumentSettingRFPowerHandler(OnSettingRFPower);
			mInstrumentEventSink.SettingsForDataTableChanged += new InstrumentSettingsForDataTableChangedHandler(OnSettingsForDataTableChanged);
			mInstrumentEventSink.OpModeChanged += new Instrument8960CtrlOpModeChangedHandler(On8960CtrlOpModeChanged);
			mInstrumentEventSink.ChangeUnits += new InstrumentModifyingHandler(OnChangeUnits);
			mInstrumentEventSink.AskingAI +=new InstrumentAskingAI(OnAskingAI);
			mInstrumentEventSink.NotifyingOpcServer += new InstrumentNotifyingOpcServer(OnNotifyingOpcServer);
			mInstrumentEventSink.InstrumentSavingState += new InstrumentSavingStateHandler(OnInstrumentSavingState);
			mInstrumentEventSink.RangeUpdateNeeded += new InstrumentRangeUpdateNeededHandler(OnRangeUpdateNeeded);
			mInstrumentEventSink.UpdateSettingPanelVisibility += new UpdateSettingPanelVisibilityHandler(OnUpdateSettingPanelVisibility);
			// Replaces the -1 set above; if the returned value is outside 1 to 65535, reading
			// ClientPort throws.
			clientPort = LVTcpBase.FindAvailablePort();
		}

		~LVModule()
		{
			// The finalizer passes false, so GC.SuppressFinalize is skipped and only the disposed
			// flag is set.
			Dispose(false);
		}
		#endregion Constructors and Destructors


		[ComVisible(true)]
		public static ModuleInfo GetModuleInfo(Type t)
		{
			string name = "Unnamed Module";
			Assembly assembly = t.Assembly;
			// The short name is cut off the full name, keeping the trailing dot: for a type
			// "A.B.Mod" this gives "A.B.", and the resource name becomes "A.B.Resources.Mod.ico";
			// a type with no namespace gives "Resources.Mod.ico".
			string baseNamespace = t.FullName.Substring(0, t.FullName.Length - t.Name.Length);
			string resourceName = baseNamespace + RESOURCES_NAMESPACE + "." + t.Name + ".ico";
			// Loading the icon lies outside the try, so a missing or unreadable resource makes the
			// whole call throw rather than return a default.
			Bitmap icon = (Bitmap)Image.FromStream(assembly.GetManifestResourceStream(resourceName));

			try
			{
				// Any exception from the lookup is swallowed and the name stays "Unnamed Module".
				name = LVLanguage.GetTranslateResManager(assembly).GetString(t.FullName);
			}
			catch(Exception)
			{}

			// The resolved name is stored, but ModuleInfo.Name does not return it; it repeats the
			// lookup itself.
			return new ModuleInfo(icon,t,name);
		}

		[ComVisible(true)]
		public static string GetModuleName(Type t, CultureInfo culture)
		{
			string name = "Unnamed Module";
			Assembly assembly = t.Assembly;
			
			try
			{
				// Same lookup as GetModuleInfo but for an explicit culture, with no icon loading,
				// so a missing icon resource does not affect it.
				name = LVLanguage.GetTranslateResManager(assembly).GetString(t.FullName, culture);
			}
			catch(Exception)
			{}

			return name;
		}

		[ComVisible(true)]
		public LVModuleForm ModuleForm
		{
			[ComVisible(true)]
			get
			{
				// Returns the first LVModuleForm in Controls, or null when none has been added.
				for(int i=0; i<Controls.Count; i++)
				{
					if(this.Controls[i] is LVModuleForm)
					{
						return (LVModuleForm)this.Controls[i];
					}
				}
				return null;
			}

		}

		/// <summary>
		/// Derived classes set up acquisition access here, such as filling mAcqFactory.
		/// </summary>
		protected abstract void InitializeAcq();

		[ComVisible(true)]
		public abstract void StartInstrument(Type instrument);

		[ComVisible(true)]
		public virtual void Dispose()
		{
			Dispose(true);
		}


		/// <summary>
		/// Reset all instruments of this module. This will restore the default values
		/// for all the instruments settings.
		/// </summary>
		[ComVisible(true)]
		public virtual void ResetInstrumentsSettings()
		{
		}

		[ComVisible(true)]
		public IFactory AcqFactory
		{
			[ComVisible(true)]
			get { return mAcqFactory; }
		}

		[ComVisible(true)]
		public LVCommonSettings Settings
		{
			[ComVisible(true)]
			get { return mSettings; }
		}

		[ComVisible(true)]
		public ControlsCollection Controls
		{
			[ComVisible(true)]
			get { return mControls; }
		}

		[ComVisible(true)]
		public ModuleConnectionMode ConnectionMode
		{
			[ComVisible(true)]
			get { return mConnectionMode; }

			[ComVisible(true)]
			set { mConnectionMode = value; }
		}

		[ComVisible(true)]
		public int ClientPort
		{
			[ComVisible(true)]
			get 
			{
				// Valid range is 1 to 65535; the -1 left by the constructor and 0 both throw, for
				// example.
				if(this.clientPort > 0 && this.clientPort < 65536 /* (2^16) */)
				{
					return this.clientPort;
				}

				throw new Exception("Invalid port number: "+this.clientPort.ToString());
			}

			[ComVisible(true)] 
			set 
			{
				// The setter uses the same range, so 0 or 65536 throws and the stored port keeps
				// its old value.
				if(value > 0 && value < 65536)
				{
					this.clientPort = value;
				}
				else
				{
					throw new Exception("Invalid port number: "+value.ToString());
				}
			}
		}

		[ComVisible(true)]
		public int ServerPort
		{
			[ComVisible(true)]
			get 
			{
				if(this.serverPort > 0 && this.serverPort < 65536 /* (2^16) */)
				{
					return this.serverPort;
				}

				throw new Exception("Invalid port number: "+this.serverPort.ToString());
			}

			[ComVisible(true)] 
			set 
			{
				if(value > 0 && value < 65536)
				{
					this.serverPort = value;
				}
				else
				{
					throw new Exception("Invalid port number: "+value.ToString());
				}
			}
		}
		
		[ComVisible(true)]
		public object Functionality
		{
			[ComVisible(true)]
			get { return mFunctionality; }
		}
		
		#region Events
		/// <summary>
		/// Initialize the function to handle the Instrument.Closing event.
		/// </summary>
		/// <param name="e"></param>
		protected abstract void OnInstrumentClosing(LVInstrumentEventArgs e);

		/// <summary>
		/// Handle the Instrument.Loaded event.
		/// </summary>
		/// <param name="e"></param>
		protected abstract void OnInstrumentLoaded(LVInstrumentEventArgs e);

		/// <summary>
		/// Function to handle the Instrument.AskingData event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDataTableAskingData(LVInstrumentEventArgs e)
		{
		}

		/// <summary>
		/// Function to handle the Instrument.ModifyingSettings event.
		/// </summary>
		/// <param name="e"></param>
		protected virtual void OnDataTableModifyingSettings(LVInstrumentEventArgs e)
		{
		}

		protected virtual void OnDataTableModifyingData(LVInstrumentEventArgs e)
		{
		}

		protected virtual void OnDataTableOpeningGraph(LVInstrumentEventArgs e)
		{
		}

		protected virtual void OnSettingRFPower(LVInstrumentEventArgs e, bool rfPowerState)
		{
		}

		protected virtual void OnSettingsForDataTableChanged()
		{
		}

		protected virtual void On8960CtrlOpModeChanged()
		{
		}

		protected virtual void OnChangeUnits(LVInstrumentEventArgs e)
		{
		}

		protected virtual void OnAskingAI(LVInstrumentEventArgs e)
		{
		}

		protected virtual void OnNotifyingOpcServer(OpcServerEventArgs e)
		{
		}

		protected virtual void OnInstrumentSavingState(LVSavedStateEventArgs e)
		{
		}


		protected virtual void OnRangeUpdateNeeded(int value,int module9063Index)
		{
		}

		protected virtual void OnUpdateSettingPanelVisibility(string app, bool show)
		{

		}
		#endregion Events


		/// <summary>
		/// Derived classes link the given types to a known instrument name over a channel URI;
		/// mRemotingInitializationInProgress exists to keep this path apart from normal instrument
		/// creation.
		/// </summary>
		protected abstract void InitRemotingRelationship(Type[] types, string knownInstrumentName, string channelUri);


		#region Non-Public Instance Methods
		/// <summary>
		/// Releases no resources itself; it marks the object disposed once, and on the explicit
		/// path stops the finalizer from running later.
		/// </summary>
		protected virtual void Dispose(bool disposing)
		{
			if(!this.disposed)
			{
				this.disposed = true;

				if(disposing)
				{
					GC.SuppressFinalize(this);
				}
			}
		}
		#endregion Non-Public Instance Methods
	} // Class LVModule.
} // Namespace RaltaLia.
