/*
 * Runs a TCP server that accepts any number of clients, reads each client's byte stream on its own
 * background thread, and raises a packet event for every frame ReadDataList yields, tagged with
 * the sender's endpoint. OpenConnection starts the listener and the accept thread. CloseConnection
 * stops the listener, which ends the accept loop, and closes each client, which ends its read
 * loop. The accept thread, every client thread, CloseConnection and Send all share the clients
 * list, so each access to it locks the list. Send writes the same bytes to every connected client.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvneVia;

namespace IxdaFen
{
    /// <summary>
    /// TCP监听通讯对象：接受多个客户端连接，每个客户端的数据分别提取数据包；发送的数据发往所有客户端
    /// </summary>
    public class Connection_Tcp : ConnectionBase
    {
        private TcpListener listener = null;
        private Thread threadListen = null;
        /// <summary>
        /// Connected sockets. The accept thread adds to it, and each client thread removes its own
        /// socket when its stream ends or fails.
        /// </summary>
        private List<System.Net.Sockets.TcpClient> clients = new List<System.Net.Sockets.TcpClient>();
        private int localPort;

        /// <summary>
        /// 本地监听端口，开启监听后为实际使用的端口
        /// </summary>
        public int LocalPort
        {
            get { return localPort; }
            set { localPort = value; }
        }

        public Connection_Tcp(int port)
        {
            localPort = port;
        }

        public override void OpenConnection()
        {
            OpenConnection(localPort);
        }

        /// <summary>
        /// 在指定端口开启TCP监听
        /// </summary>
        public void OpenConnection(int port)
        {
            listener = new TcpListener(IPAddress.Any, port);
            listener.Start();
            // Reads back the bound port, so a port of 0 is replaced by the port the system
            // actually assigned.
            localPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            isConnected = true;
            threadListen = new Thread(new ParameterizedThreadStart(Listen_Thread));
            threadListen.IsBackground = true;
            // The listener is passed as the thread argument, so the loop keeps working on this
            // instance even if a later OpenConnection replaces the field.
            threadListen.Start(listener);
            OnStatusChanged(this);
        }

        public override void CloseConnection()
        {
            isConnected = false;
            if (listener != null)
            {
                // Stopping the listener makes the blocked AcceptTcpClient throw, and that is how
                // Listen_Thread returns.
                listener.Stop();
            }
            lock (clients)
            {
                foreach (System.Net.Sockets.TcpClient client in clients)
                {
                    // Closing a client ends its pending Read, so its Client_Thread runs its
                    // cleanup. That cleanup's Remove after this Clear simply finds nothing.
                    client.Close();
                }
                clients.Clear();
            }
            OnStatusChanged(this);
        }

        private void Listen_Thread(object state)
        {
            TcpListener l = (TcpListener)state;
            while (true)
            {
                System.Net.Sockets.TcpClient client;
                try
                {
                    client = l.AcceptTcpClient();
                }
                catch (Exception)
                {
                    // Any accept failure ends the thread, including the one caused by Stop.
                    return;
                }
                lock (clients)
                {
                    clients.Add(client);
                }
                Thread t = new Thread(new ParameterizedThreadStart(Client_Thread));
                t.IsBackground = true;
                t.Start(client);
            }
        }

        /// <summary>
        /// 客户端接收线程：以客户端地址为键提取数据包
        /// </summary>
        private void Client_Thread(object state)
        {
            System.Net.Sockets.TcpClient client = (System.Net.Sockets.TcpClient)state;
            // Captured once. Its string form is the key for this client in ReadDataList and in
            // clientBufferList, both while reading and during cleanup.
            IPEndPoint from = (IPEndPoint)client.Client.RemoteEndPoint;
            byte[] buffer = new byte[1024];
            try
            {
                NetworkStream stream = client.GetStream();
                int n;
                // Read returns 0 when the peer closes the connection. A single 1024-byte read may
                // hold part of a frame or several frames.
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // Copied to an exact-length array because buffer is reused by the next Read.
                    byte[] data = new byte[n];
                    Buffer.BlockCopy(buffer, 0, data, 0, n);
                    List<byte[]> list;
                    lock (clientBufferList)
                    {
                        // Parsing runs under the same lock used to remove a client's entry from
                        // clientBufferList, so the two never overlap.
                        list = ReadDataList(data, from.ToString());
                    }
                    foreach (byte[] frame in list)
                    {
                        GaltalixNetPacketEventArgs e = new GaltalixNetPacketEventArgs();
                        e.Packet.Data = frame;
                        e.Remote = from;
                        OnPacketRecieved(this, e);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Cleanup runs whether the loop ended by a zero read or by an exception, so a finished
            // client does not stay in the send list.
            lock (clients)
            {
                clients.Remove(client);
            }
            lock (clientBufferList)
            {
                // Drops whatever was kept under this client's address key, so a later connection
                // from the same address starts empty.
                clientBufferList.Remove(from.ToString());
            }
            client.Close();
        }

        public override bool Send(GaltalixNet_Packet packet)
        {
            return Send(packet.Data);
        }

        /// <summary>
        /// 向所有已连接的客户端发送数据
        /// </summary>
        public override bool Send(byte[] data)
        {
            // Becomes true if at least one client accepted the write. With no clients, or with
            // every write failing, no sent event is raised and the method returns false.
            bool sent = false;
            lock (clients)
            {
                foreach (System.Net.Sockets.TcpClient client in clients)
                {
                    try
                    {
                        // A failed write to one client is ignored, so the remaining clients still
                        // receive the data.
                        client.GetStream().Write(data, 0, data.Length);
                        sent = true;
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            if (sent)
            {
                GaltalixNetPacketEventArgs e = new GaltalixNetPacketEventArgs();
                e.Packet.Data = data;
                // The sent event has no Remote because the data went to every client.
                OnPackedSended(this, e);
            }
            return sent;
        }
    }
}
