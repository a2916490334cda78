/*
 * Tests for the module-selection shell and its forms, driven through the live Windows Forms
 * message loop. Ui.When polls with a UI timer, so a test can answer a dialog that a blocking call
 * such as StartApp or DoFunctSelection shows. Ui.Pump runs queued messages until a deadline or a
 * condition, for behaviour that depends on timers or paint. The Forms collection keeps these tests
 * from running in parallel with each other.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Instruments;
using RaltaLia.Windows.Forms;
using RaltaLia.Windows.GuiComponents;
using Xunit;

namespace RaltaLia.Tests.Gui
{
    internal static class Ui
    {
        /// <summary>Runs the action on the first open T once it shows, from the UI loop (also inside a modal dialog).</summary>
        public static void When<T>(Action<T> action) where T : Form
        {
            // A Windows Forms timer ticks on the UI thread and keeps ticking inside a modal
            // dialog's message loop, so the action can touch the form while the caller is still
            // blocked.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                // Only visible forms count, so a form that exists but has not shown yet is skipped
                // and the next tick, 100 ms later, tries again.
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                // Stopping before the action keeps a further tick from running it a second time
                // while the action itself runs a message loop.
                timer.Stop();
                action(form);
            };
            timer.Start();
        }

        /// <summary>Lets the UI loop run for a while, or until the condition holds.</summary>
        public static void Pump(int milliseconds, Func<bool> until = null)
        {
            // Pump(300) runs about thirty rounds of DoEvents plus a 10 ms sleep; a condition that
            // turns true ends it early, and the caller still has to assert the outcome.
            DateTime end = DateTime.Now.AddMilliseconds(milliseconds);
            while (DateTime.Now < end && (until == null || !until()))
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        /// <summary>
        /// A 40 by 40 square of one colour gives each module its own image in the selector's image
        /// list.
        /// </summary>
        public static Bitmap Icon(Color c)
        {
            Bitmap b = new Bitmap(40, 40);
            using (Graphics g = Graphics.FromImage(b))
                g.Clear(c);
            return b;
        }

        /// <summary>
        /// Each Single() throws unless the selector has exactly one list, one check box and one OK
        /// button, so a layout change fails here first. The check box picks the mode: unchecked
        /// gives Connect, checked gives StandAlone.
        /// </summary>
        public static void Choose(LVFunctSelector selector, int item, bool standAlone)
        {
            ListView list = selector.Controls.OfType<ListView>().Single();
            list.Items[item].Selected = true;
            selector.Controls.OfType<LVCheckBox>().Single().Checked = standAlone;
            selector.Controls.OfType<LVButton>().Single(b => b.Text == "OK").PerformClick();
        }
    }

    /// <summary>
    /// Builds the shell from a fixed module list instead of one found on disk.
    /// </summary>
    internal class App : LVModularApp
    {
        public App(params LVModule.ModuleInfo[] modules) { mModules.AddRange(modules); }
    }

    [Collection("Forms")]
    public class ShellTests
    {
        /// <summary>
        /// New ModuleInfo objects on each call, because the tests compare them by reference and the
        /// selector writes ConnectionMode into them.
        /// </summary>
        private static LVModule.ModuleInfo[] Infos()
        {
            return new[]
            {
                new LVModule.ModuleInfo(Ui.Icon(Color.Red), typeof(ModuleA), "Module A"),
                new LVModule.ModuleInfo(Ui.Icon(Color.Blue), typeof(ModuleB), "Module B"),
            };
        }

        [Fact]
        public void SelectorListsModulesAndReturnsTheChosenOneWithItsMode()
        {
            LVModule.ModuleInfo[] infos = Infos();
            LVFunctSelector selector = new LVFunctSelector(infos);
            selector.Show();
            ListView list = selector.Controls.OfType<ListView>().Single();
            Assert.Equal(new[] { "Module A", "Module B" }, list.Items.Cast<ListViewItem>().Select(i => i.Text));
            Assert.Equal(2, list.LargeImageList.Images.Count);
            Assert.Equal("Functionality Selection", selector.Text);

            Ui.Choose(selector, 0, false);
            Assert.Same(infos[0], selector.SelectedFunctionality);
            Assert.Equal(ModuleConnectionMode.Connect, infos[0].ConnectionMode);

            // The same selector is shown again for each round, so the Cancel round below must also
            // clear the choice made in the previous round.
            selector.Show();
            Ui.Choose(selector, 1, true);
            Assert.Same(infos[1], selector.SelectedFunctionality);
            Assert.Equal(ModuleConnectionMode.StandAlone, infos[1].ConnectionMode);

            selector.Show();
            selector.Controls.OfType<LVButton>().Single(b => b.Text == "Cancel").PerformClick();
            Assert.Null(selector.SelectedFunctionality);
            selector.Dispose();
        }

        [Fact]
        public void StartAppCreatesTheChosenModuleAndMakesItsFormTheMainForm()
        {
            App app = new App(Infos());
            // StartApp returns only after the selector has been answered, so the answer is queued
            // first and runs from inside that dialog's loop.
            Ui.When<LVFunctSelector>(s => Ui.Choose(s, 1, true));
            Form main = app.StartApp();

            ModuleB module = Assert.IsType<ModuleB>(app.CurrentModule);
            Assert.Equal(ModuleConnectionMode.StandAlone, module.ConnectionMode);
            Assert.True(module.Initialized);
            Assert.Same(module.ModuleForm, main);
            Assert.Same(main, app.ApplicationContext.MainForm);

            // A cancelled selection starts nothing.
            Ui.When<LVFunctSelector>(s => s.Controls.OfType<LVButton>().Single(b => b.Text == "Cancel").PerformClick());
            // A cancelled selection returns false and leaves the current module in place.
            Assert.False(app.DoFunctSelection());
            Assert.Same(module, app.CurrentModule);
            app.Dispose();
        }

        [Fact]
        public void ModuleFormDrawsItsLogoAndGetsItsMenuEvents()
        {
            ModuleForm form = new ModuleForm { ClientSize = new Size(400, 200) };
            form.Show();
            // Gives the form time to create its handle and menu before the click.
            Ui.Pump(300);
            form.Menu.MenuItems[0].PerformClick();
            Assert.Equal("Settings", form.Clicked);

            // The owner-drawn logo item paints the logo at the right end of the menu bar.
            int right = form.ClientSize.Width;
            // Ten pixels wider than the client area. The asserts below need the logo placed from
            // the client width (x 370 for width 400), menu-bar colour from the item bounds onward
            // (x 150), and nothing drawn to their left (x 50 stays white).
            Bitmap bar = new Bitmap(right + 10, 24);
            using (Graphics g = Graphics.FromImage(bar))
            {
                g.Clear(Color.White);
                MenuItem logo = form.Menu.MenuItems[1];
                // OnDrawItem is protected, so it is called through reflection with a hand-made
                // DrawItemEventArgs that draws into the bitmap.
                typeof(MenuItem).GetMethod("OnDrawItem", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(logo, new object[] { new DrawItemEventArgs(g, form.Font, new Rectangle(100, 0, 50, 24), 1, DrawItemState.None) });
            }
            Assert.Equal(Color.FromArgb(0, 70, 140), bar.GetPixel(right - 30, 6));
            Assert.Equal(SystemColors.MenuBar.ToArgb(), bar.GetPixel(150, 5).ToArgb());
            Assert.Equal(Color.White.ToArgb(), bar.GetPixel(50, 5).ToArgb());
            form.Dispose();
        }

        [Fact]
        public void WatchDogClosesTheFormOnlyWhenItsProcessIsGone()
        {
            ModuleForm alive = new ModuleForm(), orphan = new ModuleForm();
            alive.Show();
            orphan.Show();
            // The running test process matches, but a name built from a fresh GUID matches no
            // process.
            alive.Watch(Process.GetCurrentProcess().ProcessName + ".exe");
            orphan.Watch("no-such-process-" + Guid.NewGuid().ToString("N") + ".exe");
            // Waits at most 20 s and returns as soon as the orphaned form is disposed.
            Ui.Pump(20000, () => orphan.IsDisposed);
            Assert.True(orphan.IsDisposed);
            Assert.False(alive.IsDisposed);
            alive.Dispose();
        }

        [Fact]
        public void FinderFindsTheModuleTypesOfTheDllsInAFolder()
        {
            string dir = Path.Combine(Path.GetTempPath(), "finder-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "sub"));
            // Placed in a subfolder, so the search has to go into subdirectories. The file beside
            // it is not an assembly and must be skipped without an exception.
            File.Copy(typeof(ModuleA).Assembly.Location, Path.Combine(dir, "sub", "Modules.dll"));
            File.WriteAllText(Path.Combine(dir, "broken.dll"), "not an assembly");

            Type[] found = new ApplicationFinder().SearchForModules(dir, typeof(ModuleA));
            // Only ModuleB is expected, although ModuleA's assembly was copied and ModuleA was
            // passed in.
            Assert.Equal(new[] { "ModuleB" }, found.Select(t => t.Name));
            Directory.Delete(dir, true);
        }

        [Fact]
        public void TooltipMessageClosesAfterItsDelay()
        {
            LVMessageWindow tip = new LVMessageWindow("Probe docked", LVMessagePopper.Type.Tooltip);
            tip.SetMaxExposure(1500);
            tip.Show();
            // After 150 ms, well inside the 1500 ms exposure, the tip must still show.
            Ui.Pump(150);
            Assert.True(tip.Visible);
            Ui.Pump(20000, () => tip.IsDisposed);
            Assert.True(tip.IsDisposed);
        }

        [Fact]
        public void StaticColumnMakesTheEnumComboBoxItemByItsName()
        {
            Form form = new Form();
            // The items are created from these type names; index 1 must be the enum combo item.
            LVStaticColumn column = new LVStaticColumn(Point.Empty, 2, 120, form, new[] { "RaltaLia.Windows.Forms.LVStaticItem", "RaltaLia.Windows.GuiComponents.LVEnumComboBoxItem" });
            LVEnumComboBoxItem item = Assert.IsType<LVEnumComboBoxItem>(column[1]);
            Assert.IsType<LVEnumComboBoxes>(item.Control);
            // The second item sits 15 pixels down, with the 120 width given to the column.
            Assert.Equal(new Rectangle(0, 15, 120, 18), item.Control.Bounds);
            form.Dispose();
        }
    }
}
