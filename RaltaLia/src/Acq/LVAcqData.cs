using System;

namespace RaltaLia.Acq
{
    /// <summary>
    /// Marks a piece of acquired data handed to UpdateData handlers and meter functions.
    /// </summary>
    [Serializable]
    internal class LVAcqData
    {
    }
}
