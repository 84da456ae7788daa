/*
 * Drives a serial programmer that writes sound projects, sound data sets and firmware images into
 * a decoder, and finds that programmer among the system's serial ports. Every write phase follows
 * the same pattern: a status request, an update request naming the mode, then groups made of an
 * address frame and 4-byte data frames, each group resent until the programmer acknowledges it.
 * The receive handler is the shared point: it counts acknowledgements into cv_check_count and, on
 * a version reply, stores the programmer's versions and signals versionRead for Connect. A
 * firmware file must be loaded with LoadDecoderDXMFile or LoadSelfDXMFile before the matching
 * Write call, and the writers set the busy flag so the auto-connect thread does not scan while a
 * write runs.
 */
using System;
using System.Net.NetworkInformation;
using EvneVia;
using IxdaFen;
using System.Threading;
using System.Collections;
using NorveTix;
using System.Timers;
using System.IO.Ports;
using ObvoTia;

namespace LanrotixProgrammer
{
    /// <summary>
    /// Programmer driver that also writes the 24-block decoder configuration before the sound
    /// table. It keeps the decoder's firmware version so the configuration never records an older
    /// one.
    /// </summary>
    public class Programmer8100v22 : Device
    {
        /// <summary>
        /// Set from CV7 during the check and reset to 0 when the version is too low.
        /// </summary>
        private byte currentVersion;

        /// <summary>
        /// GaltalixNet设备，ComPort连接类型
        /// </summary>
        public Connection_Programmer8100 Device8100;

        /// <summary>
        /// Subscribes to the connection's events before any port is opened, so acknowledgements and
        /// programmer version replies reach this class from the first packet.
        /// </summary>
        public Programmer8100v22()
        {
            Device8100 = new Connection_Programmer8100();
            Device8100.PacketRecieved += new GaltalixNetPacketEventHandler(this.GaltalixCom_Recieve_Packet);
            Device8100.StatusChanged += new GaltalixNetStatusEventHandler(this.GaltalixCom_Status_Change);
            Device8100.PackedSended += new GaltalixNetPacketEventHandler(this.GaltalixCom_Sended_Packet);
            // WriteSoundFile reads the model and version from soundFile, so it gets an empty
            // project here rather than staying null.
            soundFile = new DorteLor.SoundProject();
        }

        public void OpenCom(string ComName)
        {
            Device8100.OpenConnection(ComName);
        }

        public void CloseCom()
        {
            Device8100.CloseConnection();
        }

        /// <summary>
        /// The cast to ushort keeps only the low 16 bits, so an index of -1 becomes 65535.
        /// </summary>
        public byte CVRead(int index)
        {
            return Device8100.CVRead((ushort)index);
        }

        public bool CVWrite(int index, byte value)
        {
            return Device8100.CVWrite(index, value);
        }

        /// <summary>
        /// 获取是否已连接
        /// </summary>
        public bool IsConnected
        {
            get { return Device8100.IsConnected; }
        }

        /// <summary>
        /// 加载音效工程并写入解码器（音效编程窗口的工作线程调用）
        /// </summary>
        public void LoadSoundProject(DorteLor.SoundProject project, bool flash)
        {
            // WriteSoundFile sets startCounter again, so the time reported on success counts from
            // the start of the write, after the project has loaded.
            startCounter = DateTime.Now;
            // AutoConnect checks IsBusy and skips its port scan while this flag is set; the
            // finally block clears it even when loading throws.
            SetBusy(true);
            try
            {
                // The single-argument overload runs first because the write reads
                // SoundDecoderConfigData, SoundTableData and PackageGroup.
                LoadSoundProject(project);
                WriteSoundFile(flash);
            }
            catch (Exception ex)
            {
                // WriteSoundFile catches its own exceptions, so this mostly reports failures from
                // loading the project, as one error result.
                DeviceStatus(false, ex.Message);
            }
            finally
            {
                SetBusy(false);
            }
        }

        /// <summary>
        /// 线程回调
        /// </summary>
        public void WriteSoundFile()
        {
            // Passes true, so the sound data is written as well as the configuration and table.
            WriteSoundFile(true);
        }

        /// <summary>
        /// Same checks as Programmer8100, except CV8 is written with 8 only after all writing is
        /// done, not before.
        /// </summary>
        public void WriteSoundFile(bool flash)
        {
            startCounter = DateTime.Now;

            try
            {
                // The maker check is the same as CheckDecoder's: CV8 must read 30.
                byte chipModule = Device8100.CVRead(8);
                if (chipModule != 30)
                {
                    DeviceStatus(false, "非示例科技产品！");
                    return;
                }
                byte module1 = Device8100.CVRead(127);
                byte module2 = Device8100.CVRead(128);
                // For example, CV127 = 52 and CV128 = 183 give (52 & 31) * 256 + 183 = 20 * 256 +
                // 183 = 5303, the one model that gets an explicit flash erase in FlashUpdate.
                ChipModule = ((module1 & 31) * 256 + module2).ToString();
                if (soundFile.Decoder_Moudle != ChipModule)
                {
                    DeviceStatus(false, "硬件型号不正确！");
                    return;
                }
                DeviceModule(true);
                // Kept in a field because FlashUpdate uses it to raise the version byte of the
                // configuration block.
                currentVersion = Device8100.CVRead(7);
                // Convert.ToByte throws on a non-numeric version or one above 255; the catch below
                // reports the message as an error.
                if (currentVersion < Convert.ToByte(soundFile.SoftWare_Version))
                {
                    // With 0, the comparison before the configuration write can never be true, so
                    // byte 1286 is left as the project has it.
                    currentVersion = 0;
                    DeviceStatus(false, "目标解码器核心软件版本过低，请首先升级模块核心软件版本！");
                    return;
                }
                DeviceVersion(true);
                Thread.Sleep(1000);

                DeviceMessage("重置芯片参数");
                Thread.Sleep(1000);

                FlashUpdate(flash);

            }
            catch (Exception ex)
            {
                DeviceStatus(false, ex.Message);
            }
        }

        /// <summary>
        /// Adds the configuration phase ahead of the table and sound phases. As in Programmer8100,
        /// a failing custom CV is reported and stops the run.
        /// </summary>
        private void FlashUpdate(bool refresh)
        {
            // Cleared before the first send so that acknowledgements from an earlier run are not
            // counted.
            cv_check_count = 0;
            enpkgStatusRequest rqs = new enpkgStatusRequest(0, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0);
            Thread.Sleep(500);
            try
            {
                // A send exception is swallowed; the timeout check right below then reports the
                // programmer as not answering.
                Device8100.Send(rqs);
            }
            catch
            {
            }
            if (Device8100.Ack_TimeOut_Check(70))
            {
                DeviceStatus(false, "编程器无应答");
                return;
            }
            Thread.Sleep(300);

            DeviceMessage("更新解码器配置");
            // Puts the programmer into configuration write mode; without an acknowledgement
            // nothing is written and the run stops.
            enpkgUpdateRequest updateRequest = new enpkgUpdateRequest(0, _DXDCNET_UPDATE_MODE.M_V2_CONFIG_WRITE, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0);
            Device8100.Send(updateRequest);
            if (Device8100.Ack_TimeOut_Check(70))
            {
                DeviceStatus(false, "禁止写入");
                return;
            }
            Thread.Sleep(280);

            // Byte 1286 (block 20, offset 6) is raised to the decoder's own version when lower.
            // This edits the cached project array in place, so the change persists for later
            // writes.
            if (SoundDecoderConfigData[1286] < currentVersion)
            {
                SoundDecoderConfigData[1286] = currentVersion;
            }

            // The configuration is 24 blocks of 64 bytes from 0x1700, so SoundDecoderConfigData
            // needs at least 1536 bytes.
            for (int i = 0; i < 24; i++)
            {
                // One group is an address frame followed by 16 data frames of 4 bytes, which is
                // one 64-byte block sent as a unit.
                ArrayList data = new ArrayList();
                DeviceProcess(i + 1, 24);
                // The address frame has the flag true and a frame count of 16; block 20, for
                // example, goes to 0x1700 + 20 * 64 = 0x1C00, and block 23 ends at 0x1CFF.
                enpkgDecoderUpdateData pkgframe = new enpkgDecoderUpdateData(0, true, 16, Utility.Integer_To_Byte(Convert.ToUInt32((0x1700 + i * 64))));
                data.Add(pkgframe);
                for (byte k = 0; k < 16; k++)
                {
                    byte[] frameBytes;
                    // Frame k of block i takes bytes i*64 + k*4 up to +3; block 1, frame 2 sends
                    // bytes 72 to 75.
                    frameBytes = new byte[]{
                                SoundDecoderConfigData[i * 64 + k * 4 + 0],
                                SoundDecoderConfigData[i * 64 + k * 4 + 1],
                                SoundDecoderConfigData[i * 64 + k * 4 + 2],
                                SoundDecoderConfigData[i * 64 + k * 4 + 3]};

                    // The frame index k tells the programmer where the 4 bytes go inside the
                    // block.
                    pkgframe = new enpkgDecoderUpdateData(0, false, k, frameBytes);
                    data.Add(pkgframe);
                }
                // Blocks 20 to 23, which include the version byte, are echoed to the console.
                if (i >= 20 && i < 24)
                {
                    // ToDataString gives each frame's text for the console, the address frame
                    // included.
                    foreach (enpkgDecoderUpdateData sd in data)
                    {
                        Console.WriteLine(sd.ToDataString());
                    }
                }
                int writeCounter = 0;
                // Each attempt clears cv_check_count first, so only an acknowledgement to this
                // send ends the retries.
                for (writeCounter = 0; writeCounter < 10; writeCounter++)
                {
                    cv_check_count = 0;
                    Device8100.Send(data);
                    if (!Device8100.Ack_TimeOut_Check(100))
                        break;
                }
                if (writeCounter >= 10)
                {
                    // A block that fails ten times resets the programmer and ends the run, so the
                    // table and sound phases are skipped.
                    Device8100.Programmer_Reset();

                    DeviceStatus(false, "写入音效配置失败！");

                    return;
                }
                Thread.Sleep(60);
            }

            DeviceMessage("更新音效表格");

            // The same block layout as the configuration, taken from SoundTableData and addressed
            // from 0x6000 up to 0x6FC0 for block 63.
            for (int i = 0; i < 64; i++)
            {
                ArrayList data = new ArrayList();
                DeviceProcess(i + 1, 64);
                enpkgDecoderUpdateData pkgframe = new enpkgDecoderUpdateData(0, true, 16, Utility.Integer_To_Byte(Convert.ToUInt32((0x6000 + i * 64))));
                data.Add(pkgframe);
                for (byte k = 0; k < 16; k++)
                {
                    byte[] frameBytes;
                    frameBytes = new byte[]{SoundTableData[i * 64 + k * 4 + 0],
                                SoundTableData[i * 64 + k * 4 + 1],
                                SoundTableData[i * 64 + k * 4 + 2], 
                                SoundTableData[i * 64 + k * 4 + 3]};

                    pkgframe = new enpkgDecoderUpdateData(0, false, k, frameBytes);
                    data.Add(pkgframe);
                }
                int writeCounter = 0;
                for (writeCounter = 0; writeCounter < 10; writeCounter++)
                {
                    cv_check_count = 0;
                    Device8100.Send(data);
                    if (!Device8100.Ack_TimeOut_Check(100))
                        break;
                }
                if (writeCounter >= 10)
                {
                    Device8100.Programmer_Reset();
                    DeviceStatus(false, "写入音效组织表格失败！");
                    return;
                }
                Thread.Sleep(60);
            }
            // The reset comes only after both the configuration and the table phases, not between
            // them.
            Device8100.Programmer_Reset();

            // When refresh is false the run goes straight to the custom CVs and the final CV8
            // write.
            if (refresh)
            {
                DeviceMessage("准备写入音效文件");

                // A fixed wait of 200 steps of 100 ms, about 20 seconds, shown as progress, with
                // no traffic to the programmer.
                for (int i = 0; i < 200; i++)
                {
                    DeviceProcess(i + 1, 200);
                    Thread.Sleep(100);
                }
                DeviceMessage("开始写入音效文件");
                // A new handshake, because the programmer was reset after the table phase.
                enpkgStatusRequest StatusRequest = new enpkgStatusRequest(0, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0);
                try
                {
                    Device8100.Send(StatusRequest);
                }
                catch
                {
                }
                if (Device8100.Ack_TimeOut_Check(70))
                {
                    DeviceStatus(false, "编程器无应答");
                    return;
                }
                Thread.Sleep(300);

                // Cleared so the erase acknowledgement, or the sound-write one, is judged on its
                // own.
                cv_check_count = 0;

                // ChipModule was set by WriteSoundFile's model check; every other model goes
                // directly to the sound write request.
                if (ChipModule == "5303")
                {
                    // Reported as an ERASE_CHIP step, unlike the plain messages of the other
                    // phases.
                    ProgramStep(ProgramEvent.ERASE_CHIP, ProgramMessage.ERASE, "擦除Flash中......");

                    // updateRequest is still the configuration request here, reassigned for the
                    // erase.
                    updateRequest = new enpkgUpdateRequest(0, _DXDCNET_UPDATE_MODE.M_ERASE_FLASH_REQ, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0);
                    Device8100.Send(updateRequest);

                    // The fixed 10 s pause comes before the acknowledgement check, so an erase
                    // takes at least that long even when it answers at once.
                    Thread.Sleep(10000);
                    if (Device8100.Ack_TimeOut_Check(8000))
                    {
                        Device8100.Programmer_Reset();
                        DeviceStatus(false, "擦除失败.");
                        return;
                    }
                }

                DeviceMessage("正在烧录音效");

                Thread.Sleep(280);


                // Sound write mode; a missing acknowledgement resets the programmer before the
                // error is reported.
                updateRequest = new enpkgUpdateRequest(0, _DXDCNET_UPDATE_MODE.M_V2_SOUND_WRITE, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0);
                Device8100.Send(updateRequest);
                if (Device8100.Ack_TimeOut_Check(70))
                {
                    Device8100.Programmer_Reset();
                    DeviceStatus(false, "禁止写入");
                    return;
                }
                // Pause between the mode acknowledgement and the first sound group.
                Thread.Sleep(1280);
                // Each PackageGroup entry is an ArrayList of frames sent as one unit, like the
                // 64-byte blocks above.
                for (int i = 0; i < PackageGroup.Count; i++)
                {
                    DeviceProcess(i, PackageGroup.Count);
                    int writeCounter = 0;
                    for (writeCounter = 0; writeCounter < 10; writeCounter++)
                    {
                        cv_check_count = 0;
                        Device8100.Send((ArrayList)PackageGroup[i]);
                        // Sound groups allow twice the wait of the configuration and table blocks.
                        if (!Device8100.Ack_TimeOut_Check(200))
                            break;
                    }
                    if (writeCounter >= 10)
                    {
                        Device8100.Programmer_Reset();
                        DeviceStatus(false, "烧录音效数据失败！");
                        return;
                    }
                    Thread.Sleep(10);
                }
                // Reset after the last sound group, before the custom CVs are written through CV
                // access.
                Device8100.Programmer_Reset();
            }
            // 完整流程：配置块已带定制CV，再逐个重写
            if (FullProcess && random_cv.Rows.Count > 0)
            {
                // A 2 s pause after the reset before the first CV write.
                Thread.Sleep(2000);

                for (int i = 0; i < random_cv.Rows.Count; i++)
                {
                    try
                    {
                        // For the second of five rows with address 29 and value 6, the message
                        // reads "更新定制CV   (2/5) [cv29=6]".
                        DeviceMessage("更新定制CV   (" + (i + 1).ToString() + "/" + random_cv.Rows.Count.ToString() + ") [cv" + random_cv.Rows[i]["CV_Address"].ToString() + "=" + random_cv.Rows[i]["CV_Value"].ToString() + "]");
                        // Convert.ToByte throws for a value above 255 or one that is not a number;
                        // the catch turns that into the error below and stops.
                        Device8100.CVWrite(Convert.ToInt32(random_cv.Rows[i]["CV_Address"]), Convert.ToByte(random_cv.Rows[i]["CV_Value"]));
                    }
                    catch
                    {
                        DeviceStatus(false, "重写CV值失败！");
                        return;
                    }
                }
            }
            // This pause runs whether or not custom CVs were written, before the final CV8 write.
            Thread.Sleep(2000);

            // Writes 8 to CV8 after all data and custom CVs are in place.
            Device8100.CVWrite(8, 8);

            // The reported time adds a fixed 10 to the elapsed whole seconds, so a 95.7 s run is
            // reported as 105.
            TimeSpan usedTime = DateTime.Now - startCounter;
            DeviceStatus(true, "烧写成功！耗时" + ((Int32)usedTime.TotalSeconds + 10).ToString() + "秒");
        }

        private void DeviceModule(bool check)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = ProgramEvent.CHECK_MODULE;
            e.result = check;
            OnDeviceProgram(this, e);
        }

        private void DeviceVersion(bool check)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = ProgramEvent.CHECK_SOFTWARE;
            e.result = check;
            OnDeviceProgram(this, e);
        }

        private void DeviceMessage(string message)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            // 编程窗口在日志中记录此阶段的 catchMessage
            e.eventType = ProgramEvent.TRANSFORAMT_HEADER_DATA;
            e.catchMessage = message;
            OnDeviceProgram(this, e);
        }

        /// <summary>
        /// catchMessage and detailMessage get the same text, so either field carries the reason.
        /// </summary>
        private void DeviceStatus(bool success, string message)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            // 结果：窗口以 message 区分成功与失败，并记录 catchMessage
            e.eventType = ProgramEvent.WRITE_PRODUCT_CONFIRM;
            e.result = success;
            e.message = success ? ProgramMessage.DECODER_PROGRAM_SUCCESS : ProgramMessage.DECODER_PROGRAM_ERROR;
            e.catchMessage = message;
            e.detailMessage = message;
            OnDeviceProgram(this, e);
        }

        private void DeviceError(string message)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = ProgramEvent.CHECK_ERROR;
            e.catchMessage = message;
            OnDeviceProgram(this, e);
        }

        /// <summary>
        /// Both progress loops report from 1 up to max, so the last call has current equal to max.
        /// </summary>
        private void DeviceProcess(int current, int max)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = ProgramEvent.CHECK_PROCESS;
            e.processCurrent = current;
            e.processSize = max;
            OnDeviceProgram(this, e);
        }

        private void PrintLog(string message)
        {
            System.Console.WriteLine("{0} \t{1}", Device8100.PortName, message);
        }

        /// <summary>
        /// 获取串口状态
        /// </summary>
        public bool getSerialStatus()
        {
            // Checks for null first, so this returns false rather than throwing if Device8100 is
            // ever unset.
            return Device8100 != null && Device8100.IsConnected;
        }

        #region 自动连接

        /// <summary>
        /// Only one scanning thread runs at a time; StartAutoConnect makes a new one only when this
        /// is null or finished.
        /// </summary>
        private Thread threadAutoConnect;
        /// <summary>
        /// volatile because StartAutoConnect and StopAutoConnect write it from another thread while
        /// the scan loop reads it.
        /// </summary>
        private volatile bool autoConnect = false;
        /// <summary>
        /// Set by the receive handler from a version reply, and cleared to 0 by Connect before
        /// asking again.
        /// </summary>
        private int hardwareVersion = 0;
        private int softwareVersion = 0;
        /// <summary>
        /// Signalled by the receive handler when a version reply arrives; Connect waits on it.
        /// AutoResetEvent clears itself after releasing one wait.
        /// </summary>
        private readonly AutoResetEvent versionRead = new AutoResetEvent(false);

        /// <summary>
        /// 已连接编程器的串口名称
        /// </summary>
        public string PortName
        {
            get { return Device8100.PortName; }
        }

        /// <summary>
        /// 已连接编程器的MAC地址
        /// </summary>
        public string DeviceMac
        {
            get { return Device8100.ConnectDeviceMACString; }
        }

        /// <summary>
        /// 编程器硬件版本（版本报文字节5）
        /// </summary>
        public int HardwareVersion
        {
            get { return hardwareVersion; }
        }

        /// <summary>
        /// 编程器软件版本（版本报文字节6），与主窗口的 CurrentVersion 直接比较
        /// </summary>
        public int SoftwareVersion
        {
            get { return softwareVersion; }
        }

        /// <summary>
        /// 写入前检测产品：解码器的厂商与型号，或编程器的硬件版本
        /// </summary>
        public bool Check { get; set; }

        /// <summary>
        /// 完整流程：写入音效工程后再逐个重写其定制CV
        /// </summary>
        public bool FullProcess { get; set; }

        /// <summary>
        /// 开始自动连接：未连接时每秒扫描系统列出的串口，连接第一个有8100应答的串口
        /// </summary>
        public void StartAutoConnect()
        {
            // The flag is set before the thread check, so a thread still in its last sleep after
            // StopAutoConnect sees true again and keeps scanning, and no second thread is made.
            autoConnect = true;
            if (threadAutoConnect == null || !threadAutoConnect.IsAlive)
            {
                threadAutoConnect = new Thread(AutoConnect);
                // A background thread does not keep the process alive when the application exits.
                threadAutoConnect.IsBackground = true;
                threadAutoConnect.Name = "AUTO_CONNECT";
                threadAutoConnect.Start();
            }
        }

        /// <summary>
        /// 停止自动连接（已打开的连接保持）
        /// </summary>
        public void StopAutoConnect()
        {
            // The loop sees this only at its next check, so up to one probe or one 1 s sleep can
            // still follow.
            autoConnect = false;
        }

        private void AutoConnect()
        {
            while (autoConnect)
            {
                // Scans only while no programmer is connected and no write is running.
                if (!Device8100.IsConnected && !IsBusy)
                {
                    foreach (string port in SerialPort.GetPortNames())
                    {
                        // Stops the scan once stopped or once Connect has opened a port, so the
                        // remaining ports are not probed.
                        if (!autoConnect || Device8100.IsConnected)
                        {
                            break;
                        }
                        if (Probe(port))
                        {
                            Connect(port);
                        }
                    }
                }
                // One scan per second; a connected programmer costs only this sleep per loop.
                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// 在串口上询问版本，700毫秒内有版本报文回复的是8100
        /// </summary>
        private bool Probe(string port)
        {
            // A separate connection keeps probe traffic out of Device8100's events and its
            // acknowledgement count.
            Connection_Programmer8100 probe = new Connection_Programmer8100();
            ManualResetEvent answered = new ManualResetEvent(false);
            // Any programmer-info reply counts, whatever its content.
            probe.PacketRecieved += (sender, e) =>
            {
                if (e.Packet.Command_Type == _DXDCNET_COMMAND_TYPE.GALTALIX_CMD_READ_PROGRAMMER_INFO)
                {
                    answered.Set();
                }
            };
            try
            {
                probe.OpenConnection(port);
                probe.Send(new enpkgVersionRequest(0, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0));
                // true only when the reply arrives within 700 ms; on a silent port the call waits
                // the full 700 ms.
                return answered.WaitOne(700);
            }
            catch
            {
                // An open or send failure, such as a port that is already in use, counts as no
                // programmer on that port.
                return false;
            }
            finally
            {
                // The probe port is closed even on success, so Connect can open the same port on
                // Device8100.
                probe.CloseConnection();
            }
        }

        /// <summary>
        /// 打开编程器串口，读取MAC与版本后通知状态改变
        /// </summary>
        private void Connect(string port)
        {
            // Cleared so a failed connection never leaves versions from an earlier programmer.
            hardwareVersion = 0;
            softwareVersion = 0;
            // Drops any signal left from an earlier reply, so the wait below only sees a reply to
            // this request.
            versionRead.Reset();
            try
            {
                Device8100.OpenConnection(port);
            }
            catch
            {
                // An open failure returns quietly and the scan moves on.
                return;
            }
            // MAC先请求：版本到达时两半MAC已收到
            Device8100.Send(new enpkgMacRequest(0, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0));
            Device8100.Send(new enpkgVersionRequest(0, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0));
            // The receive handler sets versionRead when the version reply arrives; one second
            // without it counts as failure.
            if (!versionRead.WaitOne(1000))
            {
                // 版本未回复：不是可用的8100，继续扫描
                Device8100.CloseConnection();
                // Returns without a status event, so listeners only hear about connections that
                // answered.
                return;
            }
            // Raised after the versions are stored, so listeners can read HardwareVersion and
            // SoftwareVersion at once.
            OnStatusChanged(this);
        }

        #endregion

        #region 音效数据集与固件更新

        /// <summary>
        /// Non-null only after a file has loaded without error; WriteDXM refuses to run while it is
        /// null.
        /// </summary>
        private DxmData dxmFile = null;
        /// <summary>
        /// Records which loader filled the groups, so a decoder file cannot be written as a self
        /// update, or the other way round.
        /// </summary>
        private bool dxmSelf = false;
        /// <summary>
        /// Boot block groups are written first and only when the file has any; program block groups
        /// follow.
        /// </summary>
        private ArrayList DXMBootGroup = new ArrayList();
        private ArrayList DXMGroup = new ArrayList();

        /// <summary>
        /// 加载80XX音效数据集并写入解码器：解码器映像按 .dxsp 音效数据的方式分组写入
        /// </summary>
        public void LoadSoundDataSet(DorteLor.SoundProjectDataSet dataSet, bool flash)
        {
            startCounter = DateTime.Now;
            SetBusy(true);
            try
            {
                // Sound_Name is sent as the detail of the load step.
                ProgramStep(ProgramEvent.TRANSFORAMT_HEADER_DATA, ProgramMessage.LOAD_SOUND_FILE, dataSet.Sound_Name);
                // The flash flag goes to Decoder_80XX_SoundConfig, which builds the image that
                // becomes SoundData.
                SoundData = dataSet.Decoder_80XX_SoundConfig(flash);
                // Share of the data set that is being written, in percent; 30000 of 120000 bytes
                // gives 25.
                OnSoundProject(((double)SoundData.Length) * 100 / dataSet.Total_Size);
                // WriteGroups below sends PackageGroup, so this must run after SoundData is set.
                LoadPackageGroup();

                // Decoder_Module is cast to ushort and turned into a decimal string, the same form
                // CheckDecoder builds from CV127 and CV128.
                if (Check && !CheckDecoder(((ushort)dataSet.Decoder_Module).ToString()))
                {
                    return;
                }
                if (!ProgrammerReady())
                {
                    return;
                }
                ProgramStep(ProgramEvent.TRANSFORAMT_HEADER_DATA, ProgramMessage.WRITE_FLASH, null);
                // Uses the same 1280 ms pause and per-group wait as the sound phase of
                // FlashUpdate.
                if (WriteGroups(_DXDCNET_UPDATE_MODE.M_V2_SOUND_WRITE, PackageGroup, 1280, 200, ProgramMessage.MESSAGE_ERROR_WRITE_SOUND_FILE_FAILED))
                {
                    ProgramResult(true, null, null);
                }
            }
            catch (Exception ex)
            {
                // ProgramResult first reports the exception reason, then the overall error.
                ProgramResult(false, ProgramMessage.MESSAGE_ERROR_WRITE_EXCEPTION_PROGRAM_FAILED, ex.Message);
            }
            finally
            {
                SetBusy(false);
            }
        }

        /// <summary>
        /// 解析解码器固件文件，生成引导块与程序块的写入组；校验失败的文件不被加载
        /// </summary>
        public void LoadDecoderDXMFile(DxmData dxm)
        {
            // Loads with self false, so only WriteDecoderDXM will accept this file.
            LoadDXMFile(dxm, false);
        }

        /// <summary>
        /// 更新解码器固件：引导块与程序块分别以解码器更新模式写入
        /// </summary>
        public void WriteDecoderDXM()
        {
            WriteDXM(false);
        }

        /// <summary>
        /// 解析8100自身的固件文件
        /// </summary>
        public void LoadSelfDXMFile(DxmData dxm)
        {
            // Loads with self true, so only WriteSelfDXM will accept this file.
            LoadDXMFile(dxm, true);
        }

        /// <summary>
        /// 更新8100自身固件：引导块与程序块分别以 T_UPDATE_SELF_BOOT、T_UPDATE_SELF 写入
        /// </summary>
        public void WriteSelfDXM()
        {
            WriteDXM(true);
        }

        private void LoadDXMFile(DxmData dxm, bool self)
        {
            startCounter = DateTime.Now;
            // Cleared first, so a failed load leaves nothing that WriteDXM would accept.
            dxmFile = null;
            DXMBootGroup.Clear();
            DXMGroup.Clear();
            ProgramStep(ProgramEvent.TRANSFORAMT_HEADER_DATA, ProgramMessage.LOAD_FIRMWARE_FILE, null);
            try
            {
                // A file with no program blocks, or one whose checkData fails, is rejected before
                // any group is built.
                if (dxm.Block_Count == 0 || !dxm.checkData())
                {
                    ProgramStep(ProgramEvent.TRANSFORAMT_HEADER_DATA, ProgramMessage.MESSAGE_ERROR_FILE_NO_DATA, "校验失败");
                    return;
                }
                for (int i = 0; i < dxm.Boot_Block_Count; i++)
                {
                    // Each boot block is paired with the address in the same row of
                    // Boot_Block_Table.
                    DXMBootGroup.Add(BlockGroup(Convert.ToUInt32(dxm.Tables["Boot_Block_Table"].Rows[i]["Boot_Block_Address"]), dxm.getBootBlock64(i)));
                }
                for (int i = 0; i < dxm.Block_Count; i++)
                {
                    DXMGroup.Add(BlockGroup(Convert.ToUInt32(dxm.Tables["Block_Table"].Rows[i]["Block_Address"]), dxm.getBlock64(i)));
                }
                // dxmFile is set only after every group has been built, so it never points at a
                // file with partly built groups.
                dxmFile = dxm;
                dxmSelf = self;
            }
            catch (Exception ex)
            {
                // Groups built before the exception are dropped, and dxmFile stays null.
                DXMBootGroup.Clear();
                DXMGroup.Clear();
                ProgramStep(ProgramEvent.TRANSFORAMT_HEADER_DATA, ProgramMessage.MESSAGE_ERROR_FILE_NO_DATA, ex.Message);
            }
        }

        private void WriteDXM(bool self)
        {
            startCounter = DateTime.Now;
            SetBusy(true);
            try
            {
                // Also fails when the loaded file targets the other kind of update than the one
                // requested.
                if (dxmFile == null || dxmSelf != self)
                {
                    ProgramResult(false, ProgramMessage.MESSAGE_ERROR_FILE_NO_DATA, null);
                    return;
                }
                if (Check)
                {
                    if (self)
                    {
                        ProgramStep(ProgramEvent.WRITE_PRODUCT_CONFIRM, ProgramMessage.CHECK_HARDWARE, null);
                        // HardwareVersion comes from the version reply read during Connect; it is
                        // 0 when no reply was received.
                        if (dxmFile.HardWare_Version != HardwareVersion)
                        {
                            ProgramResult(false, ProgramMessage.MESSAGE_WARNING_UPGREED_HARDWARE_VERSION_ERROR, dxmFile.HardWare_Version + " / " + HardwareVersion);
                            return;
                        }
                    }
                    else if (!CheckDecoder(JhEncrypt.Decrypt(dxmFile.Target_Hardware)))
                    {
                        return;
                    }
                }
                if (!ProgrammerReady())
                {
                    return;
                }
                // The boot phase is skipped when the file has no boot blocks.
                if (DXMBootGroup.Count > 0)
                {
                    ProgramStep(ProgramEvent.WRITE_BOOT, ProgramMessage.WRITE_DECODER_BOOT, null);
                    // The same per-group wait as the configuration blocks; a failure returns here,
                    // and no program blocks are written.
                    if (!WriteGroups(self ? _DXDCNET_UPDATE_MODE.T_UPDATE_SELF_BOOT : _DXDCNET_UPDATE_MODE.T_UPDATE_DECODER_MCU_PART,
                        DXMBootGroup, 280, 100, ProgramMessage.MESSAGE_ERROR_DECODER_IS_NO_RESPONSE))
                    {
                        return;
                    }
                }
                ProgramStep(ProgramEvent.TRANSFORAMT_HEADER_DATA, ProgramMessage.WRITE_DECODER_FIRMWARE, null);
                // WriteGroups reports its own errors, so only success is reported here.
                if (WriteGroups(self ? _DXDCNET_UPDATE_MODE.T_UPDATE_SELF : _DXDCNET_UPDATE_MODE.T_UPDATE_DECODER_MCU_MAIN,
                    DXMGroup, 280, 100, ProgramMessage.MESSAGE_ERROR_DECODER_IS_NO_RESPONSE))
                {
                    ProgramResult(true, null, null);
                }
            }
            catch (Exception ex)
            {
                ProgramResult(false, ProgramMessage.MESSAGE_ERROR_WRITE_EXCEPTION_PROGRAM_FAILED, ex.Message);
            }
            finally
            {
                SetBusy(false);
            }
        }

        /// <summary>
        /// 一个数据块的写入组：地址帧后每4字节一个数据帧，不足4字节以0xFF补齐
        /// </summary>
        private ArrayList BlockGroup(uint address, byte[] data)
        {
            ArrayList group = new ArrayList();
            // Rounds up to whole frames: 64 bytes give 16 frames, 10 bytes give 3.
            byte count = (byte)((data.Length + 3) / 4);
            // The address frame carries the frame count, as the fixed 16 does for the project
            // blocks.
            group.Add(new enpkgDecoderUpdateData(0, true, count, Utility.Integer_To_Byte(address)));
            for (byte k = 0; k < count; k++)
            {
                byte[] snip = new byte[4];
                for (int j = 0; j < 4; j++)
                {
                    // Bytes past the end are filled with 0xFF; with 10 bytes, frame 2 holds bytes
                    // 8 and 9 followed by two 0xFF.
                    snip[j] = k * 4 + j < data.Length ? data[k * 4 + j] : (byte)0xFF;
                }
                group.Add(new enpkgDecoderUpdateData(0, false, k, snip));
            }
            return group;
        }

        /// <summary>
        /// 检测编程轨上的解码器：厂商（CV8=30）与型号（CV127、CV128）
        /// </summary>
        private bool CheckDecoder(string module)
        {
            ProgramStep(ProgramEvent.WRITE_PRODUCT_CONFIRM, ProgramMessage.CHECK_PRODUCT, null);
            byte maker = Device8100.CVRead(8);
            if (maker != 30)
            {
                ProgramResult(false, ProgramMessage.MESSAGE_WARNING_IS_NOT_DX_PRODUCT, maker.ToString());
                return false;
            }
            ProgramStep(ProgramEvent.WRITE_PRODUCT_CONFIRM, ProgramMessage.MESSAGE_CONNECTED, null);
            // The same model formula as in WriteSoundFile; CV127 is read before CV128 because they
            // are the operands of the addition in that order.
            string chip = ((Device8100.CVRead(127) & 31) * 256 + Device8100.CVRead(128)).ToString();
            if (chip != module)
            {
                ProgramResult(false, ProgramMessage.MESSAGE_WARNING_UPGREED_FIRMWARE_TYPE_ERROR, chip);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 编程器是否应答状态请求
        /// </summary>
        private bool ProgrammerReady()
        {
            // Unlike FlashUpdate, a send exception here is not caught and goes to the caller's
            // catch.
            Device8100.Send(new enpkgStatusRequest(0, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0));
            if (Device8100.Ack_TimeOut_Check(70))
            {
                ProgramResult(false, ProgramMessage.MESSAGE_ERROR_DECODER_IS_NO_RESPONSE, "编程器无应答");
                return false;
            }
            // Pause before the update request that the caller sends next.
            Thread.Sleep(300);
            return true;
        }

        /// <summary>
        /// 以更新模式发出更新请求，等待 wait 毫秒后逐组写入（每组一次应答，最多重发10次），最后复位编程器
        /// </summary>
        private bool WriteGroups(_DXDCNET_UPDATE_MODE mode, ArrayList groups, int wait, int TimeOut, ProgramMessage failed)
        {
            // Every phase starts with its mode request; a missing acknowledgement resets the
            // programmer and writes nothing.
            Device8100.Send(new enpkgUpdateRequest(0, mode, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0));
            if (Device8100.Ack_TimeOut_Check(70))
            {
                Device8100.Programmer_Reset();
                ProgramResult(false, failed, "禁止写入");
                return false;
            }
            // The pause length is the caller's choice: 1280 ms for sound data, 280 ms for
            // firmware.
            Thread.Sleep(wait);
            for (int i = 0; i < groups.Count; i++)
            {
                ArrayList group = (ArrayList)groups[i];
                // The address frame is always the first entry in the group, as BlockGroup and the
                // project loops build it.
                byte[] address = ((enpkgDecoderUpdateData)group[0]).Update_Data;
                // The four bytes are read back as big-endian, so 00 00 60 40 becomes 0x00006040.
                uint program_address = (uint)(address[0] << 24 | address[1] << 16 | address[2] << 8 | address[3]);
                // Progress carries the block address as well as the count, counted from 1.
                ProgramProcess(program_address, i + 1, groups.Count);
                int writeCounter;
                // Up to ten sends of the group; any acknowledgement within TimeOut ends the loop
                // early.
                for (writeCounter = 0; writeCounter < 10; writeCounter++)
                {
                    Device8100.Send(group);
                    if (!Device8100.Ack_TimeOut_Check(TimeOut))
                        break;
                }
                if (writeCounter >= 10)
                {
                    Device8100.Programmer_Reset();
                    // The failing block's address goes out as eight hex digits, such as
                    // 0x00006040.
                    ProgramResult(false, failed, "0x" + program_address.ToString("X8"));
                    return false;
                }
                Thread.Sleep(10);
            }
            // Reset after the last group, so the next phase starts from a known state.
            Device8100.Programmer_Reset();
            return true;
        }

        private void ProgramStep(ProgramEvent stage, ProgramMessage message, string detail)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = stage;
            e.message = message;
            e.detailMessage = detail;
            OnDeviceProgram(this, e);
        }

        private void ProgramProcess(uint address, int current, int max)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = ProgramEvent.WRITE_FLASH;
            e.program_address = address;
            e.processCurrent = current;
            e.processSize = max;
            OnDeviceProgram(this, e);
        }

        /// <summary>
        /// 报告结果：失败时先报告原因，再报告 DECODER_PROGRAM_ERROR
        /// </summary>
        private void ProgramResult(bool success, ProgramMessage? reason, string detail)
        {
            // A null reason means only the overall result is reported, which is the case for every
            // success.
            if (reason != null)
            {
                ProgramStep(ProgramEvent.WRITE_PRODUCT_CONFIRM, reason.Value, detail);
            }
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = ProgramEvent.WRITE_PRODUCT_CONFIRM;
            e.result = success;
            e.message = success ? ProgramMessage.DECODER_PROGRAM_SUCCESS : ProgramMessage.DECODER_PROGRAM_ERROR;
            e.detailMessage = detail;
            OnDeviceProgram(this, e);
        }

        #endregion

        #region Other

        private void GaltalixCom_Sended_Packet(object sender, GaltalixNetPacketEventArgs e)
        {
            GaltalixNetProgramPacketEventArgs newArgs = new GaltalixNetProgramPacketEventArgs();
            newArgs.Packet = e.Packet;
            OnPackedSended(this, newArgs);
        }

        private void GaltalixCom_Recieve_Packet(object sender, GaltalixNetPacketEventArgs e)
        {
            GaltalixNetProgramPacketEventArgs newArgs = new GaltalixNetProgramPacketEventArgs();

            // Same acknowledgement rule as Programmer8100: read-param replies with data byte 5
            // equal to 3.
            if (e.Packet.Command_Type == _DXDCNET_COMMAND_TYPE.CMD_READ_PARAM && e.Packet.Data[5] == 3)
            {
                // This count is what Ack_TimeOut_Check waits on in the write loops, which is why
                // they clear it before each send.
                cv_check_count++;
            }
            // 编程器版本：窗口收到此报文时读取 HardwareVersion/SoftwareVersion
            if (e.Packet.Command_Type == _DXDCNET_COMMAND_TYPE.GALTALIX_CMD_READ_PROGRAMMER_INFO)
            {
                // The version reply is parsed here so Connect and the UI can read both versions.
                enpkgVersionData version = new enpkgVersionData(e.Packet);
                hardwareVersion = version.Hardware_Version;
                softwareVersion = version.SoftWare_Version;
                // Set after both fields are stored, so Connect never reads half-updated versions.
                versionRead.Set();
            }

            newArgs.Packet = e.Packet;
            OnPacketRecieved(this, newArgs);
        }

        private void GaltalixCom_Status_Change(Object sender)
        {
            OnStatusChanged(this);
        }

        #endregion
    }
}
