/*
 * Declares what the program and the instruments call on the controller of the EMS modules, in four
 * groups: module setup, measuring instruments, control functions, and the 8960 and 8540 drives.
 * LVEmsModule gets it from the plug-in factory and sets it up in order. It sets the connection
 * mode, the module indexes and the 8540 port, then calls InitModules. Only when InitModules
 * returns true does it start the three module threads. On disposal it calls Dispose and then
 * removes the instance from the factory. Most control functions follow the same pattern: Open and
 * Close return bool, a Set…Power switches the function, and a Refresh sends its state again.
 */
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

        /// <summary>
        /// LVEmsModule passes Simulation when it runs stand-alone and Connect otherwise. The mode
        /// has to be set before InitModules, which chooses between device links and simulators.
        /// </summary>
        [ComVisible(true)]
        void SetConnectionMode(ModuleConnectionMode mode);
        /// <summary>
        /// LVEmsModule sets index 0 here and for the 8960, both before InitModules.
        /// </summary>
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
        /// <summary>
        /// LVEmsModule starts the threads only after InitModules has returned true, so a module
        /// that refused its device id gets no threads. Dispose stops them again.
        /// </summary>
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
        /// <summary>
        /// The version comes back through the ref argument, not as a return value, so the caller
        /// must pass a variable.
        /// </summary>
        [ComVisible(true)]
        void GetFirmwareVersion(int model, ref int version);
        [ComVisible(true)]
        byte Get9063FormFactor();
        [ComVisible(true)]
        int Get9063RevisionBoard();
        [ComVisible(true)]
        int Get9063NbDeconnection();
        [ComVisible(true)]
        void SetInputRangeE(int index, LVEmsGlobal.InputRangeE range);
        [ComVisible(true)]
        void SetInputRangeI(int index, LVEmsGlobal.InputRangeI range);
        /// <summary>
        /// LVEmsSignal is Serializable and not a MarshalByRefObject, so across the plug-in's
        /// application domain the controller gets a copy. Changing the caller's signal afterwards
        /// changes nothing until it is sent again.
        /// </summary>
        [ComVisible(true)]
        void SetSimulationParameter(int parameter, LVEmsSignal signal);
        [ComVisible(true)]
        void SetThyristorSimParam(ArrayList data);
        [ComVisible(true)]
        void SetSourceLoadSwitch(int state);

        #endregion

        #region Measuring instruments

        [ComVisible(true)]
        void SetScopeChInput(int channelNo, int input);
        [ComVisible(true)]
        void SetTimeBase(float timeBase);
        /// <summary>
        /// The start calls return LVEmsGlobal.ErrorType rather than bool. This lets a caller tell a
        /// lost connection apart from an input that a running control function already holds.
        /// </summary>
        [ComVisible(true)]
        LVEmsGlobal.ErrorType SetStartScopeAcq(bool value, int units);
        [ComVisible(true)]
        void SetBaseFrequency(int instrumentID, float samplingFrequency);
        [ComVisible(true)]
        void SetMeteringInputs(int meter, ArrayList inputs);
        [ComVisible(true)]
        void SetNbCycles(int cycles);
        /// <summary>
        /// The validation flag is passed on to the controller as it stands; the metering inputs and
        /// the number of cycles are set beforehand through SetMeteringInputs and SetNbCycles.
        /// </summary>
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
        bool CloseChoppers();
        [ComVisible(true)]
        void SetChopperType(LVEmsChopper.FunctionType chopperType);
        [ComVisible(true)]
        void SetChopperRefInput(LVEmsChopper.ReferenceInputEnum refInput);
        [ComVisible(true)]
        void SetChopperPower(bool power);
        [ComVisible(true)]
        void RefreshChopper();
        [ComVisible(true)]
        bool OpenThyristors();
        [ComVisible(true)]
        bool CloseThyristors();
        [ComVisible(true)]
        void SetThyristorType(LVEmsThyristor.FunctionType thyristorType);
        [ComVisible(true)]
        void SetThyristorControlInput(LVEmsThyristor.ControlInputEnum controlInput);
        [ComVisible(true)]
        void SetThyristorApplication(LVEmsThyristor.ApplicationType appType);
        [ComVisible(true)]
        void SetThyristorPower(bool power);
        [ComVisible(true)]
        void RefreshThyristor();
        [ComVisible(true)]
        bool OpenPwmRectifier();
        [ComVisible(true)]
        bool ClosePwmRectifier();
        [ComVisible(true)]
        void SetPwmRectifierType(LVEmsPwmRectifier.FunctionType pwmRectifierType);
        /// <summary>
        /// Unlike most Set…Power members, this one returns ErrorType. The caller can then learn why
        /// the rectifier did not start, for example an input already in use.
        /// </summary>
        [ComVisible(true)]
        LVEmsGlobal.ErrorType SetPwmRectifierPower(bool power);
        [ComVisible(true)]
        void RefreshPwmRectifier();
        [ComVisible(true)]
        bool OpenHomeEnergy();
        [ComVisible(true)]
        bool CloseHomeEnergy();
        [ComVisible(true)]
        void SetHomeEnergyPower(bool power);
        [ComVisible(true)]
        void RefreshHomeEnergy();
        [ComVisible(true)]
        bool OpenStatCom();
        [ComVisible(true)]
        bool CloseStatCom();
        [ComVisible(true)]
        void SetStatComType(LVEmsStatCom.FunctionType statComType);
        [ComVisible(true)]
        void SetStatComPower(bool power);
        [ComVisible(true)]
        void RefreshStatCom();
        [ComVisible(true)]
        bool OpenSvc();
        [ComVisible(true)]
        bool CloseSvc();
        [ComVisible(true)]
        void SetSvcPower(bool power);
        /// <summary>
        /// The PoolAdding argument decides how the refresh command joins the module's queue. For
        /// example, with Replace, a second refresh while one is still queued updates that entry's
        /// bytes instead of adding another, and IfNotAdded drops it if identical bytes are already
        /// queued.
        /// </summary>
        [ComVisible(true)]
        void RefreshSvc(LVEmsGlobal.PoolAdding poolAdding);
        [ComVisible(true)]
        bool OpenPmsm();
        [ComVisible(true)]
        bool ClosePmsm();
        [ComVisible(true)]
        void SetPmsmType(LVEmsPmsm.FunctionType pmsmType);
        [ComVisible(true)]
        void SetPmsmPower(bool power);
        [ComVisible(true)]
        void RefreshPmsm();
        [ComVisible(true)]
        bool OpenGeneratorCtrl();
        [ComVisible(true)]
        bool CloseGeneratorCtrl();
        [ComVisible(true)]
        void SetGeneratorCtrlPower(bool power);
        /// <summary>
        /// Takes a PoolAdding argument like RefreshSvc, so a caller refreshing often can avoid
        /// piling up commands.
        /// </summary>
        [ComVisible(true)]
        void RefreshGeneratorCtrl(LVEmsGlobal.PoolAdding poolAdding);
        [ComVisible(true)]
        bool OpenSynchroscope();
        [ComVisible(true)]
        bool CloseSynchroscope();
        [ComVisible(true)]
        void SetSynchroscopeType(LVEmsSynchroscope.FunctionType synchroscopeType);
        /// <summary>
        /// Returns ErrorType, like SetPwmRectifierPower, rather than void.
        /// </summary>
        [ComVisible(true)]
        LVEmsGlobal.ErrorType SetSynchroscopePower(bool power);
        [ComVisible(true)]
        void RefreshSynchroscope();
        [ComVisible(true)]
        bool OpenDfig();
        [ComVisible(true)]
        bool CloseDfig();
        [ComVisible(true)]
        void SetDfigType(LVEmsDfig.FunctionType dfigType);
        [ComVisible(true)]
        void SetDfigPower(bool power);
        [ComVisible(true)]
        void RefreshDfig();
        /// <summary>
        /// Unlike the other Open members, this one returns nothing. Whether the output opened is
        /// read afterwards through GetDigitalOutputOpening.
        /// </summary>
        [ComVisible(true)]
        void OpenDigitalOutput();
        [ComVisible(true)]
        void CloseDigitalOutput();
        [ComVisible(true)]
        bool GetDigitalOutputOpening();
        [ComVisible(true)]
        bool IsDigitalOutputValid();
        [ComVisible(true)]
        void SetDigitalOutputValue(int index, bool value);
        [ComVisible(true)]
        void SetAnalogOutputValue(int index, int value);
        [ComVisible(true)]
        int GetOutputAOMax(int index);

        #endregion

        #region 8960 and 8540

        [ComVisible(true)]
        void Set8960LoadSwitch(bool value);
        [ComVisible(true)]
        void Set8960PowerSupplyType(int powerSupplyType);
        [ComVisible(true)]
        void Set8960Polarity(LVEms8960.PolarityEnum polarity);
        [ComVisible(true)]
        void Set8960Voltage(float value);
        [ComVisible(true)]
        void Set8960LoadType(int loadType);
        [ComVisible(true)]
        void Set8960WtWindSpeed(float value);
        [ComVisible(true)]
        void Set8960OpStatus(int operationStatus);
        [ComVisible(true)]
        void StartInFirmware(LVEms8960.Power started);
        [ComVisible(true)]
        void Refresh8960();
        [ComVisible(true)]
        void Poll8960();
        /// <summary>
        /// The 8540 is reached over the serial port given to SetPortCom8540, which must be set
        /// before StartThread8540.
        /// </summary>
        [ComVisible(true)]
        void Set8540Function(LVEms8540.Function value);
        [ComVisible(true)]
        void Set8540StartStop(LVEms8540.Power value);
        [ComVisible(true)]
        void Set8540Speed(float value);
        [ComVisible(true)]
        void Set8540Torque(float value);
        [ComVisible(true)]
        void Refresh8540();

        #endregion
    }
}
