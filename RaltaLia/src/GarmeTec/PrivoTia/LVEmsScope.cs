/*
 * Holds four nested enumerations and four integer constants and keeps no instance state. Every
 * enum member carries a Translation attribute that takes the same resource path and a key for that
 * member. The members of SourceExt and Input also carry a Description attribute whose text equals
 * that key. SourceExt and Input list the same sources in the same order, so their numeric values
 * match from 0 to 21, and SourceExt adds Sync at 22. The constants are fixed counts: 1024 and 512
 * for points, 8 and 1 for channels.
 */
using System.ComponentModel;
using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.PrivoTia
{
    /// <summary>
    /// Enumeration class
    /// </summary>
    internal class LVEmsScope
    {
        #region Enumeration

        /// <summary>
        /// EnumAcDc class
        /// </summary>
        public enum AcDcEnum
        {
            /// <summary>
            /// AC is 0 and DC is 1, so a field of this type that was never set reads as AC.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_25")]
            AC,
            /// <summary>
            /// Unlike SourceExt and Input, these members carry only a Translation attribute and no
            /// Description.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_26")]
            DC,
        };

        /// <summary>
        /// Values follow declaration order: None 0, E1–E4 1–4, I1–I4 5–8, P1–P4 9–12, AI1–AI8
        /// 13–20, Pm 21, Sync 22. Inserting or reordering a member shifts every later value, which
        /// matters wherever these are stored or converted as numbers.
        /// </summary>
        public enum SourceExt
        {
            /// <summary>
            /// None is 0, so an unset SourceExt reads as None, lining up with Input.Off.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtNone")]
            [Description("SourceExtNone")]
            None,
            /// <summary>
            /// Each key here is the member name with a SourceExt prefix, and the Description
            /// repeats it, so either attribute yields the same string.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtE1")]
            [Description("SourceExtE1")]
            E1,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtE2")]
            [Description("SourceExtE2")]
            E2,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtE3")]
            [Description("SourceExtE3")]
            E3,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtE4")]
            [Description("SourceExtE4")]
            E4,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtI1")]
            [Description("SourceExtI1")]
            I1,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtI2")]
            [Description("SourceExtI2")]
            I2,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtI3")]
            [Description("SourceExtI3")]
            I3,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtI4")]
            [Description("SourceExtI4")]
            I4,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtP1")]
            [Description("SourceExtP1")]
            P1,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtP2")]
            [Description("SourceExtP2")]
            P2,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtP3")]
            [Description("SourceExtP3")]
            P3,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtP4")]
            [Description("SourceExtP4")]
            P4,
            /// <summary>
            /// AI1 is 13 here and in Input, as the numbering of the two enums runs in step.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtAI1")]
            [Description("SourceExtAI1")]
            AI1,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtAI2")]
            [Description("SourceExtAI2")]
            AI2,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtAI3")]
            [Description("SourceExtAI3")]
            AI3,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtAI4")]
            [Description("SourceExtAI4")]
            AI4,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtAI5")]
            [Description("SourceExtAI5")]
            AI5,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtAI6")]
            [Description("SourceExtAI6")]
            AI6,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtAI7")]
            [Description("SourceExtAI7")]
            AI7,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtAI8")]
            [Description("SourceExtAI8")]
            AI8,
            /// <summary>
            /// Pm is 21, the last value SourceExt shares with Input.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtPm")]
            [Description("SourceExtPm")]
            Pm,
            /// <summary>
            /// Sync has no counterpart in Input, so converting Sync to Input by number gives 22, a
            /// value Input does not define.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "SourceExtSync")]
            [Description("SourceExtSync")]
            Sync
        };

        /// <summary>
        /// Enumeration of the input sources of the DAC system.
        /// </summary>
        public enum Input
        {
            /// <summary>
            /// Nothing is connected to the source
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_450")]
            [Description("LKEY_450")]
            Off,
            /// <summary>
            /// Generic input E1.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "E1")]
            [Description("E1")]
            E1,
            /// <summary>
            /// Generic input E2.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "E2")]
            [Description("E2")]
            E2,
            /// <summary>
            /// Generic input E3.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "E3")]
            [Description("E3")]
            E3,
            /// <summary>
            /// Generic input E4.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "E4")]
            [Description("E4")]
            E4,
            /// <summary>
            /// Generic input I1.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_455")]
            [Description("LKEY_455")]
            I1,
            /// <summary>
            /// Generic input I2.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_456")]
            [Description("LKEY_456")]
            I2,
            /// <summary>
            /// Generic input I3.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_457")]
            [Description("LKEY_457")]
            I3,
            /// <summary>
            /// Generic input I4.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_458")]
            [Description("LKEY_458")]
            I4,
            /// <summary>
            /// Generic input P1.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "P1")]
            [Description("P1")]
            P1,
            /// <summary>
            /// Generic input P2.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "P2")]
            [Description("P2")]
            P2,
            /// <summary>
            /// Generic input P3.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "P3")]
            [Description("P3")]
            P3,
            /// <summary>
            /// Generic input P4.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "P4")]
            [Description("P4")]
            P4,
            /// <summary>
            /// AI 1 input on the DAC.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_463")]
            [Description("LKEY_463")]
            AI1,
            /// <summary>
            /// AI 2 input on the DAC.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_464")]
            [Description("LKEY_464")]
            AI2,
            /// <summary>
            /// AI 3 input on the DAC.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_465")]
            [Description("LKEY_465")]
            AI3,
            /// <summary>
            /// AI 4 input on the DAC.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_466")]
            [Description("LKEY_466")]
            AI4,
            /// <summary>
            /// AI 5 input on the DAC.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_467")]
            [Description("LKEY_467")]
            AI5,
            /// <summary>
            /// AI 6 input on the DAC.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_468")]
            [Description("LKEY_468")]
            AI6,
            /// <summary>
            /// AI 7 input on the DAC.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_469")]
            [Description("LKEY_469")]
            AI7,
            /// <summary>
            /// AI 8 input on the DAC.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_470")]
            [Description("LKEY_470")]
            AI8,
            /// <summary>
            /// Pm is 21 here, as in SourceExt, and unlike the other Input members has no summary.
            /// Its key, like those of Off, I1–I4 and AI1–AI8, is a numbered LKEY_ string, while the
            /// E and P members use their own names as keys.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_473")]
            [Description("LKEY_473")]
            Pm
        };

        /// <summary>
        /// Off is 0 and On is 1, so an unset field of this type reads as Off.
        /// </summary>
        public enum OnOffEnumFullText
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_31")]
            Off,
            /// <summary>
            /// As in AcDcEnum, only a Translation attribute is attached and no Description.
            /// </summary>
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LKEY_11")]
            On,
        }


        #endregion

        /// <summary>
        /// Number of acquisition point in the graph (in HighSpeedMode
        /// </summary>
        public const int NB_SCOPE_ACQ_POINTS = 1024;

        /// <summary>
        /// Number of acquire point from scope (in HighSpeedMode
        /// </summary>
        public const int NB_SCOPE_HARD_ACQ_POINTS = 512;

        /// <summary>
        /// Number of channel whe don't use math channel for
        /// </summary>
        public const int NB_SCOPE_CHANNEL = 8;

        /// <summary>
        /// Number of channel whe use math channel for
        /// </summary>
        public const int NB_SCOPE_CHANNEL_EXT = 1;
    }


}
