/*
 * Feeds the metering calculations synthetic waveforms and compares their results with values
 * worked out by hand. Sine builds a whole frame of N samples. The theory repeats the checks for
 * three sampling windows, with tolerances scaled to each quantity's size. Two more tests cover the
 * peak from BrireTroCalcul and a series-compensation frame laid out one input after another.
 */
using System;
using RaltaLia.GarmeTec.PrivoTia;
using Xunit;

namespace RaltaLia.Tests.PrivoTia
{
    public class MeteringTests
    {
        const int N = MeteringData.NB_SAMPLES;

        /// <summary>
        /// N samples of a sine of the given rms value and phase (degrees) over the given number of
        /// periods, plus a DC offset and a third harmonic of rms value h3.
        /// </summary>
        static float[] Sine(double rms, double degrees, double periods, double dc = 0, double h3 = 0)
        {
            float[] samples = new float[N];
            for (int k = 0; k < N; k++)
            {
                // a covers periods cycles over the N samples. The amplitude rms × √2 makes the rms
                // equal rms, e.g. 100 gives a peak of 141.42.
                double a = 2 * Math.PI * periods * k / N;
                samples[k] = (float)(dc + rms * Math.Sqrt(2) * Math.Sin(a + degrees * Math.PI / 180) + h3 * Math.Sqrt(2) * Math.Sin(3 * a));
            }
            return samples;
        }

        static void Near(double expected, double actual, double tolerance)
        {
            Assert.InRange(actual, expected - tolerance, expected + tolerance);
        }

        [Theory]
        [InlineData("Normal2Cycles", 2.0)]
        [InlineData("Normal8Cycles", 8.0)]
        [InlineData("Extended", 8.3)]
        public void SinesMeasureAsTheMathsSay(string windowName, double periods)
        {
            LVEmsGlobal.SamplingWindow window = (LVEmsGlobal.SamplingWindow)Enum.Parse(typeof(LVEmsGlobal.SamplingWindow), windowName);
            bool normal = window != LVEmsGlobal.SamplingWindow.Extended;
            // The extended window finds whole periods in 8.3 of them, to a sample.
            double tol = normal ? 1e-4 : 3e-3;
            LVMeteringCalcul m = new LVMeteringCalcul(window);
            // e is 100 V at 0°, and i is 2 A lagging by 30°.
            float[] e = Sine(100, 0, periods), i = Sine(2, -30, periods);

            Near(100, m.CalculEI(LVEmsGlobal.EIMode.AC, e), 100 * tol);
            Near(10, m.CalculEI(LVEmsGlobal.EIMode.DC, Sine(100, 0, periods, 10)), 100 * tol);
            Near(Math.Sqrt(2), m.CalculEI(LVEmsGlobal.EIMode.CF, e), tol);
            // P = 100 × 2 × cos 30° = 173.205, Q = 100 × 2 × sin 30° = 100, S = 100 × 2 = 200, and
            // the power factor is cos 30° = 0.866.
            Near(173.205, m.CalculPQS(LVEmsGlobal.PQSMode.P, e, i), 200 * tol);
            Near(100, m.CalculPQS(LVEmsGlobal.PQSMode.Q, e, i), 200 * tol);
            Near(200, m.CalculPQS(LVEmsGlobal.PQSMode.S, e, i), 200 * tol);
            Near(0.8660, m.CalculPowerFactor(LVEmsGlobal.PFMode.True, e, i), tol);
            Near(-30, m.CalculPhase(e, i), normal ? 1e-3 : 0.5);
            // Z = 100 / 2 = 50, R = 50 × cos 30° = 43.301 and X = 50 × sin 30° = 25.
            Near(43.301, m.CalculRXZ(LVEmsGlobal.RXZModel.ACCalculation, LVEmsGlobal.RXZMode.R, e, i), 50 * tol);
            Near(25, m.CalculRXZ(LVEmsGlobal.RXZModel.ACCalculation, LVEmsGlobal.RXZMode.X, e, i), 50 * tol);
            Near(50, m.CalculRXZ(LVEmsGlobal.RXZModel.ACCalculation, LVEmsGlobal.RXZMode.Z, e, i), 50 * tol);
            // The parallel model gives R = 100² / P = 10000 / 173.205 = 57.735 and X = 100² / Q =
            // 100.
            Near(57.735, m.CalculRXZ(LVEmsGlobal.RXZModel.Parallel, LVEmsGlobal.RXZMode.R, e, i), 100 * tol);
            Near(100, m.CalculRXZ(LVEmsGlobal.RXZModel.Parallel, LVEmsGlobal.RXZMode.X, e, i), 100 * tol);

            // A balanced 100 V system: all positive sequence in the order a, b, c, all negative in a, c, b.
            float[] a = Sine(100, 0, periods), b = Sine(100, -120, periods), c = Sine(100, 120, periods);
            Near(100, m.CalculPNZ(LVEmsGlobal.PNZMode.P, a, b, c), 100 * tol);
            Near(0, m.CalculPNZ(LVEmsGlobal.PNZMode.N, a, b, c), 100 * tol);
            Near(0, m.CalculPNZ(LVEmsGlobal.PNZMode.Z, a, b, c), 100 * tol);
            Near(100, m.CalculPNZ(LVEmsGlobal.PNZMode.N, a, c, b), 100 * tol);

            // Three-phase power from the line voltage Eab (phase a + 30 degrees) and the line current Ia.
            float[] eab = Sine(100, 30, periods);
            // The expected values take the phase voltage as Eab / √3 = 57.735 V at 0°. So P = 3 ×
            // 57.735 × 2 × cos 30° = 300, Q = 173.205 and S = 346.41.
            Near(300, m.CalculPQS3P(LVEmsGlobal.PQSMode.P, eab, i), 350 * tol);
            Near(173.205, m.CalculPQS3P(LVEmsGlobal.PQSMode.Q, eab, i), 350 * tol);
            Near(346.41, m.CalculPQS3P(LVEmsGlobal.PQSMode.S, eab, i), 350 * tol);
            Near(0.8660, m.CalculPowerFactor3P(LVEmsGlobal.PFMode.True, eab, i), tol);

            if (normal)
            {
                // 100 V fundamental, 10 V third harmonic, 10 V DC.
                float[] h = Sine(100, 0, periods, 10, 10);
                // AC_1 expects the 100 V fundamental, AC_3 and AC_H the 10 V third harmonic, and
                // THD1 10 / 100 × 100 = 10.
                Near(100, m.CalculEI(LVEmsGlobal.EIMode.MODE_AC_1, h), 100 * tol);
                Near(10, m.CalculEI(LVEmsGlobal.EIMode.MODE_AC_3, h), 100 * tol);
                Near(10, m.CalculEI(LVEmsGlobal.EIMode.MODE_AC_H, h), 100 * tol);
                Near(10, m.CalculEI(LVEmsGlobal.EIMode.MODE_AC_THD1, h), 100 * tol);
                // Here the 10 V harmonic is set against √(100² + 10²): 100 × 10 / 100.5 ≈ 9.95.
                Near(100 * 10 / Math.Sqrt(10100), m.CalculEI(LVEmsGlobal.EIMode.MODE_AC_THD, h), 100 * tol);
                Near(0.8660, m.CalculPowerFactor(LVEmsGlobal.PFMode.Disp, e, i), tol);
                Near(0.8660, m.CalculPowerFactor3P(LVEmsGlobal.PFMode.Disp, eab, i), tol);
                // √10200 is the rms of h with its DC, √(100² + 10² + 10²) ≈ 101, so 100 / 101 ≈
                // 0.990.
                Near(100 / Math.Sqrt(10200), m.CalculPowerFactor(LVEmsGlobal.PFMode.Dist, h, i), tol);
            }
            else
            {
                BrireTroCalcul periodFinder = new BrireTroCalcul(e);
                // The argument periods / 60 / N makes the frame last 8.3 / 60 s, so 8.3 periods
                // read as 60 Hz.
                Near(60, periodFinder.CalculFrequency(periods / 60 / N), 1e-3);
                float[] torque = new float[N], speed = new float[N];
                for (int k = 0; k < N; k++)
                {
                    torque[k] = 2;
                    speed[k] = 1500;
                }
                // 2 × 1500 × 2π / 60 = 100π ≈ 314.16, torque times speed turned from revolutions
                // per minute. The next line divides by 745.7 for horsepower.
                Near(100 * Math.PI, m.CalculPm(LVEmsGlobal.PmMode.NC, LVEmsGlobal.UnitsEnum.SI, torque, speed), 1e-3);
                Near(100 * Math.PI / 745.7, m.CalculPm(LVEmsGlobal.PmMode.NC, LVEmsGlobal.UnitsEnum.SI_PM_HP, torque, speed), 1e-5);
            }
        }

        [Fact]
        public void ThePeakOfASineWhollyAboveZeroIsItsAmplitude()
        {
            // 1 V rms on 5 V DC over 8 periods.
            BrireTroCalcul c = new BrireTroCalcul(Sine(1, 0, 8, 5)) { StartIndex = 0, LastIndex = N, NbPeriods = 8 };
            Near(Math.Sqrt(2), c.CalculCrete(), 1e-3);
        }

        [Fact]
        public void SeriesCompensationFrameGivesLineValuesAndTheShiftOfE3()
        {
            SeriesCompensationData data = new SeriesCompensationData();
            data.SamplingWindow = LVEmsGlobal.SamplingWindow.Normal8Cycles;
            // A frame as the receiver writes it: the floats of E1, I1, E2, I2, E3... one input after the other.
            Buffer.BlockCopy(Sine(230, 0, 8), 0, data.Data, 0 * N * 4, N * 4);
            Buffer.BlockCopy(Sine(5, -30, 8), 0, data.Data, 1 * N * 4, N * 4);
            Buffer.BlockCopy(Sine(230, -20, 8), 0, data.Data, 4 * N * 4, N * 4);

            // 230 × 1.732 / 1000 ≈ 0.398 is the line value of a 230 V phase voltage, divided by
            // 1000.
            Near(230 * 1.732 / 1000, data.CalculVoltage(1, (int)LVEmsGlobal.EIMode.AC), 1e-4);
            // 3 × 230 × 5 × cos 30° / 10⁶ ≈ 0.002988: three phases of the 230 V, 5 A pair lagging
            // 30°.
            Near(3 * 230 * 5 * Math.Cos(Math.PI / 6) / 1e6, data.CalculPower(1, (int)LVEmsGlobal.PQSMode.P, 0, 0, true, 0), 1e-6);
            Near(-20, data.CalculPhaseShift(5, 0), 1e-3);
            Assert.Equal(0.0, data.CalculPhaseShift(1, 0));
        }
    }
}
