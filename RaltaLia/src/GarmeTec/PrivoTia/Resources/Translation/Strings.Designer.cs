namespace RaltaLia.GarmeTec.PrivoTia.Resources.Translation
{
    /// <summary>
    /// The texts of Strings.resx that the code reads by name; the enum labels are read through
    /// their Translation attributes.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class Strings
    {
        private static System.Resources.ResourceManager resourceMan;

        internal Strings()
        {
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string ModuleName8960
        {
            get { return ResourceManager.GetString("ModuleName8960"); }
        }

        internal static string ModuleShortName8960
        {
            get { return ResourceManager.GetString("ModuleShortName8960"); }
        }
    }
}
