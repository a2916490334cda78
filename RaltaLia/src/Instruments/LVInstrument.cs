/*
 * Abstract base for instrument applications built on LVApp: it keeps an acquisition factory
 * object, exposes it read-only through AcqFactory, and runs the inherited main form's message
 * loop. Every constructor ends in the three-argument one, which hands the form and settings to
 * LVApp and then stores the factory, before the calling constructor's own body runs.
 */
using System;
using System.Windows.Forms;

namespace RaltaLia.Instruments
{
    abstract class LVInstrument : LVApp
    {
        [System.Runtime.InteropServices.ComVisible(true)]
        public enum InstrumentPort : int
        {
            LVRtsData = 9000,
            LVDataMonitor = 9005,
            LVRadarDisplayAnalogique = 9010,
            LVRadarDisplayDigital = 9015,
            LVTrendRecorder = 9020,
            LVHvacData = 9025,
            LVDamAntData = 9030,
            LVOScopeData = 9035,
            LVDctsData = 9100,
            LVTrmsData = 9105,
            LVSpectrumData = 9110,
            LVScopeData = 9115,
            LVLogicAnalyserData = 9120,
            LVPowerMeterData = 9125,
            LVAmmeterData = 9130,
            LVVoltMeterData = 9135,
            LVSWRMeterData = 9140,
            LVDamMWData = 9145,
            LVDataTableData = 9150,
            LVSmithChartData = 9155,
            LVGraphData = 9160,
            GarmeTecData = 9165,
            LVPhasorData = 9170,
            LVMeteringData = 9175,
            LVSatelliteData = 9180,
            LVChopperCTRLData = 9185,
            LV8960CtrlData = 9190,
            LVHarmonicData = 9195,
            LVThyristorCtrlData = 9200,
            LVAnalogOutputData = 9205,
            LVSeriesCompensationData = 9210,
            LVPwmRectifierData = 9215,
            LVHvdcData = 9220,
            LVHomeEnergyData = 9225,
            LVStatComData = 9230,
            LVPmsmData = 9235,
            LVGeneratorCtrlData = 9240,
            LVSvcData = 9245,
            LVSynchroscopeData = 9250,
            LVDfigData = 9255,
            LV8540CtrlData = 9260,
            LVDigitalOutputData = 9265,
            LVScopeRtsData = 9270,
            LVScopeMWData = 9275
        }

        protected object mAcqFactory;

        #region Constructors

        /// <summary>
        /// The chained constructor runs first, so the base gets a null form and null settings. The
        /// handle string is then parsed as an Int32: "1234" gives handle 1234, a null string gives
        /// zero through Convert, and text that is not a valid Int32 throws and falls back to
        /// IntPtr.Zero.
        /// </summary>
        public LVInstrument(object acqFactory, string ahMainWnd)
            : this(acqFactory, null, null)
        {
            try
            {
                mhMainWnd = new System.IntPtr(System.Convert.ToInt32(ahMainWnd));
            }
            catch
            {
                mhMainWnd = System.IntPtr.Zero;
            }
        }

        #endregion

        #region Properties

        [System.Runtime.InteropServices.ComVisible(true)]
        public object AcqFactory
        {
            get { return mAcqFactory; }
        }

        #endregion

        #region Constructors

        protected LVInstrument(object acqFactory)
            : this(acqFactory, null, null)
        {
        }

        protected LVInstrument(object acqFactory, Form mainForm)
            : this(acqFactory, mainForm, null)
        {
        }

        protected LVInstrument(object acqFactory, Form mainForm, LVCommonSettings settings)
            : base(mainForm, settings)
        {
            mAcqFactory = acqFactory;
        }

        #endregion

        #region Overridable methods

        /// <summary>
        /// Application.Run blocks until mMainForm closes, and only then is the AppDomain passed in
        /// args unloaded. If args is not an AppDomain, the cast throws before the loop starts. The
        /// collection followed by WaitForPendingFinalizers makes the finalizers queued by that
        /// collection finish before Run returns.
        /// </summary>
        [STAThread]
        protected void Run(object args)
        {
            AppDomain ad = (AppDomain)args;
            Application.Run(mMainForm);

            AppDomain.Unload(ad);
            System.GC.Collect();
            System.GC.WaitForPendingFinalizers();
        }

        #endregion
    }
}
