/*
 * Checks how the localization layer rewrites control texts, and covers several form helpers: enum
 * combo boxes that share values, a code-filtered context menu, a numeric text box, cross-thread
 * setters, the about form and the language combo box. EchoResources answers every lookup with
 * key@culture, so each asserted text shows both the key a control asked for and the UI culture
 * active at that moment. TranslatedForm supplies it through ITranslatableContainer. Tests that
 * touch LVLanguage's static state remove their form's entry from LanguagePropertyProviderHashtable
 * and switch back to "en" in finally, so later tests start from the same state.
 */
using System;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Localization;
using RaltaLia.Windows.Forms;
using Xunit;

namespace RaltaLia.Tests.Forms
{
    /// <summary>Texts of the form's resources: the key and the language they are asked in.</summary>
    internal class EchoResources : ResourceManager
    {
        public override string GetString(string name)
        {
            // The resource set is ignored. The text is built from the key and the calling thread's
            // CurrentUICulture, so "KEY" asked under fr-FR yields "KEY@fr-FR".
            return name + "@" + Thread.CurrentThread.CurrentUICulture.Name;
        }
    }

    internal class TranslatedForm : Form, ITranslatableContainer
    {
        public ResourceManager GetRessMgr()
        {
            // Returns a new manager on each call. It keeps no state, so how often the form is
            // asked does not matter.
            return new EchoResources();
        }
    }

    /// <summary>
    /// Tests in the same xUnit collection never run in parallel with one another. This matters here
    /// because the language state and the static provider table are shared between tests.
    /// </summary>
    [Collection("Forms")]
    public class TranslationTests
    {
        [Fact]
        public void ControlsTakeTheirTextsInTheNewLanguage()
        {
            TranslatedForm form = new TranslatedForm();
            LVLanguagePropertyProvider provider = new LVLanguagePropertyProvider();
            LVLabel label = new LVLabel();
            LVButton button = new LVButton();
            LVCheckBox check = new LVCheckBox();
            LVRadioButton radio = new LVRadioButton();
            LVTextBox text = new LVTextBox();
            LVGroupBox group = new LVGroupBox();
            // Items are given as translatable content keyed ITEM, so after a language change the
            // combo's first item reads ITEM@ followed by the culture.
            LVComboBox combo = new LVComboBox(new[] { new LVTranslatableContent("ITEM") });
            combo.ActivateOnTranslate();
            LVListBox list = new LVListBox(new[] { new LVTranslatableContent("LINE") });
            list.ActivateOnTranslate();
            LVTranslatableContent row = new LVTranslatableContent("ROW");
            // The row's own content becomes the item text and its nested content the second
            // column. ListView holds that column as SubItems[1], because SubItems[0] is the item
            // itself.
            row.mLVTranslatableContent = new[] { new LVTranslatableContent("CELL") };
            LVListView view = new LVListView(new[] { new LVTranslatableContent("HEAD"), new LVTranslatableContent("HEAD2") }, new[] { row });
            LVStaticGrid grid = new LVStaticGrid();
            LVInfoStaticTable table = new LVInfoStaticTable();
            MenuItem menuItem = new MenuItem("File"), contextItem = new MenuItem("Copy");
            form.Menu = new LVMainMenu(new[] { menuItem });
            // The context menu is not among the form's controls and is linked only through
            // ParentForm. It is disposed separately in finally.
            LVContextMenu context = new LVContextMenu(new[] { contextItem }) { ParentForm = form };
            Control[] controls = { label, button, check, radio, text, group, combo, list, view, grid, table };
            form.Controls.AddRange(controls);
            foreach (Control c in controls)
                provider.SetTranslationID(c, "KEY");
            provider.SetTranslationID(menuItem, "MENU");
            provider.SetTranslationID(contextItem, "COPY");
            // The provider is registered under the form in the static table, which is where the
            // language change is expected to find it. Finally removes the entry so it cannot
            // outlive this test.
            LVLanguage.LanguagePropertyProviderHashtable[form] = provider;
            // Shown so the controls have handles when their texts change.
            form.Show();
            try
            {
                LVLanguage.SetLanguage("fr-FR");
                // The six simple controls show the translated key directly in Text. The info table
                // takes a key but is not checked.
                foreach (Control c in new Control[] { label, button, check, radio, text, group })
                    Assert.Equal("KEY@fr-FR", c.Text);
                Assert.Equal("ITEM@fr-FR", combo.Items[0].ToString());
                Assert.Equal("LINE@fr-FR", list.Items[0].ToString());
                Assert.Equal("ROW@fr-FR", view.Items[0].Text);
                Assert.Equal("CELL@fr-FR", view.Items[0].SubItems[1].Text);
                Assert.Equal("KEY@fr-FR", grid.CategoryText);
                Assert.Equal("MENU@fr-FR", menuItem.Text);
                Assert.Equal("COPY@fr-FR", contextItem.Text);
                // A second change must rewrite the texts again rather than keep the first
                // translation.
                LVLanguage.SetLanguage("de-DE");
                Assert.Equal("KEY@de-DE", label.Text);
                Assert.Equal("ITEM@de-DE", combo.Items[0].ToString());
            }
            finally
            {
                // Cleanup runs even after a failed assert. The table entry goes first, then the
                // menus and the form, and the language returns to "en" last.
                LVLanguage.LanguagePropertyProviderHashtable.Remove(form);
                context.Dispose();
                form.Dispose();
                LVLanguage.SetLanguage("en");
            }
        }

        [Fact]
        public void EnumComboBoxesExcludeWhatAnotherBoxPicked()
        {
            // Two boxes over DayOfWeek's seven values. With nothing picked yet, the second box
            // still lists all seven.
            LVEnumComboBoxes boxes = new LVEnumComboBoxes { ComboBoxNumber = 2, EnumType = typeof(DayOfWeek) };
            Form form = Ui.Show(boxes);
            LVEnumCBChangedEventArgs args = null;
            // Keeps the arguments of the latest change only.
            boxes.ComboBoxChanged += (s, e) => args = (LVEnumCBChangedEventArgs)e;
            Assert.Equal(7, boxes.GetComboBox(1).Items.Count);

            // Index 1 in the full list is Monday, since DayOfWeek runs from Sunday.
            boxes.GetComboBox(0).SelectedIndex = 1;
            Assert.Equal(DayOfWeek.Monday, boxes.GetSelectedObject(0));
            Assert.Equal(6, boxes.GetComboBox(1).Items.Count);
            // -1 marks that the first box had no selection before. The new index is 1, and the
            // event came from box 0.
            Assert.Equal(new[] { -1, 1, 0 }, new[] { args.OldSelectedItemIndex, args.SelectedItemIndex, args.ComboBoxIndex });
            // Picking another day gives Monday back to the other box.
            boxes.GetComboBox(0).SelectedIndex = 2;
            Assert.Equal(6, boxes.GetComboBox(1).Items.Count);
            Assert.Contains("Monday", Array.ConvertAll(ToArray(boxes.GetComboBox(1).Items), o => o.ToString()));
            Assert.DoesNotContain("Tuesday", Array.ConvertAll(ToArray(boxes.GetComboBox(1).Items), o => o.ToString()));
            // A pick in the second box keeps the first box's value, and each value is offered in one box only.
            boxes.GetComboBox(1).SelectedIndex = 0;
            Assert.Equal(DayOfWeek.Tuesday, boxes.GetSelectedObject(0));
            Assert.Equal(DayOfWeek.Sunday, boxes.GetSelectedObject(1));
            // Each box lists every day except the one picked in the other box: the first lacks
            // Sunday and the second lacks Tuesday.
            Assert.Equal("Friday Monday Saturday Thursday Tuesday Wednesday", Sorted(boxes.GetComboBox(0).Items));
            Assert.Equal("Friday Monday Saturday Sunday Thursday Wednesday", Sorted(boxes.GetComboBox(1).Items));
            form.Dispose();
        }

        private static string Sorted(ComboBox.ObjectCollection items)
        {
            // Sorting by ordinal order makes the joined text independent of item order and of the
            // machine's culture.
            string[] names = Array.ConvertAll(ToArray(items), o => o.ToString());
            Array.Sort(names, StringComparer.Ordinal);
            return string.Join(" ", names);
        }

        private static object[] ToArray(ComboBox.ObjectCollection items)
        {
            // ObjectCollection is non-generic, so its items are copied into a plain object array
            // that Array.ConvertAll can take.
            object[] a = new object[items.Count];
            items.CopyTo(a, 0);
            return a;
        }

        [Fact]
        public void DrawingContextMenuShowsAllowedItemsAndRelaysTheirIds()
        {
            MenuItem edit = new MenuItem("Edit"), delete = new MenuItem("Delete");
            LVDrawingContextMenu menu = new LVDrawingContextMenu();
            menu.MenuItems.AddRange(new[] { edit, delete });
            menu.CodeProvider = new LVCodePropertyProvider();
            menu.IdProvider = new LVIdPropertyProvider();
            // Codes lists the known codes, and each item below is given one of them.
            menu.Codes = new[] { "none", "user", "admin" };
            menu.CodeProvider.SetCode(edit, "user");
            menu.CodeProvider.SetCode(delete, "admin");
            menu.IdProvider.SetId(edit, "edit");
            menu.IdProvider.SetId(delete, "delete");

            // With the code user, only the item coded user is visible.
            menu.SetCode("user");
            Assert.True(edit.Visible);
            Assert.False(delete.Visible);
            // A comma-separated list shows the items of each listed code.
            menu.SetCode("user, admin");
            Assert.True(delete.Visible);

            string id = null;
            menu.ItemClick += (s, e) => id = ((LVModuleMenuEventArgs)e).Id;
            menu.EnableItemEvents();
            // PerformClick raises the item's Click, which the menu is expected to relay as
            // ItemClick with the Id set through IdProvider.
            delete.PerformClick();
            Assert.Equal("delete", id);
        }

        [Fact]
        public void NumericTextBoxKeepsDigitsOfItsBase()
        {
            LVNumericTextBox box = new LVNumericTextBox { AllowFloat = true };
            Form form = Ui.Show(box);
            // The separator is read from the current culture, so the input and the expected text
            // match on any machine.
            string separator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // The letter and the trailing minus are removed while the digits and the separator
            // stay, giving twelve and a half.
            box.Text = "1x2" + separator + "5-";
            Assert.Equal("12" + separator + "5", box.Text);
            Assert.Equal(12.5f, box.NumericValue);
            KeyPressEventArgs press = new KeyPressEventArgs('a');
            // KeyDown is sent before KeyPress, the order the window system uses. Handled set to
            // true means the box refused 'a' in base 10.
            Ui.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.A));
            Ui.Raise(box, "OnKeyPress", press);
            Assert.True(press.Handled);
            // A minus sign alone, as when a negative number is being typed, reads as zero.
            box.AllowNegative = true;
            box.Text = "-";
            Assert.Equal(0f, box.NumericValue);

            box.BaseMode = 16;
            // In base 16, letters a to f count as digits. "1fz" drops the z and reads hex 1F,
            // which is 31.
            box.Text = "1fz";
            Assert.Equal(31, box.NumericValue);
            press = new KeyPressEventArgs('a');
            Ui.Raise(box, "OnKeyDown", new KeyEventArgs(Keys.A));
            Ui.Raise(box, "OnKeyPress", press);
            // Now 'a' is a hex digit, so the key press is let through.
            Assert.False(press.Handled);
            form.Dispose();
        }

        [Fact]
        public void ThreadSafeHelpersSetPropertiesFromAnotherThread()
        {
            Label label = new Label();
            Form form = Ui.Show(label);
            // The setters are called from a thread that does not own the label's handle.
            Thread worker = new Thread(() =>
            {
                LVThreadSafe.SetText(label, "measured");
                LVThreadSafe.SetBackColor(label, System.Drawing.Color.Red);
                LVThreadSafe.SetProperty(label, "Width", 77);
            });
            worker.Start();
            // The UI thread keeps pumping messages instead of joining the worker, so work passed
            // back to the label's thread can run. The loop stops once text and width have both
            // arrived, or after ten seconds.
            DateTime end = DateTime.Now.AddSeconds(10);
            while ((label.Text != "measured" || label.Width != 77) && DateTime.Now < end)
                Application.DoEvents();
            Assert.Equal("measured", label.Text);
            Assert.Equal(System.Drawing.Color.Red, label.BackColor);
            Assert.Equal(77, label.Width);
            form.Dispose();
        }

        [Fact]
        public void AboutFormShowsNameVersionAndCopyright()
        {
            // Set before Show; the asserts read the label texts built from them.
            LVAboutForm about = new LVAboutForm { SoftName = "Lab", Version = "2.1", Year = "2010", VisitOurWebsiteLabel = "Our site" };
            try
            {
                about.Show();
                Assert.Equal("Lab", about.NameLabel.Text);
                Assert.Equal("Version 2.1", about.VersionLabel.Text);
                Assert.Equal("Copyright © 2010", about.CopyrightLabel.Text);
                // Find with false searches only the form's direct children.
                Assert.Contains(about.Controls.Find("mLink", false), c => c.Text == "Our site");
                LVLanguage.SetLanguage("fr-FR");
                // After switching to fr-FR, the OK button still reads OK.
                Assert.Contains(about.Controls.Find("mOkButton", false), c => c.Text == "OK");
                // Closing only hides it, so it can be shown again.
                about.Close();
                Assert.False(about.IsDisposed || about.Visible);
            }
            finally
            {
                // Removes any table entry for the about form; Hashtable.Remove does nothing when
                // the key is absent.
                LVLanguage.LanguagePropertyProviderHashtable.Remove(about);
                about.Dispose();
                LVLanguage.SetLanguage("en");
            }
        }

        [Fact]
        public void LanguageComboBoxListsTheCulturesBesideTheProgram()
        {
            // A folder with a random name under the temp directory, holding one subfolder per
            // language.
            string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            Directory.CreateDirectory(Path.Combine(dir, "fr"));
            Directory.CreateDirectory(Path.Combine(dir, "es"));
            LVLanguageComboBox languages = new LVLanguageComboBox();
            Form form = Ui.Show(languages);
            try
            {
                // Two language folders give two items. Asking for fr-FR selects the neutral
                // culture fr found on disk.
                languages.GenerateLanguage(dir, "fr-FR");
                Assert.Equal(2, languages.Items.Count);
                Assert.Equal("fr", languages.SelectedCulture.Name);

                // Regional cultures found in their language's folder, shown with the given texts.
                languages.GenerateLanguageFromList(dir, "es-MX", new[] { new CultureInfo("fr-CA"), new CultureInfo("es-MX"), new CultureInfo("de-DE") },
                                                   new[] { "Français", "Español", "Deutsch" });
                // de-DE is left out because there is no de folder, leaving two items.
                Assert.Equal(2, languages.Items.Count);
                Assert.Equal("Español", languages.Text);
                Assert.Equal("es-MX", languages.SelectedCulture.Name);
                // Selecting fr-CA shows the text given for it.
                languages.SetLanguage("fr-CA");
                Assert.Equal("Français", languages.Text);
            }
            finally
            {
                form.Dispose();
                // Deletes the folder and both subfolders after the form is gone.
                Directory.Delete(dir, true);
            }
        }
    }
}
