/*
 * Delegate for a parameterless call that returns an IAcqDataProvider.
 */
namespace RaltaLia.Acq
{
	internal delegate IAcqDataProvider InitializeAcq();
}
