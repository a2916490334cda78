/*
 * Converts raw 9063 readings on a 0..4095 count scale into real values, and picks the range each
 * input is scaled with. Sixteen slots share the per-input arrays: indices 0-3 are voltmeter
 * inputs, 4-7 ammeter inputs and 8-15 analog inputs. InitInputRanges sets default limits.
 * Convert9063Data scales samples and records the lowest and highest count per slot. TestInputRange
 * then uses those records, and the driver set through Acq9063, to flag clipping and switch ranges.
 * ResetInputMinMax clears the records, so ranges are judged only on samples read since the last
 * reset.
 */
#region using

using System;

using RaltaLia.GarmeTec.PrivoTia;

#endregion

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Controls the 9063 module.
    /// </summary>
    internal class LV9063Controller
    {
        #region private member fields

        /// <summary>
        /// Used only by TestInputRange to fetch raw and real limits; while it is null,
        /// TestInputRange leaves every range and clipping flag unchanged.
        /// </summary>
        private GarmeTecPtsServer acq9063 = null;

        private LVEmsGlobal.ACNetwork acNetwork;
        private LVEmsGlobal.FormFactor formFactor;

        private const int INPUT_STEP = 20;
        private const int INPUT_MIN = 0;
        private const int INPUT_MAX = 4095;
        /// <summary>
        /// ResetInputMinMax seeds the lowest-value record with this and the highest-value record
        /// with its negation, so the first sample read replaces both.
        /// </summary>
        private const int INPUT_RESET = int.MaxValue;

        /// <summary>
        /// Input range.
        /// </summary>
        public LVEmsGlobal.InputRangeE[] inputRangeE = new LVEmsGlobal.InputRangeE[4];

        /// <summary>
        /// Input range.
        /// </summary>
        public LVEmsGlobal.InputRangeI[] inputRangeI = new LVEmsGlobal.InputRangeI[4];

        /// <summary>
        /// Real value maximum of the range of the input voltmeter/ammeter
        /// </summary>
        public float[] inputRangeMax = new float[4 + 4 + 8];

        /// <summary>
        /// Real value minimum of the range of the input voltmeter/ammeter
        /// </summary>
        public float[] inputRangeMin = new float[4 + 4 + 8];

        /// <summary>
        /// Max value of the input from 9063.
        /// </summary>
        public int[] inputMax = new int[4 + 4 + 8];

        /// <summary>
        /// Min value of the input from 9063.
        /// </summary>
        public int[] inputMin = new int[4 + 4 + 8];

        /// <summary>
        /// Highest value read on each input from 9063.
        /// </summary>
        public int[] inputMaxValue = new int[4 + 4 + 8];

        /// <summary>
        /// Lowest value read on each input from 9063.
        /// </summary>
        public int[] inputMinValue = new int[4 + 4 + 8];

        /// <summary>
        /// Clipping flag of each input.
        /// </summary>
        public bool[] clipping = new bool[4 + 4 + 8];
        #endregion private member fields

        #region Constructor

        /// <summary>
        /// The constructor.
        /// </summary>
        public LV9063Controller()
        {
            // This runs before FormFactor can be set, so the ammeter defaults use the enum's
            // default value; setting FormFactor later does not rerun this method.
            InitInputRanges();
        }

        #endregion Constructor

        #region Public methods and properties

        #region Acq

        /// <summary>
        /// The Acq object ti communicate with TCPServer
        /// </summary>
        public GarmeTecPtsServer Acq9063
        {
            get
            {
                return this.acq9063;
            }
            set
            {
                this.acq9063 = value;
            }
        }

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

        /// <summary>
        /// Initializes the input ranges for all inputs.
        /// </summary>
        public void InitInputRanges()
        {
            // Clears the min/max records first, so readings taken under the previous limits are
            // not judged by the next TestInputRange.
            ResetInputMinMax();
            for (int i = 0; i < 4; i++)
            {
                inputRangeE[i] = LVEmsGlobal.InputRangeE.Auto;
                inputRangeMax[i] = 800;
                inputRangeMin[i] = -800;
                inputMax[i] = INPUT_MAX;
                inputMin[i] = INPUT_MIN;
            }

            for (int i = 0; i < 4; i++)
            {
                // Both form factors give ammeter slots 4-7 a real span of -40 to 40; only the
                // stored range enum differs (HighA4 or High).
                if (formFactor == LVEmsGlobal.FormFactor.A4)
                {
                    inputRangeI[i] = LVEmsGlobal.InputRangeI.HighA4;
                    inputRangeMax[4 + i] = (float)(5 * 8);
                    inputRangeMin[4 + i] = (float)(-5 * 8);
                }
                else
                {
                    inputRangeI[i] = LVEmsGlobal.InputRangeI.High;
                    inputRangeMax[4 + i] = 40;
                    inputRangeMin[4 + i] = -40;
                }
                inputMax[4 + i] = INPUT_MAX;
                inputMin[4 + i] = INPUT_MIN;
            }

            // Analog slots 8-15 start at -10 to 10 over the full count scale until TestInputRange
            // loads the driver's limits.
            for (int i = 0; i < 8; i++)
            {
                inputRangeMax[8 + i] = (float)10;
                inputRangeMin[8 + i] = (float)-10;
                inputMax[8 + i] = INPUT_MAX;
                inputMin[8 + i] = INPUT_MIN;
            }
        }

        #endregion Acq



        /// <summary>
        /// Converts the Acq data read from the card.
        /// </summary>
        /// <param name="nbInput"></param>
        /// <param name="inputs"></param>
        /// <param name="nbPoints"></param>
        /// <param name="data"></param>
        /// <param name="realData"></param>
        public void Convert9063Data(int nbInput, int[] inputs, int nbPoints, byte[] data, float[] realData)
        {
            int i, j, value;
            int tmpInput;
            float spanInput, minInput, spanRange, minRange;

            // Samples are interleaved by point: sample j of input i sits at i + j * nbInput, as
            // two bytes low then high. So data needs at least 2 * nbInput * nbPoints bytes and
            // realData nbInput * nbPoints floats.
            for (i = 0; i < nbInput; i++)
            {
                // Limits are looked up at the slot FromAcqToOrg returns for inputs[i], while the
                // output stays at position i in acquisition order.
                tmpInput = LVEmsGlobal.FromAcqToOrg(inputs[i]);

                spanInput = (float)(inputMax[tmpInput] - inputMin[tmpInput]);
                minInput = (float)inputMin[tmpInput];
                spanRange = inputRangeMax[tmpInput] - inputRangeMin[tmpInput];
                minRange = inputRangeMin[tmpInput];

                for (j = 0; j < nbPoints; j++)
                {
                    // The count is inverted against INPUT_MAX: bytes 0x00 then 0x08 give 2048, so
                    // value becomes 4095 - 2048 = 2047.
                    value = INPUT_MAX - (data[(i + j * nbInput) * 2] + (data[(i + j * nbInput) * 2 + 1] * 256));

                    if (value > inputMaxValue[tmpInput])
                        inputMaxValue[tmpInput] = value;
                    if (value < inputMinValue[tmpInput])
                        inputMinValue[tmpInput] = value;

                    // Linear map from count to real range: with limits 0..4095 and -800..800,
                    // value 2047 gives 2047 / 4095 * 1600 - 800, about -0.2. A zero raw span makes
                    // this a float division by zero, yielding infinity or NaN rather than an
                    // exception.
                    realData[i + j * nbInput] = (float)((((float)value - minInput) / spanInput) * spanRange + minRange);
                }
            }
        }

        /// <summary>
        /// Resets the lowest and highest values read and the clipping flags.
        /// </summary>
        public void ResetInputMinMax()
        {
            //Initializes the value of inputMinValue
            for (int i = 0; i < inputMinValue.Length; i++)
            {
                // TestInputRange tests inputMinValue against int.MaxValue to tell an input that
                // has not been read since this reset.
                inputMinValue[i] = INPUT_RESET;
                inputMaxValue[i] = -INPUT_RESET;
                clipping[i] = false;
            }
        }

        /// <summary>
        /// Updates the clipping flags and adjusts the input ranges.
        /// </summary>
        public void TestInputRange()
        {
            if (acq9063 != null)
            {
                for (int i = 0; i < inputMaxValue.Length; i++)
                {
                    // Clipping is flagged at 4094 or above and at 0 or below; an unread input
                    // keeps its seeds (int.MaxValue low, -int.MaxValue high) and is never flagged.
                    // Flags only turn on here; only ResetInputMinMax clears them.
                    if (inputMaxValue[i] >= (INPUT_MAX - 1) || inputMinValue[i] <= INPUT_MIN)
                        clipping[i] = true;
                }

                for (int i = 0; i < 4; i++)
                {
                    //Auto Range.
                    if (inputRangeE[i] == LVEmsGlobal.InputRangeE.Auto)
                    {
                        int max = 2231;
                        int min = 1862;

                        // Unread inputs keep inputMinValue at int.MaxValue and skip both
                        // auto-range tests, keeping their current limits.
                        if (inputMaxValue[i] != int.MaxValue && inputMinValue[i] != int.MaxValue)
                        {
                            // Reaching either end of the count scale switches to the high range,
                            // with raw limits taken from the driver for that input.
                            if (inputMaxValue[i] >= INPUT_MAX || inputMinValue[i] <= INPUT_MIN)
                            {
                                //Range is too low increase range
                                inputMax[i] = acq9063.GetInputHighMax(i);
                                inputMin[i] = acq9063.GetInputHighMin(i);
                                inputRangeMax[i] = 800;
                                inputRangeMin[i] = -800;
                            }
                        }

                        // Readings held within 1863..2230 switch to the low range; for example a
                        // low of 1900 and a high of 2200 selects -80..80. This test and the one
                        // above cannot both match, and readings between the two windows keep the
                        // current range.
                        if (inputMaxValue[i] != int.MaxValue &&
                            inputMinValue[i] != int.MaxValue &&
                            inputMaxValue[i] < max &&
                            inputMinValue[i] > min)
                        {
                            //Range is too high decrease range
                            inputMax[i] = acq9063.GetInputLowMax(i);
                            inputMin[i] = acq9063.GetInputLowMin(i);
                            inputRangeMax[i] = 80;
                            inputRangeMin[i] = -80;
                        }
                    }
                    else if (inputRangeE[i] == LVEmsGlobal.InputRangeE.Low)
                    {
                        inputMax[i] = acq9063.GetInputLowMax(i);
                        inputMin[i] = acq9063.GetInputLowMin(i);
                        inputRangeMax[i] = 80;
                        inputRangeMin[i] = -80;
                    }
                    else if (inputRangeE[i] == LVEmsGlobal.InputRangeE.High)
                    {
                        inputMax[i] = acq9063.GetInputHighMax(i);
                        inputMin[i] = acq9063.GetInputHighMin(i);
                        inputRangeMax[i] = 800;
                        inputRangeMin[i] = -800;
                    }
                }

                for (int i = 0; i < 4; i++)
                {
                    if (inputRangeI[i] == LVEmsGlobal.InputRangeI.Low)
                    {
                        inputMax[4 + i] = acq9063.GetInputLowMax(4 + i);
                        inputMin[4 + i] = acq9063.GetInputLowMin(4 + i);
                        // The low ammeter span is 500 / 1000 * 8, that is -4 to 4; every other
                        // setting gets -40 to 40 in both form-factor branches.
                        inputRangeMax[4 + i] = (float)(500.0 / 1000.0 * 8);
                        inputRangeMin[4 + i] = (float)(-500.0 / 1000.0 * 8);
                    }
                    else
                    {
                        inputMax[4 + i] = acq9063.GetInputHighMax(4 + i);
                        inputMin[4 + i] = acq9063.GetInputHighMin(4 + i);
                        if (formFactor == LVEmsGlobal.FormFactor.A4)
                        {
                            inputRangeMax[4 + i] = (float)(5 * 8);
                            inputRangeMin[4 + i] = (float)(-5 * 8);
                        }
                        else
                        {
                            inputRangeMax[4 + i] = (float)(5 * 8);
                            inputRangeMin[4 + i] = (float)(-5 * 8);
                        }
                    }
                }

                for (int i = 0; i < 8; i++)
                {
                    // Analog inputs take both raw and real limits from the driver on every call,
                    // whatever their earlier values.
                    inputMax[8 + i] = acq9063.GetInputAIMax(i);
                    inputMin[8 + i] = acq9063.GetInputAIMin(i);
                    inputRangeMax[8 + i] = acq9063.GetInputAIMaxRange(i);
                    inputRangeMin[8 + i] = acq9063.GetInputAIMinRange(i);
                }
            }
        }

        /// <summary>
        /// Transformes the level in integer value using the input range
        /// </summary>
        /// <param name="level">The value to convert.</param>
        /// <param name="input">The 9063 input range to use.</param>
        /// <returns>An integer value corresponding to the input value.</returns>
        public float GetConvertedValue(float level, int input)
        {
            // Inverse of the mapping in Convert9063Data: with default limits, level 0 on input 0
            // gives 0 + 800 * 4095 / 1600 = 2047.5. The result is on the inverted count scale, and
            // input is a slot index 0-15 into the shared arrays.
            return inputMin[input] + (level - inputRangeMin[input]) * (inputMax[input] - inputMin[input]) / (inputRangeMax[input] - inputRangeMin[input]);
        }

        #region InputRange
        /// <summary>
        /// Get input voltmeter range from the real input range.
        /// </summary>
        /// <param name="index"></param>
        public LVEmsGlobal.InputRangeE GetInputRangeE(int index)
        {
            // Only an exact real maximum of 800 reads as High; any other value, including 80,
            // returns Low, and Auto is never returned.
            if (inputRangeMax[index] == 800)
                return LVEmsGlobal.InputRangeE.High;
            else
                return LVEmsGlobal.InputRangeE.Low;

        }
        /// <summary>
        /// Get input ammeter range from the real input range.
        /// </summary>
        /// <param name="index"></param>
        public LVEmsGlobal.InputRangeI GetInputRangeI(int index)
        {
            // index is 0-3 and is offset by 4 into the ammeter slots. A maximum of 40 reads as
            // HighA4 or High depending on FormFactor at call time; anything else reads as Low.
            if (formFactor == LVEmsGlobal.FormFactor.A4)
            {
                if (inputRangeMax[4 + index] == (float)(5 * 8))
                    return LVEmsGlobal.InputRangeI.HighA4;
                else
                    return LVEmsGlobal.InputRangeI.Low;
            }
            else
            {
                if (inputRangeMax[4 + index] == (float)40)
                    return LVEmsGlobal.InputRangeI.High;
                else
                    return LVEmsGlobal.InputRangeI.Low;
            }
        }

        #endregion InputRange

        #endregion Public methods and properties
    }
}
