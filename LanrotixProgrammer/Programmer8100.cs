/*
 * Writes a sound project to a decoder through a serial programmer connection. WriteSoundFile
 * validates the decoder with CV reads and resets its parameters. FlashUpdate then sends the
 * decoder sound table, optionally the full sound image from PackageGroup, and finally restores the
 * project's random CV values. Connection events are re-raised as the base class events, and every
 * step reports messages, progress and the final result through OnDeviceProgram. A project must be
 * loaded first.
 */
using System;
using System.Net.NetworkInformation;
using EvneVia;
using IxdaFen;
using System.Threading;
using System.Collections;
using NorveTix;

namespace LanrotixProgrammer {
  public class Programmer8100 : Device {
    /// <summary>
    /// GaltalixNet设备，ComPort连接类型
    /// </summary>
    public Connection_Programmer8100 Device8100;

    /// <summary>
    /// Routes the connection's receive, status and send events to handlers that re-raise them from
    /// this object; soundFile starts as an empty project until one is loaded.
    /// </summary>
    public Programmer8100() {
      Device8100 = new Connection_Programmer8100();
      Device8100.PacketRecieved += new GaltalixNetPacketEventHandler(this.GaltalixCom_Recieve_Packet);
      Device8100.StatusChanged += new GaltalixNetStatusEventHandler(this.GaltalixCom_Status_Change);
      Device8100.PackedSended += new GaltalixNetPacketEventHandler(this.GaltalixCom_Sended_Packet);
      soundFile = new DorteLor.SoundProject();
    }

    public void OpenCom(string ComName) {
      Device8100.OpenConnection(ComName);
    }

    public void CloseCom() {
      Device8100.CloseConnection();
    }

    public byte CVRead(int index) {
      return Device8100.CVRead((ushort)index);
    }

    public bool CVWrite(int index, byte value) {
      return Device8100.CVWrite(index, value);
    }

    /// <summary>
    /// 获取是否已连接
    /// </summary>
    public bool IsConnected {
      get { return Device8100.IsConnected; }
    }

    /// <summary>
    /// 线程回调
    /// </summary>
    public void WriteSoundFile() {
      // Parameterless form for use as a thread entry; it always writes the full sound image.
      WriteSoundFile(true);
    }

    /// <summary>
    /// Checks run in order: CV 8 must read 30, the module number from CVs 127 and 128 must match
    /// Decoder_Moudle, and CV 7 must be at least the project's software version. The first failed
    /// check ends with a WRITE_ERROR event. Any exception from these steps or from FlashUpdate is
    /// reported the same way, using its message.
    /// </summary>
    public void WriteSoundFile(bool flash) {
      startCounter = DateTime.Now;
      try {
        byte chipModule = Device8100.CVRead(8);
        if (chipModule != 30) {
          DeviceStatus(false, "非示例科技产品！");
          return;
        }
        byte module1 = Device8100.CVRead(127);
        byte module2 = Device8100.CVRead(128);
        // Only the low five bits of CV 127 count. For example, CV 127 = 52 and CV 128 = 183 give
        // (52 & 31) * 256 + 183 = 20 * 256 + 183 = 5303, which is compared as the string "5303".
        ChipModule = ((module1 & 31) * 256 + module2).ToString();
        if (soundFile.Decoder_Moudle != ChipModule) {
          DeviceStatus(false, "硬件型号不正确！");
          return;
        }
        DeviceModule(true);
        byte module_ver = Device8100.CVRead(7);
        if (module_ver < Convert.ToByte(soundFile.SoftWare_Version)) {
          DeviceStatus(false, "目标解码器核心软件版本过低，请首先升级模块核心软件版本！");
          return;
        }
        DeviceVersion(true);
        Thread.Sleep(1000);

        DeviceMessage("重置芯片参数");
        // Writes 8 to CV 8 under the "reset chip parameters" message, then waits a second before
        // the flash steps.
        Device8100.CVWrite(8, 8);
        Thread.Sleep(1000);

        FlashUpdate(flash);

      } catch (Exception ex) {
        DeviceStatus(false, ex.Message);
      }
    }

    /// <summary>
    /// After each request, the connection's Ack_TimeOut_Check is called. A true result is treated
    /// as no reply and aborts with WRITE_ERROR, usually after Programmer_Reset.
    /// </summary>
    private void FlashUpdate(bool refresh) {
      enpkgUpdateRequest updateRequest;
      ArrayList data = new ArrayList();

      cv_check_count = 0;


      enpkgStatusRequest rqs = new enpkgStatusRequest(0, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0);
      Thread.Sleep(500);
      try {
        // A send failure here is swallowed; the reply check that follows catches the missing
        // answer instead.
        Device8100.Send(rqs);
      } catch {

      }
      if (Device8100.Ack_TimeOut_Check(70)) {
        DeviceStatus(false, "编程器无应答");
        return;
      }

      Thread.Sleep(300);

      DeviceMessage("更新音效表格");
      updateRequest = new enpkgUpdateRequest(0, _DXDCNET_UPDATE_MODE.M_CONFIG_WRITE_V1, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0);
      Device8100.Send(updateRequest);
      if (Device8100.Ack_TimeOut_Check(70)) {
        DeviceStatus(false, "禁止写入");
        return;
      }



      Thread.Sleep(280);


      // SoundTableData goes out as 64 blocks of 64 bytes, so it must hold at least 4,096 bytes.
      // Block i is addressed at 0x6000 + i*64 (block 1 at 0x6040) and is a header with count 16
      // followed by 16 four-byte frames.
      for (int i = 0; i < 64; i++) {
        data = new ArrayList();
        DeviceProcess(i + 1, 64);
        enpkgDecoderUpdateData pkgframe = new enpkgDecoderUpdateData(0, true, 16, Utility.Integer_To_Byte(Convert.ToUInt32((0x6000 + i * 64))));
        data.Add(pkgframe);
        for (byte k = 0; k < 16; k++) {
          byte[] frameBytes;
          frameBytes = new byte[]{SoundTableData[i * 64 + k * 4 + 0],
                                SoundTableData[i * 64 + k * 4 + 1],
                                SoundTableData[i * 64 + k * 4 + 2], 
                                SoundTableData[i * 64 + k * 4 + 3]};

          pkgframe = new enpkgDecoderUpdateData(0, false, k, frameBytes);

          data.Add(pkgframe);

        }




        int writeCounter = 0;
        // Each block is sent up to 10 times and the loop stops once a reply arrives, so
        // writeCounter reaching 10 means every attempt went unanswered.
        for (writeCounter = 0; writeCounter < 10; writeCounter++) {
          cv_check_count = 0;
          Device8100.Send(data);
          if (!Device8100.Ack_TimeOut_Check(100))
            break;
        }
        if (writeCounter >= 10) {
          Device8100.Programmer_Reset();
          DeviceStatus(false, "写入音效组织表格失败！");
          return;
        }
        Thread.Sleep(60);

      }
      Device8100.Programmer_Reset();
      // With refresh false, only the table is written and the flow continues straight to the CV
      // restore.
      if (refresh) {
        DeviceMessage("准备写入音效文件");

        // Only a progress display: 200 steps of 100 ms, about 20 seconds, before the sound write
        // begins.
        for (int j = 0; j < 200; j++) {
          DeviceProcess(j + 1, 200);
          Thread.Sleep(100);
        }

        DeviceMessage("开始写入音效文件");
        rqs = new enpkgStatusRequest(0, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0);
        try {
          Device8100.Send(rqs);
        } catch {

        }
        if (Device8100.Ack_TimeOut_Check(70)) {
          DeviceStatus(false, "编程器无应答");
          return;
        }

        Thread.Sleep(300);

        cv_check_count = 0;

        // Only module 5303 gets an explicit erase request, followed by a fixed 10-second wait and
        // then a much larger reply budget.
        if (ChipModule == "5303") {
          DeviceMessage("擦除Flash中......");

          updateRequest = new enpkgUpdateRequest(0, _DXDCNET_UPDATE_MODE.M_ERASE_FLASH_REQ, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0);
          Device8100.Send(updateRequest);

          Thread.Sleep(10000);
          if (Device8100.Ack_TimeOut_Check(8000)) {
            Device8100.Programmer_Reset();
            DeviceStatus(false, "擦除失败.");
            return;
          }
        }

        DeviceMessage("正在烧录音效");

        Thread.Sleep(280);

        updateRequest = new enpkgUpdateRequest(0, _DXDCNET_UPDATE_MODE.M_V2_SOUND_WRITE, _DXDCNET_DEVICE_TYPE.DT_PROGRAMMER, 0);
        Device8100.Send(updateRequest);
        if (Device8100.Ack_TimeOut_Check(70)) {
          Device8100.Programmer_Reset();
          DeviceStatus(false, "禁止写入");
          return;
        }

        Thread.Sleep(1280);
        // Sends every group built by LoadPackageGroup with the same 10-attempt retry; here
        // progress counts from 0, not 1.
        for (int i = 0; i < PackageGroup.Count; i++) {
          DeviceProcess(i, PackageGroup.Count);
          int writeCounter = 0;
          for (writeCounter = 0; writeCounter < 10; writeCounter++) {
            cv_check_count = 0;
            Device8100.Send((ArrayList)PackageGroup[i]);
            if (!Device8100.Ack_TimeOut_Check(200))
              break;
          }
          if (writeCounter >= 10) {
            Device8100.Programmer_Reset();

            DeviceStatus(false, "烧录音效数据失败！");
            return;
          }
          Thread.Sleep(10);
        }
        Device8100.Programmer_Reset();
      }
      // After a 2-second pause, each CV_Address/CV_Value row is written back. A failed conversion
      // or write stops with an error, leaving the remaining rows unwritten.
      if (random_cv.Rows.Count > 0) {
        Thread.Sleep(2000);

        for (int i = 0; i < random_cv.Rows.Count; i++) {
          try {
            Device8100.CVWrite(Convert.ToInt32(random_cv.Rows[i]["CV_Address"]), Convert.ToByte(random_cv.Rows[i]["CV_Value"]));
          } catch {
            DeviceStatus(false, "恢复CV值失败！");
            return;
          }
        }
      }
      TimeSpan usedTime = DateTime.Now - startCounter;
      // The reported time adds 10 to the truncated elapsed seconds, so 95.7 s is shown as 105.
      DeviceStatus(true, "烧写成功！耗时" + ((Int32)usedTime.TotalSeconds + 10).ToString() + "秒");
    }

    private void DeviceModule(bool check) {
      GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
      e.eventType = ProgramEvent.CHECK_MODULE;
      e.result = check;
      OnDeviceProgram(this, e);
    }

    private void DeviceVersion(bool check) {
      GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
      e.eventType = ProgramEvent.CHECK_SOFTWARE;
      e.result = check;
      OnDeviceProgram(this, e);
    }

    private void DeviceMessage(string message) {
      GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
      e.eventType = ProgramEvent.CHECK_MESSAGE;
      e.catchMessage = message;
      OnDeviceProgram(this, e);
    }

    /// <summary>
    /// Maps success to WRITE_SUCCESS or WRITE_ERROR and carries the text in catchMessage.
    /// </summary>
    private void DeviceStatus(bool success, string message) {
      GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
      e.eventType = success ? ProgramEvent.WRITE_SUCCESS : ProgramEvent.WRITE_ERROR;
      e.catchMessage = message;
      OnDeviceProgram(this, e);
    }

    private void DeviceError(string message) {
      GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
      e.eventType = ProgramEvent.CHECK_ERROR;
      e.catchMessage = message;
      OnDeviceProgram(this, e);
    }

    private void DeviceProcess(int current, int max) {
      GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
      e.eventType = ProgramEvent.CHECK_PROCESS;
      e.processCurrent = current;
      e.processSize = max;
      OnDeviceProgram(this, e);
    }

    /// <summary>
    /// Writes the port name and the message to the console, separated by a tab.
    /// </summary>
    private void PrintLog(string message) {
      System.Console.WriteLine("{0} \t{1}", Device8100.PortName, message);
    }

    /// <summary>
    /// 获取串口状态
    /// </summary>
    public bool getSerialStatus() {
      return Device8100 != null && Device8100.IsConnected;
    }

    #region Other

    private void GaltalixCom_Sended_Packet(object sender, GaltalixNetPacketEventArgs e) {
      GaltalixNetProgramPacketEventArgs newArgs = new GaltalixNetProgramPacketEventArgs();
      newArgs.Packet = e.Packet;
      OnPackedSended(this, newArgs);
    }

    private void GaltalixCom_Recieve_Packet(object sender, GaltalixNetPacketEventArgs e) {
      GaltalixNetProgramPacketEventArgs newArgs = new GaltalixNetProgramPacketEventArgs();

      // Counts CMD_READ_PARAM replies whose Data[5] is 3 into the base cv_check_count that
      // Device.Ack_TimeOut_Check polls; every packet is still forwarded to EventRecievePacket.
      if (e.Packet.Command_Type == _DXDCNET_COMMAND_TYPE.CMD_READ_PARAM && e.Packet.Data[5] == 3)
      {
        cv_check_count++;
      }

      newArgs.Packet = e.Packet;
      OnPacketRecieved(this, newArgs);
    }

    private void GaltalixCom_Status_Change(Object sender) {
      OnStatusChanged(this);
    }

    #endregion
  }
}
