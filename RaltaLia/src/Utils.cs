using System.IO;

namespace RaltaLia
{
    static class Utils
    {
        /// <summary>
        /// One writer is shared by every caller, so CreateFile must run before AddtoFile or
        /// CloseFile, which otherwise throw on a null writer.
        /// </summary>
        static StreamWriter strWriter;
        static FileStream file;

        [System.Runtime.InteropServices.ComVisible(true)]
        public static void CreateFile() 
        {
            // FileMode.Create truncates an existing file, and the folder must already exist.
            file = new FileStream(@"c:\tempo\test.txt", FileMode.Create);
            strWriter = new StreamWriter(file);
            strWriter.WriteLine("asdf");
        }
        [System.Runtime.InteropServices.ComVisible(true)]
        public static void AddtoFile(string text)
        {
            strWriter.WriteLine(text);
        }
        [System.Runtime.InteropServices.ComVisible(true)]
        public static void CloseFile()
        {
            // Closing the writer also closes the FileStream and flushes lines still buffered.
            strWriter.Close();
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static float FindMeanValue(float[] data)
        {
            float mean = 0;

            // Null or empty input returns 0 rather than dividing by zero, which for float would
            // give NaN.
            if (data == null) 
                { return ( (float) 0.0); }

            if (data.Length == 0) 
                { return ( (float) 0.0); }

            try 
            {
                for (int i = 0; i < data.Length; i++)
                {
                    mean = mean + data[i];
                }
            }
            catch(System.Exception) { }
            // For example, {1, 2, 3, 4} gives 10 / 4 = 2.5.
            return mean / data.Length;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static float[] SumPts(float[] v1, float[] v2)
        {
            int iCount = 0;
            float[] res;

            // The result takes the longer length, and elements past the shorter array are copied
            // unchanged: {1, 2, 3} and {10, 20} give {11, 22, 3}. Equal lengths take the else
            // branch, and a null array throws.
            if (v1.Length > v2.Length)
            {
                res = new float[v1.Length];
                iCount = v2.Length;
                for (int i = 0; i < res.Length; i++)
                {
                    res[i] = v1[i];
                }
            }
            else
            {
                res = new float[v2.Length];
                iCount = v1.Length;
                for (int i = 0; i < res.Length; i++)
                {
                    res[i] = v2[i];
                }
            }

            for (int i = 0; i < iCount; i++)
                { res[i] = v1[i] + v2[i]; }

            return res;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static uint hash32shiftmult(uint key)
        {
            // identify the hash function that we are going to use
            uint c2 = 0x27d4EB2D; // a prime or an odd constant

            // Every step works on uint and wraps modulo 2^32 in the default unchecked context.
            key = key ^ 0x3d ^ (key >> 16);
            key = key + (key << 3);
            key = key ^ (key >> 4);
            key = key * c2;
            key = key ^ (key >> 15);
            return key;
        }

        // formatSerialToUInt32(string serialNumber, int function)
        // returns a unsigned integer representing a serial number.
        // If everything works properly, the output is made of:
        // - The first character converted as ASCI table - 65, which
        // provides the correspandent Cassette Code Article value.
        // - The remaining characters, padded with zeros to 6 digits.
        // - Two digits representing the function of the device 
        // PSSSSSSFF
        // Whete P      = Index of the first character
        //       SSSSSS = Serial Number
        //       FF     = Function in decimal
        [System.Runtime.InteropServices.ComVisible(true)]
        public static uint formatSerialToUInt32(string serialNumber, int function)
        {
            uint totalSerial;

            // "B123" with function 5 gives pre "1", inner "000123" and post "05", so the result is
            // 100012305. A first character 'A' gives "0", and that leading zero is lost in the
            // number. An empty string throws, and a first character below 'A' gives a negative
            // prefix that Convert.ToUInt32 rejects.
            int iIndex = serialNumber[0] - 65;
            string pre = iIndex.ToString();
            
            string inner = serialNumber.Substring(1);
            // PadLeft never shortens, so more than six digits, or a function above 99, lengthens
            // the number and can exceed the uint maximum of 4294967295.
            inner = inner.PadLeft(6, '0');
            
            string post = function.ToString();
            post = post.PadLeft(2, '0');

            // If the 6 fisrt character after the first one do not form a number, 
            // be an assert mistake, or a string, or anything else, we assign 999999
            // and keep going with the program
            if (!System.UInt32.TryParse(inner, out totalSerial))
            { inner = "999999"; }

            // we forced the number in a string and now we re-parse it into an
            // unsigned number.
            totalSerial = System.Convert.ToUInt32(pre + inner + post);

            return totalSerial;
        }
        [System.Runtime.InteropServices.ComVisible(true)]
        public static void ConvertFloatInTwoBytes(float value, ref byte firstByte, ref byte secondByte)
        {
            // Math.Round rounds halves to even, so 2.5 becomes 2. 300.4 becomes 300 = 0x012C,
            // giving 0x01 then 0x2C; values outside 0 to 65535 keep only their low 16 bits.
            int iValue = (int)(System.Math.Round(value));

            firstByte = (byte)(iValue >> 8);
            secondByte = (byte)(iValue & 0xff);
            
        }

        /// <summary>
        /// Returns an empty string when the start succeeds, or the exception message otherwise, for
        /// example when the user declines the elevation prompt. With wait set, the call blocks
        /// until the process exits.
        /// </summary>
        [System.Runtime.InteropServices.ComVisible(true)]
        public static string StartHiddenAdminProcess(string exePath, string arguments, bool wait)
        {
            System.Diagnostics.ProcessStartInfo startInfo;
            System.Diagnostics.Process sPro;

            // Run the application with credential
            startInfo = new System.Diagnostics.ProcessStartInfo(exePath, arguments);

            // Start the process with the info we specified.
            // Call WaitForExit if we were asked to wait.
            startInfo.Verb = "runas";
            startInfo.WindowStyle = System.Diagnostics.ProcessWindowStyle.Hidden;
            sPro = new System.Diagnostics.Process();
            sPro.EnableRaisingEvents = true;
            sPro.StartInfo = startInfo;
            

            try
            {
                // Start returns false when no new process was started; nothing is then waited on,
                // and an empty string is returned.
                if (sPro.Start())
                {
                    if (wait == true)
                    {
                        sPro.WaitForExit();
                    }
                }
            }
            catch (System.Exception except)
            {
                return except.Message;
            }

            return "";
        }
    }
}
