/*
 * Shows dialogs and settings panels from the GUI components, fills their controls, clicks their
 * buttons and checks results, raised events and layout. GridPanel subclasses LVSettingsPanel to
 * expose its protected property grid, fill it with one GridSettings section and send wheel events.
 * ProbeBar lets a test add probe categories of a chosen width to LVProbeToolBar and lay the bar
 * out again. CloseMessageBoxes runs a WinForms timer on the UI thread. A modal message box still
 * processes that thread's timer messages, so each box is closed as it opens and its caption is
 * recorded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using RaltaLia.Localization;
using RaltaLia.Tests.Core;
using RaltaLia.Util;
using RaltaLia.Windows.Forms;
using RaltaLia.Windows.GuiComponents;
using Xunit;

namespace RaltaLia.Tests.Gui
{
    internal class GridPanel : LVSettingsPanel
    {
        /// <summary>
        /// The setting values the panel edits. Tests read and set them both directly and through
        /// the grid.
        /// </summary>
        public readonly GridSettings Settings = new GridSettings();
        public PropertyGrid Grid { get { return propertyGrid; } }

        protected override PropertyBag InitializePropertyGrid()
        {
            // Returns a bag holding the one Settings section under GridSettings.Category.
            PropertyBag bag = new PropertyBag();
            ActivateSection(Settings, bag, GridSettings.Category);
            return bag;
        }

        public void Wheel(int delta)
        {
            // Wheel events go through the panel's protected OnMouseWheel; a delta of 120 is one
            // notch up.
            OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, 10, 10, delta));
        }
    }

    internal class ProbeBar : LVProbeToolBar
    {
        public void AddCategory(int width)
        {
            ProbeCategory category = new ProbeCategory();
            category.GroupBox.Width = width;
            // The category is registered in mCategory and added as a control, and
            // UpdateControlSize then lays the bar out again. The wrap checks depend on that last
            // call.
            mCategory.Add(category);
            Controls.Add(category.GroupBox);
            UpdateControlSize();
        }
    }

    [Collection("Forms")]
    public class DialogTests
    {
        private static void Raise(Control control, string method)
        {
            // Only for handlers that take plain EventArgs, such as OnClick and OnDoubleClick.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        private static void Click(Form form, string text)
        {
            // Single throws unless exactly one direct LVButton child has this text.
            form.Controls.OfType<LVButton>().Single(b => b.Text == text).PerformClick();
        }

        /// <summary>Closes each message box as it opens and keeps its caption.</summary>
        private static Timer CloseMessageBoxes(List<string> captions)
        {
            // With a 50 ms interval, a message box closes within a tick or two of opening.
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // Boxes are matched by type name and visibility. ToArray copies the matches first,
                // because closing a form changes OpenForms during the loop.
                foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name.Contains("MessageBox") && f.Visible).ToArray())
                {
                    captions.Add(box.Text);
                    box.Close();
                }
            };
            // Once started, it runs until the caller stops it.
            timer.Start();
            return timer;
        }

        private static LVPswdDlg PasswordDialog(string stored, Form owner)
        {
            // The owner is set before showing, because a refused password closes that owner. Show
            // keeps the dialog modeless so the test can carry on.
            LVPswdDlg dialog = new LVPswdDlg("LABCD", stored) { Owner = owner };
            dialog.Show();
            return dialog;
        }

        [Fact]
        public void PasswordDialogAcceptsItsPasswordAndRefusesAWrongOneThreeTimes()
        {
            // Only the encrypted form reaches the dialog; the inequality shows it differs from the
            // plain text.
            string stored = LVXmlFileSettings.EncryptValue("own test secret");
            Assert.NotEqual("own test secret", stored);
            List<string> captions = new List<string>();
            // The timer starts before any dialog, so the boxes raised by later clicks get closed.
            Timer closer = CloseMessageBoxes(captions);

            Form owner = new Form();
            owner.Show();
            LVPswdDlg dialog = PasswordDialog(stored, owner);
            dialog.Controls.OfType<LVTextBox>().Single().Text = "own test secret";
            Click(dialog, "OK");
            Assert.True(dialog.PasswordValid);
            Assert.Equal(DialogResult.OK, dialog.DialogResult);
            // A correct entry opens no message box and leaves the owner alive.
            Assert.Empty(captions);
            Assert.False(owner.IsDisposed);

            // A fresh dialog for the failing path.
            dialog = PasswordDialog(stored, owner);
            // Without the application CD the forgotten password gives no access.
            Click(dialog, "Forgot Password ?");
            Assert.False(dialog.PasswordValid);
            // Three entries that differ from the password only in the case of one letter, so the
            // comparison is case-sensitive. The dialog is still open before each one.
            for (int i = 0; i < 3; i++)
            {
                Assert.True(dialog.Visible);
                dialog.Controls.OfType<LVTextBox>().Single().Text = "own test secreT";
                Click(dialog, "OK");
            }
            closer.Stop();
            // The forgot click gives one box and the first two wrong entries one each. The third
            // gives the protection box instead.
            Assert.Equal(new[] { "Forgotten password", "Wrong password", "Wrong password", "Password Protection" }, captions);
            Assert.False(dialog.PasswordValid);
            // After the third refusal the dialog ends with Abort.
            Assert.Equal(DialogResult.Abort, dialog.DialogResult);
            // Refused, the dialog closes the window it protects.
            Assert.True(owner.IsDisposed);
        }

        [Fact]
        public void PrintDocSelectorHasABoxPerDocumentAndReportsAcceptedChanges()
        {
            LVPrintDocSelector selector = new LVPrintDocSelector();
            int changes = 0;
            // Counts ValuesChanged events, which only accepted changes raise.
            selector.ValuesChanged += (s, e) => changes++;
            selector.Documents = new[] { "Report", "Graph", "Table" };
            selector.Show();
            // Setting Documents makes one check box per name, in order, inside the single group
            // box.
            CheckBox[] boxes = selector.Controls.OfType<LVGroupBox>().Single().Controls.OfType<CheckBox>().ToArray();
            Assert.Equal(new[] { "Report", "Graph", "Table" }, boxes.Select(b => b.Text));

            boxes[1].Checked = false;
            Click(selector, "OK");
            // OK with one box cleared raises one event and stores false for that document.
            Assert.Equal(1, changes);
            Assert.False(selector["Graph"]);
            Assert.True(selector["Report"]);

            // The same selector is shown again after OK.
            selector.Show();
            boxes[0].Checked = false;
            // Cancel raises nothing, keeps the stored value and checks the cleared box again.
            Click(selector, "Cancel");
            Assert.Equal(1, changes);
            Assert.True(selector["Report"]);
            Assert.True(boxes[0].Checked);
            selector.Dispose();
        }

        [Fact]
        public void ProbeToolBarGroupsProbesByInstrumentAndRaisesTheirEvents()
        {
            ProbeBar bar = new ProbeBar();
            List<string> events = new List<string>();
            bar.ReleaseCurrentProbe += (s, e) => events.Add("release");
            bar.ProbeClicked += (s, e) => events.Add("click " + ((LVProbeEventArgs)e).ID);
            bar.ProbeDoubleClicked += (s, e) => events.Add("double " + ((LVProbeEventArgs)e).ID);
            Bitmap red = Ui.Icon(Color.Red);
            // Probes added with BrireTro.None go into one group, titled No instrument.
            bar.AddProbe(red, BrireTro.None);
            bar.AddProbe(Ui.Icon(Color.Blue), BrireTro.None);
            bar.Show();

            GroupBox group = bar.Controls.OfType<GroupBox>().Single();
            Assert.Equal("No instrument", group.Text);
            PictureBox first = group.Controls.OfType<PictureBox>().First();
            // Two clicks and then a double click on the first probe yield release, click 0 and
            // double 0, in that order. The picture shown changes after the clicks and is the
            // original bitmap again after the double click.
            Raise(first, "OnClick");
            Raise(first, "OnClick");
            Assert.NotSame(red, first.Image);
            Raise(first, "OnDoubleClick");
            Assert.Same(red, first.Image);
            Assert.Equal(new[] { "release", "click 0", "double 0" }, events);

            // Categories wrap past 400 pixels, each new row below the last one.
            foreach (int width in new[] { 150, 300, 300 })
                bar.AddCategory(width);
            // Tops of the first group and the three added ones, in control order.
            int[] tops = bar.Controls.OfType<GroupBox>().Select(g => g.Top).ToArray();
            // The first group and the 150-wide one share a row. Each 300-wide one starts a row at
            // least one group height lower.
            Assert.Equal(tops[0], tops[1]);
            Assert.True(tops[2] >= tops[1] + group.Height && tops[3] >= tops[2] + group.Height);
            // The bar grows so the last group fits within its client area.
            Assert.True(bar.ClientSize.Height >= bar.Controls.OfType<GroupBox>().Last().Bottom);
            bar.Dispose();
        }

        [Fact]
        public void SettingsPanelEditsItsSectionAndStepsItWithTheWheel()
        {
            GridPanel panel = new GridPanel();
            panel.Show();
            // The grid shows the bag built by InitializePropertyGrid, and its descriptors read and
            // write the settings.
            PropertyBag bag = (PropertyBag)panel.Grid.SelectedObject;
            string name = panel.Settings[1].Name, category = panel.Settings[1].Category;
            PropertyDescriptor gain = TypeDescriptor.GetProperties(bag)[name];
            // The setting at index 1 starts at 9.
            Assert.Equal(9, gain.GetValue(bag));

            gain.SetValue(bag, 4);
            // A write through the descriptor reaches the setting itself.
            Assert.Equal(4, panel.Settings[1].Value);

            GridItem root = panel.Grid.SelectedGridItem;
            while (root.Parent != null) root = root.Parent;
            panel.Grid.SelectedGridItem = root.GridItems[category].GridItems[name];
            panel.Wheel(120);
            // With that item selected, one notch up adds 1, so 4 becomes 5.
            Assert.Equal(5, panel.Settings[1].Value);
            panel.Settings[1].Value = 10;
            panel.Wheel(120);
            // From 10, a notch up gives 0, so the value wraps at its top.
            Assert.Equal(0, panel.Settings[1].Value);

            panel.SetSettingVisible(false, name, category);
            // A hidden setting drops out of the properties filtered to browsable ones.
            Assert.Null(TypeDescriptor.GetProperties(bag, new Attribute[] { BrowsableAttribute.Yes })[name]);
            panel.SetSettingVisible(true, name, category);
            Assert.NotNull(TypeDescriptor.GetProperties(bag, new Attribute[] { BrowsableAttribute.Yes })[name]);
            panel.ExpandCategory(category, false);
            Assert.False(root.GridItems[category].Expanded);

            // A language change rebuilds the grid's bag.
            LVLanguage.LanguagePropertyProviderHashtable[panel] = new LVLanguagePropertyProvider();
            LVLanguage.SetLanguage("en");
            Assert.NotSame(bag, panel.Grid.SelectedObject);
            LVLanguage.LanguagePropertyProviderHashtable.Remove(panel);
            panel.Dispose();
        }

        [Fact]
        public void SettingsPanelIgnoresTheWheelWhenNoSettingIsSelected()
        {
            GridPanel panel = new GridPanel();
            panel.Show();
            // Clearing SelectedObject leaves no selected grid item.
            panel.Grid.SelectedObject = null;
            Assert.Null(panel.Grid.SelectedGridItem);
            panel.Wheel(120);
            // The wheel then changes nothing, and the value stays at its starting 9.
            Assert.Equal(9, panel.Settings[1].Value);
            panel.Dispose();
        }
    }
}
