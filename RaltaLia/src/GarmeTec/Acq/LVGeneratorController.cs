namespace RaltaLia.GarmeTec.Acq
{
    using RaltaLia.GarmeTec.PrivoTia;
    using System;

    /// <summary>
    /// Holds the generator control settings. Every setter stores its value and then resends both
    /// settings packets.
    /// </summary>
    internal class LVGeneratorController : LVEmsInstrumentController
    {
        private LVEmsGeneratorCtrl.FunctionType generatorCtrlType;
        private bool generatorCtrlOpened = false;
        private bool generatorCtrlPower = false;
        private float generatorCtrlNominalVoltage = 208f;
        private float generatorCtrlLiveBusVoltageThreshold = 90f;
        private float generatorCtrlVoltageDifference = 5f;
        private float generatorCtrlFrequencyDifference = 0.2f;
        private float generatorCtrlPhaseDifference = 20f;
        private float generatorCtrlCBOperateTime = 0.05f;
        private LVEmsGeneratorCtrl.RelayOutputEnum generatorCtrlRelayOutput;
        private float generatorCtrlDeadBusVoltageThreshold = 10;
        private float generatorCtrlDeadTime = 1;
        private float generatorCtrlGeneratorVoltageCommand = 208f;
        private float generatorCtrlVoltageDroop = 5f;
        private LVEmsGeneratorCtrl.ControlModeEnum generatorCtrlControlMode = LVEmsGeneratorCtrl.ControlModeEnum.Automatic;
        private float generatorCtrlFiringAngle = 120f;
        private float generatorCtrlMinFiringAngleLimit = 40f;
        private float generatorCtrlMaxFiringAngleLimit = 120f;
        private float generatorCtrlVoltageKp = 5f;
        private float generatorCtrlVoltageKi = 20f;
        private float generatorCtrlSpeedCommand = 1800f;
        private float generatorCtrlSpeedDroop = 5f;
        private float generatorCtrlAcceleration = 30f;
        private float generatorCtrlKp = 20f;
        private float generatorCtrlKd = 40f;

        public LVGeneratorController(LVAcqEmsDaiDataReceiver dr)
        {
            // The instrument is set to Pmsm, not to a generator-specific value.
            instrument = LVEmsGlobal.Instrument.Pmsm;
            dataReceiver = dr;
        }

        /// <summary>
        /// Command to open generator control
        /// </summary>
        /// <returns></returns>
        public bool OpenGeneratorCtrl()
        {
            // Registers this controller with the receiver before the open command is queued.
            dataReceiver.SetGeneratorCtrlController(this);
            generatorCtrlOpened = true;
            LVEmsCommand emsCommand = new LVEmsCommand();
            emsCommand.name = LVEmsGlobal.Commands.OpenGeneratorCtrl;
            emsCommand.command = new byte[1];
            emsCommand.command[0] = 0x0E;
            emsCommand.length = 0;
            emsCommand.module = LVEmsGlobal.Module.Module9063;
            // Always queues the command, even when an identical one is already waiting.
            return dataReceiver.AddCommand9063(emsCommand, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Command to close generator control
        /// </summary>
        /// <returns></returns>
        public bool CloseGeneratorCtrl()
        {
            // The flag is cleared before the close command is queued, so it reads false even if
            // queuing fails.
            generatorCtrlOpened = false;
            LVEmsCommand emsCommand = new LVEmsCommand();
            emsCommand.name = LVEmsGlobal.Commands.CloseGeneratorCtrl;
            emsCommand.command = new byte[1];
            emsCommand.command[0] = 0x0F;
            emsCommand.length = 0;
            emsCommand.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(emsCommand, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Command to set generator control type: AngleControl, FiringControl, PmgmGen, DmgmGen, BrushlessGen
        /// </summary>
        /// <param name="type"></param>
        public void SetGeneratorCtrlType(LVEmsGeneratorCtrl.FunctionType type)
        {
            generatorCtrlType = type;
            // Every setter below resends the whole configuration, so changing one field costs two
            // packets.
            SetInitControl();
        }

        /// <summary>
        /// Command to get generator control type
        /// </summary>
        /// <returns></returns>
        public LVEmsGeneratorCtrl.FunctionType GetGeneratorCtrlType()
        {
            return generatorCtrlType;
        }

        /// <summary>
        /// Command to set generator control power (True/False)
        /// </summary>
        /// <param name="power"></param>
        public void SetGeneratorCtrlPower(bool power)
        {
            generatorCtrlPower = power;
            SetInitControl();
        }

        /// <summary>
        /// Command to get generator control power (True/False)
        /// </summary>
        /// <returns></returns>
        public bool GetGeneratorCtrlPower()
        {
            return generatorCtrlPower;
        }

        /// <summary>
        /// Command to set generator control nominal voltage (215v line to line)
        /// </summary>
        /// <param name="nominalVoltage"></param>
        public void SetGeneratorCtrlNominalVoltage(float nominalVoltage)
        {
            generatorCtrlNominalVoltage = nominalVoltage;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control live bus voltage threshold (Between 0 and 100%)
        /// </summary>
        /// <param name="liveBusVoltageThreshold"></param>
        public void SetGeneratorCtrlLiveBusVoltageThreshold(float liveBusVoltageThreshold)
        {
            generatorCtrlLiveBusVoltageThreshold = liveBusVoltageThreshold;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control voltage difference (Between 0 and 10%)
        /// </summary>
        /// <param name="voltageDifference"></param>
        public void SetGeneratorCtrlVoltageDifference(float voltageDifference)
        {
            generatorCtrlVoltageDifference = voltageDifference;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control frequency difference (Between 0 and 10%)
        /// </summary>
        /// <param name="frequencyDifference"></param>
        public void SetGeneratorCtrlFrequencyDifference(float frequencyDifference)
        {
            generatorCtrlFrequencyDifference = frequencyDifference;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control phase difference (Between 0 and 90 degrees)
        /// </summary>
        /// <param name="phaseDifference"></param>
        public void SetGeneratorCtrlPhaseDifference(float phaseDifference)
        {
            generatorCtrlPhaseDifference = phaseDifference;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control delay time for closing the CB (Between 0 and 10 s)
        /// </summary>
        /// <param name="cbOperateTime"></param>
        public void SetGeneratorCtrlCBOperateTime(float cbOperateTime)
        {
            generatorCtrlCBOperateTime = cbOperateTime;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control relay output: Off, High, Low
        /// </summary>
        /// <param name="relayOutput"></param>
        public void SetGeneratorCtrlRelayOutput(LVEmsGeneratorCtrl.RelayOutputEnum relayOutput)
        {
            generatorCtrlRelayOutput = relayOutput;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control dead bus voltage threshold (Between 0 and 100%)
        /// </summary>
        /// <param name="deadBusVoltageThreshold"></param>
        public void SetGeneratorCtrlDeadBusVoltageThreshold(float deadBusVoltageThreshold)
        {
            generatorCtrlDeadBusVoltageThreshold = deadBusVoltageThreshold;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control dead time before closing the CB (Between 0 and 100 s)
        /// </summary>
        /// <param name="deadTime"></param>
        public void SetGeneratorCtrlDeadTime(float deadTime)
        {
            generatorCtrlDeadTime = deadTime;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control generator voltage command
        /// </summary>
        /// <param name="generatorVoltageCommand"></param>
        public void SetGeneratorCtrlGeneratorVoltageCommand(float generatorVoltageCommand)
        {
            generatorCtrlGeneratorVoltageCommand = generatorVoltageCommand;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control voltage droop
        /// </summary>
        /// <param name="voltageDroop"></param>
        public void SetGeneratorCtrlVoltageDroop(float voltageDroop)
        {
            generatorCtrlVoltageDroop = voltageDroop;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control control mode (Manual/Automatic)
        /// </summary>
        /// <param name="controlMode"></param>
        public void SetGeneratorCtrlControlMode(LVEmsGeneratorCtrl.ControlModeEnum controlMode)
        {
            generatorCtrlControlMode = controlMode;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control firing angle
        /// </summary>
        /// <param name="firingAngle"></param>
        public void SetGeneratorCtrlFiringAngle(float firingAngle)
        {
            generatorCtrlFiringAngle = firingAngle;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control min firing angle limit
        /// </summary>
        /// <param name="minFiringAngleLimit"></param>
        public void SetGeneratorCtrlMinFiringAngleLimit(float minFiringAngleLimit)
        {
            generatorCtrlMinFiringAngleLimit = minFiringAngleLimit;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control max firing angle limit
        /// </summary>
        /// <param name="maxFiringAngleLimit"></param>
        public void SetGeneratorCtrlMaxFiringAngleLimit(float maxFiringAngleLimit)
        {
            generatorCtrlMaxFiringAngleLimit = maxFiringAngleLimit;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control voltage proportionnal gain (Kpv)
        /// </summary>
        /// <param name="voltageKp"></param>
        public void SetGeneratorCtrlVoltageKp(float voltageKp)
        {
            generatorCtrlVoltageKp = voltageKp;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control voltage integral gain (Kiv)
        /// </summary>
        /// <param name="voltageKi"></param>
        public void SetGeneratorCtrlVoltageKi(float voltageKi)
        {
            generatorCtrlVoltageKi = voltageKi;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control speed command
        /// </summary>
        /// <param name="speedCommand"></param>
        public void SetGeneratorCtrlSpeedCommand(float speedCommand)
        {
            generatorCtrlSpeedCommand = speedCommand;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control speed droop (Not implemented by the microcontroller)
        /// </summary>
        /// <param name="speedDroop"></param>
        public void SetGeneratorCtrlSpeedDroop(float speedDroop)
        {
            // The value is still packed and sent in byte 16.
            generatorCtrlSpeedDroop = speedDroop;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control acceleration (Not implemented by the microcontroller)
        /// </summary>
        /// <param name="acceleration"></param>
        public void SetGeneratorCtrlAcceleration(float acceleration)
        {
            // The value is still packed and sent in byte 17, unscaled.
            generatorCtrlAcceleration = acceleration;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control proportionnal gain (kp)
        /// </summary>
        /// <param name="kp"></param>
        public void SetGeneratorCtrlKp(float kp)
        {
            generatorCtrlKp = kp;
            SetInitControl();
        }

        /// <summary>
        /// Command to set generator control derivative gain (kd)
        /// </summary>
        /// <param name="kd"></param>
        public void SetGeneratorCtrlKd(float kd)
        {
            generatorCtrlKd = kd;
            SetInitControl();
        }

        public bool GeneratorCtrlOpened
        {
            get
            {
                return generatorCtrlOpened;
            }
        }

        /// <summary>
        /// Command to refresh all the generator control setup
        /// </summary>
        public void RefreshGeneratorCtrl(LVEmsGlobal.PoolAdding poolAdding)
        {
            AskGeneratorCtrlData(poolAdding);
        }

        /// <summary>
        /// Command to Ask the generator control data
        /// </summary>
        /// <returns></returns>
        private bool AskGeneratorCtrlData(LVEmsGlobal.PoolAdding poolAdding)
        {
            LVEmsCommand emsCommand = new LVEmsCommand();
            emsCommand.name = LVEmsGlobal.Commands.AskGeneratorCtrlData;
            emsCommand.command = new byte[0];	// No data in the command
            // The request sets length to 13, while the open, close and settings commands use 0.
            emsCommand.length = 13;
            emsCommand.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(emsCommand, poolAdding);
        }

        /// <summary>
        /// Convert the 13 generator control data received from the Acq board into real data
        /// data[0] = generator operation mode
        /// data[1] = generator current phase 1
        /// data[2] = generator current phase 2
        /// data[3] = generator current phase 3
        /// data[4] = generator RMS voltage
        /// data[5] = generator Frequency
        /// data[6] = generator Speed
        /// </summary>
        /// <param name="data"></param>
        /// <param name="realData"></param>
        public void ConvertData(byte[] data, float[] realData)
        {
            realData[0] = data[0];
            realData[1] = data[1] * 256 + data[2];
            realData[2] = data[3] * 256 + data[4];
            realData[3] = data[5] * 256 + data[6];
            realData[4] = data[7] * 256 + data[8];
            realData[5] = data[9] * 256 + data[10];
            realData[6] = data[11] * 256 + data[12];
        }

        /// <summary>
        /// Command to set the init control
        /// </summary>
        /// <returns></returns>
        public bool SetInitControl()
        {
            byte dummy = 0x00;
            // The type code is the enum value plus 30, so enum value 0 gives 30. This relies on
            // the enum's numeric values.
            initCtrl[0] = (byte)((int)generatorCtrlType + 30);
            initCtrl[1] = 0x00;
            // The AC network index plus one, times 32, fills the upper bits. The power flag is
            // ORed into bit 0, so index 0 with power on gives 0x21.
            initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1) * 32);
            initCtrl[3] |= (byte)((generatorCtrlPower) ? 0x01 : 0x00);
            initCtrl[4] = 0x00;
            // Byte 4 is 0x40 for High, 0x80 for Low, and 0x00 for any other relay output.
            // Automatic mode then adds 0x20, so High plus Automatic gives 0x60.
            if (generatorCtrlRelayOutput == LVEmsGeneratorCtrl.RelayOutputEnum.High)
            {
                initCtrl[4] = 0x40;
            }
            if (generatorCtrlRelayOutput == LVEmsGeneratorCtrl.RelayOutputEnum.Low)
            {
                initCtrl[4] = 0x80;
            }
            if (generatorCtrlControlMode == LVEmsGeneratorCtrl.ControlModeEnum.Automatic)
            {
                initCtrl[4] += 0x20;
            }

            // The thresholds go out in volts. With the defaults, 90 % of 208 V is 187.2 (two
            // bytes), and 10 % of 208 V is 20.8 (two bytes).
            Utils.ConvertFloatInTwoBytes((generatorCtrlLiveBusVoltageThreshold * generatorCtrlNominalVoltage) / 100f, ref initCtrl[5], ref initCtrl[6]);
            // These fields keep only the low byte. With the defaults, the voltage difference gives
            // 10.4, the frequency difference 0.2 × 100 gives 20, the phase difference gives 20,
            // the CB time 0.05 × 100 gives 5, and the dead time 1 × 10 gives 10.
            Utils.ConvertFloatInTwoBytes((generatorCtrlVoltageDifference * generatorCtrlNominalVoltage) / 100f, ref dummy, ref initCtrl[7]);
            Utils.ConvertFloatInTwoBytes(generatorCtrlFrequencyDifference * 100f, ref dummy, ref initCtrl[8]);
            Utils.ConvertFloatInTwoBytes(generatorCtrlPhaseDifference, ref dummy, ref initCtrl[9]);
            Utils.ConvertFloatInTwoBytes(generatorCtrlCBOperateTime * 100f, ref dummy, ref initCtrl[10]);
            Utils.ConvertFloatInTwoBytes((generatorCtrlDeadBusVoltageThreshold * generatorCtrlNominalVoltage) / 100f, ref initCtrl[11], ref initCtrl[12]);
            Utils.ConvertFloatInTwoBytes(generatorCtrlDeadTime * 10f, ref dummy, ref initCtrl[13]);
            // The speed command is sent unscaled over two bytes, so 1800 becomes 1800.
            Utils.ConvertFloatInTwoBytes(generatorCtrlSpeedCommand, ref initCtrl[14], ref initCtrl[15]);
            // The speed droop and the acceleration are sent unscaled in one byte each, so values
            // above 255 lose their high byte.
            Utils.ConvertFloatInTwoBytes(generatorCtrlSpeedDroop, ref dummy, ref initCtrl[16]);
            Utils.ConvertFloatInTwoBytes(generatorCtrlAcceleration, ref dummy, ref initCtrl[17]);
            // The gains are scaled by 512. With the defaults, a Kp of 20 becomes 10240 and a Kd of
            // 40 becomes 20480, so a gain near 64 reaches 32768.
            Utils.ConvertFloatInTwoBytes(generatorCtrlKp * 512f, ref initCtrl[18], ref initCtrl[19]);
            Utils.ConvertFloatInTwoBytes(generatorCtrlKd * 512f, ref initCtrl[20], ref initCtrl[21]);
            // The voltage command is sent in tenths of a volt, so 208 V becomes 2080. The voltage
            // droop is sent unscaled.
            Utils.ConvertFloatInTwoBytes(generatorCtrlGeneratorVoltageCommand * 10f, ref initCtrl[22], ref initCtrl[23]);
            Utils.ConvertFloatInTwoBytes(generatorCtrlVoltageDroop, ref initCtrl[24], ref initCtrl[25]);
            // Angles map 0–180 degrees onto 0–4095. With the defaults, 120 degrees becomes 2730
            // and 40 degrees becomes 910.
            Utils.ConvertFloatInTwoBytes((generatorCtrlFiringAngle / 180f) * 4095f, ref initCtrl[26], ref initCtrl[27]);
            Utils.ConvertFloatInTwoBytes((generatorCtrlMinFiringAngleLimit / 180f) * 4095f, ref initCtrl[28], ref initCtrl[29]);
            Utils.ConvertFloatInTwoBytes((generatorCtrlMaxFiringAngleLimit / 180f) * 4095f, ref initCtrl[30], ref initCtrl[31]);

            LVEmsCommand emsCommand = new LVEmsCommand();
            emsCommand.name = LVEmsGlobal.Commands.SetInitControl;
            // The command holds the initCtrl array itself, so later writes into initCtrl are seen
            // through this command.
            emsCommand.command = initCtrl;
            emsCommand.length = 0;
            emsCommand.module = LVEmsGlobal.Module.Module9063;
            // The result of the first packet is ignored. The return value reflects only the second
            // packet.
            dataReceiver.AddCommand9063(emsCommand, LVEmsGlobal.PoolAdding.Always);

            initCtrlPkt2[0] = (byte)((int)generatorCtrlType + 30);
            // 0x10 in byte 1 marks the second packet, which carries the voltage loop gains.
            initCtrlPkt2[1] = 0x10;
            initCtrlPkt2[3] = (byte)(((int)dataReceiver.ACNetwork + 1) * 32);
            initCtrlPkt2[3] |= (byte)((generatorCtrlPower) ? 0x01 : 0x00);

            // With the defaults, a Kp of 5 becomes 2560, and a Ki of 20 becomes 20 / 200 × 32767 ≈
            // 3276.7.
            Utils.ConvertFloatInTwoBytes(generatorCtrlVoltageKp * 512f, ref initCtrlPkt2[4], ref initCtrlPkt2[5]);
            Utils.ConvertFloatInTwoBytes(generatorCtrlVoltageKi / 200f * 32767f, ref initCtrlPkt2[6], ref initCtrlPkt2[7]);
            emsCommand = new LVEmsCommand();
            emsCommand.name = LVEmsGlobal.Commands.SetInitControl;
            emsCommand.command = initCtrlPkt2;
            emsCommand.length = 0;
            emsCommand.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(emsCommand, LVEmsGlobal.PoolAdding.Always);
        }
    }
}
