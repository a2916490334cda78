/*
 * Lists the PWM rectifier function types and its default tuning values as constants. The two
 * function types are numbered 23 and 24, so they fall in the gap left between 12 and 26 by
 * LVEmsChopper.FunctionType. The metering enum gives eight inputs fixed indexes from 0 to 7.
 */
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.PrivoTia
{
    internal class LVEmsPwmRectifier
    {
        #region Constants

        /// <summary>
        /// Both values are set explicitly, so the enum has no zero member, and a
        /// default(FunctionType) reads as 0, which is neither listed value.
        /// </summary>
        public enum FunctionType
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeThreePhasePWMRectifier")]
            ThreePhasePWMRectifier = 23,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypePWMWithBuckBoost")]
            PWMWithBuckBoost = 24,
        }

        /// <summary>
        /// The active and reactive pairs share the same defaults, 0.3 and 4.0.
        /// </summary>
        public const float DEFAULT_KP_ACTIVE = 0.3f;
        public const float DEFAULT_KI_ACTIVE = 4.0f;

        public const float DEFAULT_KP_REACTIVE = 0.3f;
        public const float DEFAULT_KI_REACTIVE = 4.0f;

        public const float DEFAULT_DC_BUS_VOLTAGE = 200f;
        public const float DEFAULT_KP_CONTROLLER = 3f;
        public const float DEFAULT_KI_CONTROLLER = 4f;
        public const float DEFAULT_DUTY_CYCLE = 25f;

        // Data in [pwmRectifierData] for the PwmRectifier control.
        public const int NB_PWM_RECTIFIER_DATA = 4;

        public const int NB_PWM_RECTIFIER_DATA_BYTES = 13;

        #endregion Constants

        /// <summary>
        /// Metering inputs of the PWM rectifier: indexes of the enabled metering inputs, in
        /// acquisition order (LVEmsGlobal.VirtualInputEnum).
        /// </summary>
        public enum PwmRectifierMeteringVirtualOuputEnum { E1 = 0, I1 = 1, E2 = 2, I2 = 3, E3 = 4, I3 = 5, E4 = 6, I4 = 7 }
    }
}
