using System;
using RaltaLia.GarmeTec.PrivoTia;
using static RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal;


namespace RaltaLia.GarmeTec.Acq
{
    /// <summary> Implements the controller interface. </summary>
    ///
    /// <seealso cref="T:RaltaLia.GarmeTec.PrivoTia.IEmsDaiController"/>
    public partial class LVEmsDaiController : MarshalByRefObject, PrivoTia.IEmsDaiController, RaltaLia.Acq.IController, RaltaLia.Acq.IBufferController
    {
        /// <summary>   Validates the metering input for chopper. </summary>
        ///
        /// <returns>   The metering input for chopper. </returns>
        private ErrorType ValidateMeteringInputForChopper()
        {
            // None is returned only if no check below finds its input enabled. When several inputs
            // clash, each later assignment replaces the earlier one, so the last matching check in
            // source order decides the single warning. Reordering the checks changes which warning
            // the user sees.
            ErrorType retVal = ErrorType.None;
            bool[] analogInput = new bool[16];
            // Each entry is true when metering has put that analog channel in input-configuration
            // mode. The code reads indices up to 11, so it relies on the returned array having at
            // least 12 entries.
            analogInput = meteringController.GetInputEnabled();

            // Function types with no case here add no check and return None.
            switch (chopperController.GetChopperType())
            {
                case LVEmsChopper.FunctionType.TwoLevelBuck:
                case LVEmsChopper.FunctionType.TwoLevelBoost:
                case LVEmsChopper.FunctionType.TwoLevelBuckBoost:
                case LVEmsChopper.FunctionType.TwoLevelCuk:
                case LVEmsChopper.FunctionType.TwoLevelIDCBis:
                case LVEmsChopper.FunctionType.CurrentLimitedChopper:
                case LVEmsChopper.FunctionType.BidirectionalCurrentLimitedChopper:
                    // ScopeAI1 is treated like AI1. Both share the channel at index 8.
                    if (chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI1 || chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.ScopeAI1)
                    {
                        //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                        if (analogInput[8] == true)
                        {
                            retVal = ErrorType.W_CHP_InputConfigAI1;
                        }
                    }
                    break;
                // These two types check the reference input first and then the feedback. A
                // feedback conflict overwrites the reference warning, so at most one code comes
                // back.
                case LVEmsChopper.FunctionType.TwoLevelDeadTimeControlledBuck:
                case LVEmsChopper.FunctionType.TwoLevelDeadTimeControlledBoost:
                    if (chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI1 || chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.ScopeAI1)
                    {
                        //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                        if (analogInput[8] == true)
                        {
                            // For these two types a conflict on index 8 reports the AI3 code, not
                            // the AI1 code used by the cases above.
                            retVal = ErrorType.W_CHP_InputConfigAI3;
                        }
                    }
                    // Feedback values with no case here leave the reference-input result
                    // unchanged.
                    switch (chopperController.GetChopperFeedback())
                    {
                        // Index 6 is the current sensor, shared by every chopping module.
                        case LVEmsChopper.FeedbackEnum.Current:
                            //If the module is chopping the Current, Since v2.0 where there is only a single current sensor the same current sensor is used for either Chopping module
                            if (analogInput[6] == true)
                            {
                                retVal = ErrorType.W_CHP_InputConfigCurrent;
                            }
                            break;
                        case LVEmsChopper.FeedbackEnum.Voltage:
                            //If the module is chopping the Voltage.
                            if (analogInput[7] == true)
                            {
                                retVal = ErrorType.W_CHP_InputConfigVoltage;
                            }
                            break;
                        case LVEmsChopper.FeedbackEnum.ExternalInput:
                            //If the module is chopping with an External Input. It is in the range of AI4.
                            if (analogInput[9] == true)
                            {
                                retVal = ErrorType.W_CHP_InputConfigExternalInput;
                            }
                            break;
                        // This is the combined code. It is set when index 6, index 7 or both are
                        // enabled, so the caller cannot tell which one clashed.
                        case LVEmsChopper.FeedbackEnum.CurrentOrVoltage:
                            //If the module is chopping with a Current or a Voltage.
                            if (analogInput[6] == true || analogInput[7] == true)
                            {
                                retVal = ErrorType.W_CHP_InputConfigAI1AI2;
                            }
                            break;
                    }
                    break;
                // These types need index 8 only when the frequency is controlled internally. With
                // external frequency control they always return None.
                case LVEmsChopper.FunctionType.SmallSignalTransferFunctionIDC:
                case LVEmsChopper.FunctionType.XRLIDC:
                    if (chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.Internal)
                    {
                        if (analogInput[8] == true)
                        {
                            retVal = ErrorType.W_CHP_InputConfigAI1;
                        }
                    }
                    break;
                // Two independent checks. If both indices 8 and 9 clash, the voltage-control code
                // for index 9 wins because it is assigned last.
                case LVEmsChopper.FunctionType.XRLVDC:
                case LVEmsChopper.FunctionType.SmallSignalTransferFunctionVDC:
                    if (chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.Internal)
                    {
                        //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                        if (analogInput[8] == true)
                        {
                            retVal = ErrorType.W_CHP_InputConfigAI1;
                        }
                    }
                    if (chopperController.GetChopperVoltageControl() == LVEmsChopper.VoltageControlEnum.External)
                    {
                        if (analogInput[9] == true)
                        {
                            retVal = ErrorType.W_CHP_InputConfigAI2;
                        }
                    }

                    break;
                case LVEmsChopper.FunctionType.PeriodicCommutationCSI:
                    if (chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.Internal)
                    {
                        if (analogInput[8] == true)
                        {
                            retVal = ErrorType.W_CHP_InputConfigAI1;
                        }
                    }
                    break;
                // The current input at index 6 is always checked. The reference-input check comes
                // after it, so an AI1 conflict replaces the current warning. Only plain AI1 is
                // tested here; ScopeAI1 is not.
                case LVEmsChopper.FunctionType.TwoLevelSMRB:
                    if (analogInput[6] == true)
                    {
                        retVal = ErrorType.W_CHP_InputConfigSMRBCurrent;
                    }
                    if (chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI1)
                    {
                        if (analogInput[8] == true)
                        {
                            retVal = ErrorType.W_CHP_InputConfigAI1;
                        }
                    }
                    break;
            }
            return retVal;
        }

        /// <summary>   Validates the metering input for PMSM. </summary>
        ///
        /// <returns>   The metering input for PMSM. </returns>
        private ErrorType ValidateMeteringInputForPmsm()
        {
            // The same last-match-wins rule holds. For example, in VControlled with indices 8 and
            // 10 both enabled, the result is the AI3 code, not the AI1 code.
            ErrorType retVal = ErrorType.None;
            bool[] analogInput = new bool[16];
            // Indices up to 11 are read below.
            analogInput = meteringController.GetInputEnabled();

            // PMSM types with no case here return None.
            switch (pmsmController.GetPmsmType())
            {
                // Index 8 matters only under internal frequency control.
                case LVEmsPmsm.FunctionType.Open:
                    if (pmsmController.GetPmsmFrequencyControl() == LVEmsPmsm.FrequencyControlEnum.Internal)
                    {
                        if (analogInput[8] == true)
                        {
                            retVal = ErrorType.W_PMSM_InputConfigAI1;
                        }
                    }
                    break;
                // All three inputs are always needed in this mode. The highest listed clash is
                // reported.
                case LVEmsPmsm.FunctionType.VControlled:
                    if (analogInput[8] == true)
                    {
                        retVal = ErrorType.W_PMSM_InputConfigAI1;
                    }
                    if (analogInput[9] == true)
                    {
                        retVal = ErrorType.W_PMSM_InputConfigAI2;
                    }
                    if (analogInput[10] == true)
                    {
                        retVal = ErrorType.W_PMSM_InputConfigAI3;
                    }
                    break;
                // The ImpedanceRatio branch checks seven channels. Other control modes besides
                // Scalar and ImpedanceRatio add no check.
                case LVEmsPmsm.FunctionType.VFController:
                    if (pmsmController.GetPmsmControlMode() == LVEmsPmsm.ControlModeEnum.Scalar)
                    {
                        if (pmsmController.GetPmsmFrequencyControl() == LVEmsPmsm.FrequencyControlEnum.Internal)
                        {
                            //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                            if (analogInput[8] == true)
                            {
                                retVal = ErrorType.W_PMSM_InputConfigAI1;
                            }
                        }
                    }
                    else if (pmsmController.GetPmsmControlMode() == LVEmsPmsm.ControlModeEnum.ImpedanceRatio)
                    {
                        if (analogInput[8] == true)
                        {
                            retVal = ErrorType.W_PMSM_InputConfigAI1;
                        }
                        if (analogInput[9] == true)
                        {
                            retVal = ErrorType.W_PMSM_InputConfigAI2;
                        }
                        if (analogInput[10] == true)
                        {
                            retVal = ErrorType.W_PMSM_InputConfigAI3;
                        }
                        // The codes AI4 to AI6 map to indices 5 to 7. This is a different mapping
                        // from the one that gives AI1 to AI3 at indices 8 to 10.
                        if (analogInput[5] == true)
                        {
                            retVal = ErrorType.W_PMSM_InputConfigAI4;
                        }
                        if (analogInput[6] == true)
                        {
                            retVal = ErrorType.W_PMSM_InputConfigAI5;
                        }
                        if (analogInput[7] == true)
                        {
                            retVal = ErrorType.W_PMSM_InputConfigAI6;
                        }
                        // Index 11 is checked for every command input except AI2. With an AI2
                        // command input, index 11 is ignored.
                        if (pmsmController.GetPmsmCommandInput() != LVEmsPmsm.CommandInputEnum.AI2)
                        {
                            if (analogInput[11] == true)
                            {
                                retVal = ErrorType.W_PMSM_InputConfigAI7;
                            }
                        }
                    }
                    break;
                // Channels AI1 to AI6 are always required. AI7 is required only with an external
                // tracker.
                case LVEmsPmsm.FunctionType.MPPTrackerC:
                    if (analogInput[8] == true)
                    {
                        retVal = ErrorType.W_PMSM_InputConfigAI1;
                    }
                    if (analogInput[9] == true)
                    {
                        retVal = ErrorType.W_PMSM_InputConfigAI2;
                    }
                    if (analogInput[10] == true)
                    {
                        retVal = ErrorType.W_PMSM_InputConfigAI3;
                    }
                    if (analogInput[5] == true)
                    {
                        retVal = ErrorType.W_PMSM_InputConfigAI4;
                    }
                    if (analogInput[6] == true)
                    {
                        retVal = ErrorType.W_PMSM_InputConfigAI5;
                    }
                    if (analogInput[7] == true)
                    {
                        retVal = ErrorType.W_PMSM_InputConfigAI6;
                    }
                    // This check comes last, so with an external tracker an index 11 clash
                    // overrides every other code.
                    if (pmsmController.GetPmsmMPPTracker() == LVEmsPmsm.MPPTrackerEnum.External)
                    {
                        if (analogInput[11] == true)
                        {
                            retVal = ErrorType.W_PMSM_InputConfigAI7;
                        }
                    }
                    break;
            }
            return retVal;
        }

        /// <summary>   Validates the metering input for Thyristor. </summary>
        ///
        /// <returns>   The metering input for Thyristor. </returns>
        private ErrorType ValidateMeteringInputForThyristor()
        {
            // The SCR branches set a first result. The reference, command and feedback checks
            // further down may overwrite it.
            ErrorType retVal = ErrorType.None;
            bool[] analogInput = new bool[16];
            // Indices 4 and 6 to 9 are read below.
            analogInput = meteringController.GetInputEnabled();

            //For the SCR Converter
            if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SCRConverter)
            {
                if (analogInput[7] == true)
                {
                    retVal = ErrorType.W_THY_InputConfigAI3;
                }
            }
            else if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseSCRConverter)
            {
                if (analogInput[7] == true)
                {
                    retVal = ErrorType.W_THY_InputConfigAI3;
                }
                if (analogInput[6] == true)
                {
                    retVal = ErrorType.W_THY_InputConfigAI2;
                }
            }
            else
            {
                if (analogInput[6] == true)
                {
                    retVal = ErrorType.W_THY_InputConfigAI2;
                }
            }
                // This condition has no braces, so it governs only the AI1 check below it. Index 8
                // is tested here only for these five types, and only when their reference input is
                // AI1 or ScopeAI1.
                if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SlipPower || thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ReversiblePhaseAngle || thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ControlledRectifierFilter || thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SwitchablePhaseAngleController || thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SwitchablePhaseAngleControllerControllable)
                if (thyristorController.GetThyristorRefInput() == LVEmsThyristor.ControlInputEnum.AI1 || thyristorController.GetThyristorRefInput() == LVEmsThyristor.ControlInputEnum.ScopeAI1)
                {
                    //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                    if (analogInput[8] == true)
                    {
                        // The code for AI1 comes from GetThyristorAI1Error, so it can differ from
                        // the fixed codes in this method. Because it is assigned after the
                        // type-specific checks above, it replaces any code they set.
                        retVal = GetThyristorAI1Error();
                    }
                }

            // This runs after the reference-input check, so an Inverter whose command input is AI2
            // or ScopeAI2 still ends up testing index 8. A code set here replaces any earlier one.
            if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.Inverter)
            {
                if (thyristorController.GetThyristorCommandInput() == LVEmsThyristor.CommandInputEnum.AI2 || thyristorController.GetThyristorCommandInput() == LVEmsThyristor.CommandInputEnum.ScopeAI2)
                {
                    //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                    if (analogInput[8] == true)
                    {
                        retVal = GetThyristorAI1Error();
                    }
                }
            }

                // The feedback checks come last for an Inverter, so a feedback conflict wins over
                // any code set for the command input above.
                if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.Inverter)
            {
                // Feedback values with no case here add no check, and any earlier code is kept.
                switch (thyristorController.GetThyristorFeedback())
                {
                    case LVEmsThyristor.FeedbackEnum.Current:
                        // The AI4 code is reported for index 4 here, even though other methods in
                        // this class use index 4 for other input names.
                        if (analogInput[4] == true)
                        {
                            retVal = ErrorType.W_THY_InputConfigAI4;
                        }
                        break;
                    case LVEmsThyristor.FeedbackEnum.Voltage:
                        if (analogInput[7] == true)
                        {
                            retVal = ErrorType.W_THY_InputConfigAI3;
                        }
                        break;
                    case LVEmsThyristor.FeedbackEnum.ExternalCurrentLoop:
                        if (analogInput[9] == true)
                        {
                            retVal = ErrorType.W_THY_InputConfigAI5;
                        }
                        break;
                    // One code covers both sensors. It is set when index 4, index 7 or both are
                    // enabled.
                    case LVEmsThyristor.FeedbackEnum.CurrentorVoltage:
                        if (analogInput[4] == true || analogInput[7] == true)
                        {
                            retVal = ErrorType.W_THY_InputConfigAI4AI3;
                        }
                        break;
                    // Only index 4 is tested here, not index 7.
                    case LVEmsThyristor.FeedbackEnum.CurrentorVoltageRefAI1:
                        //If the Current is configured as feedback & AI1 input configuration is set for the AI4
                        if (analogInput[4] == true)
                        {
                            retVal = ErrorType.W_THY_InputConfigAI4;
                        }
                        break;
                }
            }
            return retVal;

        }
        /// <summary>   Validates the metering input for SVC. </summary>
        ///
        /// <returns>   The metering input for SVC. </returns>
        private ErrorType ValidateMeteringInputForSvc()
        {
            // Only the SVC function type is checked. Any other type returns None.
            ErrorType retVal = ErrorType.None;
            bool[] analogInput = new bool[16];
            analogInput = meteringController.GetInputEnabled();

            if (svcController.GetSvcType() == LVEmsSvc.FunctionType.SVC)
            {
                //If AI2 is configured and if the Input Configuration mode is active for the AI2.
                if (analogInput[6] == true)
                {
                    retVal = ErrorType.W_SVC_InputConfigAI2;
                }

                switch (svcController.GetSvcModeSVC())
                {
                    case LVEmsSvc.CtrlModeSVC.FixedFiringAngle:
                        // Index 8 matters only when the firing angle is controlled internally.
                        if (svcController.GetSvcFiringAngleControl() == LVEmsSvc.FiringAngleControlEnum.Internal)
                        {
                            //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                            if (analogInput[8] == true)
                            {
                                retVal = ErrorType.W_SVC_InputConfigAI1;
                            }
                        }
                        break;
                    case LVEmsSvc.CtrlModeSVC.CurrentLoop:
                        //If AI5 is configured and if the Input Configuration mode is active for the AI5.
                        if (analogInput[4] == true)
                        {
                            retVal = ErrorType.W_SVC_InputConfigAI5;
                        }
                        break;
                    // If both index 5 and index 7 are enabled, the AI4 code is returned because it
                    // is assigned last.
                    case LVEmsSvc.CtrlModeSVC.VoltageCurrentLoop:
                        //If AI3 is configured and if the Input Configuration mode is active for the AI3.
                        if (analogInput[5] == true)
                        {
                            retVal = ErrorType.W_SVC_InputConfigAI3;
                        }
                        //If AI4 is configured and if the Input Configuration mode is active for the AI4.
                        if (analogInput[7] == true)
                        {
                            retVal = ErrorType.W_SVC_InputConfigAI4;
                        }
                        break;
                }
            }
            return retVal;
        }
        /// <summary>   Validates the metering input for Generator. </summary>
        ///
        /// <returns>   The metering input for Generator. </returns>
        private ErrorType ValidateMeteringInputForGenerator()
        {
            // The four generator types share the checks on indices 4 to 7. Only
            // ExcitationAndBrakingChopper and SingleUnitBraking also need index 2. Any other type
            // returns None.
            ErrorType retVal = ErrorType.None;
            bool[] analogInput = new bool[16];
            analogInput = meteringController.GetInputEnabled();

            if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.ExcitationAndBrakingChopper)
            {
                //If AI2 is configured and if the Input Configuration mode is active for the AI2.
                if (analogInput[2] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI2;
                }
                //If AI4 is configured and if the Input Configuration mode is active for the AI4.
                if (analogInput[4] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI4;
                }
                //If AI6 is configured and if the Input Configuration mode is active for the AI6.
                if (analogInput[6] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI6;
                }
                //If AI5 is configured and if the Input Configuration mode is active for the AI5.
                if (analogInput[5] == true)
                {
                    // Index 5 is tested after index 6, so when both are enabled the AI6 code is
                    // replaced by AI5, and then by AI7 if index 7 is enabled.
                    retVal = ErrorType.W_GEN_InputConfigAI5;
                }
                //If AI7 is configured and if the Input Configuration mode is active for the AI7.
                if (analogInput[7] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI7;
                }
            }
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.BrakingSelfFedChopper)
            {
                //If AI4 is configured and if the Input Configuration mode is active for the AI4.
                if (analogInput[4] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI4;
                }
                //If AI6 is configured and if the Input Configuration mode is active for the AI6.
                if (analogInput[6] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI6;
                }
                //If AI5 is configured and if the Input Configuration mode is active for the AI5.
                if (analogInput[5] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI5;
                }
                //If AI7 is configured and if the Input Configuration mode is active for the AI7.
                if (analogInput[7] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI7;
                }
            }
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.BrakingRectifier)
            {
                //If AI4 is configured and if the Input Configuration mode is active for the AI4.
                if (analogInput[4] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI4;
                }
                //If AI6 is configured and if the Input Configuration mode is active for the AI6.
                if (analogInput[6] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI6;
                }
                //If AI5 is configured and if the Input Configuration mode is active for the AI5.
                if (analogInput[5] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI5;
                }
                //If AI7 is configured and if the Input Configuration mode is active for the AI7.
                if (analogInput[7] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI7;
                }
            }
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.SingleUnitBraking)
            {
                //If AI2 is configured and if the Input Configuration mode is active for the AI2.
                if (analogInput[2] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI2;
                }
                //If AI4 is configured and if the Input Configuration mode is active for the AI4.
                if (analogInput[4] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI4;
                }
                //If AI6 is configured and if the Input Configuration mode is active for the AI6.
                if (analogInput[6] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI6;
                }
                //If AI5 is configured and if the Input Configuration mode is active for the AI5.
                if (analogInput[5] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI5;
                }
                //If AI7 is configured and if the Input Configuration mode is active for the AI7.
                if (analogInput[7] == true)
                {
                    retVal = ErrorType.W_GEN_InputConfigAI7;
                }
            }
            return retVal;
        }
        /// <summary>   Validates the metering input for PWM Rectifier. </summary>
        ///
        /// <returns>   The metering input for PWM Rectifier. </returns>
        private ErrorType ValidateMeteringInputForPwmRectifier()
        {
            ErrorType retVal = ErrorType.None;
            bool[] analogInput = new bool[16];
            // Both rectifier types check the same eight channels, indices 0 to 7. Each index has a
            // fixed code, and the highest enabled index decides the result.
            analogInput = meteringController.GetInputEnabled();

            // The codes do not follow index order: indices 0 to 7 give AI1, AI5, AI2, AI6, AI3,
            // AI7, AI4 and AI8. Keep this pairing if a branch is edited.
            if (pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.PWMRectifierController)
            {
                //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                if (analogInput[0] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI1;
                }
                //If AI5 is configured and if the Input Configuration mode is active for the AI5.
                if (analogInput[1] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI5;
                }
                //If AI2 is configured and if the Input Configuration mode is active for the AI2.
                if (analogInput[2] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI2;
                }
                //If AI6 is configured and if the Input Configuration mode is active for the AI6.
                if (analogInput[3] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI6;
                }
                //If AI3 is configured and if the Input Configuration mode is active for the AI3.
                if (analogInput[4] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI3;
                }
                //If AI7 is configured and if the Input Configuration mode is active for the AI7.
                if (analogInput[5] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI7;
                }
                //If AI4 is configured and if the Input Configuration mode is active for the AI4.
                if (analogInput[6] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI4;
                }
                //If AI8 is configured and if the Input Configuration mode is active for the AI8.
                if (analogInput[7] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI8;
                }
            }
            else if (pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.PWMRectifier)
            {
                //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                if (analogInput[0] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI1;
                }
                //If AI5 is configured and if the Input Configuration mode is active for the AI5.
                if (analogInput[1] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI5;
                }
                //If AI2 is configured and if the Input Configuration mode is active for the AI2.
                if (analogInput[2] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI2;
                }
                //If AI6 is configured and if the Input Configuration mode is active for the AI6.
                if (analogInput[3] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI6;
                }
                //If AI3 is configured and if the Input Configuration mode is active for the AI3.
                if (analogInput[4] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI3;
                }
                //If AI7 is configured and if the Input Configuration mode is active for the AI7.
                if (analogInput[5] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI7;
                }
                //If AI4 is configured and if the Input Configuration mode is active for the AI4.
                if (analogInput[6] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI4;
                }
                //If AI8 is configured and if the Input Configuration mode is active for the AI8.
                if (analogInput[7] == true)
                {
                    retVal = ErrorType.W_PWMR_InputConfigAI8;
                }
            }
            return retVal;
        }
        /// <summary>   Validates the metering input for STAT Com. </summary>
        ///
        /// <returns>   The metering input for STAT Com. </returns>
        private ErrorType ValidateMeteringInputForStatCom()
        {
            ErrorType retVal = ErrorType.None;
            bool[] analogInput = new bool[16];
            analogInput = meteringController.GetInputEnabled();

            // This uses the same index-to-code pairing as the rectifier checks. Only the
            // STATCompensator type is checked; other types return None.
            if (statComController.GetStatComType() == LVEmsStatCom.FunctionType.STATCompensator)
            {
                //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                if (analogInput[0] == true)
                {
                    retVal = ErrorType.W_STC_InputConfigAI1;
                }
                //If AI5 is configured and if the Input Configuration mode is active for the AI5.
                if (analogInput[1] == true)
                {
                    retVal = ErrorType.W_STC_InputConfigAI5;
                }
                //If AI2 is configured and if the Input Configuration mode is active for the AI2.
                if (analogInput[2] == true)
                {
                    retVal = ErrorType.W_STC_InputConfigAI2;
                }
                //If AI6 is configured and if the Input Configuration mode is active for the AI6.
                if (analogInput[3] == true)
                {
                    retVal = ErrorType.W_STC_InputConfigAI6;
                }
                //If AI3 is configured and if the Input Configuration mode is active for the AI3.
                if (analogInput[4] == true)
                {
                    retVal = ErrorType.W_STC_InputConfigAI3;
                }
                //If AI7 is configured and if the Input Configuration mode is active for the AI7.
                if (analogInput[5] == true)
                {
                    retVal = ErrorType.W_STC_InputConfigAI7;
                }
                //If AI4 is configured and if the Input Configuration mode is active for the AI4.
                if (analogInput[6] == true)
                {
                    retVal = ErrorType.W_STC_InputConfigAI4;
                }
                //If AI8 is configured and if the Input Configuration mode is active for the AI8.
                if (analogInput[7] == true)
                {
                    retVal = ErrorType.W_STC_InputConfigAI8;
                }
            }
            return retVal;
        }
        /// <summary>   Validates the metering input for Synchroscope. </summary>
        ///
        /// <returns>   The metering input for Synchroscope. </returns>
        private ErrorType ValidateMeteringInputForSynchroscope()
        {
            ErrorType retVal = ErrorType.None;
            bool[] analogInput = new bool[16];
            analogInput = meteringController.GetInputEnabled();

            // For this type, index 4 reports AI1 and index 6 reports AI2. If both are enabled, the
            // AI2 code is returned.
            if (synchroscopeController.GetSynchroscopeType() == LVEmsSynchroscope.FunctionType.ElectronicalSynchroscope)
            {
                //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                if (analogInput[4] == true)
                {
                    retVal = ErrorType.W_SYC_InputConfigAI1;
                }
                //If AI2 is configured and if the Input Configuration mode is active for the AI2.
                if (analogInput[6] == true)
                {
                    retVal = ErrorType.W_SYC_InputConfigAI2;
                }
            }
            return retVal;
        }
        /// <summary>   Validates the metering input for Home Energy. </summary>
        ///
        /// <returns>   The metering input for Home Energy. </returns>
        private ErrorType ValidateMeteringInputForHomeEnergy()
        {
            ErrorType retVal = ErrorType.None;
            bool[] analogInput = new bool[16];
            // The type is read before the metering inputs, but only the switch below uses it.
            LVEmsHomeEnergy.FunctionType functionType = homeEnergyController.GetHomeEnergyType();
            
            analogInput = meteringController.GetInputEnabled();

            switch (functionType)
            {
                // Each Transmission input is needed only when its current is controlled
                // internally.
                case LVEmsHomeEnergy.FunctionType.Transmission:
                    if (homeEnergyController.GetHomeEnergyActiveCurrentControl() == LVEmsHomeEnergy.ActiveCurrentControlEnum.Internal)
                    {
                        //If AI1 is configured and if the Input Configuration mode is active for the AI1.
                        if (analogInput[8] == true)
                        {
                            retVal = ErrorType.W_HOM_InputConfigAI1;
                        }
                    }
                    if (homeEnergyController.GetHomeEnergyReactiveCurrentControl() == LVEmsHomeEnergy.ReactiveCurrentControlEnum.Internal)
                    {
                        //If AI2 is configured and if the Input Configuration mode is active for the AI2.
                        if (analogInput[9] == true)
                        {
                            retVal = ErrorType.W_HOM_InputConfigAI2;
                        }
                    }
                    break;
                // PV and fuel-cell converters use a different mapping, where indices 2, 3 and 5
                // give AI3, AI4 and AI6.
                case LVEmsHomeEnergy.FunctionType.PVConverter:
                    //If AI4 is configured and if the Input Configuration mode is active for the AI4.
                    if (analogInput[3] == true)
                    {
                        retVal = ErrorType.W_HOM_InputConfigAI4;
                    }
                    //If AI6 is configured and if the Input Configuration mode is active for the AI6.
                    if (analogInput[5] == true)
                    {
                        retVal = ErrorType.W_HOM_InputConfigAI6;
                    }
                    break;
                case LVEmsHomeEnergy.FunctionType.FuelCellConverter:
                    //If AI3 is configured and if the Input Configuration mode is active for the AI3.
                    if (analogInput[2] == true)
                    {
                        retVal = ErrorType.W_HOM_InputConfigAI3;
                    }
                    //If AI4 is configured and if the Input Configuration mode is active for the AI4.
                    if (analogInput[3] == true)
                    {
                        retVal = ErrorType.W_HOM_InputConfigAI4;
                    }
                    //If AI6 is configured and if the Input Configuration mode is active for the AI6.
                    if (analogInput[5] == true)
                    {
                        retVal = ErrorType.W_HOM_InputConfigAI6;
                    }
                    break;
            }
            //If AI5 is configured and if the Input Configuration mode is active for the AI5.
            if (analogInput[4] == true)
            {
                retVal = ErrorType.W_HOM_InputConfigAI5;
            }
            //If AI7 is configured and if the Input Configuration mode is active for the AI7.
            if (analogInput[6] == true)
            {
                retVal = ErrorType.W_HOM_InputConfigAI7;
            }
            //If AI8 is configured and if the Input Configuration mode is active for the AI8.
            if (analogInput[7] == true)
            {
                retVal = ErrorType.W_HOM_InputConfigAI8;
            }
            return retVal;
        }
    }
}
