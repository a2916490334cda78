/*
 * Empty class whose only member is a parameterless constructor.
 */
using System.Windows.Forms;
using RaltaLia.AcqInterfaces;
using RaltaLia.Acq;

namespace RaltaLia.Windows.GuiComponents
{
    /// <summary>
    /// NAMESPACE class.
    /// </summary>
	internal class NAMESPACE
	{
        public NAMESPACE()
        {
        }
	}
}
