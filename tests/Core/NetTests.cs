/*
 * Tests the TCP server and client wrappers on loopback, and NetworkConfiguration's address
 * helpers. In the first test each callback sets an AutoResetEvent, so the test thread waits for
 * one event at a time. The server's accept, receive and error callbacks all share serverEvent, so
 * the waits must follow the order in which those events happen. An UnhandledException hook catches
 * anything thrown on a background thread, above all during Stop. The second test checks that a
 * client whose receive handler blocks loses neither data nor its connection.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using RaltaLia.Net;
using RaltaLia.Net.Info;
using Xunit;

namespace RaltaLia.Tests.Core
{
    public class NetTests
    {
        /// <summary>
        /// One timeout for every wait, so a missing event fails an assertion instead of hanging the
        /// run.
        /// </summary>
        private static readonly TimeSpan Wait = TimeSpan.FromSeconds(10);

        [Fact]
        public void ServerAndClientExchangeDataOnLoopbackAndReportErrors()
        {
            int port = LVTcpBase.FindAvailablePort();
            string serverGot = null, clientGot = null;
            Exception serverError = null, clientError = null, unhandled = null;
            List<Exception> serverErrors = new List<Exception>();
            UnhandledExceptionEventHandler watch = (s, e) => unhandled = (Exception)e.ExceptionObject;
            AppDomain.CurrentDomain.UnhandledException += watch;
            AutoResetEvent serverEvent = new AutoResetEvent(false), clientEvent = new AutoResetEvent(false);
            // The arguments are the client limit of one, then the receive, accept and error
            // handlers. Errors are added under a lock because they arrive on other threads.
            LVTcpServer server = new LVTcpServer(1,
                (s, e) => { serverGot = Encoding.ASCII.GetString(e.DataBuffer, 0, e.ByteCount); serverEvent.Set(); },
                socket => serverEvent.Set(),
                (s, e) => { lock (serverErrors) serverErrors.Add(serverError = e); serverEvent.Set(); });
            server.Start("127.0.0.1", port);

            LVTcpClient client = new LVTcpClient(256,
                (s, e) => { clientGot = Encoding.ASCII.GetString(e.DataBuffer, 0, e.ByteCount); clientEvent.Set(); },
                (s, e) => { clientError = e; clientEvent.Set(); });
            ManualResetEvent connected = new ManualResetEvent(false);
            client.Connected += (s, e) => connected.Set();
            client.Connect("127.0.0.1", port);
            // This first signal comes from the accept callback; connected is set from the client's
            // side.
            Assert.True(serverEvent.WaitOne(Wait));
            Assert.True(connected.WaitOne(Wait));
            client.Send(Encoding.ASCII.GetBytes("ping"));
            // This second signal is the receive of "ping".
            Assert.True(serverEvent.WaitOne(Wait));
            Assert.Equal("ping", serverGot);
            // Sends to the server's client list, here the single connected client.
            server.Send(server.Clients, Encoding.ASCII.GetBytes("pong"));
            Assert.True(clientEvent.WaitOne(Wait));
            Assert.Equal("pong", clientGot);

            // A second client is over the limit of one.
            LVTcpClient extra = new LVTcpClient(256, (s, e) => { }, (s, e) => { });
            extra.Connect("127.0.0.1", port);
            // The extra connection reaches the error handler, which stores the limit message in
            // serverError.
            Assert.True(serverEvent.WaitOne(Wait));
            Assert.Equal("Maximum clients count exceeded!", serverError.Message);

            server.Stop();
            Assert.False(server.IsRunning);
            // Stopping the server ends the client's connection, which the client reports through
            // its error handler.
            Assert.True(clientEvent.WaitOne(Wait));
            Assert.NotNull(clientError);
            // Stop ends the pending accept and the client's read: their errors reach the handler,
            // the client is dropped and nothing escapes to end the process.
            Assert.True(SpinWait.SpinUntil(() => server.ClientCount == 0 && serverErrors.Exists(e => e is ObjectDisposedException), Wait));
            // The pause lets any late exception on a background thread reach the hook before it is
            // removed.
            Thread.Sleep(200);
            AppDomain.CurrentDomain.UnhandledException -= watch;
            Assert.Null(unhandled);
        }

        [Fact]
        public void ClientKeepsItsConnectionWhenDataFillsTheBufferWhileItsHandlerIsBusy()
        {
            int port = LVTcpBase.FindAvailablePort();
            Socket peer = null;
            ManualResetEvent accepted = new ManualResetEvent(false), release = new ManualResetEvent(false);
            LVTcpServer server = new LVTcpServer(1, (s, e) => { }, socket => { peer = socket; accepted.Set(); }, (s, e) => { });
            server.Start("127.0.0.1", port);
            StringBuilder got = new StringBuilder();
            Exception clientError = null;
            int calls = 0;
            // The first handler call holds "abcd" until released; meanwhile "efgh" fills the other buffer
            // and "ijkl" waits on the socket.
            LVTcpClient client = new LVTcpClient(4,
                (s, e) =>
                {
                    lock (got) got.Append(Encoding.ASCII.GetString(e.DataBuffer, 0, e.ByteCount));
                    // Only the first call blocks; later calls return at once.
                    if (Interlocked.Increment(ref calls) == 1) release.WaitOne(Wait);
                },
                (s, e) => clientError = e);
            client.Connect("127.0.0.1", port);
            Assert.True(accepted.WaitOne(Wait));
            peer.Send(Encoding.ASCII.GetBytes("abcdefghijkl"));
            // The pause lets the rest of the twelve bytes arrive while the handler is held.
            Thread.Sleep(1000);
            release.Set();
            // The wait ends on all twelve bytes or on an error, so a dropped connection fails at
            // once instead of timing out.
            Assert.True(SpinWait.SpinUntil(() => { lock (got) return got.Length == 12 || clientError != null; }, Wait));
            Assert.Null(clientError);
            // The order must survive the blocked handler: abcd, efgh, ijkl.
            Assert.Equal("abcdefghijkl", got.ToString());
            server.Stop();
            // Both ends see the stop before the next test starts.
            SpinWait.SpinUntil(() => server.ClientCount == 0 && clientError != null, Wait);
        }

        [Fact]
        public void LocalAddressForAServerOnThisMachine()
        {
            // Here neither WMI nor the IP Helper library answers, so the loopback address is used.
            Assert.Equal("127.0.0.1", NetworkConfiguration.GetLocalIPFromServerAddress("localhost"));
            Assert.Equal("127.0.0.1", NetworkConfiguration.GetLocalIPFromServerAddress("127.0.0.1"));
            Assert.Equal("", NetworkConfiguration.GetLocalDomainName());

            // Where the adapters are known, the one in the server's subnet is chosen.
            NetworkConfiguration.AdapterTCPIPSettings lan = new NetworkConfiguration.AdapterTCPIPSettings
            {
                Ips = new[] { IPAddress.Parse("192.168.7.20") },
                SubnetMasks = new[] { IPAddress.Parse("255.255.255.0") }
            };
            List<NetworkConfiguration.AdapterTCPIPSettings> adapters = new List<NetworkConfiguration.AdapterTCPIPSettings> { lan };
            Assert.Equal(IPAddress.Parse("192.168.7.20"), NetworkConfiguration.CheckHostServerSubnet(adapters, new[] { IPAddress.Parse("192.168.7.3") }));
            Assert.Equal(IPAddress.None, NetworkConfiguration.CheckHostServerSubnet(adapters, new[] { IPAddress.Parse("192.168.8.3") }));
        }
    }
}
