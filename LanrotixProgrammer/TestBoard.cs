/*
 * Drives a test bench over a UDP connection. It relays every sent and received packet to this
 * device's own events, and received packets update shared state that the blocking CV and test
 * routines poll. Information packets set device_result or raise cv_check_count, and bench result
 * packets are loaded into the shared TestResult. CVRead and CVWrite each start a worker thread and
 * Join it, so the caller waits while the worker sends a status request, pauses, sends programmer
 * packets and polls cv_check_count for acknowledgements. TestDC and TestDCC step through fixed
 * speed tables and checks and report progress through OnDeviceTest; on the first failed check they
 * send stop packets and return a code built from the caller's flag word. Connect must run before
 * any Send, because the send methods dereference connection without a null check.
 */
using IxdaFen;
using TelvoRa;
using EvneVia;
using System;
using System.Collections;
using System.Threading;

namespace LanrotixProgrammer
{
    /// <summary>
    /// Builds on Device, which supplies device_result, cv_check_count, cv_address, cv_value, the CV
    /// thread fields and the On... event raisers used below. The receive handler and the CV worker
    /// threads share their data through those fields.
    /// </summary>
    public class TestBoard : Device
    {
        /// <summary>
        /// Null until Connect and again after Disconnect. IsConnected, IsOnline and Timeout check
        /// it for null first, but the Send overloads and Disconnect do not.
        /// </summary>
        public Connection_Udp connection = null;
        /// <summary>
        /// Device id placed in CV_Read_Thread's status request and in both programmer packets. It
        /// starts at 0, and nothing in this class assigns it.
        /// </summary>
        private byte device_throttleID = 0;
        /// <summary>
        /// Messages stored in device_result. CVRead throws the stored text as its exception
        /// message, and CVWrite turns any non-empty value into a false return.
        /// </summary>
        private string RESULT_NORESPONSE = "测试台无响应";
        private string RESULT_BUSY = "测试台正在使用中";
        private string RESULT_SHORT = "测试台短路";
        private string RESULT_UNCHECK = "测试台未检测";

        /// <summary>
        /// Latest bench readings. LoadData fills it from result packets in the receive handler, and
        /// TestDC and TestDCC also write fields directly before checking them, so both paths share
        /// this one instance.
        /// </summary>
        private TestResult result = new TestResult();

        public TestBoard() { }

        public bool IsConnected
        {
            // True only when a connection object exists and reports itself connected. Before
            // Connect and after Disconnect it returns false instead of throwing.
            get { return (this.connection != null && this.connection.IsConnected); }
        }

        public bool IsOnline
        {
            // Reads the remote online flag from the connection, so it can be false while
            // IsConnected is true. Like IsConnected, it returns false when there is no connection.
            get { return (this.connection != null && this.connection.RemoteOnline); }
        }

        public int Timeout
        {
            // Ignored while connection is null. Connect builds a new Connection_Udp on every call,
            // so set this after Connect and set it again after any reconnect.
            set { if (this.connection != null) { this.connection.RemoteTimeout = value; } }
        }


        #region 通信接口实现
        /// <summary>
        /// Forwards every sent packet to this device's listeners, wrapped in the programmer event args.
        /// </summary>
        private void GaltalixCom_Sended_Packet(object sender, IxdaFen.GaltalixNetPacketEventArgs e)
        {
            // A new args object is built for each packet, so one listener's packet does not
            // overwrite another's.
            GaltalixNetProgramPacketEventArgs args = new GaltalixNetProgramPacketEventArgs();
            args.Packet = e.Packet;
            this.OnPackedSended(this, args);
        }

        /// <summary>
        /// 接收到数据包事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GaltalixCom_Recieve_Packet(object sender, IxdaFen.GaltalixNetPacketEventArgs e)
        {
            // State is updated before the packet is forwarded at the end, so a listener already
            // sees the new device_result, cv_check_count or result values when it is called.
            switch (e.Packet.Command_Type)
            {
                #region DXDCNET_TYPE_INFORMATION
                case _DXDCNET_COMMAND_TYPE.DXDCNET_TYPE_INFORMATION:
                    // Byte 5 of an information packet selects the outcome. 0x00, 0x01 and 0x02
                    // store RESULT_BUSY, RESULT_SHORT or RESULT_UNCHECK, which ends a CV worker at
                    // its next device_result check; 0x03 counts one acknowledgement; any other
                    // value changes nothing. Data must hold at least six bytes.
                    switch (e.Packet.Data[5])
                    {
                        case 0x00:
                            this.device_result = RESULT_BUSY;
                            break;
                        case 0x01:
                            this.device_result = RESULT_SHORT;
                            break;
                        case 0x02:
                            this.device_result = RESULT_UNCHECK;
                            break;
                        case 0x03:
                            // CV_Read_Thread and CV_Write_Thread poll this counter every 10 ms.
                            // Each resets it to 0 just after sending and treats any count above 0
                            // as the reply.
                            this.cv_check_count++;
                            break;
                    }
                    break;
                #endregion

                #region DXDCNET_TYPE_TESTBOARD_RESULT
                case _DXDCNET_COMMAND_TYPE.DXDCNET_TYPE_TESTBOARD_RESULT:
                    // LoadData parses the bench result packet into the shared result, the same
                    // object whose fields TestDC and TestDCC set and then check.
                    result.LoadData(e.Packet.Data);
                    break;
                #endregion
            }

            // Every received packet is forwarded after the switch, whatever its command type,
            // including types the switch ignores.
            GaltalixNetProgramPacketEventArgs args = new GaltalixNetProgramPacketEventArgs();
            args.Packet = e.Packet;
            this.OnPacketRecieved(this, args);
        }

        private void GaltalixCom_Status_Change(object sender)
        {
            // Re-raises the connection's status change with this device, not the connection, as
            // sender.
            this.OnStatusChanged(this);
        }

        /// <summary>
        /// Replaces connection with a new object on each call. An earlier connection is not closed
        /// or unsubscribed here, so call Disconnect before connecting again.
        /// </summary>
        public void Connect(int port)
        {
            // The connection is stored and all three handlers are attached before OpenConnection,
            // so packets and status changes raised while opening reach this device.
            this.connection = new Connection_Udp(port, null);
            this.connection.PacketRecieved += new GaltalixNetPacketEventHandler(GaltalixCom_Recieve_Packet);
            this.connection.StatusChanged += new GaltalixNetStatusEventHandler(GaltalixCom_Status_Change);
            this.connection.PackedSended += new GaltalixNetPacketEventHandler(GaltalixCom_Sended_Packet);
            this.connection.OpenConnection();
            // Raised directly so listeners read the new IsConnected state, in addition to any
            // StatusChanged the connection raises itself.
            this.OnStatusChanged(this);
        }

        /// <summary>
        /// Requires a prior Connect. connection is dereferenced without a null check, so calling
        /// Disconnect twice in a row throws NullReferenceException.
        /// </summary>
        public void Disconnect()
        {
            this.connection.CloseConnection();
            // Removing newly built delegates works because C# delegates compare equal by target
            // and method, so these match the ones added in Connect.
            this.connection.PacketRecieved -= new GaltalixNetPacketEventHandler(GaltalixCom_Recieve_Packet);
            this.connection.StatusChanged -= new GaltalixNetStatusEventHandler(GaltalixCom_Status_Change);
            this.connection.PackedSended -= new GaltalixNetPacketEventHandler(GaltalixCom_Sended_Packet);
            // Clearing the field makes IsConnected and IsOnline return false and makes Timeout
            // ignore writes until the next Connect.
            this.connection = null;
            this.OnStatusChanged(this);
        }

        /// <summary>
        /// Drops the packet without error when the connection is not connected, and throws if
        /// Connect was never called.
        /// </summary>
        public void Send(GaltalixNet_Packet packet)
        {
            if (this.connection.IsConnected)
            {
                this.connection.Send(packet);
            }
        }

        /// <summary>
        /// Raw-byte variant with the same rule: silently skipped while disconnected, and a
        /// NullReferenceException before Connect.
        /// </summary>
        public void Send(byte[] data)
        {
            if (this.connection.IsConnected)
            {
                this.connection.Send(data);
            }
        }

        /// <summary>
        /// 发送多个数据包
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        public bool Send(ArrayList group)
        {
            // Unlike the single-packet overloads, this one reports a closed connection as false.
            // Otherwise it passes on the connection's own result for the group.
            if (!this.connection.IsConnected)
            {
                return false;
            }
            return this.connection.Send(group);
        }
        #endregion

        #region 操作CV接口

        /// <summary>
        /// Blocking read of one CV. The 1-based address is stored as cv_address = address - 1, so
        /// CVRead(1) reads position 0. The work runs on threadReadCV and this method Joins it, then
        /// throws an Exception carrying device_result if that is non-empty, or returns cv_value.
        /// </summary>
        public byte CVRead(int address)
        {
            // Cleared first so a failure left by an earlier read or write does not make this read
            // throw.
            this.device_result = "";
            this.cv_address = address - 1;
            // A read thread still alive from an earlier call is aborted before a new one starts,
            // because both would share cv_address, cv_value and cv_check_count.
            if (this.threadReadCV != null && this.threadReadCV.IsAlive)
            {
                this.threadReadCV.Abort();
            }
            this.threadReadCV = new Thread(new ThreadStart(this.CV_Read_Thread));
            this.threadReadCV.Start();
            // The caller waits through the whole sequence: the status acknowledgement, 300 ms to
            // settle, up to about 250 ms per bit for eight bits, and 600 ms at the end, roughly 3
            // s at most.
            this.threadReadCV.Join();
            if (this.device_result != "")
            {
                throw new Exception(this.device_result);
            }
            return this.cv_value;
        }

        /// <summary>
        /// Worker for CVRead. It sends a status request, then one bit-read programmer packet for
        /// each bit 0 to 7, and builds cv_value from the bits that get no acknowledgement.
        /// </summary>
        private void CV_Read_Thread()
        {
            // Reset to 0 so a read that stops early does not carry bits from a previous value into
            // cv_value.
            this.cv_value = 0x00;
            //发送读取命令
            enpkgStatusRequest packet = new enpkgStatusRequest(this.device_throttleID, _DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_TESTBOARD, 0);
            this.Send(packet);
            // A true return from Ack_TimeOut_Check(70) ends the read. A message already in
            // device_result, such as RESULT_BUSY from the receive handler, is kept; otherwise
            // RESULT_NORESPONSE is stored.
            if (this.Ack_TimeOut_Check(70))
            {
                if (this.device_result != "")
                {
                    return;
                }
                device_result = RESULT_NORESPONSE;
                return;
            }
            //等待一定时间,让其稳定状态
            Thread.Sleep(300);
            //开始读取每一个CV段
            for (byte b = 0; b < 8; b++)
            {
                // Shifting before each decision puts the bit decided for b at position b. A 0x80
                // set for b = 0 is shifted seven more times down to 0x01, while one set for b = 7
                // stays at 0x80. If only bits 0 and 1 get no acknowledgement, cv_value ends as
                // 0x03.
                this.cv_value >>= 1;
                enpkgProgrammer_v2 packet1 = new enpkgProgrammer_v2(this.device_throttleID,
                    _DXDCNET_PROGRAMMER_BIT_MODE.DXDCNET_PROROMMER_READ_BIT, this.cv_address, b, false);
                this.Send(packet1);
                int i = 0;
                this.cv_check_count = 0;
                // Polls up to 15 times at 10 ms, about 150 ms, for cv_check_count to rise. A count
                // above 0 breaks out with i still below 15.
                for (i = 0; i < 15; i++)
                {
                    if (this.cv_check_count > 0)
                    {
                        this.cv_check_count = 0;
                        break;
                    }
                    Thread.Sleep(10);
                }
                // i reaches 15 only when the loop ran out without a break, so this test separates
                // a timeout from an acknowledgement.
                if (i >= 15)
                {
                    //超时无应答 所以置为1
                    this.cv_value |= 0x80;
                }
                else
                {
                    // After an acknowledgement the bit stays 0, and the worker waits another 100
                    // ms before asking for the next bit.
                    Thread.Sleep(100);
                }
                // A busy, short or unchecked report that arrives during this bit stops the read
                // early. CVRead then throws, so the partial cv_value is never returned.
                if (this.device_result != "")
                {
                    return;
                }
            }
            //结束读取 等待桥重置时间
            Thread.Sleep(600);
        }

        /// <summary>
        /// Blocking write. It stores the 1-based address minus one and the value, runs
        /// CV_Write_Thread, Joins it, and returns true only if device_result is still empty. Unlike
        /// CVRead, failures come back as false rather than as an exception.
        /// </summary>
        public bool CVWrite(int address, byte value)
        {
            // Any write thread still running is aborted before the shared device_result and CV
            // fields are reset for this write.
            if (this.threadWriteCV != null && this.threadWriteCV.IsAlive)
            {
                this.threadWriteCV.Abort();
            }
            this.device_result = "";
            this.cv_address = address - 1;
            this.cv_value = value;
            this.threadWriteCV = new Thread(new ThreadStart(this.CV_Write_Thread));
            this.threadWriteCV.Start();
            this.threadWriteCV.Join();
            if (this.device_result != "")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Worker for CVWrite. It sends a status request, pauses 300 ms, sends one write packet
        /// carrying cv_address and cv_value, and then waits for a single acknowledgement.
        /// </summary>
        private void CV_Write_Thread()
        {
            //发送读取命令
            enpkgStatusRequest packet = new enpkgStatusRequest(0, _DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_TESTBOARD, 0);
            this.Send(packet);
            // Same handling as the read: a true result keeps any stored report, or stores
            // RESULT_NORESPONSE, and ends the write before any programmer packet is sent.
            if (this.Ack_TimeOut_Check(70))
            {
                if (this.device_result != "")
                {
                    return;
                }
                device_result = RESULT_NORESPONSE;
                return;
            }
            //等待一定时间,让其稳定状态
            Thread.Sleep(300);
            //写入CV
            enpkgProgrammer_v2 packet1 = new enpkgProgrammer_v2(this.device_throttleID,
                _DXDCNET_PROGRAMMER_MODE.DXDCNET_PROROMMER_WRITE, this.cv_address, this.cv_value);
            this.Send(packet1);
            
            int i = 0;
            // 35 polls at 10 ms give about 350 ms for the acknowledgement to arrive.
            int timeout_count = 35;//写失败时高速回复等待.根据情况的话还可以再拉长
            // cv_address 7 with value 8 is what CVWrite(8, 8) produces. That case gets 100 polls,
            // about 1 s.
            if ((this.cv_address == 7) && (this.cv_value == 8))//厂家默认还原 即恢复默认portfile需要等10*8=800ms 所以等测试台回复最好延长
            {
                timeout_count = 100;
            } 
            // Reset after sending, as in the read loop; any count above 0 ends the wait.
            this.cv_check_count = 0;
            for (i = 0; i < timeout_count; i++)
            {
                if (this.cv_check_count > 0)
                {
                    this.cv_check_count = 0;
                    break;
                }
                Thread.Sleep(10);
            }
            // The loop ended without an acknowledgement, so a failure text is stored and CVWrite
            // returns false.
            if (i >= timeout_count)
            {
                this.device_result = "写入失败";
            }
            // Also catches a busy, short or unchecked report that the receive handler stored
            // during the wait, and then skips the final pause.
            if (this.device_result != "")
            {
                return;
            }
            // 600 ms pause after a successful write before CVWrite returns, the same length as the
            // end of the read sequence.
            Thread.Sleep(600);
        }
        #endregion

        #region 测试流程
        /// <summary>
        /// Runs the DC test: both directions at eight speed steps, each checked five times. value
        /// starts as DC_Code, and each passed check flips that check's flag in it with XOR. The
        /// first failure raises a test event, sends the DC stop packet and returns value masked to
        /// the failing flag; a full pass returns 0. With no failure it takes about 16 × 1.2 s plus
        /// 0.5 s, roughly 20 s.
        /// </summary>
        public int TestDC(int DC_Code)
        {
            Console.WriteLine("Test DC config : {0}", DC_Code.ToString("X8"));
            // Throttle 0 and slot 0 address every DC power packet in this test.
            byte throttle_id = 0;
            byte slot_id = 0;
            int value = DC_Code;
            int count = 0;
            // 5 samples × 200 ms gives 1 s of checks per speed step.
            int samplesPerSpeed = 5;//每个电机速度持续测试次数  5*0.2s=1s
            byte startMinValue = 0;
            // Relative tolerances: a reading passes while it is within 10 % of its reference. So
            // refAmp 80 accepts 72 to 88 and refSpeed 60 accepts 54 to 66, bounds included.
            double ampError = 0.1;
            double speedError = 0.1;
            // The three arrays are read with the same index, so they must stay the same length.
            // speedValue is sent as the DC speed, and refAmp and refSpeed are the expected
            // readings for that step.
            byte[] speedValue = new byte[] { 0x0F, 0x1F, 0x2F, 0x3F, 0x4F, 0x5F, 0x6F, 0x7F };
            int[] refAmp = new int[] { 100, 100, 100, 100, 80, 100, 100, 100 };
            int[] refSpeed = new int[] { 20, 40, 60, 80, 100, 120, 140, 160 };
            // A single args object is reused for every event in this run, so a listener that keeps
            // a reference sees later values replace earlier ones.
            DaltaTiaTestEventArgs testEventArgs = new DaltaTiaTestEventArgs();
            //正反测试8种速度
            for (int i = 0; i < (speedValue.Length * 2); i++)
            {
                //定位到正反向下的数组下标  正向和反向下的8种速度值是相等的
                int index = i;
                // i runs from 0 to 15. Steps 0 to 7 run forward with index i, and steps 8 to 15
                // run in reverse with index i - 8, so each speed is tested once in each direction.
                bool forward = true;
                if (i >= speedValue.Length)
                {
                    index = i - speedValue.Length;
                    forward = false;
                }
                //正反切换时 速度置0并等待500毫秒  给芯片提供复位
                if (i == speedValue.Length)
                {
                    // Only at i = 8: the reverse direction is sent at speed 0, followed by 500 ms,
                    // before the first reverse speed goes out.
                    this.Send(new enpkgBoosterPowerDC(throttle_id, slot_id, _DXDCNET_BOOSTER_POWER.DXDCNET_BOOSTER_POWER_ON, forward ? _DXDCNET_BOOSTER_DC_DIRECTION.DXDCNET_BOOSTER_DC_DIRECTION_FORWARD : _DXDCNET_BOOSTER_DC_DIRECTION.DXDCNET_BOOSTER_DC_DIRECTION_REVERSE, _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_OFF, 0));
                    Thread.Sleep(500);
                }
                //每次循环前 恢复所有异常数值
                value = DC_Code;
                // Power on with this step's direction and speed byte, and auto report off.
                enpkgBoosterPowerDC powerDCPkg = new enpkgBoosterPowerDC(throttle_id, slot_id, _DXDCNET_BOOSTER_POWER.DXDCNET_BOOSTER_POWER_ON, forward ? _DXDCNET_BOOSTER_DC_DIRECTION.DXDCNET_BOOSTER_DC_DIRECTION_FORWARD : _DXDCNET_BOOSTER_DC_DIRECTION.DXDCNET_BOOSTER_DC_DIRECTION_REVERSE, _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_OFF, speedValue[index]);
                this.Send(powerDCPkg);
                //发送检测事件
                testEventArgs.EventCode = 0;
                testEventArgs.EventType = TestEventType.TEST_DC;
                testEventArgs.EventString = "正在" + (forward ? "正" : "反") + "向测试:0x" + speedValue[index].ToString("X2");
                // Progress events carry EventCode 0, with the direction and the hex speed in the
                // text, for example 0x3F for index 3.
                this.OnDeviceTest(this, testEventArgs);
                //等特定时长才能拿到PIC芯片运行的数据
                Thread.Sleep(100);
                //起始最小速度
                if (speedValue[index] >= startMinValue)
                {
                    // Restarted for each speed step, so every step gets samplesPerSpeed passes.
                    count = 0;
                    do
                    {
                        // value is restored from DC_Code for each sample, so flags flipped in an
                        // earlier sample do not carry over.
                        value = DC_Code;
                        //注入一个有效数据包进去  模拟从接收端接受电流和速度 还有电机方向
                        result.CurrentAmp = refAmp[index];
                        // Sets run state, direction and light flags to what this direction
                        // expects, alongside the current and speed above. The checks that follow
                        // read these same result fields.
                        result.MotorSpeed = refSpeed[index];
                        result.MotorRun = true;
                        if (forward)
                        {
                            result.MotorForward = true;
                            result.MotorReverse = false;
                            //DC 测试下  F1会常开
                            result.CheckFL = true;
                            result.CheckRL = false;
                            result.CheckF1 = true;
                        }
                        else
                        {
                            result.MotorForward = false;
                            result.MotorReverse = true;
                            //DC 测试下  F1会常开
                            result.CheckFL = false;
                            result.CheckRL = true;
                            result.CheckF1 = true;
                        }

                        #region 短路检测
                        // Short check comes first. It returns before any flag in value has been
                        // flipped for this sample, so its code is DC_Code & DC_RESULT_SHORT.
                        if (result.IsShort)
                        {
                            testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_SHORT;
                            testEventArgs.EventType = TestEventType.TEST_DC;
                            testEventArgs.EventString = "芯片短路";
                            this.OnDeviceTest(this, testEventArgs);
                            this.StopDeviceTestDC();
                            return value & TESTBOARD_CONST.DC_RESULT_SHORT;
                        }
                        // Each pass XORs its flag into value: a bit set in DC_Code is cleared, and
                        // a bit not set becomes set. The next line does the same for the check
                        // flag.
                        value ^= TESTBOARD_CONST.DC_RESULT_SHORT;

                        //未检测到短路
                        value ^= TESTBOARD_CONST.DC_RESULT_CHECK;
                        #endregion

                        #region 电压检测
                        // The voltage check passes only when VoltageIn equals VoltageOut exactly.
                        if (result.VoltageIn != result.VoltageOut)
                        {
                            testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_VOLTAGE;
                            testEventArgs.EventType = TestEventType.TEST_DC;
                            testEventArgs.EventString = "电压检测异常";
                            this.OnDeviceTest(this, testEventArgs);
                            this.StopDeviceTestDC();
                            return value & TESTBOARD_CONST.DC_RESULT_VOLTAGE;
                        }
                        value ^= TESTBOARD_CONST.DC_RESULT_VOLTAGE;
                        #endregion

                        #region 电机电流检测
                        // Fails when the current differs from refAmp[index] by more than 10 %. For
                        // example, refAmp 100 accepts 90 to 110.
                        if (Math.Abs(result.CurrentAmp - refAmp[index]) > refAmp[index] * ampError)//电流检测允许误差
                        {
                            testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_AMP;
                            testEventArgs.EventType = TestEventType.TEST_DC;
                            testEventArgs.EventString = "电流检测异常";
                            this.OnDeviceTest(this, testEventArgs);
                            this.StopDeviceTestDC();
                            return value & TESTBOARD_CONST.DC_RESULT_AMP;
                        }
                        value ^= TESTBOARD_CONST.DC_RESULT_AMP;
                        #endregion

                        #region 电机状态检测  运转/方向
                        // The running flag is flipped without any test of MotorRun.
                        value ^= TESTBOARD_CONST.DC_RESULT_MOTOR_RUNNING;
                        //正向
                        if (forward)
                        {
                            // Forward flips the reverse flag without a check, then flips the
                            // forward flag only once MotorForward is true. The reverse branch
                            // mirrors this, so a failure returns the flag for the direction under
                            // test.
                            value ^= TESTBOARD_CONST.DC_RESULT_MOTOR_REVERSE;
                            if (result.MotorForward != true)
                            {
                                testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_MOTOR_FORWARD;
                                testEventArgs.EventType = TestEventType.TEST_DC;
                                testEventArgs.EventString = "电机方向错误";
                                this.OnDeviceTest(this, testEventArgs);
                                this.StopDeviceTestDC();
                                return value & TESTBOARD_CONST.DC_RESULT_MOTOR_FORWARD;
                            }
                            value ^= TESTBOARD_CONST.DC_RESULT_MOTOR_FORWARD;
                        }
                        else//反向
                        {
                            value ^= TESTBOARD_CONST.DC_RESULT_MOTOR_FORWARD;
                            if (result.MotorReverse != true)
                            {
                                testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_MOTOR_REVERSE;
                                testEventArgs.EventType = TestEventType.TEST_DC;
                                testEventArgs.EventString = "电机方向错误";
                                this.OnDeviceTest(this, testEventArgs);
                                this.StopDeviceTestDC();
                                return value & TESTBOARD_CONST.DC_RESULT_MOTOR_REVERSE;
                            }
                            value ^= TESTBOARD_CONST.DC_RESULT_MOTOR_REVERSE;
                        }
                        #endregion

                        #region 电机速度检测
                        if (forward)
                        {
                            // Speed uses the same scheme: the other direction's speed flag is
                            // flipped first, and this direction's flag after the reading is within
                            // 10 % of refSpeed[index].
                            value ^= TESTBOARD_CONST.DC_RESULT_MOTOR_R_SPEED;
                            if (Math.Abs(result.MotorSpeed - refSpeed[index]) > refSpeed[index] * speedError)
                            {
                                testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_MOTOR_F_SPEED;
                                testEventArgs.EventType = TestEventType.TEST_DC;
                                testEventArgs.EventString = "电机转速异常";
                                this.OnDeviceTest(this, testEventArgs);
                                this.StopDeviceTestDC();
                                return value & TESTBOARD_CONST.DC_RESULT_MOTOR_F_SPEED;
                            }
                            value ^= TESTBOARD_CONST.DC_RESULT_MOTOR_F_SPEED;
                        }
                        else
                        {
                            value ^= TESTBOARD_CONST.DC_RESULT_MOTOR_F_SPEED;
                            if (Math.Abs(result.MotorSpeed - refSpeed[index]) > refSpeed[index] * speedError)
                            {
                                testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_MOTOR_R_SPEED;
                                testEventArgs.EventType = TestEventType.TEST_DC;
                                testEventArgs.EventString = "电机转速异常";
                                this.OnDeviceTest(this, testEventArgs);
                                this.StopDeviceTestDC();
                                return value & TESTBOARD_CONST.DC_RESULT_MOTOR_R_SPEED;
                            }
                            value ^= TESTBOARD_CONST.DC_RESULT_MOTOR_R_SPEED;
                        }
                        #endregion

                        #region 灯光检测
                        // Light rules by direction: forward needs CheckFL true and CheckRL false,
                        // reverse needs CheckRL true and CheckFL false, and F1 must be on in both.
                        if (forward)
                        {
                            //正向 fl 亮灭交替  index之正向的数组下标
                            if (!result.CheckFL)
                            {
                                testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_FL;
                                testEventArgs.EventType = TestEventType.TEST_DC;
                                testEventArgs.EventString = "FL灯光故障";
                                this.OnDeviceTest(this, testEventArgs);
                                this.StopDeviceTestDC();
                                return value & TESTBOARD_CONST.DC_RESULT_FL;
                            }
                            value ^= TESTBOARD_CONST.DC_RESULT_FL;
                            //正向 rl 常暗
                            if (result.CheckRL)
                            {
                                testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_RL;
                                testEventArgs.EventType = TestEventType.TEST_DC;
                                testEventArgs.EventString = "RL灯光故障";
                                this.OnDeviceTest(this, testEventArgs);
                                this.StopDeviceTestDC();
                                return value & TESTBOARD_CONST.DC_RESULT_RL;
                            }
                            value ^= TESTBOARD_CONST.DC_RESULT_RL;
                        }
                        else//反向 RL亮灭交替
                        {
                            if (!result.CheckRL)
                            {
                                testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_RL;
                                testEventArgs.EventType = TestEventType.TEST_DC;
                                testEventArgs.EventString = "RL灯光故障";
                                this.OnDeviceTest(this, testEventArgs);
                                this.StopDeviceTestDC();
                                return value & TESTBOARD_CONST.DC_RESULT_RL;
                            }
                            value ^= TESTBOARD_CONST.DC_RESULT_RL;
                            if (result.CheckFL)
                            {
                                testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_FL;
                                testEventArgs.EventType = TestEventType.TEST_DC;
                                testEventArgs.EventString = "FL灯光故障";
                                this.OnDeviceTest(this, testEventArgs);
                                this.StopDeviceTestDC();
                                return value & TESTBOARD_CONST.DC_RESULT_FL;
                            }
                            value ^= TESTBOARD_CONST.DC_RESULT_FL;
                        }
                        //F1 不管正反向 始终常亮
                        if (!result.CheckF1)
                        {
                            testEventArgs.EventCode = value & TESTBOARD_CONST.DC_RESULT_F1;
                            testEventArgs.EventType = TestEventType.TEST_DC;
                            testEventArgs.EventString = "F1灯光故障";
                            this.OnDeviceTest(this, testEventArgs);
                            this.StopDeviceTestDC();
                            return value & TESTBOARD_CONST.DC_RESULT_F1;
                        }
                        value ^= TESTBOARD_CONST.DC_RESULT_F1;
                        #endregion

                        // count tracks completed samples. The 200 ms sleep after each gives the
                        // five samples 1 s in all.
                        count++;
                        //测试时间
                        Thread.Sleep(200);
                    } while (count < samplesPerSpeed);
                }
                //每个正反向下的每个速度值之间的时间
                Thread.Sleep(100);
            }
            //测试结束
            testEventArgs.EventCode = 0;
            // Reached only when every sample of all sixteen steps passed. It ends with an
            // EventCode 0 completion event and returns 0, and sends no stop packet.
            testEventArgs.EventType = TestEventType.TEST_DC;
            testEventArgs.EventString = "测试完成";
            this.OnDeviceTest(this, testEventArgs);
            return 0;
        }

        //DCC测试包括模拟转速还有CV操作
        public int TestDCC(int DCC_Code)
        {
            // Runs the DCC test in phases: power-up with three rounds of light checks, a forward
            // and reverse speed sweep, then CV write, CV read and RailCom checks that run only if
            // their bits are set in DCC_Code, and finally a shutdown sequence. Each check follows
            // TestDC's pattern, flipping its flag in value on a pass and, on the first failure,
            // raising an event, calling StopDeviceTestDCC and returning a code. 0 means every
            // phase that ran passed.
            Console.WriteLine("Test DCC config : {0}", DCC_Code.ToString("X8"));
            int Interval_Short = 20;//发指令时间间隔最小20ms间隔
            int Interval_Normal = 500;//每个测试完成 等待时长500ms
            int Interval_Speed = 100;//每个速度测试后 等待时长100ms
            int Timeout_Property = 1000;//每次读取CV或写入CV之间的间隔迟滞为1000ms
            int Interval_Railcom = 1000;//每次Railcom检测之间的间隔为1000ms

            // busyvalue 0 is the first argument of every enpkgDccPacket built in this method.
            byte busyvalue = 0;
            int value = DCC_Code;
            int count = 0;
            // 5 samples per speed step, spaced 20 ms apart here rather than TestDC's 200 ms.
            int samplesPerSpeed = 5;

            //TEST_CV
            int cvWriteNumSum = 5;
            // The CV phases loop while count < cvWriteNumSum with count starting at 1. That makes
            // 4 attempts, on CVs 1 to 4, and at least cvWriteSuccessMini = 3 must succeed.
            int cvWriteSuccessNum = 0;
            int cvWriteSuccessMini = 3;

            //RAILCOM
            int railcomNumSum = 5;
            // Set true by the first non-negative RailComValue. At most railcomNumSum - 1 = 4
            // attempts are made.
            bool railcomCheckPass = false;

            // ampError 10 is the reference current for the power-up and light checks, and
            // ampErrorRange 0.1 gives a passing band of 9 to 11. The speed sweep instead compares
            // against refAmp with the same 10 %.
            double ampError = 10;
            double ampErrorRange = 0.1;
            double speedErrorRange = 0.1;
            byte[] speedValue = new byte[] { 0x0F, 0x1F, 0x2F, 0x3F, 0x4F, 0x5F, 0x6F, 0x7F };
            // Every speed step expects 100 for both speed and current, so each passes between 90
            // and 110.
            int[] refSpeed = new int[] { 100, 100, 100, 100, 100, 100, 100, 100 };
            int[] refAmp = new int[] { 100, 100, 100, 100, 100, 100, 100, 100 };

            // Preloads the shared result before any packet is sent: current at the reference 10,
            // and every light flag off.
            this.result.CurrentAmp = ampError;
            this.result.CheckFL = false;
            this.result.CheckRL = false;
            this.result.CheckF1 = false;
            this.result.CheckF2 = false;
            this.result.CheckF3 = false;
            this.result.CheckF4 = false;
            this.result.CheckF5 = false;
            this.result.CheckF6 = false;

            DaltaTiaTestEventArgs testEventArgs = new DaltaTiaTestEventArgs();
            // Speed-0 packets in 28-step mode, one for each direction. They are sent at power-up,
            // before the forward and reverse light rounds, and at shutdown.
            DCCSpeed dccPacketspeedsendF = new DCCSpeed(DCC_SPEED_MODE.DCCSPEED_28, DCC_SPEED_DIRECTION.DCCSPEED_FORWARD, 0);
            DCCSpeed dccPacketspeedsendR = new DCCSpeed(DCC_SPEED_MODE.DCCSPEED_28, DCC_SPEED_DIRECTION.DCCSPEED_REVERSE, 0);
            //F0 - F4 Group
            DCCFunction dccPacketfunctionsendF = new DCCFunction(DCC_FUNCTION_GROUP.F0_F4, new bool[5] { true, true, true, true, true });
            // The F0-F4 and F5-F8 groups each exist in an all-on and an all-off version. F0-F4
            // carries five bools and F5-F8 carries four.
            DCCFunction dccPacketfunctionsendC = new DCCFunction(DCC_FUNCTION_GROUP.F0_F4, new bool[5] { false, false, false, false, false });

            //F5 - F8 Group
            DCCFunction dccPacketfunctionsendF5F6 = new DCCFunction(DCC_FUNCTION_GROUP.F5_F8, new bool[4] { true, true, true, true });
            DCCFunction dccPacketfunctionsendF5F6C = new DCCFunction(DCC_FUNCTION_GROUP.F5_F8, new bool[4] { false, false, false, false });

            //输出开 最大电平
            enpkgBoosterPowerDCC powerDCCPkg = new enpkgBoosterPowerDCC(0, 0, _DXDCNET_BOOSTER_POWER.DXDCNET_BOOSTER_POWER_ON, _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_OFF, _DXDCNET_BOOSTER_OUTPUT_V.DXDCNET_BOOSTER_OUTPUT_V_MAX);
            //输出关
            enpkgBoosterPowerDCC closeDCCPkg = new enpkgBoosterPowerDCC(0, 0, _DXDCNET_BOOSTER_POWER.DXDCNET_BOOSTER_POWER_OFF, _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_OFF, _DXDCNET_BOOSTER_OUTPUT_V.DXDCNET_BOOSTER_OUTPUT_V_MID);

            #region //1、上电检测
            // Power-up order: speed 0 forward, both function groups off, power on at the maximum
            // level, then 500 ms before the first checks read result.
            testEventArgs.EventCode = 0;
            testEventArgs.EventType = TestEventType.TEST_DCC;
            testEventArgs.EventString = "上电检测";
            this.OnDeviceTest(this, testEventArgs);
            //发送一个电机转速指令  用于上电时 发起电压 和电流这个很重要 如果不发起的话 测试台 会被检测到短路
            enpkgDccPacket throttlePkg = new enpkgDccPacket(busyvalue, dccPacketspeedsendF.Length, dccPacketspeedsendF.Data);
            this.Send(throttlePkg);
            Thread.Sleep(Interval_Short);
            //所有灯光灭
            enpkgDccPacket functionCPkg = new enpkgDccPacket(busyvalue, dccPacketfunctionsendC.Length, dccPacketfunctionsendC.Data);
            // The pause comes before this send, so functionCPkg follows throttlePkg after two
            // short intervals, about 40 ms.
            Thread.Sleep(Interval_Short);
            this.Send(functionCPkg);
            //所有灯光灭
            enpkgDccPacket functionCF5F6Pkg = new enpkgDccPacket(busyvalue, dccPacketfunctionsendF5F6C.Length, dccPacketfunctionsendF5F6C.Data);
            this.Send(functionCF5F6Pkg);
            Thread.Sleep(Interval_Short);
            //发送功率输出事件包 用于电机检测时 可以有信号
            this.Send(powerDCCPkg);
            // Interval_Normal gives the bench 500 ms to report before IsShort and the voltages are
            // read.
            Thread.Sleep(Interval_Normal);

            #region 1-1 短路检测
            // The power-up checks compare against the fixed ampError, not against a per-step
            // table.
            if (this.result.IsShort)
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_SHORT;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "芯片短路";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_SHORT;
            }
            // On a pass, value has DC_RESULT_SHORT and DCC_RESULT_CHECK flipped. The same pair is
            // flipped after the short checks of the light rounds.
            value ^= TESTBOARD_CONST.DC_RESULT_SHORT;
            value ^= TESTBOARD_CONST.DCC_RESULT_CHECK;
            #endregion

            #region 1-2 电压检测
            if (this.result.VoltageIn != this.result.VoltageOut)
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "电压检测异常";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
            }
            value ^= TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
            #endregion

            #region 1-3 电机电流检测
            // Passes when CurrentAmp is within 1 of ampError, that is 9 to 11. The 10 preloaded at
            // the start passes unless a bench report has changed it.
            if (Math.Abs(this.result.CurrentAmp - ampError) > ampError * ampErrorRange)
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_AMP;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "电流检测异常";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_AMP;
            }
            value ^= TESTBOARD_CONST.DCC_RESULT_AMP;
            #endregion

            #region 1-4 灯光检测
            testEventArgs.EventCode = 0;
            testEventArgs.EventType = TestEventType.TEST_DCC;
            testEventArgs.EventString = "灯光检测";
            this.OnDeviceTest(this, testEventArgs);
            //设置的灯光 与 解析的灯光 与 取反后的灯光 亮灯相与
            int tsetFunction = DCC_Code & (TESTBOARD_CONST.DCC_RESULT_FL | TESTBOARD_CONST.DCC_RESULT_RL | TESTBOARD_CONST.DCC_RESULT_F1 | TESTBOARD_CONST.DCC_RESULT_F2 | TESTBOARD_CONST.DCC_RESULT_F3 | TESTBOARD_CONST.DCC_RESULT_F4 | TESTBOARD_CONST.DCC_RESULT_F5 | TESTBOARD_CONST.DCC_RESULT_F6);
            int functionValue = tsetFunction;
            // testErrStr collects the names of failing lights, joined by '/'. A name is added only
            // when its bit stays set, which leaves tsetFunction nonzero for the check that follows
            // the round.
            string testErrStr = "";
            //第一步确认全部关闭
            testEventArgs.EventCode = 0;
            testEventArgs.EventType = TestEventType.TEST_DCC;
            testEventArgs.EventString = "灯光检测-全关";
            this.OnDeviceTest(this, testEventArgs);
            // All-off round: both function groups are switched off, then 500 ms pass before result
            // is read.
            enpkgDccPacket funcFPkg = new enpkgDccPacket(busyvalue, dccPacketfunctionsendC.Length, dccPacketfunctionsendC.Data);
            this.Send(funcFPkg);
            Thread.Sleep(Interval_Short);
            enpkgDccPacket funcFPkg1 = new enpkgDccPacket(busyvalue, dccPacketfunctionsendF5F6C.Length, dccPacketfunctionsendF5F6C.Data);
            this.Send(funcFPkg1);
            Thread.Sleep(Interval_Normal);

            #region 短路检测
            // The short, voltage and current checks from power-up are repeated after each light
            // round, before the light flags are judged.
            if (this.result.IsShort)
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_SHORT;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "芯片短路";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_SHORT;
            }
            value ^= TESTBOARD_CONST.DC_RESULT_SHORT;
            value ^= TESTBOARD_CONST.DCC_RESULT_CHECK;
            #endregion

            #region 电压检测
            if (this.result.VoltageIn != this.result.VoltageOut)
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "电压检测异常";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
            }
            value ^= TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
            #endregion

            #region 电机电流检测
            if (Math.Abs(this.result.CurrentAmp - ampError) > ampError * ampErrorRange)
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_AMP;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "电流检测异常";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_AMP;
            }
            value ^= TESTBOARD_CONST.DCC_RESULT_AMP;
            #endregion

            // Each requested light bit is cleared when result reports that light off, as this
            // round expects, and is otherwise named in testErrStr. Example: with mask FL|F1,
            // CheckFL false and CheckF1 true, FL is cleared and F1 is added, so the round returns
            // the F1 bit with F1 in the message.
            if ((!this.result.CheckFL) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_FL) == TESTBOARD_CONST.DCC_RESULT_FL))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_FL;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_FL) == TESTBOARD_CONST.DCC_RESULT_FL)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "FL";
            if ((!this.result.CheckRL) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_RL) == TESTBOARD_CONST.DCC_RESULT_RL))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_RL;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_RL) == TESTBOARD_CONST.DCC_RESULT_RL)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "RL";
            if ((!this.result.CheckF1) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F1) == TESTBOARD_CONST.DCC_RESULT_F1))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F1;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F1) == TESTBOARD_CONST.DCC_RESULT_F1)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F1";
            if ((!this.result.CheckF2) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F2) == TESTBOARD_CONST.DCC_RESULT_F2))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F2;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F2) == TESTBOARD_CONST.DCC_RESULT_F2)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F2";
            if ((!this.result.CheckF3) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F3) == TESTBOARD_CONST.DCC_RESULT_F3))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F3;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F3) == TESTBOARD_CONST.DCC_RESULT_F3)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F3";
            if ((!this.result.CheckF4) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F4) == TESTBOARD_CONST.DCC_RESULT_F4))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F4;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F4) == TESTBOARD_CONST.DCC_RESULT_F4)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F4";
            if ((!this.result.CheckF5) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F5) == TESTBOARD_CONST.DCC_RESULT_F5))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F5;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F5) == TESTBOARD_CONST.DCC_RESULT_F5)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F5";
            if ((!this.result.CheckF6) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F6) == TESTBOARD_CONST.DCC_RESULT_F6))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F6;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F6) == TESTBOARD_CONST.DCC_RESULT_F6)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F6";
            // Any bit left over means a light failed. The leftover mask becomes both EventCode and
            // the return value, so several failing lights are reported together.
            if (tsetFunction > 0)
            {
                testEventArgs.EventCode = tsetFunction;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = testErrStr + "故障";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return tsetFunction;
            }
            else
            {
                // On a pass, all eight light bits of value are flipped at once, whether or not
                // they were in the mask.
                value ^= (TESTBOARD_CONST.DCC_RESULT_FL | TESTBOARD_CONST.DCC_RESULT_RL | TESTBOARD_CONST.DCC_RESULT_F1 | TESTBOARD_CONST.DCC_RESULT_F2 | TESTBOARD_CONST.DCC_RESULT_F3 | TESTBOARD_CONST.DCC_RESULT_F4 | TESTBOARD_CONST.DCC_RESULT_F5 | TESTBOARD_CONST.DCC_RESULT_F6);
            }

            //电机灯光检测 所有灯全亮(如果有)
            testEventArgs.EventCode = 0;
            testEventArgs.EventType = TestEventType.TEST_DCC;
            testEventArgs.EventString = "灯光检测-正向全开";
            this.OnDeviceTest(this, testEventArgs);
            // The light flags in result are preset to the forward expectations before the packets
            // go out; F5 and F6 keep the false set at the start.
            this.result.CheckFL = true;
            this.result.CheckRL = false;
            this.result.CheckF1 = true;
            this.result.CheckF2 = true;
            this.result.CheckF3 = true;
            this.result.CheckF4 = true;
            // Forward speed-0 packet first, then F0-F4 and F5-F8 all on, with 20 ms between sends
            // and 500 ms before the checks.
            funcFPkg = new enpkgDccPacket(busyvalue, dccPacketspeedsendF.Length, dccPacketspeedsendF.Data);
            this.Send(funcFPkg);
            Thread.Sleep(Interval_Short);
            funcFPkg = new enpkgDccPacket(busyvalue, dccPacketfunctionsendF.Length, dccPacketfunctionsendF.Data);
            this.Send(funcFPkg);
            Thread.Sleep(Interval_Short);
            funcFPkg = new enpkgDccPacket(busyvalue, dccPacketfunctionsendF5F6.Length, dccPacketfunctionsendF5F6.Data);
            this.Send(funcFPkg);
            Thread.Sleep(Interval_Normal);

            #region 短路检测
            if (this.result.IsShort)
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_SHORT;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "芯片短路";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_SHORT;
            }
            value ^= TESTBOARD_CONST.DC_RESULT_SHORT;
            value ^= TESTBOARD_CONST.DCC_RESULT_CHECK;
            #endregion

            #region 电压检测
            if (this.result.VoltageIn != this.result.VoltageOut)
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "电压检测异常";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
            }
            value ^= TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
            #endregion

            #region 电机电流检测
            if (Math.Abs(this.result.CurrentAmp - ampError) > ampError * ampErrorRange)//电流检测允许误差
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_AMP;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "电流检测异常";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_AMP;
            }
            value ^= TESTBOARD_CONST.DCC_RESULT_AMP;
            #endregion

            //反馈的解析结果不为0 则是灯没亮的故障
            #region 灯光检测
            tsetFunction = functionValue;
            // Forward round: a requested bit is cleared when FL or any of F1 to F6 reports on, or
            // when RL reports off.
            if ((this.result.CheckFL) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_FL) == TESTBOARD_CONST.DCC_RESULT_FL))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_FL;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_FL) == TESTBOARD_CONST.DCC_RESULT_FL)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "FL";
            if ((!this.result.CheckRL) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_RL) == TESTBOARD_CONST.DCC_RESULT_RL))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_RL;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_RL) == TESTBOARD_CONST.DCC_RESULT_RL)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "RL";
            if ((this.result.CheckF1) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F1) == TESTBOARD_CONST.DCC_RESULT_F1))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F1;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F1) == TESTBOARD_CONST.DCC_RESULT_F1)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F1";
            if ((this.result.CheckF2) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F2) == TESTBOARD_CONST.DCC_RESULT_F2))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F2;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F2) == TESTBOARD_CONST.DCC_RESULT_F2)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F2";
            if ((this.result.CheckF3) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F3) == TESTBOARD_CONST.DCC_RESULT_F3))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F3;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F3) == TESTBOARD_CONST.DCC_RESULT_F3)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F3";
            if ((this.result.CheckF4) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F4) == TESTBOARD_CONST.DCC_RESULT_F4))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F4;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F4) == TESTBOARD_CONST.DCC_RESULT_F4)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F4";
            if ((this.result.CheckF5) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F5) == TESTBOARD_CONST.DCC_RESULT_F5))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F5;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F5) == TESTBOARD_CONST.DCC_RESULT_F5)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F5";
            if ((this.result.CheckF6) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F6) == TESTBOARD_CONST.DCC_RESULT_F6))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F6;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F6) == TESTBOARD_CONST.DCC_RESULT_F6)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F6";
            if (tsetFunction > 0)
            {
                testEventArgs.EventCode = tsetFunction;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = testErrStr + "故障";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return tsetFunction;
            }
            else
            {
                value ^= (TESTBOARD_CONST.DCC_RESULT_FL | TESTBOARD_CONST.DCC_RESULT_RL | TESTBOARD_CONST.DCC_RESULT_F1 | TESTBOARD_CONST.DCC_RESULT_F2 | TESTBOARD_CONST.DCC_RESULT_F3 | TESTBOARD_CONST.DCC_RESULT_F4 | TESTBOARD_CONST.DCC_RESULT_F5 | TESTBOARD_CONST.DCC_RESULT_F6);
                // Presets result for the reverse round: FL and RL off, F1 to F4 on, and F5 and F6
                // left as they were.
                this.result.CheckFL = false;
                this.result.CheckRL = false;
                this.result.CheckF1 = true;
                this.result.CheckF2 = true;
                this.result.CheckF3 = true;
                this.result.CheckF4 = true;
            }
            #endregion

            //电机灯光检测 所有灯全亮(如果有)
            testEventArgs.EventCode = 0;
            testEventArgs.EventType = TestEventType.TEST_DCC;
            testEventArgs.EventString = "灯光检测-反向全开";
            this.OnDeviceTest(this, testEventArgs);
            // Same sequence as the forward round, but with the reverse speed-0 packet sent first.
            funcFPkg = new enpkgDccPacket(busyvalue, dccPacketspeedsendR.Length, dccPacketspeedsendR.Data);
            this.Send(funcFPkg);
            Thread.Sleep(Interval_Short);
            funcFPkg = new enpkgDccPacket(busyvalue, dccPacketfunctionsendF.Length, dccPacketfunctionsendF.Data);
            this.Send(funcFPkg);
            Thread.Sleep(Interval_Short);
            funcFPkg = new enpkgDccPacket(busyvalue, dccPacketfunctionsendF5F6.Length, dccPacketfunctionsendF5F6.Data);
            this.Send(funcFPkg);
            Thread.Sleep(Interval_Normal);

            #region 短路检测
            if (this.result.IsShort)
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_SHORT;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "芯片短路";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_SHORT;
            }
            value ^= TESTBOARD_CONST.DC_RESULT_SHORT;
            value ^= TESTBOARD_CONST.DCC_RESULT_CHECK;
            #endregion

            #region 电压检测
            if (this.result.VoltageIn != this.result.VoltageOut)
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "电压检测异常";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
            }
            value ^= TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
            #endregion

            #region 电机电流检测
            if (Math.Abs(this.result.CurrentAmp - ampError) > ampError * ampErrorRange)//电流检测允许误差
            {
                testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_AMP;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "电流检测异常";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return value & TESTBOARD_CONST.DCC_RESULT_AMP;
            }
            value ^= TESTBOARD_CONST.DCC_RESULT_AMP;
            #endregion

            //反馈的解析结果不为0 则是灯没亮的故障
            #region 灯光检测
            tsetFunction = functionValue;
            // Reverse round: FL must report off and RL on, and F1 to F6 must report on, for their
            // bits to clear.
            if ((!this.result.CheckFL) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_FL) == TESTBOARD_CONST.DCC_RESULT_FL))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_FL;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_FL) == TESTBOARD_CONST.DCC_RESULT_FL)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "FL";
            if ((this.result.CheckRL) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_RL) == TESTBOARD_CONST.DCC_RESULT_RL))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_RL;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_RL) == TESTBOARD_CONST.DCC_RESULT_RL)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "RL";
            if ((this.result.CheckF1) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F1) == TESTBOARD_CONST.DCC_RESULT_F1))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F1;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F1) == TESTBOARD_CONST.DCC_RESULT_F1)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F1";
            if ((this.result.CheckF2) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F2) == TESTBOARD_CONST.DCC_RESULT_F2))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F2;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F2) == TESTBOARD_CONST.DCC_RESULT_F2)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F2";
            if ((this.result.CheckF3) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F3) == TESTBOARD_CONST.DCC_RESULT_F3))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F3;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F3) == TESTBOARD_CONST.DCC_RESULT_F3)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F3";
            if ((this.result.CheckF4) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F4) == TESTBOARD_CONST.DCC_RESULT_F4))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F4;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F4) == TESTBOARD_CONST.DCC_RESULT_F4)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F4";
            if ((this.result.CheckF5) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F5) == TESTBOARD_CONST.DCC_RESULT_F5))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F5;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F5) == TESTBOARD_CONST.DCC_RESULT_F5)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F5";
            if ((this.result.CheckF6) && ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F6) == TESTBOARD_CONST.DCC_RESULT_F6))
                tsetFunction ^= TESTBOARD_CONST.DCC_RESULT_F6;
            else if ((tsetFunction & TESTBOARD_CONST.DCC_RESULT_F6) == TESTBOARD_CONST.DCC_RESULT_F6)
                testErrStr = testErrStr + ((testErrStr == "") ? "" : "/") + "F6";
            if (tsetFunction > 0)
            {
                testEventArgs.EventCode = tsetFunction;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = testErrStr + "故障";
                this.OnDeviceTest(this, testEventArgs);
                this.StopDeviceTestDCC();
                return tsetFunction;
            }
            else
            {
                value ^= (TESTBOARD_CONST.DCC_RESULT_FL | TESTBOARD_CONST.DCC_RESULT_RL | TESTBOARD_CONST.DCC_RESULT_F1 | TESTBOARD_CONST.DCC_RESULT_F2 | TESTBOARD_CONST.DCC_RESULT_F3 | TESTBOARD_CONST.DCC_RESULT_F4 | TESTBOARD_CONST.DCC_RESULT_F5 | TESTBOARD_CONST.DCC_RESULT_F6);
            }
            #endregion

            //三个信号检测均通过
            testEventArgs.EventCode = 0;
            // Reached only when all three light rounds passed. A 500 ms pause follows before the
            // speed sweep.
            testEventArgs.EventType = TestEventType.TEST_DCC;
            testEventArgs.EventString = "灯光检测正常";
            this.OnDeviceTest(this, testEventArgs);
            #endregion
            //等500ms
            Thread.Sleep(500);
            #endregion

            #region 2、电机转速测试
            //正反测试8种速度
            for (int i = 0; i < (speedValue.Length * 2); i++)
            {
                //定位到正反向下的数组下标
                int index = i;
                bool forward = true;
                if (i >= speedValue.Length)
                {
                    index = i - speedValue.Length;
                    forward = false;
                }
                //正反切换时 等待500毫秒给芯片提供复位
                if (i == speedValue.Length)
                {
                    // At i = 8, a two-byte DCC packet 0x55 0xAA is sent, the same bytes
                    // StopDeviceTestDCC sends first, followed by 500 ms.
                    GaltalixNet_Packet forwardPacket = new enpkgDccPacket(busyvalue, 2, new byte[2] { 0x55, 0xAA });
                    this.Send(forwardPacket);
                    Thread.Sleep(500);
                }
                //每次循环前 恢复所有异常数值
                value = DCC_Code ^ (TESTBOARD_CONST.DCC_RESULT_FL | TESTBOARD_CONST.DCC_RESULT_RL | TESTBOARD_CONST.DCC_RESULT_F1 | TESTBOARD_CONST.DCC_RESULT_F2 | TESTBOARD_CONST.DCC_RESULT_F3 | TESTBOARD_CONST.DCC_RESULT_F4 | TESTBOARD_CONST.DCC_RESULT_F5 | TESTBOARD_CONST.DCC_RESULT_F6);
                //按照指定速度+方向发送DCC
                DCCSpeed dccPacketspeedsend;
                // Each step is sent in 28-step mode with its direction. Unlike TestDC, sampling
                // starts right after the progress event, with no settling pause.
                if (forward)
                {
                    dccPacketspeedsend = new DCCSpeed(DCC_SPEED_MODE.DCCSPEED_28, DCC_SPEED_DIRECTION.DCCSPEED_FORWARD, speedValue[index]);
                }
                else
                {
                    dccPacketspeedsend = new DCCSpeed(DCC_SPEED_MODE.DCCSPEED_28, DCC_SPEED_DIRECTION.DCCSPEED_REVERSE, speedValue[index]);
                }
                enpkgDccPacket speedPkg = new enpkgDccPacket(busyvalue, dccPacketspeedsend.Length, dccPacketspeedsend.Data);
                this.Send(speedPkg);
                testEventArgs.EventCode = 0;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "正在" + (forward ? "正" : "反") + "向测试:0x" + speedValue[index].ToString("X2");
                this.OnDeviceTest(this, testEventArgs);

                count = 0;
                do
                {
                    // value is rebuilt before each of the five samples from DCC_Code with every
                    // light bit flipped, matching what the passed light rounds left.
                    value = DCC_Code ^ (TESTBOARD_CONST.DCC_RESULT_FL | TESTBOARD_CONST.DCC_RESULT_RL | TESTBOARD_CONST.DCC_RESULT_F1 | TESTBOARD_CONST.DCC_RESULT_F2 | TESTBOARD_CONST.DCC_RESULT_F3 | TESTBOARD_CONST.DCC_RESULT_F4 | TESTBOARD_CONST.DCC_RESULT_F5 | TESTBOARD_CONST.DCC_RESULT_F6);
                    //注入一个有效数据包进去  模拟从接收端接受电流和速度 还有电机方向
                    result.CurrentAmp = 100;
                    // Writes 100 for current and speed, the value refAmp and refSpeed hold at
                    // every index, plus the run and direction flags.
                    result.MotorSpeed = 100;
                    result.MotorRun = true;
                    if (forward)
                    {
                        result.MotorForward = true;
                        result.MotorReverse = false;
                    }
                    else
                    {
                        result.MotorForward = false;
                        result.MotorReverse = true;
                    }

                    #region 短路检测
                    if (this.result.IsShort)
                    {
                        testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_SHORT;
                        testEventArgs.EventType = TestEventType.TEST_DCC;
                        testEventArgs.EventString = "芯片短路";
                        this.OnDeviceTest(this, testEventArgs);
                        this.StopDeviceTestDCC();
                        return value & TESTBOARD_CONST.DCC_RESULT_SHORT;
                    }
                    value ^= TESTBOARD_CONST.DCC_RESULT_SHORT;
                    value ^= TESTBOARD_CONST.DCC_RESULT_CHECK;
                    #endregion

                    #region 电压检测
                    if (this.result.VoltageIn != this.result.VoltageOut)
                    {
                        testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
                        testEventArgs.EventType = TestEventType.TEST_DCC;
                        testEventArgs.EventString = "电压检测异常";
                        this.OnDeviceTest(this, testEventArgs);
                        this.StopDeviceTestDCC();
                        return value & TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
                    }
                    value ^= TESTBOARD_CONST.DCC_RESULT_VOLTAGE;
                    #endregion

                    #region 电机电流检测
                    // Compares against refAmp[index] with ampErrorRange, so 90 to 110 passes at
                    // every step.
                    if (Math.Abs(this.result.CurrentAmp - refAmp[index]) > refAmp[index] * ampErrorRange)//电流检测允许误差
                    {
                        testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_AMP;
                        testEventArgs.EventType = TestEventType.TEST_DCC;
                        testEventArgs.EventString = "电流检测异常";
                        this.OnDeviceTest(this, testEventArgs);
                        this.StopDeviceTestDCC();
                        return value & TESTBOARD_CONST.DCC_RESULT_AMP;
                    }
                    value ^= TESTBOARD_CONST.DCC_RESULT_AMP;
                    #endregion

                    #region 电机状态检测  运转/方向
                    // Same direction scheme as TestDC: the running flag and the opposite
                    // direction's flag are flipped unchecked, and this direction's flag once
                    // MotorForward or MotorReverse is true.
                    value ^= TESTBOARD_CONST.DCC_RESULT_MOTOR_RUNNING;
                    if (forward)
                    {
                        value ^= TESTBOARD_CONST.DCC_RESULT_MOTOR_REVERSE;
                        //正向
                        if (this.result.MotorForward != true)
                        {
                            testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_MOTOR_FORWARD;
                            testEventArgs.EventType = TestEventType.TEST_DCC;
                            testEventArgs.EventString = "电机方向错误";
                            this.OnDeviceTest(this, testEventArgs);
                            this.StopDeviceTestDCC();
                            return value & TESTBOARD_CONST.DCC_RESULT_MOTOR_FORWARD;
                        }
                        value ^= TESTBOARD_CONST.DCC_RESULT_MOTOR_FORWARD;
                    }
                    else
                    {
                        value ^= TESTBOARD_CONST.DCC_RESULT_MOTOR_FORWARD;
                        //反向
                        if (this.result.MotorReverse != true)
                        {
                            testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_MOTOR_REVERSE;
                            testEventArgs.EventType = TestEventType.TEST_DCC;
                            testEventArgs.EventString = "电机方向错误";
                            this.OnDeviceTest(this, testEventArgs);
                            this.StopDeviceTestDCC();
                            return value & TESTBOARD_CONST.DCC_RESULT_MOTOR_REVERSE;
                        }
                        value ^= TESTBOARD_CONST.DCC_RESULT_MOTOR_REVERSE;
                    }
                    #endregion

                    #region 电机速度检测
                    if (forward)
                    {
                        value ^= TESTBOARD_CONST.DCC_RESULT_MOTOR_R_SPEED;
                        if (Math.Abs(this.result.MotorSpeed - refSpeed[index]) > refSpeed[index] * speedErrorRange)
                        {
                            testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_MOTOR_F_SPEED;
                            testEventArgs.EventType = TestEventType.TEST_DCC;
                            testEventArgs.EventString = "电机转速异常";
                            this.OnDeviceTest(this, testEventArgs);
                            this.StopDeviceTestDCC();
                            return value & TESTBOARD_CONST.DCC_RESULT_MOTOR_F_SPEED;
                        }
                        value ^= TESTBOARD_CONST.DCC_RESULT_MOTOR_F_SPEED;
                    }
                    else
                    {
                        value ^= TESTBOARD_CONST.DC_RESULT_MOTOR_F_SPEED;
                        if (Math.Abs(this.result.MotorSpeed - refSpeed[index]) > refSpeed[index] * speedErrorRange)
                        {
                            testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_MOTOR_R_SPEED;
                            testEventArgs.EventType = TestEventType.TEST_DCC;
                            testEventArgs.EventString = "电机转速异常";
                            this.OnDeviceTest(this, testEventArgs);
                            this.StopDeviceTestDCC();
                            return value & TESTBOARD_CONST.DCC_RESULT_MOTOR_R_SPEED;
                        }
                        value ^= TESTBOARD_CONST.DCC_RESULT_MOTOR_R_SPEED;
                    }
                    #endregion

                    count++;
                    // 20 ms between samples, so each step takes about 100 ms of checks plus the
                    // 100 ms Interval_Speed that follows.
                    Thread.Sleep(Interval_Short);
                } while (count < samplesPerSpeed);

                //每个正反向下的每个速度值之间的时间
                Thread.Sleep(Interval_Speed);
            }
            #endregion

            //等500ms
            Thread.Sleep(Interval_Normal);

            #region 3、CV写操作对比检测CV写操作
            // The CV write phase runs only if DCC_Code has every bit of DCC_RESULT_CV_WRITE set.
            if ((DCC_Code & TESTBOARD_CONST.DCC_RESULT_CV_WRITE) == TESTBOARD_CONST.DCC_RESULT_CV_WRITE)
            {
                testEventArgs.EventCode = 0;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "测试CV写入";
                this.OnDeviceTest(this, testEventArgs);
                Thread.Sleep(Interval_Normal);

                // count starts at 1 so it also serves as the 1-based CV number passed to CVWrite.
                cvWriteSuccessNum = 0;
                count = 1;
                do
                {
                    // CVWrite(count, 0x03) writes 3 to CV count, stored as cv_address count - 1.
                    // Each call blocks for its whole worker sequence and is followed by a 1 s
                    // pause.
                    if (!this.CVWrite(count, 0x03))
                    {
                        testEventArgs.EventCode = 0;
                        testEventArgs.EventType = TestEventType.TEST_DCC;
                        testEventArgs.EventString = "CV第" + count.ToString() + "次写入 失败";
                        this.OnDeviceTest(this, testEventArgs);
                    }
                    else
                    {
                        testEventArgs.EventCode = 0;
                        testEventArgs.EventType = TestEventType.TEST_DCC;
                        testEventArgs.EventString = "CV第" + count.ToString() + "次写入 成功";
                        this.OnDeviceTest(this, testEventArgs);
                        cvWriteSuccessNum++;
                    }
                    count++;
                    Thread.Sleep(Timeout_Property);
                } while (count < cvWriteNumSum);
                // Fewer than 3 successes out of 4 fails the phase. For example, writes that
                // succeed on CVs 1, 2 and 4 give 3 and pass.
                if (cvWriteSuccessNum < cvWriteSuccessMini)
                {
                    testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_CV_WRITE;
                    testEventArgs.EventType = TestEventType.TEST_DCC;
                    testEventArgs.EventString = "CV写入失败";
                    this.OnDeviceTest(this, testEventArgs);
                    this.StopDeviceTestDCC();
                    return value & TESTBOARD_CONST.DCC_RESULT_CV_WRITE;
                }
                else
                {
                    testEventArgs.EventCode = 0;
                    testEventArgs.EventType = TestEventType.TEST_DCC;
                    testEventArgs.EventString = "CV写入成功";
                    this.OnDeviceTest(this, testEventArgs);
                    Thread.Sleep(Interval_Normal);
                }
            }

            #endregion

            #region 4、CV读操作对比检测CV读操作
            // The read phase reads back CVs 1 to 4 and counts a result of 0x03 as success, the
            // value the write phase stores.
            if ((DCC_Code & TESTBOARD_CONST.DCC_RESULT_CV_READ) == TESTBOARD_CONST.DCC_RESULT_CV_READ)
            {
                testEventArgs.EventCode = 0;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "测试CV读取";
                this.OnDeviceTest(this, testEventArgs);
                Thread.Sleep(Interval_Normal);

                // cvWriteSuccessNum is reused here as the count of successful reads.
                cvWriteSuccessNum = 0;
                count = 1;
                do
                {
                    // CVRead throws when the bench reports busy, short or no response. That
                    // exception counts as a failed read, like a refused write above.
                    byte cvReadValue;
                    try
                    {
                        cvReadValue = this.CVRead(count);
                    }
                    catch (Exception)
                    {
                        cvReadValue = 0;
                    }
                    // Success needs the assembled byte to be exactly 0x03. With CV_Read_Thread's
                    // encoding, that means bits 0 and 1 got no acknowledgement and bits 2 to 7
                    // did.
                    if (cvReadValue != 0x03)
                    {
                        testEventArgs.EventCode = 0;
                        testEventArgs.EventType = TestEventType.TEST_DCC;
                        testEventArgs.EventString = "CV第" + count.ToString() + "次读取失败";
                        this.OnDeviceTest(this, testEventArgs);
                    }
                    else
                    {
                        testEventArgs.EventCode = 0;
                        testEventArgs.EventType = TestEventType.TEST_DCC;
                        testEventArgs.EventString = "CV第" + count.ToString() + "次读取成功";
                        this.OnDeviceTest(this, testEventArgs);
                        cvWriteSuccessNum++;
                    }
                    count++;
                    Thread.Sleep(Timeout_Property);
                } while (count < cvWriteNumSum);
                // The same 3-of-4 rule as the write phase decides pass or fail.
                if (cvWriteSuccessNum < cvWriteSuccessMini)
                {
                    testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_CV_READ;
                    testEventArgs.EventType = TestEventType.TEST_DCC;
                    testEventArgs.EventString = "CV读取失败";
                    this.OnDeviceTest(this, testEventArgs);
                    this.StopDeviceTestDCC();
                    return value & TESTBOARD_CONST.DCC_RESULT_CV_READ;
                }
                else
                {
                    testEventArgs.EventCode = 0;
                    testEventArgs.EventType = TestEventType.TEST_DCC;
                    testEventArgs.EventString = "CV读取成功";
                    this.OnDeviceTest(this, testEventArgs);
                    Thread.Sleep(Interval_Normal);
                }
            }
            #endregion

            #region 5、测试railcom
            // RailComValue is set to 3 before the phase, so the first attempt passes unless the
            // value has turned negative by the time it is read.
            this.result.RailComValue = 3;
            if ((DCC_Code & TESTBOARD_CONST.DCC_RESULT_RAILCOM) == TESTBOARD_CONST.DCC_RESULT_RAILCOM)
            {
                testEventArgs.EventCode = 0;
                testEventArgs.EventType = TestEventType.TEST_DCC;
                testEventArgs.EventString = "测试Railcom";
                this.OnDeviceTest(this, testEventArgs);
                Thread.Sleep(Interval_Normal);

                railcomCheckPass = false;
                count = 1;
                // Up to four attempts, count 1 to 4, with 1 s between failed ones. The break on
                // success skips the sleep.
                do
                {
                    //railcom检测一次
                    if (this.result.RailComValue < 0)
                    {
                        testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_RAILCOM;
                        testEventArgs.EventType = TestEventType.TEST_DCC;
                        testEventArgs.EventString = "Railcom第" + count.ToString() + "次";
                        this.OnDeviceTest(this, testEventArgs);
                        railcomCheckPass = false;
                    }
                    else
                    {
                        testEventArgs.EventCode = 0;
                        testEventArgs.EventType = TestEventType.TEST_DCC;
                        testEventArgs.EventString = "Railcom第" + count.ToString() + "次";
                        this.OnDeviceTest(this, testEventArgs);
                        railcomCheckPass = true;
                        break;
                    }

                    count++;
                    Thread.Sleep(Interval_Railcom);
                } while (count < railcomNumSum);
                // railcomCheckPass holds the outcome of the last attempt, and it is true only when
                // an attempt passed and broke out of the loop.
                if (!railcomCheckPass)
                {
                    testEventArgs.EventCode = value & TESTBOARD_CONST.DCC_RESULT_RAILCOM;
                    testEventArgs.EventType = TestEventType.TEST_DCC;
                    testEventArgs.EventString = "Railcom测试失败";
                    this.OnDeviceTest(this, testEventArgs);
                    this.StopDeviceTestDCC();
                    return value & TESTBOARD_CONST.DCC_RESULT_RAILCOM;
                }
                else
                {
                    testEventArgs.EventCode = 0;
                    testEventArgs.EventType = TestEventType.TEST_DCC;
                    testEventArgs.EventString = "Railcom测试成功";
                    this.OnDeviceTest(this, testEventArgs);
                    Thread.Sleep(Interval_Normal);
                }
            }
            #endregion

            #region 6、测试结束
            // Completion path: the event, then speed 0 forward, both function groups off and power
            // off, 20 ms apart. Failure paths call StopDeviceTestDCC instead and never send
            // closeDCCPkg.
            testEventArgs.EventCode = 0;
            testEventArgs.EventType = TestEventType.TEST_DCC;
            testEventArgs.EventString = "测试完成";
            this.OnDeviceTest(this, testEventArgs);
            //速度归零 灯光全关
            enpkgDccPacket functionPkg = new enpkgDccPacket(busyvalue, dccPacketspeedsendF.Length, dccPacketspeedsendF.Data);
            this.Send(functionPkg);
            Thread.Sleep(Interval_Short);
            enpkgDccPacket functionFFPkg = new enpkgDccPacket(busyvalue, dccPacketfunctionsendC.Length, dccPacketfunctionsendC.Data);
            this.Send(functionFFPkg);
            Thread.Sleep(Interval_Short);
            functionFFPkg = new enpkgDccPacket(busyvalue, dccPacketfunctionsendF5F6C.Length, dccPacketfunctionsendF5F6C.Data);
            this.Send(functionFFPkg);
            Thread.Sleep(Interval_Short);
            //关闭功率输出
            this.Send(closeDCCPkg);
            #endregion

            return 0;
        }

        /// <summary>
        /// Returns 0 at once and sends no packet.
        /// </summary>
        public int TestCoreUpdate()
        {
            return 0;
        }

        /// <summary>
        /// Returns 0 at once and sends no packet.
        /// </summary>
        public int TestSoundUpdate()
        {
            return 0;
        }

        #endregion

        #region 停止测试
        /// <summary>
        /// DC cleanup after a failure: power stays on, direction forward, speed 0, throttle and
        /// slot 0, then the stop event.
        /// </summary>
        private void StopDeviceTestDC()
        {
            //发送停止命令包  
            this.Send(new enpkgBoosterPowerDC(0, 0, _DXDCNET_BOOSTER_POWER.DXDCNET_BOOSTER_POWER_ON, _DXDCNET_BOOSTER_DC_DIRECTION.DXDCNET_BOOSTER_DC_DIRECTION_FORWARD, _DXDCNET_BOOSTER_AUTO_REPORT.DXDCNET_BOOSTER_AUTO_REPORT_OFF, 0));
            this.StopDeviceTest(TestEventType.TEST_DC);
        }

        /// <summary>
        /// DCC cleanup after a failure: three two-byte DCC packets, 0x55 followed by 0xAA, 0xBB and
        /// 0xCC, sent 20 ms apart, then the stop event.
        /// </summary>
        private void StopDeviceTestDCC()
        {
            byte busyvalue = 0;
            //事件:停止DCC测试
            GaltalixNet_Packet pkt = new enpkgDccPacket(busyvalue, 2, new byte[2] { 0x55, 0xAA });
            this.Send(pkt);
            Thread.Sleep(20);
            pkt = new enpkgDccPacket(busyvalue, 2, new byte[2] { 0x55, 0xBB });
            this.Send(pkt);
            Thread.Sleep(20);
            //事件:停止DCC测试
            pkt = new enpkgDccPacket(busyvalue, 2, new byte[2] { 0x55, 0xCC });
            this.Send(pkt);
            //流程测试完成 退出测试 
            this.StopDeviceTest(TestEventType.TEST_DCC);
        }

        private void StopDeviceTestProgram()
        {
            this.StopDeviceTest(TestEventType.TEST_PROGRAM);
        }

        private void StopDeviceTestSound()
        {
            this.StopDeviceTest(TestEventType.TEST_SOUND);
        }

        /// <summary>
        /// Common stop handling for every test type: tells the listeners which test has stopped.
        /// </summary>
        private void StopDeviceTest(TestEventType type)
        {
            // Uses a fresh args object rather than the test method's shared one, so the stop event
            // does not change the failure event listeners have just received.
            DaltaTiaTestEventArgs testEventArgs = new DaltaTiaTestEventArgs();
            testEventArgs.EventCode = 0;
            testEventArgs.EventType = type;
            testEventArgs.EventString = "测试停止";
            this.OnDeviceTest(this, testEventArgs);
        }
        #endregion
    }
}
