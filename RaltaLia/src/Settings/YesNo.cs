/*
 * Two-valued enums whose members each carry a Translation attribute naming a shared string
 * resource and a key, so each value can be shown as translated text.
 */
namespace RaltaLia.Settings
{
    /// <summary>
    /// No takes the implicit value 0 and Yes takes 1.
    /// </summary>
    enum YesNo
    {
        [Translation("RaltaLia.Settings.Resources.Translation.Strings", "No")]
        No,
        [Translation("RaltaLia.Settings.Resources.Translation.Strings", "Yes")]
        Yes,
    }

    /// <summary>
    /// Off is 0 and On is 1, by declared order.
    /// </summary>
    enum OnOff
    {
        [Translation("RaltaLia.Settings.Resources.Translation.Strings", "Off")]
        Off,
        [Translation("RaltaLia.Settings.Resources.Translation.Strings", "On")]
        On,
    }

    /// <summary>
    /// Closed is 0 and Opened is 1.
    /// </summary>
    enum OpenedClosed
    {
        [Translation("RaltaLia.Settings.Resources.Translation.Strings", "Closed")]
        Closed,
        [Translation("RaltaLia.Settings.Resources.Translation.Strings", "Opened")]
        Opened,
    }

    /// <summary>
    /// Stopped is 0 and Started is 1.
    /// </summary>
    enum StartStopStatus
    {
        [Translation("RaltaLia.Settings.Resources.Translation.Strings", "Stopped")]
        Stopped,
        [Translation("RaltaLia.Settings.Resources.Translation.Strings", "Started")]
        Started,
    }
}
