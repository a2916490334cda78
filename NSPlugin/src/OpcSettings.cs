using System;
using System.IO;
using RaltaLia.Settings;

namespace NSPlugin
{
    /// <summary>
    /// The plug-in's settings, in a per-user XML file that the polling loop reloads on every pass,
    /// so that the user can switch the polling on and off by editing it.
    /// </summary>
    internal class OpcSettings : Setting
    {
        /// <summary>
        /// The devices are polled only while this is set; off by default.
        /// </summary>
        public bool Activated { get; set; }

        /// <summary>
        /// The settings file in the user's application data folder; the folder is created if needed.
        /// </summary>
        public static string GetSettingsFilePath()
        {
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "OPC Server 9063");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, "OpcSettings.xml");
        }
    }
}
