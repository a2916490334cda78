namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// Names shared by the EMS instruments, the metering maths and the acquisition plug-in. It is
    /// a class, not a namespace, because its users also call static members on it.
    /// </summary>
    internal class LVEmsGlobal
    {
        #region Modules and network

        /// <summary>
        /// The hardware modules of the lab. The value is the module's native device index, the
        /// device class the USB link opens (AcqWrapped's id index).
        /// </summary>
        public enum Module
        {
            Module9063 = 0,
            Module8960 = 1,
            Module8540 = 2
        }

        /// <summary>
        /// Mains network, named by its voltage and frequency. The order goes to the firmware:
        /// the function controllers send (int)value + 1 in bits 5-7 of their init bytes. Nothing
        /// in the tree gives the firmware's numbering; check this order against it.
        /// </summary>
        public enum ACNetwork
        {
            Net120_60,
            Net220_60,
            Net220_50,
            Net230_50,
            Net240_50
        }

        /// <summary>
        /// Mechanical format of a module. A4 is not the default: a module is A4 only once the
        /// device has said so.
        /// </summary>
        public enum FormFactor
        {
            Standard,
            A4
        }

        public enum ConnectionState
        {
            Unconnected,
            Connected
        }

        /// <summary>
        /// The commands queued for the modules. The device link and the simulator switch on the
        /// names, so the values only need to be distinct; the receivers keep them in an int and
        /// the 8960 receiver compares them as bytes, so they fit in a byte.
        /// </summary>
        public enum Commands
        {
            // 9063 acquisition
            SetInitTable,
            SetInitTableForPhasorRef,
            SetRelayOrEncoderTable,
            SetOutputTable,
            DigitalOutput,
            AskScopeData,
            AskScopeHardData,
            AskScopeInterrupt,
            WaitingScopeData,
            AskMeteringData,
            WaitingMeteringData,
            AskPhasorRef,
            AskPhasorData,
            AskHarmonicData,
            AskHarmonicDataAutomatic,
            AskSeriesCompensationData,
            AskFlagForData,
            WatchDog9063,
            CloseLVDAM,
            // 9063 control functions
            SetInitControl,
            SetInitThyristor,
            SetInitSvc,
            OpenChopper,
            CloseChopper,
            AskChopperData,
            OpenThyristor,
            CloseThyristor,
            AskThyristorData,
            OpenPwmRectifier,
            ClosePwmRectifier,
            AskPwmRectifierData,
            OpenHomeEnergy,
            CloseHomeEnergy,
            AskHomeEnergyData,
            OpenStatCom,
            CloseStatCom,
            AskStatComData,
            OpenSvc,
            CloseSvc,
            AskSvcData,
            OpenPmsm,
            ClosePmsm,
            AskPmsmData,
            OpenGeneratorCtrl,
            CloseGeneratorCtrl,
            AskGeneratorCtrlData,
            OpenSynchroscope,
            CloseSynchroscope,
            AskSynchroscopeData,
            OpenDfig,
            CloseDfig,
            AskDfigData,
            // 8960
            SetInit8960,
            Start8960,
            Close8960,
            Ask8960Data,
            Ask8960Switch,
            Ask8960Speed,
            Ask8960Irradiance,
            Ask8960SpeedsForInertia,
            Ask8960kVrpm,
            Write8960kVrpm,
            FlashTorqueValues,
            Set8960LanguageAndUnits,
            SetLookup8960,
            SetFrictionLookup8960,
            SetFrictionCompensationMode,
            SetCancelFrictionCompensationMode,
            SetCopyDefaultFriction,
            OverwriteFrictionLUT,
            SetInertiaCalibrationMode,
            SetCancelInertiaCalibrationMode,
            SetkVrpmCalibrationMode,
            SetCancelkVrpmCalibrationMode,
            // 8540
            Initialize8540,
            SetSpeedMode8540,
            SetTorqueMode8540,
            StartSpeedForward8540,
            StartSpeedReverse8540,
            StartTorque8540,
            StopSpeed8540,
            StopTorque8540,
            Set8540Speed,
            Set8540Torque,
            Ask8540Data
        }

        /// <summary>
        /// One-byte 9063 commands that the receiver writes itself. These bytes go to the 9063
        /// firmware and nothing in the tree gives them; check them against the firmware.
        /// </summary>
        public enum EmsCommands
        {
            CheckFlagEndAcq = 0x03,
            WatchDog = 0x06
        }

        /// <summary>
        /// How a command joins a module's queue: Always appends it, IfNotAdded drops it when the
        /// same name with the same bytes is queued, Replace gives the queued command of that name
        /// the new bytes in place.
        /// </summary>
        public enum PoolAdding
        {
            Always,
            IfNotAdded,
            Replace
        }

        /// <summary>
        /// The instrument a controller works for.
        /// </summary>
        public enum Instrument
        {
            Scope,
            Metering,
            Phasor,
            Harmonic,
            SeriesCompensation,
            AnalogOutput,
            Chopper,
            Thyristor,
            PwmRectifier,
            HomeEnergy,
            StatCom,
            Svc,
            Pmsm,
            Synchroscope,
            Dfig,
            _8960Ctrl,
            _8540Ctrl
        }

        /// <summary>
        /// Range of the voltage inputs E1-E4: 800 V (High), 80 V (Low), or chosen from the
        /// signal (Auto).
        /// </summary>
        public enum InputRangeE
        {
            Auto,
            High,
            Low
        }

        /// <summary>
        /// Range of the current inputs I1-I4; an A4 module's high range is HighA4.
        /// </summary>
        public enum InputRangeI
        {
            High,
            HighA4,
            Low
        }

        /// <summary>
        /// Pulses per revolution of the encoder.
        /// </summary>
        public enum EncoderEnum
        {
            Encoder180,
            Encoder360,
            Encoder512,
            Encoder1024,
            Encoder2048
        }

        /// <summary>
        /// The 16 metering inputs in acquisition order (E1, I1, E2, I2, ... E4, I4, AI1-AI8);
        /// MaxVirtualInput is their count.
        /// </summary>
        public enum VirtualInputEnum
        {
            MaxVirtualInput = 16
        }

        public enum OpeningErrorEnum
        {
            NO_ERROR
        }

        /// <summary>
        /// Result of a module operation: a connection state, or the input that a running function
        /// uses and an acquisition asked for.
        /// </summary>
        public enum ErrorType
        {
            NO_ERROR,
            RECONNECTION,
            DECONNECTED,
            DECONNECTION_9063,
            DECONNECTION_8960,
            DAI_DEVICE_ID_INVALID,
            DAI_DEVICE_ID_DIFFERENT,
            SCOPE_TOO_MANY_CHANNELS,
            METERING_TOO_MANY_INPUTS,
            METERING_NOT_ENOUGH_SAMPLE,
            BATTERY_ALREADY_FULL,
            WRONG_BATTERY_SETTINGS,
            END_CHARGING,
            THERMISTOR_NOT_CONNECTED,
            CHOPPER_AI1,
            CHOPPER_AI2,
            CHOPPER_E4,
            CHOPPER_I4,
            CHOPPER_REFINPUT_AI1,
            CHOPPER_FEEDBACK_E4,
            CHOPPER_FEEDBACK_I4,
            CHOPPER_FEEDBACK_AI2,
            CHOPPER_FEEDBACK_E4I4,
            THYRISTOR_AI1,
            THYRISTOR_AI2,
            THYRISTOR_E3,
            THYRISTOR_E4,
            THYRISTOR_I4,
            THYRISTOR_E3I4,
            HVDC_AI1,
            PWMRECT_E1,
            PWMRECT_E2,
            PWMRECT_E3,
            PWMRECT_E4,
            PWMRECT_I1,
            PWMRECT_I2,
            PWMRECT_I3,
            PWMRECT_I4,
            HOME_AI1,
            HOME_AI2,
            HOME_E2,
            HOME_E3,
            HOME_E4,
            HOME_I2,
            HOME_I3,
            HOME_I4,
            STATCOM_E1,
            STATCOM_E2,
            STATCOM_E3,
            STATCOM_E4,
            STATCOM_I1,
            STATCOM_I2,
            STATCOM_I3,
            STATCOM_I4,
            SVC_AI1,
            SVC_E3,
            SVC_E4,
            SVC_I3,
            SVC_I4,
            PMSM_AI1,
            PMSM_AI2,
            PMSM_AI3,
            PMSM_AI4,
            PMSM_E4,
            PMSM_I3,
            PMSM_I4,
            PMSM_SYNC,
            GENERATOR_E2,
            GENERATOR_E3,
            GENERATOR_E4,
            GENERATOR_I3,
            GENERATOR_I4,
            SYNC_E3,
            SYNC_E4,
            DFIG_AI1,
            DFIG_AI2,
            DFIG_AI3,
            DFIG_E4,
            DFIG_I3,
            DFIG_I4,
            DFIG_SYNC
        }

        /// <summary>
        /// An input number in acquisition order (E1, I1, E2, I2, ... then AI1-AI8 from 8) to the
        /// plain order (E1-E4 = 0-3, I1-I4 = 4-7, AI1-AI8 = 8-15), as the simulator maps them.
        /// </summary>
        public static int FromAcqToOrg(int input)
        {
            if (input < 8)
                return (input % 2 == 0) ? input / 2 : (input - 1) / 2 + 4;
            return input;
        }

        /// <summary>
        /// The reverse of FromAcqToOrg.
        /// </summary>
        public static int FromOrgToAcq(int input)
        {
            if (input < 4)
                return input * 2;
            if (input < 8)
                return (input - 4) * 2 + 1;
            return input;
        }

        #endregion

        #region Metering

        /// <summary>
        /// The normal windows hold exactly 2 or 8 periods of the network; the extended window
        /// lets the maths find the periods in the samples.
        /// </summary>
        public enum SamplingWindow
        {
            Normal2Cycles,
            Normal8Cycles,
            Extended
        }

        /// <summary>
        /// Phases a meter function works on; with Full its indexes are those of the full list.
        /// </summary>
        public enum NbPhaseEnum
        {
            Full
        }

        /// <summary>
        /// Kind of the functions of a meter (LVMeterEmsFunction.FunctionsType); nothing in the tree
        /// names a kind yet.
        /// </summary>
        public enum MeterType
        {
        }

        /// <summary>
        /// E or I measurement: rms, average, crest factor, one harmonic (MODE_AC_1 to MODE_AC_15
        /// must stay consecutive), the harmonic content and the distortion of the total or of the
        /// fundamental.
        /// </summary>
        public enum EIMode
        {
            AC,
            DC,
            CF,
            MODE_AC_1,
            MODE_AC_2,
            MODE_AC_3,
            MODE_AC_4,
            MODE_AC_5,
            MODE_AC_6,
            MODE_AC_7,
            MODE_AC_8,
            MODE_AC_9,
            MODE_AC_10,
            MODE_AC_11,
            MODE_AC_12,
            MODE_AC_13,
            MODE_AC_14,
            MODE_AC_15,
            MODE_AC_H,
            MODE_AC_THD,
            MODE_AC_THD1
        }

        /// <summary>
        /// Positive, negative or zero sequence.
        /// </summary>
        public enum PNZMode
        {
            P,
            N,
            Z
        }

        /// <summary>
        /// Active, reactive or apparent power.
        /// </summary>
        public enum PQSMode
        {
            P,
            Q,
            S
        }

        /// <summary>
        /// Mechanical power from the torque as measured (NC) or corrected for the friction (C).
        /// </summary>
        public enum PmMode
        {
            NC,
            C
        }

        /// <summary>
        /// Units of the mechanical quantities; the _PM_ variants give Pm in the other system's
        /// power unit.
        /// </summary>
        public enum UnitsEnum
        {
            SI,
            SI_PM_HP,
            IMPERIAL,
            IMPERIAL_PM_W
        }

        /// <summary>
        /// Series (ACCalculation) or parallel equivalent of an impedance.
        /// </summary>
        public enum RXZModel
        {
            ACCalculation,
            Parallel
        }

        public enum RXZMode
        {
            R,
            X,
            Z
        }

        /// <summary>
        /// True power factor, displacement factor or distortion factor.
        /// </summary>
        public enum PFMode
        {
            True,
            Disp,
            Dist
        }

        #endregion
    }
}
