/*
 * Delegate that rebuilds a dock content object from its persisted string.
 */
namespace WeifenLuo.WinFormsUI.Docking
{
    internal delegate IDockContent DeserializeDockContent(string persistString);
}
