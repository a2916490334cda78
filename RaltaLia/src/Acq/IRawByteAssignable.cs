/*
 * Declares Assign overloads for a whole byte array or a slice of one.
 */
namespace RaltaLia.Acq
{
	internal interface IRawByteAssignable
	{
		[System.Runtime.InteropServices.ComVisible(true)]
		void Assign(byte[] rawData);
		[System.Runtime.InteropServices.ComVisible(true)]
		void Assign(byte[] rawData, int sourceIndex, int length);
	}
}
