/*
 * Base for connections that subclasses finish by supplying open, close and the two single-send
 * methods. Incoming bytes are split into packets by ReadDataList: a packet starts with 0xFF 0xFF,
 * and the low four bits of the next byte give how many bytes follow the marker. Bytes that do not
 * yet make a whole packet are kept and put in front of the next chunk, either in one shared buffer
 * or in a per-key buffer. Subclasses report state and traffic through the protected On… helpers,
 * which raise the public events.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EvneVia;
using System.Threading;
using System.Net.Sockets;
using System.Linq;

namespace IxdaFen
{
    public abstract class ConnectionBase:IIxdaFen
    {
        public abstract bool Send(GaltalixNet_Packet packet);
        public abstract bool Send(byte[] data);
        /// <summary>
        /// 逐个发送数据包组合中的数据包；整组一次写出的连接重写它
        /// </summary>
        public virtual bool Send(ArrayList group)
        {
            // Each element is cast to GaltalixNet_Packet, so a group holding any other type throws
            // InvalidCastException.
            foreach (GaltalixNet_Packet packet in group)
            {
                // Sending stops at the first failure, and the packets after it are not attempted.
                if (!Send(packet))
                {
                    return false;
                }
            }
            return true;
        }

        public event GaltalixNetStatusEventHandler StatusChanged;
        public event GaltalixNetPacketEventHandler PacketRecieved;
        /// <summary>
        /// C# lets an event be raised only inside its declaring class, so subclasses raise these
        /// three through the On… helpers below.
        /// </summary>
        public event GaltalixNetPacketEventHandler PackedSended;

        protected byte throttleID = 0x00;
        public byte ThrottleID
        {
            get { return throttleID; }
        }

        protected byte[] connectDeviceMAC = new byte[12];
        public string ConnectDeviceMACString
        {
            get
            {
                string strMAC = "";
                // The bytes are written from index 11 down to 0 as two-digit hex joined by dashes,
                // so bytes 01..0C at indexes 0..11 read "0C-0B-…-01".
                for (int i = 11; i >= 0; i--)
                {
                    strMAC  += ((strMAC == "") ? "" : "-") + connectDeviceMAC[i].ToString("X2");
                }
                return strMAC;
            }
        }

        public byte[] ConnectDeviceMAC
        {
            get
            {
                return connectDeviceMAC;
            }
        }

        protected bool isConnected;
        public bool IsConnected
        {
            get
            {
                return isConnected;
            }
        }

        /// <summary>
        /// Holds the unfinished tail of the last chunk given to the single-stream ReadDataList, so
        /// a packet split across reads is joined on the next call.
        /// </summary>
        protected byte[] clientBuffer = null;
        /// <summary>
        /// One leftover buffer per key, so partial packets from different sources are never mixed.
        /// </summary>
        protected SortedList<string, byte[]> clientBufferList = new SortedList<string, byte[]>();

        protected Thread threadReadCV;
        protected Thread threadWriteCV;

        public ConnectionBase()
        {

        }

        public abstract void OpenConnection();
        public abstract void CloseConnection();

        /// <summary>
        /// 实现发送或接收数据时，数据字节的提取
        /// </summary>
        protected List<byte[]> ReadDataList(byte[] data)
        {
            List<byte[]> list = new List<byte[]>();
            byte[] Data;
            // Leftover bytes go in front of the new chunk, and the shared buffer is cleared so
            // that only a branch below can store a new tail.
            if(clientBuffer != null && clientBuffer.Length > 0)
            {
                Data = new byte[clientBuffer.Length + data.Length];
                Buffer.BlockCopy(clientBuffer, 0, Data, 0, clientBuffer.Length);
                Buffer.BlockCopy(data, 0, Data, clientBuffer.Length, data.Length);
                clientBuffer = null;
            }
            else
            {
                Data = data;
            }
            while (true)
	        {
                int startIndex = -1;

                // Looks for the 0xFF 0xFF start marker; if none is found startIndex stays -1 and
                // only a trailing 0xFF is held back.
                for (int i = 0; i < Data.Length - 1; i++)
                {
                    if (Data[i] == 0xFF && Data[i + 1] == 0xFF)
                    {
                        startIndex = i;
                        break;
                    }
                    else if (i == Data.Length - 2)
                    {
                        clientBuffer = null;
                        break;
                    }

                }

                if (startIndex < 0)
                {
                    // With no marker found, a final 0xFF is kept because it may be the first half
                    // of a marker split across chunks; all other bytes are dropped.
                    clientBuffer = (Data.Length > 0 && Data[Data.Length - 1] == 0xFF) ? new byte[] { 0xFF } : null;
                    break;
                }

                //根据起始索引后有没有获取到长度为6的数据，没有就表示数据不完整需要开启一个缓冲字节存储起来
                if (Data.Length < startIndex + 6)
                {
                    // The whole remainder is kept, including any bytes before the marker, and is
                    // scanned again once more data arrives.
                    clientBuffer = Data;
                    break;
                }

                // Example: FF FF 05 a b c d e gives a length of 5, so the packet is 5 + 2 = 7
                // bytes (FF FF 05 a b c d) and the 1-byte tail [e] is scanned again; it has no
                // marker, so it is dropped unless it is 0xFF.
                int dataTotalLength = Data[startIndex + 2] & 0x0F ;

                // The length counts the bytes after the two-byte marker, so the packet fits only
                // if that many bytes remain from startIndex + 2.
                if (dataTotalLength > Data.Length - startIndex - 2)
                {
                    clientBuffer = Data;
                    break;
                }
                else if (dataTotalLength < 5)
                {
                    // A length under 5 cannot be a real packet, so only the two marker bytes are
                    // dropped and the scan restarts right after them, which can still find a
                    // marker that begins inside them.
                    byte[] dataSkip = new byte[Data.Length - startIndex - 2];
                    Buffer.BlockCopy(Data, startIndex + 2, dataSkip, 0, dataSkip.Length);
                    Data = dataSkip;
                    continue;
                }
                byte[] dataPacket = new byte[dataTotalLength + 2];
                Buffer.BlockCopy(Data, startIndex, dataPacket, 0, dataTotalLength + 2);
                list.Add(dataPacket);
                // Any bytes after the packet become the new Data, and the loop goes on to look for
                // further packets in the same chunk.
                if (Data.Length - startIndex - dataTotalLength - 2 > 0)
                {
                    byte[] dataRemain = new byte[Data.Length - startIndex - dataTotalLength - 2];
                    Buffer.BlockCopy(Data, startIndex + dataTotalLength + 2, dataRemain, 0, Data.Length - startIndex - dataTotalLength - 2);
                    Data = dataRemain;
                }
                else
                {
                    break;
                }
            }
            return list;
        }

        /// <summary>
        /// 实现多个电脑快车之间的通信，进行报文的读取匹配
        /// </summary>
        /// <param name="data"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        protected List<byte[]> ReadDataList(byte[] data, string key)
        {
            List<byte[]> list = new List<byte[]>();
            // A key seen for the first time starts with an empty buffer, so the read at the next
            // line always finds an entry.
            if (!clientBufferList.Keys.Contains(key))
            {
                clientBufferList.Add(key, new byte[0]);
            }

            byte[] buffer = clientBufferList[key];
            byte[] Data;
            if (buffer != null && buffer.Length > 0)
            {
                Data = new byte[buffer.Length + data.Length];
                Buffer.BlockCopy(buffer, 0, Data, 0, buffer.Length);
                Buffer.BlockCopy(data, 0, Data, buffer.Length, data.Length);
                // Once joined into Data, the old tail is cleared from the local copy; if Data then
                // ends exactly on a packet boundary, null is stored back for this key.
                buffer = null;
            }
            else
            {
                Data = data;
            }

            while (true)
            {
                int startIndex = -1;

                for (int i = 0; i < Data.Length - 1; i++)
                {
                    if (Data[i] == 0xFF && Data[i + 1] == 0xFF)
                    {
                        startIndex = i;
                        break;
                    }
                    else if (i == Data.Length - 2)
                    {
                        buffer = null;
                        break;
                    }
                }

                if (startIndex < 0)
                {
                    // Apart from the buffer being per key, the framing steps below are the same as
                    // in the single-stream overload above.
                    buffer = (Data.Length > 0 && Data[Data.Length - 1] == 0xFF) ? new byte[] { 0xFF } : null;
                    break;
                }

                if (Data.Length < startIndex + 6)
                {
                    buffer = Data;
                    break;
                }

                int dataTotalLength = Data[startIndex + 2] & 0x0F;

                if (dataTotalLength > Data.Length - startIndex - 2)
                {
                    buffer = Data;
                    break;
                }
                else if (dataTotalLength < 5)
                {
                    byte[] dataSkip = new byte[Data.Length - startIndex - 2];
                    Buffer.BlockCopy(Data, startIndex + 2, dataSkip, 0, dataSkip.Length);
                    Data = dataSkip;
                    continue;
                }
                byte[] dataPacket = new byte[dataTotalLength + 2];
                Buffer.BlockCopy(Data, startIndex, dataPacket, 0, dataTotalLength + 2);
                list.Add(dataPacket);
                if (Data.Length - startIndex - dataTotalLength - 2 > 0)
                {
                    byte[] dataRemain = new byte[Data.Length - startIndex - dataTotalLength - 2];
                    Buffer.BlockCopy(Data, startIndex + dataTotalLength + 2, dataRemain, 0, Data.Length - startIndex - dataTotalLength - 2);
                    Data = dataRemain;
                }
                else
                {
                    break;
                }
            }

            // The local buffer is written back under the key after every call, so the next chunk
            // from the same key resumes from this tail.
            clientBufferList[key] = buffer;

            return list;
        }

        /// <summary>
        /// 判断连接点的连接状态
        /// </summary>
        /// <returns></returns>
        public bool GetConnectionStatus()
        {
            // Only reports the flag that subclasses set; it does not probe the link.
            return IsConnected;
        }

        protected void OnStatusChanged(object sender)
        {
            // The null check leaves the helper as a no-op when no handler is attached.
            if (StatusChanged != null)
            {
                StatusChanged(sender);
            }
        }
        protected void OnPacketRecieved(object sender, GaltalixNetPacketEventArgs e)
        {
            if (PacketRecieved != null)
            {
                PacketRecieved(sender, e);
            }
        }

        protected void OnPackedSended(object sender, GaltalixNetPacketEventArgs e)
        {
            if (PackedSended != null)
            {
                PackedSended(sender, e);
            }
        }
    }
}
