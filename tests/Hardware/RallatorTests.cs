/*
 * Tests the RALLATOR drive class against a simulated 8540 inverter that runs as a python3 process.
 * Inverter starts the script, takes the port number from its first output line, and on Dispose
 * closes the script's input, waits for it to exit and loads the request log it wrote. The tests
 * cover speed mode, torque mode and its derived readings, one write that is refused, and -9999
 * results when the inverter is started with --off.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Xunit;

namespace RaltaLia.Tests.Hardware
{
    /// <summary>
    /// RALLATOR against the simulated 8540 inverter of stubs/Inverter8540. The expected readings follow from the
    /// inverter's model, described at the top of inverter8540.py.
    /// </summary>
    public class RallatorTests
    {
        /// <summary>Runs the simulated inverter, linked as COMn in the working directory; Requests holds what it got.</summary>
        internal sealed class Inverter : IDisposable
        {
            private readonly Process process;
            /// <summary>
            /// A temporary file is passed to the script as its log and read back once the script
            /// has exited.
            /// </summary>
            private readonly string log = Path.GetTempFileName();
            public readonly int Port;
            /// <summary>
            /// Null until Dispose has run.
            /// </summary>
            public string[] Requests;

            public Inverter(bool off = false)
            {
                string script = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "inverter8540.py");
                // --off starts the script so that it does not answer.
                ProcessStartInfo info = new ProcessStartInfo("python3", $"\"{script}\" \"{Environment.CurrentDirectory}\" --log \"{log}\"" + (off ? " --off" : ""));
                info.UseShellExecute = false;
                // Dispose closes this input and then waits for the process to exit, so the script
                // must end when its input ends.
                info.RedirectStandardInput = true;
                info.RedirectStandardOutput = true;
                process = Process.Start(info);
                // Blocks until the script prints its first line; int.Parse throws if that line is
                // not a number.
                Port = int.Parse(process.StandardOutput.ReadLine());
            }

            public void Dispose()
            {
                process.StandardInput.Close();
                // The log is read only after the process exits, so it holds every request.
                process.WaitForExit();
                Requests = File.ReadAllLines(log);
                File.Delete(log);
            }
        }

        [Fact]
        public void SpeedModeRunsAtTheSetSpeedUntilStopped()
        {
            using (Inverter inverter = new Inverter())
            {
                RALLATOR.RALLATOR drive = new RALLATOR.RALLATOR();
                Assert.True(drive.Initialize(inverter.Port));
                Assert.True(drive.Get_IsControlAvailable());
                Assert.Equal(0, drive.Set_SpeedMode());
                // The speed that is set and reported is 1500, not 1501, for a request of 1500.7.
                Assert.Equal(0, drive.Set_Speed(1500.7));
                Assert.Equal(0, drive.Start_Speed_Reverse());
                Assert.Equal(1500, drive.Get_Speed());
                Assert.Equal(1500, drive.Get_RunningSpeed());
                // Status 5 while running reverse; 0 once stopped.
                Assert.Equal(5, drive.Get_InverterStatus());
                Assert.Equal(191.6, drive.Get_OutputVoltage(), 3);
                Assert.Equal(0, drive.Stop_SpeedMode());
                Assert.Equal(0, drive.Get_Speed());
                Assert.Equal(0, drive.Get_InverterStatus());
                drive.Close();
            }
        }

        [Fact]
        public void TorqueModeReportsTheSetTorqueAndWhatFollowsFromIt()
        {
            using (Inverter inverter = new Inverter())
            {
                RALLATOR.RALLATOR drive = new RALLATOR.RALLATOR();
                Assert.True(drive.Initialize(inverter.Port));
                Assert.Equal(0, drive.Set_TorqueMode());
                Assert.Equal(0, drive.Set_TorqueMetric(6.1));
                Assert.Equal(0, drive.Start_Torque());
                // 6.1 Nm is 500 per mille of 12.18 Nm, which the load takes at 900 rpm.
                Assert.Equal(6.09, drive.Get_TorqueMetricActual(), 3);
                Assert.Equal(4.492, drive.Get_TorqueImperialActual(), 3);
                Assert.Equal(900, drive.Get_Speed());
                Assert.Equal(3, drive.Get_InverterStatus());
                // The load factor of 50 % matches the 500 per mille.
                Assert.Equal(50.0, drive.Get_MotorLoadFactor(), 3);
                Assert.Equal(2.5, drive.Get_OutputCurrent(), 3);
                Assert.Equal(3.54, drive.Get_OutputPeakCurrent(), 3);
                Assert.Equal(115.0, drive.Get_OutputVoltage(), 3);
                Assert.Equal(162.6, drive.Get_OutputPeakVoltage(), 3);
                Assert.Equal(39.0, drive.Get_OLThermalRelayLoadFactor(), 3);
                Assert.Equal(570.0, drive.Get_OutputPower(), 3);
                Assert.Equal(640.0, drive.Get_InputPower(), 3);
                // 9 lb.in is 1001 per mille.
                Assert.Equal(0, drive.Set_TorqueImperial(9.0));
                // 1001 per mille of 12.18 Nm is 12.19218 Nm, which rounds to 12.192.
                Assert.Equal(12.192, drive.Get_TorqueMetricActual(), 3);
                Assert.Equal(0, drive.Stop_TorqueMode());
                Assert.Equal(0, drive.Get_InverterStatus());
                drive.Close();
            }
        }

        [Fact]
        public void RefusedWriteIsSentTwiceThenFails()
        {
            // Declared outside the using so that Requests, filled by Dispose, can be read
            // afterwards.
            Inverter inverter = new Inverter();
            using (inverter)
            {
                RALLATOR.RALLATOR drive = new RALLATOR.RALLATOR();
                Assert.True(drive.Initialize(inverter.Port));
                Assert.Equal(-9999, drive.Set_Speed(5000));
                drive.Close();
            }
            // Characters 2 and 3 of a logged request hold its command code; ED is sent exactly
            // twice before -9999 is returned.
            Assert.Equal(2, inverter.Requests.Count(request => request.Substring(2, 2) == "ED"));
        }

        [Fact]
        public void ReadsGiveTheErrorValueWhenNoInverterAnswers()
        {
            using (Inverter inverter = new Inverter(off: true))
            {
                RALLATOR.RALLATOR drive = new RALLATOR.RALLATOR();
                // Initialize still succeeds when the inverter is silent; only the reads and writes
                // that follow fail.
                Assert.True(drive.Initialize(inverter.Port));
                Assert.Equal(-9999, drive.Get_Speed());
                drive.Close();
            }
        }

        [Fact]
        public void WritesGiveTheErrorValueWhenNoInverterAnswers()
        {
            using (Inverter inverter = new Inverter(off: true))
            {
                RALLATOR.RALLATOR drive = new RALLATOR.RALLATOR();
                Assert.True(drive.Initialize(inverter.Port));
                Assert.Equal(-9999, drive.Set_Speed(1500));
                drive.Close();
            }
        }
    }
}
