/*
 * Plain record of one device command: its name, payload bytes, length and target module.
 */
using RaltaLia.GarmeTec.PrivoTia;

namespace RaltaLia.GarmeTec.Acq;

public class LVEmsCommand
{
    public LVEmsGlobal.Commands name;

    public byte[] command;

    public int length;

    public LVEmsGlobal.Module module;
}
