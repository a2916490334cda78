/*
 * Holds the state of two analog outputs and two digital outputs and packs it into Module9063
 * commands queued on an LVAcqEmsDaiDataReceiver. The Set methods only check and store values in
 * two-element arrays, returning false for an index other than 0 or 1, and send nothing. A caller
 * must then run UpdateAnalogOutputs or UpdateDigitalOutputs, which build byte tables from the
 * stored state and queue them with IfNotAdded. UpdateRange and UpdateEncoderPPR queue the tables
 * returned by BuildRelayTable and BuildEncoderPPRTable in the same way.
 */
using System;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.Acq
{
    class LVOutputController : LVEmsInstrumentController
    {
        /// <summary>
        /// The setters hold frequency to 0..100 and amplitude to -10..10.
        /// </summary>
        const int ANALOG_OUTPUT_AMPLITUDE_LIMIT = 10;
        const int ANALOG_OUTPUT_FREQUENCY_LIMIT = 100;

        /// <summary>
        /// Each array has one entry per output, index 0 or 1, and the setters reject any other
        /// index.
        /// </summary>
        private LVEmsAnalogOutput.FunctionType[] analogOutputFunction = new LVEmsAnalogOutput.FunctionType[2];
        private int[] analogOutputValue = new int[2];
        private bool[] digitalOutputValue = new bool[2];
        private LVEmsAnalogOutput.Waveform[] analogOutputWaveform = new LVEmsAnalogOutput.Waveform[2];
        private float[] analogOutputFrequency = new float[2];
        private float[] analogOutputAmplitude = new float[2];
        private StartStopStatus[] analogOutputStartStop = new StartStopStatus[2];

        public LVOutputController(LVAcqEmsDaiDataReceiver dr)
        {
            instrument = LVEmsGlobal.Instrument.AnalogOutput;
            dataReceiver = dr;

            // Both outputs start as command-button driven sine waves at 60 with zero amplitude,
            // stopped. analogOutputValue and digitalOutputValue keep their default zeros and
            // false.
            analogOutputFunction[0] = LVEmsAnalogOutput.FunctionType.CommandButton;
            analogOutputFunction[1] = LVEmsAnalogOutput.FunctionType.CommandButton;

            analogOutputWaveform[0] = LVEmsAnalogOutput.Waveform.Sine;
            analogOutputWaveform[1] = LVEmsAnalogOutput.Waveform.Sine;
            analogOutputFrequency[0] = 60;
            analogOutputFrequency[1] = 60;
            analogOutputAmplitude[0] = 0;
            analogOutputAmplitude[1] = 0;

            analogOutputStartStop[0] = StartStopStatus.Stopped;
            analogOutputStartStop[1] = StartStopStatus.Stopped;
        }

        public LVOutputController()
        {
            instrument = LVEmsGlobal.Instrument.AnalogOutput;
            // The Build methods never touch dataReceiver, so a controller made here can still
            // build tables. The Update methods need a receiver.
            dataReceiver = null;

            analogOutputFunction[0] = LVEmsAnalogOutput.FunctionType.CommandButton;
            analogOutputFunction[1] = LVEmsAnalogOutput.FunctionType.CommandButton;

            analogOutputWaveform[0] = LVEmsAnalogOutput.Waveform.Sine;
            analogOutputWaveform[1] = LVEmsAnalogOutput.Waveform.Sine;
            analogOutputFrequency[0] = 60;
            analogOutputFrequency[1] = 60;
            analogOutputAmplitude[0] = 0;
            analogOutputAmplitude[1] = 0;

            analogOutputStartStop[0] = StartStopStatus.Stopped;
            analogOutputStartStop[1] = StartStopStatus.Stopped;
        }
        /// <summary>
        /// Set command value of analog output
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetAnalogOutputValue(int index, int value)
        {
            // The value is stored without a range check and is only sent through
            // BuildAnalogOutputTable.
            if(index < 0 || index >= analogOutputValue.Length)
                return false;

            analogOutputValue[index] = value;
            return true;
        }
        /// <summary>
        /// Set function of analog output
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetAnalogOutputFunction(int index, LVEmsAnalogOutput.FunctionType value)
        {
            if(index < 0 || index >= analogOutputFunction.Length)
                return false;

            // The enum check accepts 0 up to the member count minus one, which matches the enum
            // only if its values run from 0 without gaps.
            if(value < 0 || (int)value >= Enum.GetValues(typeof(LVEmsAnalogOutput.FunctionType)).Length)
                return false;

            analogOutputFunction[index] = value;
            return true;
        }

        /// <summary>
        /// Set waveform of analog output
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetAnalogOutputWaveform(int index, LVEmsAnalogOutput.Waveform value)
        {
            if(index < 0 || index >= analogOutputWaveform.Length)
                return false;
            
            // The waveform is stored without the enum range check that the function and start/stop
            // setters apply.
            analogOutputWaveform[index] = value;
            return true;
        }
        /// <summary>
        /// Set frequency of analog output
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetAnalogOuputFrequency(int index, float value)
        {
            if(index < 0 || index >= analogOutputFrequency.Length)
                return false;

            // Out-of-range frequencies are clamped rather than rejected: 150 becomes 100, -5
            // becomes 0, and the call still returns true.
            if (value > ANALOG_OUTPUT_FREQUENCY_LIMIT)
            {
                analogOutputFrequency[index] = ANALOG_OUTPUT_FREQUENCY_LIMIT;
            }
            else if (value < 0)
            {
                analogOutputFrequency[index] = 0;
            }
            else
            {
                analogOutputFrequency[index] = value;
            }
            
            return true;
        }
        /// <summary>
        /// Set amplitude of analog output
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetAnalogOuputAmplitude(int index, float value)
        {
            if(index < 0 || index >= analogOutputAmplitude.Length)
                return false;

            // Amplitude is clamped the same way to ±10: 12 becomes 10 and -12 becomes -10.
            if(value > ANALOG_OUTPUT_AMPLITUDE_LIMIT)
            {
                analogOutputAmplitude[index] = ANALOG_OUTPUT_AMPLITUDE_LIMIT;
            }
            else if(value < -ANALOG_OUTPUT_AMPLITUDE_LIMIT)
            {
                analogOutputAmplitude[index] = -ANALOG_OUTPUT_AMPLITUDE_LIMIT;
            }
            else
            {
                analogOutputAmplitude[index] = value;
            }
            
            return true;
        }

        /// <summary>
        /// Set start/stop value of analog output
        /// </summary>
        /// <param name="index"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        public bool SetAnalogOutputStartStop(int index, StartStopStatus value)
        {
            if(index < 0 || index >= analogOutputStartStop.Length)
                return false;

            // Same contiguous-enum check as SetAnalogOutputFunction.
            if(value < 0 || (int)value >= Enum.GetValues(typeof(StartStopStatus)).Length)
                return false;

            analogOutputStartStop[index] = value;
            return true;
        }

        public bool SetDigitalOutputValue(int index, bool value)
        {
            if(index < 0 || index >= digitalOutputValue.Length)
                return false;
            
            digitalOutputValue[index] = value;
            return true;
        }

        /// <summary>
        /// Update input range
        /// </summary>
        public void UpdateRange()
        {
            LVEmsCommand cmd = BuildRelayTable(InputRangeELow(), InputRangeILow());
            dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        /// <summary>
        /// Update encoder PPR
        /// </summary>
        public void UpdateEncoderPPR(LVEmsGlobal.EncoderEnum value)
        {
            LVEmsCommand cmd = BuildEncoderPPRTable(value);
            dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        /// <summary>
        /// Update analog output
        /// </summary>
        public void UpdateAnalogOutputs()
        {
            // The table is built from the state stored at call time, so setter changes reach the
            // module only once this runs.
            LVEmsCommand cmd = BuildAnalogOutputTable();
            dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        /// <summary>
        /// update digital output
        /// </summary>
        public void UpdateDigitalOutputs()
        {
            // Each digital output goes as its own command, output 0 first.
            LVEmsCommand cmd = BuildDigitalOutputTable(0);
            dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);

            cmd = BuildDigitalOutputTable(1);
            dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        /// <summary>
        /// Build the the analog output table in pool 
        /// </summary>
        /// <returns></returns>
        public LVEmsCommand BuildAnalogOutputTable()
        {
            byte[] data = new byte[11];
            byte tempByte = 0;

            // Bytes 0-1 carry output 0's value as the high byte plus 16, then the low byte, so 291
            // (0x0123) gives 17 and 35. Output 1 adds 80 instead. The added marker stays apart
            // from the value only while the value fits in 12 bits (0 to 4095).
            data[0] = (byte)(analogOutputValue[0] >> 8);
            data[0] = (byte)(data[0] + 16);
            data[1] = (byte)(analogOutputValue[0] & 255);

            data[2] = (byte)(analogOutputValue[1] >> 8);
            data[2] = (byte)(data[2] + 80);
            data[3] = (byte)(analogOutputValue[1] & 255);

            // Byte 4 sets bit 0 when output 0 is command-button driven and bit 1 for output 1.
            data[4] = 0;

            if (analogOutputFunction[0] == LVEmsAnalogOutput.FunctionType.CommandButton)
                data[4] |= 1;

            if (analogOutputFunction[1] == LVEmsAnalogOutput.FunctionType.CommandButton)
                data[4] |= 2;

            // The frequency is truncated to a whole byte, so 59.9 gives 59.
            data[5] = (byte)(analogOutputFrequency[0]);

            // Amplitude × 10 (5 gives 50) goes through ConvertFloatInTwoBytes, but only the second
            // byte is kept. The first lands in tempByte and is discarded.
            Utils.ConvertFloatInTwoBytes((analogOutputAmplitude[0]) * 10, ref tempByte, ref data[6]);

            // Byte 7 is 4 when started plus the waveform's enum value, so a started output whose
            // waveform has enum value 1 gives 5.
            data[7] = (byte)((analogOutputStartStop[0] == StartStopStatus.Started) ? 4 : 0);
            data[7] = (byte)(data[7] + (int)analogOutputWaveform[0]);

            data[8] = (byte)(analogOutputFrequency[1]);

            Utils.ConvertFloatInTwoBytes((analogOutputAmplitude[1]) * 10, ref tempByte, ref data[9]);

            // Index 10 is the last byte, output 1's start and waveform byte. It is written through
            // ANALOG_OUTPUT_AMPLITUDE_LIMIT, whose value is 10.
            data[ANALOG_OUTPUT_AMPLITUDE_LIMIT] = (byte)((analogOutputStartStop[1] == StartStopStatus.Started) ? 4 : 0);
            data[ANALOG_OUTPUT_AMPLITUDE_LIMIT] = (byte)(data[ANALOG_OUTPUT_AMPLITUDE_LIMIT] + (int)analogOutputWaveform[1]);

            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.SetOutputTable;
            cmd.command = data;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return cmd;
        }

        public LVEmsCommand BuildDigitalOutputTable(int index)
        {
            byte[] data = new byte[3];

            // Only byte 0 is set: 6 or 7 for output 0 on or off. Any index other than 0 selects
            // output 1 with 8 or 9. Bytes 1 and 2 stay 0.
            if(index == 0)
            {
                data[0] = digitalOutputValue[0] == true ?
                    (byte)6 : (byte)7;
            }
            else
            {
                data[0] = digitalOutputValue[1] == true ? 
                    (byte)8 : (byte)9;
            }

            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.DigitalOutput;
            cmd.command = data;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return cmd;
        }

        public bool DigitalOutputOpened
        {
            get;
            set;
        }
    }
}
