/*
 * Callback that gives the sender and a LVInteractiveDisplayPanel.MouseMode value.
 */
namespace RaltaLia.Windows.GuiComponents
{
    internal delegate void ViewModeChangedEventHandler(object sender, LVInteractiveDisplayPanel.MouseMode mM);
}
