/*
 * Checks that the phasor block, and in the last method the harmonic generator, does not use an
 * input channel that the currently selected simulation module already uses. Each method reads the
 * active module's function type from its controller. For that type it compares the phasor input
 * switches (indices 0 to 7) and the single phasor reference value (0 to 7) against the channels
 * the module claims. The chopper check instead compares the harmonic generator's input number with
 * the chopper's reference, feedback and control sources. Every method starts from NO_ERROR and
 * overwrites its local result with each clash it finds, so the caller sees only the last clash in
 * check order. A method writes nothing but that local result.
 */
namespace RaltaLia.GarmeTec.Acq
{
    #region

    using System;
    using System.Runtime.Remoting;
    using System.Runtime.Remoting.Lifetime;

    using RaltaLia.GarmeTec.PrivoTia;

    #endregion

    /// <summary>
    ///     The lv ems dai controller.
    /// </summary>
    internal partial class LVEmsDaiController : MarshalByRefObject, IEmsDaiController
    {
        /// <summary>
        /// Checks the input on PHASOR block, it should not be set on generator input
        /// </summary>
        /// <returns>
        /// The <see cref="LVEmsGlobal.ErrorType"/>.
        /// </returns>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForGenerator()
        {
            // NO_ERROR is returned untouched when the generator type is none of the four
            // hydropower types handled below, or when no phasor slot clashes. Each later match
            // overwrites the value, so with several clashes the last one in check order wins. For
            // example, in HydropowerDeadBus with input 6 and input 3 both On, the result is
            // GENERATOR_E4, not GENERATOR_I3.
            var retValue = LVEmsGlobal.ErrorType.NO_ERROR;
            
            // Validation for a 2 module generator
            if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerDeadBus)
            {
                // Every check pairs one input switch with one reference value. E1 to E4 sit at
                // inputs 0 to 3 with references 0, 2, 4 and 6. I1 to I4 sit at inputs 4 to 7 with
                // references 1, 3, 5 and 7. Here input 6 and reference 5 both lead to
                // GENERATOR_I3, so the slot clashes whether it is switched on as an input or
                // chosen as the reference.
                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 5)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_I3;
                }

                // Input 7 or reference 7 is the I4 slot. Like every check here, it is tested
                // whether or not the I3 check matched, so it replaces an I3 result when both
                // apply.
                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 7)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_I4;
                }

                // The E2 check (input 1, reference 2) applies only to HydropowerDeadBus and
                // HydropowerGenParalleling. The two infinite-bus types leave E2 free.
                if (phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 2)
                {
                    // Following the pairing rule, E slot k sits at input k−1 and reference 2(k−1).
                    // For E2, k=2 gives input 1 and reference 2.
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_E2;
                }

                // E3 is input 2 or reference 4. With reference 4 chosen and input 1 On, this check
                // runs after the E2 check and the result becomes GENERATOR_E3.
                if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 4)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_E3;
                }

                // E4 is the last check in this branch, so whenever it matches it decides the
                // result regardless of the earlier matches.
                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 6)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_E4;
                }
            }
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerInfiniteBusBal)
            {
                // The balanced infinite-bus type runs the DeadBus checks in the same order,
                // without the E2 check. The priority among the remaining slots is therefore E4,
                // then E3, then I4, then I3.
                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 5)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_I3;
                }

                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 7)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_I4;
                }

                if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 4)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_E3;
                }

                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 6)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_E4;
                }
            }
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerInfiniteBus)
            {
                // The plain infinite-bus type runs exactly the same four checks as the balanced
                // type above, with the same error codes.
                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 5)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_I3;
                }

                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 7)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_I4;
                }

                if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 4)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_E3;
                }

                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 6)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_E4;
                }
            }
            else if (generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.HydropowerGenParalleling)
            {
                // Paralleling repeats all five DeadBus checks in the same order, so the priority
                // is the same: E4 over E3 over E2 over I4 over I3.
                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 5)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_I3;
                }

                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 7)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_I4;
                }

                if (phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 2)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_E2;
                }

                if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 4)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_E3;
                }

                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 6)
                {
                    retValue = LVEmsGlobal.ErrorType.GENERATOR_E4;
                }
            }
            
            // Holds either NO_ERROR or the code of the last matching check in the branch that ran.
            return retValue;
        }

        /// <summary>
        /// Checks the input on PHASOR block, it should not be set on PWM signals
        /// </summary>
        /// <returns>
        /// The <see cref="LVEmsGlobal.ErrorType"/>.
        /// </returns>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForPwmRectifier()
        {
            var retValue = LVEmsGlobal.ErrorType.NO_ERROR;
            
            // Validation for a PWM Rectifier simulation
            if (pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.ThreePhasePWMRectifier)
            {
                if (phasorController.GetPhasorInput(4) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 1)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_I1;
                }

                // I2 uses input 5 and reference 3 (k=2: 2+3 and 2·2−1).
                if (phasorController.GetPhasorInput(5) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 3)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_I2;
                }

                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 5)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_I3;
                }

                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 7)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_I4;
                }

                // E1 uses input 0 and reference 0, so a reference of 0 counts as a clash for both
                // rectifier types even when no input switch is On.
                if (phasorController.GetPhasorInput(0) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 0)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_E1;
                }

                if (phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 2)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_E2;
                }

                if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 4)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_E3;
                }

                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 6)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_E4;
                }
            }
            else if (pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.PWMWithBuckBoost)
            {
                // PWMWithBuckBoost runs the same eight checks, in the same order and with the same
                // PWMRECT codes, as ThreePhasePWMRectifier.
                if (phasorController.GetPhasorInput(4) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 1)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_I1;
                }

                if (phasorController.GetPhasorInput(5) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 3)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_I2;
                }

                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 5)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_I3;
                }

                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 7)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_I4;
                }

                if (phasorController.GetPhasorInput(0) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 0)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_E1;
                }

                if (phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 2)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_E2;
                }

                if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 4)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_E3;
                }

                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 6)
                {
                    retValue = LVEmsGlobal.ErrorType.PWMRECT_E4;
                }
            }

            // A single code is returned even when several slots clash, chosen by the check order
            // above.
            return retValue;

        }

        /// <summary>
        /// Checks the input on PHASOR block, it should not be set on PWM signals
        /// </summary>
        /// <returns>
        /// The <see cref="LVEmsGlobal.ErrorType"/>.
        /// </returns>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForStatCom()
        {
            // Only the StatCom function type is checked; every other STATCOM type returns
            // NO_ERROR. The eight checks use the same input/reference pairing as the rectifier,
            // reporting STATCOM codes.
            var retValue = LVEmsGlobal.ErrorType.NO_ERROR;
            
            // Validation for a STATCOM simulation
            if (statComController.GetStatComType() == LVEmsStatCom.FunctionType.StatCom)
            {
                if (phasorController.GetPhasorInput(4) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 1)
                {
                    retValue = LVEmsGlobal.ErrorType.STATCOM_I1;
                }

                if (phasorController.GetPhasorInput(5) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 3)
                {
                    retValue = LVEmsGlobal.ErrorType.STATCOM_I2;
                }

                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 5)
                {
                    retValue = LVEmsGlobal.ErrorType.STATCOM_I3;
                }

                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 7)
                {
                    retValue = LVEmsGlobal.ErrorType.STATCOM_I4;
                }

                if (phasorController.GetPhasorInput(0) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 0)
                {
                    retValue = LVEmsGlobal.ErrorType.STATCOM_E1;
                }

                if (phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 2)
                {
                    retValue = LVEmsGlobal.ErrorType.STATCOM_E2;
                }

                if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 4)
                {
                    retValue = LVEmsGlobal.ErrorType.STATCOM_E3;
                }

                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 6)
                {
                    retValue = LVEmsGlobal.ErrorType.STATCOM_E4;
                }
            }

            // Holds NO_ERROR, or the STATCOM code of the last matching slot.
            return retValue;
        }

        /// <summary>
        /// Checks the input on PHASOR block, it should not be set on synchroscope input
        /// </summary>
        /// <returns>
        /// The <see cref="LVEmsGlobal.ErrorType"/>.
        /// </returns>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForSynchroscope()
        {
            // Only E3 and E4 are checked for the synchroscope. Every other slot passes, for
            // example input 6 On or reference 0.
            var retValue = LVEmsGlobal.ErrorType.NO_ERROR;
            
            // Validation for a synchroscope
            if (synchroscopeController.GetSynchroscopeType() == LVEmsSynchroscope.FunctionType.Synchroscope)
            {
                if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 4)
                {
                    retValue = LVEmsGlobal.ErrorType.SYNC_E3;
                }

                // This check comes after E3, so input 2 On together with input 3 On returns
                // SYNC_E4.
                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 6)
                {
                    retValue = LVEmsGlobal.ErrorType.SYNC_E4;
                }

            }

            // Holds NO_ERROR for any synchroscope type other than Synchroscope.
            return retValue;
        }

        /// <summary>
        /// Checks the input on PHASOR block, it should not be set on Harmonic generator input for Home Energy Simulations
        /// </summary>
        /// <returns>
        /// The <see cref="LVEmsGlobal.ErrorType"/>.
        /// </returns>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForHomeEnergy()
        {
            // The type-specific blocks run first and the three shared checks run last. The two
            // type blocks are separate ifs, not an else-if chain, but because they test for two
            // different function types the getter's result can match only one of them.
            var retValue = LVEmsGlobal.ErrorType.NO_ERROR;

            // Validation for a SolarWindPowerInverterHF module
            if (homeEnergyController.GetHomeEnergyType() == LVEmsHomeEnergy.FunctionType.SolarWindPowerInverterHF)
            {
                // The HF inverter checks E2 (input 1 or reference 2) in addition to I2 and I3.
                if (phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 2)
                {
                    retValue = LVEmsGlobal.ErrorType.HOME_E2;
                }

                if (phasorController.GetPhasorInput(5) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 3)
                {
                    // I2 is input 5 or reference 3. It is checked after E2, so it replaces a
                    // HOME_E2 result when both apply.
                    retValue = LVEmsGlobal.ErrorType.HOME_I2;
                }

                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 5)
                {
                    retValue = LVEmsGlobal.ErrorType.HOME_I3;
                }
            }

            // Validation for a SolarPowerInverterLF module
            if (homeEnergyController.GetHomeEnergyType() == LVEmsHomeEnergy.FunctionType.SolarPowerInverterLF)
            {
                // The LF inverter checks I2 and I3 only; E2 is left free for it.
                if (phasorController.GetPhasorInput(5) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 3)
                {
                    retValue = LVEmsGlobal.ErrorType.HOME_I2;
                }

                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 5)
                {
                    retValue = LVEmsGlobal.ErrorType.HOME_I3;
                }
            }

            // Validations common to all home energy simulations
            if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On
                || phasorController.GetPhasorRef() == 7)
            {
                // The shared checks below run for every home energy type, including types with no
                // block above. Because they run last, they override the type-specific results. For
                // example, the HF type with inputs 1 and 3 On returns HOME_E4, not HOME_E2.
                retValue = LVEmsGlobal.ErrorType.HOME_I4;
            }

            if (phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.On
                || phasorController.GetPhasorRef() == 4)
            {
                // E3 is input 2 or reference 4. Only the E4 check can still replace this result.
                retValue = LVEmsGlobal.ErrorType.HOME_E3;
            }

            if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On
                || phasorController.GetPhasorRef() == 6)
            {
                retValue = LVEmsGlobal.ErrorType.HOME_E4;
            }


            // Holds NO_ERROR only when neither the type-specific checks nor the shared checks
            // matched.
            return retValue;
        }

        /// <summary>
        /// Checks the input on PHASOR block, it should not be set on generator input
        /// </summary>
        /// <returns>
        /// The <see cref="LVEmsGlobal.ErrorType"/>.
        /// </returns>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForDfig()
        {
            // Both DFIG converter types run the same three checks, for I3, I4 and E4. Any other
            // DFIG type returns NO_ERROR.
            var retValue = LVEmsGlobal.ErrorType.NO_ERROR;

            // Validation for a DFIG single converter
            if (dfigController.GetDfigType() == LVEmsDfig.FunctionType.DfigSingleConverter)
            {
                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 5)
                {
                    retValue = LVEmsGlobal.ErrorType.DFIG_I3;
                }

                // I4 is checked after I3, so input 6 and input 7 both On gives DFIG_I4.
                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 7)
                    {
                        retValue = LVEmsGlobal.ErrorType.DFIG_I4;
                    }

                // E4 is checked last, so it wins over any I3 or I4 match in the same call.
                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 6)
                    {
                        retValue = LVEmsGlobal.ErrorType.DFIG_E4;
                    }
            }
            else if (dfigController.GetDfigType() == LVEmsDfig.FunctionType.DfigDualConverter)
            {
                // The dual-converter branch repeats the single-converter checks in the same order
                // with the same DFIG codes.
                if (phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 5)
                {
                    retValue = LVEmsGlobal.ErrorType.DFIG_I3;
                }

                if (phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 7)
                {
                    retValue = LVEmsGlobal.ErrorType.DFIG_I4;
                }

                if (phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.On
                    || phasorController.GetPhasorRef() == 6)
                {
                    retValue = LVEmsGlobal.ErrorType.DFIG_E4;
                }
            }

            // Holds NO_ERROR, or the DFIG code of the last matching slot.
            return retValue;
        }

        /// <summary>
        /// Checks the input on Harmonic Generator, it should not be set on PHASOR block
        /// </summary>
        /// <returns>
        /// The <see cref="LVEmsGlobal.ErrorType"/>.
        /// </returns>
        private LVEmsGlobal.ErrorType ValidateHarmonicInputForChopper()
        {
            // Compares the single harmonic generator input number with the sources the chopper is
            // set to use. Chopper types that are not in the switch leave NO_ERROR.
            var retValue = LVEmsGlobal.ErrorType.NO_ERROR;

            // Throughout this switch, harmonic input 9 is paired with the AI1 errors, 10 with AI2,
            // 4 with E4 and 8 with I4.
            switch (chopperController.GetChopperType())
            {
                case LVEmsChopper.FunctionType.BuckChopperHigh:
                case LVEmsChopper.FunctionType.BuckChopperLow:
                case LVEmsChopper.FunctionType.BuckBoostChopper:
                case LVEmsChopper.FunctionType.BoostChopper:
                case LVEmsChopper.FunctionType.FourQuadChopper:
                case LVEmsChopper.FunctionType.DCMotorDriveWithoutCC:
                case LVEmsChopper.FunctionType.DCMotorDrive:
                    // For these seven types only the reference input is checked. Either AI1 or
                    // AI1Full triggers the error, but only when the harmonic input is 9.
                    if (chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI1
                        || chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI1Full)
                    {
                        if (harmonicController.GetHarmonicInput() == 9)
                        {
                            retValue = LVEmsGlobal.ErrorType.CHOPPER_AI1;
                        }

                    }
                    
                    break;
                // The feedback types check the reference input first, reporting
                // CHOPPER_REFINPUT_AI1 rather than CHOPPER_AI1, and then check the feedback
                // source. The feedback checks compare against 4, 8 and 10 rather than 9, so a
                // harmonic input of 9 can only match the reference check.
                case LVEmsChopper.FunctionType.FeedbackBuckChopper:
                case LVEmsChopper.FunctionType.FeedbackBoostChopper:
                    if (chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI1
                        || chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI1Full)
                    {
                        if (harmonicController.GetHarmonicInput() == 9)
                        {
                            retValue = LVEmsGlobal.ErrorType.CHOPPER_REFINPUT_AI1;
                        }

                    }

                    // Feedback values not listed below match no case and leave the reference
                    // result as it stands.
                    switch (chopperController.GetChopperFeedback())
                    {
                        case LVEmsChopper.FeedbackEnum.E4:
                            if (harmonicController.GetHarmonicInput() == 4)
                            {
                                retValue = LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_E4;
                            }

                            break;
                        case LVEmsChopper.FeedbackEnum.I4:
                            if (harmonicController.GetHarmonicInput() == 8)
                            {
                                retValue = LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_I4;
                            }

                            break;
                        case LVEmsChopper.FeedbackEnum.AI2:
                            if (harmonicController.GetHarmonicInput() == 10)
                            {
                                retValue = LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_AI2;
                            }

                            break;
                        // E4I4 feedback matches either number. For example, harmonic input 8 with
                        // E4I4 feedback gives CHOPPER_FEEDBACK_E4I4.
                        case LVEmsChopper.FeedbackEnum.E4I4:
                            if (harmonicController.GetHarmonicInput() == 4
                                || harmonicController.GetHarmonicInput() == 8)
                            {
                                retValue = LVEmsGlobal.ErrorType.CHOPPER_FEEDBACK_E4I4;
                            }
                            break;
                    }
                    break;
                case LVEmsChopper.FunctionType.SinglePhase180:
                case LVEmsChopper.FunctionType.ThreePhase180:
                    // The 180 types check only the frequency control source; the reference input
                    // is not consulted for them.
                    if (chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.AI1)
                    {
                        if (harmonicController.GetHarmonicInput() == 9)
                        {
                            retValue = LVEmsGlobal.ErrorType.CHOPPER_AI1;
                        }

                    }
                    
                    break;
                case LVEmsChopper.FunctionType.SinglePhasePWM:
                case LVEmsChopper.FunctionType.ThreePhasePWM:
                    // The PWM types check both the frequency control (AI1, harmonic 9) and the
                    // voltage control (AI2, harmonic 10). Because these compare against different
                    // numbers, a single harmonic input value can match at most one of them.
                    if (chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.AI1)
                    {
                        if (harmonicController.GetHarmonicInput() == 9)
                        {
                            retValue = LVEmsGlobal.ErrorType.CHOPPER_AI1;
                        }

                    }

                    // Voltage control is checked for the PWM types only; the 180 and Vf types
                    // never reach this test.
                    if (chopperController.GetChopperVoltageControl() == LVEmsChopper.VoltageControlEnum.AI2)
                    {
                        if (harmonicController.GetHarmonicInput() == 10)
                        {
                            retValue = LVEmsGlobal.ErrorType.CHOPPER_AI2;
                        }

                    }

                    break;
                case LVEmsChopper.FunctionType.ThreePhaseVf:
                    // ThreePhaseVf applies the same frequency-control check as the 180 types.
                    if (chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.AI1)
                    {
                        if (harmonicController.GetHarmonicInput() == 9)
                        {
                            retValue = LVEmsGlobal.ErrorType.CHOPPER_AI1;
                        }

                    }

                    break;
                case LVEmsChopper.FunctionType.InsulatedDCToDCConverter:
                    // Harmonic input 4 is reported for this converter regardless of any chopper
                    // setting.
                    if (harmonicController.GetHarmonicInput() == 4)
                    {
                        retValue = LVEmsGlobal.ErrorType.CHOPPER_E4;
                    }

                    // Here only ReferenceInputEnum.AI1 triggers the AI1 check. An AI1Full
                    // reference does not, unlike the seven types at the top of the switch.
                    if (chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.AI1)
                    {
                        if (harmonicController.GetHarmonicInput() == 9)
                        {
                            retValue = LVEmsGlobal.ErrorType.CHOPPER_AI1;
                        }

                    }
                    break;
            }

            // Holds NO_ERROR, or the chopper code set by the case that ran.
            return retValue;
        }
    }
}
