/*
 * Contract for stepping a setting value, either directly or from mouse-wheel input.
 */
namespace RaltaLia.Settings
{
    interface IStepConverter
    {
        void MouseWheel(int delta, int x, int y, bool ctrl, SettingModifier modifier);
        object Step(object val, object step, int nbSteps);
    }
}
