/*
 * Holds a serial number, two 32-element arrays and a reconnection flag as public fields.
 * ExtractSerialNumber returns the serial number in upper case for the current culture and throws
 * if serialNumber has been set to null.
 */
using System;
using System.Xml.Serialization;

namespace RaltaLia.GarmeTec.PrivoTia
{
    internal class LVEmsFunctionality
    {
        public int memberIndex;
        public string ExtractSerialNumber()
        {
            return serialNumber.ToUpper();            
        }
        public string serialNumber = "";
        public uint[] keys = new uint[32];
        public int[] functionality = new int[32];
        public bool AllowReconnection = true;
    }
}
