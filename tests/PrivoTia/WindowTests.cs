/*
 * Tests windows used by instruments. LVAppFormProxy shows a window and asks it for its data table
 * on the window's own UI thread, and OPC values are held off for 3 s after a user change. Other
 * tests cover zooming in LVConnectionsForm and an EMS meter type set on a Meter and measuring a
 * frame. Test subclasses expose protected members and record which thread answered and what
 * reached the window.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using RaltaLia.Acq;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.Instruments;
using RaltaLia.Plugins;
using RaltaLia.Windows.Forms;
using Xunit;

namespace RaltaLia.Tests.PrivoTia
{
    /// <summary>
    /// xUnit runs classes of one collection one after another, so these windows never overlap with
    /// other classes in "Forms".
    /// </summary>
    [Collection("Forms")]
    public class WindowTests
    {
        /// <summary>
        /// An instrument window that answers the data table with its settings and values and
        /// notes the thread it answers on and the OPC values it gets.
        /// </summary>
        private class TableWindow : OpcInstrumentModuleForm
        {
            /// <summary>
            /// Thread id of the last answer, compared with the UI thread to show where the proxy's
            /// call ran.
            /// </summary>
            public int AnswerThread;
            public IDataInstrument OpcData;
            public bool OpcWasValid;
            /// <summary>
            /// Set by UpdateFromOpc so the test can wait for the value to arrive.
            /// </summary>
            public ManualResetEvent OpcReceived = new ManualResetEvent(false);

            public bool OpcValidNow
            {
                get { return opcValid; }
            }

            public override void GetTableSetting(ref string instrument, ref string instrumentName, ref ArrayList setting)
            {
                AnswerThread = Thread.CurrentThread.ManagedThreadId;
                instrument = "Chopper";
                instrumentName = "Chopper/Inverter";
                setting = new ArrayList { "Duty cycle" };
            }

            public override void GetTableDataPart2(ref ArrayList data)
            {
                AnswerThread = Thread.CurrentThread.ManagedThreadId;
                data.Add(50.0f);
            }

            public override void UpdateFromOpc(IDataInstrument data)
            {
                // Validity is recorded at the moment the value arrives.
                OpcWasValid = opcValid;
                OpcData = data;
                OpcReceived.Set();
            }
        }

        /// <summary>
        /// Minimal OPC data. ConvertOpcToData returns itself, which lets the test check that this
        /// very object reaches the window.
        /// </summary>
        private class OpcValues : IDataInstrument
        {
            public void CopyAllTo(IDataApp dataApp) { }
            public void CopyValues(IDataApp dataApp) { }
            public IDataInstrument ConvertOpcToData() { return this; }
            public Type GetProxyType() { return typeof(LVAppFormProxy); }
            public void Disconnect() { }
        }

        [Fact]
        public void ProxyShowsItsWindowAndAsksItOnItsUiThread()
        {
            TableWindow window = null;
            ManualResetEvent ready = new ManualResetEvent(false);
            // The window is made and run on its own thread, which then owns its handle and message
            // loop. Windows Forms needs that thread to be STA.
            Thread ui = new Thread(() =>
            {
                window = new TableWindow();
                window.Shown += (s, e) => ready.Set();
                Application.Run(window);
            });
            ui.SetApartmentState(ApartmentState.STA);
            ui.Start();
            // window is assigned before Shown can fire, so it is set once the wait succeeds.
            Assert.True(ready.WaitOne(10000));
            try
            {
                LVAppFormProxy proxy = new LVAppFormProxy(window);
                Assert.Same(window, proxy.GetRealObject());
                Assert.True(window.Visible);

                string instrument = "", name = "";
                ArrayList setting = null, data = new ArrayList();
                proxy.GetTableSetting(ref instrument, ref name, ref setting);
                // The call is made from the test thread yet answered on ui, so the proxy runs it
                // on the window's thread.
                Assert.Equal(new object[] { "Chopper", "Chopper/Inverter", ui.ManagedThreadId }, new object[] { instrument, name, window.AnswerThread });
                Assert.Equal(new ArrayList { "Duty cycle" }, setting);
                // Reset so the next check cannot pass on the value left by the first call.
                window.AnswerThread = 0;
                proxy.GetTableDataPart2(ref data);
                Assert.Equal(new ArrayList { 50.0f }, data);
                Assert.Equal(ui.ManagedThreadId, window.AnswerThread);

                // A change by the user holds OPC values off for 3 s; then they reach the window.
                window.Invoke(new MethodInvoker(window.DelayOpcValidation));
                Assert.False(window.OpcValidNow);
                Thread.Sleep(3300);
                OpcValues values = new OpcValues();
                proxy.UpdateFromOpc(values);
                Assert.True(window.OpcReceived.WaitOne(5000));
                Assert.Same(values, window.OpcData);
                Assert.True(window.OpcWasValid);
            }
            finally
            {
                // Closing on the UI thread ends Application.Run there, which lets Join return.
                window.Invoke(new MethodInvoker(window.Close));
                ui.Join(10000);
            }
        }

        [Fact]
        public void ProxyShowsAndActivatesItsWindow()
        {
            using (InstrumentModuleForm window = new InstrumentModuleForm())
            {
                LVAppFormProxy proxy = new LVAppFormProxy(window);
                proxy.Show();
                proxy.Activate();
                Assert.True(window.Visible);
                // The base window adds nothing to the data table.
                ArrayList data = new ArrayList();
                proxy.GetTableData(ref data);
                Assert.Empty(data);
            }
        }

        /// <summary>
        /// The diagram viewer, with its picture and wheel reachable from the test.
        /// </summary>
        private class ConnectionsWindow : LVConnectionsForm
        {
            public Control Diagram
            {
                get { return PictureDiagram; }
            }

            /// <summary>
            /// Calls the protected OnMouseWheel directly with client coordinates, with no real
            /// mouse event.
            /// </summary>
            public void Wheel(int x, int y, int delta)
            {
                OnMouseWheel(new MouseEventArgs(MouseButtons.None, 0, x, y, delta));
            }
        }

        [Fact]
        public void ConnectionsFormZoomsAroundTheCursorAndHidesWhenClosed()
        {
            using (ConnectionsWindow form = new ConnectionsWindow())
            {
                form.Picture = new Bitmap(1545, 1355);
                form.Show();
                // Lets pending layout run so that Diagram.Bounds reflects the shown window.
                Application.DoEvents();
                Rectangle start = form.Diagram.Bounds;
                // Before any zoom the diagram fills the client area exactly.
                Assert.Equal(new Rectangle(Point.Empty, form.ClientSize), start);

                // Cursor in the middle: the diagram grows by the wheel's delta around it, e.g. width
                // 800 gives 920 and left 400 - 400 / 800 * 920 = -60.
                form.Wheel(start.Width / 2, start.Height / 2, 120);
                Rectangle zoomed = form.Diagram.Bounds;
                Assert.Equal(start.Size + new Size(120, 120), zoomed.Size);
                Assert.InRange(zoomed.Left, -61, -59);
                Assert.InRange(zoomed.Top, -61, -59);
                // Zooming out below the window's size snaps the diagram back to fill it.
                form.Wheel(start.Width / 2, start.Height / 2, -480);
                // The expected bounds derive from the form's outer size, not its client size.
                Assert.Equal(new Rectangle(0, 0, form.Width - 15, form.Height - 40), form.Diagram.Bounds);

                form.Close();
                // Closing only hides the form: it stays undisposed and can be shown again.
                Application.DoEvents();
                Assert.False(form.Visible);
                Assert.False(form.IsDisposed);
                form.Show();
                Assert.True(form.Visible);
            }
        }

        private class Volts : MeterUnits
        {
            public override double Convert(double val, int unitFrom, int unitTo)
            {
                // No conversion: values come out in the unit they went in.
                return val;
            }
        }

        private class VoltModes : MeterMode
        {
            public VoltModes()
            {
                // InitMode is called here, so the modes exist as soon as the object is built.
                InitMode();
            }

            protected override void InitMode()
            {
                Volts units = new Volts();
                // The single unit "200" with symbol "V" shows on the units button as "200 V".
                units.AddUnit("200", "V", DeviceType.Digital, true);
                AddMode("AC", units, true);
            }
        }

        /// <summary>
        /// An EMS voltmeter on E1 of a metering frame.
        /// </summary>
        private class Voltmeter : LVMeterEmsFunction
        {
            public override double CalculateCurrentFunction(int meterIndex, object inputData)
            {
                // Reads E1 of the frame as an AC value. inputData must be a MeteringData, or the
                // cast throws.
                return ((MeteringData)inputData).CalculVoltage(1, (int)LVEmsGlobal.EIMode.AC);
            }
        }

        [Fact]
        public void MeterEmsTypeConfiguresAMeterAndMeasuresAFrame()
        {
            VoltModes modes = new VoltModes();
            Voltmeter function = new Voltmeter();
            function.AddFunction("E1", 1, modes);
            // Selects the E1 function added above at index 0. The type is named Voltmeter with id
            // 3.
            function.CurrentFunctionIndex = 0;
            LVMeterEmsType type = new LVMeterEmsType("Voltmeter", 3, function);

            using (Meter meter = new Meter())
            {
                meter.MeterType = type;
                Assert.Same(modes, meter.Modes);
                // Reads the private button fields by reflection. A renamed field would make
                // GetField return null and the lookup throw.
                Func<string, string> text = name => ((Control)typeof(Meter).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(meter)).Text;
                Assert.Equal(new[] { "AC", "200 V" }, new[] { text("modeButton"), text("unitsButton") });
            }

            MeteringData frame = new MeteringData();
            frame.SamplingWindow = LVEmsGlobal.SamplingWindow.Normal8Cycles;
            float[] e1 = new float[MeteringData.NB_SAMPLES];
            for (int k = 0; k < e1.Length; k++)
                e1[k] = (float)(120 * Math.Sqrt(2) * Math.Sin(2 * Math.PI * 8 * k / e1.Length));
            Buffer.BlockCopy(e1, 0, frame.Data, 0, e1.Length * 4);
            // Measured through the type's function, equal to 120 to three decimal places.
            Assert.Equal(120, type.CalculateCurrentFunction(0, frame), 3);
            LVMeterEmsType copy = type.Clone();
            Assert.Equal(new object[] { "Voltmeter", 3 }, new object[] { copy.Name, copy.MeterTypeID });
            // The clone keeps the name, the id and a function object of the meter function type.
            Assert.IsAssignableFrom<LVMeterEmsFunction>(copy.Functions);
        }
    }
}
