/*
 * Event delegate signature whose handlers receive sender and FileEventArgs.
 */
namespace RaltaLia
{
    internal delegate void FileEventHandler(object sender, FileEventArgs e);
}
