/*
 * Wraps one acquisition module behind the GarmeTecPtsServer interface. Connect opens an AcqWrapped
 * handle for the 9063 or 8960 modules, or a RALLATOR object for the 8540. For the wrapped modules
 * it caches the device ID, form factor, board revision and firmware version, and for the 9063 it
 * also loads the inherited calibration limits. ReadAcq and WriteAcq then send work to whichever
 * handle Connect created, so Connect must run first and the module type it received decides which
 * members can be used. The getters return cached values and do not query the device again.
 */
using RALLATOR;
using RaltaLia.GarmeTec.PrivoTia;
using RaltaLia.LorvaNo;

namespace RaltaLia.GarmeTec.Acq
{
    internal class GarmeTecPtsAcq : GarmeTecPtsServer
    {
        /// <summary>
        /// Created by Connect for the 9063 and 8960 modules only, and stays null for the 8540.
        /// </summary>
        private AcqWrapped acqWrapped;
        /// <summary>
        /// Created by Connect for the 8540 only, and used directly by the four-byte ReadAcq and the
        /// 8540 commands in WriteAcq.
        /// </summary>
        private RALLATOR.RALLATOR dll8540;
        private LVEmsGlobal.Module module;
        private int firmwareVersion;
        private byte formFactor9063;
        private byte formFactor8960;
        private int revBoard9063;
        private int revBoard8960;
        private int language;
        private int units;
        private int nScale;
        private int control;
        private int portCom8540;
        /// <summary>
        /// Starts true, and Connect recomputes it only for the 9063 and 8960, so an 8540 connection
        /// leaves it unchanged.
        /// </summary>
        private bool deviceIdValid = true;
        /// <summary>
        /// Connect zeroes all three words first, so after an 8540 connection they read 0.
        /// </summary>
        private uint[] deviceId = new uint[3];

        /// <summary>
        /// Connects immediately, and Connect's return value is discarded here.
        /// </summary>
        public GarmeTecPtsAcq(LVEmsGlobal.Module moduleType, int moduleIndex)
        {
            Connect(moduleType, moduleIndex);
        }

        /// <summary>
        /// Disposes or closes any earlier handle before opening a new one, so calling it again
        /// switches modules. Returns the status from ReadFirmwareVersion for the 9063, and 0 for
        /// the 8960, the 8540 or an unlisted module.
        /// </summary>
        public override int Connect(LVEmsGlobal.Module moduleType, int moduleIndex)
        {
            // array receives the 64 calibration words, and array2 receives the three check words
            // for the device ID.
            int[] array = new int[64];
            uint[] array2 = new uint[3];
            int result = 0;
            deviceId[0] = 0u;
            deviceId[1] = 0u;
            deviceId[2] = 0u;
            if (acqWrapped != null)
            {
                acqWrapped.Dispose();
                acqWrapped = null;
            }
            if (dll8540 != null)
            {
                dll8540.Close();
                dll8540 = null;
            }
            module = moduleType;
            switch (module)
            {
                case LVEmsGlobal.Module.Module9063:
                    acqWrapped = new AcqWrapped((int)module, moduleIndex, 4000);
                    acqWrapped.ReadDeviceId(4);
                    // Entries 0..2 are the ID words and entries 3..5 are their check words.
                    for (int j = 0; j < 3; j++)
                    {
                        deviceId[j] = acqWrapped.GetDeviceId(j);
                        array2[j] = acqWrapped.GetDeviceId(j + 3);
                    }
                    deviceIdValid = true;
                    // The ID counts as valid only if hash32shiftmult of each word equals its check
                    // word, and a single mismatch clears the flag.
                    for (int k = 0; k < 3; k++)
                    {
                        if (Utils.hash32shiftmult(deviceId[k]) != array2[k])
                        {
                            deviceIdValid = false;
                        }
                    }
                    formFactor9063 = acqWrapped.Get9063FormFactor(17);
                    revBoard9063 = acqWrapped.ReadRevisionBoard9063(18);
                    result = acqWrapped.ReadFirmwareVersion(5, 16, 129);
                    firmwareVersion = (int)acqWrapped.GetFirmwareVersion();
                    acqWrapped.ReadCalibratedValues();
                    for (int l = 0; l < 64; l++)
                    {
                        array[l] = acqWrapped.GetCalibratedValues(l);
                    }
                    // Words 0..31 hold four values per digital input channel, in the order
                    // low-min, low-max, high-min, high-max. For example, channel 2 uses
                    // array[8..11].
                    for (int m = 0; m < 8; m++)
                    {
                        inputLowMin[m] = array[m * 4];
                        inputLowMax[m] = array[m * 4 + 1];
                        inputHighMin[m] = array[m * 4 + 2];
                        inputHighMax[m] = array[m * 4 + 3];
                    }
                    // Words 32..47 hold min/max pairs for the eight analog inputs. For example,
                    // channel 3 takes array[38] and array[39].
                    for (int n = 0; n < 8; n++)
                    {
                        inputAIMin[n] = array[32 + n * 2];
                        inputAIMax[n] = array[32 + n * 2 + 1];
                    }
                    // Words 48..51 hold min/max pairs for the two analog outputs, and words 52..63
                    // are read but not stored.
                    for (int num = 0; num < 2; num++)
                    {
                        outputAOMin[num] = array[48 + num * 2];
                        outputAOMax[num] = array[48 + num * 2 + 1];
                    }
                    break;
                // Reads ID, form factor, revision and firmware like the 9063 path but skips
                // calibration, so the inherited limit arrays keep whatever they already held
                // (zeros on a new object).
                case LVEmsGlobal.Module.Module8960:
                    acqWrapped = new AcqWrapped((int)module, moduleIndex, 1000);
                    acqWrapped.ReadDeviceId(9);
                    for (int num2 = 0; num2 < 3; num2++)
                    {
                        deviceId[num2] = acqWrapped.GetDeviceId(num2);
                        array2[num2] = acqWrapped.GetDeviceId(num2 + 3);
                    }
                    deviceIdValid = true;
                    for (int num3 = 0; num3 < 3; num3++)
                    {
                        if (Utils.hash32shiftmult(deviceId[num3]) != array2[num3])
                        {
                            deviceIdValid = false;
                        }
                    }
                    formFactor8960 = acqWrapped.Get8960FormFactor(21);
                    revBoard8960 = acqWrapped.ReadRevisionBoard8960(11);
                    // Its status is ignored, so Connect returns 0 for this module.
                    acqWrapped.ReadFirmwareVersion(3, 2, 131);
                    firmwareVersion = (int)acqWrapped.GetFirmwareVersion();
                    break;
                case LVEmsGlobal.Module.Module8540:
                    // No port is opened here; the Initialize8540 command in WriteAcq uses the port
                    // given to SetPortCom8540.
                    dll8540 = new RALLATOR.RALLATOR();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Closes whichever handles exist but keeps the references.
        /// </summary>
        public override void Dispose()
        {
            if (dll8540 != null)
            {
                dll8540.Close();
            }
            if (acqWrapped != null)
            {
                acqWrapped.Dispose();
            }
        }

        /// <summary>
        /// Reports success when the wrapped read returns 0. After a successful 9063 read the
        /// timeout goes back to 2000, replacing any longer value that SetInitTable set.
        /// </summary>
        public override bool ReadAcq(int length, byte[] data, byte endPoint)
        {
            bool result = true;
            result = (acqWrapped.ReadAcq(length, data, endPoint) == 0);
            if (module == LVEmsGlobal.Module.Module9063 & result)
            {
                acqWrapped.SetTimeOut(2000);
            }
            return result;
        }

        /// <summary>
        /// Packs speed and torque ×100 into four big-endian bytes, so data needs at least four
        /// bytes. For example, speed 1800 and torque 12.34 give num3 = 1234 and the bytes
        /// 0x07,0x08,0x04,0xD2. Only values from 0 to 65535 survive the two-byte split.
        /// </summary>
        public override bool ReadAcq(byte[] data)
        {
            double num = dll8540.Get_TorqueMetricActual();
            int num2 = dll8540.Get_Speed();
            int num3 = (int)(num * 100.0);
            data[0] = (byte)(num2 / 256);
            data[1] = (byte)(num2 % 256);
            data[2] = (byte)(num3 / 256);
            data[3] = (byte)(num3 % 256);
            return true;
        }

        /// <summary>
        /// Sends each command either to the wrapped handle, with a fourth argument of 1 to 4 chosen
        /// by command group, or to the 8540 object, and returns true when the resulting status is
        /// 0. Unlisted commands set 99 and so return false, while the Ask…Data and Waiting… group
        /// sends nothing and returns true.
        /// </summary>
        public override bool WriteAcq(LVEmsCommand cmd)
        {
            // Only the SetInitTable branch uses this value, and 2000 is the base it adds to.
            float num = 2000f;
            int num2;
            switch (cmd.name)
            {
                default:
                    num2 = 99;
                    break;
                case LVEmsGlobal.Commands.AskChopperData:
                case LVEmsGlobal.Commands.AskThyristorData:
                case LVEmsGlobal.Commands.WaitingScopeData:
                case LVEmsGlobal.Commands.AskPwmRectifierData:
                case LVEmsGlobal.Commands.AskHomeEnergyData:
                case LVEmsGlobal.Commands.AskStatComData:
                case LVEmsGlobal.Commands.AskPmsmData:
                case LVEmsGlobal.Commands.AskGeneratorCtrlData:
                case LVEmsGlobal.Commands.AskSvcData:
                case LVEmsGlobal.Commands.AskSynchroscopeData:
                case LVEmsGlobal.Commands.WaitingMeteringData:
                case LVEmsGlobal.Commands.AskDfigData:
                case LVEmsGlobal.Commands.Ask8540Data:
                    num2 = 0;
                    break;
                // The timeout is stretched only when command[5] is positive (so no division by
                // zero) and the write succeeded, and the command must hold at least six bytes.
                // Example: bytes 4 and 5 both 1 give 256000; bytes 0,1 = 1,243 give 500; bytes 2,3
                // = 1,244 give 500. Then 256000·500·500/7.2e7 ≈ 888.9, plus 2000 is 2888.9, which
                // the int cast truncates to 2888.
                case LVEmsGlobal.Commands.SetInitTable:
                    num2 = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 1, false);
                    if (cmd.command[5] > 0 && num2 == 0)
                    {
                        num = (float)cmd.command[4] / (float)cmd.command[5] * 256f * 1000f;
                        num = num * (float)(cmd.command[0] * 256 + cmd.command[1] + 1) * (float)(cmd.command[2] * 256 + cmd.command[3]) / 7.2E+07f;
                        num += 2000f;
                        acqWrapped.SetTimeOut((int)num);
                    }
                    break;
                // Same argument 1 as SetInitTable, but the timeout is left as it is.
                case LVEmsGlobal.Commands.SetOutputTable:
                case LVEmsGlobal.Commands.SetInitTableForPhasorRef:
                case LVEmsGlobal.Commands.SetInit8960:
                case LVEmsGlobal.Commands.Ask8960Data:
                case LVEmsGlobal.Commands.Ask8960Switch:
                case LVEmsGlobal.Commands.CloseLVDAM:
                case LVEmsGlobal.Commands.Ask8960Speed:
                case LVEmsGlobal.Commands.SetFrictionCompensationMode:
                case LVEmsGlobal.Commands.SetCopyDefaultFriction:
                case LVEmsGlobal.Commands.Start8960:
                case LVEmsGlobal.Commands.Close8960:
                case LVEmsGlobal.Commands.OverwriteFrictionLUT:
                case LVEmsGlobal.Commands.Set8960LanguageAndUnits:
                case LVEmsGlobal.Commands.SetRelayOrEncoderTable:
                case LVEmsGlobal.Commands.WatchDog9063:
                case LVEmsGlobal.Commands.AskFlagForData:
                case LVEmsGlobal.Commands.DigitalOutput:
                case LVEmsGlobal.Commands.SetCancelFrictionCompensationMode:
                case LVEmsGlobal.Commands.SetInertiaCalibrationMode:
                case LVEmsGlobal.Commands.SetCancelInertiaCalibrationMode:
                case LVEmsGlobal.Commands.Ask8960Irradiance:
                case LVEmsGlobal.Commands.SetkVrpmCalibrationMode:
                case LVEmsGlobal.Commands.SetCancelkVrpmCalibrationMode:
                    num2 = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 1, false);
                    break;
                // These commands use argument 2.
                case LVEmsGlobal.Commands.AskScopeData:
                case LVEmsGlobal.Commands.AskPhasorData:
                case LVEmsGlobal.Commands.AskMeteringData:
                case LVEmsGlobal.Commands.AskPhasorRef:
                case LVEmsGlobal.Commands.AskHarmonicData:
                case LVEmsGlobal.Commands.SetLookup8960:
                case LVEmsGlobal.Commands.AskHarmonicDataAutomatic:
                case LVEmsGlobal.Commands.AskScopeInterrupt:
                case LVEmsGlobal.Commands.SetFrictionLookup8960:
                case LVEmsGlobal.Commands.AskScopeHardData:
                case LVEmsGlobal.Commands.AskSeriesCompensationData:
                    num2 = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 2, false);
                    break;
                // SetInitControl and the next group use argument 3.
                case LVEmsGlobal.Commands.SetInitControl:
                    num2 = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 3, false);
                    break;
                case LVEmsGlobal.Commands.SetInitThyristor:
                case LVEmsGlobal.Commands.OpenChopper:
                case LVEmsGlobal.Commands.CloseChopper:
                case LVEmsGlobal.Commands.OpenThyristor:
                case LVEmsGlobal.Commands.CloseThyristor:
                case LVEmsGlobal.Commands.OpenPwmRectifier:
                case LVEmsGlobal.Commands.ClosePwmRectifier:
                case LVEmsGlobal.Commands.OpenHomeEnergy:
                case LVEmsGlobal.Commands.CloseHomeEnergy:
                case LVEmsGlobal.Commands.OpenStatCom:
                case LVEmsGlobal.Commands.CloseStatCom:
                case LVEmsGlobal.Commands.OpenPmsm:
                case LVEmsGlobal.Commands.ClosePmsm:
                case LVEmsGlobal.Commands.OpenGeneratorCtrl:
                case LVEmsGlobal.Commands.CloseGeneratorCtrl:
                case LVEmsGlobal.Commands.SetInitSvc:
                case LVEmsGlobal.Commands.OpenSvc:
                case LVEmsGlobal.Commands.CloseSvc:
                case LVEmsGlobal.Commands.OpenSynchroscope:
                case LVEmsGlobal.Commands.CloseSynchroscope:
                case LVEmsGlobal.Commands.OpenDfig:
                case LVEmsGlobal.Commands.CloseDfig:
                    num2 = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 3, false);
                    break;
                // These commands use argument 4.
                case LVEmsGlobal.Commands.Ask8960SpeedsForInertia:
                case LVEmsGlobal.Commands.FlashTorqueValues:
                case LVEmsGlobal.Commands.Ask8960kVrpm:
                case LVEmsGlobal.Commands.Write8960kVrpm:
                    num2 = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 4, false);
                    break;
                // The 8540 commands report success without checking a result, and they need
                // Connect to have been called with Module8540 so that dll8540 exists.
                case LVEmsGlobal.Commands.Initialize8540:
                    // portCom8540 is 0 unless SetPortCom8540 was called first.
                    dll8540.Initialize(portCom8540);
                    num2 = 0;
                    break;
                case LVEmsGlobal.Commands.SetTorqueMode8540:
                    dll8540.Set_TorqueMode();
                    num2 = 0;
                    break;
                case LVEmsGlobal.Commands.SetSpeedMode8540:
                    dll8540.Set_SpeedMode();
                    num2 = 0;
                    break;
                case LVEmsGlobal.Commands.StartTorque8540:
                    dll8540.Start_Torque();
                    num2 = 0;
                    break;
                case LVEmsGlobal.Commands.StartSpeedForward8540:
                    dll8540.Start_Speed_Forward();
                    num2 = 0;
                    break;
                case LVEmsGlobal.Commands.StartSpeedReverse8540:
                    dll8540.Start_Speed_Reverse();
                    num2 = 0;
                    break;
                case LVEmsGlobal.Commands.StopTorque8540:
                    dll8540.Stop_TorqueMode();
                    num2 = 0;
                    break;
                case LVEmsGlobal.Commands.StopSpeed8540:
                    dll8540.Stop_SpeedMode();
                    num2 = 0;
                    break;
                // Big-endian from the first two command bytes. For example, 0x05,0xDC gives 1500.
                case LVEmsGlobal.Commands.Set8540Speed:
                    dll8540.Set_Speed(cmd.command[0] * 256 + cmd.command[1]);
                    num2 = 0;
                    break;
                case LVEmsGlobal.Commands.Set8540Torque:
                    dll8540.Set_TorqueMetric(cmd.command[0] * 256 + cmd.command[1]);
                    num2 = 0;
                    break;
            }
            return num2 == 0;
        }

        /// <summary>
        /// Fills the cache read by the four Get8960… getters, which return 0 until this runs.
        /// </summary>
        public void Read8960LangAndUnits()
        {
            acqWrapped.Read8960LangAndUnits(12);
            language = acqWrapped.GetLanguage();
            units = acqWrapped.GetUnits();
            nScale = acqWrapped.GetnScale();
            control = acqWrapped.GetControl();
        }

        /// <summary>
        /// The three flags are written through the ref parameters.
        /// </summary>
        public void Get8960CalibrationState(ref bool calibrated, ref bool compensated, ref bool speedCalibrated)
        {
            acqWrapped.Get8960CalibrationState(17, ref calibrated, ref compensated, ref speedCalibrated);
        }

        public void SendCustomCmd()
        {
            acqWrapped.SendCustomCmd(18);
        }

        /// <summary>
        /// Both firmware-update methods pass 170 to the same wrapped handle, so they differ only by
        /// name.
        /// </summary>
        public void UpdateFirmwareAuto8960()
        {
            acqWrapped.UpdateFirmwareAuto(170);
        }

        public void UpdateFirmwareAuto9063()
        {
            acqWrapped.UpdateFirmwareAuto(170);
        }

        public byte Get9063FormFactor()
        {
            return formFactor9063;
        }

        public byte Get8960FormFactor()
        {
            return formFactor8960;
        }

        public int Get9063RevisionBoard()
        {
            return revBoard9063;
        }

        public int Get8960RevisionBoard()
        {
            return revBoard8960;
        }

        public bool ValidateDeviceId()
        {
            return deviceIdValid;
        }

        /// <summary>
        /// Returns the field itself, so a later Connect overwrites the contents the caller holds.
        /// </summary>
        public uint[] GetDeviceId()
        {
            return deviceId;
        }

        public int GetFirmwareVersion()
        {
            return firmwareVersion;
        }
        /// <summary>
        /// Reads through the wrapped handle, so it needs a 9063 or 8960 connection.
        /// </summary>
        public override void GetModuleSerialNumber(ref string sn)
        {
            acqWrapped.GetModuleSerialNumber(ref sn);
        }
        
        public int Get8960Language()
        {
            return language;
        }
        
        public int Get8960Units()
        {
            return units;
        }
        
        public int Get8960nScale()
        {
            return nScale;
        }
        
        public int Get8960Control()
        {
            return control;
        }
        /// <summary>
        /// Must be called before the Initialize8540 command to take effect.
        /// </summary>
        public void SetPortCom8540(int value)
        {
            portCom8540 = value;
        }
    }
}
