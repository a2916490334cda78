/*
 * Contract that checks an object against a setting modifier and returns the resulting value.
 */
using RaltaLia.Settings;

namespace RaltaLia.Settings
{
    interface IValidator
    {
        object Validate(object obj, SettingModifier modifier);
    }
}
