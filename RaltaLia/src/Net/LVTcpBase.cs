/*
 * Base for TCP endpoints: it holds the socket and the receive and error handlers that subclasses
 * set, and declares OnReceiveData as their asynchronous receive callback. It also offers static
 * helpers to get a free port and to read a port from a URI.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace RaltaLia.Net
{
    abstract class LVTcpBase
    {
        protected Socket mSocket;
        protected ReceiveHandler mReceiveHandler;
        protected ErrorHandler mErrorHandler;

        #region Static methods

        [System.Runtime.InteropServices.ComVisible(true)]
        public static int FindAvailablePort()
        {
            try
            {
                // Bind a TCP socket to any address and let the system pick a free port
                IPEndPoint localEndPoint = new IPEndPoint(IPAddress.Any, 0);
                using (Socket listener = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp))
                {
                    listener.Bind(localEndPoint);

                    // The port is read back before the using block disposes the listener, which
                    // releases the port again.
                    return ((IPEndPoint)listener.LocalEndPoint).Port;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Unable to assign a valid communication port!" + e.ToString());
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public static int ParseURIPort(string uri)
        {
            // The port should be preceded by a colon and followed by a forward slash.
            int semicolonPos = uri.LastIndexOf(':');
            int forwardSlashPos = semicolonPos != -1 ? uri.IndexOf('/', semicolonPos) : -1;
            if (semicolonPos != -1 && forwardSlashPos != -1 && semicolonPos + 1 < forwardSlashPos)
            {
                return System.Int32.Parse(uri.Substring(semicolonPos + 1, forwardSlashPos - semicolonPos - 1));
            }
            else
            {
                return -1;
            }
        }

        #endregion

        protected abstract void OnReceiveData(IAsyncResult ar);
    }
}
