/*
 * Delegate types for setting events, validation and stepping; the last two have the same
 * signatures as IValidator.Validate and IStepConverter.Step.
 */
using RaltaLia.Settings;
namespace RaltaLia.Settings
{
    internal delegate void SettingsHandler(object obj, SettingEventArgs args);
    internal delegate object ValidateOperation(object obj, SettingModifier modifier);
    internal delegate object StepOperation(object val, object step, int nbSteps);
}
