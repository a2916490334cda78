/*
 * Checks whether the scope channel selections, the scope's external trigger source or the phasor
 * input and reference settings collide with signals that the currently selected function type of
 * one module also uses, and returns one LVEmsGlobal.ErrorType per call. Each private method reads
 * the module's type and mode from its own controller field, such as pwmRectifierController or
 * thyristorController, and reads the current settings from the shared scopeController or
 * phasorController. No state is written; values are re-read on every call. Each method starts from
 * NO_ERROR and lets every matching check overwrite ret, so when several conflicts exist the last
 * matching check in code order is the one reported.
 */
using System;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Acq;


namespace RaltaLia.GarmeTec.Acq
{
	internal partial class LVEmsDaiController : MarshalByRefObject, IEmsDaiController, IController, IBufferController
    {
        #region Functions

        // Validation scope input for PwmRectifier
        private LVEmsGlobal.ErrorType ValidateScopeInputForPwmRectifier()
        {
            // Scans the eight scope channel selections for values that collide with the PWM
            // rectifier's signals, but only for the two rectifier types tested below; any other
            // type returns NO_ERROR. Each matching loop overwrites ret, so when several channels
            // conflict the later loop decides the result.
            LVEmsGlobal.ErrorType ret = LVEmsGlobal.ErrorType.NO_ERROR;

            // The eight-element allocation matches the loop bounds, but the array returned by
            // GetScopeChInput replaces it; that array must hold at least eight entries, or the
            // loops throw IndexOutOfRangeException.
            int[] iScopeChInput = new int[8];
            iScopeChInput = scopeController.GetScopeChInput();

            // Both rectifier types run the same eight checks in the same order.
            if (pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.ThreePhasePWMRectifier)
            {
                // Each E check accepts its own value or that value plus eight: E1 trips on 1 or 9,
                // E2 on 2 or 10, E3 on 3 or 11, E4 on 4 or 12.
                for (int i = 0; i < 8; i++)
				{
                    if (iScopeChInput[i] == 1 || iScopeChInput[i] == 9)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_E1;
				}
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 2 || iScopeChInput[i] == 10)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_E2;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 3 || iScopeChInput[i] == 11)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_E3;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 4 || iScopeChInput[i] == 12)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_E4;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 8 || iScopeChInput[i] == 12)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_I4;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 7 || iScopeChInput[i] == 11)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_I3;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 6 || iScopeChInput[i] == 10)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_I2;
                }
                // I1 is checked last, so it outranks every other PWM rectifier error: any channel
                // at 5 or 9 returns PWMRECT_I1 whatever the other seven channels hold.
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 5 || iScopeChInput[i] == 9)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_I1;
                }
            }
            else if (pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.PWMWithBuckBoost)
            {
                // Same values and order as the three-phase branch, so the same precedence holds;
                // for example a channel at 10 sets PWMRECT_E2, then PWMRECT_I2, which is returned
                // unless an I1 match follows.
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 1 || iScopeChInput[i] == 9)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_E1;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 2 || iScopeChInput[i] == 10)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_E2;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 3 || iScopeChInput[i] == 11)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_E3;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 4 || iScopeChInput[i] == 12)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_E4;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 8 || iScopeChInput[i] == 12)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_I4;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 7 || iScopeChInput[i] == 11)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_I3;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 6 || iScopeChInput[i] == 10)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_I2;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 5 || iScopeChInput[i] == 9)
                        ret = LVEmsGlobal.ErrorType.PWMRECT_I1;
                }
            }

            // NO_ERROR here means no channel matched, or the rectifier type is neither of the two
            // checked.
            return ret;
        }

        // Validation scope input for Synchroscope
        private LVEmsGlobal.ErrorType ValidateScopeInputForSynchroscope()
        {
            // Only the Synchroscope function type is checked. E3 (3 or 11) is tested before E4 (4
            // or 12), so SYNC_E4 wins when both appear.
            LVEmsGlobal.ErrorType ret = LVEmsGlobal.ErrorType.NO_ERROR;

            int[] iScopeChInput = new int[8];
            iScopeChInput = scopeController.GetScopeChInput();

            if (synchroscopeController.GetSynchroscopeType() == LVEmsSynchroscope.FunctionType.Synchroscope)
            {
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 3 || iScopeChInput[i] == 11)
                        ret = LVEmsGlobal.ErrorType.SYNC_E3;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 4 || iScopeChInput[i] == 12)
                        ret = LVEmsGlobal.ErrorType.SYNC_E4;
                }
            }

            return ret;
        }

        // Validation scope input for Home Energy
        private LVEmsGlobal.ErrorType ValidateScopeInputForHomeEnergy()
        {
            // Unlike the other scope validators, part of this check runs for every home energy
            // type. The type-specific switch runs first and the shared E3, E4 and I4 loops run
            // after it, so a shared error overrides any type-specific one.
            LVEmsGlobal.ErrorType ret = LVEmsGlobal.ErrorType.NO_ERROR;

            int[] iScopeChInput = new int[8];

            LVEmsHomeEnergy.FunctionType homeEnergyType = homeEnergyController.GetHomeEnergyType();
            iScopeChInput = scopeController.GetScopeChInput();

            switch(homeEnergyType)
            {
                case LVEmsHomeEnergy.FunctionType.GridTiedInverter:
                    // The AI1 and AI2 checks are each gated on the matching current-control
                    // setting, so a channel at 13 or 14 is only an error when that analog input is
                    // chosen for control. If both apply, HOME_AI2 is set second and is returned
                    // unless a shared check below matches.
                    if(homeEnergyController.GetHomeEnergyActiveCurrentControl() == LVEmsHomeEnergy.ActiveCurrentControlEnum.AI1)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            if (iScopeChInput[i] == 13)
                                ret = LVEmsGlobal.ErrorType.HOME_AI1;
                        }
                    }
                    if(homeEnergyController.GetHomeEnergyReactiveCurrentControl() == LVEmsHomeEnergy.ReactiveCurrentControlEnum.AI2)
                    {
                        for (int i = 0; i < 8; i++)
                        {
                            if (iScopeChInput[i] == 14)
                                ret = LVEmsGlobal.ErrorType.HOME_AI2;
                        }
                    }
                    break;
                // Trace with one channel at 11: HOME_I3 is set here, then the shared E3 loop below
                // matches 11 again and replaces it with HOME_E3.
                case LVEmsHomeEnergy.FunctionType.SolarPowerInverterLF:
                    for (int i = 0; i < 8; i++)
                    {
                        if (iScopeChInput[i] == 6 || iScopeChInput[i] == 10)
                            ret = LVEmsGlobal.ErrorType.HOME_I2;
                    }
                    for (int i = 0; i < 8; i++)
                    {
                        if (iScopeChInput[i] == 7 || iScopeChInput[i] == 11)
                            ret = LVEmsGlobal.ErrorType.HOME_I3;
                    }
                    break;

                // A channel at 10 first sets HOME_E2 and then HOME_I2 within this case; the shared
                // loops below do not test 10, so HOME_I2 stands.
                case LVEmsHomeEnergy.FunctionType.SolarWindPowerInverterHF:
                    for (int i = 0; i < 8; i++)
                    {
                        if (iScopeChInput[i] == 2 ||iScopeChInput[i] == 10)
                            ret = LVEmsGlobal.ErrorType.HOME_E2;
                    }
                    for (int i = 0; i < 8; i++)
                    {
                        if (iScopeChInput[i] == 6 || iScopeChInput[i] == 10)
                            ret = LVEmsGlobal.ErrorType.HOME_I2;
                    }
                    for (int i = 0; i < 8; i++)
                    {
                        if (iScopeChInput[i] == 7 || iScopeChInput[i] == 11)
                            ret = LVEmsGlobal.ErrorType.HOME_I3;
                    }
                    break;
            }

            // These three loops run for any home energy type, including types not named in the
            // switch. Their order gives I4 the top precedence: a channel at 12 matches E4 and then
            // I4, and HOME_I4 is returned.
            for (int i = 0; i < 8; i++)
            {
                if (iScopeChInput[i] == 3 || iScopeChInput[i] == 11)
                    ret = LVEmsGlobal.ErrorType.HOME_E3;
            }
            for (int i = 0; i < 8; i++)
            {
                if (iScopeChInput[i] == 4 || iScopeChInput[i] == 12)
                    ret = LVEmsGlobal.ErrorType.HOME_E4;
            }
            for (int i = 0; i < 8; i++)
            {
                if (iScopeChInput[i] == 8 || iScopeChInput[i] == 12)
                    ret = LVEmsGlobal.ErrorType.HOME_I4;
            }

            return ret;
        }

        // Validation scope input for Stat Com
        private LVEmsGlobal.ErrorType ValidateScopeInputForStatCom()
        {
            // Same value pairs and order as the PWM rectifier check, applied only to the StatCom
            // type; other types return NO_ERROR.
            LVEmsGlobal.ErrorType ret = LVEmsGlobal.ErrorType.NO_ERROR;

            int[] iScopeChInput = new int[8];
            iScopeChInput = scopeController.GetScopeChInput();

            if (statComController.GetStatComType() == LVEmsStatCom.FunctionType.StatCom)
            {
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 1 || iScopeChInput[i] == 9)
                        ret = LVEmsGlobal.ErrorType.STATCOM_E1;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 2 || iScopeChInput[i] == 10)
                        ret = LVEmsGlobal.ErrorType.STATCOM_E2;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 3 || iScopeChInput[i] == 11)
                        ret = LVEmsGlobal.ErrorType.STATCOM_E3;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 4 || iScopeChInput[i] == 12)
                        ret = LVEmsGlobal.ErrorType.STATCOM_E4;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 8 || iScopeChInput[i] == 12)
                        ret = LVEmsGlobal.ErrorType.STATCOM_I4;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 7 || iScopeChInput[i] == 11)
                        ret = LVEmsGlobal.ErrorType.STATCOM_I3;
                }
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 6 || iScopeChInput[i] == 10)
                        ret = LVEmsGlobal.ErrorType.STATCOM_I2;
                }
                // STATCOM_I1 is checked last and overrides every other result when any channel
                // holds 5 or 9.
                for (int i = 0; i < 8; i++)
                {
                    if (iScopeChInput[i] == 5 || iScopeChInput[i] == 9)
                        ret = LVEmsGlobal.ErrorType.STATCOM_I1;
                }
            }

            return ret;
        }

        // Validation scope input for DFIG
        private LVEmsGlobal.ErrorType ValidateScopeInputForDfig()
        {
            // Besides the scope channels, this check also looks at the external trigger source,
            // but only for the two converter types.
            LVEmsGlobal.ErrorType ret = LVEmsGlobal.ErrorType.NO_ERROR;

            int[] iScopeChInput = new int[8];

            // Read once before the switch; only the single and dual converter cases compare it.
            int iScopeTrigSourceExt = scopeController.GetTrigSourceExt();
            iScopeChInput = scopeController.GetScopeChInput();

            LVEmsDfig.FunctionType DfigType = dfigController.GetDfigType();

            switch (DfigType)
            {
                case LVEmsDfig.FunctionType.VectorControl:
                    // Vector control only conflicts with a channel at 13, and only when speed
                    // control is taken from AI1; any other speed control setting returns NO_ERROR.
                    if(dfigController.GetDfigSpeedControl() == LVEmsDfig.SpeedControlEnum.AI1)
		            {
                        for (int i = 0; i < 8; i++)
                        {
                            if (iScopeChInput[i] == 13)
                                ret = LVEmsGlobal.ErrorType.DFIG_AI1;
                        }
                    }
                    break;

                // Single and dual converter run identical checks. AI1, AI2 and AI3 match exactly
                // 13, 14 and 15, with no plus-eight variant. A channel at 12 sets DFIG_E4 and then
                // the later check sets CHOPPER_I4, which is returned; the I4 conflict here reports
                // the chopper code, not a DFIG one.
                case LVEmsDfig.FunctionType.DfigSingleConverter:
                    for (int i = 0; i < 8; i++)
                    {
                        if (iScopeChInput[i] == 13)
                            ret = LVEmsGlobal.ErrorType.DFIG_AI1;
                    }
                    for(int i = 0;i<8;i++)
                    {
                        if(iScopeChInput[i] == 14)
                            ret = LVEmsGlobal.ErrorType.DFIG_AI2;
                    }
                    for(int i = 0;i<8;i++)
                    {
                        if(iScopeChInput[i] == 15)
                            ret = LVEmsGlobal.ErrorType.DFIG_AI3;
                    }
                    for(int i = 0;i<8;i++)
                    {
                        if(iScopeChInput[i] == 4 || iScopeChInput[i] == 12)
                            ret = LVEmsGlobal.ErrorType.DFIG_E4;
                    }
                    for(int i = 0;i<8;i++)
                    {
                        if(iScopeChInput[i] == 8 || iScopeChInput[i] == 12)
                            ret = LVEmsGlobal.ErrorType.CHOPPER_I4;
                    }
                    for(int i = 0;i<8;i++)
                    {
                        if(iScopeChInput[i] == 7 || iScopeChInput[i] == 11)
                            ret = LVEmsGlobal.ErrorType.DFIG_I3;
                    }
               
                    // The trigger test runs after every channel loop, so an external trigger
                    // source of 22 returns DFIG_SYNC regardless of which channel errors were
                    // found.
                    if(iScopeTrigSourceExt == 22)
                        ret = LVEmsGlobal.ErrorType.DFIG_SYNC;
                    
                    break;

                // Same sequence and precedence as the single converter case, including the trigger
                // test at the end.
                case LVEmsDfig.FunctionType.DfigDualConverter:
                    for (int i = 0; i < 8; i++)
                    {
                        if (iScopeChInput[i] == 13)
                            ret = LVEmsGlobal.ErrorType.DFIG_AI1;
                    }
                    for(int i = 0;i<8;i++)
                    {
                        if(iScopeChInput[i] == 14)
                            ret = LVEmsGlobal.ErrorType.DFIG_AI2;
                    }
                    for(int i = 0;i<8;i++)
                    {
                        if(iScopeChInput[i] == 15)
                            ret = LVEmsGlobal.ErrorType.DFIG_AI3;
                    }
                    for(int i = 0;i<8;i++)
                    {
                        if(iScopeChInput[i] == 4 || iScopeChInput[i] == 12)
                            ret = LVEmsGlobal.ErrorType.DFIG_E4;
                    }
                    for(int i = 0;i<8;i++)
                    {
                        if(iScopeChInput[i] == 8 || iScopeChInput[i] == 12)
                            ret = LVEmsGlobal.ErrorType.CHOPPER_I4;
                    }
                    for(int i = 0;i<8;i++)
                    {
                        if(iScopeChInput[i] == 7 || iScopeChInput[i] == 11)
                            ret = LVEmsGlobal.ErrorType.DFIG_I3;
                    }
              
                    if(iScopeTrigSourceExt == 22)
                        ret = LVEmsGlobal.ErrorType.DFIG_SYNC;
                    break;

                // Any other DFIG type passes with NO_ERROR.
                default:
                    break;
            }

            return ret;
        }

        // Validation phasor input for Chopper
        private LVEmsGlobal.ErrorType ValidatePhasorInputForChopper()
        {
            // Phasor checks treat a signal as taken if its switch, read with
            // GetPhasorInput(index), is On, or if GetPhasorRef() selects it. Only the two feedback
            // chopper types are checked, and the feedback setting picks which signals are
            // reserved; a feedback value not listed leaves NO_ERROR.
            LVEmsGlobal.ErrorType ret = LVEmsGlobal.ErrorType.NO_ERROR;

            if(chopperController.GetChopperType() == LVEmsChopper.FunctionType.FeedbackBuckChopper ||
                chopperController.GetChopperType() == LVEmsChopper.FunctionType.FeedbackBoostChopper)
            {
                switch (chopperController.GetChopperFeedback())
                {
                    case LVEmsChopper.FeedbackEnum.E4:
                        // E4 conflicts with phasor input 3 being On or the reference being 6; the
                        // same input 3 and reference 6 pair stands for E4 in the PMSM, thyristor
                        // and SVC checks below.
                        if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 6)
                            ret = LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_E4;
                        break;
                    case LVEmsChopper.FeedbackEnum.I4:
                        // I4 uses phasor input 7 or reference 7, the same pair used for I4 in the
                        // later checks.
                        if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 7)
                            ret = LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_I4;
                        break;
                    // Combined feedback reserves both pairs and reports one combined code instead
                    // of separate E4 and I4 errors.
                    case LVEmsChopper.FeedbackEnum.E4I4:
                        if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On ||
                            phasorController.GetPhasorRef() == 6 || phasorController.GetPhasorRef() == 7)
                            ret = LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_E4I4;
                        break;
                }
            }

            return ret;
        }

        // Validation phasor input for PMSM
        private LVEmsGlobal.ErrorType ValidatePhasorInputForPmsm()
        {
            // PmsmController is checked only in vector control mode, while PmsgController is
            // checked in any mode; other types return NO_ERROR.
            LVEmsGlobal.ErrorType ret = LVEmsGlobal.ErrorType.NO_ERROR;

            if(pmsmController.GetPmsmType()==LVEmsPmsm.FunctionType.PmsmController)
            {
                if (pmsmController.GetPmsmControlMode() == LVEmsPmsm.ControlModeEnum.VectorControl)
                {
                    // I3 pairs phasor input 6 with reference 5. The three checks run in I3, I4, E4
                    // order, so PMSM_E4 is returned whenever it applies, then PMSM_I4, then
                    // PMSM_I3.
                    if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 5)
                        ret = LVEmsGlobal.ErrorType.PMSM_I3;
                    if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 7)
                        ret = LVEmsGlobal.ErrorType.PMSM_I4;
                    if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 6)
                        ret = LVEmsGlobal.ErrorType.PMSM_E4;
                }
            }
            else if (pmsmController.GetPmsmType() == LVEmsPmsm.FunctionType.PmsgController)
            {
                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 5)
                    ret = LVEmsGlobal.ErrorType.PMSM_I3;
                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 7)
                    ret = LVEmsGlobal.ErrorType.PMSM_I4;
                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 6)
                    ret = LVEmsGlobal.ErrorType.PMSM_E4;
            }

            return ret;
        }

        // Validation phasor input for Thyristor
        private LVEmsGlobal.ErrorType ValidatePhasorInputForThyristor()
        {
            // Works in two passes: the first picks the E4 and I4 checks by type, and the second
            // adds feedback-specific checks for ThreePhaseBridgeFeedback that may overwrite the
            // first pass's result.
            LVEmsGlobal.ErrorType ret = LVEmsGlobal.ErrorType.NO_ERROR;

            if(thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.DirectOnLineStarter)
            {
                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 7)
                    ret = LVEmsGlobal.ErrorType.THYRISTOR_I4;
            }
            else if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SoftStarter)
            {
                // For SoftStarter, E4 is tested after I4, so THYRISTOR_E4 wins when both pairs are
                // selected.
                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 7)
                    ret = LVEmsGlobal.ErrorType.THYRISTOR_I4;
                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 6)
                    ret = LVEmsGlobal.ErrorType.THYRISTOR_E4;
            }
            else
            {
                // Every type other than the two starters lands here, ThreePhaseBridgeFeedback
                // included, so that type gets the E4 check before its feedback checks below.
                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 6)
                    ret = LVEmsGlobal.ErrorType.THYRISTOR_E4;
            }
            
            if(thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.ThreePhaseBridgeFeedback)
            {
                // Speed and AI2 feedback reserve no phasor signal, leaving the first pass's
                // result. E3 pairs phasor input 2 with reference 4. Example: with E3I4 feedback,
                // reference 4 and input 3 On, the first pass sets THYRISTOR_E4 and this switch
                // then replaces it with THYRISTOR_E3I4.
                switch(thyristorController.GetThyristorFeedback())
                {
                    case LVEmsThyristor.FeedbackEnum.Speed:
                    case LVEmsThyristor.FeedbackEnum.AI2:
                        break;
                    case LVEmsThyristor.FeedbackEnum.E3:
                        if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 4)
                            ret = LVEmsGlobal.ErrorType.THYRISTOR_E3;
                        break;
                    case LVEmsThyristor.FeedbackEnum.I4:
                        if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 7)
                            ret = LVEmsGlobal.ErrorType.THYRISTOR_I4;
                        break;
                    case LVEmsThyristor.FeedbackEnum.E3I4:
                        if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On ||
                            phasorController.GetPhasorRef() == 4 || phasorController.GetPhasorRef() == 7)
                            ret = LVEmsGlobal.ErrorType.THYRISTOR_E3I4;
                        break;
                    // E3RMS reserves the same signal as E3 and reports the same THYRISTOR_E3 code.
                    case LVEmsThyristor.FeedbackEnum.E3RMS:
                        if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 4)
                            ret = LVEmsGlobal.ErrorType.THYRISTOR_E3;
                        break;
                }
            }
            return ret;
        }

        // Validation phasor input for Svc
        private LVEmsGlobal.ErrorType ValidatePhasorInputForSvc()
        {
            // Only the StaticVarCompensator type is checked. E4 is reserved in every control mode
            // and tested first, so a mode-specific error below replaces it.
            LVEmsGlobal.ErrorType ret = LVEmsGlobal.ErrorType.NO_ERROR;

            if(svcController.GetSvcType() == LVEmsSvc.FunctionType.StaticVarCompensator)
            {
                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 6)
                    ret = LVEmsGlobal.ErrorType.SVC_E4;

                // Automatic voltage mode also reserves E3, using the input 2 and reference 4 pair.
                if (svcController.GetSvcModeSVC() == LVEmsSvc.CtrlModeSVC.AutomaticVoltage)
                {
                    if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 4)
                        ret = LVEmsGlobal.ErrorType.SVC_E3;
                }

                // Automatic reactive power mode reserves I3 and I4; I4 is tested second, so SVC_I4
                // is returned when both conflict. Other modes keep only the E4 result.
                if(svcController.GetSvcModeSVC() == LVEmsSvc.CtrlModeSVC.AutomaticReactivePower)
                {
                    if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 5)
                        ret = LVEmsGlobal.ErrorType.SVC_I3;

                    if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On || phasorController.GetPhasorRef() == 7)
                        ret = LVEmsGlobal.ErrorType.SVC_I4;
                }
            }
            return ret;
        }

        #endregion
    }
}
