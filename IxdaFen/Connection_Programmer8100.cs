/*
 * Talks to a programmer over a serial port. A background read thread hands incoming bytes to
 * ReadDataList, records programmer replies and MAC fragments from each frame, and raises
 * PacketRecieved. Write sends one or more packets as a single serial write under sendLock. The CV
 * methods go through Program, which holds programLock, clears the shared reply slot, sends one
 * request and waits up to PROGRAM_TIMEOUT for the read thread to signal. ValueResult and AckResult
 * then turn the reply, or its absence, into a CVResult.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO.Ports;
using System.Threading;
using EvneVia;

namespace IxdaFen
{
    /// <summary>
    /// 8100编程器的串口（虚拟COM口）连接：收发GaltalixNet报文，并在编程轨上读写解码器的CV
    /// </summary>
    public class Connection_Programmer8100 : ConnectionBase
    {
        /// <summary>
        /// 等待编程器回复一次CV操作的最长时间（毫秒）
        /// </summary>
        private const int PROGRAM_TIMEOUT = 5000;

        /// <summary>
        /// This is replaced on each open; the read thread compares its own port with this field to
        /// learn that it has been superseded.
        /// </summary>
        private SerialPort serialPort;
        /// <summary>
        /// It stays empty until OpenConnection(string) sets it; OpenConnection() uses it as is.
        /// </summary>
        private string portName = "";
        private Thread threadRead;
        private readonly object sendLock = new object();

        /// <summary>
        /// Ack_TimeOut_Check 使用的应答计数，每次发送时清零，所以发送后马上到达的应答不会丢失
        /// </summary>
        private int ackCount = 0;

        /// <summary>
        /// 一次CV操作的回复（0x15 应答或 0x17 数值），由读线程填入
        /// </summary>
        private GaltalixNet_Packet programReply;
        /// <summary>
        /// Auto-reset: one Set releases a single WaitOne and then clears itself.
        /// </summary>
        private readonly AutoResetEvent programReplied = new AutoResetEvent(false);
        /// <summary>
        /// It serializes Program calls, so only one request waits on programReply at a time.
        /// </summary>
        private readonly object programLock = new object();

        public Connection_Programmer8100()
        {
        }

        /// <summary>
        /// 当前串口名称
        /// </summary>
        public string PortName
        {
            get { return portName; }
        }

        /// <summary>
        /// 打开指定的串口
        /// </summary>
        public void OpenConnection(string port)
        {
            // Closing first lets a port change take effect, since OpenConnection() returns early
            // while connected.
            CloseConnection();
            portName = port;
            OpenConnection();
        }

        public override void OpenConnection()
        {
            if (isConnected)
            {
                return;
            }
            SerialPort port = new SerialPort(portName);
            // Short read timeout so the read thread notices a close; DataReceived does not fire under Mono.
            port.ReadTimeout = 100;
            // If Open throws, serialPort and isConnected are left unchanged and no thread starts.
            port.Open();
            serialPort = port;
            clientBuffer = null;
            isConnected = true;
            // The thread receives this exact port, so a thread left from an earlier open exits
            // once serialPort refers to another port.
            threadRead = new Thread(() => ReadThread(port));
            threadRead.IsBackground = true;
            threadRead.Start();
            OnStatusChanged(this);
        }

        public override void CloseConnection()
        {
            if (!isConnected)
            {
                return;
            }
            // The flag is cleared before Close, so the read thread's loop ends and its error path
            // does not report a second disconnect.
            isConnected = false;
            serialPort.Close();
            // The read thread may still be inside Read on the closed descriptor; a port opened next
            // can get the same descriptor, so wait until that thread has ended.
            if (threadRead != null && threadRead != Thread.CurrentThread)
            {
                // Join is skipped when CloseConnection runs on the read thread itself, for example
                // from a PacketRecieved handler, because that thread would wait on itself.
                threadRead.Join();
            }
            OnStatusChanged(this);
        }

        /// <summary>
        /// 串口读线程：取出完整的报文并逐个发出 PacketRecieved
        /// </summary>
        private void ReadThread(SerialPort port)
        {
            // One buffer is reused for every read, and each chunk is copied out before it is
            // handed on.
            byte[] buffer = new byte[1024];
            while (isConnected && port == serialPort)
            {
                int count;
                try
                {
                    // Read returns the bytes that have arrived, up to 1024, so one chunk can hold
                    // part of a frame or several frames.
                    count = port.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    // A timeout only means nothing arrived within 100 ms; the loop condition is
                    // checked again.
                    continue;
                }
                catch (Exception)
                {
                    // Any other error, such as reading a closed port, is treated as end of data.
                    count = 0;
                }
                // Nothing read without a timeout: the device or its port has gone.
                if (count == 0)
                {
                    // Only a thread that still owns the live connection reports the loss; after
                    // CloseConnection or a newer open, it exits quietly.
                    if (isConnected && port == serialPort)
                    {
                        isConnected = false;
                        port.Close();
                        OnStatusChanged(this);
                    }
                    return;
                }
                byte[] data = new byte[count];
                Buffer.BlockCopy(buffer, 0, data, 0, count);
                foreach (byte[] frame in ReadDataList(data))
                {
                    GaltalixNetPacketEventArgs e = new GaltalixNetPacketEventArgs();
                    e.Packet.Data = frame;
                    // Recieve runs before the event, so reply state is already set when
                    // PacketRecieved handlers run.
                    Recieve(e.Packet);
                    OnPacketRecieved(this, e);
                }
            }
        }

        private void Recieve(GaltalixNet_Packet packet)
        {
            switch (packet.Command_Type)
            {
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER_ACK:
                    // Only a plain ACK raises ackCount, but an ack of any mode still completes a
                    // pending Program call.
                    if (packet.Data[5] == (byte)_DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK)
                    {
                        Interlocked.Increment(ref ackCount);
                    }
                    // The reply is stored before Set, so the thread waiting in Program reads this
                    // packet.
                    programReply = packet;
                    programReplied.Set();
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER_VALUE:
                    programReply = packet;
                    programReplied.Set();
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_MAC_ADDRESS:
                    // LOW fills bytes 0-5 and HIGH bytes 6-11, each as bytes 6-11 of the packet.
                    enpkgMacAddress mac = new enpkgMacAddress(packet);
                    // The HIGH type writes to offset 6 of connectDeviceMAC, and any other type
                    // writes to offset 0.
                    Buffer.BlockCopy(packet.Data, 6, connectDeviceMAC, mac.Address_Type == _DXDCNET_MAC_ADDRESS_TYPE.T_MAC_ADDRESS_HIGH ? 6 : 0, 6);
                    break;
            }
        }

        public override bool Send(GaltalixNet_Packet packet)
        {
            // A single packet takes the same path as a group.
            return Write(new ArrayList { packet });
        }

        public override bool Send(byte[] data)
        {
            GaltalixNet_Packet packet = new GaltalixNet_Packet();
            packet.Data = data;
            return Send(packet);
        }

        /// <summary>
        /// 发送一组报文（地址帧加数据帧），编程器对整组只回一次应答
        /// </summary>
        public override bool Send(ArrayList group)
        {
            return Write(group);
        }

        private bool Write(IList packets)
        {
            // All packets are joined into one buffer, so the group leaves in a single serial Write
            // call.
            List<byte> data = new List<byte>();
            foreach (GaltalixNet_Packet packet in packets)
            {
                data.AddRange(packet.Data);
            }
            // The lock keeps sends from different threads from interleaving their bytes.
            lock (sendLock)
            {
                if (!isConnected)
                {
                    return false;
                }
                ackCount = 0;
                try
                {
                    serialPort.Write(data.ToArray(), 0, data.Count);
                }
                catch (Exception)
                {
                    // A failed write returns false, and no PackedSended events are raised.
                    return false;
                }
            }
            // PackedSended is raised once per packet, outside the lock, and only after the whole
            // write has succeeded.
            foreach (GaltalixNet_Packet packet in packets)
            {
                GaltalixNetPacketEventArgs e = new GaltalixNetPacketEventArgs();
                e.Packet = packet;
                OnPackedSended(this, e);
            }
            return true;
        }

        /// <summary>
        /// 等待编程器应答，最多 TimeOut×10 毫秒；超时返回 true，收到应答返回 false
        /// </summary>
        public bool Ack_TimeOut_Check(int TimeOut)
        {
            // It polls every 10 ms, so TimeOut 50 waits up to about 500 ms; TimeOut 0 or less
            // returns true at once.
            for (int i = 0; i < TimeOut; i++)
            {
                if (ackCount > 0)
                {
                    // The count is consumed, so the next check waits for a new ack.
                    ackCount = 0;
                    return false;
                }
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>
        /// 复位编程器，结束正在进行的更新（无回复）
        /// </summary>
        public void Programmer_Reset()
        {
            // The packet is sent directly rather than through Program, because no reply is
            // awaited.
            Send(new enpkgResetNetDevice(throttleID, _DXDCNET_DEVICE_TYPE.T_SPECIAL, 0));
        }

        /// <summary>
        /// 读取编程轨上解码器的CV，失败时抛出带编程器原因的异常
        /// </summary>
        public byte CVRead(ushort cv)
        {
            // A failure becomes an exception carrying the CVResult's Description, such as the
            // TRACK_ERROR text for the ack mode.
            CVResult result = ReadCV(cv);
            if (!result.IsSuccess)
            {
                throw new Exception(result.Description);
            }
            return result.Data;
        }

        /// <summary>
        /// 写入编程轨上解码器的CV，失败时抛出带编程器原因的异常
        /// </summary>
        public bool CVWrite(int cv, byte value)
        {
            // The cast keeps the low 16 bits, so 65537 becomes CV 1. The method returns true on
            // success; every failure throws instead of returning false.
            CVResult result = WriteCV((ushort)cv, value);
            if (!result.IsSuccess)
            {
                throw new Exception(result.Description);
            }
            return true;
        }

        /// <summary>
        /// 编程轨读取CV（寄存器为CV号减1）
        /// </summary>
        public CVResult ReadCV(ushort cv)
        {
            // cv - 1 is computed as an int, so CV 1 becomes register 0 and CV 0 gives -1.
            return ValueResult(Program(new enpkgProgrammer_v2(throttleID, _DXDCNET_PROGRAMMER_MODE.T_DIRECT_READ_MODE, cv - 1, 0)));
        }

        /// <summary>
        /// 主轨（POM）读取指定机车的CV
        /// </summary>
        public CVResult MainReadCV(ushort cv, ushort loco)
        {
            // This uses the main-track constructor with the locomotive address; the reply is
            // interpreted exactly like a programming-track read.
            return ValueResult(Program(new enpkgProgrammer_v2(throttleID, _DXDCNET_PROGRAMMER_TRACK.T_MAIN_TRACK_FUNCTION_DECODER,
                _DXDCNET_PROGRAMMER_MODE.T_DIRECT_READ_MODE, cv - 1, 0, loco)));
        }

        /// <summary>
        /// 编程轨写入CV
        /// </summary>
        public CVResult WriteCV(ushort cv, byte value)
        {
            // On success the written value is echoed in Data, because the ack itself carries no
            // value.
            return AckResult(Program(new enpkgProgrammer_v2(throttleID, _DXDCNET_PROGRAMMER_MODE.T_DIRECT_WRITE_MODE, cv - 1, value)), value, TRACK_ERROR.WRITE_ERROR);
        }

        /// <summary>
        /// 读取CV的一位，结果在 Data 中（0 或 1）
        /// </summary>
        public CVResult CVBitRead(ushort cv, byte bit)
        {
            // Verifies the bit against 0: an ack means 0, a NOACK means 1.
            GaltalixNet_Packet reply = Program(new enpkgProgrammer_v2(throttleID, _DXDCNET_PROGRAMMER_BIT_MODE.T_BIT_CHECK_MODE, cv - 1, bit, false));
            if (reply != null && reply.Command_Type == _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER_ACK
                && new enpkgProgrammerAck(reply).Programmer_Ack_Mode == _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_NOACK)
            {
                return new CVResult(true, 1);
            }
            // A plain ACK reaches AckResult and gives success with data 0; other ack modes and a
            // missing reply become failures.
            return AckResult(reply, 0, TRACK_ERROR.READ_ERROR);
        }

        /// <summary>
        /// 写入CV的一位
        /// </summary>
        public CVResult CVBitWrite(ushort cv, byte bit, bool value)
        {
            // Data is 1 or 0 to match the bit written.
            return AckResult(Program(new enpkgProgrammer_v2(throttleID, _DXDCNET_PROGRAMMER_BIT_MODE.T_BIT_WRITE_MODE, cv - 1, bit, value)),
                (byte)(value ? 1 : 0), TRACK_ERROR.WRITE_ERROR);
        }

        /// <summary>
        /// 发送一个编程报文并等待其回复，超时返回 null
        /// </summary>
        private GaltalixNet_Packet Program(GaltalixNet_Packet request)
        {
            lock (programLock)
            {
                // The slot is cleared and the event reset before sending, so a reply left over
                // from an earlier timed-out request is not taken as this request's reply.
                programReply = null;
                programReplied.Reset();
                // When Send fails, the wait is skipped; both that case and a timeout return null.
                if (!Send(request) || !programReplied.WaitOne(PROGRAM_TIMEOUT))
                {
                    return null;
                }
                // The first reply to arrive is returned, and it can be an ack even for a read
                // request.
                return programReply;
            }
        }

        private static CVResult ValueResult(GaltalixNet_Packet reply)
        {
            // A value packet means success with its Programmer_Data; any other reply, such as a
            // NOACK, is decoded by AckResult with READ_ERROR as the fallback text.
            if (reply != null && reply.Command_Type == _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER_VALUE)
            {
                return new CVResult(true, new enpkgProgrammerValue(reply).Programmer_Data);
            }
            return AckResult(reply, 0, TRACK_ERROR.READ_ERROR);
        }

        /// <summary>
        /// 应答 3 为成功，其余应答给出 TRACK_ERROR 中的原因，无回复给出 failText
        /// </summary>
        private static CVResult AckResult(GaltalixNet_Packet reply, byte data, string failText)
        {
            // No reply, or a packet that is not an ack, gives failText.
            if (reply == null || reply.Command_Type != _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER_ACK)
            {
                return new CVResult(false, failText);
            }
            switch (new enpkgProgrammerAck(reply).Programmer_Ack_Mode)
            {
                case _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK:
                    // data passes through unchanged, so a write reports the value written and an
                    // ack on a read path reports 0.
                    return new CVResult(true, data);
                case _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_BUSY:
                    return new CVResult(false, TRACK_ERROR.BUSY);
                case _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_OVERLOAD:
                    return new CVResult(false, TRACK_ERROR.SHORT);
                case _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_NOACK:
                    return new CVResult(false, TRACK_ERROR.NO_ACK);
                case _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_NOPOWER:
                    return new CVResult(false, TRACK_ERROR.NO_POWER);
                case _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_NOLOC:
                    return new CVResult(false, TRACK_ERROR.NO_LOCO);
                default:
                    // Ack modes not listed above also give failText.
                    return new CVResult(false, failText);
            }
        }
    }
}
