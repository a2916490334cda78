using System;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using System.IO;
using System.Data;
using System.Reflection;
using RaltaLia.Localization;
using System.Runtime.InteropServices;

namespace RaltaLia
{
	// Generic class for all file objects.
	internal class LVFile : ISerializable
	{
		/// Parameter Id identification
		[ComVisible(true)]
		public enum ParamId
		{
			[ComVisible(true)]
			None,
			[ComVisible(true)]
			Path,
			[ComVisible(true)]
			Name,
			[ComVisible(true)]
			Extension,
			[ComVisible(true)]
			Type,                // CableFile, MeasurementFile
			[ComVisible(true)]
			Description,         // CableFile, CalibrationFile, MeasurementFile
			[ComVisible(true)]
			Author,              // CableFile, CalibrationFile, MeasurementFile
			[ComVisible(true)]
			Comments,            // CableFile, CalibrationFile, MeasurementFile
			[ComVisible(true)]
			RaltaLiaModel,        // CableFile
			[ComVisible(true)]
			Frequency,           // CableFile
			[ComVisible(true)]
			Polarization,        // CableFile
			[ComVisible(true)]
			ConnectorType,       // CableFile
			[ComVisible(true)]
			Colors,				 // CalibrationFile, MeasurementFile
			[ComVisible(true)]
			AcquisitionTime,	 // MeasurementFile
			[ComVisible(true)]
			Attenuation, 		 // CalibrationFile
			[ComVisible(true)]
			Enabled, 			 // CalibrationFile
			[ComVisible(true)]
			Empty,               // Calibration File
			[ComVisible(true)]
			DataTable,            
			[ComVisible(true)]
			SurfaceTable,
			[ComVisible(true)]
			FileName,
			[ComVisible(true)]
			ReadOnly,
			};
		/// FileChanged Event : Parameter changed
		public event FileEventHandler FileChanged;
		/// FileDeleted Event : File deleted
		public event FileEventHandler FileDeleted;

		// Constructor specific to the class of files, when the file is created from scratch
		// -- File Directory.
		// -- File Name.
		// -- File Extension.
		public LVFile() 
		{ 			
			// Path, name and extension.
			path = "";
			name = "";
			extension = "";
			id = -1;
			neverBeenSaved = true;
			// Hashtable to access each parameter of the file.
			members = new Hashtable();
			members.Add(ParamId.Path,path);
			members.Add(ParamId.Name,name);
			members.Add(ParamId.Extension,extension);
			// Redirect the FileChanged event to the internal OnFileChanged handler (can be redefined in derived classes)
			FileChanged += new FileEventHandler(OnFileChanged);
		}


		/// Constructor to deserialize the file (See ISerializable interface)
		public LVFile(SerializationInfo info, StreamingContext ctxt) : this()
		{
			// Path, name and extension.
			path = "";
			name = "";
			extension = "";
			id = -1;
			neverBeenSaved = true;
			// Refer to the GetObjectData method to follow the file access.
			path = (string)info.GetValue("path",typeof(System.String));
			name = (string)info.GetValue("name",typeof(System.String));
			extension = (string)info.GetValue("extension",typeof(System.String));
		}
		/// Serialize the class into file via the SerializationInfo class (See ISerializable interface)
		[ComVisible(true)]
		public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
		{
			info.AddValue("path",path);
			info.AddValue("name",name);
			info.AddValue("extension",extension);
		}

		/// Path to the file.
		[ComVisible(true)]
		public string Path 
		{ 
			[ComVisible(true)]
			get {return path;}
			[ComVisible(true)]
			set
			{
				path = value;
				// Force the FileChanged event
				if (FileChanged != null)
				{
					FileChanged(this,new FileEventArgs(id,ParamId.Path));
				}
			}
		}
		/// Name of the file.
		[ComVisible(true)]
		public string Name 
		{ 
			[ComVisible(true)]
			get {return name;}
			[ComVisible(true)]
			set
			{
				name = value;
				// Force the FileChanged event
				if (FileChanged != null)
				{
					FileChanged(this,new FileEventArgs(id,ParamId.Name));
				}
			}
		}
		/// Extension of the file.
		[ComVisible(true)]
		public string Extension
		{ 
			[ComVisible(true)]
			get {return extension;}
			[ComVisible(true)]
			set
			{
				extension = value;
				// Force the FileChanged event
				if (FileChanged != null)
				{
					FileChanged(this,new FileEventArgs(id,ParamId.Extension));
				}
			}
		}
		/// Modified state of the file.
		[ComVisible(true)]
		public bool Modified 
		{
			[ComVisible(true)]
			get{return modified;}
			[ComVisible(true)]
			set{modified = value;}
		} 

		/// ReadOnly state of the file.
		[ComVisible(true)]
		public bool ReadOnly 
		{
			[ComVisible(true)]
			get{return readOnly;}
			[ComVisible(true)]
			set{readOnly = value;}
		} 

		/// NeverBeenSaved state of the file
		[ComVisible(true)]
		public bool NeverBeenSaved 
		{
			[ComVisible(true)]
			get{return neverBeenSaved;}
			[ComVisible(true)]
			set{neverBeenSaved= value;}
		} 
		/// Returns the complete file name (Path + Name + Extension)
		[ComVisible(true)]
		public string FileName 
		{
			[ComVisible(true)]
			get 
			{
				string fileName;
				if (path.EndsWith("\\"))
					fileName = path + name;
				else
					fileName = path + "\\" + name;
				if (extension.StartsWith("."))
					fileName += extension;
				else
					fileName = fileName + "." + extension;
						
				return fileName;
			}
			[ComVisible(true)]
			set
			{
				// Isolate the path, the name and the extension.
				extension = System.IO.Path.GetExtension(value).Replace(".","");
				name = System.IO.Path.GetFileNameWithoutExtension(value);
				path = System.IO.Path.GetDirectoryName(value);
				// Force status UI report.
				if (FileChanged != null)
				{
					FileChanged(this,new FileEventArgs(id,ParamId.FileName));
				}
			}
		}
		/// Id of the file.
		[ComVisible(true)]
		public virtual int Id 
		{ 
			[ComVisible(true)]
			get{return id;}
			[ComVisible(true)]
			set{id = value;}
		}  
		/// Returns the item according to the ParamId. Refer to FileParameter for more informations.
		[ComVisible(true)]
		public object this[int aIndex]
		{
			[ComVisible(true)]
			get 
			{
				return members[(ParamId)aIndex];
			}
		}

		// Save the file according to FileName.
		[ComVisible(true)]
		public void Save()
		{
			Stream stream = File.Open(FileName,FileMode.Create);
			BinaryFormatter bFormatter = new BinaryFormatter();
			bFormatter.Serialize(stream,this);
			stream.Close(); 
			modified = false;
		}

		/// Save modified file without saving inner file (ie. save is done extrenaly)
		[ComVisible(true)]
		public void SaveExt()
		{
			modified = false;
		}

		/// Save the file to aFileName.
		[ComVisible(true)]
		public void SaveAs(string aFileName)
		{
			Stream stream = File.Open(aFileName,FileMode.Create);
			BinaryFormatter bFormatter = new BinaryFormatter();
			bFormatter.Serialize(stream,this);
			stream.Close(); 
			FileName = aFileName;
			modified = false;
		}

		/// Save a file to aFileName a modified file without saving inner file (ie. save is done extrenaly)
		[ComVisible(true)]
		public void SaveAsExt(string aFileName)
		{
			FileName = aFileName;
			modified = false;
			NeverBeenSaved = false;		
		}

		// Open a file and returns template of the file. (Only save the parameters.
		[ComVisible(true)]
		public static LVFile Open(string aFileName)
		{
			Stream stream = null;
			BinaryFormatter bFormatter = new BinaryFormatter();
			bFormatter.Binder = new FileTypeBinder();
			LVFile file;

			try
			{
				stream = File.Open(aFileName,FileMode.Open,FileAccess.ReadWrite);
				file = (LVFile)bFormatter.Deserialize(stream);
			} 
			catch (UnauthorizedAccessException)
			{
				if (stream != null)  stream.Close();
				// Try reopening in read only mode
				try
				{

					stream = File.OpenRead(aFileName);
					file = (LVFile)bFormatter.Deserialize(stream);
					file.ReadOnly = true;
				}
				catch
				{
					// Cannot open
					if (stream != null) stream.Close();
					return null;
				}
			}
			catch
			{
				// Cannot open
				if (stream != null) stream.Close();
				return null;
			}
			stream.Close();
			// The file exists on disk : it has already been saved
			file.NeverBeenSaved = false;
			file.FileName = aFileName;
			// Redirect the FileChanged event to the internal OnFileChanged handler (can be redefined in derived classes)
			file.FileChanged += new FileEventHandler(file.OnFileChanged);
			// Not modified.
			file.modified = false;
			return file;
		}
		/// Opens a new external (non-serialized) file
		[ComVisible(true)]
		public static LVFile OpenExt(string aFileName)
		{
			LVFile item = new LVFile();
			// The external file already exists : mark it as saved
			item.NeverBeenSaved = false;
			item.FileName = aFileName;
			// Redirect the Fileevent to the internal OnFileChanged handler (can be redefined in derived classes)
			item.FileChanged += new FileEventHandler(item.OnFileChanged);
			// Not modified.
			item.modified = false;
			return item;
		}		
		/// Close the file
		[ComVisible(true)]
		public void Close()
		{
			// External notification
			if (FileDeleted != null)
			{
				FileDeleted(this,new FileEventArgs(id,ParamId.None));
			}
		}

				
		/// To be redefined in derived classes : Used to handle old file formats.
		[ComVisible(true)]
		public static LVFile OpenOldFile(string aFileName)
		{
			ShowUnknownFileFormat();
			return null;

		}
	
		/// To be redefined in derived classes : Used to import file formats.
		[ComVisible(true)]
		public static LVFile ImportFile(string aFileName)
		{
			ShowUnknownFileFormat();
			return null;
		}

		/// To be redefined in derived classes : Used to export file formats.
		[ComVisible(true)]
		public static void ExportFile(string aFileName)
		{
			ShowUnknownFileFormat();
		}


		// Parameter changed handler
		protected virtual void OnFileChanged(object sender,FileEventArgs e)
		{
			modified = true;
		}

		/// Internal usage 
		protected void SendFileChanged(object sender,FileEventArgs e)
		{
			if (FileChanged != null)
			{
				FileChanged(sender,e);
			}
		}	

		// Display a message box to indicate that file format is unknown.
		protected static bool ShowUnknownFileFormat()
		{
			MessageBox.Show(LVLanguage.GetText("LKEY_22",Assembly.GetExecutingAssembly()),LVLanguage.GetText("LKEY_21",Assembly.GetExecutingAssembly()));
			return true;
		}

		// Display a message box to indicate that file format is an old format and can't be opened.
		protected static bool ShowObsoleteFileFormat()
		{
			if (MessageBox.Show(LVLanguage.GetText("LKEY_24",Assembly.GetExecutingAssembly()),LVLanguage.GetText("LKEY_23",Assembly.GetExecutingAssembly()),MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				return true;
			}
			else
			{
				return false;
			}
		}

		// Reads back file classes alone, so a file can create no other type.
		private sealed class FileTypeBinder : SerializationBinder
		{
			public override Type BindToType(string assemblyName, string typeName)
			{
				Type type = Type.GetType(typeName + ", " + assemblyName);
				if (type == null || !typeof(LVFile).IsAssignableFrom(type))
				{
					throw new SerializationException(typeName);
				}
				return type;
			}
		}

		// Protected members used by the LVFile class to store informations.		
		protected Hashtable members;
		protected bool modified;
		protected bool readOnly;
		protected string path;
		protected string name;
		protected string extension;
		protected int id;
		protected bool neverBeenSaved;
	}
	
	

}
