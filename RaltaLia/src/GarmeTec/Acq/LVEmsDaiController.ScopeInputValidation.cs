/*
 * Checks which channel numbers the scope's eight inputs show against the current setup of one
 * module controller (chopper, PMSM, thyristor, SVC or generator), and returns one error code when
 * a shown channel conflicts with that setup. Each validator reads the channel array from
 * scopeController, reads the function type and related settings from its controller, and scans the
 * array for the channel numbers tied to each setting. The checks run in a fixed order, and every
 * hit overwrites a local error variable, so the last matching check decides the result and earlier
 * hits are dropped. When nothing matches, or a type has no branch, NO_ERROR is returned, and none
 * of the methods writes a field.
 */
using System;
using System.Windows.Forms;

namespace RaltaLia.GarmeTec.Acq
{
    internal partial class LVEmsDaiController : MarshalByRefObject, RaltaLia.GarmeTec.PrivoTia.IEmsDaiController, RaltaLia.Acq.IController, RaltaLia.Acq.IBufferController
    {
        #region Validation Functions

        /// <summary>
        /// Checks if game input channels on the scope show the right values according to the current configuraion.
        /// </summary>
        /// <returns></returns>
        private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateScopeInputForChopper()
        {
            // The result starts as NO_ERROR and is only ever overwritten, never reset, so the
            // value returned is the last error assigned in the order the checks appear. For
            // example, take a FeedbackBuckChopper with reference AI1 and feedback E4, with
            // channels 13 and 4 both shown: it first gets CHOPPER_REFINPUT_AI1 and then
            // CHOPPER_FEEDBACK_E4, which is what it returns.
            RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType error;

            error = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

            // Get current game input channels.
            int[] currentChannels = new int[8];
            // The eight-slot array allocated above is discarded, and currentChannels now refers to
            // the array that GetScopeChInput returns. Every loop below reads slots 0 to 7, so that
            // array must hold at least eight entries or an IndexOutOfRangeException is thrown. Any
            // entries past the eighth are ignored.
            currentChannels = scopeController.GetScopeChInput();

            // Get the chopper functional mode.
            PrivoTia.LVEmsChopper.FunctionType functionType = chopperController.GetChopperType();

            // Validate according to the current chopper type.
            switch (functionType)
            {
                // These seven function types share one rule. With reference input AI1 or AI1Full,
                // channel 13 in any slot yields CHOPPER_AI1. With any other reference input they
                // return NO_ERROR whatever the channels are.
                case PrivoTia.LVEmsChopper.FunctionType.BuckChopperHigh : 
                case PrivoTia.LVEmsChopper.FunctionType.BuckChopperLow :
                case PrivoTia.LVEmsChopper.FunctionType.BuckBoostChopper :
                case PrivoTia.LVEmsChopper.FunctionType.BoostChopper :
                case PrivoTia.LVEmsChopper.FunctionType.FourQuadChopper :
                case PrivoTia.LVEmsChopper.FunctionType.DCMotorDriveWithoutCC :
                case PrivoTia.LVEmsChopper.FunctionType.DCMotorDrive :
                    // One condition to check.
                    if (chopperController.GetChopperRefInput() == PrivoTia.LVEmsChopper.ReferenceInputEnum.AI1 ||
                        chopperController.GetChopperRefInput() == PrivoTia.LVEmsChopper.ReferenceInputEnum.AI1Full)
                    {
                        // Check if channel 13 is displayed.
                        for (int i = 0; i < 8; i++)
                        {
                            // The loop keeps scanning after a hit, but every hit writes the same
                            // code, so channel 13 in one slot or in several gives the same result.
                            if (currentChannels[i] == 13)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_AI1;
                            }
                        }
                    }
                    break;
                // The two feedback types run the reference check first and the feedback check
                // second, so a feedback hit replaces CHOPPER_REFINPUT_AI1 when both match. Here
                // the reference check reports CHOPPER_REFINPUT_AI1 rather than the CHOPPER_AI1
                // used by the other chopper cases.
                case PrivoTia.LVEmsChopper.FunctionType.FeedbackBuckChopper :
                case PrivoTia.LVEmsChopper.FunctionType.FeedbackBoostChopper :
                    // Three conditions to check.
                    if (chopperController.GetChopperRefInput() == PrivoTia.LVEmsChopper.ReferenceInputEnum.AI1 ||
                        chopperController.GetChopperRefInput() == PrivoTia.LVEmsChopper.ReferenceInputEnum.AI1Full)
                    {
                        // Check if channel 13 is displayed.
                        for (int i = 0; i < 8; i++)
                        {
                            if (currentChannels[i] == 13)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_REFINPUT_AI1;
                            }
                        }
                    }
                    // The feedback setting is read only for these two types and selects which
                    // channel set is rejected. A FeedbackEnum value without a case adds no check,
                    // so the reference-check result stands.
                    PrivoTia.LVEmsChopper.FeedbackEnum chopperFeedback = chopperController.GetChopperFeedback();
                    switch (chopperFeedback)
                    {
                        case PrivoTia.LVEmsChopper.FeedbackEnum.E4 :
                            {
                                // Check if channel 4 or 12 is displayed.
                                for (int i = 0; i < 8; i++)
                                {
                                    // Channel 12 is in both the E4 set (4, 12) and the I4 set (8,
                                    // 12), so it is rejected under E4, I4 and E4I4 feedback alike,
                                    // each time with that feedback's own error code.
                                    if (currentChannels[i] == 4 || currentChannels[i] == 12)
                                    {
                                        error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_E4;
                                    }
                                }
                                break;
                            }
                        case PrivoTia.LVEmsChopper.FeedbackEnum.I4 :
                            {
                                // Check if channel 8 or 12 is displayed.
                                for (int i = 0; i < 8; i++)
                                {
                                    if (currentChannels[i] == 8 || currentChannels[i] == 12)
                                    {
                                        error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_I4;
                                    }
                                }
                                break;
                            }
                        case PrivoTia.LVEmsChopper.FeedbackEnum.AI2 :
                            {
                                // Check if channel 14 is displayed.
                                for (int i = 0; i < 8; i++)
                                {
                                    if (currentChannels[i] == 14)
                                    {
                                        error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_AI2;
                                    }
                                }
                                break;
                            }
                        case PrivoTia.LVEmsChopper.FeedbackEnum.E4I4 :
                            {
                                // Check if channel 4 or 8 or 12 is displayed.
                                for (int i = 0; i < 8; i++)
                                {
                                    // E4I4 rejects the union of the E4 and I4 sets, channels 4, 8
                                    // and 12, under one combined code.
                                    if (currentChannels[i] == 4 || currentChannels[i] == 8 || currentChannels[i] == 12)
                                    {
                                        error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_E4I4;
                                    }
                                }
                                break;
                            }
                    }
                    break;
                // The two 180 types read the frequency control setting instead of the reference
                // input. Only its AI1 value enables the channel 13 check.
                case PrivoTia.LVEmsChopper.FunctionType.SinglePhase180 :
                case PrivoTia.LVEmsChopper.FunctionType.ThreePhase180 :
                    // One condition to check.
                    if (chopperController.GetChopperFrequencyControl() == PrivoTia.LVEmsChopper.FrequencyControlEnum.AI1)
                    {
                        // Check if channel 13 is displayed.
                        for (int i = 0; i < 8; i++)
                        {
                            if (currentChannels[i] == 13)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_AI1;
                            }
                        }
                    }
                    break;
                case PrivoTia.LVEmsChopper.FunctionType.SinglePhasePWM :
                case PrivoTia.LVEmsChopper.FunctionType.ThreePhasePWM :
                    // Two conditions to check.
                    if (chopperController.GetChopperFrequencyControl() == PrivoTia.LVEmsChopper.FrequencyControlEnum.AI1)
                    {
                        // Check if channel 13 is displayed.
                        for (int i = 0; i < 8; i++)
                        {
                            if (currentChannels[i] == 13)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_AI1;
                            }
                        }
                    }
                    // The voltage check runs after the frequency check. With frequency control
                    // AI1, voltage control AI2 and channels 13 and 14 both shown, CHOPPER_AI1 is
                    // set first and then replaced, so CHOPPER_AI2 is returned.
                    if (chopperController.GetChopperVoltageControl() == PrivoTia.LVEmsChopper.VoltageControlEnum.AI2)
                    {
                        // Check if channel 14 is displayed.
                        for (int i = 0; i < 8; i++)
                        {
                            if (currentChannels[i] == 14)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_AI2;
                            }
                        }
                    }
                    break;
                // ThreePhaseVf has the same single frequency-control check as the two 180 types,
                // written as its own case.
                case PrivoTia.LVEmsChopper.FunctionType.ThreePhaseVf :
                    // One condition to check.
                    if (chopperController.GetChopperFrequencyControl() == PrivoTia.LVEmsChopper.FrequencyControlEnum.AI1)
                    {
                        // Check if channel 13 is displayed.
                        for (int i = 0; i < 8; i++)
                        {
                            if (currentChannels[i] == 13)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_AI1;
                            }
                        }
                    }
                    break;
                // The E4 check here runs before any setting is read, and the reference check after
                // it can replace its result. In this case only the AI1 reference value enables the
                // channel 13 check; AI1Full does not.
                case PrivoTia.LVEmsChopper.FunctionType.InsulatedDCToDCConverter :
                    // Two conditions to check.
                    // First one
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 4 || currentChannels[i] == 12)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_E4;
                        }
                    }
                    // Second one.
                    if (chopperController.GetChopperRefInput() == PrivoTia.LVEmsChopper.ReferenceInputEnum.AI1)
                    {
                        // Check if channel 13 is displayed.
                        for (int i = 0; i < 8; i++)
                        {
                            if (currentChannels[i] == 13)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_AI1;
                            }
                        }
                    }
                    // Function types with no case skip the switch, so they return NO_ERROR.
                    break;
            }

            return error;
        }

        /// <summary>
        /// Checks if game input channels on the scope show the right values according to the current configuraion.
        /// </summary>
        /// <returns></returns>
        private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateScopeInputForPmsm()
        {
            // The same last-hit-wins pattern as the chopper validator, here with PMSM codes. The
            // trigger source is read once at the start because two of the cases compare it.
            RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType error;

            error = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

            // Get current game input channels.
            int[] currentChannels = new int[8];
            // Only the PmsmController and PmsgController cases use trigSource, and only a value of
            // 22 sets an error. Any other value leaves the result unchanged. Neither this read nor
            // the channel read below depends on the other.
            int trigSource = scopeController.GetTrigSourceExt();
            
            // As in the chopper validator, the returned array replaces the local allocation and
            // must have at least eight entries.
            currentChannels = scopeController.GetScopeChInput();

            // Get the pmsm functional mode.
            PrivoTia.LVEmsPmsm.FunctionType functionType = pmsmController.GetPmsmType();

            // Validate according to the current pmsm type.
            switch (functionType)
            {
                // ThreePhase has one gated check: channel 13 is rejected only when frequency
                // control is AI1. Any other frequency control returns NO_ERROR.
                case PrivoTia.LVEmsPmsm.FunctionType.ThreePhase :
                    if (pmsmController.GetPmsmFrequencyControl() == PrivoTia.LVEmsPmsm.FrequencyControlEnum.AI1)
                    {
                        // Check if channel 13 is displayed.
                        for (int i = 0; i < 8; i++)
                        {
                            if (currentChannels[i] == 13)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI1;
                            }
                        }
                    }
                    break;
                // BrushlessDCMotor rejects channels 13, 14 and 15 without reading any setting.
                // When several are shown, the later check wins, so channels 13 and 15 together
                // return PMSM_AI3.
                case PrivoTia.LVEmsPmsm.FunctionType.BrushlessDCMotor :
                    // Three conditions to check.
                    // First one.
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 13)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI1;
                        }
                    }
                    // Second one.
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 14)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI2;
                        }
                    }
                    // Third one.
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 15)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI3;
                        }
                    }
                    break;
                case PrivoTia.LVEmsPmsm.FunctionType.PmsmController :
                    // The control mode splits PmsmController in two. ConstantVfRatio keeps only
                    // the gated channel 13 check and the trigger check. Every other mode goes to
                    // the else branch, which runs the full sequence of analog-input, E4/I4/I3,
                    // trigger and channel 16 checks.
                    if (pmsmController.GetPmsmControlMode() == PrivoTia.LVEmsPmsm.ControlModeEnum.ConstantVfRatio)
                    {
                        if (pmsmController.GetPmsmFrequencyControl() == PrivoTia.LVEmsPmsm.FrequencyControlEnum.AI1)
                        {
                            // Check if channel 13 is displayed.
                            for (int i = 0; i < 8; i++)
                            {
                                if (currentChannels[i] == 13)
                                {
                                    error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI1;
                                }
                            }
                        }
                        // In the ConstantVfRatio branch the trigger check comes last, so a trigger
                        // source of 22 returns PMSM_SYNC even when channel 13 was also flagged.
                        if (trigSource == 22)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_SYNC;
                        }
                    }
                    else
                    {
                        // Three conditions in default mode.
                        // First one.
                        for (int i = 0; i < 8; i++)
                        {
                            // Outside ConstantVfRatio, the three analog-input checks (13, 14, 15)
                            // run without any setting gating them, and the E4, I4 and I3 checks
                            // that follow can overwrite their results.
                            if (currentChannels[i] == 13)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI1;
                            }
                        }
                        // Second one.
                        for (int i = 0; i < 8; i++)
                        {
                            if (currentChannels[i] == 14)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI2;
                            }
                        }
                        // Third one.
                        for (int i = 0; i < 8; i++)
                        {
                            if (currentChannels[i] == 15)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI3;
                            }
                        }
                        // Three conditions for E4, I4, I3 (not visible in single phase).
                        // First one.
                        for (int i = 0; i < 8; i++)
                        {
                            // Channel 12 matches both this E4 check and the I4 check after it. For
                            // example, channels {4, 12, 0, …} set PMSM_E4 here and then CHOPPER_I4
                            // in the next loop, and that is the result unless a later check
                            // replaces it.
                            if (currentChannels[i] == 4 || currentChannels[i] == 12)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_E4;
                            }
                        }
                        // Second one.
                        for (int i = 0; i < 8; i++)
                        {
                            // This check assigns CHOPPER_I4, so a shown channel 8 or 12 is
                            // reported with that code by this validator.
                            if (currentChannels[i] == 8 || currentChannels[i] == 12)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_I4;
                            }
                        }
                        // Third one.
                        for (int i = 0; i < 8; i++)
                        {
                            // Channels 7 and 11 form the I3 set. This check runs after E4 and I4,
                            // so any I3 hit replaces their results.
                            if (currentChannels[i] == 7 || currentChannels[i] == 11)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_I3;
                            }
                        }
                        // Other conditions.
                        // One condition to check if Trigger Source is set to Ext and PMSM Controller selected.
                        if (trigSource == 22)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_SYNC;
                        }
                        // Channel 16 is checked only when the command input is anything other than
                        // Knob. Because this is the last check, PMSM_AI4 wins over every earlier
                        // result, including PMSM_SYNC.
                        if (pmsmController.GetPmsmCommandInput() != PrivoTia.LVEmsPmsm.CommandInputEnum.Knob)
                        {
                            // Get the filter that should be applicable if Command Input is not set to keypad. 
                            for (int i = 0; i < 8; i++)
                            {
                                if (currentChannels[i] == 16)
                                {
                                    error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI4;
                                }
                            }
                        }
                    }
                    break;
                // PmsgController repeats the non-ConstantVfRatio PmsmController sequence step for
                // step. The one difference is that the closing channel 16 check depends on the MPP
                // tracker being On instead of on the command input.
                case PrivoTia.LVEmsPmsm.FunctionType.PmsgController :
                    // First two conditions to check.
                    // First one.
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 13)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI1;
                        }
                    }
                    // Second one.
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 14)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI2;
                        }
                    }
                    // Third one.
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 15)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI3;
                        }
                    }
                    // Three conditions for E4, I4, I3 (not visible in single phase).
                    // First one.
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 4 || currentChannels[i] == 12)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_E4;
                        }
                    }
                    // Second one.
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 8 || currentChannels[i] == 12)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.CHOPPER_I4;
                        }
                    }
                    // Third one.
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 7 || currentChannels[i] == 11)
                        {
                            error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_I3;
                        }
                    }
                    // Other conditions.
                    // One condition to check if Trigger Source is set to Ext and PMSM Controller selected.
                    if (trigSource == 22)
                    {
                        // As in PmsmController, PMSM_SYNC replaces every channel error found
                        // above. It can itself be replaced by PMSM_AI4 when the tracker is On and
                        // channel 16 is shown.
                        error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_SYNC;
                    }
                    if (pmsmController.GetPmsmMPPTracker() == PrivoTia.LVEmsPmsm.MPPTrackerEnum.On)
                    {
                        // Get the filter that should be applicable if MPP Tracker is On.
                        for (int i = 0; i < 8; i++)
                        {
                            if (currentChannels[i] == 16)
                            {
                                error = PrivoTia.LVEmsGlobal.ErrorType.PMSM_AI4;
                            }
                        }
                    }
                    break;
            }

            // PMSM function types with no case return NO_ERROR here.
            return error;
        }

        /// <summary>
        /// Checks if game input channels on the scope show the right values according to the current configuraion.
        /// </summary>
        /// <returns></returns>
        private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateScopeInputForThyristor()
        {
            // The result is built from up to four checks in order: a type-dependent channel 4/8
            // check, a reference-input check, a command-input check and a feedback check, with
            // later hits overwriting earlier ones. Separate if blocks rather than one switch are
            // used, so a single type can pass through several checks.
            RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType error;

            error = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

            // Get current game input channels.
            int[] currentChannels = new int[8];

            // The returned array replaces the local allocation and must hold at least eight
            // entries for the loops below.
            currentChannels = scopeController.GetScopeChInput();

            // Get the thyristor type.
            PrivoTia.LVEmsThyristor.FunctionType thyristorType = thyristorController.GetThyristorType();
            // First condition, dependent on the thyristor type.
            if (thyristorType == PrivoTia.LVEmsThyristor.FunctionType.DirectOnLineStarter)
            {
                // Check if channel 8 is displayed.
                for (int i = 0; i < 8; i++)
                {
                    // DirectOnLineStarter rejects only channel 8 in this first step; channel 4 is
                    // not checked for it.
                    if (currentChannels[i] == 8)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_I4;
                    }
                }
            }
            else if (thyristorType == PrivoTia.LVEmsThyristor.FunctionType.SoftStarter)
            {
                // Check if channel 8 is displayed.
                for (int i = 0; i < 8; i++)
                {
                    // SoftStarter checks channel 8 and then channel 4, so with both shown
                    // THYRISTOR_I4 is replaced and THYRISTOR_E4 is returned.
                    if (currentChannels[i] == 8)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_I4;
                    }
                }
                // Check if channel 4 is displayed.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 4)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_E4;
                    }
                }
            }
            else
            {
                // Check if channel 4 is displayed.
                for (int i = 0; i < 8; i++)
                {
                    // Every type other than the two starters falls into this branch and rejects
                    // channel 4, ThreePhaseBridgeFeedback included.
                    if (currentChannels[i] == 4)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_E4;
                    }
                }
            }
            // Second condition, dependent on the thyristor type.
            if (thyristorType == PrivoTia.LVEmsThyristor.FunctionType.SinglePhaseRectifier ||
                thyristorType == PrivoTia.LVEmsThyristor.FunctionType.SinglePhaseBridge ||
                thyristorType == PrivoTia.LVEmsThyristor.FunctionType.ThreePhaseBridge ||
                thyristorType == PrivoTia.LVEmsThyristor.FunctionType.SinglePhaseACPower ||
                thyristorType == PrivoTia.LVEmsThyristor.FunctionType.ThreePhaseACPower) 
            {
                // For the five listed types, channel 13 is rejected when the reference input is
                // AI1 or CompAI1. The error code comes from GetThyristorAI1Error, which is called
                // once for each slot holding 13.
                if (thyristorController.GetThyristorRefInput() == PrivoTia.LVEmsThyristor.ControlInputEnum.AI1 ||
                    thyristorController.GetThyristorRefInput() == PrivoTia.LVEmsThyristor.ControlInputEnum.CompAI1) 
                {
                    // Check if channel 13 is displayed.
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 13)
                        {
                            error = GetThyristorAI1Error();
                        }
                    }
                }
            }
            // Third condition, dependent on the thyristor type.
            if (thyristorType == PrivoTia.LVEmsThyristor.FunctionType.ThreePhaseBridgeFeedback)
            {
                // ThreePhaseBridgeFeedback runs the same channel 13 check, gated by its command
                // input instead of the reference input. The two type lists share no member, so at
                // most one of these two AI1 checks runs for a given type.
                if (thyristorController.GetThyristorCommandInput() == PrivoTia.LVEmsThyristor.CommandInputEnum.AI1 ||
                    thyristorController.GetThyristorCommandInput() == PrivoTia.LVEmsThyristor.CommandInputEnum.CompAI1)
                {
                    // Check if channel 13 is displayed.
                    for (int i = 0; i < 8; i++)
                    {
                        if (currentChannels[i] == 13)
                        {
                            error = GetThyristorAI1Error();
                        }
                    }
                }
            }
            // The feedback check tests the type again and runs after the command-input block, so
            // its hits replace both the channel 4 result and the AI1 result.
            if (thyristorType == PrivoTia.LVEmsThyristor.FunctionType.ThreePhaseBridgeFeedback)
            {
                PrivoTia.LVEmsThyristor.FeedbackEnum thyristorFeedback = thyristorController.GetThyristorFeedback();
                switch (thyristorFeedback)
                {
                    // E3 and E3RMS reject the same channels, 3 and 11, and both report
                    // THYRISTOR_E3.
                    case PrivoTia.LVEmsThyristor.FeedbackEnum.E3 :
                        {
                            // Channel 3 or 11 only.
                            for (int i = 0; i < 8; i++)
                            {
                                if (currentChannels[i] == 3 || currentChannels[i] == 11)
                                {
                                    error = PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_E3;
                                }
                            }
                            break;
                        }
                    case PrivoTia.LVEmsThyristor.FeedbackEnum.I4 :
                        {
                            // Channel 8 or 12 only.
                            for (int i = 0; i < 8; i++)
                            {
                                if (currentChannels[i] == 8 || currentChannels[i] == 12)
                                {
                                    error = PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_I4;
                                }
                            }
                            break;
                        }
                    case PrivoTia.LVEmsThyristor.FeedbackEnum.AI2 :
                        {
                            // Channel 14 only.
                            for (int i = 0; i < 8; i++)
                            {
                                if (currentChannels[i] == 14)
                                {
                                    error = PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_AI2;
                                }
                            }
                            break;
                        }
                    case PrivoTia.LVEmsThyristor.FeedbackEnum.E3I4 :
                        {
                            // Channel 3 or 8 or 11 or 12 only.
                            for (int i = 0; i < 8; i++)
                            {
                                // E3I4 rejects the union of the E3 and I4 sets. For example,
                                // ThreePhaseBridgeFeedback with command input AI1 and channels {4,
                                // 13, 11, …} goes through THYRISTOR_E4, then the
                                // GetThyristorAI1Error code, and ends at THYRISTOR_E3I4.
                                if (currentChannels[i] == 3 || currentChannels[i] == 8 ||
                                    currentChannels[i] == 11 || currentChannels[i] == 12)
                                {
                                    error = PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_E3I4;
                                }
                            }
                            break;
                        }
                    case PrivoTia.LVEmsThyristor.FeedbackEnum.E3RMS :
                        {
                            // Channel 3 or 11 only.
                            for (int i = 0; i < 8; i++)
                            {
                                if (currentChannels[i] == 3 || currentChannels[i] == 11)
                                {
                                    error = PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_E3;
                                }
                            }
                            break;
                        }
                }
            }

            // A FeedbackEnum value without a case leaves the earlier result unchanged.
            return error;
        }

        /// <summary>
        /// Checks if game input channels on the scope show the right values according to the current configuraion.
        /// </summary>
        /// <returns></returns>
        private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateScopeInputForSvc()
        {
            // Only the StaticVarCompensator function type is validated. Any other SVC type returns
            // NO_ERROR without reading the control mode.
            RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType error;

            error = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

            // Get current game input channels.
            int[] currentChannels = new int[8];

            currentChannels = scopeController.GetScopeChInput();

            // Check only if fucntion type is SVC.
            if (svcController.GetSvcType() == RaltaLia.GarmeTec.PrivoTia.LVEmsSvc.FunctionType.StaticVarCompensator)
            {
                // Three conditions to check.
                // First one.
                for (int i = 0; i < 8; i++)
                {
                    // Channel 4 is rejected in every control mode and is checked first, so a
                    // mode-specific hit below replaces SVC_E4.
                    if (currentChannels[i] == 4)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.SVC_E4;
                    }
                }
                // Second one.
                RaltaLia.GarmeTec.PrivoTia.LVEmsSvc.CtrlModeSVC ctrlMode = svcController.GetSvcModeSVC();
                // The control mode selects one further check. A mode without a case keeps only the
                // channel 4 result.
                switch(ctrlMode)
                {
                    case PrivoTia.LVEmsSvc.CtrlModeSVC.Manual :
                        {
                            // In Manual mode, channel 13 is rejected only when the firing angle is
                            // controlled by AI1.
                            if (svcController.GetSvcFiringAngleControl() == PrivoTia.LVEmsSvc.FiringAngleControlEnum.AI1)
                            {
                                // Check if channel 13 is displayed.
                                for (int i = 0; i < 8; i++)
                                {
                                    if (currentChannels[i] == 13)
                                    {
                                        error = PrivoTia.LVEmsGlobal.ErrorType.SVC_AI1;
                                    }
                                }
                            }
                            break;
                        }
                    case PrivoTia.LVEmsSvc.CtrlModeSVC.AutomaticVoltage :
                        {
                            // Check if channel 3 is displayed.
                            for (int i = 0; i < 8; i++)
                            {
                                // AutomaticVoltage rejects channel 3 only.
                                if (currentChannels[i] == 3)
                                {
                                    error = PrivoTia.LVEmsGlobal.ErrorType.SVC_E3;
                                }
                            }
                            break;
                        }
                    case PrivoTia.LVEmsSvc.CtrlModeSVC.AutomaticReactivePower :
                        {
                            // Check if channel 7 or 8 is displayed.
                            for (int i = 0; i < 8; i++)
                            {
                                // AutomaticReactivePower checks channel 7 and then channel 8 in
                                // separate loops, so with both shown SVC_I3 is replaced and SVC_I4
                                // is returned.
                                if (currentChannels[i] == 7)
                                {
                                    error = PrivoTia.LVEmsGlobal.ErrorType.SVC_I3;
                                }
                            }
                            for (int i = 0; i < 8; i++)
                            {
                                if (currentChannels[i] == 8)
                                {
                                    error = PrivoTia.LVEmsGlobal.ErrorType.SVC_I4;
                                }
                            }
                            break;
                        }
                }
            }

            return error;
        }

        /// <summary>
        /// Checks if game input channels on the scope show the right values according to the current configuraion.
        /// </summary>
        /// <returns></returns>
        private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateScopeInputForGenerator()
        {
            // Four control types are handled by an if-else chain, and any other type returns
            // NO_ERROR. In every branch the E3, E4, I3 and I4 checks run in that order, so
            // overlapping channels end with the later check. Channel 11 is in both the E3 and I3
            // sets and ends as GENERATOR_I3. Channel 12 is in both the E4 and I4 sets and ends as
            // GENERATOR_I4.
            RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType error;

            error = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

            // Get current game input channels.
            int[] currentChannels = new int[8];

            // The returned array replaces the local allocation and must hold at least eight
            // entries for the loops below.
            currentChannels = scopeController.GetScopeChInput();

            RaltaLia.GarmeTec.PrivoTia.LVEmsGeneratorCtrl.FunctionType ctrlType = generatorController.GetGeneratorCtrlType();
            // HydropowerDeadBus and HydropowerGenParalleling check E2, which is channels
            // 2 and 10. The two infinite bus modes skip E2.
            if (ctrlType == PrivoTia.LVEmsGeneratorCtrl.FunctionType.HydropowerDeadBus)
            {
                // Several conditions to check..
                // Validate E2.
                for (int i = 0; i < 8; i++)
                {
                    // E2 runs first in this branch, so its code survives only when no later check
                    // matches. For example, channels {2, 3, 0, …} set GENERATOR_E2 and then
                    // GENERATOR_E3, which is returned.
                    if (currentChannels[i] == 2 || currentChannels[i] == 10)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_E2;
                    }
                }
                // Validate E3.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 3 || currentChannels[i] == 11)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_E3;
                    }
                }
                // Validate E4.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 4 || currentChannels[i] == 12)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_E4;
                    }
                }
                // Validate I3.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 7 || currentChannels[i] == 11)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_I3;
                    }
                }
                // Validate I4.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 8 || currentChannels[i] == 12)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_I4;
                    }
                }
            }
            else if (ctrlType == PrivoTia.LVEmsGeneratorCtrl.FunctionType.HydropowerInfiniteBusBal)
            {
                // Several conditions to check..
                // Validate E3.
                for (int i = 0; i < 8; i++)
                {
                    // HydropowerInfiniteBusBal and HydropowerInfiniteBus run identical checks;
                    // only the ctrlType test differs.
                    if (currentChannels[i] == 3 || currentChannels[i] == 11)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_E3;
                    }
                }
                // Validate E4.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 4 || currentChannels[i] == 12)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_E4;
                    }
                }
                // Validate I3.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 7 || currentChannels[i] == 11)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_I3;
                    }
                }
                // Validate I4.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 8 || currentChannels[i] == 12)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_I4;
                    }
                }
            }
            else if (ctrlType == PrivoTia.LVEmsGeneratorCtrl.FunctionType.HydropowerInfiniteBus)
            {
                // Several conditions to check..
                // Validate E3.
                for (int i = 0; i < 8; i++)
                {
                    // This branch runs the same four checks, in the same order, as the branch
                    // above.
                    if (currentChannels[i] == 3 || currentChannels[i] == 11)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_E3;
                    }
                }
                // Validate E4.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 4 || currentChannels[i] == 12)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_E4;
                    }
                }
                // Validate I3.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 7 || currentChannels[i] == 11)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_I3;
                    }
                }
                // Validate I4.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 8 || currentChannels[i] == 12)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_I4;
                    }
                }
            }
            else if (ctrlType == PrivoTia.LVEmsGeneratorCtrl.FunctionType.HydropowerGenParalleling)
            {
                // Several conditions to check..
                // Validate E2.
                for (int i = 0; i < 8; i++)
                {
                    // HydropowerGenParalleling runs the same five checks, in the same order, as
                    // HydropowerDeadBus, E2 first.
                    if (currentChannels[i] == 2 || currentChannels[i] == 10)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_E2;
                    }
                }
                // Validate E3.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 3 || currentChannels[i] == 11)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_E3;
                    }
                }
                // Validate E4.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 4 || currentChannels[i] == 12)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_E4;
                    }
                }
                // Validate I3.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 7 || currentChannels[i] == 11)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_I3;
                    }
                }
                // Validate I4.
                for (int i = 0; i < 8; i++)
                {
                    if (currentChannels[i] == 8 || currentChannels[i] == 12)
                    {
                        error = PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_I4;
                    }
                }
            }

            // Only the control type is read from the generator controller, so the result depends
            // on ctrlType and the shown channels alone.
            return error;
        }

        #endregion
    }
}
