using System.Windows.Forms; 
using RaltaLia.GarmeTec.PrivoTia;
using System ;
/// <summary>
/// Namespace for the data acquisition library
/// </summary>
namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Class used to build the commands for the LVPhasor
    /// </summary>
    internal class LVPhasorController:LVEmsInstrumentController
    {      
        /// <summary>
        /// Phasor reference input
        /// </summary>
        private int phasorRef;

        /// <summary>
        /// State of each phasor input
        /// </summary>
        private LVEmsPhasor.OnOffEnumPhasor[] phasorInput = new LVEmsPhasor.OnOffEnumPhasor[8];

        /// <summary>
        /// Initializes a new instance of the LVPhasorController class.
        /// </summary>
        /// <param name="dr">LVAcqEmsDaiDataReceiver object</param>
        public LVPhasorController(LVAcqEmsDaiDataReceiver dr):base()
        {
            instrument = LVEmsGlobal.Instrument.Phasor;
            this.dataReceiver = dr;
            NbSamplePerInput = 1024;
        }

        /// <summary>
        /// Creates commands to setup the Start of acquisition
        /// </summary>
        public void SetStartPhasorAcq()
        {
            dataReceiver.SetPhasorController(this);

            lock (lockCmd)
            {
                // The reference request is queued only when the init table command was newly
                // added.
                if (SetInitTableForPhasorRef())
                {
                    AskPhasorRef();
                }
            }
        }

        /// <summary>
        /// Creates commands to setup the End of acquisition
        /// </summary>
        /// <param name="freq">Frequency to acquire</param>
        public void FinishPhasorAcq(float freq)
        {
            dataReceiver.SetPhasorController(this);

            // The total sample rate is freq × NbSamplePerInput / 2 × NbInput, which puts
            // NbSamplePerInput / 2 samples in each cycle. For example, 60 Hz × 1024 / 2 × 8 inputs
            // = 245760. The result is clamped to the range 10000 to 512000.
            float tempTotalSample = (float)(freq * NbSamplePerInput / 2d * NbInput);
            if (tempTotalSample < 10000)
            {
                tempTotalSample = 10000;
            }
            else if (tempTotalSample > 512000)
            {
                tempTotalSample = 512000;
            }

            // The time is the samples for all inputs divided by the rate. For example, 8 × 1024 /
            // 245760 ≈ 0.0333 s, which is two cycles at 60 Hz unless the clamp applied.
            SetTotalTime((float)(NbInput * NbSamplePerInput / tempTotalSample));

            lock (lockCmd)
            {
                LVEmsCommand command = BuildRelayTable(InputRangeELow(), InputRangeILow());
                dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.IfNotAdded);

                // The acquisition table is built only for an encoder or when there are both inputs
                // and samples to acquire.
                if (Encoder == true || (NbInput != 0 && NbSampleTotal != 0))
                {
                    command = BuildAcqTable();
                    // Data is requested only if the acquisition table was newly added. The request
                    // itself is always queued.
                    if (dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.IfNotAdded))
                    {
                        AskPhasorData();
                    }
                }
            }
        }

        /// <summary>
        /// Set the phasor input
        /// </summary>
        /// <param name="input">Input number</param>
        /// <param name="state">New state</param>
        public void SetPhasorInput(int input, LVEmsPhasor.OnOffEnumPhasor state)
        {
            // An input outside 0 to 7 throws before any state changes. After a valid change, the
            // whole input list is rebuilt from all eight states.
            this.phasorInput[input] = state;
            
            bool[] inputList = GetInputState();
            SetInputList(inputList);
        }

        /// <summary>
        /// Get the phasor input state
        /// </summary>
        /// <param name="input">Input number</param>
        /// <returns>Input state</returns>
        public LVEmsPhasor.OnOffEnumPhasor GetPhasorInput(int input)
        {
            return this.phasorInput[input];
        }

        /// <summary>
        /// Set the phasor reference input
        /// </summary>
        /// <param name="input">Input Number</param>
        public void SetPhasorRef(int input)
        {
            // The value is stored in acquisition numbering, so GetPhasorRef returns the converted
            // number, not the one passed in.
            phasorRef = LVEmsGlobal.FromOrgToAcq(input);
        }

        /// <summary>
        /// Get the phasor reference input
        /// </summary>
        /// <returns>Input Number</returns>
        public int GetPhasorRef()
        {
            return phasorRef;
        }

        /// <summary>
        /// Get the waweform, rms and phase for an input state
        /// </summary>
        /// <param name="data">Data set</param>
        /// <param name="phasorData">Phasor data</param>
        public void ConvertDataForPhasor(float[] data, float[] phasorData)
        {
            float[][] waveform = new float[8][];
            for (int i = 0; i < this.phasorInput.GetLength(0); i++)
            {
                waveform[i] = new float[NbSamplePerInput];
                // Any failure, such as data shorter than expected, leaves this input as a zero
                // waveform so the remaining inputs are still computed.
                try
                {
                    if (this.phasorInput[i] == LVEmsPhasor.OnOffEnumPhasor.On)
                    {
                        int inputId = i;
                        int inputIndex;
                        // Inputs 0 to 3 take the even slots of inputIndexTable and inputs 4 to 7
                        // the odd slots. This matches the interleaving in GetInputState.
                        if (inputId >= 0 && inputId < 4)
                        {
                            inputIndex = inputIndexTable[inputId * 2];
                        }
                        else if (inputId >= 4 && inputId < 8)
                        {
                            inputIndex = inputIndexTable[(inputId - 4) * 2 + 1];
                        }
                        else
                        {
                            // This branch is never reached while the loop bound stays at 8.
                            inputIndex = inputIndexTable[inputId];
                        }

                        for (int j = 0; j < NbSamplePerInput; j++)
                        {
                            // The data holds one sample of every active input per time step, so
                            // the samples of one input are NbInput apart.
                            waveform[i][j] = data[inputIndex + j * NbInput];
                        }
                    }
                    else
                    {
                        for (int j = 0; j < NbSamplePerInput; j++)
                        {
                            waveform[i][j] = 0;
                        }
                    }
                }
                catch
                {
                    for (int j = 0; j < NbSamplePerInput; j++)
                    {
                        waveform[i][j] = 0;
                    }
                }
                BrireTroCalcul calcul = new BrireTroCalcul(waveform[i]);

                // Each input fills three consecutive floats in phasorData: RMS, angle and
                // frequency. The caller must provide at least 24 entries.
                phasorData[i * 3] = (float)calcul.CalculRMS();

                // The FFT buffer is 1-based and interleaved, so index 0 is unused. The samples go
                // to odd indexes and zero imaginary parts to even indexes, giving 2 ×
                // NbSamplePerInput + 1 entries.
                float[] tempWaveForm = new float[2 * NbSamplePerInput + 1];
                int tempPos;
                for (tempPos = 0; tempPos < NbSamplePerInput; tempPos++)
                {
                    tempWaveForm[2 * tempPos + 1] = waveform[i][tempPos];
                    tempWaveForm[2 * tempPos + 2] = 0;
                }
                BrireTroCalcul.CalculFFT(ref tempWaveForm, (ulong)NbSamplePerInput, 1);

                // The value is read from a fixed index of the transformed array, negated, and
                // converted from radians to degrees.
                phasorData[i * 3 + 1] = (float)(-tempWaveForm[NbSamplePerInput + 2] * 180d / Math.PI);

                // A SampleFreq of zero makes dTimer infinite.
                float dTimer = 1 / SampleFreq;
                phasorData[i * 3 + 2] = (float)calcul.CalculFrequency(dTimer);
            }
        }

        /// <summary>
        /// Get the inputList from the inputState
        /// </summary>
        /// <returns>Input list</returns>
        private bool[] GetInputState()
        {
            bool[] inputList = new bool[16];

            for (int i = 0; i < 16; i++)
            {
                inputList[i] = false;
            }

            // Each pair of input list entries holds input n and input n + 4. Entries 8 to 15
            // always stay false.
            inputList[0] = (phasorInput[0] == LVEmsPhasor.OnOffEnumPhasor.On);
            inputList[1] = (phasorInput[4] == LVEmsPhasor.OnOffEnumPhasor.On);

            inputList[2] = (phasorInput[1] == LVEmsPhasor.OnOffEnumPhasor.On);
            inputList[3] = (phasorInput[5] == LVEmsPhasor.OnOffEnumPhasor.On);

            inputList[4] = (phasorInput[2] == LVEmsPhasor.OnOffEnumPhasor.On);
            inputList[5] = (phasorInput[6] == LVEmsPhasor.OnOffEnumPhasor.On);

            inputList[6] = (phasorInput[3] == LVEmsPhasor.OnOffEnumPhasor.On);
            inputList[7] = (phasorInput[7] == LVEmsPhasor.OnOffEnumPhasor.On);
            
            return inputList;
        }

        /// <summary>
        /// Creates commands to Start a phasor acquisition
        /// </summary>
        /// <returns>True if success</returns>
        private bool SetInitTableForPhasorRef()
        {
            byte[] mess = new byte[31];

            SetTimer(12800f, ref mess);
            mess[4] = 8;
            mess[5] = 0x01;
            // The reference input is taken as set by SetPhasorRef, so it must be set before the
            // start of acquisition.
            mess[6] = (byte)phasorRef;
            mess[23] = 0;

            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.SetInitTableForPhasorRef;
            cmd.command = mess;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        /// <summary>
        /// Creates commands to Ask the phasor reference
        /// </summary>
        /// <returns>True if success</returns>
        private bool AskPhasorRef()
        {
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.AskPhasorRef;
            cmd.command = new byte[1];
            cmd.command[0] = 1;
            // The reply to the reference request has a fixed length of 4096.
            cmd.length = 4096;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Creates commands to Ask AcqData
        /// </summary>
        /// <returns>True if success</returns>
        private bool AskPhasorData()
        {
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.AskPhasorData;
            cmd.command = new byte[1];
            cmd.command[0] = 1;
            // The expected reply length is twice NbSampleTotal.
            cmd.length = NbSampleTotal * 2;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }
    }
}
