using System;

namespace RaltaLia.Ems.LvPhasors.LvPhasorEmsCommon
{
    /// <summary>
    /// Saved state of the phasor instrument, kept in the DAI-wide settings
    /// (IGarmeTecSerializable.Phasor).
    /// </summary>
    [Serializable]
    public class LVPhasorEmsSerializable : RaltaLia.Instruments.IEmsSerializable
    {
    }
}
