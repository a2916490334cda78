/*
 * Tests that AcqWrapped reads the identity, firmware, board revision, calibration, feature keys
 * and serial number of two simulated USB modules, and that it sends data packets with or without a
 * packet number and reads them back. The first two constructor arguments choose the module: 0,0 is
 * the 9063 and 1,0 is the 8960. The last test uses member 1, which does not exist.
 */
using System.Linq;
using RaltaLia.LorvaNo;
using Xunit;

namespace RaltaLia.Tests.Hardware
{
    /// <summary>
    /// AcqWrapped against the simulated modules of the WinUsbWrapper stand-in (stubs/WinUsbWrapper): a 9063 as device
    /// class 0 and an 8960 as class 1, each member 0. The expected values are what those modules hold. Tests that use
    /// the stand-in share its modules, so they belong to this collection.
    /// </summary>
    [Collection("USB modules")]
    public class AcqWrappedTests
    {
        [Fact]
        public void Reads9063IdentityCalibrationKeysAndSerialNumber()
        {
            AcqWrapped acq = new AcqWrapped(0, 0, 4000);
            Assert.True(acq.GetModuleValid());
            acq.ReadDeviceId(4);
            Assert.Equal(new uint[] { 9063, 0, 0x0102, 0, 0, 0 }, Enumerable.Range(0, 6).Select(i => acq.GetDeviceId(i)));
            Assert.Equal(0, acq.ReadFirmwareVersion(5, 16, 129));
            Assert.Equal(0x0301u, acq.GetFirmwareVersion());
            Assert.Equal(0x0102, acq.ReadRevisionBoard9063(18));
            Assert.Equal(1, acq.Get9063FormFactor(17));
            acq.ReadCalibratedValues();
            // The expected table gives 0x1000 + i at even indices and 0xF000 - i at odd ones:
            // index 1 is 0xEFFF and index 63 is 0xEFC1.
            Assert.Equal(new[] { 0x1000, 0xF000 - 1, 0x1000 + 32, 0xF000 - 63 }, new[] { 0, 1, 32, 63 }.Select(acq.GetCalibratedValues));
            // The erased key page reads alike in both halves, so each of the five passes must send the command again.
            uint[] keys = new uint[32];
            Assert.True(acq.GetFunctionality(keys, 9063));
            // An erased page still counts as a successful read; every key is all ones.
            Assert.All(keys, key => Assert.Equal(0xFFFFFFFFu, key));
            string sn = null;
            acq.GetModuleSerialNumber(ref sn);
            Assert.Equal("T906300", sn);
            acq.Dispose();
        }

        [Fact]
        public void Reads8960IdentityAndKeysAndSetsItsLanguageAndUnits()
        {
            AcqWrapped acq = new AcqWrapped(1, 0, 1000);
            Assert.True(acq.GetModuleValid());
            acq.ReadDeviceId(9);
            Assert.Equal(new uint[] { 8960, 0, 0x0103 }, Enumerable.Range(0, 3).Select(i => acq.GetDeviceId(i)));
            Assert.Equal(0, acq.ReadFirmwareVersion(3, 2, 131));
            Assert.Equal(0x0205u, acq.GetFirmwareVersion());
            Assert.Equal(0x0103, acq.ReadRevisionBoard8960(11));
            Assert.Equal(1, acq.Get8960FormFactor(21));
            bool calibrated = false, compensated = true, speedCalibrated = false;
            // Each flag starts opposite to its expected value, so the test shows the call writes
            // all three.
            acq.Get8960CalibrationState(17, ref calibrated, ref compensated, ref speedCalibrated);
            Assert.Equal(new[] { true, false, true }, new[] { calibrated, compensated, speedCalibrated });
            uint[] keys = new uint[32];
            Assert.True(acq.GetFunctionality(keys, 8960));
            Assert.Equal(Enumerable.Range(0, 32).Select(i => 0x89600000u + (uint)i), keys);
            // This raw write sets the settings. The four values read back below are its bytes
            // after the first: 2, 1, 3, 1.
            Assert.Equal(0, acq.WriteAcq(new byte[] { 1, 2, 1, 3, 1 }, 5, 1, false));
            acq.Read8960LangAndUnits(12);
            Assert.Equal(new[] { 2, 1, 3, 1 }, new[] { acq.GetLanguage(), acq.GetUnits(), acq.GetnScale(), acq.GetControl() });
            string sn = null;
            acq.GetModuleSerialNumber(ref sn);
            Assert.Equal("T896000", sn);
            acq.Dispose();
        }

        [Fact]
        public void DataPacketsGoOutNumberedOrPlainAndComeBack()
        {
            AcqWrapped acq = new AcqWrapped(0, 0, 2000);
            byte[] data = Enumerable.Range(0, 130).Select(i => (byte)(i + 7)).ToArray();
            byte[] back = new byte[133];
            // With numbering on, each 64-byte packet starts with a packet-number byte and carries
            // 63 data bytes. The 130 bytes go out as 63 + 63 + 4 in packets 0, 1 and 2, which is
            // 133 bytes in all.
            Assert.Equal(0, acq.WriteAcq(data, 130, 2, true));
            // Each read passes the number given to the matching write plus 0x80.
            Assert.Equal(0, acq.ReadAcq(133, back, 0x82));
            Assert.Equal(new byte[] { 0, 1, 2 }, new[] { back[0], back[64], back[128] });
            // Dropping every 64th byte leaves exactly the original data.
            Assert.Equal(data, back.Where((b, i) => i % 64 != 0));
            // Without numbering, the first 100 bytes come back unchanged.
            Assert.Equal(0, acq.WriteAcq(data, 100, 3, false));
            Assert.Equal(0, acq.ReadAcq(100, back, 0x83));
            Assert.Equal(data.Take(100), back.Take(100));
            // Nothing was written on 4, so this read must return a nonzero result.
            Assert.NotEqual(0, acq.ReadAcq(64, back, 0x84));
            acq.Dispose();
        }

        [Fact]
        public void AModuleNotThereIsInvalidAndGivesNoKeys()
        {
            AcqWrapped acq = new AcqWrapped(0, 1, 1000);
            Assert.False(acq.GetModuleValid());
            Assert.False(acq.GetFunctionality(new uint[32], 9063));
            acq.Dispose();
        }
    }
}
