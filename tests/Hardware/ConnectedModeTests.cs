using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using RaltaLia.Acq;
using RaltaLia.GarmeTec.Acq;
using RaltaLia.GarmeTec.PrivoTia;
using Xunit;
using RaltaLia.Tests.Acq;
using static RaltaLia.Tests.Acq.AcqPlugin;

namespace RaltaLia.Tests.Hardware
{
    /// <summary>
    /// The tests that use the USB stand-in share its modules, and some also drive the plug-in's
    /// factory: they run alone.
    /// </summary>
    [CollectionDefinition("USB modules", DisableParallelization = true)]
    public class UsbModules
    {
    }

    /// <summary>
    /// The plug-in's links to the stand-in modules (stubs/WinUsbWrapper): their device ids and
    /// feature keys are none that the checks accept.
    /// </summary>
    [Collection("USB modules")]
    public class ConnectedModuleTests
    {
        [Fact]
        public void ModuleFunctionalityListsEachModuleWithNoFunctionEnabled()
        {
            foreach (var (module, serial, firmware) in new[] { (LVEmsGlobal.Module.Module9063, "T906300", 0x0301), (LVEmsGlobal.Module.Module8960, "T896000", 0x0205) })
            {
                LVEmsFunctionality found = ModuleFunctionality.GetModuleFunctionality(module).Single();
                Assert.Equal(serial, found.serialNumber);
                Assert.All(found.functionality, function => Assert.Equal(-1, function));
                Assert.Equal(serial, ModuleFunctionality.GetSerialNumber());
                Assert.Equal(firmware, ModuleFunctionality.GetFirmwareVersion());
                Assert.Equal(1, ModuleFunctionality.GetFactor());
            }
        }

        [Fact]
        public void ConnectReadsTheModulesAndRefusesTheirDeviceIds()
        {
            GarmeTecPtsAcq acq = new GarmeTecPtsAcq(LVEmsGlobal.Module.Module9063, 0);
            Assert.Equal(new uint[] { 9063, 0, 0x0102 }, acq.GetDeviceId());
            Assert.False(acq.ValidateDeviceId());
            Assert.Equal(0x0301, acq.GetFirmwareVersion());
            Assert.Equal(new[] { 0x1000, 0xF000 - 1, 0x1000 + 32, 0xF000 - 33 }, new[] { acq.GetInputLowMin(0), acq.GetInputLowMax(0), acq.GetInputAIMin(0), acq.GetInputAIMax(0) });
            acq.Dispose();

            acq = new GarmeTecPtsAcq(LVEmsGlobal.Module.Module8960, 0);
            Assert.Equal(new uint[] { 8960, 0, 0x0103 }, acq.GetDeviceId());
            Assert.False(acq.ValidateDeviceId());
            Assert.Equal(0x0205, acq.GetFirmwareVersion());
            acq.Dispose();
        }

        [Fact]
        public void ThePlugInInConnectModeShowsTheRefusalAndStops()
        {
            // The 9063 first; without it, the 8960.
            IEmsDaiController c = (IEmsDaiController)Factory.CreateMultiInstance(typeof(IEmsDaiController), 8, null);
            c.SetConnectionMode(ModuleConnectionMode.Connect);
            c.SetModule9063Index(0);
            Assert.False(InitModulesClosingTheBox(c, "Device Error"));
            c.SetModule9063Index(-1);
            c.SetModule8960Index(0);
            Assert.False(InitModulesClosingTheBox(c, "Device Error"));
            c.Dispose();
        }

        /// <summary>
        /// Runs InitModules while waiting for the message box titled title to show, then closes
        /// it as its window's close button does.
        /// </summary>
        private static bool InitModulesClosingTheBox(IEmsDaiController c, string title)
        {
            Task<bool> init = Task.Run(() => c.InitModules());
            Assert.True(X11.Close(title, 10000), "no message box " + title);
            Assert.True(init.Wait(10000));
            return init.Result;
        }
    }

    /// <summary>The plug-in's 8540 link in connect mode, on the simulated inverter of stubs/Inverter8540.</summary>
    [Collection(AcqPlugin.Collection)]
    public class Connected8540Tests
    {
        [Fact]
        public void ThePlugInDrivesTheInverterAndItsSpeedAndTorqueReachTheBuffers()
        {
            RallatorTests.Inverter inverter = new RallatorTests.Inverter();
            using (inverter)
            {
                LVAcqDataBuffer buffer = Buffer(LVAcqDataType.Ems8540);
                IEmsDaiController c = (IEmsDaiController)Factory.CreateMultiInstance(typeof(IEmsDaiController), 9, null);
                c.SetConnectionMode(ModuleConnectionMode.Connect);
                c.SetModule8540Index(0);
                c.SetPortCom8540(inverter.Port);
                Assert.True(c.InitModules());
                ((IBufferController)c).AddBuffer(buffer);
                c.StartThread8540();
                Assert.True(((IController)c).Start8540());

                // Reverse at 1200 rpm; the load takes 666 per mille of 12.18 Nm at that speed.
                c.Set8540Function(LVEms8540.Function.CSPrimeMoverCCW);
                c.Set8540Speed(1200);
                c.Set8540StartStop(LVEms8540.Power.Start);
                c.Refresh8540();
                Assert.Equal(new[] { 1200, 8.11f }, Next(buffer));

                // 3 Nm is 246 per mille, which the load takes at 442 rpm.
                c.Set8540StartStop(LVEms8540.Power.Stop);
                c.Set8540Function(LVEms8540.Function.Torque2Quad);
                c.Set8540Torque(3);
                c.Set8540StartStop(LVEms8540.Power.Start);
                c.Refresh8540();
                Assert.Equal(new[] { 442, 2.99f }, Next(buffer));
                c.Set8540StartStop(LVEms8540.Power.Stop);
                c.Refresh8540();
                Assert.Equal(new float[] { 0, 0 }, Next(buffer));
                c.Dispose();
            }
            // The writes reached the inverter in the order the plug-in queued them.
            Assert.Equal(new[] { "FA00", "960FA0", "830000", "ED04B0", "FA04", "FA00", "FA80", "830001", "820000", "ED0000", "960000", "9600F6", "FA02", "FA80" },
                inverter.Requests.Where(r => r.Length > 7 && r.Substring(2, 2) != "F3").Select(r => r.Substring(2, 2) + r.Substring(5, r.Length - 7)));
        }
    }

    /// <summary>The X11 calls that find a shown top-level window by its title and ask it to close.</summary>
    internal static class X11
    {
        private const string Lib = "libX11.so.6";
        [DllImport(Lib)] private static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport(Lib)] private static extern int XCloseDisplay(IntPtr display);
        [DllImport(Lib)] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport(Lib)] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport(Lib)] private static extern int XGetWindowAttributes(IntPtr display, IntPtr window, int[] attributes);
        [DllImport(Lib)] private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
        [DllImport(Lib)] private static extern int XFree(IntPtr data);
        [DllImport(Lib)] private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport(Lib)] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, long[] xEvent);

        /// <summary>False when no such window shows within the wait.</summary>
        public static bool Close(string title, int waitMs)
        {
            IntPtr display = XOpenDisplay(IntPtr.Zero);
            IntPtr found = IntPtr.Zero;
            for (int waited = 0; found == IntPtr.Zero && waited < waitMs; waited += 50)
            {
                Thread.Sleep(50);
                XQueryTree(display, XDefaultRootWindow(display), out _, out _, out IntPtr children, out int count);
                for (int i = 0; i < count && found == IntPtr.Zero; i++)
                {
                    IntPtr window = Marshal.ReadIntPtr(children, i * IntPtr.Size);
                    // A closed box stays for a while, unmapped: map_state (int 23 of XWindowAttributes) is IsViewable (2) only while shown.
                    int[] attributes = new int[34];
                    XGetWindowAttributes(display, window, attributes);
                    XFetchName(display, window, out IntPtr name);
                    if (attributes[23] == 2 && name != IntPtr.Zero && Marshal.PtrToStringAnsi(name) == title)
                        found = window;
                    XFree(name);
                }
                XFree(children);
            }
            if (found != IntPtr.Zero)
            {
                // The ClientMessage WM_PROTOCOLS / WM_DELETE_WINDOW of a window manager's close button.
                long[] message = new long[24];
                message[0] = 33;
                message[4] = (long)found;
                message[5] = (long)XInternAtom(display, "WM_PROTOCOLS", false);
                message[6] = 32;
                message[7] = (long)XInternAtom(display, "WM_DELETE_WINDOW", false);
                XSendEvent(display, found, false, IntPtr.Zero, message);
            }
            XCloseDisplay(display);
            return found != IntPtr.Zero;
        }
    }
}
