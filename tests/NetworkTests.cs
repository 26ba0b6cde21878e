using System.Net;
using System.Net.Sockets;
using System.Threading;
using PelnoVex.DORLEVIA.Network;
using Xunit;

namespace PelnoVex.DORLEVIA.Tests
{
    public class NetworkTests
    {
        private static int freePort()
        {
            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
        }

        // Sends until the listener's thread has bound and answered (at most five seconds), then disposes it.
        private static CNetworkUDPAnswer sendAndReceive(CNetworkUDP listener, CNetworkUDP sender, int port)
        {
            CNetworkUDPAnswer answer = null;
            ManualResetEventSlim received = new ManualResetEventSlim();
            listener.NetworkAnswer += (s, e) => { answer = (CNetworkUDPAnswer)e; received.Set(); };
            listener.Start();
            for (int i = 0; i < 50 && !received.IsSet; i++)
            {
                sender.SendMessage("Hallo Nachbar");
                received.Wait(100);
            }
            listener.Dispose();
            Thread.Sleep(200);
            // the listener's socket is closed: the port can be bound again
            new UdpClient(new IPEndPoint(IPAddress.Any, port)).Close();
            return answer;
        }

        [Fact]
        public void MessageReachesPeerWithSenderAddress()
        {
            int port = freePort();
            // a listener disposed before any message came gives its port back
            CNetworkUDP frueh = new CNetworkUDP("127.0.0.2", port);
            frueh.Start();
            Thread.Sleep(300);
            frueh.Dispose();
            // the peer is 127.0.0.2; its message comes to this machine's 127.0.0.1
            CNetworkUDPAnswer answer = sendAndReceive(new CNetworkUDP("127.0.0.2", port), new CNetworkUDP("127.0.0.1", port), port);
            Assert.Equal("Hallo Nachbar", answer.Message);
            Assert.Equal("127.0.0.1", answer.IP);
        }

        [Fact]
        public void BroadcastReachesListenerOnTheSetBroadcastAddress()
        {
            int port = freePort();
            CNetworkUDP sender = new CNetworkUDP(port);
            sender.SenderIPAdress = IPAddress.Parse("127.255.255.255");
            CNetworkUDPAnswer answer = sendAndReceive(new CNetworkUDP(port), sender, port);
            Assert.Equal("Hallo Nachbar", answer.Message);
        }
    }
}
