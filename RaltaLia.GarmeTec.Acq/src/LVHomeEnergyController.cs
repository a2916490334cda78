/*
 * Configures a home energy converter on module M9063 and turns that configuration into one control
 * frame. Every setter stores its value and at once calls SetInitControl. SetInitControl rewrites
 * the inherited initCtrl buffer from all fields plus the receiver's AC network, then queues it at
 * the start of the pool. In current-inverter mode it first runs CalculateFeedforward to refresh
 * the two feedforward coefficients. OpenHomeEnergy registers this controller with the receiver
 * before queuing its opening command. Refresh requests go to the end of the pool, and ConvertData
 * decodes the 13 reply bytes.
 */
using RaltaLia.GarmeTec.PrivoTia;
using System;

namespace RaltaLia.GarmeTec.Acq;

public class LVHomeEnergyController : LVEmsInstrumentController
{
    /// <summary>
    /// Grid voltage and inductance used by CalculateFeedforward. They are set only there, from the
    /// AC network, and stay zero until a network listed in its switch has been seen.
    /// </summary>
    private double tensionVg;

    private double inductanceTotal;

    /// <summary>
    /// Feedforward coefficients: the voltage phasor's parts divided by the DC bus command, packed
    /// as value*100+200 into bytes 29-30 (cos) and 27-28 (sin).
    /// </summary>
    private double coeffCos;

    private double coeffSin;

    private LVEmsHomeEnergy.FunctionType homeEnergyType;

    private bool homeEnergyOpened;

    private bool homeEnergyPower;

    /// <summary>
    /// Divisor of the feedforward coefficients; copied from the DC bus voltage command in
    /// current-inverter mode.
    /// </summary>
    private float batteryVoltage;

    private LVEmsHomeEnergy.MPPTrackerEnum homeEnergyMPPT;

    /// <summary>
    /// Per-channel switch states, each reduced by GetQState to a two-bit code in bytes 1 and 2 of
    /// the frame.
    /// </summary>
    private LVEmsHomeEnergy.QState homeEnergyCh1P;

    private LVEmsHomeEnergy.QState homeEnergyCh1N;

    private LVEmsHomeEnergy.QState homeEnergyCh2P;

    private LVEmsHomeEnergy.QState homeEnergyCh2N;

    private LVEmsHomeEnergy.QState homeEnergyCh3P;

    private LVEmsHomeEnergy.QState homeEnergyCh3N;

    private LVEmsHomeEnergy.ActiveCurrentControlEnum homeEnergyActiveCurrentControl;

    private LVEmsHomeEnergy.ReactiveCurrentControlEnum homeEnergyReactiveCurrentControl;

    private float homeEnergyReactiveCurrentCommand;

    private float homeEnergyFfCoeffCosCommand;

    private float homeEnergyFfCoeffSinCommand;

    /// <summary>
    /// These defaults are what the first frame carries before any setter runs; the DC bus command
    /// is in volts and is sent times ten.
    /// </summary>
    private float homeEnergyDCBusVoltageCmd = 200f;

    private float homeEnergyDCVoltageKp = 2f;

    private float homeEnergyDCVoltageKi = 20f;

    /// <summary>
    /// Percent of the DC bus voltage used as the output peak in voltage-inverter mode; 85 gives
    /// 85/100*3600 = 3060 in frame bytes 9-10.
    /// </summary>
    private int homeEnergyPeakOutputVoltage = 85;

    private float homeEnergyOutputPowerLimit = 250f;

    private float homeEnergyOutputFrequency = 60f;

    private float homeEnergyBatteryMinimumVoltage = 44f;

    private float homeEnergyActiveCurrentCommand = 1f;

    private float homeEnergyKp = 6f;

    private float homeEnergyKi = 250f;

    private int homeEnergyDCBusCutOffFreq = 1000;

    /// <summary>
    /// Only binds the receiver; nothing is queued, and the receiver does not know this controller
    /// until OpenHomeEnergy runs.
    /// </summary>
    public LVHomeEnergyController(LVAcqEmsDaiDataReceiver dr)
    {
        instrument = LVEmsGlobal.Instrument.LVInstruHomeEnergy;
        dataReceiver = dr;
    }

    /// <summary>
    /// Registers with the receiver, marks the controller opened and queues the one-byte opening
    /// opcode ahead of pending commands. The flag is set whether or not queuing succeeds; the
    /// result is whatever AddCommand9063 returns.
    /// </summary>
    public bool OpenHomeEnergy()
    {
        dataReceiver.SetHomeEnergyController(this);
        homeEnergyOpened = true;
        LVEmsCommand command = new LVEmsCommand();
        command.name = LVEmsGlobal.Commands.LVComHomeEnergyOpening;
        command.command = new byte[1];
        command.command[0] = 6;
        command.length = 0;
        command.module = LVEmsGlobal.Module.M9063;
        return dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.POOL_START);
    }

    /// <summary>
    /// Clears the flag and queues the one-byte closing opcode at the start of the pool; the
    /// registration made at opening is left in place.
    /// </summary>
    public bool CloseHomeEnergy()
    {
        homeEnergyOpened = false;
        LVEmsCommand command = new LVEmsCommand();
        command.name = LVEmsGlobal.Commands.LVComHomeEnergyClosing;
        command.command = new byte[1];
        command.command[0] = 7;
        command.length = 0;
        command.module = LVEmsGlobal.Module.M9063;
        return dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.POOL_START);
    }

    /// <summary>
    /// Each setter from here on stores its field and immediately resends the whole control frame,
    /// so every change costs one queued command.
    /// </summary>
    public void SetHomeEnergyType(LVEmsHomeEnergy.FunctionType type)
    {
        homeEnergyType = type;
        SetInitControl();
    }

    public LVEmsHomeEnergy.FunctionType GetHomeEnergyType()
    {
        return homeEnergyType;
    }

    public void SetHomeEnergyMPPTracker(LVEmsHomeEnergy.MPPTrackerEnum source)
    {
        homeEnergyMPPT = source;
        SetInitControl();
    }

    public void SetHomeEnergyOutput1P(LVEmsHomeEnergy.QState ch1P)
    {
        homeEnergyCh1P = ch1P;
        SetInitControl();
    }

    public void SetHomeEnergyOutput1N(LVEmsHomeEnergy.QState ch1N)
    {
        homeEnergyCh1N = ch1N;
        SetInitControl();
    }

    public void SetHomeEnergyOutput2P(LVEmsHomeEnergy.QState ch2P)
    {
        homeEnergyCh2P = ch2P;
        SetInitControl();
    }

    public void SetHomeEnergyOutput2N(LVEmsHomeEnergy.QState ch2N)
    {
        homeEnergyCh2N = ch2N;
        SetInitControl();
    }

    public void SetHomeEnergyOutput3P(LVEmsHomeEnergy.QState ch3P)
    {
        homeEnergyCh3P = ch3P;
        SetInitControl();
    }

    public void SetHomeEnergyOutput3N(LVEmsHomeEnergy.QState ch3N)
    {
        homeEnergyCh3N = ch3N;
        SetInitControl();
    }

    /// <summary>
    /// Drives bit 0 of frame byte 3.
    /// </summary>
    public void SetHomeEnergyPower(bool power)
    {
        homeEnergyPower = power;
        SetInitControl();
    }

    public bool GetHomeEnergyPower()
    {
        return homeEnergyPower;
    }

    public bool HomeEnergyOpened => homeEnergyOpened;

    public LVEmsHomeEnergy.ActiveCurrentControlEnum GetHomeEnergyActiveCurrentControl()
    {
        return homeEnergyActiveCurrentControl;
    }

    public void SetHomeEnergyActiveCurrentControl(LVEmsHomeEnergy.ActiveCurrentControlEnum activeCurrentControl)
    {
        homeEnergyActiveCurrentControl = activeCurrentControl;
        SetInitControl();
    }

    /// <summary>
    /// In amps. It is sent as value*100 plus a mode-dependent offset, so 1 A becomes 300 in
    /// current-inverter mode and 1100 in battery-converter mode.
    /// </summary>
    public void SetHomeEnergyActiveCurrentCommand(float activeCurrentCommand)
    {
        homeEnergyActiveCurrentCommand = activeCurrentCommand;
        SetInitControl();
    }

    public LVEmsHomeEnergy.ReactiveCurrentControlEnum GetHomeEnergyReactiveCurrentControl()
    {
        return homeEnergyReactiveCurrentControl;
    }

    public void SetHomeEnergyReactiveCurrentControl(LVEmsHomeEnergy.ReactiveCurrentControlEnum reactiveCurrentControl)
    {
        homeEnergyReactiveCurrentControl = reactiveCurrentControl;
        SetInitControl();
    }

    public void SetHomeEnergyReactiveCurrentCommand(float reactiveCurrentCommand)
    {
        homeEnergyReactiveCurrentCommand = reactiveCurrentCommand;
        SetInitControl();
    }

    public void SetHomeEnergyKp(float kp)
    {
        homeEnergyKp = kp;
        SetInitControl();
    }

    public void SetHomeEnergyKi(float ki)
    {
        homeEnergyKi = ki;
        SetInitControl();
    }

    public void SetHomeEnergyFFCoeffCosCommand(float ffCoeffCosCommand)
    {
        homeEnergyFfCoeffCosCommand = ffCoeffCosCommand;
        SetInitControl();
    }

    public void SetHomeEnergyFFCoeffSinCommand(float ffCoeffSinCommand)
    {
        homeEnergyFfCoeffSinCommand = ffCoeffSinCommand;
        SetInitControl();
    }

    public void SetHomeEnergyDCBusVoltageCmd(float voltage)
    {
        homeEnergyDCBusVoltageCmd = voltage;
        SetInitControl();
    }

    public void SetHomeEnergyDCVoltageKp(float value)
    {
        homeEnergyDCVoltageKp = value;
        SetInitControl();
    }

    public void SetHomeEnergyDCVoltageKi(float value)
    {
        homeEnergyDCVoltageKi = value;
        SetInitControl();
    }

    public void SetHomeEnergyPeakOutputVoltage(int voltage)
    {
        homeEnergyPeakOutputVoltage = voltage;
        SetInitControl();
    }

    public void SetHomeEnergyOutputPowerLimit(float power)
    {
        homeEnergyOutputPowerLimit = power;
        SetInitControl();
    }

    public void SetHomeEnergyOutputFrequency(float frequency)
    {
        homeEnergyOutputFrequency = frequency;
        SetInitControl();
    }

    public void SetHomeEnergyBatteryMinimumVoltage(float voltage)
    {
        homeEnergyBatteryMinimumVoltage = voltage;
        SetInitControl();
    }

    public void SetHomeEnergyDCBusCutOffFreq(int value)
    {
        homeEnergyDCBusCutOffFreq = value;
        SetInitControl();
    }

    public void RefreshHomeEnergy()
    {
        AskHomeEnergyData();
    }

    /// <summary>
    /// Queues a request with no payload and length 13 at the end of the pool, so it runs after
    /// pending control commands; ConvertData decodes the reply.
    /// </summary>
    private bool AskHomeEnergyData()
    {
        LVEmsCommand command = new LVEmsCommand();
        command.name = LVEmsGlobal.Commands.LVComHomeEnergyRefreshData;
        command.command = new byte[0];
        command.length = 13;
        command.module = LVEmsGlobal.Module.M9063;
        return dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.POOL_END);
    }

    /// <summary>
    /// Needs at least 13 data bytes and 7 output slots. Byte 0 loses the +13 offset that
    /// SetInitControl adds to the function type. The rest are six unsigned 16-bit words sent high
    /// byte first, e.g. 0x01, 0x2C gives 300.
    /// </summary>
    public void ConvertData(byte[] data, float[] realData)
    {
        realData[0] = (float)data[0] - 13f;
        realData[1] = data[1] * 256 + data[2];
        realData[2] = data[3] * 256 + data[4];
        realData[3] = data[5] * 256 + data[6];
        realData[4] = data[7] * 256 + data[8];
        realData[5] = data[9] * 256 + data[10];
        realData[6] = data[11] * 256 + data[12];
    }

    /// <summary>
    /// Rebuilds every field on each call, so setters can change one value at a time. Layout: byte 0
    /// mode, bytes 1-4 flag bits, 16-bit values in pairs 5-6 through 29-30, and byte 31 the MPPT
    /// code.
    /// </summary>
    public bool SetInitControl()
    {
        // Function type offset by 13, e.g. an enum value of 2 is sent as 15; ConvertData removes
        // the same offset.
        initCtrl[0] = (byte)((int)homeEnergyType + 13);
        // Channel 1 positive code sits in bits 2-3 and negative in bits 0-1, so ON_POSITIVE with
        // ON_NEGATIVE gives 1*4 | 2 = 6. GetQState never exceeds 2, so the fields do not overlap.
        initCtrl[1] = (byte)(GetQState(homeEnergyCh1P) * 4);
        initCtrl[1] |= GetQState(homeEnergyCh1N);
        // Channel 2 P/N go in bits 7-6 and 5-4, channel 3 P/N in bits 3-2 and 1-0.
        initCtrl[2] = (byte)(GetQState(homeEnergyCh2P) * 64);
        initCtrl[2] |= (byte)(GetQState(homeEnergyCh2N) * 16);
        initCtrl[2] |= (byte)(GetQState(homeEnergyCh3P) * 4);
        initCtrl[2] |= GetQState(homeEnergyCh3N);
        // Network index plus one goes in bits 5 and up, bit 1 marks direct active current, bit 0
        // power. Network index 0, direct, power on gives 32+2+1 = 35. The byte cast drops the
        // network part from index 7 upward.
        initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1) * 32);
        if (homeEnergyActiveCurrentControl == LVEmsHomeEnergy.ActiveCurrentControlEnum.ACTIVE_CURRENT_DIRECT)
        {
            initCtrl[3] += 2;
        }
        initCtrl[3] += (byte)(homeEnergyPower ? 1u : 0u);
        initCtrl[4] = 0;
        // Bit 2 of byte 4 marks direct reactive current; no other bit of this byte is set.
        if (homeEnergyReactiveCurrentControl == LVEmsHomeEnergy.ReactiveCurrentControlEnum.REACTIVE_CURRENT_DIRECT)
        {
            initCtrl[4] += 4;
        }
        float value = 0f;
        int rangeLow = 0;
        int rangeHigh = 0;
        // Fixed range 0 to 3600, sent high byte first: 3600 = 0x0E10 becomes 14, 16.
        rangeLow = 0;
        rangeHigh = 3600;
        initCtrl[5] = (byte)(rangeLow >> 8);
        initCtrl[6] = (byte)(rangeLow & 0xFF);
        initCtrl[7] = (byte)(rangeHigh >> 8);
        initCtrl[8] = (byte)(rangeHigh & 0xFF);
        // The coefficients must be computed before bytes 27-30 are packed below.
        if (homeEnergyType == LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_CURRENT)
        {
            CalculateFeedforward();
        }
        // Bytes 9-10. Voltage mode sends the peak percent scaled to 3600. The current modes send
        // amps*100 plus 200 or 1000, so -2 A in current-inverter mode encodes as 0.
        switch (homeEnergyType)
        {
            case LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_VOLTAGE:
                value = (float)homeEnergyPeakOutputVoltage / 100f * 3600f;
                break;
            case LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_CURRENT:
                value = homeEnergyActiveCurrentCommand * 100f + 200f;
                break;
            case LVEmsHomeEnergy.FunctionType.MINIHESI_BATTERY_CONVERTER:
                value = homeEnergyActiveCurrentCommand * 100f + 1000f;
                break;
            default:
                value = 0f;
                break;
        }
        Utils.ConvertFloatInTwoBytes(value, out initCtrl[9], out initCtrl[10]);
        // Bytes 11-12: output frequency magnitude in voltage mode; otherwise the reactive current,
        // with the same scaling and offsets as bytes 9-10.
        switch (homeEnergyType)
        {
            case LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_VOLTAGE:
                value = Math.Abs(homeEnergyOutputFrequency);
                break;
            case LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_CURRENT:
                value = homeEnergyReactiveCurrentCommand * 100f + 200f;
                break;
            case LVEmsHomeEnergy.FunctionType.MINIHESI_BATTERY_CONVERTER:
                value = homeEnergyReactiveCurrentCommand * 100f + 1000f;
                break;
            default:
                value = 0f;
                break;
        }
        Utils.ConvertFloatInTwoBytes(value, out initCtrl[11], out initCtrl[12]);
        // Bytes 15-16: DC bus command times ten (200 V gives 2000). MINIHESI_BATTERY_CONVERTER and
        // MULTIHESI_VOLTAGE_SOURCE send the power limit unscaled instead.
        switch (homeEnergyType)
        {
            case LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_VOLTAGE:
            case LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_CURRENT:
                value = homeEnergyDCBusVoltageCmd * 10f;
                break;
            case LVEmsHomeEnergy.FunctionType.MINIHESI_BATTERY_CONVERTER:
            case LVEmsHomeEnergy.FunctionType.MULTIHESI_VOLTAGE_SOURCE:
                value = homeEnergyOutputPowerLimit;
                break;
            default:
                value = homeEnergyDCBusVoltageCmd * 10f;
                break;
        }
        // Bytes 13-14 carry the DC bus cut-off frequency in every mode; they are written before
        // the pair chosen by the switch above.
        Utils.ConvertFloatInTwoBytes(homeEnergyDCBusCutOffFreq, out initCtrl[13], out initCtrl[14]);
        Utils.ConvertFloatInTwoBytes(value, out initCtrl[15], out initCtrl[16]);
        // Bytes 17-18: minimum battery voltage times ten in voltage mode (44 V gives 440), zero
        // otherwise.
        if (homeEnergyType == LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_VOLTAGE)
        {
            value = homeEnergyBatteryMinimumVoltage * 10f;
        }
        else
        {
            value = 0f;
        }
        Utils.ConvertFloatInTwoBytes(value, out initCtrl[17], out initCtrl[18]);
        // Bytes 19-20. Voltage mode divides the power limit by DC bus * peak% / 100 / sqrt 2, caps
        // it at 40 and scales it so 40 maps to 32767. Defaults: 200*85/100/1.4142 = 120.2,
        // 250/120.2 = 2.08, 2.08/40*32767 ≈ 1704; a zero divisor takes the 40 cap.
        // Current-inverter mode sends DC voltage Kp times 512 (2 gives 1024).
        switch (homeEnergyType)
        {
            case LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_VOLTAGE:
                value = homeEnergyDCBusVoltageCmd * homeEnergyPeakOutputVoltage / 100f / (float)Math.Sqrt(2.0);
                if (value == 0f)
                {
                    value = 40f;
                }
                else
                {
                    value = homeEnergyOutputPowerLimit / value;
                    if (value > 40f)
                    {
                        value = 40f;
                    }
                }
                value = value / 40f * 32767f;
                break;
            case LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_CURRENT:
                value = homeEnergyDCVoltageKp * 512f;
                break;
            default:
                value = 0f;
                break;
        }
        Utils.ConvertFloatInTwoBytes(value, out initCtrl[19], out initCtrl[20]);
        // Bytes 21-22 in current-inverter mode: DC voltage Ki scaled by 32767/10000, so 20 gives
        // about 65.5.
        if (homeEnergyType == LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_CURRENT)
        {
            value = homeEnergyDCVoltageKi * 32767f / 10000f;
        }
        Utils.ConvertFloatInTwoBytes(value, out initCtrl[21], out initCtrl[22]);
        // Bytes 23-26 in the two current modes: Kp times 512 (6 gives 3072) and Ki times
        // 32767/10000 (250 gives about 819.2).
        switch (homeEnergyType)
        {
            case LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_CURRENT:
            case LVEmsHomeEnergy.FunctionType.MINIHESI_BATTERY_CONVERTER:
                value = homeEnergyKp * 512f;
                break;
        }
        Utils.ConvertFloatInTwoBytes(value, out initCtrl[23], out initCtrl[24]);
        switch (homeEnergyType)
        {
            case LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_CURRENT:
            case LVEmsHomeEnergy.FunctionType.MINIHESI_BATTERY_CONVERTER:
                value = homeEnergyKi * 32767f / 10000f;
                break;
        }
        Utils.ConvertFloatInTwoBytes(value, out initCtrl[25], out initCtrl[26]);
        // Bytes 27-30: feedforward sine then cosine coefficient, each *100 + 200; the example at
        // CalculateFeedforward gives about 203.6 and 384.1.
        if (homeEnergyType == LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_CURRENT)
        {
            value = (float)(coeffSin * 100.0 + 200.0);
        }
        Utils.ConvertFloatInTwoBytes(value, out initCtrl[27], out initCtrl[28]);
        if (homeEnergyType == LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_CURRENT)
        {
            value = (float)(coeffCos * 100.0 + 200.0);
        }
        Utils.ConvertFloatInTwoBytes(value, out initCtrl[29], out initCtrl[30]);
        // Byte 31: MPPT code, written only in these two modes; otherwise the buffer keeps what it
        // held.
        if (homeEnergyType == LVEmsHomeEnergy.FunctionType.MULTIHESI_VOLTAGE_SOURCE || homeEnergyType == LVEmsHomeEnergy.FunctionType.MINIHESI_BATTERY_CONVERTER)
        {
            initCtrl[31] = GetMPPTState(homeEnergyMPPT);
        }
        // The command holds the initCtrl array itself, not a copy made here, and goes to the start
        // of the pool ahead of pending requests.
        LVEmsCommand command = new LVEmsCommand();
        command.name = LVEmsGlobal.Commands.LVComCommandControl0;
        command.command = initCtrl;
        command.length = 0;
        command.module = LVEmsGlobal.Module.M9063;
        return dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.POOL_START);
    }

    private int SaturateSine(int x)
    {
        return (int)(0.0061774 * Math.Pow(x, 3.0) - 1.8737 * Math.Pow(x, 2.0) + 190.86 * (double)x - 6426.8);
    }

    public void GetFeedForwardData(float[] realData)
    {
    }

    /// <summary>
    /// Models the grid side as Vg plus (R + jωL) times the commanded current phasor, then divides
    /// the voltage's real and imaginary parts by the DC bus command. Example, AC_220_50_1P with 1 A
    /// active and 0 A reactive: peak is 1.414 A at angle 0, ωL*I = 314.16*0.016*1.414 = 7.11 and
    /// R*I = 28.28. That gives real = 368.28 and imaginary = 7.11. At 200 V, coeffCos = 1.841 and
    /// coeffSin = 0.0355.
    /// </summary>
    private void CalculateFeedforward()
    {
        double voltageMagnitude = 0.0;
        double voltageReal = 0.0;
        double voltageImag = 0.0;
        double currentPeak = 0.0;
        double currentAngle = 0.0;
        double voltageAngle = 0.0;
        double omega = 0.0;
        // Resistance stays 5.5 for networks the switch does not list; those networks also keep
        // earlier tensionVg and inductanceTotal values.
        double resistance = 5.5;
        if (homeEnergyType == LVEmsHomeEnergy.FunctionType.MINIHESI_INVERTER_CURRENT)
        {
            switch (dataReceiver.ACNetwork)
            {
                case LVEmsGlobal.ACNetwork.AC_115_60_1P:
                case LVEmsGlobal.ACNetwork.AC_120_50_2P:
                case LVEmsGlobal.ACNetwork.AC_120_60_2P:
                    inductanceTotal = 0.01600000075995922;
                    tensionVg = 312.0;
                    resistance = 20.0;
                    break;
                case LVEmsGlobal.ACNetwork.AC_220_50_1P:
                    inductanceTotal = 0.01600000075995922;
                    tensionVg = 340.0;
                    resistance = 20.0;
                    break;
                case LVEmsGlobal.ACNetwork.AC_115_60_3P:
                    inductanceTotal = 0.00800000037997961;
                    tensionVg = 170.0;
                    resistance = 5.5;
                    break;
            }
            // Needs a non-zero DC bus command, since it becomes the divisor of both coefficients.
            batteryVoltage = homeEnergyDCBusVoltageCmd;
        }
        // Angular frequency is 2π·60 only for the two AC_115_60 networks and 2π·50 for every other
        // network.
        if (dataReceiver.ACNetwork == LVEmsGlobal.ACNetwork.AC_115_60_1P || dataReceiver.ACNetwork == LVEmsGlobal.ACNetwork.AC_115_60_3P)
        {
            omega = Math.PI * 120.0;
        }
        else
        {
            omega = Math.PI * 100.0;
        }
        // Magnitude of the active and reactive commands times sqrt 2, e.g. 1 A and 1 A give 2 A at
        // angle π/4; the angle is wrapped into 0 to 2π.
        currentPeak = Math.Sqrt(Math.Pow(homeEnergyReactiveCurrentCommand, 2.0) + Math.Pow(homeEnergyActiveCurrentCommand, 2.0)) * Math.Sqrt(2.0);
        currentAngle = Math.Atan2(homeEnergyReactiveCurrentCommand, homeEnergyActiveCurrentCommand);
        if (currentAngle < 0.0)
        {
            currentAngle += Math.PI * 2.0;
        }
        voltageReal = tensionVg + omega * inductanceTotal * currentPeak * Math.Cos((Math.PI / 2.0) + currentAngle) + resistance * currentPeak * Math.Cos(currentAngle);
        voltageImag = omega * inductanceTotal * currentPeak * Math.Sin((Math.PI / 2.0) + currentAngle) + resistance * currentPeak * Math.Sin(currentAngle);
        voltageMagnitude = Math.Sqrt(Math.Pow(voltageReal, 2.0) + Math.Pow(voltageImag, 2.0));
        voltageAngle = Math.Atan2(voltageImag, voltageReal);
        if (voltageAngle < 0.0)
        {
            voltageAngle += Math.PI * 2.0;
        }
        // Magnitude times cos or sin of its own angle gives back the real or imaginary part, so
        // the wrap of voltageAngle leaves the results unchanged.
        coeffCos = voltageMagnitude * Math.Cos(voltageAngle) / batteryVoltage;
        coeffSin = voltageMagnitude * Math.Sin(voltageAngle) / batteryVoltage;
    }

    /// <summary>
    /// Two-bit code per channel: 1 for ON_POSITIVE, 2 for all three negative or align states, and 0
    /// for OFF or anything else.
    /// </summary>
    private byte GetQState(LVEmsHomeEnergy.QState qState)
    {
        switch (qState)
        {
            case LVEmsHomeEnergy.QState.QSTATE_ON_POSITIVE:
                return 1;
            case LVEmsHomeEnergy.QState.QSTATE_ON_NEGATIVE:
                return 2;
            case LVEmsHomeEnergy.QState.QSTATE_ON_NEGATIVE_DC:
                return 2;
            case LVEmsHomeEnergy.QState.QSTATE_ON_ALIGN:
                return 2;
            case LVEmsHomeEnergy.QState.QSTATE_OFF:
                return 0;
            default:
                return 0;
        }
    }

    /// <summary>
    /// MPPT code for byte 31: voltage function and off share 0, power gives 1, battery 2, and
    /// unknown values 0.
    /// </summary>
    private byte GetMPPTState(LVEmsHomeEnergy.MPPTrackerEnum mpptType)
    {
        switch (mpptType)
        {
            case LVEmsHomeEnergy.MPPTrackerEnum.MPPT_FUNCTION_VOLTAGE:
            case LVEmsHomeEnergy.MPPTrackerEnum.MPPT_OFF:
                return 0;
            case LVEmsHomeEnergy.MPPTrackerEnum.MPPT_FUNCTION_POWER:
                return 1;
            case LVEmsHomeEnergy.MPPTrackerEnum.MPPT_FUNCTION_BATTERY:
                return 2;
            default:
                return 0;
        }
    }
}
