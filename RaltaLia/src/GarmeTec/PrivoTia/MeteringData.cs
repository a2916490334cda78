using System;
using RaltaLia.Acq;

namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// One metering frame as the acquisition writes it into an LVAcqDataBuffer: NB_SAMPLES floats
    /// for each of the 16 inputs in the order E1, I1, E2, I2, E3, I3, E4, I4, AI1 to AI8, then the
    /// encoder value and the module index. The Calcul methods measure the inputs of one phase:
    /// function 1 to 4 selects the pair E1/I1 to E4/I4.
    /// </summary>
    [Serializable]
    internal class MeteringData : LVAcqData
    {
        public const int NB_SAMPLES = 2048;
        public const int NB_BYTES = (16 * NB_SAMPLES + 2) * 4;

        protected byte[] mData;
        protected LVAcqDataType mDataType;
        private LVEmsGlobal.SamplingWindow samplingWindow;

        public MeteringData()
        {
            mData = new byte[NB_BYTES];
            mDataType = LVAcqDataType.EmsMetering;
        }

        /// <summary>
        /// The frame, as read from the buffer.
        /// </summary>
        public byte[] Data
        {
            get { return mData; }
            set { mData = value; }
        }

        /// <summary>
        /// The window the frame was sampled with.
        /// </summary>
        public LVEmsGlobal.SamplingWindow SamplingWindow
        {
            get { return samplingWindow; }
            set { samplingWindow = value; }
        }

        public float[] E1
        {
            get { return GetInput(0); }
        }

        public float[] E3
        {
            get { return GetInput(4); }
        }

        /// <summary>
        /// P, Q or S (mode is an LVEmsGlobal.PQSMode) of the phase, in W, var or VA. The other
        /// arguments are the meter's; the base measurement does not need them.
        /// </summary>
        public virtual double CalculPower(int function, int mode, int units, int meterIndex, bool refresh, float period)
        {
            LVMeteringCalcul calcul = new LVMeteringCalcul(samplingWindow);
            return calcul.CalculPQS((LVEmsGlobal.PQSMode)mode, GetInput(2 * (function - 1)), GetInput(2 * (function - 1) + 1));
        }

        /// <summary>
        /// Voltage of the phase as mode (an LVEmsGlobal.EIMode) asks, e.g. its rms value in V.
        /// </summary>
        public virtual double CalculVoltage(int function, int mode)
        {
            LVMeteringCalcul calcul = new LVMeteringCalcul(samplingWindow);
            return calcul.CalculEI((LVEmsGlobal.EIMode)mode, GetInput(2 * (function - 1)));
        }

        /// <summary>
        /// Phase shift between the voltage and the current of the phase, in degrees.
        /// </summary>
        public virtual double CalculPhaseShift(int function, int mode)
        {
            LVMeteringCalcul calcul = new LVMeteringCalcul(samplingWindow);
            return calcul.CalculPhase(GetInput(2 * (function - 1)), GetInput(2 * (function - 1) + 1));
        }

        /// <summary>
        /// The samples of input 0 to 15 of the frame.
        /// </summary>
        protected float[] GetInput(int input)
        {
            float[] samples = new float[NB_SAMPLES];
            Buffer.BlockCopy(mData, input * NB_SAMPLES * 4, samples, 0, NB_SAMPLES * 4);
            return samples;
        }
    }
}
