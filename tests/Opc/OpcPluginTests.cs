/*
 * Runs AppPlugin as an OPC server would, against simulated DaciUnit devices. Each test plugs units
 * by id and sets their signals. Start creates the plug-in, waits for its polling thread to write
 * the settings file, then switches it on by saving Activated. The tests read the 96 server items,
 * 12 per device id, and compare them with Readings. Settings go to a per-instance temporary folder
 * chosen through XDG_CONFIG_HOME. Dispose shuts any plug-in down, unplugs every unit and deletes
 * that folder.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using LV9063DLL;
using NSPlugin;
using OpcUtil.ElectricPwrSubstation;
using RaltaLia.Settings;
using Xunit;
using Input = LV9063DLL.LV9063EntryPoint.Input;

namespace RaltaLia.Tests.Opc
{
    /// <summary>
    /// The plug-in as the OPC server runs it, over simulated DACI units. The settings file lives in
    /// a temporary per-user folder.
    /// </summary>
    public class OpcPluginTests : IDisposable
    {
        /// <summary>
        /// Item order inside each device's block: item i is named Device{i / 12 + 1}_{Names[i %
        /// 12]}, so item 13 is Device2_I1.
        /// </summary>
        private static readonly string[] Names = { "E1", "I1", "E2", "I2", "E3", "I3", "E4", "I4", "P1", "P2", "P3", "P4" };
        /// <summary>
        /// Values the items start with. A block whose device is never read keeps them, which
        /// AssertBlock(id, Initial) checks.
        /// </summary>
        private static readonly double[] Initial = { 1111, 2222, 3333, 4444, 5555, 6666, 7777, 8888, 1111, 2222, 3333, 4444 };
        private static readonly double[] Volts = { 120, 110, 100, 90 };
        private static readonly double[] Amps = { 1, 1.5, 2, 0.5 };
        private static readonly double[] Degrees = { 0, 30, 60, 45 };

        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own folder.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
        private readonly string settingsPath;
        private AppPlugin plugin;

        public OpcPluginTests()
        {
            // Must be set before GetSettingsFilePath is asked. The assert fails the test if the
            // path is not inside the temporary folder.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", folder);
            settingsPath = OpcSettings.GetSettingsFilePath();
            Assert.StartsWith(folder, settingsPath);
            // Plugged units are kept by the DaciUnit type, not by this instance, so units left by
            // another test are removed first.
            DaciUnit.UnplugAll();
        }

        public void Dispose()
        {
            if (plugin != null)
                Shutdown();
            DaciUnit.UnplugAll();
            Directory.Delete(folder, true);
        }

        /// <summary>A unit with both rights, wired to give the id, with the signals of Set.</summary>
        private static DaciUnit Granted(int id, double scale)
        {
            DaciUnit unit = DaciUnit.Plug(id);
            unit.OpcServerFeature = true;
            unit.SdkRights = true;
            Set(unit, scale);
            return unit;
        }

        /// <summary>Voltages of Volts * scale; currents of Amps lagging by Degrees.</summary>
        private static void Set(DaciUnit unit, double scale)
        {
            for (int k = 0; k < 4; k++)
            {
                // Voltages sit at phase 0 and currents at phase -Degrees[k], a lag. Input.Voltage1
                // + k and Input.Current1 + k step through the four channels of each kind.
                unit.SetSignal(Input.Voltage1 + k, Volts[k] * scale, 0);
                unit.SetSignal(Input.Current1 + k, Amps[k], -Degrees[k]);
            }
        }

        /// <summary>E1, I1, ..., E4, I4, P1, ..., P4 of a unit set with the scale.</summary>
        private static double[] Readings(double scale)
        {
            double[] r = new double[12];
            for (int k = 0; k < 4; k++)
            {
                r[2 * k] = Volts[k] * scale;
                r[2 * k + 1] = Amps[k];
                // E.g. k = 1, scale 1: E2 = 110, I2 = 1.5 and P2 = 110 × 1.5 × cos 30° ≈ 142.89.
                r[8 + k] = Volts[k] * scale * Amps[k] * Math.Cos(Degrees[k] * Math.PI / 180);
            }
            return r;
        }

        private double Value(int handle) => (double)plugin.ServerItems[handle].Value;

        private void AssertBlock(int id, double[] expected)
        {
            for (int j = 0; j < 12; j++)
                Assert.Equal(expected[j], Value(12 * id + j), 2);
        }

        private static void WaitFor(Func<bool> condition)
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Polls every 50 ms. After 15 s the failing assert throws and ends the wait.
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < 15000, "timed out");
                Thread.Sleep(50);
            }
        }

        private static OpcSettings Load(string path) => (OpcSettings)Setting.LoadXml(path, typeof(OpcSettings));

        /// <summary>Starts the plug-in as the server does; the user switches it on once its thread
        /// has reset the settings file.</summary>
        private void Start(bool activated)
        {
            plugin = new AppPlugin();
            Assert.Equal(0, plugin.CreateServerItems(""));
            // The switch is saved only after the thread has written its file, since that thread
            // resets Activated on start and would switch it back off.
            WaitFor(() => Load(settingsPath) != null);
            if (activated)
                Setting.SaveXml(settingsPath, new OpcSettings { Activated = true });
        }

        private long Shutdown()
        {
            Stopwatch watch = Stopwatch.StartNew();
            // Only the time of ShutdownSignal is returned, and the tests require under 5 s.
            // Clearing plugin keeps Dispose from shutting down again.
            plugin.ShutdownSignal();
            plugin = null;
            return watch.ElapsedMilliseconds;
        }

        [Fact]
        public void CreateServerItemsRegistersTheItemsAndStartsPollingSwitchedOff()
        {
            // Saved on before the plug-in exists, to show that its thread switches it off.
            Setting.SaveXml(settingsPath, new OpcSettings { Activated = true });
            plugin = new AppPlugin();
            plugin.CreateServerItems("");

            ServerItem[] items = plugin.ServerItems;
            Assert.Equal(96, items.Length);
            for (int i = 0; i < 96; i++)
            {
                Assert.Equal("Device" + (i / 12 + 1) + "_" + Names[i % 12], items[i].ItemId);
                Assert.Equal(Initial[i % 12], items[i].Value);
                Assert.Equal(3, items[i].AccessRights);
                Assert.Equal(0xC0, items[i].Quality);
            }
            // The polling thread resets the switch left on by an earlier run.
            WaitFor(() => Load(settingsPath) != null && !Load(settingsPath).Activated);
            Assert.True(Shutdown() < 5000);
        }

        [Fact]
        public void GrantedUnitIsPublishedInTheBlockOfItsIdAndARefusedUnitIsNotUsed()
        {
            // Has the OPC feature but not SdkRights, so it must never be opened and its block must
            // keep Initial.
            DaciUnit refused = DaciUnit.Plug(5);
            refused.OpcServerFeature = true;
            Set(refused, 1);
            DaciUnit unit = Granted(2, 1);
            Start(true);

            // Item 24 is E1 of device 2, and 120 is Volts[0] × 1.
            WaitFor(() => Math.Abs(Value(24) - 120) < 0.01);
            AssertBlock(2, Readings(1));
            // Doubling the signals shows the loop keeps reading: E1 of device 2 goes to 240.
            Set(unit, 2);
            WaitFor(() => Math.Abs(Value(24) - 240) < 0.01);
            AssertBlock(2, Readings(2));

            Assert.False(refused.IsOpen);
            AssertBlock(5, Initial);
            AssertBlock(0, Initial);
            Assert.True(Shutdown() < 5000);
            Assert.False(unit.IsOpen);
        }

        [Fact]
        public void SwitchingOffClosesTheDevicesAndTheLoopIdles()
        {
            DaciUnit unit = Granted(0, 1);
            Start(true);
            WaitFor(() => Math.Abs(Value(0) - 120) < 0.01);

            Setting.SaveXml(settingsPath, new OpcSettings());
            WaitFor(() => !unit.IsOpen);
            // Signals change after the device is closed. A second later the block still shows
            // scale 1, so no reads happen while off.
            Set(unit, 2);
            Thread.Sleep(1000);
            AssertBlock(0, Readings(1));
            Assert.True(Shutdown() < 5000);
        }

        [Fact]
        public void AfterAUnitFailsAllAreClosedAndEnumeratedAgainBeforeTheNextRead()
        {
            DaciUnit first = Granted(0, 1);
            DaciUnit second = Granted(1, 1);
            Start(true);
            WaitFor(() => Math.Abs(Value(0) - 120) < 0.01 && Math.Abs(Value(12) - 120) < 0.01);

            List<double> seen = new List<double>();
            // The handler may run on the plug-in's thread, so the list is locked on every access.
            plugin.ItemChanged += item =>
            {
                if (item.Handle == 0)
                    lock (seen) seen.Add((double)item.Value);
            };
            // The second unit is read first; once its failure closes every device, the first
            // unit is read only after it is opened again.
            second.Unplug();
            // Four values of item 0 after the failure, all 120, and the first unit open at the end
            // show it was reopened and read with no other value in between.
            WaitFor(() => { lock (seen) return seen.Count >= 4; });
            lock (seen)
                Assert.All(seen, v => Assert.Equal(120, v, 2));
            Assert.True(first.IsOpen);
        }

        [Fact]
        public void WriteItemsStoresTheValuesAndFailsOnlyBadHandles()
        {
            // Handles 96 and -1 lie outside the items 0 to 95.
            DeviceItemValue[] values =
            {
                new DeviceItemValue { Handle = 5, Value = 1.5 },
                new DeviceItemValue { Handle = 96, Value = 2.0 },
                new DeviceItemValue { Handle = -1, Value = 2.0 },
                new DeviceItemValue { Handle = 95, Value = 3.5 },
            };
            int[] errors;
            // The call succeeds as a whole. Bad handles show only in errors, one code per value in
            // input order.
            Assert.Equal(0, new AppPlugin().WriteItems(values, out errors));
            // unchecked is needed because the constant exceeds int.MaxValue.
            int invalid = unchecked((int)0xC0040001);
            Assert.Equal(new[] { 0, invalid, invalid, 0 }, errors);
            // The values land in the static AppPlugin.Config, with no plug-in started and no
            // device read.
            Assert.Equal(1.5, AppPlugin.Config.Items[5].Value);
            Assert.Equal(3.5, AppPlugin.Config.Items[95].Value);
        }

        [Fact]
        public void GetDataGivesTheRmsAndPowerOfEachPairAfterTheIdFromTheLoopBack()
        {
            Granted(6, 1);
            LV9063 device = new LV9063();
            // InitDevice is given 0, yet DeviceId reads 6: the id comes from the unit that Granted
            // plugged.
            device.InitDevice(0);
            Assert.Equal(LV9063EntryPoint.ErrorCode.NoError, device.ErrorCode);
            Assert.Equal(6, device.DeviceId);

            device.GetData();
            double[] expected = Readings(1);
            double[] read = { device.E1, device.I1, device.E2, device.I2, device.E3, device.I3, device.E4, device.I4, device.P1, device.P2, device.P3, device.P4 };
            for (int j = 0; j < 12; j++)
                Assert.Equal(expected[j], read[j], 2);
            device.CloseDevice();
        }
    }
}
