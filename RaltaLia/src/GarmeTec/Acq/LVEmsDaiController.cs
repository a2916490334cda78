using System;
using System.Collections;
using RaltaLia.Acq;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.Acq
{
	/// <summary>
	/// Summary description for LVEmsDaiController.
	/// </summary>
	internal partial class LVEmsDaiController : MarshalByRefObject, PrivoTia.IEmsDaiController, IController, IBufferController
	{
		#region Group Variables

		public LVEmsDaiAcqFactory emsDaiAcqFactory;

		#endregion

		#region Data members
		
		/// <summary>
		/// dataReceiver serves the 9063 side and all function controllers. data8960Receiver holds
		/// the chopper-related network, form factor, source/load switch and firmware.
		/// data8540Receiver holds the 8540 port.
		/// </summary>
		private LVAcqEmsDaiDataReceiver dataReceiver;
		private LV8960Receiver data8960Receiver;
		private LV8540Receiver data8540Receiver;

		private LVScopeController scopeController;
		private LVPhasorController phasorController;
		private LVOutputController outputController;
		private LVChopperController chopperController;
		private LVHomeEnergyController homeEnergyController;
		private LVThyristorController thyristorController;
		private LVSvcController svcController;
		private LV8960Controller _8960Controller;
		private LV8540Controller _8540Controller;
		private LVMeteringController meteringController;
		private LVSeriesCompensationController seriesCompensationController;
		private LVHarmonicController harmonicController;
		private LVPwmRectifierController pwmRectifierController;
		private LVStatComController statComController;
		private LVPmsmController pmsmController;
		private LVGeneratorController generatorController;
		private LVSynchroscopeController synchroscopeController;
		private LVDfigController dfigController;

		private ModuleConnectionMode connectionMode;

		private ArrayList openingError = new ArrayList();
		#endregion

		#region Constructor
		/// <summary>
		/// The receivers are built first because every sub controller takes dataReceiver in its
		/// constructor. All sub controllers share that single dataReceiver instance.
		/// </summary>
		public LVEmsDaiController()
		{
			data8960Receiver = new LV8960Receiver();
			data8540Receiver = new LV8540Receiver();
			dataReceiver = new LVAcqEmsDaiDataReceiver();

			// Init the sub controllers.
			scopeController = new LVScopeController(dataReceiver);
			phasorController = new LVPhasorController(dataReceiver);
			outputController = new LVOutputController(dataReceiver);
			chopperController = new LVChopperController(dataReceiver);
			homeEnergyController = new LVHomeEnergyController(dataReceiver);
			thyristorController = new LVThyristorController(dataReceiver);
			svcController = new LVSvcController(dataReceiver);
			// The 8960 and 8540 controllers also get their own dedicated receiver alongside the
			// shared one.
			_8960Controller = new LV8960Controller(dataReceiver, data8960Receiver);
			_8540Controller = new LV8540Controller(dataReceiver, data8540Receiver);
			meteringController = new LVMeteringController(dataReceiver);
			harmonicController = new LVHarmonicController(dataReceiver);
			pwmRectifierController = new LVPwmRectifierController(dataReceiver);
			seriesCompensationController = new LVSeriesCompensationController(dataReceiver);
			statComController = new LVStatComController(dataReceiver);
			pmsmController = new LVPmsmController(dataReceiver);
			generatorController = new LVGeneratorController(dataReceiver);
			synchroscopeController = new LVSynchroscopeController(dataReceiver);
			// The output controller is handed to dataReceiver only after all sub controllers
			// exist, as the last constructor step.
			dfigController = new LVDfigController(dataReceiver);

			// Assign the controllers to the receivers
			dataReceiver.SetOutputController(outputController);
		}
		#endregion

		#region Common / General LVEms methods
		/// <summary>
		/// Set the simulation parameters extracted form a file
		/// </summary>
		/// <param name="parameter">Parameter Index</param>
		/// <param name="signal">Value to set</param>
		public void SetSimulationParameter( int parameter, RaltaLia.Acq.LVEmsSignal signal)
		{
			//Set parameter
			this.dataReceiver.SetSimulationParameter(parameter,signal);
		}
		/// <summary>
		/// Send the Thyristor Data (Simulation)
		/// </summary>
		/// <param name="data"></param>
		public void SetThyristorSimParam(ArrayList data)
		{
			//Set parameter
			this.dataReceiver.SetThyristorSimParam(data);
		}
		/// <summary>
		/// Set the Source Load Switch State
		/// </summary>
		/// <param name="state"></param>
		public void SetSourceLoadSwitch(int state)
		{
			//Set parameter
			this.data8960Receiver.SetSourceLoadSwitch(state);
		}
		/// <summary>
		/// Set the Encoder Value to the updater (Simulation)
		/// </summary>
		/// <param name="value"></param>
		public void SetEncoderValue(float value)
		{
			//Set parameter
			this.dataReceiver.SetEncoderValue(value);
		}
		/// <summary>
		/// Set the AC network configuration
		/// </summary>
		/// <param name="network"></param>
		public void SetACNetwork(RaltaLia.GarmeTec.PrivoTia.LVEmsGlobal.ACNetwork network)
		{
			// set values
			this.dataReceiver.ACNetwork = network;
			// The 8960 receiver keeps its own copy of the network setting for the chopper. Both
			// copies are written together so they stay equal. GetACNetwork reads only the
			// dataReceiver copy.
			this.data8960Receiver.ACNetwork = network;//For chopper
		}

		/// <summary>
		/// Sets 9063's Form Factor
		/// </summary>
		public void SetFormFactor9063(LVEmsGlobal.FormFactor formFactor)
		{
			// set values
			this.dataReceiver.FormFactor = formFactor;
		}

		/// <summary>
		/// Sets 8960's Form Factor (for Chopper)
		/// </summary>
		/// <param name="formFactor"></param>
		public void SetFormFactor8960(LVEmsGlobal.FormFactor formFactor)
		{
			// set values
			this.data8960Receiver.FormFactor = formFactor;
		}

		/// <summary>
		/// Get the ACNetWork config
		/// </summary>
		/// <returns></returns>
		public LVEmsGlobal.ACNetwork GetACNetwork()
		{
			// Only the dataReceiver copy is read. The two copies match only when the value was
			// written through SetACNetwork.
			return dataReceiver.ACNetwork;
		}

		/// <summary>
		/// Get the FormFactor config
		/// </summary>
		/// <returns></returns>
		public LVEmsGlobal.FormFactor GetFormFactor()
		{
			// Returns the 9063 form factor held by dataReceiver only. The 8960 (chopper) form
			// factor set by SetFormFactor8960 is read through Get8960FormFactor.
			return dataReceiver.FormFactor;
		}
		/// <summary>
		/// Set 8540 port (8540's simulation)
		/// </summary>
		/// <param name="value"></param>
		public void SetPortCom8540(int value)
		{
			// Applies to the 8540 receiver only, which is used for the 8540 simulation.
			this.data8540Receiver.PortCom8540 = value;
		}
		/// <summary>
		/// Set the system units
		/// </summary>
		public void SetUnits(int units)
		{
			// Stored on dataReceiver only. The scope start still receives its units as a separate
			// argument.
			this.dataReceiver.Units = units;


		}
		/// <summary>
		/// Get the system units
		/// </summary>
		/// <returns></returns>
		public int GetUnits()
		{
			return this.dataReceiver.Units;
		}

		/// <summary>
		/// Set the external encoder PPR
		/// </summary>
		public void SetEncoderPPR(PrivoTia.LVEmsGlobal.EncoderEnum value)
		{
			// The PPR goes to both the receiver and the output controller. Updating only one would
			// leave encoder-based outputs using a different PPR from the acquisition side.
			this.dataReceiver.SetEncoderPPR(value);
			this.outputController.UpdateEncoderPPR(value);
		}

		/// <summary>
		/// Get the external encoder PPR
		/// </summary>
		/// <returns></returns>
		public LVEmsGlobal.EncoderEnum GetEncoderPPR()
		{
			return this.dataReceiver.GetEncoderPPR();
			}

		/// <summary>
		/// Returns 9063's Form Factor
		/// </summary>
		/// <returns></returns>
		public byte Get9063FormFactor()
		{
			return this.dataReceiver.Get9063FormFactor();
		}

		/// <summary>
		/// Returns 8960's form factor, for the Chopper.
		/// </summary>
		/// <returns></returns>
		public byte Get8960FormFactor()
		{
			// Read from the 8960 receiver, unlike Get9063FormFactor, which reads dataReceiver.
			return this.data8960Receiver.Get8960FormFactor();
		}

		/// <summary>
		/// Returns the board's revision number
		/// </summary>
		/// <returns></returns>
		public int Get9063RevisionBoard()
		{
			return this.dataReceiver.Get9063RevisionBoard();
		}

		/// <summary>
		/// Returns the board's revision number
		/// </summary>
		/// <returns></returns>
		public int Get8960RevisionBoard()
		{
            // Read from the 8960 receiver, while the 9063 revision comes from dataReceiver.
            return this.data8960Receiver.Get8960RevisionBoard();
        }

		/// <summary>
		/// Update the 8960 firmware
		/// </summary>
		public void UpdateFirmwareAuto8960()
		{
			// Goes through the 8960 receiver. The 9063 firmware is updated separately through
			// dataReceiver.
			this.data8960Receiver.UpdateFirmwareAuto8960();
		}
		/// <summary>
		/// Update the 9063 firmware
		/// </summary>
		public void UpdateFirmwareAuto9063()
		{
			// Goes through dataReceiver. The 8960 firmware is updated separately through its own
			// receiver.
			this.dataReceiver.UpdateFirmwareAuto9063();
		}
		#endregion
		
		#region Scope Acq

		/// <summary>
		/// Start / Stop Scope Acq
		/// </summary>
		/// <param name="value">Start/Stop</param>
		/// <param name="units">0 - SI, 1 - Imperial</param>
		public LVEmsGlobal.ErrorType SetStartScopeAcq(bool value, int units)
		{
			// Validation runs for every function whose power flag is on, in this order: chopper,
			// PMSM, thyristor, PWM rectifier, synchroscope, home energy, STATCOM, SVC, generator,
			// then DFIG. The first check that fails returns its error, and the scope controller is
			// not called at all. Validation runs whether value asks to start or to stop, so a stop
			// request gets the same checks as a start.
			LVEmsGlobal.ErrorType errorType = LVEmsGlobal.ErrorType.NO_ERROR;
			// CHOPPER
			if (this.chopperController.GetChopperPower())
			{
				errorType = ValidateScopeInputForChopper();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// PMSM
			if (this.pmsmController.GetPmsmPower())
			{
				errorType = ValidateScopeInputForPmsm();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// THYRISTOR
			if (this.thyristorController.GetThyristorPower())
			{
				errorType = ValidateScopeInputForThyristor();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// PWM Rectifier
			if (this.pwmRectifierController.GetPwmRectifierPower())
			{
				errorType = ValidateScopeInputForPwmRectifier();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// Synchroscope
			if (this.synchroscopeController.GetSynchroscopePower())
			{
				errorType = ValidateScopeInputForSynchroscope();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// Home Energy
			if (this.homeEnergyController.GetHomeEnergyPower())
			{
				errorType = ValidateScopeInputForHomeEnergy();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// Stat Com
			if (this.statComController.GetStatComPower())
			{
				errorType = ValidateScopeInputForStatCom();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// Svc
			if (this.svcController.GetSvcPower())
			{
				errorType = ValidateScopeInputForSvc();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// Generator
			if (this.generatorController.GeneratorCtrlOpened)
			{
				errorType = ValidateScopeInputForGenerator();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// Dfig
			if (this.dfigController.DfigOpened)
			{
				errorType = ValidateScopeInputForDfig();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// The scope controller is reached only when every active function accepted the scope
			// inputs. The units argument goes straight to the scope controller, separately from
			// the value stored by SetUnits. The per-call units decide this acquisition.
			errorType = this.scopeController.SetStartScopeAcq(value,units);

			return errorType;
		}

		public void InterruptScopeAcq()
		{
			// Interrupting bypasses the validation chain used when starting.
			this.scopeController.InterruptScopeAcq();
		}

		/// <summary>
		/// Set the Scope channel input line
		/// </summary>
		public void SetScopeChInput(int channelNo, int input)
		{
			this.scopeController.SetScopeChInput(channelNo, input);
		}

		/// <summary>
		/// Set the Scope timebase
		/// </summary>
		public void SetTimeBase(float timeBase)
		{
			this.scopeController.SetTimeBase(timeBase);
		}

		/// <summary>
		/// Set Peak detect
		/// </summary>
		public void SetScopePeakDetect(bool peakDetect)
		{
			this.scopeController.SetScopePeakDetect(peakDetect);
		}

		/// <summary>
		/// Set trigger type
		/// </summary>
		public void SetScopeTrigType(int type)
		{
			this.scopeController.SetScopeTrigType(type);
		}

		/// <summary>
		/// Set trigger source
		/// </summary>
		public void SetScopeTrigSource(int source)
		{
			this.scopeController.SetScopeTrigSource(source);
		}

		/// <summary>
		/// Set trigger source external
		/// </summary>
		public void SetScopeTrigSourceExt(int sourceExt)
		{
			this.scopeController.SetScopeTrigSourceExt(sourceExt);
		}

		/// <summary>
		/// Set trigger level
		/// </summary>
		public void SetScopeTrigLevel(float level)
		{
			// The level is converted using the trigger source that the scope controller holds at
			// the time of this call. Set the trigger source before the level. This method is the
			// only place here that converts, so changing the source afterwards does not reconvert
			// a level already sent. Both the raw and the converted level are passed on.
			float convertedValue = this.dataReceiver.GetConvertedValue(level, this.scopeController.GetTrigSource());
			this.scopeController.SetScopeTrigLevel(level, convertedValue);
		}

		/// <summary>
		/// Set trigger slope
		/// </summary>
		public void SetScopeTrigSlope(int slope)
		{
			this.scopeController.SetScopeTrigSlope(slope);
		}

		/// <summary>
		/// Set trigger delay
		/// </summary>
		public void SetScopeTrigDelay(int delay)
		{
			this.scopeController.SetScopeTrigDelay(delay);
		}

		/// <summary>
		/// Set the scope channels for filtering 
		/// </summary>
		public void SetScopeFiltering( bool filtering )
		{
			this.scopeController.SetScopeFiltering( filtering );
		}

		/// <summary>
		/// Get the filtering factor 
		/// </summary>
		public int GetFilteringFactor()
		{
			// Read from the scope controller as it stands, so it reflects the last filtering
			// setting sent there.
			return this.scopeController.FilteringFactor;
		}

		#endregion

		#region Phasor Acq

		/// <summary>
		/// Start Phasor Acq
		/// </summary>
		public LVEmsGlobal.ErrorType SetStartPhasorAcq()
		{
			LVEmsGlobal.ErrorType errorType = ValidatePhasorInput();
			// The phasor controller is started only when every active function accepted the phasor
			// inputs. Otherwise the error is returned and nothing starts.
			if (errorType == LVEmsGlobal.ErrorType.NO_ERROR) phasorController.SetStartPhasorAcq();
			return errorType;
		}

		/// <summary>
		/// This overload runs the same validation but then calls FinishPhasorAcq with the
		/// frequency, not SetStartPhasorAcq. Nothing is sent to the phasor controller when
		/// validation fails.
		/// </summary>
		public LVEmsGlobal.ErrorType SetStartPhasorAcq(float freq)
		{
			LVEmsGlobal.ErrorType errorType = ValidatePhasorInput();
			if (errorType == LVEmsGlobal.ErrorType.NO_ERROR) phasorController.FinishPhasorAcq(freq);
			return errorType;
		}

		/// <summary>
		/// The checks follow the same order and stop-at-first-error rule as the scope path. Returns
		/// NO_ERROR when no function is powered or open.
		/// </summary>
		private LVEmsGlobal.ErrorType ValidatePhasorInput()
		{
			LVEmsGlobal.ErrorType errorType = LVEmsGlobal.ErrorType.NO_ERROR;	

			// CHOPPER
			if (this.chopperController.GetChopperPower())
			{
				errorType = ValidatePhasorInputForChopper();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// PMSM
			if (this.pmsmController.GetPmsmPower())
			{
				errorType = ValidatePhasorInputForPmsm();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// THYRISTOR
			if (this.thyristorController.GetThyristorPower())
			{
				errorType = ValidatePhasorInputForThyristor();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// PWM Rectifier
			if (this.pwmRectifierController.GetPwmRectifierPower())
			{
				errorType = ValidatePhasorInputForPwmRectifier();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// Synchroscope
			if (this.synchroscopeController.GetSynchroscopePower())
			{
				errorType = ValidatePhasorInputForSynchroscope();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// Home Energy
			if (this.homeEnergyController.GetHomeEnergyPower())
			{
				errorType = ValidatePhasorInputForHomeEnergy();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}
			
			// Stat Com
			if (this.statComController.GetStatComPower())
			{
				errorType = ValidatePhasorInputForStatCom();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// Svc
			if (this.svcController.GetSvcPower())
			{
				errorType = ValidatePhasorInputForSvc();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// Generator
			if (this.generatorController.GeneratorCtrlOpened)
			{
				errorType = ValidatePhasorInputForGenerator();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			// Dfig
			if (this.dfigController.DfigOpened)
			{
				errorType = ValidatePhasorInputForDfig();
				if (errorType != LVEmsGlobal.ErrorType.NO_ERROR) return errorType;
			}

			return errorType;
		}

		/// <summary>
		/// Set the phasor input channel, and the state of that input
		/// </summary>
		public void SetPhasorInput(int input, LVEmsPhasor.OnOffEnumPhasor state)
		{
			this.phasorController.SetPhasorInput(input, state);
		}

		/// <summary>
		/// Set the phasor input ref
		/// </summary>
		public void SetPhasorRef(int input)
		{
			this.phasorController.SetPhasorRef(input);
		}
		#endregion
		
		#region Output
		/// <summary>
		/// Set the Analog Output value
		/// </summary>
		public void SetAnalogOutputValue(int index, int value)
		{
			outputController.SetAnalogOutputValue(index, value);
			// The value is stored first and then UpdateAnalogOutputs pushes all analog outputs.
			// Reversing the two calls would push the old value.
			outputController.UpdateAnalogOutputs();
		}

		/// <summary>
		/// Set the Analog Output function
		/// </summary>
		public void SetAnalogOutputFunction(int index, LVEmsAnalogOutput.FunctionType value)
		{
			// Unlike the other analog setters, this method does not call UpdateAnalogOutputs
			// itself. The new function is pushed by whichever later analog setter triggers an
			// update.
			outputController.SetAnalogOutputFunction(index, value);
		}

		/// <summary>
		/// Set the Analog Output Waveform
		/// </summary>
		public void SetAnalogOutputWaveform(int index, LVEmsAnalogOutput.Waveform value)
		{
			outputController.SetAnalogOutputWaveform(index, value);
			// The update follows the store, so the new waveform goes out in this same call.
			outputController.UpdateAnalogOutputs();
		}

		/// <summary>
		/// Set the Analog Output Frequency
		/// </summary>
		public void SetAnalogOuputFrequency(int index, float value)
		{
			outputController.SetAnalogOuputFrequency(index, value);
			// The update follows the store, so the new frequency goes out in this same call.
			outputController.UpdateAnalogOutputs();
		}

		/// <summary>
		/// Set the Analog Output Amplitude
		/// </summary>
		public void SetAnalogOuputAmplitude(int index, float value)
		{
			outputController.SetAnalogOuputAmplitude(index, value);
			// The update follows the store, so the new amplitude goes out in this same call.
			outputController.UpdateAnalogOutputs();
		}

		/// <summary>
		/// Start or stop the Analog Output
		/// </summary>
		public void SetAnalogOutputStartStop(int index, StartStopStatus value)
		{
			outputController.SetAnalogOutputStartStop(index, value);
			// Start and stop take effect through the update that follows the store.
			outputController.UpdateAnalogOutputs();
		}

		/// <summary>
		/// Returns the Analog Output offset
		/// </summary>
		public int GetOutputAOMin(int index)
		{
			// Returns the minimum analog output value that dataReceiver holds for this index.
			return dataReceiver.GetOutputAOMin(index);
		}

		/// <summary>
		/// Returns the Analog Output gain
		/// </summary>
		public int GetOutputAOMax(int index)
		{
			// Returns the maximum analog output value that dataReceiver holds for this index.
			return dataReceiver.GetOutputAOMax(index);
		}

		/// <summary>
		/// Sets the digital outputs
		/// </summary>
		public void SetDigitalOutputValue(int index, bool value)
		{
			outputController.SetDigitalOutputValue(index, value);
			// Only the digital outputs are refreshed here, and the analog outputs are left as they
			// are.
			outputController.UpdateDigitalOutputs();
		}
		#endregion

		#region Chopper Controls

		/// <summary>
		/// Set Chopper type
		/// </summary>
		public void SetChopperType(LVEmsChopper.FunctionType chopperType)
		{
			this.chopperController.SetChopperType(chopperType);
		}

		/// <summary>
		/// Set Chopper switching frequency
		/// </summary>
		public void SetChopperSwitchingFrequency(float frequency)
		{
			this.chopperController.SetChopperSwitchingFrequency(frequency);
		}

		/// <summary>
		/// Set Chopper dutycycle
		/// </summary>
		public void SetChopperDutyCycle(float dutyCycle)
		{
			this.chopperController.SetChopperDutyCycle(dutyCycle);
		}

		/// <summary>
		/// Set Chopper frequency control
		/// </summary>
		public void SetChopperFrequencyControl(LVEmsChopper.FrequencyControlEnum frequencyControl)
		{
			this.chopperController.SetChopperFrequencyControl(frequencyControl);
		}

		/// <summary>
		/// Set Chopper frequency
		/// </summary>
		public void SetChopperFrequency(float frequency)
		{
			this.chopperController.SetChopperFrequency(frequency);
		}

		/// <summary>
		/// Set Chopper voltage control
		/// </summary>
		public void SetChopperVoltageControl(LVEmsChopper.VoltageControlEnum voltageControl)
		{
			this.chopperController.SetChopperVoltageControl(voltageControl);
		}

		/// <summary>
		/// Set Chopper voltage
		/// </summary>
		public void SetChopperVoltage(float voltage)
		{
			this.chopperController.SetChopperVoltage(voltage);
		}

		/// <summary>
		/// Set Chopper KneeVoltage
		/// </summary>
		public void SetChopperKneeVoltage(float voltage)
		{
			this.chopperController.SetChopperKneeVoltage(voltage);
		}

		/// <summary>
		/// Set Chopper KneeFrequency
		/// </summary>
		public void SetChopperKneeFrequency(float frequency)
		{
			this.chopperController.SetChopperKneeFrequency(frequency);
		}

		/// <summary>
		/// Set Chopper ModulationType
		/// </summary>
		public void SetChopperModulationType(LVEmsChopper.ModulationTypeEnum modulationType)
		{
			this.chopperController.SetChopperModulationType(modulationType);
		}

		/// <summary>
		/// Set Chopper output 1P
		/// </summary>
		public void SetChopperOutput1P(LVEmsChopper.QState ch1P)
		{
			this.chopperController.SetChopperOutput1P(ch1P);
		}

		/// <summary>
		/// Set Chopper output 1N
		/// </summary>
		public void SetChopperOutput1N(LVEmsChopper.QState ch1N)
		{
			this.chopperController.SetChopperOutput1N(ch1N);
		}

		/// <summary>
		/// Set Chopper output 2P
		/// </summary>
		public void SetChopperOutput2P(LVEmsChopper.QState ch2P)
		{
			this.chopperController.SetChopperOutput2P(ch2P);
		}

		/// <summary>
		/// Set Chopper output 2N
		/// </summary>
		public void SetChopperOutput2N(LVEmsChopper.QState ch2N)
		{
			this.chopperController.SetChopperOutput2N(ch2N);
		}

		/// <summary>
		/// Set Chopper output 3P
		/// </summary>
		public void SetChopperOutput3P(LVEmsChopper.QState ch3P)
		{
			this.chopperController.SetChopperOutput3P(ch3P);
		}

		/// <summary>
		/// Set Chopper output 3N
		/// </summary>
		public void SetChopperOutput3N(LVEmsChopper.QState ch3N)
		{
			this.chopperController.SetChopperOutput3N(ch3N);
		}

		/// <summary>
		/// Set Chopper power
		/// </summary>
		public void SetChopperPower(bool power)
		{
			// While GetChopperPower is true, scope and phasor starts run the chopper input checks
			// before acquiring.
			this.chopperController.SetChopperPower(power);
		}

		/// <summary>
		/// Set Chopper Reference Input
		/// </summary>
		public void SetChopperRefInput(LVEmsChopper.ReferenceInputEnum refInput)
		{
			this.chopperController.SetChopperRefInput(refInput);
		}

		/// <summary>
		/// Set Chopper reference
		/// </summary>
		public void SetChopperReference(float reference)
		{
			this.chopperController.SetChopperReference(reference);
		}

		/// <summary>
		/// Set Chopper speed command
		/// </summary>
		public void SetChopperSpeedCommand(float speedCommand)
		{
			this.chopperController.SetChopperSpeedCommand(speedCommand);
		}

		/// <summary>
		/// Set Chopper PulleyRatio
		/// </summary>
		public void SetChopperPulleyRatio(LVEmsChopper.PulleyRatio value)
		{
			this.chopperController.SetChopperPulleyRatio(value);
		}

		/// <summary>
		/// Set Chopper FC
		/// </summary>
		public void SetChopperFC(int fc)
		{
			this.chopperController.SetChopperFC(fc);
		}

		/// <summary>
		/// Set Chopper CurrentLimit
		/// </summary>
		public void SetChopperCurrentLimit(float value)
		{
			this.chopperController.SetChopperCurrentLimit(value);
		}

		/// <summary>
		/// Set Chopper KP
		/// </summary>
		public void SetChopperKp(float kp)
		{
			this.chopperController.SetChopperKp(kp);
		}

		/// <summary>
		/// Set Chopper KI
		/// </summary>
		public void SetChopperKi(float ki)
		{
			this.chopperController.SetChopperKi(ki);
		}

		/// <summary>
		/// Set Chopper CurrentKP
		/// </summary>
		public void SetChopperCurrentControlKp(float value)
		{
			this.chopperController.SetChopperCurrentControlKp(value);
		}

		/// <summary>
		/// Set Chopper CurrentKI
		/// </summary>
		public void SetChopperCurrentControlKi(float value)
		{
			this.chopperController.SetChopperCurrentControlKi(value);
		}

		/// <summary>
		/// Set Chopper FeedbackRange
		/// </summary>
		public void SetChopperFeedbackRange(LVEmsChopper.FeedbackRange value)
		{
			this.chopperController.SetChopperFeedbackRange(value);
		}

		/// <summary>
		/// Set Chopper speed feedback
		/// </summary>
		public void SetChopperFeedback(LVEmsChopper.FeedbackEnum feedback)
		{
			this.chopperController.SetChopperFeedback(feedback);
		}

		/// <summary>
		/// Set Chopper feedback max
		/// </summary>
		public void SetChopperFeedbackMax(float fbMax)
		{
			this.chopperController.SetChopperFeedbackMax(fbMax);
		}

		/// <summary>
		/// Set Chopper accelerationRamp
		/// </summary>
		public void SetChopperAccelerationRamp(float ramp)
		{
			this.chopperController.SetChopperAccelerationRamp(ramp);
		}

		/// <summary>
		/// Set Chopper decelerationRamp
		/// </summary>
		public void SetChopperDecelerationRamp(float ramp)
		{
			this.chopperController.SetChopperDecelerationRamp(ramp);
		}

		/// <summary>
		/// Set Chopper rotation
		/// </summary>
		public void SetChopperRotation(LVEmsChopper.RotationEnum rotation)
		{
			this.chopperController.SetChopperRotation(rotation);
		}

		/// <summary>
		/// Set Chopper Current Cmd
		/// </summary>
		public void SetChopperCurrentCmd(float value)
		{
			this.chopperController.SetChopperCurrentCmd(value);
		}

		/// <summary>
		/// Set Chopper DCBusCutOffFreq
		/// </summary>
		public void SetChopperDCBusCutOffFreq(int value)
		{
			this.chopperController.SetChopperDCBusCutOffFreq(value);
		}

		/// <summary>
		/// Refresh Chopper
		/// </summary>
		public void RefreshChopper()
		{
			// Delegated entirely to the chopper controller, and no validation runs here.
			this.chopperController.RefreshChopper();
		}
		#endregion

		#region Home Energy Controls

		/// <summary>
		/// Set HomeEnergy type
		/// </summary>
		public void SetHomeEnergyType(LVEmsHomeEnergy.FunctionType homeEnergyType)
		{
			this.homeEnergyController.SetHomeEnergyType(homeEnergyType);
		}

		/// <summary>
		/// Set HomeEnergy output 1P
		/// </summary>
		public void SetHomeEnergyOutput1P(LVEmsHomeEnergy.QState ch1P)
		{
			this.homeEnergyController.SetHomeEnergyOutput1P(ch1P);
		}

		/// <summary>
		/// Set HomeEnergy output 1N
		/// </summary>
		public void SetHomeEnergyOutput1N(LVEmsHomeEnergy.QState ch1N)
		{
			this.homeEnergyController.SetHomeEnergyOutput1N(ch1N);
		}

		/// <summary>
		/// Set HomeEnergy output 2P
		/// </summary>
		public void SetHomeEnergyOutput2P(LVEmsHomeEnergy.QState ch2P)
		{
			this.homeEnergyController.SetHomeEnergyOutput2P(ch2P);
		}

		/// <summary>
		/// Set HomeEnergy output 2N
		/// </summary>
		public void SetHomeEnergyOutput2N(LVEmsHomeEnergy.QState ch2N)
		{
			this.homeEnergyController.SetHomeEnergyOutput2N(ch2N);
		}

		/// <summary>
		/// Set HomeEnergy output 3P
		/// </summary>
		public void SetHomeEnergyOutput3P(LVEmsHomeEnergy.QState ch3P)
		{
			this.homeEnergyController.SetHomeEnergyOutput3P(ch3P);
		}

		/// <summary>
		/// Set HomeEnergy output 3N
		/// </summary>
		public void SetHomeEnergyOutput3N(LVEmsHomeEnergy.QState ch3N)
		{
			this.homeEnergyController.SetHomeEnergyOutput3N(ch3N);
		}

		/// <summary>
		/// Set HomeEnergy power
		/// </summary>
		public void SetHomeEnergyPower(bool power)
		{
			// While GetHomeEnergyPower is true, scope and phasor starts run the home energy input
			// checks.
			this.homeEnergyController.SetHomeEnergyPower(power);
		}

		/// <summary>
		/// Set Home Energy Active Current Control
		/// </summary>
		public void SetHomeEnergyActiveCurrentControl(RaltaLia.GarmeTec.PrivoTia.LVEmsHomeEnergy.ActiveCurrentControlEnum activeCurrentControl)
		{
			this.homeEnergyController.SetHomeEnergyActiveCurrentControl(activeCurrentControl);
		}

		/// <summary>
		/// Set HomeEnergy Active Current Command
		/// </summary>
		public void SetHomeEnergyActiveCurrentCommand(float activeCurrentCommand)
		{
			this.homeEnergyController.SetHomeEnergyActiveCurrentCommand(activeCurrentCommand);
		}

		/// <summary>
		/// Set Home Energy Reactive Current Control
		/// </summary>
		public void SetHomeEnergyReactiveCurrentControl(RaltaLia.GarmeTec.PrivoTia.LVEmsHomeEnergy.ReactiveCurrentControlEnum reactiveCurrentControl)
		{
			this.homeEnergyController.SetHomeEnergyReactiveCurrentControl(reactiveCurrentControl);
		}

		/// <summary>
		/// Set HomeEnergy Reactive Current Command
		/// </summary>
		public void SetHomeEnergyReactiveCurrentCommand(float reactiveCurrentCommand)
		{
			this.homeEnergyController.SetHomeEnergyReactiveCurrentCommand(reactiveCurrentCommand);
		}

		/// <summary>
		/// Set HomeEnergy KP
		/// </summary>
		public void SetHomeEnergyKp(float kp)
		{
			this.homeEnergyController.SetHomeEnergyKp(kp);
		}

		/// <summary>
		/// Set HomeEnergy KI
		/// </summary>
		public void SetHomeEnergyKi(float ki)
		{
			this.homeEnergyController.SetHomeEnergyKi(ki);
		}

		/// <summary>
		/// Set HomeEnergy FF coeffCosCommand
		/// </summary>
		public void SetHomeEnergyFFCoeffCosCommand(float ffCoeffCosCommand)
		{
			this.homeEnergyController.SetHomeEnergyFFCoeffCosCommand(ffCoeffCosCommand);
		}

		/// <summary>
		/// Set HomeEnergy FF coeffSinCommand
		/// </summary>
		public void SetHomeEnergyFFCoeffSinCommand(float ffCoeffSinCommand)
		{
			this.homeEnergyController.SetHomeEnergyFFCoeffSinCommand(ffCoeffSinCommand);
		}

		/// <summary>
		/// Set Home Energy Dc Bus Voltage Command
		/// </summary>
		public void SetHomeEnergyDCBusVoltageCmd(float voltage)
		{
			this.homeEnergyController.SetHomeEnergyDCBusVoltageCmd(voltage);
		}

		/// <summary>
		/// Set Home Energy Dc Voltage Kp
		/// </summary>
		public void SetHomeEnergyDCVoltageKp(float value)
		{
			this.homeEnergyController.SetHomeEnergyDCVoltageKp(value);
		}

		/// <summary>
		/// Set Home Energy Dc Voltage Ki
		/// </summary>
		public void SetHomeEnergyDCVoltageKi(float value)
		{
			this.homeEnergyController.SetHomeEnergyDCVoltageKi(value);
		}

		/// <summary>
		/// Set Home Energy Peak Output Voltage
		/// </summary>
		public void SetHomeEnergyPeakOutputVoltage(int voltage)
		{
			this.homeEnergyController.SetHomeEnergyPeakOutputVoltage(voltage);
		}

		/// <summary>
		/// Set Home Energy Output Power Limit
		/// </summary>
		public void SetHomeEnergyOutputPowerLimit(float power)
		{
			this.homeEnergyController.SetHomeEnergyOutputPowerLimit(power);
		}

		/// <summary>
		/// Set Home Energy MPPT Tracker
		/// </summary>
		public void SetHomeEnergyMPPTracker(RaltaLia.GarmeTec.PrivoTia.LVEmsHomeEnergy.MPPTrackerEnum source)
		{
			this.homeEnergyController.SetHomeEnergyMPPTracker(source);
		}

		/// <summary>
		/// Set Home Energy Output Frequency
		/// </summary>
		public void SetHomeEnergyOutputFrequency(float frequency)
		{
			this.homeEnergyController.SetHomeEnergyOutputFrequency(frequency);
		}

		/// <summary>
		/// Set Home Energy Battery Minimum Voltage
		/// </summary>
		public void SetHomeEnergyBatteryMinimumVoltage(float voltage)
		{
			this.homeEnergyController.SetHomeEnergyBatteryMinimumVoltage(voltage);
		}

		/// <summary>
		/// Set HomeEnergy DCBusCutOffFreq
		/// </summary>
		public void SetHomeEnergyDCBusCutOffFreq(int value)
		{
			this.homeEnergyController.SetHomeEnergyDCBusCutOffFreq(value);
		}
		
		/// <summary>
		/// Refresh Home Energy
		/// </summary>
		public void RefreshHomeEnergy()
		{
			// Delegated entirely to the home energy controller, and no validation runs here.
			this.homeEnergyController.RefreshHomeEnergy();
		}
		#endregion

		#region Thyristor Controls

		/// <summary>
		/// Set Thyristor type
		/// </summary>
		public void SetThyristorType(LVEmsThyristor.FunctionType thyristorType)
		{
			this.thyristorController.SetThyristorType(thyristorType);
		}

		/// <summary>
		/// Set Thyristor load config
		/// </summary>
		public void SetThyristorLoadConfig(LVEmsThyristor.LoadConfiguration thyristorLoadConfig)
		{
			this.thyristorController.SetThyristorLoadConfig(thyristorLoadConfig);
		}

		/// <summary>
		/// Set CtrlMode SinglePhase
		/// </summary>
		public void SetCtrlModeSinglePhase(LVEmsThyristor.CtrlModeSinglePhase ctrlModeSinglePhase)
		{
			this.thyristorController.SetCtrlModeSinglePhase(ctrlModeSinglePhase);
		}

		/// <summary>
		/// Set CtrlMode ThreePhase
		/// </summary>
		public void SetCtrlModeThreePhase(LVEmsThyristor.CtrlModeThreePhase ctrlModeThreePhase)
		{
			this.thyristorController.SetCtrlModeThreePhase(ctrlModeThreePhase);
		}

		/// <summary>
		/// Set Thyristor firing angle
		/// </summary>
		public void SetThyristorFiringAngle(float firingAngle)
		{
			this.thyristorController.SetThyristorFiringAngle(firingAngle);
		}

		/// <summary>
		/// Set Thyristor period in cycles
		/// </summary>
		public void SetThyristorPeriodInCycles(int period)
		{
			// The period is given as a count of cycles. SetThyristorPeriodInS takes the period in
			// seconds instead.
			this.thyristorController.SetThyristorPeriodInCycles(period);
		}

		/// <summary>
		/// Set Thyristor period in s
		/// </summary>
		public void SetThyristorPeriodInS(float period)
		{
			this.thyristorController.SetThyristorPeriodInS(period);
		}

		/// <summary>
		/// Set Thyristor on time in cycles
		/// </summary>
		public void SetThyristorOnTimeInCycles(int onTime)
		{
			// The on time is given as a count of cycles. SetThyristorOnTimeInS takes the on time
			// in seconds instead.
			this.thyristorController.SetThyristorOnTimeInCycles(onTime);
		}

		/// <summary>
		/// Set Thyristor on time in s
		/// </summary>
		public void SetThyristorOnTimeInS(float onTime)
		{
			this.thyristorController.SetThyristorOnTimeInS(onTime);
		}

		/// <summary>
		/// Set Thyristor start time
		/// </summary>
		public void SetThyristorStartTime(float startTime)
		{
			this.thyristorController.SetThyristorStartTime(startTime);
		}

		/// <summary>
		/// Set Thyristor stop time
		/// </summary>
		public void SetThyristorStopTime(float stopTime)
		{
			this.thyristorController.SetThyristorStopTime(stopTime);
		}

		/// <summary>
		/// Set Thyristor output 1P
		/// </summary>
		public void SetThyristorOutput1P(LVEmsThyristor.QState ch1P)
		{
			this.thyristorController.SetThyristorOutput1P(ch1P);
		}

		/// <summary>
		/// Set Thyristor output 1N
		/// </summary>
		public void SetThyristorOutput1N(LVEmsThyristor.QState ch1N)
		{
			this.thyristorController.SetThyristorOutput1N(ch1N);
		}

		/// <summary>
		/// Set Thyristor output 2P
		/// </summary>
		public void SetThyristorOutput2P(LVEmsThyristor.QState ch2P)
		{
			this.thyristorController.SetThyristorOutput2P(ch2P);
		}

		/// <summary>
		/// Set Thyristor output 2N
		/// </summary>
		public void SetThyristorOutput2N(LVEmsThyristor.QState ch2N)
		{
			this.thyristorController.SetThyristorOutput2N(ch2N);
		}

		/// <summary>
		/// Set Thyristor output 3P
		/// </summary>
		public void SetThyristorOutput3P(LVEmsThyristor.QState ch3P)
		{
			this.thyristorController.SetThyristorOutput3P(ch3P);
		}

		/// <summary>
		/// Set Thyristor output 3N
		/// </summary>
		public void SetThyristorOutput3N(LVEmsThyristor.QState ch3N)
		{
			this.thyristorController.SetThyristorOutput3N(ch3N);
		}

		/// <summary>
		/// Set Thyristor power
		/// </summary>
		public void SetThyristorPower(bool power)
		{
			// While GetThyristorPower is true, scope and phasor starts run the thyristor input
			// checks.
			this.thyristorController.SetThyristorPower(power);
		}

		/// <summary>
		/// Set Thyristor relay control
		/// </summary>
		public void SetThyristorRelayControl(LVEmsThyristor.RelayControlState state)
		{
			this.thyristorController.SetThyristorRelayControl(state);
		}

		/// <summary>
		/// Set Thyristor Control Input
		/// </summary>
		public void SetThyristorControlInput(LVEmsThyristor.ControlInputEnum controlInput)
		{
			this.thyristorController.SetThyristorControlInput(controlInput);
		}

		/// <summary>
		/// Set Thyristor on time control
		/// </summary>
		public void SetThyristorOnTimeControl(LVEmsThyristor.OnTimeControlEnum onTimeCtrl)
		{
			this.thyristorController.SetThyristorOnTimeControl(onTimeCtrl);
		}

		/// <summary>
		/// Set Thyristor arc cosine
		/// </summary>
		public void SetThyristorArcCosine(LVEmsThyristor.ArcCosineState arcCosine)
		{
			this.thyristorController.SetThyristorArcCosine(arcCosine);
		}

		/// <summary>
		/// Set Thyristor zero crossing
		/// </summary>
		public void SetThyristorZeroCrossing(LVEmsThyristor.ZeroCrossingState zeroCrossing)
		{
			this.thyristorController.SetThyristorZeroCrossing(zeroCrossing);
		}

		/// <summary>
		/// Set Thyristor command input
		/// </summary>
		public void SetThyristorCommandInput(LVEmsThyristor.CommandInputEnum commandInput)
		{
			this.thyristorController.SetThyristorCommandInput(commandInput);
		}

		/// <summary>
		/// Set Thyristor inverter limit
		/// </summary>
		public void SetThyristorInverterLimit(int inverterLimit)
		{
			this.thyristorController.SetThyristorInverterLimit(inverterLimit);
		}

		/// <summary>
		/// Set Thyristor starter mode
		/// </summary>
		public void SetThyristorStarterMode(LVEmsThyristor.StarterModeEnum value)
		{
			this.thyristorController.SetThyristorStarterMode(value);
		}

		/// <summary>
		/// Set Thyristor motor full load amps
		/// </summary>
		public void SetThyristorMotorFullLoadAmps(float value)
		{
			this.thyristorController.SetThyristorMotorFullLoadAmps(value);
		}

		/// <summary>
		/// Set Thyristor initial torque
		/// </summary>
		public void SetThyristorInitialTorque(LVEmsThyristor.InitialTorqueEnum value)
		{
			this.thyristorController.SetThyristorInitialTorque(value);
		}

		/// <summary>
		/// Set Thyristor current limit
		/// </summary>
		public void SetThyristorCurrentLimit(LVEmsThyristor.CurrentLimitEnum value)
		{
			this.thyristorController.SetThyristorCurrentLimit(value);
		}

		/// <summary>
		/// Set Thyristor TStart
		/// </summary>
		public void SetThyristorTStart(int value)
		{
			// Forwards to SetThyristorTSTart, which is the spelling the thyristor controller
			// exposes.
			this.thyristorController.SetThyristorTSTart(value);
		}

		/// <summary>
		/// Set Thyristor kick start time
		/// </summary>
		public void SetThyristorKickStartTime(LVEmsThyristor.KickStartTimeEnum value)
		{
			this.thyristorController.SetThyristorKickStartTime(value);
		}

		/// <summary>
		/// Set Thyristor soft stop
		/// </summary>
		public void SetThyristorSoftStop(LVEmsThyristor.SoftStopEnum value)
		{
			this.thyristorController.SetThyristorSoftStop(value);
		}

		/// <summary>
		/// Set Thyristor overload
		/// </summary>
		public void SetThyristorOverload(LVEmsThyristor.OverloadState value)
		{
			this.thyristorController.SetThyristorOverload(value);
		}

		/// <summary>
		/// Set Thyristor overload class
		/// </summary>
		public void SetThyristorOverloadClass(LVEmsThyristor.ClassEnum value)
		{
			this.thyristorController.SetThyristorOverloadClass(value);
		}

		/// <summary>
		/// Reset Thyristor
		/// </summary>
		public void SetThyristorReset()
		{
			this.thyristorController.SetThyristorReset();
		}

		/// <summary>
		/// Start Thyristor
		/// </summary>
		public void SetThyristorStart()
		{
			this.thyristorController.SetThyristorStart();
		}

		/// <summary>
		/// Stop Thyristor
		/// </summary>
		public void SetThyristorStop()
		{
			this.thyristorController.SetThyristorStop();
		}

		/// <summary>
		/// Set Thyristor command
		/// </summary>
		public void SetThyristorCommand(float command)
		{
			this.thyristorController.SetThyristorCommand(command);
		}

		/// <summary>
		/// Set Thyristor FC
		/// </summary>
		public void SetThyristorFC(int cutOffFreq)
		{
			this.thyristorController.SetThyristorFC(cutOffFreq);
		}

		/// <summary>
		/// Set Thyristor kp
		/// </summary>
		public void SetThyristorKp(float kp)
		{
			this.thyristorController.SetThyristorKp(kp);
		}

		/// <summary>
		/// Set Thyristor ki
		/// </summary>
		public void SetThyristorKi(float ki)
		{
			this.thyristorController.SetThyristorKi(ki);
		}

		/// <summary>
		/// Set Thyristor feedback
		/// </summary>
		public void SetThyristorFeedback(LVEmsThyristor.FeedbackEnum feedback)
		{
			this.thyristorController.SetThyristorFeedback(feedback);
		}

		/// <summary>
		/// Set Thyristor feedback max
		/// </summary>
		public void SetThyristorFeedbackMax(float feedbackMax)
		{
			this.thyristorController.SetThyristorFeedbackMax(feedbackMax);
		}

		/// <summary>
		/// Set Thyristor application type
		/// </summary>
		public void SetThyristorApplication(LVEmsThyristor.ApplicationType appType)
		{
			this.thyristorController.SetThyristorApplication(appType);
		}

		/// <summary>
		/// Refresh Thyristor
		/// </summary>
		public void RefreshThyristor()
		{
			// Delegated entirely to the thyristor controller, and no validation runs here.
			this.thyristorController.RefreshThyristor();
		}

		#endregion

		#region Svc Controls

		/// <summary>
		/// Set Svc type
		/// </summary>
		public void SetSvcType(LVEmsSvc.FunctionType svcType)
		{
			this.svcController.SetSvcType(svcType);
		}

		/// <summary>
		/// Set SVC firing angle control
		/// </summary>
		public void SetSvcFiringAngleControl(LVEmsSvc.FiringAngleControlEnum firingAngleControl)
		{
			this.svcController.SetSvcFiringAngleControl(firingAngleControl);
		}

		/// <summary>
		/// Set SVC Firing angle
		/// </summary>
		public void SetSvcFiringAngle(float firingAngle)
		{
			this.svcController.SetSvcFiringAngle(firingAngle);
		}

		/// <summary>
		/// Set SVC power
		/// </summary>
		public void SetSvcPower(bool power)
		{
			// While GetSvcPower is true, scope and phasor starts run the SVC input checks.
			this.svcController.SetSvcPower(power);
		}

		/// <summary>
		/// Set SVC ModeSVC
		/// </summary>
		public void SetSvcModeSVC(LVEmsSvc.CtrlModeSVC ctrlModeSVC)
		{
			this.svcController.SetSvcModeSVC(ctrlModeSVC);
		}

		#endregion
	}
}
