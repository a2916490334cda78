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
        /// The hardware modules of the lab.
        /// </summary>
        public enum Module
        {
            Module9063,
            Module8960,
            Module8540
        }

        /// <summary>
        /// Mains network, named by its voltage and frequency.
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
