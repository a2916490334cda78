/*
 * Drives the SVC instrument by queuing commands on the shared LVAcqEmsDaiDataReceiver: on and off
 * frames when opening and closing, a data request on refresh, and a full init frame after every
 * setting change. Each setter stores one field and then calls SetInitControl, which rebuilds the
 * inherited initCtrl bytes from all stored fields at once. Settings can therefore change in any
 * order, and each init frame carries the whole state at the moment it is built. OpenSvc registers
 * this controller with the receiver before the on command is queued, and ConvertData turns a
 * received byte payload into floats.
 */
using System;

using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.GarmeTec;
using RaltaLia.GarmeTec.Acq;


namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Fournit le controleur virtuel du SVC.
    /// Ce controleur hérite de LVEmsInstrumentController.
    /// </summary>
    public class LVSvcController : LVEmsInstrumentController
    {
        #region Membres privés

        /// <summary>
        /// Defaults to SVC. Any other function type makes SetInitControl skip the mode bits and
        /// send the firing angle in bytes 5 and 6.
        /// </summary>
        LVEmsSvc.FunctionType svcType = LVEmsSvc.FunctionType.SVC;
        private bool svcOpened = false;                    //Instrument ouvert

        private bool svcPower = false;                     //Puissance active

        /// <summary>
        /// Like svcTscControl, svcTsc1 and svcTsc2, this field starts at its enum's zero value
        /// until a setter runs.
        /// </summary>
        private LVEmsSvc.FiringAngleControlEnum svcFiringAngleControl;
        private float svcFiringAngle = 0.0F;

        private LVEmsSvc.CtrlModeSVC svcModeSVC = LVEmsSvc.CtrlModeSVC.Firing;
        private float svcReference = 120;

        private LVEmsSvc.TscControlEnum svcTscControl;
        private LVEmsSvc.TscState svcTsc1;
        private LVEmsSvc.TscState svcTsc2;

        /// <summary>
        /// These defaults go into the init frame even if they are never set: Kp 1 becomes 512, and
        /// Ki 4 becomes 4 / 200 * 32767, about 655.3.
        /// </summary>
        private float svcKp = 1;
        private float svcKi = 4;

        private float svcPhaseAdjuster = 0;
        #endregion

        #region Constructeur
        /// <summary>
        /// Constructeur du SVC.
        /// </summary>
        /// <param name="dr">Gestionnaire de Dac/Ems.</param>
        public LVSvcController(LVAcqEmsDaiDataReceiver dr)
        {
            instrument = LVEmsGlobal.Instrument.Svc;
            dataReceiver = dr;
        }
        #endregion

        #region Méthodes publiques

        /// <summary>
        /// Ouvre l'instrument.
        /// </summary>
        /// <returns></returns>
        public bool OpenSvc()
        {
            // The controller is registered before the on command is queued. svcOpened is then set
            // whatever AddCommand9063 returns, and no init frame is sent here.
            dataReceiver.SetSvcController(this);
            svcOpened = true;

            // The on frame is a single opcode byte with length 0, and CloseSvc sends the same
            // shape with its own byte.
            LVEmsCommand statComCommand = new LVEmsCommand();
            statComCommand.name = LVEmsGlobal.Commands.SetSvcOn;
            statComCommand.command = new byte[1];
            statComCommand.command[0] = 0x0A;
            statComCommand.length = 0;
            statComCommand.module = LVEmsGlobal.Module.Ems;
            return dataReceiver.AddCommand9063(statComCommand, LVEmsGlobal.PoolAdding.Unique);
        }

        /// <summary>
        /// Ferme l'instrument.
        /// </summary>
        /// <returns></returns>
        public bool CloseSvc()
        {
            // The flag is cleared before the off command is queued, so SvcOpened reads false even
            // if queuing fails.
            svcOpened = false;

            LVEmsCommand statComCommand = new LVEmsCommand();
            statComCommand.name = LVEmsGlobal.Commands.SetSvcOff;
            statComCommand.command = new byte[1];
            statComCommand.command[0] = 0x0B;
            statComCommand.length = 0;
            statComCommand.module = LVEmsGlobal.Module.Ems;
            return dataReceiver.AddCommand9063(statComCommand, LVEmsGlobal.PoolAdding.Unique);
        }

        public void SetSvcType(LVEmsSvc.FunctionType type)
        {
            // Like every setter below, this stores the value and then resends the whole init
            // frame; the bool from SetInitControl is dropped.
            this.svcType = type;
            SetInitControl();
        }

        public LVEmsSvc.FunctionType GetSvcType()
        {
            return this.svcType;
        }

        public LVEmsSvc.FiringAngleControlEnum GetSvcFiringAngleControl()
        {
            return this.svcFiringAngleControl;
        }

        public void SetSvcFiringAngleControl(LVEmsSvc.FiringAngleControlEnum firingAngleControl)
        {
            this.svcFiringAngleControl = firingAngleControl;
            SetInitControl();
        }

        public void SetSvcFiringAngle(float firingAngle)
        {
            this.svcFiringAngle = firingAngle;
            SetInitControl();
        }

        public void SetSvcPower(bool power)
        {
            this.svcPower = power;
            SetInitControl();
        }

        public bool SvcOpened
        {
            get { return svcOpened; }
        }

        public bool GetSvcPower()
        {
            return this.svcPower;
        }

        public void SetSvcModeSVC(LVEmsSvc.CtrlModeSVC modeSVC)
        {
            this.svcModeSVC = modeSVC;
            SetInitControl();
        }

        public LVEmsSvc.CtrlModeSVC GetSvcModeSVC()
        {
            return this.svcModeSVC;
        }

        public void SetSvcTscControl(LVEmsSvc.TscControlEnum tscControl)
        {
            this.svcTscControl = tscControl;
            SetInitControl();
        }

        public void SetSvcTsc1(LVEmsSvc.TscState tsc1)
        {
            this.svcTsc1 = tsc1;
            SetInitControl();
        }

        public void SetSvcTsc2(LVEmsSvc.TscState tsc2)
        {
            this.svcTsc2 = tsc2;
            SetInitControl();
        }

        public void SetSvcReference(float reference)
        {
            this.svcReference = reference;
            SetInitControl();
        }

        public void SetSvcKp(float kp)
        {
            this.svcKp = kp;
            SetInitControl();
        }

        public void SetSvcKi(float ki)
        {
            this.svcKi = ki;
            SetInitControl();
        }

        public void SetSvcPhaseAdjuster(float phaseAdjuster)
        {
            this.svcPhaseAdjuster = phaseAdjuster;
            SetInitControl();
        }

        /// <summary>
        /// Demande la valeur de l'instrument.
        /// </summary>
        public void RefreshSvc(LVEmsGlobal.PoolAdding poolAdding)
        {
            AskSvcData(poolAdding);
        }

        #endregion

        #region Méthodes privées
        /// <summary>
        /// Demande les données de l'instrument.
        /// </summary>
        /// <returns>Vrai si la demande est réussie.</returns>
        private bool AskSvcData(LVEmsGlobal.PoolAdding poolAdding)
        {
            // Unlike the on, off and init frames, this request carries no payload and declares
            // length 13. The pool mode comes from the caller, whereas the StatCom and synchroscope
            // controllers always use Multiple.
            LVEmsCommand statComCommand = new LVEmsCommand();
            statComCommand.name = LVEmsGlobal.Commands.GetSvcData;
            statComCommand.command = new byte[0];
            statComCommand.length = 13;
            statComCommand.module = LVEmsGlobal.Module.Ems;
            return dataReceiver.AddCommand9063(statComCommand, poolAdding);
        }

        /// <summary>
        /// Convertie le tableau d'octet de LVEmsCommand.Data en tableau de float.
        /// </summary>
        /// <param name="data">Tableau d'octet de LVEmsCommand.Data.</param>
        /// <param name="realData">Tableau de float d'instrument.</param>
        public void ConvertData(byte[] data, float[] realData)
        {
            // Bytes 0 and 1 form an unsigned big-endian value, e.g. 0x01, 0x2C gives 300. Byte 2
            // carries two flags: bit 0 yields 0 or 1, and bit 1 yields 0 or 2 as masked.
            realData[0] = (float)((((short)data[0]) * 256) + (((short)data[1])));
            realData[1] = (int)(data[2] & 0x01);
            realData[2] = (int)(data[2] & 0x02);
        }
        #endregion

        /// <summary>
        /// Rebuilds the SVC init bytes from every stored field and queues them as an InitSvc
        /// command with PoolAdding.Unique. Only bytes 0, 3 to 8 and 21 to 24 are written, so the
        /// other bytes keep their previous contents.
        /// </summary>
        public bool SetInitControl()
        {
            // The byte is reset first because the branches add to it: SVC in Firing mode gives
            // 0x4E, SVC in any other mode gives 0x4F, and any other type gives 0.
            initCtrl[0] = 0;
            if (svcType == LVEmsSvc.FunctionType.SVC){
                if (svcModeSVC == LVEmsSvc.CtrlModeSVC.Firing){
                    initCtrl[0] += 0x4E;
                }else{
                    initCtrl[0] += 0x4F;
                }
            }
            // The AC network enum value n becomes (n + 1) * 32, e.g. 0 gives 0x20. External firing
            // adds 0x02, computer TSC control adds 0x04 and power sets bit 0, so all three on
            // network 0 give 0x27.
            initCtrl[3] = (byte)((((int)dataReceiver.ACNetwork) + 1) * 32);
            if (svcFiringAngleControl == LVEmsSvc.FiringAngleControlEnum.External)
                initCtrl[3] += 0x02;
            if (svcTscControl == LVEmsSvc.TscControlEnum.Computer)
                initCtrl[3] += 0x04;
            initCtrl[3] |= (byte)(svcPower ? 1 : 0);

            // A closed TSC 1 adds 0x04 and a closed TSC 2 adds 0x08. For SVC, Reactive adds 0xA0,
            // Controlled adds 0xC0 and Firing adds nothing, so both TSCs closed in Reactive mode
            // give 0xAC.
            initCtrl[4] = 0;
            if (svcTsc1 == LVEmsSvc.TscState.Closed)
                initCtrl[4] += 0x04;
            if (svcTsc2 == LVEmsSvc.TscState.Closed)
                initCtrl[4] += 0x08;
            if (svcType == LVEmsSvc.FunctionType.SVC){
                switch (svcModeSVC){
                    case LVEmsSvc.CtrlModeSVC.Reactive:
                        initCtrl[4] += 0xA0;
                        break;
                    case LVEmsSvc.CtrlModeSVC.Controlled:
                        initCtrl[4] += 0xC0;
                        break;
                }
            }

            // Bytes 5 and 6 hold the raw reference only for SVC outside Firing mode. Otherwise the
            // firing angle is scaled so that 180 maps to 4095; e.g. 90 gives 2047.5 before
            // packing.
            if (svcType == LVEmsSvc.FunctionType.SVC && svcModeSVC != LVEmsSvc.CtrlModeSVC.Firing){
                Utils.ConvertFloatInTwoBytes((float)svcReference, ref initCtrl[5], ref initCtrl[6]);
            }else{
                Utils.ConvertFloatInTwoBytes((Single)((svcFiringAngle * 4095) / 180), ref initCtrl[5], ref initCtrl[6]);
            }

            // The phase adjuster is offset by 90, so 0 is sent as 90 and -90 as 0.
            Utils.ConvertFloatInTwoBytes((float)(svcPhaseAdjuster + 90), ref initCtrl[7], ref initCtrl[8]);

            // The gains use the same scaling as the StatCom gains: Kp times 512 goes in bytes 21
            // and 22, and Ki divided by 200 then times 32767 goes in bytes 23 and 24.
            Utils.ConvertFloatInTwoBytes((Single)(svcKp * 512), ref initCtrl[21], ref initCtrl[22]);
            Utils.ConvertFloatInTwoBytes((Single)((svcKi / 200) * 32767), ref initCtrl[23], ref initCtrl[24]);


            LVEmsCommand command = new LVEmsCommand();
            command.name = LVEmsGlobal.Commands.InitSvc;
            // The command refers to the initCtrl array itself, not a copy.
            command.command = initCtrl;
            command.length = 0;
            command.module = LVEmsGlobal.Module.Ems;
            return dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.Unique);
        }
    }
}
