/*
 * Drives the synchroscope through the shared LVAcqEmsDaiDataReceiver, following the same pattern
 * as the SVC and StatCom controllers but with a much smaller init frame. Opening registers the
 * controller and queues the on byte, closing queues the off byte, and refreshing queues a data
 * request in Multiple pool mode. Changing the function type or the power rebuilds bytes 0 and 3 of
 * the inherited initCtrl and queues it as an Init command. ConvertData splits the reply into five
 * unsigned 16-bit values.
 */
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.GarmeTec;
using RaltaLia.GarmeTec.Acq;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Fournit le controleur virtuel du Synchroscope.
    /// Ce controleur hérite de LVEmsInstrumentController.
    /// </summary>
    public class LVSynchroscopeController : LVEmsInstrumentController
    {
        #region Membres privés
        private bool synchroscopeOpened = false;               //Instrument ouvert

        private bool synchroscopePower = false;                //Puissance active
        /// <summary>
        /// Defaults to UPR; its enum value is written straight into byte 0 of the init frame.
        /// </summary>
        private LVEmsSynchroscope.FunctionType synchroscopeType = LVEmsSynchroscope.FunctionType.UPR;

        #endregion

        #region Constructeur
        /// <summary>
        /// Constructeur du Synchroscope.
        /// </summary>
        /// <param name="dr">Gestionnaire de Dac/Ems.</param>
        public LVSynchroscopeController(LVAcqEmsDaiDataReceiver dr)
        {
            instrument = LVEmsGlobal.Instrument.Synchroscope;
            dataReceiver = dr;
        }
        #endregion

        #region Méthodes publiques

        /// <summary>
        /// Ouvre l'instrument.
        /// </summary>
        /// <returns></returns>
        public bool OpenSynchroscope()
        {
            // The receiver learns of this controller before the on command is queued. The flag is
            // set regardless of the queue result, and no init frame is sent.
            dataReceiver.SetSynchroscopeController(this);
            synchroscopeOpened = true;

            LVEmsCommand statComCommand = new LVEmsCommand();
            statComCommand.name = LVEmsGlobal.Commands.SetSynchroscopeOn;
            statComCommand.command = new byte[1];
            statComCommand.command[0] = 0x10;
            statComCommand.length = 0;
            statComCommand.module = LVEmsGlobal.Module.Ems;
            return dataReceiver.AddCommand9063(statComCommand, LVEmsGlobal.PoolAdding.Unique);
        }

        /// <summary>
        /// Ferme l'instrument.
        /// </summary>
        /// <returns></returns>
        public bool CloseSynchroscope()
        {
            // The flag is cleared first, so SynchroscopeOpened is false even if the off command is
            // not accepted.
            synchroscopeOpened = false;

            LVEmsCommand statComCommand = new LVEmsCommand();
            statComCommand.name = LVEmsGlobal.Commands.SetSynchroscopeOff;
            statComCommand.command = new byte[1];
            statComCommand.command[0] = 0x11;
            statComCommand.length = 0;
            statComCommand.module = LVEmsGlobal.Module.Ems;
            return dataReceiver.AddCommand9063(statComCommand, LVEmsGlobal.PoolAdding.Unique);
        }

        public void SetSynchroscopeType(LVEmsSynchroscope.FunctionType type)
        {
            // Both setters store the value and resend the whole init frame, ignoring
            // SetInitControl's result.
            this.synchroscopeType = type;
            SetInitControl();
        }

        public LVEmsSynchroscope.FunctionType GetSynchroscopeType()
        {
            return this.synchroscopeType;
        }

        public void SetSynchroscopePower(bool power)
        {
            this.synchroscopePower = power;
            SetInitControl();
        }

        public bool GetSynchroscopePower()
        {
            return this.synchroscopePower;
        }

        public bool SynchroscopeOpened
        {
            get { return synchroscopeOpened; }
        }

        /// <summary>
        /// Demande la valeur de l'instrument.
        /// </summary>
        public void RefreshSynchroscope()
        {
            AskSynchroscopeData();
        }

        #endregion

        #region Méthodes privées
        /// <summary>
        /// Demande les données de l'instrument.
        /// </summary>
        /// <returns>Vrai si la demande est réussie.</returns>
        private bool AskSynchroscopeData()
        {
            LVEmsCommand statComCommand = new LVEmsCommand();
            statComCommand.name = LVEmsGlobal.Commands.GetSynchroscopeData;
            // The request has an empty payload and a declared length of 13, like the data requests
            // of the SVC and StatCom controllers.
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
            // Ten bytes become five unsigned big-endian values from 0 to 65535, e.g. 0x01, 0xF4
            // gives 500.
            realData[0] = (float)((data[0] * 256) + (data[1]));
            realData[1] = (float)((data[2] * 256) + (data[3]));
            realData[2] = (float)((data[4] * 256) + (data[5]));
            realData[3] = (float)((data[6] * 256) + (data[7]));
            realData[4] = (float)((data[8] * 256) + (data[9]));
        }
        #endregion

        /// <summary>
        /// Writes only byte 0, the function type, and byte 3, which is (network + 1) * 32 plus 1
        /// for power; network 1 with power on gives 0x41. Every other byte of initCtrl is sent as
        /// it stands.
        /// </summary>
        public bool SetInitControl()
        {
            this.initCtrl[0] = (byte)this.synchroscopeType;
            this.initCtrl[3] = (byte)((((int)dataReceiver.ACNetwork) + 1) * 32);
            this.initCtrl[3] += this.synchroscopePower ? (byte)1 : (byte)0;

            LVEmsCommand command = new LVEmsCommand();
            command.name = LVEmsGlobal.Commands.Init;
            // The command refers to initCtrl itself, not a copy.
            command.command = initCtrl;
            command.length = 0;
            command.module = LVEmsGlobal.Module.Ems;
            return dataReceiver.AddCommand9063(command, LVEmsGlobal.PoolAdding.Unique);
        }
    }
}
