namespace RaltaLia.Plugins
{
    /// <summary>
    /// Marks a data application that instruments copy their contents into.
    /// </summary>
    internal interface IDataApp
    {
    }
}
