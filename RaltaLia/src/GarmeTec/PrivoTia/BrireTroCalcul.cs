/*
 * Measures a periodic waveform held as an array of float samples, and also offers an in-place FFT
 * and a helper that shifts the samples of several channels. CalculParameter scans the samples once
 * to find their range and sets thresholds a quarter of that range either side of the midpoint. It
 * then records the first and last qualifying midpoint crossings, their interpolated positions and
 * the number of whole periods between them. CalculDC, CalculRMS, CalculCrete, CalculFrequency and
 * GetLengthPeriod read those shared fields, so CalculParameter has to run after the samples
 * change; the array constructor calls it but the Points setter does not. CalculFFT, four1 and
 * CompenseDephasage work only on the arrays they are given.
 */
using System;
using System.Windows.Forms;
using RaltaLia;

namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// Class BrireTroCalcul
    /// </summary>
    internal class BrireTroCalcul
    {
        #region attributs

        /// <summary>
        /// Croissant ou decroissant
        /// </summary>
        private bool sens;

        /// <summary>
        /// Largest and smallest sample, filled by CalculParameter and read only there to derive the
        /// midpoint and thresholds; CalculCrete declares locals with the same names that hide these
        /// fields.
        /// </summary>
        private double max, min;

        /// <summary>
        /// Premier Indice de la zone utile
        /// </summary>
        private int startIndex;

        /// <summary>
        /// Dernier Indice de la zone utile
        /// </summary>
        private int lastIndex;

        /// <summary>
        /// Element median
        /// </summary>
        private double median;

        /// <summary>
        /// Element inferieur
        /// </summary>
        private double seuilInf;

        /// <summary>
        /// Element superieur
        /// </summary>
        private double seuilSup;

        /// <summary>
        /// Nombre de periode
        /// </summary>
        private int nbPeriods;

        /// <summary>
        /// Represente l'index du dernier point qui est en superier au median
        /// </summary>
        private double xMin, xMax;

        /// <summary>
        /// Points de la courbe
        /// </summary>
        private float[] points;

        #endregion

        #region Methodes

        /// <summary>
        /// Default Constructeur
        /// </summary>
        public BrireTroCalcul()
        {
            // With this constructor every index and period field keeps its default of 0, so the
            // measurement methods take their whole-array branches until Points is set and
            // CalculParameter is called.
            this.points = new float[0];
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="aPoints">Points to draw</param>
        public BrireTroCalcul(float[] aPoints)
        {
            // The caller's array reference is kept, not copied, so later writes by the caller show
            // up here without the period fields being recomputed.
            this.points = aPoints;
            // Runs at once so the indices, xMin, xMax and nbPeriods describe these samples before
            // any measurement is taken.
            this.CalculParameter();
        }

        #endregion

        #region Property

        /// <summary>
        /// Points of the graph
        /// </summary>
        /// <value>New Points</value>
        /// <returns>Actual Points</returns>
        public float[] Points
        {
            get { return this.points; }
            // Replaces the samples without rerunning CalculParameter, so the period fields keep
            // describing the previous array until it is called.
            set { this.points = value; }
        }

        /// <summary>
        /// Start Index
        /// </summary>
        /// <value>New index</value>
        /// <returns>Actual Index</returns>
        public int StartIndex
        {
            get { return this.startIndex; }
            // Setting StartIndex or LastIndex by hand changes the window used by CalculDC,
            // CalculRMS and CalculCrete; the next CalculParameter call overwrites both.
            set { this.startIndex = value; }
        }

        /// <summary>
        /// Last Index
        /// </summary>
        /// <value>New index</value>
        /// <returns>Actual index</returns>
        public int LastIndex
        {
            get { return this.lastIndex; }
            set { this.lastIndex = value; }
        }

        /// <summary>
        /// Period
        /// </summary>
        /// <value>New period</value>
        /// <returns>Actual Period</returns>
        public int NbPeriods
        {
            get { return this.nbPeriods; }
            set { this.nbPeriods = value; }
        }

        #endregion

        #region Algorithme

        /// <summary>
        /// Permet de calculer la longueur d'un periode
        /// </summary>
        public double GetLengthPeriod()
        {
            // Guards the division, since nbPeriods is 0 when CalculParameter found fewer than two
            // qualifying crossings. Crossings at 10.4, 60.4 and 110.4 give nbPeriods 2 and a
            // length of (110.4 - 10.4) / 2 = 50 samples.
            if (this.nbPeriods == 0)
                return 0.0;
            return (this.xMax - xMin) / this.nbPeriods;
        }

        /// <summary>
        /// Calcul la moyenne
        /// </summary>
        /// <returns>La moyenne</returns>
        public double CalculDC()
        {
            double val = 0.0;
            // Averages samples from startIndex up to but not including lastIndex, so startIndex 10
            // and lastIndex 110 average 100 samples. When the two indices are equal the whole
            // array is used, and an empty array then gives 0.0 / 0, which is NaN.
            if (this.startIndex != this.lastIndex)
            {
                for (int i = this.startIndex; i < this.lastIndex; i++)
                    val += this.points[i];
                val /= (this.lastIndex - this.startIndex);
            }
            else
            {
                for (int i = 0; i < this.points.GetLength(0); i++)
                    val += this.points[i];
                val /= this.points.GetLength(0);
            }
            return val;
        }

        /// <summary>
        /// Calcul Root Mean Square
        /// </summary>
        /// <returns>RMS</returns>
        public double CalculRMS()
        {
            double val = 0.0;
            // Same window rule as CalculDC: the square root of the mean of the squared samples in
            // [startIndex, lastIndex), or over the whole array when the two indices are equal.
            if (this.startIndex != this.lastIndex)
            {
                for (int i = this.startIndex; i < this.lastIndex; i++)
                    val += this.points[i] * this.points[i];
                val = Math.Sqrt((val / (this.lastIndex - this.startIndex)));
            }
            else
            {
                for (int i = 0; i < this.points.GetLength(0); i++)
                    val += this.points[i] * this.points[i];
                val = Math.Sqrt((val / this.points.GetLength(0)));
            }
            return val;
        }

        /// <summary>
        /// Calcul le RMS total
        /// </summary>
        /// <returns>RMS</returns>
        public double CalculRMSTotal()
        {
            // Ignores the period window and always uses every sample; samples 3 and -4 give
            // sqrt((9 + 16) / 2), about 3.54.
            double val = 0.0;
            for (int i = 0; i < this.points.GetLength(0); i++)
                val += this.points[i] * this.points[i];
            val = Math.Sqrt((val / this.points.GetLength(0)));
            return val;
        }

        /// <summary>
        /// Calcul la Valeur crete
        /// </summary>
        /// <returns>valeur crete</returns>
        public double CalculCrete()
        {
            double val = 0.0, valMin = 0.0;
            int nbEl;
            // The per-period branch needs a window and at least one counted period; otherwise the
            // extremes of the whole array are used. When CalculParameter finds no period it sets
            // nbPeriods to 0, which leads to the else branch.
            if (this.startIndex != this.lastIndex && this.nbPeriods > 0)
            {
                // Integer division splits the window into equal slices, one per period: startIndex
                // 10, lastIndex 110 and 2 periods give 101 / 2 = 50 samples, so the slices start
                // at 10 and 60.
                nbEl = (int)((this.lastIndex - this.startIndex + 1) / this.nbPeriods);
                double max = this.points[this.startIndex], min = this.points[this.startIndex];

                for (int i = 0; i < this.nbPeriods; i++)
                {
                    int cour = this.startIndex + (i * nbEl);
                    // Both values are reset to the first sample of the period, so only samples of
                    // that period can become its min or max.
                    max = this.points[cour];
                    min = this.points[cour];
                    for (int j = cour; j < cour + nbEl; j++)
                    {
                        if (this.points[j] > max)
                            max = this.points[j];
                        if (this.points[j] < min)
                            min = this.points[j];
                    }
                    val += max;
                    valMin += min;

                }
                val /= this.nbPeriods;
                valMin /= this.nbPeriods;
            }
            else
            {
                // Reads points[0] before the loop, so an empty array throws
                // IndexOutOfRangeException here.
                double max = this.points[0];
                double min = this.points[0];

                for (int i = 0; i < this.points.GetLength(0); i++)
                {
                    if (this.points[i] > max)
                        max = this.points[i];
                    if (this.points[i] < min)
                        min = this.points[i];
                }
                val = max;
                valMin = min;
            }
            // Half the averaged peak-to-peak span: averaged maxima 5 and minima -3 give (5 - (-3))
            // / 2 = 4.
            return (val - valMin) / 2.0;
        }

        /// <summary>
        /// Calcul la Frequency
        /// </summary>
        /// <param name="acqPeriod">Acquisition Period</param>
        /// <returns>La frequence</returns>
        public double CalculFrequency(double acqPeriod)
        {
            // Clamps the field itself, so a negative count stays at 0 after this call.
            if (this.nbPeriods < 0)
                this.nbPeriods = 0;
            double val;
            // Divides the period count by the span between the first and last crossing, measured
            // in samples and scaled by acqPeriod. 2 periods over 100 samples with acqPeriod 0.001
            // give 2 / 0.1 = 20. A zero span returns 0 instead of dividing.
            if ((this.xMax - this.xMin) != 0.0)
                val = (this.nbPeriods / (acqPeriod * (this.xMax - this.xMin)));
            else
                val = 0.0;
            return val;
        }

        /// <summary>
        /// Corrige le dehasage cause par l'acquisition des courbes 
        /// </summary>
        public void CompenseDephasage(int nbrChannel, int nbrPoints, int nbrPtsMax, float[] aPoints)
        {
            // aPoints holds nbrChannel channels back to back, each starting at k * nbrPtsMax with
            // nbrPoints samples used. Channel 0 is left unchanged, and channel k is pulled back by
            // the fraction k / nbrChannel of each sample step.
            for (int k = 1; k < nbrChannel; k++)
            {
                // With 4 channels, channel 1 uses p = 0.25 and channel 3 uses p = 0.75.
                float p = (float)k / (float)nbrChannel;
                // Holds the original value of the previous sample, because that slot has already
                // been overwritten by the time the next one is computed; the first sample of each
                // channel is never changed.
                float lastP = aPoints[k * nbrPtsMax];
                for (int i = 0; i < nbrPoints - 1; i++)
                {
                    float compen = aPoints[k * nbrPtsMax + i + 1] - lastP;
                    lastP = aPoints[k * nbrPtsMax + i + 1];
                    // Moves each sample toward its predecessor: x[i+1] - (x[i+1] - x[i]) * p. With
                    // p = 0.25, a step from 0 to 4 becomes 3.
                    aPoints[k * nbrPtsMax + i + 1] = aPoints[k * nbrPtsMax + i + 1] - compen * p;
                }
            }
            return;

        }

        /// <summary>
        /// Calcul le dephasage
        /// </summary>
        /// <param name="length">Longueur de la periode</param>
        /// <returns>Le dephasage</returns>
        public double CalculPhase(double length)
        {
            double val = 0.0, val2 = -1;
            // Tries each integer shift i below length. For each shift it compares a unit-amplitude
            // sine advanced by i samples with the first samples of the array, using the sum of
            // squared differences, and keeps the shift with the smallest sum.
            for (int i = 0; i < length; i++)
            {
                // A shift is tried only when i + length fits in the array, so if length exceeds
                // the sample count no shift is tried and 0 is returned.
                if (i + length <= this.points.GetLength(0))
                {
                    double val1 = 0.0;
                    for (int j = 0; j < length; j++)
                    {
                        double a1 = Math.Sin(2.0 * Math.PI * (j + i) / length);
                        double a2 = this.points[j];
                        val1 += ((a1 - a2) * (a1 - a2));
                    }
                    // val2 starts at -1 as a "no fit yet" marker; squared sums are never negative,
                    // so the first shift tried always replaces it.
                    if ((val1 < val2) || (val2 == -1))
                    {
                        val2 = val1;
                        // Since i < length, i % length is just i, so the result is the best shift
                        // as a fraction of one period: shift 10 with length 50 gives 0.2.
                        val = (i % length) / length;
                    }
                }
            }
            return val;
        }

        /// <summary>
        /// Calculates the FFT of the magnitude and the FFT of the phase angle given a complex 
        /// value. 
        /// 
        /// data[1..2*nn]
        /// nn must be a power of 2
        /// </summary>
        public static void CalculFFT(ref float[] data, ulong n, int isign)
        {
            // data is 1-based: data[1..n] holds n real samples, n is a power of 2 and data[0] is
            // unused. With isign 1 the code runs four1 first and then separates the spectrum; any
            // other isign does the separation first and runs four1 last with a negated angle.
            float c1 = 0.5f, c2;
            // Angle step for the n/2-point complex transform, equal to 2π / n; n = 8 gives π/4.
            double theta = Math.PI / (n >> 1);
            if (isign == 1)
            {
                c2 = -0.5f;
                four1(ref data, n >> 1, 1);
            }
            else
            {
                c2 = +0.5f;
                theta = -theta;
            }
            // wpr = -2 sin²(θ/2) = cos θ - 1 and wpi = sin θ, so the update at the end of each
            // pass rotates (wr, wi), which starts at (cos θ, sin θ), by θ without calling Sin or
            // Cos again.
            double wtemp = Math.Sin(0.5 * theta);
            double wpr = -2.0 * wtemp * wtemp;
            double wpi = Math.Sin(theta);
            double wr = 1.0 + wpr;
            double wi = wpi;
            ulong np3 = n + 3;
            ulong k1;
            // Each pass combines the complex pair at position i with its mirror: k1 = 2i - 1 and
            // i2 = 2i address the pair, i3 = n + 3 - 2i and i4 = n + 4 - 2i its partner. For n = 8
            // and i = 2 these are 3, 4, 7 and 8.
            for (ulong i = 2; i <= (n >> 2); i++)
            {
                k1 = i + i - 1;
                long i1 = 1;
                long i2 = (long)k1 + i1;
                ulong i3 = np3 - (ulong)i2;
                ulong i4 = i3 + (ulong)i1;
                ulong i2a = (ulong)i2;
                float h1r = (float)(c1 * (data[k1] + data[i3]));
                float h1i = (float)(c1 * (data[i2a] - (data[i4])));
                float h2r = (float)(-c2 * (data[i2a] + (data[i4])));
                float h2i = (float)(c2 * (data[k1] - (data[i3])));

                data[k1] = (float)(h1r + wr * h2r - wi * h2i);
                data[i2a] = (float)(h1i + wr * h2i + wi * h2r);
                data[i3] = (float)(h1r - wr * h2r + wi * h2i);
                data[i4] = (float)(-h1i + wr * h2i + wi * h2r);

                wtemp = wr;
                wr = wr * wpr - wi * wpi + wr;
                wi = wi * wpr + wtemp * wpi + wi;

            }

            // In the forward direction data[1] ends as the zero-frequency term and data[2] as the
            // highest-frequency term; both are real, so they share one slot pair.
            if (isign == 1)
            {
                float h1r = data[1];
                data[1] = (float)(h1r + data[2]);
                data[2] = (float)(h1r - data[2]);
            }
            else
            {
                float h1r = data[1];
                data[1] = (float)(c1 * (h1r + data[2]));
                data[2] = (float)(c1 * (h1r - data[2]));
                four1(ref data, n >> 1, -1);
            }

            if (isign == 1)
            {				// complex to complex
                // Turns the packed results into magnitude and phase. Magnitudes go to data[2..n]
                // and angles to data[n + 2..2n], so with isign 1 the array needs at least 2n + 1
                // elements.
                for (ulong i = 1; i < n; i++)
                {
                    float h1r = (float)data[(int)(2 * i + 1)];
                    float h2i = (float)data[(int)(2 * i + 2)];

                    data[(int)(i + 1)] = (float)Math.Sqrt(h1r * h1r + h2i * h2i);
                    data[(int)(n + i + 1)] = (float)Math.Atan2(h2i, h1r);
                }
            }
        }

        /// <summary>
        /// Calcul les parameters importants comme les positions du cycle dans le tableau
        /// </summary>
        public void CalculParameter()
        {
            // mem records that the far-side threshold was crossed since the last accepted midpoint
            // crossing; pInf and pSup receive the first index where the lower and upper thresholds
            // are crossed.
            bool mem = false;
            int pInf = -1;
            int pSup = 0;

            this.max = -9999;
            this.min = 9999;
            // -1 marks "not found yet". nbPeriods starts at -1 so the first accepted crossing only
            // opens the count, and k crossings give k - 1 whole periods.
            this.startIndex = -1;
            this.lastIndex = -1;
            this.nbPeriods = -1;

            // Trouve le max et le min
            for (int i = 0; i < this.points.GetLength(0); i++)
            {
                if (this.points[i] > this.max)
                    this.max = this.points[i];
                if (this.points[i] < this.min)
                    this.min = this.points[i];
            }

            // Calcul les seuils
            this.median = (this.max + this.min) / 2;
            // Samples ranging from -2 to 6 give median 2, seuilInf 0 and seuilSup 4.
            this.seuilInf = this.median - (this.max - this.min) / 4;
            this.seuilSup = this.median + (this.max - this.min) / 4;

            // Trouve un seuil Inf
            for (int i = 0; i < this.points.GetLength(0) - 1; i++)
            {
                // Finds the first i where the signal crosses seuilInf in either direction between
                // samples i and i + 1; if there is none, pInf stays -1.
                if ((this.points[i] < this.seuilInf && this.points[i + 1] >= this.seuilInf) ||
                    (this.points[i] > this.seuilInf && this.points[i + 1] <= this.seuilInf))
                {
                    pInf = i;
                    break;
                }
            }

            // Trouve un seuil Sup
            for (int i = 0; i < this.points.GetLength(0) - 1; i++)
            {
                if ((this.points[i] < this.seuilSup && this.points[i + 1] >= this.seuilSup) ||
                    (this.points[i] > this.seuilSup && this.points[i + 1] <= this.seuilSup))
                {
                    pSup = i;
                    break;
                }
            }
            // True when the lower threshold is crossed first, which makes rising midpoint
            // crossings the period boundaries; false makes falling ones the boundaries. If pInf
            // stays -1 the result is true.
            this.sens = pInf < pSup;

            for (int i = 0; i < this.points.GetLength(0) - 1; i++)
            {
                if (this.sens)
                {
                    // A rising crossing of seuilInf arms mem, and only a rising midpoint crossing
                    // after that is counted, so wobbles around the midpoint add no period unless
                    // the signal first drops below seuilInf again.
                    if (this.points[i] < this.seuilInf && this.points[i + 1] >= this.seuilInf)
                        mem = true;
                    if (this.points[i] < this.median && this.points[i + 1] >= this.median)
                    {
                        if (mem)
                        {
                            if (this.startIndex == -1)
                            {
                                this.startIndex = i;
                                // Linear interpolation between samples i and i + 1 gives a
                                // fractional crossing index: samples 1 and 3 at i = 10 with median
                                // 2 give 10.5.
                                this.xMin = i + (this.median - this.points[i]) / (this.points[i + 1] - this.points[i]);
                            }
                            // lastIndex and xMax move to each accepted crossing, so they end at
                            // the last one while startIndex and xMin keep the first.
                            this.lastIndex = i;
                            this.xMax = i + (this.median - this.points[i]) / (this.points[i + 1] - this.points[i]);
                            this.nbPeriods++;
                            mem = false;
                        }
                    }
                }
                else
                {
                    // Mirror of the rising branch: a falling crossing of seuilSup arms mem, and
                    // the next falling midpoint crossing is counted.
                    if (this.points[i] > this.seuilSup && this.points[i + 1] <= this.seuilSup)
                        mem = true;
                    if (this.points[i] > this.median && this.points[i + 1] <= this.median)
                    {
                        if (mem)
                        {
                            if (this.startIndex == -1)
                            {
                                this.startIndex = i;
                                // Same interpolation for a falling edge: samples 3 and 1 at i = 10
                                // with median 2 give 10 + (3 - 2) / (3 - 1) = 10.5.
                                this.xMin = i + (this.points[i] - this.median) / (this.points[i] - this.points[i + 1]);
                            }
                            this.lastIndex = i;
                            this.xMax = i + (this.points[i] - this.median) / (this.points[i] - this.points[i + 1]);
                            this.nbPeriods++;
                            mem = false;
                        }
                    }
                }
            }

            // Fewer than two accepted crossings mean no whole period, so the window becomes the
            // full array and nbPeriods becomes 0; xMin and xMax keep whatever they held before.
            if (this.nbPeriods <= 0)
            {
                this.nbPeriods = 0;
                this.startIndex = 0;
                this.lastIndex = this.points.GetLength(0) - 1;
            }
        }
        #endregion


        /// <summary>
        /// Calcul la FFT
        /// </summary>
        /// <param name="data"></param>
        /// <param name="nn"></param>
        /// <param name="isign">Le sens de la FFT</param>
        private static void four1(ref float[] data, ulong nn, int isign)
        {
            // Complex FFT done in place over nn interleaved real/imaginary pairs in data[1..2nn],
            // with data[0] unused and nn a power of 2. The first loop puts the pairs in
            // bit-reversed order, and the second combines them in stages of doubling size. No 1/nn
            // scaling is applied in either direction.
            ulong n, mmax, m, j, istep, i;
            float tempr, tempi;

            n = nn << 1;
            j = 1;
            for (i = 1; i < n; i += 2)
            {
                // Swaps only when j > i, so each pair is exchanged with its bit-reversed partner
                // exactly once.
                if (j > i)
                {
                    tempr = (float)data[j]; data[j] = data[i]; data[i] = tempr;
                    tempr = (float)data[j + 1]; data[j + 1] = data[i + 1]; data[i + 1] = tempr;
                }
                // Advances j to the next bit-reversed position by clearing set high bits from the
                // top and then adding the first clear one.
                m = n >> 1;
                while (m >= 2 && j > m)
                {
                    j -= m;
                    m >>= 1;
                }
                j += m;
            }
            mmax = 2;
            double wtemp, wr, wpr, wpi, wi;
            double theta;
            while (n > mmax)
            {
                istep = mmax << 1;
                // 6.28318530717959 is 2π, so theta is ±2π divided by the current stage span, and
                // isign picks the direction.
                theta = isign * (6.28318530717959 / mmax);
                wtemp = Math.Sin(0.5 * theta);
                wpr = -2.0 * wtemp * wtemp;
                wpi = Math.Sin(theta);
                wr = 1.0;
                wi = 0.0;
                // For each twiddle step m, every pair i is combined with the pair mmax positions
                // later; then (wr, wi) is rotated by theta with the same recurrence CalculFFT
                // uses.
                for (m = 1; m < mmax; m += 2)
                {
                    for (i = m; i <= n; i += istep)
                    {
                        j = i + mmax;
                        tempr = (float)(wr * data[j] - wi * data[j + 1]);
                        tempi = (float)(wr * data[j + 1] + wi * data[j]);
                        data[j] = data[i] - tempr;
                        data[j + 1] = data[i + 1] - tempi;
                        data[i] += tempr;
                        data[i + 1] += tempi;
                    }
                    wtemp = wr;
                    wr = wr * wpr - wi * wpi + wr;
                    wi = wi * wpr + wtemp * wpi + wi;
                }
                mmax = istep;
            }
        }
    }
}
