using System;

namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// Performce all the function found in LVMetering that are not exposed in the API
    /// </summary>
    internal class LVMeteringCalcul
    {
        /// <summary>
        /// Read on each call by the dispatchers, SetParameters and both FFT helpers, so changing it
        /// changes how every later call on this instance measures.
        /// </summary>
        private LVEmsGlobal.SamplingWindow samplingWindow;
        /// <summary>
        /// Constructor which takes a parameter specifiying the sampling window used for metering
        /// </summary>
        /// <param name="sw">Sampling window to use (normal or extended metering)</param>
        public LVMeteringCalcul(LVEmsGlobal.SamplingWindow sw)
        {
            samplingWindow = sw;
        }

        /// <summary>
        /// Besides the constructor, this setter is the only way to move an instance between the
        /// fixed-window FFT path and the detected-window extended path.
        /// </summary>
        public LVEmsGlobal.SamplingWindow SamplingWindow
        {
            get { return samplingWindow; }
            set { samplingWindow = value; }
        }


        /// <summary>
        /// Calculate the metering of an E or I signal
        /// </summary>
        /// <param name="mode">type of metering to do</param>
        /// <param name="data">input data points</param>
        /// <returns>metering calculated</returns>
        public double CalculEI(LVEmsGlobal.EIMode mode, float[] data)
        {
            // Every SamplingWindow value other than the two normal ones goes to the extended path,
            // which handles only AC, DC and CF.
            if (samplingWindow == LVEmsGlobal.SamplingWindow.Normal2Cycles || samplingWindow == LVEmsGlobal.SamplingWindow.Normal8Cycles)
            {
                return CalculEINormal(mode, data);
            }
            else
            {
                return CalculEIExtended(mode, data);
            }
        }

        /// <summary>
        /// Calculate the metering of a P, N or Z signal
        /// </summary>
        /// <param name="mode">type of metering to do</param>
        /// <param name="data1">phase 1 data points</param>
        /// <param name="data2">phase 2 data points</param>
        /// <param name="data3">phase 3 data points</param>
        /// <returns>metering calculated</returns>
        public double CalculPNZ(LVEmsGlobal.PNZMode mode, float[] data1, float[] data2,
                                     float[] data3)
        {
            int i, j, k, l = 0;
            double c1Fract = 0.0;
            double c2Fract = 0.0;
            double pSum = 0.0;
            double nSum = 0.0;
            double zSum = 0.0;


            // Only data1 decides the window: the start, end and period count found for it are
            // applied to all three phases.
            BrireTroCalcul iCalc = new BrireTroCalcul(data1);
            SetParameters(ref iCalc, data1);


            // l is the window length in samples. data2 and data3 are read at the same indices as
            // data1, so they must be at least as long and sampled in step with it. NbPeriods must
            // be nonzero because it divides integers inside the loop.
            l = iCalc.LastIndex - iCalc.StartIndex;

            for (i = iCalc.StartIndex; i < iCalc.LastIndex; i++)
            {

                int c1 = i;
                // c2 and c3 bracket the sample one third of a period later (a 120° shift), and the
                // modulo wraps them back into [StartIndex, LastIndex). Example: a 200-sample
                // window with 2 periods gives 200 / 2 / 3 = 33, so c2 = i + 33 and c3 = i + 34
                // before wrapping.
                int c2 = (i - iCalc.StartIndex + l / iCalc.NbPeriods / 3) % l + iCalc.StartIndex;
                int c3 = (i - iCalc.StartIndex + l / iCalc.NbPeriods / 3 + 1) % l + iCalc.StartIndex;

                // c1Fract is the leftover fraction of that one-third shift and is used to
                // interpolate between c2 and c3; in the example 100 / 3.0 − 33 = 0.333.
                c1Fract = l / iCalc.NbPeriods / 3.0 - l / iCalc.NbPeriods / 3;

                // j and k bracket the sample two thirds of a period later (240°). In the example
                // 400 / 2 / 3 = 66, so j = i + 66 and k = i + 67, wrapped the same way, and
                // c2Fract below is 66.667 − 66 = 0.667.
                j = (i - iCalc.StartIndex + 2 * l / iCalc.NbPeriods / 3) % l + iCalc.StartIndex;
                k = (i - iCalc.StartIndex + 2 * l / iCalc.NbPeriods / 3 + 1) % l + iCalc.StartIndex;

                c2Fract = 2.0 * l / iCalc.NbPeriods / 3 - 2 * l / iCalc.NbPeriods / 3;

                // pSum adds phase 1 to phase 2 advanced by one third of a period and phase 3
                // advanced by two thirds, each interpolated, then squares the total.
                pSum += Math.Pow(data1[c1] + (1.0 - c1Fract) * data2[c2] + c1Fract * data2[c3] + (1 - c2Fract) * data3[j] + c2Fract * data3[k], 2.0);
                // nSum swaps the two shifts, so phase 2 is advanced by two thirds and phase 3 by
                // one third, and the rotation runs the other way.
                nSum += Math.Pow(data1[c1] + (1.0 - c2Fract) * data2[j] + c2Fract * data2[k] + (1 - c1Fract) * data3[c2] + c1Fract * data3[c3], 2.0);
                // zSum squares the plain sum of the three phases at the same instant, with no
                // shift.
                zSum += Math.Pow(data1[c1] + data2[c1] + data3[c1], 2.0);
            }

            // Each result is the RMS of the chosen sum over l samples, divided by 3 because three
            // phase values were added. An unlisted mode returns 0. An empty window skips the loop,
            // and 0.0 / 0 gives NaN.
            switch (mode)
            {
                case LVEmsGlobal.PNZMode.P:
                    return Math.Sqrt(pSum / l) / 3.0;
                case LVEmsGlobal.PNZMode.N:
                    return Math.Sqrt(nSum / l) / 3.0;
                case LVEmsGlobal.PNZMode.Z:
                    return Math.Sqrt(zSum / l) / 3.0;
            }

            return 0.0;
        }

        /// <summary>
        /// Calculate the metering of a P, Q or S signal
        /// </summary>
        /// <param name="mode">type of metering to do</param>
        /// <param name="dataE">E signal data points</param>
        /// <param name="dataI">I signal data points</param>
        /// <returns>metering calculated</returns>
        public double CalculPQS(LVEmsGlobal.PQSMode mode, float[] dataE, float[] dataI)
        {
            // The window setting is not checked here, so the time-domain calculation is always
            // used. With a normal window, SetParameters still hands it the whole array as 2 or 8
            // periods.
            return CalculPQSExtended(mode, dataE, dataI);
        }

        public double CalculPQS3P(LVEmsGlobal.PQSMode mode, float[] dataE, float[] dataI)
        {
            int i, j, k, l, m, n, o, p;
            double fract;

            BrireTroCalcul eCalc = new BrireTroCalcul(dataE);
            BrireTroCalcul iCalc = new BrireTroCalcul(dataI);

            SetParameters(ref eCalc, dataE);
            SetParameters(ref iCalc, dataI);

            if (eCalc.NbPeriods < iCalc.NbPeriods)
            {
                m = eCalc.StartIndex;
                n = eCalc.LastIndex;
                p = eCalc.NbPeriods;
            }
            else
            {
                m = iCalc.StartIndex;
                n = iCalc.LastIndex;
                p = iCalc.NbPeriods;
            }


            // o is the window length. The copies hold only the window, so CalculPQS later sees
            // arrays that begin at the window's first sample.
            o = n - m;

            float[] tmpE = new float[o];
            float[] tmpI = new float[o];

            // The period count is clamped to at least 1 so the divisions below cannot divide by
            // zero. l is the whole number of samples in a twelfth of a period and fract is the
            // remainder: a 200-sample, 2-period window gives 200 / 2 / 12 = 8 and fract = 8.333 −
            // 8 = 0.333.
            if (p <= 0) p = 1;
            l = o / p / 12;
            fract = (o / (double)p / 12.0) - l;

            for (i = m; i < n; i++)
            {
                tmpE[i - m] = dataE[i];

                // j and k bracket the sample l samples ahead, wrapped within the window, and fract
                // interpolates between them, so tmpI is dataI advanced by a twelfth of a period.
                j = (i - m + l) % o + m;
                k = (i - m + l + 1) % o + m;

                tmpI[i - m] = (float)((1.0 - fract) * dataI[j] + fract * dataI[k]);
            }

            // CalculPQS calls SetParameters again on the trimmed copies, so with an extended
            // window the period detection is repeated on tmpE and tmpI. The factor 1.732050810 is
            // about √3.
            return CalculPQS(mode, tmpE, tmpI) * 1.732050810;
        }

        /// <summary>
        /// Calculate Pm
        /// </summary>
        /// <param name="mode">type of metering to do</param>
        /// <param name="dataT">torque data</param>
        /// <param name="dataN">speed data</param>
        /// <returns>metering calculated</returns>
        public double CalculPm(LVEmsGlobal.PmMode mode, LVEmsGlobal.UnitsEnum units, float[] dataT, float[] dataN)
        {
            double metering = 0;
            double dcMeteringN = 0;
            double torque;

            // Only the speed signal needs an object here; CalculTorque builds its own.
            BrireTroCalcul iCalc = new BrireTroCalcul(dataN);

            // Calculate torque
            torque = CalculTorque(mode, units, dataT, dataN);

            // Calculate average speed
            SetParameters(ref iCalc, dataN);
            // The DC value is the average speed over the window that SetParameters chose.
            dcMeteringN = iCalc.CalculDC();

            // Calculate power transmitted
            metering = (float)(torque * dcMeteringN / 60.0 * 2.0 * Math.PI);

            // Power is torque × speed / 60 × 2π, which turns revolutions per minute into radians
            // per second: 10 at 1500 gives 10 × 25 × 6.2832 ≈ 1570.8 before any conversion. The
            // cast to float keeps only single precision. The IMPERIAL divisor 6599.9996814880005
            // equals 745.7 × 8.85074384, so it applies both other divisions at once. SI and any
            // unlisted unit leave the value unchanged.
            switch (units)
            {
                case LVEmsGlobal.UnitsEnum.SI_PM_HP:
                    metering /= 745.7;
                    break;
                case LVEmsGlobal.UnitsEnum.IMPERIAL_PM_W:
                    metering /= 8.85074384;
                    break;
                case LVEmsGlobal.UnitsEnum.IMPERIAL:
                    metering /= 6599.9996814880005;
                    break;
                case LVEmsGlobal.UnitsEnum.SI:
                    break;
            }

            // return
            return metering;

        }

        /// <summary>
        /// Calculate the metering of a R, X or Z signal
        /// </summary>
        /// <param name="model">model of metering to do</param>
        /// <param name="mode">type of metering to do</param>
        /// <param name="dataE">E signal data points</param>
        /// <param name="dataI">I signal data points</param>
        /// <returns>metering calculated</returns>
        public double CalculRXZ(LVEmsGlobal.RXZModel model, LVEmsGlobal.RXZMode mode, float[] dataE, float[] dataI)
        {
            // Uses the same dispatch rule as CalculEI: only the two normal windows take the
            // fundamental-phasor path.
            if (samplingWindow == LVEmsGlobal.SamplingWindow.Normal2Cycles || 
                samplingWindow == LVEmsGlobal.SamplingWindow.Normal8Cycles)
            {
                return CalculRXZNormal(model, mode, dataE, dataI);
            }
            else
            {
                return CalculRXZExtended(model, mode, dataE, dataI);
            }
        }

        /// <summary>
        /// Divides the DC of E by the DC of I, both obtained through CalculEI so the window rule
        /// applies. A DC current of exactly zero returns the fixed value 10000, the same value the
        /// R, X and Z methods give for a zero divisor. The sign of the ratio is kept.
        /// </summary>
        public double CalculR(float[] dataE, float[] dataI)
        {
            double metering;
            double acMeteringE = 0;
            double acMeteringI = 0;

            acMeteringE = CalculEI(LVEmsGlobal.EIMode.DC, dataE);
            acMeteringI = CalculEI(LVEmsGlobal.EIMode.DC, dataI);

            if (acMeteringI == 0)
                return 10000;

            metering = acMeteringE / acMeteringI;
                
            return metering;
        }

        /// <summary>
        /// Calculate the metering of a power factor
        /// </summary>
        /// <param name="mode">type of metering to do</param>
        /// <param name="dataE">E signal data points</param>
        /// <param name="dataI">I signal data points</param>
        /// <returns>metering calculated</returns>
        public double CalculPowerFactor(LVEmsGlobal.PFMode mode, float[] dataE, float[] dataI)
        {
            double metering = 0;
            double acMeteringP = 0;
            double acMeteringQ = 0;
            double acMeteringS = 0;
            double phi1 = 0;
            double phi2 = 0;

            // True works with any window because CalculPQS is time-domain. Disp and Dist go
            // through CalculACHarm and therefore need a normal window. Every branch returns an
            // absolute value, so the sign is lost.
            switch (mode)
            {
                case LVEmsGlobal.PFMode.True:
                    acMeteringP = CalculPQS(LVEmsGlobal.PQSMode.P, dataE, dataI);
                    CalculPQS(LVEmsGlobal.PQSMode.Q, dataE, dataI);
                    acMeteringS = CalculPQS(LVEmsGlobal.PQSMode.S, dataE, dataI);

                    if (acMeteringS == 0)
                        return 0;

                    metering = acMeteringP / acMeteringS;

                    return Math.Abs(metering);

                case LVEmsGlobal.PFMode.Disp:
                    CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataE, ref phi1);
                    CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataI, ref phi2);

                    // Disp is the cosine of the gap between the fundamental phases of E and I;
                    // phases 60° apart give 0.5. Only the phases are used, and the returned
                    // amplitudes are discarded.
                    metering = Math.Cos(phi1 - phi2);

                    return Math.Abs(metering);

                case LVEmsGlobal.PFMode.Dist:
                    // acMeteringQ actually holds the fundamental-only S, the product of the
                    // fundamental amplitudes, and it is divided by the product of the full RMS
                    // values. With fundamentals 230 and 10 and RMS values 230 and 10.5, the result
                    // is 2300 / 2415 ≈ 0.952.
                    acMeteringQ = CalculPQSNormal(LVEmsGlobal.PQSMode.S, dataE, dataI);
                    acMeteringS = CalculPQSExtended(LVEmsGlobal.PQSMode.S, dataE, dataI);

                    if (acMeteringS == 0)
                        return 0;

                    metering = acMeteringQ / acMeteringS;

                    return Math.Abs(metering);
            }

            return 0;
        }

        /// <summary>
        /// True uses CalculPQS3P; its √3 scaling cancels in P / S. Disp adds π/6 (30°) to the phase
        /// gap before the cosine. Dist is computed exactly as in CalculPowerFactor.
        /// </summary>
        public double CalculPowerFactor3P(LVEmsGlobal.PFMode mode, float[] dataE, float[] dataI)
        {
            double metering = 0;
            double acMeteringP = 0;
            double acMeteringQ = 0;
            double acMeteringS = 0;
            double phi1 = 0;
            double phi2 = 0;

            switch (mode)
            {
                case LVEmsGlobal.PFMode.True:
                    acMeteringP = CalculPQS3P(LVEmsGlobal.PQSMode.P, dataE, dataI);
                    CalculPQS3P(LVEmsGlobal.PQSMode.Q, dataE, dataI);
                    acMeteringS = CalculPQS3P(LVEmsGlobal.PQSMode.S, dataE, dataI);

                    if (acMeteringS == 0)
                        return 0;

                    metering = acMeteringP / acMeteringS;

                    return Math.Abs(metering);

                case LVEmsGlobal.PFMode.Disp:
                    CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataE, ref phi1);
                    CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataI, ref phi2);

                    // Example: a phase gap of π/6 gives cos(π/6 + π/6) = 0.5.
                    metering = Math.Cos(phi1 - phi2 + (Math.PI / 6));

                    return Math.Abs(metering);

                case LVEmsGlobal.PFMode.Dist:
                    acMeteringQ = CalculPQSNormal(LVEmsGlobal.PQSMode.S, dataE, dataI);
                    acMeteringS = CalculPQSExtended(LVEmsGlobal.PQSMode.S, dataE, dataI);

                    if (acMeteringS == 0)
                        return 0;

                    metering = acMeteringQ / acMeteringS;

                    return Math.Abs(metering);
            }


            return 0;
        }
       

        /// <summary>
        /// Calculate the torque
        /// </summary>
        /// <param name="dataT">torque data points</param>
        /// <param name="dataN">speed data points</param>
        /// <returns>correctedTorque</returns>
        public double CalculTorque(LVEmsGlobal.PmMode mode, LVEmsGlobal.UnitsEnum units, float[] dataT, float[] dataN)
        {
            double dcMeteringT = 0;
            double meterSgnNM = 0;
            double measNM2 = 0;
            double offset = 0;
            double torque = 0;
            BrireTroCalcul iCalc;

            // NC returns the plain average of the torque signal. C averages the torque and, when
            // the absolute average speed exceeds 100, adds a speed-dependent offset in the
            // direction of rotation. Any other mode returns 0.
            switch (mode)
            {
                case LVEmsGlobal.PmMode.NC:
                    iCalc = new BrireTroCalcul(dataT);
                    SetParameters(ref iCalc, dataT);
                    torque = iCalc.CalculDC();
                    break;
                case LVEmsGlobal.PmMode.C:
                    // calculate sign usinf the average speed
                    iCalc = new BrireTroCalcul(dataN);
                    SetParameters(ref iCalc, dataN);
                    double tempD = iCalc.CalculDC();
                    // A speed of exactly zero counts as positive. Only the magnitude feeds the
                    // offset polynomial; the sign is applied when the offset is added.
                    meterSgnNM = (tempD >= 0) ? 1 : -1;
                    measNM2 = Math.Abs(tempD);

                    // Calculate average torque
                    SetParameters(ref iCalc, dataT);
                    // The speed object is reused for the torque. In the normal windows
                    // SetParameters sets only bounds and period count, so Points must be replaced
                    // here; without it, CalculDC would still average the speed.
                    iCalc.Points = dataT;
                    dcMeteringT = iCalc.CalculDC();

                    // Apply offset correction
                    if (measNM2 > 100.0)
                    {
                        // The offset is a cubic in the absolute speed, cast to float. At a speed
                        // of 1000 it is 0.0079 − 0.0529 + 0.1515 + 0.1856 ≈ 0.292. A speed of
                        // exactly 100 or less leaves the torque uncorrected.
                        offset = (float)(7.900119E-12 * Math.Pow(measNM2, 3) + -5.289178E-08 * Math.Pow(measNM2, 2) + 1.514661E-04 * measNM2 + 0.1855867);

                        // For IMPERIAL_PM_W and IMPERIAL the offset is multiplied by 8.85074384,
                        // the same factor CalculPm divides by for those units.
                        if (units == LVEmsGlobal.UnitsEnum.IMPERIAL_PM_W ||
                            units == LVEmsGlobal.UnitsEnum.IMPERIAL)
                        {
                            offset *= 8.85074384;
                        }

                        // Multiplying by the sign pushes the torque toward the direction of the
                        // average speed: +0.292 at +1000 and −0.292 at −1000.
                        dcMeteringT += offset * meterSgnNM;
                    }

                    torque = dcMeteringT;
                    break;
            }

            return torque;
        }     

        /// <summary>
        /// Calculate the phase between two signals.
        /// </summary>
        /// <param name="data1">Data for signal 1</param>
        /// <param name="data2">Data for signal 2</param>
        /// <returns>Phase</returns>
        public double CalculPhase(float[] data1, float[] data2)
        {
            if (samplingWindow == LVEmsGlobal.SamplingWindow.Normal2Cycles || samplingWindow == LVEmsGlobal.SamplingWindow.Normal8Cycles)
            {
                return CalculPhaseNormal(data1, data2);
            }
            else
            {
                return CalculPhaseExtended(data1, data2);
            }
        }

        /// <summary>
        /// Takes each signal's fundamental phase from CalculACHarm, subtracts signal 2 from signal
        /// 1 and converts radians to degrees. It needs a normal window.
        /// </summary>
        protected virtual double CalculPhaseNormal(float[] data1, float[] data2)
        {
            double delta;
            double phase1 = 0;
            double phase2 = 0;
            
            CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, data1, ref phase1);
            CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, data2, ref phase2);
                       
            delta = (phase1 - phase2) * 180 / Math.PI;

            // A single ±360 correction brings a difference within ±540 into [−180, 180]. Phases of
            // 3.0 and −3.0 rad give 343.8°, which becomes −16.2°.
            if (delta < -180)
                delta = delta + 360;
            else if (delta > 180)
                delta = delta - 360;
            
                return delta;
        }

        /// <summary>
        /// Each signal gets its own detected window, but one period length is passed to both
        /// CalculPhase calls. It comes from the signal with fewer periods, or signal 2 on a tie.
        /// </summary>
        protected virtual double CalculPhaseExtended(float[] data1, float[] data2)
        {
            BrireTroCalcul iCalc1 = new BrireTroCalcul(data1);
            BrireTroCalcul iCalc2 = new BrireTroCalcul(data2);
            double lengthPeriod = 0;
            double delta = 0;
            double phase1 = 0;
            double phase2 = 0;

            SetParameters(ref iCalc1, data1);
            SetParameters(ref iCalc2, data2);

            if (iCalc1.NbPeriods < iCalc2.NbPeriods)
            {
                lengthPeriod = iCalc1.GetLengthPeriod();
            }
            else
            {
                lengthPeriod = iCalc2.GetLengthPeriod();
            }

            phase1 = iCalc1.CalculPhase(lengthPeriod);
            phase2 = iCalc2.CalculPhase(lengthPeriod);

            // Here signal 1 is subtracted from signal 2 and the difference is scaled by 360, so
            // the CalculPhase results are handled as fractions of a period: 0.25 − 0.1 gives 54°.
            // A zero period length gives 0.
            delta = (lengthPeriod != 0) ? (phase2 - phase1) * 360.0 : 0;

            if (delta < -180)
                delta = delta + 360;
            else if (delta > 180)
                delta = delta - 360;

            return delta;
        }


        /// <summary>
        /// The normal windows set the bounds to the whole array and the period count to 8 or 2
        /// without touching Points, so the object must already hold that array or be given it
        /// afterwards, as CalculTorque does. Every other window assigns Points and lets
        /// CalculParameter work out the bounds and period count that callers read next.
        /// </summary>
        protected void SetParameters(ref BrireTroCalcul IC, float[] data)
        {
            switch (this.samplingWindow)
            {
                case LVEmsGlobal.SamplingWindow.Normal8Cycles:
                    IC.StartIndex = 0;
                    IC.LastIndex = data.Length;
                    IC.NbPeriods = 8;
                    break;

                case LVEmsGlobal.SamplingWindow.Normal2Cycles:
                    IC.StartIndex = 0;
                    IC.LastIndex = data.Length;
                    IC.NbPeriods = 2;
                    break;

                default:
                    IC.Points = data;
                    IC.CalculParameter();

                    break;
            }
        }

        /// <summary>
        /// Calculate the amplitude of a harmonic
        /// </summary>
        /// <param name="harmNo">Number of harmonic to calculate</param>
        /// <param name="data">data for signal to be analyzed</param>
        /// <param name="apdPhase">Start phase of signal analyzed</param>
        /// <returns>Amplitude of the harmonic</returns>
        protected double CalculACHarm(LVEmsGlobal.EIMode harmNo, float[] data, ref double apdPhase)
        {
            int pos = 0;
            int multiply = 0;
            // harmonic is the numeric distance of harmNo from MODE_AC_1 plus one, so MODE_AC_1
            // gives 1. The MODE_AC_n values are expected to be numbered consecutively from there.
            int harmonic = (int)harmNo - (int)LVEmsGlobal.EIMode.MODE_AC_1 + 1;
            // The buffer is 1-based: index 0 is unused and sample pos becomes a pair at 2·pos+1
            // (real) and 2·pos+2 (imaginary, zero), hence 2N + 1 entries.
            float[] tabFFT = new float[data.Length * 2 + 1];
            double metering = 0;

            BrireTroCalcul iCalc = new BrireTroCalcul(data);

            // Create the parameters for the FFT
            for (pos = 0; pos < data.Length; pos++)
            {
                tabFFT[2 * pos + 1] = data[pos];
                tabFFT[2 * pos + 2] = 0;
            }

            // Do the FFT
            BrireTroCalcul.CalculFFT(ref tabFFT, (ulong)data.Length, 1);

            // we have the data from the FFT, we must convert and take apdPhase
            if (samplingWindow == LVEmsGlobal.SamplingWindow.Normal2Cycles)
                multiply = 1;
            else if (samplingWindow == LVEmsGlobal.SamplingWindow.Normal8Cycles)
                multiply = 4;
            else
                throw new Exception("Metering error in CalculACHarm()");


            // Any window other than the two normal ones throws after the FFT has run. The bin
            // index is harmonic × multiply. The amplitude is read at bin + 1 and scaled by 2√2 /
            // N, and the phase is read at N + bin + 1, so the code expects magnitudes in the first
            // half and phases in the second. Example: MODE_AC_3 with 8 cycles reads tabFFT[13] and
            // tabFFT[N + 13].
            if ((harmonic * multiply) < (data.Length / 2))
            {
                metering = (float)Math.Abs(2.0 * Math.Sqrt(2.0) * tabFFT[(multiply * harmonic) + 1] / data.Length);
                apdPhase = tabFFT[data.Length + (multiply * harmonic) + 1];
            }
            else
            {
                // Bins at or above N / 2 are out of range, and both amplitude and phase come back
                // as 0.
                metering = 0.0;
                apdPhase = 0.0;
            }

            return metering;
        }

        /// <summary>
        /// Function used to calculate the AC from the FFT.
        /// </summary>
        /// <param name="data">Data for signal to be analyzed</param>
        /// <returns>The value of the AC</returns>
        protected double CalculACFromFFT(float[] data)
        {
            int pos = 0;
            int multiply = 0;
            // Uses the same 1-based interleaved layout, the same FFT call and the same window
            // check as CalculACHarm.
            float[] tabFFT = new float[data.Length * 2 + 1];
            double metering = 0;

            BrireTroCalcul iCalc = new BrireTroCalcul(data);

            // Create the parameters for the FFT
            for (pos = 0; pos < data.Length; pos++)
            {
                tabFFT[2 * pos + 1] = data[pos];
                tabFFT[2 * pos + 2] = 0;
            }

            // Do the FFT
            BrireTroCalcul.CalculFFT(ref tabFFT, (ulong)data.Length, 1);

            // we have the data from the FFT, we must convert and add this to metering
            if (samplingWindow == LVEmsGlobal.SamplingWindow.Normal2Cycles)
                multiply = 1;
            else if (samplingWindow == LVEmsGlobal.SamplingWindow.Normal8Cycles)
                multiply = 4;
            else
                throw new Exception("Metering error in CalculACFromFFT()");


            // Sums the squares of the harmonic RMS values from the fundamental up to a quarter of
            // the sample count; the bins above it hold mirror images of the harmonics. DC is
            // excluded, and the square root gives the AC RMS.
            for (int i = 1; (multiply * i) < (data.Length / 4); i++)
            {
                // Example: 512 samples in an 8-cycle window (multiply 4) sum i = 1 to 31, because
                // 4 × 32 = 128 is no longer below 512 / 4. With 2 cycles the same array sums i = 1
                // to 127.
                double metering2 = (float)Math.Abs(2.0 * Math.Sqrt(2.0) * tabFFT[(multiply * i) + 1] / data.Length);
                metering += metering2 * metering2;
            }

            return Math.Sqrt(metering);
        }

        /// <summary>
        /// Calculate the metering of an E or I signal using the Normal Metering
        /// </summary>
        /// <param name="mode">type of metering to do</param>
        /// <param name="data">input data points</param>
        /// <returns>metering calculated</returns>
        private double CalculEINormal(LVEmsGlobal.EIMode mode, float[] data)
        {
            BrireTroCalcul iCalc = new BrireTroCalcul(data);
            double metering = 0;
            double metering1 = 0;
            double acTotal = 0;
            double dcTotal = 0;
            double apdPhase = 0;
            double crete = 0;

            // AC, DC and CF use this whole-array object; the harmonic and distortion modes work
            // from the FFT helpers instead.
            SetParameters(ref iCalc, data);
                      

            switch (mode)
            {
                case LVEmsGlobal.EIMode.AC:
                    // The normal path uses CalculRMSTotal, while the extended path uses CalculRMS.
                    return iCalc.CalculRMSTotal();

                case LVEmsGlobal.EIMode.DC:
                    return iCalc.CalculDC();

                case LVEmsGlobal.EIMode.MODE_AC_1:
                case LVEmsGlobal.EIMode.MODE_AC_2:
                case LVEmsGlobal.EIMode.MODE_AC_3:
                case LVEmsGlobal.EIMode.MODE_AC_4:
                case LVEmsGlobal.EIMode.MODE_AC_5:
                case LVEmsGlobal.EIMode.MODE_AC_6:
                case LVEmsGlobal.EIMode.MODE_AC_7:
                case LVEmsGlobal.EIMode.MODE_AC_8:
                case LVEmsGlobal.EIMode.MODE_AC_9:
                case LVEmsGlobal.EIMode.MODE_AC_10:
                case LVEmsGlobal.EIMode.MODE_AC_11:
                case LVEmsGlobal.EIMode.MODE_AC_12:
                case LVEmsGlobal.EIMode.MODE_AC_13:
                case LVEmsGlobal.EIMode.MODE_AC_14:
                case LVEmsGlobal.EIMode.MODE_AC_15:
                    // the AC value of the harmonic must be calculated
                    return CalculACHarm(mode, data, ref apdPhase);

                // acTotal is built from the same FFT bins and scaling as the fundamental, so
                // subtracting the fundamental's square compares like with like.
                case LVEmsGlobal.EIMode.MODE_AC_H:
                    acTotal = CalculACFromFFT(data);
                    dcTotal = iCalc.CalculDC();
                    metering1 = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, data, ref apdPhase);

                    // The harmonic content is total² - fundamental²; the total has no DC.
                    metering = acTotal * acTotal - metering1 * metering1;

                    // Rounding can make the total slightly smaller than the fundamental. A
                    // negative difference returns 0 instead of reaching Math.Sqrt, which would
                    // give NaN.
                    if (metering < 0.0)
                        return 0;
                    else
                        return Math.Sqrt(metering);

                // THD divides the harmonic content by the total AC, and THD1 by the fundamental,
                // both as percentages. Example: total 10 and fundamental 9.8 give sqrt(100 −
                // 96.04) = 1.99, so THD = 19.9 % and THD1 = 20.3 %. A zero divisor returns 0.
                case LVEmsGlobal.EIMode.MODE_AC_THD:
                    acTotal = CalculACFromFFT(data);
                    dcTotal = iCalc.CalculDC();
                    metering1 = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, data, ref apdPhase);

                    metering = acTotal * acTotal - metering1 * metering1;

                    metering = (metering < 0.0) ? 0 : Math.Sqrt(metering);

                    if (acTotal != 0)
                        return (metering / acTotal) * 100.0;
                    else
                        return 0;

                case LVEmsGlobal.EIMode.MODE_AC_THD1:
                    acTotal = CalculACFromFFT(data);
                    dcTotal = iCalc.CalculDC();
                    metering1 = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, data, ref apdPhase);

                    metering = acTotal * acTotal - metering1 * metering1;

                    metering = (metering < 0.0) ? 0 : Math.Sqrt(metering);

                    if (metering1 != 0)
                        return (metering / metering1) * 100.0;
                    else
                        return 0;

                case LVEmsGlobal.EIMode.CF:
                    crete = iCalc.CalculCrete();
                    acTotal = iCalc.CalculRMSTotal();

                    if (acTotal != 0)
                        return (crete / acTotal);
                    else
                        return 0;
            }

            return 0;
        }

        /// <summary>
        /// Calculate the metering of an E or I signal using the Extended Metering
        /// </summary>
        /// <param name="mode">type of metering to do</param>
        /// <param name="data">input data points</param>
        /// <returns>metering calculated</returns>
        private double CalculEIExtended(LVEmsGlobal.EIMode mode, float[] data)
        {
            BrireTroCalcul iCalc = new BrireTroCalcul(data);
            double crete = 0;
            double acRMS = 0;

            SetParameters(ref iCalc, data);

            // Harmonic and distortion modes fall through to the final return 0 on this path.
            switch (mode)
            {
                case LVEmsGlobal.EIMode.AC:
                    return iCalc.CalculRMS();

                case LVEmsGlobal.EIMode.DC:
                    return iCalc.CalculDC();

                // CF here divides the CalculCrete value by CalculRMS rather than by
                // CalculRMSTotal.
                case LVEmsGlobal.EIMode.CF:
                    crete = iCalc.CalculCrete();
                    acRMS = iCalc.CalculRMS();

                    if (acRMS != 0)
                        return (crete / acRMS);
                    else
                        return 0;
            }

            return 0;
        }

        /// <summary>
        /// Calculate the metering of a P, Q or S signal using the Normal Metering
        /// </summary>
        /// <param name="mode">type of metering to do</param>
        /// <param name="dataE">E signal data points</param>
        /// <param name="dataI">I signal data points</param>
        /// <returns>metering calculated</returns>
        private double CalculPQSNormal(LVEmsGlobal.PQSMode mode, float[] dataE, float[] dataI)
        {
            double phase1 = 0;
            double phase2 = 0;
            double normalS = 0;
            double acI = 0;

            // Both magnitudes come from the fundamental bin, so harmonics play no part in this P,
            // Q or S. It needs a normal window.
            normalS = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataE, ref phase1);
            acI = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataI, ref phase2);

            switch (mode)
            {
                case LVEmsGlobal.PQSMode.P:
                    return normalS * acI * Math.Cos(phase2 - phase1);

                case LVEmsGlobal.PQSMode.Q:
                    return normalS * acI * Math.Sin(phase2 - phase1);

                case LVEmsGlobal.PQSMode.S:
                    return normalS * acI;
            }

            return 0;
        }

        /// <summary>
        /// Calculate the metering of a P, Q or S signal using the Extended Metering
        /// </summary>
        /// <param name="mode">type of metering to do</param>
        /// <param name="dataE">E signal data points</param>
        /// <param name="dataI">I signal data points</param>
        /// <returns>metering calculated</returns>
        private double CalculPQSExtended(LVEmsGlobal.PQSMode mode, float[] dataE, float[] dataI)
        {
            int i = 0, j = 0, k = 0, l = 0;
            int start = 0, end = 0, n = 0;
            int numberOfPeriods = 0;
            double fract;
            double metering = 0;
            double acE = 0;
            double acI = 0;

            BrireTroCalcul eCalc = new BrireTroCalcul(dataE);
            BrireTroCalcul iCalc = new BrireTroCalcul(dataI);

            SetParameters(ref eCalc, dataE);
            SetParameters(ref iCalc, dataI);

            if (eCalc.NbPeriods < iCalc.NbPeriods)
            {
                start = eCalc.StartIndex;
                end = eCalc.LastIndex;
                numberOfPeriods = eCalc.NbPeriods;
            }
            else
            {
                start = iCalc.StartIndex;
                end = iCalc.LastIndex;
                numberOfPeriods = iCalc.NbPeriods;
            }


            n = end - start;

            switch (mode)
            {
                case LVEmsGlobal.PQSMode.P:
                    metering = 0;

                    // P is the mean of the instantaneous products over the window. An empty window
                    // divides 0 by 0 and gives NaN.
                    for (i = start; i < end; i++)
                    {
                        metering += dataE[i] * dataI[i];
                    }

                    metering = metering / (end - start);

                    return metering;

                case LVEmsGlobal.PQSMode.Q:

                    // l and fract split a quarter period into whole samples and a remainder, and a
                    // zero period count means no shift. Example: 410 samples over 4 periods give
                    // 410 / 4 / 4 = 25 by integer division and 25.625 in floating point, so fract
                    // = 0.625.
                    if (numberOfPeriods > 0)
                    {
                        l = n / numberOfPeriods / 4;
                        fract = (n / (double)numberOfPeriods / 4.0) - l;
                    }
                    else
                    {
                        l = 0;
                        fract = 0.0;
                    }

                    metering = 0;

                    for (i = start; i < end; i++)
                    {
                        j = (i - start + l) % n + start;
                        k = (i - start + l + 1) % n + start;
                        metering += dataE[i] * (float)((1.0 - fract) * dataI[j] + fract * dataI[k]);
                    }

                    metering = metering / n;

                    return metering;


                case LVEmsGlobal.PQSMode.S:
                    
                    // CalculEIExtended calls SetParameters for each signal, so here each RMS uses
                    // its own window rather than the shared bounds chosen above.
                    acE = CalculEIExtended(LVEmsGlobal.EIMode.AC, dataE);
                    acI = CalculEIExtended(LVEmsGlobal.EIMode.AC, dataI);
                                                           
                    return acE * acI;
               
            }

            return 0.0;
        }

        /// <summary>
        /// Calculate the metering of a R, X or Z signal using the Normal Metering
        /// </summary>
        /// <param name="model">model of metering to do</param>
        /// <param name="mode">type of metering to do</param>
        /// <param name="dataE">E signal data points</param>
        /// <param name="dataI">I signal data points</param>
        /// <returns>metering calculated</returns>
        private double CalculRXZNormal(LVEmsGlobal.RXZModel model, LVEmsGlobal.RXZMode mode, float[] dataE, float[] dataI)
        {
            double metering = 0;
            double phase1 = 0;
            double phase2 = 0;
            double acMeteringE = 0;
            double acMeteringI = 0;
            double metering2 = 0;

            BrireTroCalcul iCalc;


            if (model == LVEmsGlobal.RXZModel.ACCalculation)
            {
                switch (mode)
                {
                    case LVEmsGlobal.RXZMode.R:
                        iCalc = new BrireTroCalcul(dataE);
                        SetParameters(ref iCalc, dataE);
                        acMeteringE = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataE, ref phase1);

                        iCalc = new BrireTroCalcul(dataI);
                        SetParameters(ref iCalc, dataI);
                        acMeteringI = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataI, ref phase2);

                        // A fundamental current of exactly zero returns the fixed value 10000
                        // instead of dividing.
                        if (acMeteringI == 0)
                            return 10000;

                        metering = (acMeteringE / acMeteringI) * Math.Cos(phase2 - phase1);

                        return metering;

                    case LVEmsGlobal.RXZMode.X:
                        iCalc = new BrireTroCalcul(dataE);
                        SetParameters(ref iCalc, dataE);
                        acMeteringE = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataE, ref phase1);

                        iCalc = new BrireTroCalcul(dataI);
                        SetParameters(ref iCalc, dataI);
                        acMeteringI = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataI, ref phase2);

                        if (acMeteringI == 0)
                            return 10000;

                        metering = (acMeteringE / acMeteringI) * Math.Sin(phase2 - phase1);

                        return metering;

                    case LVEmsGlobal.RXZMode.Z:
                        iCalc = new BrireTroCalcul(dataE);
                        SetParameters(ref iCalc, dataE);
                        acMeteringE = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataE, ref phase1);

                        iCalc = new BrireTroCalcul(dataI);
                        SetParameters(ref iCalc, dataI);
                        acMeteringI = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataI, ref phase2);

                        if (acMeteringI == 0)
                            return 10000;

                        metering = acMeteringE / acMeteringI;

                        return metering;
                }
            }
            else
            {

                switch (mode)
                {
                    case LVEmsGlobal.RXZMode.R:
                        iCalc = new BrireTroCalcul(dataE);
                        SetParameters(ref iCalc, dataE);
                        acMeteringE = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataE, ref phase1);

                        iCalc = new BrireTroCalcul(dataI);
                        SetParameters(ref iCalc, dataI);
                        acMeteringI = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataI, ref phase2);

                        // The divisor here is the projected current, so the 10000 fallback applies
                        // whenever that product is zero, not only when the current is.
                        metering2 = acMeteringI * Math.Cos(phase2 - phase1);
                        if (metering2 == 0)
                            return 10000;

                        metering = acMeteringE / metering2;

                        return metering;

                    case LVEmsGlobal.RXZMode.X:
                        iCalc = new BrireTroCalcul(dataE);
                        SetParameters(ref iCalc, dataE);
                        acMeteringE = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataE, ref phase1);

                        iCalc = new BrireTroCalcul(dataI);
                        SetParameters(ref iCalc, dataI);
                        acMeteringI = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataI, ref phase2);

                        metering2 = acMeteringI * Math.Sin(phase2 - phase1);
                        if (metering2 == 0)
                            return 10000;

                        metering = acMeteringE / metering2;

                        return metering;

                    case LVEmsGlobal.RXZMode.Z:
                        iCalc = new BrireTroCalcul(dataE);
                        SetParameters(ref iCalc, dataE);
                        acMeteringE = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataE, ref phase1);

                        iCalc = new BrireTroCalcul(dataI);
                        SetParameters(ref iCalc, dataI);
                        acMeteringI = CalculACHarm(LVEmsGlobal.EIMode.MODE_AC_1, dataI, ref phase2);

                        if (acMeteringI == 0)
                            return 10000;

                        metering = acMeteringE / acMeteringI;

                        return metering;
                }
            }
            return 0;
        }

        /// <summary>
        /// Calculate the metering of a R, X or Z signal using the Extended Metering
        /// </summary>
        /// <param name="model">model of metering to do</param>
        /// <param name="mode">type of metering to do</param>
        /// <param name="dataE">E signal data points</param>
        /// <param name="dataI">I signal data points</param>
        /// <returns>metering calculated</returns>
        private double CalculRXZExtended(LVEmsGlobal.RXZModel model, LVEmsGlobal.RXZMode mode, float[] dataE, float[] dataI)
        {
            double metering = 0;
            double p = 0;
            double q = 0;
            double meterE = 0;
            double meterI = 0;

            BrireTroCalcul iCalc;


            if (model == LVEmsGlobal.RXZModel.ACCalculation)
            {
                switch (mode)
                {
                    case LVEmsGlobal.RXZMode.R:
                        iCalc = new BrireTroCalcul(dataI);
                        // P takes its bounds from whichever of the two signals has fewer periods,
                        // while meterI uses the window found for dataI alone.
                        p = CalculPQSExtended(LVEmsGlobal.PQSMode.P, dataE, dataI);
                        SetParameters(ref iCalc, dataI);
                        meterI = iCalc.CalculRMS();

                        if (meterI == 0)
                            return 10000;

                        metering = p / meterI / meterI;

                        return metering;

                    case LVEmsGlobal.RXZMode.X:
                        iCalc = new BrireTroCalcul(dataI);
                        q = CalculPQSExtended(LVEmsGlobal.PQSMode.Q, dataE, dataI);
                        SetParameters(ref iCalc, dataI);
                        meterI = iCalc.CalculRMS();

                        if (meterI == 0)
                            return 10000;

                        metering = q / meterI / meterI;

                        return metering;

                    case LVEmsGlobal.RXZMode.Z:
                        iCalc = new BrireTroCalcul(dataE);
                        SetParameters(ref iCalc, dataE);
                        meterE = iCalc.CalculRMS();

                        iCalc = new BrireTroCalcul(dataI);
                        SetParameters(ref iCalc, dataI);
                        meterI = iCalc.CalculRMS();

                        if (meterI == 0)
                            return 10000;

                        metering = meterE / meterI;

                        return metering;
                }
            }
            else
            {
                switch (mode)
                {
                    case LVEmsGlobal.RXZMode.R:
                        iCalc = new BrireTroCalcul(dataE);
                        p = CalculPQSExtended(LVEmsGlobal.PQSMode.P, dataE, dataI);
                        SetParameters(ref iCalc, dataE);
                        meterE = iCalc.CalculRMS();

                        // A P of exactly zero returns 10000. P and Q keep their sign, so R and X
                        // can be negative.
                        if (p == 0)
                            return 10000;

                        metering = meterE * meterE / p;

                        return metering;

                    case LVEmsGlobal.RXZMode.X:
                        iCalc = new BrireTroCalcul(dataE);
                        q = CalculPQSExtended(LVEmsGlobal.PQSMode.Q, dataE, dataI);
                        SetParameters(ref iCalc, dataE);
                        meterE = iCalc.CalculRMS();

                        if (q == 0)
                            return 10000;

                        metering = meterE * meterE / q;

                        return metering;

                    case LVEmsGlobal.RXZMode.Z:
                        iCalc = new BrireTroCalcul(dataE);
                        SetParameters(ref iCalc, dataE);
                        meterE = iCalc.CalculRMS();

                        iCalc = new BrireTroCalcul(dataI);
                        SetParameters(ref iCalc, dataI);
                        meterI = iCalc.CalculRMS();

                        if (meterI == 0)
                            return 10000;

                        metering = meterE / meterI;

                        return metering;
                }
            }
            return 0;
        }

    }
}
