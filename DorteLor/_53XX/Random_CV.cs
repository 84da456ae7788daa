/*
 * Wraps one row of a random CV table as a bindable CV whose byte can be edited as a number, as hex
 * or binary text, or one bit at a time; every edit path writes through CV_Value, which raises
 * notifications for all three views.
 */
using System;
using System.Data;

namespace DorteLor._53XX
{
	public class Random_CV : NotificationBase
	{
        /** @brief   スロットデータフィールド
          * @details スロットデータテーブル内の行を参照
        */
        private DataRow dataRow;
        private SoundProjectDataSet dataSet;

        public string CV_Description
        {
            get { return Convert.ToString(dataRow["CV_Description"]); }
            set
            {
                dataRow["CV_Description"] = value;
                DoNotification("CV_Description");
            }
        }

        public ushort CV_Address
        {
            get { return Convert.ToUInt16(dataRow["CV_Address"]); }
            set { dataRow["CV_Address"] = value; }
        }
        public bool SetBitValue(bool value,byte bit)
        {
            // Positions 0 to 7 are accepted; a position above 7 returns false and leaves the value
            // unchanged.
            if (bit > 7 || bit < 0) return false;
            // temp has a 1 only where the current bit differs from the wanted bit, so the XOR
            // flips just that bit: with value 5 (101), setting bit 1 true gives temp 2 and value
            // 7, and setting bit 0 false gives temp 1 and value 4.
            byte temp=(byte)((CV_Value & (1 << bit)) ^ (Convert.ToByte(value) << bit));
            CV_Value ^= temp;
            return true;
        }
        public byte GetBitValue(int bit)
        {
            return (byte)((byte)(CV_Value >> bit) & 1);
        }
        public byte GetBitValue(byte position)
        {
            return (byte)((byte)(CV_Value >> position) & 1);
        }
        public byte CV_Value
        {
            get { return Convert.ToByte(dataRow["CV_Value"]); }
            set 
            {
                dataRow["CV_Value"] = value;
                DoNotification("Hex_Value");
                DoNotification("Binary_Value");
                DoNotification("CV_Value");
            }
        }

        public String Hex_Value
        {
            get
            {
                return CV_Value.ToString("X2");
            }
            set
            {
                try
                {
                    // Text that does not parse as a base-16 byte, such as "1FF" or "G1", throws;
                    // the exception is swallowed and the value stays unchanged.
                    CV_Value = Convert.ToByte(value, 16);
                }
                catch{}
            }
        }
        public String Binary_Value
        {
            get
            {
                // The result is padded to eight digits, so 5 gives "00000101".
                return Convert.ToString(CV_Value, 2).PadLeft(8, '0');
            }
            set
            {
                try
                {
                    CV_Value = Convert.ToByte(value, 2);
                }
                catch { }
            }
        }
        public Random_CV(DataRow dr, SoundProjectDataSet ds)
        {
            dataRow = dr;
            dataSet = ds;
        }
    }
}
