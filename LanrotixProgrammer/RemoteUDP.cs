/*
 * Wraps one Connection_Udp to a remote packet module and raises its received, sent and status
 * events again with this object as sender. Connect builds the connection from a local port and a
 * remote endpoint, subscribes before opening, and probes the remote with a status request.
 * Disconnect removes the subscriptions and clears the connection. The properties give false, null
 * or do nothing while no connection exists, and the three Send overloads transmit only while the
 * connection reports itself connected.
 */
using System.Net;
using IxdaFen;
using EvneVia;
using System.Collections;

namespace LanrotixProgrammer
{
    public class RemoteUDP
    {

        public event GaltalixNetProgramPacketEventHandler EventRecievePacket;
        public event GaltalixNetProgramPacketEventHandler EventSendedPacket;
        public event GaltalixNetProgramStatusEventHandler EventStatusChange;




        /// <summary>
        /// 包装了的UDP通讯对象
        /// </summary>
        public Connection_Udp connection;


        /// <summary>
        /// 判断当前编程器对象属性是否收到了通讯器地址
        /// </summary>
        public bool IsConnected
        {
            get
            {

                if (connection == null)
                {
                    return false;
                }
                return connection.IsConnected;
            }
        }



        /// <summary>
        /// 通信器对象在线状态
        /// </summary>
        public bool IsOnline
        {
            get 
            {

                if (connection == null)
                {
                    return false;
                }
                // Online state comes from RemoteOnline, which is read separately from IsConnected.
                return connection.RemoteOnline;
            }
        }
        /// <summary>
        /// 设置当前UDP对象与QUDPI通讯对象的超时时长
        /// </summary>
        public int Timeout
        {
            set {
                if (connection != null) { 
                    // A value set before Connect is dropped, because Connect creates a new
                    // Connection_Udp without it, so Timeout has to be set after Connect.
                    connection.RemoteTimeout = value;
                }
            }
        }
        /// <summary>
        /// 获取当前与UDPI的通讯对象的端点地址
        /// </summary>
        public IPEndPoint Server
        {
            get
            {
                if (connection == null)
                {
                    return null;
                }

                return connection.Remote;

            }
            set
            {
                if (connection != null)
                {
                    // Setting Server retargets the existing connection; before Connect the value
                    // is dropped and Connect's own endpoint is used.
                    connection.Remote = value;
                }
            }
        }


        //返回UDP通讯对象产生的数据包
        void GaltalixCom_Sended_Packet(object sender, GaltalixNetPacketEventArgs e)
        {
            GaltalixNetProgramPacketEventArgs args = new GaltalixNetProgramPacketEventArgs();
            args.Packet = e.Packet;
            args.Remote = e.Remote;
            this.OnPackedSended(this, args);
        }

        void GaltalixCom_Recieve_Packet(object sender, GaltalixNetPacketEventArgs e)
        {
            GaltalixNetProgramPacketEventArgs args = new GaltalixNetProgramPacketEventArgs();
            args.Packet = e.Packet;
            args.Remote = e.Remote;
            this.OnPacketRecieved(this, args);
        }

        void GaltalixCom_Status_Change(object sender)
        {
            this.OnStatusChanged(this);
        }




        /// <summary>
        /// These raisers take the sender as a parameter; every call in this class passes this.
        /// </summary>
        protected void OnStatusChanged(object sender)
        {
            if (this.EventStatusChange != null)
                EventStatusChange(sender);

        }
        protected void OnPacketRecieved(object sender, GaltalixNetProgramPacketEventArgs e)
        {
            if (this.EventRecievePacket != null)
                this.EventRecievePacket(sender, e);
        }

        protected void OnPackedSended(object sender, GaltalixNetProgramPacketEventArgs e)
        {

            if (this.EventSendedPacket != null)
                this.EventSendedPacket(sender, e);
        }


        /// <summary>
        /// 驱动UDPI设备开始向远程服务器的UDP端点发送状态请求，以检查远程服务器是否响应
        /// </summary>
        /// <param name="server">UDP通讯对象的终端地址信息</param>
        /// <param name="port">通讯中开启的本地端口号码</param>
        public void Connect(EndPoint server,int port)
        {
            // server must be an IPEndPoint, or the cast throws before any connection is made; the
            // handlers are attached before OpenConnection runs.
            IPEndPoint p=(IPEndPoint)server;
            connection = new Connection_Udp(port,p);
           
            connection.PacketRecieved += GaltalixCom_Recieve_Packet;
            connection.StatusChanged += GaltalixCom_Status_Change;
            connection.PackedSended += GaltalixCom_Sended_Packet;
            connection.OpenConnection();

            // The status event fires right after opening, before the probe below has been sent.
            OnStatusChanged(this);

            // The probe is a status request addressed to the packet module device type.
            enpkgStatusRequest p1 = new enpkgStatusRequest(0, _DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_PACKET_MODULE, 0);
            connection.Send(p1);
        }


        /// <summary>
        /// 使编程器与UDPI断开连接
        /// </summary>
        public void Disconnect()
        {
            // This throws if Connect was never called. After it runs, connection is null, so the
            // packet and byte Send overloads throw until Connect is called again.
            connection.CloseConnection();
            // The handlers come off before connection is cleared, so the released object can no
            // longer reach this wrapper's events.
            connection.PacketRecieved -= this.GaltalixCom_Recieve_Packet;
            connection.StatusChanged -= this.GaltalixCom_Status_Change;
            connection.PackedSended -= this.GaltalixCom_Sended_Packet;
            connection = null;
            OnStatusChanged(this);
        }
        /// <summary>
        /// 通过当前设备发送一个数据包到Qdxdcnet通讯器
        /// </summary>
        /// <param name="packet">包对象</param>
        public void Send(GaltalixNet_Packet packet)
        {
            if (connection.IsConnected)
            {
                connection.Send(packet);
            }
        }
        /// <summary>
        /// 通过当前设备的UDP通讯对象发送二进制的数据包
        /// </summary>
        /// <param name="data">二进制格式的数据包</param>
        public void Send(byte[] data)
        {

            if (connection.IsConnected)
            {
                connection.Send(data);
            }

        }

        /// <summary>
        /// UDP包组合发送数据包
        /// </summary>
        /// <param name="group">数据包组合</param>
        /// <returns>成功发送为true，否则返回false</returns>
        public bool Send(ArrayList group)
        {
            // Unlike the other two overloads, the group form checks for null and reports failure
            // through its return value instead of throwing.
            if (connection == null || connection.IsConnected == false)
            {
                return false;
            }
            return connection.Send(group);
        }
    }
}
