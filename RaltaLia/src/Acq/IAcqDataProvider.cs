namespace RaltaLia.Acq
{
    /// <summary>
    /// Marks a source of acquired data.
    /// </summary>
    internal interface IAcqDataProvider
    {
    }
}
