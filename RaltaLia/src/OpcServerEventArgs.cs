using System;

namespace RaltaLia
{
	/// <summary>
	/// Event data of a notice from an instrument to the OPC server; it crosses application
	/// domains.
	/// </summary>
	[Serializable]
	internal class OpcServerEventArgs : EventArgs
	{
	}
}
