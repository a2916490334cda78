/*
 * Holds a queue of 8540 commands and a background thread that sends them one at a time, oldest
 * first, to a simulator or a hardware link, then reads the reply that a command announces through
 * its length. Callers of AddCommand8540 and the thread share the queue, and adding and taking
 * commands both happen under thisLock. A data reply goes through the registered controller's
 * ConvertData, is packed as two floats and written to every buffer registered for the 8540 data
 * type. Set the connection mode and module index before InitModule8540, and call InitModule8540
 * before the thread sends, or queued commands are discarded unsent.
 */
#region Using directives

using System;
using System.Collections;
using System.Text;
using System.Threading;

using RaltaLia.GarmeTec;
using RaltaLia.Acq;
using RaltaLia.GarmeTec.PrivoTia;
#endregion

namespace RaltaLia.GarmeTec.Acq
{
    public class LV8540Receiver
    {

        #region Attributes

        /// <summary>
        /// Routes packed readings to the buffers added through AddBuffer, looked up by data type.
        /// </summary>
        protected LVAcqDataVirtualBuffer virtualBuffer;

        //8540 objects
        LV8540Controller _8540Controller = null;
        GarmeTecPtsServer acq8540 = null;

        /// <summary>
        /// Reply bytes still expected for the last sent command; while above zero, the thread reads
        /// a reply instead of sending the next command.
        /// </summary>
        private int waiting8540Bytes = 0;

        /// <summary>
        /// Keeps the thread looping; after Stop clears it, the thread still runs until the queue is
        /// empty.
        /// </summary>
        private bool acqOn;
        private System.Threading.Thread threadProcess8540;

        /// <summary>
        /// FIFO of LVEmsCommand objects, added to and taken from under thisLock.
        /// </summary>
        private ArrayList commands8540 = new ArrayList();

        private int portCom8540 = 0;

        private Object thisLock = new Object();

        /// <summary>
        /// Passed to the simulator or acquisition constructor in InitModule8540, so it must be set
        /// before that call.
        /// </summary>
        private int module8540Index = -1;

        private ModuleConnectionMode connectionMode = ModuleConnectionMode.MODULE_SIMULATOR;

        #endregion

        #region Constructor & Initialization
        /// <summary>
        /// The thread is only created here; Start launches it.
        /// </summary>
        public LV8540Receiver()
        {
            virtualBuffer = new LVAcqDataVirtualBuffer();

            //initializes threads  
            threadProcess8540 = new Thread(Process8540);
            threadProcess8540.Name = "ThreadAcq8540";
                        

            commands8540.Clear();            
        }

        #endregion

        /// <summary>
        /// Releases the link and clears the field, which Process8540Data checks before reading.
        /// </summary>
        public virtual void Dispose()
        {
            if (this.acq8540 != null)
                { acq8540.Dispose(); acq8540 = null; }
        }

        /// <summary>
        /// The registered controller decodes every data reply in Process8540Data.
        /// </summary>
        public void Set8540Controller(LV8540Controller pc)
        {
            _8540Controller = pc;
        }

  
        public void AddBuffer(LVAcqDataBuffer acqBuffer)
        {
            virtualBuffer.AddBuffer(acqBuffer);
        }

        public void RemoveBuffer(LVAcqDataBuffer acqBuffer)
        {
            virtualBuffer.RemoveBuffer(acqBuffer);
        }

        /// <summary>
        /// A Thread cannot be started twice, so a stopped one is replaced by a new one; if the
        /// thread is still running, setting acqOn is enough to keep it looping.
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
        /// Spins until the thread ends, which happens only once the queue is empty, so the caller
        /// waits until every queued command has been taken off the queue; if the thread never
        /// started it returns at once.
        /// </summary>
        public void Stop()
        {
            acqOn = false;
            while (threadProcess8540.IsAlive) ;
        }

        /// <summary>
        /// Returns false only for a PRIORITY command whose name matches a queued one and whose
        /// payload IsEqual to it; every other path returns true.
        /// </summary>
        public bool AddCommand8540(LVEmsCommand cmd, LVEmsGlobal.PoolAdding poolAdding)
        {
            lock (thisLock)
            {
                switch (poolAdding)
                {
                    case LVEmsGlobal.PoolAdding.PRIORITY:
                        //test if this cmd already exist
                        for (int i = 0; i < commands8540.Count; i++)
                        {
                            if ((IsEqual(((LVEmsCommand)commands8540[i]).command, cmd.command)) &&
                                (((LVEmsCommand)commands8540[i]).name == cmd.name))
                                return false;
                        }
                        commands8540.Add(cmd);
                        break;
                    // REPLACE swaps only the payload of the first queued command with the same
                    // name and keeps its place in the queue; with no match it appends.
                    case LVEmsGlobal.PoolAdding.REPLACE:
                        //only update data if a cmd already exist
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
                    case LVEmsGlobal.PoolAdding.ADD:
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
                // Needs InitModule8540 to have set acq8540 first, since the field is cast to
                // GarmeTecPtsAcq and called.
                portCom8540 = value;
                ((GarmeTecPtsAcq)acq8540).SetPortCom8540(portCom8540);
            }
        }

        public int Module8540Index
        {
            get { return module8540Index; }
            set { module8540Index = value; }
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
        /// Creates the link from the current connection mode and module index, so both must be set
        /// before this call.
        /// </summary>
        public void InitModule8540()
        {
            if (connectionMode == ModuleConnectionMode.MODULE_SIMULATOR)
            {
                acq8540 = new GarmeTecPtsSimulator(module8540Index);
            }
            else
            {
                acq8540 = new GarmeTecPtsAcq(LVEmsGlobal.Module.MODULE_8540, module8540Index);
            }
        }

        /// <summary>
        /// Each pass either finishes a pending reply or takes the head of the queue, then sleeps 10
        /// ms, so a reply is read on the pass after its command was written. The loop runs while
        /// acqOn is set or commands remain.
        /// </summary>
        private void Process8540()
        {
            int commandNo = -1;
            LVEmsGlobal.Module module = LVEmsGlobal.Module.MODULE_8540;
            LVEmsCommand cmd;

            int i = 0;
            waiting8540Bytes = 0;
            while (acqOn || commands8540.Count > 0)
            {                               
                //reading commands which needs more bytes
                if (waiting8540Bytes > 0)
                {
                    switch (module)
                    {
                        case LVEmsGlobal.Module.MODULE_8540:
                        {
                            ProcessCommand8540(commandNo, ref waiting8540Bytes);                                                        
                        }
                        break;
                    }
                }
                //command available in the pool
                else
                {
                    lock (thisLock)
                    {
                        if (commands8540.Count > 0)
                        {
                            i = 0;
                            if (i < commands8540.Count)
                            {
                                // Always the head, index 0, so commands go out in the order they
                                // were queued.
                                cmd = (LVEmsCommand)commands8540[i];

                                commandNo = (int)cmd.name;
                                // A length above zero switches the next pass to reading the reply
                                // instead of sending.
                                waiting8540Bytes = cmd.length;
                                module = cmd.module;

                                switch (module)
                                {
                                    case LVEmsGlobal.Module.MODULE_8540:
                                    {
                                        if (acq8540 != null)
                                        {
                                            acq8540.WriteAcq(cmd);                                                
                                        }                                            
                                        // The command is removed even when no link exists, so
                                        // commands queued before InitModule8540 are discarded.
                                        commands8540.RemoveAt(i);
                                    }
                                    break;
                                }
                            }
                        }
                    }                    
                }
                Thread.Sleep(10);
            }            
        }

        /// <summary>
        /// Only ASK_DATA has a reply handler; any other command with a nonzero length just clears
        /// the wait.
        /// </summary>
        private bool ProcessCommand8540(int commandNo, ref int waitingBytes)
        {
            bool returnValue = true;
            switch (commandNo)
            {
                //ask for 8540 data
                case (int)LVEmsGlobal.Commands.CMD_8540_ASK_DATA:
                    returnValue = Process8540Data(ref waitingBytes);
                    break;
                default:
                    waitingBytes = 0;
                    break;
            }           
            return returnValue;
        }

        /// <summary>
        /// Reads exactly 4 bytes whatever nbBytes held, and clears the count either way, so a
        /// failed read drops that reply rather than retrying.
        /// </summary>
        private bool Process8540Data(ref int nbBytes)
        {
            byte[] tempBuffer = new byte[4];
            float[] realData = new float[2];
            // The field is read once so that the null test and ReadAcq use the same object even if
            // Dispose clears the field meanwhile.
            GarmeTecPtsServer acq = acq8540;
            if (acq != null && acq.ReadAcq(tempBuffer))
            {
                // Needs Set8540Controller to have run first, through the controller's Init8540 or
                // Refresh8540.
                _8540Controller.ConvertData(tempBuffer, realData);
                Transfer8540(realData, LVAcqDataType.DataType_8540, false);
              
                nbBytes = 0;
                return true;
            }
            nbBytes = 0;
            return false;
        }
        /// <summary>
        /// Packs two floats into 8 bytes, each as its 4 BitConverter bytes in host byte order, with
        /// data[0] at bytes 0–3 and data[1] at bytes 4–7.
        /// </summary>
        private void Transfer8540(float[] data, LVAcqDataType type, bool polling)
        {
            byte[] tempBuffer = new byte[8];
            int tempIndex = 0;

            for (int i = 0; i < 2; i++)
            {
                float temp = data[i];
                byte[] tempBytes = BitConverter.GetBytes(temp);
                tempBuffer[tempIndex++] = tempBytes[0];
                tempBuffer[tempIndex++] = tempBytes[1];
                tempBuffer[tempIndex++] = tempBytes[2];
                tempBuffer[tempIndex++] = tempBytes[3];
            }
            WriteBuffer(tempBuffer, type);
        }

        private void WriteBuffer(byte[] tempbuffer, LVAcqDataType dataType)
        {
            // A null result means no buffer is registered for the type; each buffer found gets the
            // full 8 bytes.
            ArrayList buffers = virtualBuffer.FindBuffers((int)dataType);

            if (buffers != null)
            {
                for (int i = 0; i < buffers.Count; ++i)
                    ((LVAcqDataBuffer)buffers[i]).Write(tempbuffer, 0, tempbuffer.Length);
            }
        }
               

        /// <summary>
        /// True only when both arrays are non-null, of equal length and equal byte by byte; two
        /// empty arrays match, and a null on either side never does.
        /// </summary>
        private bool IsEqual(byte[] a, byte[] b)
        {
            if ((a != null) && (b != null) && (a.GetLength(0) == b.GetLength(0)))
            {
                for (int i = 0; i < a.GetLength(0); i++)
                {
                    if (a[i] != b[i]) return false;
                }
                return true;
            }
            return false;
        }

    }
}
