/*
 * Drives one EMS acquisition controller at a time through its function commands and checks the
 * frames that land in its buffers, or the command bytes it queues. Most tests get a controller
 * from the shared plug-in factory, with its own index, set up a function, and read converted
 * frames with Next. Others build a receiver or controller directly and read private members
 * through reflection: the commands9063 queue, CalculForFeedbackLoop, instantTorque and ipv.
 * Renaming any of those members breaks these tests at run time, not at compile time.
 */
using System;
using System.Collections;
using System.Reflection;
using RaltaLia.Acq;
using RaltaLia.GarmeTec.Acq;
using RaltaLia.GarmeTec.PrivoTia;
using Xunit;
using static RaltaLia.Tests.Acq.AcqPlugin;

namespace RaltaLia.Tests.Acq
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, so these controllers and those
    /// of MeasurementTests never share the plug-in's factory at the same moment.
    /// </summary>
    [Collection(AcqPlugin.Collection)]
    public class FunctionTests
    {
        [Fact]
        public void EachFunctionOpensTakesItsSettingsAndItsDataComesBackConverted()
        {
            // Each function gets its own buffer, and the assertions below reach them by position.
            // buffers[8] must stay the synchroscope and buffers[9] the thyristors.
            LVAcqDataBuffer[] buffers =
            {
                Buffer(LVAcqDataType.EmsChopper), Buffer(LVAcqDataType.EmsPwmRectifier), Buffer(LVAcqDataType.EmsHomeEnergy),
                Buffer(LVAcqDataType.EmsStatCom), Buffer(LVAcqDataType.EmsSvc), Buffer(LVAcqDataType.EmsPmsm),
                Buffer(LVAcqDataType.EmsGeneratorCtrl), Buffer(LVAcqDataType.EmsDfig), Buffer(LVAcqDataType.EmsSynchroscope),
                Buffer(LVAcqDataType.EmsThyristor)
            };
            // The factory hands back the same controller for the same index (see
            // FactoryServesOneController…), so each test here uses an index no other test uses: 3
            // to 7 here, 0 to 2 in MeasurementTests.
            IEmsDaiController c = Start(3, buffers);

            // The simulator answers these functions' data requests with zero bytes: each frame
            // is their conversion, with the module index where the receiver adds it.
            c.OpenChoppers(); c.SetChopperType(LVEmsChopper.FunctionType.BoostChopper); c.SetChopperPower(true); c.RefreshChopper();
            // new float[5] is five zeros. The chopper's conversion of an all-zero reply has five
            // values and no module index.
            Assert.Equal(new float[5], Next(buffers[0]));
            c.OpenPwmRectifier(); c.SetPwmRectifierType(LVEmsPwmRectifier.FunctionType.ThreePhasePWMRectifier); c.SetPwmRectifierPower(true); c.RefreshPwmRectifier();
            Assert.Equal(new float[4], Next(buffers[1]));
            c.OpenHomeEnergy(); c.SetHomeEnergyPower(true); c.RefreshHomeEnergy();
            Assert.Equal(new float[] { -13, 0, 0, 0, 0, 0, 0 }, Next(buffers[2]));
            c.OpenStatCom(); c.SetStatComType(LVEmsStatCom.FunctionType.StatCom); c.SetStatComPower(true); c.RefreshStatCom();
            // The trailing 3 matches the index 3 given to Start.
            Assert.Equal(new float[] { 0, 0, 0, 0, 3 }, Next(buffers[3]));
            c.OpenSvc(); c.SetSvcPower(true); c.RefreshSvc(LVEmsGlobal.PoolAdding.IfNotAdded);
            Assert.Equal(new float[] { 0, 0, 0, 3 }, Next(buffers[4]));
            c.OpenPmsm(); c.SetPmsmType(LVEmsPmsm.FunctionType.PmsmController); c.SetPmsmPower(true); c.RefreshPmsm();
            Assert.Equal(new float[4], Next(buffers[5]));
            c.OpenGeneratorCtrl(); c.SetGeneratorCtrlPower(true); c.RefreshGeneratorCtrl(LVEmsGlobal.PoolAdding.IfNotAdded);
            Assert.Equal(new float[7], Next(buffers[6]));
            c.OpenDfig(); c.SetDfigType(LVEmsDfig.FunctionType.DfigSingleConverter); c.SetDfigPower(true); c.RefreshDfig();
            Assert.Equal(new float[7], Next(buffers[7]));
            // && stops at the first close that returns false, so a failure here does not say which
            // function refused to close.
            Assert.True(c.CloseChoppers() && c.ClosePwmRectifier() && c.CloseHomeEnergy() && c.CloseStatCom() && c.CloseSvc()
                && c.ClosePmsm() && c.CloseGeneratorCtrl() && c.CloseDfig());

            // Once powered by its init bytes, the simulated synchroscope compares E4 with E3:
            // phase difference, amplitudes (2048 for 800 V) and frequencies (in 0.01 Hz).
            c.SetSimulationParameter(2, Signal(LVEmsSignal.WaveForm.Sinus, 120, 60));
            // Parameter index 2 is E3 and index 3 is E4, counting from E1 at 0. π/6 is the 30
            // degrees expected first in the frame.
            c.SetSimulationParameter(3, Signal(LVEmsSignal.WaveForm.Sinus, 100, 60, Math.PI / 6));
            c.OpenSynchroscope(); c.SetSynchroscopeType(LVEmsSynchroscope.FunctionType.Synchroscope); c.SetSynchroscopePower(true); c.RefreshSynchroscope();
            // The amplitudes are traced at 2048 per 800 V. E4 at 100 V gives 100·2048/800 = 256,
            // and E3 at 120 V gives 307.2, stored as 307. 60 Hz in 0.01 Hz is 6000.
            Assert.Equal(new float[] { 30, 256, 307, 6000, 6000 }, Next(buffers[8]));
            c.CloseSynchroscope();

            // The simulated thyristors fire at the angle of their parameters when the init bytes
            // carry a firing function (0x40-0x4D) with the knob as the angle source: 90 degrees
            // is 2048 of 4095; then the three states and the two values of the parameters.
            c.OpenThyristors(); c.SetThyristorType(LVEmsThyristor.FunctionType.SinglePhaseBridge); c.SetThyristorPower(true);
            // The entries are the angle as text, three states, then three text values. Only "100"
            // and "200" show up in the frame.
            c.SetThyristorSimParam(new ArrayList { "90", true, false, true, "0", "100", "200" });
            c.RefreshThyristor();
            // 90/180·4095 = 2047.5 is sent as 2048. The states true, false, true read back as 1, 0
            // and 4. The final 3 is the module index.
            Assert.Equal(new float[] { 2048, 1, 0, 4, 100, 200, 3 }, Next(buffers[9]));

            // Outputs: the analog range is the module's; a direct-on-line starter leaves the
            // digital outputs unusable. No write to the module failed.
            c.OpenDigitalOutput(); c.SetDigitalOutputValue(0, true); c.SetAnalogOutputValue(0, 2048);
            Assert.True(c.GetDigitalOutputOpening());
            // 0xFFF is 4095, the same full scale as the thyristor angle above.
            Assert.Equal(0xFFF, c.GetOutputAOMax(0));
            Assert.True(c.IsDigitalOutputValid());
            // Changing only the thyristor type, while the output stays open, is enough to switch
            // IsDigitalOutputValid from true to false.
            c.SetThyristorType(LVEmsThyristor.FunctionType.DirectOnLineStarter);
            Assert.False(c.IsDigitalOutputValid());
            c.CloseThyristors(); c.CloseDigitalOutput();
            Assert.False(c.GetDigitalOutputOpening());
            Assert.Equal(0, c.Get9063NbDeconnection());
        }

        [Fact]
        public void AQueuedStartPulseKeepsItsStartBitWhenAnotherSettingFollows()
        {
            // The receiver's thread is not started, so the commands stay queued: type, start, amps.
            LVAcqEmsDaiDataReceiver receiver = new LVAcqEmsDaiDataReceiver();
            // The controller writes into this receiver's queue. Because the receiver's thread
            // never runs, every command stays in commands9063 to be inspected.
            LVThyristorController thyristors = new LVThyristorController(receiver);
            thyristors.SetThyristorType(LVEmsThyristor.FunctionType.DirectOnLineStarter);
            thyristors.SetThyristorStart();
            thyristors.SetThyristorMotorFullLoadAmps(1.2f);
            // Reflection on a private field: the name "commands9063" must match the receiver's
            // field exactly, or GetField returns null and the test fails with a
            // NullReferenceException.
            ArrayList queued = (ArrayList)typeof(LVAcqEmsDaiDataReceiver).GetField("commands9063", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(receiver);
            // queued[1] is the start command, second after the type. Bit 0x10 of byte 4 must still
            // be set after the amps command is queued behind it.
            Assert.Equal(16, ((LVEmsCommand)queued[1]).command[4] & 16);
        }

        [Fact]
        public void TheHomeEnergyFrameCarriesTheDCBusCutOffFrequency()
        {
            LVAcqEmsDaiDataReceiver receiver = new LVAcqEmsDaiDataReceiver();
            // 1200 is 0x04B0, so it is expected as frame[13] = 4 and frame[14] = 176: 4·256 + 176
            // = 1200.
            new LVHomeEnergyController(receiver).SetHomeEnergyDCBusCutOffFreq(1200);
            ArrayList queued = (ArrayList)typeof(LVAcqEmsDaiDataReceiver).GetField("commands9063", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(receiver);
            // The last queued command is the one the cut-off frequency produced.
            byte[] frame = ((LVEmsCommand)queued[queued.Count - 1]).command;
            Assert.Equal(1200, frame[13] * 256 + frame[14]);
        }

        [Fact]
        public void The8960SimulatorFramesCarryWhatItComputes()
        {
            // The power supply side (state 1) starts a 450 W lamp at 20 degrees: 2457 of 4095.
            Simul8960 simulator = new Simul8960();
            // State 1 selects the power-supply side and state 0 the load side (see the comments
            // below).
            simulator.Set8960SimParam(1);
            simulator.WriteCommand(new byte[] { 0, 0x0F, 0, 0 });
            ArrayList frame = simulator.GetSignals();
            // GetSignals returns boxed values, so each must be unboxed as byte before the
            // big-endian sum. Any other element type would throw InvalidCastException.
            Assert.Equal(2457, (byte)frame[9] * 256 + (byte)frame[10]);
            // The load side (state 0) sends the speed it was given: 1500 rpm.
            simulator.Set8960SimParam(0);
            // Bytes 0x05 and 0xDC carry the speed: 5·256 + 220 = 1500. The simulator returns it in
            // frame bytes 3 and 4.
            simulator.WriteCommand(new byte[] { 0, 0x0C, 2, 1, 0x05, 0xDC, 0, 0 });
            frame = simulator.GetSignals();
            Assert.Equal(1500, (byte)frame[3] * 256 + (byte)frame[4]);
        }

        [Fact]
        public void The8960TakesItsModesAndSetPointsAndSendsItsValues()
        {
            LVAcqDataBuffer buffer = Buffer(LVAcqDataType.Ems8960);
            IEmsDaiController c = Start(4, buffer);
            // Start8960 and Close8960 are reached through IController; this cast is how the test
            // gets to them.
            Assert.True(((IController)c).Start8960());

            // A positive DC voltage source at 50 V, started: eight values, the first the
            // source/load switch of the module (1 on the source side), plus 2 in a polled frame.
            c.Set8960LoadSwitch(false);
            c.SetSourceLoadSwitch(1);
            c.Set8960PowerSupplyType((int)LVEms8960.PowerSupplyType.DCVoltageSource);
            c.Set8960Polarity(LVEms8960.PolarityEnum.Positive);
            c.Set8960Voltage(50);
            c.Set8960OpStatus((int)LVEms8960.Power.Start);
            c.Refresh8960();
            float[] values = Next(buffer);
            Assert.Equal(8, values.Length);
            Assert.Equal(1, values[0]);
            // The polled frame's first value is the switch value plus 2.
            c.Poll8960();
            Assert.Equal(3, Next(buffer)[0]);

            // A wind turbine emulator on the load side.
            c.Set8960LoadSwitch(true);
            c.SetSourceLoadSwitch(0);
            c.Set8960LoadType((int)LVEms8960.LoadType.WindTurbine);
            c.Set8960WtWindSpeed(8);
            c.StartInFirmware(LVEms8960.Power.Start);
            // On the load side the switch value 0 comes back first.
            Assert.Equal(0, Next(buffer)[0]);
            // Stopping in firmware before Close8960 leaves the module stopped when the controller
            // closes.
            c.StartInFirmware(LVEms8960.Power.Stop);
            Assert.True(((IController)c).Close8960());
        }

        [Fact]
        public void AWindTurbineBehindAPulleyGivesTheSameTorqueOnEachTickBetweenFrames()
        {
            // 600 rpm in the 8960's frame, pulley ratio 2 (index 1), wind at 8 m/s: the 50 ms
            // feedback loop steps twice before the next frame.
            LV8960Controller c = new LV8960Controller(null, null) { LoadType = (int)LVEms8960.LoadType.WindTurbine };
            c.SetLoadSwitch(true);
            c.Set8960PulleyRatio(1);
            c.Set8960WtWindSpeed(8);
            byte[] frame = new byte[26];
            // The speed goes big-endian into bytes 22 and 23: 600 >> 8 = 2 and 600 & 0xFF = 88.
            frame[22] = 600 >> 8; frame[23] = 600 & 0xFF;
            c.ConvertData(frame, new float[8]);
            BindingFlags bf = BindingFlags.NonPublic | BindingFlags.Instance;
            // Each call runs one step of the private loop and then reads the torque it left
            // behind.
            Func<float> tick = () =>
            {
                typeof(LV8960Controller).GetMethod("CalculForFeedbackLoop", bf).Invoke(c, null);
                return (float)typeof(LV8960Controller).GetField("instantTorque", bf).GetValue(c);
            };
            // C# evaluates arguments left to right, so the first tick runs before the second.
            // Equal results mean the torque depends on the frame's speed, not on how many steps
            // ran.
            Assert.Equal(tick(), tick());
        }

        [Fact]
        public void SolarPanelCurrentsBuiltBeforeTheIrradianceIsSetAreThoseOf1000WPerM2()
        {
            // 30 strings in parallel, each about 0.106 A at short circuit.
            LV8960Controller c = new LV8960Controller(null, new LV8960Receiver());
            c.Set8960SpeNbrInParallel(30);
            // ipv is private; reading it right after the parallel count is set shows the currents
            // built before any irradiance call.
            float[] ipv = (float[])typeof(LV8960Controller).GetField("ipv", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
            // 30 strings at about 0.106 A each give about 3.18 A, inside 3.0–3.4.
            Assert.InRange(ipv[0], 3.0f, 3.4f);
        }

        [Fact]
        public void The8540TakesItsModeStartStopAndSetPointsAndSendsSpeedAndTorque()
        {
            LVAcqDataBuffer buffer = Buffer(LVAcqDataType.Ems8540);
            IEmsDaiController c = (IEmsDaiController)Factory.CreateMultiInstance(typeof(IEmsDaiController), 5, null);
            // The connection mode must be set before InitModules, which then succeeds on the
            // simulator.
            c.SetConnectionMode(ModuleConnectionMode.Simulation);
            c.SetPortCom8540(3);
            Assert.True(c.InitModules());
            ((IBufferController)c).AddBuffer(buffer);

            // Queued before the thread starts: repeated data requests are sent once.
            Assert.True(((IController)c).Start8540());
            c.Set8540Function(LVEms8540.Function.CSPrimeMoverCCW);
            c.Set8540Speed(1200);
            c.Set8540StartStop(LVEms8540.Power.Start);
            c.Refresh8540();
            // The second Refresh8540 queues the same data request again.
            c.Refresh8540();
            c.StartThread8540();
            // The counter-clockwise prime mover reports its 1200 rpm set point as −1200, with
            // torque 0.
            Assert.Equal(new float[] { -1200, 0 }, Next(buffer));
            // No second frame arrives within the wait passed to Next, so the duplicated request
            // produced one frame.
            Assert.Null(Next(buffer, 300));

            // The function is changed only while stopped, then started again.
            c.Set8540StartStop(LVEms8540.Power.Stop);
            c.Set8540Function(LVEms8540.Function.Torque2Quad);
            c.Set8540Torque(3);
            c.Set8540StartStop(LVEms8540.Power.Start);
            c.Refresh8540();
            // In the torque mode the speed value is 0 and the torque set point 3 comes back
            // second.
            Assert.Equal(new float[] { 0, 3 }, Next(buffer));
            c.Set8540StartStop(LVEms8540.Power.Stop);
            c.Refresh8540();
            Assert.Equal(new float[] { 0, 0 }, Next(buffer));
        }

        [Fact]
        public void InputsThatARunningFunctionUsesAreRefused()
        {
            // This controller is never initialised: the input checks run without any module.
            IEmsDaiController c = (IEmsDaiController)Factory.CreateMultiInstance(typeof(IEmsDaiController), 6, null);
            // Each function on, a metering input it uses, the error; then the function off.
            var cases = new (Action on, int input, LVEmsGlobal.ErrorType error, Action off)[]
            {
                (() => { c.SetChopperType(LVEmsChopper.FunctionType.BuckChopperHigh); c.SetChopperRefInput(LVEmsChopper.ReferenceInputEnum.AI1); c.SetChopperPower(true); },
                    8, LVEmsGlobal.ErrorType.CHOPPER_AI1, () => c.SetChopperPower(false)),
                (() => { c.SetPmsmType(LVEmsPmsm.FunctionType.PmsgController); c.SetPmsmPower(true); },
                    6, LVEmsGlobal.ErrorType.PMSM_I3, () => c.SetPmsmPower(false)),
                (() => { c.SetThyristorApplication(LVEmsThyristor.ApplicationType.HVDC); c.SetThyristorType(LVEmsThyristor.FunctionType.SinglePhaseBridge);
                         c.SetThyristorControlInput(LVEmsThyristor.ControlInputEnum.AI1); c.SetThyristorPower(true); },
                    8, LVEmsGlobal.ErrorType.HVDC_AI1, () => c.SetThyristorPower(false)),
                (() => { c.SetPwmRectifierType(LVEmsPwmRectifier.FunctionType.ThreePhasePWMRectifier); c.SetPwmRectifierPower(true); },
                    0, LVEmsGlobal.ErrorType.PWMRECT_E1, () => c.SetPwmRectifierPower(false)),
                (() => { c.SetSynchroscopeType(LVEmsSynchroscope.FunctionType.Synchroscope); c.SetSynchroscopePower(true); },
                    2, LVEmsGlobal.ErrorType.SYNC_E3, () => c.SetSynchroscopePower(false)),
                (() => c.SetHomeEnergyPower(true), 3, LVEmsGlobal.ErrorType.HOME_E4, () => c.SetHomeEnergyPower(false)),
                (() => { c.SetStatComType(LVEmsStatCom.FunctionType.StatCom); c.SetStatComPower(true); },
                    4, LVEmsGlobal.ErrorType.STATCOM_I1, () => c.SetStatComPower(false)),
                (() => c.SetSvcPower(true), 3, LVEmsGlobal.ErrorType.SVC_E4, () => c.SetSvcPower(false)),
                (() => c.OpenGeneratorCtrl(), 1, LVEmsGlobal.ErrorType.GENERATOR_E2, () => c.CloseGeneratorCtrl()),
                (() => { c.SetDfigType(LVEmsDfig.FunctionType.DfigSingleConverter); c.OpenDfig(); },
                    6, LVEmsGlobal.ErrorType.DFIG_I3, () => c.CloseDfig()),
            };
            // The order of each case matters. The metering start first passes with the function
            // off, so the later error comes from the function alone, and turning it off leaves the
            // next case clean.
            foreach (var clash in cases)
            {
                // Only input group 0 is replaced, with the single input under test.
                c.SetMeteringInputs(0, new ArrayList { clash.input });
                Assert.Equal(LVEmsGlobal.ErrorType.NO_ERROR, c.SetStartMeteringAcq(true));
                clash.on();
                Assert.Equal(clash.error, c.SetStartMeteringAcq(true));
                clash.off();
            }

            // The scope's inputs are checked too, and without validation the metering starts anyway.
            cases[0].on();
            c.SetScopeChInput(0, 13);
            Assert.Equal(LVEmsGlobal.ErrorType.CHOPPER_AI1, c.SetStartScopeAcq(true, 0));
            Assert.Equal(LVEmsGlobal.ErrorType.NO_ERROR, c.SetStartMeteringAcq(false));
            cases[0].off();

            // The DFIG's phasor and harmonic inputs are checked as its scope inputs are.
            c.OpenDfig();
            // Phasor input 6 is I3 with zero-based numbering, the same as metering.
            c.SetPhasorInput(6, LVEmsPhasor.OnOffEnumPhasor.On);
            Assert.Equal(LVEmsGlobal.ErrorType.DFIG_I3, c.SetStartPhasorAcq());
            // Harmonic inputs count from 1 (input 3 reads E3 in MeasurementTests), so 7 is I3
            // here.
            c.SetHarmonicInput(7);
            Assert.Equal(LVEmsGlobal.ErrorType.DFIG_I3, c.SetStartHarmonicAcq(true));
            c.CloseDfig();
        }

        [Fact]
        public void WithoutModulesTheControllerAnswersWithoutDevices()
        {
            // Outside simulation, with no module found (no index), nothing is opened.
            IEmsDaiController c = (IEmsDaiController)Factory.CreateMultiInstance(typeof(IEmsDaiController), 7, null);
            // In Connect mode no simulator is used. InitModules still returns true when it finds
            // no module.
            c.SetConnectionMode(ModuleConnectionMode.Connect);
            Assert.True(c.InitModules());
            c.SetInputRangeE(0, LVEmsGlobal.InputRangeE.Low);
            c.SetInputRangeI(0, LVEmsGlobal.InputRangeI.Low);
            // Without a module, the queries answer 0 and an empty serial number instead of
            // failing.
            Assert.Equal(0, c.Get9063FormFactor());
            Assert.Equal(0, c.Get9063RevisionBoard());
            Assert.Equal("", c.GetModuleSerialNumber());
        }
    }
}
