/*
 * Adds no drawing of its own: Draw passes straight to the base class, and the two COM-visible
 * display hooks are empty.
 */
#region Using directives
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
#endregion

namespace RaltaLia.Windows.Forms
{
	/// <summary>
	/// Need to inherit from basic LVGraphicDrawable
	/// </summary>
	internal class LVGraphic : LVGraphicDrawable
	{
		#region public METHODS
		public LVGraphic()
		{
		}
		[ComVisible(true)]public override void Draw(Graphics g)
		{
			base.Draw (g);
		}
		[ComVisible(true)]public void OnDisplayDraw()
		{
		}
		[ComVisible(true)]public void OnDisplayResize()
		{
		}
		#endregion
	}
}
