/*
 * Keeps the settings of a home energy converter module and turns them into byte commands for
 * Module9063, which it queues on the shared LVAcqEmsDaiDataReceiver. OpenHomeEnergy registers the
 * controller with the receiver and queues an open command. Every setter stores its value and calls
 * SetInitControl, which rebuilds the whole initCtrl table from all current fields and queues it
 * again. For the grid-tied type, SetInitControl first runs CalculateFeedforward, which derives two
 * voltage ratios from the AC network and the current commands. RefreshHomeEnergy queues a 13-byte
 * data request, and ConvertData turns 13 received bytes into seven numbers.
 */
using System;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.Acq
{
    class LVHomeEnergyController : LVEmsInstrumentController
    {

        // Common
        private double tensionVg = 0;
        /// <summary>
        /// Line inductance used by CalculateFeedforward, set there together with tensionVg from the
        /// AC network. A network that none of its cases lists keeps the previous values of both.
        /// </summary>
        private double inductanceTotal = 0;
        /// <summary>
        /// DC bus voltage command. SetInitControl sends it times 10 (200 gives 2000) for the
        /// inverter types, and CalculateFeedforward divides by it as batteryVoltage.
        /// </summary>
        private float homeEnergyDCBusVoltageCmd = 200;
        private float homeEnergyDCVoltageKp = 2;
        private float homeEnergyDCVoltageKi = 20;
        /// <summary>
        /// Peak output voltage as a percentage. SetInitControl divides it by 100, so the default 85
        /// gives 0.85 × 3600 = 3060 in bytes 9-10 for the stand-alone type.
        /// </summary>
        private int homeEnergyPeakOutputVoltage = 85;
        private float homeEnergyOutputPowerLimit = 250;
        private float homeEnergyOutputFrequency = 60;
        private float homeEnergyBatteryMinimumVoltage = 44;
        private float homeEnergyActiveCurrentCommand = 1;
        private float homeEnergyKp = 6;
        private float homeEnergyKi = 250;
        private int homeEnergyDCBusCutOffFreq = 1000;

        // local
        private double coeffCos = 0;
        /// <summary>
        /// Feedforward ratios written by CalculateFeedforward. They are sent as value × 100 + 200
        /// in bytes 27-30, for the grid-tied type only.
        /// </summary>
        private double coeffSin = 0;
        private LVEmsHomeEnergy.FunctionType homeEnergyType = LVEmsHomeEnergy.FunctionType.StandAloneInverter;
        private bool homeEnergyOpened = false;
        private bool homeEnergyPower = false;
        /// <summary>
        /// Divisor of the feedforward ratios, copied from homeEnergyDCBusVoltageCmd on each
        /// grid-tied run of CalculateFeedforward.
        /// </summary>
        float batteryVoltage;
        private LVEmsHomeEnergy.MPPTrackerEnum homeEnergyMPPT = LVEmsHomeEnergy.MPPTrackerEnum.MPPTOff;
        // power
        private LVEmsHomeEnergy.QState homeEnergyCh1P = LVEmsHomeEnergy.QState.Off;
        /// <summary>
        /// Switch state for each channel. Each one becomes a two-bit code from GetQState, packed
        /// into initCtrl bytes 1 and 2.
        /// </summary>
        private LVEmsHomeEnergy.QState homeEnergyCh1N = LVEmsHomeEnergy.QState.Off;
        private LVEmsHomeEnergy.QState homeEnergyCh2P = LVEmsHomeEnergy.QState.Off;
        private LVEmsHomeEnergy.QState homeEnergyCh2N = LVEmsHomeEnergy.QState.Off;
        private LVEmsHomeEnergy.QState homeEnergyCh3P = LVEmsHomeEnergy.QState.Off;
        private LVEmsHomeEnergy.QState homeEnergyCh3N = LVEmsHomeEnergy.QState.Off;
        // Control
        private LVEmsHomeEnergy.ActiveCurrentControlEnum homeEnergyActiveCurrentControl = LVEmsHomeEnergy.ActiveCurrentControlEnum.Knob;
        private LVEmsHomeEnergy.ReactiveCurrentControlEnum homeEnergyReactiveCurrentControl = LVEmsHomeEnergy.ReactiveCurrentControlEnum.Knob;
        private float homeEnergyReactiveCurrentCommand = 0;
        private float homeEnergyFfCoeffCosCommand = 0;
        private float homeEnergyFfCoeffSinCommand = 0;

        // Constructeur

        public LVHomeEnergyController(LVAcqEmsDaiDataReceiver dr)
        {
            // Binds the controller to the receiver that every command in this class is queued on.
            instrument = LVEmsGlobal.Instrument.HomeEnergy;
            dataReceiver = dr;
        }

        /// <summary>
        /// Open Home Energy module using known Acquisition module
        /// </summary>
        /// <returns></returns>

        public bool OpenHomeEnergy()
        {
            // Registers this controller with the receiver and marks it opened before queuing the
            // one-byte open command (code 6). The result is whatever AddCommand9063 returns.
            LVEmsCommand cmd = new LVEmsCommand();

            dataReceiver.SetHomeEnergyController(this);
            homeEnergyOpened = true;

            cmd.name = LVEmsGlobal.Commands.OpenHomeEnergy;
            cmd.command = new byte[1];
            cmd.command[0] = 6;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        public bool CloseHomeEnergy()
        {
            // The opened flag is cleared before the close command (code 7) is queued, so
            // HomeEnergyOpened reads false even if queuing fails.
            homeEnergyOpened = false;
            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.CloseHomeEnergy;
            cmd.command = new byte[1];
            cmd.command[0] = 7;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        public void SetHomeEnergyType(LVEmsHomeEnergy.FunctionType type)
        {
            // Like every setter in this class, this stores the value and at once rebuilds and
            // queues the full init table through SetInitControl, whether or not OpenHomeEnergy was
            // called. Changing the type also changes which fields most table bytes are taken from.
            homeEnergyType = type;
            SetInitControl();
        }

        public LVEmsHomeEnergy.FunctionType GetHomeEnergyType()
        {
            return homeEnergyType;
        }

        public void SetHomeEnergyMPPTracker(LVEmsHomeEnergy.MPPTrackerEnum source)
        {
            this.homeEnergyMPPT = source;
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

        public void SetHomeEnergyPower(bool power)
        {
            homeEnergyPower = power;
            SetInitControl();
        }

        public bool GetHomeEnergyPower()
        {
            return homeEnergyPower;
        }

        public bool HomeEnergyOpened
        {
            get { return homeEnergyOpened; }
        }

        public LVEmsHomeEnergy.ActiveCurrentControlEnum GetHomeEnergyActiveCurrentControl()
        {
            return homeEnergyActiveCurrentControl;
        }

        public void SetHomeEnergyActiveCurrentControl(LVEmsHomeEnergy.ActiveCurrentControlEnum activeCurrentControl)
        {
            homeEnergyActiveCurrentControl = activeCurrentControl;
            SetInitControl();
        }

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
            // The return value of AskHomeEnergyData is dropped.
            AskHomeEnergyData();
        }

        private bool AskHomeEnergyData()
        {
            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.AskHomeEnergyData;
            cmd.command = new byte[0];
            // Empty payload with length 13, the number of bytes ConvertData reads. It is queued
            // with IfNotAdded, unlike the Always used for the open, close and init commands.
            cmd.length = 13;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        public void ConvertData(byte[] data, float[] realData)
        {
            // Byte 0 loses the offset of 13 that SetInitControl adds to the type in initCtrl[0].
            // Each following pair is read as a big-endian unsigned 16-bit value, so bytes 0x01 and
            // 0x2C give 256 + 44 = 300. data needs at least 13 bytes and realData at least 7
            // entries.
            realData[0] = data[0] - 13;
            realData[1] = data[1] * 256 + data[2];
            realData[2] = data[3] * 256 + data[4];
            realData[3] = data[5] * 256 + data[6];
            realData[4] = data[7] * 256 + data[8];
            realData[5] = data[9] * 256 + data[10];
            realData[6] = data[11] * 256 + data[12];
        }

        public bool SetInitControl()
        {
            // Byte 0 is 13 plus the enum value of the function type.
            initCtrl[0] = (byte)(13 + (int)homeEnergyType);
            // Bytes 1 and 2 pack two-bit switch codes (0 to 2 from GetQState). In byte 1, channel
            // 1 P uses bits 2-3 and N uses bits 0-1. In byte 2, channel 2 P, channel 2 N, channel
            // 3 P and channel 3 N use bits 6-7, 4-5, 2-3 and 0-1. Example: Ch2P On and Ch3N PWM
            // give 64 + 2 = 66.
            initCtrl[1] = (byte)(GetQState(this.homeEnergyCh1P) * 4);
            initCtrl[1] = (byte)(initCtrl[1] | GetQState(this.homeEnergyCh1N));
            initCtrl[2] = (byte)(GetQState(this.homeEnergyCh2P) * 64);
            initCtrl[2] = (byte)(initCtrl[2] | GetQState(this.homeEnergyCh2N) * 16);
            initCtrl[2] = (byte)(initCtrl[2] | GetQState(this.homeEnergyCh3P) * 4);
            initCtrl[2] = (byte)(initCtrl[2] | GetQState(this.homeEnergyCh3N));

            // Byte 3 holds the AC network enum value plus 1 in bits 5-7, bit 1 for AI1 active
            // current control and bit 0 for power on. Network value 0 with AI1 and power gives 32
            // + 2 + 1 = 35. The product fits a byte only for network values 0 to 6.
            initCtrl[3] = (byte)(((int) dataReceiver.ACNetwork + 1) * 32);
            if (this.homeEnergyActiveCurrentControl == LVEmsHomeEnergy.ActiveCurrentControlEnum.AI1)
            {
                initCtrl[3] += 2;
            }

            initCtrl[3] += (byte)(this.homeEnergyPower ? 1 : 0);

            initCtrl[4] = 0;

            // Byte 4 carries only bit 2, set when the reactive current comes from AI2.
            if (this.homeEnergyReactiveCurrentControl == LVEmsHomeEnergy.ReactiveCurrentControlEnum.AI2)
            {
                initCtrl[4] = (byte)(initCtrl[4] + 4);
            }

            // Bytes 5-8 are two constant big-endian words, 0 and 3600 (0x0E, 0x10).
            int tension_finedecoupage = 0;
            int frequency_decoupage = 3600;
            initCtrl[5] = (byte)(tension_finedecoupage >> 8);
            initCtrl[6] = (byte)(tension_finedecoupage & 0xFF);
            initCtrl[7] = (byte)(frequency_decoupage >> 8);
            initCtrl[8] = (byte)(frequency_decoupage & 0xFF);

            // The feedforward must run before bytes 27-30 read coeffSin and coeffCos. Other types
            // do not use those ratios in the table.
            if (homeEnergyType == LVEmsHomeEnergy.FunctionType.GridTiedInverter)
            {
                CalculateFeedforward();
            }

            float tempFloat;

            // Bytes 9-10 with defaults: stand-alone gives 85 / 100 × 3600 = 3060, grid-tied 1 ×
            // 100 + 200 = 300, solar LF 1 × 100 + 1000 = 1100, and any other type 0. Each two-byte
            // field from here on goes through Utils.ConvertFloatInTwoBytes.
            switch (homeEnergyType)
            {
                case LVEmsHomeEnergy.FunctionType.StandAloneInverter:
                    tempFloat =  ((float)homeEnergyPeakOutputVoltage / 100) * 3600;
                    break;

                case LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    tempFloat = homeEnergyActiveCurrentCommand * 100 + 200;
                    break;

                case LVEmsHomeEnergy.FunctionType.SolarPowerInverterLF:
                    tempFloat = homeEnergyActiveCurrentCommand * 100 + 1000;
                    break;

                default:
                    tempFloat = 0;
                    break;
            }

            Utils.ConvertFloatInTwoBytes(tempFloat, ref initCtrl[9], ref initCtrl[10]);

            // Bytes 11-12: stand-alone sends the absolute output frequency (60). The current modes
            // send the reactive command with the same offsets as bytes 9-10, so 0 gives 200 or
            // 1000.
            switch (homeEnergyType)
            {
                case LVEmsHomeEnergy.FunctionType.StandAloneInverter:
                    tempFloat = Math.Abs(homeEnergyOutputFrequency);
                    break;

                case LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    tempFloat = homeEnergyReactiveCurrentCommand * 100 + 200;
                    break;

                case LVEmsHomeEnergy.FunctionType.SolarPowerInverterLF:
                    tempFloat = homeEnergyReactiveCurrentCommand * 100 + 1000;
                    break;

                default:
                    tempFloat = 0;
                    break;
            }

            Utils.ConvertFloatInTwoBytes(tempFloat, ref initCtrl[11], ref initCtrl[12]);

            // Bytes 15-16 hold the DC bus command × 10 (200 gives 2000) for both inverter types
            // and any unlisted type. Both solar types instead get the raw output power limit
            // (250).
            switch (homeEnergyType)
            {
                case LVEmsHomeEnergy.FunctionType.StandAloneInverter: // Stand Alone Inverter
                case LVEmsHomeEnergy.FunctionType.GridTiedInverter: // Grid Tied Inverter
                    tempFloat = homeEnergyDCBusVoltageCmd * 10;
                    break;
                case LVEmsHomeEnergy.FunctionType.SolarPowerInverterLF: // Solar power interface
                case LVEmsHomeEnergy.FunctionType.SolarWindPowerInverterHF: // Solar power interface + HF
                    tempFloat = homeEnergyOutputPowerLimit;
                    break;
                default:
                    tempFloat = homeEnergyDCBusVoltageCmd * 10;
                    break;
            }

            // Bytes 13-14 carry the DC bus cut-off frequency unscaled for every type (1000 by
            // default).
            Utils.ConvertFloatInTwoBytes(homeEnergyDCBusCutOffFreq, ref initCtrl[13], ref initCtrl[14]);
            Utils.ConvertFloatInTwoBytes(tempFloat, ref initCtrl[15], ref initCtrl[16]);

            // Bytes 17-18: battery minimum voltage × 10 (44 gives 440) for stand-alone only, 0
            // otherwise.
            switch (homeEnergyType)
            {
                case LVEmsHomeEnergy.FunctionType.StandAloneInverter: // Stand Alone Inverter
                    tempFloat = homeEnergyBatteryMinimumVoltage * 10; 
                    break;
                default:
                    tempFloat =  0;
                    break;
            }
            Utils.ConvertFloatInTwoBytes(tempFloat, ref initCtrl[17], ref initCtrl[18]);

            // Bytes 19-20, stand-alone: rms voltage = bus × peak% / 100 / √2, then current limit =
            // power limit / voltage, capped at 40 and scaled so 40 maps to 0x7FFF. With defaults,
            // 200 × 85 / 100 = 170, then / 1.414 ≈ 120.2, then 250 / 120.2 ≈ 2.08, giving 2.08 /
            // 40 × 32767 ≈ 1704. A zero voltage goes straight to the cap instead of dividing.
            // Grid-tied sends DC voltage Kp × 512 (2 gives 1024).
            switch (homeEnergyType)
            {
                case LVEmsHomeEnergy.FunctionType.StandAloneInverter: // Stand Alone Inverter
                    tempFloat = (this.homeEnergyDCBusVoltageCmd * this.homeEnergyPeakOutputVoltage / 100) / 
                        ((float)Math.Sqrt(2));
                    if (tempFloat == 0 )
                    {
                        tempFloat = 40;
                    }
                    else
                    {
                        tempFloat = this.homeEnergyOutputPowerLimit / tempFloat;

                        if (tempFloat > 40)
                            tempFloat = 40;
                    }
                    tempFloat = tempFloat / 40 * 0x7FFF;
                    break;

                case LVEmsHomeEnergy.FunctionType.GridTiedInverter: // Grid Tied Inverter
                    tempFloat = homeEnergyDCVoltageKp * 512;
                    break;

                default:
                    tempFloat = 0;
                    break;
            }

            Utils.ConvertFloatInTwoBytes(tempFloat, ref initCtrl[19], ref initCtrl[20]);

            // Bytes 21-22: grid-tied sends DC voltage Ki × 32767 / 10000 (20 gives about 65.5).
            // For other types tempFloat is not reassigned, so these bytes repeat the value of
            // bytes 19-20.
            if (homeEnergyType == LVEmsHomeEnergy.FunctionType.GridTiedInverter)
            {
                tempFloat = (homeEnergyDCVoltageKi * 32767) / 10000;
            }

            Utils.ConvertFloatInTwoBytes(tempFloat, ref initCtrl[21], ref initCtrl[22]);

            // Bytes 23-24 and 25-26 hold current Kp × 512 (6 gives 3072) and Ki × 32767 / 10000
            // (250 gives about 819.2) for grid-tied and solar LF. Other types leave tempFloat
            // unchanged, so each pair repeats the previous value.
            switch (homeEnergyType)
            {
                case LVEmsHomeEnergy.FunctionType.GridTiedInverter: // Grid Tied
                case LVEmsHomeEnergy.FunctionType.SolarPowerInverterLF: // Solar power interface
                    tempFloat = this.homeEnergyKp * 512;
                    break;
            }

            Utils.ConvertFloatInTwoBytes(tempFloat, ref initCtrl[23], ref initCtrl[24]);

            switch (homeEnergyType)
            {
                case LVEmsHomeEnergy.FunctionType.GridTiedInverter: // Grid Tied
                case LVEmsHomeEnergy.FunctionType.SolarPowerInverterLF: // Solar power interface
                    tempFloat = (homeEnergyKi * 32767) / 10000;
                    break;
            }

            Utils.ConvertFloatInTwoBytes(tempFloat, ref initCtrl[25], ref initCtrl[26]);

            // Bytes 27-28 carry the sine ratio and bytes 29-30 the cosine ratio, each as value ×
            // 100 + 200. Other types again repeat the previous value.
            if (homeEnergyType == LVEmsHomeEnergy.FunctionType.GridTiedInverter)
            {
                tempFloat = (float)(this.coeffSin * 100 + 200);
            }

            Utils.ConvertFloatInTwoBytes(tempFloat, ref initCtrl[27], ref initCtrl[28]);

            if (homeEnergyType == LVEmsHomeEnergy.FunctionType.GridTiedInverter)
            {
                tempFloat = (float)(this.coeffCos * 100 + 200);
            }

            Utils.ConvertFloatInTwoBytes(tempFloat, ref initCtrl[29], ref initCtrl[30]);

            // switch for MPPT in the solar modes
            switch (homeEnergyType)
            {
                // Byte 31 is written only for the two solar types. For other types it keeps
                // whatever an earlier call stored in initCtrl.
                case LVEmsHomeEnergy.FunctionType.SolarPowerInverterLF: // Solar power interface
                case LVEmsHomeEnergy.FunctionType.SolarWindPowerInverterHF: // Solar power interface + HF
                    initCtrl[31] = GetMPPTState(this.homeEnergyMPPT);
                    break;
            }

            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.SetInitControl;
            // cmd.command is the initCtrl array itself, not a copy, and later SetInitControl calls
            // write into that same array.
            cmd.command = this.initCtrl;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        int SaturateSine(int x)
        {
            return (int)(0.0061774 * Math.Pow(x, 3) -
                    1.8737 * (Math.Pow(x, 2)) +
                    190.86 * x - 6426.8);
        }

        public void GetFeedForwardData(float[] realData)
        {
        }
        private void CalculateFeedforward()
        {
            double tensionVa = 0;
            double tensionVb = 0;
            double tensionVc = 0;
            double ModuleCourant = 0;
            double ArgCourant = 0;
            double AngleDecalage = 0;
            double fondpulse = 0;
            double Acc = 5.5;

            // Network constants: 220/230 V 50 Hz and 220 V 60 Hz use 0.016 H, 312 V and a gain of
            // 20. 240 V 50 Hz uses 0.016 H, 340 V and 20. 120 V 60 Hz uses 0.008 H, 170 V and 5.5.
            // A network with no case keeps the previous inductance and grid voltage, and Acc stays
            // 5.5.
            if (homeEnergyType == LVEmsHomeEnergy.FunctionType.GridTiedInverter)
            {
                switch (dataReceiver.ACNetwork)
                {
                    case LVEmsGlobal.ACNetwork.Net220_50:
                    case LVEmsGlobal.ACNetwork.Net230_50:
                    case LVEmsGlobal.ACNetwork.Net220_60:
                        inductanceTotal = 0.016f;
                        tensionVg = 312;
                        Acc = 20;
                        break;

                    case LVEmsGlobal.ACNetwork.Net240_50:
                        inductanceTotal = 0.016f;
                        tensionVg = 340;
                        Acc = 20;
                        break;

                    case LVEmsGlobal.ACNetwork.Net120_60:
                        inductanceTotal = 0.008f;
                        tensionVg = 170;
                        Acc = 5.5;
                        break;

                }

                // The bus command is the divisor of both ratios, so a command of 0 makes them
                // infinite or NaN.
                batteryVoltage = homeEnergyDCBusVoltageCmd;
            }

            // Angular frequency is 2π × 60 = 120π for the 60 Hz networks and 2π × 50 = 100π
            // otherwise.
            if (dataReceiver.ACNetwork == LVEmsGlobal.ACNetwork.Net120_60 || dataReceiver.ACNetwork == LVEmsGlobal.ACNetwork.Net220_60)
            {
                fondpulse = 120 * Math.PI;
            }
            else
            {
                fondpulse = 100 * Math.PI;
            }

            // Peak current magnitude from the rms active and reactive commands. Its angle is then
            // folded into the range 0 to 2π.
            ModuleCourant = Math.Sqrt(Math.Pow(homeEnergyReactiveCurrentCommand, 2) + Math.Pow(homeEnergyActiveCurrentCommand, 2)) * Math.Sqrt(2);

            ArgCourant = Math.Atan2(homeEnergyReactiveCurrentCommand, homeEnergyActiveCurrentCommand);
            if (ArgCourant < 0)
                ArgCourant += 2 * Math.PI;

            tensionVb = tensionVg +
                        ((fondpulse) * inductanceTotal * ModuleCourant * Math.Cos((Math.PI / 2) + ArgCourant)) +
                        (Acc * ModuleCourant * Math.Cos(ArgCourant));

            tensionVa = ((fondpulse) * inductanceTotal * ModuleCourant * Math.Sin((Math.PI / 2) + ArgCourant)) +
                        (Acc * ModuleCourant * Math.Sin(ArgCourant));

            // Turning this back into magnitude and angle and then taking cos and sin yields Vb /
            // batteryVoltage and Va / batteryVoltage. With the example above and a 200 V bus,
            // coeffCos ≈ 0.889 and coeffSin ≈ 0.021, sent as about 288.9 and 202.1.
            tensionVc = Math.Sqrt(Math.Pow(tensionVb, 2) + Math.Pow(tensionVa, 2));

            AngleDecalage = Math.Atan2(tensionVa, tensionVb);

            if (AngleDecalage < 0)
                AngleDecalage += 2 * Math.PI;

            coeffCos = tensionVc * Math.Cos(AngleDecalage) / batteryVoltage;
            coeffSin = tensionVc * Math.Sin(AngleDecalage) / batteryVoltage;
        }

        private byte GetQState(LVEmsHomeEnergy.QState qState)
        {
            // Maps each switch state to a two-bit code: Off is 0, On is 1, and PWM, Modulation180
            // and SixSteps are all 2. An unlisted value gives 0.
            switch (qState)
            {
                case LVEmsHomeEnergy.QState.Off:
                    return 0;

                case LVEmsHomeEnergy.QState.On:
                    return 1;

                case LVEmsHomeEnergy.QState.PWM:
                    return 2;

                case LVEmsHomeEnergy.QState.Modulation180:
                    return 2;

                case LVEmsHomeEnergy.QState.SixSteps:
                    return 2;

                default:
                    return 0;
            }
        }

        // Local function to convert the MPPT enum to the value used by the Dac-EMS
        private byte GetMPPTState(LVEmsHomeEnergy.MPPTrackerEnum mpptType)
        {
            // SolarPanel and On both give 0, WindTurbine gives 1, Off gives 2 (the field's
            // default), and anything else gives 0.
            switch (mpptType)
            {
                case LVEmsHomeEnergy.MPPTrackerEnum.MPPTSolarPanel:
                case LVEmsHomeEnergy.MPPTrackerEnum.MPPTOn:
                    return 0;

                case LVEmsHomeEnergy.MPPTrackerEnum.MPPTWindTurbine:
                    return 1;

                case LVEmsHomeEnergy.MPPTrackerEnum.MPPTOff:
                    return 2;

                default:
                    return 0;
            }
        }
    }
}
