namespace RaltaLia.Acq
{
	/// <summary>
	/// Provides an acces point to components the control probes.
	/// </summary>
	internal interface IProbeController
	{
		/// <summary>
		/// A probe is identified by four ids, and RemoveProbe takes the same set.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		void SetProbe(int idProbe, int idInstrument, int idModule, int idTestPoint);
		[System.Runtime.InteropServices.ComVisible(true)]
		void RemoveProbe(int idProbe, int idInstrument, int idModule, int idTestPoint);
		[System.Runtime.InteropServices.ComVisible(true)]
		void RemoveAllProbes();
		/// <summary>
		/// This overload takes an instrument id; the parameterless one takes none.
		/// </summary>
		[System.Runtime.InteropServices.ComVisible(true)]
		void RemoveAllProbes(int idInstrument);
	}
}
