namespace RaltaLia.Instruments
{
    /// <summary>
    /// Marks the saved state of an EMS instrument: the host gets it through ISerializableProxy or
    /// an LVSavedStateEventArgs and writes it with a BinaryFormatter, so every implementer is
    /// [Serializable].
    /// </summary>
    public interface IEmsSerializable
    {
    }
}
