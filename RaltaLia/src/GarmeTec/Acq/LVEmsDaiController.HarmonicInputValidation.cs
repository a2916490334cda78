/*
 * Maps the input number selected on the harmonic controller to an ErrorType, judged against how
 * one other subsystem is configured: PMSM, thyristor, SVC, generator, PWM rectifier, STATCOM,
 * synchroscope, home energy or DFIG. Each private method reads one sibling controller field
 * through its getters, compares harmonicController.GetHarmonicInput() with fixed values and
 * returns a code from that subsystem's group, or NO_ERROR. Inside a method the result is built by
 * independent if statements that overwrite one local variable, so the last matching test decides.
 * The methods assign only their own locals, so they can be called in any order.
 */
using System;
using System.IO.Ports;
using RaltaLia.Acq;
using RaltaLia.GarmeTec.PrivoTia;


namespace RaltaLia.GarmeTec.Acq
{
    partial class LVEmsDaiController : MarshalByRefObject, IEmsDaiController
    {
        /// <summary>
        /// Returns a PMSM error code when the harmonic input number is one that the PMSM's function
        /// type and settings pair with an error, and NO_ERROR otherwise. The type picks the case,
        /// and then frequency control, control mode, command input or MPP tracker narrow it where a
        /// case needs them. Example: with type PmsmController, mode VectorControl, a command input
        /// other than Knob and harmonic input 12, the result is PMSM_AI4. With Knob and input 12,
        /// the result is NO_ERROR.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateHarmonicInputForPmsm()
        {
            // This starting value is what comes back when the type has no case below or when no
            // test matches.
            LVEmsGlobal.ErrorType errorResult= LVEmsGlobal.ErrorType.NO_ERROR ;
            // The switch has no default, so FunctionType values other than these four cases skip
            // every test and return NO_ERROR.
            switch(pmsmController.GetPmsmType())
            {
                case LVEmsPmsm.FunctionType.ThreePhase:
                    // ThreePhase flags only one combination: frequency control AI1 together with
                    // input 9. With any other frequency control source, input 9 passes.
                    if ((pmsmController.GetPmsmFrequencyControl() == LVEmsPmsm.FrequencyControlEnum.AI1) &&
                        (harmonicController.GetHarmonicInput() == 9))
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_AI1;
                    }
                break;

                case LVEmsPmsm.FunctionType.BrushlessDCMotor:
                    // BrushlessDCMotor consults no PMSM setting: 9, 10 and 11 give PMSM_AI1,
                    // PMSM_AI2 and PMSM_AI3. Each test compares the same value with a different
                    // constant, so at most one of them fires.
                    if(harmonicController.GetHarmonicInput() == 9)
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_AI1;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 10)
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_AI2;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 11)
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_AI3;                        
                    }
                break;

                case LVEmsPmsm.FunctionType.PmsmController:
                    // This test and the VectorControl block compare the same control mode with
                    // different values, so at most one of them can match. In ConstantVfRatio mode,
                    // only input 9 with AI1 frequency control is flagged.
                    if((pmsmController.GetPmsmControlMode() == LVEmsPmsm.ControlModeEnum.ConstantVfRatio) &&
                        (pmsmController.GetPmsmFrequencyControl() == LVEmsPmsm.FrequencyControlEnum.AI1) &&
                        (harmonicController.GetHarmonicInput() == 9))
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_AI1;                        
                    }
                    // In vector control, inputs 9, 10, 11, 7, 8 and 4 are flagged whatever the
                    // other settings are. Input 12 is added only by the command-input test below.
                    if(pmsmController.GetPmsmControlMode() == LVEmsPmsm.ControlModeEnum.VectorControl)
                    {
                        if(harmonicController.GetHarmonicInput() == 9)
                        {
                            errorResult = LVEmsGlobal.ErrorType.PMSM_AI1;                        
                        }
                        if(harmonicController.GetHarmonicInput() == 10)
                        {
                            errorResult = LVEmsGlobal.ErrorType.PMSM_AI2;                        
                        }
                        if(harmonicController.GetHarmonicInput() == 11)
                        {
                            errorResult = LVEmsGlobal.ErrorType.PMSM_AI3;                        
                        }
                        if(harmonicController.GetHarmonicInput() == 7)
                        {
                            errorResult = LVEmsGlobal.ErrorType.PMSM_I3;                        
                        }
                        if(harmonicController.GetHarmonicInput() == 8)
                        {
                            errorResult = LVEmsGlobal.ErrorType.PMSM_I4;                        
                        }
                        if(harmonicController.GetHarmonicInput() == 4)
                        {
                            errorResult = LVEmsGlobal.ErrorType.PMSM_E4;                        
                        }
                        // Example: when the command input is Knob and the harmonic input is 12, no
                        // test in this block matches, so NO_ERROR stands.
                        if((pmsmController.GetPmsmCommandInput() != LVEmsPmsm.CommandInputEnum.Knob) && 
                            (harmonicController.GetHarmonicInput() == 12))
                        {
                            errorResult = LVEmsGlobal.ErrorType.PMSM_AI4;                        
                        }
                    }                    
                break;

                case LVEmsPmsm.FunctionType.PmsgController:
                    // PmsgController flags the same six values as vector control. It gates input
                    // 12 on the MPP tracker rather than on the command input.
                    if(harmonicController.GetHarmonicInput() == 9)
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_AI1;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 10)
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_AI2;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 11)
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_AI3;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 7)
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_I3;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 8)
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_I4;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 4)
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_E4;                        
                    }
                    // When the tracker is anything other than On, input 12 is not flagged for this
                    // type.
                    if((pmsmController.GetPmsmMPPTracker() == LVEmsPmsm.MPPTrackerEnum.On) &&
                        (harmonicController.GetHarmonicInput() == 12))
                    {
                        errorResult = LVEmsGlobal.ErrorType.PMSM_AI4;                        
                    }
                break;

            }
            return errorResult;
        }
        
        /// <summary>
        /// Builds the thyristor error in stages, and each stage may overwrite the result. First
        /// comes a type chain for DirectOnLineStarter, SoftStarter and all other types. Then comes
        /// a reference-input stage, a command-input stage and a feedback stage, the last two only
        /// for ThreePhaseBridgeFeedback. The later stages test only inputs 9, 3, 8 and 10, so the
        /// last matching stage decides. Example: ThreePhaseBridgeFeedback with feedback I4 and
        /// input 8 matches nothing in the first stage, whose branch tests only 4, and ends with
        /// THYRISTOR_I4.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateHarmonicInputForThyristor()
        {
            // Returned unchanged when no stage matches.
            LVEmsGlobal.ErrorType erroResult= LVEmsGlobal.ErrorType.NO_ERROR;
            // In this chain, DirectOnLineStarter reacts only to input 8. It is in none of the
            // later type lists, so any other input leaves it at NO_ERROR.
            if(thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.DirectOnLineStarter)
            {
                if(harmonicController.GetHarmonicInput() == 8)
                {
                    erroResult = LVEmsGlobal.ErrorType.THYRISTOR_I4;                    
                }
            }
           
            else if(thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SoftStarter)
            {
                // SoftStarter is flagged for inputs 8 and 4 here and is tested in no later stage.
                if(harmonicController.GetHarmonicInput() == 8)
                {
                    erroResult = LVEmsGlobal.ErrorType.THYRISTOR_I4;                    
                }
                if(harmonicController.GetHarmonicInput() == 4)
                {
                    erroResult = LVEmsGlobal.ErrorType.THYRISTOR_E4;                    
                }
            }

            else
            {
                // This branch covers every type other than the two starters, including all the
                // bridge and AC power types tested below. For each of them, input 4 gives
                // THYRISTOR_E4. No later stage tests 4, so that result is kept.
                if(harmonicController.GetHarmonicInput() == 4)
                {
                    erroResult = LVEmsGlobal.ErrorType.THYRISTOR_E4;                    
                }
            }

            // These six types share one rule: input 9 is flagged only when the reference input is
            // AI1 or CompAI1.
            if((thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SinglePhaseRectifier) ||
                (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SinglePhaseBridge) ||
                (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseBridge) ||
                (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseBridgeFeedback) ||
                (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SinglePhaseACPower) ||
                (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseACPower))
            {
                if((thyristorController.GetThyristorRefInput() == LVEmsThyristor.ControlInputEnum.AI1) ||
                    (thyristorController.GetThyristorRefInput() == LVEmsThyristor.ControlInputEnum.CompAI1))
                {
                    if(harmonicController.GetHarmonicInput() == 9)
                    {
                        // The error for this case comes from GetThyristorAI1Error rather than from
                        // a literal here. The command-input stage below uses the same call.
                        erroResult = GetThyristorAI1Error();                        
                    }
                }
            }

            // Only ThreePhaseBridgeFeedback also consults the command input. When both the
            // reference and command inputs are AI1 or CompAI1 and the input is 9, both stages call
            // GetThyristorAI1Error and the second result stands.
            if(thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseBridgeFeedback)
            {
                if((thyristorController.GetThyristorCommandInput() == LVEmsThyristor.CommandInputEnum.AI1) ||
                    (thyristorController.GetThyristorCommandInput() == LVEmsThyristor.CommandInputEnum.CompAI1))
                {
                    if(harmonicController.GetHarmonicInput() == 9)
                    {
                        erroResult = GetThyristorAI1Error();                        
                    }
                }
            }

            if(thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseBridgeFeedback)
            {
                // Feedback values other than these five cases leave the result as the earlier
                // stages set it.
                switch(thyristorController.GetThyristorFeedback())
                {
                    case LVEmsThyristor.FeedbackEnum.E3:
                        // Both E3 and E3RMS pair input 3 with THYRISTOR_E3.
                        if(harmonicController.GetHarmonicInput() == 3)
                        {
                            erroResult = LVEmsGlobal.ErrorType.THYRISTOR_E3;                            
                        }
                    break;

                    case LVEmsThyristor.FeedbackEnum.I4:
                        if(harmonicController.GetHarmonicInput() == 8)
                        {
                            erroResult = LVEmsGlobal.ErrorType.THYRISTOR_I4;                            
                        }
                    break;

                    case LVEmsThyristor.FeedbackEnum.AI2:
                        if(harmonicController.GetHarmonicInput() == 10)
                        {
                            erroResult = LVEmsGlobal.ErrorType.THYRISTOR_AI2;                            
                        }
                    break;

                    case LVEmsThyristor.FeedbackEnum.E3I4:
                        // With E3I4 feedback, input 3 or input 8 yields the combined
                        // THYRISTOR_E3I4 code, not a separate E3 or I4 code.
                        if((harmonicController.GetHarmonicInput() == 3) ||
                            (harmonicController.GetHarmonicInput() == 8))
                        {
                            erroResult = LVEmsGlobal.ErrorType.THYRISTOR_E3I4;                            
                        }
                    break;

                    case LVEmsThyristor.FeedbackEnum.E3RMS:
                        if(harmonicController.GetHarmonicInput() == 3)
                        {
                            erroResult = LVEmsGlobal.ErrorType.THYRISTOR_E3;                            
                        }
                    break;
                }
            }
            return erroResult;
        }
        
        /// <summary>
        /// Only the StaticVarCompensator type is checked, and every other SVC type returns
        /// NO_ERROR. Input 4 is flagged in every control mode, and then the control mode adds its
        /// own values.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateHarmonicInputForSvc()
        {
            LVEmsGlobal.ErrorType errorResult= LVEmsGlobal.ErrorType.NO_ERROR;
            if(svcController.GetSvcType() == LVEmsSvc.FunctionType.StaticVarCompensator)
            {
                // The values tested by the mode switch (9, 3, 7 and 8) never equal 4, so this
                // result is never overwritten.
                if(harmonicController.GetHarmonicInput() == 4)
                {
                    errorResult = LVEmsGlobal.ErrorType.SVC_E4;                    
                }
                // Control modes other than these three cases add no test.
                switch(svcController.GetSvcModeSVC())
                {
                    case LVEmsSvc.CtrlModeSVC.Manual:
                        // Manual mode flags input 9 only when the firing angle control is AI1.
                        // With any other firing angle source, input 9 passes.
                        if((svcController.GetSvcFiringAngleControl() == LVEmsSvc.FiringAngleControlEnum.AI1) &&
                            (harmonicController.GetHarmonicInput() == 9))
                        {
                            errorResult = LVEmsGlobal.ErrorType.SVC_AI1;                            
                        }
                    break;

                    case LVEmsSvc.CtrlModeSVC.AutomaticVoltage:
                        // AutomaticVoltage pairs input 3 with SVC_E3.
                        if(harmonicController.GetHarmonicInput() == 3)
                        {
                            errorResult = LVEmsGlobal.ErrorType.SVC_E3;                            
                        }
                    break;

                    case LVEmsSvc.CtrlModeSVC.AutomaticReactivePower:
                        // AutomaticReactivePower pairs inputs 7 and 8 with SVC_I3 and SVC_I4.
                        if(harmonicController.GetHarmonicInput() == 7)
                        {
                            errorResult = LVEmsGlobal.ErrorType.SVC_I3;                            
                        }
                        if(harmonicController.GetHarmonicInput() == 8)
                        {
                            errorResult = LVEmsGlobal.ErrorType.SVC_I4;                            
                        }
                    break;
                }
            }
            return errorResult;
        }
        
        /// <summary>
        /// Only the four hydropower types are checked, and any other generator type returns
        /// NO_ERROR. DeadBus and GenParalleling flag inputs 7, 8, 2, 3 and 4. InfiniteBusBal and
        /// InfiniteBus flag the same values except 2. Example: input 2 gives GENERATOR_E2 under
        /// HydropowerDeadBus, but NO_ERROR under HydropowerInfiniteBus.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateHarmonicInputForGenerator()
        {
            LVEmsGlobal.ErrorType errorResult= LVEmsGlobal.ErrorType.NO_ERROR;
            // Each branch of the else-if chain calls the type getter again; only the first equal
            // branch runs.
            if(generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerDeadBus)
            {
                if(harmonicController.GetHarmonicInput() == 7)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_I3;                    
                }
                if(harmonicController.GetHarmonicInput() == 8)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_I4;                    
                }
                if(harmonicController.GetHarmonicInput() == 2)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_E2;                    
                }
                if(harmonicController.GetHarmonicInput() == 3)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_E3;                    
                }
                if(harmonicController.GetHarmonicInput() == 4)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_E4;                    
                }
            }
            
            else if(generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerInfiniteBusBal)
            {
                if(harmonicController.GetHarmonicInput() == 7)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_I3;                    
                }
                if(harmonicController.GetHarmonicInput() == 8)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_I4;                    
                }
                if(harmonicController.GetHarmonicInput() == 3)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_E3;                    
                }
                if(harmonicController.GetHarmonicInput() == 4)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_E4;                    
                }
            }
            
            else if(generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerInfiniteBus)
            {
                if(harmonicController.GetHarmonicInput() == 7)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_I3;                    
                }
                if(harmonicController.GetHarmonicInput() == 8)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_I4;                    
                }
                if(harmonicController.GetHarmonicInput() == 3)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_E3;                    
                }
                if(harmonicController.GetHarmonicInput() == 4)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_E4;                    
                }
            }
            
            else if(generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerGenParalleling)
            {
                if(harmonicController.GetHarmonicInput() == 7)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_I3;                    
                }
                if(harmonicController.GetHarmonicInput() == 8)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_I4;                    
                }
                if(harmonicController.GetHarmonicInput() == 2)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_E2;                    
                }
                if(harmonicController.GetHarmonicInput() == 3)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_E3;                    
                }
                if(harmonicController.GetHarmonicInput() == 4)
                {
                    errorResult = LVEmsGlobal.ErrorType.GENERATOR_E4;                    
                }
            }
            return errorResult;
        }
        
        /// <summary>
        /// ThreePhasePWMRectifier and PWMWithBuckBoost share one mapping, in which each input from
        /// 1 to 8 gets its own PWMRECT code. Inputs outside 1 to 8, such as 0 or 9 to 12, and all
        /// other rectifier types return NO_ERROR.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateHarmonicInputForPwmRectifier()
        {
            LVEmsGlobal.ErrorType errorResult= LVEmsGlobal.ErrorType.NO_ERROR;
            // Within this block, every test compares the same input with a distinct constant, so
            // at most one assignment runs and the order of the tests does not change the result.
            if(pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.ThreePhasePWMRectifier)
            {
                if(harmonicController.GetHarmonicInput() == 5)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_I1;                    
                }
                if(harmonicController.GetHarmonicInput() == 6)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_I2;                    
                }
                if(harmonicController.GetHarmonicInput() == 7)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_I3;                    
                }
                if(harmonicController.GetHarmonicInput() == 8)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_I4;                    
                }
                if(harmonicController.GetHarmonicInput() == 1)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_E1;                    
                }
                if(harmonicController.GetHarmonicInput() == 2)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_E2;                    
                }
                if(harmonicController.GetHarmonicInput() == 3)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_E3;                    
                }
                if(harmonicController.GetHarmonicInput() == 4)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_E4;                    
                }
            }
            
            else if(pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.PWMWithBuckBoost)
            {
                if(harmonicController.GetHarmonicInput() == 5)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_I1;                    
                }
                if(harmonicController.GetHarmonicInput() == 6)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_I2;                    
                }
                if(harmonicController.GetHarmonicInput() == 7)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_I3;                    
                }
                if(harmonicController.GetHarmonicInput() == 8)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_I4;                    
                }
                if(harmonicController.GetHarmonicInput() == 1)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_E1;                    
                }
                if(harmonicController.GetHarmonicInput() == 2)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_E2;                    
                }
                if(harmonicController.GetHarmonicInput() == 3)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_E3;                    
                }
                if(harmonicController.GetHarmonicInput() == 4)
                {
                    errorResult = LVEmsGlobal.ErrorType.PWMRECT_E4;                    
                }
            }
            return errorResult;
        }
        
        /// <summary>
        /// The gate reads the PWM rectifier controller's type, and the method checks no other
        /// controller. Only ThreePhasePWMRectifier is checked, mapping inputs 1 to 8 to STATCOM
        /// codes. For PWMWithBuckBoost, the result here is NO_ERROR, whereas
        /// ValidateHarmonicInputForPwmRectifier flags that type.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateHarmonicInputForStatCom()
        {
            LVEmsGlobal.ErrorType errorResult= LVEmsGlobal.ErrorType.NO_ERROR;
            if(pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.ThreePhasePWMRectifier)
            {
                if(harmonicController.GetHarmonicInput() == 5)
                {
                    errorResult = LVEmsGlobal.ErrorType.STATCOM_I1;                    
                }
                if(harmonicController.GetHarmonicInput() == 6)
                {
                    errorResult = LVEmsGlobal.ErrorType.STATCOM_I2;                    
                }
                if(harmonicController.GetHarmonicInput() == 7)
                {
                    errorResult = LVEmsGlobal.ErrorType.STATCOM_I3;                    
                }
                if(harmonicController.GetHarmonicInput() == 8)
                {
                    errorResult = LVEmsGlobal.ErrorType.STATCOM_I4;                    
                }
                if(harmonicController.GetHarmonicInput() == 1)
                {
                    errorResult = LVEmsGlobal.ErrorType.STATCOM_E1;                    
                }
                if(harmonicController.GetHarmonicInput() == 2)
                {
                    errorResult = LVEmsGlobal.ErrorType.STATCOM_E2;                    
                }
                if(harmonicController.GetHarmonicInput() == 3)
                {
                    errorResult = LVEmsGlobal.ErrorType.STATCOM_E3;                    
                }
                if(harmonicController.GetHarmonicInput() == 4)
                {
                    errorResult = LVEmsGlobal.ErrorType.STATCOM_E4;                    
                }
            }
            return errorResult;
        }       
        
        /// <summary>
        /// Only the Synchroscope type is checked: input 3 gives SYNC_E3 and input 4 gives SYNC_E4.
        /// Every other type or input returns NO_ERROR.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateHarmonicInputForSynchroscope()
        {
            LVEmsGlobal.ErrorType errorResult= LVEmsGlobal.ErrorType.NO_ERROR;
            if(synchroscopeController.GetSynchroscopeType() == LVEmsSynchroscope.FunctionType.Synchroscope)
            {
                if(harmonicController.GetHarmonicInput() == 3)
                {
                    errorResult = LVEmsGlobal.ErrorType.SYNC_E3;                    
                }
                if(harmonicController.GetHarmonicInput() == 4)
                {
                    errorResult = LVEmsGlobal.ErrorType.SYNC_E4;                    
                }
            }            
            return errorResult;
        }       

        
        /// <summary>
        /// Runs a switch on the home energy type and then three tests that apply to every type,
        /// including types with no case. For example, input 4 gives HOME_E4 whatever the type is.
        /// The trailing values 8, 3 and 4 differ from every value the switch tests (9, 10, 6, 7 and
        /// 2), so they never overwrite a result from the switch.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateHarmonicInputForHomeEnergy()
        {
            LVEmsGlobal.ErrorType errorResult= LVEmsGlobal.ErrorType.NO_ERROR;
            switch(homeEnergyController.GetHomeEnergyType())
            {
                case LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    // For GridTiedInverter, input 9 is flagged when active current control is AI1,
                    // and input 10 when reactive current control is AI2. The two tests are
                    // independent of each other.
                    if((homeEnergyController.GetHomeEnergyActiveCurrentControl() == LVEmsHomeEnergy.ActiveCurrentControlEnum.AI1) &&
                        (harmonicController.GetHarmonicInput() == 9))
                    {
                        errorResult = LVEmsGlobal.ErrorType.HOME_AI1;                        
                    }
                    if((homeEnergyController.GetHomeEnergyReactiveCurrentControl() == LVEmsHomeEnergy.ReactiveCurrentControlEnum.AI2) &&
                        (harmonicController.GetHarmonicInput() == 10))
                    {
                        errorResult = LVEmsGlobal.ErrorType.HOME_AI2;                    
                    }
                break;

                case LVEmsHomeEnergy.FunctionType.SolarPowerInverterLF:
                    // The low-frequency solar inverter flags inputs 6 and 7. The high-frequency
                    // case below flags the same two and adds input 2.
                    if(harmonicController.GetHarmonicInput() == 6)
                    {
                        errorResult = LVEmsGlobal.ErrorType.HOME_I2;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 7)
                    {
                        errorResult = LVEmsGlobal.ErrorType.HOME_I3;                        
                    }
                break;

                case LVEmsHomeEnergy.FunctionType.SolarWindPowerInverterHF:
                    if(harmonicController.GetHarmonicInput() == 2)
                    {
                        errorResult = LVEmsGlobal.ErrorType.HOME_E2;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 6)
                    {
                        errorResult = LVEmsGlobal.ErrorType.HOME_I2;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 7)
                    {
                        errorResult = LVEmsGlobal.ErrorType.HOME_I3;                        
                    }
                break;
            }
            // These tests sit outside the switch, so they also run when the type matched no case.
            if(harmonicController.GetHarmonicInput() == 8)
            {
                errorResult = LVEmsGlobal.ErrorType.HOME_I4;                
            }
            if(harmonicController.GetHarmonicInput() == 3)
            {
                errorResult = LVEmsGlobal.ErrorType.HOME_E3;                
            }
            if(harmonicController.GetHarmonicInput() == 4)
            {
                errorResult = LVEmsGlobal.ErrorType.HOME_E4;                
            }
            return errorResult;
        }
        
        /// <summary>
        /// Only three DFIG types are checked. VectorControl flags input 9, and only when speed
        /// control is AI1. The single-converter and dual-converter types share the same six-value
        /// mapping: 9, 10, 11, 7, 8 and 4. Any other type returns NO_ERROR.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateHarmonicInputForDfig()
        {
            LVEmsGlobal.ErrorType errorResult= LVEmsGlobal.ErrorType.NO_ERROR;
            switch(dfigController.GetDfigType())
            {
                case LVEmsDfig.FunctionType.VectorControl:
                    // With any speed control source other than AI1, input 9 passes for this type.
                    if((dfigController.GetDfigSpeedControl() == LVEmsDfig.SpeedControlEnum.AI1) &&
                        (harmonicController.GetHarmonicInput() == 9))
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_AI1;                        
                    }
                break;

                case LVEmsDfig.FunctionType.DfigSingleConverter:
                    // Each test compares the input with a distinct constant, so at most one
                    // assignment in this case runs.
                    if(harmonicController.GetHarmonicInput() == 9)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_AI1;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 10)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_AI2;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 11)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_AI3;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 7)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_I3;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 8)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_I4;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 4)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_E4;                        
                    }
                break;

                case LVEmsDfig.FunctionType.DfigDualConverter:
                    // This case is the same as DfigSingleConverter, so a change to one mapping
                    // leaves the other as it was.
                    if(harmonicController.GetHarmonicInput() == 9)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_AI1;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 10)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_AI2;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 11)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_AI3;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 7)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_I3;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 8)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_I4;                        
                    }
                    if(harmonicController.GetHarmonicInput() == 4)
                    {
                        errorResult = LVEmsGlobal.ErrorType.DFIG_E4;                        
                    }
                break;
            }            
            return errorResult;
        }
    }
}
