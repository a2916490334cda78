namespace RaltaLia.Settings {
    /// <summary>
    /// Custom delegate to respond to the delete event and refresh the setting collection.
    /// </summary>
    internal delegate void RemoveElementHandler(object sender, OnRemoveEventArgs e);
}
