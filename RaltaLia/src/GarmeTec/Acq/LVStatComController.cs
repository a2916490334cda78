using RaltaLia.GarmeTec.PrivoTia;
using System;
using System.Linq;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Controls the StatCom instrument in the LVEmsMeasurement 
    /// application
    /// </summary>
    class LVStatComController : LVEmsInstrumentController
    {
        /// <summary>
        /// Tracks only that open or close was requested here; it is not confirmation from the
        /// bench.
        /// </summary>
        private bool statComOpened = false;
        private bool statComPower = false;

        /// <summary>
        /// StatCom is the default type, so a frame built before any type is set still carries a
        /// valid byte 0.
        /// </summary>
        private LVEmsStatCom.FunctionType statComType = LVEmsStatCom.FunctionType.StatCom;
        private LVEmsStatCom.CtrlMode statComCtrlMode;

        private float statComVdcRefCommand = 0.0f;
        private float statComVacRefCommand = 0.0f;
        private float statComIqRef = 0.0f;
        private int statComPhaseAjuster = 0;

        /// <summary>
        /// Default gains. Each one is scaled into two frame bytes by SetInitControl, so they reach
        /// the bench only once a setter or SetInitControl runs.
        /// </summary>
        private float statComActiveCurrentKp = 5.0f;
        private float statComActiveCurrentKi = 20.0f;
        private float statComReactiveCurrentKp = 10.0f;
        private float statComReactiveCurrentKi = 20.0f;
        private float statComDCBusVoltageKp = 5.0f;
        private float statComDCBusVoltageKi = 5.0f;
        private float statComACBusVoltageKp = 2.5f;
        private float statComACBusVoltageKi = 10.0f;

        public LVStatComController(LVAcqEmsDaiDataReceiver dr)
        {
            instrument = LVEmsGlobal.Instrument.StatCom;
            dataReceiver = dr;
        }

        /// <summary>
        /// Open the StatCom instrument in the bench
        /// </summary>
        /// <returns>True if the command was successfully
        /// added to the queue</returns>
        public bool OpenStatCom()
        {
            // The receiver is handed this controller before the open command is queued, so replies
            // that arrive once the instrument is open can be routed back here.
            dataReceiver.SetStatComController(this);

            statComOpened = true;

            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.OpenStatCom;
            cmd.command = new byte[1];
            cmd.command[0] = (byte)LVEmsInstrumentCommand.CommOpenStatCom;
            // Length 0 means no reply bytes are expected for this command.
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            // Always queues the command, even if an identical one is already pending, so open is
            // never dropped.
            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Close the StatCom instrument in the bench
        /// </summary>
        /// <returns>True if the command was successfully
        /// added to the queue</returns>
        public bool CloseStatCom()
        {
            // The flag is cleared before the command is queued and is not restored if queuing
            // fails.
            statComOpened = false;

            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.CloseStatCom;
            cmd.command = new byte[1];
            cmd.command[0] = (byte)LVEmsInstrumentCommand.CommCloseStatCom;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Set the StatCom instrument's type (StatCom or StaticSynchronousSeries)
        /// </summary>
        /// <param name="type">The type of the instrument</param>
        public void SetStatComType(LVEmsStatCom.FunctionType type)
        {
            // Every setter stores its value and then resends the whole frame, so the bench always
            // gets the full current parameter set rather than a single field.
            statComType = type;

            SetInitControl();
        }

        /// <summary>
        /// Get the StatCom instrument's type
        /// </summary>
        /// <returns>The StatCom instrument's type</returns>
        public LVEmsStatCom.FunctionType GetStatComType()
        {
            return statComType;
        }

        /// <summary>
        /// Set the StatCom instrument's Power
        /// </summary>
        /// <param name="power"> The StatCom 9063's power</param>
        public void SetStatComPower(bool power)
        {
            statComPower = power;

            SetInitControl();
        }

        /// <summary>
        /// The StatCom instrument's opened status
        /// </summary>
        public bool StatComOpened
        {
            get
            {
                return statComOpened;
            }
        }

        /// <summary>
        /// Get the StatCom instrument's power
        /// </summary>
        /// <returns>The StatCom instrument's power</returns>
        public bool GetStatComPower()
        {
            return statComPower;
        }

        /// <summary>
        /// Set the controlling mode of the StatCom
        /// </summary>
        /// <param name="ctrlMode">The StatCom controlling mode</param>
        public void SetStatComControlMode(LVEmsStatCom.CtrlMode ctrlMode)
        {
            statComCtrlMode = ctrlMode;

            SetInitControl();
        }

        /// <summary>
        /// Get the controlling mode of the StatCom
        /// </summary>
        /// <returns>The StatCom controlling mode</returns>
        public LVEmsStatCom.CtrlMode GetStatComControlMode()
        {
            return statComCtrlMode;
        }

        /// <summary>
        /// Set the DC voltage reference command
        /// </summary>
        public void SetStatComVdcRefCommand(float vdcRefCommand)
        {
            statComVdcRefCommand = vdcRefCommand;

            SetInitControl();
        }

        /// <summary>
        /// Set the AC voltage reference command
        /// </summary>
        public void SetStatComVacRefCommand(float vacRefCommand)
        {
            statComVacRefCommand = vacRefCommand;

            SetInitControl();
        }

        /// <summary>
        /// The frame encodes this value as iqRef * 100 + 200, so 0 is sent as 200.
        /// </summary>
        public void SetStatComIqRef(float iqRef)
        {
            statComIqRef = iqRef;
            SetInitControl();
        }

        /// <summary>
        /// Set the StatCom's PLL phase adjustment
        /// </summary>
        /// <param name="phaseAjuster">The PLL phase adjustment</param>
        public void SetStatComPhaseAjuster(int phaseAjuster)
        {
            statComPhaseAjuster = phaseAjuster;

            SetInitControl();
        }

        public void SetStatComActiveCurrentKp(float value)
        {
            statComActiveCurrentKp = value;
            SetInitControl();
        }

        public void SetStatComActiveCurrentKi(float value)
        {
            statComActiveCurrentKi = value;
            SetInitControl();
        }

        public void SetStatComReactiveCurrentKp(float value)
        {
            statComReactiveCurrentKp = value;
            SetInitControl();
        }

        public void SetStatComReactiveCurrentKi(float value)
        {
            statComReactiveCurrentKi = value;
            SetInitControl();
        }

        public void SetStatComDCBusVoltageKp(float value)
        {
            statComDCBusVoltageKp = value;
            SetInitControl();
        }

        public void SetStatComDCBusVoltageKi(float value)
        {
            statComDCBusVoltageKi = value;
            SetInitControl();
        }

        public void SetStatComACBusVoltageKp(float value)
        {
            statComACBusVoltageKp = value;
            SetInitControl();
        }

        public void SetStatComACBusVoltageKi(float value)
        {
            statComACBusVoltageKi = value;
            SetInitControl();
        }

        /// <summary>
        /// Refresh the StatCom data
        /// </summary>
        public void RefreshStatCom()
        {
            this.AskStatComData();
        }

        /// <summary>
        /// Add to the queue a command asking for StatCom data
        /// </summary>
        /// <returns>True if the command was successfully added</returns>
        private bool AskStatComData()
        {
            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.AskStatComData;
            cmd.command = new byte[0];
            // Expects 13 reply bytes, although ConvertData reads only the first 7.
            cmd.length = 13;
            cmd.module = LVEmsGlobal.Module.Module9063;

            //Use if not added in order to prevent to much requests!
            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);

        }

        /// <summary>
        /// Convert the data received from binary to physical units
        /// </summary>
        /// <param name="data">The raw data received from the instrument</param>
        /// <param name="realData">Place holder for the converted data</param>
        public void ConvertData(byte[] data, float[] realData)
        {
            // Byte 0 is copied as an unsigned value from 0 to 255.
            realData[0] = (byte)data[0];
            // The short cast makes each of these two big-endian words signed, so 0xFF 0xFE
            // converts to -2.
            realData[1] = (short)((data[1] << 8) + data[2]);
            realData[2] = (short)((data[3] << 8) + data[4]);
            // With no cast this word stays unsigned, from 0 to 65535.
            realData[3] = (data[5] << 8) + data[6];
        }

        /// <summary>
        /// Build the StatCom InitCtrl array and sends it via the
        /// LV9063SWithCommandFrame library.
        /// </summary>
        /// <returns>True if the command was successfully added to
        /// the queue</returns>
        public bool SetInitControl()
        {
            // Set control mode
            this.initCtrl[0] = (byte)statComType;

            // Set number of phases and set power on/off
            this.initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1) << 5); // 3 or 5 phases
            // Bits 5 and up hold ACNetwork + 1 and bit 0 holds power. The add cannot carry into
            // the phase bits because those bits are clear at bit 0.
            this.initCtrl[3] += (byte)(statComPower == true ? 1 : 0);

            // Set control mode
            this.initCtrl[4] = (byte)statComCtrlMode;

            // Each scaled value is written as two bytes by Utils.ConvertFloatInTwoBytes. Bytes 1,
            // 2, 5 and 6 are never written here and keep whatever initCtrl already holds.
            float tmpval;

            // Set current reference value
            tmpval = statComIqRef * 100 + 200;
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[7], ref this.initCtrl[8]);

            // Set two reference commands
            switch (statComType)
            {
                case LVEmsStatCom.FunctionType.StatCom:
                    // 800 V maps to 32767, so 400 V encodes as about 16383. Both switch branches
                    // compute the same value.
                    tmpval = (float)(statComVdcRefCommand * 32767 / 800 - 0);
                    break;
                default:
                    tmpval = (float)(statComVdcRefCommand * 32767 / 800);
                    break;
            }
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[9], ref this.initCtrl[10]);
            switch (statComType)
            {
                case LVEmsStatCom.FunctionType.StatCom:
                    // The line-to-line RMS value is turned into a phase peak (divide by sqrt 3,
                    // multiply by sqrt 2) and then scaled like Vdc. For example, 208 V gives about
                    // 169.8 V peak, which encodes as about 6956.
                    tmpval = (float)(statComVacRefCommand / Math.Sqrt(3) * Math.Sqrt(2) * 32767 / 800 - 0);
                    break;
                default:
                    tmpval = (float)(statComVacRefCommand / Math.Sqrt(3) * Math.Sqrt(2) * 32767 / 800);
                    break;
            }
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[11], ref this.initCtrl[12]);

            // Set Phase Ajuster
            tmpval = statComPhaseAjuster + 90;
            // An offset of 90 keeps negative adjustments positive, so -90 is sent as 0.
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[13], ref this.initCtrl[14]);

            // Set PID values for Active current control
            tmpval = statComActiveCurrentKp * 512;
            // Kp is scaled by 512, so the default of 5.0 encodes as 2560.
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[15], ref this.initCtrl[16]);
            // Ki is scaled so that 200 maps to 32767, so the default of 20.0 encodes as about
            // 3276.7.
            tmpval = statComActiveCurrentKi / 200 * 32767;
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[17], ref this.initCtrl[18]);

            // Set PID values for Reactive current control
            tmpval = statComReactiveCurrentKp * 512;
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[19], ref this.initCtrl[20]);
            tmpval = statComReactiveCurrentKi / 200 * 32767;
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[21], ref this.initCtrl[22]);

            // Set PID values for DC bus voltage control
            tmpval = statComDCBusVoltageKp * 512;
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[23], ref this.initCtrl[24]);
            tmpval = statComDCBusVoltageKi / 200 * 32767;
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[25], ref this.initCtrl[26]);

            // Set PID values for AC bus voltage control
            tmpval = statComACBusVoltageKp * 512;
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[27], ref this.initCtrl[28]);
            tmpval = statComACBusVoltageKi / 200 * 32767;
            Utils.ConvertFloatInTwoBytes(tmpval, ref this.initCtrl[29], ref this.initCtrl[30]);

            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.SetInitControl;
            // The command shares the controller's initCtrl array, so a later SetInitControl call
            // rewrites the bytes of a frame that is still queued.
            cmd.command = this.initCtrl;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return
                this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }
    }
}
