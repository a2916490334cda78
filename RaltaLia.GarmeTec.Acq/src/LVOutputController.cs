/*
 * Holds the state of two analog and two digital outputs and turns it into byte commands for module
 * M9063. The setters only check the index, clamp or range-check the value and store it. Nothing
 * reaches the device until an Update method builds the matching table and queues it at the end of
 * the receiver's pool. The parameterless constructor leaves the receiver null, so with it only the
 * Build methods can run; the Update methods would throw NullReferenceException.
 */
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Settings;
using System;

namespace RaltaLia.GarmeTec.Acq;

public class LVOutputController : LVEmsInstrumentController
{
    /// <summary>
    /// Each per-output array has two entries, index 0 and 1; the setters reject any other index by
    /// returning false.
    /// </summary>
    private LVEmsAnalogOutput.FunctionType[] analogOutputFunction = new LVEmsAnalogOutput.FunctionType[2];

    /// <summary>
    /// Raw value per analog output, sent by BuildAnalogOutputTable as 16 bits with a channel tag
    /// added to the high byte.
    /// </summary>
    private int[] analogOutputValue = new int[2];

    private bool[] digitalOutputValue = new bool[2];

    private LVEmsAnalogOutput.Waveform[] analogOutputWaveform = new LVEmsAnalogOutput.Waveform[2];

    private float[] analogOutputFrequency = new float[2];

    private float[] analogOutputAmplitude = new float[2];

    private StartStopStatus[] analogOutputStartStop = new StartStopStatus[2];

    private const int ANALOG_OUTPUT_AMPLITUDE_LIMIT = 10;

    private const int ANALOG_OUTPUT_FREQUENCY_LIMIT = 100;

    /// <summary>
    /// Defaults are DC polarity, sine waveform, 60 Hz, zero amplitude and stopped; the value arrays
    /// start at zero.
    /// </summary>
    public LVOutputController(LVAcqEmsDaiDataReceiver dr)
    {
        instrument = LVEmsGlobal.Instrument.LVInstruAnalogOutput;
        dataReceiver = dr;
        analogOutputFunction[0] = LVEmsAnalogOutput.FunctionType.POLARITY_DC;
        analogOutputFunction[1] = LVEmsAnalogOutput.FunctionType.POLARITY_DC;
        analogOutputWaveform[0] = LVEmsAnalogOutput.Waveform.WAVEFORM_SINEWAVE;
        analogOutputWaveform[1] = LVEmsAnalogOutput.Waveform.WAVEFORM_SINEWAVE;
        analogOutputFrequency[0] = 60f;
        analogOutputFrequency[1] = 60f;
        analogOutputAmplitude[0] = 0f;
        analogOutputAmplitude[1] = 0f;
        analogOutputStartStop[0] = StartStopStatus.STOP;
        analogOutputStartStop[1] = StartStopStatus.STOP;
    }

    public LVOutputController()
    {
        instrument = LVEmsGlobal.Instrument.LVInstruAnalogOutput;
        dataReceiver = null;
        analogOutputFunction[0] = LVEmsAnalogOutput.FunctionType.POLARITY_DC;
        analogOutputFunction[1] = LVEmsAnalogOutput.FunctionType.POLARITY_DC;
        analogOutputWaveform[0] = LVEmsAnalogOutput.Waveform.WAVEFORM_SINEWAVE;
        analogOutputWaveform[1] = LVEmsAnalogOutput.Waveform.WAVEFORM_SINEWAVE;
        analogOutputFrequency[0] = 60f;
        analogOutputFrequency[1] = 60f;
        analogOutputAmplitude[0] = 0f;
        analogOutputAmplitude[1] = 0f;
        analogOutputStartStop[0] = StartStopStatus.STOP;
        analogOutputStartStop[1] = StartStopStatus.STOP;
    }

    public bool SetAnalogOutputValue(int index, int value)
    {
        if (index < 0 || index >= analogOutputValue.Length)
        {
            return false;
        }
        analogOutputValue[index] = value;
        return true;
    }

    /// <summary>
    /// Rejects values below POLARITY_DC or at or above the number of enum members, so the enum is
    /// treated as numbered 0, 1, 2 and so on.
    /// </summary>
    public bool SetAnalogOutputFunction(int index, LVEmsAnalogOutput.FunctionType value)
    {
        if (index < 0 || index >= analogOutputFunction.Length)
        {
            return false;
        }
        if (value < LVEmsAnalogOutput.FunctionType.POLARITY_DC || value >= (LVEmsAnalogOutput.FunctionType)Enum.GetValues(typeof(LVEmsAnalogOutput.FunctionType)).Length)
        {
            return false;
        }
        analogOutputFunction[index] = value;
        return true;
    }

    public bool SetAnalogOutputWaveform(int index, LVEmsAnalogOutput.Waveform value)
    {
        if (index < 0 || index >= analogOutputWaveform.Length)
        {
            return false;
        }
        analogOutputWaveform[index] = value;
        return true;
    }

    /// <summary>
    /// Out-of-range frequencies are clamped to 0..100 rather than rejected, e.g. 150 is stored as
    /// 100; only a bad index returns false.
    /// </summary>
    public bool SetAnalogOuputFrequency(int index, float value)
    {
        if (index < 0 || index >= analogOutputFrequency.Length)
        {
            return false;
        }
        if (value > 100f)
        {
            analogOutputFrequency[index] = 100f;
        }
        else if (value < 0f)
        {
            analogOutputFrequency[index] = 0f;
        }
        else
        {
            analogOutputFrequency[index] = value;
        }
        return true;
    }

    /// <summary>
    /// Amplitude is clamped to -10..10, e.g. -12.5 becomes -10.
    /// </summary>
    public bool SetAnalogOuputAmplitude(int index, float value)
    {
        if (index < 0 || index >= analogOutputAmplitude.Length)
        {
            return false;
        }
        if (value > 10f)
        {
            analogOutputAmplitude[index] = 10f;
        }
        else if (value < -10f)
        {
            analogOutputAmplitude[index] = -10f;
        }
        else
        {
            analogOutputAmplitude[index] = value;
        }
        return true;
    }

    public bool SetAnalogOutputStartStop(int index, StartStopStatus value)
    {
        if (index < 0 || index >= analogOutputStartStop.Length)
        {
            return false;
        }
        // Same member-count range check as SetAnalogOutputFunction, counted from STOP.
        if (value < StartStopStatus.STOP || value >= (StartStopStatus)Enum.GetValues(typeof(StartStopStatus)).Length)
        {
            return false;
        }
        analogOutputStartStop[index] = value;
        return true;
    }

    public bool SetDigitalOutputValue(int index, bool value)
    {
        if (index < 0 || index >= digitalOutputValue.Length)
        {
            return false;
        }
        digitalOutputValue[index] = value;
        return true;
    }

    /// <summary>
    /// Queues the relay table built from the inherited low-range input flags at the end of the
    /// pool.
    /// </summary>
    public void UpdateRange()
    {
        LVEmsCommand command = BuildRelayTable(InputRangeELow(), InputRangeILow());
        dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.POOL_END);
    }

    public void UpdateEncoderPPR(LVEmsGlobal.EncoderEnum value)
    {
        LVEmsCommand command = BuildEncoderPPRTable(value);
        dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.POOL_END);
    }

    /// <summary>
    /// Sends both analog channels in one table, so a change to one channel also resends the other's
    /// settings.
    /// </summary>
    public void UpdateAnalogOutputs()
    {
        LVEmsCommand command = BuildAnalogOutputTable();
        dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.POOL_END);
    }

    /// <summary>
    /// Digital outputs go as two separate one-opcode commands, output 0 first.
    /// </summary>
    public void UpdateDigitalOutputs()
    {
        LVEmsCommand command = BuildDigitalOutputTable(0);
        dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.POOL_END);
        command = BuildDigitalOutputTable(1);
        dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.POOL_END);
    }

    /// <summary>
    /// Layout: bytes 0-3 hold the raw values of outputs 0 and 1, byte 4 the DC flags. Bytes 5-7 and
    /// 8-10 hold frequency, amplitude and start/waveform for outputs 0 and 1.
    /// </summary>
    public LVEmsCommand BuildAnalogOutputTable()
    {
        byte[] command = new byte[11];
        byte dummy = 0;
        // The tag (16 for output 0, 80 for output 1) is added to the high byte, not ORed, so it
        // stays intact only while the value is under 4096; 1023 gives 19 and 255.
        command[0] = (byte)((analogOutputValue[0] >> 8) + 16);
        command[1] = (byte)(analogOutputValue[0] & 0xFF);
        command[2] = (byte)((analogOutputValue[1] >> 8) + 80);
        command[3] = (byte)(analogOutputValue[1] & 0xFF);
        command[4] = 0;
        // Bit 0 or bit 1 is set when output 0 or 1 is DC.
        if (analogOutputFunction[0] == LVEmsAnalogOutput.FunctionType.POLARITY_DC)
        {
            command[4] |= 1;
        }
        if (analogOutputFunction[1] == LVEmsAnalogOutput.FunctionType.POLARITY_DC)
        {
            command[4] |= 2;
        }
        // Frequency is truncated to a whole number, e.g. 59.9 Hz is sent as 59; the 0..100 clamp
        // keeps it within a byte.
        command[5] = (byte)analogOutputFrequency[0];
        // Amplitude in tenths, e.g. 2.5 gives 25; only the second byte of the conversion is sent
        // and the first goes to dummy.
        Utils.ConvertFloatInTwoBytes(analogOutputAmplitude[0] * 10f, out dummy, out command[6]);
        // Bit 2 for START plus the waveform enum value, e.g. START with waveform value 1 gives 5.
        command[7] = (byte)((analogOutputStartStop[0] == StartStopStatus.START) ? 4u : 0u);
        command[7] += (byte)analogOutputWaveform[0];
        command[8] = (byte)analogOutputFrequency[1];
        Utils.ConvertFloatInTwoBytes(analogOutputAmplitude[1] * 10f, out dummy, out command[9]);
        command[10] = (byte)((analogOutputStartStop[1] == StartStopStatus.START) ? 4u : 0u);
        command[10] += (byte)analogOutputWaveform[1];

        return new LVEmsCommand
        {
            name = LVEmsGlobal.Commands.LVComSetAnalogOutput,
            command = command,
            length = 0,
            module = LVEmsGlobal.Module.M9063
        };
    }

    /// <summary>
    /// Each output has its own on/off opcode: 6/7 for output 0 and 8/9 for output 1. Any index
    /// other than 0 is treated as output 1, and bytes 1-2 stay zero.
    /// </summary>
    public LVEmsCommand BuildDigitalOutputTable(int index)
    {
        byte[] command = new byte[3];
        if (index == 0)
        {
            command[0] = (byte)(digitalOutputValue[0] ? 6 : 7);
        }
        else
        {
            command[0] = (byte)(digitalOutputValue[1] ? 8 : 9);
        }
        return new LVEmsCommand
        {
            name = LVEmsGlobal.Commands.LVComSetDigitalOutput,
            command = command,
            length = 0,
            module = LVEmsGlobal.Module.M9063
        };
    }

    public bool DigitalOutputOpened { get; set; }
}
