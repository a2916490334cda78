/*
 * Drives one acquisition module whose type is chosen at connect time. ACQ9063 and ACQ8960 modules
 * go through an AcqWrapped instance, and DYNOCOM8540 goes through a RALLATOR object. Connect
 * releases any earlier device object, opens the new one, and caches identity, board and firmware
 * data; for the 9063 it also unpacks 64 calibration words into the arrays inherited from
 * GarmeTecPtsServer. WriteAcq sends each command to the object its group belongs to, and the two
 * ReadAcq overloads read raw frames from AcqWrapped or pack speed and torque from the dyno object.
 * Most getters only return values cached by Connect or Read8960LangAndUnits, so those calls must
 * come first.
 */
using System.Windows.Forms;
using RaltaLia.LorvaNo;
using RaltaLia.GarmeTec.PrivoTia;
using RALLATOR;

namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Class for PTS Acq.
    /// </summary>
    public class GarmeTecPtsAcq : GarmeTecPtsServer
    {
        // private fields
        private bool deviceIdValid = true;
        /// <summary>
        /// Set only by Connect in the ACQ9063 and ACQ8960 cases, so every method that calls it
        /// needs Connect to have opened one of those two module types.
        /// </summary>
        private AcqWrapped acqWrapped;
        /// <summary>
        /// Set only by Connect for DYNOCOM8540, so ReadAcq(byte[]) and the DynoCom commands in
        /// WriteAcq need the module to be connected as that type.
        /// </summary>
        private RALLATOR.RALLATOR dll8540;

        /// <summary>
        /// Module type of the last Connect call; ReadAcq checks it to decide whether to restore the
        /// default timeout.
        /// </summary>
        private LVEmsGlobal.Module module;
        /// <summary>
        /// Holds three identity words from the device. Connect zeroes and refills this same array
        /// in place, so a reference obtained from GetDeviceId sees later updates; it stays all zero
        /// after a DYNOCOM8540 connect.
        /// </summary>
        private uint[] deviceId = new uint[3];
        private int firmwareVersion;
        private byte formFactor9063;
        private byte formFactor8960;
        private int revBoard9063;
        private int revBoard8960;
        private int language;
        private int units;
        private int nScale;
        private int control;
        /// <summary>
        /// Port number handed to the dyno's Initialize when WriteAcq receives DynoComInit; it is 0
        /// unless SetPortCom8540 ran first.
        /// </summary>
        private int portCom8540;

        public GarmeTecPtsAcq(LVEmsGlobal.Module moduleType, int moduleIndex)
        {
            // The status returned by this first Connect is not kept; a caller that needs it must
            // call Connect again, which releases and reopens the device.
            Connect(moduleType, moduleIndex);
        }

        /// <summary>
        /// Open connection to USB Acq
        /// </summary>
        /// <param name="moduleType">Module type</param>
        /// <param name="moduleIndex">Module index</param>
        /// <returns>0 if function succeeds, else, function fails</returns>
        public override int Connect(LVEmsGlobal.Module moduleType, int moduleIndex)
        {
            int[] _calibValues = new int[64];
            uint[] _deviceId = new uint[3];
            int result = 0;
            //reinitialization of device id
            deviceId[0] = 0;
            deviceId[1] = 0;
            deviceId[2] = 0;
            // Any device object from an earlier Connect is released before the new module is
            // opened, so at most one of the two objects is held afterwards.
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
                case LVEmsGlobal.Module.ACQ9063:
                    // The third constructor argument is 4000 here and 1000 for the 8960. The
                    // numeric arguments of the reads below are passed to the wrapper unchanged.
                    acqWrapped = new AcqWrapped((int)module, moduleIndex, 4000);
                    acqWrapped.ReadDeviceId(4);
                    for (int i = 0; i < 3; i++)
                    {
                        // The wrapper yields six words: 0–2 are the identity, and 3–5 must each
                        // equal hash32shiftmult of the matching identity word. A single mismatch
                        // clears deviceIdValid, but Connect still carries on reading.
                        deviceId[i] = acqWrapped.GetDeviceId(i);
                        _deviceId[i] = acqWrapped.GetDeviceId(i + 3);
                    }
                    deviceIdValid = true;
                    for (int i = 0; i < 3; i++)
                    {
                        if (Utils.hash32shiftmult(deviceId[i]) != _deviceId[i])
                        {
                            deviceIdValid = false;
                        }
                    }
                    formFactor9063 = acqWrapped.Get9063FormFactor(17);
                    revBoard9063 = acqWrapped.ReadRevisionBoard9063(18);
                    // Only this status becomes Connect's return value; the 8960 and 8540 paths
                    // return 0 whatever their reads report.
                    result = acqWrapped.ReadFirmwareVersion(5, 16, 129);
                    firmwareVersion = (int)acqWrapped.GetFirmwareVersion();
                    acqWrapped.ReadCalibratedValues();
                    for (int i = 0; i < 64; i++)
                    {
                        _calibValues[i] = acqWrapped.GetCalibratedValues(i);
                    }
                    // Words 0–31 of the calibration table hold four values per digital input, in
                    // the order low min, low max, high min, high max. For example, input 2 uses
                    // words 8, 9, 10 and 11.
                    for (int i = 0; i < 8; i++)
                    {
                        inputLowMin[i] = _calibValues[i * 4];
                        inputLowMax[i] = _calibValues[i * 4 + 1];
                        inputHighMin[i] = _calibValues[i * 4 + 2];
                        inputHighMax[i] = _calibValues[i * 4 + 3];
                    }
                    for (int i = 0; i < 8; i++)
                    {
                        // Words 32–47 hold a min/max pair per analog input (input 3 uses words 38
                        // and 39), and words 48–51 hold a pair per analog output.
                        inputAIMin[i] = _calibValues[32 + i * 2];
                        inputAIMax[i] = _calibValues[32 + i * 2 + 1];
                    }
                    for (int i = 0; i < 2; i++)
                    {
                        outputAOMin[i] = _calibValues[48 + i * 2];
                        outputAOMax[i] = _calibValues[48 + i * 2 + 1];
                    }
                    break;

                case LVEmsGlobal.Module.ACQ8960:
                    acqWrapped = new AcqWrapped((int)module, moduleIndex, 1000);
                    // Same identity check as the 9063 case but with its own read arguments. The
                    // 8960 reads no calibration table, so the inherited calibration arrays keep
                    // whatever they held before.
                    acqWrapped.ReadDeviceId(9);
                    for (int i = 0; i < 3; i++)
                    {
                        deviceId[i] = acqWrapped.GetDeviceId(i);
                        _deviceId[i] = acqWrapped.GetDeviceId(i + 3);
                    }
                    deviceIdValid = true;
                    for (int i = 0; i < 3; i++)
                    {
                        if (Utils.hash32shiftmult(deviceId[i]) != _deviceId[i])
                        {
                            deviceIdValid = false;
                        }
                    }
                    formFactor8960 = acqWrapped.Get8960FormFactor(21);
                    revBoard8960 = acqWrapped.ReadRevisionBoard8960(11);
                    acqWrapped.ReadFirmwareVersion(3, 2, 131);
                    firmwareVersion = (int)acqWrapped.GetFirmwareVersion();
                    break;

                case LVEmsGlobal.Module.DYNOCOM8540:
                    // Only creates the dyno object; the link opens later, when WriteAcq receives
                    // DynoComInit.
                    dll8540 = new RALLATOR.RALLATOR();
                    break;
            }
            return result;
        }

        /// <summary>
        /// Dispose objects
        /// </summary>
        public override void Dispose()
        {
            // Releases whichever device object is held; the fields keep their references
            // afterwards.
            if (dll8540 != null)
            {
                dll8540.Close();
            }
            if (acqWrapped != null)
            {
                acqWrapped.Dispose();
            }
        }
        public override bool ReadAcq(int length, byte[] data, byte endPoint)
        {
            bool result=true;
            // The wrapper returns 0 on success, which is mapped here to true.
            result = (acqWrapped.ReadAcq(length, data, endPoint))==0;
            if (module == LVEmsGlobal.Module.ACQ9063 && result)
            {
                // After a successful 9063 read the timeout goes back to 2000, replacing any longer
                // value set by the SetInputResistance case in WriteAcq.
                acqWrapped.SetTimeOut(2000);
            }
            return result;
        }

        /// <summary>
        /// Fills data[0..3] big-endian: the speed's high and low byte, then the torque times 100,
        /// truncated to an int, as high and low byte. For example, speed 1500 and torque 12.34 give
        /// 5, 220, 4, 210. The byte casts keep only the low eight bits, so speed 70000 gives 17 and
        /// 112. data needs at least four bytes, and the method always returns true.
        /// </summary>
        public override bool ReadAcq(byte[] data)
        {
            double dataTemp;
            int speed, torqueDiv100int;
            dataTemp = dll8540.Get_TorqueMetricActual();
            speed = dll8540.Get_Speed();
            torqueDiv100int = (int)(dataTemp * 100);
            data[0] = (byte)(speed / 256);
            data[1] = (byte)(speed % 256);
            data[2] = (byte)(torqueDiv100int / 256);
            data[3] = (byte)(torqueDiv100int % 256);
            return true;
        }

        /// <summary>
        /// Returns true when the chosen path yields 0. The read commands in the first group succeed
        /// without sending anything. The AcqWrapped groups send the raw command bytes and differ
        /// only in the byte 0x01 to 0x04 passed with them. DynoCom commands call the dyno object
        /// and always report success. Any other command sets 99 and returns false.
        /// </summary>
        public override bool WriteAcq(LVEmsCommand cmd)
        {
            // Only used by the SetInputResistance case.
            float timeout = 2000;
            int result;
            switch (cmd.name)
            {
                case LVEmsGlobal.Commands.SetWatchDogTimer:
                case LVEmsGlobal.Commands.CntCntOutputRead:
                case LVEmsGlobal.Commands.CstOutputRead:
                case LVEmsGlobal.Commands.WfgOutputRead:
                case LVEmsGlobal.Commands.DvmInputRead:
                case LVEmsGlobal.Commands.CondFaultRead:
                case LVEmsGlobal.Commands.FaultStateRead:
                case LVEmsGlobal.Commands.WfgInputRead:
                case LVEmsGlobal.Commands.SeqCntOutputRead:
                case LVEmsGlobal.Commands.PwmInputRead:
                case LVEmsGlobal.Commands.SeqCntInputRead:
                case LVEmsGlobal.Commands.CantimeOutputRead:
                case LVEmsGlobal.Commands.ResolverOutputRead:
                    result = 0;
                    break;

                case LVEmsGlobal.Commands.SetInputResistance:
                    result = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 0x01, false);
                    // The timeout is widened only after a successful write, and only when byte 5
                    // is nonzero, which also keeps the division below from dividing by zero.
                    if (cmd.command[5] > 0 && result == 0)
                    {
                        // Timeout = (b4 / b5) × 256000 × (b0·256 + b1 + 1) × (b2·256 + b3) /
                        // 72000000 + 2000. For example, b4=1, b5=2, b0,b1 = 0,99 and b2,b3 = 0,72
                        // give 128000 × 100 × 72 / 72000000 = 12.8; adding 2000 and casting to int
                        // gives 2012.
                        timeout = ((float)cmd.command[4] / (float)cmd.command[5]) * 256 * 1000;
                        timeout = timeout * (cmd.command[0] * 256 + cmd.command[1] + 1) * (cmd.command[2] * 256 + cmd.command[3]);
                        timeout /= 72000000;
                        timeout += 2000;
                        acqWrapped.SetTimeOut((int)timeout);
                    }
                    break;

                case LVEmsGlobal.Commands.SetInputPullups:
                case LVEmsGlobal.Commands.SetInputTimeoutFaultPattern:
                case LVEmsGlobal.Commands.SetInputFaultPattern:
                case LVEmsGlobal.Commands.SetRelayOutputs:
                case LVEmsGlobal.Commands.OpenRelayOutputs:
                case LVEmsGlobal.Commands.CloseRelayOutputs:
                case LVEmsGlobal.Commands.SetConfigRun:
                case LVEmsGlobal.Commands.SetConfigEStop:
                case LVEmsGlobal.Commands.SetConfigLoad:
                case LVEmsGlobal.Commands.SetConfigLoadTrigger:
                case LVEmsGlobal.Commands.SetLoadChargeLimit:
                case LVEmsGlobal.Commands.SetLoadChargeLimitTrigger:
                case LVEmsGlobal.Commands.SetPcCount:
                case LVEmsGlobal.Commands.SetTriggerFaultPattern:
                case LVEmsGlobal.Commands.SetAnalogOutputConfiguration:
                case LVEmsGlobal.Commands.SetAnalogInputConfiguration:
                case LVEmsGlobal.Commands.SetPcCountFa:
                case LVEmsGlobal.Commands.SoftReset:
                case LVEmsGlobal.Commands.SetInputFaultCurrent:
                case LVEmsGlobal.Commands.SetCurrentLimit:
                case LVEmsGlobal.Commands.SetCurrentLimitOnPeak:
                case LVEmsGlobal.Commands.DriveCount:
                case LVEmsGlobal.Commands.DriveCountFa:
                    result = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 0x01, false);
                    break;

                case LVEmsGlobal.Commands.SetPwmOutput:
                case LVEmsGlobal.Commands.SetStateOutput:
                case LVEmsGlobal.Commands.StateReleaseOutput:
                case LVEmsGlobal.Commands.StateForceOutput:
                case LVEmsGlobal.Commands.SetTachOutput:
                case LVEmsGlobal.Commands.SetFrequencyOutput:
                case LVEmsGlobal.Commands.SetIOLevelOutput:
                case LVEmsGlobal.Commands.IOLevelReleaseOutput:
                case LVEmsGlobal.Commands.IOLevelForceOutput:
                case LVEmsGlobal.Commands.SetVoltageOutput:
                case LVEmsGlobal.Commands.ReleaseVoltageOutput:
                    result = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 0x02, false);
                    break;

                case LVEmsGlobal.Commands.CanOpen:
                    result = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 0x03, false);
                    break;

                case LVEmsGlobal.Commands.SetCntCntOutput:
                case LVEmsGlobal.Commands.SetCntCntOutputTrigger:
                case LVEmsGlobal.Commands.SetCstOutput:
                case LVEmsGlobal.Commands.SetCstOutputTrigger:
                case LVEmsGlobal.Commands.SetWfgOutput:
                case LVEmsGlobal.Commands.SetDvmInput:
                case LVEmsGlobal.Commands.SetSingleCondFaultOutput:
                case LVEmsGlobal.Commands.SetCondFault:
                case LVEmsGlobal.Commands.SetFaultState:
                case LVEmsGlobal.Commands.SetSeqCntOutput:
                case LVEmsGlobal.Commands.SetPwmInput:
                case LVEmsGlobal.Commands.SetCntCntFaultOutput:
                case LVEmsGlobal.Commands.SetSeqCntOutputFault:
                case LVEmsGlobal.Commands.SetCstFaultOutput:
                case LVEmsGlobal.Commands.SetCantimeOutput:
                case LVEmsGlobal.Commands.SetCantimeOutputTrigger:
                case LVEmsGlobal.Commands.SetResolverOutput:
                case LVEmsGlobal.Commands.SetEncoderOutput:
                case LVEmsGlobal.Commands.SetEncoderCntOutput:
                case LVEmsGlobal.Commands.SetEncoderCntOutputTrigger:
                case LVEmsGlobal.Commands.SetCantimeFaultOutput:
                case LVEmsGlobal.Commands.SetPwmCntFaultOutput:
                    result = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 0x03, false);
                    break;

                case LVEmsGlobal.Commands.DriveCANControl:
                case LVEmsGlobal.Commands.DriveCANI:
                case LVEmsGlobal.Commands.SetAnalogInputConfigurationI:
                case LVEmsGlobal.Commands.SetAnalogOutputConfigurationI:
                    result = acqWrapped.WriteAcq(cmd.command, cmd.command.GetLength(0), 0x04, false);
                    break;

                case LVEmsGlobal.Commands.DynoComInit:
                    // Opens the dyno link on the port stored by SetPortCom8540.
                    dll8540.Initialize(portCom8540);
                    result = 0;
                    break;

                case LVEmsGlobal.Commands.DynoComSetSpeedMode:
                    dll8540.Set_SpeedMode();
                    result = 0;
                    break;

                case LVEmsGlobal.Commands.DynoComSetTorqueMode:
                    dll8540.Set_TorqueMode();
                    result = 0;
                    break;

                case LVEmsGlobal.Commands.DynoComStartTorqueMode:
                    dll8540.Start_Torque();
                    result = 0;
                    break;

                case LVEmsGlobal.Commands.DynoComStartSpeedMode_Forward:
                    dll8540.Start_Speed_Forward();
                    result = 0;
                    break;

                case LVEmsGlobal.Commands.DynoComStartSpeedMode_Reverse:
                    dll8540.Start_Speed_Reverse();
                    result = 0;
                    break;

                case LVEmsGlobal.Commands.DynoComStopTorqueMode:
                    dll8540.Stop_TorqueMode();
                    result = 0;
                    break;

                case LVEmsGlobal.Commands.DynoComStopSpeedMode:
                    dll8540.Stop_SpeedMode();
                    result = 0;
                    break;

                case LVEmsGlobal.Commands.DynoComSetSpeed:
                    // The first two command bytes form a big-endian value, so bytes 0x05 and 0xDC
                    // give 1500.
                    dll8540.Set_Speed(cmd.command[0] * 256 + cmd.command[1]);
                    result = 0;
                    break;

                case LVEmsGlobal.Commands.DynoComSetTorqueMetric:
                    // Uses the same two-byte big-endian encoding as DynoComSetSpeed.
                    dll8540.Set_TorqueMetric(cmd.command[0] * 256 + cmd.command[1]);
                    result = 0;
                    break;

                default:
                    result = 99;
                    break;
            }
            return (result == 0);
        }


        /// <summary>
        /// Read 8960 language and units
        /// </summary>
        public void Read8960LangAndUnits()
        {
            // Must run before Get8960Language, Get8960Units, Get8960nScale and Get8960Control,
            // which only return the values cached here and return 0 until then.
            acqWrapped.Read8960LangAndUnits(12);
            language = acqWrapped.GetLanguage();
            units = acqWrapped.GetUnits();
            nScale = acqWrapped.GetnScale();
            control = acqWrapped.GetControl();
        }

        /// <summary>
        /// Calls W8960GetCalibrationState
        /// </summary>
        /// <param name="calibrated">Calibration state</param>
        /// <param name="compensated">Compensation state</param>
        /// <param name="speedCalibrated">Speed calibration state</param>
        public void Get8960CalibrationState(ref bool calibrated, ref bool compensated, ref bool speedCalibrated)
        {
            acqWrapped.Get8960CalibrationState(17, ref calibrated, ref compensated, ref speedCalibrated);
        }

        /// <summary>
        /// Send the custom firmware command to disable calibration
        /// </summary>
        public void SendCustomCmd()
        {
            acqWrapped.SendCustomCmd(18);
        }

        /// <summary>
        /// Update 8960 firmware automatically
        /// </summary>
        public void UpdateFirmwareAuto8960()
        {
            // Both update methods make the same wrapper call; which board gets updated depends on
            // the module that Connect opened.
            acqWrapped.UpdateFirmwareAuto(170);
        }
        /// <summary>
        /// Update 9063 firmware automatically
        /// </summary>
        public void UpdateFirmwareAuto9063()
        {
            acqWrapped.UpdateFirmwareAuto(170);
        }

        /// <summary>
        /// Get form factor
        /// </summary>
        /// <returns>form factor</returns>
        public byte Get9063FormFactor()
        {
            // This form factor getter and the board revision getters below return 0 unless Connect
            // ran for the matching module.
            return formFactor9063;
        }

        /// <summary>
        /// Get form factor
        /// </summary>
        /// <returns>form factor</returns>
        public byte Get8960FormFactor()
        {
            return formFactor8960;
        }

        /// <summary>
        /// Get revision board numner
        /// </summary>
        /// <returns>revision board number</returns>
        public int Get9063RevisionBoard()
        {
            return revBoard9063;
        }
        /// <summary>
        /// Get revision board numner
        /// </summary>
        /// <returns>revision board number</returns>
        public int Get8960RevisionBoard()
        {
            return revBoard8960;
        }

        /// <summary>
        /// Method to verify if the device ID is valid
        /// </summary>
        /// <returns>True if the device ID is vali</returns>
        public bool ValidateDeviceId()
        {
            // Result of the hash check in the last 9063 or 8960 Connect; a DYNOCOM8540 connect
            // leaves it unchanged.
            return deviceIdValid;
        }

        /// <summary>
        /// Get the device ID
        /// </summary>
        /// <returns>Device ID</returns>
        public uint[] GetDeviceId()
        {
            // Returns the internal array itself, so changes made by the caller alter the cached
            // identity.
            return deviceId;
        }

        /// <summary>
        /// Get firmware version of the board
        /// </summary>
        /// <returns>Firmware version of the board</returns>
        public int GetFirmwareVersion()
        {
            // Set by Connect for the 9063 and 8960 only; it stays 0 until one of them connects.
            return firmwareVersion;
        }

        /// <summary>
        /// Get serial number of the module
        /// </summary>
        /// <param name="sn">Serial number of the module</param>
        public override void GetModuleSerialNumber(ref string sn)
        {
            // Delegates to AcqWrapped, so it needs a 9063 or 8960 connection.
            acqWrapped.GetModuleSerialNumber(ref sn);
        }

        /// <summary>
        /// Returns the Language result
        /// </summary>
        /// <returns>Language</returns>
        public int Get8960Language()
        {
            return language;
        }
        /// <summary>
        /// Returns the _8960Units result
        /// </summary>
        /// <returns>Units</returns>
        public int Get8960Units()
        {
            return units;
        }
        /// <summary>
        /// Returns the nScale result
        /// </summary>
        /// <returns>Scale Factor</returns>
        public int Get8960nScale()
        {
            return nScale;
        }
        /// <summary>
        /// Returns the control result
        /// </summary>
        /// <returns>Control</returns>
        public int Get8960Control()
        {
            return control;
        }

        /// <summary>
        /// Call this before sending DynoComInit, because the value is read only there.
        /// </summary>
        public void SetPortCom8540(int value)
        {
            portCom8540 = value;
        }
    }
}
