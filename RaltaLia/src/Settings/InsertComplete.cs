namespace RaltaLia.Settings {
    /// <summary>
    /// Custom delegate to respond to the insertion event and refresh the setting collection.
    /// </summary>
    internal delegate void InsertComplete(object sender, OnInsertEventArgs e);
}
