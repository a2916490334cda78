using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;

namespace RaltaLia.Net
{
    /// <summary>
    /// Multi-client server: each client has its own 1024-byte buffer, and every read is passed on
    /// as a fresh copy.
    /// </summary>
    internal class LVTcpServer : LVTcpBase
    {
        protected ConnectionRequestHandler mConnectionRequestHandler;

        public LVTcpServer(int maxClients,
                           ReceiveHandler rh,
                           ConnectionRequestHandler crh,
                           ErrorHandler eh)
        {
            mMaxClients = maxClients;
            mReceiveHandler = rh;
            mConnectionRequestHandler = crh;
            mErrorHandler = eh;

            // Capacity only; the limit itself is enforced in NewConnection.
            mClients = new ArrayList(maxClients);
        }

        #region Public properties

        [System.Runtime.InteropServices.ComVisible(true)]
        public int ClientCount
        {
            get { return mClients.Count; }
        }


        [System.Runtime.InteropServices.ComVisible(true)]
        public IPEndPoint[] Clients
        {
            get
            {
                lock (mClients)
                {
                    IPEndPoint[] clients = new IPEndPoint[mClients.Count];

                    for (int i = 0; i < mClients.Count; i++)
                    {
                        clients[i] = (IPEndPoint)((Client)mClients[i]).Socket.RemoteEndPoint;
                    }

                    return clients;
                }
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public bool IsRunning
        {
            get { return mbIsRunning; }
        }

        #endregion

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Send(IPEndPoint[] clients, byte[] message)
        {
            foreach (IPEndPoint c in clients)
            {
                lock (mClients)
                {
                    foreach (Client cl in mClients)
                    {
                        // Clients are matched by remote end point, so an address with no matching
                        // client is skipped without an error.
                        if (cl.Socket.RemoteEndPoint.Equals(c))
                        {
                            cl.Socket.BeginSendTo(message, 0, message.Length, SocketFlags.None, c, OnEndSend, cl.Socket);
                        }
                    }
                }
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Start(string hostIp, int port)
        {
            // server
            mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
            mSocket.Bind(new IPEndPoint(IPAddress.Parse(hostIp), port));
            // The backlog equals the client limit.
            mSocket.Listen(mMaxClients);

            mSocket.BeginAccept(new AsyncCallback(OnConnectRequest), mSocket);
            // The accept loop runs from here on; OnConnectRequest restarts it after each
            // connection.
            mbIsRunning = true;
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Stop()
        {
            // close clients
            lock (mClients)
            {
                foreach (Client c in mClients)
                {
                    // Shut down client sockets individually
                    c.Socket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
                }
            }

            // Shut down the server socket as well.
            mSocket.Close();

            mbIsRunning = false;
        }

        #region Private methods

        protected override void OnReceiveData(IAsyncResult ar)
        {
            Client client = (Client)ar.AsyncState;
            byte[] receivedData = new byte[0];
            try
            {
                receivedData = client.GetReceivedData(ar);
            }
            catch (Exception e)
            {
                // A read that fails, as the pending one does after Stop, must not crash the
                // application: the handler is notified and the client is dropped as a closed one.
                mErrorHandler.Invoke(this, e);
            }
            // A zero-length read means the client closed; that client is not read again.
            if (receivedData.Length != 0)
            {
                // Forward data
                mReceiveHandler.Invoke(this, new LVTcpClientArgs(receivedData) { ByteCount = receivedData.Length });

                // The next read on this client begins only after the handler returns, so handler
                // calls for one client happen one at a time.
                client.ReceiveCallback(this);
            }
            else
            {
                // When a client is closed, we get an empty array.  Close the socket and 
                // remove it from the list when this happens.
                client.Socket.Close();
                lock (mClients)
                {
                    mClients.Remove(client);
                }
            }
        }

        private void NewConnection(Socket clientSocket)
        {
            Client client = new Client(clientSocket);

            // A connection over the limit is reported, and its socket is closed without being
            // added to the list.
            if (mClients.Count < mMaxClients)
            {
                // Add the new client to the list and start the receive callback.
                lock (mClients)
                {
                    mClients.Add(client);
                }
                // Receiving starts before the connection handler is called, so data can arrive
                // before that handler has run.
                client.ReceiveCallback(this);
                // Invoke the callback
                mConnectionRequestHandler.Invoke(client.Socket);
            }
            else
            {
                clientSocket.Close();
                mErrorHandler.Invoke(this, new Exception("Maximum clients count exceeded!"));
            }
        }

        private void OnConnectRequest(IAsyncResult ar)
        {
            Socket serverSocket = (Socket)ar.AsyncState;
            try
            {
                NewConnection(serverSocket.EndAccept(ar));
                // Start new callback
                serverSocket.BeginAccept(new AsyncCallback(OnConnectRequest), serverSocket);
            }
            catch (Exception e)
            {
                // EndAccept throws after Stop closes the server socket. We don't want to crash the
                // application: the accept loop ends here and the handler is notified.
                mErrorHandler.Invoke(this, e);
            }
        }

        // This method is called when a message has been sent. It signals the end of
        // the send.
        private void OnEndSend(IAsyncResult ar)
        {
            Socket sck = (Socket)ar.AsyncState;
            try
            {
                // wait for last send to finish
                sck.EndSend(ar);
            }
            catch (Exception e)
            {
                mErrorHandler.Invoke(this, e);
            }
        }

        #endregion

        #region Private member variables

        private ArrayList mClients;
        private int mMaxClients;
        private bool mbIsRunning;

        #endregion

        /// <summary>
        /// Holds one accepted socket and its 1024-byte receive buffer.
        /// </summary>
        internal sealed class Client
        {
            private Socket mSocket;
            private byte[] mReceiveBuffer;

            public Client(Socket socket)
            {
                mReceiveBuffer = new byte[1024];
                mSocket = socket;
            }

            public Socket Socket
            {
                [System.Runtime.InteropServices.ComVisible(true)]
                get { return mSocket; }
            }

            [System.Runtime.InteropServices.ComVisible(true)]
            public void ReceiveCallback(LVTcpServer server)
            {
                AsyncCallback callback = new AsyncCallback(server.OnReceiveData);
                mSocket.BeginReceive(mReceiveBuffer, 0, mReceiveBuffer.Length, SocketFlags.None, callback, this);
            }

            [System.Runtime.InteropServices.ComVisible(true)]
            public byte[] GetReceivedData(IAsyncResult ar)
            {
                int length = 0;
                length = mSocket.EndReceive(ar);
                // Copies only the bytes read, so the buffer can be reused by the next receive.
                byte[] copy = new byte[length];
                Array.Copy(mReceiveBuffer, copy, length);
                return copy;
            }
        }
    }
}
