#region using

using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

using RaltaLia.Acq;
using RaltaLia.GarmeTec.Acq.Resources.Translation;
using RaltaLia.GarmeTec.PrivoTia;

#endregion

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Provides all the handling necessary to communicate with the 8960 module.
    /// </summary>
    internal class LV8960Receiver
    {
        #region private member fields

        /// <summary>
        /// Command list containing all the commands that were sent to the module.
        /// </summary>
        private ArrayList commands8960 = new ArrayList();

        /// <summary>
        /// Buffer containing the acquisition data for all the instruments.
        /// </summary>
        protected LVAcqDataVirtualBuffer virtualBuffer;

        /// <summary>
        /// The controller class.
        /// </summary>
        private LV8960Controller _8960Controller;

        private GarmeTecPtsServer acq8960;

        private LVEmsGlobal.ACNetwork acNetwork;

        private LVEmsGlobal.FormFactor formFactor;

        private LVEmsGlobal.ErrorType errorType8960;

        /// <summary>
        /// Flag for end of sweep mode.
        /// </summary>
        private bool endSweep;

        /// <summary>
        /// Indicates the number of byte remaining from the last command sent to the 8960 module
        /// </summary>
        private int waiting8960Bytes;

        private bool acqOn;

        private Thread threadProcess8960;

        /// <summary>
        /// The number of times the socket was disconnected after calling error.
        /// Used to help reconnect to module after error.
        /// </summary>
        private int nb8960Deconnection;

        /// <summary>
        /// Object used to lock the command list for thread safety.
        /// </summary>
        private object thisLock = new object();

        private uint[] deviceId = new uint[3];

        private double timeWhenStop = DateTime.Now.Ticks;

        private int module8960Index = -1;

        /// <summary>
        /// EMS communication mode.
        /// </summary>
        private ModuleConnectionMode connectionMode;

        private bool ended;

        private string serialNumber = "";

        #endregion private member fields

        #region Constructor

        /// <summary>
        /// The constructor.
        /// </summary>
        public LV8960Receiver()
        {
            virtualBuffer = new LVAcqDataVirtualBuffer();

            threadProcess8960 = new Thread(new ThreadStart(Process8960));
            threadProcess8960.Name = "ThreadAcq8960";

            commands8960.Clear();
        }

        #endregion Constructor

        #region Destructor

        /// <summary>
        /// Releases the 8960 driver object.
        /// </summary>
        public virtual void Dispose()
        {
            if (acq8960 != null)
            {
                acq8960.Dispose();
                acq8960 = null;
            }
        }

        #endregion Destructor

        #region Public methods and properties

        /// <summary>
        /// Returns the 8960 driver object (to open/close the socket).
        /// </summary>
        public GarmeTecPtsServer Acq8960
        {
            get
            {
                return acq8960;
            }
        }

        #region Controller

        /// <summary>
        /// The controlling module for the 8960 interface.
        /// </summary>
        /// <param name="pc"></param>
        public void Set8960Controller(LV8960Controller pc)
        {
            _8960Controller = pc;
        }

        #endregion Controller

        #region Acq

        public bool Ended
        {
            set
            {
                ended = value;
            }
        }

        public LVEmsGlobal.ACNetwork ACNetwork
        {
            get
            {
                return acNetwork;
            }
            set
            {
                acNetwork = value;
            }
        }

        public LVEmsGlobal.FormFactor FormFactor
        {
            get
            {
                return formFactor;
            }
            set
            {
                formFactor = value;
            }
        }
        /// <summary>
        /// Get the nuber of deconnection.
        /// </summary>
        public int Get8960NbDeconnection()
        {
            return nb8960Deconnection;
        }

        /// <summary>
        /// Reset the number of deconnection.
        /// </summary>
        public void Reset8960NbDeconnection()
        {
            nb8960Deconnection = 0;
        }

        /// <summary>
        /// Adds an acquisition buffer to send its command list to the EMS device.
        /// </summary>
        /// <param name="acqBuffer">The acquisition buffer to add.</param>
        public void AddBuffer(LVAcqDataBuffer acqBuffer)
        {
            virtualBuffer.AddBuffer(acqBuffer);
        }

        /// <summary>
        /// Removes a buffer of the current acquisition.
        /// </summary>
        /// <param name="acqBuffer">The acquisition buffer to remove.</param>
        public void RemoveBuffer(LVAcqDataBuffer acqBuffer)
        {
            virtualBuffer.RemoveBuffer(acqBuffer);
        }

        /// <summary>
        /// Starts the acquisition for all the instruments.
        /// </summary>
        public void Start()
        {
            acqOn = true;

            // A Thread cannot be restarted, so a stopped thread is replaced with a new one. The
            // replacement is created without the name given in the constructor.
            if (threadProcess8960.ThreadState == ThreadState.Unstarted)
                threadProcess8960.Start();
            else if (threadProcess8960.ThreadState == ThreadState.Stopped)
            {
                threadProcess8960 = new Thread(new ThreadStart(Process8960));
                threadProcess8960.Start();
            }
        }

        /// <summary>
        /// Stops the acquisition for all the instruments.
        /// </summary>
        public void Stop()
        {
            acqOn = false;
            // Records the stop time so GetErrorType8960 can report a disconnection once more than
            // 10 s have passed.
            timeWhenStop = DateTime.Now.Ticks;

            // Busy-waits until the processing thread drains its queue and exits. It must not be
            // called from that thread, or it never returns.
            do
            {
            }
            while (threadProcess8960.IsAlive);
        }

        /// <summary>
        /// Prepares the condition to start the acquisition.
        /// </summary>
        public bool InitModule8960()
        {
            // This local shadows the field, and the field is filled only from the ID returned by a
            // successful read.
            uint[] deviceId = new uint[3];

            switch (connectionMode)
            {
                case ModuleConnectionMode.Simulation:
                    acq8960 = new GarmeTecPtsSimulator(module8960Index);
                    break;

                default:
                    if (module8960Index != -1)
                    {
                        try
                        {
                            acq8960 = new GarmeTecPtsAcq(LVEmsGlobal.Module.Module8960, module8960Index);

                            deviceId = ((GarmeTecPtsAcq)acq8960).GetDeviceId();
                            this.deviceId[0] = deviceId[0];
                            this.deviceId[1] = deviceId[1];
                            this.deviceId[2] = deviceId[2];

                            // An invalid device ID shows a dialog and returns false. Exceptions
                            // while opening the driver are swallowed, and the method then goes on
                            // to return true.
                            if (!((GarmeTecPtsAcq)acq8960).ValidateDeviceId())
                            {
                                MessageBox.Show(LVEms8960.ParseString8960(
                                    Strings.DeviceId8960FailedDlgText),
                                    Strings.DeviceIdFailedDlgTitle,
                                    MessageBoxButtons.OK);

                                return false;
                            }
                        }
                        catch
                        {
                        }
                    }
                    break;
            }

            LVEmsFunctionality m_functionality = new LVEmsFunctionality();

            // acq8960 can still be null here (index -1 or a failed open), in which case the serial
            // number stays unchanged.
            if (acq8960 != null)
            {
                acq8960.GetModuleSerialNumber(ref m_functionality.serialNumber);

                serialNumber = m_functionality.ExtractSerialNumber();
            }

            return true;
        }

        /// <summary>
        /// Compares two byte arrays element by element.
        /// </summary>
        /// <param name="a">The first array.</param>
        /// <param name="b">The second array.</param>
        /// <returns>True if both arrays are non null and hold the same bytes.</returns>
        bool IsEqual(byte[] a, byte[] b)
        {
            if (a != null && b != null)
            {
                if (a.GetLength(0) == b.GetLength(0))
                {
                    for (int i = 0; i < a.GetLength(0); i++)
                    {
                        if (a[i] != b[i])
                            return false;
                    }
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Adds a command to the command list and buffer it.
        /// </summary>
        /// <param name="cmd">The command data to add.</param>
        /// <param name="poolAdding">Wether to add it always, replacing existing command or if not already there.</param>
        public bool AddCommand8960(LVEmsCommand cmd, LVEmsGlobal.PoolAdding poolAdding)
        {
            lock (thisLock)
            {
                // Once Ended is set, every command is refused and false is returned.
                if (!ended)
                {
                    switch (poolAdding)
                    {
                        // Rejected only when both the name and the bytes match a queued command.
                        // The same name with different bytes is still added.
                        case LVEmsGlobal.PoolAdding.IfNotAdded:
                            for (int i = 0; i < commands8960.Count; i++)
                            {
                                if (IsEqual(((LVEmsCommand)commands8960[i]).command, cmd.command) &&
                                    ((LVEmsCommand)commands8960[i]).name == cmd.name )
                                    return false;
                            }
                            commands8960.Add(cmd);
                            break;

                        case LVEmsGlobal.PoolAdding.Replace:
                            for (int i = 0; i < commands8960.Count; i++)
                            {
                                // The first queued command with the same name gets the new bytes
                                // in place and keeps its position. The rest of cmd (length,
                                // module) is not copied.
                                if (((LVEmsCommand)commands8960[i]).name == cmd.name)
                                {
                                    ((LVEmsCommand)commands8960[i]).command = cmd.command;
                                    return true;
                                }
                            }
                            commands8960.Add(cmd);
                            break;

                        case LVEmsGlobal.PoolAdding.Always:
                            commands8960.Add(cmd);
                            break;
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }

        #region EMS communication mode

        /// <summary>
        /// Get the firmware version of the speciefied module.
        /// </summary>
        /// <param name="model">the module to get its firmware version.</param>
        /// <param name="version">the version number.</param>
        public void GetFirmwareVersion(int model, ref int version)
        {
            version = 0;

            if (acq8960 != null && acq8960.GetType() != typeof(GarmeTecPtsSimulator))
                version = ((GarmeTecPtsAcq)acq8960).GetFirmwareVersion();
        }

        /// <summary>
        /// Get the module serial number.
        /// </summary>
        public string GetModuleSerialNumber()
        {
            return serialNumber;
        }

        /// <summary>
        /// Get the Language and the units for the 8960 module.
        /// </summary>
        public void Get8960LangAndUnits(ref byte language, ref byte units, ref byte nScale, ref byte control)
        {
            // Nothing is read when no driver exists. The methods below have no null check, so
            // they need a driver created by InitModule8960 or a reconnection.
            if (acq8960 != null && acq8960.GetType() != typeof(GarmeTecPtsSimulator))
            {
                ((GarmeTecPtsAcq)acq8960).Read8960LangAndUnits();
                language = (byte)((GarmeTecPtsAcq)acq8960).Get8960Language();
                units = (byte)((GarmeTecPtsAcq)acq8960).Get8960Units();
                nScale = (byte)((GarmeTecPtsAcq)acq8960).Get8960nScale();
                control = (byte)((GarmeTecPtsAcq)acq8960).Get8960Control();
            }
        }

        /// <summary>
        /// Get the Calibration State for the 8960 module.
        /// </summary>
        public void Get8960CalibrationState(ref bool calibrated, ref bool compensated, ref bool speedCalibrated)
        {
            if (acq8960.GetType() != typeof(GarmeTecPtsSimulator))
            {
                ((GarmeTecPtsAcq)acq8960).Get8960CalibrationState(ref calibrated, ref compensated, ref speedCalibrated);
            }
        }

        /// <summary>
        /// Send custom command.
        /// </summary>

        public void SendCustomCmd()
        {
            if (acq8960.GetType() != typeof(GarmeTecPtsSimulator))
            {
                ((GarmeTecPtsAcq)acq8960).SendCustomCmd();
            }
        }

        public void UpdateFirmwareAuto8960()
        {
            if (acq8960.GetType() != typeof(GarmeTecPtsSimulator))
                ((GarmeTecPtsAcq)acq8960).UpdateFirmwareAuto8960();
        }

        public byte Get8960FormFactor()
        {
            byte formFactor = 0;

            if (acq8960.GetType() != typeof(GarmeTecPtsSimulator))
            {
                formFactor = ((GarmeTecPtsAcq)acq8960).Get8960FormFactor();
            }

            return formFactor;
        }

        public int Get8960RevisionBoard()
        {
            int revisionBoard = 0;

            if (acq8960.GetType() != typeof(GarmeTecPtsSimulator))
            {
                revisionBoard = ((GarmeTecPtsAcq)acq8960).Get8960RevisionBoard();
            }

            return revisionBoard;
        }

        public void SetSourceLoadSwitch(int state)
        {
            if (acq8960 != null && acq8960.GetType() == typeof(GarmeTecPtsSimulator))
            {
                ((GarmeTecPtsSimulator)acq8960).InitSourceLoadSwitch(state);
            }
        }

        #endregion EMS communication mode

        #region Commands

        /// <summary>
        /// This command allow to set EndSweepFlag from 8960Controller
        /// </summary>
        public void SetEndSweep(bool state)
        {
            endSweep = state;
        }


        /// <summary>
        /// Reconnects to the 8960 module.
        /// </summary>
        /// <param name="moduleIndex">The index of the module to reconnect to.</param>
        private LVEmsGlobal.ErrorType Reconnect8960(int moduleIndex)
        {
            uint[] deviceId = new uint[3];

            try
            {
                // Gives a pending message time to go out before the link is torn down.
                Thread.Sleep(500); //Wait for message to be sent.

                bool deconnect = false;

                lock (thisLock)
                {
                    _8960Controller.SetReconnectedState(false);

                    if (acq8960 != null)
                        acq8960.Dispose();

                    // Allow the system time to reboot...
                    Thread.Sleep(2000);

                    // The pending reply count and the queue are cleared, because commands and
                    // replies from the old link are no longer valid.
                    waiting8960Bytes = 0;
                    commands8960.Clear();

                    // If something goes wrong during the reconnection,
                    // reconnection will start over automatically.
                    // Then, start establishing connection (8960).
                    acq8960 = new GarmeTecPtsAcq(LVEmsGlobal.Module.Module8960, moduleIndex);

                    // A firmware version of 0 is taken as a failed connection and reported as
                    // DECONNECTION_8960, so CheckConnection8960 tries again while acquisition is
                    // on.
                    if (((GarmeTecPtsAcq)acq8960).GetFirmwareVersion() == 0)
                    {
                        deconnect = true;
                    }
                    else
                    {
                        // Re-initialises the controller in this order. The friction table is sent
                        // only while the load switch is set.
                        _8960Controller.Start8960();

                        _8960Controller.SetReconnectedState(true);

                        _8960Controller.Update8960OpStatus();

                        _8960Controller.SetInit8960();

                        _8960Controller.ResetValues();

                        if (_8960Controller.GetLoadSwitch())
                            _8960Controller.SendFrictionTable();
                    }
                }

                if (deconnect)
                    return LVEmsGlobal.ErrorType.DECONNECTION_8960;
            }
            catch
            {
                return LVEmsGlobal.ErrorType.DECONNECTION_8960;
            }

            // NO_ERROR is reported only when the reconnection succeeded.
            return LVEmsGlobal.ErrorType.NO_ERROR;
        }

        #endregion Commands

        #region Process Main Loop

        /// <summary>
        /// Main processing loop. 
        /// Reads every instruments buffered in command list and sends them to the simulation/EMS device.
        /// </summary>
        private void Process8960()
        {
            int commandNo = -1;
            LVEmsGlobal.Module module = LVEmsGlobal.Module.Module8960;
            int moduleIndex = this.module8960Index;
            bool OK = true;
            int i = 0;

            waiting8960Bytes = 0;

            // Keeps running after Stop until the queue is empty, so commands queued before a stop
            // are still sent.
            while (acqOn || commands8960.Count > 0)
            {
                // A reply is still expected for the last written command. It is read before the
                // next command is taken, so replies never overlap.
                if (waiting8960Bytes > 0)
                {
                    if (module == LVEmsGlobal.Module.Module8960)
                    {
                        OK = ProcessCommand8960(commandNo, ref waiting8960Bytes);
                        moduleIndex = this.module8960Index;
                        if (!OK)
                        {
                            nb8960Deconnection++;
                            CheckConnection8960(moduleIndex);
                        }
                    }
                }
                else
                {
                    bool checkConnection = false;

                    lock (thisLock)
                    {
                        if (commands8960.Count > 0)
                        {
                            // Always takes the head of the queue, so commands go out in the order
                            // they were queued.
                            i = 0;

                            if (i < commands8960.Count)
                            {
                                LVEmsCommand cmd = (LVEmsCommand)commands8960[i];

                                commandNo = (int)cmd.name;
                                waiting8960Bytes = cmd.length;
                                module = cmd.module;

                                if (module == LVEmsGlobal.Module.Module8960)
                                {
                                    moduleIndex = this.module8960Index;

                                    if (acq8960 != null)
                                        OK = acq8960.WriteAcq(cmd);

                                    // A failed write leaves the command queued so it is retried
                                    // after reconnecting. CloseLVDAM is removed even when its
                                    // write fails.
                                    if (!OK && cmd.name != LVEmsGlobal.Commands.CloseLVDAM)
                                    {
                                        nb8960Deconnection++;
                                        checkConnection = true;
                                    }
                                    else
                                        commands8960.RemoveAt(i);
                                }

                                //Special treatment So, no need to read the serial port
                                if (cmd.name == LVEmsGlobal.Commands.CloseLVDAM)
                                {
                                    checkConnection = false;
                                    commands8960.Clear();
                                }
                            }
                        }
                    }

                    // Called outside the lock, because Reconnect8960 takes the same lock and
                    // sleeps for several seconds.
                    if (checkConnection)
                        CheckConnection8960(moduleIndex);
                }

                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Processes the specified command.
        /// </summary>
        /// <param name="commandNo">The number of the command to process.</param>
        /// <param name="waitingBytes">The number of bytes waiting in the buffer.</param>
        /// <returns>True if all is ok.</returns>
        private bool ProcessCommand8960(int commandNo, ref int waitingBytes)
        {
            bool ok = true;

            switch (commandNo)
            {
                case (byte)LVEmsGlobal.Commands.Ask8960Data:
                    ok = Process8960Data(ref waitingBytes);
                    break;

                case (byte)LVEmsGlobal.Commands.Ask8960Switch:
                    ok = Process8960Switch(ref waitingBytes);
                    break;

                case (byte)LVEmsGlobal.Commands.Ask8960Speed:
                    ok = Process8960Speed(ref waitingBytes);
                    break;

                case (byte)LVEmsGlobal.Commands.Ask8960Irradiance:
                    ok = Process8960Irradiance(ref waitingBytes);
                    break;

                case (byte)LVEmsGlobal.Commands.Ask8960SpeedsForInertia:
                    ok = Process8960ValuesForInertia(ref waitingBytes);
                    break;

                case (byte)LVEmsGlobal.Commands.Ask8960kVrpm:
                    ok = Process8960ValuesForkVrpmFactor(ref waitingBytes);
                    break;

                default:
                    // Replies to unknown commands are not read, and the pending count is dropped
                    // so the loop moves on.
                    waitingBytes = 0;
                    break;
            }

            return ok;
        }

        /// <summary>
        /// Processes the 8960 Data command.
        /// </summary>
        /// <param name="nbBytes">The number of bytes waiting in the buffer.</param>
        private bool Process8960Data(ref int nbBytes)
        {
            byte[] tempbuffer = new byte[26];
            float[] data = new float[8];
            bool ok = false;

            // The pending count is cleared before the read, so a failed read is not retried for
            // the same command.
            nbBytes = 0;

            // Every data frame is 26 bytes checked against header 0x81. A failed read returns
            // false, which triggers a reconnection in Process8960.
            if (acq8960 != null && acq8960.ReadAcq(26, tempbuffer, (byte)0x81))
            {
                _8960Controller.ConvertData(tempbuffer, data);

                Transfer8960(data, LVAcqDataType.Ems8960, false);

                ok = true;
            }

            return ok;
        }

        /// <summary>
        /// Processes the 8960 Switch command.
        /// </summary>
        /// <param name="nbBytes">The number of bytes waiting in the buffer.</param>
        private bool Process8960Switch(ref int nbBytes)
        {
            byte[] tempbuffer = new byte[26];
            float[] data = new float[8];
            bool ok = false;

            nbBytes = 0;

            if (acq8960 != null && acq8960.ReadAcq(26, tempbuffer, (byte)0x81))
            {
                _8960Controller.ConvertData(tempbuffer, data);

                Transfer8960(data, LVAcqDataType.Ems8960, true);

                ok = true;
            }

            return ok;
        }

        /// <summary>
        /// Processes the 8960 motor speed command.
        /// </summary>
        /// <param name="nbBytes">The number of bytes waiting in the buffer.</param>
        private bool Process8960Speed(ref int nbBytes)
        {
            byte[] tempbuffer = new byte[26];
            float[] data = new float[8];
            bool ok = false;

            nbBytes = 0;

            if (acq8960 != null && acq8960.ReadAcq(26, tempbuffer, (byte)0x81))
            {
                _8960Controller.ConvertData(tempbuffer, data);

                ok = true;
            }

            return ok;
        }

        /// <summary>
        /// Processes the 8960 irradiance command.
        /// </summary>
        /// <param name="nbBytes">The number of bytes waiting in the buffer.</param>
        private bool Process8960Irradiance(ref int nbBytes)
        {
            byte[] tempbuffer = new byte[26];
            float[] data = new float[8];
            bool ok = false;

            nbBytes = 0;

            if (acq8960 != null && acq8960.ReadAcq(26, tempbuffer, (byte)0x81))
            {
                _8960Controller.ConvertData(tempbuffer, data);

                ok = true;
            }

            return ok;
        }

        /// <summary>
        /// Processes the 8960 inertia command.
        /// </summary>
        /// <param name="nbBytes">The number of bytes waiting in the buffer.</param>
        private bool Process8960ValuesForInertia(ref int nbBytes)
        {
            byte[] tempbuffer = new byte[8];
            bool ok = false;

            nbBytes = 0;

            if (acq8960 != null && acq8960.ReadAcq(8, tempbuffer, (byte)0x84))
            {
                _8960Controller.ConvertValuesForInertia(tempbuffer);

                ok = true;
            }

            return ok;
        }

        /// <summary>
        /// Processes the 8960 vrpm k factor command.
        /// </summary>
        /// <param name="nbBytes">The number of bytes waiting in the buffer.</param>
        private bool Process8960ValuesForkVrpmFactor(ref int nbBytes)
        {
            byte[] tempbuffer = new byte[8];
            bool ok = false;

            nbBytes = 0;

            // Only 2 bytes are read into the 8-byte buffer, so the remaining bytes stay zero.
            if (acq8960 != null && acq8960.ReadAcq(2, tempbuffer, (byte)0x84))
            {
                _8960Controller.ConvertValuesForkVrmp(tempbuffer);

                ok = true;
            }

            return ok;
        }

        #endregion Process Main Loop

        #region Handling methods

        /// <summary>
        /// Checks the connection and reconnects to the module if the acquisition is running.
        /// </summary>
        /// <param name="moduleIndex">The Index of the module conected to the PC.</param>
        private void CheckConnection8960(int moduleIndex)
        {
            do
            {
                // When acquisition is off, no reconnection is attempted. The queue is cleared so
                // the processing loop can exit.
                if (!acqOn)
                {
                    commands8960.Clear();
                    return;
                }
                errorType8960 = Reconnect8960(moduleIndex);
            }
            while (errorType8960 != LVEmsGlobal.ErrorType.NO_ERROR);
        }

        /// <summary>
        /// Writes the buffer to the files.
        /// </summary>
        /// <param name="tempbuffer">The buffer.</param>
        /// <param name="dataType">Type of data going to be saved.</param>
        private void WriteBuffer(byte[] tempbuffer, LVAcqDataType dataType)
        {
            // Every buffer registered for this data type receives the same frame.
            ArrayList buffers = virtualBuffer.FindBuffers((int)dataType);

            if (buffers != null)
            {
                for (int i = 0; i < buffers.Count; i++)
                {
                    ((LVAcqDataBuffer)buffers[i]).Write(tempbuffer, 0, tempbuffer.Length);
                }
            }
        }

        private unsafe void Transfer8960(float[] data, LVAcqDataType type, bool polling)
        {
            byte[] tempbuffer = new byte[32];
            float temp;

            int j=0;

            // Status flags are added into data[0]: +2 for a polled switch frame and +4 once for
            // the end of a sweep. endSweep is cleared after its first frame.
            if (polling)
                data[0] += 2;

            if (endSweep)
            {
                data[0] += 4;
                endSweep = false;
            }

            for (int i = 0; i < 8; i++)
            {
                temp = (float)data[i];
                // Each float is copied as its 4 bytes in machine order. j % 4 counts 0..3 within
                // each float, so 8 floats fill the 32 bytes.
                tempbuffer[j] = ((byte*)&temp)[j % 4];
                j++;
                tempbuffer[j] = ((byte*)&temp)[j % 4];
                j++;
                tempbuffer[j] = ((byte*)&temp)[j % 4];
                j++;
                tempbuffer[j] = ((byte*)&temp)[j % 4];
                j++;
            }

            WriteBuffer(tempbuffer, type);
        }


        public void SetErrorType8960(LVEmsGlobal.ErrorType error)
        {
            this.errorType8960 = error;
            if (error == LVEmsGlobal.ErrorType.RECONNECTION)
            {
                // A reconnection restarts the 10 s window used by GetErrorType8960.
                timeWhenStop = DateTime.Now.Ticks;
            }
        }

        public LVEmsGlobal.ErrorType GetErrorType8960()
        {
            LVEmsGlobal.ErrorType error = this.errorType8960;
            if (!this.acqOn)
            {
                // Ticks are 100 ns, so dividing by 10,000,000 gives seconds. The error is
                // escalated after more than 10 s stopped, unless it is already DECONNECTED.
                if (((DateTime.Now.Ticks - timeWhenStop) / 10000000) > 10)
                {
                    if (error != LVEmsGlobal.ErrorType.DECONNECTED)
                        error = LVEmsGlobal.ErrorType.DECONNECTION_8960;
                }
            }
            
            return error;
        }

        #region connection mode

        public void SetConnectionMode(ModuleConnectionMode mode)
        {
            this.connectionMode = mode;
        }

        public void DeleteModule8960()
        {
            if (this.Acq8960 != null)
            {
                this.Acq8960.Dispose();
                this.acq8960 = null;
            }
        }

        public ModuleConnectionMode GetConnectionMode()
        {
            return this.connectionMode;
        }

        /// <summary>
        /// The index of the 8960 module.
        /// </summary>
        public int Module8960Index
        {
            get
            {
                return this.module8960Index;
            }
            set
            {
                this.module8960Index = value;
            }
        }

        #endregion connection mode

        #endregion Handling methods

        #endregion Acq

        #endregion Public methods and properties
    }
}
