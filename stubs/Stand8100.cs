// Stands in for: the "8100" programmer device on a serial (virtual COM) port, with one decoder on its
// programming track. It makes a socat pty pair whose program end is linked as /dev/ttyUSB<n> (so
// SerialPort.GetPortNames() lists it) and answers, on the other end, the frames that arrive there,
// built and parsed with the EvneVia packet classes. Every reply is worked out from what arrived and
// what it holds: the decoder's CVs, the track state, its version and MAC, the bytes update groups sent.
// Opening a port on a pty needs stubs/ptyshim.c loaded with LD_PRELOAD (the test project does it).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Threading;
using EvneVia;
using IxdaFen;

namespace DorviRo.Stubs
{
    public class Stand8100 : ConnectionBase, IDisposable
    {
        private static int nextNumber = 0;
        private static readonly object numberLock = new object();

        private Process socat;
        private SerialPort port;
        private string farEnd;

        /// <summary>The port the program opens, /dev/ttyUSB&lt;n&gt;.</summary>
        public string PortName { get; private set; }

        /// <summary>The decoder's CVs, indexed by CV number (1..1024).</summary>
        public readonly byte[] CV = new byte[1025];

        /// <summary>The programming track's state: anything but T_PROGRAMMER_ACK (e.g. NOLOC, "no loco
        /// on the track") is the answer to every status, programming and update request.</summary>
        public _DXDCNET_PROGRAMMER_ACK_MODE Track = _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK;

        /// <summary>A decoder that refuses to be written: update requests get NOACK and nothing is kept,
        /// while CVs still read and write.</summary>
        public bool RefuseUpdates;

        /// <summary>A decoder that stops acking: once this many groups are acked, later groups are
        /// neither kept nor acked.</summary>
        public int GroupsToAck = int.MaxValue;

        public byte HardwareVersion = 1;
        public byte SoftwareVersion = 12;
        /// <summary>Twelve bytes: 0-5 go out in the LOW MAC packet, 6-11 in the HIGH one.</summary>
        public readonly byte[] Mac = { 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07, 0x08, 0x09, 0x0A, 0x0B, 0x0C };

        /// <summary>Modes of the update requests (0x80) received, in order.</summary>
        public readonly List<_DXDCNET_UPDATE_MODE> UpdateRequests = new List<_DXDCNET_UPDATE_MODE>();
        /// <summary>Update groups (address frame + data frames) received whole and acked.</summary>
        public int GroupsAcked;

        private bool updating;
        private _DXDCNET_UPDATE_MODE updateMode;
        private uint groupAddress;
        private byte[] groupData;
        private bool[] groupFilled;
        private readonly Dictionary<_DXDCNET_UPDATE_MODE, Dictionary<uint, byte>> kept = new Dictionary<_DXDCNET_UPDATE_MODE, Dictionary<uint, byte>>();

        public Stand8100()
        {
            // As the decoder leaves the factory: address 3, maker ID 30 in CV8.
            CV[1] = 3;
            CV[8] = 30;
        }

        /// <summary>Makes the pty pair and starts answering on it.</summary>
        public static Stand8100 Start()
        {
            Stand8100 stand = new Stand8100();
            stand.OpenConnection();
            return stand;
        }

        /// <summary>The bytes update groups left at address..address+count-1 under an update mode;
        /// 0xFF where nothing was written.</summary>
        public byte[] Kept(_DXDCNET_UPDATE_MODE mode, uint address, int count)
        {
            lock (kept)
            {
                byte[] bytes = new byte[count];
                Dictionary<uint, byte> memory;
                kept.TryGetValue(mode, out memory);
                for (int i = 0; i < count; i++)
                {
                    byte value;
                    bytes[i] = memory != null && memory.TryGetValue(address + (uint)i, out value) ? value : (byte)0xFF;
                }
                return bytes;
            }
        }

        /// <summary>The decoder's address: CV17/CV18 when CV29 bit 5 is set, else CV1.</summary>
        public ushort LocoAddress
        {
            get { return (CV[29] & 0x20) != 0 ? (ushort)((CV[17] & 0x3F) * 256 + CV[18]) : CV[1]; }
        }

        public override void OpenConnection()
        {
            int number;
            lock (numberLock)
            {
                // Each test process starts at its own decade, so two runs on one machine don't meet.
                if (nextNumber == 0)
                {
                    nextNumber = 100 + Process.GetCurrentProcess().Id % 90 * 10;
                }
                while (File.Exists("/dev/ttyUSB" + nextNumber))
                {
                    nextNumber++;
                }
                number = nextNumber++;
            }
            PortName = "/dev/ttyUSB" + number;
            farEnd = Path.Combine(Path.GetTempPath(), "stand8100-" + number);
            socat = Process.Start(new ProcessStartInfo("socat",
                "pty,raw,echo=0,link=" + PortName + " pty,raw,echo=0,link=" + farEnd) { UseShellExecute = false });
            for (int i = 0; i < 500 && !socat.HasExited && !(File.Exists(PortName) && File.Exists(farEnd)); i++)
            {
                Thread.Sleep(10);
            }
            if (socat.HasExited)
            {
                throw new InvalidOperationException("socat could not make the pty pair " + PortName + " (root is needed in /dev)");
            }
            port = new SerialPort(farEnd);
            port.ReadTimeout = 100;
            isConnected = true;
            try
            {
                port.Open();
            }
            catch
            {
                CloseConnection();
                throw;
            }
            Thread reader = new Thread(ReadLoop);
            reader.IsBackground = true;
            reader.Start();
        }

        /// <summary>Stops answering and removes the pty pair: the program's end sees the device go.</summary>
        public override void CloseConnection()
        {
            if (!isConnected)
            {
                return;
            }
            isConnected = false;
            if (!socat.HasExited)
            {
                socat.Kill();
            }
            socat.WaitForExit();
            port.Close();
            File.Delete(PortName);
            File.Delete(farEnd);
        }

        public void Dispose()
        {
            CloseConnection();
        }

        /// <summary>Writes bytes to the program as they are (a test can split or join frames with it).</summary>
        public override bool Send(byte[] data)
        {
            lock (port)
            {
                port.Write(data, 0, data.Length);
            }
            return true;
        }

        public override bool Send(GaltalixNet_Packet packet)
        {
            return Send(packet.Data);
        }

        private void ReadLoop()
        {
            byte[] buffer = new byte[1024];
            while (isConnected)
            {
                int count;
                try
                {
                    count = port.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    continue;
                }
                catch (Exception)
                {
                    return;
                }
                if (count == 0)
                {
                    return;
                }
                byte[] data = new byte[count];
                Buffer.BlockCopy(buffer, 0, data, 0, count);
                foreach (byte[] frame in ReadDataList(data))
                {
                    GaltalixNetPacketEventArgs e = new GaltalixNetPacketEventArgs();
                    e.Packet.Data = frame;
                    OnPacketRecieved(this, e);
                    Answer(e.Packet);
                }
            }
        }

        private void Answer(GaltalixNet_Packet packet)
        {
            switch (packet.Command_Type)
            {
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_STATUS_REQUEST:
                    Ack(Track);
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_VERSION_REQUEST:
                    GaltalixNet_Packet version = new GaltalixNet_Packet(8);
                    version.Device_Type = _DXDCNET_DEVICE_TYPE.T_SPECIAL;
                    version.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_VERSION_DATA;
                    version.Data[5] = HardwareVersion;
                    version.Data[6] = SoftwareVersion;
                    version.VerifyData();
                    Send(version);
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_MAC_REQUEST:
                    SendMac(_DXDCNET_MAC_ADDRESS_TYPE.T_MAC_ADDRESS_LOW, 0);
                    SendMac(_DXDCNET_MAC_ADDRESS_TYPE.T_MAC_ADDRESS_HIGH, 6);
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER:
                    Program(new enpkgProgrammer_v2(packet));
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_UPDATE_REQUEST:
                    enpkgUpdateRequest request = new enpkgUpdateRequest();
                    request.Data = packet.Data;
                    UpdateRequests.Add(request.Update_Mode);
                    _DXDCNET_PROGRAMMER_ACK_MODE answer = Track == _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK && RefuseUpdates
                        ? _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_NOACK : Track;
                    updating = answer == _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK;
                    updateMode = request.Update_Mode;
                    groupData = null;
                    Ack(answer);
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_DECODER_UPDATE_DATA:
                    UpdateFrame(packet);
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_UPDATE_RESET_NET_DEVICE:
                    updating = false;
                    groupData = null;
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_SPEED:
                    Echo(packet, _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_SPEED_ACK);
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_FUNCTION:
                    Echo(packet, _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_FUNCTION_ACK);
                    break;
            }
        }

        private void Ack(_DXDCNET_PROGRAMMER_ACK_MODE mode)
        {
            Send(new enpkgProgrammerAck(mode));
        }

        private void SendMac(_DXDCNET_MAC_ADDRESS_TYPE type, int offset)
        {
            enpkgMacAddress mac = new enpkgMacAddress(0, type);
            Buffer.BlockCopy(Mac, offset, mac.Data, 6, 6);
            mac.VerifyData();
            Send(mac);
        }

        /// <summary>The loco speed/function ack: the same layout as the command, under the ack code.</summary>
        private void Echo(GaltalixNet_Packet packet, _DXDCNET_COMMAND_TYPE ack)
        {
            GaltalixNet_Packet reply = new GaltalixNet_Packet(packet.Data.Length);
            Buffer.BlockCopy(packet.Data, 0, reply.Data, 0, packet.Data.Length);
            reply.Command_Type = ack;
            reply.VerifyData();
            Send(reply);
        }

        private void Program(enpkgProgrammer_v2 request)
        {
            if (Track != _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK)
            {
                Ack(Track);
                return;
            }
            int cv = request.Programmer_Register + 1;
            bool main = request.Data.Length == 11 && request.Programmer_Track == _DXDCNET_PROGRAMMER_TRACK.T_MAIN_TRACK_FUNCTION_DECODER;
            // On the main track only the decoder with that address answers.
            if (main && request.Loco_Address != LocoAddress)
            {
                Ack(_DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_NOACK);
                return;
            }
            switch (request.Programmer_Mode)
            {
                case _DXDCNET_PROGRAMMER_MODE.T_DIRECT_READ_MODE:
                    enpkgProgrammerValue value = new enpkgProgrammerValue();
                    value.Device_Type = _DXDCNET_DEVICE_TYPE.T_SPECIAL;
                    value.Command_Type = _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER_VALUE;
                    value.Programmer_Mode = _DXDCNET_PROGRAMMER_MODE.T_DIRECT_READ_MODE;
                    value.Programmer_Register = request.Programmer_Register;
                    value.Programmer_Data = CV[cv];
                    if (main)
                    {
                        value.Programmer_POMAddress = request.Loco_Address;
                    }
                    value.VerifyData();
                    Send(value);
                    break;
                case _DXDCNET_PROGRAMMER_MODE.T_DIRECT_WRITE_MODE:
                    // CV8 holds the maker's ID: writing it is a reset command and leaves it as it is.
                    if (cv != 8)
                    {
                        CV[cv] = request.Programmer_Data;
                    }
                    Ack(_DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK);
                    break;
                case _DXDCNET_PROGRAMMER_MODE.T_DIRECT_BIT_MODE:
                    byte mask = (byte)(1 << request.Programmer_Bit_Position);
                    if (request.Programmer_Bit_Mode == _DXDCNET_PROGRAMMER_BIT_MODE.T_BIT_WRITE_MODE)
                    {
                        CV[cv] = (byte)(request.Programmer_Bit_Value ? CV[cv] | mask : CV[cv] & ~mask);
                        Ack(_DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK);
                    }
                    else
                    {
                        // A bit verify: the decoder acks only when the bit has the value asked about.
                        Ack(((CV[cv] & mask) != 0) == request.Programmer_Bit_Value ? _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK : _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_NOACK);
                    }
                    break;
                default:
                    Ack(_DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_NOACK);
                    break;
            }
        }

        /// <summary>An address frame opens a group of Length data frames (4 bytes each, index in Length);
        /// when all have arrived the bytes are kept under the update mode and the group is acked once.</summary>
        private void UpdateFrame(GaltalixNet_Packet packet)
        {
            enpkgDecoderUpdateData frame = new enpkgDecoderUpdateData();
            frame.Data = packet.Data;
            if (!updating)
            {
                return;
            }
            if (frame.Is_Address)
            {
                byte[] address = frame.Update_Data;
                groupAddress = (uint)(address[0] << 24 | address[1] << 16 | address[2] << 8 | address[3]);
                groupData = new byte[frame.Length * 4];
                groupFilled = new bool[frame.Length];
                return;
            }
            if (groupData == null || frame.Length >= groupFilled.Length)
            {
                return;
            }
            Buffer.BlockCopy(frame.Update_Data, 0, groupData, frame.Length * 4, 4);
            groupFilled[frame.Length] = true;
            if (Array.IndexOf(groupFilled, false) >= 0)
            {
                return;
            }
            if (Track != _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK)
            {
                groupData = null;
                Ack(Track);
                return;
            }
            if (GroupsAcked >= GroupsToAck)
            {
                groupData = null;
                return;
            }
            lock (kept)
            {
                if (!kept.ContainsKey(updateMode))
                {
                    kept[updateMode] = new Dictionary<uint, byte>();
                }
                for (int i = 0; i < groupData.Length; i++)
                {
                    kept[updateMode][groupAddress + (uint)i] = groupData[i];
                }
            }
            groupData = null;
            GroupsAcked++;
            Ack(_DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK);
        }
    }
}
