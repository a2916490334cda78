/*
 * Declares the connection event delegate and the COM-visible I/O contract. Read and Write take
 * untyped object parameters, while the FTDI and CP210X methods move byte arrays for a device named
 * by a string id.
 */
using Microsoft.Win32;



using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

using System.Windows.Forms;

namespace RaltaLia.Acq
{
    internal delegate void ConnectEventHandler(object sender, ConnectEventArgs args);

    internal interface IIo
	{
		[ComVisible(true)]
		object Read(object param);
		[ComVisible(true)]
		void Write(object param, object data);
		[ComVisible(true)]
		void WriteFtdi(byte[] pData, string deviceId);
		[ComVisible(true)]
		void WriteCP210X(byte[] pData, string deviceId);
		/// <summary>
		/// The read methods return the bytes and also report a status through the ref err argument.
		/// </summary>
		[ComVisible(true)]
		byte[] ReadFtdi(string pData, string deviceId, int nBytes, ref int err);
		[ComVisible(true)]
		byte[] ReadCP210X(string pData, string deviceId, int nBytes, ref int err);
		
		// Passes the Parameter Info Provider to the Hardware Controller class.
		[ComVisible(true)]
		void SetParameterInfoProvider(IHardwareParameterInfoProvider infoProvider);
	}
}
