/*
 * Talks to a device over a serial port using short ASCII command frames, turning replies into
 * scaled numbers and numeric arguments into hex fields. Each public getter or setter builds a
 * frame with CompleteMsg and hands it to ReadValue, when a number is expected back, or to
 * WriteValue, when only an acknowledgement is expected. Both of those wait for the reply through
 * ReadCommPort and report failure as -9999. Initialize must open the port before any other call,
 * and strSpFct carries state between getters so that a code sent with function F3 is resent only
 * when a different one is needed.
 */
using System;
using System.IO.Ports;
using System.Threading;
using System.Globalization;

namespace RALLATOR
{
    /// <summary>
    /// One instance owns one serial connection, and every exchange uses the RS232 field directly.
    /// </summary>
    public class RALLATOR
    {

        private const int nStation = 0;
        /// <summary>
        /// Converted to the single digit "1" and placed after the function code in every frame.
        /// </summary>
        private const int nWaitingTime = 1;

        #region Global Variable
        System.IO.Ports.SerialPort RS232;

        /// <summary>
        /// Starts empty, so the first getter that reads through function 72 always sends its F3
        /// code first.
        /// </summary>
        string strSpFct = ""; // For improving speed when sending spontaneous functions
        /// <summary>
        /// Guards Initialize against reopening and Close against closing a port that was never
        /// opened.
        /// </summary>
        bool bInit = false;
        #endregion

        #region Constructors

        public RALLATOR()
        {

        }
        #endregion

        #region Set/Get Methods
        public bool Get_IsControlAvailable()
        {
            // Any other reading, including the -9999 failure value, gives false.
            return ReadValue(CompleteMsg("7B", "")) == 2;
        }

        public double Get_InputPower()
        {
            if (strSpFct != "0D")
            {
                strSpFct = "0D";
                // The F3 write is sent only when a different code was used last, so repeated calls
                // of the same getter send just the one 72 read.
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            return ReadValue(CompleteMsg("72", "")) * 10.0;
        }

        public double Get_MotorLoadFactor()
        {
            if (strSpFct != "18")
            {
                strSpFct = "18";
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            return (ReadValue(CompleteMsg("72", ""))) / 10.0;
        }

        public int Get_InverterStatus()
        {
            return (ReadValue(CompleteMsg("7A", "")));
        }

        public double Get_OLThermalRelayLoadFactor()
        {
            if (strSpFct != "0A")
            {
                strSpFct = "0A";
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            return (ReadValue(CompleteMsg("72", "")) / 10.0);
        }

        public double Get_OutputCurrent()
        {
            return (ReadValue(CompleteMsg("70", "")) / 100.0);
        }

        public double Get_OutputPeakCurrent()
        {
            if (strSpFct != "0B")
            {
                strSpFct = "0B";
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            return (ReadValue(CompleteMsg("72", "")) / 100.0);
        }

        public double Get_OutputPeakVoltage()
        {
            if (strSpFct != "0C")
            {
                strSpFct = "0C";
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            return (ReadValue(CompleteMsg("72", "")) / 10.0);
        }

        public double Get_OutputPower()
        {
            if (strSpFct != "0E")
            {
                strSpFct = "0E";
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            return (ReadValue(CompleteMsg("72", "")) * 10.0);
        }

        public double Get_OutputVoltage()
        {
            return (ReadValue(CompleteMsg("71", "")) / 10.0);
        }

        public int Get_Speed()
        {
            return (ReadValue(CompleteMsg("6F", "")));
        }

        public double Get_TorqueImperialActual()
        {
            if (strSpFct != "07")
            {
                strSpFct = "07";
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            // Inverse of Set_TorqueImperial. It shares code "07" with Get_TorqueMetricActual, so
            // switching between the two sends no F3 write.
            return (((ReadValue(CompleteMsg("72", "")) / 1000.0)) * 8.984);
        }

        public double Get_TorqueMetricActual()
        {
            if (strSpFct != "07")
            {
                strSpFct = "07";
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            // A raw reading of 410 gives 410 / 1000 * 12.18 = 4.99; this matches
            // Set_TorqueMetric(5).
            return (((ReadValue(CompleteMsg("72", "")) / 1000.0)) * 12.18);
        }

        public double Get_RunningSpeed()
        {
            if (strSpFct != "06")
            {
                strSpFct = "06";
                WriteValue(CompleteMsg("F3", strSpFct));
            }
            return (ReadValue(CompleteMsg("72", "")));
        }

        public bool Initialize(int nPort)
        {

            //Open Port
            if (!bInit)
            {
                try
                {
                    // nPort 3 opens "COM3" at 38400 baud, 8 data bits, even parity and two stop
                    // bits.
                    RS232 = new SerialPort("COM" + System.Convert.ToString(nPort), 38400, Parity.Even, 8, StopBits.Two);
                    // Under Mono ReadExisting waits up to ReadTimeout for data (by default for ever), then
                    // throws; on Windows it returns at once, "" when nothing has arrived.
                    RS232.ReadTimeout = 200;
                    RS232.Open();
                }
                catch (System.Exception)
                {
                    // Any failure in construction or opening leaves bInit false, so a later call
                    // tries again.
                    return false;
                }
                bInit = true;
            }

            // Also reached when the port is already open; in that case nothing is reopened.
            return true;
        }

        public void Close()
        {
            // After closing, bInit is cleared, so Initialize can open the port again.
            if (bInit)
            {
                RS232.Close();
                bInit = false;
            }
        }

        public int Set_Speed(double Speed_RPM)
        {
            // The fraction is dropped and the value is zero-padded to four hex digits. 1500.7
            // becomes 1500, then "5DC", then "05DC". Values above FFFF keep their longer hex form.
            string strSpeedHEX = ((int)Speed_RPM).ToString("X");
            while (strSpeedHEX.Length < 4)
            {
                strSpeedHEX = "0" + strSpeedHEX;
            }
            return WriteValue(CompleteMsg("ED", strSpeedHEX));
        }

        public int Set_SpeedMode()
        {
            int rc;
            // The three return codes are summed, so the result is 0 only if every write succeeded,
            // and each failure subtracts 9999.
            int nRet = WriteValue(CompleteMsg("FA", "00"));

            rc = WriteValue(CompleteMsg("96", "0FA0"));	//Command Frequency
            nRet += rc;

            rc = WriteValue(CompleteMsg("83", "0000"));	//Move With Speed Command
            nRet += rc;

            return nRet;
        }

        public int Set_TorqueImperial(double Torque_Imp)	//Torque command in imperial units
        {
            // 5 Nm in the metric twin gives 5000 / 12.18 = 410.5, which is truncated to 410 and
            // sent as "019A".
            int Torque = (int)(((Torque_Imp * 1000) / 8.984));
            string strTorqueHEX = Torque.ToString("X");
            while (strTorqueHEX.Length < 4)
            {
                strTorqueHEX = "0" + strTorqueHEX;
            }
            return WriteValue(CompleteMsg("96", strTorqueHEX));
        }

        public int Set_TorqueMetric(double Torque_Nm)	//Torque command in metric units
        {
            int Torque = (int)(((Torque_Nm * 1000) / 12.18));
            string strTorqueHEX = Torque.ToString("X");
            while (strTorqueHEX.Length < 4)
            {
                strTorqueHEX = "0" + strTorqueHEX;
            }
            return WriteValue(CompleteMsg("96", strTorqueHEX));
        }

        public int Set_TorqueMode()
        {
            int rc;
            // Sends the FA 80 command before the mode and direction writes, then zeroes speed and
            // torque last. As in Set_SpeedMode, a total of 0 means all five writes succeeded.
            int nRet = Stop_TorqueMode();

            rc = WriteValue(CompleteMsg("83", "0001"));	//Move With Torque Command
            nRet += rc;

            rc = WriteValue(CompleteMsg("82", "0000"));	//Select Command Direction as Forward
            nRet += rc;

            rc = Set_Speed(0);
            nRet += rc;

            rc = Set_TorqueMetric(0);
            nRet += rc;

            return nRet;
        }

        public int Start_Speed_Forward()
        {
            return WriteValue(CompleteMsg("FA", "02"));
        }

        public int Start_Speed_Reverse()
        {
            return WriteValue(CompleteMsg("FA", "04"));
        }

        public int Start_Torque()
        {
            // Sends the same frame as Start_Speed_Forward.
            return WriteValue(CompleteMsg("FA", "02"));

        }

        public int Stop_SpeedMode()
        {
            return WriteValue(CompleteMsg("FA", "00"));
        }
        public int Stop_TorqueMode()
        {
            /*	Send Normal Operation Command to stop a moving motor	*/
            return WriteValue(CompleteMsg("FA", "80"));
        }
        #endregion

        #region Common
        private string CompleteMsg(string strFunction, string strValue)
        {
            int nSum = 0;
            string strMessage = "";
            string strCheckSum;
            string strFinalMsg;

            // The frame is the 0x05 character, the station field, the function code, the digit
            // from nWaitingTime and the value.
            strMessage = "\x5" + string.Format("00", nStation) + strFunction + System.Convert.ToString(nWaitingTime) + strValue;

            // The checksum starts at index 1, so the leading 0x05 is excluded.
            for (int x = 1; x < strMessage.Length; x++)
            {
                nSum = nSum + System.Convert.ToInt16(strMessage[x]);
            }

            strCheckSum = nSum.ToString("X");
            // Only the last two hex digits of the sum are kept. For "7B" with no value, the
            // characters 0,0,7,B,1 sum to 266 = 0x10A, which gives "0A" and the frame 0x05
            // "007B10A" CR LF.
            strCheckSum = strCheckSum.Substring(strCheckSum.Length - 2, 2);
            strFinalMsg = strMessage + strCheckSum + "\r\n";

            return strFinalMsg;
        }

        private string ReadCommPort()
        {
            string strBytes = "";
            double Timeout = 0;
            bool bEnd = false;

            try
            {
                // This first read is the only point where a Mono timeout ends the wait before the
                // polling loop.
                strBytes = strBytes + RS232.ReadExisting();
            }
            catch (TimeoutException)
            {
                return "";
            }

            // Polls without sleeping, so the wait is 50001 passes rather than a fixed time.
            while ((strBytes.Length <= 0) && (Timeout <= 50000))
            {
                strBytes = strBytes + RS232.ReadExisting();
                Timeout++;
            }

            if (Timeout > 50000)
            {
                return "";
            }

            // Once any data has arrived, this loop ends when a carriage return has been received,
            // or after as many more passes, and then a reply cut short is as empty as a missing one.
            Timeout = 0;
            while (!bEnd && Timeout <= 50000)
            {
                for (int x = 0; x < strBytes.Length; x++)
                {
                    if (strBytes[x] == '\r')
                    {
                        bEnd = true;
                    }
                }

                if (!bEnd)
                {
                    try
                    {
                        strBytes = strBytes + RS232.ReadExisting();
                    }
                    catch (TimeoutException)
                    {
                        return "";
                    }
                    Timeout++;
                }
            }

            // Returns everything read, including any characters after the carriage return.
            return bEnd ? strBytes : "";
        }

        private int ReadValue(string strMessage)
        {
            int i = 0, q = 0, nSumHEX = 0;
            int nRet;
            string strResponse;

            //--------------------------------------------- Send command
            while (true)
            {

                try
                {
                    // The same frame is resent on each retry. q counts both 0x15 replies and
                    // checksum mismatches together, so at most 21 sends are made.
                    RS232.Write(strMessage);
                }
                catch (System.Exception)
                {
                    nRet = -9999;
                    break;
                }

                //--------------------------------------------- Validate response
                strResponse = ReadCommPort();

                if (strResponse.Length == 0)
                {
                    // An empty string means no whole reply arrived within the polling limits in
                    // ReadCommPort.
                    return -9999;
                }

                // A reply starting with 0x15 is treated as a refusal and retried while q is below
                // 20.
                if (strResponse[0] == 0x15)
                {
                    if (q < 20)
                    {
                        q++;
                        continue;
                    }
                    else
                    {
                        return -9999;
                    }
                }

                nSumHEX = 0;
                // Sums from index 1 to Length-5. This leaves out the first character, the
                // character at Length-4, the two checksum characters at Length-3 and Length-2, and
                // the last character.
                for (i = 1; i < (strResponse.Length) - 4; i++)	/*	0X05 to cheksum character	*/
                {
                    nSumHEX = nSumHEX + strResponse[i];
                }

                string strTempHEX = nSumHEX.ToString("X");
                string strChkLowerDigits = strTempHEX.Substring(strTempHEX.Length - 2, 2);
                string strResponseCheckSum = strResponse.Substring(strResponse.Length - 3, 2);

                if (strChkLowerDigits == strResponseCheckSum)
                {
                    // The value field runs from index 3 to Length-5 and is parsed as hex. For an
                    // 11-character reply, that is the four characters at indexes 3 to 6.
                    return int.Parse(strResponse.Substring(3, strResponse.Length - 7), NumberStyles.HexNumber);
                }
                else
                {
                    if (q < 20)
                    {
                        q++;
                        continue;
                    }
                    else
                    {
                        return -9999;
                    }
                }
            }
            // Reached only when the write itself threw an exception, which sets nRet to -9999.
            return nRet;
        }

        private int WriteValue(string strMessage)
        {
            try
            {
                RS232.Write(strMessage);
            }
            catch (System.Exception)
            {
                return -9999;
            }

            // A NAK reply causes exactly one resend of the same frame. No reply (a timeout) or a
            // second NAK returns -9999, and any other reply counts as success (0).
            string strReply = ReadCommPort();
            if (strReply.Length == 0) return -9999;
            // Any reply that does not start with 0x15 is accepted without checking its contents or
            // checksum.
            if (strReply[0] == 0x15)	/*	0x15 = Not available	*/
            {
                try
                {
                    RS232.Write(strMessage);
                }
                catch (System.Exception)
                {
                    return -9999;
                }

                strReply = ReadCommPort();
                if (strReply.Length == 0 || strReply[0] == 0x15) /*	0x15 = Not available	*/
                {
                    return -9999;
                }
            }

            return 0;
        }
        #endregion
    }
}
