/*
 * Queries WMI on the local machine for Plug and Play devices with a ConfigManagerErrorCode of 0.
 * It keeps only devices whose caption contains "(COM" and whose hardware IDs include an "MI_"
 * segment. Each result carries the port name, the full caption and the five-character "MI_"
 * segment.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;

namespace RaltaLia.Acq
{
    class SerialUSBAdapterInfo
    {
        string name;
        string description;
        string id;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public string Description
        {
            get { return description; }
            set { description = value; }
        }

        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        public static List<SerialUSBAdapterInfo> GetCOMPortsInfo()
        {
            List<SerialUSBAdapterInfo> list = new List<SerialUSBAdapterInfo>();

            ConnectionOptions options = ProcessConnection.ProcessConnectionOptions();
            // The scope targets this machine's root\CIMV2 namespace, where the Win32_PnPEntity
            // class lives.
            ManagementScope connectionScope = ProcessConnection.ConnectionScope(Environment.MachineName, options, @"\root\CIMV2");
            ObjectQuery objectQuery = new ObjectQuery("SELECT * FROM Win32_PnPEntity WHERE ConfigManagerErrorCode = 0");
            ManagementObjectSearcher comPortSearcher = new ManagementObjectSearcher(connectionScope, objectQuery);

            using (comPortSearcher)
            {
                string caption = null;
                string hid = null;
                foreach (ManagementObject obj in comPortSearcher.Get())
                {
                    if (obj != null)
                    {
                        object captionObj = obj["Caption"];
                        object hardWareId = obj["HardwareID"];

                        if ((captionObj != null) && (hardWareId != null))
                        {
                            // HardwareID is cast to a string array, and devices with an empty
                            // array are skipped.
                            if (((string[])hardWareId).Length > 0)
                            {
                                caption = captionObj.ToString();
                                // When several IDs contain "MI_", the last one wins because each
                                // match overwrites hid.
                                foreach (string item in (string[])hardWareId)
                                {
                                    if (item.Contains("MI_"))
                                    {
                                        // The appended suffix keeps the five-character Substring
                                        // taken later within range, even if the ID ends right
                                        // after "MI_".
                                        hid = item + "asdasdasd";
                                    }
                                }
                                if (caption.Contains("(COM"))
                                {
                                    if (hid != null)
                                    {
                                        SerialUSBAdapterInfo info = new SerialUSBAdapterInfo();
                                        // A caption such as "USB Serial Port (COM3)" gives
                                        // "(COM3)" from the last "(COM", then "COM3" once the
                                        // parentheses are stripped.
                                        info.name = caption.Substring(caption.LastIndexOf("(COM")).Replace("(", string.Empty).Replace(")", string.Empty);
                                        info.description = caption;
                                        // Takes "MI_" plus the next two characters, so "...&MI_02"
                                        // gives "MI_02".
                                        info.id = hid.Substring(hid.LastIndexOf("MI_"), 5);
                                        list.Add(info);
                                    }
                                }
                                // Reset for each device so that an ID from one device never
                                // carries into the next.
                                caption = null;
                                hid = null;
                            }
                        }
                    }

                }
            }
            return list;
        }
    }
}
