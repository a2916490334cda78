/*
 * Customizes the standard collection editor dialog. When the dialog is built, it sets the title
 * and walks every control recursively, replacing button and label texts with translated strings
 * and hiding the cancel button and the properties label. New items created in the dialog are
 * translated and asked to refresh before they are returned.
 */
using System;
using System.ComponentModel.Design;
using System.Windows.Forms;
using RaltaLia.Settings.Resources.Translation;
using System.Resources;

namespace RaltaLia.Settings
{
    internal class SettingCollectionEditor : CollectionEditor
    {
        private CollectionForm cform;
        public SettingCollectionEditor(Type type)
          : base(type)
        {

        }

        #region Customization
        protected override CollectionForm CreateCollectionForm()
        {
            cform = base.CreateCollectionForm();
            // FormText and ListLabelText are read only while the form is being built, so changing
            // them affects only forms created afterwards.
            cform.Text = formText;
            for (int i = 0; i < cform.Controls.Count; i++)
            {
                TranslateControls(cform.Controls[i]);
            }
            return cform;
        }
        protected override object CreateInstance(Type itemType)
        {
            object o = base.CreateInstance(itemType);
            // Only ISetting items are translated and refreshed; other types are returned as
            // created.
            if (typeof(ISetting).IsAssignableFrom(o.GetType()))
            {
                ((ISetting)o).Translate();
                ((ISetting)o).SendRefreshNotification();
            }
            return o;
        }

        /// <summary>
        /// Controls are matched by Name; controls with other names keep their text, and every
        /// control's children are visited.
        /// </summary>
        private void TranslateControls(Control c)
        {
            string s = c.Name;
            switch (s)
            {
                case "addButton":
                    c.Text = Strings.CollecitonEditorAddButton;
                    break;
                case "removeButton":
                    c.Text = Strings.CollecitonEditorRemoveButton;
                    break;
                case "okButton":
                    c.Text = Strings.CollecitonEditorOkButton;
                    break;
                case "cancelButton":
                    c.Text = Strings.CollecitonEditorCancelButton;
                    c.Visible = false;
                    break;
                case "membersLabel":
                    c.Text = listLabelText;
                    break;
                case "propertiesLabel":
                    c.Visible = false;
                    break;
                default:
                    break;
            }
            for (int i = 0; i < c.Controls.Count; i++)
            {
                TranslateControls(c.Controls[i]);
            }
        }

        /// <summary>
        /// Both texts start from the translation resources when the editor is constructed.
        /// </summary>
        private string formText = Strings.CollecitonEditorTitle;
        public string FormText
        {
            get { return formText; }
            set { formText = value; }
        }

        private string listLabelText = Strings.CollecitonEditorMembersLabel;
        public string ListLabelText
        {
            get { return listLabelText; }
            set { listLabelText = value; }
        }
        #endregion
    }
}
