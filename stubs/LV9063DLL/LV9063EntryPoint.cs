// Stand-in for the 9063 SDK's entry point (namespace LV9063DLL), written from what
// OpcUtil.ElectricPwrSubstation.LV9063 and NSPlugin.AppPlugin call. It drives the simulated DACI
// units of DaciUnit.cs: the Set calls fill a table that reaches the unit only when the table is
// sent, AcquireData samples the unit's signals, and GetRMSValue and GetPQSThreePhaseValue compute
// from the samples they are given. A unit without the OPC server feature or the SDK rights is
// refused at InitDevice.
using System;

namespace LV9063DLL
{
    public class LV9063EntryPoint
    {
        public enum ErrorCode
        {
            Everything_is_OK = 0,
            NoError = Everything_is_OK,
            Cannot_nitialize_Communication,
            DACI_Does_Not_Support_OPCServer,
            TCPIP_NOT_CONCEDED,
            TCPIP_REC
        }

        public enum Input
        {
            Voltage1, Voltage2, Voltage3, Voltage4,
            Current1, Current2, Current3, Current4,
            AnalogInput1, AnalogInput2, AnalogInput3, AnalogInput4,
            AnalogInput5, AnalogInput6, AnalogInput7, AnalogInput8
        }

        public enum InputRange { Hi, Lo }

        public enum PQS { Active }

        public enum FunctionType { DC }

        public enum Waveform { Harmonic }

        /// <summary>
        /// The opened unit; null before InitDevice succeeds and after CloseDevice.
        /// </summary>
        private DaciUnit unit;

        // The tables as set, sent to the unit by SendAcqTable, SendRelayTable and
        // SendAnalogOutputsTable.
        private int nbInputs;
        private int nbPackets;
        private int samplingFreq;
        private Input[] inputs = new Input[DaciUnit.NbInputs];
        private InputRange[] ranges = new InputRange[DaciUnit.NbPowerInputs];
        private int[] outputValues = new int[DaciUnit.NbAnalogOutputs];
        private bool[] outputsStarted = new bool[DaciUnit.NbAnalogOutputs];

        /// <summary>
        /// The number of units plugged in; InitDevice takes 0 to this number minus 1.
        /// </summary>
        public static int GetNbDevicesConnected()
        {
            lock (DaciUnit.Bench)
            {
                return DaciUnit.Bench.Count;
            }
        }

        public ErrorCode InitDevice(int index)
        {
            lock (DaciUnit.Bench)
            {
                if (index < 0 || index >= DaciUnit.Bench.Count)
                    return ErrorCode.Cannot_nitialize_Communication;
                DaciUnit found = DaciUnit.Bench[index];
                if (!found.OpcServerFeature)
                    return ErrorCode.DACI_Does_Not_Support_OPCServer;
                if (!found.SdkRights)
                    return ErrorCode.TCPIP_NOT_CONCEDED;
                unit = found;
                unit.OpenCount++;
                return ErrorCode.Everything_is_OK;
            }
        }

        public void CloseDevice()
        {
            lock (DaciUnit.Bench)
            {
                if (unit != null)
                {
                    unit.OpenCount--;
                    unit = null;
                }
            }
        }

        public void SetNbInputs(int count)
        {
            nbInputs = count;
        }

        public void SetNbPackets(int count)
        {
            nbPackets = count;
        }

        /// <summary>
        /// Puts input in the given slot of the acquisition table; AcquireData interleaves the slots.
        /// </summary>
        public void SetInput(int slot, Input input)
        {
            inputs[slot] = input;
        }

        public void SetInputRangeE(Input input, InputRange range)
        {
            ranges[(int)input] = range;
        }

        public void SetInputRangeI(Input input, InputRange range)
        {
            ranges[(int)input] = range;
        }

        public void SendRelayTable()
        {
            lock (DaciUnit.Bench)
            {
                if (unit != null)
                    ranges.CopyTo(unit.Ranges, 0);
            }
        }

        public void SetSamplingFreq(int frequency)
        {
            samplingFreq = frequency;
        }

        public void SendAcqTable()
        {
            lock (DaciUnit.Bench)
            {
                if (unit != null)
                {
                    unit.NbInputsSent = nbInputs;
                    unit.NbPackets = nbPackets;
                    unit.SamplingFreq = samplingFreq;
                    inputs.CopyTo(unit.Inputs, 0);
                }
            }
        }

        /// <summary>
        /// Fills data with NbPackets * 32 samples of each input of the table, interleaved: sample s
        /// of slot k is data[s * NbInputs + k]. A unit that is closed or unplugged does not answer.
        /// </summary>
        public ErrorCode AcquireData(float[] data, bool waitForData)
        {
            lock (DaciUnit.Bench)
            {
                if (unit == null || !DaciUnit.Bench.Contains(unit))
                    return ErrorCode.TCPIP_REC;
                unit.Acquire(data);
                return ErrorCode.Everything_is_OK;
            }
        }

        public double GetRMSValue(float[] samples)
        {
            double sum = 0;
            foreach (float x in samples)
                sum += x * x;
            return Math.Sqrt(sum / samples.Length);
        }

        /// <summary>
        /// The mean of the products of the voltage and current samples: the active power of the
        /// channel (PQS has only Active).
        /// </summary>
        public double GetPQSThreePhaseValue(PQS pqs, float[] voltage, float[] current)
        {
            double sum = 0;
            for (int i = 0; i < voltage.Length; i++)
                sum += voltage[i] * current[i];
            return sum / voltage.Length;
        }

        // The output shape calls below only matter to AC functions; with the DC function (the only
        // one here) the output level is the value alone.
        public void SetAnalogOutputAmplitude(int output, float amplitude)
        {
        }

        public void SetAnalogOutputFrequency(int output, float frequency)
        {
        }

        public void SetAnalogOutputFunction(int output, FunctionType function)
        {
        }

        public void SetAnalogOutputWaveform(int output, Waveform waveform)
        {
        }

        /// <summary>
        /// The 12-bit output code: 4095 is the full scale of 10 V.
        /// </summary>
        public void SetAnalogOutputValue(int output, int value)
        {
            outputValues[output] = value;
        }

        /// <summary>
        /// 1 starts the output, 0 stops it.
        /// </summary>
        public void SetAnalogOutputStartStop(int output, int startStop)
        {
            outputsStarted[output] = startStop == 1;
        }

        public void SendAnalogOutputsTable()
        {
            lock (DaciUnit.Bench)
            {
                if (unit != null)
                {
                    for (int i = 0; i < DaciUnit.NbAnalogOutputs; i++)
                        unit.AnalogOutputs[i] = outputsStarted[i] ? outputValues[i] * DaciUnit.AnalogFullScale / 4095 : 0;
                }
            }
        }
    }
}
