/*
 * Declares the fixed codes for a thyristor function's settings as nested constants and enums.
 * These cover function type, single- and three-phase control modes, command, control and on-time
 * inputs, feedback source, current limit, class, starter and soft-stop options, load wiring, and
 * Off/On style states. Most members carry a Translation attribute giving a resource base name and
 * a string key, which pairs each code with a display text entry. Every enum value is set
 * explicitly, so reordering members leaves the numbers unchanged. No instances, fields or methods
 * are involved; callers only read the nested types and constants.
 */
using System.Resources;

using RaltaLia.Settings;

namespace RaltaLia.GarmeTec.PrivoTia
{
    #region Thyristor Class Def

    /// <summary>
    /// Holds only nested constants and enums, so members are reached through the type name, e.g.
    /// LVEmsThyristor.FunctionType.SoftStarter, and nothing here keeps state between calls.
    /// </summary>
    internal class LVEmsThyristor
    {
        #region Structure

        /// <summary>
        /// Both counts are const, so their values are compiled into every assembly that reads them;
        /// changing one needs those callers rebuilt as well.
        /// </summary>
        public const int NB_THYRISTOR_DATA = 7;       // 7 word
        public const int NB_THYRISTOR_DATA_BYTES = 13; // 13 bytes

        /// <summary>
        /// Unlike most enums here it has no Translation attributes, so no resource key is attached
        /// to Thyristor or HVDC.
        /// </summary>
        public enum ApplicationType { Thyristor = 0, HVDC = 1 }
        /// <summary>
        /// The first attribute argument is the resource base name shared by all translated enums in
        /// this class, the second is the key for that one value.
        /// </summary>
        public enum ArcCosineState { [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ArcCosineOff")] Off = 0, [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ArcCosineOn")] On = 1 };

        /// <summary>
        /// Numbering starts at 1, so default(ClassEnum), which is 0, matches no named member; an
        /// unset field of this type holds an unnamed value.
        /// </summary>
        public enum ClassEnum {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyClasse5")] Class5 = 1, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyClasse10")] Class10 = 2, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyClasse15")] Class15 = 3, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyClasse20")] Class20 = 4, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyClasse25")] Class25 = 5, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyClasse30")] Class30 = 6, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyClasse35")] Class35 = 7, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyClasse40")] Class40 = 8
        }
        public enum CommandInputEnum {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCommandInputKnob")] Knob = 0, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCommandInputDeltaI")] DeltaI = 1, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCommandInputAI1")] AI1 = 2, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCommandInputCompAI1")] CompAI1 = 3 
        }
        /// <summary>
        /// CommandInputEnum has DeltaI at 1, which pushes AI1 and CompAI1 to 2 and 3, while here
        /// they are 1 and 2; a raw number can't be carried from one enum to the other without
        /// remapping, e.g. 2 is AI1 there but CompAI1 here.
        /// </summary>
        public enum ControlInputEnum {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlInputKnob")] Knob = 0,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlInputAI1")] AI1 = 1,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlInputCompAI1")] CompAI1 = 2 
        }
        public enum CtrlModeSinglePhase { 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlTypePhase")] PhaseControl = 0,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlTypeBurstFireSync")] BurstFireSync = 1 ,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlTypeBurstFireAsync")] BurstFireAsync = 2 
        }
        /// <summary>
        /// Shares values 0 and 1 with CtrlModeSinglePhase and reuses the CtrlTypeBurstFireSync key
        /// for BurstFire, so casting a three-phase value to the single-phase enum yields
        /// PhaseControl or BurstFireSync; single-phase BurstFireAsync (2) has no member here.
        /// </summary>
        public enum CtrlModeThreePhase {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlTypePhase")] PhaseControl = 0,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "CtrlTypeBurstFireSync")] BurstFire = 1 
        }
        /// <summary>
        /// Each step of 1 in value adds 50 to the number in the name, from Limit100 = 0 to Limit450
        /// = 7; e.g. 100 + 50 × 3 = 250 gives Limit250 = 3.
        /// </summary>
        public enum CurrentLimitEnum {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCurrentLimit100")] Limit100 = 0, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCurrentLimit150")] Limit150 = 1, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCurrentLimit200")] Limit200 = 2, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCurrentLimit250")] Limit250 = 3, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCurrentLimit300")] Limit300 = 4, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCurrentLimit350")] Limit350 = 5, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCurrentLimit400")] Limit400 = 6,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyCurrentLimit450")] Limit450 = 7 
        }
        /// <summary>
        /// Values 5 and 6 are unused, since E3RMS is 7. Casting 5 or 6 to FeedbackEnum still
        /// compiles and runs, but Enum.IsDefined returns false for them and ToString gives only the
        /// digits.
        /// </summary>
        public enum FeedbackEnum
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyFeedbackE3")]    E3 = 0,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyFeedbackI4")]    I4 = 1,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyFeedbackSpeed")] Speed = 2,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyFeedbackAI2")]   AI2 = 3,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyFeedbackE3I4")]  E3I4 = 4,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyFeedbackE3RMS")] E3RMS = 7
        }
        /// <summary>
        /// Values run 0 to 8 without gaps; the trailing comma after SoftStarter is allowed by C#
        /// and adds no member.
        /// </summary>
        public enum FunctionType
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Type1PhaseRectifier")] SinglePhaseRectifier = 0, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Type1PhaseBridge")] SinglePhaseBridge = 1, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Type3PhaseBridge")] ThreePhaseBridge = 2, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Type3PhaseBridgeFeedback")] ThreePhaseBridgeFeedback = 3, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Type1PhaseSolidStateRelay")] SinglePhaseSolidStateRelay = 4,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Type1PhaseACPower")] SinglePhaseACPower = 5,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "Type3PhaseACPower")] ThreePhaseACPower = 6,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeDirectOnLineStarter")] DirectOnLineStarter = 7,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "TypeSoftStarter")] SoftStarter = 8,
        }
        /// <summary>
        /// The value is an index 0 to 3, not the number in the name; the named steps are uneven (65
        /// follows 35), so no single formula converts one to the other.
        /// </summary>
        public enum InitialTorqueEnum {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyInitialTorque15")] IT15 = 0, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyInitialTorque25")] IT25 = 1, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyInitialTorque35")] IT35 = 2, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyInitialTorque65")] IT65 = 3
        }
        /// <summary>
        /// Here the value times 5 does match the number in the name, e.g. ST10 is 2 and ST15 is 3.
        /// </summary>
        public enum KickStartTimeEnum
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyKickStartTime00")] ST00 = 0, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyKickStartTime05")] ST05 = 1, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyKickStartTime10")] ST10 = 2, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyKickStartTime15")] ST15 = 3
        }
        public enum LoadConfiguration
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LoadConfiguration3S")] Star3Wires = 0,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LoadConfiguration3D")] Delta3Wires = 1, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LoadConfiguration4S")] Star4Wires = 2, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "LoadConfiguration6D")] Delta6Wires = 3
        }
        /// <summary>
        /// Reuses the ControlInputKnob and ControlInputAI1 keys and the values 0 and 1 of
        /// ControlInputEnum, so those two values cast between the enums land on the same names;
        /// ControlInputEnum.CompAI1 (2) has no counterpart here.
        /// </summary>
        public enum OnTimeControlEnum
        {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlInputKnob")]     Knob    = 0,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ControlInputAI1")]      AI1     = 1,
        }
        public enum OverloadState { [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "OverloadOff")] Off = 0, [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "OverloadOn")] On = 1 }
        /// <summary>
        /// Unlike the two-value Off/On enums in this class, it adds PhaseControl = 2 and
        /// RelayControl = 3, so a test for Off or On alone does not cover every defined value.
        /// </summary>
        public enum QState { 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateOff")] Off = 0, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateOn")] On = 1, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStatePhaseControl")] PhaseControl = 2,
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "QStateRelayControl")] RelayControl = 3
        }
        public enum RelayControlState { [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "RelayControlOpen")] Open = 0, [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "RelayControlClose")] Close = 1 }
        public enum SoftStopEnum {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThySoftStop0")] SoftStop0 = 0, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThySoftStop1")] SoftStop1 = 1, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThySoftStop2")] SoftStop2 = 2, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThySoftStop3")] SoftStop3 = 3
        }
        public enum StarterModeEnum {
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyStarterModeSoftStart")] SoftStart = 0, 
            [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ThyStarterModeCurrentLimit")] CurrentLimit = 1
        }
        public enum ZeroCrossingState { [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ZeroCrossingOff")] Off = 0, [Translation("RaltaLia.GarmeTec.PrivoTia.Resources.Translation.Strings", "ZeroCrossingOn")] On = 1 };

        #endregion

        /// <summary>
        /// Metering inputs of the thyristor function: indexes of the enabled metering inputs, in
        /// acquisition order (LVEmsGlobal.VirtualInputEnum).
        /// </summary>
        public enum BidirectionalMeteringVirtualOutputEnum { E3 = 4, E4 = 6, I4 = 7, AI1 = 8, AI2 = 9 }
    }

    #endregion
}
