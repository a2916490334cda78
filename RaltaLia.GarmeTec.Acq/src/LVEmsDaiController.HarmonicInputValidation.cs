/*
 * Checks the harmonic controller's selected input number against the current setup of the other
 * EMS sub-controllers (PMSM, thyristor, SVC, generator, PWM rectifier, STATCOM, synchroscope, home
 * energy and DFIG) and reports a clash as an ErrorType. Each private method reads its
 * sub-controller's function type and related modes, then compares GetHarmonicInput() with fixed
 * values. It starts from NO_ERROR and assigns an error for each rule that matches. The methods
 * only read the shared controller fields and write nothing, so their call order does not change
 * their results. Within a method a later matching rule overwrites an earlier one, so the last
 * match is what is returned. GetThyristorAI1Error is the only helper, and the thyristor check uses
 * it to pick between two error codes.
 */
using System;

using RaltaLia.Acq;
using RaltaLia.LVDac8540.LVCommon;
using RaltaLia.LVBuffer;
using RaltaLia.LVDac8540.RALLATOR;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// This class is designed to be the underlying main control of the EMS-DAI module. It includes all sub-controllers for EMS functions and apply the default settings for the module.
	/// </summary>

	public partial class LVEmsDaiController : MarshalByRefObject, RaltaLia.GarmeTec.PrivoTia.IEmsDaiController, IController, IBufferController
	{
		#region [ValidateCheckCode]

		/// <summary>
		/// This function validate if harmonic function setting is valid for PMSM.
		/// </summary>
		/// <returns> Error number. 0 means the settings is valid and no error. </returns>
		private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateHarmonicInputForPmsm()
		{
			// Starts as NO_ERROR, so a PMSM type the switch does not list, or an input value no
			// rule names, returns no error; the switch has no default branch.
			RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

			// GetPmsmType picks the rule set. Within a case every test compares the same harmonic
			// input with a different number, so for one input value at most one assignment in that
			// case fires.
			switch (pmsmController.GetPmsmType())
			{
				/// For PMSM DTC Function ///
				case RaltaLia.GarmeTec.PrivoTia.LVEmsPmsm.FunctionType.PMSM_DTC:
					// Under DTC, input 9 is rejected only when frequency control comes from
					// Analog_Input_AI1; with any other frequency source, 9 passes.
					if (pmsmController.GetPmsmFrequencyControl() == RaltaLia.GarmeTec.PrivoTia.LVEmsPmsm.FrequencyControlEnum.Analog_Input_AI1 &&
						harmonicController.GetHarmonicInput() == 9)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_DTC_FREQ_CTRL_CONFLICT; }

					break;
				// For PMSM SDRM Function //
				case RaltaLia.GarmeTec.PrivoTia.LVEmsPmsm.FunctionType.PMSM_SDRM:
					// SDRM rejects inputs 9, 10 and 11 whatever the other PMSM settings are. Input
					// 9 reports the same PMSM_DTC_FREQ_CTRL_CONFLICT code that the DTC case uses.
					if (harmonicController.GetHarmonicInput() == 9)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_DTC_FREQ_CTRL_CONFLICT; }

					if (harmonicController.GetHarmonicInput() == 10)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_SDRM_IN_2_CONFLICT; }

					if (harmonicController.GetHarmonicInput() == 11)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_SDRM_IN_3_CONFLICT; }
					break;

				// For PMSM WT Function //
				case RaltaLia.GarmeTec.PrivoTia.LVEmsPmsm.FunctionType.PMSM_WT:
					// WT splits on the control mode. In DTC mode it repeats the DTC-case rule, so
					// input 9 fails only when frequency control is Analog_Input_AI1.
					if (pmsmController.GetPmsmControlMode() == RaltaLia.GarmeTec.PrivoTia.LVEmsPmsm.ControlModeEnum.DTC &&
						pmsmController.GetPmsmFrequencyControl() == RaltaLia.GarmeTec.PrivoTia.LVEmsPmsm.FrequencyControlEnum.Analog_Input_AI1 &&
						harmonicController.GetHarmonicInput() == 9)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_DTC_FREQ_CTRL_CONFLICT; }

					// In SDRM mode the WT rules add inputs 7, 8 and 4 to the SDRM set of 9, 10 and
					// 11; any other control mode skips all of these checks.
					if (pmsmController.GetPmsmControlMode() == RaltaLia.GarmeTec.PrivoTia.LVEmsPmsm.ControlModeEnum.SDRM)
					{
						if (harmonicController.GetHarmonicInput() == 9)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_DTC_FREQ_CTRL_CONFLICT; }

						if (harmonicController.GetHarmonicInput() == 10)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_SDRM_IN_2_CONFLICT; }

						if (harmonicController.GetHarmonicInput() == 11)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_SDRM_IN_3_CONFLICT; }

						if (harmonicController.GetHarmonicInput() == 7)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.INVALID_PMSM_SDRM_WT_AI5_CASE; }

						if (harmonicController.GetHarmonicInput() == 8)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.INVALID_PMSM_SDRM_WT_AI6_CASE; }

						if (harmonicController.GetHarmonicInput() == 4)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_SDRM_IN_4_CONFLICT; }

						// Input 12 is rejected only while the PMSM command input is something
						// other than EMS. Example: command input EMS with harmonic input 12 leaves
						// errorCode at NO_ERROR, while any other command input with 12 gives
						// PMSM_WT_COMMAND_INPUT_CONTRADICT.
						if (pmsmController.GetPmsmCommandInput() != RaltaLia.GarmeTec.PrivoTia.LVEmsPmsm.CommandInputEnum.EMS &&
							harmonicController.GetHarmonicInput() == 12)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_WT_COMMAND_INPUT_CONTRADICT; }
					}
					break;

				// For PMSM WAt Function //
				case RaltaLia.GarmeTec.PrivoTia.LVEmsPmsm.FunctionType.PMSM_WAt:
					// WAt applies the same 9, 10, 11, 7, 8 and 4 rules as WT in SDRM mode, without
					// reading the control mode at all.
					if (harmonicController.GetHarmonicInput() == 9)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_DTC_FREQ_CTRL_CONFLICT; }

					if (harmonicController.GetHarmonicInput() == 10)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_SDRM_IN_2_CONFLICT; }

					if (harmonicController.GetHarmonicInput() == 11)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_SDRM_IN_3_CONFLICT; }

					if (harmonicController.GetHarmonicInput() == 7)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.INVALID_PMSM_SDRM_WT_AI5_CASE; }

					if (harmonicController.GetHarmonicInput() == 8)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.INVALID_PMSM_SDRM_WT_AI6_CASE; }

					if (harmonicController.GetHarmonicInput() == 4)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_SDRM_IN_4_CONFLICT; }

					// For WAt, input 12 depends on the MPP tracker source rather than the command
					// input. It fails only when the tracker is Analog_Input_AI5, and it reports
					// the same PMSM_WT_COMMAND_INPUT_CONTRADICT code.
					if (pmsmController.GetPmsmMPPTracker() == RaltaLia.GarmeTec.PrivoTia.LVEmsPmsm.MPPTrackerEnum.Analog_Input_AI5 &&
						harmonicController.GetHarmonicInput() == 12)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PMSM_WT_COMMAND_INPUT_CONTRADICT; }
					break;
			}

			// Holds the single code a case matched, or NO_ERROR.
			return errorCode;
		}

		/// <summary>
		/// This function validate if harmonic function setting is valid for Thyristor.
		/// </summary>
		/// <returns> Error number. 0 means the settings is valid and no error. </returns>
		private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateHarmonicInputForThyristor()
		{
			// Unlike the PMSM check, several independent blocks follow in sequence, and each can
			// overwrite errorCode, so the last matching block decides. Example: Thyristor4Q with
			// feedback Line_Voltage and input 8 passes the first chain, which tests only 4 for
			// that type, and is then set by the feedback switch to
			// THYRISTOR_4Q_AI1_CONTRADICT_WITH_LINE_VOLTAGE.
			RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

			// For common Thyristor-Like case //
            if (thyristorController.GetThyristorType() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FunctionType.ThyristorDcMotorVoltageController)
            {
                // The first chain takes exactly one branch by thyristor type. For the voltage
                // controller only input 8 is rejected here, so input 4, which other types reject,
                // passes for it.
                if (harmonicController.GetHarmonicInput() == 8)
                { errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_4Q_AI1_CONTRADICT_WITH_LINE_VOLTAGE; }
            }
            else if (thyristorController.GetThyristorType() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FunctionType.ThyristorDcMotorTorqueController)
            {

                // The torque controller rejects both 8 and 4; the two values differ, so only one
                // of these assignments can fire.
                if (harmonicController.GetHarmonicInput() == 8)
                { errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_4Q_AI1_CONTRADICT_WITH_LINE_VOLTAGE; }
                if (harmonicController.GetHarmonicInput() == 4)
                { errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_LIKE_CASE_AI3_CONFLICT; }
            }
            else
            {
                // Every other thyristor type, Thyristor4Q and the DC motor reference types
                // included, rejects only input 4 in this chain.
                if (harmonicController.GetHarmonicInput() == 4)
                { errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_LIKE_CASE_AI3_CONFLICT; }
            }

			// For likes of DC Motor ref and DC Armature voltage //
            if (thyristorController.GetThyristorType() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FunctionType.ThyristorDcMotorRefSpeed ||
                thyristorController.GetThyristorType() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FunctionType.ThyristorDcMotorRefTorque ||
                thyristorController.GetThyristorType() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FunctionType.ThyristorDcMotorEmf ||
                thyristorController.GetThyristorType() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FunctionType.Thyristor4Q ||
                thyristorController.GetThyristorType() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FunctionType.ThyristorDcMotorArmatureVoltage||
                thyristorController.GetThyristorType() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FunctionType.ThyristorSinglePhaseSWOC)
			{
				// For the six listed types, input 9 fails only when the reference input is
				// Analog_Input_1 or Analog_Input_1_Bipolar. The code returned then depends on the
				// application, through GetThyristorAI1Error.
				if (thyristorController.GetThyristorRefInput() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.ControlInputEnum.Analog_Input_1 ||
					thyristorController.GetThyristorRefInput() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.ControlInputEnum.Analog_Input_1_Bipolar)
				{ if (harmonicController.GetHarmonicInput() == 9) { errorCode = GetThyristorAI1Error(); } }
			}

			// Thyristor4Q has a second route to the same AI1 error: a command input set to either
			// AI1 auto mode. If the reference-input block also matched, the helper is called again
			// with the same settings and assigns the same code.
			if (thyristorController.GetThyristorType() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FunctionType.Thyristor4Q)
			{
                if (thyristorController.GetThyristorCommandInput() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.CommandInputEnum.AutoClose_Analog_Input_AI1 ||
                    thyristorController.GetThyristorCommandInput() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.CommandInputEnum.AutoOpen_Analog_Input_AI1)
                { if (harmonicController.GetHarmonicInput() == 9) { errorCode = GetThyristorAI1Error(); } }
			}

			// For 4Q Control //
			if (thyristorController.GetThyristorType() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FunctionType.Thyristor4Q)
			{
				// The feedback switch runs last for Thyristor4Q. It tests 3, 8 and 10, the earlier
				// blocks test 4 and 9 for this type, so at most one block matches. Example:
				// feedback Armature_Voltage with input 4 keeps THYRISTOR_LIKE_CASE_AI3_CONFLICT
				// from the first chain.
				switch (thyristorController.GetThyristorFeedback())
				{
					case RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FeedbackEnum.Armature_Voltage:
						// Armature voltage feedback rejects only input 3.
						if (harmonicController.GetHarmonicInput() == 3)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_4Q_AI3_CONTRADICT_WITH_ARMATURE_VOLTAGE; }
						break;
                    case RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FeedbackEnum.Line_Voltage:
                        // Line voltage feedback rejects only input 8.
                        if (harmonicController.GetHarmonicInput() == 8)
                        { errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_4Q_AI1_CONTRADICT_WITH_LINE_VOLTAGE; }
						break;
					case RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FeedbackEnum.Solar_Feeback:
						// Solar feedback rejects only input 10.
						if (harmonicController.GetHarmonicInput() == 10)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_4Q_AI5_CONTRADICT_WITH_SOLAR_FEEDBACK; }
						break;
					case RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FeedbackEnum.Wind_Controller:
                        // Wind controller feedback rejects both 3 and 8 and reports one shared
                        // code for either.
                        if (harmonicController.GetHarmonicInput() == 3 ||
							harmonicController.GetHarmonicInput() == 8)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_4Q_AI3_AI1_CONTRADICT_WITH_WIND_CONTROLLER; }
						break;
					case RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.FeedbackEnum.Ext_Input:
						// External-input feedback rejects input 3 with the same armature-voltage
						// code that the Armature_Voltage case reports.
						if (harmonicController.GetHarmonicInput() == 3)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_4Q_AI3_CONTRADICT_WITH_ARMATURE_VOLTAGE; }
						break;
				}
			}

			// Holds the last matching block's code, or NO_ERROR.
			return errorCode;
		}

		/// <summary>
		/// This function validate if harmnoic function setting is valid for SVC.
		/// </summary>
		/// <returns> Error number. 0 means the settings is valid and no error. </returns>
		private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateHarmonicInputForSvc()
		{
			// Only the SVC function type is checked. For any other SVC type the method returns
			// NO_ERROR without reading the harmonic input.
			RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

			if (svcController.GetSvcType() == RaltaLia.GarmeTec.PrivoTia.LVEmsSvc.FunctionType.SVC)
			{
				// For Common  Case //
				if (harmonicController.GetHarmonicInput() == 4)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.SVC_AI2_CONTRADICT; }

				// For Capacitor Compensation //
				switch (svcController.GetSvcModeSVC())
				{
					// The common rule tested input 4, and the mode cases test 9, 3, 7 and 8. So
					// for one input value at most one assignment in this method fires.
					case RaltaLia.GarmeTec.PrivoTia.LVEmsSvc.CtrlModeSVC.Capacitor_Compensation:
						// Capacitor compensation rejects input 9 only with Sinusoidal firing angle
						// control; with any other firing mode, 9 passes.
						if (svcController.GetSvcFiringAngleControl() == RaltaLia.GarmeTec.PrivoTia.LVEmsSvc.FiringAngleControlEnum.Sinusoidal &&
							harmonicController.GetHarmonicInput() == 9)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.SVC_AI1_CONTRADICT; }

						break;
					// Voltage regulation rejects input 3 on top of the common rule for 4.
					case RaltaLia.GarmeTec.PrivoTia.LVEmsSvc.CtrlModeSVC.Voltage_Regulation:
						if (harmonicController.GetHarmonicInput() == 3)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.SVC_AI3_CONTRADICT; }

						break;
					// Power factor regulation rejects inputs 7 and 8, each with its own code.
					case RaltaLia.GarmeTec.PrivoTia.LVEmsSvc.CtrlModeSVC.Power_Factor_Regulation:
						if (harmonicController.GetHarmonicInput() == 7)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.SVC_IN_7_CONTRADICT; }

						if (harmonicController.GetHarmonicInput() == 8)
						{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.SVC_IN_8_CONTRADICT; }

						break;
				}
			}

			return errorCode;
		}

		/// <summary>
		/// This function validate if harmonic function setting is valid for Generator.
		/// </summary>
		/// <returns> Error number. 0 means the settings is valid and no error. </returns>
		private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateHarmonicInputForGenerator()
		{
			// NO_ERROR is also what a generator type missing from the switch returns, since there
			// is no default branch.
			RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

			// All four generator types reject 8, 7, 3 and 4; only Generator_P and Generator_PVQ
			// also reject 2. Example: input 2 under Generator_PQ returns NO_ERROR, while under
			// Generator_P it returns GENERATOR_AI2_CONTRADICT.
			switch (generatorController.GetGeneratorCtrlType())
			{
				case RaltaLia.GarmeTec.PrivoTia.LVEmsGeneratorCtrl.FunctionType.Generator_P:
					if (harmonicController.GetHarmonicInput() == 8)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI8_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 7)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI7_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 2)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI2_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 3)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI3_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 4)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI4_CONTRADICT; }
					break;

				// PQ has no rule for input 2, unlike Generator_P above.
				case RaltaLia.GarmeTec.PrivoTia.LVEmsGeneratorCtrl.FunctionType.Generator_PQ:
					if (harmonicController.GetHarmonicInput() == 8)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI8_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 7)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI7_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 3)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI3_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 4)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI4_CONTRADICT; }
					break;
				// The DC source type uses the same four rejections as Generator_PQ.
				case RaltaLia.GarmeTec.PrivoTia.LVEmsGeneratorCtrl.FunctionType.Generator_DC_Source:
					if (harmonicController.GetHarmonicInput() == 8)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI8_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 7)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI7_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 3)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI3_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 4)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI4_CONTRADICT; }
					break;
				case RaltaLia.GarmeTec.PrivoTia.LVEmsGeneratorCtrl.FunctionType.Generator_PVQ:
					if (harmonicController.GetHarmonicInput() == 8)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI8_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 7)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI7_CONTRADICT; }
					if (harmonicController.GetHarmonicInput() == 3)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI3_CONTRADICT; }

					// PVQ adds input 2, matching Generator_P's full set of five rejections.
					if (harmonicController.GetHarmonicInput() == 2)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI2_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 4)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.GENERATOR_AI4_CONTRADICT; }
					break;
			}

			return errorCode;
		}

		/// <summary>
		/// This function validate if harmonic function setting is valid for Pwm Rectifier.
		/// </summary>
		/// <returns> Error number. 0 means the settings is valid and no error. </returns>
		private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateHarmonicInputForPwmRectifier()
		{
			// A rectifier type other than the two tested below leaves this at NO_ERROR for every
			// input.
			RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

			// The power factor controller rejects every input from 1 through 8, each with its own
			// code, so only values outside that range, such as 0 or 9, pass.
			if (pwmRectifierController.GetPwmRectifierType() == RaltaLia.GarmeTec.PrivoTia.LVEmsPwmRectifier.FunctionType.Power_Factor_Controller)
			{
				if (harmonicController.GetHarmonicInput() == 5)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI5_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 6)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI6_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 7)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI7_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 8)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI8_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 1)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI1_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 2)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI2_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 3)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI3_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 4)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI4_CONTRADICT; }
			}

			else if (pwmRectifierController.GetPwmRectifierType() == RaltaLia.GarmeTec.PrivoTia.LVEmsPwmRectifier.FunctionType.Power_Factor_Reference)
			{
				// The reference type repeats the controller branch's table value for value and
				// reports the same POWER_FACTOR_CONTROLLER codes.
				if (harmonicController.GetHarmonicInput() == 5)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI5_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 6)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI6_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 7)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI7_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 8)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI8_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 1)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI1_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 2)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI2_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 3)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI3_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 4)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.POWER_FACTOR_CONTROLLER_AI4_CONTRADICT; }
			}

			return errorCode;
		}
		
		/// <summary>
		/// This function validate if harmonic function setting is valid for STATCOM.
		/// </summary>
		/// <returns> Error number. 0 means the settings is valid and no error. </returns>
		private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateHarmonicInputForStatCom()
		{
			// Reads the PWM rectifier controller's type. When that type is
			// Power_Factor_Controller, inputs 1 through 8 each map to their STETCOM code;
			// otherwise the result is NO_ERROR.
			RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

			if (pwmRectifierController.GetPwmRectifierType() == RaltaLia.GarmeTec.PrivoTia.LVEmsPwmRectifier.FunctionType.Power_Factor_Controller)
			{
				if (harmonicController.GetHarmonicInput() == 5)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.STETCOM_AI5_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 6)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.STETCOM_AI6_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 7)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.STETCOM_AI7_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 8)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.STETCOM_AI8_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 1)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.STETCOM_AI1_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 2)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.STETCOM_AI2_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 3)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.STETCOM_AI3_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 4)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.STETCOM_AI4_CONTRADICT; }
			}

			return errorCode;
		}

		/// <summary>
		/// This function validate if harmonic function setting is valid for Synchroscope.
		/// </summary>
		/// <returns> Error number. 0 means the settings is valid and no error. </returns>
		private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateHarmonicInputForSynchroscope()
		{
			RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

			// Only the Synchroscope function type is checked, and it rejects inputs 3 and 4; any
			// other type, or any other input, passes.
			if (synchroscopeController.GetSynchroscopeType() == RaltaLia.GarmeTec.PrivoTia.LVEmsSynchroscope.FunctionType.Synchroscope)
			{
				if (harmonicController.GetHarmonicInput() == 3)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.SYNCHROSCOPE_AI3_CONTRADICT; }

				if (harmonicController.GetHarmonicInput() == 4)
				{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.SYNCHROSCOPE_AI4_CONTRADICT; }
			}

			return errorCode;
		}

		/// <summary>
		/// This function validate if harmonic function setting is valid for HomeEnergy 
		/// </summary>
		/// <returns> Error number. 0 means the settings is valid and no error. </returns>
		private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateHarmonicInputForHomeEnergy()
		{
			// Works in two stages: a switch with rules for each type, then battery and CHPE rules
			// that apply to every home energy type.
			RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;


			// For For PV Home Energy Arbitrage //
			switch (homeEnergyController.GetHomeEnergyType())
			{
				case RaltaLia.GarmeTec.PrivoTia.LVEmsHomeEnergy.FunctionType.PV_Home_Energy_Arbitrage:
					// Energy arbitrage ties each rule to its current control. Input 9 fails only
					// when active current comes from the photovoltaic panel, and input 10 only
					// when reactive current does.
					if (homeEnergyController.GetHomeEnergyActiveCurrentControl() == RaltaLia.GarmeTec.PrivoTia.LVEmsHomeEnergy.ActiveCurrentControlEnum.Photovoltaic_Panel &&
						harmonicController.GetHarmonicInput() == 9)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PV_TERMS_AI5_CONTRADICT; }

					if (homeEnergyController.GetHomeEnergyReactiveCurrentControl() == RaltaLia.GarmeTec.PrivoTia.LVEmsHomeEnergy.ReactiveCurrentControlEnum.Photovoltaic_Panel &&
						harmonicController.GetHarmonicInput() == 10)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PV_TERMS_AI6_CONTRADICT; }
					break;

				// Generation mode rejects inputs 6 and 7 whatever the current control settings
				// are.
				case RaltaLia.GarmeTec.PrivoTia.LVEmsHomeEnergy.FunctionType.PV_Home_Consumption_Generation_Mode:
					if (harmonicController.GetHarmonicInput() == 6)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PV_TERMS_AI3_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 7)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PV_TERMS_AI4_CONTRADICT; }
					break;

				// Consumption arbitrage rejects 2 as well as generation mode's 6 and 7.
				case RaltaLia.GarmeTec.PrivoTia.LVEmsHomeEnergy.FunctionType.PV_Home_Consumption_Arbitrage:
					if (harmonicController.GetHarmonicInput() == 2)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PV_TERMS_AI2_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 6)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PV_TERMS_AI3_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 7)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.PV_TERMS_AI4_CONTRADICT; }
					break;
			}

			// For For Battery Simulator //
			if (harmonicController.GetHarmonicInput() == 8)
			{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.BATTERY_SIMULATOR_AI8_CONTRADICT; }

			// For CHPE Simulator //
			if (harmonicController.GetHarmonicInput() == 3)
			{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.CHPE_AI3_CONTRADICT; }
			// Inputs 8, 3 and 4 are rejected for every home energy type, even one the switch does
			// not list. These values never equal the switch's 2, 6, 7, 9 and 10, so the two stages
			// never overwrite each other.
			if (harmonicController.GetHarmonicInput() == 4)
			{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.CHPE_AI4_CONTRADICT; }

			return errorCode;
		}

		/// <summary>
		/// This function validate if harmonic function setting is valid for DFIG.
		/// </summary>
		/// <returns> Error number. 0 means the settings is valid and no error. </returns>
		private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType ValidateHarmonicInputForDfig()
		{
			// A DFIG type the switch does not list returns NO_ERROR.
			RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.NO_ERROR;

			switch (dfigController.GetDfigType())
			{
				case RaltaLia.GarmeTec.PrivoTia.LVEmsDfig.FunctionType.Voltmeter:
					// The Voltmeter type rejects input 9 only when speed control comes from
					// Analog_Input_AI1; any other speed source lets 9 pass.
					if (dfigController.GetDfigSpeedControl() == RaltaLia.GarmeTec.PrivoTia.LVEmsDfig.SpeedControlEnum.Analog_Input_AI1 &&
						harmonicController.GetHarmonicInput() == 9)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_AI1_CONTRADICT; }

					break;
				// Wind_Generator rejects inputs 9, 10, 11, 7, 8 and 4, each with its own DFIG
				// code, whatever the speed control setting is.
				case RaltaLia.GarmeTec.PrivoTia.LVEmsDfig.FunctionType.Wind_Generator:
					if (harmonicController.GetHarmonicInput() == 9)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_AI1_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 10)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_AI2_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 11)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_AI3_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 7)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_IN_7_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 8)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_IN_8_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 4)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_IN_4_CONTRADICT; }

					break;
				// Wind_Generator_Qs uses the same six rejections and codes as Wind_Generator.
				case RaltaLia.GarmeTec.PrivoTia.LVEmsDfig.FunctionType.Wind_Generator_Qs:
					if (harmonicController.GetHarmonicInput() == 9)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_AI1_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 10)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_AI2_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 11)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_AI3_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 7)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_IN_7_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 8)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_IN_8_CONTRADICT; }

					if (harmonicController.GetHarmonicInput() == 4)
					{ errorCode = RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.DFIG_IN_4_CONTRADICT; }

					break;
			}

			return errorCode;
		}

		/// <summary>
		/// This function will return error code for AI1 depend on the Thyristor application
		/// </summary>
		/// <returns>Function will return thyristor ai1 error</returns>
		private RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType GetThyristorAI1Error()
		{
			// Two_Quadrant_Drive gives the 2Q code, and any other application value falls to the
			// 4Q code, so the helper always returns one of these two errors, never NO_ERROR.
			if (thyristorController.GetThyristorApplication() == RaltaLia.GarmeTec.PrivoTia.LVEmsThyristor.ApplicationType.Two_Quadrant_Drive)
			{ return RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_2Q_IN_1_CONTRADICT; }
			else { return RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ErrorType.THYRISTOR_4Q_IN_1_CONTRADICT; }
		}

		#endregion

	}
}
