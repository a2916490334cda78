/*
 * Keeps a full set of thyristor settings for module 9063 and turns them into commands queued on an
 * LVAcqEmsDaiDataReceiver. Each setter except SetThyristorApplication stores one value and then
 * calls SetInitControl. SetInitControl encodes every field into bytes 0 to 28 of initCtrl and
 * queues a copy as a SET_THYRISTOR command, so every change resends the whole configuration.
 * OpenThyristors registers the controller with the receiver and queues an open request, and
 * CloseThyristors queues a close request. RefreshThyristor asks for data, whose raw bytes
 * ConvertData turns into floats; start, stop and reset are one-frame pulses rather than stored
 * states.
 */
using System;
using RaltaLia.GarmeTec.PrivoTia;
using System.Windows.Forms;
using RaltaLia.LVAcq;


namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// class to control the thyristor
	/// </summary>
	public class LVThyristorController : LVEmsInstrumentController
	{
		/// <summary>
		/// Drives nearly every branch in SetInitControl: it picks the base of byte 0 and decides
		/// whether bytes 5 to 10 carry motor-starter fields or firing angle, on time and period.
		/// </summary>
		private PrivoTia.LVEmsThyristor.FunctionType thyristorType;								//function type
		private PrivoTia.LVEmsThyristor.LoadConfiguration thyristorLoadConfig;
		private PrivoTia.LVEmsThyristor.CtrlModeSinglePhase ctrlModeSinglePhase;					//control mode with single phase
		private PrivoTia.LVEmsThyristor.CtrlModeThreePhase ctrlModeThreePhase;					//control mode with three phases
		/// <summary>
		/// The unit depends on which setter wrote it last: SetThyristorPeriodInCycles stores the
		/// count as given, SetThyristorPeriodInS stores rounded milliseconds. Either way it goes
		/// out in bytes 9 and 10 except in motor-starter mode.
		/// </summary>
		private int thyristorPeriod = 15;															//period
		/// <summary>
		/// OpenThyristors and CloseThyristors set this whatever AddCommand9063 returns, so it
		/// records the last request, not a confirmed state.
		/// </summary>
		private bool thyristorOpened = false;
		private int thyristorInverterLimit = 150;
		private bool thyristorPower = false;
		private float thyristorFiringAngle = 0;														//firing angle
		private int thyristorOnTime = 0;															//on time
		private float thyristorStartTime = 0;														//start time
		private float thyristorStopTime = 0;														//stop time
		private PrivoTia.LVEmsThyristor.RelayControlState thyristorRelayControl;					//relay control state
		private PrivoTia.LVEmsThyristor.QState thyristorCh1P;									//output 1 state
		private PrivoTia.LVEmsThyristor.QState thyristorCh1N;									//output 2 state
		private PrivoTia.LVEmsThyristor.QState thyristorCh2P;									//output 3 state
		private PrivoTia.LVEmsThyristor.QState thyristorCh2N;									//output 4 state
		private PrivoTia.LVEmsThyristor.QState thyristorCh3P;									//output 5 state
		private PrivoTia.LVEmsThyristor.QState thyristorCh3N;									//output 6 state
		private PrivoTia.LVEmsThyristor.ControlInputEnum thyristorControlInput;					//control input
		private PrivoTia.LVEmsThyristor.OnTimeControlEnum thyristorOnTimeControl;
		private PrivoTia.LVEmsThyristor.ArcCosineState thyristorArcCosine;						//arccosine control
		private PrivoTia.LVEmsThyristor.ZeroCrossingState thyristorZeroCrossing;
		private PrivoTia.LVEmsThyristor.CommandInputEnum thyristorCommandInput;					//command input
		private PrivoTia.LVEmsThyristor.StarterModeEnum thyristorStarterMode;
		/// <summary>
		/// Sent times 100 in bytes 5 and 6 for the motor-starter and forward/reverse types; the
		/// default 1.2 becomes 120.
		/// </summary>
		private float thyristorMotorFullLoadAmps = 1.2f;
		private PrivoTia.LVEmsThyristor.InitialTorqueEnum thyristorInitialTorque = PrivoTia.LVEmsThyristor.InitialTorqueEnum.E_11;
		private PrivoTia.LVEmsThyristor.CurrentLimitEnum thyristorCurrentLimit = PrivoTia.LVEmsThyristor.CurrentLimitEnum.E_120_IMOTOR;
		private int thyristorTStart = 2;
		private PrivoTia.LVEmsThyristor.KickStartTimeEnum thyristorKickStartTime;
		private PrivoTia.LVEmsThyristor.SoftStopEnum thyristorSoftStop;
		private PrivoTia.LVEmsThyristor.FeedbackEnum thyristorFeedback;
		private PrivoTia.LVEmsThyristor.OverloadState thyristorOverload = PrivoTia.LVEmsThyristor.OverloadState.ENABLED;
		private PrivoTia.LVEmsThyristor.ClassEnum thyristorOverloadClass = PrivoTia.LVEmsThyristor.ClassEnum.E_20;
		/// <summary>
		/// These three flags stay false except inside SetThyristorReset, SetThyristorStart or
		/// SetThyristorStop, which raise one, send a frame and lower it again.
		/// </summary>
		private bool thyristorReset = false;
		private bool thyristorStart = false;
		private bool thyristorStop = false;
		/// <summary>
		/// Read only when the command input is MANUAL, and only its magnitude is sent.
		/// </summary>
		private float thyristorCommand = 100;
		private int thyristorCutOffFreq = 20;
		private float thyristorKp = 1;
		private float thyristorKi = 1;
		/// <summary>
		/// Closed-loop start and stop times are divided by this value and the command is scaled by
		/// it, so zero here makes the closed-loop times a division by zero.
		/// </summary>
		private float thyristorFeedbackMax = 1;
		/// <summary>
		/// Only stored and returned; SetInitControl never reads it, so it never reaches the module.
		/// </summary>
		private PrivoTia.LVEmsThyristor.ApplicationType	thyristorAppType;
		/// <summary>
		/// constructor
		/// </summary>
		public LVThyristorController(LVAcqEmsDaiDataReceiver dr)
		{
			//set the instrument id
			instrument = PrivoTia.LVEmsGlobal.Instrument.THYRISTORS;
			// Every command this class builds goes through this receiver, and no method checks it
			// for null.
			dataReceiver = dr;
		}
		
		/// <summary>
		/// open the thyristors
		/// </summary>
		public	bool	OpenThyristors()
		{
			//take the controller only when we take the module
			dataReceiver.SetThyristorController(this);
			bool	result;
			thyristorOpened	=	true;
			// The open request is a one-byte command with length 0 for module 9063, added with
			// NOT_IN_POOL; the queueing result is what the caller receives.
			LVEmsCommand	openLC	=	new LVEmsCommand();
			openLC.name		=	PrivoTia.LVEmsGlobal.Commands.CTRL_READ;
			openLC.command	=	new byte[1];
			openLC.command[0]=	0x02;
			openLC.length	=	0x0000;
			openLC.module	=	PrivoTia.LVEmsGlobal.Module.MODULE_9063;	//the thyristor is a module 9063 or 8960
			result			=	dataReceiver.AddCommand9063(openLC, PrivoTia.LVEmsGlobal.PoolAdding.NOT_IN_POOL);
			return	result;

		}

		/// <summary>
		/// close the thyristors
		/// </summary>
		public	bool	CloseThyristors()
		{
			bool	result;
			// Mirrors OpenThyristors with CTRL_CLOSE and a different byte, but does not undo the
			// SetThyristorController registration.
			thyristorOpened	=	false;
			LVEmsCommand	closeLC	=	new LVEmsCommand();
			closeLC.name		=	PrivoTia.LVEmsGlobal.Commands.CTRL_CLOSE;
			closeLC.command		=	new byte[1];
			closeLC.command[0]	=	0x03;
			closeLC.length		=	0x0000;
			closeLC.module		=	PrivoTia.LVEmsGlobal.Module.MODULE_9063;
			result				=	dataReceiver.AddCommand9063(closeLC, PrivoTia.LVEmsGlobal.PoolAdding.NOT_IN_POOL);
			return	result;
		}
		/// <summary>
		/// set parameters for the thyristor
		/// </summary>
		public void SetThyristorType(PrivoTia.LVEmsThyristor.FunctionType type)
		{
			// The field is stored before the call because SetInitControl reads nothing but fields;
			// the frame it queues therefore already holds the new value.
			thyristorType = type;
			SetInitControl();
		}
		public void SetThyristorLoadConfig(PrivoTia.LVEmsThyristor.LoadConfiguration loadConfig)
		{
			thyristorLoadConfig = loadConfig;
			SetInitControl();
		}
		public void SetCtrlModeSinglePhase(PrivoTia.LVEmsThyristor.CtrlModeSinglePhase mode)
		{
			ctrlModeSinglePhase = mode;
			SetInitControl();
		}
		public void SetCtrlModeThreePhase(PrivoTia.LVEmsThyristor.CtrlModeThreePhase mode)
		{
			ctrlModeThreePhase = mode;
			SetInitControl();
		}
		public PrivoTia.LVEmsThyristor.FunctionType GetThyristorType()
		{
			return thyristorType;
		}
		public PrivoTia.LVEmsThyristor.CtrlModeSinglePhase GetThyristorModeSinglePhase()
		{
			return ctrlModeSinglePhase;
		}
		public void SetThyristorFiringAngle(float firingAngle)
		{
			thyristorFiringAngle = firingAngle;
			SetInitControl();
		}
		public void SetThyristorPeriodInCycles(int period)
		{
			thyristorPeriod = period;
			SetInitControl();
		}

		public bool ThyristorOpened
		{
			get
			{
				return thyristorOpened;
			}
		}

		/// <summary>
		/// The 0.5 rounds positive values to the nearest millisecond: 1.2 s gives 1200.5, which
		/// truncates to 1200.
		/// </summary>
		public void SetThyristorPeriodInS(float period)
		{
			//convert in ms
			thyristorPeriod = (int)((period*1000)+0.5f);
			SetInitControl();
		}
		public void SetThyristorOnTimeInCycles(int onTime)
		{
			thyristorOnTime = onTime;
			SetInitControl();
		}
		public void SetThyristorOnTimeInS(float onTime)
		{
			//onTime in s convert in ms
			thyristorOnTime = (int)(onTime*1000 + 0.5f);
			SetInitControl();
		}
		public void SetThyristorStartTime(float startTime)
		{
			thyristorStartTime = startTime;
			SetInitControl();
		}
		public void SetThyristorStopTime(float stopTime)
		{
			thyristorStopTime = stopTime;
			SetInitControl();
		}
		public void SetThyristorOutput1P(PrivoTia.LVEmsThyristor.QState ch1P)
		{
			thyristorCh1P = ch1P;
			SetInitControl();
		}
		public void SetThyristorOutput1N(PrivoTia.LVEmsThyristor.QState ch1N)
		{
			thyristorCh1N = ch1N;
			SetInitControl();
		}
		public void SetThyristorOutput2P(PrivoTia.LVEmsThyristor.QState ch2P)
		{
			thyristorCh2P = ch2P;
			SetInitControl();
		}
		public void SetThyristorOutput2N(PrivoTia.LVEmsThyristor.QState ch2N)
		{
			thyristorCh2N = ch2N;
			SetInitControl();
		}
		public void SetThyristorOutput3P(PrivoTia.LVEmsThyristor.QState ch3P)
		{
			thyristorCh3P = ch3P;
			SetInitControl();
		}
		public void SetThyristorOutput3N(PrivoTia.LVEmsThyristor.QState ch3N)
		{
			thyristorCh3N = ch3N;
			SetInitControl();
		}
		public void SetThyristorPower(bool power)
		{
			thyristorPower = power;
			SetInitControl();		
		}
		public void SetThyristorRelayControl(PrivoTia.LVEmsThyristor.RelayControlState state)
		{
			thyristorRelayControl = state;
			SetInitControl();
		}
		public bool GetThyristorPower()
		{
			return thyristorPower;
		}
		public void SetThyristorControlInput(PrivoTia.LVEmsThyristor.ControlInputEnum controlInput)
		{
			thyristorControlInput = controlInput;
			SetInitControl();
		}
		public void SetThyristorOnTimeControl(PrivoTia.LVEmsThyristor.OnTimeControlEnum onTimeCtrl)
		{
			thyristorOnTimeControl = onTimeCtrl;
			SetInitControl();
		}
		public PrivoTia.LVEmsThyristor.ControlInputEnum GetThyristorRefInput()
		{
			return thyristorControlInput;
		}
		public void SetThyristorArcCosine(PrivoTia.LVEmsThyristor.ArcCosineState arcCosine)
		{
			thyristorArcCosine = arcCosine;
			SetInitControl();
		}
		public void SetThyristorZeroCrossing(PrivoTia.LVEmsThyristor.ZeroCrossingState zeroCrossing)
		{
			thyristorZeroCrossing = zeroCrossing;
			SetInitControl();
		}
		public PrivoTia.LVEmsThyristor.CommandInputEnum GetThyristorCommandInput()
		{
			return thyristorCommandInput;
		}
		public void SetThyristorCommandInput(PrivoTia.LVEmsThyristor.CommandInputEnum commandInput)
		{
			thyristorCommandInput = commandInput;
			SetInitControl();
		}
		public void SetThyristorInverterLimit(int inverterLimit)
		{
			thyristorInverterLimit = inverterLimit;
			SetInitControl();
		}
		public void SetThyristorStarterMode(PrivoTia.LVEmsThyristor.StarterModeEnum value)
		{
			thyristorStarterMode = value;
			SetInitControl();
		}
		public void SetThyristorMotorFullLoadAmps(float value)
		{
			thyristorMotorFullLoadAmps = value;
			SetInitControl();
		}
		public void SetThyristorInitialTorque(PrivoTia.LVEmsThyristor.InitialTorqueEnum value)
		{
			thyristorInitialTorque = value;
			SetInitControl();
		}
		public void SetThyristorCurrentLimit(PrivoTia.LVEmsThyristor.CurrentLimitEnum value)
		{
			thyristorCurrentLimit = value;
			SetInitControl();		
		}
		public void SetThyristorTSTart(int value)
		{
			thyristorTStart = value;
			SetInitControl();		
		}
		public void SetThyristorKickStartTime(PrivoTia.LVEmsThyristor.KickStartTimeEnum value)
		{
			thyristorKickStartTime = value;
			SetInitControl();
		}
		public void SetThyristorSoftStop(PrivoTia.LVEmsThyristor.SoftStopEnum value)
		{
			thyristorSoftStop = value;
			SetInitControl();
		}
		public void SetThyristorOverload(PrivoTia.LVEmsThyristor.OverloadState value)
		{
			thyristorOverload		=	value;
			SetInitControl();
		}
		public void SetThyristorOverloadClass(PrivoTia.LVEmsThyristor.ClassEnum value)
		{
			thyristorOverloadClass	=	value;
			SetInitControl();
		}
		/// <summary>
		/// The flag is true only while SetInitControl builds this frame, so exactly one frame
		/// carries the reset bit. It is encoded only for the motor-starter and forward/reverse
		/// types.
		/// </summary>
		public void SetThyristorReset()
		{
			thyristorReset	=	true;
			SetInitControl();
			thyristorReset	=	false;
		}
		/// <summary>
		/// Same one-frame pulse as SetThyristorReset, carried as 0x10 in byte 4.
		/// </summary>
		public void SetThyristorStart()
		{
			thyristorStart	=	true;
			SetInitControl();
			thyristorStart	=	false;
		}
		/// <summary>
		/// Same one-frame pulse, carried as 0x20 in byte 4.
		/// </summary>
		public void SetThyristorStop()
		{
			thyristorStop	=	true;
			SetInitControl();
			thyristorStop	=	false;
		}
		public void SetThyristorCommand(float command)
		{
			thyristorCommand = command;
			SetInitControl();
		}
		public void SetThyristorFC(int cutOffFreq)
		{
			thyristorCutOffFreq	=	cutOffFreq;
			SetInitControl();
		}
		public void SetThyristorKp(float kp)
		{
			thyristorKp	=	kp;
			SetInitControl();
		}
		public void SetThyristorKi(float ki)
		{
			thyristorKi	=	ki;
			SetInitControl();
		}
		public void SetThyristorFeedback(PrivoTia.LVEmsThyristor.FeedbackEnum feedback)
		{
			thyristorFeedback			=	feedback;
			SetInitControl();
		}
		public PrivoTia.LVEmsThyristor.FeedbackEnum GetThyristorFeedback()
		{
			return	thyristorFeedback;
		}
		public void SetThyristorFeedbackMax(float feedbackMax)
		{
			thyristorFeedbackMax		=	feedbackMax;
			SetInitControl();
		}
		public void SetThyristorApplication(PrivoTia.LVEmsThyristor.ApplicationType appType)
		{
			// Unlike the other setters this does not call SetInitControl, so nothing is sent.
			thyristorAppType			=	appType;
		}
		public PrivoTia.LVEmsThyristor.ApplicationType GetThyristorApplication()
		{
			return	thyristorAppType;
		}
		/// <summary>
		/// get the datas from the module
		/// </summary>
		public void	RefreshThyristor()
		{
			// The result of AskThyristorData is dropped, so the caller cannot tell whether the
			// request was queued.
			AskThyristorData();
		}
		/// <summary>
		/// ask thyristor data
		/// </summary>
		private	bool	AskThyristorData()
		{
			bool	result;
			LVEmsCommand	askThyristorLC	=	new LVEmsCommand();
			askThyristorLC.name		=	PrivoTia.LVEmsGlobal.Commands.CTRL_THYRISTOR;
			// The request has an empty payload and a length of 13. Unlike the open, close and set
			// commands, it is added with IN_POOL.
			askThyristorLC.command	=	new byte[0];
			askThyristorLC.length	=	13;
			askThyristorLC.module	=	PrivoTia.LVEmsGlobal.Module.MODULE_9063;
			result					=	dataReceiver.AddCommand9063(askThyristorLC, PrivoTia.LVEmsGlobal.PoolAdding.IN_POOL);
			return	result;
		}
		
		/// <summary>
		/// convert thyristor data
		/// </summary>
		public void ConvertData(byte[] data,float[] realData)
		{
			// Bytes 0-1, 3-4 and 5-6 are read as big-endian 16-bit values: 0x01 then 0x2C gives
			// 300. data needs at least 7 bytes and realData at least 6.
			realData[0] = (data[0]*0x100) + data[1];
			// Each flag keeps its bit weight, so realData[1], [2] and [3] are 0 or 1, 0 or 2, and
			// 0 or 4.
			realData[1] = data[2] & 0x1;
			realData[2] = data[2] & 0x2;
			realData[3] = data[2] & 0x4;
			
			realData[4] = (data[3]*0x100) + data[4];
			realData[5] = (data[5]*0x100) + data[6];		
		}
		/// <summary>
		/// set the initial control data, according to thyristor variables
		/// </summary>
		public	bool	SetInitControl()
		{
			float	testF;
			// At the default cut-off of 20, omega is about 0.012566 and alpha about 159.15, and
			// the coefficient later written to bytes 25 and 26 is about -9875.
			float	omega	=	2*(float)Math.PI*thyristorCutOffFreq/10000;
			float	alpha	=	1/(float)Math.Tan(0.5*omega);
			bool	result;
			//#9 ctrlmode
			initCtrl[0]		=	(byte)((int)thyristorType+0x40);
			if(thyristorType == PrivoTia.LVEmsThyristor.FunctionType.SINGLEPHASE)
			{
				if(ctrlModeSinglePhase == PrivoTia.LVEmsThyristor.CtrlModeSinglePhase.CT_MODE1)
					initCtrl[0]	+=	0x01;
				if(ctrlModeSinglePhase == PrivoTia.LVEmsThyristor.CtrlModeSinglePhase.CT_MODE2)
					initCtrl[0]	+=	0x02;
			}
			else if(thyristorType == PrivoTia.LVEmsThyristor.FunctionType.THREEPHASE)
			{
				// Three-phase adds the load configuration plus 2. WYE_DELTA adds 1 more for
				// CT_MODE1, while Y always adds 1 and then 1 more for CT_MODE1.
				initCtrl[0]	+=	(byte)((int)thyristorLoadConfig+0x02);
				if(thyristorLoadConfig == PrivoTia.LVEmsThyristor.LoadConfiguration.WYE_DELTA)
				{
					if(ctrlModeThreePhase == PrivoTia.LVEmsThyristor.CtrlModeThreePhase.CT_MODE1)
						initCtrl[0]	+=	0x01;
				}
				else if(thyristorLoadConfig == PrivoTia.LVEmsThyristor.LoadConfiguration.Y)
				{
					initCtrl[0]	++;
					if(ctrlModeThreePhase == PrivoTia.LVEmsThyristor.CtrlModeThreePhase.CT_MODE1)
						initCtrl[0]	+=	0x01;
				}
			}
			else if(thyristorType==PrivoTia.LVEmsThyristor.FunctionType.FORWARDREVERSE)
			{
				initCtrl[0]	=	0x50;
			}
			else if(thyristorType==PrivoTia.LVEmsThyristor.FunctionType.MOTORSTARTER)
			{
				if(thyristorStarterMode==PrivoTia.LVEmsThyristor.StarterModeEnum.KICKSTART)
					initCtrl[0]	=	0x51;
				else
					initCtrl[0]	=	0x52;
			}
			//ch1 status
			if(thyristorType==PrivoTia.LVEmsThyristor.FunctionType.STATICSWITCH)
			{
				// In static-switch mode a state of 2 (ON or THYRISTORS) becomes 0 under
				// THYRISTOR_CONTROL and 1 otherwise, so only 0 or 1 reaches byte 1. Example: ch1P
				// ON and ch1N PWM without THYRISTOR_CONTROL gives (1<<2)+1 = 5.
				byte	byteQState;
				byte	byteQState2;
				byteQState = GetQState(thyristorCh1P);
				if(thyristorRelayControl == PrivoTia.LVEmsThyristor.RelayControlState.THYRISTOR_CONTROL)
				{
					if(byteQState==2)
					{
						byteQState	=	0;
					}
				}
				else
				{
					if(byteQState==2)
					{
						byteQState	=	1;
					}
				}
				byteQState2	=	GetQState(thyristorCh1N);
				if(thyristorRelayControl == PrivoTia.LVEmsThyristor.RelayControlState.THYRISTOR_CONTROL)
				{
					if(byteQState2==2)
					{
						byteQState2	=	0;
					}
				}
				else
				{
					if(byteQState2==2)
					{
						byteQState2	=	1;
					}
				}
				initCtrl[1]		=	(byte)(byteQState<<2);
				initCtrl[1]		+=	byteQState2;
			}
			else
			{
				// Other types send the raw 2-bit states, ch1P in bits 2-3 and ch1N in bits 0-1.
				initCtrl[1]		=	(byte)(GetQState(thyristorCh1P)<<2);
				initCtrl[1]		+=	GetQState(thyristorCh1N);
			}
			//ch2 ch3 status
			initCtrl[2]		=	(byte)(GetQState(thyristorCh2P)<<6);
			initCtrl[2]		+=	(byte)(GetQState(thyristorCh2N)<<4);
			initCtrl[2]		+=	(byte)(GetQState(thyristorCh3P)<<2);
			initCtrl[2]		+=	GetQState(thyristorCh3N);
			
			//working on the mode
			initCtrl[3]		=	(byte)(((int)dataReceiver.ACNetwork+1)*0x20);
			if(thyristorType==PrivoTia.LVEmsThyristor.FunctionType.CLOSEDLOOP)
			{
				if(thyristorCommandInput==PrivoTia.LVEmsThyristor.CommandInputEnum.AUTO)
					initCtrl[3]	+=	0x02;
				else if(thyristorCommandInput==PrivoTia.LVEmsThyristor.CommandInputEnum.INTERNAL)
					initCtrl[3]	+=	0x04;
			}
			else if((thyristorType==PrivoTia.LVEmsThyristor.FunctionType.SINGLEPHASE && ctrlModeSinglePhase!=PrivoTia.LVEmsThyristor.CtrlModeSinglePhase.CT_MODE0)
				|| (thyristorType==PrivoTia.LVEmsThyristor.FunctionType.THREEPHASE && ctrlModeThreePhase!=PrivoTia.LVEmsThyristor.CtrlModeThreePhase.CT_MODE0))
			{
				// Single- or three-phase modes other than CT_MODE0 take the source from the
				// on-time control, not from the control input.
				if(thyristorOnTimeControl==PrivoTia.LVEmsThyristor.OnTimeControlEnum.ON_TIME)
					initCtrl[3]	+=	0x02;
			}
			else
			{
				if(thyristorControlInput==PrivoTia.LVEmsThyristor.ControlInputEnum.INTERNAL)
					initCtrl[3]	+=	0x02;
				else if(thyristorControlInput==PrivoTia.LVEmsThyristor.ControlInputEnum.ANALOG)
					initCtrl[3]	+=	0x04;
			}
			//power on channels
			initCtrl[3]	|=	(byte)(thyristorPower?0x01:0x00);

			//ctrl_flag: arccos (zerocross), 0:off 1:on
			initCtrl[4]		=	0x00;
			// Bit 0 is arccosine and bit 1 zero crossing. The upper bits hold either the start,
			// stop, reset and overload bits or the feedback value times 0x20.
			if(thyristorArcCosine==PrivoTia.LVEmsThyristor.ArcCosineState.ENABLED)
				initCtrl[4]++;
			if(thyristorZeroCrossing==PrivoTia.LVEmsThyristor.ZeroCrossingState.ENABLED)
				initCtrl[4]	+=	0x02;
			if(thyristorType==PrivoTia.LVEmsThyristor.FunctionType.MOTORSTARTER
				|| thyristorType==PrivoTia.LVEmsThyristor.FunctionType.FORWARDREVERSE)
			{
				//others
				if(thyristorStart)
					initCtrl[4]	+=	0x10;
				if(thyristorStop)
					initCtrl[4]	+=	0x20;
				if(thyristorReset)
					initCtrl[4]	+=	0x40;
				if(thyristorOverload	==	PrivoTia.LVEmsThyristor.OverloadState.ENABLED)
					initCtrl[4]	+=	0x80;
			}
			else
			{
				initCtrl[4]	|=	(byte)((int)thyristorFeedback*0x20);
			}

			//command input
			if(thyristorType==PrivoTia.LVEmsThyristor.FunctionType.MOTORSTARTER
				|| thyristorType==PrivoTia.LVEmsThyristor.FunctionType.FORWARDREVERSE)
				testF	=	thyristorMotorFullLoadAmps*100;
			else
				testF	=	thyristorFiringAngle*4095/180;
			// Bytes 5-6 carry full-load amps times 100 for the two motor types, otherwise the
			// firing angle scaled so 180 maps to 4095; 90 gives 2047.5.
			Utils.ConvertFloatInTwoBytes(testF, ref initCtrl[5], ref initCtrl[6]);

			//on time
			if(thyristorType==PrivoTia.LVEmsThyristor.FunctionType.MOTORSTARTER
				|| thyristorType==PrivoTia.LVEmsThyristor.FunctionType.FORWARDREVERSE)
				testF	=	(int)thyristorOverloadClass;
			else
				testF	=	thyristorOnTime;
			// For the two motor types bytes 7-8 carry the overload class enum value instead of the
			// on time.
			Utils.ConvertFloatInTwoBytes(testF, ref initCtrl[7], ref initCtrl[8]);

			if(thyristorType==PrivoTia.LVEmsThyristor.FunctionType.MOTORSTARTER)
			{
				// Motor starter packs soft stop times 0x40 and kick-start time times 0x10, with
				// the torque or current-limit enum in the low bits. Byte 10 is TStart cut to one
				// byte.
				initCtrl[9]	=	(byte)((int)thyristorSoftStop*0x40);
				initCtrl[9]	|=	(byte)((int)thyristorKickStartTime*0x10);
				if(thyristorStarterMode==PrivoTia.LVEmsThyristor.StarterModeEnum.KICKSTART)
					initCtrl[9]	|=	(byte)((int)thyristorInitialTorque);
				else
					initCtrl[9]	|=	(byte)((int)thyristorCurrentLimit);
				initCtrl[10]	=	(byte)thyristorTStart;
			}
			else
			{
				// Every type other than motor starter sends the period in bytes 9-10.
				testF	=	(float)thyristorPeriod;
				Utils.ConvertFloatInTwoBytes(testF, ref initCtrl[9], ref initCtrl[10]);
			}
			//starting time
			if(thyristorType==PrivoTia.LVEmsThyristor.FunctionType.CLOSEDLOOP)
				testF	=	(thyristorStartTime/thyristorFeedbackMax)*10000;
			else
				testF	=	thyristorStartTime*10000;
			// The start time in seconds times 10000 goes out as a big-endian 32-bit unsigned
			// value: 2.5 s gives 25000, sent as bytes 00 00 61 A8. In closed loop the time is
			// first divided by feedbackMax.
			initCtrl[11]	=	(byte)((uint)testF>>24);
			initCtrl[12]	=	(byte)((uint)testF>>16);
			initCtrl[13]	=	(byte)((uint)testF>>8);
			initCtrl[14]	=	(byte)((uint)testF&0xFF);
			//stopping time
			if(thyristorType==PrivoTia.LVEmsThyristor.FunctionType.CLOSEDLOOP)
				testF	=	(thyristorStopTime/thyristorFeedbackMax)*10000;
			else
				testF	=	thyristorStopTime*10000;
			// The stop time uses the same scaling and byte order as the start time, in bytes 15 to
			// 18.
			initCtrl[15]	=	(byte)((uint)testF>>24);
			initCtrl[16]	=	(byte)((uint)testF>>16);
			initCtrl[17]	=	(byte)((uint)testF>>8);
			initCtrl[18]	=	(byte)((uint)testF&0xFF);
			//command
			if(thyristorCommandInput!=PrivoTia.LVEmsThyristor.CommandInputEnum.MANUAL)
				testF	=	thyristorFeedbackMax*4095;
			else
				testF	=	Math.Abs(thyristorCommand)*thyristorFeedbackMax*40.95f;
			// Inputs other than MANUAL send feedbackMax times 4095. MANUAL sends |command| times
			// feedbackMax times 40.95, so a command of 100 with feedbackMax 1 also gives 4095.
			Utils.ConvertFloatInTwoBytes(testF, ref initCtrl[19], ref initCtrl[20]);
			//Kp
			testF	=	thyristorKp*512;	//(128/0.25=512)
			// The default Kp of 1 is sent as 512.
			Utils.ConvertFloatInTwoBytes(testF, ref initCtrl[21], ref initCtrl[22]);
			//Ki
			testF	=	thyristorKi/200*32767;
			// Ki is divided by 200 and scaled to 32767, so the default 1 gives about 163.8.
			Utils.ConvertFloatInTwoBytes(testF, ref initCtrl[23], ref initCtrl[24]);
			//cutoff freq
			testF	=	(1-alpha)/(1+alpha)*10000;
			Utils.ConvertFloatInTwoBytes(testF, ref initCtrl[25], ref initCtrl[26]);
			//inverter limit
			testF	=	thyristorInverterLimit*4095/180;
			// This is integer arithmetic before the float conversion: the default 150 gives 614250
			// / 180 = 3412, with the half dropped.
			Utils.ConvertFloatInTwoBytes(testF, ref initCtrl[27], ref initCtrl[28]);

			//copy back the initControl
			LVEmsCommand	initLC;
			initLC					=	new LVEmsCommand();
			initLC.name				=	PrivoTia.LVEmsGlobal.Commands.SET_THYRISTOR;
			initLC.command			=	(byte[])initCtrl.Clone();
			initLC.length			=	0x0000;
			initLC.module			=	PrivoTia.LVEmsGlobal.Module.MODULE_9063;
			// The command holds a copy of this controller's initCtrl array, so a later setter
			// cannot rewrite it before it is sent.
			result					=	dataReceiver.AddCommand9063(initLC, PrivoTia.LVEmsGlobal.PoolAdding.NOT_IN_POOL);
			return	result;
		}
		/// <summary>
		/// convert the qState value
		/// </summary>
		private byte GetQState(PrivoTia.LVEmsThyristor.QState qState)
		{
			// ON and THYRISTORS both map to 2, and any unlisted state falls back to 0 like OFF, so
			// 3 never appears in a 2-bit field.
			switch(qState)
			{
				case PrivoTia.LVEmsThyristor.QState.OFF:
					return	0x00;
				case PrivoTia.LVEmsThyristor.QState.PWM:
					return	0x01;
				case PrivoTia.LVEmsThyristor.QState.ON:
					return	0x02;
				case PrivoTia.LVEmsThyristor.QState.THYRISTORS:
					return	0x02;
				default:
					return	0x00;
			}
		}
	}
}
