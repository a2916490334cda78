namespace RaltaLia.Acq
{
    /// <summary>
    /// Marks the object a hardware controller asks about its parameters.
    /// </summary>
    internal interface IHardwareParameterInfoProvider
    {
    }
}
