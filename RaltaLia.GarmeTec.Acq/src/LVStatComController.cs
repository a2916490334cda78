/*
 * Drives the StatCom instrument through the shared LVAcqEmsDaiDataReceiver. OpenStatCom registers
 * the controller and queues the on frame, CloseStatCom queues the off frame, and RefreshStatCom
 * queues a data request. Each setter stores one value and then immediately rebuilds and queues the
 * full init frame. SetInitControl packs the function type, network, power, control mode, current
 * reference, DC and AC voltage references, phase offset and four Kp/Ki pairs into the inherited
 * initCtrl bytes, scaling each value to an integer range before Utils.ConvertFloatInTwoBytes
 * splits it. ConvertData reads the returned payload into floats, mixing signed and unsigned 16-bit
 * fields.
 */
using System;

using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.GarmeTec;
using RaltaLia.GarmeTec.Acq;


namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Fournit le controleur virtuel du StatCom.
    /// Ce controleur hérite de LVEmsInstrumentController.
    /// </summary>
    public class LVStatComController : LVEmsInstrumentController
    {
        #region Membres privés
        private bool statComOpened = false;                    //Instrument ouvert

        private bool statComPower = false;                     //Puissance active
        private LVEmsStatCom.FunctionType statComType = LVEmsStatCom.FunctionType.StatCom;

        /// <summary>
        /// This field has no initializer, so it starts at the enum's zero value and is sent as byte
        /// 4 even before SetStatComControlMode runs.
        /// </summary>
        private LVEmsStatCom.CtrlMode statComCtrlMode;

        private float statComVdcRefCommand = 0.0F;
        private float statComVacRefCommand = 0.0F;

        private float statComIqRef = 0.0F;
        /// <summary>
        /// Unlike the other settings, this is kept as an int, and it is offset by 90 when packed.
        /// </summary>
        private int statComPhaseAjuster = 0;

        /// <summary>
        /// The default gains are sent as soon as any setting triggers an init frame: a Kp of 5
        /// becomes 2560 and a Ki of 20 becomes 3276.7.
        /// </summary>
        private float statComActiveCurrentKp = Convert.ToSingle(5);
        private float statComActiveCurrentKi = Convert.ToSingle(20);

        private float statComReactiveCurrentKp = Convert.ToSingle(10);
        private float statComReactiveCurrentKi = Convert.ToSingle(20);

        private float statComDCBusVoltageKp = Convert.ToSingle(5);
        private float statComDCBusVoltageKi = Convert.ToSingle(5);

        private float statComACBusVoltageKp = Convert.ToSingle(2.5);
        private float statComACBusVoltageKi = Convert.ToSingle(10);
        #endregion

        #region Constructeur
        /// <summary>
        /// Constructeur du StatCom.
        /// </summary>
        /// <param name="dr">Gestionnaire de Dac/Ems.</param>
        public LVStatComController(LVAcqEmsDaiDataReceiver dr)
        {
            instrument = LVEmsGlobal.Instrument.StatCom;
            dataReceiver = dr;
        }
        #endregion

        #region Méthodes publiques

        /// <summary>
        /// Ouvre l'instrument.
        /// </summary>
        /// <returns></returns>
        public bool OpenStatCom()
        {
            // Registration happens before the on command is queued. The opened flag is set
            // whatever AddCommand9063 returns, and no init frame is sent.
            dataReceiver.SetStatComController(this);
            statComOpened = true;

            LVEmsCommand statComCommand = new LVEmsCommand();
            statComCommand.name = LVEmsGlobal.Commands.SetStatComOn;
            statComCommand.command = new byte[1];
            statComCommand.command[0] = 0x0C;
            statComCommand.length = 0;
            statComCommand.module = LVEmsGlobal.Module.Ems;
            return dataReceiver.AddCommand9063(statComCommand, LVEmsGlobal.PoolAdding.Unique);
        }

        /// <summary>
        /// Ferme l'instrument.
        /// </summary>
        /// <returns></returns>
        public bool CloseStatCom()
        {
            // The flag is cleared before queuing, so StatComOpened reads false even if the off
            // command is not accepted.
            statComOpened = false;

            LVEmsCommand statComCommand = new LVEmsCommand();
            statComCommand.name = LVEmsGlobal.Commands.SetStatComOff;
            statComCommand.command = new byte[1];
            statComCommand.command[0] = 0x0D;
            statComCommand.length = 0;
            statComCommand.module = LVEmsGlobal.Module.Ems;
            return dataReceiver.AddCommand9063(statComCommand, LVEmsGlobal.PoolAdding.Unique);
        }

        public void SetStatComType(LVEmsStatCom.FunctionType type)
        {
            // Each setter stores its value and resends the complete init frame, discarding
            // SetInitControl's result, so every change costs one queued command.
            this.statComType = type;
            SetInitControl();
        }

        public LVEmsStatCom.FunctionType GetStatComType()
        {
            return this.statComType;
        }

        public void SetStatComPower(bool power)
        {
            this.statComPower = power;
            SetInitControl();
        }

        public bool StatComOpened
        {
            get { return statComOpened; }
        }

        public bool GetStatComPower()
        {
            return this.statComPower;
        }

        public void SetStatComControlMode(LVEmsStatCom.CtrlMode ctrlMode)
        {
            this.statComCtrlMode = ctrlMode;
            SetInitControl();
        }

        public LVEmsStatCom.CtrlMode GetStatComControlMode()
        {
            return this.statComCtrlMode;
        }

        public void SetStatComVdcRefCommand(float vdcRefCommand)
        {
            this.statComVdcRefCommand = vdcRefCommand;
            SetInitControl();
        }

        public void SetStatComVacRefCommand(float vacRefCommand)
        {
            this.statComVacRefCommand = vacRefCommand;
            SetInitControl();
        }

        public void SetStatComIqRef(float iqRef)
        {
            this.statComIqRef = iqRef;
            SetInitControl();
        }

        public void SetStatComPhaseAjuster(int phaseAjuster)
        {
            this.statComPhaseAjuster = phaseAjuster;
            SetInitControl();
        }

        public void SetStatComActiveCurrentKp(float value)
        {
            this.statComActiveCurrentKp = value;
            SetInitControl();
        }

        public void SetStatComActiveCurrentKi(float value)
        {
            this.statComActiveCurrentKi = value;
            SetInitControl();
        }

        public void SetStatComReactiveCurrentKp(float value)
        {
            this.statComReactiveCurrentKp = value;
            SetInitControl();
        }

        public void SetStatComReactiveCurrentKi(float value)
        {
            this.statComReactiveCurrentKi = value;
            SetInitControl();
        }

        public void SetStatComDCBusVoltageKp(float value)
        {
            this.statComDCBusVoltageKp = value;
            SetInitControl();
        }

        public void SetStatComDCBusVoltageKi(float value)
        {
            this.statComDCBusVoltageKi = value;
            SetInitControl();
        }

        public void SetStatComACBusVoltageKp(float value)
        {
            this.statComACBusVoltageKp = value;
            SetInitControl();
        }

        public void SetStatComACBusVoltageKi(float value)
        {
            this.statComACBusVoltageKi = value;
            SetInitControl();
        }

        /// <summary>
        /// Demande la valeur de l'instrument.
        /// </summary>
        public void RefreshStatCom()
        {
            // Refresh takes no pool mode; AskStatComData always uses Multiple.
            AskStatComData();
        }

        #endregion

        #region Méthodes privées
        /// <summary>
        /// Demande les données de l'instrument.
        /// </summary>
        /// <returns>Vrai si la demande est réussie.</returns>
        private bool AskStatComData()
        {
            LVEmsCommand statComCommand = new LVEmsCommand();
            statComCommand.name = LVEmsGlobal.Commands.GetStatComData;
            // The request has an empty payload and declares length 13, unlike the length-0 frames
            // that carry data.
            statComCommand.command = new byte[0];
            statComCommand.length = 13;
            statComCommand.module = LVEmsGlobal.Module.Ems;
            return dataReceiver.AddCommand9063(statComCommand, LVEmsGlobal.PoolAdding.Multiple);
        }

        /// <summary>
        /// Convertie le tableau d'octet de LVEmsCommand.Data en tableau de float.
        /// </summary>
        /// <param name="data">Tableau d'octet de LVEmsCommand.Data.</param>
        /// <param name="realData">Tableau de float d'instrument.</param>
        public void ConvertData(byte[] data, float[] realData)
        {
            // Byte 0 is taken as it is. Bytes 1-2 and 3-4 are signed big-endian, so 0xFF, 0x38
            // gives -200 through the short cast, while bytes 5-6 stay unsigned and the same pair
            // would give 65336.
            realData[0] = (float)(data[0]);
            realData[1] = (float)((short)((data[1] * 256) + data[2]));
            realData[2] = (float)((short)((data[3] * 256) + data[4]));
            realData[3] = (float)((((short)data[5]) * 256) + (((short)data[6])));
        }
        #endregion

        /// <summary>
        /// Rebuilds the StatCom init frame from every stored field and queues it as an Init command
        /// with PoolAdding.Unique. Bytes 0, 3, 4 and 7 to 30 are written, and the others keep their
        /// previous contents.
        /// </summary>
        public bool SetInitControl()
        {
            // Byte 0 is the raw function type enum value and byte 4 is the raw control mode value.
            // Byte 3 is (network + 1) * 32, plus 1 when power is on, so network 0 with power gives
            // 0x21.
            this.initCtrl[0] = (byte)this.statComType;
            this.initCtrl[3] = (byte)((((int)dataReceiver.ACNetwork) + 1) * 32);
            this.initCtrl[3] += this.statComPower ? (byte)1 : (byte)0; ;
            this.initCtrl[4] = (byte)this.statComCtrlMode;

            Single temp;        //for initCtrl conversion

            // The reactive current reference is scaled by 100 and shifted by 200, so 0 is sent as
            // 200, 0.5 as 250 and -2 as 0.
            temp = this.statComIqRef;
            temp = (temp * 100) + 200;
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[7], ref this.initCtrl[8]);

            // Both function types use the same scaling, which maps 800 to 32767; a reference of
            // 400 gives 16383.5.
            if (this.statComType == LVEmsStatCom.FunctionType.StatCom)
                temp = this.statComVdcRefCommand * 32767 / 800;
            else
                temp = this.statComVdcRefCommand * 32767 / 800;
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[9], ref this.initCtrl[10]);

            // The AC reference is divided by sqrt(3) and multiplied by sqrt(2) before the same
            // 800-to-32767 scaling, so 208 gives about 6956.
            if (this.statComType == LVEmsStatCom.FunctionType.StatCom)
                temp = (float)(this.statComVacRefCommand / Math.Sqrt(3) * Math.Sqrt(2) * 32767 / 800);
            else
                temp = (float)(this.statComVacRefCommand / Math.Sqrt(3) * Math.Sqrt(2) * 32767 / 800);
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[11], ref this.initCtrl[12]);

            // A phase adjuster of 0 is sent as 90; the int is widened to Single.
            temp = this.statComPhaseAjuster + 90;
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[13], ref this.initCtrl[14]);

            // Every gain pair follows one rule: Kp times 512, and Ki divided by 200 then times
            // 32767. The pairs are written in the order active current, reactive current, DC bus
            // voltage and AC bus voltage across bytes 15 to 30.
            temp = this.statComActiveCurrentKp * 512;
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[15], ref this.initCtrl[16]);
            temp = (this.statComActiveCurrentKi / 200) * 32767;
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[17], ref this.initCtrl[18]);

            temp = this.statComReactiveCurrentKp * 512;
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[19], ref this.initCtrl[20]);
            temp = (this.statComReactiveCurrentKi / 200) * 32767;
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[21], ref this.initCtrl[22]);

            temp = this.statComDCBusVoltageKp * 512;
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[23], ref this.initCtrl[24]);
            temp = (this.statComDCBusVoltageKi / 200) * 32767;
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[25], ref this.initCtrl[26]);

            // With the default AC bus gains, Kp 2.5 gives 1280 and Ki 10 gives 1638.35.
            temp = this.statComACBusVoltageKp * 512;
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[27], ref this.initCtrl[28]);
            temp = (this.statComACBusVoltageKi / 200) * 32767;
            Utils.ConvertFloatInTwoBytes(temp, ref this.initCtrl[29], ref this.initCtrl[30]);


            LVEmsCommand command = new LVEmsCommand();
            command.name = LVEmsGlobal.Commands.Init;
            // The command points at initCtrl itself rather than at a copy.
            command.command = initCtrl;
            command.length = 0;
            command.module = LVEmsGlobal.Module.Ems;
            return dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.Unique);
        }
    }
}
