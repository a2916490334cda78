/*
 * Drives a single acquisition module through one background worker thread. Callers and a
 * one-second watchdog timer enqueue LVEmsCommand objects with AddCommand9063. Process9063
 * repeatedly picks a command with SelectCommand and writes it to Acq9063; when the command
 * declares a response length, the next pass reads and decodes that response through
 * ProcessCommand9063 and the per-type Process* handlers. Decoded values are serialized to bytes by
 * the Transfer* methods and written by WriteBuffer to every LVAcqDataBuffer registered for that
 * data type. The queue is shared by caller, timer and worker threads under thisLock, and
 * waitingScopeData and waitingMeteringData make SelectCommand hold back data requests while the
 * module reports its buffer unready. A failed write or read enters CheckConnection9063, which
 * reconnects, checks the device id and reopens the controllers marked open.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using RaltaLia.Acq;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.GarmeTec.Acq.Resources.Translation;
using System.Timers;
using System.Threading;

namespace RaltaLia.GarmeTec.Acq
{
    public class LVAcqEmsDaiDataReceiver
    {
        #region Variables Declaration
        /// <summary>
        /// Registry of output buffers keyed by data type; AddBuffer and RemoveBuffer change its
        /// contents, and WriteBuffer sends each decoded frame to every buffer it returns for that
        /// frame's type.
        /// </summary>
        protected LVAcqDataVirtualBuffer virtualBuffer;
        /// <summary>
        /// Guards commands9063 while AddCommand9063 edits it from caller and timer threads and
        /// while Process9063 selects, writes and removes a command.
        /// </summary>
        private object thisLock = new Object();
        /// <summary>
        /// Length of the response still owed by the module for the last command written. When it is
        /// nonzero, the next worker pass reads and decodes instead of sending. Every Process*
        /// handler sets it back to zero through its ref parameter, and Reconnect9063 zeroes it
        /// after a reconnect.
        /// </summary>
        private int waiting9063Bytes;
        /// <summary>
        /// Keeps the worker loop alive. Once it is false the loop still runs until the queue is
        /// empty, and CheckConnection9063 leaves its retry loop as soon as it sees it cleared.
        /// </summary>
        private bool acqOn;
        private Thread threadProcess9063;
        /// <summary>
        /// Pending commands in arrival order. SelectCommand usually takes the head but may skip
        /// over data requests. A command is removed only after a successful write, so a failed
        /// write leaves it in place.
        /// </summary>
        private ArrayList commands9063 = new ArrayList();
        /// <summary>
        /// With -1, InitModule9063 creates no real module. Process9063 rereads this value on every
        /// pass, so a new index is used by the next reconnection attempt.
        /// </summary>
        private int module9063Index =-1;
        private LVEmsGlobal.ACNetwork acNetwork;
        private LVEmsGlobal.FormFactor formFactor;
        private int units;
        /// <summary>
        /// Three-word id captured by InitModule9063 from the real module. Reconnect9063 compares
        /// the reconnected device against it and reports DeviceIdChanging if any word differs.
        /// </summary>
        private uint[] deviceId = new uint[3];
        /// <summary>
        /// Last connection outcome, written by CheckConnection9063 or SetErrorType9063.
        /// GetErrorType9063 may report a disconnection in its place when acquisition has been
        /// stopped for more than ten seconds.
        /// </summary>
        private LVEmsGlobal.ErrorType errorType9063;
        /// <summary>
        /// Incremented on each failed command write and each failed response read. Nothing in this
        /// class resets it; it is read through Get9063NbDeconnection.
        /// </summary>
        private int nb9063Deconnection;
        /// <summary>
        /// Tick count (100 ns units) of the last stop. Because it starts at construction time,
        /// GetErrorType9063 already reports a disconnection if Start has not been called within ten
        /// seconds of creating the receiver.
        /// </summary>
        private double timeWhenStop = DateTime.Now.Ticks;
        /// <summary>
        /// Set when a scope swap check begins and cleared only when the scope data read is issued,
        /// or by Reconnect9063. While it is true, SelectCommand skips queued data requests, and an
        /// emergency CmdStopScope is written straight to the module.
        /// </summary>
        private bool waitingScopeData;
        /// <summary>
        /// Metering counterpart of waitingScopeData, set by ProcessMeteringData. SelectCommand
        /// consults it only when waitingScopeData is false.
        /// </summary>
        private bool waitingMeteringData;
        /// <summary>
        /// Encoder setting stored here so Reconnect9063 can pass it to
        /// outputController.UpdateEncoderPPR after a reconnect; SetEncoderPPR and GetEncoderPPR
        /// only store and read it.
        /// </summary>
        private LVEmsGlobal.EncoderEnum encoderPPR = LVEmsGlobal.EncoderEnum.Enc128PPR;
        /// <summary>
        /// Fires OnTimerWatchDog every 1000 ms on a timer thread once Start or InitModule9063
        /// starts it. Stop and a device-id change stop it again.
        /// </summary>
        private System.Timers.Timer watchDogTimer;

        /// <summary>
        /// Chooses between the simulator and the real module in InitModule9063, so
        /// SetConnectionMode must be called before that method.
        /// </summary>
        private ModuleConnectionMode connectionMode;
        /// <summary>
        /// Cached when a non-null module is assigned to Acq9063, so GetModuleSerialNumber never
        /// touches the module. Assigning null keeps the previous value.
        /// </summary>
        private string serialNumber = "";
        
        /// <summary>
        /// Feature controllers supplied through the Set* methods. The Process* handlers call the
        /// matching controller without a null check, so a controller has to be set before its data
        /// commands are queued. Reconnect9063 null-checks chopperController through dfigController
        /// before reopening each one.
        /// </summary>
        private LVOutputController outputController;
        private LVScopeController    scopeController;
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
        /// Holds the module reference, the stored input ranges, the input min/max tables and the
        /// raw-to-float conversion. It is assigned only in the constructor, so the Acq9063 property
        /// is a view onto the module it stores.
        /// </summary>
        private LV9063Controller _9063Controller;

        /// <summary>
        /// Set through the write-only Ended property. While true, AddCommand9063 rejects every
        /// command, including the watchdog probe and the buffer-read follow-ups queued by the swap
        /// checks.
        /// </summary>
        private bool ended;
        /// <summary>
        /// Phasor reference retry state. It is set when a reference capture at the normal time step
        /// measured zero frequency, so the next capture is evaluated with the longer step; any
        /// other result clears it.
        /// </summary>
        private bool lowFreq;
        #endregion
        #region Constructors and Destructor
        public LVAcqEmsDaiDataReceiver()
        {
            // The worker thread and the watchdog are prepared here but not started; Start and
            // InitModule9063 start them. The controller is created here so the Acq9063 property
            // works before any module exists.
            virtualBuffer = new LVAcqDataVirtualBuffer();
            threadProcess9063 = new Thread(new ThreadStart(Process9063));
            threadProcess9063.Name = "ThreadAcq9063";
            commands9063.Clear();

            watchDogTimer = new System.Timers.Timer();
            watchDogTimer.Elapsed += new ElapsedEventHandler(OnTimerWatchDog);
            watchDogTimer.Interval = 1000;

            _9063Controller = new LV9063Controller();
        }

        public virtual void Dispose()
        {
            // Disposes the current module and clears it through the property setter. Neither the
            // worker thread nor the watchdog timer is stopped here.
            if (this.Acq9063 != null)
            {
                this.Acq9063.Dispose();
                this.Acq9063 = null;
            }
        }
        #endregion

        #region Public Functions (Properties)
        /// <summary>
        /// Reads and writes the module stored in _9063Controller, so both always refer to the same
        /// object. Assigning a non-null module immediately asks it for its serial number and caches
        /// the text extracted by LVEmsFunctionality.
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
                LVEmsFunctionality fs = new LVEmsFunctionality();
                if (this.Acq9063 != null)
                {
                    this.Acq9063.GetModuleSerialNumber(ref fs.serialNumber);
                    serialNumber = fs.ExtractSerialNumber();
                }
            }
        }
        ///<summary>
        /// Set the received data set end flag.
        /// </summary>
        public bool Ended
        {
            set
            {
                ended = value;
            }
        }

        #endregion

        #region Public Functions (Methods)
        /// <summary>
        /// Sets the output controller.
        /// </summary>
        /// <param name="oc">The LVOutputController.</param>
        public void SetOutputController(LVOutputController oc)
        {
            this.outputController = oc;
        }

        /// <summary>
        /// Sets the scope controller .
        /// </summary>
        /// <param name="pc">The LVScopeController.</param>
        public void SetScopeController(LVScopeController pc)
        {
            this.scopeController = pc;
        }

        /// <summary>
        /// Sets the phasor controller .
        /// </summary>
        /// <param name="pc">The LVPhasorController.</param>
        public void SetPhasorController(LVPhasorController pc)
        {
            this.phasorController = pc;
        }

        /// <summary>
        /// Sets the metering controller .
        /// </summary>
        /// <param name="pc">The LVMeteringController.</param>
        public void SetMeteringController(LVMeteringController pc)
        {
            this.meteringController = pc;
        }

        /// <summary>
        /// Sets the series compensation controller .
        /// </summary>
        /// <param name="pc">The LVSeriesCompensationController.</param>
        public void SetSeriesCompensationController(LVSeriesCompensationController pc)
        {
            this.seriesCompensationController = pc;
        }

        /// <summary>
        /// Sets the chopper controller .
        /// </summary>
        /// <param name="pc">The LVChopperController.</param>
        public void SetChopperController(LVChopperController pc)
        {
            this.chopperController = pc;
        }

        /// <summary>
        /// Sets the pmsm controller .
        /// </summary>
        /// <param name="pc">The LVPmsmController.</param>
        public void SetPmsmController(LVPmsmController pc)
        {
            this.pmsmController = pc;
        }

        /// <summary>
        /// Sets the generator control controller .
        /// </summary>
        /// <param name="pc">The LVGeneratorController.</param>
        public void SetGeneratorCtrlController(LVGeneratorController pc)
        {
            this.generatorController = pc;
        }

        /// <summary>
        /// Sets the home energy controller .
        /// </summary>
        /// <param name="pc">The LVHomeEnergyController.</param>
        public void SetHomeEnergyController(LVHomeEnergyController pc)
        {
            this.homeEnergyController = pc;
        }

        /// <summary>
        /// Sets the thyristor controller .
        /// </summary>
        /// <param name="pc">The LVThyristorController.</param>
        public void SetThyristorController(LVThyristorController pc)
        {
            this.thyristorController = pc;
        }

        /// <summary>
        /// Sets the svc controller .
        /// </summary>
        /// <param name="pc">The LVSvcController.</param>
        public void SetSvcController(LVSvcController pc)
        {
            this.svcController = pc;
        }

        public void SetHarmonicController(LVHarmonicController pc)
        {
            this.harmonicController = pc;
        }

        /// <summary>
        /// Sets the Pwm rectifier controller .
        /// </summary>
        /// <param name="pc">The LVPwmRectifierController.</param>
        public void SetPwmRectifierController(LVPwmRectifierController pc)
        {
            this.pwmRectifierController = pc;
        }

        /// <summary>
        /// Sets the Synchroscope controller .
        /// </summary>
        /// <param name="pc">The LVSynchroscopeController.</param>
        public void SetSynchroscopeController(LVSynchroscopeController pc)
        {
            this.synchroscopeController = pc;
        }

        /// <summary>
        /// Sets the StatCom controller .
        /// </summary>
        /// <param name="pc">The LVStatComController.</param>
        public void SetStatComController(LVStatComController pc)
        {
            this.statComController = pc;
        }

        /// <summary>
        /// Sets the Dfig controller .
        /// </summary>
        /// <param name="pc">The LVDfigController.</param>
        public void SetDfigController(LVDfigController pc)
        {
            this.dfigController = pc;
        }

        /// <summary>
        /// return 9063 analog output max range.
        /// </summary>
        /// <returns>9063 analog output max range.</returns>
        public int GetOutputAOMax(int index)
        {
            // The call goes straight to Acq9063 with no null check, so a module must exist.
            // GetOutputAOMin below behaves the same way.
            return this.Acq9063.GetOutputAOMax(index);
        }

        /// <summary>
        /// return 9063 analog output min range.
        /// </summary>
        /// <returns>9063 analog output min range.</returns>
        public int GetOutputAOMin(int index)
        {
            return this.Acq9063.GetOutputAOMin(index);
        }

        public int Get9063NbDeconnection()
        {
            // Running count kept by the worker thread; it only grows.
            return nb9063Deconnection;
        }

        /// <summary>
        /// Add an acquisition buffer to the virtual buffer.
        /// </summary>
        /// <param name="acqBuffer">Acquisition Buffer.</param>
        public void AddBuffer(LVAcqDataBuffer acqBuffer)
        {
            this.virtualBuffer.AddBuffer(acqBuffer);
        }

        /// <summary>
        /// remove an acquisition buffer to the virtual buffer.
        /// </summary>
        /// <param name="acqBuffer">Acquisition Buffer.</param>
        public void RemoveBuffer(LVAcqDataBuffer acqBuffer)
        {
            this.virtualBuffer.RemoveBuffer(acqBuffer);
        }

        /// <summary>
        /// Start the acquisition.
        /// </summary>
        public void Start()
        {
            // acqOn is set before the thread is touched, so the worker's loop condition is already
            // true when it begins. A thread that has finished cannot be restarted, so a fresh one
            // is created for it. A thread still running, for example one still draining its queue,
            // is left as it is and keeps going.
            this.acqOn = true;
            if (threadProcess9063.ThreadState == ThreadState.Unstarted)
                threadProcess9063.Start();
            else if (threadProcess9063.ThreadState == ThreadState.Stopped)
            {
                threadProcess9063 = new Thread(new ThreadStart(Process9063));
                threadProcess9063.Start();
            }
            // From here on, a liveness probe is queued every second.
            watchDogTimer.Start();
        }

        /// <summary>
        /// Stop the acquisition.
        /// </summary>
        /// <param name="endProcess">flag indicating if end of process.</param>
        public void Stop(bool endProcess)
        {
            // Clearing acqOn lets the worker leave its loop once the queue is empty; timeWhenStop
            // starts the ten-second clock read by GetErrorType9063.
            this.acqOn = false;
            timeWhenStop = DateTime.Now.Ticks;
            watchDogTimer.Stop();
            // With endProcess the pending commands are dropped, so the worker can exit after its
            // current pass. Without it, commands already queued are still processed before this
            // method returns.
            if (endProcess)
            {
                commands9063.Clear();
            }
            // Spins without sleeping until Process9063 returns. The caller is blocked for as long
            // as the worker needs to finish its current exchange and its queue.
            while (threadProcess9063.IsAlive)
            {
            }
        }

        /// <summary>
        /// Add a 9063 command to the queue.
        /// <param name="cmd">LVEmsCommand.</param>
        /// </summary>
        public bool AddCommand9063(LVEmsCommand cmd, LVEmsGlobal.PoolAdding poolAdding)
        {
            // Returns false when ended is set, or when Queue mode finds a duplicate. It returns
            // true in every other case, including an in-place Replace and every Emergency case.
            lock (thisLock)
            {
                if (!ended)
                {
                    // Queue appends unless an entry with the same name and byte-identical command
                    // already exists, so repeated identical requests do not pile up. Replace
                    // overwrites only the command bytes of the first entry with the same name,
                    // keeping its place in the queue, and appends only when there is no such
                    // entry.
                    switch (poolAdding)
                    {
                        case LVEmsGlobal.PoolAdding.Queue:
                            for (int i = 0; i < commands9063.Count; i++)
                            {
                                if (IsEqual(((LVEmsCommand)commands9063[i]).command, cmd.command) && ((LVEmsCommand)commands9063[i]).name == cmd.name)
                                    return false;
                            }
                            commands9063.Add(cmd);
                            break;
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
                        // Emergency CmdStopScope removes every pending scope data request. It is
                        // written to the module only while a scope read is awaited; otherwise it
                        // is neither written nor queued. Any other emergency command is simply
                        // appended.
                        case LVEmsGlobal.PoolAdding.Emergency:
                            if (cmd.name == LVEmsGlobal.Commands.CmdStopScope)
                            {
                                // Walks backwards so that RemoveAt does not shift entries that
                                // have yet to be examined.
                                for (int i = commands9063.Count - 1; i >= 0; i--)
                                {
                                    
                                    if ((((LVEmsCommand)commands9063[i]).name == LVEmsGlobal.Commands.CmdRequestScopeData ||
                                         ((((LVEmsCommand)commands9063[i]).name == LVEmsGlobal.Commands.CmdRequestScopeData2))))
                                    {
                                        commands9063.RemoveAt(i);
                                    }
                                }
                                // This write runs on the caller's thread while thisLock is held,
                                // not on the worker.
                                if (waitingScopeData)
                                    Acq9063.WriteAcq (cmd);
                            }
                            else
                            {
                                commands9063.Add(cmd);
                            }
                            break;
                    }
                    
                    return true;
                }
                return false;
            }
        }


        public bool WaitingAcqData
        {
            // Reports only the scope flag; a pending metering retry is not reflected here.
            get
            {
                return waitingScopeData;
            }
        }

        public void GetFirmwareVersion (int model, ref int version)
        {
            // version stays 0 when there is no module or when the module is the simulator; only a
            // real module is asked. The model argument is not used.
            version = 0;
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.GetType() != typeof(GarmeTecPtsSimulator))
                    version = ((GarmeTecPtsAcq)this.Acq9063).GetFirmwareVersion();
            }
        }

        public void UpdateFirmwareAuto9063()
        {
            // Only a module that is not exactly the simulator type is cast and asked; for the
            // simulator the call does nothing. There is no null check, so a module must exist.
            if (this.Acq9063.GetType() != typeof(GarmeTecPtsSimulator))
                ((GarmeTecPtsAcq)this.Acq9063).UpdateFirmwareAuto9063();
        }

        public byte Get9063FormFactor()
        {
            byte value = 0;
            // Returns 0 for the simulator. As in Get9063RevisionBoard below, a real module is cast
            // and queried without a null check.
            if (this.Acq9063.GetType() != typeof(GarmeTecPtsSimulator))
                value = ((GarmeTecPtsAcq)this.Acq9063).Get9063FormFactor();
            return value;
        }
        
        public int Get9063RevisionBoard()
        {
            int value = 0;
            if (this.Acq9063.GetType() != typeof(GarmeTecPtsSimulator))
                value = ((GarmeTecPtsAcq)this.Acq9063).Get9063RevisionBoard();
            return value;
        }

        public string GetModuleSerialNumber()
        {
            return serialNumber;
        }

        public void SetInputRangeE(int index, LVEmsGlobal.InputRangeE value)
        {
            // Stores the requested E range, then ControllerTestInputRange re-evaluates the inputs
            // and rewrites every E range on the module. The module therefore receives the outcome
            // of TestInputRange rather than this value directly.
            _9063Controller.inputRangeE[index] = value;
            ControllerTestInputRange();
        }

        public void SetInputRangeI(int index, LVEmsGlobal.InputRangeI value)
        {
            _9063Controller.inputRangeI[index] = value;
            ControllerTestInputRange();
            Acq9063.SetInputRangeI(index, value);
        }

        public void SetAIInputRange(int index, float rangeMin, float rangeMax)
        {
            // Without a module nothing happens. With one, the module gets the analog-input limits
            // first, and then the E ranges are re-derived and rewritten.
            if (this.Acq9063 != null)
            {
                Acq9063.SetAIInputRange(index, rangeMin, rangeMax);
                ControllerTestInputRange();
            }
        }

        public void SetSimulationParameter(int parameter, LVEmsSignal signal)
        {
            if (this.Acq9063 != null)
            {
                // Only the simulator accepts signal parameters; on a real module, or with no
                // module, the call is ignored. The exact type comparison means a subclass of the
                // simulator would be ignored as well.
                if (this.Acq9063.GetType() == typeof(GarmeTecPtsSimulator))
                    ((GarmeTecPtsSimulator)this.Acq9063).InitParameters(parameter, signal);
            }
                
        }

        public void SetThyristorSimParam(ArrayList data)
        {
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.GetType() == typeof(GarmeTecPtsSimulator))
                    ((GarmeTecPtsSimulator)this.Acq9063).SetThyristorSimParam(data);
            }
        }

        public void SetEncoderValue(float value)
        {
            if (this.Acq9063 != null)
            {
                // Sets the simulated encoder reading only; for real hardware the encoder value
                // arrives with the metering data instead.
                if (this.Acq9063.GetType() == typeof(GarmeTecPtsSimulator))
                    ((GarmeTecPtsSimulator)this.Acq9063).SetEncoderValue(value);
            }
        }

        public void SetEncoderPPR(LVEmsGlobal.EncoderEnum value)
        {
            encoderPPR = value;
        }

        public LVEmsGlobal.EncoderEnum GetEncoderPPR()
        {
            return encoderPPR;
        }

        public LVEmsGlobal.InputRangeE GetInputRangeE(int index)
        {
            // Returns what the controller computes for the input, whereas GetInputRangeSettingE
            // reads the entry stored by SetInputRangeE.
            return _9063Controller.GetInputRangeE(index);
        }

        public LVEmsGlobal.InputRangeE GetInputRangeSettingE(int index)
        {
            // Reads the array directly, so an index outside it throws IndexOutOfRangeException.
            // GetInputRangeSettingI behaves the same way.
            return _9063Controller.inputRangeE[index];
        }

        public LVEmsGlobal.InputRangeI GetInputRangeI(int index)
        {
            return _9063Controller.GetInputRangeI(index);
        }

        public LVEmsGlobal.InputRangeI GetInputRangeSettingI(int index)
        {
            return _9063Controller.inputRangeI[index];
        }

        public LVEmsGlobal.ACNetwork ACNetwork
        {
            get
            {
                return acNetwork;
            }
            set
            {
                // Keeps three copies in step: this field, the controller and the current module if
                // one exists. A module created later by InitModule9063 is not updated from here.
                acNetwork = value;
                _9063Controller.ACNetwork = acNetwork;
                if (this.Acq9063 != null)
                    Acq9063.ACNetwork = acNetwork;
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
                // Propagated the same way as ACNetwork: field, controller, then the current module
                // if present.
                formFactor = value;
                _9063Controller.FormFactor = formFactor;
                if (this.Acq9063 != null)
                    Acq9063.FormFactor = formFactor;
            }
        }

        public bool Clipping (int input)
        {
            // Out-of-range inputs read as not clipping. For example, Clipping(-1), or an index
            // equal to the array length, returns false instead of throwing.
            return (input >=0 && input < _9063Controller.clipping.Length && _9063Controller.clipping[input]);
        }

        public int Units
        {
            get
            {
                return units;
            }
            set
            {
                units = value;
            }
        }

        public int Module9063Index
        {
            get
            {
                return module9063Index;
            }
            set
            {
                module9063Index = value;
            }
        }

        public LVEmsGlobal.ErrorType GetErrorType9063()
        {
            // Reports the stored error, except when acquisition has been stopped for more than ten
            // seconds and no firmware update is in progress; then it reports Acq9063Deconnection.
            // Ticks are 100 ns, so dividing by 10,000,000 gives seconds. Stopped 12 s ago gives 12
            // > 10, so a disconnection is reported. Stopped 8 s ago gives 8, so the stored value
            // is returned.
            LVEmsGlobal.ErrorType errtypeTemp = errorType9063;
            if (!acqOn)
            {
                if ((DateTime.Now.Ticks - timeWhenStop) / 10000000 > 10 && errtypeTemp != LVEmsGlobal.ErrorType.Acq9063FirmwareUpdating)
                {
                    errtypeTemp = LVEmsGlobal.ErrorType.Acq9063Deconnection;
                }
            }
            return errtypeTemp;
        }

        public void SetErrorType9063(LVEmsGlobal.ErrorType error)
        {
            // A TxTooLong error also restarts the ten-second clock used by GetErrorType9063, as if
            // acquisition had just stopped.
            errorType9063 = error;
            if (error == LVEmsGlobal.ErrorType.Acq9063TxTooLong)
                timeWhenStop = DateTime.Now.Ticks;
        }

        public float GetConvertedValue(float level, int input)
        {
            return _9063Controller.GetConvertedValue(level, input);
        }

        public void SetConnectionMode(ModuleConnectionMode mode)
        {
            connectionMode = mode;
        }
        public void DeleteModule9063()
        {
            // Same as Dispose. Afterwards the Process* handlers see no module and return success
            // without reading.
            if (this.Acq9063 != null)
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
        ///	Inits the 9063.
        /// </summary> 
        public bool InitModule9063()
        {
            uint[] ids;
            ids = new uint[3];

            // Any previous module is disposed before it is replaced; the field is reassigned below
            // unless a real module is requested with index -1.
            if (this.Acq9063 != null)
            {
                Acq9063.Dispose();
            }

            // The simulator needs no index check or device validation. Its high-input limits for
            // inputs 0 to 3 are copied into the controller's max and min tables, as is done for
            // real hardware.
            if (connectionMode == ModuleConnectionMode.Simulated)
            {
                Acq9063 = new GarmeTecPtsSimulator(module9063Index);
                for (int i = 0; i < 4; i++)
                {
                    _9063Controller.inputMax[i] = Acq9063.GetInputHighMax(i);
                    _9063Controller.inputMin[i] = Acq9063.GetInputHighMin(i);
                }
            }
            else
            {
                // With index -1 no real module is created, and the method still returns true.
                if (module9063Index != -1)
                {
                    try
                    {

                        Acq9063 = new GarmeTecPtsAcq(LVEmsGlobal.Module.Mod9063, module9063Index);

                        // The id is captured right after opening, so Reconnect9063 can later tell
                        // whether the same device came back.
                        ids = ((GarmeTecPtsAcq)Acq9063).GetDeviceId();

                        deviceId[0] = ids[0];
                        deviceId[1] = ids[1];
                        deviceId[2] = ids[2];
                        // A failed validation shows a dialog on the calling thread and reports
                        // failure. The watchdog is not started in that case.
                        if (!((GarmeTecPtsAcq)Acq9063).ValidateDeviceId())
                        {
                            System.Windows.Forms.MessageBox.Show(Strings.DeviceId9063FailedDlgText, Strings.DeviceIdFailedDlgTitle, System.Windows.Forms.MessageBoxButtons.OK);
                            return false;
                        }
                        // For real hardware the watchdog starts here, before Start, so probes are
                        // queued as soon as the module is open.
                        watchDogTimer.Start();
                    }

                    catch
                    {
                        // Any exception while opening, reading the id or validating makes
                        // initialization fail with false.
                        return false;
                    }
                    for (int i = 0; i < 4; i++)
                    {
                        _9063Controller.inputMax[i] = Acq9063.GetInputHighMax(i);
                        _9063Controller.inputMin[i] = Acq9063.GetInputHighMin(i);
                    }
                }
            }

            return true;

        }

        #endregion

        #region Private Functions
        /// <summary>
        /// Thread for the 9063 acquisition.
        /// </summary>
        private void Process9063()
        {
            // Worker loop. Each pass either reads and decodes an owed response or selects and
            // sends one command, then sleeps 10 ms. It exits only when acqOn is false and the
            // queue is empty.
            int commandNo=-1;
            LVEmsGlobal.Module module = LVEmsGlobal.Module.Mod9063;
            int moduleIndex = module9063Index;
            bool success=true;
            LVEmsCommand command;
            int com = 0;
            waiting9063Bytes = 0;
            while (acqOn || commands9063.Count > 0)
            {

                // A pending response is handled without thisLock, so callers can keep enqueuing
                // during a long read.
                if (waiting9063Bytes > 0)
                {
                    if (module == LVEmsGlobal.Module.Mod9063)
                    {

                        // commandNo is the name of the command last written, and it selects the
                        // handler. Every handler zeroes waiting9063Bytes, so the next pass goes
                        // back to sending.
                        success = ProcessCommand9063(commandNo, ref waiting9063Bytes);
                        moduleIndex = module9063Index;
                        // A failed read counts as a disconnection, and the reconnection loop runs
                        // directly on this thread.
                        if (!success)
                        {
                            nb9063Deconnection++;
                            CheckConnection9063(moduleIndex);
                        }

                    }
                }
                else
                {
                    bool done = false;
                    lock (thisLock)
                    {
                        if (commands9063.Count > 0)
                        {
                            // SelectCommand returns Count when every queued entry has to be
                            // skipped. For example, while waitingScopeData is set, a queue holding
                            // only CmdAskScopeData followed by CmdRequestScopeData yields 2, so
                            // nothing is sent this pass.
                            com = SelectCommand();
                            if (com < commands9063.Count)
                            {
                                command = (LVEmsCommand)commands9063[com];
                                // The expected response length is recorded before the write. A
                                // length of 0, as for the watchdog's CmdIsAlive, sends the next
                                // pass straight back to selecting.
                                commandNo = (int)command.name;

                                //Length
                                waiting9063Bytes = command.length;
                                module = command.module;
                                if (module == LVEmsGlobal.Module.Mod9063)
                                {
                                    moduleIndex = module9063Index;

                                    if (Acq9063 != null)
                                    {
                                        success = Acq9063.WriteAcq(command);

                                    }
                                    // A failed write leaves the command in the queue, so it is
                                    // sent again once the connection is restored.
                                    if (!success)
                                    {
                                        nb9063Deconnection++;
                                        done = true;
                                    }
                                    else
                                    {
                                        try
                                        {
                                            // The selected index is still valid here because the
                                            // lock has been held since selection.
                                            commands9063.RemoveAt(com);
                                        }
                                        catch { }

                                    }

                                }

                                // Once written, CmdClearScopePool empties the whole queue.
                                // Resetting done cancels any reconnection requested by a failed
                                // write of this same command.
                                if (command.name == LVEmsGlobal.Commands.CmdClearScopePool)
                                {
                                    done = false;
                                    commands9063.Clear();
                                }
                            }
                            else
                            {
                                // When nothing is eligible and acquisition has stopped, the
                                // skipped requests are dropped so the loop can end.
                                if (!acqOn)
                                    commands9063.Clear();
                            }
                        }
                    }
                    // Reconnection is called outside the lock because it sleeps and may retry for a long time,
                    // which would block AddCommand9063 callers.
                    if (done) CheckConnection9063(moduleIndex);

                }
                // The 10 ms pause paces both sending and response reads.
                Thread.Sleep(10);
            }
        }
       
        /// <summary>
        /// Called under thisLock; returns the index of the next command to send, or Count when none
        /// qualifies. With neither wait flag set, it returns 0, the head of the queue.
        /// </summary>
        private int SelectCommand()
        {
            bool done = false;
            int index = 0;

            // While a scope read is awaited, leading pairs of CmdAskScopeData plus a data request,
            // and of CmdCalibrate plus CmdSetCalibrate, are skipped two at a time, and
            // CmdRequestVeloData one at a time; the first other entry is chosen. A CmdAskScopeData
            // with no such follower is chosen, including one at the end of the queue. Example:
            // [AskScopeData, RequestScopeData, RequestVeloData, IsAlive] gives 3.
            if (waitingScopeData)
            {
                while (!done && index < commands9063.Count)
                {
                    done = true;
                    if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.CmdAskScopeData)
                    {
                        if (index + 1 < commands9063.Count)
                        {
                            if (((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdRequestScopeData ||
                                ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdRequestScopeData2 ||
                                ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdRequestMeteringData ||
                                ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdRequestPhasorData ||
                                ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdRequestHarmonicData ||
                                ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdREquestHarmonicDataAutomatic)
                            {
                                index += 2;
                                done = false;
                            }
                        }
                    }
                    else if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.CmdCalibrate)
                    {
                        if (index + 1 < commands9063.Count)
                        {
                            if (((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdSetCalibrate)
                            {
                                index += 2;
                                done = false;
                            }
                        }
                    }
                    else if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.CmdRequestVeloData)
                    {
                        index++;
                        done = false;
                    }
                }
            }
            else if (waitingMeteringData)
            {
                while (!done && index < commands9063.Count)
                {
                    done = true;
                    if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.CmdAskScopeData)
                    {
                        done = false;
                        if (index + 1 < commands9063.Count)
                        {
                            if (((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdRequestScopeData ||
                                ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdRequestScopeData2 ||
                                ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdRequestMeteringData ||
                                ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdRequestPhasorData ||
                                ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdRequestHarmonicData ||
                                ((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdREquestHarmonicDataAutomatic)
                            {
                                index++;
                            }
                        }
                        index++;
                    }
                    else if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.CmdCalibrate)
                    {
                        if (index + 1 < commands9063.Count)
                        {
                            if (((LVEmsCommand)commands9063[index + 1]).name == LVEmsGlobal.Commands.CmdSetCalibrate)
                            {
                                index += 2;
                                done = false;
                            }
                        }
                    }
                    else if (((LVEmsCommand)commands9063[index]).name == LVEmsGlobal.Commands.CmdRequestVeloData)
                    {
                        index++;
                        done = false;
                    }
                }
            }
            return index;
        }

        /// <summary>
        /// Routes the owed response to the handler for the command that was sent.
        /// CmdReadScopeDataBuffer and CmdReadMeteringDataBuffer, the follow-ups queued by the swap
        /// checks, reuse the scope and metering handlers, so each retry repeats the same check. An
        /// unlisted command drops the owed length and reports success, so its response bytes are
        /// never read.
        /// </summary>
        private bool ProcessCommand9063(int commandNo, ref int waitingBytes)
        {
            bool success = true; 
            switch ((LVEmsGlobal.Commands)commandNo)
            {
                case LVEmsGlobal.Commands.CmdRequestScopeData:
                    success = ProcessScopeData(ref waitingBytes, false);
                    break;
                case LVEmsGlobal.Commands.CmdRequestScopeData2:
                    success = ProcessScopeData(ref waitingBytes, true);
                    break;
                case LVEmsGlobal.Commands.CmdReadScopeDataBuffer:
                    success = ProcessScopeData(ref waitingBytes, true);
                    break;
                case LVEmsGlobal.Commands.CmdRequestHarmonicData:
                    success = ProcessHarmonicData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdREquestHarmonicDataAutomatic:
                    success = ProcessHarmonicDataAutomatic(ref waitingBytes);
                    break;
	            case LVEmsGlobal.Commands.CmdRequestPhasorRef:
		            success = ProcessPhasorRef(ref waitingBytes);
		            break;
	            case LVEmsGlobal.Commands.CmdRequestPhasorData:
		            success = ProcessPhasorData(ref waitingBytes);
		            break;
                case LVEmsGlobal.Commands.CmdRequestMeteringData:
                    success = ProcessMeteringData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdReadMeteringDataBuffer:
                    success = ProcessMeteringData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdRequestChopperData:
                    success = ProcessChopperData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdRequestPmsmData:
                    success = ProcessPmsmData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdRequestGeneratorCtrlData:
                    success = ProcessGeneratorCtrlData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdRequestHomeEnergyData:
                    success = ProcessHomeEnergyData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdRequestThyristorData:
                    success = ProcessThyristorData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdRequestSvcData:
                    success = ProcessSvcData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdRequestSeriesCompensationData:
                    success = ProcessSeriesCompensationData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdRequestPwmRectifierData:
                    success = ProcessPwmRectifierData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdRequestStatComData:
                    success = ProcessStatComData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdRequestSynchroscopeData:
                    success = ProcessSynchroscopeData(ref waitingBytes);
                    break;
                case LVEmsGlobal.Commands.CmdRequestDfigData:
                    success = ProcessDfigData(ref waitingBytes);
                    break;
                default:
                    waitingBytes = 0;
                    break;
            }

            
            return success;
        }


        /// <summary>
        /// Two-step scope read. The module is first asked whether its scope buffer has swapped. If
        /// not, a CmdReadScopeDataBuffer follow-up with the same length is queued and success is
        /// returned without reading, leaving waitingScopeData set. When the buffer is ready,
        /// nbBytes are read, converted, and written as one scope frame.
        /// </summary>
        private bool ProcessScopeData(ref int nbBytes, bool trigHard)
        {
            byte[] buffer = new byte[nbBytes];
            byte [] isBufferSwapped = new byte [1];
            // Two bytes per raw sample, so 8192 bytes give 4096 converted values.
            float[] scopeData = new float[nbBytes / 2];
            // Sized for TransferScope, which serializes 9 * NbSamplePerInput + 1 values; with 1024
            // samples per input, that is exactly 9217.
            float[] data = new float[9217];
            bool success = true;
            bool read = true;
            LVEmsCommand command = new LVEmsCommand();
            command.name = LVEmsGlobal.Commands.CmdIsScopeDataBufferSwap;
            command.command = new byte[1];
            command.command[0] = (byte)(LVEmsGlobal.BCommands.BIsScopeDataBufferSwap);
            command.length = 0;
            command.module = LVEmsGlobal.Module.Mod9063;
            if (this.Acq9063 != null)
            {
                // Set before the check, so that if the buffer is not ready, SelectCommand holds
                // back further data requests until the follow-up finds it ready; only the actual
                // data read clears it.
                waitingScopeData = true;
                
                success = this.Acq9063.WriteAcq(command);
                if (success)
                {
                    success = this.Acq9063.ReadAcq(1, isBufferSwapped, (byte)129);
                }
                // A zero answer means the buffer is not ready. The follow-up is added in Queue
                // mode, so an identical pending follow-up is not duplicated.
                if (success && isBufferSwapped[0] == 0)
                {
                    read = false;
                    LVEmsCommand command2 = new LVEmsCommand();
                    command2.name = LVEmsGlobal.Commands.CmdReadScopeDataBuffer;
                    command2.command = new byte[1];
                    command2.command[0] = (byte)(LVEmsGlobal.BCommands.BReadScopeDataBuffer);
                    command2.length = nbBytes;
                    command2.module = LVEmsGlobal.Module.Mod9063;
                    AddCommand9063(command2, LVEmsGlobal.PoolAdding.Queue);
                }

                if (success && read)
                {
                    waitingScopeData = false;
                    success = this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BReadScopeData));
                }
                
                if (read)
                {
                    if (success)
                    {
                        _9063Controller.ResetInputMinMax();
                        int nbInput = this.scopeController.NbInput;
                        int scopeNbSamplePerInput = this.scopeController.NbSamplePerInput;
                        // The input count is re-derived from the byte count and overrides the
                        // controller's count when they differ. For example, 8192 bytes with 1024
                        // samples per input give (8192 / 2) / 1024 = 4 inputs.
                        int nbInputData = (nbBytes /2) / scopeNbSamplePerInput;

                        int[] inputSequence = this.scopeController.GetInputs();
                        if (nbInput != nbInputData)
                            nbInput = nbInputData;
                        // An exception during conversion is caught, and whatever scopeData holds
                        // is still passed on.
                        try
                        {
                            _9063Controller.Convert9063Data(nbInput, inputSequence, scopeNbSamplePerInput, buffer, scopeData);
                        }
                        catch
                        {
                        }
                        // Re-evaluating the ranges after each conversion rewrites every E range on
                        // the module from the controller's inputRangeMax values.
                        this.ControllerTestInputRange();
                        scopeController.ConvertDataForScope(scopeData, data);
                        TransferScope(data, LVAcqDataType.Scope);

                        nbBytes = 0;
                        return true;
                    }
                    else
                    {
                        // On a failed read, the zero-initialized frame is still written to the
                        // scope buffers before failure is reported to the worker.
                        TransferScope(data, LVAcqDataType.Scope);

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
        /// Lets the controller recompute its range tables, then sets each E input on the module to
        /// Range15V when its inputRangeMax equals 800, and to Range4_5V otherwise. It dereferences
        /// Acq9063, so a module must exist.
        /// </summary>
        private void ControllerTestInputRange()
        {
            _9063Controller.TestInputRange();
            for (int i = 0; i < _9063Controller.inputRangeE.Length; i++)
            {
                if (_9063Controller.inputRangeMax[i] == 800f)
                    this.Acq9063.SetInputRangeE(i, LVEmsGlobal.InputRangeE.Range15V);
                else
                    this.Acq9063.SetInputRangeE(i, LVEmsGlobal.InputRangeE.Range4_5V);
            }
        }

        /// <summary>
        /// Single-step read with no swap check. nbBytes / 2 is passed as the per-input sample
        /// count, and the harmonic controller fills the 43-value frame that is written to the
        /// harmonic buffers.
        /// </summary>
        private bool ProcessHarmonicData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] harmonicData = new float[nbBytes / 2];
            float[] data = new float[43];
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BReadScopeData)))
                {
                    _9063Controller.ResetInputMinMax();
                    int nbInput = (harmonicController.NbInput);
                    int[] inputSequence = this.harmonicController.GetInputs();

                    _9063Controller.Convert9063Data(nbInput, inputSequence, nbBytes / 2, buffer, harmonicData);
                    this.ControllerTestInputRange();
                    this.harmonicController.ConvertDataForHarmonic(harmonicData, data);
                    TransferHarmonic(data, LVAcqDataType.Harmonic);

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
        /// Same read and conversion as ProcessHarmonicData, but nothing is written to the buffers.
        /// The samples only serve to find the fundamental frequency, which is passed to
        /// FinishAutomaticAcq, with 8192 always given as the second argument.
        /// </summary>
        private bool ProcessHarmonicDataAutomatic(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] harmonicData = new float[nbBytes / 2];

            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BReadScopeData)))
                {
                    _9063Controller.ResetInputMinMax();

                    float frequency;
                    int nbInput = harmonicController.NbInput;
                    int[] inputSequence = this.harmonicController.GetInputs();

                    _9063Controller.Convert9063Data(nbInput, inputSequence, nbBytes / 2, buffer, harmonicData);
                    this.ControllerTestInputRange();
                    frequency = harmonicController.FindFundamentalFreq(harmonicData,8192);
                    harmonicController.FinishAutomaticAcq(frequency);
                         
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
	    /// Reads one reference input, always converted as 2048 samples, and estimates its frequency
	    /// with BrireTroCalcul. The time step per sample is 0.16 / 2048 s normally, and 1 / 2048 s
	    /// after a zero result.
	    /// </summary>
	    private bool ProcessPhasorRef(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] phasorData = new float[nbBytes / 2];
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BReadScopeData)))
                {
                    _9063Controller.ResetInputMinMax();

                    int[] inputSequence = new int[1];

                    inputSequence[0] = phasorController.GetPhasorRef();
                    _9063Controller.Convert9063Data(1, inputSequence, 2048, buffer, phasorData);
                    BrireTroCalcul instruCalcul = new BrireTroCalcul(phasorData);
                    float delta_t;

                    if (lowFreq)
                        delta_t = 1f / 2048;
                    else
                        delta_t = 0.16f / 2048;
                    float frequency = (float)instruCalcul.CalculFrequency(delta_t);
                    // Two-pass fallback. A zero frequency at the normal step sets lowFreq and
                    // restarts the phasor acquisition instead of finishing it. The next result,
                    // zero or not, goes to FinishPhasorAcq and clears lowFreq. Example: pass one
                    // returns 0, so acquisition restarts; pass two, at 1 / 2048 s, finishes with
                    // whatever it measures.
                    if (frequency == 0 && !lowFreq)
                    {
                        lowFreq = true;
                        phasorController.SetStartPhasorAcq(true);
                    }
                    else
                    {
                        lowFreq = false;
                        phasorController.FinishPhasorAcq(frequency);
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

        private bool ProcessPhasorData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes *2];
            float[] phasorData = new float[nbBytes];
            float[] data = new float[24];
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BReadScopeData)))
                {
                    _9063Controller.ResetInputMinMax();
                    int nbInput = phasorController.NbInput;
                    // The smaller of the controller's input count and nbBytes / NbSamplePerInput
                    // is converted. For example, nbBytes 1024 with 256 samples per input gives 4,
                    // so 4 inputs are converted even if the controller lists 6.
                    int nbInput2 = nbBytes/phasorController.NbSamplePerInput;
                    int[] inputSequence = this.phasorController.GetInputs();
                    if (nbInput < nbInput2)
                        _9063Controller.Convert9063Data(nbInput, inputSequence, phasorController.NbSamplePerInput, buffer, phasorData);
                    else
                        _9063Controller.Convert9063Data(nbInput2, inputSequence, phasorController.NbSamplePerInput, buffer, phasorData);
                    this.ControllerTestInputRange();
                    // The phasor controller reduces the samples to the 24 values that
                    // TransferPhasor serializes.
                    phasorController.ConvertDataForPhasor(phasorData, data);
                    TransferPhasor(data, LVAcqDataType.Phasor);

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
        /// Mirrors ProcessScopeData, using waitingMeteringData and a CmdReadMeteringDataBuffer
        /// follow-up. It then converts the samples, optionally stores the encoder reading, and
        /// writes a 32770-value frame whose last slot carries module9063Index.
        /// </summary>
        private bool ProcessMeteringData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            byte[] isBufferSwapped = new byte[1];
            float[] meteringData = new float[nbBytes / 2];
            float[] data = new float[32770];
            bool success = true;
            bool read = true;

            LVEmsCommand command = new LVEmsCommand();
            command.name = LVEmsGlobal.Commands.CmdIsScopeDataBufferSwap;
            command.command = new byte[1];
            command.command[0] = (byte)(LVEmsGlobal.BCommands.BIsScopeDataBufferSwap);
            command.length = 0;
            command.module = LVEmsGlobal.Module.Mod9063;
            if (this.Acq9063 != null)
            {
                waitingMeteringData = true;

                success = this.Acq9063.WriteAcq(command);
                if (success)
                {
                    success = this.Acq9063.ReadAcq(1, isBufferSwapped, (byte)129);
                }
                if (success && isBufferSwapped[0] == 0)
                {
                    read = false;
                    LVEmsCommand command2 = new LVEmsCommand();
                    command2.name = LVEmsGlobal.Commands.CmdReadMeteringDataBuffer;
                    command2.command = new byte[1];
                    command2.command[0] = (byte)(LVEmsGlobal.BCommands.BReadScopeDataBuffer);
                    command2.length = nbBytes;
                    command2.module = LVEmsGlobal.Module.Mod9063;
                    AddCommand9063(command2, LVEmsGlobal.PoolAdding.Queue);
                }

                if (success && read)
                {
                    waitingMeteringData = false;
                    success = this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BReadScopeData));
                }

                if (read)
                {
                    if (success)
                    {
                        _9063Controller.ResetInputMinMax();
                        int nbInput = meteringController.NbInput;
                        int[] inputSequence = this.meteringController.GetInputs();
                        // With no inputs and no encoder, there is nothing to convert, and no frame
                        // is written.
                        if (nbInput == 0 && !meteringController.Encoder)
                        {
                            nbBytes = 0;
                            return true;
                        }
                        else
                        {
                            // With the encoder on, the trailing 512 bytes are not samples. For
                            // example, 4608 bytes with 4 inputs give (4608 - 512) / 2 / 4 = 512
                            // samples per input. An encoder with no inputs converts 0 samples,
                            // which also avoids dividing by zero.
                            int nbSample;
                            if (meteringController.Encoder && nbInput == 0)
                                nbSample = 0;
                            else if (meteringController.Encoder)
                                nbSample = (nbBytes - 512) / 2 / nbInput;
                            else
                                nbSample = nbBytes / 2 / nbInput;

                            _9063Controller.Convert9063Data(nbInput, inputSequence, nbSample, buffer, meteringData);
                            if (meteringController.Encoder)
                            {
                                // The encoder reading is the little-endian 16-bit value at the
                                // start of the trailing 512 bytes, offset by 32768: low byte 0x00
                                // and high byte 0x80 give 32768 - 32768 = 0. It replaces the last
                                // converted value.
                                int iEnc = (int)((int)(buffer[buffer.Length - 512 + 1]) << 8) + (int)buffer[buffer.Length - 512] - 32768;
                                meteringData[meteringData.Length - 1] = iEnc;
                            }
                            this.ControllerTestInputRange();
                            meteringController.ConvertData(meteringData, data);
                            // Index 32769 is the final slot of the 32770-value array, filled after
                            // ConvertData.
                            data[32769] = module9063Index;
                            TransferMetering(data, LVAcqDataType.Metering);
                            nbBytes = 0;
                            return true;
                        }
                    }
                    else
                    {
                        // A failed read still writes the zero-filled frame, with 0 in the
                        // module-index slot.
                        TransferMetering(data, LVAcqDataType.Metering);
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
        /// The chopper controller decodes the raw bytes into five values itself. Like the other
        /// control-data handlers below, it involves no sample conversion and no range test through
        /// _9063Controller.
        /// </summary>
        private bool ProcessChopperData(ref int nbBytes)
        {
            byte[] chopperBuffer = new byte[nbBytes];
            float[] data = new float[5];
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, chopperBuffer, (byte)(LVEmsGlobal.BCommands.BReadDigitalInput)))
                {
                    chopperController.ConvertData(chopperBuffer, data);
                    TransferChopper(data, LVAcqDataType.Chopper);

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
        /// The PMSM response is decoded into four values; the read uses the same code byte as the
        /// chopper read.
        /// </summary>
        private bool ProcessPmsmData(ref int nbBytes)
        {
            byte[] pmsmBuffer = new byte[nbBytes];
            float[] data = new float[4];
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, pmsmBuffer, (byte)(LVEmsGlobal.BCommands.BReadDigitalInput)))
                {
                    pmsmController.ConvertData(pmsmBuffer, data);
                    TransferPmsm(data, LVAcqDataType.Pmsm);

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
        /// The response is decoded into seven values by generatorController. This read uses the
        /// same code byte as the home-energy, thyristor, SVC, PWM rectifier, synchroscope, STATCOM
        /// and DFIG handlers.
        /// </summary>
        private bool ProcessGeneratorCtrlData(ref int nbBytes)
        {
            byte[] pmsmBuffer = new byte[nbBytes];
            float[] data = new float[7];
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, pmsmBuffer, (byte)(LVEmsGlobal.BCommands.BIsHomeEnergyDataAvailable)))
                {
                    generatorController.ConvertData(pmsmBuffer, data);
                    TransferGeneratorCtrl(data, LVAcqDataType.GeneratorCtrl);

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
            float[] data = new float[7];
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BIsHomeEnergyDataAvailable)))
                {
                    homeEnergyController.ConvertData(buffer, data);
                    TransferHomeEnergy(data, LVAcqDataType.HomeEnergy);
                    // For the Microgrid function type, the frame already written to the buffers is
                    // also passed to GetFeedForwardData.
                    if (homeEnergyController.GetHomeEnergyType() == LVEmsHomeEnergy.FunctionType.Microgrid) 
                        {
                            homeEnergyController.GetFeedForwardData(data);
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
            float[] data = new float[7];
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BIsHomeEnergyDataAvailable)))
                {
                    
                    thyristorController.ConvertData(buffer, data);
                    // After decoding, slot 6, the last of seven, is overwritten with
                    // module9063Index, so the frame carries the module index.
                    data[6] = module9063Index;
                    TransferThyristor(data, LVAcqDataType.Thyristor);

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
            float[] data = new float[4];
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BIsHomeEnergyDataAvailable)))
                {
                    svcController.ConvertData(buffer, data);
                    // Slot 3, the last of four, receives module9063Index after decoding.
                    data[3] = module9063Index;
                    TransferSvc(data, LVAcqDataType.Svc);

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
        /// The response is decoded into four values with no module index added.
        /// </summary>
        private bool ProcessPwmRectifierData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] data = new float[4];
            
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BIsHomeEnergyDataAvailable)))
                {
                    pwmRectifierController.ConvertData(buffer, data);
                    TransferPwmRectifier(data, LVAcqDataType.PwmRectifier);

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
            float[] data = new float[5];

            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BIsHomeEnergyDataAvailable)))
                {
                    synchroscopeController.ConvertData(buffer, data);
                    TransferSynchroscope(data, LVAcqDataType.Synchroscope);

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
        /// Sample-based like metering, but with no swap check and no encoder. For example, 2048
        /// bytes with 4 inputs give (2048 / 2) / 4 = 256 samples per input. The output has 256 *
        /// 128 + 1 = 32769 values, keeps module9063Index in its last slot, and is written under the
        /// SeriesCompensation type through TransferMetering.
        /// </summary>
        private bool ProcessSeriesCompensationData(ref int nbBytes)
        {
            byte[] seriesCompensationBuffer = new byte[nbBytes];
            float[] data = new float[nbBytes / 2];
            float[] data2 = new float[256 * 128 + 1];
           
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, seriesCompensationBuffer, (byte)(LVEmsGlobal.BCommands.BReadScopeData)))
                {
                    _9063Controller.ResetInputMinMax();
                    int nbInput = seriesCompensationController.NbInput;
                    int[] inputSequence = this.seriesCompensationController.GetInputs();
                    // No inputs means nothing to convert; returning here also avoids the division
                    // by nbInput below.
                    if (nbInput == 0)
                    {
                        nbBytes = 0;
                        return true;
                    }
                    else
                    {
                        int nbSamples = (nbBytes / 2) / nbInput;
                        _9063Controller.Convert9063Data(nbInput, inputSequence, nbSamples, seriesCompensationBuffer, data);
                        this.ControllerTestInputRange();
                        seriesCompensationController.ConvertData(data, data2);
                        data2[data2.Length - 1] = module9063Index;
                        TransferMetering(data2, LVAcqDataType.SeriesCompensation);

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
            float[] data = new float[5];
            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BIsHomeEnergyDataAvailable)))
                {
                    statComController.ConvertData(buffer, data);
                    // Slot 4, the last of five, receives module9063Index after decoding.
                    data[4] = module9063Index;
                    TransferStatCom(data, LVAcqDataType.StatCom);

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
        /// The response is decoded into seven values; unlike the thyristor frame, none of them is
        /// replaced with the module index.
        /// </summary>
        private bool ProcessDfigData(ref int nbBytes)
        {
            byte[] buffer = new byte[nbBytes];
            float[] data = new float[7];

            if (this.Acq9063 != null)
            {
                if (this.Acq9063.ReadAcq(nbBytes, buffer, (byte)(LVEmsGlobal.BCommands.BIsHomeEnergyDataAvailable)))
                {
                    dfigController.ConvertData(buffer, data);
                    TransferDfig(data, LVAcqDataType.Dfig);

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
        /// Transfer scope data to buffer.
        /// </summary>
        /// <param name="data">scope data.</param>
        /// <param name="type">data set type.</param>
        private unsafe void TransferScope(float[] data, LVAcqDataType type)
        {
            // Serializes exactly 9 * NbSamplePerInput + 1 floats, 4 bytes each in the process's
            // native byte order, read through a pointer to a local float. For example, 1024
            // samples per input give 9217 floats and 36868 bytes, so data must hold at least that
            // many values.
            byte[] tempbuffer = new byte[9 * scopeController.NbSamplePerInput * 4 + 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < (9 * scopeController.NbSamplePerInput + 1); i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];

            }

            WriteBuffer(tempbuffer, type);
        }
        private unsafe void TransferHarmonic(float[] data, LVAcqDataType type)
        {
            // Same 4-byte serialization over the whole array; the 43-value harmonic frame becomes
            // 172 bytes.
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }
            WriteBuffer(tempbuffer, type);
        }

        private unsafe void TransferPhasor(float[] data, LVAcqDataType type)
        {
            // Always serializes the first 24 values into 96 bytes, whatever the array length, so
            // data must hold at least 24.
            byte[] tempbuffer = new byte[24 * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < 24; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }
            
            WriteBuffer(tempbuffer, type);
        }

        private unsafe void TransferMetering(float[] data, LVAcqDataType type)
        {
            // Serializes the full array: the 32770-value metering frame becomes 131080 bytes, and
            // the 32769-value series compensation frame becomes 131076.
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private unsafe void TransferChopper(float[] data, LVAcqDataType type)
        {
            // This method and each of the Transfer* methods after it serialize their whole array
            // the same way, 4 bytes per value in native order, then write the result to the
            // buffers of the given type; the five chopper values become 20 bytes.
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private unsafe void TransferPmsm(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private unsafe void TransferVelo(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private unsafe void TransferGeneratorCtrl(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private unsafe void TransferHomeEnergy(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer (tempbuffer, type);
        }

        private unsafe void TransferThyristor(float[] data, LVAcqDataType type)
        {
            // Seven values, the last being the module index, become 28 bytes.
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private unsafe void TransferSvc(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer (tempbuffer, type);
        }

        private unsafe void TransferPwmRectifier(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer (tempbuffer, type);
        }

        private unsafe void TransferStatCom(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        private unsafe void TransferSynchroscope(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer (tempbuffer, type);
        }

        private unsafe void TransferDfig(float[] data, LVAcqDataType type)
        {
            byte[] tempbuffer = new byte[data.Length * 4];
            int Index;
            float tempdata;
            Index = 0;

            for (int i = 0; i < data.Length; i++)
            {
                tempdata = (float)data[i];
                tempbuffer[Index++] = ((byte*)&tempdata)[0];
                tempbuffer[Index++] = ((byte*)&tempdata)[1];
                tempbuffer[Index++] = ((byte*)&tempdata)[2];
                tempbuffer[Index++] = ((byte*)&tempdata)[3];
            }

            WriteBuffer(tempbuffer, type);
        }

        /// <summary>
        ///	 Re-connect to 9063.
        /// <param name="moduleIndex">module index.</param>
        /// </summary>
        private LVEmsGlobal.ErrorType Reconnect9063(int moduleIndex)
        {
            // Makes one reconnection attempt after a 500 ms pause. A failed connect returns
            // whatever GetErrorType9063 reports. A device that fails validation returns
            // BadConnection, and a different device id returns DeviceIdChanging. Otherwise the
            // pending state is reset and the open controllers are reinitialized. Any exception is
            // caught, and Success is returned.
            uint[] id = new uint[3];

            try
            {
                Thread.Sleep(500);
                if (this.Acq9063.Connect(LVEmsGlobal.Module.Mod9063, moduleIndex) != LVConnectError.cSuccess)
                    return GetErrorType9063();

                // The module is cast to GarmeTecPtsAcq here, so a simulator module ends in the
                // catch block, and the method returns Success.
                if (((GarmeTecPtsAcq)Acq9063).ValidateDeviceId())
                {
                    id = ((GarmeTecPtsAcq)Acq9063).GetDeviceId();
                    if (deviceId[0] != id[0] || deviceId[1] != id[1] || deviceId[2] != id[2])
                    {
                        return LVEmsGlobal.ErrorType.DeviceIdChanging;
                    }
                    
                }
                else
                {
                    return LVEmsGlobal.ErrorType.BadConnection;
                }
                // Both wait flags, the owed response length and the whole queue are cleared, so
                // the worker restarts from an empty state before the settings below are sent
                // again.
                waitingScopeData = false;
                waitingMeteringData = false;
                waiting9063Bytes = 0;
                commands9063.Clear();
                // Output ranges, the stored encoder setting and the analog outputs are reapplied
                // before any feature controller is reopened.
                outputController.UpdateRange();
                outputController.UpdateEncoderPPR(encoderPPR);
                
                if (outputController != null)
                    outputController.UpdateAnalogOutputs();
                // Each feature controller marked open is opened again and given its initial
                // control values; controllers that are null or not open are left untouched.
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
            catch
            {
            }
            return LVEmsGlobal.ErrorType.Success;
        }

        /// <summary>
        ///	 Check connection with 9063.
        /// <param name="moduleIndex">module index.</param>
        /// </summary>
        private void CheckConnection9063(int moduleIndex)
        {
            // Calls Reconnect9063 repeatedly on the worker thread while it returns BadConnection.
            // The only way out of that loop is acqOn turning false, and then the queue is dropped.
            // Any other result ends the loop and is kept in errorType9063.
            do
            {
                if (!acqOn)
                {

                    commands9063.Clear();
                    return;
                }
                errorType9063 = Reconnect9063(moduleIndex);
            } while (errorType9063 == LVEmsGlobal.ErrorType.BadConnection);

            switch (errorType9063)
            {
                case LVEmsGlobal.ErrorType.BadConnection:
                    // A bad connection is retried by the loop above with no limit or delay
                    // beyond the 500 ms in Reconnect9063.
                    break;
                // A different device stops acquisition as Stop would, without waiting for the
                // worker: the queue is dropped, acqOn is cleared so the worker loop ends, the
                // ten-second clock starts and the watchdog is halted.
                case LVEmsGlobal.ErrorType.DeviceIdChanging:
                    this.errorType9063 = LVEmsGlobal.ErrorType.DeviceIdChanging;
                    this.commands9063.Clear();
                    
                    this.acqOn = false;
                    this.timeWhenStop = DateTime.Now.Ticks;
                    
                    watchDogTimer.Stop();
                    break;
            }
        }

        /// <summary>
        /// Write a buffer for the expected acquisition.
        /// </summary>
        /// <param name="tempbuffer">The buffer containing the data.</param>
        /// <param name="dataType">The buffer type.</param>
        private void WriteBuffer(byte[] tempbuffer, LVAcqDataType dataType)
        {
            // Every buffer registered for the type receives the same byte array, with offset 0 and
            // its full length. If FindBuffers returns null, nothing is written.
            ArrayList buffers = virtualBuffer.FindBuffers((int)dataType);

            if (buffers != null)
            {
                for (int i = 0; i < buffers.Count; i++)
                {
                    ((LVAcqDataBuffer)buffers[i]).Write(tempbuffer, 0, tempbuffer.Length);
                }
            }
        }

        bool IsEqual(byte[] a, byte[] b)
        {
            // Byte-wise equality used for Queue de-duplication. A null on either side counts as
            // different, so commands with null bytes are never treated as duplicates; arrays of
            // different lengths are also different.
            if (!(a == null || b == null) && a.GetLength(0) == b.GetLength(0))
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

        /// <summary>
        /// A watch dog to monitor the connection with the 9063 module.
        /// </summary>
        /// <param name="source">Object identifier.</param>
        /// <param name="e">Elapse time.</param>
        private void OnTimerWatchDog(Object source, ElapsedEventArgs e)
        {
            // Runs on a timer thread each second and queues a zero-length CmdIsAlive probe. Queue
            // mode drops it while an identical probe is still pending, so at most one waits at a
            // time. The worker performs the write, and a failed write there starts reconnection.
            LVEmsCommand command = new LVEmsCommand();
            command.name = LVEmsGlobal.Commands.CmdIsAlive;
            command.command = new byte[1];
            command.command[0] = (byte)(LVEmsGlobal.BCommands.BIsAlive);
            command.length = 0;
            command.module = LVEmsGlobal.Module.Mod9063;
            AddCommand9063(command, LVEmsGlobal.PoolAdding.Queue);
        }
        #endregion
    }
}
