using System;
using System.IO.Ports;

namespace RALLATOR
{
    /// <summary>
    /// Serial driver for the 8540 inverter. Every call blocks on the port until a reply arrives, so
    /// it must only be used from one thread at a time.
    /// </summary>
    class RALLATOR
    {
        private const int nStation = 0x00;
        private const int nWaitingTime = 0x01;

        #region Fields

        private SerialPort RS232;
        /// <summary>
        /// Caches the code last selected with function F3, so a repeated read of the same quantity
        /// skips the F3 write. Reads through function 72 return whatever this code selects.
        /// </summary>
        string strSpFct; // specifies what to read to know the speed (06) or the torque (07)
        bool bInit;

        #endregion

        // ============================================ CONSTRUCTOR =============================================

        public RALLATOR()
        {
        }

        // ======================================== CLASS METHODS ================================================

        /// <summary>
        /// Returns true if the Control unit (C2) is available for control
        /// </summary>
        public Boolean Get_IsControlAvailable()
        {
            Boolean bAvailable = false;

            string strTemp = CompleteMsg("7B", "");
            int nResult = ReadValue(strTemp);

            if (nResult == 0x02)
                bAvailable = true;

            return bAvailable;
        }
        /// <summary>
        /// Returns the input power in Watt
        /// </summary>
        public double Get_InputPower()
        {
            // Function 72 returns whatever F3 last selected, so F3 must be written before the read
            // whenever the cached selection differs.
            if (strSpFct != "0D")
            {
                strSpFct = "0D";
                WriteValue(CompleteMsg("F3", strSpFct));
            }

            string strTemp = CompleteMsg("72", "");
            int nResult = ReadValue(strTemp);

            // The reply is in units of 10 W. For example, a raw 0x0032 (50) gives 500 W. A failed
            // read returns -9999, which becomes -99990 here.
            return (double)nResult * 10;
        }
        /// <summary>
        /// Returns One byte of inverter status
        /// </summary>
        public int Get_InverterStatus()
        {
            string strTemp = CompleteMsg("7A", "");
            return ReadValue(strTemp);
        }
        /// <summary>
        /// Returns Motor load factor in %
        /// </summary>
        public double Get_MotorLoadFactor()
        {
            if (strSpFct != "18")
            {
                strSpFct = "18";
                WriteValue(CompleteMsg("F3", strSpFct));
            }

            string strTemp = CompleteMsg("72", "");
            int nResult = ReadValue(strTemp);

            // The raw value is in tenths of a percent, so 753 gives 75.3 %.
            return (double)nResult / 10;
        }
        /// <summary>
        /// Returns the loadfactor of the internal overload relay 
        /// </summary>
        public double Get_OLThermalRelayLoadFactor()
        {
            if (strSpFct != "0A")
            {
                strSpFct = "0A";
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            string strTemp = CompleteMsg("72", "");
            int nResult = ReadValue(strTemp);

            return (double)nResult / 10;
        }
        /// <summary>
        /// Returns the output current in Ampere
        /// </summary>
        public double Get_OutputCurrent()
        {

            string strTemp = CompleteMsg("70", "");
            int nResult = ReadValue(strTemp);

            // The raw value is in hundredths of an ampere, so 0x04D2 (1234) gives 12.34 A.
            return (double)nResult / 100;
        }
        /// <summary>
        /// Returns the output peak current in Ampere
        /// </summary>
        public double Get_OutputPeakCurrent()
        {
            if (strSpFct != "0B")
            {
                strSpFct = "0B";
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            string strTemp = CompleteMsg("72", "");
            int nResult = ReadValue(strTemp);

            return (double)nResult / 100;
        }
        /// <summary>
        /// Returns the output peak voltage in Volt
        /// </summary>
        public double Get_OutputPeakVoltage()
        {
            if (strSpFct != "0C")
            {
                strSpFct = "0C";
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            string strTemp = CompleteMsg("72", "");
            int nResult = ReadValue(strTemp);

            return (double)nResult / 10;
        }
        /// <summary>
        /// Returns the output power in Watt
        /// </summary>
        public double Get_OutputPower()
        {
            if (strSpFct != "0E")
            {
                strSpFct = "0E";
                WriteValue(CompleteMsg("F3", strSpFct));
            }

            string strTemp = CompleteMsg("72", "");
            int nResult = ReadValue(strTemp);

            return (double)nResult * 10;
        }
        /// <summary>
        /// Returns the output voltage in Volt
        /// </summary>
        public double Get_OutputVoltage()
        {
            string strTemp = CompleteMsg("71", "");
            int nResult = ReadValue(strTemp);

            return (double)nResult / 10;
        }
        /// <summary>
        /// Returns the speed in percent (100% is the 1500 to 3000 RPM)
        /// </summary>
        public int Get_Speed()
        {
            string strTemp = CompleteMsg("6F", "");
            return ReadValue(strTemp);
        }
        /// <summary>
        /// Returns the actual torque in Lb.In
        /// </summary>
        public double Get_TorqueImperialActual()
        {
            if (strSpFct != "07")
            {
                strSpFct = "07";
                WriteValue(CompleteMsg("F3", strSpFct));
            }

            string strTemp = CompleteMsg("72", "");
            int nResult = ReadValue(strTemp);

            // The raw value is scaled by 1000 against an 8.984 factor. For example, 1000 raw gives
            // 8.984. Set_TorqueImperial applies the exact inverse.
            return (double)nResult / 1000 * 8.984;
        }
        /// <summary>
        /// Returns the actual torque in Nm
        /// </summary>
        public double Get_TorqueMetricActual()
        {
            if (strSpFct != "07")
            {
                strSpFct = "07";
                WriteValue(CompleteMsg("F3", strSpFct));
            }

            string strTemp = CompleteMsg("72", "");
            int nResult = ReadValue(strTemp);

            // Same raw value as the imperial read, with a 12.18 factor. For example, 500 raw gives
            // 6.09 Nm. Set_TorqueMetric applies the exact inverse.
            return (double)nResult / 1000 * 12.18;
        }
        /// <summary>
        /// Return Current inverter speed
        /// </summary>
        public double Get_RunningSpeed()
        {
            if (strSpFct != "06")
            {
                strSpFct = "06";
                WriteValue(CompleteMsg("F3", strSpFct));
            }

             string strTemp = CompleteMsg("72", "");
             return (double)ReadValue(strTemp);
        }
        /// <summary>
        /// Initialize Communication with 8540 inverter
        /// </summary>
        public Boolean Initialize(int nPort)
        {
            // Calling this a second time leaves the open port as it is and reports success. A
            // failed open leaves bInit false, so a later call can retry.
            if (bInit == false)
            {
                try
                {
                    // 38400 baud, even parity, 8 data bits and 2 stop bits. The inverter must be
                    // configured to match.
                    RS232 = new SerialPort("COM" + Convert.ToString(nPort), 38400, Parity.Even, 8, StopBits.Two);
                    RS232.Open();
                }
                catch (Exception)
                {
                    return false;
                }
                bInit = true;
            }

            return true;
        }
        /// <summary>
        /// Close Communication
        /// </summary>
        public void Close()
        {
            // bInit is cleared, so calling Initialize after Close reopens the port.
            if (bInit == true)
            {
                RS232.Close();
                bInit = false;
            }
        }
        /// <summary>
        /// Returns the status of the command
        /// </summary>
        public int Set_Speed(double Speed_RPM)
        {
            // Truncates toward zero. The value is sent as at least 4 upper-case hex digits, so
            // 1500 is sent as "05DC". A negative value gives 8 hex digits ("FFFFFFFF" for -1), and
            // values above 0xFFFF give more than 4.
            int nValue = (int)Speed_RPM;
            string strHexValue = nValue.ToString("X");

            while (strHexValue.Length < 4)
            {
                strHexValue = "0" + strHexValue;
            }

            return WriteValue(CompleteMsg("ED", strHexValue));
        }
        /// <summary>
        /// Returns the status of the command
        /// </summary>
        public int Set_SpeedMode()
        {
            // Results are summed. 0 means every write was acknowledged, and any negative total
            // means at least one write failed.
            int nResult = WriteValue(CompleteMsg("FA", "00"));
            nResult += WriteValue(CompleteMsg("96", "0FA0"));
            nResult += WriteValue(CompleteMsg("83", "0000"));

            return nResult;
        }
        /// <summary>
        /// Returns the status of the command
        /// </summary>
        public int Set_TorqueImperial(double Torque_Imp)
        {
            // Inverse of Get_TorqueImperialActual. For example, 8.984 gives raw 1000, sent as
            // "03E8".
            int nValue = (int)((Torque_Imp * 1000) / 8.984);
            string strHexValue = nValue.ToString("X");

            while (strHexValue.Length < 4)
            {
                strHexValue = "0" + strHexValue;
            }

            return WriteValue(CompleteMsg("96", strHexValue));
        }
        /// <summary>
        /// Returns the status of the command
        /// </summary>
        public int Set_TorqueMetric(double Torque_Nm)
        {
            // Inverse of Get_TorqueMetricActual. For example, 6.09 Nm gives raw 500, sent as
            // "01F4".
            int nValue = (int)((Torque_Nm*1000)/12.18);
            string strHexValue = nValue.ToString("X");

            while (strHexValue.Length < 4)
            {
                strHexValue = "0" + strHexValue;
            }

            return WriteValue(CompleteMsg("96", strHexValue));
        }
        /// <summary>
        /// Returns the status of the command
        /// </summary>
        public int Set_TorqueMode()
        {
            // Stops first, then switches mode and zeroes both the speed and torque setpoints, so
            // the machine does not start with a leftover setpoint.
            int nResult = Stop_TorqueMode();
            nResult += WriteValue(CompleteMsg("83", "0001"));
            nResult += WriteValue(CompleteMsg("82", "0000"));
            nResult += Set_Speed(0);
            nResult += Set_TorqueMetric(0);

            return nResult;
        }
        /// <summary>
        /// Returns the status of the command
        /// </summary>
        public int Start_Speed_Forward()
        {
            return WriteValue(CompleteMsg("FA", "02"));
        }
        /// <summary>
        /// Returns the status of the command
        /// </summary>
        public int Start_Speed_Reverse()
        {
            return WriteValue(CompleteMsg("FA", "04"));
        }
        /// <summary>
        /// Returns the status of the command
        /// </summary>
        public int Start_Torque()
        {
            return WriteValue(CompleteMsg("FA", "02"));
        }
        /// <summary>
        /// Returns the status of the command
        /// </summary>
        public int Stop_SpeedMode()
        {
            return WriteValue(CompleteMsg("FA", "00"));
        }
        /// <summary>
        /// Returns the status of the command
        /// </summary>
        public int Stop_TorqueMode()
        {
            return WriteValue(CompleteMsg("FA", "80"));
        }
        // ======================================== FUNCTIONS =============================================
        private string CompleteMsg(string strFunction, string strValue)
        {
            int nCheckSum = 0;

            // Frame layout: ENQ (0x05), station, function, waiting time, data. With station 0 and
            // waiting time 1, function "7B" with no data gives "\x05007B1".
            string strTemp = "\x05" + String.Format(("00"), (nStation)) + strFunction + Convert.ToString(nWaitingTime) + strValue;

            // The checksum is the sum of the character codes after ENQ, keeping only the last two
            // hex digits. For example, "007B1" sums to 0x133, giving "33".
            for (int i = 1; i < strTemp.Length; i++)
            {
                nCheckSum += strTemp[i];
            }

            string strSum = nCheckSum.ToString("X");

            // Assumes the sum is at least 0x10. Every frame here holds at least four characters,
            // each at least '0' (0x30), so this holds.
            strSum = strSum.Substring(strSum.Length - 2, 2);

            strSum = strTemp + strSum + "\r\n";

            return strSum;
        }
        // --------------------------------------------------------------------------------------------
        private string ReadCommPort()
        {
            string strResult = "";
            double nCount = 0;

            strResult += RS232.ReadExisting();

            // Polls up to about 50000 times for the first bytes. The limit is a loop count, not a
            // time, so the real timeout depends on CPU speed.
            while (strResult.Length <= 0 && nCount <= 50000)
            {
                strResult += RS232.ReadExisting();
                nCount++;
            }
            if (nCount > 50000) return "";

            bool bStringCompleted = false;
            // Once data has arrived, this loop polls until a carriage return is seen, or up to
            // as many more times, and then a partial reply is as empty as a missing one.
            nCount = 0;
            while (!bStringCompleted && nCount <= 50000)
            {
                for (int i = 0; i < strResult.Length; i++)
                {
                    if (strResult[i] == '\x0D')
                    {
                        bStringCompleted = true;
                        break;
                    }
                }

                if (bStringCompleted) break;

                strResult += RS232.ReadExisting();
                nCount++;
            }

            return bStringCompleted ? strResult : "";
        }
        // --------------------------------------------------------------------------------------------
        private int ReadValue(string strMessage)
        {
            int nSum;
            int nCount = 0;

            while (true)
            {
                nSum = 0;

                try
                {
                    RS232.Write(strMessage);
                }
                catch (Exception)
                {
                    return -9999;
                }

                string strResponse = ReadCommPort();

                // -9999 is the shared failure value. Readers pass it through scaled, so callers
                // cannot tell it apart from a real reading.
                if (strResponse.Length == 0) return -9999;

                // NAK (0x15) causes a resend. Up to 21 attempts are made in total, counting NAKs
                // and checksum mismatches together.
                if (strResponse[0] == 0x15)
                {
                    if (nCount >= 20) return -9999;
                    else
                    {
                        nCount++;
                        continue;
                    }
                }

                // Reply layout is assumed to be STX, 2-character station, data, 2-character
                // checksum, CR, LF. The checksum covers everything after STX up to the checksum
                // itself.
                for (int i = 1; i < strResponse.Length - 4; i++)
                {
                    nSum += strResponse[i];
                }

                string strSumHex = nSum.ToString("X");
                string strSum = strSumHex.Substring(strSumHex.Length - 2, 2);

                string strCheckSum = strResponse.Substring(strResponse.Length - 3, 2);
                if (strSum == strCheckSum)
                {
                    // The data starts at index 3 and drops 7 framing characters. The hex is parsed
                    // as unsigned, so for example "0FA0" gives 4000.
                    return Int32.Parse(strResponse.Substring(3, strResponse.Length - 7), System.Globalization.NumberStyles.HexNumber);
                }
                else
                {
                    if (nCount >= 20) break;
                    else
                    {
                        nCount++;
                    }
                }
            }

            return -9999;
        }
        // --------------------------------------------------------------------------------------------
        private int WriteValue(string strMessage)
        {
            try
            {
                RS232.Write(strMessage);
            }
            catch (Exception)
            {
                return -9999;
            }

            // An empty reply (a timeout) returns -9999. Only one
            // resend is tried after a NAK.
            string strReply = ReadCommPort();
            if (strReply.Length == 0) return -9999;
            if (strReply[0] == 0x15)
            {
                try
                {
                    RS232.Write(strMessage);
                }
                catch (Exception)
                {
                    return -9999;
                }

                strReply = ReadCommPort();
                if (strReply.Length == 0 || strReply[0] == 0x15)
                {
                    return -9999;
                }
            }

            return 0;
        }
        // --------------------------------------------------------------------------------------------
    }
}
