/*
 * Keeps the shared state and event plumbing for programmer devices. A sound project is loaded from
 * XML or passed in, and its sound data, decoder table, decoder config and random CV table are
 * copied into protected fields. The sound data is then split ahead of time into packet groups that
 * a subclass sends later. Subclasses report through the protected On* helpers, which raise the
 * public events only when a handler is attached. LoadSoundProject must run before any write, or
 * SoundData, SoundTableData, random_cv and PackageGroup stay empty.
 */
using System;
using System.Data;
using System.Collections;
using System.Threading;
using EvneVia;
using NorveTix;
using IxdaFen;

namespace LanrotixProgrammer
{
    /// <summary>
    /// 设备的网络报事件数据
    /// </summary>
    public class GaltalixNetProgramPacketEventArgs : EventArgs
    {
        /// <summary>
        /// 网络报数据
        /// </summary>
        public GaltalixNet_Packet Packet;

        /// <summary>
        /// 网络远端地址
        /// </summary>
        public System.Net.IPEndPoint Remote;
        /// <summary>
        /// 网络当前接受的数据总量
        /// </summary>
        public uint TotalRecieveBytes;
        /// <summary>
        /// 网络当前接受的包的数据量
        /// </summary>
        public uint RecieveBytes;
        /// <summary>
        /// 网络当前发送的包的数据量
        /// </summary>
        public uint SendBytes;
    }

    public class DaltaTiaTestEventArgs : EventArgs
    {
        public int EventCode;
        public TestEventType EventType;
        public string EventString = "";
    }

    /// <summary>
    /// Which fields are filled depends on eventType: LOAD_MODULE sets file, module, version, size
    /// and soundMac; progress events set processCurrent and processSize; OnDeviceProgram fills
    /// timeSpan on every event it raises.
    /// </summary>
    public class GaltalixNetProgramEventArgs : EventArgs
    {
        public ProgramEvent eventType;

        public string moduleName;
        public string fileName;
        public int hardwareVer;
        public int softwareVer;
        public double size;
        public bool result;
        public string catchMessage;
        public int processCurrent;
        public int processSize;

        public UInt64 soundMac;

        /// <summary>
        /// 窗口显示的消息；为空时窗口显示 catchMessage
        /// </summary>
        public ProgramMessage? message;
        /// <summary>
        /// 消息的补充说明（如编程器应答的原因）
        /// </summary>
        public string detailMessage;
        /// <summary>
        /// 从操作开始到此事件的秒数
        /// </summary>
        public int timeSpan;
        /// <summary>
        /// 正在写入的数据地址
        /// </summary>
        public uint program_address;
    }

    /// <summary>
    /// 加载音效工程的事件数据：size 为音效数据占存储器的百分比
    /// </summary>
    public class GaltalixNetSoundProjectEventArgs : EventArgs
    {
        public double size;
    }

    /// <summary>
    /// Has only a protected constructor, so it is used through subclasses that drive a connection
    /// and report through the protected helpers.
    /// </summary>
    public abstract class Device
    {
        public event GaltalixNetProgramPacketEventHandler EventRecievePacket;
        public event GaltalixNetProgramPacketEventHandler EventSendedPacket;
        public event GaltalixNetProgramStatusEventHandler EventStatusChange;
        public event GaltalixNetProgramEventHandler EventProgram;
        public event GaltalixNetSoundProjectEventHandler EventSoundProject;
        public event DaltaTiaTestEventHandler EventDeviceTest;

        // internal data;
        protected DorteLor.SoundProject soundFile = null;

        /// <summary>
        /// Raw sound image that LoadPackageGroup splits into 256-byte groups.
        /// </summary>
        protected byte[] SoundData = null;
        protected byte[] SoundTableData = null;
        protected byte[] SoundDecoderConfigData = null;
        /// <summary>
        /// Rows of CV address/value pairs that a subclass writes back after flashing.
        /// </summary>
        protected DataTable random_cv = null;
        /// <summary>
        /// Reply counter: cleared before a wait, incremented by a subclass's receive handler, and
        /// polled by Ack_TimeOut_Check.
        /// </summary>
        protected int cv_check_count = 0;

        protected Device() { }

        private bool isBusy = false;
        /// <summary>
        /// 正在执行编程操作
        /// </summary>
        public bool IsBusy
        {
            get { return isBusy; }
        }

        /// <summary>
        /// 开始或结束编程操作，并通知状态改变
        /// </summary>
        protected void SetBusy(bool busy)
        {
            isBusy = busy;
            OnStatusChanged(this);
        }

        /// <summary>
        /// A fresh project has the rows of every table cleared so that only the file's contents
        /// remain, then the XML is read and passed to LoadSoundProject. The local variable shadows
        /// the field; the field is set inside LoadSoundProject.
        /// </summary>
        public void LoadSoundFile(string filePath)
        {

            DorteLor.SoundProject soundFile = new DorteLor.SoundProject();

            foreach (DataTable table in soundFile.Tables)
            {
                table.Rows.Clear();
            }

            soundFile.ReadXml(filePath);

            LoadSoundProject(soundFile);
        }

        /// <summary>
        /// Copies the project's arrays and random CV table into the fields and computes size as
        /// SoundData.Length * 800 / Flash_Size, so 1,000 bytes with Flash_Size 8,000 gives 100. It
        /// then raises a LOAD_MODULE event and EventSoundProject with that size, and rebuilds
        /// PackageGroup last.
        /// </summary>
        public void LoadSoundProject(DorteLor.SoundProject project) {
            this.soundFile = project;

            SoundData = soundFile.SoundData;

            SoundTableData = soundFile.Decoder_53xx_SoundConfig;
            SoundDecoderConfigData = soundFile.Decoder_53xx_DecoderConfig;
            random_cv = soundFile.Tables["Random_CV_Table"];
            double size = (((double)SoundData.Length) * 800) / soundFile.Flash_Size;

            if (EventProgram != null)
            {
                GaltalixNetProgramEventArgs e = new GaltalixNetProgramEventArgs();
                e.eventType = ProgramEvent.LOAD_MODULE;
                e.fileName = soundFile.Sound_Name;
                e.moduleName = soundFile.Decoder_Moudle;
                e.softwareVer = soundFile.SoftWare_Version;
                e.size = size;
                e.soundMac = soundFile.Sound_Mac_ID;
                EventProgram(this, e);
            }
            OnSoundProject(size);
            LoadPackageGroup();
        }

        /// <summary>
        /// Splits SoundData into 256-byte packet groups kept in PackageGroup.
        /// </summary>
        protected void LoadPackageGroup()
        {
            // Ceiling division: 600 bytes give 2 + 1 = 3 groups, and an exact multiple such as 512
            // gives 2.
            int PACK_COUNT = SoundData.Length / 256 + (SoundData.Length % 256 > 0 ? 1 : 0);
            PackageGroup.Clear();
            for (int i = 0; i < PACK_COUNT; i++)
            {
                ArrayList rlist = new ArrayList();
                // The header frame carries flag true, count 64 and the group's start address i*256
                // as bytes, so group 2 carries address 512.
                enpkgDecoderUpdateData pkgframe = new enpkgDecoderUpdateData(0, true, 64, Utility.Integer_To_Byte(Convert.ToUInt32((i * 256))));
                rlist.Add(pkgframe);
                for (byte k = 0; k < 64; k++)
                {
                    // Bytes past the end of SoundData become 0xFF. In the 600-byte example, group
                    // 2 covers offsets 512..767, so offsets 600..767 are padding.
                    byte byte0 = (byte)(i * 256 + k * 4 < SoundData.Length ? SoundData[i * 256 + k * 4] : 0xFF);
                    byte byte1 = (byte)(i * 256 + k * 4 + 1 < SoundData.Length ? SoundData[i * 256 + k * 4 + 1] : 0xFF);
                    byte byte2 = (byte)(i * 256 + k * 4 + 2 < SoundData.Length ? SoundData[i * 256 + k * 4 + 2] : 0xFF);
                    byte byte3 = (byte)(i * 256 + k * 4 + 3 < SoundData.Length ? SoundData[i * 256 + k * 4 + 3] : 0xFF);
                    // 64 four-byte frames indexed by k follow the header, giving 65 frames and 256
                    // data bytes per group.
                    pkgframe = new enpkgDecoderUpdateData(0, false, k, new byte[] { byte0, byte1, byte2, byte3 });
                    rlist.Add(pkgframe);
                }
                PackageGroup.Add(rlist);
            }
        }

        /// <summary>
        /// Polls cv_check_count every 10 ms, up to TimeOut times, so 70 means about 0.7 s plus
        /// scheduling delay. Returns false as soon as a reply is counted (and clears the counter),
        /// and true when the budget runs out. A TimeOut of zero or less returns true at once. The
        /// counter is cleared on entry, so replies that arrived before the call are ignored.
        /// </summary>
        public bool Ack_TimeOut_Check(int TimeOut)
        {
            cv_check_count = 0;
            for (int i = 0; i < TimeOut; i++)
            {
                if (cv_check_count > 0)
                {
                    cv_check_count = 0;
                    return false;
                }
                Thread.Sleep(10);
            }
            return true;
        }

        protected void OnDeviceTest(Object sender, DaltaTiaTestEventArgs e)
        {
            if (EventDeviceTest != null)
                EventDeviceTest(sender, e);
        }

        protected void OnDeviceProgram(Object sender, GaltalixNetProgramEventArgs e)
        {
            // Whole seconds since startCounter, which is set at construction and reset when a
            // subclass starts an operation; the cast truncates, so 4.9 s reports 4.
            e.timeSpan = (int)(DateTime.Now - startCounter).TotalSeconds;
            if (EventProgram != null)
                EventProgram(sender, e);
        }

        protected void OnSoundProject(double size)
        {
            if (EventSoundProject != null)
            {
                GaltalixNetSoundProjectEventArgs e = new GaltalixNetSoundProjectEventArgs();
                e.size = size;
                EventSoundProject(this, e);
            }
        }

        protected void OnStatusChanged(Object sender)
        {
            if (EventStatusChange != null)
                EventStatusChange(sender);
        }

        protected void OnPacketRecieved(Object sender, GaltalixNetProgramPacketEventArgs e)
        {
            if (EventRecievePacket != null)
                EventRecievePacket(sender, e);
        }

        protected void OnPackedSended(Object sender, GaltalixNetProgramPacketEventArgs e)
        {
            if (EventSendedPacket != null)
                EventSendedPacket(sender, e);
        }

        /// <summary>
        /// One ArrayList per 256 bytes of SoundData, built by LoadPackageGroup, each holding a
        /// header frame and 64 data frames.
        /// </summary>
        protected System.Collections.ArrayList PackageGroup = new ArrayList();

        protected Thread threadReadCV, threadWriteCV;

        protected int cv_address = 0;
        protected byte cv_value = 0;

        /// <summary>
        /// Module number read from the device, stored as a decimal string so it can be compared
        /// with the project's module name.
        /// </summary>
        protected string ChipModule = "";

        protected string device_result = "";

        protected DateTime startCounter = DateTime.Now;
    }

    public class DeviceEventHandler
    {

    }

}
