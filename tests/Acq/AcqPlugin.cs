using System;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Threading;
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;
using RaltaLia.GarmeTec.PrivoTia;
using Xunit;

namespace RaltaLia.Tests.Acq
{
    /// <summary>
    /// The acquisition plug-in as the program reaches it: loaded by path from bin/ through
    /// LVAcqFactory, once per run (its factory opens the remoting port), the controller handed out
    /// by the factory for IEmsDaiController.
    /// </summary>
    internal static class AcqPlugin
    {
        /// <summary>
        /// The tests that use the plug-in run one at a time: its factory keeps its instances in a
        /// table for one caller at a time, as the program calls it.
        /// </summary>
        public const string Collection = "AcqPlugin";

        private static readonly Lazy<IFactory> factory = new Lazy<IFactory>(() =>
        {
            ServicePortWasFree = !IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Any(endPoint => endPoint.Port == 9165);
            return LVAcqFactory.CreateInstance(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RaltaLia.GarmeTec.Acq.dll"));
        });

        /// <summary>
        /// False when another program of this machine (the program itself, say) held the
        /// factory's port 9165 when the plug-in was loaded: the plug-in then runs without its
        /// remoting service.
        /// </summary>
        public static bool ServicePortWasFree { get; private set; }

        public static IFactory Factory => factory.Value;

        /// <summary>
        /// The controller of this index with its modules simulated (the 9063 simulator of index n
        /// reports the serial SIM(n + 1)), the buffers added and its three threads started.
        /// </summary>
        public static IEmsDaiController Start(int index, params LVAcqDataBuffer[] buffers)
        {
            IEmsDaiController controller = (IEmsDaiController)Factory.CreateMultiInstance(typeof(IEmsDaiController), index, null);
            controller.SetConnectionMode(ModuleConnectionMode.Simulation);
            controller.SetModule9063Index(index);
            Assert.True(controller.InitModules());
            foreach (LVAcqDataBuffer buffer in buffers)
                ((IBufferController)controller).AddBuffer(buffer);
            controller.StartThread9063();
            controller.StartThread8960();
            controller.StartThread8540();
            return controller;
        }

        public static LVAcqDataBuffer Buffer(LVAcqDataType type) => new LVAcqDataBuffer(type, 8);

        /// <summary>
        /// The next frame written into the buffer, as floats; null when none comes within the
        /// wait.
        /// </summary>
        public static float[] Next(LVAcqDataBuffer buffer, int waitMs = 10000)
        {
            for (int waited = 0; waited <= waitMs; waited += 20)
            {
                byte[] frame = buffer.Read();
                if (frame != null)
                {
                    float[] values = new float[frame.Length / 4];
                    System.Buffer.BlockCopy(frame, 0, values, 0, values.Length * 4);
                    return values;
                }
                Thread.Sleep(20);
            }
            return null;
        }

        public static LVEmsSignal Signal(LVEmsSignal.WaveForm waveForm, double amplitude, double frequency, double phase = 0)
        {
            return new LVEmsSignal { waveForm = waveForm, amplitude = amplitude, frequency = frequency, phase = phase };
        }

        /// <summary>
        /// count samples of one scope channel or metering input from a frame.
        /// </summary>
        public static float[] Slice(float[] frame, int start, int count)
        {
            float[] samples = new float[count];
            Array.Copy(frame, start, samples, 0, count);
            return samples;
        }
    }
}
