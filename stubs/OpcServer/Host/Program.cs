// Stand-in host: a short program that plays the OPC DA server's part for the plug-in
// (NSPlugin.AppPlugin), as the toolkit's server (a Windows DCOM program) is not to be had here. It
// puts two simulated DACI units on the bench, creates the plug-in, lets it register its items,
// switches the polling on as a user does in the plug-in's settings file, prints the items as
// SetItemValue updates them, writes some of them as a client would, and shuts the plug-in down.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading;
using LV9063DLL;
using NSPlugin;
using OpcUtil.ElectricPwrSubstation;

namespace OpcServerHost
{
    internal static class Program
    {
        private static int Main()
        {
            // Two units wired to give the ids 0 and 3. Their OPC server feature and SDK rights are
            // refused (only a test grants them), so the plug-in may not use them.
            DaciUnit first = DaciUnit.Plug(0);
            first.SetSignal(LV9063EntryPoint.Input.Voltage1, 120, 0);
            first.SetSignal(LV9063EntryPoint.Input.Current1, 2, 30);
            DaciUnit second = DaciUnit.Plug(3);
            second.SetSignal(LV9063EntryPoint.Input.Voltage2, 208, 0);
            for (int i = 0; i < LV9063EntryPoint.GetNbDevicesConnected(); i++)
            {
                LV9063 device = new LV9063();
                device.InitDevice(i);
                Console.WriteLine("DACI {0} answers {1}", i, device.ErrorCode);
                device.CloseDevice();
            }

            AppPlugin plugin = new AppPlugin();
            int updates = 0;
            plugin.ItemChanged += delegate(ServerItem item)
            {
                Interlocked.Increment(ref updates);
                Console.WriteLine("  {0} = {1:0.###} (quality 0x{2:X2}, {3:HH:mm:ss.fff})", item.ItemId, item.Value, item.Quality, item.Timestamp);
            };
            Console.WriteLine("CreateServerItems returns {0}", plugin.CreateServerItems(""));
            Show(plugin);

            // The plug-in resets its settings file as its thread starts; then the user switches the
            // polling on by editing the file.
            Thread.Sleep(1000);
            string path = OpcSettings.GetSettingsFilePath();
            File.WriteAllText(path, "<OpcSettings><Activated>true</Activated></OpcSettings>");
            Console.WriteLine("Activated in {0}; items updated in the next 8 s:", path);
            Thread.Sleep(8000);
            Console.WriteLine("{0} updates", updates);
            Show(plugin);

            DeviceItemValue[] values =
            {
                new DeviceItemValue { Handle = 0, Value = 1.5 },
                new DeviceItemValue { Handle = 95, Value = 42.0 },
                new DeviceItemValue { Handle = 200, Value = 7.0 },
            };
            int[] errors;
            Console.WriteLine("WriteItems returns {0}", plugin.WriteItems(values, out errors));
            for (int i = 0; i < values.Length; i++)
                Console.WriteLine("  handle {0} <- {1}: 0x{2:X8}", values[i].Handle, values[i].Value, errors[i]);

            Stopwatch watch = Stopwatch.StartNew();
            plugin.ShutdownSignal();
            Console.WriteLine("ShutdownSignal returned after {0} ms", watch.ElapsedMilliseconds);
            return 0;
        }

        /// <summary>
        /// Prints the items, one line per device block.
        /// </summary>
        private static void Show(GenericServer server)
        {
            ServerItem[] items = server.ServerItems;
            Console.WriteLine("{0} items:", items.Length);
            for (int i = 0; i < items.Length; i += AppPlugin.NB_ITEMS)
            {
                StringBuilder line = new StringBuilder("  ");
                for (int j = i; j < i + AppPlugin.NB_ITEMS && j < items.Length; j++)
                    line.AppendFormat("{0}={1:0.##} ", items[j].ItemId, items[j].Value);
                Console.WriteLine(line);
            }
        }
    }
}
