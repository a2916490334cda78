/*
 * Raises UpdateSettingPanelVisibility with an app name and a bool, true to show its settings panel
 * and false to hide it.
 */
using System;

using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace RaltaLia.Instruments
{
    internal delegate void UpdateSettingPanelVisibilityHandler(string app, bool show);
    internal interface IAppUtility : IDisposable
    {
        [method: ComVisible(true)]
        event UpdateSettingPanelVisibilityHandler UpdateSettingPanelVisibility;
    }
}
