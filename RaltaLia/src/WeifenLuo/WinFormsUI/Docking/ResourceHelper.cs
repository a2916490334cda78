/*
 * Looks up strings through a single ResourceManager that is created on first use for the docking
 * Strings resources in this assembly.
 */
using System.Resources;
using System.Reflection;

namespace WeifenLuo.WinFormsUI.Docking
{
    internal static class ResourceHelper
    {
        public static string GetString(string name)
        {
            // ResourceManager.GetString returns null for an unknown name; the description
            // attribute turns that null into an empty string.
            return ResourceManager.GetString(name);
        }

        private static ResourceManager ResourceManager
        {
            get
            {
                if (_resourceManager == null)
                    _resourceManager = new ResourceManager("WeifenLuo.WinFormsUI.Docking.Strings", typeof(ResourceHelper).Assembly);
                return _resourceManager;
            }
        }
        private static ResourceManager _resourceManager;
    }
}
