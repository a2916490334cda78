namespace RaltaLia.Settings.Resources.Translation
{
    /// <summary>
    /// Texts of the settings framework in the current UI language: the captions of the
    /// collection editor. The enum names (Yes/No, On/Off...) are read by key through their
    /// Translation attributes.
    /// </summary>
    internal class Strings
    {
        private static System.Resources.ResourceManager resourceMan;

        internal static System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new System.Resources.ResourceManager("RaltaLia.Settings.Resources.Translation.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }

        internal static string CollecitonEditorAddButton
        {
            get { return ResourceManager.GetString("CollecitonEditorAddButton"); }
        }

        internal static string CollecitonEditorRemoveButton
        {
            get { return ResourceManager.GetString("CollecitonEditorRemoveButton"); }
        }

        internal static string CollecitonEditorOkButton
        {
            get { return ResourceManager.GetString("CollecitonEditorOkButton"); }
        }

        internal static string CollecitonEditorCancelButton
        {
            get { return ResourceManager.GetString("CollecitonEditorCancelButton"); }
        }

        internal static string CollecitonEditorTitle
        {
            get { return ResourceManager.GetString("CollecitonEditorTitle"); }
        }

        internal static string CollecitonEditorMembersLabel
        {
            get { return ResourceManager.GetString("CollecitonEditorMembersLabel"); }
        }
    }
}
