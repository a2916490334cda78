using RaltaLia.GarmeTec.PrivoTia;
using System;
using System.Linq;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Controls the SVC instrument. The setters store one parameter each and then resend the full
    /// init frame.
    /// </summary>
    class LVSvcController : LVEmsInstrumentController
    {
        /// <summary>
        /// Fields used to create the InitCtrl used by the binary frame in order to
        /// initialise to instrument
        /// 
        /// The Svc instrument is a Thyristor Controlled Reactor and a Fixed Ceapcitor Bank
        /// </summary>
        private LVEmsSvc.FunctionType svcType = LVEmsSvc.FunctionType.StaticVarCompensator;
        private bool svcOpened = false;
        private bool svcPower = false;
        private LVEmsSvc.FiringAngleControlEnum svcFiringAngleControl = LVEmsSvc.FiringAngleControlEnum.Knob;
        private float svcFiringAngle = 0.0f;
        private LVEmsSvc.CtrlModeSVC svcModeSVC;
        private LVEmsSvc.TscControlEnum svcTscControl = LVEmsSvc.TscControlEnum.Button;
        private LVEmsSvc.TscState svcTsc1;
        private LVEmsSvc.TscState svcTsc2;
        /// <summary>
        /// Sent as is, without scaling, in automatic SVC modes only. In all other cases bytes 5 and
        /// 6 carry the firing angle instead.
        /// </summary>
        private float svcReference = 120.0f; // (W)
        private float svcKp = 1.0f;
        private float svcKi = 4.0f;
        private float svcPhaseAdjuster = 0.0f;


        /// <summary>
        /// Svc Controler Builder
        /// </summary>
        /// <param name="dr">The LVAcqEmsDaiDataReceiver from the LVEmsMeasurement application</param>
        public LVSvcController(LVAcqEmsDaiDataReceiver dr)
        {
            // Set Instrument name
            instrument = LVEmsGlobal.Instrument.Svc;

            // Set the DataReceiver
            this.dataReceiver = dr;
        }

        /// <summary>
        /// Opens the SVC instrument
        /// </summary>
        /// <returns>True if the command was sucessfully added to the queue</returns>
        public bool OpenSvc()
        {
            dataReceiver.SetSvcController(this);
            svcOpened = true;

            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.OpenSvc;
            cmd.command = new byte[1];
            cmd.command[0] = (byte)LVEmsInstrumentCommand.CommOpenSvc;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Closes the SVC instrument
        /// </summary>
        /// <returns>True if the command was sucessfully added to the queue</returns>
        public bool CloseSvc()
        {
            svcOpened = false;
            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.CloseSvc;
            cmd.command = new byte[1];
            cmd.command[0] = (byte)LVEmsInstrumentCommand.CommCloseSvc;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Set the svc instrument type 
        /// </summary>
        /// <param name="type">The type of the instrument</param>
        public void SetSvcType(LVEmsSvc.FunctionType type)
        {
            svcType = type;
            SetInitControl();
        }

        /// <summary>
        /// Get the svc instrument type 
        /// </summary>
        /// <returns>The type of the instrument</returns>
        public LVEmsSvc.FunctionType GetSvcType()
        {
            return svcType;
        }

        public LVEmsSvc.FiringAngleControlEnum GetSvcFiringAngleControl()
        {
            return svcFiringAngleControl;
        }

        public void SetSvcFiringAngleControl(LVEmsSvc.FiringAngleControlEnum firingAngleControl)
        {
            this.svcFiringAngleControl = firingAngleControl;
            SetInitControl();
        }

        public void SetSvcFiringAngle(float firingAngle)
        {
            svcFiringAngle = firingAngle;
            SetInitControl();
        }

        public void SetSvcPower(bool power)
        {
            svcPower = power;
            SetInitControl();
        }

        public bool SvcOpened
        {
            get
            {
                return svcOpened;
            }
        }

        public bool GetSvcPower()
        {
            return svcPower;
        }

        public void SetSvcModeSVC(LVEmsSvc.CtrlModeSVC modeSVC)
        {
            svcModeSVC = modeSVC;
            SetInitControl();
        }

        public LVEmsSvc.CtrlModeSVC GetSvcModeSVC()
        {
            return svcModeSVC;
        }

        public void SetSvcTscControl(LVEmsSvc.TscControlEnum tscControl)
        {
            svcTscControl = tscControl;
            SetInitControl();
        }


        public void SetSvcTsc1(LVEmsSvc.TscState tsc1)
        {
            svcTsc1 = tsc1;
            SetInitControl();
        }

        public void SetSvcTsc2(LVEmsSvc.TscState tsc2)
        {
            svcTsc2 = tsc2;
            SetInitControl();
        }

        public void SetSvcReference(float reference)
        {
            svcReference = reference;
            SetInitControl();

        }

        public void SetSvcKp(float kp)
        {
            svcKp = kp;
            SetInitControl();
        }

        public void SetSvcKi(float ki)
        {
            svcKi = ki;
            SetInitControl();
        }

        public void SetSvcPhaseAdjuster(float phaseAdjuster)
        {
            svcPhaseAdjuster = phaseAdjuster;
            SetInitControl();
        }

        public void RefreshSvc(LVEmsGlobal.PoolAdding poolAdding)
        {
            this.AskSvcData(poolAdding);
        }

        private bool AskSvcData(LVEmsGlobal.PoolAdding poolAdding)
        {
            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.AskSvcData;
            cmd.command = new byte[0];
            cmd.length = 13;
            cmd.module = LVEmsGlobal.Module.Module9063;

            // The poolAdding argument is not used. The request is always queued with IfNotAdded.
            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        /// <summary>
        /// Convert the raw data received from the instrument into physical units
        /// </summary>
        /// <param name="data">Raw data received from the instrument</param>
        /// <param name="realData">Placeholder for the converted data</param>
        public void ConvertData(byte[] data, float[] realData)
        {
            // Byte 0 and byte 1 form an unsigned big-endian word from 0 to 65535.
            realData[0] = ((data[0] << 8) + data[1]);
            // Bit 0 of byte 2 becomes 0 or 1.
            realData[1] = ((data[2] & 0x01) >> 0);
            // Bit 1 is not shifted down, so it reads as 0 or 2, not 0 or 1.
            realData[2] = (data[2] & 0x02);
        }

        /// <summary>
        /// Create the byte array from all the instrument control parameters and
        /// adds the command to restart the instrument with the new control parameters
        /// to the command queue
        /// </summary>
        /// <returns>True if the command was successfully added to the queue</returns>
        public bool SetInitControl()
        {
            // Byte 0 is reset first because the lines below add to it. When the type is not SVC,
            // it stays 0.
            this.initCtrl[0] = 0; // 3 - 75, 3 - 76, 5 - 77
            if (svcType == LVEmsSvc.FunctionType.StaticVarCompensator)
                if (svcModeSVC == LVEmsSvc.CtrlModeSVC.Manual)
                    this.initCtrl[0] += Convert.ToByte(LVEmsInstrumentCommand._3PhaseControl1); // 78
                else
                    this.initCtrl[0] += Convert.ToByte(LVEmsInstrumentCommand._3PhaseControl2); // 79

            // This assignment also clears bits 1 and 2 left over from the previous frame before
            // they are added again below.
            this.initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1) << 5); // 3 or 5 phases

            if (svcFiringAngleControl == LVEmsSvc.FiringAngleControlEnum.AI1)
                this.initCtrl[3] += 0x02;

            if (svcTscControl == LVEmsSvc.TscControlEnum.DI)
                this.initCtrl[3] += 0x04;

            // OR is used here because bit 0 is already clear after the assignment above.
            this.initCtrl[3] |= (byte)(svcPower == true ? 1 : 0);

            // Byte 4 is reset because the TSC bits and mode bits below are added to it. Manual
            // mode adds no mode bits.
            this.initCtrl[4] = 0;
            if (svcTsc1 == LVEmsSvc.TscState.SwitchedIn)
                this.initCtrl[4] += 0x04;
            if (svcTsc2 == LVEmsSvc.TscState.SwitchedIn)
                this.initCtrl[4] += 0x08;

            if (svcType == LVEmsSvc.FunctionType.StaticVarCompensator)
                switch (svcModeSVC)
                {
                    case LVEmsSvc.CtrlModeSVC.AutomaticReactivePower:
                        this.initCtrl[4] += 0xC0;
                        break;
                    case LVEmsSvc.CtrlModeSVC.AutomaticVoltage:
                        this.initCtrl[4] += 0xA0;
                        break;
                }

            // In an automatic SVC mode the reference is sent. Otherwise the firing angle is scaled
            // so that 180 degrees maps to 4095; for example, 90 degrees gives 2047.5.
            if (svcType == LVEmsSvc.FunctionType.StaticVarCompensator && svcModeSVC != LVEmsSvc.CtrlModeSVC.Manual)
                Utils.ConvertFloatInTwoBytes(svcReference, ref this.initCtrl[5], ref this.initCtrl[6]);
            else
                Utils.ConvertFloatInTwoBytes((svcFiringAngle * 4095 / 180), ref this.initCtrl[5], ref this.initCtrl[6]);

            // An offset of 90 makes -90 encode as 0.
            Utils.ConvertFloatInTwoBytes((float)svcPhaseAdjuster + 90.0f, ref this.initCtrl[7], ref this.initCtrl[8]);

            // Uses the same gain scaling as StatCom: the default Kp of 1 encodes as 512, and the
            // default Ki of 4 encodes as about 655.3.
            Utils.ConvertFloatInTwoBytes((float)(svcKp * 512.0f), ref this.initCtrl[21], ref this.initCtrl[22]);
            Utils.ConvertFloatInTwoBytes((float)(svcKi / 200.0f * 32767.0f), ref this.initCtrl[23], ref this.initCtrl[24]);

            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.SetInitSvc;
            // The command shares the controller's initCtrl array, so a later call rewrites the
            // bytes of a frame that is still queued.
            cmd.command = this.initCtrl;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return
                this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }
    }
}
