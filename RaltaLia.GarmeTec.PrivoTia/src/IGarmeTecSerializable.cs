using RaltaLia.LVAioEms.PrivoTia;
using RaltaLia.Ems.LvPhasors.LvPhasorEmsCommon;

namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// Interface to allow EmsSerializable object to communicate state changes to GUITemplate object.
    /// </summary>
    public interface IGarmeTecSerializable : RaltaLia.Instruments.IEmsSerializable
    {

        int RangeE1 { get; set; }
        int RangeE2 { get; set; }
        int RangeE3 { get; set; }
        int RangeE4 { get; set; }

        int RangeI1 { get; set; }
        int RangeI2 { get; set; }
        int RangeI3 { get; set; }
        int RangeI4 { get; set; }

        /// <summary>
        /// Each AI channel has an int type, a separate imperial type, and a float maximum and
        /// minimum; nothing here requires Min to stay below Max.
        /// </summary>
        int AI1Type { get; set; }
        int AI1TypeImperial { get; set; }
        float AI1Max { get; set; }
        float AI1Min { get; set; }

        int AI2Type { get; set; }
        int AI2TypeImperial { get; set; }
        float AI2Max { get; set; }
        float AI2Min { get; set; }

        int AI3Type { get; set; }
        int AI3TypeImperial { get; set; }
        float AI3Max { get; set; }
        float AI3Min { get; set; }

        int AI4Type { get; set; }
        int AI4TypeImperial { get; set; }
        float AI4Max { get; set; }
        float AI4Min { get; set; }

        /// <summary>
        /// AI5 lists its imperial type before its type, unlike the other channels; member order has
        /// no effect on implementers.
        /// </summary>
        int AI5TypeImperial { get; set; }
        int AI5Type { get; set; }
        float AI5Max { get; set; }
        float AI5Min { get; set; }

        int AI6Type { get; set; }
        int AI6TypeImperial { get; set; }
        float AI6Max { get; set; }
        float AI6Min { get; set; }

        int AI7Type { get; set; }
        int AI7TypeImperial { get; set; }
        float AI7Max { get; set; }
        float AI7Min { get; set; }

        int AI8Type { get; set; }
        int AI8TypeImperial { get; set; }
        float AI8Max { get; set; }
        float AI8Min { get; set; }

        int DIEncoderValue { get; set; }
        int Units { get; set; }

        /// <summary>
        /// Phasor and LV8960Ctrl are whole nested serializable objects rather than plain values.
        /// </summary>
        LVPhasorEmsSerializable Phasor { get; set;}

        LV8960CtrlSerializable LV8960Ctrl { get; set; }
    }

    
}
