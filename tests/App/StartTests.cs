/*
 * Starts the whole application as a user would, through its function selector, and exercises the
 * main window's menu. It checks that the simulator-backed controller delivers scope frames, that a
 * settings edit survives reopening the panel, and that closing the main window ends
 * Application.Run, disposes the opened windows and stops the controller. The "Forms" collection
 * keeps this test from running alongside other form tests.
 */
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using RaltaLia.Acq;
using RaltaLia.GarmeTec;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Tests.Acq;
using RaltaLia.Tests.Gui;
using RaltaLia.Windows.Forms;
using RaltaLia.Windows.GuiComponents;
using Xunit;

namespace RaltaLia.Tests.App
{
    [Collection("Forms")]
    public class StartTests
    {
        /// <summary>
        /// Single throws unless exactly one visible form of that type is open, so a panel that
        /// failed to open or opened twice fails the test here.
        /// </summary>
        private static T Shown<T>() where T : Form => Application.OpenForms.OfType<T>().Single(f => f.Visible);

        [Fact]
        public void StandAloneStartRunsTheSimulatorAndTheMenuOpensTheModuleWindows()
        {
            // The tests' own plug-in factory keeps the remoting port that MeasurementTests asks.
            Assert.NotNull(AcqPlugin.Factory);
            LVEmsApp app = new LVEmsApp();
            // The selector's handler checks its only checkbox and presses OK, letting StartApp go
            // on without a user.
            Ui.When<LVFunctSelector>(s =>
            {
                s.Controls.OfType<LVCheckBox>().Single().Checked = true;
                s.Controls.OfType<LVButton>().Single(b => b.Text == "OK").PerformClick();
            });
            Form main = app.StartApp();
            LVEmsModule module = Assert.IsType<LVEmsModule>(app.CurrentModule);
            Assert.Same(module.ModuleForm, main);

            // The controller the module started runs on the simulator.
            LVAcqDataBuffer scope = AcqPlugin.Buffer(LVAcqDataType.EmsScope);
            ((IBufferController)module.AcqFactory.GetMultiInstanceOf(typeof(IBufferController), 0)).AddBuffer(scope);
            IEmsDaiController controller = (IEmsDaiController)module.AcqFactory.GetMultiInstanceOf(typeof(IEmsDaiController), 0);
            controller.SetScopeChInput(0, 1);
            controller.SetTimeBase(0.05f);
            Assert.Equal(LVEmsGlobal.ErrorType.NO_ERROR, controller.SetStartScopeAcq(true, 0));
            Assert.Equal(9 * 1024 + 1, AcqPlugin.Next(scope).Length);

            // Settings: a value changed in the grid is kept when the panel is opened again.
            main.Menu.MenuItems[0].PerformClick();
            PropertyGrid grid = Shown<LVEmsSettingsPanel>().Controls.OfType<PropertyGrid>().Single();
            TypeDescriptor.GetProperties(grid.SelectedObject)[0].SetValue(grid.SelectedObject, 3);
            Shown<LVEmsSettingsPanel>().Close();
            main.Menu.MenuItems[0].PerformClick();
            // grid belongs to the first panel, but its selected object still holds 3 after the
            // panel is reopened.
            Assert.Equal(3, TypeDescriptor.GetProperties(grid.SelectedObject)[0].GetValue(grid.SelectedObject));
            // The first grid property is the module's Port8540 setting.
            Assert.Equal(3, module.Settings[(int)LVAppSettings.Setting.Port8540].Value);

            main.Menu.MenuItems[1].PerformClick();
            main.Menu.MenuItems[2].PerformClick();
            // The settings panel closed above was reopened, so it is included among the opened
            // windows.
            Form[] opened = { Shown<LVEmsSettingsPanel>(), Shown<LVConnectionsForm>(), Shown<LVAboutForm>() };
            Assert.NotNull(((LVConnectionsForm)opened[1]).Picture);
            Assert.Equal("EMS Data Acquisition and Control", ((LVAboutForm)opened[2]).SoftName);

            // Closing the window ends the run and closes what it opened; the application stops the
            // controller's threads, so a new request gets no frame.
            Ui.When<LVEmsModuleForm>(f => f.Close());
            // Application.Run blocks until the queued close of the main window ends the context.
            Application.Run(app.ApplicationContext);
            app.Dispose();
            controller.SetStartScopeAcq(true, 0);
            // No frame arrives within 1500 once the application has stopped the controller's
            // threads.
            Assert.Null(AcqPlugin.Next(scope, 1500));
            Assert.All(opened, f => Assert.True(f.IsDisposed));
        }
    }
}
