/*
 * Checks the phasor and harmonic input selections against the function type chosen on the
 * generator, PWM rectifier, STATCOM, synchroscope, home energy, DFIG and chopper controllers, and
 * returns a single error code or NoError. Each phasor method reads the current function type and
 * then tests a fixed list of slots: a slot conflicts when its phasor input index is ON or when the
 * phasor reference equals that slot's paired value. The checks are independent ifs that each
 * overwrite one local result, so when several conflicts hold, the one tested last is reported. The
 * chopper method instead switches on the chopper type and compares the harmonic input number with
 * literals, in some cases combined with the chopper's reference input, feedback, frequency control
 * or voltage control setting.
 */
namespace RaltaLia.GarmeTec.Acq
{
    using RaltaLia.GarmeTec.PrivoTia;
    using System;

    public partial class LVEmsDaiController : MarshalByRefObject, IEmsDaiController, RaltaLia.Acq.IController, RaltaLia.Acq.IBufferController
    {
        /// <summary>
        /// Handles the DC_Gen, PMDC_Gen, DCSE_Gen and AC_Gen types; any other generator type
        /// matches no branch and yields NoError. GetGeneratorCtrlType is called again in each
        /// else-if condition rather than read once.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForGenerator()
        {
            // Default result. It survives only if no check below matches, because each matching
            // check replaces it rather than adding to it.
            LVEmsGlobal.ErrorType noError = LVEmsGlobal.ErrorType.NoError;
            // DC_Gen tests five slots: inputs 6, 7, 1, 2 and 3. A slot counts as in use whether it
            // is switched on as an input or chosen as the phasor reference.
            if (this.generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.DC_Gen)
            {
                // Pairing used throughout this file: inputs 0 to 3 pair with references 0, 2, 4, 6
                // (twice the index), and inputs 4 to 7 pair with references 1, 3, 5, 7 (twice the
                // index minus 7). Here input 6 pairs with 2*6-7 = 5.
                if ((this.phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 5))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_shunt_field_component_RECFS_is_ON;
                }
                // These ifs are not chained with else, so later matches overwrite earlier ones.
                // Example: with input 6 ON and the reference at 6, the RECFS error set above is
                // replaced at the Rg3 check, and the Rg3 error is returned.
                if ((this.phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 7))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_shunt_field_component_Variable_resistor_RF_is_ON;
                }
                // Input 1 pairs with reference 2 (2*1). This slot is tested in the DC_Gen and
                // AC_Gen branches but not in the PMDC_Gen or DCSE_Gen branches.
                if ((this.phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 2))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_Rg1_DC_Gen_component_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 4))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_Rg2_DC_Gen_component_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 6))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_Rg3_DC_Gen_component_is_ON;
                }
            }
            else if (this.generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.PMDC_Gen)
            {
                if ((this.phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 5))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_shunt_field_component_RECFS_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 7))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_shunt_field_component_Variable_resistor_RF_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 4))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_Rg2_DC_Gen_component_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 6))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_Rg3_DC_Gen_component_is_ON;
                }
            }
            else if (this.generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.DCSE_Gen)
            {
                if ((this.phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 5))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_shunt_field_component_RECFS_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 7))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_shunt_field_component_Variable_resistor_RF_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 4))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_Rg2_DC_Gen_component_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 6))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_Rg3_DC_Gen_component_is_ON;
                }
            }
            else if (this.generatorController.GetGeneratorCtrlType() == LVEmsGeneratorCtrl.FunctionType.AC_Gen)
            {
                if ((this.phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 5))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_shunt_field_component_RECFS_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 7))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_shunt_field_component_Variable_resistor_RF_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 2))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_Rg1_DC_Gen_component_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 4))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_Rg2_DC_Gen_component_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 6))
                {
                    noError = LVEmsGlobal.ErrorType.DC_Gen_Symmetrical_Rg3_DC_Gen_component_is_ON;
                }
            }
            // Only one code comes back even when several slots conflict; a caller sees the last
            // matching check in source order.
            return noError;
        }

        /// <summary>
        /// For both the PWM_Rectifier_Inverter and PWM_Rectifier types, all eight phasor slots are
        /// tested; any other rectifier type returns NoError.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForPwmRectifier()
        {
            LVEmsGlobal.ErrorType noError = LVEmsGlobal.ErrorType.NoError;
            // Slots are tested in reference order 1, 3, 5, 7, 0, 2, 4, 6 (inputs 4, 5, 6, 7, 0, 1,
            // 2, 3), and the reported error follows that order. Example: with inputs 4 and 0 both
            // ON, RF1 is set first and then replaced by RG1.
            if (this.pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.PWM_Rectifier_Inverter)
            {
                if ((this.phasorController.GetPhasorInput(4) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 1))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RF1Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(5) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 3))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RF3Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 5))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RF5Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 7))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RF7Unadjustable_is_ON;
                }
                // Input 0 pairs with reference 0, so a reference of 0 alone is enough to report
                // RG1 when no later slot matches.
                if ((this.phasorController.GetPhasorInput(0) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 0))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RG1Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 2))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RG2Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 4))
                {
                    noError = LVEmsGlobal.ErrorType.PWMR4Unadjustable_is_ON;
                }
                // This check is last in the branch, so input 3 ON or a reference of 6 decides the
                // result whenever it holds, whatever else is set.
                if ((this.phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 6))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RG3Unadjustable_is_ON;
                }
            }
            else if (this.pwmRectifierController.GetPwmRectifierType() == LVEmsPwmRectifier.FunctionType.PWM_Rectifier)
            {
                if ((this.phasorController.GetPhasorInput(4) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 1))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RF1Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(5) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 3))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RF3Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 5))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RF5Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 7))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RF7Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(0) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 0))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RG1Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 2))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RG2Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 4))
                {
                    noError = LVEmsGlobal.ErrorType.PWMR4Unadjustable_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 6))
                {
                    noError = LVEmsGlobal.ErrorType.PWM_RG3Unadjustable_is_ON;
                }
            }
            return noError;
        }

        /// <summary>
        /// Only the StatCom function type is checked. It tests all eight slots in the same order as
        /// the rectifier method, each mapped to its own STATCOM resistor error; any other type
        /// returns NoError.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForStatCom()
        {
            LVEmsGlobal.ErrorType noError = LVEmsGlobal.ErrorType.NoError;
            if (this.statComController.GetStatComType() == LVEmsStatCom.FunctionType.StatCom)
            {
                if ((this.phasorController.GetPhasorInput(4) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 1))
                {
                    noError = LVEmsGlobal.ErrorType.STATCOM_RF1_resistor_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(5) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 3))
                {
                    noError = LVEmsGlobal.ErrorType.STATCOM_RF3_resistor_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 5))
                {
                    noError = LVEmsGlobal.ErrorType.STATCOM_RF5_resistor_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 7))
                {
                    noError = LVEmsGlobal.ErrorType.STATCOM_RF7_resistor_is_ON;
                }
                // Inputs 0 to 3 are tested after inputs 4 to 7, so a match on any of them replaces
                // an RF result. When both groups conflict, the code returned is always an RG or R4
                // one.
                if ((this.phasorController.GetPhasorInput(0) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 0))
                {
                    noError = LVEmsGlobal.ErrorType.STATCOM_RG1_resistor_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 2))
                {
                    noError = LVEmsGlobal.ErrorType.STATCOM_RG2_resistor_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 4))
                {
                    noError = LVEmsGlobal.ErrorType.STATCOM_R4_resistor_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 6))
                {
                    noError = LVEmsGlobal.ErrorType.STATCOM_RG3_resistor_is_ON;
                }
            }
            return noError;
        }

        /// <summary>
        /// With the SynchroscopeScopemeter type, only slot 2 (reference 4) and slot 3 (reference 6)
        /// are tested; other types return NoError.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForSynchroscope()
        {
            LVEmsGlobal.ErrorType noError = LVEmsGlobal.ErrorType.NoError;
            if (this.synchroscopeController.GetSynchroscopeType() == LVEmsSynchroscope.FunctionType.SynchroscopeScopemeter)
            {
                if ((this.phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 4))
                {
                    noError = LVEmsGlobal.ErrorType.VM1_and_VM2_Synchroscope_Scope_meter_Measures_different_quantities;
                }
                // When both slots match, the AM1/AM2 error replaces the VM1/VM2 error because it
                // is tested second.
                if ((this.phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 6))
                {
                    noError = LVEmsGlobal.ErrorType.AM1_and_AM2_Synchroscope_Scope_meter_Measures_different_quantities;
                }
            }
            return noError;
        }

        /// <summary>
        /// Unlike the other methods, the two type checks here are separate ifs. They are followed
        /// by three checks that run for every home energy type, including types that match neither
        /// branch.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForHomeEnergy()
        {
            LVEmsGlobal.ErrorType noError = LVEmsGlobal.ErrorType.NoError;
            // The single-phase type tests inputs 1, 5 and 6, which pair with references 2, 3 and
            // 5.
            if (this.homeEnergyController.GetHomeEnergyType() == LVEmsHomeEnergy.FunctionType.HomeEnergy_1_phase)
            {
                if ((this.phasorController.GetPhasorInput(1) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 2))
                {
                    noError = LVEmsGlobal.ErrorType.HomeEnergy1Ph_returnMeter_Power_Meter_PM4_not_connected_to_R1_RLCS1_Inductor_output;
                }
                if ((this.phasorController.GetPhasorInput(5) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 3))
                {
                    noError = LVEmsGlobal.ErrorType.HomeEnergy1Ph_pullMeter_Power_Meter_PM1_not_connected_to_RLCS1_Inductor_or_RLCS2_Inductor_output;
                }
                if ((this.phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 5))
                {
                    noError = LVEmsGlobal.ErrorType.HomeEnergy1Ph_pullMeter3_Power_Meter_PM2_not_connected_to_RLCS1_Inductor_or_RLCS2_Inductor_output;
                }
            }
            // The three-phase type tests only inputs 5 and 6 and reports the same PM1 and PM2
            // error values as the single-phase branch; input 1 is not tested for it.
            if (this.homeEnergyController.GetHomeEnergyType() == LVEmsHomeEnergy.FunctionType.HomeEnergy_3_phase)
            {
                if ((this.phasorController.GetPhasorInput(5) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 3))
                {
                    noError = LVEmsGlobal.ErrorType.HomeEnergy1Ph_pullMeter_Power_Meter_PM1_not_connected_to_RLCS1_Inductor_or_RLCS2_Inductor_output;
                }
                if ((this.phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 5))
                {
                    noError = LVEmsGlobal.ErrorType.HomeEnergy1Ph_pullMeter3_Power_Meter_PM2_not_connected_to_RLCS1_Inductor_or_RLCS2_Inductor_output;
                }
            }
            // These three checks sit outside both type branches and run last. A match on input 7,
            // 2 or 3 (references 7, 4, 6) therefore overrides any type-specific error. Example:
            // single-phase type with input 1 ON and input 3 ON returns the PM5 error, not the PM4
            // one.
            if ((this.phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 7))
            {
                noError = LVEmsGlobal.ErrorType.HomeEnergy1Ph_Storage_Power_Meter_PM3_not_connected_to_Storage_Energy_System_output;
            }
            if ((this.phasorController.GetPhasorInput(2) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 4))
            {
                noError = LVEmsGlobal.ErrorType.HomeEnergy1Ph_Losses_Is_connected_to_Power_Meter_PM4;
            }
            if ((this.phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 6))
            {
                noError = LVEmsGlobal.ErrorType.HomeEnergy1Ph_Home_Power_Is_connected_to_Power_Meter_PM5;
            }
            return noError;
        }

        /// <summary>
        /// Brushed_type and BrushLess_type run identical checks on inputs 6, 7 and 3 (references 5,
        /// 7, 6); any other DFIG type returns NoError.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidatePhasorInputForDfig()
        {
            LVEmsGlobal.ErrorType noError = LVEmsGlobal.ErrorType.NoError;
            if (this.dfigController.GetDfigType() == LVEmsDfig.FunctionType.Brushed_type)
            {
                if ((this.phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 5))
                {
                    noError = LVEmsGlobal.ErrorType.DFIG_service_RLCS1_inductor_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 7))
                {
                    noError = LVEmsGlobal.ErrorType.DFIG_service_RLCS2_inductor_is_ON;
                }
                // This check is tested last, so a phase-3 conflict wins over either RLCS inductor
                // conflict.
                if ((this.phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 6))
                {
                    noError = LVEmsGlobal.ErrorType.DFIG_RLC_phase3_component_is_ON;
                }
            }
            else if (this.dfigController.GetDfigType() == LVEmsDfig.FunctionType.BrushLess_type)
            {
                if ((this.phasorController.GetPhasorInput(6) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 5))
                {
                    noError = LVEmsGlobal.ErrorType.DFIG_service_RLCS1_inductor_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(7) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 7))
                {
                    noError = LVEmsGlobal.ErrorType.DFIG_service_RLCS2_inductor_is_ON;
                }
                if ((this.phasorController.GetPhasorInput(3) == LVEmsPhasor.OnOffEnumPhasor.ON) || (this.phasorController.GetPhasorRef() == 6))
                {
                    noError = LVEmsGlobal.ErrorType.DFIG_RLC_phase3_component_is_ON;
                }
            }
            return noError;
        }

        /// <summary>
        /// Unlike the phasor methods, this one reads the harmonic controller's input number and the
        /// chopper settings. It switches on the chopper type, and a type with no case here returns
        /// NoError. Within each case the harmonic input is compared with distinct literals, so at
        /// most one test matches, provided GetHarmonicInput returns the same value on each call.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidateHarmonicInputForChopper()
        {
            LVEmsGlobal.ErrorType noError = LVEmsGlobal.ErrorType.NoError;
            switch (this.chopperController.GetChopperType())
            {
                // These seven types share one rule: a SquareWave or HalfWaveRect reference input
                // combined with harmonic input 9 gives the ICN/VCN error. Any other reference
                // input or harmonic number leaves NoError.
                case LVEmsChopper.FunctionType.Buck_converter:
                case LVEmsChopper.FunctionType.Boost_converter:
                case LVEmsChopper.FunctionType.Buck_Boost_converter:
                case LVEmsChopper.FunctionType.DC_Chopper:
                case LVEmsChopper.FunctionType.Full_Wave_Rectifier:
                case LVEmsChopper.FunctionType.AC_Chopper_Single_Phase_half_cycle_control:
                case LVEmsChopper.FunctionType.AC_Chopper_Single_Phase_full_cycle_control:
                    // The inner parentheses make the harmonic test apply to both reference kinds.
                    // Without them, && binds tighter than ||, and a SquareWave reference would
                    // fire regardless of the harmonic input.
                    if (((this.chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.SquareWave) || (this.chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.HalfWaveRect)) && (this.harmonicController.GetHarmonicInput() == 9))
                    {
                        noError = LVEmsGlobal.ErrorType.Harmonic_input_source_cannot_be_connected_to_the_Current_Control_ICN_input_when_converter_is_controlled_by_voltage_control_VCN;
                    }
                    break;

                // PWM_Rectifier and CycloConverter first apply the same reference-input test with
                // harmonic input 9, reporting the closed-loop error. They then compare the
                // harmonic input with the literal tied to the chopper feedback mode.
                case LVEmsChopper.FunctionType.PWM_Rectifier:
                case LVEmsChopper.FunctionType.CycloConverter:
                    if (((this.chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.SquareWave) || (this.chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.HalfWaveRect)) && (this.harmonicController.GetHarmonicInput() == 9))
                    {
                        noError = LVEmsGlobal.ErrorType.AC_Chopper_Converter_is_in_Closed_Loop_mode;
                    }
                    // The feedback checks compare against 4, 8 or 10, none of which equals 9, so
                    // at most one of the two stages matches. Example: Average feedback with
                    // harmonic input 8 returns the average-meter error whatever the reference
                    // input. A feedback value other than the four listed sets nothing.
                    switch (this.chopperController.GetChopperFeedback())
                    {
                        case LVEmsChopper.FeedbackEnum.Peak:
                            if (this.harmonicController.GetHarmonicInput() == 4)
                            {
                                noError = LVEmsGlobal.ErrorType.AC_Chopper_Converter_is_in_Closed_Loop_mode_with_peak_feedback_and_Harmonic_input_source_cannot_be_connected_to_the_PM_Peak_Meter_input;
                            }
                            break;

                        case LVEmsChopper.FeedbackEnum.Average:
                            if (this.harmonicController.GetHarmonicInput() == 8)
                            {
                                noError = LVEmsGlobal.ErrorType.AC_Chopper_Converter_is_in_Closed_Loop_mode_with_average_feedback_and_Harmonic_input_source_cannot_be_connected_to_the_PM_Average_Meter_input;
                            }
                            break;

                        case LVEmsChopper.FeedbackEnum.RMS:
                            if (this.harmonicController.GetHarmonicInput() == 10)
                            {
                                noError = LVEmsGlobal.ErrorType.AC_Chopper_Converter_is_in_Closed_Loop_mode_with_rms_feedback_and_Harmonic_input_source_cannot_be_connected_to_the_PM_RMS_Meter_input;
                            }
                            break;

                        case LVEmsChopper.FeedbackEnum.Harmonic:
                            // Harmonic feedback rejects both 4 and 8, the two values the Peak and
                            // Average cases each reject on their own.
                            if ((this.harmonicController.GetHarmonicInput() == 4) || (this.harmonicController.GetHarmonicInput() == 8))
                            {
                                noError = LVEmsGlobal.ErrorType.AC_Chopper_Converter_is_in_Closed_Loop_mode_with_harmonic_feedback_and_Harmonic_input_source_cannot_be_connected_to_the_PM_Peak_Meter_input_or_to_the_PM_Average_Meter_input;
                            }
                            break;
                    }
                    break;

                // These two types ignore the reference input and the feedback. Only
                // VariableFrequency control together with harmonic input 9 is rejected.
                case LVEmsChopper.FunctionType.DC_Converter:
                case LVEmsChopper.FunctionType.BuckBoost_Converter:
                    if ((this.chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.VariableFrequency) && (this.harmonicController.GetHarmonicInput() == 9))
                    {
                        noError = LVEmsGlobal.ErrorType.Harmonic_input_source_cannot_be_connected_to_the_Current_Control_ICN_input_when_converter_is_controlled_by_voltage_control_VCN;
                    }
                    break;

                // These two types add a voltage-control test to the frequency test. The literals 9
                // and 10 differ, so both ifs cannot match. VariableVoltage with harmonic input 10
                // gives the variable-voltage error whatever the frequency control.
                case LVEmsChopper.FunctionType.DCAC_Converter:
                case LVEmsChopper.FunctionType.AC_Converter:
                    if ((this.chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.VariableFrequency) && (this.harmonicController.GetHarmonicInput() == 9))
                    {
                        noError = LVEmsGlobal.ErrorType.Harmonic_input_source_cannot_be_connected_to_the_Current_Control_ICN_input_when_converter_is_controlled_by_voltage_control_VCN;
                    }
                    if ((this.chopperController.GetChopperVoltageControl() == LVEmsChopper.VoltageControlEnum.VariableVoltage) && (this.harmonicController.GetHarmonicInput() == 10))
                    {
                        noError = LVEmsGlobal.ErrorType.AC_Chopper_Converter_is_in_Variable_Voltage_mode;
                    }
                    break;

                // Same single frequency test as the DC_Converter case, kept as its own case.
                case LVEmsChopper.FunctionType.SVPWM_Converter:
                    if ((this.chopperController.GetChopperFrequencyControl() == LVEmsChopper.FrequencyControlEnum.VariableFrequency) && (this.harmonicController.GetHarmonicInput() == 9))
                    {
                        noError = LVEmsGlobal.ErrorType.Harmonic_input_source_cannot_be_connected_to_the_Current_Control_ICN_input_when_converter_is_controlled_by_voltage_control_VCN;
                    }
                    break;

                // HBridgeInverter rejects harmonic input 4 whatever its settings. It rejects
                // harmonic input 9 only with a SquareWave reference; unlike the cases above,
                // HalfWaveRect is not part of this test.
                case LVEmsChopper.FunctionType.HBridgeInverter:
                    if (this.harmonicController.GetHarmonicInput() == 4)
                    {
                        noError = LVEmsGlobal.ErrorType.DC_Cycloconverter_Converter_with_peak_feedback_and_Harmonic_input_source_cannot_be_connected_to_the_PM_Peak_Meter_input;
                    }
                    if ((this.chopperController.GetChopperRefInput() == LVEmsChopper.ReferenceInputEnum.SquareWave) && (this.harmonicController.GetHarmonicInput() == 9))
                    {
                        noError = LVEmsGlobal.ErrorType.Harmonic_input_source_cannot_be_connected_to_the_Current_Control_ICN_input_when_converter_is_controlled_by_voltage_control_VCN;
                    }
                    break;
            }
            // NoError unless the case for the current chopper type found a match.
            return noError;
        }
    }
}
