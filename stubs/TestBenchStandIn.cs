// Stands in for the decoder test bench that LanrotixProgrammer.TestBoard drives over UDP (no bench here).
// It listens on 127.0.0.1 (a free port), holds a decoder's CVs, its outputs (power, DC/DCC mode,
// direction, voltage or speed step, functions) and a short-circuit switch, and answers TestBoard's
// frames from that state: status request -> programmer ack (3, or 1 while shorted); CV bit verify ->
// ack when the held bit equals the asked value, silence otherwise; CV write / bit write -> stores, acks;
// booster power and DCC packets -> a result report. It reports first when started (so TestBoard learns
// its address) and whenever its short switch changes. Result report layout: see TestResult.LoadData.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using EvneVia;
using LanrotixProgrammer;

namespace DorviRo.Stubs
{
    public class TestBenchStandIn : IDisposable
    {
        /// <summary>Time the decoder takes to answer on the programming track.</summary>
        const int AnswerDelayMs = 30;

        readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
        readonly IPEndPoint host;
        readonly Thread thread;
        volatile bool running = true;
        bool shortCircuit, powerOn, dcMode, forward = true;
        byte level, speedStep, f0f4, f5f8;

        public readonly byte[] CV = new byte[1024];

        /// <summary>Starts the bench; host is where TestBoard listens.</summary>
        public TestBenchStandIn(IPEndPoint host)
        {
            this.host = host;
            thread = new Thread(Run) { IsBackground = true };
            thread.Start();
            Report();
        }

        public byte Level { get { lock (this) return level; } }

        public bool Short
        {
            set { lock (this) shortCircuit = value; Report(); }
        }

        void Run()
        {
            udp.Client.ReceiveTimeout = 200;
            while (running)
            {
                IPEndPoint from = null;
                byte[] data;
                try { data = udp.Receive(ref from); }
                catch (SocketException) { continue; }
                catch (ObjectDisposedException) { return; }
                Handle(new GaltalixNet_Packet { Data = data });
            }
        }

        void Handle(GaltalixNet_Packet p)
        {
            switch (p.Command_Type)
            {
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_STATUS_REQUEST:
                    if (new enpkgStatusRequest { Data = p.Data }.Target_Device_Type == _DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_TESTBOARD)
                        Answer(true);
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_PROGRAMMER:
                    Answer(Program(new enpkgProgrammer_v2(p)));
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_BOOSTERPOWER:
                    var dc = new enpkgBoosterPowerDC(p);
                    lock (this)
                    {
                        powerOn = dc.POWER == _DXDCNET_BOOSTER_POWER.ON;
                        dcMode = dc.OUTPUT_MODE == _DXDCNET_BOOSTER_OUTPUT_MODE.V_DC;
                        if (dcMode) forward = dc.DC_DIRECTION == _DXDCNET_BOOSTER_DC_DIRECTION.POSITIVE;
                        level = dc.VOLTAGE;
                    }
                    Report();
                    break;
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_DCC_PACKET:
                    Dcc(p.Data[5], p.Data.Length > 7 ? p.Data[6] : (byte)0);
                    Report();
                    break;
            }
        }

        /// <summary>Runs a programming request on the held CVs; true when the decoder acknowledges.</summary>
        bool Program(enpkgProgrammer_v2 req)
        {
            int reg = req.Programmer_Register;
            lock (this)
            {
                if (req.Programmer_Mode == _DXDCNET_PROGRAMMER_MODE.T_DIRECT_WRITE_MODE)
                {
                    CV[reg] = req.Programmer_Data;
                    return true;
                }
                if (req.Programmer_Mode != _DXDCNET_PROGRAMMER_MODE.T_DIRECT_BIT_MODE)
                    return false;
                int mask = 1 << req.Programmer_Bit_Position;
                if (req.Programmer_Bit_Write)
                {
                    CV[reg] = (byte)(req.Programmer_Bit_Value ? CV[reg] | mask : CV[reg] & ~mask);
                    return true;
                }
                return ((CV[reg] & mask) != 0) == req.Programmer_Bit_Value;
            }
        }

        /// <summary>Acknowledges (3), or reports the short (1); no answer for a decoder that did not acknowledge.</summary>
        void Answer(bool ack)
        {
            bool shorted;
            lock (this) shorted = shortCircuit;
            if (!ack && !shorted) return;
            Thread.Sleep(AnswerDelayMs);
            Send(new enpkgProgrammerAck(shorted ? _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_OVERLOAD : _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK));
        }

        /// <summary>Takes a DCC instruction for the bench decoder: 128-step speed, F0-F4, F5-F8.</summary>
        void Dcc(byte b0, byte b1)
        {
            lock (this)
            {
                if (b0 == 0x3F) { forward = (b1 & 0x80) != 0; speedStep = (byte)(b1 & 0x7F); }
                else if ((b0 & 0xE0) == 0x80) f0f4 = (byte)(b0 & 0x1F);
                else if ((b0 & 0xF0) == 0xB0) f5f8 = (byte)(b0 & 0x0F);
            }
        }

        /// <summary>Sends the bench's measured state as a result report.</summary>
        void Report()
        {
            lock (this)
            {
                int bits = 0;
                bool lightsOn = powerOn && (dcMode || (f0f4 & 0x10) != 0);
                bool moving = powerOn && (dcMode ? level > 0 : speedStep > 1);
                if (shortCircuit) bits |= TESTBOARD_CONST.DC_RESULT_SHORT;
                if (powerOn) bits |= TESTBOARD_CONST.DC_RESULT_CHECK;
                if (lightsOn && forward) bits |= TESTBOARD_CONST.DC_RESULT_FL;
                if (lightsOn && !forward) bits |= TESTBOARD_CONST.DC_RESULT_RL;
                if (powerOn && (dcMode || (f0f4 & 0x01) != 0)) bits |= TESTBOARD_CONST.DC_RESULT_F1;
                if (powerOn && !dcMode)
                {
                    if ((f0f4 & 0x02) != 0) bits |= TESTBOARD_CONST.DCC_RESULT_F2;
                    if ((f0f4 & 0x04) != 0) bits |= TESTBOARD_CONST.DCC_RESULT_F3;
                    if ((f0f4 & 0x08) != 0) bits |= TESTBOARD_CONST.DCC_RESULT_F4;
                    if ((f5f8 & 0x01) != 0) bits |= TESTBOARD_CONST.DCC_RESULT_F5;
                    if ((f5f8 & 0x02) != 0) bits |= TESTBOARD_CONST.DCC_RESULT_F6;
                    bits |= TESTBOARD_CONST.DCC_RESULT_RAILCOM;
                }
                if (moving) bits |= TESTBOARD_CONST.DC_RESULT_MOTOR_RUNNING | (forward ? TESTBOARD_CONST.DC_RESULT_MOTOR_FORWARD : TESTBOARD_CONST.DC_RESULT_MOTOR_REVERSE);
                byte volts = powerOn ? level : (byte)0;
                var r = new GaltalixNet_Packet(15);
                r.Device_Type = _DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_TESTBOARD;
                r.Command_Type = _DXDCNET_COMMAND_TYPE.DXDCNET_TYPE_TESTBOARD_RESULT;
                r.Data[5] = (byte)(bits >> 24); r.Data[6] = (byte)(bits >> 16); r.Data[7] = (byte)(bits >> 8); r.Data[8] = (byte)bits;
                r.Data[9] = volts; r.Data[10] = volts;
                r.Data[11] = (byte)(moving ? 100 : 10);
                r.Data[12] = dcMode ? level : speedStep;
                r.Data[13] = CV[0];
                r.VerifyData();
                Send(r);
            }
        }

        void Send(GaltalixNet_Packet p)
        {
            udp.Send(p.Data, p.Data.Length, host);
        }

        public void Dispose()
        {
            running = false;
            udp.Close();
            thread.Join();
        }
    }
}
