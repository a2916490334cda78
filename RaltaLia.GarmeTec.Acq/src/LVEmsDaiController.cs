using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Acq;
using RaltaLia.Settings;
using System;
using System.Text;
using System.Windows.Forms;
using System.Collections;

namespace RaltaLia.GarmeTec.Acq
{
    public partial class LVEmsDaiController : MarshalByRefObject, IEmsDaiController, IController, IBufferController
    {
        #region Attributs

        /// <summary>
        /// Factory (standard + Optional) class of acquisition
        /// </summary>
        public LVEmsDaiAcqFactory emsDaiAcqFactory;

        /// <summary>
        /// Data Receiver controller
        /// </summary>
        private LVAcqEmsDaiDataReceiver dataReceiver;

        /// <summary>
        /// 8960 Data Receiver controller
        /// </summary>
        private LV8960Receiver data8960Receiver;

        /// <summary>
        /// 8540 Data Receiver controller For SCADA
        /// </summary>
        private LV8540Receiver data8540Receiver;

        /// <summary>
        /// Scope controller
        /// </summary>
        private LVScopeController scopeController;

        /// <summary>
        /// Phasor controller
        /// </summary>
        private LVPhasorController phasorController;

        /// <summary>
        /// Outputs controller
        /// </summary>
        private LVOutputController outputController;

        /// <summary>
        /// Chopper controller
        /// </summary>
        private LVChopperController chopperController;

        /// <summary>
        /// Home Energy controller
        /// </summary>
        private LVHomeEnergyController homeEnergyController;

        /// <summary>
        /// Thyristor controller
        /// </summary>
        private LVThyristorController thyristorController;

        /// <summary>
        /// SVC controller
        /// </summary>
        private LVSvcController svcController;

        /// <summary>
        /// 8960 controller
        /// </summary>
        private LV8960Controller _8960Controller;

        /// <summary>
        /// 8540 controller
        /// </summary>
        private LV8540Controller _8540Controller;

        /// <summary>
        /// Metering controller
        /// </summary>
        private LVMeteringController meteringController;

        /// <summary>
        /// Series Compensation controller
        /// </summary>
        private LVSeriesCompensationController seriesCompensationController;

        /// <summary>
        /// Harmonics controller
        /// </summary>
        private LVHarmonicController harmonicController;

        /// <summary>
        /// PWM Rectifier controller
        /// </summary>
        private LVPwmRectifierController pwmRectifierController;

        /// <summary>
        /// Stat Com controller
        /// </summary>
        private LVStatComController statComController;

        /// <summary>
        /// PMSM controller
        /// </summary>
        private LVPmsmController pmsmController;

        /// <summary>
        /// Generator controller
        /// </summary>
        private LVGeneratorController generatorController;

        /// <summary>
        /// Synchroscope controller
        /// </summary>
        private LVSynchroscopeController synchroscopeController;

        /// <summary>
        /// DFIG controller
        /// </summary>
        private LVDfigController dfigController;

        /// <summary>
        /// Connection mode to the module
        /// </summary>
        private ModuleConnectionMode connectionMode;

        /// <summary>
        /// ArrayList containing the error that occured while opening the ControllerAndReceiver
        /// </summary>
        ArrayList openingError = new ArrayList();

        #endregion

        #region Constructor
        /// <summary>
        /// Every module controller shares the one dataReceiver, so a setting made through any
        /// controller reaches the same receiver. The 8960 and 8540 controllers also get their own
        /// receiver, which is built first so it exists before they are constructed.
        /// </summary>
        public LVEmsDaiController()
        {
            data8960Receiver = new LV8960Receiver();
            data8540Receiver = new LV8540Receiver();
            dataReceiver = new LVAcqEmsDaiDataReceiver();
            scopeController = new LVScopeController(dataReceiver);
            phasorController = new LVPhasorController(dataReceiver);
            outputController = new LVOutputController(dataReceiver);
            chopperController = new LVChopperController(dataReceiver);
            homeEnergyController = new LVHomeEnergyController(dataReceiver);
            thyristorController = new LVThyristorController(dataReceiver);
            svcController = new LVSvcController(dataReceiver);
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
            dfigController = new LVDfigController(dataReceiver);
            // This runs last because outputController must already exist. It gives the receiver a
            // reference back to the output controller, so the receiver and the output controller
            // refer to each other.
            dataReceiver.SetOutputController(outputController);
        }

        #endregion

        #region 9063 base module

        #region Scope
        /// <summary>
        /// Send simulation parameter to the DAC
        /// </summary>
        /// <param name="parameter">parameter type</param>
        /// <param name="signal">associated signal</param>
        public void SetSimulationParameter(int parameter, LVEmsSignal signal)
        {
            // The parameter and its signal are passed straight to the shared receiver.
            dataReceiver.SetSimulationParameter(parameter, signal);
        }

        /// <summary>
        /// Set Thyristor setting for the simulation method RMS, PSD, ZED
        /// </summary>
        /// <param name="data">ArrayList data values RMS,PSD,ZEG</param>
        public void SetThyristorSimParam(ArrayList data)
        {
            // The list is passed to the receiver as given, and no checks are made here.
            dataReceiver.SetThyristorSimParam(data);
        }
        /// <summary>
        /// Set the switch from 9063 to connecte a source and a load. Only for 8960 version
        /// </summary>
        /// <param name="state">The enum state of the switch</param>
        public void SetSourceLoadSwitch(int state)
        {
            // The switch goes only to the 8960 receiver. dataReceiver is not touched.
            data8960Receiver.SetSourceLoadSwitch(state);
        }

        /// <summary>
        /// Send Encoder Value dac mechanical speed Signal
        /// </summary>
        /// <param name="value">The value</param>
        public void SetEncoderValue(float value)
        {
            dataReceiver.SetEncoderValue(value);
        }

        /// <summary>
        /// Set the AC Network
        /// </summary>
        /// <param name="network">the enum Ac Network</param>
        public void SetACNetwork(LVEmsGlobal.ACNetwork network)
        {
            // Both receivers get the same network so they stay consistent with each other.
            // GetACNetwork reads the value only from dataReceiver.
            dataReceiver.ACNetwork = network;
            // The 8960 receiver keeps its own copy of the network, separate from dataReceiver.
            data8960Receiver.ACNetwork = network;
        }

        /// <summary>
        /// Set the Form factor of the 9063 toolkit
        /// </summary>
        /// <param name="formFactor">The enum formFactor</param>
        public void SetFormFactor9063(LVEmsGlobal.FormFactor formFactor)
        {
            // This sets only the 9063 receiver. The 8960 form factor has its own setter and is
            // stored separately.
            dataReceiver.FormFactor = formFactor;
        }

        /// <summary>
        /// Set the Form factor of the 8960 toolkit
        /// </summary>
        /// <param name="formFactor">The enum formFactor</param>
        public void SetFormFactor8960(LVEmsGlobal.FormFactor formFactor)
        {
            data8960Receiver.FormFactor = formFactor;
        }

        /// <summary>
        /// Get the AC Network
        /// </summary>
        /// <returns>the enum Ac Network</returns>
        public LVEmsGlobal.ACNetwork GetACNetwork()
        {
            return dataReceiver.ACNetwork;
        }

        /// <summary>
        /// Get the Form factor of the 9063 toolkit
        /// </summary>
        /// <returns>The enum formFactor</returns>
        public LVEmsGlobal.FormFactor GetFormFactor()
        {
            return dataReceiver.FormFactor;
        }

        /// <summary>
        /// Change the Com port for the 8540
        /// </summary>
        /// <param name="value">The com port that was selected</param>
        public void SetPortCom8540(int value)
        {
            // The port is set only on the 8540 receiver.
            data8540Receiver.PortCom8540 = value;
        }

        /// <summary>
        /// Set the Units for the position on wood
        /// </summary>
        /// <param name="units">the units enum</param>
        public void SetUnits(int units)
        {
            // The units value is kept in the receiver. GetUnits returns the same field.
            dataReceiver.Units = units;
        }

        /// <summary>
        /// Get the Units for the position on wood
        /// </summary>
        public int GetUnits()
        {
            return dataReceiver.Units;
        }

        /// <summary>
        /// Set the Encoder PPR
        /// </summary>
        /// <param name="value">the PPR value</param>
        public void SetEncoderPPR(LVEmsGlobal.EncoderEnum value)
        {
            // The PPR is stored in the receiver and also pushed to the output controller, so both
            // use the same encoder resolution. Setting only one of them would leave the two out of
            // step.
            dataReceiver.SetEncoderPPR(value);
            outputController.UpdateEncoderPPR(value);
        }

        /// <summary>
        /// Get the Encoder PPR
        /// </summary>
        /// <returns>the PPR value</returns>
        public LVEmsGlobal.EncoderEnum GetEncoderPPR()
        {
            // The value comes from the receiver, not from the output controller.
            return dataReceiver.GetEncoderPPR();
        }

        /// <summary>
        /// Get the 9063 Form factor
        /// </summary>
        /// <returns>the Form factor</returns>
        public byte Get9063FormFactor()
        {
            return dataReceiver.Get9063FormFactor();
        }

        /// <summary>
        /// Get the 8960 Form factor
        /// </summary>
        /// <returns>the Form factor</returns>
        public byte Get8960FormFactor()
        {
            return data8960Receiver.Get8960FormFactor();
        }

        /// <summary>
        /// Get the 9063 Revision Board
        /// </summary>
        /// <returns>the Revision Board</returns>
        public int Get9063RevisionBoard()
        {
            return dataReceiver.Get9063RevisionBoard();
        }

        /// <summary>
        /// Get the 8960 Revision Board
        /// </summary>
        /// <returns>the Revision Board</returns>
        public int Get8960RevisionBoard()
        {
            return data8960Receiver.Get8960RevisionBoard();
        }

        /// <summary>
        /// Update the firmame for the 8960
        /// </summary>
        public void UpdateFirmwareAuto8960()
        {
            // This runs on the 8960 receiver.
            data8960Receiver.UpdateFirmwareAuto8960();
        }

        /// <summary>
        /// Update the firmame for the 9063
        /// </summary>
        public void UpdateFirmwareAuto9063()
        {
            // This runs on the 9063 receiver, which is dataReceiver.
            dataReceiver.UpdateFirmwareAuto9063();
        }

        /// <summary>
        /// Start or stop scope acquisition
        /// </summary>
        ///<param name="value">boolean value for start (true) or stop scope (false)</param>
        ///<param name="units">units type</param>
        public LVEmsGlobal.ErrorType SetStartScopeAcq(bool value, int units)
        {
            // Every powered module is checked against the scope inputs before the scope is
            // started. The first check that fails returns its error at once, and the scope
            // controller is then never called. Stop requests (value false) go through the same
            // checks, so a failing check also blocks a stop issued through this method.
            LVEmsGlobal.ErrorType eReturn = LVEmsGlobal.ErrorType._OK;

            // The checks run in a fixed order: chopper, PMSM, thyristor, PWM rectifier,
            // synchroscope, home energy, StatCom, SVC, generator, DFIG. When several modules would
            // fail, the error from the earliest one in this order is the one returned.
            if (chopperController.GetChopperPower())
            {
                eReturn = ValidateScopeInputForChopper();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (pmsmController.GetPmsmPower())
            {
                eReturn = ValidateScopeInputForPmsm();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (thyristorController.GetThyristorPower())
            {
                eReturn = ValidateScopeInputForThyristor();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (pwmRectifierController.GetPwmRectifierPower())
            {
                eReturn = ValidateScopeInputForPwmRectifier();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (synchroscopeController.GetSynchroscopePower())
            {
                eReturn = ValidateScopeInputForSynchroscope();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (homeEnergyController.GetHomeEnergyPower())
            {
                eReturn = ValidateScopeInputForHomeEnergy();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (statComController.GetStatComPower())
            {
                eReturn = ValidateScopeInputForStatCom();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (svcController.GetSvcPower())
            {
                eReturn = ValidateScopeInputForSvc();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            // The generator and the DFIG are gated by whether their controller is opened, not by a
            // power flag as the other modules are.
            if (generatorController.GeneratorCtrlOpened)
            {
                eReturn = ValidateScopeInputForGenerator();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (dfigController.DfigOpened)
            {
                eReturn = ValidateScopeInputForDfig();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            // Reached only when every applicable check returned _OK. When no module is powered or
            // opened, no check runs at all.
            eReturn = scopeController.SetStartScopeAcq(value, units);

            return eReturn;
        }

        /// <summary>
        /// Stop scope acquisition
        /// </summary>
        public void InterruptScopeAcq()
        {
            scopeController.InterruptScopeAcq();
        }

        /// <summary>
        /// Setting scope channel input, such as I1, E1, I2 ...
        /// </summary>
        ///<param name="channelNo">channel number, from 1 to 4</param>
        ///<param name="input">input number, enumeration, such as InputType.E1</param>
        public void SetScopeChInput(int channelNo, int input)
        {
            scopeController.SetScopeChInput(channelNo, input);
        }

        /// <summary>
        /// Set scope timebase
        /// </summary>
        ///<param name="timeBase">time base in ms/div units</param>
        public void SetTimeBase(float timeBase)
        {
            scopeController.SetTimeBase(timeBase);
        }

        /// <summary>
        /// Set scope peak detect
        /// </summary>
        ///<param name="peakDetect">true for enabling peakDetect</param>
        public void SetScopePeakDetect(bool peakDetect)
        {
            scopeController.SetScopePeakDetect(peakDetect);
        }

        /// <summary>
        /// Set scope trigger type
        /// </summary>
        ///<param name="type">trigger type, enumeration, such as LVAcqEmsDai.TrigEnum.Normal</param>
        public void SetScopeTrigType(int type)
        {
            scopeController.SetScopeTrigType(type);
        }

        /// <summary>
        /// Set scope trigger source
        /// </summary>
        ///<param name="source">trigger source, enumeration, such as LVAcqEmsDai.InputType.I1</param>
        public void SetScopeTrigSource(int source)
        {
            scopeController.SetScopeTrigSource(source);
        }

        /// <summary>
        /// Set external trigger source (only valid if source = InputType.TRIG_EXT, 
        /// see LVEmsCard.SetScopeTrigSource).
        /// </summary>
        ///<param name="sourceExt">external trigger source - Se LVAcqEmsDai.TrigExtSourceEnum</param>
        public void SetScopeTrigSourceExt(int sourceExt)
        {
            scopeController.SetScopeTrigSourceExt(sourceExt);
        }

        /// <summary>
        /// Set scope trigger level
        /// </summary>
        ///<param name="level">trigger level, no unit</param>
        public void SetScopeTrigLevel(float level)
        {
            // The conversion depends on the trigger source that is currently selected, so the
            // source must be set before the level. If the source changes afterwards, the stored
            // converted level keeps the old source's scaling until the level is set again.
            float trigLevelConverted = dataReceiver.GetConvertedValue(level, scopeController.GetTrigSource());
            // Both the raw level and the converted level are passed on to the scope controller.
            scopeController.SetScopeTrigLevel(level, trigLevelConverted);
        }

        /// <summary>
        /// Set scope trigger slope
        /// </summary>
        ///<param name="slope">trigger slope, enumeration, such as LVAcqEmsDai.SlopeEnum.Positive</param>
        public void SetScopeTrigSlope(int slope)
        {
            scopeController.SetScopeTrigSlope(slope);
        }

        /// <summary>
        /// Set scope trigger delay
        /// </summary>
        ///<param name="delay">trigger delay, no unit</param>
        public void SetScopeTrigDelay(int delay)
        {
            scopeController.SetScopeTrigDelay(delay);
        }

        /// <summary>
        /// Set scope with or without filtering
        /// </summary>
        /// <param name="filtering">true if filtering on</param>
        public void SetScopeFiltering(bool filtering)
        {
            scopeController.SetScopeFiltering(filtering);
        }

        /// <summary>
        /// Get filtering factor (from 0 to 10)
        /// </summary>
        /// <returns>the filtering factor</returns>
        public int GetFilteringFactor()
        {
            // The filtering factor is read from the scope controller, not from the receiver.
            return scopeController.FilteringFactor;
        }
        #endregion

        #region Phasor
        /// <summary>
        /// Start phasor acquisition
        /// </summary>
        public LVEmsGlobal.ErrorType SetStartPhasorAcq()
        {
            // The phasor capture starts only when every powered module accepts the phasor inputs.
            // On any other result nothing is started and the error is returned unchanged.
            LVEmsGlobal.ErrorType eReturn = ValidatePhasorInput();
            if (eReturn == LVEmsGlobal.ErrorType._OK)
            {
                // This overload always passes false to the start call.
                phasorController.SetStartPhasorAcq(false);
            }
            return eReturn;

        }

        /// <summary>
        /// Start a new acquisition for phasor with a new frequency
        /// </summary>
        public LVEmsGlobal.ErrorType SetStartPhasorAcq(float freq)
        {
            // This overload runs the same validation but calls FinishPhasorAcq with the new
            // frequency instead of the start call.
            LVEmsGlobal.ErrorType eReturn = ValidatePhasorInput();
            if (eReturn == LVEmsGlobal.ErrorType._OK)
            {
                phasorController.FinishPhasorAcq(freq);
            }
            return eReturn;
        }

        /// <summary>
        /// This runs the same chain as the scope validation, in the same order, and returns the
        /// first error found. The chain stops at the generator and has no DFIG step, so the DFIG
        /// state never affects phasor validation. When no module is powered or opened, _OK is
        /// returned.
        /// </summary>
        private LVEmsGlobal.ErrorType ValidatePhasorInput()
        {
            LVEmsGlobal.ErrorType eReturn = LVEmsGlobal.ErrorType._OK;
            if (chopperController.GetChopperPower())
            {
                eReturn = ValidatePhasorInputForChopper();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (pmsmController.GetPmsmPower())
            {
                eReturn = ValidatePhasorInputForPmsm();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (thyristorController.GetThyristorPower())
            {
                eReturn = ValidatePhasorInputForThyristor();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (pwmRectifierController.GetPwmRectifierPower())
            {
                eReturn = ValidatePhasorInputForPwmRectifier();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (synchroscopeController.GetSynchroscopePower())
            {
                eReturn = ValidatePhasorInputForSynchroscope();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (homeEnergyController.GetHomeEnergyPower())
            {
                eReturn = ValidatePhasorInputForHomeEnergy();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (statComController.GetStatComPower())
            {
                eReturn = ValidatePhasorInputForStatCom();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            if (svcController.GetSvcPower())
            {
                eReturn = ValidatePhasorInputForSvc();
                if (eReturn != LVEmsGlobal.ErrorType._OK)
                {
                    return eReturn;
                }
            }

            // The generator is the last check, so its result is returned directly as the overall
            // result.
            if (generatorController.GeneratorCtrlOpened)
            {
                eReturn = ValidatePhasorInputForGenerator();
                return eReturn;
            }

            return eReturn;
        }

        /// <summary>
        /// Set phasor channel input, such as 1, 2 ...
        /// </summary>
        ///<param name="input">input number, enumeration, such as InputType.E1</param>
        ///<param name="state">enum such as LVAcqEmsDai.OnOffEnum.On</param>
        public void SetPhasorInput(int input, LVEmsPhasor.OnOffEnumPhasor state)
        {
            phasorController.SetPhasorInput(input, state);
        }

        /// <summary>
        /// Set phasor reference input, such as 1, 2 ...
        /// </summary>
        ///<param name="input">input number, enumeration, such as InputType.E1</param>
        public void SetPhasorRef(int input)
        {
            phasorController.SetPhasorRef(input);
        }
        #endregion

        #region Analog output v 1.4 add parameter for aol
        /// <summary>
        /// Set analog output value (for function Variable)
        /// </summary>
        ///<param name="index">AO index</param>
        ///<param name="value">Value</param>
        public void SetAnalogOutputValue(int index, int value)
        {
            // The value is stored first, then all analog outputs are sent at once. The same
            // store-then-update pattern is used by the waveform, frequency, amplitude and
            // start/stop setters.
            outputController.SetAnalogOutputValue(index, value);
            outputController.UpdateAnalogOutputs();
        }

        /// <summary>
        /// Set analog output function (such as Variable or Signal)
        /// </summary>
        ///<param name="index">AO index</param>
        ///<param name="value">Function type</param>
        public void SetAnalogOutputFunction(int index, LVEmsAnalogOutput.FunctionType value)
        {
            // Unlike the other analog-output setters, this one does not call UpdateAnalogOutputs.
            // The new function is sent only with the next setter that triggers an update.
            outputController.SetAnalogOutputFunction(index, value);
        }

        /// <summary>
        /// Set analog output waveform (such as Sine or Triangle)
        /// </summary>
        ///<param name="index">AO index</param>
        ///<param name="value">Waveform</param>
        public void SetAnalogOutputWaveform(int index, LVEmsAnalogOutput.Waveform value)
        {
            outputController.SetAnalogOutputWaveform(index, value);
            outputController.UpdateAnalogOutputs();
        }

        /// <summary>
        /// Set analog output frequency (valid for functions Generator, Sweep and V/F with fixed frequency)
        /// </summary>
        ///<param name="index">AO index</param>
        ///<param name="value">Frequency in Hz</param>
        public void SetAnalogOuputFrequency(int index, float value)
        {
            outputController.SetAnalogOuputFrequency(index, value);
            outputController.UpdateAnalogOutputs();
        }

        /// <summary>
        /// Set analog output amplitude (such as in V, A, ...)
        /// </summary>
        ///<param name="index">AO index</param>
        ///<param name="value">Amplitude in correct unit</param>
        public void SetAnalogOuputAmplitude(int index, float value)
        {
            outputController.SetAnalogOuputAmplitude(index, value);
            outputController.UpdateAnalogOutputs();
        }

        /// <summary>
        /// Set analog output start status (RUN or STOP), such as StartStopStatus.RUN
        /// </summary>
        ///<param name="index">AO index</param>
        ///<param name="value">start or stop status, from StartStopStatus (RUN, STOP)</param>
        public void SetAnalogOutputStartStop(int index, StartStopStatus value)
        {
            outputController.SetAnalogOutputStartStop(index, value);
            outputController.UpdateAnalogOutputs();
        }

        public int GetOutputAOMin(int index)
        {
            // The limits are read from the receiver for the given AO index.
            return dataReceiver.GetOutputAOMin(index);
        }

        public int GetOutputAOMax(int index)
        {
            return dataReceiver.GetOutputAOMax(index);
        }
        #endregion

        #region Digital outputs

        /// <summary>
        /// Set digital output value (true or false)
        /// </summary>
        ///<param name="index">DO index</param>
        ///<param name="value">true or false to put DO high or low</param>
        public void SetDigitalOutputValue(int index, bool value)
        {
            // The value is stored, then all digital outputs are sent together.
            outputController.SetDigitalOutputValue(index, value);
            outputController.UpdateDigitalOutputs();
        }
        #endregion
        #endregion

        #region 8932 chopper module
        #region Setters Modifiers

        /// <summary>
        /// Set the type of Chopper model.
        /// </summary>
        /// The type the the Chopper Model
        public void SetChopperType(LVEmsChopper.FunctionType chopperType)
        {
            chopperController.SetChopperType(chopperType);
        }

        /// <summary>
        /// Set the switching frequency of the module.
        /// </summary>
        /// The frequency to set into the Chopper module.
        public void SetChopperSwitchingFrequency(float frequency)
        {
            chopperController.SetChopperSwitchingFrequency(frequency);
        }

        /// <summary>
        /// Set the duty Cycle of the module.
        /// </summary>
        /// The duty Cycle to set into the Chopper module.
        public void SetChopperDutyCycle(float dutyCycle)
        {
            chopperController.SetChopperDutyCycle(dutyCycle);
        }

        /// <summary>
        /// Set the frequency control of the module.
        /// </summary>
        /// The frequency control to set into the ChopperModule.
        public void SetChopperFrequencyControl(LVEmsChopper.FrequencyControlEnum frequencyControl)
        {
            chopperController.SetChopperFrequencyControl(frequencyControl);
        }

        /// <summary>
        /// Set the frequency of the module.
        /// </summary>
        /// The frequency to set into the Chopper module.
        public void SetChopperFrequency(float frequency)
        {
            chopperController.SetChopperFrequency(frequency);
        }

        /// <summary>
        /// Set the voltage control of the module.
        /// </summary>
        /// The voltage control to set into the Chopper module.
        public void SetChopperVoltageControl(LVEmsChopper.VoltageControlEnum voltageControl)
        {
            chopperController.SetChopperVoltageControl(voltageControl);
        }

        /// <summary>
        /// Set the voltage of the module.
        /// </summary>
        /// The voltage to set into the Chopper module.
        public void SetChopperVoltage(float voltage)
        {
            chopperController.SetChopperVoltage(voltage);
        }

        /// <summary>
        /// Set the Knee Voltage of the module.
        /// </summary>
        /// The Knee Voltage to set into the Chopper module.
        public void SetChopperKneeVoltage(float voltage)
        {
            chopperController.SetChopperKneeVoltage(voltage);
        }

        /// <summary>
        /// Set the Knee Frequency of the module.
        /// </summary>
        /// the Knee Frequency to set
        public void SetChopperKneeFrequency(float frequency)
        {
            chopperController.SetChopperKneeFrequency(frequency);
        }

        /// <summary>
        /// Set the Type of modulation to use.
        /// </summary>
        /// The Modulation type to set.
        public void SetChopperModulationType(LVEmsChopper.ModulationTypeEnum modulationType)
        {
            chopperController.SetChopperModulationType(modulationType);
        }

        /// <summary>
        /// Set the State of the Output 1 P
        /// </summary>
        /// the state of the Outpu 1 P
        public void SetChopperOutput1P(LVEmsChopper.QState ch1P)
        {
            chopperController.SetChopperOutput1P(ch1P);
        }

        /// <summary>
        /// Set the State of the Output 1 N
        /// </summary>
        /// the state of the Outpu 1 N
        public void SetChopperOutput1N(LVEmsChopper.QState ch1N)
        {
            chopperController.SetChopperOutput1N(ch1N);
        }

        /// <summary>
        /// Set the State of the Output 2 P
        /// </summary>
        /// the state of the Output 2 Positive
        public void SetChopperOutput2P(LVEmsChopper.QState ch2P)
        {
            chopperController.SetChopperOutput2P(ch2P);
        }

        /// <summary>
        /// Set the State of the Output 2 N
        /// </summary>
        ///  the state of the Output 2 Negative
        public void SetChopperOutput2N(LVEmsChopper.QState ch2N)
        {
            chopperController.SetChopperOutput2N(ch2N);
        }

        /// <summary>
        /// Set the State of the Output 3 P
        /// </summary>
        /// the state of the Output 3 Positive
        public void SetChopperOutput3P(LVEmsChopper.QState ch3P)
        {
            chopperController.SetChopperOutput3P(ch3P);
        }

        /// <summary>
        /// Set the State of the Output 3 N
        /// </summary>
        /// the state of the Output 3 Negative
        public void SetChopperOutput3N(LVEmsChopper.QState ch3N)
        {
            chopperController.SetChopperOutput3N(ch3N);
        }

        ///<summary>
        ///Set the Power ON/OFF
        /// </summary>
        /// Power ON/OFF to set into the module
        public void SetChopperPower(bool power)
        {
            // This flag is what SetStartScopeAcq and ValidatePhasorInput read through
            // GetChopperPower to decide whether the chopper input checks run.
            chopperController.SetChopperPower(power);
        }

        /// <summary>
        /// Set the reference Input.
        /// </summary>
        /// The Reference Input type to set into the Chopper module.
        public void SetChopperRefInput(LVEmsChopper.ReferenceInputEnum refInput)
        {
            chopperController.SetChopperRefInput(refInput);
        }

        /// <summary>
        /// Set the Reference.
        /// </summary>
        /// The Reference Input to set into the Chopper module.
        public void SetChopperReference(float reference)
        {
            chopperController.SetChopperReference(reference);
        }

        /// <summary>
        /// Set the Chopper's Speed Command.
        /// </summary>
        /// The speed command.
        public void SetChopperSpeedCommand(float speedCommand)
        {
            chopperController.SetChopperSpeedCommand(speedCommand);
        }

        /// <summary>
        /// Set the Pulley Ratio.
        /// </summary>
        /// The pulley ratio.
        public void SetChopperPulleyRatio(LVEmsChopper.PulleyRatio value)
        {
            chopperController.SetChopperPulleyRatio(value);
        }

        /// <summary>
        /// Set the Cut Off Frequency.
        /// </summary>
        /// The cut off frequency.
        public void SetChopperFC(int fc)
        {
            chopperController.SetChopperFC(fc);
        }

        /// <summary>
        /// Set the Current Limit.
        /// </summary>
        /// The current limit.
        public void SetChopperCurrentLimit(float value)
        {
            chopperController.SetChopperCurrentLimit(value);
        }

        /// <summary>
        /// Set Kp
        /// </summary>
        /// Kp
        public void SetChopperKp(float kp)
        {
            chopperController.SetChopperKp(kp);
        }

        /// <summary>
        /// Set Ki
        /// </summary>
        /// Ki
        public void SetChopperKi(float ki)
        {
            chopperController.SetChopperKi(ki);
        }

        /// <summary>
        /// Set the current control Kp.
        /// </summary>
        /// The current control Kp.
        public void SetChopperCurrentControlKp(float value)
        {
            chopperController.SetChopperCurrentControlKp(value);
        }

        /// <summary>
        /// Set the current control Ki.
        /// </summary>
        /// The current control Ki.
        public void SetChopperCurrentControlKi(float value)
        {
            chopperController.SetChopperCurrentControlKi(value);
        }

        /// <summary>
        /// Set the Feedback Range.
        /// </summary>
        /// The Feedback Range.
        public void SetChopperFeedbackRange(LVEmsChopper.FeedbackRange value)
        {
            chopperController.SetChopperFeedbackRange(value);
        }

        /// <summary>
        /// Set the Feedback.
        /// </summary>
        /// the feedback
        public void SetChopperFeedback(LVEmsChopper.FeedbackEnum feedback)
        {
            chopperController.SetChopperFeedback(feedback);
        }

        /// <summary>
        /// Set the Maximum Feedback.
        /// </summary>
        /// the Maximum Feedback 
        public void SetChopperFeedbackMax(float fbMax)
        {
            chopperController.SetChopperFeedbackMax(fbMax);
        }

        /// <summary>
        /// Set the Acceleration Ramp.
        /// </summary>
        /// the Acceleration Ramp.
        public void SetChopperAccelerationRamp(float ramp)
        {
            chopperController.SetChopperAccelerationRamp(ramp);
        }

        /// <summary>
        /// Set the Deceleration Ramp.
        /// </summary>
        /// the Deceleration Ramp.
        public void SetChopperDecelerationRamp(float ramp)
        {
            chopperController.SetChopperDecelerationRamp(ramp);
        }

        /// <summary>
        /// Set the rotation.
        /// </summary>
        /// the rotation.
        public void SetChopperRotation(LVEmsChopper.RotationEnum rotation)
        {
            chopperController.SetChopperRotation(rotation);
        }

        /// <summary>
        /// Set the Current Command.
        /// </summary>
        /// the Current Command.
        public void SetChopperCurrentCmd(float value)
        {
            chopperController.SetChopperCurrentCmd(value);
        }

        /// <summary>
        /// Set the DC Bus Cut Off Freq.
        /// </summary>
        /// the DC Bus Cut Off Freq.
        public void SetChopperDCBusCutOffFreq(int value)
        {
            chopperController.SetChopperDCBusCutOffFreq(value);
        }

        /// <summary>
        /// refresh the 8932 Chopper module.
        /// </summary>
        public void RefreshChopper()
        {
            // The refresh is delegated entirely to the chopper controller.
            chopperController.RefreshChopper();
        }
        #endregion
        #endregion

        #region 8953 Home Energy Module

        #region Setteurs Modifiers

        ///<summary>
        ///Set the HomeEnergy Mode
        /// </summary>
        /// the type
        public void SetHomeEnergyType(LVEmsHomeEnergy.FunctionType homeEnergyType)
        {
            homeEnergyController.SetHomeEnergyType(homeEnergyType);
        }

        ///<summary>
        ///Set the   1_P state
        /// </summary>
        /// the state
        public void SetHomeEnergyOutput1P(LVEmsHomeEnergy.QState ch1P)
        {
            homeEnergyController.SetHomeEnergyOutput1P(ch1P);
        }

        ///<summary>
        ///Set the   1_N state
        /// </summary>
        /// the state
        public void SetHomeEnergyOutput1N(LVEmsHomeEnergy.QState ch1N)
        {
            homeEnergyController.SetHomeEnergyOutput1N(ch1N);
        }

        ///<summary>
        ///Set the   2_P state
        /// </summary>
        /// the state
        public void SetHomeEnergyOutput2P(LVEmsHomeEnergy.QState ch2P)
        {
            homeEnergyController.SetHomeEnergyOutput2P(ch2P);
        }

        ///<summary>
        ///Set the   2_N state
        /// </summary>
        /// the state
        public void SetHomeEnergyOutput2N(LVEmsHomeEnergy.QState ch2N)
        {
            homeEnergyController.SetHomeEnergyOutput2N(ch2N);
        }

        ///<summary>
        ///Set the   3_P state
        /// </summary>
        /// the state
        public void SetHomeEnergyOutput3P(LVEmsHomeEnergy.QState ch3P)
        {
            homeEnergyController.SetHomeEnergyOutput3P(ch3P);
        }

        ///<summary>
        ///Set the   3_N state
        /// </summary>
        /// the state
        public void SetHomeEnergyOutput3N(LVEmsHomeEnergy.QState ch3N)
        {
            homeEnergyController.SetHomeEnergyOutput3N(ch3N);
        }

        ///<summary>
        ///Set the Power ON/OFF
        /// </summary>
        /// the state
        public void SetHomeEnergyPower(bool power)
        {
            // This power state decides whether the home-energy input checks run before any scope
            // or phasor start.
            homeEnergyController.SetHomeEnergyPower(power);
        }

        ///<summary>
        ///Set the Active Current Control
        /// </summary>
        /// the control
        public void SetHomeEnergyActiveCurrentControl(LVEmsHomeEnergy.ActiveCurrentControlEnum activeCurrentControl)
        {
            homeEnergyController.SetHomeEnergyActiveCurrentControl(activeCurrentControl);
        }

        ///<summary>
        ///Set the Active Current Command
        /// </summary>
        /// the state
        public void SetHomeEnergyActiveCurrentCommand(float activeCurrentCommand)
        {
            homeEnergyController.SetHomeEnergyActiveCurrentCommand(activeCurrentCommand);
        }

        ///<summary>
        ///Set the Reactive Current Control
        /// </summary>
        /// the control
        public void SetHomeEnergyReactiveCurrentControl(LVEmsHomeEnergy.ReactiveCurrentControlEnum reactiveCurrentControl)
        {
            homeEnergyController.SetHomeEnergyReactiveCurrentControl(reactiveCurrentControl);
        }

        ///<summary>
        ///Set theReactive Current Command
        /// </summary>
        /// the state
        public void SetHomeEnergyReactiveCurrentCommand(float reactiveCurrentCommand)
        {
            homeEnergyController.SetHomeEnergyReactiveCurrentCommand(reactiveCurrentCommand);
        }

        ///<summary>
        ///Set the Kp
        /// </summary>
        /// the state
        public void SetHomeEnergyKp(float kp)
        {
            homeEnergyController.SetHomeEnergyKp(kp);
        }

        ///<summary>
        ///Set the Ki
        /// </summary>
        /// the state
        public void SetHomeEnergyKi(float ki)
        {
            homeEnergyController.SetHomeEnergyKi(ki);
        }

        ///<summary>
        ///Set the FFCoeffCosCommand
        /// </summary>
        /// the state
        public void SetHomeEnergyFFCoeffCosCommand(float ffCoeffCosCommand)
        {
            homeEnergyController.SetHomeEnergyFFCoeffCosCommand(ffCoeffCosCommand);
        }

        ///<summary>
        ///Set the FFCoeffSinCommand
        /// </summary>
        /// the state
        public void SetHomeEnergyFFCoeffSinCommand(float ffCoeffSinCommand)
        {
            homeEnergyController.SetHomeEnergyFFCoeffSinCommand(ffCoeffSinCommand);
        }

        ///<summary>
        ///Set the DC Bus Voltage Command
        /// </summary>
        public void SetHomeEnergyDCBusVoltageCmd(float voltage)
        {
            homeEnergyController.SetHomeEnergyDCBusVoltageCmd(voltage);
        }

        ///<summary>
        ///Set the DC Voltage KP
        /// </summary>
        public void SetHomeEnergyDCVoltageKp(float value)
        {
            homeEnergyController.SetHomeEnergyDCVoltageKp(value);
        }

        ///<summary>
        ///Set the DC Voltage KI
        /// </summary>
        public void SetHomeEnergyDCVoltageKi(float value)
        {
            homeEnergyController.SetHomeEnergyDCVoltageKi(value);
        }

        ///<summary>
        ///Set the Peak Output Voltage
        /// </summary>
        /// the state
        public void SetHomeEnergyPeakOutputVoltage(int voltage)
        {
            homeEnergyController.SetHomeEnergyPeakOutputVoltage(voltage);
        }

        ///<summary>
        ///Set the Output Power Limit
        /// </summary>
        /// the state
        public void SetHomeEnergyOutputPowerLimit(float power)
        {
            homeEnergyController.SetHomeEnergyOutputPowerLimit(power);
        }

        ///<summary>
        ///Set the MPPT Tracker source
        /// </summary>
        /// the MPPT Tracker source
        public void SetHomeEnergyMPPTracker(LVEmsHomeEnergy.MPPTrackerEnum source)
        {
            homeEnergyController.SetHomeEnergyMPPTracker(source);
        }

        ///<summary>
        ///Set the Output Frequency
        /// </summary>
        /// the state
        public void SetHomeEnergyOutputFrequency(float frequency)
        {
            homeEnergyController.SetHomeEnergyOutputFrequency(frequency);
        }

        ///<summary>
        ///Set the Battery Minimum Voltage
        /// </summary>
        /// the state
        public void SetHomeEnergyBatteryMinimumVoltage(float voltage)
        {
            homeEnergyController.SetHomeEnergyBatteryMinimumVoltage(voltage);
        }

        ///<summary>
        ///Set the DC Bus Cut Off Freq
        /// </summary>
        /// the state
        public void SetHomeEnergyDCBusCutOffFreq(int value)
        {
            homeEnergyController.SetHomeEnergyDCBusCutOffFreq(value);
        }

        ///<summary>
        ///Refresh the Home Energy Module
        /// </summary>
        public void RefreshHomeEnergy()
        {
            // The refresh is delegated entirely to the home-energy controller.
            homeEnergyController.RefreshHomeEnergy();
        }



        #endregion
        #endregion

        #region 8964 Thyristor Module
        #region Setteurs Modifiers

        ///<summary>
        ///Set the Thyristor Type
        /// </summary>
        /// the Function
        public void SetThyristorType(LVEmsThyristor.FunctionType thyristorType)
        {
            thyristorController.SetThyristorType(thyristorType);
        }

        ///<summary>
        ///Set the Load Configuration
        /// </summary>
        /// the load configuration
        public void SetThyristorLoadConfig(LVEmsThyristor.LoadConfiguration thyristorLoadConfig)
        {
            thyristorController.SetThyristorLoadConfig(thyristorLoadConfig);
        }

        ///<summary>
        ///Set the Control Mode single phase
        /// </summary>
        /// the control mode
        public void SetCtrlModeSinglePhase(LVEmsThyristor.CtrlModeSinglePhase ctrlModeSinglePhase)
        {
            thyristorController.SetCtrlModeSinglePhase(ctrlModeSinglePhase);
        }

        ///<summary>
        ///Set the Control Mode three phase
        /// </summary>
        /// the control mode
        public void SetCtrlModeThreePhase(LVEmsThyristor.CtrlModeThreePhase ctrlModeThreePhase)
        {
            thyristorController.SetCtrlModeThreePhase(ctrlModeThreePhase);
        }

        ///<summary>
        ///Set the Firing Angle
        /// </summary>
        /// the firing angle
        public void SetThyristorFiringAngle(float firingAngle)
        {
            thyristorController.SetThyristorFiringAngle(firingAngle);
        }
        ///<summary>
        ///Set ThyristorPeriodInCycles
        /// </summary>
        /// the period
        public void SetThyristorPeriodInCycles(int period)
        {
            thyristorController.SetThyristorPeriodInCycles(period);
        }

        ///<summary>
        ///Set ThyristorPeriodInS
        /// </summary>
        /// the period
        public void SetThyristorPeriodInS(float period)
        {
            thyristorController.SetThyristorPeriodInS(period);
        }

        ///<summary>
        ///Set ThyristorOnTimeInCycles
        /// </summary>
        /// the on time
        public void SetThyristorOnTimeInCycles(int onTime)
        {
            thyristorController.SetThyristorOnTimeInCycles(onTime);
        }

        ///<summary>
        ///Set ThyristorOnTimeInS
        /// </summary>
        /// the on time
        public void SetThyristorOnTimeInS(float onTime)
        {
            thyristorController.SetThyristorOnTimeInS(onTime);
        }

        ///<summary>
        ///Set the Thyristor Start Time
        /// </summary>
        /// the start time
        public void SetThyristorStartTime(float startTime)
        {
            thyristorController.SetThyristorStartTime(startTime);
        }

        ///<summary>
        ///Set the Thyristor Stop Time
        /// </summary>
        /// the stop time
        public void SetThyristorStopTime(float stopTime)
        {
            thyristorController.SetThyristorStopTime(stopTime);
        }

        ///<summary>
        ///Set the output1P
        /// </summary>
        /// the state of output1P
        public void SetThyristorOutput1P(LVEmsThyristor.QState ch1P)
        {
            thyristorController.SetThyristorOutput1P(ch1P);
        }

        ///<summary>
        ///Set the output1N
        /// </summary>
        /// the state of output1N
        public void SetThyristorOutput1N(LVEmsThyristor.QState ch1N)
        {
            thyristorController.SetThyristorOutput1N(ch1N);
        }

        ///<summary>
        ///Set the output2P
        /// </summary>
        /// the state of output2P
        public void SetThyristorOutput2P(LVEmsThyristor.QState ch2P)
        {
            thyristorController.SetThyristorOutput2P(ch2P);
        }

        ///<summary>
        ///Set the output2N
        /// </summary>
        /// the state of output2N
        public void SetThyristorOutput2N(LVEmsThyristor.QState ch2N)
        {
            thyristorController.SetThyristorOutput2N(ch2N);
        }

        ///<summary>
        ///Set the output3P
        /// </summary>
        /// the state of output3P
        public void SetThyristorOutput3P(LVEmsThyristor.QState ch3P)
        {
            thyristorController.SetThyristorOutput3P(ch3P);
        }

        ///<summary>
        ///Set the output3N
        /// </summary>
        /// the state of output3N
        public void SetThyristorOutput3N(LVEmsThyristor.QState ch3N)
        {
            thyristorController.SetThyristorOutput3N(ch3N);
        }

        ///<summary>
        ///Set the Power ON/OFF
        /// </summary>
        /// Power ON/OFF to set into the module
        public void SetThyristorPower(bool power)
        {
            // This power state decides whether the thyristor input checks run before any scope or
            // phasor start.
            thyristorController.SetThyristorPower(power);
        }

        ///<summary>
        ///Set the Relay Control
        /// </summary>
        /// Set the relay control
        public void SetThyristorRelayControl(LVEmsThyristor.RelayControlState state)
        {
            thyristorController.SetThyristorRelayControl(state);
        }

        ///<summary>
        ///Set the Control Input
        /// </summary>
        /// Set the control input
        public void SetThyristorControlInput(LVEmsThyristor.ControlInputEnum controlInput)
        {
            thyristorController.SetThyristorControlInput(controlInput);
        }

        ///<summary>
        ///Set the On-Time Control
        /// </summary>
        /// Set the on-time control
        public void SetThyristorOnTimeControl(LVEmsThyristor.OnTimeControlEnum onTimeCtrl)
        {
            thyristorController.SetThyristorOnTimeControl(onTimeCtrl);
        }

        ///<summary>
        ///SetArc Cosine
        /// </summary>
        /// The state of the arc cosine
        public void SetThyristorArcCosine(LVEmsThyristor.ArcCosineState arcCosine)
        {
            thyristorController.SetThyristorArcCosine(arcCosine);
        }

        ///<summary>
        ///Set the Zero-Crossing
        /// </summary>
        /// The state of the zero crossing
        public void SetThyristorZeroCrossing(LVEmsThyristor.ZeroCrossingState zeroCrossing)
        {
            thyristorController.SetThyristorZeroCrossing(zeroCrossing);
        }

        ///<summary>
        ///Set the Command Input
        /// </summary>
        /// the command
        public void SetThyristorCommandInput(LVEmsThyristor.CommandInputEnum commandInput)
        {
            thyristorController.SetThyristorCommandInput(commandInput);
        }

        ///<summary>
        ///Set the Inverter Limit
        /// </summary>
        /// the state of the inverter limit
        public void SetThyristorInverterLimit(int inverterLimit)
        {
            thyristorController.SetThyristorInverterLimit(inverterLimit);
        }

        ///<summary>
        ///Set the starter mode
        /// </summary>
        /// the starter mode
        public void SetThyristorStarterMode(LVEmsThyristor.StarterModeEnum value)
        {
            thyristorController.SetThyristorStarterMode(value);
        }

        ///<summary>
        ///Set the Thyristor Motor Full Load Amps
        /// </summary>
        /// the Motor Full Load
        public void SetThyristorMotorFullLoadAmps(float value)
        {
            thyristorController.SetThyristorMotorFullLoadAmps(value);
        }

        ///<summary>
        ///Set the Thyristor Initial Torque
        /// </summary>
        /// the Initial Torque
        public void SetThyristorInitialTorque(LVEmsThyristor.InitialTorqueEnum value)
        {
            thyristorController.SetThyristorInitialTorque(value);
        }

        ///<summary>
        ///Set the Thyristor Current Limit
        /// </summary>
        /// the Current Limit
        public void SetThyristorCurrentLimit(LVEmsThyristor.CurrentLimitEnum value)
        {
            thyristorController.SetThyristorCurrentLimit(value);
        }

        ///<summary>
        ///Set the Thyristor TStart
        /// </summary>
        /// the  TStart
        public void SetThyristorTStart(int value)
        {
            // This forwards to SetThyristorTSTart, which is spelled differently on the thyristor
            // controller.
            thyristorController.SetThyristorTSTart(value);
        }

        ///<summary>
        ///Set the Thyristor Kick Start Time
        /// </summary>
        /// the Kick Start Time
        public void SetThyristorKickStartTime(LVEmsThyristor.KickStartTimeEnum value)
        {
            thyristorController.SetThyristorKickStartTime(value);
        }

        ///<summary>
        ///Set the Thyristor Soft Stop
        /// </summary>
        /// the Soft Stop
        public void SetThyristorSoftStop(LVEmsThyristor.SoftStopEnum value)
        {
            thyristorController.SetThyristorSoftStop(value);
        }

        ///<summary>
        ///Set the Thyristor Overload
        /// </summary>
        /// the Overload
        public void SetThyristorOverload(LVEmsThyristor.OverloadState value)
        {
            thyristorController.SetThyristorOverload(value);
        }

        ///<summary>
        ///Set the Thyristor Overload Class
        /// </summary>
        /// the Overload Class
        public void SetThyristorOverloadClass(LVEmsThyristor.ClassEnum value)
        {
            thyristorController.SetThyristorOverloadClass(value);
        }

        ///<summary>
        ///Set the Thyristor Reset
        /// </summary>
        public void SetThyristorReset()
        {
            thyristorController.SetThyristorReset();
        }

        ///<summary>
        ///Set the Thyristor Start
        /// </summary>
        public void SetThyristorStart()
        {
            thyristorController.SetThyristorStart();
        }

        ///<summary>
        ///Set the Thyristor Stop
        /// </summary>
        public void SetThyristorStop()
        {
            thyristorController.SetThyristorStop();
        }

        ///<summary>
        ///Set the Thyristor Command
        /// </summary>
        public void SetThyristorCommand(float command)
        {
            thyristorController.SetThyristorCommand(command);
        }

        ///<summary>
        ///Set the cutOffFreq
        /// </summary>
        public void SetThyristorFC(int cutOffFreq)
        {
            thyristorController.SetThyristorFC(cutOffFreq);
        }

        ///<summary>
        ///Set the Kp
        /// </summary>
        public void SetThyristorKp(float kp)
        {
            thyristorController.SetThyristorKp(kp);
        }
        #endregion
        #endregion
    }
}
