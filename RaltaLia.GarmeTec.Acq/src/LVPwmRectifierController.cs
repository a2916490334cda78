/*
 * Holds the settings of a PWM rectifier instrument and sends them to the acquisition hardware as
 * commands queued on the data receiver. OpenPwmRectifier registers this controller with the
 * receiver and queues an open command, and ClosePwmRectifier queues a close command. Every setter
 * stores one value and then calls SetInitControl, which re-encodes all current settings into the
 * shared initCtrl buffer and queues it as an INITIALIZE command, so each change resends the full
 * configuration. RefreshPwmRectifier queues a status request, and ConvertData turns a raw reply
 * into three floats.
 */
using RaltaLia.GarmeTec.PrivoTia.VirtualInstruments;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Utilities;
using RaltaLia.GarmeTec.Acq;




namespace RaltaLia.GarmeTec.Acq
{
    public class LVPwmRectifierController : LVEmsInstrumentController
    {
        /// <summary>
        /// Set by OpenPwmRectifier and cleared by ClosePwmRectifier before their commands are
        /// queued, so it stays set even when AddCommand9063 returns false.
        /// </summary>
        private bool pwmRectifierOpened;
        /// <summary>
        /// These defaults are what SetInitControl encodes until a setter changes them, whether or
        /// not the rectifier has been opened.
        /// </summary>
        private LVEmsPwmRectifier.FunctionType pwmRectifierType = LVEmsPwmRectifier.FunctionType.RECTIFIER;
        private bool pwmRectifierPower = false;
        private float pwmRectifierActiveCurrentCommand = 0.0f;
        private float pwmRectifierReactiveCurrentCommand = 0.0f;
        private int pwmRectifierPhaseAjuster = 0;
        /// <summary>
        /// Encoded as value*512, so the default 0.3 becomes 153.6 before conversion to two bytes.
        /// </summary>
        private float pwmRectifierActiveCurrentKp = 0.3f;
        /// <summary>
        /// Encoded as value/200*32767, so the default 4.0 becomes about 655.34.
        /// </summary>
        private float pwmRectifierActiveCurrentKi = 4.0f;
        private float pwmRectifierReactiveCurrentKp = 0.3f;
        private float pwmRectifierReactiveCurrentKi = 4.0f;
        /// <summary>
        /// Encoded as value*32767/800, so the default 200 becomes 8191.75; it is only sent for
        /// RECTIFIER or DCCHOPPER.
        /// </summary>
        private float pwmRectifierDCBusVoltage = 200.0f;
        private float pwmRectifierControllerKp = 3.0f;
        private float pwmRectifierControllerKi = 4.0f;
        /// <summary>
        /// Sent unscaled, and only for RECTIFIER or DCCHOPPER.
        /// </summary>
        private float pwmRectifierDutyCycle = 25.0f;


        /// <summary>
        /// Only records the instrument kind and the receiver; no command is queued until a method
        /// below is called.
        /// </summary>
        public LVPwmRectifierController(LVAcqEmsDaiDataReceiver dr)
        {
            this.instrument = LVEmsGlobal.Instrument.INST_PWM_RECTIFIER;
            dataReceiver = dr;
        }

        /// <summary>
        /// The receiver registration comes before the open command is queued. The result is the
        /// return value of AddCommand9063 for the open command.
        /// </summary>
        public bool OpenPwmRectifier()
        {
            this.dataReceiver.SetPwmRectifierController(this);
            this.pwmRectifierOpened = true;
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.OPENPWMRECTIFIER;
            cmd.command = new byte[1];
            cmd.command[0] = 0x04;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.ELECTRICAL;
            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.EMPTY);
        }

        /// <summary>
        /// Does not undo the receiver registration made by OpenPwmRectifier.
        /// </summary>
        public bool ClosePwmRectifier()
        {
            this.pwmRectifierOpened = false;
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.CLOSEPWMRECTIFIER;
            cmd.command = new byte[1];
            cmd.command[0] = 0x05;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.ELECTRICAL;
            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.EMPTY);
        }
        /// <summary>
        /// The type is written to initCtrl byte 0 and decides whether SetInitControl fills bytes 23
        /// to 30.
        /// </summary>
        public void SetPwmRectifierType(LVEmsPwmRectifier.FunctionType type)
        {
            this.pwmRectifierType = type;
            this.SetInitControl();
        }

        public LVEmsPwmRectifier.FunctionType GetPwmRectifierType()
        {
            return this.pwmRectifierType;
        }
        public void SetPwmRectifierPower(bool power)
        {
            this.pwmRectifierPower = power;
            this.SetInitControl();
        }

        public bool GetPwmRectifierPower()
        {
            return this.pwmRectifierPower;
        }

        public bool PwmRectifierOpened
        {
            get { return this.pwmRectifierOpened; }
        }
        public void SetPwmRectifierActiveCurrentCommand(float activeCurrentCommand)
        {
            this.pwmRectifierActiveCurrentCommand = activeCurrentCommand;
            this.SetInitControl();
        }

        public void SetPwmRectifierReactiveCurrentCommand(float reactiveCurrentCommand)
        {
            this.pwmRectifierReactiveCurrentCommand = reactiveCurrentCommand;
            this.SetInitControl();
        }

        public void SetPwmRectifierPhaseAjuster(int phaseAjuster)
        {
            this.pwmRectifierPhaseAjuster = phaseAjuster;
            this.SetInitControl();
        }

        public void SetPwmRectifierActiveCurrentKp(float activeCurrentKp)
        {
            this.pwmRectifierActiveCurrentKp = activeCurrentKp;
            this.SetInitControl();
        }

        public void SetPwmRectifierActiveCurrentKi(float activeCurrentKi)
        {
            this.pwmRectifierActiveCurrentKi = activeCurrentKi;
            this.SetInitControl();
        }

        public void SetPwmRectifierReactiveCurrentKp(float reactiveCurrentKp)
        {
            this.pwmRectifierReactiveCurrentKp = reactiveCurrentKp;
            this.SetInitControl();
        }

        public void SetPwmRectifierReactiveCurrentKi(float reactiveCurrentKi)
        {
            this.pwmRectifierReactiveCurrentKi = reactiveCurrentKi;
            this.SetInitControl();
        }

        public void SetPwmRectifierDCBusVoltage(float value)
        {
            this.pwmRectifierDCBusVoltage = value;
            this.SetInitControl();
        }

        public void SetPwmRectifierControllerKp(float value)
        {
            this.pwmRectifierControllerKp = value;
            this.SetInitControl();
        }

        public void SetPwmRectifierControllerKi(float value)
        {
            this.pwmRectifierControllerKi = value;
            this.SetInitControl();
        }
        public void SetPwmRectifierDutyCycle(float value)
        {
            this.pwmRectifierDutyCycle = value;
            this.SetInitControl();
        }
        /// <summary>
        /// The bool result of the request is discarded.
        /// </summary>
        public void RefreshPwmRectifier()
        {
            this.AskPwmRectifierData();
        }

        /// <summary>
        /// Sends an empty payload with a length of 0x0D and uses the NOTEMPTY pool mode, unlike the
        /// open, close and initialize commands, which use EMPTY.
        /// </summary>
        private bool AskPwmRectifierData()
        {
            LVEmsCommand cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.ASKPWMRECTIFIERINFO;
            cmd.command = new byte[0];
            cmd.length = 0x0D;
            cmd.module = LVEmsGlobal.Module.ELECTRICAL;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.NOTEMPTY);
        }

        /// <summary>
        /// Byte 0 is copied as is, and bytes 1–2 and 3–4 are each read as a high byte then a low
        /// byte, so 0x01, 0x2C gives 300. Needs at least 5 input bytes and 3 output slots.
        /// </summary>
        public void ConvertData(byte[] data, float[] realData)
        {
            realData[0] = (float)data[0];
            realData[1] = (float)(data[1] * 256 + data[2]);
            realData[2] = (float)(data[3] * 256 + data[4]);
        }


        /// <summary>
        /// Rebuilds the whole initialization frame from the fields each time it is called, so the
        /// order in which the setters run does not matter.
        /// </summary>
        public bool SetInitControl()
        {
            float temp;
            LVEmsCommand cmd;


            initCtrl[0] = (byte)this.pwmRectifierType;
            // The upper bits of byte 3 carry ACNetwork+1 times 0x20 (an ACNetwork value of 1 gives
            // 0x40), and the power flag goes in bit 0.
            initCtrl[3] = (byte)(((int)this.dataReceiver.ACNetwork + 1) * 0x20);
            initCtrl[3] += (byte)(this.pwmRectifierPower ? 0x01 : 0x00);

            // Both branches apply the same encoding, command*100+200, so a command of 1.5 becomes
            // 350 and 0 becomes 200.
            if (pwmRectifierType == LVEmsPwmRectifier.FunctionType.RECTIFIER)
            {
                temp = (pwmRectifierActiveCurrentCommand*100.0f) + 200.0f;
            }
            else
            {
                temp = (pwmRectifierActiveCurrentCommand * 100.0f) + 200.0f;
            }
            Utils.ConvertFloatInTwoBytes(temp, ref initCtrl[9], ref initCtrl[10]);

            if (pwmRectifierType == LVEmsPwmRectifier.FunctionType.RECTIFIER)
            {
                temp = (pwmRectifierReactiveCurrentCommand *100.0f) + 200.0f;
            }
            else
            {
                temp = (pwmRectifierReactiveCurrentCommand * 100.0f) + 200.0f;
            }
            Utils.ConvertFloatInTwoBytes(temp, ref initCtrl[11], ref initCtrl[12]);

            // The phase adjuster is offset by 90, so -90 encodes as 0 and 0 encodes as 90.
            temp = (float)(pwmRectifierPhaseAjuster + 90);
            Utils.ConvertFloatInTwoBytes(temp, ref initCtrl[13], ref initCtrl[14]);

            temp = pwmRectifierActiveCurrentKp * (float)512.0;
            Utils.ConvertFloatInTwoBytes(temp, ref initCtrl[15], ref initCtrl[16]);

            temp = (pwmRectifierActiveCurrentKi / (float)200.0) * (float)32767.0;
            Utils.ConvertFloatInTwoBytes(temp, ref initCtrl[17], ref initCtrl[18]);

            temp = pwmRectifierReactiveCurrentKp * (float)512.0;
            Utils.ConvertFloatInTwoBytes(temp, ref initCtrl[19], ref initCtrl[20]);

            temp = (pwmRectifierReactiveCurrentKi / (float)200.0) * (float)32767.0;
            Utils.ConvertFloatInTwoBytes(temp, ref initCtrl[21], ref initCtrl[22]);
            // For any other type, bytes 23 to 30 are not rewritten and keep whatever an earlier
            // call left in initCtrl.
            if (pwmRectifierType == LVEmsPwmRectifier.FunctionType.RECTIFIER || pwmRectifierType == LVEmsPwmRectifier.FunctionType.DCCHOPPER)
            {
                temp = (pwmRectifierDCBusVoltage * (float)32767.0) / (float)800.0;
                Utils.ConvertFloatInTwoBytes(temp, ref initCtrl[23], ref initCtrl[24]);
                
                temp = pwmRectifierControllerKp * (float)512.0;
                Utils.ConvertFloatInTwoBytes(temp, ref initCtrl[25], ref initCtrl[26]);

                temp = (pwmRectifierControllerKi / (float)200.0) * (float)32767.0;
                Utils.ConvertFloatInTwoBytes(temp, ref initCtrl[27], ref initCtrl[28]);

                temp = pwmRectifierDutyCycle;
                Utils.ConvertFloatInTwoBytes(temp, ref initCtrl[29], ref initCtrl[30]);
            }

            // The command takes a reference to the shared initCtrl array rather than a copy made
            // here.
            cmd = new LVEmsCommand();
            cmd.name = LVEmsGlobal.Commands.INITIALIZE;
            cmd.command = initCtrl;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.ELECTRICAL;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.EMPTY);
        }
    }
}
