/*
 * Declares a COM-visible controller contract. It covers connecting, starting, stopping and
 * restarting acquisition, and reading channel count and connection state. Channel selection, input
 * types, offsets and scales are given as arrays, and a duration and a float rate are set
 * separately.
 */
using Microsoft.Win32;

using System.Runtime.InteropServices;

namespace RaltaLia.Acq
{
	internal interface IRefrigController : IController
	{
		[ComVisible(true)]
		void Connect();
		[ComVisible(true)]
		void Disconnect();
		[ComVisible(true)]
		void StartAcquisition();
		[ComVisible(true)]
		void StopAcquisition();
		[ComVisible(true)]
		void RestartAcquisition();

		/// <summary>
		/// The getter carries its own ComVisible attribute as well as the property.
		/// </summary>
		[ComVisible(true)]
		bool Connected { [ComVisible(true)] get;}

		[ComVisible(true)]
		int GetNumberOfChannel();
		[ComVisible(true)]
		void SetMeasurementDuration(int aDuration);
		[ComVisible(true)]
		void SetChans(int[] aChans);
		[ComVisible(true)]
		void SetChansHL(int[] aChanHL);
		[ComVisible(true)]
		void SetInputType(int[] aType);
		[ComVisible(true)]
		void SetOffsets(float[] aOffsets);
		[ComVisible(true)]
		void SetScales(float[] aScales);
		[ComVisible(true)]
		void SetRate(float aRate);

		[ComVisible(true)]
		float GetRate();

        [ComVisible(true)]
        void SetParameterInfoProvider(IHardwareParameterInfoProvider infoProvider);
	}
}
