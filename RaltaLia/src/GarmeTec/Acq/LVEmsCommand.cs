/*
 * Bundles a command's name, raw bytes, length and module as public fields.
 */
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq
{
    #region LVEmsCommand class

    internal class LVEmsCommand
    {
        #region Public Fields

        public LVEmsGlobal.Commands name;
        public byte[] command;
        /// <summary>
        /// Set independently of command, so nothing here keeps it equal to command.Length.
        /// </summary>
        public int length;
        public LVEmsGlobal.Module module;

        #endregion Public Fields
    }

    #endregion LVEmsCommand class
}
