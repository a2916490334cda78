using System.ComponentModel;
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Resources;
using RaltaLia.Localization;

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Need to inherit from base object LVForm
	/// </summary>
	internal class LVForm : System.Windows.Forms.Form, ITranslatable
	{
		#region PRIVATE DELEGATES USE TO WORK IN TRANSLATE TO THREAD CONTEXT
		protected delegate void TranslateThreadSafeDelegate(Object sender, System.EventArgs e);
		#endregion
		#region PROTECTED AND PRIVATE MEMBERS
		protected System.Windows.Forms.HelpProvider mHelpProvider;

		/// <summary>
		/// Subscribes to the global Translate event; Dispose removes it so the static event stops
		/// holding this form.
		/// </summary>
		public LVForm()
			: base()
		{
			//
			// Required for Windows Form Designer support
			//
			mHelpFileName = "";
			InitializeComponent();
			LVLanguage.Translate += new EventHandler(SwitchThreadContext);
			UpdateHelpName();
		}

		#region protected MEMBERS
		protected string mHelpFileName;
		#endregion
		#endregion

		#region public PROPERTIES
		[ComVisibleAttribute(true)]
		public string HelpNamespace
		{
			[ComVisibleAttribute(true)]
			get{return mHelpProvider.HelpNamespace;}
			[ComVisibleAttribute(true)]
			set{mHelpProvider.HelpNamespace = value;}
		}
		[ComVisibleAttribute(true)]
		public string HelpKeyword
		{
			[ComVisibleAttribute(true)]
			get{return mHelpProvider.GetHelpKeyword(this);}
			[ComVisibleAttribute(true)]
			set{mHelpProvider.SetHelpKeyword(this, value);}
		}
		[ComVisibleAttribute(true)]
		public HelpNavigator HelpNavigator
		{
			[ComVisibleAttribute(true)]
			get{return mHelpProvider.GetHelpNavigator(this);}
			[ComVisibleAttribute(true)]
			set{mHelpProvider.SetHelpNavigator(this, value);}
		}
		[ComVisibleAttribute(true)]
		public string HelpString
		{
			[ComVisibleAttribute(true)]
			get{return mHelpProvider.GetHelpString(this);}
			[ComVisibleAttribute(true)]
			set{mHelpProvider.SetHelpString(this, value);}
		}
		#endregion

		#region private METHODS - SWITCH THREAD CONTEXT
		private delegate void SetTextDelegate(string newText);

		/// <summary>
		/// Translate may be raised from another thread; Invoke blocks until OnTranslate has run on
		/// the UI thread.
		/// </summary>
		private void SwitchThreadContext(object paramSender, System.EventArgs paramEvent)
		{
			if (InvokeRequired)
			{
				Invoke(new TranslateThreadSafeDelegate(this.SwitchThreadContext), new object[]{paramSender, paramEvent});
				return;
			}
			OnTranslate(paramSender, paramEvent);
		}
		#endregion

		#region public PROPERTIES
		/// <summary>
		/// The help name should contain "0." where the language letter goes, e.g. "Manual0.chm"
		/// becomes "ManualE.chm" when the language byte is 'E'.
		/// </summary>
		[Description("Le nom du fichier aide en anglais, sans path et avec l'extension"), Category("Help File")]
		[ComVisibleAttribute(true)]
		public string HelpFileName
		{
			[ComVisibleAttribute(true)]
			get{return this.mHelpFileName;}
			[ComVisibleAttribute(true)]
			set{this.mHelpFileName = value; UpdateHelpName();}
		}
		#endregion

		#region public METHODS
		[ComVisibleAttribute(true)]
		public void SetLanguage(string paramLanguage)
		{
			LVLanguage.SetLanguage(paramLanguage);
		}
		/// <summary>
		/// Callback de traduction
		/// </summary>
		/// <param name="paramSender"></param>
		/// <param name="paramEvent"></param>
		[ComVisibleAttribute(true)]
		public virtual void OnTranslate(System.Object paramSender, System.EventArgs paramEvent)
		{
			// Throws if the event args are not LVTranslateEventArgs.
			LVTranslateEventArgs lLVTranslateEventArgs = (LVTranslateEventArgs) paramEvent;
			LVLanguagePropertyProvider lLanguagePropertyProvider = null;
			string lStrTranslateID = "";

			if (this.TopLevelControl != null)
				lLanguagePropertyProvider = (LVLanguagePropertyProvider)lLVTranslateEventArgs.LanguagePropertyProviderHashtable[this.TopLevelControl];
			else
{Console.WriteLine("TRADUCTION : Le parent de "+ this.Name + " est null)");
	
}
			// Without a provider for the top-level control the id stays empty and only the help
			// path is refreshed.
			if (lLanguagePropertyProvider != null)
				lStrTranslateID = lLanguagePropertyProvider.GetTranslationID(this);

			// * Empêche déffectuer les calculs si l'objet ne présente pas la propriété LvId dans le designer
			if (lStrTranslateID!="")
			{
				// * Chercher la ressource la plus proche (en terme de native) selon l'objet courant
				ResourceManager lResManager = GetRessManager(this);
				ResourceManager lResManagerHerit = GetHeritedRessManager(this);

				if (lResManager!=null || lResManagerHerit!=null)
				{
					// * On est surs maintenant qu'il y a au moins un ress manager, mais je veux m'assurer aussi que
					// * cette ressource contienne bien la ressource qu'on veut utiliser, sinon, on cherche dans heritSup
					if (lResManager!=null)
					{
						// An empty string from the nearest container's resources falls back to the
						// inherited container's resources.
						SetTextThreadSafe(lResManager.GetString(lStrTranslateID));
						if (this.Text=="" && lResManagerHerit!=null)
							SetTextThreadSafe(lResManagerHerit.GetString(lStrTranslateID));
					}
					else if (lResManagerHerit!=null)
						SetTextThreadSafe(lResManagerHerit.GetString(lStrTranslateID));
				}
				else
				{
					// * On en vient avec le parent le plus haut, le resManager par défaut
					SetTextThreadSafe(lLVTranslateEventArgs.ResourceManager.GetString(lStrTranslateID));
					Console.WriteLine("### Aucun parent implementant ITranslatableContainer n'a été trouvé pour l'objet : " + this.Name);
				}
			}
			// The help file follows the language, so its path is rebuilt on every translation.
			UpdateHelpName();
		}
		/// <summary>
		/// Trouve le répertoire c:\Program File (x86) indépendant de la plate forme
		/// </summary>
		/// <returns></returns>
        [ComVisibleAttribute(true)]
        public static string GetProgramFilesX86Dir()
		{
			// On 64-bit Windows the 32-bit install folder is Program Files (x86); on 32-bit it is
			// plain Program Files.
			if (Environment.Is64BitOperatingSystem)
				return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

			return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
		}

		#endregion

		#region protected METHODS
		protected override void OnLoad(System.EventArgs e)
		{
			UpdateHelpName();
			base.OnLoad(e);
		}
		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			base.OnFormClosing(e);
			// A form that cancels its close to hide instead does so for a close by the user only;
			// an exit or a shutdown closes it.
			if (e.CloseReason != CloseReason.UserClosing)
				e.Cancel = false;
		}
		protected override void Dispose(bool disposing)
		{
			LVLanguage.Translate -= new EventHandler(SwitchThreadContext);
			base.Dispose(disposing);
		}
		protected void UpdateHelpName()
		{
			// An empty name leaves HelpNamespace unchanged.
			if (mHelpFileName != "")
			{
				// ** on met la lettre code langue comme préfix
				string lFilePath = GetProgramFilesX86Dir();
				string lFileName = mHelpFileName;
				lFileName = lFileName.Replace("0.", ((char)LVLanguage.GetByteLanguage()) + ".");
				this.mHelpProvider.HelpNamespace =  lFilePath + @"\Festo Didactic\Helps\" + lFileName;
			}
		}
		protected void DisposeControls(Control c)
		{
			if (c.Controls.Count>0)
			{
				for (int i=c.Controls.Count-1; i>=0; i--)
				{
					// Nested LVForm subclasses are disposed without walking their children,
					// leaving that to their own Dispose; the loop runs backwards because disposing
					// removes a control from the collection.
					if (!c.Controls[i].GetType().IsSubclassOf(typeof(LVForm)))
						DisposeControls(c.Controls[i]);
					c.Controls[i].Dispose();
				}
				return;
			}
		}
		/// <summary>
		/// Walks up the parent chain to the first ITranslatableContainer; null when none exists.
		/// </summary>
		protected ResourceManager GetRessManager(Control c)
		{
			if (c is ITranslatableContainer)
				return ((ITranslatableContainer)c).GetRessMgr();
			else
				if (c.Parent != null)
					return GetRessManager(c.Parent);
				else
					return null;
		}
		/// <summary>
		/// Only the control itself is checked, never its parents.
		/// </summary>
		protected ResourceManager GetHeritedRessManager(Control c)
		{
			if (c is ITranslatableHeritedContainer)
				return ((ITranslatableHeritedContainer)c).GetHeritedRessMgr();

			return null;
		}
		#endregion

		#region Code généré par le Concepteur Windows Form
		/// <summary> 
		/// Méthode requise pour la prise en charge du concepteur - ne la modifiez pas 
		///	avec l'éditeur de code.
		/// </summary>
		private void InitializeComponent()
		{
			this.mHelpProvider = new System.Windows.Forms.HelpProvider();
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(292, 267);
			this.Name = "LVForm";
			this.mHelpProvider.SetShowHelp(this, true);
		}
		private void SetTextThreadSafe(string newText)
		{

			// InvokeRequired required compares the thread ID of the
			// calling thread to the thread ID of the creating thread.
			// If these threads are different, it returns true.
			if (this.InvokeRequired)
			{	
				// BeginInvoke does not wait, so Text may still hold the old value right after this
				// returns; the fallback check in OnTranslate relies on this.
				this.BeginInvoke(new SetTextDelegate(SetTextThreadSafe), new object[]{newText});
			}
			else
			{
				this.Text = newText;
			}
		}

		#endregion
	}
}
