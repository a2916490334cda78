/*
 * Runs a fixed-length acquisition for a series compensation instrument, with 2048 samples per
 * input spread over NbCycles cycles of BaseFreq. SetSCInputs records the input numbers used by
 * each of 18 meters, recomputes the 16 enabled-input flags and passes them to SetInputList.
 * SetStartSCAcq derives the sample frequency and, under lockCmd, queues the relay and acquisition
 * tables before requesting the data. ConvertData then unpacks the interleaved samples into 16
 * blocks scaled by PL_FACT, with zeros for disabled inputs.
 */
using System.Text;
using RaltaLia.GarmeTec.PrivoTia.VirtualInstruments;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Utilities;
using RaltaLia.GarmeTec.Acq;
using System.Collections;


namespace RaltaLia.GarmeTec.Acq
{
    public  class LVSeriesCompensationController : LVEmsInstrumentController
    {
        /// <summary>
        /// Every copied sample is multiplied by this factor in ConvertData.
        /// </summary>
        private const float PL_FACT = (3536.0f);
        // meteringMeter[i] holds the inputs on which meter "i" is connected.
        private ArrayList[] meteringMeter;
        /// <summary>
        /// This array is replaced on each SetSCInputs call, and the InputEnabled property hands out
        /// the array itself.
        /// </summary>
        private bool[] inputEnabled = new bool[16];
        private float baseFreq = 60;
        /// <summary>
        /// With the default 60 and 2048 samples per input, the sample frequency is 60*2048/16 =
        /// 7680.
        /// </summary>
        private int nbCycles = 16;

        public LVSeriesCompensationController(LVAcqEmsDaiDataReceiver dr)
        {
            this.instrument = LVEmsGlobal.Instrument.INST_SERIES_COMPENSATION;
            dataReceiver = dr;
            this.NbSamplePerInput = 2048;
            // All 18 lists start empty so that GetInputState can iterate them before any meter is
            // assigned.
            meteringMeter = new ArrayList[18];
            for (int i = 0; i < 18; i++)
                meteringMeter[i] = new ArrayList();
        }

        /// <summary>
        /// A false value does nothing. Unlike the scope, this does not check WaitingAcqData and
        /// does not apply a rate limit.
        /// </summary>
        public void SetStartSCAcq(bool value)
        {
            if (value)
            {
                dataReceiver.SetSeriesCompensationController(this);
                lock (LVEmsInstrumentController.lockCmd)
                {

                        this.SampleFreq = baseFreq * this.NbSamplePerInput / this.nbCycles;

                        LVEmsCommand r_Cmd = this.BuildRelayTable(this.InputRangeELow(), this.InputRangeILow());
                        dataReceiver.AddCommand9063(r_Cmd, LVEmsGlobal.PoolAdding.NOTEMPTY);

                        if (this.Encoder || ((NbInput != 0) && (NbSampleTotal != 0)))
                        {
                            LVEmsCommand cmd = BuildAcqTable(); ;
                            if (dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.NOTEMPTY))
                            {
                                // Data is only requested when the acquisition table was accepted;
                                // the relay table result is ignored.
                                AskSeriesCompensationData();
                            }
                        }
                    
                }
            }
        }

        /// <summary>
        /// meter must be 0 to 17. The list is stored as given and must hold boxed ints, or
        /// GetInputState's cast will throw.
        /// </summary>
        public void SetSCInputs(int meter, ArrayList input)
        {
            this.meteringMeter[meter] = input;
            this.inputEnabled = GetInputState();
            this.SetInputList(this.inputEnabled);
        }
        public bool[] InputEnabled
        {
            get { return this.inputEnabled; }
        }
        public float BaseFreq
        {
            get { return this.baseFreq; }
            set { this.baseFreq = value; }
        }
        public int NbCycles
        {
            get { return this.nbCycles; }
            set { this.nbCycles = value; }
        }
        /// <summary>
        /// There is no header slot, so block i starts at i*NbSamplePerInput and scData needs
        /// 16*2048 entries by default. Any exception zeroes only that block.
        /// </summary>
        public void ConvertData(float[] data, float[] scData)
        {
            int index = 0;
            for (int i = 0; i < 16; i++)
            {
                try
                {
                    if (this.inputEnabled[i])
                    {
                        index = this.inputIndexTable[i];
                        for (int j = 0; j < this.NbSamplePerInput; j++)
                            scData[(i * this.NbSamplePerInput) + j] =
                                data[index + j * this.NbInput] * LVSeriesCompensationController.PL_FACT;
                    }
                    else
                    {
                        for (int j = 0; j < this.NbSamplePerInput; j++)
                            scData[(i * this.NbSamplePerInput) + j] = 0.0f;
                    }
                }
                catch
                {
                    for (int j = 0; j < this.NbSamplePerInput; j++)
                        scData[(i * this.NbSamplePerInput) + j] = 0.0f;
                }
            }
        }

        private bool AskSeriesCompensationData()
        {
            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.ASKTABLECONTROLLER;
            cmd.command = new byte[1];
            cmd.command[0] = 0x01;
            // The expected length is twice NbSampleTotal.
            cmd.length = NbSampleTotal * 2;
            cmd.module = LVEmsGlobal.Module.ELECTRICAL;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.EMPTY);
        }

        /// <summary>
        /// Inputs 0–3 set even slots and 4–7 set odd slots, so input 5 sets slot 3. Slots 8 to 15
        /// are never set here, and other values are ignored.
        /// </summary>
        private bool[] GetInputState() 
        {
            bool[] res = new bool[16];
            for (int i = 0; i < 16; i++)
            {
                res[i] = false;
            }
            for (int j = 0; j < 18; j++)
            {
                for (int k = 0; k < meteringMeter[j].Count; k++)
                {
                    if ((int)meteringMeter[j][k] >= 0 && 
                        (int)meteringMeter[j][k] <= 3)
                    {
                        res[(int)meteringMeter[j][k] * 2] = true;
                    }
                    else if ((int)meteringMeter[j][k] >= 4 && 
                        (int)meteringMeter[j][k] <= 7)
                    {
                        res[((int)meteringMeter[j][k] - 4) * 2 + 1] = true;
                    }
                }
            }
            
            return res;
        }


    }
}
