/*
 * Runs a background worker thread that drains a pool of commands for the 9063 module. The worker
 * writes each command to the device and, when the command owes reply bytes, reads them on a later
 * loop pass. It hands the reply to the matching function controller for conversion, packs the
 * resulting floats into bytes and writes them to every buffer registered for that data type.
 * Callers and the one-second watchdog timer queue commands through AddCommand9063, which shares a
 * lock with the worker's picking step. A failed write or read raises the disconnection count and
 * starts a reconnection that checks the device ID, empties the pool and reopens the controllers
 * marked as opened.
 */
using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;
using System.Timers;
using RaltaLia.Acq;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.GarmeTec.Acq.Resources.Translation;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// The Set...Controller methods must be called before the commands whose replies reach a
    /// controller are processed, because the Process methods call their controller without a null
    /// check; Reconnect9063 is the only place that tests them for null.
    /// </summary>
    internal class LVAcqEmsDaiDataReceiver
    {
        /// <summary>
        /// Registry of output buffers; WriteBuffer asks it for every buffer registered under one
        /// LVAcqDataType and writes the same byte frame to each of them.
        /// </summary>
        protected LVAcqDataVirtualBuffer virtualBuffer;

        /// <summary>
        /// Pending LVEmsCommand objects in arrival order. AddCommand9063 and the worker's picking
        /// step change it under thisLock; Stop, Reconnect9063 and CheckConnection9063 also clear it
        /// directly.
        /// </summary>
        private ArrayList commands9063 = new ArrayList();
        /// <summary>
        /// Reply bytes still owed by the device for the command last written. While it is above
        /// zero the worker reads instead of sending, and every branch of the Process methods sets
        /// it back to 0 through their ref parameter.
        /// </summary>
        private int waiting9063Bytes;
        /// <summary>
        /// Keeps the worker loop alive; the loop also keeps running with it false until the pool is
        /// empty.
        /// </summary>
        private bool acqOn;
        /// <summary>
        /// Replaced by a new Thread in Start once it has ended, because a finished .NET thread
        /// cannot be started again.
        /// </summary>
        private Thread threadProcess9063;
        
        private LVEmsGlobal.ACNetwork acNetwork;
        private LVEmsGlobal.FormFactor formFactor;
        /// <summary>
        /// Only stored and returned by the Units property; nothing else in this class reads it.
        /// </summary>
        private int units;

        /// <summary>
        /// Last result of a reconnection or of SetErrorType9063; GetErrorType9063 may report
        /// DECONNECTION_9063 in its place while acquisition is off.
        /// </summary>
        private LVEmsGlobal.ErrorType errorType9063;
        /// <summary>
        /// Raised once for each failed write or read on the 9063 and never reset here.
        /// </summary>
        private int nb9063Deconnection = 0;
        /// <summary>
        /// Guards commands9063 between caller threads, the watchdog timer thread and the worker.
        /// </summary>
        private object thisLock = new object();

        /// <summary>
        /// True from the moment ProcessScopeData asks for the end-of-acquisition flag until the
        /// device reports data ready. While it is true, SelectCommand skips queued table/request
        /// pairs and AddCommand9063 writes AskScopeInterrupt straight to the device.
        /// </summary>
        private bool waitingScopeData;
        /// <summary>
        /// Metering counterpart of waitingScopeData; SelectCommand consults it only when
        /// waitingScopeData is false.
        /// </summary>
        private bool waitingMeteringData;

        /// <summary>
        /// Fires every second once started and queues one watchdog command for the 9063.
        /// </summary>
        private System.Timers.Timer watchDogTimer;

        /// <summary>
        /// -1 means no hardware module was chosen: InitModule9063 then creates no real device,
        /// although simulation mode still creates a simulator with this index.
        /// </summary>
        private int module9063Index = -1;
        /// <summary>
        /// ID read from the device in InitModule9063; Reconnect9063 compares all three words with
        /// the reconnected device and reports DAI_DEVICE_ID_DIFFERENT on any mismatch.
        /// </summary>
        private uint[] deviceId = new uint[3];

        /// <summary>
        /// Stored value that Reconnect9063 sends again through the output controller after a
        /// reconnection.
        /// </summary>
        private LVEmsGlobal.EncoderEnum encoderPPR = LVEmsGlobal.EncoderEnum.Encoder360;

        /// <summary>
        /// Filled by the Acq9063 setter when a non-null device is assigned; assigning null leaves
        /// the previous value in place.
        /// </summary>
        private string serialNumber = "";

        /// <summary>
        /// Simulation makes InitModule9063 create a GarmeTecPtsSimulator instead of opening
        /// hardware.
        /// </summary>
        private ModuleConnectionMode connectionMode = new ModuleConnectionMode();

        /// <summary>
        /// DateTime ticks (100 ns units) kept as a double; GetErrorType9063 measures the time since
        /// acquisition stopped against it.
        /// </summary>
        private double timeWhenStop = DateTime.Now.Ticks;

        /// <summary>
        /// Function controllers injected by the Set...Controller methods. Each one converts the
        /// replies of its own request command, and the ones flagged as opened are reopened after a
        /// reconnection.
        /// </summary>
        private LVOutputController outputController;
        private LVScopeController scopeController;
        private LVHarmonicController harmonicController;
        private LVPhasorController phasorController;
        private LVMeteringController meteringController;
        private LVChopperController chopperController;
        private LVPmsmController pmsmController;        
        private LVGeneratorController generatorController;
        private LVHomeEnergyController homeEnergyController;
        private LVThyristorController thyristorController;
        private LVSvcController svcController;
        private LVSeriesCompensationController seriesCompensationController;
        private LVPwmRectifierController pwmRectifierController;
        private LVSynchroscopeController synchroscopeController;
        private LVStatComController statComController;
        private LVDfigController dfigController;
        /// <summary>
        /// Holds the device object used through Acq9063, the input range, min/max and clipping
        /// tables, and the sample conversion, so every conversion below goes through this one
        /// instance.
        /// </summary>
        private LV9063Controller _9063Controller;

        /// <summary>
        /// Set true through Ended; from then on AddCommand9063 refuses every command, the
        /// watchdog's included.
        /// </summary>
        private bool ended;

        public LVAcqEmsDaiDataReceiver()
        {
            virtualBuffer = new LVAcqDataVirtualBuffer();
            // The thread is only created here; Start() launches it, so no command is sent or read
            // before Start.
            threadProcess9063 = new Thread(new ThreadStart(Process9063));
            threadProcess9063.Name = "ThreadAcq9063";
            commands9063.Clear();
            
            

            // System.Timers.Timer raises Elapsed on a thread-pool thread, so OnTimerWatchDog runs
            // concurrently with the worker and callers, which is why AddCommand9063 takes
            // thisLock.
            watchDogTimer = new System.Timers.Timer();            
            watchDogTimer.Elapsed += new ElapsedEventHandler(OnTimerWatchDog);            
            // 1000 ms, so at most one watchdog command is queued per second; the timer stays
            // stopped until Start or a successful InitModule9063 on hardware.
            watchDogTimer.Interval = 1000;

            _9063Controller = new LV9063Controller();
        }


        // Dispose()
        public virtual void Dispose()
        {
            // Only the device is released here, through the property, so the controller's
            // reference becomes null too; the worker thread and the watchdog timer are left as
            // they are.
            if (this.Acq9063 != null)
            {
                this.Acq9063.Dispose();
                this.Acq9063 = null;
            }
        }

        /// <summary>
        /// The device object lives in _9063Controller, so this class and the controller always see
        /// the same instance.
        /// </summary>
        public GarmeTecPtsServer Acq9063
        {
            get
            {
                return _9063Controller.Acq9063;
            }
            set
            {
                _9063Controller.Acq9063 = value;

                // A fresh LVEmsFunctionality serves as scratch space: the device fills its
                // serialNumber field by reference, then ExtractSerialNumber turns that raw value
                // into the string kept in serialNumber.
                LVEmsFunctionality srvMsrv = new LVEmsFunctionality();

                // The getter is read again after the assignment, so a null value skips the serial
                // number read.
                if (Acq9063 != null)
                {
                    Acq9063.GetModuleSerialNumber(ref srvMsrv.serialNumber);
                    serialNumber = srvMsrv.ExtractSerialNumber();
                }
            }
        }


        /// <summary>
        /// Write-only; read only by AddCommand9063 under thisLock.
        /// </summary>
        public bool Ended
        {
            set { ended = value; }
        }

        #region Set Controller

        /// <summary>
        /// Each setter only stores the reference; passing null makes the matching Process method
        /// throw on its next reply, since those methods call the controller directly.
        /// </summary>
        public void SetOutputController(LVOutputController oc)
        {
            outputController = oc;
        }


        public void SetScopeController(LVScopeController pc)
        {
            scopeController = pc;
        }

        public void SetPhasorController(LVPhasorController pc)
        {
            phasorController = pc;
        }

        public void SetMeteringController(LVMeteringController pc)
        {
            meteringController = pc;
        }

        public void SetSeriesCompensationController(LVSeriesCompensationController pc)
        {
            seriesCompensationController = pc;
        }

        public void SetChopperController(LVChopperController pc)
        {
            chopperController = pc;
        }

        public void SetPmsmController(LVPmsmController pc)
        {
            pmsmController = pc;
        }

        public void SetGeneratorCtrlController(LVGeneratorController pc)
        {
            generatorController = pc;
        }

        public void SetHomeEnergyController(LVHomeEnergyController pc)
        {
            homeEnergyController = pc;
        }

        public void SetThyristorController(LVThyristorController pc)
        {
            thyristorController = pc;
        }

        public void SetSvcController(LVSvcController pc)
        {
            svcController = pc;
        }

        public void SetHarmonicController(LVHarmonicController pc)
        {
            harmonicController = pc;
        }

        public void SetPwmRectifierController(LVPwmRectifierController pc)
        {
            pwmRectifierController = pc;
        }

        public void SetSynchroscopeController(LVSynchroscopeController pc)
        {
            synchroscopeController = pc;
        }

        public void SetStatComController(LVStatComController pc)
        {
            statComController = pc;
        }

        public void SetDfigController(LVDfigController pc)
        {
            dfigController = pc;
        }

        #endregion

        /// <summary>
        /// Forwards to the device and needs Acq9063 to be non-null; no check is made here.
        /// </summary>
        public int GetOutputAOMax(int index)
        {
            return Acq9063.GetOutputAOMax(index);
        }


        public int GetOutputAOMin(int index)
        {
            return Acq9063.GetOutputAOMin(index);
        }
        

        /// <summary>
        /// Total number of failed writes or reads since construction, counting each retry after a
        /// reconnect.
        /// </summary>
        public int Get9063NbDeconnection()
        {
            return nb9063Deconnection;
        }

        #region Start/Stop

        // AddBuffer()
        public void AddBuffer(LVAcqDataBuffer acqBuffer)
        {
            // Registered buffers receive every later frame whose LVAcqDataType they are registered
            // for; see WriteBuffer.
            this.virtualBuffer.AddBuffer(acqBuffer);
        }

        // RemoveBuffer()
        public void RemoveBuffer(LVAcqDataBuffer acqBuffer)
        {
            this.virtualBuffer.RemoveBuffer(acqBuffer);
        }
        /// <summary>
        /// Sets acqOn first so the worker's loop condition is true as soon as it starts; any thread
        /// state other than Unstarted or Stopped, such as a sleeping worker (WaitSleepJoin), leaves
        /// the running thread in place.
        /// </summary>
        public void Start()
        {
            acqOn = true;
            
            if (threadProcess9063.ThreadState == ThreadState.Unstarted)
            {
                threadProcess9063.Start();
            }
            else if (threadProcess9063.ThreadState == ThreadState.Stopped)
            {
                // Unlike the constructor's thread, this replacement gets no Name.
                threadProcess9063 = new Thread(new ThreadStart(this.Process9063));
                threadProcess9063.Start();
            }

            // The watchdog restarts with the worker, so a watchdog command reaches the pool within
            // a second.
            watchDogTimer.Start();
        }


        /// <summary>
        /// Blocks the caller until the worker has ended: with endProcess false the worker keeps
        /// sending queued commands until the pool is empty, with true the pool is emptied so the
        /// loop ends on its next check.
        /// </summary>
        public void Stop(bool endProcess)
        {
            acqOn = false;
            // Starts the 10-second window after which GetErrorType9063 reports DECONNECTION_9063.
            timeWhenStop = DateTime.Now.Ticks;
            watchDogTimer.Stop();

            if (endProcess)
            {
                commands9063.Clear();
            }

            // Busy-waits without sleeping; for a thread that was never started, IsAlive is false
            // and Stop returns at once.
            while (threadProcess9063.IsAlive)
            {
                
            }
        }
        #endregion

        #region Command
        /// <summary>
        /// Returns false when Ended has been set or when IfNotAdded finds a duplicate, true in
        /// every other case, including a replaced command and an interrupt that was dropped or
        /// written directly.
        /// </summary>
        public bool AddCommand9063(LVEmsCommand cmd, LVEmsGlobal.PoolAdding poolAdding)
        {
            lock (thisLock)
            {
                if (!ended)
                {
                    switch (poolAdding)
                    {
                        // A duplicate needs both the same name and byte-for-byte equal command
                        // arrays; IsEqual treats null arrays as unequal, so commands with a null
                        // byte array are always added.
                        case LVEmsGlobal.PoolAdding.IfNotAdded:
                            for (int i = 0; i < commands9063.Count; i++)
                                if (this.IsEqual(((LVEmsCommand)commands9063[i]).command, cmd.command) && ((LVEmsCommand)commands9063[i]).name == cmd.name)
                                    return false;
                            commands9063.Add(cmd);
                            break;
                        // Matches by name only and overwrites the pooled command's bytes in place,
                        // so the command keeps its position and its old length and module; e.g. a
                        // second SetInitTable replaces the bytes of the one still waiting instead
                        // of queueing a second one.
                        case LVEmsGlobal.PoolAdding.Replace:
                            for (int i = 0; i < commands9063.Count; i++)
                            {
                                if (((LVEmsCommand)commands9063[i]).name == cmd.name)
                                {
                                    ((LVEmsCommand)commands9063[i]).command = cmd.command;
                                    return true;
                                }
                            }
                            commands9063.Add(cmd);
                            break;
                        // AskScopeInterrupt is never pooled; any other command is appended even
                        // when an identical one is already waiting.
                        case LVEmsGlobal.PoolAdding.Always:
                            if (cmd.name == LVEmsGlobal.Commands.AskScopeInterrupt)
                            {
                                // Walks backwards so RemoveAt does not shift entries that are
                                // still to be checked.
                                for (int i = commands9063.Count - 1; i >= 0; i--)
                                {
                                    // remove all ask scope command in pool
                                    if (((LVEmsCommand)commands9063[i]).name == LVEmsGlobal.Commands.AskScopeData || ((LVEmsCommand)commands9063[i]).name == LVEmsGlobal.Commands.AskScopeHardData)
                                        commands9063.RemoveAt(i);
                                }

                                // The interrupt is written from the caller's thread while thisLock
                                // is held, and only while a scope reply is pending; otherwise it
                                // is dropped after the pending scope requests have been removed.
                                if (waitingScopeData)
                                    Acq9063.WriteAcq(cmd);
                            }
                            else
                            {
                                commands9063.Add(cmd);
                            }
                            break;
                    }
                    return true;
                }
                else 
                    return false;
            }
        }

        

        #endregion

        #region Get 9063 info

        #region Special debug for scope
        /// <summary>
        /// Exposes only the scope flag; waitingMeteringData has no accessor.
        /// </summary>
        public bool WaitingAcqData
        {
            get
            {
                return waitingScopeData;
            }
        }
        #endregion

        /// <summary>
        /// model is not used; version stays 0 without a device or with the simulator, and any
        /// device whose exact runtime type is not GarmeTecPtsSimulator is cast to GarmeTecPtsAcq.
        /// </summary>
        public void GetFirmwareVersion(int model, ref int version)
        {
            version = 0;

            if (Acq9063 != null)
            {
                if (Acq9063.GetType() != typeof(GarmeTecPtsSimulator))
                {
                    version = ((GarmeTecPtsAcq)Acq9063).GetFirmwareVersion();
                }
            }
        }

        /// <summary>
        /// Does nothing with the simulator or without a device.
        /// </summary>
        public void UpdateFirmwareAuto9063()
        {
            if (Acq9063 != null && Acq9063.GetType() != typeof(GarmeTecPtsSimulator))
            {
                ((GarmeTecPtsAcq)Acq9063).UpdateFirmwareAuto9063();
            }
        }

        /// <summary>
        /// Returns 0 without a device or with the simulator, the same rule as GetFirmwareVersion.
        /// </summary>
        public byte Get9063FormFactor()
        {
            byte version = 0;

            if (Acq9063 != null && Acq9063.GetType() != typeof(GarmeTecPtsSimulator))
            {
                version = ((GarmeTecPtsAcq)Acq9063).Get9063FormFactor();
            }

            return version;
        }

        /// <summary>
        /// Returns 0 without a device or with the simulator.
        /// </summary>
        public int Get9063RevisionBoard()
        {
            int revisionBoard = 0;

            if (Acq9063 != null && Acq9063.GetType() != typeof(GarmeTecPtsSimulator))
            {
                revisionBoard = ((GarmeTecPtsAcq)Acq9063).Get9063RevisionBoard();
            }

            return revisionBoard;
        }

        /// <summary>
        /// Empty until a non-null device has been assigned through Acq9063.
        /// </summary>
        public string GetModuleSerialNumber()
        {
            return serialNumber;
        }

        #endregion

        #region Set 9063 info
        /// <summary>
        /// The requested setting is only stored; ControllerTestInputRange then pushes an E range to
        /// the device for every input, chosen from the controller's computed maximum rather than
        /// from value. index is not checked, so an out-of-range index throws.
        /// </summary>
        public void SetInputRangeE(int index, LVEmsGlobal.InputRangeE value)
        {
            _9063Controller.inputRangeE[index] = value;   
            ControllerTestInputRange();
        }

        public void SetInputRangeI(int index, LVEmsGlobal.InputRangeI value)
        {
            _9063Controller.inputRangeI[index] = value;
            ControllerTestInputRange();

            if (Acq9063 != null)
                Acq9063.SetInputRangeI(index, value);
        }

        /// <summary>
        /// Nothing happens without a device, not even the recomputation of ranges.
        /// </summary>
        public void SetAIInputRange(int index, float rangeMin, float rangeMax)
        {
            if (Acq9063 != null)
            {
                Acq9063.SetAIInputRange(index, rangeMin, rangeMax);
                ControllerTestInputRange();
            }
        }

        /// <summary>
        /// Simulator-only; with real hardware the parameter is ignored.
        /// </summary>
        public void SetSimulationParameter(int parameter, LVEmsSignal signal)
        {
            if (Acq9063 != null)
            {
                if (Acq9063.GetType() == typeof(GarmeTecPtsSimulator))
                    ((GarmeTecPtsSimulator)Acq9063).InitParameters(parameter, signal);
            }
        }

        /// <summary>
        /// Simulator-only, like SetSimulationParameter.
        /// </summary>
        public void SetThyristorSimParam(ArrayList data)
        {
            if (Acq9063 != null)
            {
                if (Acq9063.GetType() == typeof(GarmeTecPtsSimulator))
                    ((GarmeTecPtsSimulator)Acq9063).SetThyristorSimParam(data);
            }
        }

        /// <summary>
        /// Simulator-only; a real encoder value arrives in the metering reply instead.
        /// </summary>
        public void SetEncoderValue(float value)
        {
            if (Acq9063 != null)
            {
                if (Acq9063.GetType() == typeof(GarmeTecPtsSimulator))
                    ((GarmeTecPtsSimulator)Acq9063).SetEncoderValue(value);
            }
        }

        /// <summary>
        /// Stored only; the device receives it through the output controller when Reconnect9063
        /// runs.
        /// </summary>
        public void SetEncoderPPR(LVEmsGlobal.EncoderEnum value)
        {
            encoderPPR = value;
        }

        #endregion

        #region Get 9063 Info

        public LVEmsGlobal.EncoderEnum GetEncoderPPR()
        {
            return encoderPPR;
        }

        /// <summary>
        /// Goes through the controller's own GetInputRangeE, while GetInputRangeSettingE returns
        /// the raw value stored by SetInputRangeE.
        /// </summary>
        public LVEmsGlobal.InputRangeE GetInputRangeE(int index)
        {
            return _9063Controller.GetInputRangeE(index);
        }

        public LVEmsGlobal.InputRangeE GetInputRangeSettingE(int index)
        {
            return _9063Controller.inputRangeE[index];
        }

        /// <summary>
        /// Same split as for E: this one goes through the controller, GetInputRangeSettingI returns
        /// the stored request.
        /// </summary>
        public LVEmsGlobal.InputRangeI GetInputRangeI(int index)
        {
            return _9063Controller.GetInputRangeI(index);
        }

        public LVEmsGlobal.InputRangeI GetInputRangeSettingI(int index)
        {
            return _9063Controller.inputRangeI[index];
        }
        #endregion

        #region Init AC Network/Form Factor

        /// <summary>
        /// The value is kept in three places: this field, the controller and the current device. A
        /// device created later by InitModule9063 does not receive it unless the property is set
        /// again.
        /// </summary>
        public LVEmsGlobal.ACNetwork ACNetwork
        {
            get { return acNetwork; }
            set
            {
                acNetwork = value;
                _9063Controller.ACNetwork = acNetwork;

                if (Acq9063 != null)
                {
                    Acq9063.ACNetwork = acNetwork;
                }
            }
        }
        
        /// <summary>
        /// Same three-place rule as ACNetwork; a device created later does not receive the value
        /// from here.
        /// </summary>
        public LVEmsGlobal.FormFactor FormFactor
        {
            get { return formFactor; }
            set
            {
                formFactor = value;
                _9063Controller.FormFactor = formFactor;

                if (Acq9063 != null)
                {
                    Acq9063.FormFactor = formFactor;
                }
            }
        }
        #endregion

        #region Clipping/Convert data

        /// <summary>
        /// Out-of-range inputs return false instead of throwing; e.g. Clipping(-1) is false.
        /// </summary>
        public bool Clipping(int input)
        {
            if (input >= 0 && input < _9063Controller.clipping.Length)
                return _9063Controller.clipping[input];
            else
                return false;
        }

        public int Units
        {
            get { return units; }
            set
            {
                units = value;
            }
        }

        /// <summary>
        /// Read by InitModule9063 and by each worker pass, and written as a float into the
        /// metering, series-compensation, thyristor, SVC and STATCOM frames.
        /// </summary>
        public int Module9063Index
        {
            get { return module9063Index; }
            set { module9063Index = value; }
        }
        

        #endregion

        #region Error

        /// <summary>
        /// Reports the stored error while acquisition is on. With it off for more than 10 s it
        /// reports DECONNECTION_9063 unless the stored error is DECONNECTED; the field itself is
        /// not changed.
        /// </summary>
        public LVEmsGlobal.ErrorType GetErrorType9063()
        {
            LVEmsGlobal.ErrorType errorType = errorType9063;

            if (!acqOn)
            {
                // Ticks are 100 ns, so dividing by 10,000,000 gives seconds; the difference is a
                // double, so e.g. 12.5 s after Stop with NO_ERROR stored, 12.5 > 10 and
                // DECONNECTION_9063 is returned.
                if (((DateTime.Now.Ticks - timeWhenStop) / 10000000) > 10 && errorType != LVEmsGlobal.ErrorType.DECONNECTED)                
                    errorType = LVEmsGlobal.ErrorType.DECONNECTION_9063;                
            }
            return errorType;
        }

        public void SetErrorType9063(LVEmsGlobal.ErrorType error)
        {
            errorType9063 = error;
            // RECONNECTION restarts the 10-second window, so a stopped receiver does not report
            // DECONNECTION_9063 again right away.
            if (error == LVEmsGlobal.ErrorType.RECONNECTION)
                timeWhenStop = System.DateTime.Now.Ticks;
        }
        #endregion

        public float GetConvertedValue(float level, int input)
        {
            return _9063Controller.GetConvertedValue(level, input);
        }

        public void SetConnectionMode(ModuleConnectionMode mode)
        {
            connectionMode = mode;
        }

        /// <summary>
        /// Same effect as Dispose: the device is released and the shared reference is cleared.
        /// </summary>
        public void DeleteModule9063()
        {
            if (Acq9063 != null)
            {
                Acq9063.Dispose();
                Acq9063 = null;
            }
        }

        public ModuleConnectionMode GetConnectionMode()
        {
            return connectionMode;
        }

        /// <summary>
        /// Returns false only when a hardware device fails its ID check; true does not mean a
        /// device exists, since a device that fails to open also ends in true with Acq9063 null.
        /// </summary>
        public bool InitModule9063()
        {
            uint[] d = new uint[3];

            // The old device is disposed but stays assigned until replaced; with index -1 outside
            // simulation it is not replaced, so Acq9063 still refers to the disposed object.
            if (Acq9063 != null)
                Acq9063.Dispose();

            if (connectionMode == ModuleConnectionMode.Simulation)
            {
                Acq9063 = new GarmeTecPtsSimulator(module9063Index);

                // Copies the high-range limits of four inputs from the device into the controller
                // tables used by the conversions.
                for (int i = 0; i < 4; i++)
                {
                    _9063Controller.inputMax[i] = Acq9063.GetInputHighMax(i);
                    _9063Controller.inputMin[i] = Acq9063.GetInputHighMin(i);
                }
            }
            else if (module9063Index != -1)
            {                
                try
                {
                    // Any exception from the constructor, GetDeviceId or ValidateDeviceId lands in
                    // the catch below and leaves Acq9063 null.
                    Acq9063 = new GarmeTecPtsAcq(LVEmsGlobal.Module.Module9063, module9063Index);

                    // Kept in deviceId so Reconnect9063 can check that the same board came back.
                    d = ((GarmeTecPtsAcq)Acq9063).GetDeviceId();
                    deviceId[0] = d[0];
                    deviceId[1] = d[1];
                    deviceId[2] = d[2];

                    // On a failed check a modal message box is shown, the device stays assigned,
                    // the watchdog is not started and the min/max tables are not read.
                    if (!((GarmeTecPtsAcq)Acq9063).ValidateDeviceId())
                    {
                        MessageBox.Show(Strings.DeviceId9063FailedDlgText, Strings.DeviceIdFailedDlgTitle, MessageBoxButtons.OK);
                        return false;
                    }
                    // The watchdog may start here before Start(); its commands wait in the pool,
                    // and IfNotAdded keeps only one of them there.
                    watchDogTimer.Start();
                }
                catch { Acq9063 = null; }

                // A driver that fails to open leaves no module (Acq9063 null), as in InitModule8960.
                if (Acq9063 != null)
                {
                    // Only reached with a device that opened; the limits are read just as in
                    // simulation mode.
                    for (int i = 0; i < 4; i++)
                    {
                        _9063Controller.inputMax[i] = Acq9063.GetInputHighMax(i);
                        _9063Controller.inputMin[i] = Acq9063.GetInputHighMin(i);
                    }
                }
            }
            return true;
        }        
               

        #region Interface Params Functions
        


        #region Processes

        // Process9063()
        private void Process9063()
        {
            // Alternates between a send phase and a read phase. commandNo and module survive
            // across passes, so the reply read on the next pass is decoded for the command just
            // written. The read runs outside thisLock, so callers can keep queueing meanwhile. If
            // acquisition stops and the pool is empty right after a write, the loop ends before
            // that command's reply is read.
            int commandNo = -1;
            LVEmsGlobal.Module module = LVEmsGlobal.Module.Module9063;
            int moduleIndex = module9063Index;
            bool keepGoingProcess = true;
            int commandNoInPool = 0;
            waiting9063Bytes = 0;

            // After Stop the loop goes on until the pool is empty, so queued commands, a
            // CloseLVDAM included, are still sent.
            while (acqOn || commands9063.Count > 0)
            {
                if (waiting9063Bytes > 0)
                {
                    if (module == LVEmsGlobal.Module.Module9063)
                    {
                        // waiting9063Bytes is passed by reference; the chosen Process method reads
                        // that many bytes and sets the count back to 0.
                        keepGoingProcess = ProcessCommand9063(commandNo, ref waiting9063Bytes);
                        moduleIndex = module9063Index;

                        if (!keepGoingProcess)
                        {
                            // Reconnection runs on the worker thread, so nothing else is sent or
                            // read until it returns.
                            nb9063Deconnection++;
                            CheckConnection9063(moduleIndex);
                        }
                    }
                }
                else
                {
                    bool tryToReconnect = false;

                    lock (thisLock)
                    {
                        if (commands9063.Count > 0)
                        {
                            //Priority
                            commandNoInPool = SelectCommand();

                            // SelectCommand returns Count when every queued command must wait
                            // behind a pending reply; nothing is sent then, and the pool is
                            // cleared only if acquisition is off.
                            if (commandNoInPool < commands9063.Count)
                            {
                                LVEmsCommand cmd = (LVEmsCommand)commands9063[commandNoInPool];
                                commandNo = (int)cmd.name;
                                // Set before the write; 0 (watchdog, flag check) means no read
                                // phase follows. After a failed write the count stays owed unless
                                // Reconnect9063 reaches its reinit step, which sets it back to 0.
                                waiting9063Bytes = cmd.length;
                                module = cmd.module;

                                if (module == LVEmsGlobal.Module.Module9063)
                                {
                                    moduleIndex = module9063Index;
                                    // Without a device keepGoingProcess keeps its value from the
                                    // previous pass: true removes the command unsent, false counts
                                    // another disconnection.
                                    if (Acq9063 != null)
                                        keepGoingProcess = Acq9063.WriteAcq(cmd);
                                    // A failed command stays in the pool, but a reconnection that
                                    // reaches its reinit step empties the pool anyway.
                                    if (!keepGoingProcess)
                                    {
                                        nb9063Deconnection++;
                                        tryToReconnect = true;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // Removal happens only after a successful write.
                                            commands9063.RemoveAt(commandNoInPool);
                                        }
                                        catch { }
                                    }
                                }

                                // Checked for every command whatever its module: CloseLVDAM
                                // empties the whole pool and cancels any reconnection planned on
                                // this pass.
                                if (cmd.name == LVEmsGlobal.Commands.CloseLVDAM)
                                {
                                    tryToReconnect = false;
                                    commands9063.Clear();
                                }
                            }
                            else
                                if (!acqOn)
                                    commands9063.Clear();
                        }
                    }

                    // Called outside the lock, so callers of AddCommand9063 are not blocked
                    // through the 500 ms sleep and the reinit steps.
                    if (tryToReconnect)
                        CheckConnection9063(moduleIndex);
                }
                // Every pass sleeps 10 ms, including between the write of a command and the read
                // of its reply.
                Thread.Sleep(10);
            }
        }


        /// <summary>
        /// Returns the pool index of the next command to send. With neither flag set it is 0. While
        /// a scope reply is pending, leading SetInitTable entries followed by a data request are
        /// skipped two at a time, as are SetInitTableForPhasorRef/AskPhasorRef pairs and single
        /// SetRelayOrEncoderTable entries, up to the first other command. E.g. [SetInitTable,
        /// AskScopeData, WatchDog] gives 2, so the watchdog goes out; [SetInitTable, AskScopeData]
        /// gives 2 == Count, so nothing is sent.
        /// </summary>
        private int SelectCommand()
        {
            bool noPriorityNeeded = false;
            int index = 0;

            // The scope flag has priority: the metering rules apply only when no scope reply is
            // pending.
            if (waitingScopeData)
            {
                while (!noPriorityNeeded && index < commands9063.Count)
                {
                    noPriorityNeeded = true;
                    // In scope mode a SetInitTable that is not followed by one of these requests
                    // is not skipped; e.g. [SetInitTable, WatchDog] returns 0.
                    if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.SetInitTable)
                    {
                        if ((index + 1) < commands9063.Count && (
                            ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskScopeData ||
                            ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskScopeHardData ||
                            ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskMeteringData ||
                            ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskPhasorData ||
                            ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskHarmonicData ||
                            ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskHarmonicDataAutomatic))
                        {
                            index += 2;
                            noPriorityNeeded = false;
                        }
                    }

                    else if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.SetInitTableForPhasorRef)
                    {
                        if ((index + 1) < commands9063.Count && ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskPhasorRef)
                        {
                            index += 2;
                            noPriorityNeeded = false;
                        }
                    }

                    else if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.SetRelayOrEncoderTable)
                    {
                        // Skipped alone, with no partner command.
                        index += 1;
                        noPriorityNeeded = false;
                    }
                }
            }
            else if (waitingMeteringData)
            {
                while (!noPriorityNeeded && index < commands9063.Count)
                {
                    noPriorityNeeded = true;
                    // Unlike scope mode, every leading SetInitTable is skipped here, together with
                    // its following request if there is one; e.g. [SetInitTable, WatchDog] returns
                    // 1 and [SetInitTable, AskMeteringData, WatchDog] returns 2.
                    if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.SetInitTable)
                    {
                        noPriorityNeeded = false;
                        if ((index + 1) < commands9063.Count && (
                            ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskScopeData ||
                             ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskScopeHardData ||
                            ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskMeteringData ||
                            ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskPhasorData ||
                            ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskHarmonicData ||
                            ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskHarmonicDataAutomatic))
                       {
                            index += 1;
                        }
                        index += 1;
                    }

                    else if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.SetInitTableForPhasorRef)
                    {
                        if ((index + 1) < commands9063.Count && ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.AskPhasorRef)
                        {
                            index += 2;
                            noPriorityNeeded = false;
                        }
                    }

                    else if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.SetRelayOrEncoderTable)
                    {
                        index += 1;
                        noPriorityNeeded = false;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Picks the reader for the command just written; every reader returns false only when a
        /// device read or write failed, which makes the worker count a disconnection and reconnect.
        /// </summary>
        private bool ProcessCommand9063(int commandNo, ref int waitingBytes)
        {
            bool process = true;

            switch (commandNo)
            {
                case (int)LVEmsGlobal.Commands.AskScopeData:
                    process = ProcessScopeData(ref waitingBytes, false);
                    break;
                case (int)LVEmsGlobal.Commands.AskScopeHardData:
                    process = ProcessScopeData(ref waitingBytes, true);
                    break;
                // The re-queued WaitingScopeData goes through the same flag check as the first
                // request.
                case (int)LVEmsGlobal.Commands.WaitingScopeData:
                    process = ProcessScopeData(ref waitingBytes, true);
                    break;                
                case (int)LVEmsGlobal.Commands.AskHarmonicData:
                    process = ProcessHarmonicData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskHarmonicDataAutomatic:
                    process = ProcessHarmonicDataAutomatic(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskPhasorRef:
                    process = ProcessPhasorRef(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskPhasorData:
                    process = ProcessPhasorData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskMeteringData:
                    process = ProcessMeteringData(ref waitingBytes);
                    break;
                // The re-queued WaitingMeteringData repeats the metering flag check.
                case (int)LVEmsGlobal.Commands.WaitingMeteringData:
                    process = ProcessMeteringData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskChopperData:
                    process = ProcessChopperData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskPmsmData:
                    process = ProcessPmsmData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskGeneratorCtrlData:
                    process = ProcessGeneratorCtrlData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskHomeEnergyData:
                    process = ProcessHomeEnergyData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskThyristorData:
                    process = ProcessThyristorData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskSvcData:
                    process = ProcessSvcData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskSeriesCompensationData:
                    process = ProcessSeriesCompensationData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskPwmRectifierData:
                    process = ProcessPwmRectifierData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskStatComData:
                    process = ProcessStatComData(ref waitingBytes);
                    break;                
                case (int)LVEmsGlobal.Commands.AskSynchroscopeData:
                    process = ProcessSynchroscopeData(ref waitingBytes);
                    break;
                case (int)LVEmsGlobal.Commands.AskDfigData:
                    process = ProcessDfigData(ref waitingBytes);
                    break;
                default:
                    // Replies of any other command are not read: the owed count is dropped and
                    // true returned, so no reconnection follows.
                    waitingBytes = 0;
                    break;
            }
            return process;
        }

        /// <summary>
        /// Asks the device for its end-of-acquisition flag first. A flag of 0 re-queues the request
        /// as WaitingScopeData with the same length and leaves waitingScopeData set, so
        /// SelectCommand holds back further table/request pairs. Any other flag clears
        /// waitingScopeData, reads the samples, converts them for the scope and transfers one
        /// frame.
        /// </summary>
        private bool ProcessScopeData(ref int nbBytes, bool trigHard)
        {
            byte[] buffer = new byte[nbBytes];
            byte[] bufferFlag = new byte[1];
            // Two bytes per raw sample, so nbBytes / 2 floats.
            float[] treatedData = new Single[nbBytes / 2];
            // TransferScope reads 9 * NbSamplePerInput + 1 floats from this fixed 9217-float
            // array, so NbSamplePerInput must be at most 1024: 9 * 1024 + 1 = 9217.
            float[] tempbuffer = new Single[9217];

            bool keepGoingProcess = true;
            bool cancelAcq = false;

            // Flag request with length 0: its one-byte answer is read right here, not by the
            // worker's read phase.
            LVEmsCommand out9063 = new LVEmsCommand();
            out9063.name = LVEmsGlobal.Commands.AskFlagForData;
            out9063.command = new byte[1];
            out9063.command[0] = (byte)LVEmsGlobal.EmsCommands.CheckFlagEndAcq;
            out9063.length = 0;
            out9063.module = LVEmsGlobal.Module.Module9063;

            if (Acq9063 != null)
            {
                waitingScopeData = true;
                keepGoingProcess = Acq9063.WriteAcq(out9063);
                if (keepGoingProcess)
                    keepGoingProcess = Acq9063.ReadAcq(1, bufferFlag, (byte)129);
                if (keepGoingProcess && bufferFlag[0] == 0)
                {
                    cancelAcq = true;
                    LVEmsCommand command = new LVEmsCommand();
                    command.name = LVEmsGlobal.Commands.WaitingScopeData;
                    command.command = new byte[1];
                    command.command[0] = 1;
                    command.length = nbBytes;
                    command.module = LVEmsGlobal.Module.Module9063;
                    // IfNotAdded keeps at most one identical WaitingScopeData in the pool; the
                    // call runs on the worker thread and takes thisLock again, which Monitor
                    // allows for the same thread.
                    AddCommand9063(command, LVEmsGlobal.PoolAdding.IfNotAdded);
                }
                if (keepGoingProcess & !cancelAcq)
                {
                    waitingScopeData = false;
                    keepGoingProcess = Acq9063.ReadAcq(nbBytes, buffer, (byte)130);
                }

                // A failed write or flag read also ends in the failure branch below, and
                // waitingScopeData then stays true until Reconnect9063 clears it.
                if (!cancelAcq)
                {
                    if (keepGoingProcess)
                    {
                        //Init Min/Max
                        _9063Controller.ResetInputMinMax();                        

                        int nbInput = scopeController.NbInput;
                        int nbSamplePerInput = scopeController.NbSamplePerInput;
                        // Inputs actually present in the reply; e.g. 4096 bytes with 1024 samples
                        // per input gives 4096 / 2 / 1024 = 2, which replaces the controller's
                        // count if it differs.
                        int nbInputData = nbBytes / 2 / nbSamplePerInput;
                        int[] inputNum = scopeController.GetInputs();

                        if (nbInput != nbInputData)
                        {
                            nbInput = nbInputData;
                        }
                        // Conversion exceptions are swallowed; samples not written stay 0 and the
                        // frame is still sent.
                        try
                        {
                            // Convert 9063 Data
                            _9063Controller.Convert9063Data(nbInput, inputNum, nbSamplePerInput, buffer, treatedData);				
		                }
                        catch { }

                        // Runs after every conversion, so the E ranges follow whatever the
                        // conversion recorded.
                        ControllerTestInputRange();

                        scopeController.ConvertDataForScope(treatedData, tempbuffer);

                        TransferScope(tempbuffer, LVAcqDataType.EmsScope);

                        nbBytes = 0;
                        return true;
                    }
                    else
                    {
                        // The failure frame is the freshly allocated, all-zero tempbuffer, so
                        // consumers still get a frame before false starts the reconnection.
                        TransferScope(tempbuffer, LVAcqDataType.EmsScope);

                        nbBytes = 0;
                        return false;

                    }
                }
                else
                {
                    nbBytes = 0;
                    return true;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        /// <summary>
        /// Lets the controller recompute its ranges, then sets each E input's range on the device
        /// from that result.
        /// </summary>
        private void ControllerTestInputRange()
        {
            _9063Controller.TestInputRange();
            // Without a 9063 (none found outside simulation) only the conversion ranges change.
            if (Acq9063 == null)
                return;

            for (int index = 0; index < _9063Controller.inputRangeE.Length; index++)
            {
                // Exact float comparison: a computed maximum of exactly 800.0f selects High, any
                // other value Low; the loop assumes inputRangeMax has at least as many entries as
                // inputRangeE.
                if (_9063Controller.inputRangeMax[index] == 800.0f)
                    Acq9063.SetInputRangeE(index, LVEmsGlobal.InputRangeE.High);
                else
                    Acq9063.SetInputRangeE(index, LVEmsGlobal.InputRangeE.Low);
            }            
        }

        /// <summary>
        /// Reads one block with code 130 and converts it through the harmonic controller's inputs
        /// into a fixed 43-float frame, without the flag check used by scope and metering.
        /// </summary>
        private bool ProcessHarmonicData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] treatedData = new Single[nbBytes / 2];
            float[] tempbuffer = new Single[43];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)130))
                {
                    //Init Min/Max
                    _9063Controller.ResetInputMinMax();

                    // Convert 9063 Data
                    int nbInput = harmonicController.NbInput;
                    int[] inputNum = harmonicController.GetInputs();
                    // Passes nbBytes / 2, the total sample count, where ProcessScopeData passes
                    // samples per input; e.g. 16384 bytes gives 8192.
                    _9063Controller.Convert9063Data(nbInput, inputNum, nbBytes / 2, buffer, treatedData);
                    ControllerTestInputRange();

                    harmonicController.ConvertDataForHarmonic(treatedData, tempbuffer);

                    TransferHarmonic(tempbuffer, LVAcqDataType.EmsHarmonic);

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        /// <summary>
        /// Converts like ProcessHarmonicData but sends no frame: it finds the fundamental frequency
        /// of the converted samples and hands it to the harmonic controller to finish the automatic
        /// acquisition.
        /// </summary>
        private bool ProcessHarmonicDataAutomatic(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] treatedData = new Single[nbBytes / 2];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)130))
                {
                    //Init Min/Max
                    _9063Controller.ResetInputMinMax();

                    // Convert 9063 Data
                    int nbInput = harmonicController.NbInput;
                    int[] inputNum = harmonicController.GetInputs();

                    _9063Controller.Convert9063Data(nbInput, inputNum, nbBytes / 2, buffer, treatedData);
                    ControllerTestInputRange();

                    // find fundamental frequency
                    float freqFundamental = harmonicController.FindFundamentalFreq(treatedData, 8192f);
                    harmonicController.FinishAutomaticAcq(freqFundamental);

                    nbBytes = 0;
                    return true;                                    
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        /// <summary>
        /// Converts the single reference input, measures its frequency and passes it to the phasor
        /// controller; no frame is written to the buffers.
        /// </summary>
        private bool ProcessPhasorRef(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] treatedData = new Single[nbBytes / 2];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)130))
                {
                    //Init Min/Max
                    _9063Controller.ResetInputMinMax();

                    // Convert 9063 Data
                    int[] inputNum = new int[1]; inputNum[0] = phasorController.GetPhasorRef();
                    // Always converts 2048 samples of one input, whatever nbBytes is.
                    _9063Controller.Convert9063Data(1, inputNum, 2048, buffer, treatedData);

                    BrireTroCalcul instrumentsCalcul = new BrireTroCalcul(treatedData);
                    // Seconds per sample given to the frequency calculation; 0.000078125 s is
                    // 1/12800 s.
                    float constTimebase = 0.000078125f;
                    float freqInit = (float)instrumentsCalcul.CalculFrequency(constTimebase);

                    phasorController.FinishPhasorAcq(freqInit);
                    
                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        /// <summary>
        /// Here nbBytes counts samples rather than bytes: the buffer holds nbBytes * 2 bytes,
        /// treatedData nbBytes floats, and the input count divides nbBytes by samples per input
        /// without halving; only nbBytes bytes are read, though.
        /// </summary>
        private bool ProcessPhasorData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes * 2];
            float[] treatedData = new Single[nbBytes];
            float[] tempbuffer = new Single[24];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)130))
                {
                    //Init Min/Max
                    _9063Controller.ResetInputMinMax();

                    // Convert 9063 Data
                    int nbInput = phasorController.NbInput;
                    int nbInputData = nbBytes / phasorController.NbSamplePerInput;
                    int[] inputNum = phasorController.GetInputs();

                    // Uses the smaller of the configured and the received input counts; e.g. 2048
                    // with 512 samples per input gives 4, so a controller with 3 inputs converts 3
                    // and one with 6 converts 4.
                    if (nbInput < nbInputData)
                        _9063Controller.Convert9063Data(nbInput, inputNum, phasorController.NbSamplePerInput, buffer, treatedData);
                    else
                        _9063Controller.Convert9063Data(nbInputData, inputNum, phasorController.NbSamplePerInput, buffer, treatedData);

                    ControllerTestInputRange();

                    phasorController.ConvertDataForPhasor(treatedData, tempbuffer);

                    // TransferPhasor sends exactly the 24 floats of this frame.
                    TransferPhasor(tempbuffer, LVAcqDataType.EmsPhasor);

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        /// <summary>
        /// Same flag handshake as ProcessScopeData, with waitingMeteringData and a re-queued
        /// WaitingMeteringData. When the encoder is enabled, the last 512 bytes of the reply carry
        /// the encoder instead of samples. The final float of the frame carries module9063Index.
        /// </summary>
        private bool ProcessMeteringData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            byte[] bufferFlag = new byte[1];
            float[] treatedData = new Single[nbBytes / 2];
            float[] tempbuffer = new Single[32770];

            bool keepGoingProcess = true;
            bool cancelAcq = false;

            LVEmsCommand out9063 = new LVEmsCommand();
            out9063.name = LVEmsGlobal.Commands.AskFlagForData;
            out9063.command = new byte[1];
            out9063.command[0] = (byte)LVEmsGlobal.EmsCommands.CheckFlagEndAcq;
            out9063.length = 0;
            out9063.module = LVEmsGlobal.Module.Module9063;

            if (Acq9063 != null)
            {
                waitingMeteringData = true;
                keepGoingProcess = Acq9063.WriteAcq(out9063);
                if (keepGoingProcess)
                    keepGoingProcess = Acq9063.ReadAcq(1, bufferFlag, (byte)129);
                if (keepGoingProcess && bufferFlag[0] == 0)
                {
                    cancelAcq = true;
                    LVEmsCommand command = new LVEmsCommand();
                    command.name = LVEmsGlobal.Commands.WaitingMeteringData;
                    command.command = new byte[1];
                    command.command[0] = 1;
                    command.length = nbBytes;
                    command.module = LVEmsGlobal.Module.Module9063;
                    AddCommand9063(command, LVEmsGlobal.PoolAdding.IfNotAdded);
                }
                if (keepGoingProcess && !cancelAcq)
                {
                    waitingMeteringData = false;
                    keepGoingProcess = Acq9063.ReadAcq(nbBytes, buffer, (byte)130);
                }
                    

                if (!cancelAcq)
                {
                    if (keepGoingProcess)
                    {
                        //Init Min/Max
                        _9063Controller.ResetInputMinMax();

                        int nbInput = meteringController.NbInput;
                        int[] inputNum = meteringController.GetInputs();

                        // No inputs and no encoder: the data already read is dropped and no frame
                        // is sent.
                        if (nbInput == 0 && !meteringController.Encoder)
                        {
                            nbBytes = 0;
                            return true;
                        }
                        else
                        {

                            int nbSamplePerInput;

                            // With the encoder, 512 bytes are taken off first; e.g. 8704 bytes and
                            // 4 inputs give (8704 - 512) / 2 / 4 = 1024 samples per input, the
                            // same as 8192 bytes without the encoder. With the encoder and no
                            // inputs the sample count is 0.
                            if (meteringController.Encoder && nbInput == 0)
                                nbSamplePerInput = 0;
                            else if (meteringController.Encoder)
                                nbSamplePerInput = (nbBytes - 512) / 2 / nbInput;
                            else
                                nbSamplePerInput = nbBytes / 2 / nbInput;

                            // Convert 9063 Data						

                            _9063Controller.Convert9063Data(nbInput, inputNum, nbSamplePerInput, buffer, treatedData);

                            if (meteringController.Encoder)
                            {
                                // Little-endian 16-bit word at the start of the encoder area,
                                // offset by 32768 to a signed value; e.g. high byte 0x80 and low
                                // byte 0x10 give 32784 - 32768 = 16.
                                int encoderValue = (buffer[buffer.Length - 511] << 8) + buffer[buffer.Length - 512] - 32768;
                                // The encoder reading goes in the last converted slot, past the
                                // input samples.
                                treatedData[treatedData.Length - 1] = encoderValue;
                            }

                            ControllerTestInputRange();

                            meteringController.ConvertData(treatedData, tempbuffer);

                            // Overwrites the last slot after conversion, so consumers get the
                            // module index as the final float.
                            tempbuffer[tempbuffer.Length - 1] = module9063Index;
                            TransferMetering(tempbuffer, LVAcqDataType.EmsMetering);

                            nbBytes = 0;
                            return true;
                        }
                    }
                    else
                    {
                        // On failure a 32770-float zero frame is sent, without the module index,
                        // before false triggers the reconnection.
                        TransferMetering(tempbuffer, LVAcqDataType.EmsMetering);

                        nbBytes = 0;
                        return false; ;
                    }
                }
                else
                {
                    nbBytes = 0;
                    return true;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        /// <summary>
        /// Control-function readers such as this one read with code 131 and hand the raw bytes to
        /// their controller, which fills a small fixed-size float frame; nothing goes through
        /// _9063Controller or the range check.
        /// </summary>
        private bool ProcessChopperData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] tempbuffer = new Single[5];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)131))
                {
                    chopperController.ConvertData(buffer, tempbuffer);                    

                    TransferChopper(tempbuffer, LVAcqDataType.EmsChopper);

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        private bool ProcessPmsmData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] tempbuffer = new Single[4];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)131))
                {
                    // Four floats per PMSM frame, filled straight from the raw reply.
                    pmsmController.ConvertData(buffer, tempbuffer);
                    TransferPmsm(tempbuffer, LVAcqDataType.EmsPmsm);

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        private bool ProcessGeneratorCtrlData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] tempbuffer = new Single[7];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)131))
                {
                    // Seven-float frame, raw bytes converted by the generator controller.
                    generatorController.ConvertData(buffer, tempbuffer);
                    TransferGeneratorCtrl(tempbuffer, LVAcqDataType.EmsGeneratorCtrl);

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        private bool ProcessHomeEnergyData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] tempbuffer = new Single[7];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)131))
                {
                    homeEnergyController.ConvertData(buffer, tempbuffer);

                    TransferHomeEnergy(tempbuffer, LVAcqDataType.EmsHomeEnergy);

                    // The feed-forward step runs after the frame has already been written to the
                    // buffers, so it does not change what the consumers received.
                    if (homeEnergyController.GetHomeEnergyType() == LVEmsHomeEnergy.FunctionType.SolarPowerInverterLF)
                    {
                        homeEnergyController.GetFeedForwardData(tempbuffer);                  
                    }

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        private bool ProcessThyristorData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] tempbuffer = new Single[7];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)131))
                {
                    thyristorController.ConvertData(buffer, tempbuffer);
                    // Slot 6 is overwritten with the module index after conversion.
                    tempbuffer[6] = module9063Index;
                    TransferThyristor(tempbuffer, LVAcqDataType.EmsThyristor);

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        private bool ProcessSvcData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] tempbuffer = new Single[4];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)131))
                {
                    svcController.ConvertData(buffer, tempbuffer);
                    // Slot 3 carries the module index.
                    tempbuffer[3] = module9063Index;
                    TransferSvc(tempbuffer, LVAcqDataType.EmsSvc);

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        private bool ProcessPwmRectifierData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] tempbuffer = new Single[4];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)131))
                {
                    // Four floats, converted straight from the raw reply like the other code-131
                    // readers.
                    pwmRectifierController.ConvertData(buffer, tempbuffer);
                    TransferPwmRectifier(tempbuffer, LVAcqDataType.EmsPwmRectifier);

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        private bool ProcessSynchroscopeData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] tempbuffer = new Single[5];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)131))
                {
                    // Five-float frame from the raw reply.
                    synchroscopeController.ConvertData(buffer, tempbuffer);
                    TransferSynchroscope(tempbuffer, LVAcqDataType.EmsSynchroscope);

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        /// <summary>
        /// Sample-based like metering, but without the flag handshake or encoder area; the frame
        /// goes out through TransferMetering under the EmsSeriesCompensation type.
        /// </summary>
        private bool ProcessSeriesCompensationData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] treatedData = new Single[nbBytes / 2];
            float[] tempbuffer = new Single[32769];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)130))
                {
                    //Init Min/Max
                    _9063Controller.ResetInputMinMax();

                    int nbInput = seriesCompensationController.NbInput;
                    int[] inputNum = seriesCompensationController.GetInputs();              

                    // With no inputs configured, the data read is dropped and no frame is sent.
                    if (nbInput == 0)
                    {
                        nbBytes = 0;
                        return true;
                    }
                    else
                    {

                        // e.g. 8192 bytes and 2 inputs give 8192 / 2 / 2 = 2048 samples per input.
                        int nbSamplePerInput = nbBytes / 2 / nbInput;
                        // Convert 9063 Data						

                        _9063Controller.Convert9063Data(nbInput, inputNum, nbSamplePerInput, buffer, treatedData);
                        ControllerTestInputRange();
                        seriesCompensationController.ConvertData(treatedData, tempbuffer);

                        // Last of the 32769 floats carries the module index.
                        tempbuffer[tempbuffer.Length - 1] = module9063Index;
                        TransferMetering(tempbuffer, LVAcqDataType.EmsSeriesCompensation);

                        nbBytes = 0;

                        return true;
                    }
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        private bool ProcessStatComData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] tempbuffer = new Single[5];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)131))
                {
                    statComController.ConvertData(buffer, tempbuffer);
                    // Slot 4 carries the module index.
                    tempbuffer[4] = module9063Index;
                    TransferStatCom(tempbuffer, LVAcqDataType.EmsStatCom);

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        private bool ProcessDfigData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] tempbuffer = new Single[7];

            if (Acq9063 != null)
            {
                if (Acq9063.ReadAcq(nbBytes, buffer, (byte)131))
                {
                    // Seven-float frame for the DFIG function.
                    dfigController.ConvertData(buffer, tempbuffer);
                    TransferDfig(tempbuffer, LVAcqDataType.EmsDfig);

                    nbBytes = 0;
                    return true;
                }
                else
                {
                    nbBytes = 0;
                    return false;
                }
            }
            else
            {
                nbBytes = 0;
                return true;
            }
        }

        #endregion

        #region Transfer Data
        /// <summary>
        /// Sends only the first 9 * NbSamplePerInput + 1 floats, 4 bytes each; e.g. 1024 samples
        /// per input gives 9217 floats, or 36868 bytes.
        /// </summary>
        private void TransferScope(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[9 * scopeController.NbSamplePerInput * 4 + 4];

            int index = 0;
            for (int i = 0; i < ((9 * scopeController.NbSamplePerInput) + 1); i++)
            {
                float value = data[i];

                // BitConverter uses the machine's byte order, so consumers must read the floats in
                // that same order.
                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        /// <summary>
        /// Sends the whole array: 43 floats, or 172 bytes, for a harmonic frame.
        /// </summary>
        private void TransferHarmonic(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        /// <summary>
        /// Fixed at 24 floats, or 96 bytes, whatever the length of data.
        /// </summary>
        private void TransferPhasor(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[24 * 4];

            int index = 0;
            for (int i = 0; i < 24; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        /// <summary>
        /// Sends the whole array, so a metering frame is 32770 * 4 = 131080 bytes and a
        /// series-compensation frame 32769 * 4 = 131076 bytes.
        /// </summary>
        private void TransferMetering(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < (data.Length); i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        /// <summary>
        /// The control-function transfers pack the whole small frame the same way, e.g. 5 floats
        /// become 20 bytes.
        /// </summary>
        private void TransferChopper(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private void TransferPmsm(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private void TransferVelo(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private void TransferGeneratorCtrl(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private void TransferHomeEnergy(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private void TransferThyristor(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private void TransferSvc(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private void TransferPwmRectifier(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private void TransferStatCom(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private void TransferSynchroscope(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private void TransferDfig(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];

            int index = 0;
            for (int i = 0; i < data.Length; i++)
            {
                float value = data[i];

                byte[] b = BitConverter.GetBytes(value);

                tempbuffer[index++] = b[0];
                tempbuffer[index++] = b[1];
                tempbuffer[index++] = b[2];
                tempbuffer[index++] = b[3];
            }

            WriteBuffer(tempbuffer, type);
        }                

        #endregion

        #region TCP/IP Comm
                
        /// <summary>
        /// Waits 500 ms, reconnects and checks that the same board answered. It then resets the
        /// pending-reply state, empties the pool and reopens each controller flagged as opened. Any
        /// exception in these steps is swallowed and NO_ERROR returned; e.g. with the simulator the
        /// cast to GarmeTecPtsAcq throws and ends in NO_ERROR.
        /// </summary>
        private LVEmsGlobal.ErrorType Reconnect9063(int moduleIndex)
        {
            uint[] d = new uint[3];

            try
            {
                Thread.Sleep(500);

                //Connect
                if (Acq9063.Connect(LVEmsGlobal.Module.Module9063, moduleIndex) != 0)
                {
                    // On a failed connect this returns the stored error, since acquisition is on
                    // during reconnection; a DAI_DEVICE_ID_INVALID stored earlier therefore
                    // repeats and keeps CheckConnection9063 retrying.
                    return this.GetErrorType9063();
                }

                if (((GarmeTecPtsAcq)Acq9063).ValidateDeviceId())
                {
                    d = ((GarmeTecPtsAcq)Acq9063).GetDeviceId();

                    // Any word differing from the ID read in InitModule9063 rejects the device.
                    if (deviceId[0] != d[0] || deviceId[1] != d[1] || deviceId[2] != d[2])
                        return LVEmsGlobal.ErrorType.DAI_DEVICE_ID_DIFFERENT;
                }
                else
                    return LVEmsGlobal.ErrorType.DAI_DEVICE_ID_INVALID;


                // Clearing both flags stops SelectCommand from holding commands back for a reply
                // that will not come.
                waitingScopeData = false;
                waitingMeteringData = false;

                // Reinit
                waiting9063Bytes = 0;
                // Pending requests are dropped along with the reply owed for the failed command.
                commands9063.Clear();                

                // Range, encoder setting and analog outputs are sent to the device again before
                // the function controllers reopen.
                if (outputController != null)
                {
                    outputController.UpdateRange();
                    outputController.UpdateEncoderPPR(encoderPPR);
                    outputController.UpdateAnalogOutputs();
                }

                // Each function is reopened and its control reinitialised only if it was open
                // before the connection dropped.
                if (chopperController != null)
                {
                    if (chopperController.ChopperOpened)
                    {
                        chopperController.OpenChoppers();
                        chopperController.SetInitControl();
                    }
                }

                if (pmsmController != null)
                {
                    if (pmsmController.PmsmOpened)
                    {
                        pmsmController.OpenPmsm();
                        pmsmController.SetInitControl();
                    }
                }
               
                if (generatorController != null)
                {
                    if (generatorController.GeneratorCtrlOpened)
                    {
                        generatorController.OpenGeneratorCtrl();
                        generatorController.SetInitControl();
                    }
                }

                if (homeEnergyController != null)
                {
                    if (homeEnergyController.HomeEnergyOpened)
                    {
                        homeEnergyController.OpenHomeEnergy();
                        homeEnergyController.SetInitControl();
                    }
                }

                if (thyristorController != null)
                {
                    if (thyristorController.ThyristorOpened)
                    {
                        thyristorController.OpenThyristors();
                        thyristorController.SetInitControl();
                    }
                }

                if (svcController != null)
                {
                    if (svcController.SvcOpened)
                    {
                        svcController.OpenSvc();
                        svcController.SetInitControl();
                    }
                }
                
                if (pwmRectifierController != null)
                {
                    if (pwmRectifierController.PwmRectifierOpened)
                    {
                        pwmRectifierController.OpenPwmRectifier();
                        pwmRectifierController.SetInitControl();
                    }
                }

                if (statComController != null)
                {
                    if (statComController.StatComOpened)
                    {
                       statComController.OpenStatCom();
                       statComController.SetInitControl();
                    }
                }

                if (synchroscopeController != null)
                {
                    if (synchroscopeController.SynchroscopeOpened)
                    {
                        synchroscopeController.OpenSynchroscope();
                        synchroscopeController.SetInitControl();
                    }
                }
                
                if (dfigController != null)
                {
                    if (dfigController.DfigOpened)
                    {
                        dfigController.OpenDfig();
                        dfigController.SetInitControl();
                    }
                }
            }
            catch { }            

            // Reached both on success and after any exception in the steps above.
            return  LVEmsGlobal.ErrorType.NO_ERROR;
        }

        /// <summary>
        /// With acquisition off, the pool is simply dropped. Otherwise an invalid ID is retried
        /// while acquisition is on; a different ID stops acquisition and the watchdog so nothing
        /// more is sent to that device.
        /// </summary>
        private void CheckConnection9063(int moduleIndex)
        {
            if (!acqOn)
                commands9063.Clear();
            else
            {
                // Retries only while the ID is reported invalid and acquisition is on, each
                // attempt sleeping 500 ms first; a connect failure after an invalid ID keeps
                // returning that stored error and so keeps the loop going.
                do
                {
                    errorType9063 = Reconnect9063(moduleIndex);
                }
                while (acqOn && errorType9063 == LVEmsGlobal.ErrorType.DAI_DEVICE_ID_INVALID);
                // NO_ERROR, or a connect failure with another stored error, leaves acquisition
                // running with the current pool.
                switch (errorType9063)
                {
                    case LVEmsGlobal.ErrorType.DAI_DEVICE_ID_INVALID:
                        // Acquisition went off while retrying.
                        commands9063.Clear();
                        break;
                    // A different board ends acquisition: the pool is emptied, acqOn cleared so
                    // the worker loop exits, and the stop time recorded for GetErrorType9063.
                    case LVEmsGlobal.ErrorType.DAI_DEVICE_ID_DIFFERENT:
                        errorType9063 = LVEmsGlobal.ErrorType.DAI_DEVICE_ID_DIFFERENT;
                        commands9063.Clear();
                        acqOn = false;
                        timeWhenStop = DateTime.Now.Ticks;
                        // Stopping the watchdog keeps it from queueing commands for the rejected
                        // board.
                        watchDogTimer.Stop();
                        break;                    
                }
            }
        }
        #endregion

        #region Buffer virtuel
        private void WriteBuffer(byte[] tempbuffer, LVAcqDataType dataType)
        {
            // Buffers are looked up by the integer value of the data type; a null result means
            // nobody listens and the frame is discarded.
            ArrayList virtualBuffers = this.virtualBuffer.FindBuffers((int)dataType);

            if (virtualBuffers != null)
            {
                // The same byte array is handed to every matching buffer, from offset 0 to its
                // full length.
                for (int i = 0; i < virtualBuffers.Count; i++)
                {
                    ((LVAcqDataBuffer)virtualBuffers[i]).Write(tempbuffer, 0, tempbuffer.Length);
                }
            }
        }
        #endregion

        #region Comparison

        // Return 'true' if the 2 arrays are equal
        private bool IsEqual(byte[] a, byte[] b)
        {
            // Two null arrays also compare as unequal, so AddCommand9063 treats pooled commands
            // without bytes as never duplicated.
            if (a != null && b != null && a.GetLength(0) == b.GetLength(0))
            {
                for (int i = 0; i < a.GetLength(0); i++)
                {
                    if (a[i] != b[i])
                        return false;
                }
                return true;
            }

            return false;
        }
        #endregion
        #endregion

        #region Events

        /// <summary>
        /// Runs on a thread-pool thread every second. The watchdog command has length 0, so the
        /// worker reads nothing back, and IfNotAdded leaves at most one identical watchdog waiting
        /// in the pool.
        /// </summary>
        private void OnTimerWatchDog(Object source, ElapsedEventArgs e)
        {            
            LVEmsCommand watchDogCommand9063 = new LVEmsCommand();
            watchDogCommand9063.name = LVEmsGlobal.Commands.WatchDog9063;
            watchDogCommand9063.command = new byte[1];
            watchDogCommand9063.command[0] = (byte)LVEmsGlobal.EmsCommands.WatchDog;
            watchDogCommand9063.length = 0;
            watchDogCommand9063.module = LVEmsGlobal.Module.Module9063;
            // Once Ended is set the command is refused and the timer keeps firing without effect.
            AddCommand9063(watchDogCommand9063, LVEmsGlobal.PoolAdding.IfNotAdded);
        }

        #endregion
    }
}
