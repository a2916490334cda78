/*
 * Bit-flag set of places content may dock or float; each value is a distinct power of two, so
 * DockLeft | DockRight is 6, and a custom editor handles it in designers.
 */
namespace WeifenLuo.WinFormsUI.Docking
{
	using System;
	using System.Drawing.Design;
	using System.ComponentModel;

	[Serializable]
	[Flags]
    [Editor(typeof(DockAreasEditor), typeof(UITypeEditor))]
    internal enum DockAreas
    {
        Float = 1,
        DockLeft = 2,
        DockRight = 4,
        DockTop = 8,
        DockBottom = 16,
        Document = 32
    }
}
