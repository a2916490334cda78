namespace RaltaLia.GarmeTec.Acq
{
    /// <summary>
    /// Byte 0 of the 9063 control-function commands. The open and close codes go to the 9063
    /// firmware; they continue the sequence the other controllers write as literals (chopper
    /// 0x00/0x01 to PMSM 0x08/0x09, generator 0x0E/0x0F, DFIG 0x12/0x13), which leaves these free
    /// codes; nothing in the tree gives them, so check them against the firmware. The SVC function
    /// codes are those its controller names in its comments (78, 79).
    /// </summary>
    internal enum LVEmsInstrumentCommand
    {
        CommOpenSvc = 0x0A,
        CommCloseSvc = 0x0B,
        CommOpenStatCom = 0x0C,
        CommCloseStatCom = 0x0D,
        CommOpenSynchroscope = 0x10,
        CommCloseSynchroscope = 0x11,
        _3PhaseControl1 = 78,
        _3PhaseControl2 = 79
    }
}
