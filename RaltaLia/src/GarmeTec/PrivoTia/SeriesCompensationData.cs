/*
 * Metering data for series compensation. Power and voltage reuse the base calculation and then
 * rescale its result, while phase shift is computed only for function 5.
 */
using System;
using System.Windows.Forms;
using RaltaLia.Acq;

namespace RaltaLia.GarmeTec.PrivoTia
{
    [Serializable]
    class SeriesCompensationData : MeteringData
    {
        private const double PL_E_FACT = 1.732;
        private const double PL_P_FACT = 3.0;

        public SeriesCompensationData()
        {
            // The buffer is allocated at the fixed NB_BYTES size, and the data type is tagged for
            // series compensation.
            mData = new byte[NB_BYTES];
            mDataType = LVAcqDataType.EmsSeriesCompensation;
        }

        public override double CalculPower(int function, int mode, int units, int meterIndex, bool refresh, float period)
        {
            double fPow;
            fPow = base.CalculPower(function, mode, units, meterIndex, refresh, period);
            // For example, a base result of 2,000,000 gives 2,000,000 × 3 / 1,000,000 = 6.
            fPow = fPow * PL_P_FACT / 1000000;
            return fPow;
        }

        public override double CalculVoltage(int function, int mode)
        {
            double fVoltage;
            fVoltage = base.CalculVoltage(function, mode);
            // For example, a base result of 1000 gives 1000 × 1.732 / 1000 = 1.732.
            fVoltage = fVoltage * PL_E_FACT / 1000.0;
            return fVoltage;
        }

        public override double CalculPhaseShift(int function, int mode)
        {
            double dPhase = 0.0;
            LVSeriesCompensationCalcul calcul = new LVSeriesCompensationCalcul(SamplingWindow);
            // Any other function value returns 0.0 without using the calculator.
            if (function == 5)
            {
                dPhase = calcul.CalculPhase(E1, E3);
            }
            return dPhase;
        }
    }
}
