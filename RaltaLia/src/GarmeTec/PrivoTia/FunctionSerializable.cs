/*
 * Serializable value record whose public fields are what serializers copy. Because it is a struct,
 * assignment copies it, so editing a copy leaves the original unchanged.
 */
using System;
using System.Drawing;
using RaltaLia.Windows.Forms;
using System.Xml.Serialization;

namespace RaltaLia.GarmeTec.PrivoTia
{
    [Serializable]
    internal struct FunctionSerializable 
    {
        public int MeterType;
        public int CurrentFunctionIndex;
        public int CurrentModeIndex;
        public int CurrentUnitIndex;
        public DeviceType DeviceType;
        public Point Position;
        public String Name;
        public bool Active;
        public int  AnalogRange;

    }
}
