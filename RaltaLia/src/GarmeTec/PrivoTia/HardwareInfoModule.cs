/*
 * Holds a module's type, serial number and version, all set through the constructor and changeable
 * afterwards.
 */
using System;

namespace RaltaLia.GarmeTec.PrivoTia
{
	class HardwareInfoModule
	{
		public HardwareInfoModule(LVEmsGlobal.Module moduleType, String serialNumber, String version)
		{
			this.ModuleType = moduleType;
			this.SerialNumber = serialNumber;
			this.Version = version;
		}
		public LVEmsGlobal.Module ModuleType
		{
			get;
			set;
		}
		public String SerialNumber
		{
			get;
			set;
		}
		public String Version
		{
			get;
			set;
		}
	}
}
