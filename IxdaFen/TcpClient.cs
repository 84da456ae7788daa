/*
 * Connects to one TCP server and reports its byte stream through its own OnRecieve, OnSend and
 * OnRelease events instead of the base packet events. OpenConnection connects synchronously,
 * records the remote endpoint, and starts a background thread. That thread reads up to 1024 bytes
 * at a time and passes each chunk to ReadDataList without a per-peer key. When the stream ends or
 * fails, the thread clears isConnected, closes the socket and raises OnRelease. CloseConnection
 * only closes the socket, which ends the thread the same way.
 */
using System;
using System.Collections;
using System.Net;
using System.Threading;
using EvneVia;

namespace IxdaFen
{
    public delegate void DataRecieveEventHandler(TcpClient connection, byte[] data);
    public delegate void DataSendEventHandler(TcpClient connection, byte[] data);
    public delegate void DataReleaseEventHandler(TcpClient connection);

    /// <summary>
    /// TCP客户端通讯对象：OpenConnection 连接到远程TCP模块；收到的数据按数据包逐个通知
    /// </summary>
    public class TcpClient : ConnectionBase
    {
        public event DataRecieveEventHandler OnRecieve;
        public event DataSendEventHandler OnSend;
        public event DataReleaseEventHandler OnRelease;

        /// <summary>
        /// 远程TCP模块的终端地址
        /// </summary>
        public EndPoint remote;

        private string host;
        private int port;
        private System.Net.Sockets.TcpClient client = null;
        private Thread threadRecieve = null;

        /// <summary>
        /// 远程的TCP模块；OpenConnection 才连接
        /// </summary>
        /// <param name="host">服务器地址</param>
        /// <param name="port">服务器端口</param>
        public TcpClient(string host, int port)
        {
            this.host = host;
            this.port = port;
        }

        public override void OpenConnection()
        {
            client = new System.Net.Sockets.TcpClient();
            // Connect blocks until connected and throws if it cannot connect. In that case no
            // thread starts and isConnected is left as it was.
            client.Connect(host, port);
            remote = client.Client.RemoteEndPoint;
            isConnected = true;
            threadRecieve = new Thread(new ParameterizedThreadStart(Recieve_Thread));
            threadRecieve.IsBackground = true;
            threadRecieve.Start(client);
        }

        public override void CloseConnection()
        {
            if (client != null)
            {
                client.Close();
            }
        }

        private void Recieve_Thread(object state)
        {
            System.Net.Sockets.TcpClient c = (System.Net.Sockets.TcpClient)state;
            byte[] buffer = new byte[1024];
            try
            {
                int n;
                // Read returns 0 when the server closes the connection.
                while ((n = c.GetStream().Read(buffer, 0, buffer.Length)) > 0)
                {
                    byte[] data = new byte[n];
                    // Copied out because buffer is reused by the next Read.
                    Buffer.BlockCopy(buffer, 0, data, 0, n);
                    foreach (byte[] frame in ReadDataList(data))
                    {
                        if (OnRecieve != null)
                            OnRecieve(this, frame);
                    }
                }
            }
            catch (Exception)
            {
            }
            // Runs after both a clean close and an exception, so Send returns false once the
            // reader has stopped.
            isConnected = false;
            c.Close();
            if (OnRelease != null)
                OnRelease(this);
        }

        public override bool Send(GaltalixNet_Packet packet)
        {
            return Send(packet.Data);
        }

        public override bool Send(byte[] data)
        {
            // Returns false without writing before OpenConnection succeeds or after the receive
            // thread has marked the connection down.
            if (!isConnected)
            {
                return false;
            }
            client.GetStream().Write(data, 0, data.Length);
            if (OnSend != null)
                OnSend(this, data);
            return true;
        }
    }
}
