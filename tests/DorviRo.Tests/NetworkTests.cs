/*
 * Drives RemoteUDP and RemoteTCP against relay peers on loopback and collects every
 * EventRecievePacket into a BlockingCollection, which Next drains with a 5 s limit. The UDP and
 * TCP-listener tests cut a frame in two and check that the pieces are joined only with bytes from
 * the same sender, so a complete frame from a second sender overtakes it. The TCP-client test
 * checks three more things: a frame sent the moment a connection is accepted is not lost, two
 * frames in one write give two packets, and a disconnect ends with exactly two status changes.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Threading;
using DorviRo.Stubs;
using EvneVia;
using LanrotixProgrammer;
using Xunit;

namespace DorviRo.Tests
{
    public class NetworkTests
    {
        /// <summary>
        /// Two prebuilt frames used as payloads; their whole Data arrays are compared against what
        /// the receiver parses.
        /// </summary>
        static readonly byte[] Ack = new enpkgProgrammerAck(_DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK).Data;
        static readonly byte[] Request = new enpkgStatusRequest(2, _DXDCNET_DEVICE_TYPE.T_BOOSTER, 5).Data;

        /// <summary>
        /// Fails the test instead of blocking forever when nothing arrives within 5000 ms; packets
        /// come off in the order the handler added them.
        /// </summary>
        static GaltalixNetProgramPacketEventArgs Next(BlockingCollection<GaltalixNetProgramPacketEventArgs> got)
        {
            GaltalixNetProgramPacketEventArgs e;
            Assert.True(got.TryTake(out e, 5000), "no packet within 5 s");
            return e;
        }

        /// <summary>
        /// Concatenates frames so that several can go out in one datagram or one write.
        /// </summary>
        static byte[] Join(params byte[][] parts) { return parts.SelectMany(p => p).ToArray(); }

        [Fact]
        public void RemoteUdpTalksToTheCommunicatorAndSplitsFramesPerSender()
        {
            using (var peer = new UdpRelayPeer())
            using (var other = new UdpRelayPeer())
            {
                var remote = new RemoteUDP();
                var got = new BlockingCollection<GaltalixNetProgramPacketEventArgs>();
                remote.EventRecievePacket += (s, e) => got.Add(e);
                remote.Connect(peer.EndPoint, 0);

                // Connect asks the communicator for its status; the answer comes back from it.
                var status = Next(got);
                Assert.Equal(_DXDCNET_COMMAND_TYPE.T_COMMAND_NETDEVICE_STATUS, status.Packet.Command_Type);
                Assert.Equal(_DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_PACKET_MODULE, status.Packet.Device_Type);
                Assert.Equal(peer.EndPoint, status.Remote);
                Assert.True(remote.IsConnected);
                Assert.True(remote.IsOnline);

                remote.Send(Ack);
                Assert.True(peer.WaitFor(Ack));

                // A frame cut across two datagrams is joined only with its own sender's bytes.
                peer.Send(Ack.Take(3).ToArray());
                // This goes out between the two halves of the peer's Ack, so a receiver with one
                // shared buffer would splice Request into the middle of Ack.
                other.SendTo(peer.Host, Request);
                peer.Send(Join(Ack.Skip(3).ToArray(), Request));
                // The other sender's complete Request is raised first. The peer's Ack completes
                // only with its second datagram, and the whole Request in that same datagram is
                // raised third.
                var first = Next(got);
                Assert.Equal(Request, first.Packet.Data);
                Assert.Equal(other.EndPoint, first.Remote);
                var second = Next(got);
                Assert.Equal(Ack, second.Packet.Data);
                Assert.Equal(peer.EndPoint, second.Remote);
                Assert.Equal(Request, Next(got).Packet.Data);

                remote.Disconnect();
                Assert.False(remote.IsConnected);
            }
        }

        [Fact]
        public void RemoteTcpListenerTakesFramesFromEachRelayAndSendsToThem()
        {
            var remote = new RemoteTCP();
            var got = new BlockingCollection<GaltalixNetProgramPacketEventArgs>();
            remote.EventRecievePacket += (s, e) => got.Add(e);
            remote.ListenerStart(0);
            Assert.True(remote.IsConnected);
            using (var a = TcpRelayPeer.Connect(remote.ListenerPort))
            using (var b = TcpRelayPeer.Connect(remote.ListenerPort))
            {
                a.Send(Ack.Take(3).ToArray());
                // The pause lets a's partial Ack reach the listener before b's Request, so the two
                // connections really interleave.
                Thread.Sleep(200);
                b.Send(Request);
                Assert.Equal(Request, Next(got).Packet.Data);
                a.Send(Join(Ack.Skip(3).ToArray(), Request));
                var e = Next(got);
                Assert.Equal(Ack, e.Packet.Data);
                // The listener identifies the relay by its connection's port, which is a's local
                // port.
                Assert.Equal(a.LocalEndPoint.Port, e.Remote.Port);
                Assert.Equal(Request, Next(got).Packet.Data);

                // One Send reaches every connected relay, so both a and b must see the Ack.
                remote.Send(Ack);
                Assert.True(a.WaitFor(Ack));
                Assert.True(b.WaitFor(Ack));
            }
            remote.ListenerStop();
            Assert.False(remote.IsConnected);
        }

        [Fact]
        public void RemoteTcpClientGetsOnePacketPerFrameAndReportsTheRelease()
        {
            // A relay that sends at once after accepting: its first frame is not lost (a race, so ten tries).
            for (int i = 0; i < 10; i++)
                using (var greeter = TcpRelayPeer.Listen(Ack))
                {
                    var first = new RemoteTCP();
                    var greeting = new BlockingCollection<GaltalixNetProgramPacketEventArgs>();
                    first.EventRecievePacket += (s, e) => greeting.Add(e);
                    // The greeter sends Ack as soon as it accepts, and Next fails if that first
                    // frame never surfaces as a packet.
                    first.ConnectTo("127.0.0.1", greeter.Port);
                    Assert.Equal(Ack, Next(greeting).Packet.Data);
                    first.Disconnect();
                }

            using (var peer = TcpRelayPeer.Listen())
            {
                var remote = new RemoteTCP();
                var got = new BlockingCollection<GaltalixNetProgramPacketEventArgs>();
                int statusChanges = 0;
                remote.EventRecievePacket += (s, e) => got.Add(e);
                // Interlocked here and Volatile.Read below keep the count consistent if the event
                // is raised on another thread.
                remote.EventStatusChange += s => Interlocked.Increment(ref statusChanges);
                remote.ConnectTo("127.0.0.1", peer.Port);
                Assert.True(remote.IsConnected);
                Assert.Equal(peer.Port, remote.Server.Port);

                var request = new enpkgStatusRequest(0, _DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_PACKET_MODULE, 0).Data;
                remote.Send(request);
                Assert.True(peer.WaitFor(request));
                // The peer is expected to answer the status request with a
                // T_COMMAND_NETDEVICE_STATUS frame.
                Assert.Equal(_DXDCNET_COMMAND_TYPE.T_COMMAND_NETDEVICE_STATUS, Next(got).Packet.Command_Type);

                // Two frames in one write come out as two packets.
                peer.Send(Join(Ack, Request));
                Assert.Equal(Ack, Next(got).Packet.Data);
                Assert.Equal(Request, Next(got).Packet.Data);

                remote.Disconnect();
                // Polls up to 100 times at 50 ms (about 5 s) until both status changes and the
                // peer's close have been seen. Exactly two changes are expected across the connect
                // and the disconnect.
                for (int i = 0; i < 100 && (Volatile.Read(ref statusChanges) < 2 || !peer.Closed); i++) Thread.Sleep(50);
                Assert.Equal(2, statusChanges);
                Assert.True(peer.Closed);
                Assert.False(remote.IsConnected);
            }
        }
    }
}
