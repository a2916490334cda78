using System;

namespace RaltaLia.Settings
{
    /// <summary>
    /// Event data of a SettingsHandler notice.
    /// </summary>
    internal class SettingEventArgs : EventArgs
    {
    }
}
