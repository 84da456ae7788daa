/*
 * Sends and receives datagrams on one local UDP port. OpenConnection binds the port and starts a
 * background receive thread. That thread splits each datagram into frames with ReadDataList, keyed
 * by the sender's address, and raises a packet event for each frame. The remote endpoint is either
 * given up front or taken from the first datagram. It is the only destination for Send, and the
 * only peer whose datagrams refresh lastRecieve for RemoteOnline. The udp field also works as the
 * run flag: CloseConnection nulls it, and the receive loop stops once the field no longer matches
 * the client the loop started with.
 */
using System;
using System.Collections;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvneVia;

namespace IxdaFen
{
    /// <summary>
    /// UDP通讯对象：在本地端口收发数据包；远端地址为空时，以收到的第一个数据报的来源作为远端
    /// </summary>
    public class Connection_Udp : ConnectionBase
    {
        private UdpClient udp = null;
        private Thread threadRecieve = null;
        private int localPort;
        private IPEndPoint remote;
        /// <summary>
        /// MinValue keeps RemoteOnline false until the remote's first datagram arrives.
        /// </summary>
        private DateTime lastRecieve = DateTime.MinValue;
        /// <summary>
        /// Milliseconds.
        /// </summary>
        private int remoteTimeout = 3000;

        /// <summary>
        /// 创建UDP通讯对象
        /// </summary>
        /// <param name="localPort">本地监听端口</param>
        /// <param name="remote">远端地址，为null时从第一个收到的数据报获取</param>
        public Connection_Udp(int localPort, IPEndPoint remote)
        {
            this.localPort = localPort;
            this.remote = remote;
        }

        /// <summary>
        /// 远端的终端地址
        /// </summary>
        public IPEndPoint Remote
        {
            get { return remote; }
            set
            {
                remote = value;
                // Connected only when the socket is open and a remote is known, so assigning null
                // marks the connection down.
                isConnected = (udp != null && remote != null);
                OnStatusChanged(this);
            }
        }

        /// <summary>
        /// 远端超时时长(毫秒)，超过该时长未收到远端数据即视为离线
        /// </summary>
        public int RemoteTimeout
        {
            set { remoteTimeout = value; }
        }

        /// <summary>
        /// 远端在超时时长内是否有数据到达
        /// </summary>
        public bool RemoteOnline
        {
            // With the default 3000, a datagram from the remote 2500 ms ago gives true, and one
            // 3000 ms or more ago gives false.
            get { return remote != null && (DateTime.Now - lastRecieve).TotalMilliseconds < remoteTimeout; }
        }

        public override void OpenConnection()
        {
            udp = new UdpClient(localPort);
            // With a 200 ms receive timeout, Receive throws SocketException regularly, so the loop
            // rechecks the udp field even when nothing arrives.
            udp.Client.ReceiveTimeout = 200;
            // Without a remote, the connection counts as down until the first datagram sets one.
            isConnected = (remote != null);
            threadRecieve = new Thread(new ThreadStart(Recieve_Thread));
            threadRecieve.IsBackground = true;
            threadRecieve.Start();
            OnStatusChanged(this);
        }

        public override void CloseConnection()
        {
            // The field is cleared before closing so the receive loop sees the change. The local
            // copy is the one that gets closed.
            UdpClient u = udp;
            udp = null;
            isConnected = false;
            if (u != null)
            {
                u.Close();
            }
            // Join waits for the receive thread to exit. It is skipped when CloseConnection runs
            // on that thread itself, for example from a packet event handler, because the thread
            // would otherwise wait on itself forever.
            if (threadRecieve != null && threadRecieve != Thread.CurrentThread)
            {
                threadRecieve.Join();
            }
            OnStatusChanged(this);
        }

        /// <summary>
        /// 接收线程：按来源地址分别提取数据包
        /// </summary>
        private void Recieve_Thread()
        {
            // Remembers its own client. If OpenConnection runs again, the field changes and this
            // older thread ends.
            UdpClient u = udp;
            while (udp == u)
            {
                IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
                byte[] data;
                try
                {
                    data = u.Receive(ref from);
                }
                catch (SocketException)
                {
                    // Timeouts land here, and the loop goes back to check whether the connection
                    // was closed.
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    // Closing the socket disposes it, which ends the thread.
                    break;
                }
                if (remote == null)
                {
                    // Assigned through the property so isConnected and the status event update
                    // with the first sender.
                    Remote = from;
                }
                // Only datagrams from the current remote count toward RemoteOnline. Frames from
                // other senders are still raised.
                if (from.Equals(remote))
                {
                    lastRecieve = DateTime.Now;
                }
                foreach (byte[] frame in ReadDataList(data, from.ToString()))
                {
                    GaltalixNetPacketEventArgs e = new GaltalixNetPacketEventArgs();
                    e.Packet.Data = frame;
                    e.Remote = from;
                    OnPacketRecieved(this, e);
                }
            }
        }

        public override bool Send(GaltalixNet_Packet packet)
        {
            return Send(packet.Data);
        }

        public override bool Send(byte[] data)
        {
            UdpClient u = udp;
            // Local copies keep the check and the send on the same values even if CloseConnection
            // clears the fields in between.
            IPEndPoint to = remote;
            if (u == null || to == null)
            {
                return false;
            }
            u.Send(data, data.Length, to);
            GaltalixNetPacketEventArgs e = new GaltalixNetPacketEventArgs();
            e.Packet.Data = data;
            e.Remote = to;
            OnPackedSended(this, e);
            return true;
        }
    }
}
