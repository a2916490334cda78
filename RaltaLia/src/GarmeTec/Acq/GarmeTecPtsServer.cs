/*
 * Base for acquisition servers. Its virtual Connect, ReadAcq, WriteAcq, GetModuleSerialNumber and
 * Dispose do nothing and report failure (-1 or false) where they return a value, so a subclass
 * overrides what its hardware supports. It also holds per-channel calibration limits that a
 * subclass may fill during Connect, range settings that callers set, and bounds-checked getters
 * that return 0 for a bad index instead of throwing.
 */
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
    internal class GarmeTecPtsServer
    {
        /// <summary>
        /// Limits for eight digital input channels, which stay 0 unless a subclass fills them.
        /// </summary>
        protected int[] inputHighMax = new int[8];
        protected int[] inputHighMin = new int[8];
        protected int[] inputLowMax = new int[8];
        protected int[] inputLowMin = new int[8];
        protected int[] inputAIMax = new int[8];
        protected int[] inputAIMin = new int[8];
        /// <summary>
        /// Two analog output channels, so valid indexes are 0 and 1.
        /// </summary>
        protected int[] outputAOMax = new int[2];
        protected int[] outputAOMin = new int[2];
        /// <summary>
        /// Set by callers through SetAIInputRange, not loaded from the device.
        /// </summary>
        protected float[] inputAIMinRange = new float[8];
        protected float[] inputAIMaxRange = new float[8];
        /// <summary>
        /// Four entries each, written through SetInputRangeI and SetInputRangeE, with no getter in
        /// this class.
        /// </summary>
        protected LVEmsGlobal.InputRangeI[] inputRangeI = new LVEmsGlobal.InputRangeI[4];
        protected LVEmsGlobal.InputRangeE[] inputRangeE = new LVEmsGlobal.InputRangeE[4];
        private LVEmsGlobal.ACNetwork acNetwork;
        private LVEmsGlobal.FormFactor formFactor;
        /// <summary>
        /// -1 signals that this base type cannot connect.
        /// </summary>
        public virtual int Connect(LVEmsGlobal.Module moduleType, int moduleIndex)
        {
            return -1;
        }

        public virtual bool ReadAcq(int length, byte[] data, byte endPoint)
        {
            return false;
        }

        public virtual bool ReadAcq(byte[] data)
        {
            return false;
        }

        public virtual bool WriteAcq(LVEmsCommand cmd)
        {
            return false;
        }
        
        public virtual void GetModuleSerialNumber(ref string sn)
        {
        }

        public virtual void Dispose()
        {
        }

        /// <summary>
        /// Like the other getters below, returns 0 for an index outside the array, so a 0 can mean
        /// either an unfilled limit or a bad index.
        /// </summary>
        public int GetInputHighMax(int index)
        {
            if (index < 0 || index >= inputHighMax.Length)
            {
                return 0;
            }
            return inputHighMax[index];
        }

        public int GetInputHighMin(int index)
        {
            if (index < 0 || index >= inputHighMin.Length)
            {
                return 0;
            }
            return inputHighMin[index];
        }

        public int GetInputLowMax(int index)
        {
            if (index < 0 || index >= inputLowMax.Length)
            {
                return 0;
            }
            return inputLowMax[index];
        }

        public int GetInputLowMin(int index)
        {
            if (index < 0 || index >= inputLowMin.Length)
            {
                return 0;
            }
            return inputLowMin[index];
        }

        public int GetInputAIMax(int index)
        {
            if (index < 0 || index >= inputAIMax.Length)
            {
                return 0;
            }
            return inputAIMax[index];
        }

        public int GetInputAIMin(int index)
        {
            if (index < 0 || index >= inputAIMin.Length)
            {
                return 0;
            }
            return inputAIMin[index];
        }

        public int GetOutputAOMax(int index)
        {
            if (index < 0 || index >= outputAOMax.Length)
            {
                return 0;
            }
            return outputAOMax[index];
        }

        public int GetOutputAOMin(int index)
        {
            if (index < 0 || index >= outputAOMin.Length)
            {
                return 0;
            }
            return outputAOMin[index];
        }

        public float GetInputAIMinRange(int index)
        {
            if (index >= 0 && index < inputAIMinRange.Length)
            {
                return inputAIMinRange[index];
            }
            return 0f;
        }

        public float GetInputAIMaxRange(int index)
        {
            if (index >= 0 && index < inputAIMaxRange.Length)
            {
                return inputAIMaxRange[index];
            }
            return 0f;
        }

        /// <summary>
        /// Sets both bounds together, and an out-of-range index changes nothing.
        /// </summary>
        public void SetAIInputRange(int index, float rangeMin, float rangeMax)
        {
            if (index >= 0 && index < inputAIMinRange.Length)
            {
                inputAIMinRange[index] = rangeMin;
                inputAIMaxRange[index] = rangeMax;
            }
        }

        public void SetInputRangeI(int index, LVEmsGlobal.InputRangeI range)
        {
            if (index >= 0 && index < inputRangeI.Length)
            {
                inputRangeI[index] = range;
            }
        }

        /// <summary>
        /// An index outside 0..3 is ignored.
        /// </summary>
        public void SetInputRangeE(int index, LVEmsGlobal.InputRangeE range)
        {
            if (index >= 0 && index < inputRangeI.Length)
            {
                inputRangeE[index] = range;
            }
        }
        
        /// <summary>
        /// Stored and returned without checks.
        /// </summary>
        public LVEmsGlobal.ACNetwork ACNetwork
        {
            get
            {
                return acNetwork;
            }
            set
            {
                acNetwork = value;
            }
        }

        public LVEmsGlobal.FormFactor FormFactor
        {
            get
            {
                return formFactor;
            }
            set
            {
                formFactor = value;
            }
        }
    }
}
