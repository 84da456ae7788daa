/*
 * Puts two TCP roles behind one set of events: ListenerStart opens a Connection_Tcp on a local
 * port, while ConnectTo opens a TcpClient to a remote server. Both paths turn their traffic into
 * GaltalixNetProgramPacketEventArgs and raise EventRecievePacket or EventSendedPacket. Each start,
 * listener stop or client release raises EventStatusChange. Send and Disconnect act on the client
 * when one exists, while IsConnected checks the listener first.
 */
using System;
using System.Net;
using EvneVia;
using IxdaFen;

namespace LanrotixProgrammer
{
    /// <summary>
    /// 包装了一个对DXDCNET中继站事件描述的事件响应处理
    /// </summary>
    public class RemoteTCP
    {
        public event GaltalixNetProgramPacketEventHandler EventRecievePacket;
        public event GaltalixNetProgramPacketEventHandler EventSendedPacket;
        public event GaltalixNetProgramStatusEventHandler EventStatusChange;



        #region IxdaFen响应
        /// <summary>
        /// connection is set only by ListenerStart and client only by ConnectTo, and nothing in
        /// this class sets either back to null.
        /// </summary>
        public Connection_Tcp connection;
        public TcpClient client;

        public RemoteTCP()
        {

        }

        public bool IsConnected
        {
            get
            {
                // Once a listener has been started, its state decides the answer, even after
                // ListenerStop, because connection stays assigned.
                if (connection != null)
                {
                    return connection.IsConnected;
                }

                if (client != null)
                {
                    return client.IsConnected;
                }


                return false;
            }
        }

        public bool IsOnline
        {
            get { return true; }
        }
        public int Timeout
        {
            set
            {
            }
        }
        /// <summary>
        /// 设置与获取QTCP的命令端口号码
        /// </summary>
        public int ListenerPort
        {
            get
            {
                if (connection == null)
                {
                    return 0;
                }
                return connection.LocalPort;
            }
            set
            {
                if (connection != null)
                {

                    connection.LocalPort = value;

                }
            }
        }

        /// <summary>
        /// 获取QTCP通讯的服务器地址
        /// </summary>
        public IPEndPoint Server
        {
            get
            {
                if (client == null)
                {
                    return null;
                }
                else
                {

                    // The cast throws InvalidCastException if remote holds an endpoint that is not
                    // an IPEndPoint.
                    return (IPEndPoint)client.remote;
                }


            }

        }

        /// <summary>
        /// 开兴TCP监听的端口
        /// </summary>
        /// <param name="port"></param>
        public void ListenerStart(int port)
        {
            // The port goes to both the constructor and OpenConnection, and the status event fires
            // only after the packet handlers are attached.
            connection = new Connection_Tcp(port);
            connection.OpenConnection(port);
            connection.PacketRecieved += new GaltalixNetPacketEventHandler(Connection_PacketRecieved);
            connection.PackedSended += new GaltalixNetPacketEventHandler(Connection_PackedSended);

            if (EventStatusChange != null)
                EventStatusChange(this);
        }

        /// <summary>
        /// 停止TCP服务侦听
        /// </summary>
        public void ListenerStop()
        {
            // ListenerStart must have run first; otherwise connection is null and this throws.
            connection.CloseConnection();

            if (EventStatusChange != null)
                EventStatusChange(this);
        }
        void Connection_PackedSended(object sender, GaltalixNetPacketEventArgs e)
        {

            GaltalixNetProgramPacketEventArgs args = new GaltalixNetProgramPacketEventArgs();
            args.Packet = e.Packet;
            // Remote is copied over so subscribers can tell which peer the packet belongs to.
            args.Remote = e.Remote;
            if (EventSendedPacket!=null)
                    EventSendedPacket(this,args);
            
        }



        void Connection_PacketRecieved(object sender, GaltalixNetPacketEventArgs e)
        {
            GaltalixNetProgramPacketEventArgs args = new GaltalixNetProgramPacketEventArgs();
            args.Packet = e.Packet;
            args.Remote = e.Remote;
            if (this.EventRecievePacket!=null)
                this.EventRecievePacket(this,args);
        }

        /// <summary>
        /// 连接到远程的TCP模块
        /// </summary>
        /// <param name="server"></param>
        /// <param name="port"></param>
        public void ConnectTo(String server, int port)
        {

            client = new IxdaFen.TcpClient(server, port);
            client.OnRecieve += new DataRecieveEventHandler(Client_OnRecieve);
            client.OnSend += new DataSendEventHandler(Client_OnSend);
            client.OnRelease += new DataReleaseEventHandler(Client_OnRelease);
            // The status event below fires once OpenConnection returns.
            client.OpenConnection();

            if (EventStatusChange != null)
                EventStatusChange(this);
        }



        void Client_OnRelease(TcpClient connection)
        {

            if (EventStatusChange != null)
                EventStatusChange(this);
        }

        /// <summary>
        /// 通过Qtcp发送出去一个Dxdcnet数据包后的响应方法
        /// </summary>
        /// <param name="data"></param>
        void Client_OnSend(TcpClient connection, byte[] data)
        {
            GaltalixNetProgramPacketEventArgs args = new GaltalixNetProgramPacketEventArgs();

            // Raw bytes are wrapped in a new packet with only Data set, and the endpoint comes
            // from the client's remote field; received bytes below get the same wrapping.
            args.Packet = new GaltalixNet_Packet();
            args.Packet.Data = data;
            args.Remote = (System.Net.IPEndPoint)connection.remote;

            if (EventSendedPacket != null)
                EventSendedPacket(this, args);
        }

        void Client_OnRecieve(TcpClient connection, byte[] data)
        {
            GaltalixNetProgramPacketEventArgs args = new GaltalixNetProgramPacketEventArgs();

            args.Packet = new GaltalixNet_Packet();
            args.Packet.Data = data;
            args.Remote = (System.Net.IPEndPoint)connection.remote;

            if (EventRecievePacket!=null)
            EventRecievePacket(this, args);
        }

        /// <summary>
        /// 通过Qtcp发送一个数据包
        /// </summary>
        /// <param name="data"></param>
        public void Send(byte[] data)
        {
            // A client, when present, takes every send; the listener is used only when no client
            // was created, and with neither the data is dropped.
            if (client != null)
            {
                client.Send(data);
                return;
            }
            if (connection != null)
            {
                connection.Send(data);
            }
        }

        /// <summary>
        /// 断开当前与Qtcp通讯设备的连接
        /// </summary>
        public void Disconnect()
        {
            // Only the client side is closed here; a running listener stays open until
            // ListenerStop.
            if (client != null)
            {
                client.CloseConnection();
            }
        }
        #endregion


    }
}
