/*
 * Holds sound clips and address-tagged data blocks, plus the helpers they use. SoundFile carries
 * raw sample bytes and rebuilds a playable WAV image in memory around them, writing its size
 * fields through Utility.Integer_To_Byte. It also reads its name from, or writes its data to,
 * tables of a DorteLor.SoundProject data set. UpdataSet is a DataSet that builds its own three
 * tables: one row of project information and two lists of blocks, whose stored bytes pass through
 * JhEncrypt.Decrypt before being returned or checksummed. Utility supplies hex text formatting and
 * small byte-array helpers.
 */
using System;
using System.Data;
using System.IO;
using System.Media;
using System.Security.Cryptography;

namespace NorveTix
{
    public class SoundFile
    {
        public byte File_ID;
        public String File_Name;
        public uint File_Length;
        public byte[] Sound_Data;
        /// <summary>
        /// Static, so every instance shares it: each Play call overwrites it with the newest WAV
        /// image before a stream over it is handed to the player.
        /// </summary>
        static private byte[] SOUND_PLAY_DATA;
        //================================================
        public SoundFile(byte id)
        {
            File_ID = id;
        }
        //================================================
        public SoundFile(byte id, String filename)
        {
            File_ID = id;
            File_Name = filename;
        }
        //================================================
        public SoundFile(String filename, uint length, byte[] data)
        {
            // Copies length bytes of data starting at offset 44, so data must hold at least 44 +
            // length bytes; for length 1000 it reads data[44] through data[1043]. File_ID keeps
            // its default of 0.
            File_Name = filename;
            Sound_Data = new byte[length];
            Array.Copy(data, 44, Sound_Data, 0, length);
            File_Length = length;
        }
        //================================================
        public SoundFile(byte id, ref DorteLor.SoundProject dsc)
        {
            // Looks up the row whose File_ID equals id and takes its second column as the name.
            // Failures are swallowed: with no matching row File_ID is set but File_Name stays
            // null, and with no such table the object keeps File_ID 0.
            try
            {
                DataTable dt = dsc.Tables["SoundFile_Table"];

                string strWhere = "File_ID=" + id.ToString();
                DataRow[] rows = dt.Select(strWhere);
                File_ID = id;
                File_Name = rows[0][1].ToString();
            }
            catch
            {
            }
        }
        //================================================
        public void FillDataSet(String table_name, ref DorteLor.SoundProject ds)
        {
            // Adds one new row to the named table holding this clip's name, length and sample
            // bytes; this method does not write File_ID.
            DataRow dr = ds.Tables[table_name].NewRow();
            dr["File_Name"] = this.File_Name;
            dr["File_Length"] = this.File_Length;
            dr["File_Data"] = this.Sound_Data;
            ds.Tables[table_name].Rows.Add(dr);
        }
        //================================================
        public void Play()
        {
            //get Lenth of File
            byte[] wav_riff_header = {0x52, 0x49, 0x46, 0x46, //"RIFF"
                                      0x00, 0x00, 0x00, 0x00, //len=Datalen+36
                                      0x57, 0x41, 0x56, 0x45};//"WAVE"

            //get Support Infomation
            byte[] wav_fmt = {0x66, 0x6D, 0x74, 0x20,
                              0x10, 0x00, 0x00, 0x00,
                              0x01, 0x00, 0x01, 0x00,
                              0x09, 0x3D, 0x00, 0x00,
                              0x09, 0x3D, 0x00, 0x00,
                              0x01, 0x00, 0x08, 0x00};
            byte[] wav_fmt_data = {0x64, 0x61, 0x74, 0x61,//"data"
                                   0x00, 0x00, 0x00, 0x00};
            // Integer_To_Byte returns the most significant byte first, so the bytes are stored in
            // reverse to give the little-endian size the header uses; for File_Length 0x1234 the
            // four bytes become 34 12 00 00.
            byte[] temp = Utility.Integer_To_Byte(File_Length);
            wav_fmt_data[4] = temp[3];
            wav_fmt_data[5] = temp[2];
            wav_fmt_data[6] = temp[1];
            wav_fmt_data[7] = temp[0];

            // The RIFF size counts what follows its own field: the 4 "WAVE" bytes, the 24-byte fmt
            // array and the 8-byte data header, 36 in all, plus the samples.
            temp = Utility.Integer_To_Byte(File_Length + 36);
            wav_riff_header[4] = temp[3];
            wav_riff_header[5] = temp[2];
            wav_riff_header[6] = temp[1];
            wav_riff_header[7] = temp[0];

            // Pieces are written in header order, then the samples. Sound_Data must be set, which
            // among the constructors only the (filename, length, data) one does; otherwise this
            // Write throws before the try.
            MemoryStream wav_ms = new MemoryStream();
            wav_ms.Write(wav_riff_header, 0, wav_riff_header.Length);
            wav_ms.Write(wav_fmt, 0, wav_fmt.Length);
            wav_ms.Write(wav_fmt_data, 0, wav_fmt_data.Length);
            wav_ms.Write(Sound_Data, 0, Sound_Data.Length);
            wav_ms.Close();
            // A MemoryStream still allows GetBuffer after Close; the buffer is kept in the static
            // field and wrapped in a new stream for the player.
            SOUND_PLAY_DATA = wav_ms.GetBuffer();

            SoundPlayer soundPlayer = new SoundPlayer();
            soundPlayer.Stream = new MemoryStream(SOUND_PLAY_DATA);
            try
            {
                // Play starts playback without waiting; the empty loop then spins until the player
                // reports the stream loaded. Exceptions from loading or playing are discarded, so
                // a bad image plays nothing and raises no error.
                soundPlayer.Play();
                do
                {
                }
                while (soundPlayer.IsLoadCompleted != true);

            }
            catch
            {
            }
        }
    }

    /// <summary>
    /// Builds its whole schema in the constructor, so every table the members name exists from
    /// creation. Project_Base_Info starts with one row, which the four info properties read and
    /// write at index 0.
    /// </summary>
    public class UpdataSet : DataSet
    {
        public String Target_Hardware
        {
            get
            {
                return this.Tables["Project_Base_Info"].Rows[0]["Target_Hardware"].ToString();
            }
            set
            {
                this.Tables["Project_Base_Info"].Rows[0]["Target_Hardware"] = value;
            }
        }

        public int SoftWare_Version
        {
            get
            {
                return Convert.ToInt32(this.Tables["Project_Base_Info"].Rows[0]["SoftWare_Version"]);
            }
            set
            {
                this.Tables["Project_Base_Info"].Rows[0]["SoftWare_Version"] = value;
            }
        }

        public int HardWare_Version
        {
            get
            {
                return Convert.ToInt32(this.Tables["Project_Base_Info"].Rows[0]["HardWare_Version"]);
            }
            set
            {
                this.Tables["Project_Base_Info"].Rows[0]["HardWare_Version"] = value;
            }
        }

        public String Remark
        {
            get
            {
                return this.Tables["Project_Base_Info"].Rows[0]["Remark"].ToString();
            }
            set
            {
                this.Tables["Project_Base_Info"].Rows[0]["Remark"] = value;
            }
        }

        /// <summary>
        /// Block_Count and Boot_Block_Count are row counts, so they bound the zero-based rowid that
        /// getBlock64 and getBootBlock64 accept.
        /// </summary>
        public int Block_Count
        {
            get
            {
                return this.Tables["Block_Table"].Rows.Count;
            }
        }

        public int Boot_Block_Count
        {
            get
            {
                return this.Tables["Boot_Block_Table"].Rows.Count;
            }
        }

        public UpdataSet()
        {

            #region 定义Project_Base_Info

            DataTable dataTable = new DataTable("Project_Base_Info");

            DataColumn dataColumn = new DataColumn("Target_Hardware",
                                                   Type.GetType("System.String"));
            // These defaults fill the single row added below, so the info getters return empty
            // strings and 0 before anything is set.
            dataColumn.DefaultValue = "";
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("SoftWare_Version", Type.GetType("System.Int32"));
            dataColumn.DefaultValue = 0;
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("HardWare_Version", Type.GetType("System.Int32"));
            dataColumn.DefaultValue = 0;
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("Remark", Type.GetType("System.String"));
            dataColumn.DefaultValue = "";
            dataTable.Columns.Add(dataColumn);

            DataRow dataRow = dataTable.NewRow();
            dataTable.Rows.Add(dataRow);

            this.Tables.Add(dataTable);

            #endregion

            #region 定义Block_Table

            dataTable = new DataTable("Block_Table");

            dataColumn = new DataColumn("Block_Address", Type.GetType("System.Int32"));
            // Block columns default to DBNull, so rows read by the getters and checkData should
            // come from Block_Insert or Boot_Block_Insert, which fill every column.
            dataColumn.DefaultValue = DBNull.Value;
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("Block_Length", Type.GetType("System.Int32"));
            dataColumn.DefaultValue = DBNull.Value;
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("Block_Data", Type.GetType("System.Byte[]"));
            dataColumn.DefaultValue = DBNull.Value;
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("Block_Chk", Type.GetType("System.Byte"));
            dataColumn.DefaultValue = DBNull.Value;
            dataTable.Columns.Add(dataColumn);

            this.Tables.Add(dataTable);
            #endregion

            #region 定义Boot_Block_Table

            dataTable = new DataTable("Boot_Block_Table");

            dataColumn = new DataColumn("Boot_Block_Address", Type.GetType("System.Int32"));
            dataColumn.DefaultValue = DBNull.Value;
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("Boot_Block_Length", Type.GetType("System.Int32"));
            dataColumn.DefaultValue = DBNull.Value;
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("Boot_Block_Data", Type.GetType("System.Byte[]"));
            dataColumn.DefaultValue = DBNull.Value;
            dataTable.Columns.Add(dataColumn);

            dataColumn = new DataColumn("Boot_Block_Chk", Type.GetType("System.Byte"));
            dataColumn.DefaultValue = DBNull.Value;
            dataTable.Columns.Add(dataColumn);

            this.Tables.Add(dataTable);
            #endregion
        }


        /// <summary>
        /// Adds one row per call with no check for duplicate addresses. data is stored as given,
        /// while getBlock64 and checkData pass it through JhEncrypt.Decrypt, so chk has to match
        /// the decrypted bytes, not the stored ones.
        /// </summary>
        public void Block_Insert(uint address, int length, byte[] data, byte chk)
        {
            DataTable dt = this.Tables["Block_Table"];

            DataRow dr = dt.NewRow();
            dr["Block_Address"] = address;
            dr["Block_Length"] = length;
            dr["Block_Data"] = data;
            dr["Block_Chk"] = chk;

            dt.Rows.Add(dr);
        }

        /// <summary>
        /// Same layout and rules as Block_Insert, applied to Boot_Block_Table.
        /// </summary>
        public void Boot_Block_Insert(uint address, int length, byte[] data, byte chk)
        {
            DataTable dt = this.Tables["Boot_Block_Table"];

            DataRow dr = dt.NewRow();
            dr["Boot_Block_Address"] = address;
            dr["Boot_Block_Length"] = length;
            dr["Boot_Block_Data"] = data;
            dr["Boot_Block_Chk"] = chk;

            dt.Rows.Add(dr);
        }


        /// <summary>
        /// rowid is a zero-based row index, not a block address; an index past the last row throws.
        /// </summary>
        public byte[] getBlock64(int rowid)
        {
            return JhEncrypt.Decrypt((byte[])this.Tables["Block_Table"].Rows[rowid]["Block_Data"]); 
        }

        public byte[] getBootBlock64(int rowid)
        {
            return JhEncrypt.Decrypt((byte[])this.Tables["Boot_Block_Table"].Rows[rowid]["Boot_Block_Data"]);
        }

        /// <summary>
        /// A block passes when chk equals the XOR of all its decrypted bytes, since XORing chk in
        /// then yields 0. For bytes 01 02 04 the XOR is 07, so a stored chk of 07 passes and any
        /// other value fails. Block_Table is checked first, the first mismatch returns false, and
        /// empty tables give true.
        /// </summary>
        public Boolean checkData()
        {
            DataTable block_dt = this.Tables["Block_Table"];

            if (block_dt.Rows.Count != 0)
            {
                for (int i = 0; i < block_dt.Rows.Count; i++)
                {
                    byte[] data_block = JhEncrypt.Decrypt((byte[])block_dt.Rows[i]["Block_Data"]);
                    byte chk_temp = 0x00;

                    for (int j = 0; j < data_block.Length; j++)
                    {
                        chk_temp ^= data_block[j];
                    }

                    chk_temp ^= (byte)block_dt.Rows[i]["Block_Chk"];

                    if (chk_temp != 0) return false;
                }
            }

            DataTable boot_block_dt = this.Tables["Boot_Block_Table"];

            for (int i = 0; i < boot_block_dt.Rows.Count; i++)
            {
                byte[] data_boot_block = JhEncrypt.Decrypt((byte[])boot_block_dt.Rows[i]["Boot_Block_Data"]);
                byte chk_temp = 0x00;

                for (int j = 0; j < data_boot_block.Length; j++)
                {
                    chk_temp ^= data_boot_block[j];
                }

                chk_temp ^= (byte)boot_block_dt.Rows[i]["Boot_Block_Chk"];

                if (chk_temp != 0) return false;
            }

            return true;
        }
    }

    public class Utility
    {
        static public String GetAddress(uint address)
        {
            // Pads the hex digits to six and splits them into three byte groups: 74565 gives
            // "12345", then "012345", then "0x01,0x23,0x45". The grouping holds only for six
            // digits or fewer, and addresses above int.MaxValue yield the error text from
            // ConvertHex.
            return Utility.ConvertHex(address.ToString()).PadLeft(6, '0').Insert(0, "0x").Insert(4, ",0x").Insert(9, ",0x");
        }
        //================================================
        static public String ConvertHex(String value)
        {
            // Builds the digits by repeated division by 16, prepending each remainder: "300" gives
            // remainder 12 ("C") leaving 18, then 2 leaving 1, so "12C". Text that int.Parse
            // rejects returns the error string instead.
            String strHex = String.Empty;
            try
            {
                while (int.Parse(value) >= 16)
                {
                    int intData = int.Parse(value);
                    strHex = GetHexChar((intData % 16).ToString()) + strHex;

                    value = Math.Floor(Convert.ToDouble(intData / 16)).ToString();
                }
                strHex = GetHexChar(value) + strHex;
            }
            catch
            {
                strHex = "###Valid Value!###";
            }

            return strHex;
        }
        //================================================
        static public String ConvertHex(int value)
        {
            // Gives "0x" plus two hex digits for 0 to 255, for example 171 becomes "0xAB"; larger
            // values give an empty string.
            if (value > 255) return "";
            return "0x" + GetHexChar((value / 16).ToString()) + GetHexChar((value % 16).ToString());
        }

        static public String GetHexChar(String value)
        {
            // Maps "10" to "15" onto A to F and returns any other text unchanged, so the digits
            // "0" to "9" pass through as they are.
            String strHex = String.Empty;

            switch (value)
            {
                case "10":
                    strHex = "A";
                    break;
                case "11":
                    strHex = "B";
                    break;
                case "12":
                    strHex = "C";
                    break;
                case "13":
                    strHex = "D";
                    break;
                case "14":
                    strHex = "E";
                    break;
                case "15":
                    strHex = "F";
                    break;
                default:
                    strHex = value;
                    break;
            }

            return strHex;
        }

        static public byte[] Integer_To_Byte(uint value)
        {
            // Splits value into four bytes, most significant first: 0x12345678 gives 12 34 56 78.
            // Each masked and shifted part is at most 255, so Convert.ToByte cannot overflow.
            return new byte[]{Convert.ToByte((value & 0xFF000000) >> 24),
                                 Convert.ToByte((value & 0x00FF0000) >> 16),
                                 Convert.ToByte((value & 0x0000FF00) >> 8),
                                 Convert.ToByte((value & 0x000000FF) >> 0)};

        }

        /// <summary>
        /// Offset of a WAV's "data" chunk header, found by walking the chunks from "fmt " at 12, each
        /// an 8-byte header and its size padded to even. A file without one throws once the walk
        /// passes its end.
        /// </summary>
        static public int WavDataChunkOffset(byte[] wav)
        {
            int offset = 12;
            while (System.Text.Encoding.Default.GetString(wav, offset, 4) != "data")
            {
                // Skips the 8-byte header plus the size rounded up to even: a size of 16 at offset
                // 12 moves to 36, and a size of 17 adds 18. BitConverter reads the size in the
                // machine's byte order.
                offset += 8 + (int)((BitConverter.ToUInt32(wav, offset + 4) + 1) & ~1u);
            }
            return offset;
        }

        static public void AppendArray(ref byte[] array1, ref byte[] array2)
        {
            // The length is saved before Resize, because it marks where array2 is copied; array1
            // ends up referring to a new, longer array, while array2 is left unchanged.
            int array1_length = array1.Length;
            Array.Resize<byte>(ref array1, array1_length + array2.Length);
            Array.Copy(array2, 0, array1, array1_length, array2.Length);
        }
    }


}
