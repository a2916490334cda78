/*
 * Base type for the acquisition server. Its virtual Connect, ReadAcq, WriteAcq,
 * GetModuleSerialNumber and Dispose report failure (-1 or false) or do nothing, so a derived class
 * must override them to reach hardware. It holds per-channel calibration limits, which a derived
 * Connect fills, plus analog scaling ranges and input range settings that callers write. Every
 * getter returns 0 for an out-of-range index and every setter ignores one, so no accessor throws
 * on a bad index.
 */
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
    public class GarmeTecPtsServer
    {
        #region Members
        /// <summary>
        /// Calibration limits for eight digital inputs, each with a low and a high min/max pair;
        /// only derived classes write them.
        /// </summary>
        protected int[] inputHighMax = new int[8];
        protected int[] inputHighMin = new int[8];
        protected int[] inputLowMax = new int[8];
        protected int[] inputLowMin = new int[8];
        /// <summary>
        /// One min/max pair per analog input and per analog output, as read from the calibration
        /// table by a derived Connect.
        /// </summary>
        protected int[] inputAIMax = new int[8];
        protected int[] inputAIMin = new int[8];
        protected int[] outputAOMax = new int[2];
        protected int[] outputAOMin = new int[2];
        /// <summary>
        /// Scaling range per analog input, set through SetAIInputRange and kept separate from the
        /// calibrated limits above.
        /// </summary>
        protected float[] inputAIMinRange = new float[8];
        protected float[] inputAIMaxRange = new float[8];
        /// <summary>
        /// Four slots each, written by SetInputRangeI and SetInputRangeE.
        /// </summary>
        protected LVEmsGlobal.InputRangeI[] inputRangeI = new LVEmsGlobal.InputRangeI[4];
        protected LVEmsGlobal.InputRangeE[] inputRangeE = new LVEmsGlobal.InputRangeE[4];


        private LVEmsGlobal.ACNetwork acNetwork;
        private LVEmsGlobal.FormFactor formFactor;
        #endregion

        #region Overloaded Methods
        /// <summary>
        /// Returns -1 so that a server without an override reports a failed connect.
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

        #endregion

        #region Member Accessors
        /// <summary>
        /// Reads the GlobalInputHighMax array
        /// </summary>
        public int GetInputHighMax(int index)
        {
            // An out-of-range index returns 0, which callers cannot tell apart from a stored 0.
            if (index < 0 || index >= inputHighMax.Length)
                return 0;
            return inputHighMax[index];
        }

        /// <summary>
        /// Reads the GlobalInputHighMin array
        /// </summary>
        public int GetInputHighMin(int index)
        {
            if (index < 0 || index >= inputHighMin.Length)
                return 0;
            return inputHighMin[index];
        }
        /// <summary>
        /// Reads the GlobalInputLowMax array
        /// </summary>
        public int GetInputLowMax(int index)
        {
            if (index < 0 || index >= inputLowMax.Length)
                return 0;
            return inputLowMax[index];
        }
        /// <summary>
        /// Reads the GlobalInputLowMin array
        /// </summary>
        public int GetInputLowMin(int index)
        {
            if (index < 0 || index >= inputLowMin.Length)
                return 0;
            return inputLowMin[index];
        }
        /// <summary>
        /// Reads the GlobalInputAIMax array
        /// </summary>
        public int GetInputAIMax(int index)
        {
            if (index < 0 || index >= inputAIMax.Length)
                return 0;
            return inputAIMax[index];
        }
        /// <summary>
        /// Reads the GlobalInputAIMin array
        /// </summary>
        public int GetInputAIMin(int index)
        {
            if (index < 0 || index >= inputAIMin.Length)
                return 0;
            return inputAIMin[index];
        }
        /// <summary>
        /// Reads the GlobalOutputAOMax array
        /// </summary>
        public int GetOutputAOMax(int index)
        {
            if (index < 0 || index >= outputAOMax.Length)
                return 0;
            return outputAOMax[index];
        }
        /// <summary>
        /// Reads the GlobalOutputAOMin array
        /// </summary>
        public int GetOutputAOMin(int index)
        {
            if (index < 0 || index >= outputAOMin.Length)
                return 0;
            return outputAOMin[index];
        }
        /// <summary>
        /// Reads the GlobalInputAIMinRange array
        /// </summary>
        public float GetInputAIMinRange(int index)
        {
            // Same bounds rule as the integer getters, with the test written the other way round.
            if (index >= 0 && index < inputAIMinRange.Length)
            {
                return inputAIMinRange[index];
            }
            return 0;
        }
        /// <summary>
        /// Reads the GlobalInputAIMaxRange array
        /// </summary>
        public float GetInputAIMaxRange(int index)
        {
            if (index >= 0 && index < inputAIMaxRange.Length)
            {
                return inputAIMaxRange[index];
            }
            return 0;
        }

        /// <summary>
        /// Writes the GlobalInputAIMinRange and GlobalInputAIMaxRange arrays
        /// </summary>
        public void SetAIInputRange(int index, float rangeMin, float rangeMax)
        {
            // Both range arrays have eight entries, so one bound check covers both; an invalid
            // index is ignored and nothing is stored.
            if (index >= 0 && index < inputAIMinRange.Length)
            {
                inputAIMinRange[index] = rangeMin;
                inputAIMaxRange[index] = rangeMax;
            }
        }

        /// <summary>
        /// Writes the GlobalInputRangeI array
        /// </summary>
        public void SetInputRangeI(int index, LVEmsGlobal.InputRangeI range)
        {
            if (index >= 0 && index < inputRangeI.Length)
            {
                inputRangeI[index] = range;
            }
        }

        /// <summary>
        /// Writes the GlobalInputRangeE array
        /// </summary>
        public void SetInputRangeE(int index, LVEmsGlobal.InputRangeE range)
        {
            if (index >= 0 && index < inputRangeI.Length)
            {
                inputRangeE[index] = range;
            }
        }

        /// <summary>
        /// Plain stored values; the code here only stores and returns them.
        /// </summary>
        public LVEmsGlobal.ACNetwork ACNetwork
        {
            get { return acNetwork; }
            set { acNetwork = value; }
        }

        public LVEmsGlobal.FormFactor FormFactor
        {
            get { return formFactor; }
            set { formFactor = value; }
        }
        #endregion
    }
}
