namespace RaltaLia
{
    /// <summary>
    /// Marks the namespace of this assembly: LVLanguage reads the texts of the assembly from
    /// "RaltaLia.Resources.Translation.Strings".
    /// </summary>
    internal class NAMESPACE
    {
    }
}
