using System.IO;
using System.Xml;

namespace RaltaLia
{
	/// <summary>
	/// Keeps settings in an XML file, in the form LVSettings.SaveToXml writes.
	/// </summary>
	internal class LVXmlSettingsPersistor : IPersistor
	{
		private string mFileName;

		public LVXmlSettingsPersistor(string fileName)
		{
			mFileName = fileName;
		}

		public void Save(LVSettings settings)
		{
			XmlDocument doc = new XmlDocument();
			XmlNode root = doc.AppendChild(doc.CreateElement("Settings"));
			settings.SaveToXml(doc, root);
			doc.Save(mFileName);
		}

		/// <summary>
		/// A file not yet written leaves the settings as they are.
		/// </summary>
		public void Load(LVSettings settings)
		{
			if (!File.Exists(mFileName))
				return;
			XmlDocument doc = new XmlDocument();
			doc.Load(mFileName);
			settings.LoadFromXml(doc.DocumentElement);
		}
	}
}
