/*
 * Runs the measuring instruments of one simulated controller and checks the physics of their
 * frames. The class fixture is created once and shared by every test in MeasurementTests, so
 * controller 0, its buffers and its simulated signals persist from test to test. Each test selects
 * inputs, starts an acquisition, takes the next frame with Next, cuts it into per-input slices,
 * and recomputes rms, power, phase or frequency with LVMeteringCalcul or BrireTroCalcul.
 * Simulation parameters set by one test stay set for the following ones.
 */
using System;
using System.Collections;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using RaltaLia.Acq;
using RaltaLia.AcqInterfaces;
using RaltaLia.GarmeTec.PrivoTia;
using Xunit;
using static RaltaLia.Tests.Acq.AcqPlugin;

namespace RaltaLia.Tests.Acq
{
    /// <summary>
    /// Controller 0, its 9063 simulated with E1 = 100 V and I1 = 2 A lagging by 30 degrees, at
    /// 60 Hz, and a buffer for each measuring instrument.
    /// </summary>
    public class MeasurementFixture
    {
        internal readonly LVAcqDataBuffer Scope = AcqPlugin.Buffer(LVAcqDataType.EmsScope);
        internal readonly LVAcqDataBuffer Metering = AcqPlugin.Buffer(LVAcqDataType.EmsMetering);
        internal readonly LVAcqDataBuffer Phasor = AcqPlugin.Buffer(LVAcqDataType.EmsPhasor);
        internal readonly LVAcqDataBuffer Harmonic = AcqPlugin.Buffer(LVAcqDataType.EmsHarmonic);
        internal readonly LVAcqDataBuffer SeriesCompensation = AcqPlugin.Buffer(LVAcqDataType.EmsSeriesCompensation);
        internal readonly IEmsDaiController Controller;

        public MeasurementFixture()
        {
            // Start receives controller index 0 and every buffer its instruments write to.
            Controller = Start(0, Scope, Metering, Phasor, Harmonic, SeriesCompensation);
            // Parameter index 0 is E1 and index 4 is I1. As the assertions show, the amplitude
            // given is read back as the rms value.
            Controller.SetSimulationParameter(0, Signal(LVEmsSignal.WaveForm.Sinus, 100, 60));
            // A phase of −π/6 puts I1 30 degrees behind E1.
            Controller.SetSimulationParameter(4, Signal(LVEmsSignal.WaveForm.Sinus, 2, 60, -Math.PI / 6));
        }
    }

    [Collection(AcqPlugin.Collection)]
    public class MeasurementTests : IClassFixture<MeasurementFixture>
    {
        private readonly MeasurementFixture m;
        /// <summary>
        /// Eight cycles, the window of SetNbCycles(8) in the metering test.
        /// </summary>
        private readonly LVMeteringCalcul normal = new LVMeteringCalcul(LVEmsGlobal.SamplingWindow.Normal8Cycles);

        public MeasurementTests(MeasurementFixture fixture)
        {
            m = fixture;
        }

        [Fact]
        public void SimulatedModuleReportsItsSerialAndFirmware()
        {
            int version = -1;
            m.Controller.GetFirmwareVersion(9063, ref version);
            // Controller 0 reports SIM1; controller 1 reports SIM2 further down.
            Assert.Equal("SIM1", m.Controller.GetModuleSerialNumber());
            Assert.Equal(0, version);
        }

        [Fact]
        public void ScopeFrameHoldsTheSimulatedWaveform()
        {
            // Parameter 1 is E2, and scope input 2 reads it.
            m.Controller.SetSimulationParameter(1, Signal(LVEmsSignal.WaveForm.Triangle, 50, 60));
            m.Controller.SetScopeChInput(0, 2);
            m.Controller.SetTimeBase(0.05f);
            Assert.Equal(LVEmsGlobal.ErrorType.NO_ERROR, m.Controller.SetStartScopeAcq(true, 0));

            float[] frame = Next(m.Scope);
            // The first value is the 1024 samples per channel, followed by nine blocks of 1024.
            Assert.Equal(9 * 1024 + 1, frame.Length);
            Assert.Equal(1024, frame[0]);
            float[] e2 = Slice(frame, 1, 1024);
            LVMeteringCalcul extended = new LVMeteringCalcul(LVEmsGlobal.SamplingWindow.Extended);
            Assert.InRange(extended.CalculEI(LVEmsGlobal.EIMode.AC, e2), 49, 51);
            // A triangle's crest factor is √3 ≈ 1.732. Its rms of 50 therefore also shows the
            // parameter is taken as rms.
            Assert.InRange(extended.CalculEI(LVEmsGlobal.EIMode.CF, e2), 1.70, 1.76);
            // 1024 samples over 0.05 s give about 48.8 µs per sample; 0.05 s holds three cycles at
            // 60 Hz.
            Assert.InRange(new BrireTroCalcul(e2).CalculFrequency(0.05 / 1024), 59.5, 60.5);
        }

        [Fact]
        public void MeteringFrameMeasuresVoltagePowerAndPhase()
        {
            m.Controller.SetBaseFrequency(0, 60);
            m.Controller.SetNbCycles(8);
            m.Controller.SetMeteringInputs(0, new ArrayList { 0 });
            m.Controller.SetMeteringInputs(1, new ArrayList { 4 });
            Assert.Equal(LVEmsGlobal.ErrorType.NO_ERROR, m.Controller.SetStartMeteringAcq(true));

            // 2048 samples of each input in the order E1, I1, E2, ..., then the encoder and the
            // module index.
            float[] frame = Next(m.Metering);
            // Sixteen input slots of 2048 samples, plus the encoder and module index values.
            Assert.Equal(16 * 2048 + 2, frame.Length);
            float[] e1 = Slice(frame, 0, 2048), i1 = Slice(frame, 2048, 2048);
            Assert.InRange(normal.CalculEI(LVEmsGlobal.EIMode.AC, e1), 99.5, 100.5);
            // P = 100 V · 2 A · cos 30° ≈ 173.2 W.
            Assert.InRange(normal.CalculPQS(LVEmsGlobal.PQSMode.P, e1, i1), 171, 175.5);
            Assert.InRange(normal.CalculPhase(e1, i1), -30.5, -29.5);
            // The third slot holds E2, which is not among the selected metering inputs, so its rms
            // is 0.
            Assert.Equal(0f, normal.CalculEI(LVEmsGlobal.EIMode.AC, Slice(frame, 4096, 2048)), 3);
        }

        [Fact]
        public void PhasorFrameGivesRmsAngleAndFrequencyOfEachInput()
        {
            m.Controller.SetPhasorInput(0, LVEmsPhasor.OnOffEnumPhasor.On);
            m.Controller.SetPhasorInput(4, LVEmsPhasor.OnOffEnumPhasor.On);
            m.Controller.SetPhasorRef(0);
            Assert.Equal(LVEmsGlobal.ErrorType.NO_ERROR, m.Controller.SetStartPhasorAcq());

            // rms, angle and frequency of E1-E4 then I1-I4.
            float[] frame = Next(m.Phasor);
            // Three values for each of the eight inputs, so I1 starts at 4·3 = 12.
            Assert.Equal(24, frame.Length);
            Assert.InRange(frame[0], 99.5, 100.5);
            Assert.InRange(frame[12], 1.99, 2.01);
            Assert.InRange(frame[2], 59.5, 60.5);
            // Adding 360 before the modulo keeps the difference positive whatever the wrap. For
            // example, 0 − (−30) = 30, and 330 − 300 = 30.
            Assert.InRange((frame[1] - frame[13] + 360) % 360, 29.5, 30.5);
        }

        [Fact]
        public void HarmonicFrameGivesTheHarmonicsOfASquareWave()
        {
            m.Controller.SetSimulationParameter(2, Signal(LVEmsSignal.WaveForm.Square, 100, 60));
            m.Controller.SetFundamentalFreq(60);
            m.Controller.SetHarmonicInput(3);
            Assert.Equal(LVEmsGlobal.ErrorType.NO_ERROR, m.Controller.SetStartHarmonicAcq(true));

            // DC, harmonics 1 to 40 in rms, distortion against the total and the fundamental.
            float[] frame = Next(m.Harmonic);
            Assert.Equal(43, frame.Length);
            // A square wave of amplitude 100 has a fundamental peak of 4·100/π. Its rms is that
            // divided by √2, ≈ 90.03.
            double fundamental = 4 * 100 / Math.PI / Math.Sqrt(2);
            Assert.InRange(frame[1], fundamental - 0.5, fundamental + 0.5);
            // The third harmonic is a third of the fundamental, ≈ 30.01. The second is absent from
            // a square wave, which the next line checks.
            Assert.InRange(frame[3], fundamental / 3 - 0.5, fundamental / 3 + 0.5);
            Assert.True(frame[2] < 1);
            // The distortion of an ideal square wave: sqrt(pi^2 / 8 - 1).
            Assert.InRange(frame[42], 47.5, 49.5);
        }

        [Fact]
        public void SeriesCompensationFrameIsTheScaledMeteringInputs()
        {
            m.Controller.SetBaseFrequency(8, 60);
            m.Controller.SetSCNbCycles(8);
            // E1 and I1 again, so the phase between the first two slots stays −30 degrees.
            m.Controller.SetSCInputs(0, new ArrayList { 0, 4 });
            Assert.Equal(LVEmsGlobal.ErrorType.NO_ERROR, m.Controller.SetStartSCAcq(true));

            // The inputs of the metering frame, each sample times 3536.
            float[] frame = Next(m.SeriesCompensation);
            Assert.Equal(16 * 2048 + 1, frame.Length);
            // The rms scales with the samples: 3536·100 for the simulated 100 V.
            Assert.InRange(normal.CalculEI(LVEmsGlobal.EIMode.AC, Slice(frame, 0, 2048)), 3536 * 99.5, 3536 * 100.5);
            Assert.InRange(normal.CalculPhase(Slice(frame, 0, 2048), Slice(frame, 2048, 2048)), -30.5, -29.5);
        }

        [Fact]
        public void TooManyInputsAreRefused()
        {
            // Controller 2 is never initialised; the limits are checked before anything is
            // acquired.
            IEmsDaiController controller = (IEmsDaiController)Factory.CreateMultiInstance(typeof(IEmsDaiController), 2, null);
            // Scope: 8 inputs at 10 us a sample leave fewer than 256 samples per input.
            for (int channel = 0; channel < 8; channel++)
                controller.SetScopeChInput(channel, channel + 1);
            controller.SetTimeBase(0.0001f);
            Assert.Equal(LVEmsGlobal.ErrorType.SCOPE_TOO_MANY_CHANNELS, controller.SetStartScopeAcq(true, 0));
            // Metering: 16 inputs of 2048 samples are more than the 16384 of a frame.
            controller.SetMeteringInputs(0, new ArrayList { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 11, 12, 13, 14, 15 });
            // 16·2048 = 32768 samples, twice the 16384 a frame holds.
            Assert.Equal(LVEmsGlobal.ErrorType.METERING_TOO_MANY_INPUTS, controller.SetStartMeteringAcq(false));
        }

        [Fact]
        public void FactoryServesOneControllerAndDisposeStopsIt()
        {
            LVAcqDataBuffer scope = AcqPlugin.Buffer(LVAcqDataType.EmsScope);
            IEmsDaiController controller = Start(1, scope);
            // Asking the factory again for index 1 returns the instance Start already created.
            Assert.Same(controller, Factory.CreateMultiInstance(typeof(IEmsDaiController), 1, null));

            // The remoting service on this machine hands out the same controllers (unless another
            // program held its port).
            if (ServicePortWasFree)
            {
                ChannelServices.RegisterChannel(new TcpClientChannel(), false);
                // Activator.GetObject only builds a proxy; the first remote call is the one that
                // reaches the service.
                IFactory service = (IFactory)Activator.GetObject(typeof(IFactory), "tcp://127.0.0.1:9165/GarmeTecAcq.rem");
                Assert.Equal("SIM2", ((IEmsDaiController)service.CreateMultiInstance(typeof(IEmsDaiController), 1, null)).GetModuleSerialNumber());
                // It listens on this machine's loopback alone.
                Assert.All(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpListeners().Where(endPoint => endPoint.Port == 9165),
                    endPoint => Assert.True(IPAddress.IsLoopback(endPoint.Address)));
            }

            // Once disposed, its simulator back, it acquires nothing until its thread is started
            // again.
            controller.Dispose();
            // After Dispose the controller can be initialised again, but acquisition waits for its
            // thread.
            Assert.True(controller.InitModules());
            controller.SetScopeChInput(0, 1);
            controller.SetTimeBase(0.05f);
            controller.SetStartScopeAcq(true, 0);
            Assert.Null(Next(scope, 1000));
            // Starting the 9063's thread again releases the scope request already made.
            controller.StartThread9063();
            Assert.NotNull(Next(scope));
            // The second Dispose leaves the shared controller 1 stopped for any later use.
            controller.Dispose();
        }
    }
}
