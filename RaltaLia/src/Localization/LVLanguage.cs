/*
 * Keeps the application's current language and serves translated strings from resources embedded
 * in assemblies. SetLanguage records the language, switches the thread's UI culture and raises
 * Translate so that registered GUI objects can update their translated properties. The GetText
 * overloads reset the thread culture to the recorded language before each lookup. They cache one
 * ResourceManager per assembly, or per document name, in static hashtables. Further helpers map
 * the language to a byte code and choose a culture-specific help file name.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Management;
using System.Reflection;
using System.Resources;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

using RaltaLia.Settings;

namespace RaltaLia.Localization
{
	/// <summary>
	/// Wraps a CultureInfo and shows it through ToString by its native name.
	/// </summary>
	class LVCultureInfo{
		public LVCultureInfo( CultureInfo aCultureInfo){
			mCultureInfo=aCultureInfo;
		}

		[ComVisible (true)]
		public CultureInfo CultureInfo
		{
			[ComVisible (true)]
			get{
				return mCultureInfo;
			}
			[ComVisible (true)]
			set{
				mCultureInfo=value;
			}
		}

		[ComVisible (true)]
		public override string ToString(){
			string s=this.mCultureInfo.NativeName;
			string f=s.Substring(0,1).ToUpper();
			string v=s.Substring(1,s.Length-1).ToLower();
			return f+v;
		}

		protected CultureInfo mCultureInfo;
	}

	class LVLanguage
	{
		/// <summary>
		/// Lower-case culture names, which GetHelpFileName compares ignoring case.
		/// </summary>
		[ComVisible (true)]
		public const string EN_EUROPE = "en-gb";
		[ComVisible (true)]
		public const string DE_EUROPE = "de-de";
		[ComVisible (true)]
		public const string EN_AMERICA = "en-us";
		[ComVisible (true)]
		public const string ES_AMERICA = "es-mx";
		[ComVisible (true)]
		public const string ES_EUROPE = "es-es";
		[ComVisible (true)]
		public const string FR_AMERICA = "fr-ca";
		[ComVisible (true)]
		public const string FR_EUROPE = "fr-fr";

		/// <summary>
		/// Set only by InitializeResourceManager and null until then. This is the manager passed to
		/// Translate subscribers.
		/// </summary>
		private static ResourceManager mResourceManager;

		[method: ComVisible (true)]
		public static event EventHandler Translate;

		// Summary:
		//     This structure contains all properties for all objects that should be language translated.
		//     The gui system fills out this structure. It's keys is the names of the objects where the
		//     values are another structure containing the translation properties (text, tooltip, caption etc).
		[ComVisible (true)]
		public static Hashtable LanguagePropertyProviderHashtable
		{
			[ComVisible (true)]
			get { return mLanguagePropertyProviderHashtable; }
		}

		// Summary:
		//     This is the assembly's resource manager
		[ComVisible (true)]
		public static ResourceManager ResourceManager
		{
			[ComVisible (true)]
			get { return mResourceManager; }
		}

		[ComVisible (true)]
		public static void InitializeResourceManager()
		{
			// The base name is the namespace of the entry assembly's type named NAMESPACE,
			// followed by .Resources.Translation.Strings.
			Assembly lAssembly = Assembly.GetEntryAssembly();
			mResourceManager = new ResourceManager(  LVLanguage.GetAssemblyNamespace(lAssembly) + ".Resources.Translation.Strings", lAssembly);
		}

		/// <summary>
		/// Returns the namespace of the first type named NAMESPACE, or "" when the assembly has
		/// none.
		/// </summary>
		[ComVisible (true)]
		public static string GetAssemblyNamespace(Assembly aAssembly)
		{
			Type[] lType = aAssembly.GetTypes();
			for(int lIndex=0; lIndex<lType.Length; lIndex++)
			{
				if(lType[lIndex].Name=="NAMESPACE")
				{
					return lType[lIndex].Namespace;
				}
			}
			return "";
		}

		// Summary:
		//     Gets the current language
		//
		// Returns:
		//		The current language
		[ComVisible (true)]
		public static string GetLanguage()
		{
			return mCurrentLanguage;
		}

		// Summary:
		//     Sets the current language. Lets all clients that has "translatable properties" to change them. If no translations
		//     are available, the current language will be set anyway but no clients will be updates.
		//
		// Parameters:
		//   asLanguage:
		//     The selected language
		[ComVisible (true)]
		public static void SetLanguage(string asLanguage)
		{	
			// CreateSpecificCulture turns a neutral name into a specific culture, so "fr" gives
			// French (France).
			Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(asLanguage);
            
			mCurrentLanguage = asLanguage;
			
			// The language and thread culture change even when no objects are registered; only the
			// event is skipped.
			if(mLanguagePropertyProviderHashtable.Count==0)
			{
				// No clients to update properties for
				return;
			}

			// Raise the event so all subscribers gets updatet
			if(Translate!=null)
			{
				// The sender is null because the event is static. Subscribers receive the shared
				// hashtable itself, not a copy.
				Translate(null, new LVTranslateEventArgs(mResourceManager, mLanguagePropertyProviderHashtable));
			}				
		}


		// Summary:
		//     Gets a string in the current language from resource dll
		//
		// Parameters:
		//   resKey:
		//     The resource key
		//
		// Returns:
		//		Translated string
		[ComVisible (true)]
		public static string GetText(string resKey, Type t)
		{
			return GetText(resKey, t.Assembly);
		}

		[ComVisible (true)]
		public static string GetText(string resKey, Assembly a)
		{
			// UI culture is per thread, so a lookup on another thread would otherwise use that
			// thread's own culture. Comparing names avoids reassigning when the culture already
			// matches.
			if(Thread.CurrentThread.CurrentUICulture.Name!=CultureInfo.CreateSpecificCulture(mCurrentLanguage).Name)
			{
				Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(mCurrentLanguage);
			}

			// Managers are cached by assembly full name, and this cache is shared with
			// GetTranslateResManager and the culture overload.
			ResourceManager asResMgr = (ResourceManager)mResMgrHashtable[a.FullName];
			if(asResMgr==null)
			{
				asResMgr = new ResourceManager( GetAssemblyNamespace(a) + ".Resources.Translation.Strings", a);
				mResMgrHashtable.Add(a.FullName, asResMgr);
			}
			// Any exception from the lookup, such as missing resources, yields an empty string.
			try
			{
				return asResMgr.GetString(resKey);				
			}
			catch
			{
				return "";
			}
		}

		[ComVisible (true)]
		public static string GetText(string resKey, Assembly a ,  CultureInfo culture)
		{
			if(Thread.CurrentThread.CurrentUICulture.Name!=CultureInfo.CreateSpecificCulture(mCurrentLanguage).Name)
			{
				Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(mCurrentLanguage);
			}

			ResourceManager asResMgr = (ResourceManager)mResMgrHashtable[a.FullName];
			if(asResMgr==null)
			{
				asResMgr = new ResourceManager( GetAssemblyNamespace(a) + ".Resources.Translation.Strings", a);
				mResMgrHashtable.Add(a.FullName, asResMgr);
			}
			try
			{
				// Looks up in the given culture, although the thread culture is still reset to the
				// current language first. A failure returns a fixed marker string instead of an
				// empty one.
				return asResMgr.GetString(resKey, culture);				
			}
			catch
			{
				return "!/$%?&*";
			}
		}

		[ComVisible (true)]
		public static string GetText(string resKey, Assembly a, string doc)
		{
			if (Thread.CurrentThread.CurrentUICulture != CultureInfo.CreateSpecificCulture(mCurrentLanguage))
			{
				Thread.CurrentThread.CurrentUICulture = CultureInfo.CreateSpecificCulture(mCurrentLanguage);
			}

			// This cache is keyed by document name alone, so the first assembly used with a given
			// name supplies the manager for all later calls. The base name ends with the document
			// name instead of Strings.
			ResourceManager asResMgr = (ResourceManager)mResMgrHashtableDoc[doc];
			if (asResMgr == null)
			{
				asResMgr = new ResourceManager(GetAssemblyNamespace(a) + ".Resources.Translation." + doc, a);
				mResMgrHashtableDoc.Add(doc, asResMgr);
			}

			try
			{
				return asResMgr.GetString(resKey);
			}
			catch
			{
				return "!/$%?&*";
			}
		}

		private static Hashtable mLanguagePropertyProviderHashtable = new Hashtable();
		private static Hashtable mResMgrHashtableDoc = new Hashtable();
		private static Hashtable mResMgrHashtable = new Hashtable();
		/// <summary>
		/// The default used before any SetLanguage call.
		/// </summary>
		private static string mCurrentLanguage = "en";
		
		[ComVisible (true)]
		public static ResourceManager GetTranslateResManager(Assembly a)
		{
			ResourceManager asResMgr = (ResourceManager)mResMgrHashtable[a.FullName];
			if(asResMgr==null)
			{
				asResMgr = new ResourceManager( GetAssemblyNamespace(a) + ".Resources.Translation.Strings", a);
				 mResMgrHashtable.Add(a.FullName, asResMgr);
			}
			return asResMgr;
		}
		
		[ComVisible (true)]
		public static byte GetByteLanguage()
		{
			// Only the first two letters, lower-cased, pick the code, so "FR-CA" and "fr" both
			// give 49. A language not listed, or one shorter than two letters, keeps the default
			// 48.
			byte machineLanguage = 48;
			
			string language = GetLanguage();
			if(language.Length>=2)
				language = language.Substring(0,2).ToLower();
			switch(language)
			{
				case "en":
					machineLanguage = 48;
				break;
				case "fr":
					machineLanguage = 49;
				break;
				case "es":
					machineLanguage = 50;
				break;
				case "pt":
					machineLanguage = 52;
				break;
				case "it":
					machineLanguage = 100;
				break;
				case "id":
					machineLanguage = 98;
				break;
				case "de":
					machineLanguage = 71;
				break;
			}
			return machineLanguage;
		}

		[ComVisible (true)]
		public static string GetHelpFileName(string originalName, string culture)
		{

			// Only the four European cultures rename the file, replacing every occurrence of the
			// ending. For example, "help0.chm" with "EN-GB" becomes "help0Eur.chm". Any other
			// culture, or a name lacking the expected ending, is returned unchanged.
			if ( string.Equals( culture, LVLanguage.EN_EUROPE, StringComparison.OrdinalIgnoreCase ) )
				return originalName.Replace("0.chm","0Eur.chm");

			if ( string.Equals( culture, LVLanguage.FR_EUROPE,StringComparison.OrdinalIgnoreCase ) )
				return originalName.Replace("1.chm","1Eur.chm");

			if ( string.Equals( culture, LVLanguage.ES_EUROPE, StringComparison.OrdinalIgnoreCase ) )
				return originalName.Replace("2.chm","2Eur.chm");

			if ( string.Equals( culture, LVLanguage.DE_EUROPE, StringComparison.OrdinalIgnoreCase ) )
				return originalName.Replace("G.chm","GEur.chm");

			return originalName;
		}
    }

	/// <summary>
	/// Carries the resource manager and the property-provider hashtable to Translate subscribers,
	/// both stored as given.
	/// </summary>
	class LVTranslateEventArgs : EventArgs
	{
		[ComVisible (true)]
		public System.Resources.ResourceManager ResourceManager
		{
			[ComVisible (true)]
			get { return mResourceManager; }
		}

		[ComVisible (true)]
		public System.Collections.Hashtable LanguagePropertyProviderHashtable
		{
			[ComVisible (true)]
			get { return mLanguagePropertyProviderHashtable; }
		}

		public LVTranslateEventArgs(ResourceManager paramResourceManager, Hashtable paramLanguagePropertyProviderHashtable)
		{
			mResourceManager = paramResourceManager;
			mLanguagePropertyProviderHashtable = paramLanguagePropertyProviderHashtable;
		}
		private ResourceManager mResourceManager;
		private Hashtable mLanguagePropertyProviderHashtable;
	}
}
