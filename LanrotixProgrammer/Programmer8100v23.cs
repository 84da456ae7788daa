/*
 * Drives a serial-port programmer to check a decoder and then load sound configuration, sound
 * table and sound package data into it, reporting each step as program events. The constructor
 * creates the Connection_Programmer8100 link and sends its received, sent and status events back
 * out through this object; OpenCom has to succeed before any CV access or write. WriteSoundFile
 * reads CVs 8, 127/128 and 7 to match the decoder against soundFile, and only when all three pass
 * does it hand over to FlashUpdate. FlashUpdate sends grouped packets with per-block retries and
 * ends with a reset. Progress, messages and the final pass or fail go out through OnDeviceProgram,
 * and cv_check_count is shared between the receive handler and the send loops.
 */
using System;

namespace LanrotixProgrammer
{

    //! Galtalix Net13Pin编程器包装类
    /*!
     * 包装了使用编程器操作以及解码器对接等
     */
    public class Programmer8100v23 : Device
    {
        /// <summary>
        ///  与编程器设备通讯的串口对象
        /// </summary>
        public IxdaFen.Connection_Programmer8100 Device8100;




        /// <summary>
        /// 构造函数初始化设备上下文对象
        /// </summary>
        public Programmer8100v23()
        {
            // The handlers are attached once here, so later opens and closes of the port keep
            // using the same subscriptions.
            Device8100 = new IxdaFen.Connection_Programmer8100();

            //绑定串口对象的响应方法
            Device8100.PacketRecieved += new IxdaFen.GaltalixNetPacketEventHandler(this.GaltalixCom_Recieve_Packet);
            Device8100.StatusChanged += new IxdaFen.GaltalixNetStatusEventHandler(this.GaltalixCom_Status_Change);
            Device8100.PackedSended += new IxdaFen.GaltalixNetPacketEventHandler(GaltalixCom_Sended_Packet);

            soundFile = new DorteLor.SoundProject();
        }


        //###################################################################
        //##～设备进入电源环境，打开串口设备时

        #region 对包装串口设备的响应方法

        /// <summary>
        /// 指定端口号码设置设备的连接
        /// </summary>
        /// <param name="ComName"></param>
        public void OpenCom(String ComName)
        {
            Device8100.OpenConnection(ComName);


        }

        /// <summary>
        /// 关闭设备内部的串口对象
        /// </summary>
        public void CloseCom()
        {
            Device8100.CloseConnection();
        }


        /// <summary>
        /// 指定一个表索引读取当前的数值
        /// </summary>
        /// <param name="index">值索引</param>
        /// <returns></returns>
        public byte CVRead(int index)
        {
            // The int index is narrowed to ushort, so values outside 0..65535 wrap, e.g. 65537
            // reads CV 1, while CVWrite passes its int unchanged.
            return Device8100.CVRead((ushort)index);
        }

        /// <summary>
        /// 指定一个表索引写入数据到表格
        /// </summary>
        /// <param name="index">值索引</param>
        /// <param name="value">解码器值</param>
        /// <returns></returns>
        public bool CVWrite(int index, byte value)
        {
            return Device8100.CVWrite(index, value);
        }


        /// <summary>
        /// 设备连接状态属性
        /// </summary>
        public bool IsConnected
        {
            get
            {
                return Device8100.IsConnected;
            }
        }





        #endregion















        //###################################################################
        //##～当设备已经完成连接，执行程序验证解码器信息时


        #region 对包装设备写入操作执行的方法







        public void WriteSoundFile()
        {
            // The parameterless form always includes the sound package stage after the config and
            // table writes.
            WriteSoundFile(true);
        }

        /// <summary>
        /// 将文件中的信息写入到解码器中
        /// </summary>
        public void WriteSoundFile(bool flash)
        {
            // startCounter is taken before the checks, so the reported duration covers validation,
            // the fixed waits and all writes.
            startCounter = DateTime.Now;

            // An exception from a CV read, the version conversion or anywhere in FlashUpdate ends
            // the run here and is reported as a failure carrying the exception message.
            try
            {
                #region 检查解码器信息是否匹配
                /*获取对于解码器的CV值来判断是否匹配*/

                //获取供应商CV


                if (Device8100.CVRead(8) != 30)
                {
                    // CV 8 must read 30; any other value stops the run before anything is written.
                    DeviceStatus(false, "非星辰科技产品！");
                    return;
                }

                //获取模型号码


                byte B6 = Device8100.CVRead(127);
                byte B7 = Device8100.CVRead(128);

                // Only the low 5 bits of CV 127 are kept as the high part, e.g. low bits 20 and CV
                // 128 = 183 give 20*256+183 = 5303; ChipModule keeps this string for FlashUpdate's
                // erase decision.
                ChipModule = (((B6 & 0x1F) * 256) + B7).ToString();
                if (soundFile.Decoder_Moudle != ChipModule)
                {
                    DeviceStatus(false, "硬件型号不正确！");
                    return;
                }
                else
                {
                    // A match is announced as a CHECK_MODULE event before the version check runs.
                    DeviceModule(true);


                }


                //验证解码器CV7的值是否不低于文件中的软件版本
                if (Device8100.CVRead(7) < Convert.ToByte(soundFile.SoftWare_Version))
                {
                    // CV 7 must be at least the numeric SoftWare_Version; Convert.ToByte throws
                    // for text that is not a number from 0 to 255, which the catch below reports.
                    DeviceStatus(false, "目标解码器核心软件版本过低，请首先升级模块核心软件版本！");
                    return;

                }
                else
                {
                    DeviceVersion(true);

                }
                System.Threading.Thread.Sleep(1000);
                DeviceMessage("重置芯片参数");
                System.Threading.Thread.Sleep(1000);
                FlashUpdate(flash);
                #endregion








            }
            catch (Exception ex)
            {

                DeviceStatus(false, ex.Message);

            }
        }

        /// <summary>
        /// 更新解码器的功能程序
        /// </summary>
        private void FlashUpdate(bool refresh)
        {
            // cv_check_count is raised in GaltalixCom_Recieve_Packet for each CV status packet
            // whose write flag is 3. It is cleared before each send so that only replies to that
            // send are counted.
            cv_check_count = 0;

            //复位编程器，准备开始对设备进行操作
            EvneVia.enpkgStatusRequest enpkgStatusRequest = new EvneVia.enpkgStatusRequest(0, EvneVia._DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_PROGRAMMER_8100_ROOT, 0);
            System.Threading.Thread.Sleep(500);
            // Send errors on this first status request are swallowed, so a closed or failing port
            // shows up only as the missing acknowledgement below.
            try { Device8100.Send(enpkgStatusRequest); } catch { }
            // Ack_TimeOut_Check returns true when no acknowledgement arrived in time, so true
            // means failure here and in every retry loop below.
            if (Device8100.Ack_TimeOut_Check(70))
            {
                this.DeviceStatus(false, "编程器无应答");
                return;
            }
            System.Threading.Thread.Sleep(300);






            //#################################################################################################
            //++写入音效配置参数信息
            /**
             * 包含了530X的特异化参数信息集合。
             * 包含音量与动力学信息
             * 包含了当前音效的配置，这些信息会直接被解码器识别并使用
             */

            DeviceMessage("更新解码器配置");
            // The write-mode update request must be acknowledged before any configuration block is
            // sent; otherwise the run stops with a refusal message.
            EvneVia.enpkgUpdateRequest enpkgUpdateRequest = new EvneVia.enpkgUpdateRequest(0, EvneVia._DXDCNET_UPDATE_MODE.DXDCNET_COMMAND_UPDATE_WRITE, EvneVia._DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_PROGRAMMER_8100_ROOT, 0);
            Device8100.Send(enpkgUpdateRequest);

            if (Device8100.Ack_TimeOut_Check(70))
            {
                this.DeviceStatus(false, "禁止写入");
                return;
            }
            System.Threading.Thread.Sleep(280);
            //写入音效配置
            for (int i = 0; i < 24; i++)
            {
                //写入数据帧通常需要组合发送
                System.Collections.ArrayList Group;
                Group = new System.Collections.ArrayList();

                // Each of the 24 blocks takes 64 bytes of SoundDecoderConfigData, so the array
                // needs at least 1536 bytes; block i is addressed at 5888 + i*64, e.g. block 2 at
                // 6016 and the last at 7360.
                this.DeviceProcess(i + 1, 24);

                //先写入地址帧
                EvneVia.enpkgDecoderUpdateData request = new EvneVia.enpkgDecoderUpdateData(0, true, 16, NorveTix.Utility.Integer_To_Byte((uint)(5888 + i * 64)));
                Group.Add(request);

                // The address frame is followed by 16 data frames of 4 bytes each, numbered j from
                // 0 to 15, e.g. block 1, frame 3 carries bytes 76 to 79.
                for (byte j = 0; j < 16; j++)
                {
                    byte[] Data = new byte[4];
                    Data[0] = SoundDecoderConfigData[(i * 64) + (j * 4)];
                    Data[1] = SoundDecoderConfigData[(i * 64) + (j * 4) + 1];
                    Data[2] = SoundDecoderConfigData[(i * 64) + (j * 4) + 2];
                    Data[3] = SoundDecoderConfigData[(i * 64) + (j * 4) + 3];
                    request = new EvneVia.enpkgDecoderUpdateData(0, false, j, Data);
                    Group.Add(request);
                }
                int ErrorCounter;
                ErrorCounter = 0;

              

                //应答计数器
                for (ErrorCounter = 0; ErrorCounter < 10; ErrorCounter++)
                {
                    // The whole group of 17 frames is resent on each attempt, up to 10 times; a
                    // timely acknowledgement breaks out early with ErrorCounter below 10.
                    cv_check_count = 0;
                    //组合式发送
                    Device8100.Send(Group);
                    if (Device8100.Ack_TimeOut_Check(100) == false)
                        break;
                }
                // Reaching 10 means every attempt timed out; the programmer is reset and the table
                // and sound stages are skipped.
                if (ErrorCounter >= 10)
                {
                    Device8100.Programmer_Reset();
                    DeviceStatus(false, "写入音效配置失败！");

                    return;
                }
                System.Threading.Thread.Sleep(60);
            }



            //#################################################################################################
            //++写入音效表格
            DeviceMessage("更新音效表格");
            // The sound table follows the same pattern: 64 blocks of 64 bytes from SoundTableData,
            // which must hold at least 4096 bytes, with block i addressed at 24576 + i*64, e.g.
            // block 63 at 28608.
            for (int i = 0; i < 64; i++)
            {
                this.DeviceProcess(i + 1, 64);
                //写入数据帧通常需要组合发送
                System.Collections.ArrayList Group;
                Group = new System.Collections.ArrayList();

                //先写入地址帧
                EvneVia.enpkgDecoderUpdateData request = new EvneVia.enpkgDecoderUpdateData(0, true, 16, NorveTix.Utility.Integer_To_Byte((uint)(24576 + i * 64)));
                Group.Add(request);

                for (byte j = 0; j < 16; j++)
                {
                    byte[] Data = new byte[4];
                    Data[0] = SoundTableData[(i * 64) + (j * 4)];
                    Data[1] = SoundTableData[(i * 64) + (j * 4) + 1];
                    Data[2] = SoundTableData[(i * 64) + (j * 4) + 2];
                    Data[3] = SoundTableData[(i * 64) + (j * 4) + 3];
                    request = new EvneVia.enpkgDecoderUpdateData(0, false, j, Data);
                    Group.Add(request);
                }
                int ErrorCounter;
                ErrorCounter = 0;

              
                //应答计数器
                for (ErrorCounter = 0; ErrorCounter < 10; ErrorCounter++)
                {
                    cv_check_count = 0;
                    //组合式发送
                    Device8100.Send(Group);
                    if (Device8100.Ack_TimeOut_Check(100) == false)
                        break;
                }
                if (ErrorCounter >= 10)
                {
                    Device8100.Programmer_Reset();
                    DeviceStatus(false, "写入音效组织表格失败！");

                    return;

                }
                System.Threading.Thread.Sleep(60);
            }




            //#################################################################################################
            //写入音效文件
            Device8100.Programmer_Reset();


            // With refresh false the flow goes straight from the table write to the final CV write
            // and success report; config and table are written either way.
            if (refresh == true)
            {
                DeviceMessage("准备写入音效文件");

                // This loop only waits: 200 pauses of 100 ms, about 20 seconds, reported as
                // progress 1 to 200.
                for (int sec = 0; sec < 200; sec++)
                {
                    this.DeviceProcess(sec + 1, 200);
                    System.Threading.Thread.Sleep(100);
                }



                DeviceMessage("开始写入音效文件");
            
                // After the reset, a new status request must be acknowledged before the sound data
                // stage begins, as at the start of FlashUpdate.
                enpkgStatusRequest = new EvneVia.enpkgStatusRequest(0, EvneVia._DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_PROGRAMMER_8100_ROOT, 0);
                try { Device8100.Send(enpkgStatusRequest); } catch { }
                if (Device8100.Ack_TimeOut_Check(70))
                {
                    this.DeviceStatus(false, "编程器无应答");
                    return;
                }
                System.Threading.Thread.Sleep(300);


                cv_check_count = 0;

                // Only model "5303" gets a whole-flash erase: the request is sent, the thread
                // waits 10 seconds, and an acknowledgement must still be detected or the run
                // fails.
                if (ChipModule == "5303")
                {

                    DeviceMessage("擦除Flash中......");

                    //擦除整个Flash
                    enpkgUpdateRequest = new EvneVia.enpkgUpdateRequest(0, EvneVia._DXDCNET_UPDATE_MODE.DXDCNET_COMMAND_UPDATE_FOR_RESET, EvneVia._DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_PROGRAMMER_8100_ROOT, 0);
                    Device8100.Send(enpkgUpdateRequest);
                    System.Threading.Thread.Sleep(10000);
                    if (Device8100.Ack_TimeOut_Check(8000))
                    {
                        Device8100.Programmer_Reset();
                        this.DeviceStatus(false, "擦除失败.");
                        return;

                    }



                }














                DeviceMessage("正在烧录音效");
                //写入音效
                System.Threading.Thread.Sleep(280);
                // The auto-mode update request must be acknowledged before the prebuilt packet
                // groups are streamed.
                enpkgUpdateRequest = new EvneVia.enpkgUpdateRequest(0, EvneVia._DXDCNET_UPDATE_MODE.DXDCNET_COMMAND_UPDATE_FOR_AUTO, EvneVia._DXDCNET_DEVICE_TYPE.DXDCNET_DEVICE_PROGRAMMER_8100_ROOT, 0);
                Device8100.Send(enpkgUpdateRequest);

                if (Device8100.Ack_TimeOut_Check(70))
                {
                    Device8100.Programmer_Reset();
                    this.DeviceStatus(false, "禁止写入");
                    return;
                }
                System.Threading.Thread.Sleep(1280);
                // Each PackageGroup entry is an ArrayList of frames sent as one group, retried up
                // to 10 times with a longer acknowledgement wait than the config and table blocks;
                // one entry that never acknowledges aborts the whole write.
                for (int i = 0; i < PackageGroup.Count; i++)
                {
                    this.DeviceProcess(i, PackageGroup.Count);
                    int ErrorCounter;
                    for (ErrorCounter = 0; ErrorCounter < 10; ErrorCounter++)
                    {
                        cv_check_count = 0;

                        //发送数据帧
                        Device8100.Send(PackageGroup[i] as System.Collections.ArrayList);

                        if (Device8100.Ack_TimeOut_Check(200) == false)
                            break;



                    }
                    if (ErrorCounter >= 10)
                    {
                        Device8100.Programmer_Reset();
                        this.DeviceStatus(false, "烧录音效数据失败！");
                        return;

                    }
                  
                    System.Threading.Thread.Sleep(10);
                }



                Device8100.Programmer_Reset();
            }

            //系统重启完成
            System.Threading.Thread.Sleep(2000);

            // CV 8 is written with 8 on every path that reaches here, with or without the sound
            // data.
            Device8100.CVWrite(8, 8);




            TimeSpan ts = DateTime.Now - startCounter;
                

            // The reported time is the whole elapsed seconds plus 10, e.g. 95.7 seconds since
            // startCounter is shown as 105.
            this.DeviceStatus(true, "烧写成功！耗时"+((int)ts.TotalSeconds+10).ToString()+"秒");





        }









        //解码器的硬件软件验证
        private void DeviceModule(bool check)
        {
            // Each of these helpers builds a fresh GaltalixNetProgramEventArgs, fills only the
            // fields its event type uses, and raises it through OnDeviceProgram.
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = ProgramEvent.CHECK_MODULE;
            e.result = check;
            this.OnDeviceProgram(this, e);
        }
        private void DeviceVersion(bool check)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = ProgramEvent.CHECK_SOFTWARE;
            e.result = check;
            this.OnDeviceProgram(this, e);
        }

        private void DeviceMessage(string message)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = ProgramEvent.CHECK_MESSAGE;
            e.catchMessage = message;
            this.OnDeviceProgram(this, e);

        }

        //解码器状态
        private void DeviceStatus(bool success, string message)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            // Every early return in WriteSoundFile and FlashUpdate passes through here with
            // success false, giving FLASH_FAIL.
            e.eventType = success == true ? ProgramEvent.FLASH_SUCCESS : ProgramEvent.FLASH_FAIL;

            e.catchMessage = message;
            this.OnDeviceProgram(this, e);
        }



        private void DeviceError(string message)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = ProgramEvent.CHECK_ERROR;
            e.catchMessage = message;
            this.OnDeviceProgram(this, e);

        }
        private void DeviceProcess(int current, int max)
        {
            GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
            e.eventType = ProgramEvent.CHECK_PROCESS;
            e.processCurrent = current;
            e.processSize = max;
            this.OnDeviceProgram(this, e);
        }

        #endregion


        //写入日志
        private void PrintLog(String message)
        {
            System.Console.WriteLine("{0} \t{1}", Device8100.PortName, message);

        }





        /// <summary>
        /// 判断包装串口设备是否已经与92模型建立有效连接
        /// </summary>
        /// <returns></returns>
        public bool getSerialStatus()
        {
            // Unlike IsConnected, this checks Device8100 for null first and returns false instead
            // of throwing.
            if (Device8100 == null)
            {
                return false;

            }
            else
            {
                return Device8100.IsConnected;
            }

        }

        //返回串口设备产生的数据包
        private void GaltalixCom_Sended_Packet(object sender, IxdaFen.GaltalixNetPacketEventArgs e)
        {
            GaltalixNetProgramPacketEventArgs args = new GaltalixNetProgramPacketEventArgs();
            args.Packet = e.Packet;
            this.OnPackedSended(this, args);
        }



        //获取端口设备产生的数据包
        private void GaltalixCom_Recieve_Packet(object sender, IxdaFen.GaltalixNetPacketEventArgs e)
        {


            //数据包是cv返回结果，并且操作属性是写操作，更新CVCheck计数器
            if (e.Packet.Command_Type == EvneVia._DXDCNET_COMMAND_TYPE.DXDCNET_COMMAND_CV_STATUS && e.Packet.Data[5] == 3)
            {
                // Data[5] is read only for CV status packets, since && skips it for other command
                // types.
                cv_check_count++;
            }
            //编程器收到的包都是编程器自己发出来的
            GaltalixNetProgramPacketEventArgs args = new GaltalixNetProgramPacketEventArgs();
            // Every received packet is forwarded, whether or not it was counted.
            args.Packet = e.Packet;
            this.OnPacketRecieved(this, args);
        }

        private void GaltalixCom_Status_Change(object sender)
        {
            // The status change is raised again with this wrapper as sender instead of the serial
            // connection.
            this.OnStatusChanged(this);
        }


    }
}
