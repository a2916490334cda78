/*
 * Checks whether metering input channels tied to the active function type are enabled, with one
 * validator for each of PMSM, thyristor, SVC, generator, PWM rectifier, STATCOM, synchroscope,
 * home energy and DFIG functions. Each validator reads the enabled flags from
 * meteringController.GetInputEnabled() and the function's settings from its own controller field,
 * such as pmsmController or svcController, and writes no state. A validator returns an
 * LVEmsGlobal.ErrorType that names the channel, or NO_ERROR when no checked flag is set. The
 * checks run one after another and each hit overwrites the previous one, so when several flags are
 * set, the last check in code order is the one reported.
 */
using System;
using RaltaLia.GarmeTec.PrivoTia;
using static RaltaLia.GarmeTec.PrivoTia.LVEmsHomeEnergy;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Methods needed by the DAC EMS system to acquire buffered data
    /// from the DAI controller.
    /// </summary>
    internal partial class LVEmsDaiController : MarshalByRefObject,
        PrivoTia.IEmsDaiController, RaltaLia.Acq.IController, RaltaLia.Acq.IBufferController
    {
        #region Private methods

        /// <summary>
        /// Returns the PMSM error code for the first enabled metering channel, in reverse code
        /// order, that belongs to the current PMSM function type and its mode. Returns NO_ERROR
        /// when the type matches no case or no checked flag is set.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateMeteringInputForPmsm()
        {
            LVEmsGlobal.ErrorType meteringInputError = LVEmsGlobal.ErrorType.NO_ERROR;
            // The array returned by GetInputEnabled takes the place of the one allocated here, so
            // every index below is bounds-checked against the returned array. An index past its
            // end throws IndexOutOfRangeException.
            bool[] meteringInput = new bool[(int)PrivoTia.LVEmsGlobal.VirtualInputEnum.MaxVirtualInput];
            meteringInput = meteringController.GetInputEnabled();

            // Function types not listed in this switch fall through with NO_ERROR.
            switch (pmsmController.GetPmsmType())
            {
                case LVEmsPmsm.FunctionType.ThreePhase:
                    // For the three-phase type, AI1 counts only when frequency control is taken
                    // from AI1. With any other frequency source, an enabled AI1 flag is ignored.
                    if ((pmsmController.GetPmsmFrequencyControl() == LVEmsPmsm.FrequencyControlEnum.AI1) && (meteringInput[(int)LVEmsPmsm.PmsmMeteringVirtualOuputEnum.AI1] == true))
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI1;
                    }
                    break;
                case LVEmsPmsm.FunctionType.BrushlessDCMotor:
                    // Brushless DC indexes through BPmsmMeteringVirtualInputEnum, not the PMSM
                    // enum, but it reports the same PMSM_ codes. Because later checks overwrite
                    // earlier ones, AI1 and AI3 both enabled yields PMSM_AI3.
                    if (meteringInput[(int)LVEmsPmsm.BPmsmMeteringVirtualInputEnum.AI1] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI1;
                    }
                    if (meteringInput[(int)LVEmsPmsm.BPmsmMeteringVirtualInputEnum.AI2] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI2;
                    }
                    if (meteringInput[(int)LVEmsPmsm.BPmsmMeteringVirtualInputEnum.AI3] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI3;
                    }
                    break;
                case LVEmsPmsm.FunctionType.PmsmController:
                    // AI1 is checked in constant V/f mode only when frequency control is also set
                    // to AI1. Both conditions must hold.
                    if ((pmsmController.GetPmsmControlMode() == LVEmsPmsm.ControlModeEnum.ConstantVfRatio) &&
                    (pmsmController.GetPmsmFrequencyControl() == LVEmsPmsm.FrequencyControlEnum.AI1))
                    {
                        if (meteringInput[(int)LVEmsPmsm.PmsmMeteringVirtualOuputEnum.AI1] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI1;
                        }
                    }
                    // Vector control checks six channels unconditionally in the order AI1, AI2,
                    // AI3, I3, E4, I4. For example, AI2 and I4 both enabled ends as PMSM_I4.
                    if (pmsmController.GetPmsmControlMode() == LVEmsPmsm.ControlModeEnum.VectorControl)
                    {
                        if (meteringInput[(int)LVEmsPmsm.PmsmMeteringVirtualOuputEnum.AI1] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI1;
                        }
                        if (meteringInput[(int)LVEmsPmsm.PmsmMeteringVirtualOuputEnum.AI2] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI2;
                        }
                        if (meteringInput[(int)LVEmsPmsm.PmsmMeteringVirtualOuputEnum.AI3] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI3;
                        }
                        if (meteringInput[(int)LVEmsPmsm.PmsmMeteringVirtualOuputEnum.I3] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.PMSM_I3;
                        }
                        if (meteringInput[(int)LVEmsPmsm.PmsmMeteringVirtualOuputEnum.E4] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.PMSM_E4;
                        }
                        if (meteringInput[(int)LVEmsPmsm.PmsmMeteringVirtualOuputEnum.I4] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.PMSM_I4;
                        }
                        // AI4 is checked only when the command input is something other than Knob.
                        // Being the last check in this branch, an enabled AI4 overrides every
                        // earlier result in vector control.
                        if (pmsmController.GetPmsmCommandInput() != LVEmsPmsm.CommandInputEnum.Knob)
                        {
                            if (meteringInput[(int)LVEmsPmsm.PmsmMeteringVirtualOuputEnum.AI4] == true)
                            {
                                meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI4;
                            }
                        }
                    }
                    break;
                case LVEmsPmsm.FunctionType.PmsgController:
                    // The PMSG case indexes through PmsgMeteringVirtualOuputEnum, so the same
                    // channel name may map to a different array slot than in the PMSM enums. The
                    // codes returned still use the PMSM_ prefix.
                    if (meteringInput[(int)LVEmsPmsm.PmsgMeteringVirtualOuputEnum.AI1] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI1;
                    }
                    if (meteringInput[(int)LVEmsPmsm.PmsgMeteringVirtualOuputEnum.AI2] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI2;
                    }
                    if (meteringInput[(int)LVEmsPmsm.PmsgMeteringVirtualOuputEnum.AI3] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI3;
                    }
                    if (meteringInput[(int)LVEmsPmsm.PmsgMeteringVirtualOuputEnum.I3] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.PMSM_I3;
                    }
                    if (meteringInput[(int)LVEmsPmsm.PmsgMeteringVirtualOuputEnum.E4] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.PMSM_E4;
                    }
                    if (meteringInput[(int)LVEmsPmsm.PmsgMeteringVirtualOuputEnum.I4] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.PMSM_I4;
                    }
                    // AI4 is checked only while the MPP tracker is On. When it is set, it takes
                    // precedence over the six channels checked above.
                    if (pmsmController.GetPmsmMPPTracker() == LVEmsPmsm.MPPTrackerEnum.On)
                    {
                        if (meteringInput[(int)LVEmsPmsm.PmsgMeteringVirtualOuputEnum.AI4] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.PMSM_AI4;
                        }
                    }
                    break;
            }

            // Holds NO_ERROR unless one of the branch checks above matched.
            return meteringInputError;
        }

        /// <summary>
        /// Returns the thyristor error code for the current thyristor function type. It runs an
        /// I4/E4 check first, then a reference or command AI1 check, then a feedback-channel check
        /// for the feedback bridge. Each later stage can overwrite the result of an earlier one.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateMeteringInputForThyristor()
        {
            LVEmsGlobal.ErrorType meteringInputError = LVEmsGlobal.ErrorType.NO_ERROR;
            bool[] meteringInput = new bool[(int)LVEmsGlobal.VirtualInputEnum.MaxVirtualInput];
            meteringInput = meteringController.GetInputEnabled();

            // This first chain covers every thyristor type. Direct-on-line starters check I4, soft
            // starters check I4 and then E4, and every other type, including the bridge and AC
            // power types handled below, checks E4.
            if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.DirectOnLineStarter)
            {
                if (meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.I4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.THYRISTOR_I4;
                }
            }
            else if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SoftStarter)
            {
                // For a soft starter with both I4 and E4 enabled, E4 is checked second, so
                // THYRISTOR_E4 is returned.
                if (meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.I4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.THYRISTOR_I4;
                }
                if (meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.E4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.THYRISTOR_E4;
                }
            }
            else
            {
                if (meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.E4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.THYRISTOR_E4;
                }
            }

            // For these five types, AI1 is checked only when the reference input is AI1 or
            // CompAI1. A hit replaces any E4 result from the chain above.
            if ((thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SinglePhaseRectifier) ||
                 (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SinglePhaseBridge) ||
                (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseBridge) ||
                (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SinglePhaseACPower) ||
                (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseACPower))
            {
                if ((thyristorController.GetThyristorRefInput() == LVEmsThyristor.ControlInputEnum.AI1) ||
                    (thyristorController.GetThyristorRefInput() == LVEmsThyristor.ControlInputEnum.CompAI1))
                {
                    if (meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.AI1] == true)
                    {
                        // The code for an AI1 conflict comes from GetThyristorAI1Error rather than
                        // a fixed constant. The same call is used again for the feedback bridge
                        // below.
                        meteringInputError = GetThyristorAI1Error();
                    }
                }
            }

            // The feedback bridge selects AI1 through its command input rather than its reference
            // input, so a separate block is needed here.
            if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseBridgeFeedback)
            {
                if ((thyristorController.GetThyristorCommandInput() == LVEmsThyristor.CommandInputEnum.AI1) ||
                    (thyristorController.GetThyristorCommandInput() == LVEmsThyristor.CommandInputEnum.CompAI1))
                {
                    if (meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.AI1] == true)
                    {
                        meteringInputError = GetThyristorAI1Error();
                    }
                }
            }

            // This block runs last, so a feedback-channel hit overwrites both earlier stages. For
            // example, a feedback bridge with E4 and E3 enabled and feedback E3 gets THYRISTOR_E4
            // from the else branch, then THYRISTOR_E3 here.
            if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseBridgeFeedback)
            {
                switch (thyristorController.GetThyristorFeedback())
                {
                    case LVEmsThyristor.FeedbackEnum.E3:
                        if (meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.E3] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.THYRISTOR_E3;
                        }
                        break;
                    // With I4 feedback, an enabled I4 gives THYRISTOR_I4 here even though the
                    // first chain, for this type, only looked at E4.
                    case LVEmsThyristor.FeedbackEnum.I4:
                        if (meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.I4] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.THYRISTOR_I4;
                        }
                        break;
                    case LVEmsThyristor.FeedbackEnum.AI2:
                        if (meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.AI2] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.THYRISTOR_AI2;
                        }
                        break;
                    case LVEmsThyristor.FeedbackEnum.E3I4:
                        // With combined E3I4 feedback, either flag alone is enough, and a single
                        // combined code is reported instead of separate E3 and I4 codes.
                        if ((meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.E3] == true) ||
                           (meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.I4] == true))
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.THYRISTOR_E3I4;
                        }
                        break;
                    // RMS-based E3 feedback checks the same E3 slot and reports the same
                    // THYRISTOR_E3 code as plain E3 feedback.
                    case LVEmsThyristor.FeedbackEnum.E3RMS:
                        if (meteringInput[(int)LVEmsThyristor.BidirectionalMeteringVirtualOutputEnum.E3] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.THYRISTOR_E3;
                        }
                        break;
                    // Any other feedback selection leaves the earlier result unchanged.
                    default:
                        /* No error */
                        break;
                }
            }
            // The result may come from any of the three stages. Only the last stage that matched
            // is visible to the caller.
            return meteringInputError;
        }

        /// <summary>
        /// Returns the SVC error code when the function type is the static VAR compensator, and
        /// NO_ERROR for any other SVC type.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateMeteringInputForSvc()
        {
            LVEmsGlobal.ErrorType meteringInputError = LVEmsGlobal.ErrorType.NO_ERROR;
            bool[] meteringInput = new bool[(int)PrivoTia.LVEmsGlobal.VirtualInputEnum.MaxVirtualInput];
            meteringInput = meteringController.GetInputEnabled();

            if (svcController.GetSvcType() == LVEmsSvc.FunctionType.StaticVarCompensator)
            {
                // E4 is checked before the control-mode switch. Any mode-specific hit below
                // therefore takes precedence over SVC_E4.
                if (meteringInput[(int)LVEmsSvc.SvcMeteringVirtualOuputEnum.E4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.SVC_E4;
                }

                // The control mode decides which single extra channel, or pair of channels, is
                // checked.
                switch (svcController.GetSvcModeSVC())
                {
                    case LVEmsSvc.CtrlModeSVC.Manual:
                        // In manual mode, AI1 matters only when the firing angle is controlled
                        // from AI1.
                        if ((svcController.GetSvcFiringAngleControl() == LVEmsSvc.FiringAngleControlEnum.AI1))
                        {
                            if (meteringInput[(int)LVEmsSvc.SvcMeteringVirtualOuputEnum.AI1] == true)
                            {
                                meteringInputError = LVEmsGlobal.ErrorType.SVC_AI1;
                            }
                        }
                        break;
                    case LVEmsSvc.CtrlModeSVC.AutomaticVoltage:
                        // Automatic voltage mode checks E3.
                        if (meteringInput[(int)LVEmsSvc.SvcMeteringVirtualOuputEnum.E3] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.SVC_E3;
                        }
                        break;
                    case LVEmsSvc.CtrlModeSVC.AutomaticReactivePower:
                        // Automatic reactive power mode checks I3 and then I4. With both enabled,
                        // SVC_I4 is returned.
                        if (meteringInput[(int)LVEmsSvc.SvcMeteringVirtualOuputEnum.I3] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.SVC_I3;
                        }
                        if (meteringInput[(int)LVEmsSvc.SvcMeteringVirtualOuputEnum.I4] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.SVC_I4;
                        }
                        break;
                    // Other modes add no check, so only the E4 result, if any, remains.
                    default:
                        /* No error */
                        break;
                }
            }
            // Returns NO_ERROR for non-compensator types and for the static VAR compensator with
            // none of the checked flags set.
            return meteringInputError;
        }

        /// <summary>
        /// Returns the generator error code for the four hydropower generator types. Any other
        /// generator type returns NO_ERROR.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateMeteringInputForGenerator()
        {
            LVEmsGlobal.ErrorType meteringInputError = LVEmsGlobal.ErrorType.NO_ERROR;
            bool[] meteringInput = new bool[(int)LVEmsGlobal.VirtualInputEnum.MaxVirtualInput];
            meteringInput = meteringController.GetInputEnabled();

            // Each generator type has its own metering enum, so a channel such as E3 can sit at a
            // different index in each branch. The branch must use the enum that matches its type.
            if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerDeadBus)
            {
                // Dead-bus and paralleling modes check E2 as well. The two infinite-bus modes
                // start at E3. The order within each branch is E2, E3, E4, I3, I4, so I4 wins when
                // several are set.
                if (meteringInput[(int)LVEmsGeneratorCtrl.GeneratorCtrlMeteringVirtualOuputEnum.E2] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_E2;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.GeneratorCtrlMeteringVirtualOuputEnum.E3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_E3;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.GeneratorCtrlMeteringVirtualOuputEnum.E4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_E4;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.GeneratorCtrlMeteringVirtualOuputEnum.I3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_I3;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.GeneratorCtrlMeteringVirtualOuputEnum.I4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_I4;
                }
            }
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerInfiniteBusBal)
            {
                // The balanced infinite-bus type checks E3, E4, I3 and I4 through the
                // HydropowerInfiniteBal enum.
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerInfiniteBalMeteringVirtualOuputEnum.E3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_E3;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerInfiniteBalMeteringVirtualOuputEnum.E4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_E4;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerInfiniteBalMeteringVirtualOuputEnum.I3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_I3;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerInfiniteBalMeteringVirtualOuputEnum.I4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_I4;
                }
            }
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerInfiniteBus)
            {
                // The plain infinite-bus type checks the same four channels as the balanced type,
                // but through HydropowerInfiniteMeteringVirtualOuputEnum.
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerInfiniteMeteringVirtualOuputEnum.E3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_E3;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerInfiniteMeteringVirtualOuputEnum.E4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_E4;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerInfiniteMeteringVirtualOuputEnum.I3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_I3;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerInfiniteMeteringVirtualOuputEnum.I4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_I4;
                }
            }
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerGenParalleling)
            {
                // Paralleling checks the same five channels as dead bus, indexed through
                // HydropowerGenParaMeteringVirtualOuputEnum.
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerGenParaMeteringVirtualOuputEnum.E2] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_E2;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerGenParaMeteringVirtualOuputEnum.E3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_E3;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerGenParaMeteringVirtualOuputEnum.E4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_E4;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerGenParaMeteringVirtualOuputEnum.I3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_I3;
                }
                if (meteringInput[(int)LVEmsGeneratorCtrl.HydropowerGenParaMeteringVirtualOuputEnum.I4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.GENERATOR_I4;
                }
            }

            // Returns NO_ERROR when no branch matched or no checked flag is set.
            return meteringInputError;
        }

        /// <summary>
        /// Returns the PWM rectifier error code for the three-phase and buck-boost types. Any other
        /// rectifier type returns NO_ERROR.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateMeteringInputForPwmRectifier()
        {
            LVEmsGlobal.ErrorType meteringInputError = LVEmsGlobal.ErrorType.NO_ERROR;
            bool[] meteringInput = new bool[(int)LVEmsGlobal.VirtualInputEnum.MaxVirtualInput];
            meteringInput = meteringController.GetInputEnabled();

            if (pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.ThreePhasePWMRectifier)
            {
                // All eight channels are checked in the order E1, I1, E2, I2, E3, I3, E4, I4. For
                // example, E2 and I3 both enabled gives PWMRECT_I3.
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.E1] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_E1;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.I1] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_I1;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.E2] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_E2;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.I2] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_I2;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.E3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_E3;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.I3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_I3;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.E4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_E4;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.I4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_I4;
                }
            }
            else if (pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.PWMWithBuckBoost)
            {
                // The buck-boost branch repeats the three-phase checks with the same enum and
                // order, so both types report the same codes for the same flags.
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.E1] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_E1;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.I1] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_I1;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.E2] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_E2;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.I2] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_I2;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.E3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_E3;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.I3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_I3;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.E4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_E4;
                }
                if (meteringInput[(int)LVEmsPwmRectifier.PwmRectifierMeteringVirtualOuputEnum.I4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.PWMRECT_I4;
                }
            }

            // Returns the last matching code from the active branch, or NO_ERROR.
            return meteringInputError;
        }

        /// <summary>
        /// Returns the STATCOM error code when the function type is StatCom, checking all eight
        /// channels from E1 to I4. Any other type returns NO_ERROR.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateMeteringInputForStatCom()
        {
            LVEmsGlobal.ErrorType meteringInputError = LVEmsGlobal.ErrorType.NO_ERROR;
            bool[] meteringInput = new bool[(int)LVEmsGlobal.VirtualInputEnum.MaxVirtualInput];
            meteringInput = meteringController.GetInputEnabled();

            if (statComController.GetStatComType() == LVEmsStatCom.FunctionType.StatCom)
            {
                // Checks run from E1 up to I4 and each hit overwrites the last. With E1 and E4
                // enabled, STATCOM_E4 is returned.
                if (meteringInput[(int)LVEmsStatCom.StatComMeteringVirtualOuputEnum.E1] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.STATCOM_E1;
                }
                if (meteringInput[(int)LVEmsStatCom.StatComMeteringVirtualOuputEnum.I1] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.STATCOM_I1;
                }
                if (meteringInput[(int)LVEmsStatCom.StatComMeteringVirtualOuputEnum.E2] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.STATCOM_E2;
                }
                if (meteringInput[(int)LVEmsStatCom.StatComMeteringVirtualOuputEnum.I2] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.STATCOM_I2;
                }
                if (meteringInput[(int)LVEmsStatCom.StatComMeteringVirtualOuputEnum.E3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.STATCOM_E3;
                }
                if (meteringInput[(int)LVEmsStatCom.StatComMeteringVirtualOuputEnum.I3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.STATCOM_I3;
                }
                if (meteringInput[(int)LVEmsStatCom.StatComMeteringVirtualOuputEnum.E4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.STATCOM_E4;
                }
                if (meteringInput[(int)LVEmsStatCom.StatComMeteringVirtualOuputEnum.I4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.STATCOM_I4;
                }
            }

            // Returns NO_ERROR when the type is not StatCom or no channel flag is set.
            return meteringInputError;
        }

        /// <summary>
        /// Returns the synchroscope error code when the function type is Synchroscope. Only E3 and
        /// E4 are checked, and E4 takes precedence when both are set.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateMeteringInputForSynchroscope()
        {
            LVEmsGlobal.ErrorType meteringInputError = LVEmsGlobal.ErrorType.NO_ERROR;
            bool[] meteringInput = new bool[(int)LVEmsGlobal.VirtualInputEnum.MaxVirtualInput];
            meteringInput = meteringController.GetInputEnabled();

            if (synchroscopeController.GetSynchroscopeType() == LVEmsSynchroscope.FunctionType.Synchroscope)
            {
                if (meteringInput[(int)LVEmsSynchroscope.SynchroscopeVirtualOuputEnum.E3] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.SYNC_E3;
                }
                if (meteringInput[(int)LVEmsSynchroscope.SynchroscopeVirtualOuputEnum.E4] == true)
                {
                    meteringInputError = LVEmsGlobal.ErrorType.SYNC_E4;
                }
            }

            // Any other synchroscope type returns NO_ERROR.
            return meteringInputError;
        }

        /// <summary>
        /// Returns the home energy error code. It combines type-specific checks with E3, E4 and I4
        /// checks that run for every type. FunctionType and the enums here resolve through the
        /// static import of LVEmsHomeEnergy.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateMeteringInputForHomeEnergy()
        {
            LVEmsGlobal.ErrorType meteringInputError = LVEmsGlobal.ErrorType.NO_ERROR;
            bool[] meteringInput = new bool[(int)LVEmsGlobal.VirtualInputEnum.MaxVirtualInput];
            // The function type is read before the metering flags. Both reads are independent, so
            // their order does not change the result.
            FunctionType homeEnergyType = homeEnergyController.GetHomeEnergyType();
            meteringInput = meteringController.GetInputEnabled();

            switch (homeEnergyType)
            {
                case FunctionType.GridTiedInverter:
                    // A grid-tied inverter checks AI1 only when active current is controlled from
                    // AI1. It checks AI2 only when reactive current is controlled from AI2.
                    if (homeEnergyController.GetHomeEnergyActiveCurrentControl() == ActiveCurrentControlEnum.AI1)
                    {
                        if (meteringInput[(int)HomeEnergyMeteringVirtualOuputEnum.AI1] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.HOME_AI1;
                        }
                    }
                    // AI2 is checked after AI1, so with both control sources set and both flags
                    // enabled, HOME_AI2 is returned.
                    if (homeEnergyController.GetHomeEnergyReactiveCurrentControl() == ReactiveCurrentControlEnum.AI2)
                    {
                        if (meteringInput[(int)HomeEnergyMeteringVirtualOuputEnum.AI2] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.HOME_AI2;
                        }
                    }
                    break;
                case FunctionType.SolarPowerInverterLF:
                    // The low-frequency solar inverter checks I2 and then I3.
                    if (meteringInput[(int)HomeEnergyMeteringVirtualOuputEnum.I2] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.HOME_I2;
                    }
                    if (meteringInput[(int)HomeEnergyMeteringVirtualOuputEnum.I3] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.HOME_I3;
                    }
                    break;
                case FunctionType.SolarWindPowerInverterHF:
                    // The high-frequency solar/wind inverter adds E2 ahead of the same I2 and I3
                    // checks.
                    if (meteringInput[(int)HomeEnergyMeteringVirtualOuputEnum.E2] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.HOME_E2;
                    }
                    if (meteringInput[(int)HomeEnergyMeteringVirtualOuputEnum.I2] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.HOME_I2;
                    }
                    if (meteringInput[(int)HomeEnergyMeteringVirtualOuputEnum.I3] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.HOME_I3;
                    }
                    break;
            }

            // These three checks run after the switch for every home energy type, including types
            // with no case above. Any hit overrides the type-specific result. For example, a
            // grid-tied inverter with AI1 control and both AI1 and E4 enabled ends as HOME_E4.
            if (meteringInput[(int)HomeEnergyMeteringVirtualOuputEnum.E3] == true)
            {
                meteringInputError = LVEmsGlobal.ErrorType.HOME_E3;
            }
            if (meteringInput[(int)HomeEnergyMeteringVirtualOuputEnum.E4] == true)
            {
                meteringInputError = LVEmsGlobal.ErrorType.HOME_E4;
            }
            if (meteringInput[(int)HomeEnergyMeteringVirtualOuputEnum.I4] == true)
            {
                meteringInputError = LVEmsGlobal.ErrorType.HOME_I4;
            }
            // Returns NO_ERROR only when none of the type-specific flags and none of E3, E4 or I4
            // is enabled.
            return meteringInputError;
        }

        /// <summary>
        /// Returns the DFIG error code for the vector-control, single-converter and dual-converter
        /// types. Any other DFIG type returns NO_ERROR.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateMeteringInputForDfig()
        {
            LVEmsGlobal.ErrorType meteringInputError = LVEmsGlobal.ErrorType.NO_ERROR;
            bool[] meteringInput = new bool[(int)PrivoTia.LVEmsGlobal.VirtualInputEnum.MaxVirtualInput];
            meteringInput = meteringController.GetInputEnabled();

            switch (dfigController.GetDfigType())
            {
                case LVEmsDfig.FunctionType.VectorControl:
                    // Vector control checks only AI1, and only when speed control is taken from
                    // AI1.
                    if (dfigController.GetDfigSpeedControl() == LVEmsDfig.SpeedControlEnum.AI1)
                    {
                        if (meteringInput[(int)LVEmsDfig.VectorCtrlMeteringVirtualOuputEnum.AI1] == true)
                        {
                            meteringInputError = LVEmsGlobal.ErrorType.DFIG_AI1;
                        }
                    }
                    break;
                case LVEmsDfig.FunctionType.DfigSingleConverter:
                    // The single-converter type checks six channels in the order AI1, AI2, AI3,
                    // I3, E4, I4 through OneConvMeteringVirtualOutputEnum. The last enabled one
                    // wins.
                    if (meteringInput[(int)LVEmsDfig.OneConvMeteringVirtualOutputEnum.AI1] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_AI1;
                    }
                    if (meteringInput[(int)LVEmsDfig.OneConvMeteringVirtualOutputEnum.AI2] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_AI2;
                    }
                    if (meteringInput[(int)LVEmsDfig.OneConvMeteringVirtualOutputEnum.AI3] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_AI3;
                    }
                    if (meteringInput[(int)LVEmsDfig.OneConvMeteringVirtualOutputEnum.I3] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_I3;
                    }
                    if (meteringInput[(int)LVEmsDfig.OneConvMeteringVirtualOutputEnum.E4] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_E4;
                    }
                    if (meteringInput[(int)LVEmsDfig.OneConvMeteringVirtualOutputEnum.I4] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_I4;
                    }
                    break;
                case LVEmsDfig.FunctionType.DfigDualConverter:
                    // The dual-converter type checks the same six channels in the same order, but
                    // indexes through TwoConvMeteringVirtualOutputEnum, so the array slots may
                    // differ from the single-converter case.
                    if (meteringInput[(int)LVEmsDfig.TwoConvMeteringVirtualOutputEnum.AI1] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_AI1;
                    }
                    if (meteringInput[(int)LVEmsDfig.TwoConvMeteringVirtualOutputEnum.AI2] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_AI2;
                    }
                    if (meteringInput[(int)LVEmsDfig.TwoConvMeteringVirtualOutputEnum.AI3] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_AI3;
                    }
                    if (meteringInput[(int)LVEmsDfig.TwoConvMeteringVirtualOutputEnum.I3] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_I3;
                    }
                    if (meteringInput[(int)LVEmsDfig.TwoConvMeteringVirtualOutputEnum.E4] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_E4;
                    }
                    if (meteringInput[(int)LVEmsDfig.TwoConvMeteringVirtualOutputEnum.I4] == true)
                    {
                        meteringInputError = LVEmsGlobal.ErrorType.DFIG_I4;
                    }
                    break;
            }
            // Returns NO_ERROR when the type has no case here or none of its checked flags is set.
            return meteringInputError;
        }
        #endregion

    }
}
