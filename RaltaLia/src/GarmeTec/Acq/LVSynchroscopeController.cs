using RaltaLia.GarmeTec.PrivoTia;
using System;
using System.Linq;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Controls the Synchroscope instrument in the LVEmsMeasurement 
    /// application
    /// </summary>
    class LVSynchroscopeController : LVEmsInstrumentController
    {
        /// <summary>
        /// Tracks only that open or close was requested here.
        /// </summary>
        private bool synchroscopeOpened = false;
        private bool synchroscopePower = false;

        private LVEmsSynchroscope.FunctionType synchroscopeType = LVEmsSynchroscope.FunctionType.Synchroscope;

        public LVSynchroscopeController(LVAcqEmsDaiDataReceiver dr)
        {
            instrument = LVEmsGlobal.Instrument.Synchroscope;
            dataReceiver = dr;
        }

        /// <summary>
        /// Open the Synchroscope instrument in the bench
        /// </summary>
        /// <returns>True if the command was successfully
        /// added to the queue</returns>
        public bool OpenSynchroscope()
        {
            // The controller is registered with the receiver before opening, so replies from the
            // open instrument can be routed here.
            dataReceiver.SetSynchroscopeController(this);

            synchroscopeOpened = true;

            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.OpenSynchroscope;
            cmd.command = new byte[1];
            cmd.command[0] = (byte)LVEmsInstrumentCommand.CommOpenSynchroscope;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            // Always queues open even if a duplicate is pending, so the request is not skipped.
            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Close the Synchroscope instrument in the bench
        /// </summary>
        /// <returns>True if the command was successfully
        /// added to the queue</returns>
        public bool CloseSynchroscope()
        {
            // The flag is cleared whether or not the close command is queued.
            synchroscopeOpened = false;

            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.CloseSynchroscope;
            cmd.command = new byte[1];
            cmd.command[0] = (byte)LVEmsInstrumentCommand.CommCloseSynchroscope;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }

        /// <summary>
        /// Set the Synchroscope instrument's type (Synchroscope)
        /// </summary>
        /// <param name="type">The type of the instrument</param>
        public void SetSynchroscopeType(LVEmsSynchroscope.FunctionType type)
        {
            synchroscopeType = type;

            // Every change resends the whole init frame.
            SetInitControl();
        }

        /// <summary>
        /// Get the Synchroscope instrument's type
        /// </summary>
        /// <returns>The Synchroscope instrument's type</returns>
        public LVEmsSynchroscope.FunctionType GetSynchroscopeType()
        {
            return synchroscopeType;
        }

        /// <summary>
        /// Set the Synchroscope instrument's Power
        /// </summary>
        /// <param name="power"> The Synchroscope 9063's power</param>
        public void SetSynchroscopePower(bool power)
        {
            synchroscopePower = power;

            SetInitControl();
        }

        /// <summary>
        /// Get the Synchroscope instrument's power
        /// </summary>
        /// <returns>The Synchroscope instrument's power</returns>
        public bool GetSynchroscopePower()
        {
            return synchroscopePower;
        }

        /// <summary>
        /// The Synchroscope instrument's opened status
        /// </summary>
        public bool SynchroscopeOpened
        {
            get
            {
                return synchroscopeOpened;
            }
        }

        /// <summary>
        /// Refresh the Synchroscope data
        /// </summary>
        public void RefreshSynchroscope()
        {
            this.AskSynchroscopeData();
        }

        /// <summary>
        /// Add to the queue a command asking for Synchroscope data
        /// </summary>
        /// <returns>True if the command was successfully added</returns>
        private bool AskSynchroscopeData()
        {
            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.AskSynchroscopeData;
            cmd.command = new byte[0];
            // Expects 13 reply bytes, of which ConvertData uses the first 10.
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
            // Five unsigned big-endian words, each from 0 to 65535. No sign is applied.
            realData[0] = ((data[0] << 8) + data[1]);
            realData[1] = ((data[2] << 8) + data[3]);
            realData[2] = ((data[4] << 8) + data[5]);
            realData[3] = ((data[6] << 8) + data[7]);
            realData[4] = ((data[8] << 8) + data[9]);
        }

        /// <summary>
        /// Create the initCtrl immediate data field to modify parameters
        /// during the execution of LVEmsInstrumentCommand.CommInitCtrl command.
        /// Adds a command to the queue list to restart the source block with
        /// new parameters
        /// </summary>
        /// <returns>True if the command was successfully added to the queue</returns>
        public bool SetInitControl()
        {
            // Set control mode
            this.initCtrl[0] = (byte)synchroscopeType;

            // Set number of phases and set power on/off
            this.initCtrl[3] = (byte)(((int)dataReceiver.ACNetwork + 1) << 5); // 3 or 5 phases
            // Bit 0 holds power. It cannot collide with the phase count in bits 5 and up. Other
            // initCtrl bytes are left unchanged.
            this.initCtrl[3] += (byte)(synchroscopePower == true ? 1 : 0);

            LVEmsCommand cmd = new LVEmsCommand();

            cmd.name = LVEmsGlobal.Commands.SetInitControl;
            // The command shares initCtrl, so a later call rewrites the bytes of a frame that is
            // still queued.
            cmd.command = this.initCtrl;
            cmd.length = 0;
            cmd.module = LVEmsGlobal.Module.Module9063;

            return
                this.dataReceiver.AddCommand9063(cmd, LVEmsGlobal.PoolAdding.Always);
        }
    }
}
