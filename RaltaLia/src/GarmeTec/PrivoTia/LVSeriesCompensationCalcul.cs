namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// Metering maths of the series-compensation instrument: the LVMeteringCalcul computations,
    /// on the window its frames were sampled with.
    /// </summary>
    internal class LVSeriesCompensationCalcul : LVMeteringCalcul
    {
        public LVSeriesCompensationCalcul(LVEmsGlobal.SamplingWindow sw)
            : base(sw)
        {
        }
    }
}
