using RaltaLia.Settings;

namespace RaltaLia
{
	/// <summary>
	/// Instruments a test point's probe goes to (LVTestPoint.Instruments). The value cast to int is
	/// the instrument id given to IProbeController, and the translated text is the caption of the
	/// probe category in LVProbeToolBar. The tree uses no instrument but None.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(true)]
	internal enum BrireTro
	{
		[Translation("RaltaLia.Drawing.Resources.Translation.Strings", "None")]
		None = 0
	}
}
