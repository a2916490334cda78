/*
 * Defines the choice lists for an analog output as enums. Each member carries a Translation
 * attribute naming one resource set and a key, so a display label can be looked up per member. The
 * enums hold no logic. Their members take implicit values counting up from 0 in the order written.
 */
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.PrivoTia
{
    internal class LVEmsAnalogOutput
    {
        /// <summary>
        /// The values run from 0 for Voltage up to 7 for WindSpeed. If members are reordered, the
        /// numbers that code may already store for them change.
        /// </summary>
        public enum CommandName
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameVoltage")]
            Voltage,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameCurrent")]
            Current,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameSpeed")]
            Speed,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameTorque")]
            Torque,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameFrequency")]
            Frequency,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameRatio")]
            Ratio,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameAngle")]
            Angle,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameWindSpeed")]
            WindSpeed,
        }

        /// <summary>
        /// Has the same members in the same order as CommandName, so each pair shares a numeric
        /// value, for example Torque is 3 in both. Only Torque and WindSpeed point to other
        /// translation keys, AOCmdNameTorqueImp and AOCmdNameWindSpeedImp, so just those two labels
        /// can differ between the enums.
        /// </summary>
        public enum CommandNameImp
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameVoltage")]
            Voltage,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameCurrent")]
            Current,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameSpeed")]
            Speed,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameTorqueImp")]
            Torque,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameFrequency")]
            Frequency,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameRatio")]
            Ratio,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameAngle")]
            Angle,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOCmdNameWindSpeedImp")]
            WindSpeed,
        }

        /// <summary>
        /// CommandButton is 0 and FunctionGenerator is 1.
        /// </summary>
        public enum FunctionType
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeAOCommandButton")]
            CommandButton,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeAOFunctionGenerator")]
            FunctionGenerator
        }

        /// <summary>
        /// Four shapes with values 0 to 3, from Sine to SawTooth.
        /// </summary>
        public enum Waveform
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "WaveformSine")]
            Sine,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "WaveformSquare")]
            Square,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "WaveformTriangle")]
            Triangle,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "WaveformSawTooth")]
            SawTooth,
        }

        /// <summary>
        /// Knob is 0 and Slider is 1, and each takes its label from its own key.
        /// </summary>
        public enum ButtonType
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOKnob")]
            Knob,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "AOSlider")]
            Slider
        }
    }
}
