using System;
using System.Collections;
using System.Threading;
using System.Windows.Forms;

using RaltaLia.Acq;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.GarmeTec.Acq.Resources.Translation;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	///  This class implements the 8960 class of Ems. Calls are made to the virtual buffer when 
	///  data are ready.
	///  Different modes are available: simulation or real acquisition.
	/// </summary>
	public class LV8960Receiver
	{
		/// <summary>
		/// Holds either a simulator or a real acquisition server; the hardware-only calls below
		/// test its runtime type before casting to GarmeTecPtsAcq.
		/// </summary>
		private GarmeTecPtsServer acq8960;
		protected LVAcqDataVirtualBuffer virtualBuffer;

		private LVEmsGlobal.ACNetwork acNetwork;
		private LVEmsGlobal.FormFactor formFactor;
		private LVEmsGlobal.ErrorType errorType8960;
		private int waiting8960Bytes;
		private bool acqOn;
		private bool endSweep;
		private int nb8960Deconnection;
		private bool ended;

		private LV8960Controller _8960Controller;

		private Thread threadProcess8960;

		/// <summary>
		/// Pending commands, oldest first. Every access from a caller or the worker takes thisLock,
		/// apart from the Count checks in the worker loop and the Clear in CheckConnection8960.
		/// </summary>
		private ArrayList commands8960 = new ArrayList();
		private object thisLock = new object();

		/// <summary>
		/// Stored in ticks (100 ns units), so dividing a difference by 10,000,000 gives seconds.
		/// </summary>
		private double timeWhenStop = DateTime.Now.Ticks;

		private uint[] deviceId = new uint[3];
		private int module8960Index = -1;
		private string serialNumber = "";
		private ModuleConnectionMode  connectionMode;

		/// <summary>
		/// 
		/// </summary>
		public LV8960Receiver()
		{
			virtualBuffer = new LVAcqDataVirtualBuffer();
			
			// The thread is created once here and recreated by Start once it has stopped, because
			// a Thread object cannot be started twice.
			threadProcess8960 = new Thread(this.Process8960);
			threadProcess8960.Name = "ThreadAcq8960";

			commands8960.Clear();
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual void Dispose()
		{
			if (acq8960 != null)
			{
				acq8960.Dispose();
				acq8960 = null;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		public GarmeTecPtsServer Acq8960
		{
			get	{ return acq8960; }
		}

		/// <summary>
		/// 
		/// </summary>
		public bool Ended
		{
			set	{ ended = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pc"></param>
		public void Set8960Controller(LV8960Controller pc)
		{
			_8960Controller = pc;
		}

		/// <summary>
		/// 
		/// </summary>
		public LVEmsGlobal.ACNetwork ACNetwork
		{
			get { return acNetwork; }
			set { acNetwork = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		public LVEmsGlobal.FormFactor FormFactor
		{
			get { return formFactor; }
			set { formFactor = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public int Get8960NbDeconnection()
		{
			return nb8960Deconnection;
		}

		/// <summary>
		/// 
		/// </summary>
		public void Reset8960NbDeconnection()
		{
			nb8960Deconnection = 0;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="acqBuffer"></param>
		public void AddBuffer(LVAcqDataBuffer acqBuffer)
		{
			virtualBuffer.AddBuffer(acqBuffer);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="acqBuffer"></param>
		public void RemoveBuffer(LVAcqDataBuffer acqBuffer)
		{
			virtualBuffer.RemoveBuffer(acqBuffer);
		}

		/// <summary>
		/// 
		/// </summary>
		public void Start()
		{
			acqOn = true;

			// A thread that is still running is left alone, so calling Start twice does not create
			// a second worker.
			if(threadProcess8960.ThreadState == ThreadState.Unstarted)
			{
				threadProcess8960.Start();
			}
			else if(threadProcess8960.ThreadState == ThreadState.Stopped)
			{
				threadProcess8960 = new Thread(this.Process8960);
				threadProcess8960.Start();
			}


		}

		/// <summary>
		/// 
		/// </summary>
		public void Stop()
		{
			acqOn = false;
			timeWhenStop = DateTime.Now.Ticks;

			// Busy-waits with no sleep until the worker leaves its loop. The worker keeps going
			// until the queue is empty, so Stop returns only after the queued commands have been
			// sent or cleared.
			do
            {

            }
			while(threadProcess8960.IsAlive);
		}

		/// <summary>
		/// These command have a name and a buffer.
		/// The name is used to list the buffer that has been composed from this command.
		/// Two attributes can be specified: Length of returned data and the module to
		/// which the command should be sent.
		/// </summary> 
		/// <param name="cmd"></param>
		/// <param name="poolAdding"></param>
		/// <returns></returns>
		public bool AddCommand8960(LVEmsCommand cmd, LVEmsGlobal.PoolAdding poolAdding)
		{
			lock (thisLock)
			{
				// Once Ended is set, every new command is refused, whatever the pool mode.
				if (ended)
				{
					return false;
				}

				switch (poolAdding)
				{
					// Unique refuses a command when one with the same name and byte-identical
					// payload is already queued. A null payload never compares equal, so it is
					// always added.
					case LVEmsGlobal.PoolAdding.Unique:
						for (int index = 0; index < commands8960.Count; index++)
						{
							if (IsEqual(((LVEmsCommand)(commands8960[index])).command, cmd.command)
								&& ((LVEmsCommand)(commands8960[index])).name == cmd.name)
							{
								return false;
							}
						}
						commands8960.Add(cmd);
						break;

					// Replace overwrites the payload of the first queued command with the same
					// name in place. Its queue position and its other fields stay as they were.
					case LVEmsGlobal.PoolAdding.Replace:
						for (int index = 0; index < commands8960.Count; index++)
						{
							if (((LVEmsCommand)(commands8960[index])).name == cmd.name)
							{
								((LVEmsCommand)(commands8960[index])).command = cmd.command;
								return true;
							}
						}
						commands8960.Add(cmd);
						break;

					case LVEmsGlobal.PoolAdding.Add:
						commands8960.Add(cmd);
						break;
				}
				return true;
			}
		}

		/// <summary>
		/// Provide the firmware version of the module with the specified identifier.
		/// </summary>
		/// <param name="model">Not used</param>
		/// <param name="version">Version number of the firmware</param>
		public void GetFirmwareVersion( int model, ref int version)
		{
			version = 0;

			// The simulator has no firmware, so version stays 0 for it and when no server exists.
			if (acq8960 != null && acq8960.GetType() != typeof(GarmeTecPtsSimulator))
			{
				version = ((GarmeTecPtsAcq)acq8960).GetFirmwareVersion();
			}
		}

		/// <summary>
		/// Return the serial number of the 8960.
		/// </summary>
		/// <returns>Serial number of the 8960.</returns>
		public string GetModuleSerialNumber()
		{
			return serialNumber;
		}	
		
		/// <summary>
		/// Returns the Language and Units of the 8960.
		/// </summary>
		/// <param name="language">Stores the 8960 language.</param>
		/// <param name="units">Stores the unit value of the 8960.</param>
		/// <param name="nScale">Stores the nScale value of the 8960.</param>
		/// <param name="control">Stores the 8960 control.</param>
		public void Get8960LangAndUnits(ref byte language, ref byte units, ref byte nScale, ref byte control)
		{
			// Nothing is read when no server exists. The other hardware queries below have no
			// null check, so calling them before InitModule8960 has created a server throws.
			if (acq8960 != null && acq8960.GetType() != typeof(GarmeTecPtsSimulator))
			{
				((GarmeTecPtsAcq)acq8960).Read8960LangAndUnits();

				language = (byte)(((GarmeTecPtsAcq)acq8960).Get8960Language());
				units = (byte)(((GarmeTecPtsAcq)acq8960).Get8960Units());
				nScale = (byte)(((GarmeTecPtsAcq)acq8960).Get8960nScale());
				control = (byte)(((GarmeTecPtsAcq)acq8960).Get8960Control());
			}
		}

		/// <summary>
		/// Returns the calibration state of the 8960.
		/// </summary>
		/// <param name="calibrated">Stores whether the 8960 is calibrated.</param>
		/// <param name="compensated">Stores whether the 8960 is compensated.</param>
		/// <param name="speedCalibrated">Stores whether the 8960 speed is calibrated.</param>
		public void Get8960CalibrationState(ref bool calibrated, ref bool compensated, ref bool speedCalibrated)
		{
			if (acq8960.GetType() != typeof(GarmeTecPtsSimulator))
			{
				((GarmeTecPtsAcq)acq8960).Get8960CalibrationState(ref calibrated, ref compensated, ref speedCalibrated);
			}
		}

		/// <summary>
		/// Sends the custom command to the 8960.
		/// </summary>
		public void SendCustomCmd()
		{
			if (acq8960.GetType() != typeof(GarmeTecPtsSimulator))
			{
				((GarmeTecPtsAcq)acq8960).SendCustomCmd();
			}
		}
		
		/// <summary>
		/// 
		/// </summary>
		public void UpdateFirmwareAuto8960()
		{
			if (acq8960.GetType() != typeof(GarmeTecPtsSimulator))
			{
				((GarmeTecPtsAcq)acq8960).UpdateFirmwareAuto8960();
			}
		}

		/// <summary>
		/// Return the form factor of the 8960.
		/// </summary>
		/// <returns>Form factor of the 8960.</returns>
		public byte Get8960FormFactor()
		{
			byte result = 0;

			if (acq8960.GetType() != typeof(GarmeTecPtsSimulator))
			{
				result = ((GarmeTecPtsAcq)acq8960).Get8960FormFactor();
			}

			return result;
		}
		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public int Get8960RevisionBoard()
		{
            int result = 0;

            if (acq8960.GetType() != typeof(GarmeTecPtsSimulator))
            {
                result = ((GarmeTecPtsAcq)acq8960).Get8960RevisionBoard();
            }

            return result;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="state"></param>
        public void SetSourceLoadSwitch(int state)
		{
			// Only the simulator takes this switch state. On real hardware the call does nothing.
			if (acq8960 != null && acq8960.GetType() == typeof(GarmeTecPtsSimulator))
			{
				((GarmeTecPtsSimulator)acq8960).InitSourceLoadSwitch(state);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="state"></param>
		public void SetEndSweep(bool state)
		{
			endSweep = state;
		}

		/// <summary>
		/// 
		/// </summary>
		public int Module8960Index
		{
			get { return module8960Index; }
			set { module8960Index = value; }
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public LVEmsGlobal.ErrorType GetErrorType8960()
		{
			LVEmsGlobal.ErrorType result = errorType8960;

			if (!acqOn)
			{
				// Example: 11 seconds after Stop, or after a Disconnection8960EMS error, the
				// result becomes DataStreamStopped. A pending NewFirmwareAvailable is still
				// reported as it is.
				if (((DateTime.Now.Ticks - timeWhenStop) / 10000000) > 10)
				{
					if (result != LVEmsGlobal.ErrorType.NewFirmwareAvailable)
					{
						result = LVEmsGlobal.ErrorType.DataStreamStopped;
					}
				} 
			} 

			return result;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="error"></param>
		public void SetErrorType8960(LVEmsGlobal.ErrorType error)
		{
			errorType8960 = error;

			if (error == LVEmsGlobal.ErrorType.Disconnection8960EMS)
			{
				timeWhenStop = DateTime.Now.Ticks;
			}
		}

		/// <summary>
		/// Set the Connection Mode on the specified module
		/// </summary>
		/// <param name="mode">Simulation or Acquisition</param>
		public void SetConnectionMode(ModuleConnectionMode mode)
		{
			connectionMode = mode;
		}

		/// <summary>
		/// 
		/// </summary>
		public void DeleteModule8960()
		{
			if (Acq8960 != null)
			{
				Acq8960.Dispose();
				acq8960 = null;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public ModuleConnectionMode GetConnectionMode()
		{
			return connectionMode;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public bool InitModule8960()
		{
			if (connectionMode == ModuleConnectionMode.Simulation)
			{
				// Simulation does not depend on module8960Index, so an index of -1 is accepted
				// here.
				acq8960 = new GarmeTecPtsSimulator(module8960Index);
			}
			else
			{
				if (module8960Index != -1)
				{
				
					// Any exception while opening the hardware makes the method return false.
					try
					{
						// Acquisition module in acquisition mode
						acq8960 = new GarmeTecPtsAcq(LVEmsGlobal.Module.Module8960, module8960Index);

						uint[] devId = ((GarmeTecPtsAcq)acq8960).GetDeviceId();
						deviceId[0] = devId[0];
						deviceId[1] = devId[1];
						deviceId[2] = devId[2];



						// A rejected device id also returns false. The message box blocks the
						// calling thread until the user closes it.
						if (!((GarmeTecPtsAcq)acq8960).ValidateDeviceId())
						{
							MessageBox.Show(LVEms8960.ParseString8960(Strings.DeviceId8960FailedDlgText), Strings.DeviceIdFailedDlgTitle, MessageBoxButtons.OK);
							return false;
						}
					}
					catch
					{
						return false;
					
					}

				}
			}

			LVEmsFunctionality functionality = new LVEmsFunctionality();
			if (acq8960 != null)
			{
				acq8960.GetModuleSerialNumber(ref functionality.serialNumber);
				serialNumber = functionality.ExtractSerialNumber();
			}

			return true;
		}

		/// <summary>
		/// 
		/// </summary>
		private void Process8960()
		{
			int nameCommand = -1;
			LVEmsGlobal.Module module = LVEmsGlobal.Module.Module8960;
			int index = module8960Index;
			bool ok = true;

			waiting8960Bytes = 0;
			// Keeps draining queued commands after acqOn is cleared, so commands added just before
			// Stop are still sent.
			while (acqOn || commands8960.Count > 0)
			{
				// A nonzero count means the last command was written and its answer is still due.
				// No other command is sent until the answer has been read.
				if (waiting8960Bytes > 0)
				{
					// Command was already sent. Let's wait for answer.
					if (module == LVEmsGlobal.Module.Module8960)
					{
						ok = ProcessCommand8960(nameCommand, ref waiting8960Bytes);

						index = module8960Index;

						if (!ok)
						{
							nb8960Deconnection++;

							//Failed getting the data back -> Disconnection
							CheckConnection8960(index);
						}																											
					}
				}
				else
				{
					bool connectionToCheck = false;
					lock(thisLock)
					{
						if (commands8960.Count > 0)
						{
							int i = 0;
							// Always true here. Commands are taken strictly from the head of the
							// queue.
							if (i < commands8960.Count)
							{
								//Let's send the command ...
								LVEmsCommand tempCommand = (LVEmsCommand)(commands8960[i]);
								nameCommand = (int)tempCommand.name;
								waiting8960Bytes = tempCommand.length;
								module = tempCommand.module;
								if (module == LVEmsGlobal.Module.Module8960)
								{
									index = module8960Index;
									if (acq8960 != null)
									{
										ok = acq8960.WriteAcq(tempCommand);
									}

									// Disablelog expects no answer, so a failed write of it does
									// not count as a disconnection. Any other failed write leaves
									// the command queued so it can be retried after the
									// reconnection.
									if (!ok && tempCommand.name != LVEmsGlobal.Commands.Disablelog)	//Not connected...	Disable log doesn't wait for an answer
									{
										nb8960Deconnection++;										
										connectionToCheck = true;
									}
									else //Command sent						
									{
										commands8960.RemoveAt(i);
									}
								}
								// Disablelog empties the queue whether or not its write succeeded.
								// Every command queued behind it is dropped.
								if (tempCommand.name == LVEmsGlobal.Commands.Disablelog)
								{
									connectionToCheck = false;
									//All other commands are discarded. 
									commands8960.Clear();
								}
							}
						}
					}

					// Called outside the lock because Reconnect8960 takes thisLock itself and
					// sleeps for several seconds.
					if (connectionToCheck)
					{
						//In this case, we couldn't send the command to the module. 
						CheckConnection8960(index);
					}
				}
				// Keeps the loop from spinning at full CPU between commands and polls.
				Thread.Sleep(10);
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="commandNo"></param>
		/// <param name="waitingBytes"></param>
		/// <returns></returns>
		private bool ProcessCommand8960(int commandNo, ref int waitingBytes)
		{
			bool ok = true;
			switch (commandNo)
			{
				case (int)LVEmsGlobal.Commands.ReadData:
					ok = Process8960Data(ref waitingBytes);
					break;

				case (int)LVEmsGlobal.Commands.ReadSwitch:
					ok = Process8960Switch(ref waitingBytes);
					break;

				case (int)LVEmsGlobal.Commands.InternalCheckingSpeed:
					ok = Process8960Speed(ref waitingBytes);
					break;

				case (int)LVEmsGlobal.Commands.InternalCheckingIrradiance:
					ok = Process8960Irradiance(ref waitingBytes);
					break;

				case (int)LVEmsGlobal.Commands.InternalCheckingInertia:
					ok = Process8960ValuesForInertia(ref waitingBytes);
					break;

				case (int)LVEmsGlobal.Commands.InternalCheckingFactor:
					ok = Process8960ValuesForkVrpmFactor(ref waitingBytes);
					break;

				default:
					// Commands with no known answer handler are treated as answered, so the queue
					// moves on.
					waitingBytes = 0;
					break;
			}
			return ok;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="nbBytes"></param>
		/// <returns></returns>
		private bool Process8960Data(ref int nbBytes)
		{
			byte[] tempBuffer = new byte[26];
			float[] data = new float[8];
			bool ok = false;

			nbBytes = 0;

			if (acq8960 != null)
			{
				// Each reader clears the byte count before reading. A failed read is not retried;
				// it is counted as a disconnection by the caller.
				ok = acq8960.ReadAcq(26, tempBuffer, 129);
			}
			if (ok)
			{
				_8960Controller.ConvertData(tempBuffer, data);
				Transfer8960(data, LVAcqDataType.FIFO8960, false);
			}
		
			return ok;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="nbBytes"></param>
		/// <returns></returns>
		private bool Process8960Switch(ref int nbBytes)
		{
			byte[] tempBuffer= new byte[26];
			float[] data = new float[8];
			bool ok = false;

			nbBytes = 0;
			if (acq8960 != null)
			{
				ok= acq8960.ReadAcq(26, tempBuffer, 129);
			}
			if (ok)
			{
				_8960Controller.ConvertData(tempBuffer, data);
				// The true flag makes Transfer8960 add 2 to the first value, which separates
				// switch polls from regular data in the FIFO.
				Transfer8960(data, LVAcqDataType.FIFO8960, true);
			}
		
			return ok;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="nbBytes"></param>
		/// <returns></returns>
		private bool Process8960Speed(ref int nbBytes)
		{
			byte[] tempBuffer = new byte[26];
			float[] data = new float[8];
			bool ok = false;

			nbBytes = 0;
			if (acq8960 != null)
			{
				ok = acq8960.ReadAcq(26, tempBuffer, 129);
			}
			if (ok)
			{
				// The converted values are not sent to any buffer. Only the controller's own state
				// takes them.
				_8960Controller.ConvertData(tempBuffer, data);
			}

			return ok;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="nbBytes"></param>
		/// <returns></returns>
		private bool Process8960Irradiance(ref int nbBytes)
		{
			byte[] tempBuffer = new byte[26];
			float[] data = new float[8];
			bool ok = false;

			nbBytes = 0;
			if (acq8960 != null)
			{
				ok = acq8960.ReadAcq(26, tempBuffer, 129);
			}		
			if (ok)
			{
				_8960Controller.ConvertData(tempBuffer, data);
			}

			return ok;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="nbBytes"></param>
		/// <returns></returns>
		private bool Process8960ValuesForInertia(ref int nbBytes)
		{
			byte[] tempBuffer = new byte[8];
			bool ok = false;

			nbBytes = 0;
			if (acq8960 != null)
			{
				ok = acq8960.ReadAcq(8, tempBuffer, 132);
			}
			if (ok)
			{
				_8960Controller.ConvertValuesForInertia(tempBuffer);
			}

			return ok;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="nbBytes"></param>
		/// <returns></returns>
		private bool Process8960ValuesForkVrpmFactor(ref int nbBytes)
		{
			byte[] tempBuffer = new byte[8];
			bool ok = false;

			nbBytes = 0;
			if (acq8960 != null)
			{
				// Only 2 bytes are requested, although the buffer has room for 8.
				ok = acq8960.ReadAcq(2, tempBuffer, 132);
			}
			if (ok)
			{
				_8960Controller.ConvertValuesForkVrmp(tempBuffer);
			}

			return ok;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="data"></param>
		/// <param name="type"></param>
		/// <param name="polling"></param>
		unsafe private void Transfer8960(float[] data, LVAcqDataType type, bool polling)
		{
			// Eight floats of 4 bytes each, copied in machine byte order, which is little-endian
			// on x86 Windows.
			byte[] tempbuffer = new byte[4*8];
			int index = 0; 

			if (polling)
			{
				data[0] += 2;
			}

			// The flag is consumed by the first transfer after it is set. Example: a switch poll
			// at end of sweep adds 2 + 4 = 6 to the first value.
			if (endSweep)	//For Speed CCW value...
			{
				data[0] += 4;
				endSweep = false;
			}
			//prepare data for the float structure
			for (int i = 0; i < 8; i++) 
			{
				float tempFloat;
				tempFloat = data[i];
				tempbuffer[index++] = (byte)(*((byte *)&tempFloat));
				tempbuffer[index++] = (byte)(*((byte *)&tempFloat+1));
				tempbuffer[index++] = (byte)(*((byte *)&tempFloat+2));
				tempbuffer[index++] = (byte)(*((byte *)&tempFloat+3));
			}

			WriteBuffer(tempbuffer, type);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="moduleIndex"></param>
		/// <returns></returns>
		private LVEmsGlobal.ErrorType Reconnect8960(int moduleIndex) 
		{
			try
			{
				// Waits before touching the device so the OS can handle the device change. A
				// further 2 s follows after disposing.
				Thread.Sleep(500); //Let's wait for Windows Message WM_DEVICECHANGE

				bool incompatibleFirmware = false;
				// Holding the lock through the sleeps blocks AddCommand8960 callers for about 2 s
				// while the link is rebuilt.
				lock (thisLock)
				{			
					_8960Controller.SetReconnectedState(false);

					if (acq8960 != null)
					{
						acq8960.Dispose();
					}
					
					Thread.Sleep(2000);

					// Clearing the pending count and the queue drops every command and awaited
					// answer from the old link.
					waiting8960Bytes = 0;
					commands8960.Clear();
				
					acq8960 = new GarmeTecPtsAcq(LVEmsGlobal.Module.Module8960, moduleIndex);

					// A firmware version of 0 is taken as an incompatible device and reported as a
					// disconnection, so CheckConnection8960 retries the reconnection while
					// acquisition stays on.
					if (((GarmeTecPtsAcq)acq8960).GetFirmwareVersion() == 0)
					{
						incompatibleFirmware = true;
					}
					else
					{
						_8960Controller.Start8960();
						_8960Controller.SetReconnectedState(true);
						_8960Controller.Update8960OpStatus();
						_8960Controller.SetInit8960();
						_8960Controller.ResetValues();

						// The friction table is sent again only when the load switch is set.
						// Non-bench form factors also get the CCW table.
						if (_8960Controller.GetLoadSwitch())
						{
							if (formFactor == LVEmsGlobal.FormFactor.Bench)
							{
								_8960Controller.SendFrictionTable();
							}
							else
							{
								_8960Controller.SendFrictionTable();
								_8960Controller.SendFrictionTableCCW();
							}
						}
					}
				}
				if (incompatibleFirmware)
				{
					return LVEmsGlobal.ErrorType.Disconnection8960EMS;
				}
			}
			catch
			{
				return LVEmsGlobal.ErrorType.Disconnection8960EMS;
			
			}

			// ModuleOk is reported only when the reconnection succeeded.
			return LVEmsGlobal.ErrorType.ModuleOk;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="moduleIndex"></param>
		private void CheckConnection8960(int moduleIndex)
		{
			// When stopped, the module is not reopened. The queue is cleared instead, which lets
			// the worker loop end.
			if (!acqOn)
			{
				commands8960.Clear();
				return;
			}

            do
            {
                errorType8960 = Reconnect8960(moduleIndex);
            }
            while (acqOn && errorType8960 != LVEmsGlobal.ErrorType.ModuleOk);
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="tempbuffer"></param>
		/// <param name="dataType"></param>
		private void WriteBuffer(byte[] tempbuffer,LVAcqDataType dataType)
		{
			// Every buffer registered for this data type gets the same bytes.
			ArrayList array = virtualBuffer.FindBuffers((int)dataType);
			if (array != null)
			{
				for (int i=0; i < array.Count; i ++)
				{
					((LVAcqDataBuffer)array[i]).Write (tempbuffer,0,tempbuffer.Length);
				}
			}
		}

		/// <summary>
		/// Compares two byte arrays element by element.
		/// </summary>
		/// <param name="first"></param>
		/// <param name="second"></param>
		/// <returns></returns>
		private bool IsEqual(byte[] first, byte[] second)
		{
			// Arrays of different length, and null on either side, count as different.
			if (first != null && second != null && first.GetLength(0) == second.GetLength(0))
			{
				for (int i = 0; i < first.GetLength(0); i++)
				{
					if (first[i] != second[i])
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
	}

}
