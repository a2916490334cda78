/*
 * Holds the scaling for the 9063's 16 inputs: 0-3 use InputRangeE, 4-7 use InputRangeI, and 8-15
 * are the AI inputs. Each input has a raw count span (inputMin..inputMax) and a physical span
 * (inputRangeMin..inputRangeMax). Convert9063Data maps raw samples linearly onto the physical span
 * and records the lowest and highest raw value seen per input. TestInputRange uses those extremes
 * to set clipping flags and, in autorange, to choose the range, then reloads the raw bounds from
 * acq9063. GetConvertedValue maps a physical level back to counts. The extremes keep building up
 * until ResetInputMinMax clears them.
 */
using System;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// The LV9063 class implements specific 9063 call functions.
    /// </summary>
    public class LV9063Controller
    {        
        /// <summary>
        /// While this is null, TestInputRange changes nothing, so the ranges set by InitInputRanges
        /// stay in force.
        /// </summary>
        private GarmeTecPtsServer acq9063;
        private LVEmsGlobal.ACNetwork acNetwork;
        private LVEmsGlobal.FormFactor formFactor;

        /// <summary>
        /// 
        /// </summary>
        public LVEmsGlobal.InputRangeE[] inputRangeE = new LVEmsGlobal.InputRangeE[4];
        /// <summary>
        /// 
        /// </summary>
        public LVEmsGlobal.InputRangeI[] inputRangeI = new LVEmsGlobal.InputRangeI[4];
        
        /// <summary>
        /// 
        /// </summary>
        public float[] inputRangeMax = new float[16];
        /// <summary>
        /// 
        /// </summary>
        public float[] inputRangeMin = new float[16];
        /// <summary>
        /// 
        /// </summary>
        public int[] inputMax = new int[16];
        /// <summary>
        /// 
        /// </summary>
        public int[] inputMin = new int[16];

        /// <summary>
        /// 
        /// </summary>
        public int[] inputMaxValue = new int[16];    
        /// <summary>
        /// 
        /// </summary>
        public int[] inputMinValue = new int[16];    
        /// <summary>
        /// 
        /// </summary>
        public bool[] clipping = new bool[16];

        private const int INPUT_STEP = 20;
        private const int INPUT_MIN = 0;
        /// <summary>
        /// The top of the raw count scale and the default inputMax of every input; Convert9063Data
        /// also subtracts each sample from it.
        /// </summary>
        private const int INPUT_MAX = 4095;
        /// <summary>
        /// Sentinel for the extremes: minimums start at int.MaxValue and maximums at its negative,
        /// so the first sample replaces both.
        /// </summary>
        private const int INPUT_RESET = 0x7FFFFFFF;


        /// <summary>
        /// Constructor to build LV 9063 object. 
        /// This must be called only once when the application loads.
        /// </summary>
        public LV9063Controller()
        {
            // formFactor still holds its default value here, so the Modul branch runs only if that
            // default is Modul; call InitInputRanges again after setting FormFactor.
            InitInputRanges();
        }

        /// <summary>
        /// Acquisition server of the 9063.
        /// </summary>
        public GarmeTecPtsServer Acq9063
        {
            get { return acq9063; }
            set { acq9063 = value; }
        }

        /// <summary>
        /// Set the AC Network
        /// </summary>
        public LVEmsGlobal.ACNetwork ACNetwork
        {
            get { return acNetwork; }
            set { acNetwork = value; }
        }

        /// <summary>
        /// Set the form factor
        /// </summary>
        public LVEmsGlobal.FormFactor FormFactor
        {
            get { return formFactor; }
            set { formFactor = value; }
        }

        /// <summary>
        ///  Initializes the input range parameters to hard codes values.
        /// </summary>
        public void InitInputRanges()
        {
            float thermocoupleMax = 800, thermocoupleMin = -800;

            // Clears the recorded extremes and the clipping flags before the spans are rebuilt.
            ResetInputMinMax();

            // Inputs 0-3 start in autorange with a ±800 physical span over raw 0..4095.
            for (int i = 0; i < 4; i++)
            {
                inputRangeE[i] = LVEmsGlobal.InputRangeE.AUTORANGE;
                inputRangeMax[i] = thermocoupleMax;
                inputRangeMin[i] = thermocoupleMin;
                inputMax[i] = INPUT_MAX;
                inputMin[i] = INPUT_MIN;
            }

            for (int i = 0; i < 4; i++)
            {
                // Both branches give ±40; only the gain value stored in inputRangeI differs.
                if (this.formFactor == LVEmsGlobal.FormFactor.Modul)
                {
                    inputRangeI[i] = LVEmsGlobal.InputRangeI.GAIN_40;
                    inputRangeMax[4 + i] = 40;
                    inputRangeMin[4 + i] = -40;
                }
                else
                {
                    inputRangeI[i] = LVEmsGlobal.InputRangeI.GAIN_20;
                    inputRangeMax[4 + i] = 40;
                    inputRangeMin[4 + i] = -40;
                }
                inputMax[4 + i] = INPUT_MAX;
                inputMin[4 + i] = INPUT_MIN;
            }

            // The AI inputs (8-15) default to ±10 until TestInputRange loads their spans from the
            // server.
            for (int i = 0; i < 8; i++)
            {
                inputRangeMax[8 + i] = 10;
                inputRangeMin[8 + i] = -10;
                inputMax[8 + i] = INPUT_MAX;
                inputMin[8 + i] = INPUT_MIN;
            }
        }
     


        /// <summary>
        /// Convert the 9063 data
        /// </summary>
        /// <param name="nbInput"></param> 
        /// <param name="inputs"></param>
        /// <param name="nbPoints"></param>
        /// <param name="data"></param>
        /// <param name="realData"></param>
        public void Convert9063Data(int nbInput, int[] inputs, int nbPoints, byte[] data, float[] realData)
        {
            int index;
            int valueInt;
            float valueFloat;

            for (int indexInput = 0; indexInput < nbInput; indexInput++)
            {
                // Converts the acquisition input number into the index used by every per-input
                // array in this class.
                index = LVEmsGlobal.FromAcqToOrg(inputs[indexInput]);

                // These four span values depend only on the input, so they are computed once,
                // outside the point loop.
                float rangeMaxMinDiffer = this.inputMax[index] - this.inputMin[index];
                float minRangeMin = this.inputMin[index];
                float rangeMaxMinRangeMinDiffer = this.inputRangeMax[index] - this.inputRangeMin[index];
                float minRangeRangeMin = this.inputRangeMin[index];

                for (int indexPts = 0; indexPts < nbPoints; indexPts++)
                {
                    // Samples are interleaved by point, two bytes each with the low byte first:
                    // input slot k of point p starts at byte (k + p*nbInput)*2. For example, bytes
                    // 16 and 2 give 16 + 2*256 = 528, and 4095 - 528 = 3567.
                    valueInt = INPUT_MAX - (data[(indexInput + indexPts * nbInput) * 2] + data[(indexInput + indexPts * nbInput) * 2 + 1] * 256);	                                     
                    
                    //Store the maximum range
                    if (valueInt > this.inputMaxValue[index])
                    {
                        this.inputMaxValue[index] = valueInt;
                    }

                    //Store the minimum range
                    if (valueInt < this.inputMinValue[index])
                    {
                        this.inputMinValue[index] = valueInt;
                    }

                    // For input 0 with its defaults, 3567 / 4095 * 1600 - 800 ≈ 593.7. The
                    // extremes above are recorded before this scaling, so they are in raw counts.
                    valueFloat = (float)((valueInt - minRangeMin) / rangeMaxMinDiffer * rangeMaxMinRangeMinDiffer + minRangeRangeMin);
                    // The output keeps the input's interleaved layout, with one float per sample.
                    realData[indexInput + (indexPts * nbInput)] = valueFloat;
                }
            }
        }

        /// <summary>
        /// Reset the input range values to the min obtainable
        /// </summary>
        public void ResetInputMinMax()
        {
            for (int i = 0; i < 16; i++)
            {
                inputMinValue[i] = INPUT_RESET;
                inputMaxValue[i] = -INPUT_RESET;
                clipping[i] = false;
            }
        }


        /// <summary>
        /// Test the input range
        /// </summary>
        public void TestInputRange()
        {
            if (acq9063 != null)
            {
                int low, high;
                             
                for (int index = 0; index < 16; index++)
                {
                    // A maximum of 4094 or more, or a minimum of 0, sets the flag. The flag stays
                    // set until ResetInputMinMax.
                    if ((this.inputMaxValue[index] >= (INPUT_MAX - 1)) || (this.inputMinValue[index] <= INPUT_MIN))
                    {
                        clipping[index] = true;
                    }
                }

                for (int index = 0; index < 4; index++)
                {
                    // A fixed range reads its raw bounds from the server and takes a fixed
                    // physical span: ±800 for high, ±80 for low.
                    if (inputRangeE[index] == LVEmsGlobal.InputRangeE.HIGH_RANGE)
                    {
                        inputMax[index] = acq9063.GetInputHighMax(index);
                        inputMin[index] = acq9063.GetInputHighMin(index);
                        inputRangeMax[index] = 800;
                        inputRangeMin[index] = -800;
                    }
                    else if (inputRangeE[index] == LVEmsGlobal.InputRangeE.LOW_RANGE)
                    {
                        inputMax[index] = acq9063.GetInputLowMax(index);
                        inputMin[index] = acq9063.GetInputLowMin(index);
                        inputRangeMax[index] = 80;
                        inputRangeMin[index] = -80;
                    }
                    else if (inputRangeE[index] == LVEmsGlobal.InputRangeE.AUTORANGE)
                    {
                        // In autorange, extremes kept strictly inside 1862..2231 switch to the low
                        // range, and a sample at 0 or 4095 switches to the high range. Anything
                        // else keeps the current range.
                        high = 2231;
                        low = 1862;
                        
                        // While no sample has been recorded, inputMinValue still equals
                        // INPUT_RESET, and this test stops the minimum sentinel from passing the
                        // low-range check below.
                        if (this.inputMaxValue[index] != INPUT_RESET && this.inputMinValue[index] != INPUT_RESET)
                        {
                            //clipping?
                            if (((this.inputMaxValue[index] >= INPUT_MAX) || (this.inputMinValue[index] <= INPUT_MIN)))
                            {
                                inputMax[index] = acq9063.GetInputHighMax(index);
                                inputMin[index] = acq9063.GetInputHighMin(index);
                                inputRangeMax[index] = 800;
                                inputRangeMin[index] = -800;
                            }
                        }

                        // For example, extremes of 1900..2200 give raw bounds from
                        // GetInputLowMax/GetInputLowMin and a ±80 span. This case cannot hold
                        // together with the clipping case above, because that one needs 4095 or 0.
                        if ((this.inputMaxValue[index] != INPUT_RESET && this.inputMinValue[index] != INPUT_RESET) &&
                                (this.inputMaxValue[index] < high && this.inputMinValue[index] > low))
                        {
                            inputMax[index] = acq9063.GetInputLowMax(index);
                            inputMin[index] = acq9063.GetInputLowMin(index);
                            inputRangeMax[index] = 80;
                            inputRangeMin[index] = -80;
                        }
                    }
                }

                for (int index = 0; index < 4; index++)
                {
                    // GAIN_2 maps to the low bounds and ±4. Every other gain uses the high bounds
                    // and ±40, and both form-factor branches set the same span.
                    if (inputRangeI[index] == LVEmsGlobal.InputRangeI.GAIN_2)
                    {
                        inputMax[4 + index] = acq9063.GetInputLowMax(4 + index);
                        inputMin[4 + index] = acq9063.GetInputLowMin(4 + index);
                        inputRangeMax[4 + index] = 4;
                        inputRangeMin[4 + index] = -4;
                    }
                    else
                    {
                        inputMax[4 + index] = acq9063.GetInputHighMax(4 + index);
                        inputMin[4 + index] = acq9063.GetInputHighMin(4 + index);
                        if (this.formFactor == LVEmsGlobal.FormFactor.Modul)
                        {
                            inputRangeMax[4 + index] = 40;
                            inputRangeMin[4 + index] = -40;
                        }
                        else
                        {
                            inputRangeMax[4 + index] = 40;
                            inputRangeMin[4 + index] = -40;
                        }
                    }
                }

                for (int index = 0; index < 8; index++)
                {                    
                    // The AI inputs take both raw and physical bounds from the server. The server
                    // uses indexes 0-7, while the arrays use 8-15.
                    inputMax[8 + index] = acq9063.GetInputAIMax(index);
                    inputMin[8 + index] = acq9063.GetInputAIMin(index);
                    inputRangeMax[8 + index] = acq9063.GetInputAIMaxRange(index);
                    inputRangeMin[8 + index] = acq9063.GetInputAIMinRange(index);
                }
            }
        }

        /// <summary>
        /// Returns the input voltage converted to int as it should appear on the acquisition software
        /// </summary>
        /// <param name="level"></param>
        /// <param name="input"></param>
        /// <returns></returns>
        public float GetConvertedValue(float level, int input)
        {
            float value;

            // Inverse of the linear map in Convert9063Data, without the subtraction from 4095.
            // With input 0's defaults, level 0 gives 0 + 800 * 4095 / 1600 = 2047.5.
            value = inputMin[input] + (level - inputRangeMin[input]) * (inputMax[input] - inputMin[input]) / (inputRangeMax[input] - inputRangeMin[input]);

            return value;
        }

        /// <summary>
        /// Get the input range of 9063
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public LVEmsGlobal.InputRangeE GetInputRangeE(int index)
        {
            // Returns the range in force, judged only by an upper bound of exactly 800, so
            // AUTORANGE is never returned. Any other span, such as ±80, reports LOW_RANGE.
            if (inputRangeMax[index] == 800)
            {
                return LVEmsGlobal.InputRangeE.HIGH_RANGE;
            }
            else
            {
                return LVEmsGlobal.InputRangeE.LOW_RANGE;
            }
        }

        /// <summary>
        /// Get the current input range of 9063
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public LVEmsGlobal.InputRangeI GetInputRangeI(int index)
        {
            // Only an upper bound of 40 counts as the high gain. The form factor decides only
            // whether that is reported as GAIN_40 or GAIN_20.
            if (this.formFactor == LVEmsGlobal.FormFactor.Modul)
            {
                if (inputRangeMax[index + 4] == 40)
                {
                    return LVEmsGlobal.InputRangeI.GAIN_40;
                }
                else
                {
                    return LVEmsGlobal.InputRangeI.GAIN_2;
                }
            }
            else
            {
                if (inputRangeMax[index + 4] == 40)
                {
                    return LVEmsGlobal.InputRangeI.GAIN_20;
                }
                else
                {
                    return LVEmsGlobal.InputRangeI.GAIN_2;
                }
            }
        }
    }
}
