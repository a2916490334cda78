/*
 * Contract for dockable content: it exposes its DockContentHandler and receives activation and
 * deactivation calls.
 */
using System;

namespace WeifenLuo.WinFormsUI.Docking
{
    internal interface IDockContent
    {
        DockContentHandler DockHandler { get; }

        void OnActivated(EventArgs e);
        void OnDeactivate(EventArgs e);
    }
}
