using System;
using System.Net.Sockets;

namespace RaltaLia.Net
{
    /// <summary>
    /// Data received by the client or the server; e.ByteCount bytes of e.DataBuffer are valid.
    /// </summary>
    internal delegate void ReceiveHandler(object sender, LVTcpClientArgs e);
    /// <summary>
    /// A socket error or a closed connection seen by the client or the server.
    /// </summary>
    internal delegate void ErrorHandler(object sender, Exception e);
    /// <summary>
    /// A client the server has accepted.
    /// </summary>
    internal delegate void ConnectionRequestHandler(Socket socket);
}
