using System;
using System.Collections;
using System.Reflection;
using System.IO;
using RaltaLia;
using RaltaLia.Localization;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia
{
    /// <summary>
	/// Class providing components for management of files (opening, saving, closing) 
	/// and management of the 'last recently used files list'.<br/>
	/// Processes all events from a set of LVFile objects.
	/// </summary>
	internal class LVFileManager
	{
		#region Events

		/// <summary>
		/// Event raised when the current file is opened or closed.
		/// </summary>
		[method: ComVisible(true)]
		public event FileEventHandler CurrentFileChanged;
		/// <summary>
		/// Event raised when data of the current file is changed.
		/// </summary>
		[method: ComVisible(true)]
		public event FileEventHandler CurrentFileDataChanged;
		/// <summary>
		/// Event raised when data of any opened file is changed. Same as CurrentFileDataChanged when there is only
		/// one open file at a time.
		/// </summary>
		[method: ComVisible(true)]
		public event FileEventHandler AnyFileDataChanged;
		/// <summary>
		/// Event raised when any file is closed or opened (saveAs, new).
		/// </summary>
		[method: ComVisible(true)]
		public event FileEventHandler AnyFileDeleted;
		/// <summary>
		/// Event raised when a new file is opened.
		/// </summary>
		[method: ComVisible(true)]
		public event FileEventHandler NewFileOpened;
		/// <summary>
		/// Event raised when the MRU list is changed.
		/// </summary>
		[method: ComVisible(true)]
		public event EventHandler MRUListChanged;
		#endregion

		#region Members
		/// <summary>
		/// Array of LVFiles objects.
		/// </summary>
		protected ArrayList files;
		/// <summary>
		/// Number of the document currently used .
		/// </summary>
		protected int documentNumber;
		/// <summary>
		/// Files info for the MRUList.
		/// </summary>
		protected RecentFileSettings mru;
		/// <summary>
		/// Enabled MRU file list.
		/// </summary>
		protected bool mruEnabled;
		/// <summary>
		/// Id of the LVFile object currently manaded by LVFileManager.
		/// </summary>
		protected int currentId;
		/// <summary>
		/// Number of opened files.
		/// </summary>
		protected int nbOpenedFiles;
		/// <summary>
		/// Specifies if the serialization is custom.
		/// </summary>
		protected bool externSerialize;
		/// <summary>
		/// Extension of a new saved file name.
		/// </summary>
		protected string defaultExt;
		/// <summary>
		/// Array of strings that corresponds to the MRU file list.
		/// </summary>
		private ArrayList mruList;
		/// <summary>
		/// String corresponding to the file path where the MRU list is serialized.
		/// </summary>
		private string persistName;
		#endregion
		
		#region Constructors

		/// <summary>
		/// Constructs an LVFileManager object withouts recently used file settings.
		/// </summary>
		public LVFileManager(): this(0, string.Empty)
		{
			// The chained constructor sets mruEnabled to true, so it is switched off again here;
			// the MRU methods then return early and never touch the persisted file.
			this.mruEnabled = false;
		}

		/// <summary>
		/// Constructs an LVFileManager object with recently used file settings.
		/// </summary>
		public LVFileManager(int aNbRecentFiles, string aRecentFilesPersistName)
		{
			// -1 means no current file; CurrentFile and the indexer return null while it stays -1.
			this.currentId = -1;
			this.defaultExt = "";
			this.files = new ArrayList();
			this.mru = new RecentFileSettings(aNbRecentFiles);
			// One spare slot leaves room for AddFileToMRUList to insert a path before
			// RefreshMRUList trims the list back to mru.Size.
			this.mruList = new ArrayList(aNbRecentFiles + 1);
			this.persistName = aRecentFilesPersistName;
			this.mruEnabled = true;
		}

		#endregion

		#region Properties
		/// <summary>
		/// Get the current file managed by LVFileManager.
		/// </summary>
		[ComVisible(true)]
		public LVFile CurrentFile
		{
			get
			{
				// A closed file leaves a null slot, so a valid index can still return null here.
				if ((this.currentId < this.files.Count) && (this.currentId != -1))
					return (LVFile) this.files[this.currentId];
				else
					return null;
			}
		}
		/// <summary>
		/// Get the number of entries in the recently used files settings.
		/// </summary>
		[ComVisible(true)]
		public int NumberOfRecentFiles
		{
			get{return this.mru.Count;}
		}

		/// <summary>
		/// Get or set the current LVFile id managed by LVFileManager.
		/// </summary>
		[ComVisible(true)]
		public int CurrentID
		{
			get{return this.currentId;}
			set
			{
				// Assigning the same id again raises no CurrentFileChanged event.
				if(this.currentId != value)
				{
					this.currentId = value;
					if (this.CurrentFileChanged != null)
						this.CurrentFileChanged(this, new FileEventArgs(this.currentId, LVFile.ParamId.None));
				}
			}
		}

		/// <summary>
		/// Get the number of files managed by LVFileManager.
		/// </summary>
		[ComVisible(true)]
		public int NumberOfFiles
		{
			get{return this.files.Count;}
		}

		/// <summary>
		/// Get the number of files opened and managed by LVFileManager.
		/// </summary>
		[ComVisible(true)]
		public int NumberOfOpenedFiles
		{
			get{return this.nbOpenedFiles;}
		}

		/// <summary>
		/// Get a new file name for a file that has never been saved on disk.
		/// </summary>
		[ComVisible(true)]
		public string NewFileName
		{
			// Each read increments the document counter, so two reads give different names, e.g.
			// "App1" and then "App2".
			get{return Assembly.GetEntryAssembly().GetName().Name + this.GetNextDocNumber().ToString();}
		}

		/// <summary>
		/// Get or set the default extension for a file that must be saved on disk.
		/// </summary>
		[ComVisible(true)]
		public string NewFileDefaultExt
		{
			get{return this.defaultExt;}
			set{this.defaultExt = value;}
		}

		/// <summary>
		/// Indicates either all current files are closed (null) or not.
		/// </summary>
		[ComVisible(true)]
		public bool Empty
		{
			get
			{
				// Counts open files, not list slots: closed files leave null entries in files, so
				// NumberOfFiles can be non-zero while Empty is true.
				if (this.nbOpenedFiles != 0)
					return false;
				return true;
			}
		}
		#endregion

		#region Methods

		/// <summary>
		/// Creates a new file and adds it to the LVFileManager list.
		/// </summary>
		/// <param name="aFile">File being manaded.</param>
		/// <returns>New opened file ID.</returns>
		[ComVisible(true)]
		public int New(LVFile aFile)
		{
			// The id is the list index and is never reused, because Close nulls the slot instead
			// of removing it; ids stay stable for the life of the manager.
			int id = this.files.Add(aFile);
			((LVFile) this.files[id]).Id = id; 
			((LVFile) this.files[id]).FileChanged += 
				new FileEventHandler(this.LVFileManager_FileChanged);
			((LVFile) this.files[id]).FileDeleted += 
				new FileEventHandler(this.LVFileManager_FileDeleted);

			// CurrentFileChanged fires before nbOpenedFiles is incremented and before
			// NewFileOpened, so its handlers still see the old open-file count.
			this.CurrentID = id;

			this.nbOpenedFiles++;

			if ((id >= 0) && (this.NewFileOpened != null))
				this.NewFileOpened(this, new FileEventArgs(id, LVFile.ParamId.None));

			return id;

		}

		/// <summary>
		/// Opens the file specified by aPath and adds it to the LVFileManager list.<br/>
		/// Saves the file name to the MRU list.
		/// </summary>
		/// <param name="aPath">String containing the absolute path of the file to open.</param>
		/// <returns>Opened file ID.</returns>
		[ComVisible(true)]
		public int Open(string aPath)
		{
			// Stays -1 when the load returns null; nothing is added, the MRU list is untouched and
			// no event fires.
			int id = -1;

			LVFile file; 
			if(this.externSerialize)
				file = LVFile.OpenExt(aPath);
			else
				file = LVFile.Open(aPath);

			if (file != null)
			{
				id = this.files.Add(file);
				((LVFile) this.files[id]).Id = id;
				((LVFile) this.files[id]).FileChanged += 
					new FileEventHandler(this.LVFileManager_FileChanged);
				((LVFile) this.files[id]).FileDeleted += 
					new FileEventHandler(this.LVFileManager_FileDeleted);

				this.CurrentID = id;

				this.nbOpenedFiles++;
				this.AddFileToMRUList(aPath);

			}

			if ((id >= 0) && (this.NewFileOpened != null))
				this.NewFileOpened(this, new FileEventArgs(id, LVFile.ParamId.None));

			return id;
		
		}

		/// <summary>
		/// Opens an obsolete version of the file specified by aPath and adds it to the LVFileManager list.<br/>
		/// Saves the file name to the MRU list.
		/// </summary>
		/// <param name="aPath">String containing the absolute path of the file to open.</param>
		/// <returns>Opened file ID.</returns>
		[ComVisible(true)]
		public int OpenObselete(string aPath, Type aDefaultType)
		{
			int id = -1;

			if(aDefaultType.IsSubclassOf(typeof(LVFile)))
			{
				// The type must declare a public static OpenOldFile(string); without one,
				// GetMethod returns null and the call throws NullReferenceException.
				LVFile file = (LVFile) aDefaultType.GetMethod("OpenOldFile", new Type[]{typeof(string)}).Invoke(null, new object[]{aPath});

				if (file != null)
				{
					id = this.files.Add(file);
					((LVFile) this.files[id]).Id = id;
					((LVFile) this.files[id]).FileChanged += 
						new FileEventHandler(this.LVFileManager_FileChanged);
					((LVFile) this.files[id]).FileDeleted += 
						new FileEventHandler(this.LVFileManager_FileDeleted);

					this.CurrentID = id;

					this.nbOpenedFiles++;
					this.AddFileToMRUList(aPath);

				}

				if ((id >= 0) && (this.NewFileOpened != null))
					this.NewFileOpened(this, new FileEventArgs(id, LVFile.ParamId.None));
			}
			return id;

		}

		/// <summary>
		/// Import the file specified by aPath and adds it to the LVFileManager list.
		/// </summary>
		/// <param name="aPath">String containing the absolute path of the file to open.</param>
		/// <returns>Opened file ID.</returns>
		[ComVisible(true)]
		public int Import(string aPath, Type aDefaultType)
		{
			int id = -1;			
			if(aDefaultType.IsSubclassOf(typeof(LVFile)))
			{
				// The type must declare a public static ImportFile(string); the imported path is
				// then added to the MRU list as if it had been opened.
				LVFile file = (LVFile) aDefaultType.GetMethod("ImportFile", new Type[]{typeof(string)}).Invoke(null, new object[]{aPath});

				if (file != null)
				{
					id = this.files.Add(file);
					((LVFile) this.files[id]).Id = id;
					((LVFile) this.files[id]).FileChanged += 
						new FileEventHandler(this.LVFileManager_FileChanged);
					((LVFile) this.files[id]).FileDeleted += 
						new FileEventHandler(this.LVFileManager_FileDeleted);

					this.CurrentID = id;

					this.nbOpenedFiles++;
					this.AddFileToMRUList(aPath);
				}

				if ((id >= 0) && (this.NewFileOpened != null))
					this.NewFileOpened(this, new FileEventArgs(id, LVFile.ParamId.None));
			}
			return id;
		}

		/// <summary>
		/// Export the file specified by aID from LVFileManager to the external saving format.
		/// </summary>
		/// <param name="aPath">String containing the absolute path of the exported file.</param>
		[ComVisible(true)]
		public void Export(int aID, string aPath, Type aDefaultType)
		{
			if(aDefaultType.IsSubclassOf(typeof(LVFile)))
			{
				// The type must declare a static ExportFile taking (aDefaultType, string).
				aDefaultType.GetMethod("ExportFile", 
					new Type[]{aDefaultType, typeof(string)}).Invoke(null, 
					new object[]{this.files[aID], aPath});
			}
		}

		/// <summary>
		/// Indicates either a file name exists or not in filesystem.
		/// </summary>
		[ComVisible(true)]
		public static bool IsFileExists(string aFileName, bool fileNotFoundMsg)
		{
			bool isExists;
			try
			{
				isExists = File.Exists(aFileName);
				// The message box is shown only when the caller asks for it; a missing file still
				// returns false quietly otherwise.
				if(isExists != true && fileNotFoundMsg)
				{
					string msg = string.Format(LVLanguage.GetText("LKEY_16", Assembly.GetExecutingAssembly()), aFileName);
					MessageBox.Show(msg, LVLanguage.GetText("LKEY_1", Assembly.GetEntryAssembly()), MessageBoxButtons.OK, MessageBoxIcon.Warning);
				}

			}
			catch(Exception e)
			{
				// Exceptions from File.Exists or the localized text lookup are only written to the
				// console, and the file is reported as missing.
				Console.WriteLine(e.TargetSite + ": " + e.Message + e.StackTrace);
				isExists = false;
			}

			return isExists;
		}

		/// <summary>
		/// Save the file specified by aID from LVFileManager, with custom serialization if enabled.
		/// </summary>
		/// <param name="aID">ID of the file to save.</param>
		[ComVisible(true)]
		public void Save(int aID)
		{
			// Out-of-range, -1 and closed (null) ids are ignored without error.
			if ((aID < this.files.Count) && (aID != -1) && (this.files[aID] != null))
			{
				if (this.externSerialize)
					((LVFile) this.files[aID]).SaveExt();
				else
					((LVFile) this.files[aID]).Save();
			}
		}

		/// <summary>
		/// Save the file specified by aID from LVFileManager under the path aPath. <br/>
		/// Custom serialization is used if enabled. <br/>
		/// Saves the file name to the MRU list.
		/// </summary>
		/// <param name="aPath">String containing the absolute path of the file to save.</param>
		[ComVisible(true)]
		public void SaveAs(int aID, string aPath)
		{
			if ((aID < this.files.Count) && (aID != -1) && (this.files[aID] != null))
			{
				if (this.externSerialize)
					((LVFile) this.files[aID]).SaveAsExt(aPath);
				else
					((LVFile) this.files[aID]).SaveAs(aPath);
				
				// The new path goes to the top of the MRU list only after the save call returns;
				// if the save throws, the list is left unchanged.
				this.AddFileToMRUList(aPath);
			}
		}

		/// <summary>
		/// Save all the files opened in LVFileManager with default serialization.
		/// </summary>
		[ComVisible(true)]
		public void SaveAll()
		{
			
			// Always uses Save, even when ExternSerialize is set.
			for(int i = 0; i < this.files.Count; i++)
			{
				if(this.files[i] != null)
					((LVFile) this.files[i]).Save();
			}

		}

		/// <summary>
		/// Close the file specified by aID from LVFileManager.
		/// </summary>
		/// <param name="aID">ID of the file to close.</param>
		[ComVisible(true)]
		public void Close(int aID)
		{
			//Nothing to close
			if(this.nbOpenedFiles == 0)
				return;

			//Search the file to close
			if((aID >= this.files.Count) || (aID == -1))
				return;

			//This file was already closed
			if(this.files[aID] == null)
				return;

			// The slot is cleared and the count lowered before lvFile.Close runs, so the
			// FileDeleted handler sees the file as closed and can pick another current file or
			// reset to -1.
			LVFile lvFile = (LVFile) this.files[aID];
			this.files[aID] = null;
			this.nbOpenedFiles--;

			lvFile.Close();
		}

		/// <summary>
		/// Close all files opened in LVFileManager.
		/// </summary>
		[ComVisible(true)]
		public void CloseAll()
		{
			// Close skips slots that are already null, so this can be called repeatedly.
			for(int i = 0; i < this.files.Count; i++)
			{
				this.Close(i);
			}
		}

		/// <summary>
		/// Load the list of recently used files.
		/// </summary>
		[ComVisible(true)]
		public void LoadMRUList()
		{

			if(!this.mruEnabled)
				return;

			this.mru.Load(new LVXmlSettingsPersistor(this.persistName));

			//Fill the mru list
			for (int i = 0; i < mru.Size; i++)
			{
				// Empty slots hold "" after RefreshMRUList, so they are skipped when the list is
				// rebuilt.
				if((string)this.mru[i].Value != "")
					this.mruList.Add(this.mru[i].Value);
			}
			
			this.RefreshMRUList();

			if (this.MRUListChanged != null)
				this.MRUListChanged(this, new EventArgs());

		}

		/// <summary>
		/// Saves the list of recentle used files.
		/// </summary>
		[ComVisible(true)]
		public void SaveMRUList()
		{

			if(!this.mruEnabled)
				return;

			this.RefreshMRUList();
			this.mru.Save(new LVXmlSettingsPersistor(this.persistName));
		}

		/// <summary>
		/// Adds the file name (path) to the list of recentle used files.
		/// </summary>
		/// <param name="aFileName">file name to add.</param>
		[ComVisible(true)]
		public void AddFileToMRUList(string aFileName)
		{

			if(!this.mruEnabled)
				return;

			// Removing any existing copy first means a path appears at most once and moves to the
			// top when reused.
			this.RemoveFileFromMRUList(aFileName);

			//Insert the file path at the top of the list
			this.mruList.Insert(0, aFileName);
			this.RefreshMRUList();

			if (this.MRUListChanged != null)
				this.MRUListChanged(this, new EventArgs());

		}

		/// <summary>
		/// Remove the file name (path) from the list of recentle used files.
		/// </summary>
		/// <param name="aFileName">file name to remove.</param>
		[ComVisible(true)]
		public void RemoveFileFromMRUList(string aFileName)
		{
			
			for (int i = 0; i < this.mruList.Count; i++)
			{
				// After RemoveAt the next item shifts into index i, so i steps back to check it.
				if(this.mruList[i].Equals(aFileName))
					this.mruList.RemoveAt(i--);
			}

			this.RefreshMRUList();

			if (this.MRUListChanged != null)
				this.MRUListChanged(this, new EventArgs());

		}

		/// <summary> 
		/// Reinitalizes the recently used files list by removing non existing files and clearing unused entries.
		/// </summary>
		[ComVisible(true)]
		public void RefreshMRUList()
		{
			int i = 0;
			// i only advances when a file is kept; a missing path is removed and the item that
			// moves into slot i is checked next. Entries past mru.Size stay in mruList but are not
			// persisted.
			while(i < this.mruList.Count && i < this.mru.Size)
			{
				if(File.Exists((string) this.mruList[i]))
					this.mru[i].Value = this.mruList[i++];
				else
					this.mruList.RemoveAt(i);
			}
                
			// Clears the remaining slots; for example with Size 4 and two existing files, slots 2
			// and 3 become "".
			while(i < this.mru.Size)
				this.mru[i++].Value = "";

			if (this.MRUListChanged != null)
				this.MRUListChanged(this, new EventArgs());
		}

		#endregion

		#region Delegates

		/// <summary>
		/// Delegation for the LVFile FileChanged event.
		/// </summary>
		private void LVFileManager_FileChanged(object sender, FileEventArgs e)
		{

			// A change to the current file raises both CurrentFileDataChanged and
			// CurrentFileChanged, in that order, then AnyFileDataChanged.
			if((e.FileId == this.currentId) && (this.CurrentFileDataChanged != null))
				this.CurrentFileDataChanged(this, e);

			if((e.FileId == this.currentId) && (this.CurrentFileChanged != null))
				this.CurrentFileChanged(this, e);

			if(this.AnyFileDataChanged != null)
				this.AnyFileDataChanged(this, e);
		}

		/// <summary>
		/// Delegation for the LVFile FileDeleted event.
		/// </summary>
		private void LVFileManager_FileDeleted(object sender, FileEventArgs e)
		{
			// -1 marks a file that was never added to a manager, so there is nothing to update.
			if(e.FileId == -1)
				return;

			if(this.AnyFileDeleted != null)
				this.AnyFileDeleted(this, e);

			//If there is no opened files, notify a null opened file
			if (this.nbOpenedFiles == 0)
			{
				this.CurrentID = -1;
				return;
			}
			//If the current opened file is closed, notify another opened file
			else if (this.CurrentID == e.FileId)
			{
				// The lowest-index open file becomes current.
				for(int i = 0; i < this.files.Count; i++)
				{
					if (this.files[i] != null)
					{
						this.CurrentID = i;
						break;
					}
				}	
			}
		}
		#endregion

		#region Accessors

		/// <summary>
		/// Increments and returns the number of the next new document.
		/// </summary>
		[ComVisible(true)]
		public int GetNextDocNumber()
		{
			this.documentNumber++;
			return this.documentNumber;
		}

		/// <summary>
		/// Get the file at the specified index in LVFileManager.
		/// </summary>
		[ComVisible(true)]
		public LVFile this[int aIndex] 
		{
			get
			{
				// Checks currentId rather than aIndex, so every index returns null while there is
				// no current file; a negative aIndex is passed straight through to the list.
				if ((aIndex < this.files.Count) && (this.currentId != -1))
					return (LVFile) this.files[aIndex];
				else
					return null;
			}
		}

		/// <summary>
		/// Get a copy of the set of LVFile objects managed by LVFileManager.
		/// </summary>
		[ComVisible(true)]
		public LVFile[] Files
		{
			get
			{
				ArrayList list = new ArrayList();
				for (int i = 0; i < this.files.Count; i++)
				{
					if(this.files[i] != null)
						list.Add(this.files[i]);
				}

				// Closed slots are skipped, so array positions do not match file ids.
				return (LVFile[]) list.ToArray(typeof(LVFile));
			}
		}

		/// <summary>
		/// Get a copy of the list of recently files managed by LVFileManager.
		/// </summary>
		[ComVisible(true)]
		public string[] MRUFiles
		{
			get{return (string[])this.mruList.ToArray(typeof(string));}
		}
		
		/// <summary>
		/// Specifies either the MRU file list is enabled or not.
		/// </summary>
		[ComVisible(true)]
		public bool MRUEnabled
		{
			get{return this.mruEnabled;}
			set{this.mruEnabled = value;}
		}

		/// <summary>
		/// Specifies either custom serialization is enabled or not.
		/// </summary>
		[ComVisible(true)]
		public bool ExternSerialize
		{
			get{return this.externSerialize;}
			set{this.externSerialize = value;}
		}
		#endregion
	}
}
