/*
 * Serializes 8540 commands through one worker thread: callers on any thread append LVEmsCommand
 * entries under thisLock, and Process8540 takes them one at a time, writes each to the link
 * InitModule8540 created and, for a data request, reads the 4-byte reply. The registered
 * LV8540Controller decodes that reply, which is then repacked as two floats in 8 bytes and written
 * to every buffer the virtual buffer holds for Ems8540. Set connection mode, index and port before
 * InitModule8540, and register a controller before data requests are answered. Start runs the
 * worker, and Stop waits for it to drain the queue and exit.
 */
using System;
using System.Linq;
using System.Collections;
using System.Threading;
using System.IO.Ports;
using System.Windows.Forms;
using Microsoft.Win32;

using RaltaLia.Acq;
using RaltaLia.GarmeTec.PrivoTia;


namespace RaltaLia.GarmeTec.Acq
{
    class LV8540Receiver
    {
        /// <summary>
        /// To write data to connected buffers:
        /// </summary>
        protected RaltaLia.Acq.LVAcqDataVirtualBuffer virtualBuffer;

        /// <summary>
        /// Set by the controller's Refresh8540 or Init8540; Process8540Data calls ConvertData on it
        /// for every successful read.
        /// </summary>
        private LV8540Controller _8540Controller;

        /// <summary>
        /// Built by InitModule8540 as a simulator or a serial link and cleared by Dispose; while it
        /// is null, taken commands are removed without being written.
        /// </summary>
        GarmeTecPtsServer acq8540;

        // GarmeTecPtsServer needs to be different for each module, because one thread's waiting
        // bytes could be different from those of another module that is waiting for different number of bytes.

        int waiting8540Bytes;
        /// <summary>
        /// The worker loops while this is true, and once it is false, until the queue is empty.
        /// </summary>
        bool acqOn = false;

        //Thread acquisition, 
        Thread threadProcess8540;
        /// <summary>
        /// Port number kept for InitModule8540.
        /// </summary>
        int portCom8540;

        /// <summary>
        /// FIFO of LVEmsCommand: the worker always takes index 0. Adding and removing happen under
        /// thisLock.
        /// </summary>
        private ArrayList commands8540 = new ArrayList();
        private object thisLock = new object();
        /// <summary>
        /// Passed to the simulator or acquisition constructor. It stays -1 until set, so set it
        /// before InitModule8540.
        /// </summary>
        private int module8540Index = -1;
        private ModuleConnectionMode connectionMode;

        #region Public methods

        /// <summary>
        /// The worker thread is created here but runs only after Start.
        /// </summary>
        public LV8540Receiver()
        {
            virtualBuffer = new RaltaLia.Acq.LVAcqDataVirtualBuffer();
            threadProcess8540 = new Thread(new ThreadStart(Process8540));
            threadProcess8540.Name = "ThreadAcq8540";
            commands8540.Clear();
        }

        public virtual void Dispose()
        {
            if (acq8540 != null)
            {
                acq8540.Dispose();
                acq8540 = null;
            }
        }


        public void Set8540Controller(LV8540Controller pc)
        {
            _8540Controller = pc;
        }


        public void AddBuffer(RaltaLia.Acq.LVAcqDataBuffer acqBuffer)
        {
            virtualBuffer.AddBuffer(acqBuffer);
        }

        public void RemoveBuffer(RaltaLia.Acq.LVAcqDataBuffer acqBuffer)
        {
            virtualBuffer.RemoveBuffer(acqBuffer);
        }


        /// <summary>
        /// A finished .NET Thread cannot be restarted, so a stopped worker is replaced by a new
        /// one; if it is still running, setting acqOn keeps it looping.
        /// </summary>
        public void Start()
        {
            acqOn = true;
            if (threadProcess8540.ThreadState == ThreadState.Unstarted)
            {
                threadProcess8540.Start();
            }
            else if (threadProcess8540.ThreadState == ThreadState.Stopped)
            {
                threadProcess8540 = new Thread(new ThreadStart(Process8540));
                threadProcess8540.Start();
            }
        }

        /// <summary>
        /// Spins without sleeping until the worker ends. The worker also drains the queue, so Stop
        /// returns only after every pending command has been taken.
        /// </summary>
        public void Stop()
        {
            acqOn = false;
            while (threadProcess8540.IsAlive)
            {
                // Wait until "threadProcess" closes:
            }
        }

        /// <summary>
        /// Returns false only for IfNotAdded, when a queued entry has the same name and an equal
        /// payload. Replace matches by name alone and swaps the payload of the first match in
        /// place, keeping its queue position, so the new length and module are not used; with no
        /// match it appends. Always appends even exact duplicates.
        /// </summary>
        public bool AddCommand8540(LVEmsCommand cmd, LVEmsGlobal.PoolAdding poolAdding)
        {
            lock (thisLock)
            {
                switch (poolAdding)
                {
                    case LVEmsGlobal.PoolAdding.IfNotAdded:
                        for (int i = 0; i < commands8540.Count; i++)
                        {
                            if (IsEqual(((LVEmsCommand)commands8540[i]).command, cmd.command) &&
                                 ((LVEmsCommand)commands8540[i]).name == cmd.name)
                            {
                                return false;
                            }
                        }
                        commands8540.Add(cmd);
                        break;

                    case LVEmsGlobal.PoolAdding.Replace:
                        for (int i = 0; i < commands8540.Count; i++)
                        {
                            if (((LVEmsCommand)commands8540[i]).name == cmd.name)
                            {
                                ((LVEmsCommand)commands8540[i]).command = cmd.command;
                                return true;
                            }
                        }
                        commands8540.Add(cmd);
                        break;

                    case LVEmsGlobal.PoolAdding.Always:
                        commands8540.Add(cmd);
                        break;
                }
                return true;
            }
        }

        public int PortCom8540
        {
            set
            {
                // Kept for the link InitModule8540 creates, and handed to the one already made;
                // a simulator has no port.
                portCom8540 = value;
                if (acq8540 is GarmeTecPtsAcq)
                    ((GarmeTecPtsAcq)acq8540).SetPortCom8540(value);
            }
        }

        public int Module8540Index
        {
            get
            {
                return module8540Index;
            }
            set
            {
                module8540Index = value;
            }
        }

        public void SetConnectionMode(ModuleConnectionMode mode)
        {
            connectionMode = mode;
        }

        public ModuleConnectionMode GetConnectionMode()
        {
            return connectionMode;
        }

        /// <summary>
        /// Simulation builds a simulator; any other mode builds a serial acquisition with the
        /// stored index and port, so PortCom8540, Module8540Index and SetConnectionMode must be set
        /// first.
        /// </summary>
        public void InitModule8540()
        {
            if (connectionMode == ModuleConnectionMode.Simulation)
            {
                //=> Create corresponding GarmeTecPtsSimulator
                acq8540 = new GarmeTecPtsSimulator(Module8540Index);
            }
            else
            {
                //=> Create corresponding GarmeTecPtsAcq 
                acq8540 = new GarmeTecPtsAcq(LVEmsGlobal.Module.Module8540, Module8540Index);
                ((GarmeTecPtsAcq)acq8540).SetPortCom8540(portCom8540);
            }
        }

        #endregion

        #region Private methods
        /// <summary>
        /// While a reply is awaited, each pass tries to read it; otherwise, under the lock, the
        /// pass takes the first command, records its name, length and module, writes it and removes
        /// it. Each pass sleeps 10 ms, so it does one send or one read. Example: Ask8540Data with
        /// length 4 is written on one pass and its reply is read on the next.
        /// </summary>
        private void Process8540()
        {
            int commandNo = -1;
            LVEmsGlobal.Module currentModuleType = LVEmsGlobal.Module.Module8540;
            int i = 0;

            waiting8540Bytes = 0;
            while (acqOn || commands8540.Count > 0)
            {
                if (waiting8540Bytes > 0)
                {
                    if (currentModuleType == LVEmsGlobal.Module.Module8540)
                    {
                        ProcessCommand8540(commandNo, ref waiting8540Bytes);
                    }
                }
                else
                {
                    lock (thisLock)
                    {
                        if (commands8540.Count > 0)
                        {
                            i = 0;
                            if (i < commands8540.Count)
                            {
                                //Transfer the first available command to the current variable
                                LVEmsCommand cmd = (LVEmsCommand)commands8540[i];
                                commandNo = (int)cmd.name;
                                waiting8540Bytes = cmd.length;
                                currentModuleType = cmd.module;

                                // Commands for another module are neither written nor removed.
                                if (currentModuleType == LVEmsGlobal.Module.Module8540)
                                {
                                    if (acq8540 != null)
                                    {
                                        // With no link the command is still removed below, so it
                                        // is dropped.
                                        acq8540.WriteAcq(cmd);
                                    }

                                    commands8540.RemoveAt(i);
                                }
                            }
                        }
                    }
                }
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Only Ask8540Data replies are read; any other command with a nonzero length just has its
        /// wait cleared.
        /// </summary>
        private bool ProcessCommand8540(int commandNo, ref int waitingBytes)
        {
            bool ret = true;
            if (commandNo == (int)LVEmsGlobal.Commands.Ask8540Data)
            {
                ret = Process8540Data(ref waitingBytes);
            }
            else
            {
                waitingBytes = 0;
            }
            return ret;
        }

        /// <summary>
        /// One read per request: success or failure, nbBytes goes to 0 and the worker moves to the
        /// next command, so a failed read loses that sample.
        /// </summary>
        private bool Process8540Data(ref int nbBytes)
        {
            //Read sent value
            byte[] bytes = new byte[4];
            float[] convertedValues = new float[2];

            // With the local copy, the null check and ReadAcq use the same object even if Dispose
            // clears the field meanwhile.
            GarmeTecPtsServer acq = acq8540;
            if (acq != null && acq.ReadAcq(bytes))
            {
                // Set8540Controller must have been called first, or _8540Controller is null here.
                _8540Controller.ConvertData(bytes, convertedValues);
                //Update 8540 value
                Transfer8540(convertedValues, LVAcqDataType.Ems8540, false);
                nbBytes = 0;
                return true;
            }
            else
            {
                nbBytes = 0;
                return false;
            }
        }

        // Update buffers for measure:
        private void Transfer8540(float[] data, LVAcqDataType type, bool polling)
        {
            // Two floats of 4 bytes each make an 8-byte record.
            int len8540 = sizeof(float) * 2;

            unsafe
            {
                byte[] mesure = new byte[len8540];
                int byteIdx = 0;

                for (int i = 0; i < 2; i++)
                {
                    float temp = data[i];

                    //Convert from float to byte
                    byte* ptr = (byte*)&temp;
                    mesure[byteIdx++] = *ptr;
                    mesure[byteIdx++] = *(ptr + 1);
                    mesure[byteIdx++] = *(ptr + 2);
                    mesure[byteIdx++] = *(ptr + 3);

                }
                // Write the data to all buffers connected to Ems8540.
                WriteBuffer(mesure, type);
            }
        }

        // Function for writing data to all the buffers connected to the module
        private void WriteBuffer(byte[] tempbuffer, LVAcqDataType dataType)
        {
            //Write data in specific buffers
            ArrayList bufferList = virtualBuffer.FindBuffers((int)dataType);
            // A null result leaves nothing to write; otherwise each buffer found receives the
            // whole 8-byte record.
            if (bufferList != null)
            {
                for (int i = 0; i < bufferList.Count; i++)
                {
                    ((LVAcqDataBuffer)bufferList[i]).Write(tempbuffer, 0, tempbuffer.Length);
                }
            }
        }

        /// <summary>
        /// Null on either side is never equal, so commands with null payloads never count as
        /// duplicates, while two empty arrays are equal. Example: {} against {} gives true, and {0}
        /// against {} gives false on length.
        /// </summary>
        private bool IsEqual(byte[] a, byte[] b)
        {
            if (a != null && b != null)
            {
                if (a.GetLength(0) == b.GetLength(0))
                {
                    for (int i = 0; i < a.GetLength(0); i++)
                    {
                        if (a[i] != b[i])
                        {
                            return false;
                        }
                    }
                    return true;
                }
                else
                {
                    return false;
                }
            }
            return false;
        }

        #endregion
    }

}
