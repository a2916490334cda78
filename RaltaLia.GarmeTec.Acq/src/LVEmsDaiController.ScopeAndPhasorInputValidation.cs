/*
 * Checks the current scope-channel and phasor selections against the active mode of one power
 * module at a time, and returns an ErrorType naming the conflict, or 0 when none is found. Each
 * validator reads the scope channel source codes or the phasor input and reference settings, then
 * reads the mode of one module controller, and runs a fixed series of checks. A matching check
 * assigns the result without stopping, so when several checks match, the last one in code order
 * wins. None of the methods assigns a field, and they can be called in any order.
 */
#region

using System;
using System.Diagnostics.CodeAnalysis;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Acq;
using RaltaLia.Settings;
using static RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal;

#endregion

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    ///     Main controller class for GARMETEC.
    /// </summary>
    public partial class LVEmsDaiController : MarshalByRefObject, IEmsDaiController, IController, IBufferController
    {
        /// <summary>
        /// Flags scope channels whose source code conflicts with the PWM rectifier when it runs as
        /// AcToDc or AcToDc_FourQuadrant. For any other rectifier type no loop runs and 0 is
        /// returned.
        /// </summary>
        private ErrorType ValidateScopeInputForPwmRectifier()
        {
            int i;
            // 0 is the result when no check below matches, so callers can tell "no conflict" from
            // any named error.
            ErrorType validate_RetErrorType = 0;
            int[] tmpScopeSourceInput = new int[8];

            // Replaces the freshly allocated array with the controller's channel array. The loops
            // index 0 to 7, so an array shorter than eight entries would throw
            // IndexOutOfRangeException.
            tmpScopeSourceInput = scopeController.GetScopeChInput();
            // Each loop scans all eight channels and keeps assigning on a match, so every channel
            // is looked at. Loops later in the sequence overwrite earlier results.
            if (pwmRectifierController.GetPwmRectifierType() ==
                LVEmsPwmRectifier.FunctionType.AcToDc)
            {
                // Some codes appear in two checks: 9 is tested here and in the last loop, 10 in
                // the AC_2 and WH loops, 11 in the AC_3 and VARH loops, 12 in the CURRENT and VOLT
                // loops. Example: channels holding codes 1 and 12 give AC_1, then CURRENT, then
                // VOLT, and VOLT is returned.
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 1 || tmpScopeSourceInput[i] == 9)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_AC_1;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 2 || tmpScopeSourceInput[i] == 10)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_AC_2;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 3 || tmpScopeSourceInput[i] == 11)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_AC_3;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 4 || tmpScopeSourceInput[i] == 12)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_CURRENT;
                }
                for (i = 0; i < 8; i++)
                {
                    // Runs after the current check, so code 12 on any channel ends as the voltage
                    // error unless a later loop also matches. For example, codes 12 and 5 together
                    // give FREQ.
                    if (tmpScopeSourceInput[i] == 8 || tmpScopeSourceInput[i] == 12)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_VOLT;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 7 || tmpScopeSourceInput[i] == 11)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_VARH;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 6 || tmpScopeSourceInput[i] == 10)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_WH;
                }
                // This is the last check in the branch, so any channel holding 5 or 9 makes FREQ
                // the result, whatever the earlier loops found.
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 5 || tmpScopeSourceInput[i] == 9)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_FREQ;
                }
            }
            else
            {
                // Runs the same eight checks in the same order as the AcToDc branch, so a change
                // to one branch's codes or order also has to be made in the other to keep both
                // modes alike.
                if (pwmRectifierController.GetPwmRectifierType() ==
                    LVEmsPwmRectifier.FunctionType.AcToDc_FourQuadrant)
                {
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 1 || tmpScopeSourceInput[i] == 9)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_AC_1;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 2 || tmpScopeSourceInput[i] == 10)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_AC_2;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 3 || tmpScopeSourceInput[i] == 11)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_AC_3;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 4 || tmpScopeSourceInput[i] == 12)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_CURRENT;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 8 || tmpScopeSourceInput[i] == 12)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_VOLT;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 7 || tmpScopeSourceInput[i] == 11)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_VARH;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 6 || tmpScopeSourceInput[i] == 10)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_WH;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 5 || tmpScopeSourceInput[i] == 9)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_PWM_FREQ;
                    }
                }
            }

            // This is 0 when the rectifier type is neither AC-to-DC variant, or when no channel
            // code matched.
            return validate_RetErrorType;
        }

        /// <summary>
        /// Flags scope channels that conflict with the synchroscope, and checks them only when the
        /// synchroscope runs as SynchronousMachine. Codes 3 or 11 give S2 and codes 4 or 12 give
        /// S3. Because the S3 loop runs second, a channel set with both 3 and 4 returns S3.
        /// </summary>
        private ErrorType ValidateScopeInputForSynchroscope()
        {
            int i;
            ErrorType validate_RetErrorType = 0;
            int[] tmpScopeSourceInput = new int[8];

            tmpScopeSourceInput = scopeController.GetScopeChInput();
            // Any other synchroscope type skips both loops and returns 0, even though the channel
            // array has already been read.
            if (synchroscopeController.GetSynchroscopeType() ==
                LVEmsSynchroscope.FunctionType.SynchronousMachine)
            {
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 3 || tmpScopeSourceInput[i] == 11)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_SYNCHRO_S2;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 4 || tmpScopeSourceInput[i] == 12)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_SYNCHRO_S3;
                }
            }

            return validate_RetErrorType;
        }

        /// <summary>
        /// Flags scope channels that conflict with the home energy module. It first runs checks for
        /// the module's function type, then runs three checks for every type. Because the shared
        /// checks run last, they overwrite any result from the type-specific ones.
        /// </summary>
        private ErrorType ValidateScopeInputForHomeEnergy()
        {
            int i;
            ErrorType validate_RetErrorType = 0;
            int[] tmpScopeSourceInput = new int[8];

            // The type is read before the channel array. Both values are only read, so swapping
            // these two lines changes nothing here.
            LVEmsHomeEnergy.FunctionType homeEnergyType = homeEnergyController.GetHomeEnergyType();
            tmpScopeSourceInput = scopeController.GetScopeChInput();

            // The switch has no case for types other than Generator_Impedance, Load and Gridtie.
            // Those fall to default and only the shared checks after the switch apply to them.
            switch (homeEnergyType)
            {
                case LVEmsHomeEnergy.FunctionType.Generator_Impedance:
                    // The active and reactive current-control settings are tested one after the
                    // other, not as alternatives. With both On and channels holding 13 and 14, the
                    // reactive error is set last and is the one kept, unless a shared check below
                    // matches.
                    if (homeEnergyController.GetHomeEnergyActiveCurrentControl() ==
                        LVEmsHomeEnergy.ActiveCurrentControlEnum.On)
                    {
                        for (i = 0; i < 8; i++)
                        {
                            if (tmpScopeSourceInput[i] == 13)
                                validate_RetErrorType =
                                    ErrorType
                                        .qVe_LVEMS_SCOPE_INPUT_HOMEENERGY_ACTIVE_CURRENT_CONTROL_ON_FOR_GRID_CURRENT;
                        }
                    }

                    // Code 14 is checked only when reactive current control is On. With it Off, a
                    // channel set to 14 raises nothing here.
                    if (homeEnergyController.GetHomeEnergyReactiveCurrentControl() ==
                        LVEmsHomeEnergy.ReactiveCurrentControlEnum.On)
                    {
                        for (i = 0; i < 8; i++)
                        {
                            if (tmpScopeSourceInput[i] == 14)
                                validate_RetErrorType =
                                    ErrorType
                                        .qVe_LVEMS_SCOPE_INPUT_HOMEENERGY_REACTIVE_CURRENT_CONTROL_ON_FOR_GRID_CURRENT;
                        }
                    }

                    break;
                // Load checks WH (codes 6 or 10) and then VARH (codes 7 or 11). Example: codes 10
                // and 11 give WH, then VARH, and then the shared AC_LOAD check (11) overwrites
                // both.
                case LVEmsHomeEnergy.FunctionType.Load:
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 6 || tmpScopeSourceInput[i] == 10)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_HOMEENERGY_WH;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 7 || tmpScopeSourceInput[i] == 11)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_HOMEENERGY_VARH;
                    }

                    break;

                // Gridtie adds an AC_GRID check for codes 2 or 10 ahead of the WH and VARH checks.
                // Code 10 matches both AC_GRID and WH, so WH replaces AC_GRID for that code.
                case LVEmsHomeEnergy.FunctionType.Gridtie:
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 2 || tmpScopeSourceInput[i] == 10)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_HOMEENERGY_AC_GRID;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 6 || tmpScopeSourceInput[i] == 10)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_HOMEENERGY_WH;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 7 || tmpScopeSourceInput[i] == 11)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_HOMEENERGY_VARH;
                    }
                    break;
                default:
                    break;
            }

            // These three checks run for every home energy type, including those that hit default.
            // Example: for Gridtie with codes 10 and 12, the result goes AC_GRID, WH, then
            // CURRENT, then VOLT, and VOLT is returned.
            for (i = 0; i < 8; i++)
            {
                if (tmpScopeSourceInput[i] == 3 || tmpScopeSourceInput[i] == 11)
                    validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_HOMEENERGY_AC_LOAD;
            }
            for (i = 0; i < 8; i++)
            {
                if (tmpScopeSourceInput[i] == 4 || tmpScopeSourceInput[i] == 12)
                    validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_HOMEENERGY_CURRENT;
            }
            for (i = 0; i < 8; i++)
            {
                if (tmpScopeSourceInput[i] == 8 || tmpScopeSourceInput[i] == 12)
                    validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_HOMEENERGY_VOLT;
            }

            return validate_RetErrorType;
        }

        /// <summary>
        /// Flags scope channels that conflict with the STATCOM, and checks only when its function
        /// type is StatCom. It uses the same eight code pairs, in the same order, as the PWM
        /// rectifier validator, with STATCOM error values. So with codes 4 and 9, for example, FREQ
        /// is returned.
        /// </summary>
        private ErrorType ValidateScopeInputForStatCom()
        {
            int i;
            ErrorType validate_RetErrorType = 0;
            int[] tmpScopeSourceInput = new int[8];

            tmpScopeSourceInput = scopeController.GetScopeChInput();
            // Any other STATCOM type returns 0 without scanning the channels.
            if (statComController.GetStatComType() == LVEmsStatCom.FunctionType.StatCom)
            {
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 1 || tmpScopeSourceInput[i] == 9)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_STATCOM_AC_1;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 2 || tmpScopeSourceInput[i] == 10)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_STATCOM_AC_2;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 3 || tmpScopeSourceInput[i] == 11)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_STATCOM_AC_3;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 4 || tmpScopeSourceInput[i] == 12)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_STATCOM_CURRENT;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 8 || tmpScopeSourceInput[i] == 12)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_STATCOM_VOLT;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 7 || tmpScopeSourceInput[i] == 11)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_STATCOM_VARH;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 6 || tmpScopeSourceInput[i] == 10)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_STATCOM_WH;
                }
                for (i = 0; i < 8; i++)
                {
                    if (tmpScopeSourceInput[i] == 5 || tmpScopeSourceInput[i] == 9)
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_STATCOM_FREQ;
                }
            }

            return validate_RetErrorType;
        }

        /// <summary>
        /// Flags scope channel and trigger settings that conflict with the DFIG mode. Generator
        /// checks only code 13, and only when speed control is On. Motor and MotorOpenLoop run an
        /// identical series of checks that ends with the trigger test. Function types without a
        /// case return 0.
        /// </summary>
        private ErrorType ValidateScopeInputForDfig()
        {
            ErrorType validate_RetErrorType = 0;
            int i;
            int trigScopeSource;
            int[] tmpScopeSourceInput = new int[8];
            // The external trigger source is read for every DFIG type but used only in the two
            // motor cases.
            trigScopeSource = scopeController.GetTrigSourceExt();
            tmpScopeSourceInput = scopeController.GetScopeChInput();

            LVEmsDfig.FunctionType dfigFunction = dfigController.GetDfigType();
            // There is no default case, so a DFIG type not listed leaves the result at 0.
            switch (dfigFunction)
            {
                case LVEmsDfig.FunctionType.Generator:
                    // With speed control Off, a Generator DFIG accepts any channel code.
                    if (dfigController.GetDfigSpeedControl() == LVEmsDfig.SpeedControlEnum.On)
                    {
                        for (i = 0; i < 8; i++)
                        {
                            if (tmpScopeSourceInput[i] == 13)
                                validate_RetErrorType =
                                    ErrorType
                                        .qVe_LVEMS_SCOPE_INPUT_DFIG_CURRENT_PRIMARY_CURRENT_CONTROL_FOR_PRIMARY_CURRENT_DISABLED;
                        }
                    }

                    break;
                case LVEmsDfig.FunctionType.Motor:
                    // Codes 13, 14 and 15 are each tested alone, not in pairs, and each maps to
                    // its own current-control error. When several are present, the one checked
                    // later wins, so 13 and 15 together give the rotor-current error.
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 13)
                            validate_RetErrorType =
                                ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_CURRENT_PRIMARY_CURRENT_CONTROL_FOR_PRIMARY_CURRENT_DISABLED;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 14)
                            validate_RetErrorType =
                                ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_CURRENT_SECONDARY_CURRENT_CONTROL_FOR_SECONDARY_CURRENT_DISABLED;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 15)
                            validate_RetErrorType =
                                ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_CURRENT_ROTOR_CURRENT_CONTROL_FOR_SECONDARY_CURRENT_DISABLED;
                    }

                    // Code 12 matches both this primary-voltage loop and the next one, so a
                    // channel set to 12 ends with the secondary-voltage error unless the current
                    // or trigger check below matches.
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 4 || tmpScopeSourceInput[i] == 12)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_VOLT_PRIMARY;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 8 || tmpScopeSourceInput[i] == 12)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_VOLT_SECOND;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 7 || tmpScopeSourceInput[i] == 11)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_CURRENT_SECOND;
                    }
                    // The trigger test comes after all channel loops, so a trigger source of 22
                    // makes this error the result whatever the channels hold.
                    if (trigScopeSource == 22)
                    {
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_TRIG_REMOTE_FOR_DFIG_MOTOR_ENABLED;
                    }

                    break;
                // Same checks and order as the Motor case. Any change to one case has to be
                // repeated here to keep the two modes alike.
                case LVEmsDfig.FunctionType.MotorOpenLoop:
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 13)
                            validate_RetErrorType =
                                ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_CURRENT_PRIMARY_CURRENT_CONTROL_FOR_PRIMARY_CURRENT_DISABLED;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 14)
                            validate_RetErrorType =
                                ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_CURRENT_SECONDARY_CURRENT_CONTROL_FOR_SECONDARY_CURRENT_DISABLED;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 15)
                            validate_RetErrorType =
                                ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_CURRENT_ROTOR_CURRENT_CONTROL_FOR_SECONDARY_CURRENT_DISABLED;
                    }

                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 4 || tmpScopeSourceInput[i] == 12)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_VOLT_PRIMARY;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 8 || tmpScopeSourceInput[i] == 12)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_VOLT_SECOND;
                    }
                    for (i = 0; i < 8; i++)
                    {
                        if (tmpScopeSourceInput[i] == 7 || tmpScopeSourceInput[i] == 11)
                            validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_INPUT_DFIG_CURRENT_SECOND;
                    }
                    if (trigScopeSource == 22)
                    {
                        validate_RetErrorType = ErrorType.qVe_LVEMS_SCOPE_TRIG_REMOTE_FOR_DFIG_MOTOR_ENABLED;
                    }

                    break;
            }

            return validate_RetErrorType;
        }

        /// <summary>
        /// Flags phasor settings that conflict with the chopper in its BuckBoost or BuckBoostRegen
        /// modes. Each test passes when a given phasor input is On or the phasor reference equals a
        /// given value. Input 3 is always tested with reference 6, and input 7 with reference 7.
        /// </summary>
        private ErrorType ValidatePhasorInputForChopper()
        {
            ErrorType retErrorType = 0;

            // Other chopper types skip the feedback switch and return 0.
            if (chopperController.GetChopperType() == LVEmsChopper.FunctionType.BuckBoost ||
                chopperController.GetChopperType() == LVEmsChopper.FunctionType.BuckBoostRegen)
            {
                // A feedback value without a case falls through the switch and leaves the result
                // at 0.
                switch (chopperController.GetChopperFeedback())
                {
                    case LVEmsChopper.FeedbackEnum.Temperature:
                        // Either condition is enough on its own: input 3 On with any reference, or
                        // reference 6 with input 3 Off, both give SYNCHRO_OUT.
                        if ((phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                            (phasorController.GetPhasorRef() == 6))
                        {
                            retErrorType = ErrorType.qVe_LVEMS_PHASOR_SYNCHRO_OUT;
                        }

                        break;
                    case LVEmsChopper.FeedbackEnum.Current:
                        if ((phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                            (phasorController.GetPhasorRef() == 7))
                        {
                            retErrorType = ErrorType.qVe_LVEMS_PHASOR_HALT;
                        }

                        break;
                    // External feedback combines the Temperature and Current tests into one
                    // condition with its own error value. For example, input 7 On alone gives
                    // HALT_SYNCHRO here rather than HALT.
                    case LVEmsChopper.FeedbackEnum.External:
                        if ((phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                            (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                            (phasorController.GetPhasorRef() == 6) ||
                            (phasorController.GetPhasorRef() == 7))
                        {
                            retErrorType = ErrorType.qVe_LVEMS_PHASOR_HALT_SYNCHRO;
                        }

                        break;
                }
            }

            return retErrorType;
        }

        /// <summary>
        /// Flags phasor settings that conflict with the PMSM. For MotorOpenLoop this applies only
        /// in Speed control mode; for MotorTorqueControl it applies in every control mode. Both
        /// paths run the same three tests in the same order.
        /// </summary>
        private ErrorType ValidatePhasorInputForPmsm()
        {
            ErrorType retErrorType = 0;

            // An open-loop PMSM in any control mode other than Speed, or a PMSM of another type,
            // returns 0.
            if (pmsmController.GetPmsmType() == LVEmsPmsm.FunctionType.MotorOpenLoop)
            {
                if (pmsmController.GetPmsmControlMode() == LVEmsPmsm.ControlModeEnum.Speed)
                {
                    if ((phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 5))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_WATTM;
                    }

                    if ((phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 7))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_HALT_PMSM;
                    }

                    // This test runs last, so it takes priority. Example: input 6 On and reference
                    // 6 give WATTM first, then SYNCHRO_OUT_PMSM, and the latter is returned.
                    if ((phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 6))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_SYNCHRO_OUT_PMSM;
                    }
                }
            }
            else
            {
                // Torque control has no control-mode condition, unlike the open-loop branch above.
                if (pmsmController.GetPmsmType() == LVEmsPmsm.FunctionType.MotorTorqueControl)
                {
                    if ((phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 5))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_WATTM;
                    }

                    if ((phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 7))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_HALT_PMSM;
                    }

                    if ((phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 6))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_SYNCHRO_OUT_PMSM;
                    }
                }
            }

            return retErrorType;
        }

        /// <summary>
        /// Flags phasor settings that conflict with the thyristor module in two stages. The first
        /// stage tests by function type. The second stage applies only to MotorSpeedControl, tests
        /// by feedback, and can overwrite the first stage's result.
        /// </summary>
        private ErrorType ValidatePhasorInputForThyristor()
        {
            ErrorType retErrorType = 0;

            // SlipClutchRegulation tests only the input 7 / reference 7 pair.
            if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.SlipClutchRegulation)
            {
                if ((phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                    (phasorController.GetPhasorRef() == 7))
                {
                    retErrorType = ErrorType.qVe_LVEMS_PHASOR_HALT_THYRISTOR;
                }
            }
            else
            {
                // Torque control tests HALT first and MTR_FLD second, so input 7 On and reference
                // 6 together return MTR_FLD.
                if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.MotorTorqueControl)
                {
                    if ((phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 7))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_HALT_THYRISTOR;
                    }

                    if ((phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 6))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_MTR_FLD;
                    }
                }
                else
                {
                    // Every type other than SlipClutchRegulation and MotorTorqueControl lands
                    // here, including MotorSpeedControl, which then also goes through the feedback
                    // switch below.
                    if ((phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 6))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_MTR_FLD;
                    }
                }
            }

            // For MotorSpeedControl, a matching feedback test replaces the MTR_FLD result from
            // above. Example: Voltage feedback with inputs 2 and 3 On gives MTR_FLD, then MTR_EXC.
            // With only input 3 On, MTR_FLD stays.
            if (thyristorController.GetThyristorType() == LVEmsThyristor.FunctionType.MotorSpeedControl)
            {
                switch (thyristorController.GetThyristorFeedback())
                {
                    case LVEmsThyristor.FeedbackEnum.Voltage:
                        if ((phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                            (phasorController.GetPhasorRef() == 4))
                        {
                            retErrorType = ErrorType.qVe_LVEMS_PHASOR_MTR_EXC;
                        }

                        break;
                    case LVEmsThyristor.FeedbackEnum.Current:
                        if ((phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                            (phasorController.GetPhasorRef() == 7))
                        {
                            retErrorType = ErrorType.qVe_LVEMS_PHASOR_HALT_THYRISTOR;
                        }

                        break;
                    case LVEmsThyristor.FeedbackEnum.External:
                        // External feedback merges the Voltage and Current tests into one error
                        // value. Either input 2 or 7 On, or a reference of 4 or 7, is enough.
                        if ((phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                            (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                            (phasorController.GetPhasorRef() == 4) ||
                            (phasorController.GetPhasorRef() == 7))
                        {
                            retErrorType = ErrorType.qVe_LVEMS_PHASOR_SCOPE_GEN_MTR_FLD_HALT;
                        }

                        break;
                    case LVEmsThyristor.FeedbackEnum.Global:
                        if ((phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                            (phasorController.GetPhasorRef() == 4))
                        {
                            retErrorType = ErrorType.qVe_LVEMS_PHASOR_MTR_EXC;
                        }

                        break;
                }
            }

            return retErrorType;
        }

        /// <summary>
        /// Flags phasor settings that conflict with the SVC, and checks only when the SVC type is
        /// SVC. The synchro test runs first, then the mode-specific tests, which overwrite it when
        /// they match.
        /// </summary>
        private ErrorType ValidatePhasorInputForSvc()
        {
            ErrorType retErrorType = 0;

            // Any other SVC type returns 0 without reading the phasor settings.
            if (svcController.GetSvcType() == LVEmsSvc.FunctionType.SVC)
            {
                if ((phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                    (phasorController.GetPhasorRef() == 6))
                {
                    retErrorType = ErrorType.qVe_LVEMS_PHASOR_SYNCHRO_OUT_SVC;
                }

                // The control mode is read again for each of the two mode tests. Modes other than
                // HalfCycle and TwoQuadrant add no further test, leaving only the synchro result.
                if (svcController.GetSvcModeSVC() == LVEmsSvc.CtrlModeSVC.HalfCycle)
                {
                    if ((phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 4))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_EXC_SVC;
                    }
                }

                // In TwoQuadrant mode, WATTMSVC is tested before HALT_SVC, so input 6 On and
                // reference 7 together return HALT_SVC.
                if (svcController.GetSvcModeSVC() == LVEmsSvc.CtrlModeSVC.TwoQuadrant)
                {
                    if ((phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 5))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_WATTMSVC;
                    }

                    // Last test in the method: whenever it matches, it overrides both the synchro
                    // result and the wattmeter result.
                    if ((phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On) ||
                        (phasorController.GetPhasorRef() == 7))
                    {
                        retErrorType = ErrorType.qVe_LVEMS_PHASOR_HALT_SVC;
                    }
                }
            }

            return retErrorType;
        }
    }
}
