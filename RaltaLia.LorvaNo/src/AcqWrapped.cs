using System;
using System.Runtime.InteropServices;

namespace RaltaLia.LorvaNo
{
    /// <summary>
    /// Wrapper functions to interface with WinUsb.
    /// </summary>
    public class AcqWrapped
    {
        // Device id.
        private uint[] deviceId;
        // Firmawre version.
        private uint firmwareVersion;
        // Module language, units, scale and control.
        private int language, units, nScale, control;
        // Calibrated values.
        private int[] calibratedValues;
        // True if module is in use.
        private bool moduleValid;
        // Id of the canal where module is located.
        private int mIndex;
        // Port where module is located.
        public int mMemberIndex;

        /// <summary>
        /// Open connection with module (specific port of canal).
        /// </summary>
        /// <param name="aIdIndex">Canal string index.</param>
        /// <param name="aMemberIndex">Port index.</param>
        /// <returns>0 if ok else error code.</returns>
        [DllImport("WinUsbWrapper.dll", EntryPoint = "OpenSpecificDevice", CallingConvention = CallingConvention.Cdecl)]
        public static extern int OpenSpecificDevice(int aIdIndex, int aMemberIndex);

        /// <summary>
        /// Gets serial number associated with port.
        /// </summary>
        /// <param name="mIndex">Canal string index.</param>
        /// <param name="mMemberIndex">Port index.</param>
        /// <returns>Address of string containing serial number.</returns>
        [DllImport("WinUsbWrapper.dll", EntryPoint = "GetSerialNumber", CallingConvention = CallingConvention.Cdecl, CharSet = CharSet.Unicode)]
        public static extern IntPtr GetSerialNumber(int mIndex, int mMemberIndex);

        /// <summary>
        /// Sets timeout for read/write functions.
        /// </summary>
        /// <param name="mIndex">Canal string index.</param>
        /// <param name="mMemberIndex">Port index.</param>
        /// <param name="aTimeout">Timeout in ms.</param>
        /// <param name="aPipeId">Endpoind address (request: 1, 2, 3 / response: 81, 82, 83).</param>
        /// <returns>0 if ok else error code.</returns>
        [DllImport("WinUsbWrapper.dll", EntryPoint = "SetPipePolicy2", CallingConvention = CallingConvention.Cdecl)]
        public static extern int SetPipePolicy2(int mIndex, int mMemberIndex, int aTimeout, byte aPipeId);

        /// <summary>
        /// Write bytes to module.
        /// </summary>
        /// <param name="mIndex">Canal string index.</param>
        /// <param name="mMemberIndex">Port index.</param>
        /// <param name="aBuffer">Buffer containing data to be written.</param>
        /// <param name="aSize">Size of data to be written.</param>
        /// <param name="aBytesWritten">Size of data actually written.</param>
        /// <param name="aPipeId">Endpoind address (request: 1, 2, 3 / response: 81, 82, 83).</param>
        /// <returns>0 if ok else error code.</returns>
        [DllImport("WinUsbWrapper.dll", EntryPoint = "WriteToDevice2", CallingConvention = CallingConvention.Cdecl)]
        public static extern int WriteToDevice2(int mIndex, int mMemberIndex, byte[] aBuffer, int aSize, ref int aBytesWritten, byte aPipeId);

        /// <summary>
        /// Read bytes from module.
        /// </summary>
        /// <param name="mIndex">Canal string index.</param>
        /// <param name="mMemberIndex">Port index.</param>
        /// <param name="aBuffer">Buffer containing data to be received.</param>
        /// <param name="aSize">Size of data to be received.</param>
        /// <param name="aBytesRead">Size of data actually received.</param>
        /// <param name="aPipeId">Endpoind address (request: 1, 2, 3 / response: 81, 82, 83).</param>
        /// <returns>0 if ok else error code.</returns>
        [DllImport("WinUsbWrapper.dll", EntryPoint = "ReadFromDevice2", CallingConvention = CallingConvention.Cdecl)]
        public static extern int ReadFromDevice2(int mIndex, int mMemberIndex, byte[] aBuffer, int aSize, ref int aBytesRead, byte aPipeId);

        /// <summary>
        /// Close connection with module (specific port of canal).
        /// </summary>
        /// <param name="mIndex">Canal string index.</param>
        /// <param name="mMemberIndex">Port index.</param>
        /// <returns>0 if ok else error code.</returns>
        [DllImport("WinUsbWrapper.dll", EntryPoint = "CloseDevice2", CallingConvention = CallingConvention.Cdecl)]
        public static extern int CloseDevice2(int mIndex, int mMemberIndex);

        /// <summary>
        /// Wrapper constructor.
        /// </summary>
        /// <param name="aIdIndex">Canal string index.</param>
        /// <param name="no">Port index.</param>
        /// <param name="timeOut">Timeout in ms.</param>
        public AcqWrapped(int aIdIndex, int no, int timeOut)
        {
            // Opens the module, then sets the same timeout on each request pipe (1, 2, 3) and on
            // its response pipe (129, 130, 131, which are 0x81 to 0x83). Policy errors are
            // ignored. Only a failed open, or an exception such as a missing DLL, marks the module
            // invalid.
            try
            {
                calibratedValues = null;
                deviceId = null;
                mIndex = aIdIndex; // canal string index
                mMemberIndex = no; // port index
                if (OpenSpecificDevice(mIndex, mMemberIndex) == 0)
                {
                    moduleValid = true;
                    SetPipePolicy2(mIndex, mMemberIndex, timeOut, 1); 
                    SetPipePolicy2(mIndex, mMemberIndex, timeOut, 129);
                    SetPipePolicy2(mIndex, mMemberIndex, timeOut, 2);
                    SetPipePolicy2(mIndex, mMemberIndex, timeOut, 130);
                    SetPipePolicy2(mIndex, mMemberIndex, timeOut, 3);
                    SetPipePolicy2(mIndex, mMemberIndex, timeOut, 131);
                }
                else
                    moduleValid = false;
            }
            catch (Exception) { moduleValid = false; }
        }

        /// <summary>
        /// Closes the connection with the module.
        /// </summary>
        public void Dispose()
        {
            // An exception from a missing DLL is swallowed, so closing never throws.
            try { CloseDevice2(mIndex, mMemberIndex); }
            catch (Exception) { }
        }

        /// <summary>
        /// Gets device id.
        /// </summary>
        /// <param name="index">Page index.</param>
        public void ReadDeviceId(int index)
        {
            // Only page 4 (read from pipe 129) and page 9 (read from pipe 131) fill the IDs. Any
            // other page leaves all six as zero. The read status is ignored.
            int bytesRead = 0, bytesWritten = 0;
            deviceId = new uint[6];
            byte[] buffer = new byte[64];
            buffer[0] = (byte)index;
            WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1);
            if (index == 4)// 9063
            {
                ReadFromDevice2(mIndex, mMemberIndex, buffer, 64, ref bytesRead, 129);
                // Six big-endian 32-bit words come from the first 24 bytes of the 64-byte reply.
                for (int i = 0; i < 6; i++)
                    deviceId[i] = ((uint)buffer[i * 4] << 24) + ((uint)buffer[i * 4 + 1] << 16) + ((uint)buffer[i * 4 + 2] << 8) + buffer[i * 4 + 3];
            }
            else if (index == 9)// 8960
            {
                ReadFromDevice2(mIndex, mMemberIndex, buffer, 64, ref bytesRead, 131);
                for (int i = 0; i < 6; i++)
                    deviceId[i] = ((uint)buffer[i * 4] << 24) + ((uint)buffer[i * 4 + 1] << 16) + ((uint)buffer[i * 4 + 2] << 8) + buffer[i * 4 + 3];
            }
        }

        /// <summary>
        /// Reads firmware version from module.
        /// </summary>
        /// <param name="index">Page index.</param>
        /// <param name="size">Size of data to be received.</param>
        /// <param name="pipeId">Endpoind address (request: 1, 2, 3 / response: 81, 82, 83).</param>
        /// <returns>0 if ok else error code.</returns>
        public int ReadFirmwareVersion(int index, int size, byte pipeId)
        {
            int bytesRead = 0, bytesWritten = 0, ret;
            byte[] buffer = new byte[16];
            buffer[0] = (byte)index;
            ret = WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1);
            if (ret == 0)
            {
                // size must not exceed 16, the length of the buffer.
                ret = ReadFromDevice2(mIndex, mMemberIndex, buffer, size, ref bytesRead, pipeId);
                // Big-endian 16-bit version. Example: bytes 0x02 0x0A give 522. A failed read
                // still decodes whatever the buffer holds, because buffer[0] still has the page
                // index.
                firmwareVersion = (uint)(buffer[0] * 256 + buffer[1]);
            }
            else
                firmwareVersion = 0;
            return ret;
        }

        /// <summary>
        /// Reads language and units id from module.
        /// </summary>
        /// <param name="index">Page index.</param>
        public void Read8960LangAndUnits(int index)
        {
            int bytesRead = 0;
            int bytesWritten = 0;
            byte[] buffer = new byte[16];
            int length = 4;
            buffer[0] = (byte)index;
            if (WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1) == 0)
            {
                // The read status is ignored. On a failed read, language keeps the page index from
                // buffer[0] and the other three fields read as zero.
                ReadFromDevice2(mIndex, mMemberIndex, buffer, length, ref bytesRead, 131);
                language = (int)buffer[0];
                units = (int)buffer[1];
                nScale = (int)buffer[2];
                control = (int)buffer[3];
            }
            else
            {
                language = 0;
                units = 0;
                nScale = 0;
                control = 0;
            }
        }

        /// <summary>
        /// Gets language id.
        /// </summary>
        /// <returns>Language id.</returns>
        public int GetLanguage()
        {
            return (language);
        }

        /// <summary>
        /// Gets unit id.
        /// </summary>
        /// <returns>Unit id.</returns>
        public int GetUnits()
        {
            return (units);
        }

        /// <summary>
        /// Gets scale value.
        /// </summary>
        /// <returns>Scale value.</returns>
        public int GetnScale()
        {
            return (nScale);
        }

        /// <summary>
        /// Gets control.
        /// </summary>
        /// <returns>Control.</returns>
        public int GetControl()
        {
            return (control);
        }

        /// <summary>
        /// Reads module calibration state.
        /// </summary>
        /// <param name="index">Page index.</param>
        /// <param name="calibrated">Caliration enabled or not.</param>
        /// <param name="compensated">Compensation enabled or not.</param>
        /// <param name="speedCalibrated">Speed calibration enabled or not.</param>
        public void Get8960CalibrationState(int index, ref bool calibrated, ref bool compensated, ref bool speedCalibrated)
        {
            int bytesRead = 0;
            int bytesWritten = 0;
            byte[] buffer = new byte[16];
            int length = 3;
            buffer[0] = (byte)index;
            if (WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1) == 0)
            {
                ReadFromDevice2(mIndex, mMemberIndex, buffer, length, ref bytesRead, 131);
                // Only a byte equal to exactly 1 counts as enabled. Any other value reads as
                // false.
                calibrated = (buffer[0] == 1) ? true : false;
                compensated = (buffer[1] == 1) ? true : false;
                speedCalibrated = (buffer[2] == 1) ? true : false;
            }
            else
            {
                calibrated = false;
                compensated = false;
                speedCalibrated = false;
            }
        }

        /// <summary>
        /// Sends custom command to acqusition board.
        /// </summary>
        /// <param name="index">Command id. 15: hard reset.</param>
        public void SendCustomCmd(int index)
        {
            // A single command byte is sent, and any reply is left unread.
            int bytesWritten = 0;
            byte[] buffer = new byte[16];
            buffer[0] = (byte)index;
            WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1);
        }

        /// <summary>
        /// Send updateFirmware command.
        /// </summary>
        /// <param name="index">Page index.</param>
        public void UpdateFirmwareAuto(int index)
        {
            int bytesWritten = 0;
            byte[] buffer = new byte[16];
            buffer[0] = (byte)index;
            WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1);
        }

        /// <summary>
        /// Gets form factor.
        /// </summary>
        /// <param name="index">Page index.</param>
        /// <returns></returns>
        public byte Get9063FormFactor(int index)
        {
            int bytesRead = 0;
            int bytesWritten = 0;
            byte[] buffer = new byte[16];
            int length = 16;
            // 0xFF signals that the request could not be sent.
            byte retVal = 0xFF;
            buffer[0] = (byte)index;
            if (WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1) == 0)
            {
                // Reads a 16-byte reply, but only the first byte is used.
                ReadFromDevice2(mIndex, mMemberIndex, buffer, length, ref bytesRead, 129);
                retVal = buffer[0];
            }
            return retVal;
        }

        /// <summary>
        /// Reads the form factor of an 8960 from pipe 131. Returns 0xFF if the request could not be
        /// sent.
        /// </summary>
        public byte Get8960FormFactor(int index)
        {
            int bytesRead = 0;
            int bytesWritten = 0;
            byte[] buffer = new byte[16];
            int length = 1;
            byte retVal = 0xFF;
            buffer[0] = (byte)index;
            if (WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1) == 0)
            {
                ReadFromDevice2(mIndex, mMemberIndex, buffer, length, ref bytesRead, 131);
                retVal = (byte)buffer[0];
            }
            return retVal;
        }

        /// <summary>
        /// Always sends command 18 and ignores index. Returns the big-endian 16-bit revision from
        /// pipe 129, or 0xFF if the write fails.
        /// </summary>
        public int ReadRevisionBoard9063(int index)
        {
            int bytesRead = 0;
            int bytesWritten = 0;
            byte[] buffer = new byte[16];
            int length = 2;
            int retVal = 0xFF;
            buffer[0] = 18;//read module version
            if (WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1) == 0)
            {
                ReadFromDevice2(mIndex, mMemberIndex, buffer, length, ref bytesRead, 129);
                retVal = (int)(buffer[0] * 256 + buffer[1]);
            }
            return retVal;
        }

        /// <summary>
        /// Always sends command 11 and ignores index. Returns the big-endian 16-bit revision from
        /// pipe 131, or 0xFF if the write fails.
        /// </summary>
        public int ReadRevisionBoard8960(int index)
        {
            int bytesRead = 0;
            int bytesWritten = 0;
            byte[] buffer = new byte[16];
            int length = 2;
            int retVal = 0xFF;
            buffer[0] = 11;//a read module version command for 8960.
            if (WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1) == 0)
            {
                ReadFromDevice2(mIndex, mMemberIndex, buffer, length, ref bytesRead, 131);
                retVal = (int)(buffer[0] * 256 + buffer[1]);
            }
            return retVal;
        }

        /// <summary>
        /// Requests the calibration table with command 1 on pipe 1, then reads two 64-byte replies
        /// from pipe 129. Each reply holds 32 big-endian 16-bit values, giving 64 values in all.
        /// Example: bytes 0x12 0x34 give 4660. Read statuses are not checked, so a failed read
        /// leaves zeros or stale bytes in the table.
        /// </summary>
        public void ReadCalibratedValues()
        {
            int bytesRead = 0;
            int bytesWritten = 0;
            byte[] buffer = new byte[64];
            calibratedValues = new int[64];

            buffer[0] = 1;
            WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1);
            ReadFromDevice2(mIndex, mMemberIndex, buffer, 64, ref bytesRead, 129);
            for (int i = 0; i < 32; i++)
                calibratedValues[i] = buffer[i * 2] * 256 + buffer[i * 2 + 1];
            ReadFromDevice2(mIndex, mMemberIndex, buffer, 64, ref bytesRead, 129);
            for (int i = 0; i < 32; i++)
                calibratedValues[i + 32] = buffer[i * 2] * 256 + buffer[i * 2 + 1];
        }

        /// <summary>
        /// Only sends the request. No reply is read here.
        /// </summary>
        public void Read8960CalibratedValues()
        {
            int bytesWritten = 0;
            byte[] buffer = new byte[64];

            buffer[0] = 1;
            WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, 1);
        }

        /// <summary>
        /// Reads 32 feature keys into keys, which must hold at least 32 entries. A 8960 uses
        /// command 10 answered on pipe 131. Any other product number uses command 2 answered on
        /// pipe 129. The request is repeated up to 5 times and stops early once keys[0] differs
        /// from keys[16]. Returns false if the module was already invalid or if the last transfer
        /// failed, and in that case the module also stays marked invalid for later calls.
        /// </summary>
        public bool GetFunctionality(uint[] keys, int productNumber)
        {
            int retVal = 0;
            int bytesWritten = 0;
            int bytesRead = 0;
            byte[] buffer = new byte[64];
            byte pipeId1 = 0;
            byte pipeId2 = 0;

            if (moduleValid)
            {
                if (productNumber == 8960)
                {
                    pipeId1 = 1;
                    pipeId2 = 131;
                    buffer[0] = 10;
                }
                else if (productNumber == 9063)
                {
                    pipeId1 = 1;
                    pipeId2 = 129;
                    buffer[0] = 2;
                }
                else
                {
                    pipeId1 = 1;
                    pipeId2 = 129;
                    buffer[0] = 2;
                }

                // The same buffer carries the command and the replies, so each pass puts the
                // command back into buffer[0] before sending it.
                byte command = buffer[0];
                for (int index = 0; index < 5; index++)
                {
                    buffer[0] = command;
                    retVal = WriteToDevice2(mIndex, mMemberIndex, buffer, 1, ref bytesWritten, pipeId1);
                    retVal = ReadFromDevice2(mIndex, mMemberIndex, buffer, 64, ref bytesRead, pipeId2);
                    for (int i = 0; i < 16; i++)
                        keys[i] = (uint)(buffer[i * 4] * 16777216 + buffer[i * 4 + 1] * 65536 + buffer[i * 4 + 2] * 256 + buffer[i * 4 + 3]);
                    retVal = ReadFromDevice2(mIndex, mMemberIndex, buffer, 64, ref bytesRead, pipeId2);
                    for (int i = 0; i < 16; i++)
                        keys[i + 16] = (uint)(buffer[i * 4] * 16777216 + buffer[i * 4 + 1] * 65536 + buffer[i * 4 + 2] * 256 + buffer[i * 4 + 3]);

                    if (keys[0] != keys[16])
                        break;
                }
            }

            // Only the status of the last read is checked. A failed write or a failed first read
            // is overwritten by the reads that follow it.
            if (retVal != 0)
                moduleValid = false;

            return moduleValid;
        }

        /// <summary>
        /// Gets serial number associated with port.
        /// </summary>
        /// <param name="sn"></param>
        public void GetModuleSerialNumber(ref string sn)
        {
            // Reads a UTF-16 string one byte at a time, taking every second byte and stopping at
            // the first zero. Only the low byte of each character is kept, so characters above
            // 0xFF are cut. At most 128 characters are read.
            char[] tmp = new char[255];

            sn = "";

            // The returned pointer is used without a null check.
            IntPtr ptr = GetSerialNumber(mIndex, mMemberIndex);

            for (int i = 0; i < 255; i += 2)
            {
                tmp[i] = (char)Marshal.ReadByte(ptr, i);
                if (tmp[i] == 0)
                    break;
                sn += tmp[i];
            }
        }

        /// <summary>
        /// Streams length bytes from pipeId as whole 64-byte reads followed by one shorter read for
        /// the remainder. Example: length 150 gives two 64-byte reads into dataAcq[0..127], then
        /// one 22-byte read into dataAcq[128..149]. dataAcq must hold at least length bytes. A
        /// failing full read returns its code at once, while the result of the remainder read is
        /// returned as is.
        /// </summary>
        public int ReadAcq(int length, byte[] dataAcq, byte pipeId)
        {
            int ret = 0, bytesRead = 0, tmp;
            byte[] buffer = new byte[length];
            for (int i = 0; i < length / 64; i++)
            {
                ret = ReadFromDevice2(mIndex, mMemberIndex, buffer, 64, ref bytesRead, pipeId);
                if (ret != 0)
                    return (ret);
                for (int j = 0; j < 64; j++)
                    dataAcq[i * 64 + j] = buffer[j];
            }
            tmp = length - length / 64 * 64;
            if (tmp > 0)
            {
                ret = ReadFromDevice2(mIndex, mMemberIndex, buffer, tmp, ref bytesRead, pipeId);
                for (int j = 0; j < tmp; j++)
                    dataAcq[length / 64 * 64 + j] = buffer[j];
            }
            return (ret);
        }

        /// <summary>
        /// Sends command in packets of at most 64 bytes. With identified set, each packet starts
        /// with its sequence number and carries 63 command bytes. Example: length 130 gives packets
        /// 0 and 1 of 64 bytes each, then packet 2 of 5 bytes (4 data bytes plus the number). The
        /// sequence byte wraps after 255 packets. command must hold at least length bytes. Length 0
        /// sends nothing and returns 0.
        /// </summary>
        public int WriteAcq(byte[] command, int length, byte pipeId, bool identified)
        {
            int ret = 0, bytesWritten = 0, tmp;
            int n = 0;
            // One extra byte is allocated for the sequence number. The loops write at most 64
            // bytes of it, so any length from 64 upward fits a full packet.
            byte[] buffer = new byte[identified ? length + 1 : length];

            if (identified)
            {
                for (int i = 0; i < length / 63; i++)
                {
                    buffer[0] = (byte)i;
                    for (int j = 0; j < 63; j++)
                    {
                        buffer[j + 1] = command[n];
                        n++;
                    }
                    ret = WriteToDevice2(mIndex, mMemberIndex, buffer, 64, ref bytesWritten, pipeId);
                    if (ret != 0)
                        return (ret);
                }
                tmp = length - length / 63 * 63;
                if (tmp > 0)
                {
                    // The trailing packet continues the numbering after the last full packet.
                    buffer[0] = (byte)(length / 63);
                    for (int j = 0; j < tmp; j++)
                    {
                        buffer[j + 1] = command[n];
                        n++;
                    }
                    ret = WriteToDevice2(mIndex, mMemberIndex, buffer, tmp + 1, ref bytesWritten, pipeId);
                }
            }
            else
            {
                for (int i = 0; i < length / 64; i++)
                {
                    for (int j = 0; j < 64; j++)
                    {
                        buffer[j] = command[n];
                        n++;
                    }
                    ret = WriteToDevice2(mIndex, mMemberIndex, buffer, 64, ref bytesWritten, pipeId);
                    if (ret != 0)
                        return (ret);
                }
                tmp = length - length / 64 * 64;
                if (tmp > 0)
                {
                    for (int j = 0; j < tmp; j++)
                    {
                        buffer[j] = command[n];
                        n++;
                    }
                    ret = WriteToDevice2(mIndex, mMemberIndex, buffer, tmp, ref bytesWritten, pipeId);
                }
            }
            return ret;
        }

        /// <summary>
        /// Valid only after ReadCalibratedValues. Before that the table is null, and index must be
        /// in 0..63.
        /// </summary>
        public int GetCalibratedValues(int index)
        {
            return (calibratedValues[index]);
        }

        /// <summary>
        /// Valid only after ReadDeviceId. Before that the array is null, and index must be in 0..5.
        /// </summary>
        public uint GetDeviceId(int index)
        {
            return (deviceId[index]);
        }

        public uint GetFirmwareVersion()
        {
            return (firmwareVersion);
        }

        public bool GetModuleValid()
        {
            return moduleValid;
        }

        /// <summary>
        /// Pipe 131 is not updated here and keeps the timeout from the constructor, even though
        /// several reads use it.
        /// </summary>
        public void SetTimeOut(int timeOut)
        {
            SetPipePolicy2(mIndex, mMemberIndex, timeOut, 1);
            SetPipePolicy2(mIndex, mMemberIndex, timeOut, 129);
            SetPipePolicy2(mIndex, mMemberIndex, timeOut, 2);
            SetPipePolicy2(mIndex, mMemberIndex, timeOut, 130);
            SetPipePolicy2(mIndex, mMemberIndex, timeOut, 3);
        }
    }
}
