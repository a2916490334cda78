/*
 * Lists the acquisition data kinds as int codes, each member marked ComVisible. Every value is
 * written out, so the numbers stay the same if members are reordered or new ones are inserted, and
 * gaps in the sequence are codes with no name. Casting an int to this enum does not check
 * membership, so (LVAcqDataType)10 gives an unnamed value, not Unknown.
 */
using System.Runtime.InteropServices;

namespace RaltaLia.Acq
{
    internal enum LVAcqDataType : int
    {
        /// <summary>
        /// This is the only negative member, kept apart from the non-negative codes. Note that
        /// default(LVAcqDataType) and an uninitialised field are 0, which is Info, not Unknown.
        /// </summary>
        [ComVisible(true)]
        Unknown = -1,
        [ComVisible(true)]
        Info = 0,
        [ComVisible(true)]
        Ppi = 1,
        [ComVisible(true)]
        Mtd = 2,
        [ComVisible(true)]
        FftClutterMap = 3,
        [ComVisible(true)]
        AlarmCounter = 4,
        [ComVisible(true)]
        Surveillance = 5,
        [ComVisible(true)]
        Azimuth = 6,
        [ComVisible(true)]
        TrackerInfo = 7,
        [ComVisible(true)]
        OScope = 8,
        [ComVisible(true)]
        DctsTrms = 9,
        /// <summary>
        /// The numbering skips 10 through 12 here, so codes 10, 11 and 12 have no name.
        /// </summary>
        [ComVisible(true)]
        RcsIsar = 13,
        [ComVisible(true)]
        Sar = 14,
        /// <summary>
        /// From here the codes are spaced wider, mostly in steps of 10 or 20. A new member can take
        /// an unused code in a gap without moving any existing one.
        /// </summary>
        [ComVisible(true)]
        Scope = 20,
        [ComVisible(true)]
        RmsValue = 40,
        [ComVisible(true)]
        PulseCount = 60,
        [ComVisible(true)]
        DataMonitor = 80,
        [ComVisible(true)]
        Refrigeration = 100,
        [ComVisible(true)]
        Antenne = 120,
        [ComVisible(true)]
        DctsGenerator = 130,
        [ComVisible(true)]
        DctsScope = 140,
        [ComVisible(true)]
        DctsSpectrum = 160,
        [ComVisible(true)]
        DctsLogicAnalyser = 180,
        [ComVisible(true)]
        DctsTxConstellation = 190,
        [ComVisible(true)]
        DctsRxConstellation = 200,
        [ComVisible(true)]
        DctsAdsl = 210,
        [ComVisible(true)]
        DctsPcm = 220,
        [ComVisible(true)]
        DctsDpcm = 230,
        [ComVisible(true)]
        PowerMeter = 240,
        [ComVisible(true)]
        SWRMeter = 250,
        [ComVisible(true)]
        Ammeter = 260,
        [ComVisible(true)]
        Voltmeter = 270,
        [ComVisible(true)]
        AmVoltmeter = 280,
        [ComVisible(true)]
        MWScope = 290,
        [ComVisible(true)]
        DAMMW = 300,
        [ComVisible(true)]
        EmsScope = 310,
        [ComVisible(true)]
        EmsMetering = 320,
        [ComVisible(true)]
        EmsPhasor = 350,
        [ComVisible(true)]
        Ems8960 = 360,
        [ComVisible(true)]
        EmsHarmonic = 370,
        [ComVisible(true)]
        EmsChopper = 380,
        [ComVisible(true)]
        EmsThyristor = 390,
        [ComVisible(true)]
        EmsAnalogOutput = 395,
        [ComVisible(true)]
        EmsSeriesCompensation = 400,
        [ComVisible(true)]
        EmsPwmRectifier = 405,
        [ComVisible(true)]
        ViOscilloscope = 410,
        [ComVisible(true)]
        ViSpectrumAnalyzer = 415,
        [ComVisible(true)]
        ViMultimeter = 420,
        [ComVisible(true)]
        SatOscilloscpe = 425,
        [ComVisible(true)]
        SatSpectrumAnalyzer = 430,
        [ComVisible(true)]
        SatPowerMeter = 435,
        [ComVisible(true)]
        Testing = 440,
        [ComVisible(true)]
        TestingLong = 445,
        [ComVisible(true)]
        TestingLong2 = 450,
        [ComVisible(true)]
        EmsHvdc = 455,
        [ComVisible(true)]
        EmsHomeEnergy = 460,
        [ComVisible(true)]
        EmsStatCom = 465,
        [ComVisible(true)]
        EmsPmsm = 470,
        /// <summary>
        /// From 471 to 477 the codes are consecutive, so this block has no free code between its
        /// members, and the next unused value above it is 478.
        /// </summary>
        [ComVisible(true)]
        EmsGeneratorCtrl = 471,
        [ComVisible(true)]
        EmsSvc = 472,
        [ComVisible(true)]
        EmsSynchroscope = 473,
        [ComVisible(true)]
        EmsDfig = 474,
        [ComVisible(true)]
        Ems8540 = 475,
        [ComVisible(true)]
        EmsVelo = 476,
        [ComVisible(true)]
        EmsDigitalOutput = 477
    }
}
