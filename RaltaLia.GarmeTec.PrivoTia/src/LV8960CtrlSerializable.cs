using System;

namespace RaltaLia.LVAioEms.PrivoTia
{
    /// <summary>
    /// Saved state of the 8960 control instrument, kept in the DAI-wide settings
    /// (IGarmeTecSerializable.LV8960Ctrl).
    /// </summary>
    [Serializable]
    public class LV8960CtrlSerializable : RaltaLia.Instruments.IEmsSerializable
    {
    }
}
