/*
 * A form base class that blocks its opcValid flag for three seconds after each DelayOpcValidation
 * call. That call clears the flag and restarts a timer. The timer's Elapsed handler then stops the
 * timer and sets the flag again. Both steps lock the same object because Elapsed runs on a
 * thread-pool thread.
 */
namespace RaltaLia.GarmeTec.PrivoTia
{
    using Instruments;
    using System.Timers;



    class OpcInstrumentModuleForm : InstrumentModuleForm
    {
        protected bool opcValid = true;
        System.Timers.Timer validationTimer;
        readonly object validationLock = new object();

        public OpcInstrumentModuleForm()
            : base()
        {
            validationTimer = new System.Timers.Timer();
            // The interval is in milliseconds, so 3000 gives a three-second window.
            validationTimer.Interval = 3000;
            validationTimer.Elapsed += OnValidationTimerTick;
        }

        public virtual void UpdateFromOpc(IDataInstrument data)
        {

        }

        public bool OpcValid
        {
            set { opcValid = value; }
        }

        public void DelayOpcValidation()
        {
            lock (validationLock)
            {
                opcValid = false;
                validationTimer.Stop();
                // Stopping before starting restarts the full countdown, so repeated calls keep
                // extending the window.
                validationTimer.Start();
            }
        }

        void OnValidationTimerTick(object sender, ElapsedEventArgs e)
        {
            lock (validationLock)
            {
                // Stopping here makes the timer fire only once per delay, even though it would
                // otherwise repeat.
                validationTimer.Stop();
                opcValid = true;
            }
        }
    }
}
