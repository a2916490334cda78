using System;
using System.Collections;

namespace RaltaLia.Instruments
{
    /// <summary>
    /// Main window of an instrument. The data table asks it, through its LVAppFormProxy, for the
    /// instrument's settings and values; each instrument window overrides the methods below to
    /// add its own, and the base adds nothing.
    /// </summary>
    internal class InstrumentModuleForm : RaltaLia.Windows.Forms.LVForm
    {
        public InstrumentModuleForm()
            : base()
        {
        }

        public virtual void GetTableSetting(ref String instrument, ref String instrumentName, ref ArrayList setting)
        {
        }

        public virtual void GetTableSettingPart2(ref String instrument, ref String instrumentName, ref ArrayList setting)
        {
        }

        public virtual void GetTableData(ref ArrayList data)
        {
        }

        public virtual void GetTableDataPart2(ref ArrayList data)
        {
        }
    }
}
