using System.Collections;
using System.Runtime.InteropServices;
using RaltaLia.Acq;

namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// The acquisition and control controller of the EMS modules, as the program and the
    /// instruments reach it across the plug-in's application domain (the plug-in's factory hands
    /// it out for this type). The same object is the IController and the IBufferController of the
    /// plug-in.
    /// </summary>
    internal interface IEmsDaiController
    {
        #region Modules

        [ComVisible(true)]
        void SetConnectionMode(ModuleConnectionMode mode);
        [ComVisible(true)]
        void SetModule9063Index(int index);
        [ComVisible(true)]
        void SetModule8960Index(int index);
        [ComVisible(true)]
        void SetModule8540Index(int index);
        /// <summary>
        /// Creates the device links, or the simulators in Simulation mode; false when a module
        /// refuses its device id.
        /// </summary>
        [ComVisible(true)]
        bool InitModules();
        /// <summary>
        /// The port the 8540's serial link opens (COM n), from the module's settings; before the 8540
        /// is started.
        /// </summary>
        [ComVisible(true)]
        void SetPortCom8540(int value);
        [ComVisible(true)]
        void StartThread9063();
        [ComVisible(true)]
        void StartThread8960();
        [ComVisible(true)]
        void StartThread8540();
        /// <summary>
        /// Stops the three module threads and closes the device links.
        /// </summary>
        [ComVisible(true)]
        void Dispose();
        [ComVisible(true)]
        string GetModuleSerialNumber();
        [ComVisible(true)]
        void GetFirmwareVersion(int model, ref int version);
        [ComVisible(true)]
        void SetSimulationParameter(int parameter, LVEmsSignal signal);

        #endregion

        #region Measuring instruments

        [ComVisible(true)]
        void SetScopeChInput(int channelNo, int input);
        [ComVisible(true)]
        void SetTimeBase(float timeBase);
        [ComVisible(true)]
        LVEmsGlobal.ErrorType SetStartScopeAcq(bool value, int units);
        [ComVisible(true)]
        void SetBaseFrequency(int instrumentID, float samplingFrequency);
        [ComVisible(true)]
        void SetMeteringInputs(int meter, ArrayList inputs);
        [ComVisible(true)]
        void SetNbCycles(int cycles);
        [ComVisible(true)]
        LVEmsGlobal.ErrorType SetStartMeteringAcq(bool validation);
        [ComVisible(true)]
        void SetPhasorInput(int input, LVEmsPhasor.OnOffEnumPhasor state);
        [ComVisible(true)]
        void SetPhasorRef(int input);
        [ComVisible(true)]
        LVEmsGlobal.ErrorType SetStartPhasorAcq();
        [ComVisible(true)]
        void SetHarmonicInput(int input);
        [ComVisible(true)]
        void SetFundamentalFreq(float freq);
        [ComVisible(true)]
        LVEmsGlobal.ErrorType SetStartHarmonicAcq(bool value);
        [ComVisible(true)]
        void SetSCInputs(int meter, ArrayList inputs);
        [ComVisible(true)]
        void SetSCNbCycles(int cycles);
        [ComVisible(true)]
        LVEmsGlobal.ErrorType SetStartSCAcq(bool value);

        #endregion

        #region Control functions

        [ComVisible(true)]
        bool OpenChoppers();
        [ComVisible(true)]
        void SetChopperType(LVEmsChopper.FunctionType chopperType);
        [ComVisible(true)]
        void SetChopperRefInput(LVEmsChopper.ReferenceInputEnum refInput);
        [ComVisible(true)]
        void SetChopperPower(bool power);

        #endregion
    }
}
