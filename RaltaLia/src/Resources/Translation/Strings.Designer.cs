namespace RaltaLia.Resources.Translation
{
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class Strings
    {
        private static System.Resources.ResourceManager resourceMan;
        private static System.Globalization.CultureInfo resourceCulture;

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
                    resourceMan = new System.Resources.ResourceManager("RaltaLia.Resources.Translation.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static System.Globalization.CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string LKEY_1
        {
            get { return ResourceManager.GetString("LKEY_1", resourceCulture); }
        }

        internal static string LKEY_10
        {
            get { return ResourceManager.GetString("LKEY_10", resourceCulture); }
        }

        internal static string LKEY_11
        {
            get { return ResourceManager.GetString("LKEY_11", resourceCulture); }
        }

        internal static string LKEY_12
        {
            get { return ResourceManager.GetString("LKEY_12", resourceCulture); }
        }

        internal static string LKEY_13
        {
            get { return ResourceManager.GetString("LKEY_13", resourceCulture); }
        }

        internal static string LKEY_16
        {
            get { return ResourceManager.GetString("LKEY_16", resourceCulture); }
        }

        internal static string LKEY_17
        {
            get { return ResourceManager.GetString("LKEY_17", resourceCulture); }
        }

        internal static string LKEY_18
        {
            get { return ResourceManager.GetString("LKEY_18", resourceCulture); }
        }

        internal static string LKEY_19
        {
            get { return ResourceManager.GetString("LKEY_19", resourceCulture); }
        }

        internal static string LKEY_2
        {
            get { return ResourceManager.GetString("LKEY_2", resourceCulture); }
        }

        internal static string LKEY_20
        {
            get { return ResourceManager.GetString("LKEY_20", resourceCulture); }
        }

        internal static string LKEY_21
        {
            get { return ResourceManager.GetString("LKEY_21", resourceCulture); }
        }

        internal static string LKEY_22
        {
            get { return ResourceManager.GetString("LKEY_22", resourceCulture); }
        }

        internal static string LKEY_23
        {
            get { return ResourceManager.GetString("LKEY_23", resourceCulture); }
        }

        internal static string LKEY_24
        {
            get { return ResourceManager.GetString("LKEY_24", resourceCulture); }
        }

        internal static string LKEY_25
        {
            get { return ResourceManager.GetString("LKEY_25", resourceCulture); }
        }

        internal static string LKEY_26
        {
            get { return ResourceManager.GetString("LKEY_26", resourceCulture); }
        }

        internal static string LKEY_27
        {
            get { return ResourceManager.GetString("LKEY_27", resourceCulture); }
        }

        internal static string LKEY_28
        {
            get { return ResourceManager.GetString("LKEY_28", resourceCulture); }
        }

        internal static string LKEY_29
        {
            get { return ResourceManager.GetString("LKEY_29", resourceCulture); }
        }

        internal static string LKEY_30
        {
            get { return ResourceManager.GetString("LKEY_30", resourceCulture); }
        }

        internal static string LKEY_31
        {
            get { return ResourceManager.GetString("LKEY_31", resourceCulture); }
        }

        internal static string LKEY_4
        {
            get { return ResourceManager.GetString("LKEY_4", resourceCulture); }
        }

        internal static string LKEY_5
        {
            get { return ResourceManager.GetString("LKEY_5", resourceCulture); }
        }

        internal static string LKEY_6
        {
            get { return ResourceManager.GetString("LKEY_6", resourceCulture); }
        }

        internal static string LKEY_7
        {
            get { return ResourceManager.GetString("LKEY_7", resourceCulture); }
        }

        internal static string LKEY_8
        {
            get { return ResourceManager.GetString("LKEY_8", resourceCulture); }
        }

        internal static string LKEY_9
        {
            get { return ResourceManager.GetString("LKEY_9", resourceCulture); }
        }
    }
}
