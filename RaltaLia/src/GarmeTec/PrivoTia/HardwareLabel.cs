/*
 * A label that carries the hardware module record it displays.
 */
using RaltaLia.Windows.Forms;

namespace RaltaLia.GarmeTec.PrivoTia
{
	class HardwareLabel : LVLabel
	{
		public HardwareLabel(HardwareInfoModule module)
		{
			this.Module = module;
	    }

		public HardwareInfoModule Module
		{
			get;
			set;
		}
	}
}
