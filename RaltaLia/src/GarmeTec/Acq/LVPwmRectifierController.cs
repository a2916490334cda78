using System.Windows;


using System.Management;

using RaltaLia.GarmeTec.PrivoTia;


namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Holds the rectifier settings and rebuilds the whole init-control packet on every setter
    /// call, so one change always resends every field.
    /// </summary>
    class LVPwmRectifierController : LVEmsInstrumentController
    {
        // --------------------------------------------------------
        #region Variables

        // INITIALIZATION
        private bool             pwmRectifierOpened         = false;

        // INIT CONTROL
        private LVEmsPwmRectifier.FunctionType   pwmRectifierType         = LVEmsPwmRectifier.FunctionType.ThreePhasePWMRectifier;
        private bool             pwmRectifierPower          = false;
        private float            pwmRectifierActiveCurrentCommand   = 0f;
        private float            pwmRectifierReactiveCurrentCommand = 0f;
        private int              pwmRectifierPhaseAjuster   = 0;
        private float            pwmRectifierActiveCurrentKp       = 0.3f;
        private float            pwmRectifierActiveCurrentKi       = 4f;
        private float            pwmRectifierReactiveCurrentKp     = 0.3f;
        private float            pwmRectifierReactiveCurrentKi     = 4f;
        private float            pwmRectifierDCBusVoltage   = 200f;
        private float            pwmRectifierControllerKp   = 3f;
        private float            pwmRectifierControllerKi   = 4f;
        private float            pwmRectifierDutyCycle      = 25f;
        
        #endregion

        // --------------------------------------------------------
        #region Constructor

        /// <summary>
        /// Constructor of LVPwmRectifierController.
        /// </summary>
        /// <param name="dr">A LVAcqEmsDaiDataReceiver object which should contain the controller.</param>
        public LVPwmRectifierController(LVAcqEmsDaiDataReceiver dr)
        {
            this.instrument    = LVEmsGlobal.Instrument.PwmRectifier;
            this.dataReceiver  = dr;
        }

#endregion

        // --------------------------------------------------------
        #region Public Methods

        /// <summary>
        /// Registers the controller on the data receiver and opens the PwmRectifier.
        /// </summary>
        /// <returns>True if the command was added, false otherwise.</returns>
        public bool OpenPwmRectifier()
        {
            // Registration happens before the open command is queued, so that replies to it can be
            // routed to this controller.
            this.dataReceiver.SetPwmRectifierController(this);
            this.pwmRectifierOpened = true;

            LVEmsCommand cmd       = new LVEmsCommand();
            cmd.name               = LVEmsGlobal.Commands.OpenPwmRectifier;
            cmd.command            = new byte[1];
            cmd.command[0]         = 4;
            cmd.length             = 0;
            cmd.module             = LVEmsGlobal.Module.Module9063;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Closes LVPwmRectifier.
        /// </summary>
        /// <returns>True if the command was added, false otherwise.</returns>
        public bool ClosePwmRectifier()
        {
            this.pwmRectifierOpened = false;

            LVEmsCommand cmd       = new LVEmsCommand();
            cmd.name               = LVEmsGlobal.Commands.ClosePwmRectifier;
            cmd.command            = new byte[1];
            cmd.command[0]         = 5;
            cmd.length             = 0;
            cmd.module             = LVEmsGlobal.Module.Module9063;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Sets PwmRectifier type
        /// </summary>
        /// <param name="type">The type of the PWM rectifier.</param>
        public void SetPwmRectifierType(LVEmsPwmRectifier.FunctionType type)
        {
            this.pwmRectifierType = type;

            this.SetInitControl();
        }

        /// <summary>
        /// Gets the PwmRectifier type.
        /// </summary>
        /// <returns>The type of the PWM rectifier.</returns>
        public LVEmsPwmRectifier.FunctionType GetPwmRectifierType()
        {
            return this.pwmRectifierType;
        }

        /// <summary>
        /// Sets the power of PwmRectifier.
        /// </summary>
        /// <param name="power">True if power has to be established, false otherwise.</param>
        public void SetPwmRectifierPower(bool power)
        {
            this.pwmRectifierPower = power;

            this.SetInitControl();
        }

        /// <summary>
        /// Gets the power of the PwmRectifier.
        /// </summary>
        /// <returns>True if power is established, false otherwise.</returns>
        public bool GetPwmRectifierPower()
        {
            return this.pwmRectifierPower;
        }

        /// <summary>
        /// Property indicating if the PwmRectifier controller is opened.
        /// </summary>
        public bool PwmRectifierOpened
        {
            get { return this.pwmRectifierOpened; }
        }

        /// <summary>
        /// Sets the active current command of the PwmRectifier.
        /// </summary>
        /// <param name="activeCurrentCommand">Active current command of the PwmRectifier (-2 A to 2 A).</param>
        public void SetPwmRectifierActiveCurrentCommand(float activeCurrentCommand)
        {
            this.pwmRectifierActiveCurrentCommand = activeCurrentCommand;

            this.SetInitControl();
        }

        /// <summary>
        /// Sets the reactive current command of the PwmRectifier.
        /// </summary>
        /// <param name="reactiveCurrentCommand">Reactive current command of the PwmRectifier (-2 A to 2 A).</param>
        public void SetPwmRectifierReactiveCurrentCommand(float reactiveCurrentCommand)
        {
            this.pwmRectifierReactiveCurrentCommand = reactiveCurrentCommand;

            this.SetInitControl();
        }

        /// <summary>
        /// Sets the control angle adjuster of the PwmRectifier.
        /// </summary>
        /// <param name="phaseAjuster">The angle for the adjuster ( -90 to 90).</param>
        public void SetPwmRectifierPhaseAjuster(int phaseAjuster)
        {
            this.pwmRectifierPhaseAjuster = phaseAjuster;

            this.SetInitControl();
        }

        /// <summary>
        /// Sets the proportionnal gain Kp of the active current PI controller of the PwmRectifier.
        /// </summary>
        /// <param name="activeCurrentKp">Proportional gain of the PI controller.</param>
        public void SetPwmRectifierActiveCurrentKp(float activeCurrentKp)
        {
            this.pwmRectifierActiveCurrentKp = activeCurrentKp;

            this.SetInitControl();
        }

        /// <summary>
        /// Sets the integral gain Ki of the active current PI controller of the PwmRectifier.
        /// </summary>
        /// <param name="activeCurrentKi">Integral gain of the PI controller (0 to 200).</param>
        public void SetPwmRectifierActiveCurrentKi(float activeCurrentKi)
        {
            this.pwmRectifierActiveCurrentKi = activeCurrentKi;

            this.SetInitControl();
        }

        /// <summary>
        /// Sets the proportionnal gain Kp of the reactive current PI controller of the PwmRectifier.
        /// </summary>
        /// <param name="reactiveCurrentKp">Proportional gain of the PI controller (0 to 100).</param>
        public void SetPwmRectifierReactiveCurrentKp(float reactiveCurrentKp)
        {
            this.pwmRectifierReactiveCurrentKp = reactiveCurrentKp;

            this.SetInitControl();
        }

        /// <summary>
        /// Sets the integral gain Ki of the reactive current PI controller of the PwmRectifier.
        /// </summary>
        /// <param name="reactiveCurrentKi">Integral gain of the PI controller (0 to 200).</param>
        public void SetPwmRectifierReactiveCurrentKi(float reactiveCurrentKi)
        {
            this.pwmRectifierReactiveCurrentKi = reactiveCurrentKi;

            this.SetInitControl();
        }

        /// <summary>
        /// Sets the DC bus voltage of the PwmRectifier.
        /// </summary>
        /// <param name="value">DC bus voltage of the PwmRectifier (60 to 800 V).</param>
        public void SetPwmRectifierDCBusVoltage(float value)
        {
            this.pwmRectifierDCBusVoltage = value;

            this.SetInitControl();
        }

        /// <summary>
        /// Sets the proportionnal gain Kp of the DC bus voltage PI controller of the PwmRectifier.
        /// </summary>
        /// <param name="value">Proportionnal gain of the PI controller (0 to 100).</param>
        public void SetPwmRectifierControllerKp(float value)
        {
            this.pwmRectifierControllerKp = value;

            this.SetInitControl();
        }

        /// <summary>
        /// Sets the integral gain Ki of the DC bus voltage PI controller of the PwmRectifier.
        /// </summary>
        /// <param name="value">Integral gain of the PI controller (0 to 200).</param>
        public void SetPwmRectifierControllerKi(float value)
        {
            this.pwmRectifierControllerKi = value;

            this.SetInitControl();
        }

        /// <summary>
        /// Sets the duty cycle of the PwmRectifier.
        /// </summary>
        /// <param name="value">Duty Cycle of the PI controller (0 to 100).</param>
        public void SetPwmRectifierDutyCycle(float value)
        {
            this.pwmRectifierDutyCycle = value;

            this.SetInitControl();
        }

        public void RefreshPwmRectifier()
        {
            this.AskPwmRectifierData();
        }

        #endregion

        // --------------------------------------------------------
        #region Private Methods

        /// <summary>
        /// Demands to Arduino to send Pwm Rectifier data.
        /// </summary>
        /// <returns>True if the command was added, false otherwise.</returns>
        private bool AskPwmRectifierData()
        {
            // Create command + ask for data
            LVEmsCommand cmd       = new LVEmsCommand();
            cmd.name               = LVEmsGlobal.Commands.AskPwmRectifierData;
            cmd.command            = new byte[0];
            // Thirteen reply bytes are expected for this request. IfNotAdded stops repeated
            // refreshes from piling up duplicate requests.
            cmd.length             = 13;
            cmd.module             = LVEmsGlobal.Module.Module9063;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        /// <summary>
        /// Byte 0 is taken as is. Bytes 1-2 and 3-4 are big-endian 16-bit values, so 0x01,0x02
        /// gives 258.
        /// </summary>
        public void ConvertData(byte[] data, float[] realData)
        {          
            realData[0] = (float) data[0];
            realData[1] = (float) data[1] * 256 + (float)data[2];
            realData[2] = (float) data[3] * 256 + (float)data[4];
        }

        public bool SetInitControl()
        {
            // Byte 0 carries the function type, so the enum values must stay within a byte and
            // match what the module expects.
            this.initCtrl[0]    = (byte) pwmRectifierType;

            // The AC network index plus one sits in the upper bits as a multiple of 32, and bit 0
            // carries power. For example, network 1 with power on gives (1+1)*32+1 = 65. The two
            // must be written in this order because the second line adds to the first.
            this.initCtrl[3]    = (byte)(((int)this.dataReceiver.ACNetwork + 1) * 32);
            this.initCtrl[3]    = (byte)(this.initCtrl[3] + (this.pwmRectifierPower ? 1 : 0));

            float value;

            switch (pwmRectifierType)
            {
                case LVEmsPwmRectifier.FunctionType.ThreePhasePWMRectifier:
                    // Current commands are offset so that negative values stay positive: -2 A
                    // gives 0, 0 A gives 200 and 2 A gives 400. Both branches are identical, so
                    // every function type uses this scaling.
                    value = (this.pwmRectifierActiveCurrentCommand) * 100 + 200;
                    break;
                default:
                    value = (this.pwmRectifierActiveCurrentCommand) * 100 + 200;
                    break;
            }
            Utils.ConvertFloatInTwoBytes(value, ref this.initCtrl[9], ref this.initCtrl[10]);

            switch (pwmRectifierType)
            {
                case LVEmsPwmRectifier.FunctionType.ThreePhasePWMRectifier:
                    value = (this.pwmRectifierReactiveCurrentCommand) * 100 + 200;
                    break;
                default:
                    value = (this.pwmRectifierReactiveCurrentCommand) * 100 + 200;
                    break;
            }
            Utils.ConvertFloatInTwoBytes(value, ref this.initCtrl[11], ref this.initCtrl[12]);

            // The phase adjuster is shifted by 90, so -90 to 90 maps to 0 to 180.
            value = this.pwmRectifierPhaseAjuster + 90;
            Utils.ConvertFloatInTwoBytes(value, ref this.initCtrl[13], ref this.initCtrl[14]);

            // Kp is scaled by 512. The default of 0.3 gives 153.6, which the two-byte converter
            // then stores.
            value = this.pwmRectifierActiveCurrentKp * 512;
            Utils.ConvertFloatInTwoBytes(value, ref this.initCtrl[15], ref this.initCtrl[16]);

            // Ki is normalised to its 0 to 200 range on a 32767 full scale. The default of 4 gives
            // 4/200*32767, about 655.3.
            value = (this.pwmRectifierActiveCurrentKi / 200) * 32767;
            Utils.ConvertFloatInTwoBytes(value, ref this.initCtrl[17], ref this.initCtrl[18]);

            value = this.pwmRectifierReactiveCurrentKp * 512;
            Utils.ConvertFloatInTwoBytes(value, ref this.initCtrl[19], ref this.initCtrl[20]);

            value = (this.pwmRectifierReactiveCurrentKi / 200) * 32767;
            Utils.ConvertFloatInTwoBytes(value, ref this.initCtrl[21], ref this.initCtrl[22]);

            // The DC bus and duty-cycle fields are written only for the buck-boost type. For other
            // types, bytes 23 to 30 keep whatever initCtrl already held.
            if (pwmRectifierType == LVEmsPwmRectifier.FunctionType.PWMWithBuckBoost)
            {
                // 800 V maps to 32767. The default of 200 V gives about 8191.75.
                value = this.pwmRectifierDCBusVoltage *  32767 / 800;
                Utils.ConvertFloatInTwoBytes(value, ref this.initCtrl[23], ref this.initCtrl[24]);

                value = this.pwmRectifierControllerKp * 512;
                Utils.ConvertFloatInTwoBytes(value, ref this.initCtrl[25], ref this.initCtrl[26]);

                value = (this.pwmRectifierControllerKi / 200) * 32767;
                Utils.ConvertFloatInTwoBytes(value, ref this.initCtrl[27], ref this.initCtrl[28]);

                value = this.pwmRectifierDutyCycle;
                Utils.ConvertFloatInTwoBytes(value, ref this.initCtrl[29], ref this.initCtrl[30]);
            }

            // Create command
            LVEmsCommand cmd       = new LVEmsCommand();
            cmd.name               = LVEmsGlobal.Commands.SetInitControl;
            // The packet shares the initCtrl buffer itself rather than a copy, so later setter
            // calls alter bytes of a command that may still be queued.
            cmd.command            = initCtrl;
            cmd.length             = 0;
            cmd.module             = LVEmsGlobal.Module.Module9063;

            // Always is used so that every setting change is queued, even if an identical command
            // is already pending.
            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }
        #endregion
    }
}
