/*
 * Declares a void delegate that takes a string app and a bool show.
 */
using System.Net.Sockets;
using System.Windows.Forms;

namespace RaltaLia
{
    internal delegate void UpdateSettingPanelVisibilityThreadSafe(string app, bool show);
}
