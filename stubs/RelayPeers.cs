// Stands in for the far ends of the network relays (no relay hardware here): the UDP communicator
// ("QUDPI") that LanrotixProgrammer.RemoteUDP talks to, and the TCP relay module ("QTCP") that
// RemoteTCP listens for or connects to. Each runs on 127.0.0.1 on a free port, keeps every frame it
// receives (cut by the frame's length nibble, per connection), answers a status request addressed to
// its own device type with a device-status packet built from its own type and address, and sends the
// program whatever bytes a test hands it.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvneVia;

namespace DorviRo.Stubs
{
    public abstract class RelayPeer : IDisposable
    {
        public _DXDCNET_DEVICE_TYPE Type = _DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_PACKET_MODULE;
        public byte Address = 1;
        public readonly List<byte[]> Received = new List<byte[]>();
        readonly List<byte> pending = new List<byte>();

        /// <summary>Cuts whole frames out of what arrived and answers each.</summary>
        protected void Take(byte[] data, int count)
        {
            for (int i = 0; i < count; i++) pending.Add(data[i]);
            while (pending.Count >= 3)
            {
                int start = 0;
                while (start + 1 < pending.Count && !(pending[start] == 0xFF && pending[start + 1] == 0xFF)) start++;
                pending.RemoveRange(0, start);
                if (pending.Count < 3 || pending.Count < (pending[2] & 0x0F) + 2) return;
                byte[] frame = pending.GetRange(0, (pending[2] & 0x0F) + 2).ToArray();
                pending.RemoveRange(0, frame.Length);
                lock (Received) Received.Add(frame);
                var p = new GaltalixNet_Packet { Data = frame };
                if (p.Command_Type == _DXDCNET_COMMAND_TYPE.T_COMMAND_STATUS_REQUEST
                    && new enpkgStatusRequest { Data = frame }.Target_Device_Type == Type)
                    Send(new enpkgNetDeviceStatus(Type, Address, 0, 0, 0).Data);
            }
        }

        public abstract void Send(byte[] data);

        /// <summary>Waits until a received frame equals the given bytes.</summary>
        public bool WaitFor(byte[] frame, int timeoutMs = 5000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(timeoutMs);
            while (DateTime.Now < end)
            {
                lock (Received)
                    foreach (byte[] f in Received)
                        if (f.Length == frame.Length && System.Linq.Enumerable.SequenceEqual(f, frame)) return true;
                Thread.Sleep(10);
            }
            return false;
        }

        public abstract void Dispose();
    }

    /// <summary>The UDP communicator: answers whoever sent to it last.</summary>
    public class UdpRelayPeer : RelayPeer
    {
        readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        readonly Thread thread;
        volatile bool running = true;
        public IPEndPoint Host;

        public UdpRelayPeer()
        {
            udp.Client.ReceiveTimeout = 200;
            thread = new Thread(() =>
            {
                while (running)
                {
                    IPEndPoint from = null;
                    byte[] data;
                    try { data = udp.Receive(ref from); }
                    catch (SocketException) { continue; }
                    catch (ObjectDisposedException) { return; }
                    Host = from;
                    Take(data, data.Length);
                }
            }) { IsBackground = true };
            thread.Start();
        }

        public IPEndPoint EndPoint { get { return (IPEndPoint)udp.Client.LocalEndPoint; } }

        public override void Send(byte[] data) { SendTo(Host, data); }

        public void SendTo(IPEndPoint to, byte[] data) { udp.Send(data, data.Length, to); }

        public override void Dispose()
        {
            running = false;
            udp.Close();
            thread.Join();
        }
    }

    /// <summary>The TCP relay module: either connects to the program's listener or listens for the program.</summary>
    public class TcpRelayPeer : RelayPeer
    {
        TcpListener listener;
        System.Net.Sockets.TcpClient client;
        Thread thread;

        public static TcpRelayPeer Connect(int port)
        {
            var peer = new TcpRelayPeer();
            peer.client = new System.Net.Sockets.TcpClient();
            peer.client.Connect(IPAddress.Loopback, port);
            peer.Start();
            return peer;
        }

        /// <summary>Listens for the program; sends <paramref name="first"/> as soon as it accepts.</summary>
        public static TcpRelayPeer Listen(byte[] first = null)
        {
            var peer = new TcpRelayPeer();
            peer.listener = new TcpListener(IPAddress.Loopback, 0);
            peer.listener.Start();
            peer.thread = new Thread(() =>
            {
                try { peer.client = peer.listener.AcceptTcpClient(); } catch (Exception) { return; }
                if (first != null) peer.Send(first);
                peer.Read();
            }) { IsBackground = true };
            peer.thread.Start();
            return peer;
        }

        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }

        public IPEndPoint LocalEndPoint { get { return (IPEndPoint)client.Client.LocalEndPoint; } }

        /// <summary>True once the program has closed its end.</summary>
        public volatile bool Closed;

        void Start()
        {
            thread = new Thread(Read) { IsBackground = true };
            thread.Start();
        }

        void Read()
        {
            byte[] buffer = new byte[1024];
            try
            {
                int n;
                while ((n = client.GetStream().Read(buffer, 0, buffer.Length)) > 0) Take(buffer, n);
            }
            catch (Exception) { }
            Closed = true;
        }

        public override void Send(byte[] data) { client.GetStream().Write(data, 0, data.Length); }

        public override void Dispose()
        {
            if (listener != null) listener.Stop();
            if (client != null) client.Close();
            thread.Join(2000);
        }
    }
}
