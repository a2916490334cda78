namespace RaltaLia.GarmeTec.Acq
{
    using RaltaLia.GarmeTec.PrivoTia;
    using System;

    /// <summary>
    /// Holds every setting that the two settings packets carry. Each setter stores its value and
    /// then resends both packets, so the module always receives the full set of settings.
    /// </summary>
    internal class LVDfigController : LVEmsInstrumentController
    {
        private LVEmsDfig.FunctionType dfigType;
        private bool dfigOpened = false;
        private bool dfigPower = false;
        private int dfigSpeedCommand = 1000;
        private LVEmsDfig.SpeedControlEnum dfigSpeedControl;
        private float dfigSpeedKp = 25;
        private float dfigSpeedKi = 25;
        private float dfigIq = 3;
        private float dfigFluxKp = 1;
        private float dfigFluxKi = 2;
        private float dfigTorqueKp = 1;
        private float dfigTorqueKi = 2;
        private float dfigReactiveKp = 5;
        private float dfigReactiveKi = 15;
        private float dfigNominalVoltage = 208;
        private float dfigLiveBusVoltageThreshold = 90;
        private float dfigVoltageDifference = 5;
        private float dfigFrequencyDifference = 0.2f;
        private float dfigPhaseDifference = 20;
        private float dfigCBOperateTime = 0.05f;
        private LVEmsDfig.RelayOutputEnum dfigRelayOutput;
        private float dfigDeadBusVoltageThreshold = 10;
        private float dfigDeadTime = 1;
        private float dfigTipSpeed = 8;
        private float dfigTurbineDiameter = 1.15f;
        private float dfigTotalGearRatio = 12;

        /// <summary>
        /// Sets the instrument to Dfig. The controller shares the receiver passed in, which it uses
        /// to queue all of its commands.
        /// </summary>
        public LVDfigController(LVAcqEmsDaiDataReceiver dr)
        {
            instrument = LVEmsGlobal.Instrument.Dfig;
            dataReceiver = dr;
        }

        /// <summary>
        /// Command to open dfig
        /// </summary>
        /// <returns></returns>
        public bool OpenDfig()
        {
            // Registers this controller with the receiver before the open command is queued.
            dataReceiver.SetDfigController(this);
            dfigOpened = true;
            LVEmsCommand emsCommand = new LVEmsCommand();
            emsCommand.name = LVEmsGlobal.Commands.OpenDfig;
            emsCommand.command = new byte[1];
            emsCommand.command[0] = 0x12;
            emsCommand.length = 0;
            emsCommand.module = LVEmsGlobal.Module.Module9063;
            // Always queues the command, even when an identical open command is already waiting,
            // so every call reaches the module.
            return dataReceiver.AddCommand9063(emsCommand, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Command to close dfig
        /// </summary>
        /// <returns></returns>
        public bool CloseDfig()
        {
            // The flag is cleared before the close command is queued, so it reads false even if
            // queuing fails.
            dfigOpened = false;
            LVEmsCommand emsCommand = new LVEmsCommand();
            emsCommand.name = LVEmsGlobal.Commands.CloseDfig;
            emsCommand.command = new byte[1];
            emsCommand.command[0] = 0x13;
            emsCommand.length = 0;
            emsCommand.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(emsCommand, LVEmsGlobal.PoolAdding.Always);
        }

        public bool DfigOpened
        {
            get
            {
                return dfigOpened;
            }
        }

        /// <summary>
        /// Command to set the Dfig type
        /// </summary>
        /// <param name="type"></param>
        public void SetDfigType(LVEmsDfig.FunctionType type)
        {
            dfigType = type;
            // Every setter below resends the whole configuration, so changing one field costs two
            // packets.
            SetInitControl();
        }

        /// <summary>
        /// Command to get the Dfig type
        /// </summary>
        /// <returns></returns>
        public LVEmsDfig.FunctionType GetDfigType()
        {
            return dfigType;
        }

        /// <summary>
        /// Command to set the nominal voltage when the Dfig operates (215v Line to Line)
        /// </summary>
        /// <param name="nominalVoltage"></param>
        public void SetDfigNominalVoltage(float nominalVoltage)
        {
            dfigNominalVoltage = nominalVoltage;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig power (True/False)
        /// </summary>
        /// <param name="power"></param>
        public void SetDfigPower(bool power)
        {
            dfigPower = power;
            SetInitControl();
        }

        /// <summary>
        /// Command to get the Dfig power (True/False)
        /// </summary>
        /// <returns></returns>
        public bool GetDfigPower()
        {
            return dfigPower;
        }

        /// <summary>
        /// Command to set the Dfig Live Bus Voltage Threshold (Between 0 and 100%)
        /// </summary>
        /// <param name="liveBusVoltageThreshold"></param>
        public void SetDfigLiveBusVoltageThreshold(float liveBusVoltageThreshold)
        {
            dfigLiveBusVoltageThreshold = liveBusVoltageThreshold;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig Voltage Difference (VDIF) setting (Between 0 and 10%)
        /// </summary>
        /// <param name="voltageDifference"></param>
        public void SetDfigVoltageDifference(float voltageDifference)
        {
            dfigVoltageDifference = voltageDifference;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig Frequency difference (Between 0 and 10%)
        /// </summary>
        /// <param name="frequencyDifference"></param>
        public void SetDfigFrequencyDifference(float frequencyDifference)
        {
            dfigFrequencyDifference = frequencyDifference;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig Phase Difference (Between 0 and 90 degrees)
        /// </summary>
        /// <param name="phaseDifference"></param>
        public void SetDfigPhaseDifference(float phaseDifference)
        {
            dfigPhaseDifference = phaseDifference;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig Delay Time for closing the CB (Between 0 and 10 s)
        /// </summary>
        /// <param name="cbOperateTime"></param>
        public void SetDfigCBOperateTime(float cbOperateTime)
        {
            dfigCBOperateTime = cbOperateTime;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig relay output
        /// </summary>
        /// <param name="relayOutput"></param>
        public void SetDfigRelayOutput(LVEmsDfig.RelayOutputEnum relayOutput)
        {
            dfigRelayOutput = relayOutput;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig Dead Bus Voltage Threshold (Between 0 and 100%)
        /// </summary>
        /// <param name="deadBusVoltageThreshold"></param>
        public void SetDfigDeadBusVoltageThreshold(float deadBusVoltageThreshold)
        {
            dfigDeadBusVoltageThreshold = deadBusVoltageThreshold;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig Delay Time before closing the CB (Between 0 and 100s)
        /// </summary>
        /// <param name="deadTime"></param>
        public void SetDfigDeadTime(float deadTime)
        {
            dfigDeadTime = deadTime;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig Tip Speed
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigTipSpeed(float value)
        {
            dfigTipSpeed = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig Turbine Diameter
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigTurbineDiameter(float value)
        {
            dfigTurbineDiameter = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig Total Gear Ratio
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigTotalGearRatio(float value)
        {
            dfigTotalGearRatio = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to get the Dfig Speed Control
        /// </summary>
        /// <returns></returns>
        public LVEmsDfig.SpeedControlEnum GetDfigSpeedControl()
        {
            return dfigSpeedControl;
        }

        /// <summary>
        /// Command to set the Dfig Speed Control
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigSpeedControl(LVEmsDfig.SpeedControlEnum value)
        {
            dfigSpeedControl = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig Speed Command
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigSpeedCommand(int value)
        {
            dfigSpeedCommand = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig speed proportional gain (Kps)
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigSpeedKp(float value)
        {
            dfigSpeedKp = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig speed integral gain (Kis)
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigSpeedKi(float value)
        {
            dfigSpeedKi = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig Iq
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigIq(float value)
        {
            dfigIq = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig flux proportional gain (Kpd)
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigFluxKp(float value)
        {
            dfigFluxKp = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig flux integral gain (Kid)
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigFluxKi(float value)
        {
            dfigFluxKi = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig torque proportional gain (Kpq)
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigTorqueKp(float value)
        {
            dfigTorqueKp = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig torque integral gain (Kiq)
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigTorqueKi(float value)
        {
            dfigTorqueKi = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig reactive power proportional gain (Kpps)
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigReactiveKp(float value)
        {
            dfigReactiveKp = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to set the Dfig reactive power integral gain (Kips)
        /// </summary>
        /// <param name="value"></param>
        public void SetDfigReactiveKi(float value)
        {
            dfigReactiveKi = value;
            SetInitControl();
        }

        /// <summary>
        /// Command to refresh all the Dfig setup
        /// </summary>
        public void RefreshDfig()
        {
            // Refresh only requests status data. It does not resend the settings.
            AskDfigData();
        }

        /// <summary>
        /// Command to Ask the Dfig data
        /// </summary>
        /// <returns></returns>
        private bool AskDfigData()
        {
            LVEmsCommand emsCommand = new LVEmsCommand();
            emsCommand.name = LVEmsGlobal.Commands.AskDfigData;
            emsCommand.command = new byte[0];	// No data in the command
            // Unlike the open, close and settings commands, which use 0, this request sets length
            // to 13.
            emsCommand.length = 13;
            emsCommand.module = LVEmsGlobal.Module.Module9063;
            // IfNotAdded keeps repeated refreshes from stacking duplicate requests in the pool.
            return dataReceiver.AddCommand9063(emsCommand, LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        /// <summary>
        /// Convert the Dfig data received from the Acq board into real data
        /// data[0] = Dfig operation mode
        /// data[1] = Dfig connection status
        /// data[2] = Cb status
        /// data[3] = Flux
        /// data[4] = Frequency
        /// data[5] = Speed
        /// data[6] = Nominal Speed
        /// </summary>
        /// <param name="data"></param>
        /// <param name="realData"></param>
        public void ConvertData(byte[] data, float[] realData)
        {
            realData[0] = data[0];		// Dfig operation mode
            realData[1] = data[1];		// Dfig connection status	
            realData[2] = data[2];		// Cb status	
            realData[3] = data[3] * 256 + data[4];		// Flux	
            realData[4] = data[5] * 256 + data[6];		// Frequency	
            realData[5] = data[7] * 256 + data[8];		// Speed	
            // This is the nominal speed, taken from bytes 9 and 10.
            realData[6] = data[9] * 256 + data[10];
        }

        /// <summary>
        /// Command to set the initial control of Dfig
        /// </summary>
        /// <returns></returns>
        public bool SetInitControl()
        {
            float dataF;
            byte dummy = 0x00;

            // Maps the function type to a code (34, 35 or 36). With any other type, byte 0 keeps
            // whatever it held before.
            switch (dfigType)
            {
                case LVEmsDfig.FunctionType.VectorControl:
                    initCtrl[0] = 34;
                    break;
                case LVEmsDfig.FunctionType.DfigSingleConverter:
                    initCtrl[0] = 35;
                    break;
                case LVEmsDfig.FunctionType.DfigDualConverter:
                    initCtrl[0] = 36;
                    break;
            }

            initCtrl[1] = 0x00;
            // The AC network index plus one, times 32, fills the upper bits of byte 3. Index 0
            // gives 0x20. The speed-source and power flags use the lower bits and are added on
            // top.
            initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1) * 32);
            // 0x02 marks speed control from AI1.
            initCtrl[3] += (byte)(((dfigSpeedControl == LVEmsDfig.SpeedControlEnum.AI1)) ? 0x02 : 0x00);
            // 0x01 marks power on.
            initCtrl[3] += (byte)((dfigPower) ? 0x01 : 0x00);
            initCtrl[4] = 0x00;
            // Byte 4 is 0x40 for High, 0x80 for Low, and 0x00 for any other relay output.
            if (dfigRelayOutput == LVEmsDfig.RelayOutputEnum.High)
            {
                initCtrl[4] = 0x40;
            }
            if (dfigRelayOutput == LVEmsDfig.RelayOutputEnum.Low)
            {
                initCtrl[4] = 0x80;
            }

            // Percentage thresholds are sent as volts. With the defaults, 90 % of 208 V is 187.2.
            dataF = ((float)dfigLiveBusVoltageThreshold * (float)dfigNominalVoltage) / 100f;
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrl[5], ref initCtrl[6]);

            // Only the low byte is kept because dummy takes the high byte. With the defaults, 5 %
            // of 208 V is 10.4.
            dataF = ((float)dfigVoltageDifference * (float)dfigNominalVoltage) / 100f;
            Utils.ConvertFloatInTwoBytes(dataF, ref dummy, ref initCtrl[7]);

            // The frequency difference is scaled by 100, so 0.2 is sent as 20. Only the low byte
            // is kept.
            dataF = ((float)dfigFrequencyDifference * 100f);
            Utils.ConvertFloatInTwoBytes(dataF, ref dummy, ref initCtrl[8]);

            // The phase difference is sent unscaled in one byte, so 20 degrees is sent as 20.
            dataF = ((float)dfigPhaseDifference);
            Utils.ConvertFloatInTwoBytes(dataF, ref dummy, ref initCtrl[9]);

            // The CB time is sent in hundredths of a second, so 0.05 s becomes 5. One byte holds
            // it, so larger times lose their high byte.
            dataF = ((float)dfigCBOperateTime * 100f);
            Utils.ConvertFloatInTwoBytes(dataF, ref dummy, ref initCtrl[10]);

            // The dead bus threshold is sent in volts over two bytes. With the defaults, 10 % of
            // 208 V is 20.8.
            dataF = ((float)dfigDeadBusVoltageThreshold * (float)dfigNominalVoltage) / 100f;
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrl[11], ref initCtrl[12]);

            // The dead time is sent in tenths of a second, so 1 s becomes 10, in one byte.
            dataF = ((float)dfigDeadTime * 10f);
            Utils.ConvertFloatInTwoBytes(dataF, ref dummy, ref initCtrl[13]);

            // The speed field depends on the function type. For any other type, dataF still holds
            // the dead-time value from above.
            switch (dfigType)
            {
                case LVEmsDfig.FunctionType.VectorControl:
                    // Vector control sends the speed magnitude, so -1000 and 1000 both give 1000.
                    dataF = (float)Math.Abs(dfigSpeedCommand);
                    break;
                case LVEmsDfig.FunctionType.DfigSingleConverter:
                    // The single converter derives speed from tip speed, gear ratio and diameter,
                    // scaled by 10. With the defaults, 8 × 60 × 12 / 1.15 / π × 10 ≈ 15943. A zero
                    // diameter divides by zero.
                    dataF = (float)dfigTipSpeed * 60f * dfigTotalGearRatio / dfigTurbineDiameter / (float)Math.PI * 10f;
                    break;
                case LVEmsDfig.FunctionType.DfigDualConverter:
                    // The dual converter sends the signed speed command unchanged.
                    dataF = (float)dfigSpeedCommand;
                    break;
            }
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrl[14], ref initCtrl[15]);

            switch (dfigType)
            {
                case LVEmsDfig.FunctionType.VectorControl:
                case LVEmsDfig.FunctionType.DfigSingleConverter:
                case LVEmsDfig.FunctionType.DfigDualConverter:
                    // Iq is scaled by 10 for all three types, so the default 3 becomes 30.
                    dataF = ((float)dfigIq * 10f);
                    break;
            }
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrl[16], ref initCtrl[17]);

            // Proportional gains are scaled by 512, so a Kp of 1 becomes 512.
            dataF = ((float)dfigFluxKp * 512f);
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrl[18], ref initCtrl[19]);

            // Integral gains are scaled as a fraction of 200 mapped onto 32767. With the default
            // Ki of 2, 2 / 200 × 32767 ≈ 327.7.
            dataF = ((float)dfigFluxKi / 200f * 32767f);
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrl[20], ref initCtrl[21]);

            dataF = ((float)dfigTorqueKp * 512f);
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrl[22], ref initCtrl[23]);

            dataF = ((float)dfigTorqueKi / 200f * 32767f);
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrl[24], ref initCtrl[25]);

            // Speed gains use the same scaling. With the defaults, a Kp of 25 gives 12800, and a
            // Ki of 25 gives 25 / 200 × 32767 ≈ 4095.9.
            dataF = ((float)dfigSpeedKp * 512f);
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrl[26], ref initCtrl[27]);

            dataF = ((float)dfigSpeedKi / 200f * 32767f);
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrl[28], ref initCtrl[29]);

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

            switch (dfigType)
            {
                case LVEmsDfig.FunctionType.VectorControl:
                    initCtrlPkt2[0] = 34;
                    break;
                case LVEmsDfig.FunctionType.DfigSingleConverter:
                    initCtrlPkt2[0] = 35;
                    break;
                case LVEmsDfig.FunctionType.DfigDualConverter:
                    initCtrlPkt2[0] = 36;
                    break;
            }

            // 0x10 in byte 1 marks the second packet, which carries the reactive power gains.
            initCtrlPkt2[1] = 0x10;
            initCtrlPkt2[3] = (byte)(((int)dataReceiver.ACNetwork + 1) * 32);
            initCtrlPkt2[3] += (byte)(((dfigSpeedControl == LVEmsDfig.SpeedControlEnum.AI1)) ? 0x02 : 0x00);
            initCtrlPkt2[3] += (byte)((dfigPower) ? 0x01 : 0x00);
            // With the defaults, a Kp of 5 becomes 2560, and a Ki of 15 becomes 15 / 200 × 32767 ≈
            // 2457.5.
            dataF = ((float)dfigReactiveKp * 512f);
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrlPkt2[4], ref initCtrlPkt2[5]);

            dataF = ((float)dfigReactiveKi / 200f * 32767f);
            Utils.ConvertFloatInTwoBytes(dataF, ref initCtrlPkt2[6], ref initCtrlPkt2[7]);
            emsCommand = new LVEmsCommand();
            emsCommand.name = LVEmsGlobal.Commands.SetInitControl;
            emsCommand.command = initCtrlPkt2;
            emsCommand.length = 0;
            emsCommand.module = LVEmsGlobal.Module.Module9063;
            return dataReceiver.AddCommand9063(emsCommand, LVEmsGlobal.PoolAdding.Always);
        }
    }
}
