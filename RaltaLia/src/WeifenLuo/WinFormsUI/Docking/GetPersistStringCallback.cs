/*
 * Callback with no arguments that returns the string used to persist a dock content.
 */
namespace WeifenLuo.WinFormsUI.Docking
{
    internal delegate string GetPersistStringCallback();
}
