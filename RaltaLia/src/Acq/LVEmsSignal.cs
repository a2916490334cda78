using System;

namespace RaltaLia.Acq
{
    /// <summary>
    /// A signal of the module simulator: wave form, RMS amplitude, frequency (Hz), phase (rad) and
    /// DC offset, on an input whose range is min..max.
    /// </summary>
    [Serializable]
    internal class LVEmsSignal
    {
        public enum WaveForm
        {
            Sinus,
            Square,
            Triangle,
            SawTooth
        }

        public WaveForm waveForm;
        public double amplitude;
        public double frequency;
        public double phase;
        public double DC;
        public double max;
        public double min;

        public LVEmsSignal Clone()
        {
            return (LVEmsSignal)MemberwiseClone();
        }
    }
}
