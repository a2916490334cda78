// Stand-in for the DACI units that the 9063 SDK drives: the simulated bench. A test or the host
// example plugs units in, each with analog output 1 wired to one of its analog inputs (which gives
// the unit its id), and sets the signal on its inputs. The OPC server feature and the SDK rights
// of a unit are refused unless a test grants them.
using System;
using System.Collections.Generic;

namespace LV9063DLL
{
    public class DaciUnit
    {
        internal const int NbInputs = 16;
        internal const int NbPowerInputs = 8;
        internal const int NbAnalogOutputs = 2;
        internal const double AnalogFullScale = 10;

        /// <summary>
        /// Line frequency of the signals in Hz.
        /// </summary>
        public const double Frequency = 60;

        /// <summary>
        /// Peak full scale of the voltage inputs, indexed by InputRange (Hi, Lo), and of the current
        /// inputs. Samples beyond it are clipped, as by the converter.
        /// </summary>
        private static readonly double[] VoltageFullScale = { 800, 80 };
        private static readonly double[] CurrentFullScale = { 40, 4 };

        /// <summary>
        /// The units plugged in, in the order the SDK numbers them. Also the lock of every unit's
        /// state.
        /// </summary>
        internal static readonly List<DaciUnit> Bench = new List<DaciUnit>();

        private readonly int idInput;
        private readonly double[] rms = new double[NbInputs];
        private readonly double[] phase = new double[NbInputs];
        private long clock;

        // The tables last sent by an entry point.
        internal int NbInputsSent;
        internal int NbPackets;
        internal int SamplingFreq;
        internal LV9063EntryPoint.Input[] Inputs = new LV9063EntryPoint.Input[NbInputs];
        internal LV9063EntryPoint.InputRange[] Ranges = new LV9063EntryPoint.InputRange[NbPowerInputs];
        internal double[] AnalogOutputs = new double[NbAnalogOutputs];

        internal int OpenCount;

        /// <summary>
        /// The unit's OPC server feature and its "9069-90: SDK" rights: device checks, granted only
        /// by a test.
        /// </summary>
        internal bool OpcServerFeature;
        internal bool SdkRights;

        private DaciUnit(int idInput)
        {
            this.idInput = idInput;
        }

        /// <summary>
        /// Plugs in a unit whose analog output 1 is wired to analog input idInput + 1 (0 to 7), or
        /// to none when idInput is -1.
        /// </summary>
        public static DaciUnit Plug(int idInput)
        {
            lock (Bench)
            {
                DaciUnit unit = new DaciUnit(idInput);
                Bench.Add(unit);
                return unit;
            }
        }

        public void Unplug()
        {
            lock (Bench)
            {
                Bench.Remove(this);
            }
        }

        public static void UnplugAll()
        {
            lock (Bench)
            {
                Bench.Clear();
            }
        }

        /// <summary>
        /// True while an entry point has the unit open.
        /// </summary>
        public bool IsOpen
        {
            get { lock (Bench) { return OpenCount > 0; } }
        }

        /// <summary>
        /// Sets the sine on an input: its RMS value (V or A) and its phase in degrees.
        /// </summary>
        public void SetSignal(LV9063EntryPoint.Input input, double rmsValue, double phaseDegrees)
        {
            lock (Bench)
            {
                rms[(int)input] = rmsValue;
                phase[(int)input] = phaseDegrees * Math.PI / 180;
            }
        }

        /// <summary>
        /// The value of an input at time t (s), clipped to the input's full scale. Analog input
        /// idInput + 1 also carries analog output 1.
        /// </summary>
        private double Sample(LV9063EntryPoint.Input input, double t)
        {
            int i = (int)input;
            double x = rms[i] * Math.Sqrt(2) * Math.Sin(2 * Math.PI * Frequency * t + phase[i]);
            double fullScale;
            if (input <= LV9063EntryPoint.Input.Voltage4)
                fullScale = VoltageFullScale[(int)Ranges[i]];
            else if (input <= LV9063EntryPoint.Input.Current4)
                fullScale = CurrentFullScale[(int)Ranges[i]];
            else
            {
                if (i - NbPowerInputs == idInput)
                    x += AnalogOutputs[0];
                fullScale = AnalogFullScale;
            }
            return Math.Max(-fullScale, Math.Min(fullScale, x));
        }

        /// <summary>
        /// Takes the next NbPackets * 32 samples of each input of the acquisition table into data,
        /// interleaved.
        /// </summary>
        internal void Acquire(float[] data)
        {
            int samples = NbPackets * 32;
            for (int s = 0; s < samples; s++)
            {
                double t = (double)(clock + s) / SamplingFreq;
                for (int k = 0; k < NbInputsSent; k++)
                    data[s * NbInputsSent + k] = (float)Sample(Inputs[k], t);
            }
            clock += samples;
        }
    }
}
