/*
 * Wraps one byte array as a DxdcNet frame: two 0xFF header bytes, byte 2 with the device type in
 * its high nibble and the length in its low nibble, byte 3 the device address, byte 4 the command,
 * and a final XOR checksum byte. The enpkg subclasses size the array through a constructor, set
 * fields through these properties and their own, then call VerifyData last so the checksum covers
 * every earlier write. Wrapping an existing packet shares its array, which is how ToString reads
 * one frame through a subclass view.
 */
using System;

namespace EvneVia
{
    /// <summary>
    /// GaltalixNet分组基类，用来生成并发送处理DxdcNet数据包
    /// </summary>
    public class GaltalixNet_Packet
    {
        /// <summary>
        /// Shared with any packet built from this one through the copy constructor, so writes
        /// through either object change the same bytes.
        /// </summary>
        public byte[] Data = null;

        /// <summary>
        /// 根据给定的长度创建一下数据包，7-16
        /// </summary>
        /// <param name="size"></param>
        public GaltalixNet_Packet(int size)
        {
            Data = new byte[size];
            Data[1] = Data[0] = 0xff;
            // The length nibble holds size minus 2, the bytes after the header; for size 9 it is
            // 7. Sizes under 5 leave it at 0.
            if (size >= 5)
                Packet_Length = size - 2;
        }
        /// <summary>
        /// 创建一个空的16字节的包
        /// </summary>
        public GaltalixNet_Packet()
        {
            Data = new byte[16];
            Data[1] = Data[0] = 0xff;
            Packet_Length = 14;
        }
        /// <summary>
        /// 创建一个新的数据包
        /// </summary>
        /// <param name="packet"></param>
        public GaltalixNet_Packet(GaltalixNet_Packet packet)
        {
            Data = packet.Data;
        }
        /// <summary>
        /// 设置和获取数据包中Dxdc设备类型
        /// </summary>
        public _DXDCNET_DEVICE_TYPE Device_Type
        {
            get
            {
                return (_DXDCNET_DEVICE_TYPE)((Data[2] & 0xf0) >> 4);
            }
            set
            {
                Data[2] = Convert.ToByte(Data[2] & 0x0f);
                // Clearing the high nibble first keeps the length bits, and the type is shifted
                // into bits 7-4, so type 3 with length 7 gives 0x37.
                Data[2] = Convert.ToByte(Data[2] | Convert.ToByte(value) << 4);
            }
        }
        /// <summary>
        /// 设置和读取数据包中Dxdc命令类型
        /// </summary>
        public _DXDCNET_COMMAND_TYPE Command_Type
        {
            get
            {
                return (_DXDCNET_COMMAND_TYPE)Data[4];
            }
            set
            {
                Data[4] = (byte)value;
            }
        }
        /// <summary>
        /// 设置和获取数据包中设备的地址值
        /// </summary>
        public byte Device_Address
        {
            get
            {
                return Data[3];
            }
            set
            {
                Data[3] = value;
            }
        }
        /// <summary>
        /// 设置和获取数据包的长度
        /// </summary>
        public int Packet_Length
        {
            get
            {
                return Data[2] & 0x0F;
            }
            set
            {
                // Values up to 16 are ORed into byte 2 after its low nibble is cleared, which
                // keeps the device type; larger values replace the whole byte. The getter reads
                // only the low nibble.
                if (value <= 16)
                {
                    Data[2] = Convert.ToByte(Data[2] & 0xf0);
                    Data[2] = Convert.ToByte(Data[2] | Convert.ToByte(value));
                }
                else
                    Data[2] = Convert.ToByte(Convert.ToByte(value));

            }
        }

        /// <summary>
        /// 检验数据包是否正确
        /// </summary>
        public void VerifyData()
        {
            // Frames of five bytes or fewer are left untouched.
            if (Data.Length <= 5)
                return;
            byte xor = Data[0];
            // XORs every byte except the last and stores the result there. The two 0xFF header
            // bytes cancel, so for a 7-byte frame the checksum equals bytes 2 through 5 XORed
            // together.
            for (int i = 1; i < Data.Length - 1; i++)
            {
                xor = (byte)(xor ^ Data[i]);
            }
            Data[Data.Length - 1] = xor;
        }

        /// <summary>
        /// 输出数据包的描述字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            string str = "";

            // Accessory-control and booster-power frames are decoded through subclass views that
            // share this array; any other command gets only the hex dump. Booster power is always
            // read through the DCC view, so byte 7 is shown as an output-voltage value.
            switch (Command_Type)
            {
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_ACCESSORY_CONTROL:
                    {
                        enpkgAccessoryControl accessory = new enpkgAccessoryControl(this);
                        str += "附件控制-模块：" + accessory.Device_Address.ToString() +
                            "-端口：" + accessory.Target_Address.ToString() +
                            "-状态：" + accessory.Is_Open.ToString() +
                            "-方向：" + accessory.Is_Left.ToString();
                        break;
                    }
                case _DXDCNET_COMMAND_TYPE.T_COMMAND_BOOSTERPOWER:
                    {
                        enpkgBoosterPowerDCC power = new enpkgBoosterPowerDCC(this);
                        str += "电源控制-模块：" + power.Device_Address.ToString() + "-状态" + power.OUTPUT_V.ToString();
                        break;
                    }
                default:
                    break;
            }
            str += "[";
            str += ToDataString();
            str += "]";
            return str;
        }

        /// <summary>
        /// 将数据部分转换为16进制字符串
        /// </summary>
        /// <returns></returns>
        public string ToDataString()
        {
            string str = "";
            for (int i = 0; i < Data.Length; i++)
            {
                // Puts single spaces between bytes, as in FF FF 37; an empty array yields an empty
                // string.
                str += (str == "" ? "" : " ") + Data[i].ToString("X2");
            }
            return str;
        }

    }
}
