/*
 * Checks whether the scope channel selections, and for the DFIG the metering input flags, clash
 * with how the currently selected drive or converter is set up. Each check queries the relevant
 * controller field (dfig, chopper, pmsm, thyristor, svc or generator) for its function type and
 * mode, then scans the scope channel list for inputs that setup claims. Every method starts from
 * ErrorType.OK and overwrites the result on each match without stopping, so when several clashes
 * exist the one tested last in code order is returned. The methods keep no state between calls and
 * re-read the controller settings each time, so they can be called in any order.
 */
using System;
using System.Runtime.Remoting;
using RaltaLia;
using RaltaLia.Acq;
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
	#region "LVEmsDaiController"

	public partial class LVEmsDaiController : MarshalByRefObject, IEmsDaiController, IController, IBufferController
	{
        #region "Emscontrollers Input validation"

        /// <summary>
        /// Returns DfigSpeedFeedback, DfigTorqueFeedback, DfigTorqueRef, DfigIa, DfigVf or DfigIf
        /// when an input the DFIG setup uses is also enabled on the metering controller, otherwise
        /// OK. Only three DFIG function types are checked, and the wound rotor setup is checked
        /// only in synchronous speed control.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateMeteringInputForDfig()
        {
            // Stays OK unless one of the enabled flags below matches; every match assigns over the
            // previous value.
            LVEmsGlobal.ErrorType validateMeteringInputForDfig = LVEmsGlobal.ErrorType.OK;
            bool[] InputEnabled = new bool[16];
            // The flags are indexed by casting LVEmsMetering.InputEnum values to int, so the array
            // the metering controller returns must have an entry at each of those indices or the
            // lookup throws IndexOutOfRangeException.
            InputEnabled = meteringController.GetInputEnabled();
            // check whether inputs send wrong value to motor controller
            switch (dfigController.GetDfigType())
            {
                case LVEmsDfig.FunctionType.WoundRotorInductionMachineHardwareSetup:
                    // Only Synchronous speed control is checked for this setup; any other speed
                    // control mode leaves the result OK even when speed feedback is enabled.
                    switch (dfigController.GetDfigSpeedControl())
                    {
                        case LVEmsDfig.SpeedControlEnum.Synchronous:
                            // Only SpeedFeedback is tested here, unlike the two setups below,
                            // which test six inputs.
                            if (InputEnabled[(int)LVEmsMetering.InputEnum.SpeedFeedback])
                            {
                                validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigSpeedFeedback;
                            }
                            break;
                        default:
                            break;
                    }
                    break;
                // The six tests run in sequence with no early exit, so the last enabled input
                // wins. For example, with SpeedFeedback and Ia both enabled the result is DfigIa,
                // and an enabled If always yields DfigIf.
                case LVEmsDfig.FunctionType.FourQuadrantDCMotorDriveHardwareSetup:
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.SpeedFeedback])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigSpeedFeedback;
                    }
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.TorqueFeedback])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigTorqueFeedback;
                    }
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.TorqueRef])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigTorqueRef;
                    }
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.Ia])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigIa;
                    }
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.Vf1])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigVf;
                    }
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.If])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigIf;
                    }
                    break;
                // Applies the same six tests in the same order as the four quadrant DC setup, so
                // the same precedence holds.
                case LVEmsDfig.FunctionType.OpenLoopWoundRotorInductionMachineDistracted:
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.SpeedFeedback])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigSpeedFeedback;
                    }
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.TorqueFeedback])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigTorqueFeedback;
                    }
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.TorqueRef])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigTorqueRef;
                    }
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.Ia])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigIa;
                    }
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.Vf1])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigVf;
                    }
                    if (InputEnabled[(int)LVEmsMetering.InputEnum.If])
                    {
                        validateMeteringInputForDfig = LVEmsGlobal.ErrorType.DfigIf;
                    }
                    break;
                // Any other DFIG function type is not validated and returns OK.
                default:
                    break;
            }
            return validateMeteringInputForDfig;
        }

        /// <summary>
        /// Returns a chopper specific error when a scope channel shows an input that the current
        /// chopper configuration uses as a reference, feedback or external control signal. Which
        /// inputs clash depends on the chopper type and on its reference input, feedback, frequency
        /// control and voltage control settings. A chopper type with no case below falls out of the
        /// switch, which has no default, and returns OK.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateScopeInputForChopper()
        {
            LVEmsGlobal.ErrorType validateChopperInput = LVEmsGlobal.ErrorType.OK;
            int[] ChInput = new int[LVEmsGlobal.MAXNUMOFCHANNELS];
            // Each element is a LVEmsScope.InputEnum value cast to int. Every loop below indexes
            // this array from 0 up to MAXNUMOFCHANNELS - 1, so the returned array must hold at
            // least that many entries.
            ChInput = scopeController.GetScopeChInput();
            LVEmsChopper.FunctionType type = chopperController.GetChopperType();
			switch(type)
			{
                case LVEmsChopper.FunctionType.ChopperHardwareSetup1:
				    case LVEmsChopper.FunctionType.ChopperHardwareSetup2:
				    case LVEmsChopper.FunctionType.ChopperHardwareSetup3:
				    case LVEmsChopper.FunctionType.ChopperHardwareSetup4:
				    case LVEmsChopper.FunctionType.ChopperHardwareSetup5:
				    case LVEmsChopper.FunctionType.FourQuadrantHardwareSetup:
				    case LVEmsChopper.FunctionType.FourQuadrantOpenLoopHardwareSetup:
                        // With the reference taken from either AI1 or AI2, any channel showing AI1
                        // gives Shoot_Through; an AI2 reference still tests only for AI1 on the
                        // scope.
                        if (chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI1
                            || chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI2)
                        {
                            // The loop does not break on a match; repeated matches assign the same
                            // value again, so the outcome is the same.
                            for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                            {
                                if (ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
                                {
                                    validateChopperInput = LVEmsGlobal.ErrorType.Shoot_Through;
                                }
                            }
                        }					    
                        break;
				    case LVEmsChopper.FunctionType.SimpleStepUpChopperHardwareSetup:
				    // These two setups test the reference input first and the feedback second.
				    // Because the feedback test runs later it can replace Reference. For example,
				    // with the reference on AI1, channel 0 on AI1, channel 1 on Vo1 and Voltage
				    // feedback, the result is Voltage_Feedback.
				    case LVEmsChopper.FunctionType.SimpleStepDownChopperHardwareSetup:
						//Detect output voltage
						if(chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI1
							|| chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI2)
						{
							for(int i=0;i<LVEmsGlobal.MAXNUMOFCHANNELS;i++)
							{
								if(ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
								{
									validateChopperInput = LVEmsGlobal.ErrorType.Reference;
								}
							}
						}
						//Detect voltage feedback
						LVEmsChopper.FeedbackEnum feedback = chopperController.GetChopperFeedback();
						// This inner switch has no default, so any other feedback value leaves
						// whatever the reference test produced.
						switch(feedback)
						{
							case LVEmsChopper.FeedbackEnum.Voltage:
								for(int i=0;i<LVEmsGlobal.MAXNUMOFCHANNELS;i++)
								{
									// Ii is flagged for Voltage, Current and DutyCycle feedback
									// alike, alongside the output quantity of each mode.
									if(ChInput[i] == (int)LVEmsScope.InputEnum.Vo1
										|| ChInput[i] == (int)LVEmsScope.InputEnum.Ii)
									{
										validateChopperInput = LVEmsGlobal.ErrorType.Voltage_Feedback;
									}
								}
								break;
							case LVEmsChopper.FeedbackEnum.Current:
								for(int i=0;i<LVEmsGlobal.MAXNUMOFCHANNELS;i++)
								{
									if(ChInput[i] == (int)LVEmsScope.InputEnum.Io1
										|| ChInput[i] == (int)LVEmsScope.InputEnum.Ii)
									{
										validateChopperInput = LVEmsGlobal.ErrorType.Current_Feedback;
									}
								}
								break;
							// User feedback clashes only with a channel on AI2.
							case LVEmsChopper.FeedbackEnum.User:
								for(int i=0;i<LVEmsGlobal.MAXNUMOFCHANNELS;i++)
								{
									if(ChInput[i] == (int)LVEmsScope.InputEnum.AI2)
									{
										validateChopperInput = LVEmsGlobal.ErrorType.User_FeedbackError;
									}
								}
								break;
							// DutyCycle feedback flags the widest set here: any of Vo1, Io1 or Ii.
							case LVEmsChopper.FeedbackEnum.DutyCycle:
								for(int i=0;i<LVEmsGlobal.MAXNUMOFCHANNELS;i++)
								{
									if(ChInput[i] == (int)LVEmsScope.InputEnum.Vo1
										|| ChInput[i] == (int)LVEmsScope.InputEnum.Io1
										|| ChInput[i] == (int)LVEmsScope.InputEnum.Ii)
									{
										validateChopperInput = LVEmsGlobal.ErrorType.DutyCycle_Feedback;
									}
								}
								break;
						}
						break;
				    // Buck and boost converters are checked only when the switching frequency
				    // comes from an external input; with any other frequency control they return
				    // OK.
				    case LVEmsChopper.FunctionType.BuckConverter:
				    case LVEmsChopper.FunctionType.BoostConverter:
					    if(chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.External)
					    {
						    for(int i=0;i<LVEmsGlobal.MAXNUMOFCHANNELS;i++)
						    {
							    if(ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
							    {
                                    validateChopperInput = LVEmsGlobal.ErrorType.Switching_Frequency;
							    }
						    }
					    }
					    break;
				    // Two independent tests run in sequence: external frequency control flags AI1,
				    // and external voltage control flags AI2. When both match, DutyCycle_Ref
				    // replaces Switching_Frequency because it is assigned later.
				    case LVEmsChopper.FunctionType.BuckBoostConverter:
				    case LVEmsChopper.FunctionType.CukConverter:
					    if(chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.External)
					    {
						    for(int i=0;i<LVEmsGlobal.MAXNUMOFCHANNELS;i++)
						    {
							    if(ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
							    {
                                    validateChopperInput = LVEmsGlobal.ErrorType.Switching_Frequency;
							    }
						    }
					    }
					    if(chopperController.GetChopperVoltageControl() == LVEmsChopper.VoltageControlEnum.External)
					    {
						    for(int i=0;i<LVEmsGlobal.MAXNUMOFCHANNELS;i++)
						    {
							    if(ChInput[i] == (int)LVEmsScope.InputEnum.AI2)
							    {
                                    validateChopperInput = LVEmsGlobal.ErrorType.DutyCycle_Ref;
							    }
						    }
					    }
					    break;
				    // Treated the same as the buck and boost converters: only external frequency
				    // control with a channel on AI1 yields an error.
				    case LVEmsChopper.FunctionType.FollowUpChopper:
					    if(chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.External)
					    {
						    for(int i=0;i<LVEmsGlobal.MAXNUMOFCHANNELS;i++)
						    {
							    if(ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
							    {
                                    validateChopperInput = LVEmsGlobal.ErrorType.Switching_Frequency;
							    }
						    }
					    }
					    break;
				    // The Vo1 or Ii test runs regardless of any setting. A channel on AI1 with the
				    // reference input set to AI1 then replaces Output_Feedback with
				    // Switching_Frequency. Unlike the other cases, an AI2 reference is not tested
				    // here.
				    case LVEmsChopper.FunctionType.ForwardConverter:
					    for(int i=0;i<LVEmsGlobal.MAXNUMOFCHANNELS;i++)
					    {
						    if(ChInput[i] == (int)LVEmsScope.InputEnum.Vo1
							    || ChInput[i] == (int)LVEmsScope.InputEnum.Ii)
						    {
                                validateChopperInput = LVEmsGlobal.ErrorType.Output_Feedback;
						    }
					    }
					    if(chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI1)
					    {
						    for(int i=0;i<LVEmsGlobal.MAXNUMOFCHANNELS;i++)
						    {
							    if(ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
							    {
                                    validateChopperInput = LVEmsGlobal.ErrorType.Switching_Frequency;
							    }
						    }
					    }
					    break;
			}
            // Returns the last clash assigned, or OK when no case or test matched.
            return validateChopperInput;
        }

        /// <summary>
        /// Returns a PMSM specific error when a scope channel clashes with the selected PMSM
        /// function type and its settings, or when the scope uses the external trigger in setups
        /// that cannot. Function types without a case below return OK.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateScopeInputForPmsm()
        {
            LVEmsGlobal.ErrorType validatePmsmInput = LVEmsGlobal.ErrorType.OK;
            int[] ChInput = new int[LVEmsGlobal.MAXNUMOFCHANNELS];
            int TriggerSource;
            // Both the trigger source and the channel list are read once and then reused by every
            // test below.
            TriggerSource = scopeController.GetTrigSourceExt();
            ChInput = scopeController.GetScopeChInput();
            LVEmsPmsm.FunctionType eClsPmsmFunction;

            eClsPmsmFunction = pmsmController.GetPmsmType();

            switch (eClsPmsmFunction)
            {
                case LVEmsPmsm.FunctionType.ThreePhasePermanentMagnetSynchronousMachineHardwareSetup:
                    // The three phase setup is checked only when the chopper frequency is
                    // controlled externally, and then only for AI1.
                    if (pmsmController.GetPmsmFrequencyControl() == LVEmsPmsm.FrequencyControlEnum.External)
                    {
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
                            {
                                validatePmsmInput = LVEmsGlobal.ErrorType.Chopper_Frequency;
                            }
                        }
                    }
                    break;
                case LVEmsPmsm.FunctionType.SVPWMInverterHardwareSetup:
                    // The three tests always run, in the order AI1, AI2, AI3, so the highest
                    // numbered clashing input decides the result. For example, channels on AI1 and
                    // AI3 give ModulationIndex.
                    for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                    {
                        if (ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
                        {
                            validatePmsmInput = LVEmsGlobal.ErrorType.Chopper_Frequency;
                        }
                    }
                    for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                    {
                        if (ChInput[i] == (int)LVEmsScope.InputEnum.AI2)
                        {
                            validatePmsmInput = LVEmsGlobal.ErrorType.SwitchVoltage;
                        }
                    }
                    for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                    {
                        if (ChInput[i] == (int)LVEmsScope.InputEnum.AI3)
                        {
                            validatePmsmInput = LVEmsGlobal.ErrorType.ModulationIndex;
                        }
                    }
                    break;
                case LVEmsPmsm.FunctionType.SpeedControlHardwareSetup:
                    // Any control mode other than ESC takes the else branch below.
                    if (pmsmController.GetPmsmControlMode() == LVEmsPmsm.ControlModeEnum.ESC)//ESC
                    {
                        if (pmsmController.GetPmsmFrequencyControl() == LVEmsPmsm.FrequencyControlEnum.External)
                        {
                            for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                            {
                                if (ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
                                {
                                    validatePmsmInput = LVEmsGlobal.ErrorType.Chopper_Frequency;
                                }
                            }
                        }
                        //External trigger source isn't supported on ESC
                        if (TriggerSource == LVEmsPmsm.TriggerEXTIndex)
                        {
                            // This test follows the channel test, so an external trigger replaces
                            // Chopper_Frequency.
                            validatePmsmInput = LVEmsGlobal.ErrorType.TriggerSource;
                        }
                    }
                    else//SVC
                    {
                        // The same AI1, AI2, AI3 sequence as the SVPWM setup, followed by DC
                        // quantity, trigger and output power tests that can each replace the
                        // earlier result.
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
                            {
                                validatePmsmInput = LVEmsGlobal.ErrorType.Chopper_Frequency;
                            }
                        }
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.AI2)
                            {
                                validatePmsmInput = LVEmsGlobal.ErrorType.SwitchVoltage;
                            }
                        }
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.AI3)
                            {
                                validatePmsmInput = LVEmsGlobal.ErrorType.ModulationIndex;
                            }
                        }
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            // Ii is tested both here and in the DC_Current loop that follows, so a
                            // channel on Ii ends as DC_Current unless a later test matches.
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.Vdc
                                || ChInput[i] == (int)LVEmsScope.InputEnum.Ii)
                            {
                                validatePmsmInput = LVEmsGlobal.ErrorType.DC_Voltage;
                            }
                        }
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.Idc
                                || ChInput[i] == (int)LVEmsScope.InputEnum.Ii)
                            {
                                validatePmsmInput = LVEmsGlobal.ErrorType.DC_Current;
                            }
                        }
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.Qo
                                || ChInput[i] == (int)LVEmsScope.InputEnum.So1)
                            {
                                validatePmsmInput = LVEmsGlobal.ErrorType.DC_Power;
                            }
                        }
                        //External trigger source isn't supported on SVC
                        if (TriggerSource == LVEmsPmsm.TriggerEXTIndex)
                        {
                            validatePmsmInput = LVEmsGlobal.ErrorType.TriggerSource;
                        }
                        // This is the last test in the branch. When the command input is anything
                        // other than Internal, a channel on Po2 yields OutputPower and overrides
                        // every earlier result, including TriggerSource.
                        if (pmsmController.GetPmsmCommandInput() != LVEmsPmsm.CommandInputEnum.Internal)
                        {
                            for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                            {
                                if (ChInput[i] == (int)LVEmsScope.InputEnum.Po2)
                                {
                                    validatePmsmInput = LVEmsGlobal.ErrorType.OutputPower;
                                }
                            }
                        }
                    }
                    break;
                case LVEmsPmsm.FunctionType.PhotovoltaicSimulatorHardwareSetup:
                    // Runs the same channel and trigger tests, in the same order, as the non-ESC
                    // speed control branch. The difference is the final Po2 test, which depends on
                    // the MPP tracker instead of the command input.
                    for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                    {
                        if (ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
                        {
                            validatePmsmInput = LVEmsGlobal.ErrorType.Chopper_Frequency;
                        }
                    }
                    for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                    {
                        if (ChInput[i] == (int)LVEmsScope.InputEnum.AI2)
                        {
                            validatePmsmInput = LVEmsGlobal.ErrorType.SwitchVoltage;
                        }
                    }
                    for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                    {
                        if (ChInput[i] == (int)LVEmsScope.InputEnum.AI3)
                        {
                            validatePmsmInput = LVEmsGlobal.ErrorType.ModulationIndex;
                        }
                    }
                    for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                    {
                        if (ChInput[i] == (int)LVEmsScope.InputEnum.Vdc
                            || ChInput[i] == (int)LVEmsScope.InputEnum.Ii)
                        {
                            validatePmsmInput = LVEmsGlobal.ErrorType.DC_Voltage;
                        }
                    }
                    for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                    {
                        if (ChInput[i] == (int)LVEmsScope.InputEnum.Idc
                            || ChInput[i] == (int)LVEmsScope.InputEnum.Ii)
                        {
                            validatePmsmInput = LVEmsGlobal.ErrorType.DC_Current;
                        }
                    }
                    for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                    {
                        if (ChInput[i] == (int)LVEmsScope.InputEnum.Qo
                            || ChInput[i] == (int)LVEmsScope.InputEnum.So1)
                        {
                            validatePmsmInput = LVEmsGlobal.ErrorType.DC_Power;
                        }
                    }
                    //External trigger source isn't supported on PV simulator
                    if (TriggerSource == LVEmsPmsm.TriggerEXTIndex)
                    {
                        validatePmsmInput = LVEmsGlobal.ErrorType.TriggerSource;
                    }
                    // With the MPP tracker Off, a channel on Po2 yields OutputPower; as the last
                    // test it overrides everything before it.
                    if (pmsmController.GetPmsmMPPTracker() == LVEmsPmsm.MPPTrackerEnum.Off)
                    {
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.Po2)
                            {
                                validatePmsmInput = LVEmsGlobal.ErrorType.OutputPower;
                            }
                        }
                    }
                    break;
                // Other PMSM function types are not validated and return OK.
                default:
                    break;
            }
            return validatePmsmInput;
        }

        /// <summary>
        /// Returns a thyristor specific error in up to three stages, each able to overwrite the one
        /// before. First, the SCR, SSR or any other type sets Frequency or Voltage_Output. Next,
        /// the listed DC drives and the second three phase rectifier test AI1. Last, that rectifier
        /// tests its feedback channels. The function type is fetched again for each comparison.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateScopeInputForThyristor()
        {
            LVEmsGlobal.ErrorType validateThyristorInput = LVEmsGlobal.ErrorType.OK;
            int[] ChInput = new int[LVEmsGlobal.MAXNUMOFCHANNELS];
            ChInput = scopeController.GetScopeChInput();
            // SCR phase control flags only a channel on Fv.
            if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ACPhaseControllerHardwareSetupSCR)
            {
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Fv)
                    {
                        validateThyristorInput = LVEmsGlobal.ErrorType.Frequency;
                    }
                }
            }
            else if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ACPhaseControllerHardwareSetupSSR)
            {
                // SSR phase control tests Fv first and then Vo1, so a channel on Vo1 yields
                // Voltage_Output even when Fv is also shown.
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Fv)
                    {
                        validateThyristorInput = LVEmsGlobal.ErrorType.Frequency;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Vo1)
                    {
                        validateThyristorInput = LVEmsGlobal.ErrorType.Voltage_Output;
                    }
                }
            }
            else
            {
                // Every type other than the two phase controllers lands here, including the DC
                // drives and the rectifier tested below. Their Vo1 result can therefore be
                // replaced by the later stages.
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Vo1)
                    {
                        validateThyristorInput = LVEmsGlobal.ErrorType.Voltage_Output;
                    }
                }
            }

            // Five DC drive types share this test: with the reference taken from AI1 or AI2, a
            // channel on AI1 sets the result to whatever GetThyristorAI1Error returns.
            if(thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SingleQuadrantDCDrive9
				|| thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SingleQuadrantDCDrive13
				|| thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.TwoQuadrantDCDrive16
				|| thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.TwoQuadrantDCDrive
				|| thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.TwoQuadrantDCDrive2)
            {
                if (thyristorController.GetThyristorRefInput() == LVEmsThyristor.ControlInputEnum.AI1
					|| thyristorController.GetThyristorRefInput() == LVEmsThyristor.ControlInputEnum.AI2)
                {
                    for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                    {
                        if (ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
                        {
                            // The value is fetched again on each matching channel, and the last
                            // call's return value is kept.
                            validateThyristorInput = GetThyristorAI1Error();
                        }
                    }
                }
            }
            // For this rectifier, a command input of AI1 or AI2_AI1 combined with a channel on AI1
            // uses the same GetThyristorAI1Error result as the DC drives.
            if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseControlledRectifier2)
            {
                if (thyristorController.GetThyristorCommandInput() == LVEmsThyristor.CommandInputEnum.AI1
					|| (thyristorController.GetThyristorCommandInput() == LVEmsThyristor.CommandInputEnum.AI2_AI1))
                {
                    for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                    {
                        if (ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
                        {
                            validateThyristorInput = GetThyristorAI1Error();
                        }
                    }
                }
            }
                        
            // The feedback test runs after the command input test, so it replaces that result on a
            // match. For example, a channel on Vo1, an AI1 command with a channel on AI1, and
            // DC_Current feedback with a channel on Io1 give DC_Current_Feedback.
            if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseControlledRectifier2)
            {
                LVEmsThyristor.FeedbackEnum thyristorFeedback = thyristorController.GetThyristorFeedback();
                switch (thyristorFeedback)
                {
                    // DC_Voltage and DC_Voltage2 below test the same two inputs, Vdc_Vdc1 and Io2,
                    // and report the same error.
                    case LVEmsThyristor.FeedbackEnum.DC_Voltage:
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.Vdc_Vdc1
                                || ChInput[i] == (int)LVEmsScope.InputEnum.Io2)
                            {
                                validateThyristorInput = LVEmsGlobal.ErrorType.DC_Voltage_Feedback;
                            }
                        }
                        break;
                    case LVEmsThyristor.FeedbackEnum.DC_Current:
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.Io1
                                || ChInput[i] == (int)LVEmsScope.InputEnum.Ii)
                            {
                                validateThyristorInput = LVEmsGlobal.ErrorType.DC_Current_Feedback;
                            }
                        }
                        break;
                    // User feedback clashes only with a channel on AI2.
                    case LVEmsThyristor.FeedbackEnum.User:
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.AI2)
                            {
                                validateThyristorInput = LVEmsGlobal.ErrorType.User_Feedback;
                            }
                        }
                        break;
                    // Radiation feedback flags the widest set: any of Vdc_Vdc1, Io1, Io2 or Ii.
                    case LVEmsThyristor.FeedbackEnum.Radiation:
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.Vdc_Vdc1
                                || ChInput[i] == (int)LVEmsScope.InputEnum.Io1
                                || ChInput[i] == (int)LVEmsScope.InputEnum.Io2
                                || ChInput[i] == (int)LVEmsScope.InputEnum.Ii)
                            {
                                validateThyristorInput = LVEmsGlobal.ErrorType.Radiation_Feedback;
                            }
                        }
                        break;
                    case LVEmsThyristor.FeedbackEnum.DC_Voltage2:
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.Vdc_Vdc1
                                || ChInput[i] == (int)LVEmsScope.InputEnum.Io2)
                            {
                                validateThyristorInput = LVEmsGlobal.ErrorType.DC_Voltage_Feedback;
                            }
                        }
                        break;
                    // Other feedback settings keep the result of the earlier stages.
                    default:
                        break;
                }
            }
            return validateThyristorInput;
        }

        /// <summary>
        /// Returns an SVC specific error only for the StaticVARCompensator function type; any other
        /// type returns OK. A channel on Vo1 is flagged first, and the control mode then adds its
        /// own tests, which replace that result on a match.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateScopeInputForSvc()
        {
            LVEmsGlobal.ErrorType validateSvcInput = LVEmsGlobal.ErrorType.OK;
            int[] ChInput = new int[LVEmsGlobal.MAXNUMOFCHANNELS];
            ChInput = scopeController.GetScopeChInput();
            if (svcController.GetSvcType() == LVEmsSvc.FunctionType.StaticVARCompensator)
            {
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    // Vo1 is tested in every control mode, before the mode switch, so any mode
                    // specific clash takes precedence over SVC_Voltage_Output.
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Vo1)
                    {
                        validateSvcInput = LVEmsGlobal.ErrorType.SVC_Voltage_Output;
                    }
                }

                LVEmsSvc.CtrlModeSVC svcControlMode = svcController.GetSvcModeSVC();

                switch (svcControlMode)
                {
                    case LVEmsSvc.CtrlModeSVC.Voltage:
                        // In Voltage mode, a channel on AI1 is flagged only when the firing angle
                        // is controlled externally.
                        if (svcController.GetSvcFiringAngleControl() == LVEmsSvc.FiringAngleControlEnum.External)
                        {
                            for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                            {
                                if (ChInput[i] == (int)LVEmsScope.InputEnum.AI1)
                                {
                                    validateSvcInput = LVEmsGlobal.ErrorType.Voltage_Ref_Ext;
                                }
                            }
                        }
                        break;
                    // Current mode flags a channel on Io regardless of any other setting.
                    case LVEmsSvc.CtrlModeSVC.Current:
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.Io)
                            {
                                validateSvcInput = LVEmsGlobal.ErrorType.Current_Output;
                            }
                        }
                        break;
                    case LVEmsSvc.CtrlModeSVC.Reactive_Power:
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.Qo)
                            {
                                validateSvcInput = LVEmsGlobal.ErrorType.Reactive_Power_Output;
                            }
                        }
                        // Bl is tested after Qo, so a channel on Bl yields Admittance_Output even
                        // when Qo is also shown.
                        for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                        {
                            if (ChInput[i] == (int)LVEmsScope.InputEnum.Bl)
                            {
                                validateSvcInput = LVEmsGlobal.ErrorType.Admittance_Output;
                            }
                        }
                        break;
                    // Other control modes keep only the Vo1 result.
                    default:
                        break;
                }
            }
            return validateSvcInput;
        }

        /// <summary>
        /// Returns a generator specific error for four control types through an else if chain; any
        /// other type returns OK. All four share the current, voltage, reactive power and apparent
        /// power tests, in that order. Only the voltage control and reactive power control types
        /// also test Po and So2 first.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateScopeInputForGenerator()
        {
            LVEmsGlobal.ErrorType validateGeneratorInput = LVEmsGlobal.ErrorType.OK;
            int[] ChInput = new int[LVEmsGlobal.MAXNUMOFCHANNELS];
            ChInput = scopeController.GetScopeChInput();
            if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.ControlVoltage)
            {
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    // This PowerOutput test is the first in the sequence, so any later clash
                    // replaces it.
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Po || ChInput[i] == (int)LVEmsScope.InputEnum.So2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.PowerOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Io || ChInput[i] == (int)LVEmsScope.InputEnum.Io2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.CurrentOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    // Vo2 is tested here and again in the apparent power loop at the end, so a
                    // channel on Vo2 finally yields ApparentPowerOutput rather than VoltageOutput.
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Vo1 || ChInput[i] == (int)LVEmsScope.InputEnum.Vo2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.VoltageOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Qo || ChInput[i] == (int)LVEmsScope.InputEnum.So1)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.ReactivePowerOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    // As the last test in this branch it overrides all earlier ones. For example,
                    // channels on Io and Po1 give ApparentPowerOutput.
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Po1 || ChInput[i] == (int)LVEmsScope.InputEnum.Vo2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.ApparentPowerOutput;
                    }
                }

            }
            //control voltage and frequency with loads present on the generator
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.ControlVoltageWithLoads)
            {
                // With loads present, the Po and So2 test is left out; the remaining four tests
                // keep the same order and precedence.
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Io || ChInput[i] == (int)LVEmsScope.InputEnum.Io2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.CurrentOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Vo1 || ChInput[i] == (int)LVEmsScope.InputEnum.Vo2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.VoltageOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Qo || ChInput[i] == (int)LVEmsScope.InputEnum.So1)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.ReactivePowerOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Po1 || ChInput[i] == (int)LVEmsScope.InputEnum.Vo2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.ApparentPowerOutput;
                    }
                }
            }
            // control active power lines
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.ControlActivePower)
            {
                // Active power control uses the same four tests as the loaded voltage control
                // branch, with no Po or So2 test.
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Io || ChInput[i] == (int)LVEmsScope.InputEnum.Io2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.CurrentOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Vo1 || ChInput[i] == (int)LVEmsScope.InputEnum.Vo2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.VoltageOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Qo || ChInput[i] == (int)LVEmsScope.InputEnum.So1)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.ReactivePowerOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Po1 || ChInput[i] == (int)LVEmsScope.InputEnum.Vo2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.ApparentPowerOutput;
                    }
                }
            }
            //Control Reactive Power with Loads
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.ControlReactivePower)
            {
                // Reactive power control runs the same five tests, in the same order, as the plain
                // voltage control branch.
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Po || ChInput[i] == (int)LVEmsScope.InputEnum.So2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.PowerOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Io || ChInput[i] == (int)LVEmsScope.InputEnum.Io2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.CurrentOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Vo1 || ChInput[i] == (int)LVEmsScope.InputEnum.Vo2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.VoltageOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Qo || ChInput[i] == (int)LVEmsScope.InputEnum.So1)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.ReactivePowerOutput;
                    }
                }
                for (int i = 0; i < LVEmsGlobal.MAXNUMOFCHANNELS; i++)
                {
                    if (ChInput[i] == (int)LVEmsScope.InputEnum.Po1 || ChInput[i] == (int)LVEmsScope.InputEnum.Vo2)
                    {
                        validateGeneratorInput = LVEmsGlobal.ErrorType.ApparentPowerOutput;
                    }
                }
            }
            // Returns the last clash found in the selected branch, or OK for unlisted control
            // types or when no channel matched.
            return validateGeneratorInput;
        }
        #endregion
    }

	#endregion
}
