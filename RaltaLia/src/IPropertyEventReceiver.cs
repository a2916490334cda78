using System.ComponentModel;

namespace RaltaLia
{
	/// <summary>
	/// A converter that steps the value of its property spec when the mouse wheel turns over the
	/// settings grid.
	/// </summary>
	internal interface IPropertyEventReceiver
	{
		void MouseWheel(int delta, int x, int y, PropertyDescriptor descriptor, PropertySpec spec, bool ctrl);
	}
}
