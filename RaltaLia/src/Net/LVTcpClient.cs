using System;
using System.Net;
using System.Net.Sockets;

namespace RaltaLia.Net
{
    /// <summary>
    /// Client with two receive buffers: one is filled by the socket while the other is handed to
    /// the receive handler.
    /// </summary>
    class LVTcpClient : LVTcpBase
    {
        public LVTcpClient(uint bufferSize,
                           ReceiveHandler rh,
                           ErrorHandler eh)
        {
            // No handler call is running yet, so the first received data may be passed on at once.
            mRcvHdlrReady = true;
            mReceiveBuffer = new byte[2][];
            mReceiveBuffer[0] = new byte[bufferSize];
            mReceiveBuffer[1] = new byte[bufferSize];

            mArgs = new LVTcpClientArgs[2];
            mArgs[0] = new LVTcpClientArgs(mReceiveBuffer[0]);
            mArgs[1] = new LVTcpClientArgs(mReceiveBuffer[1]);

            mReceiveHandler = rh;
            mErrorHandler = eh;
        }

        // EndReceive and the handlers' call fix
        bool mRcvHdlrReady;
        // Set when the current buffer is full while the handler is busy; receiving resumes when it ends.
        bool mRcvStalled;

        #region Public properties

        [System.Runtime.InteropServices.ComVisible(true)]
        public EndPoint LocalEndPoint
        {
            get { return mSocket.LocalEndPoint; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public EndPoint RemoteEndPoint
        {
            get { return mSocket.RemoteEndPoint; }
        }

        #endregion

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Connect(string hostIp, int port)
        {
            try
            {
                mSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // A receive timeout of 30 seconds; it applies to blocking receives only.
                mSocket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReceiveTimeout, 30000);

                IPEndPoint remoteEndPoint = new IPEndPoint(IPAddress.Parse(hostIp), port);
                mEndPoint = remoteEndPoint;

                mSocket.Blocking = false;
                AsyncCallback callback = new AsyncCallback(OnConnect);
                // The socket is passed as state so OnConnect can finish on the same object.
                mSocket.BeginConnect(remoteEndPoint, callback, mSocket);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                // Only socket errors are reported; a bad address string from IPAddress.Parse is
                // thrown to the caller.
                mErrorHandler.Invoke(this, e);
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Disconnect()
        {
            mSocket.Shutdown(System.Net.Sockets.SocketShutdown.Both);
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Send(byte[] data)
        {
            try
            {
                // Fire and forget: no callback, so send errors that happen later are not reported
                // here.
                mSocket.BeginSend(data, 0, data.Length, SocketFlags.None, null, null);
            }
            catch (Exception e)
            {
                mErrorHandler.Invoke(this, e);
            }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public void Send(byte[] data, int length)
        {
            try
            {
                mSocket.BeginSend(data, 0, length, SocketFlags.None, null, null);
            }
            catch (Exception e)
            {
                mErrorHandler.Invoke(this, e);
            }
        }


        #region Events

        public event EventHandler Connected;
        public event EventHandler Disconnected;

        #endregion

        #region Private methods

        private EndPoint mEndPoint;
        private void OnConnect(IAsyncResult ar)
        {
            Socket sck = (Socket)ar.AsyncState;

            // A connect that failed is reported to the error handler and the socket is closed.
            if (!sck.Connected)
            {
                try
                {
                    sck.EndConnect(ar);
                }
                catch (Exception e)
                {
                    mErrorHandler.Invoke(this, e);
                }
                sck.Close();
                return;
            }

            try
            {
                sck.EndConnect(ar);

                if (Connected != null)
                    Connected(this, null);

                // Starts the first receive at offset 0 of the current buffer.
                ReceiveCallback(sck, 0);
            }
            catch (Exception e)
            {
                mErrorHandler.Invoke(this, e);
            }
        }

        byte[][] mReceiveBuffer;
        LVTcpClientArgs[] mArgs;
        int mCbu;
        private int mCwOffset;

        protected override void OnReceiveData(IAsyncResult ar)
        {
            bool bAllowNextReceive = false;

            Socket sck = (Socket)ar.AsyncState;
            try
            {
                int byteCount = sck.EndReceive(ar);
                if (byteCount > 0)
                {
                    // += not ++, so that we can continue if we haven't been able to call the receive handler.
                    mArgs[mCbu].ByteCount += byteCount;

                    lock (this)
                    {
                        if (mRcvHdlrReady)
                        {
                            // Then it is safe to enter.
                            bAllowNextReceive = true;
                        }
                        else if (mCwOffset + byteCount >= mReceiveBuffer[mCbu].Length)
                        {
                            // Buffer full: the next receive starts when the handler has finished.
                            mRcvStalled = true;
                            return;
                        }
                    }

                    // When the handler is free, the filled buffer is handed over and receiving
                    // moves to the other buffer at offset 0.
                    if (bAllowNextReceive)
                    {
                        lock (this)
                        {
                            // prevent subsequent calls
                            mRcvHdlrReady = false;
                        }

                        // No need to reset mArgs count, since we are now swapping buffers and it will be reset upon swap.
                        mReceiveHandler.BeginInvoke(this, mArgs[SwapBuffers()], OnEndHandleReceive, mReceiveHandler);
                        // Zero because SwapBuffers has reset the write offset; the new buffer
                        // starts empty.
                        byteCount = 0;
                    }

                    // Receive more data.
                    ReceiveCallback(sck, byteCount);
                }
                else
                {
                    // Zero bytes means the peer closed the connection.
                    mErrorHandler.Invoke(this, new Exception("Socket shutdown, connection must be reset."));
                    mSocket.Close();
                }
            }
            catch (Exception e)
            {
                // In case of other failure the callback throws an exception, we don't want to crash the application so
                // we must catch the exception here, notify the handler and reset the connection.
                mSocket.Close();
                mErrorHandler.Invoke(this, e);
                if (Disconnected != null)
                    Disconnected(this, null);
            }
        }

        /// <summary>
        /// Returns the buffer index that was being filled and makes the other one current. mCbu
        /// goes 0 to 1 or 1 to 0.
        /// </summary>
        private int SwapBuffers()
        {
            int tempCbu = mCbu;
            // Note : toggles the current buffer between 0 and 1.
            mCbu = Convert.ToInt32(!(Convert.ToBoolean(mCbu)));

            mArgs[mCbu].ByteCount = 0;
            mCwOffset = 0;

            return tempCbu;
        }

        #region OnEndHandleReceive
        /// <summary>
        /// Called when the user process has terminated its management of received data. Allows us to receive additional data.
        /// </summary>
        /// <param name="ar"></param>
        private void OnEndHandleReceive(IAsyncResult ar)
        {
            bool bResume = false;
            lock (this)
            {
                if (mRcvStalled)
                {
                    // The handler stays busy with the full buffer handed over below.
                    mRcvStalled = false;
                    bResume = true;
                }
                else
                {
                    // A new receive cycle can be processed.
                    mRcvHdlrReady = true;
                }
            }
            if (bResume)
            {
                mReceiveHandler.BeginInvoke(this, mArgs[SwapBuffers()], OnEndHandleReceive, mReceiveHandler);
                ReceiveCallback(mSocket, 0);
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// byteCount moves the write offset forward within the current buffer, so data read while
        /// the handler is busy is appended and not overwritten.
        /// </summary>
        private void ReceiveCallback(Socket socket, int byteCount)
        {
            AsyncCallback callback = null;
            try
            {
                mCwOffset += byteCount;
                callback = new AsyncCallback(OnReceiveData);
                socket.BeginReceive(mReceiveBuffer[mCbu],
                    mCwOffset,
                    mReceiveBuffer[mCbu].Length - mCwOffset,
                    SocketFlags.None,
                    callback, socket);
            }
            catch (Exception e)
            {
                mErrorHandler.Invoke(this, e);
            }
        }
    }

    /// <summary>
    /// Buffer plus the number of valid bytes at its start; DataBuffer may be longer than ByteCount.
    /// </summary>
    internal class LVTcpClientArgs : EventArgs
    {
        #region Variables

        private byte[] mClientDataBuffer;
        private Int32 mBytesReceivedCount;

        #endregion

        ///<summary>
        /// Constructor
        ///</summary>
        public LVTcpClientArgs(byte[] dataBuffer)
        {
            mClientDataBuffer = dataBuffer;
            mBytesReceivedCount = 0;
        }

        #region Public functions

        #region Properties
        [System.Runtime.InteropServices.ComVisible(true)]
        public int ByteCount
        {
            get { return mBytesReceivedCount; }
            set { mBytesReceivedCount = value; }
        }

        [System.Runtime.InteropServices.ComVisible(true)]
        public byte[] DataBuffer
        {
            get { return mClientDataBuffer; }
        }
        #endregion

        #endregion
    }
}
