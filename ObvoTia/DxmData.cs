/*
 * Holds a project image as a DataSet with three tables: a base-info table read through row 0, and
 * two block tables (main and boot). Each block row carries an address, a length, a data array and
 * a one-byte checksum. Rows come from an XML file through OpenProject, or from Block_Insert and
 * Boot_Block_Insert. Block data is passed through JhEncrypt.Decrypt before it is checked by
 * checkData or printed.
 */
using System;
using System.Data;
using NorveTix;

namespace ObvoTia
{
    public class DxmData : DataSet
    {
        /// <summary>
        /// Builds only the schema and adds no row to Project_Base_Info. The base-info properties
        /// index Rows[0], so they throw until ReadXml or other code supplies that row.
        /// </summary>
        public DxmData()
        {
            //    Project_Base_Info
            DataTable table = new DataTable("Project_Base_Info");
            DataColumn column = new DataColumn("Target_Hardware", Type.GetType("System.String"));
            column.DefaultValue = "";
            table.Columns.Add(column);
            column = new DataColumn("SoftWare_Version", Type.GetType("System.Int32"));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("HardWare_Version", Type.GetType("System.Int32"));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Dealer_ID", Type.GetType("System.String"));
            // Unlike the other text columns, this one defaults to DBNull. DBNull converts to "" in
            // ToString, so the Dealer_ID getter treats an unset value as empty and returns "255".
            column.DefaultValue = System.DBNull.Value;
            table.Columns.Add(column);
            column = new DataColumn("Remark", Type.GetType("System.String"));
            column.DefaultValue = "";
            table.Columns.Add(column);
            this.Tables.Add(table);

            //    Block_Table
            table = new DataTable("Block_Table");
            // All four block columns default to DBNull, so each row needs every field set
            // explicitly, as Block_Insert does.
            column = new DataColumn("Block_Address", Type.GetType("System.Int32"));
            column.DefaultValue = System.DBNull.Value;
            table.Columns.Add(column);
            column = new DataColumn("Block_Length", Type.GetType("System.Int32"));
            column.DefaultValue = System.DBNull.Value;
            table.Columns.Add(column);
            column = new DataColumn("Block_Data", Type.GetType("System.Byte[]"));
            column.DefaultValue = System.DBNull.Value;
            table.Columns.Add(column);
            column = new DataColumn("Block_Chk", Type.GetType("System.Byte"));
            column.DefaultValue = System.DBNull.Value;
            table.Columns.Add(column);
            this.Tables.Add(table);

            //    Boot_Block_Table
            table = new DataTable("Boot_Block_Table");
            column = new DataColumn("Boot_Block_Address", Type.GetType("System.Int32"));
            column.DefaultValue = System.DBNull.Value;
            table.Columns.Add(column);
            column = new DataColumn("Boot_Block_Length", Type.GetType("System.Int32"));
            column.DefaultValue = System.DBNull.Value;
            table.Columns.Add(column);
            column = new DataColumn("Boot_Block_Data", Type.GetType("System.Byte[]"));
            column.DefaultValue = System.DBNull.Value;
            table.Columns.Add(column);
            column = new DataColumn("Boot_Block_Chk", Type.GetType("System.Byte"));
            column.DefaultValue = System.DBNull.Value;
            table.Columns.Add(column);
            this.Tables.Add(table);

        }

        public string Target_Hardware
        {
            // Returns the stored text without decoding, and the setter stores the value as given.
            // PrintBaseinfo runs this value through JhEncrypt.Decrypt for display.
            get { return Tables["Project_Base_Info"].Rows[0]["Target_Hardware"].ToString(); }
            set { this.Tables["Project_Base_Info"].Rows[0]["Target_Hardware"] = value; }
        }
        public string Dealer_ID
        {
            get
            {
                string d = Tables["Project_Base_Info"].Rows[0]["Dealer_ID"].ToString();
                // Empty text, including DBNull, yields the fixed "255". Any other value is
                // returned decoded.
                if (d.Length > 0 && !d.Equals(""))
                    return JhEncrypt.Decrypt(d);
                else
                    return "255";
            }
        }
        public int SoftWare_Version
        {
            get { return Convert.ToInt32(Tables["Project_Base_Info"].Rows[0]["SoftWare_Version"]); }
            set { this.Tables["Project_Base_Info"].Rows[0]["SoftWare_Version"] = value; }
        }
        public int HardWare_Version
        {
            get { return Convert.ToInt32(Tables["Project_Base_Info"].Rows[0]["HardWare_Version"]); }
            set { this.Tables["Project_Base_Info"].Rows[0]["HardWare_Version"] = value; }
        }
        public string Remark
        {
            get { return Tables["Project_Base_Info"].Rows[0]["Remark"].ToString(); }
            set { this.Tables["Project_Base_Info"].Rows[0]["Remark"] = value; }
        }

        public int Block_Count
        {
            // Also the exclusive upper bound for the rowid passed to getBlock64.
            get { return Tables["Block_Table"].Rows.Count; }
        }
        public int Boot_Block_Count
        {
            get { return Tables["Boot_Block_Table"].Rows.Count; }
        }
        #region Private
        // Decode File
        public void OpenProject(string filename)
        {
            // ReadXml adds rows to the existing tables, so clearing first stops a second open from
            // appending to the previous project's rows. The table schema itself is kept.
            for (int i = 0; i < this.Tables.Count; i++)
                this.Tables[i].Rows.Clear();
            ReadXml(filename);
        }

        // Table Method
        public void Block_Insert(UInt32 address, int length, byte[] data, byte chk)
        {
            // The address parameter is UInt32 but the column is Int32, so values above
            // Int32.MaxValue cannot be stored. Data is stored exactly as passed and is later
            // decoded by getBlock64. For checkData to pass, chk must equal the XOR of the decoded
            // bytes.
            DataTable table = Tables["Block_Table"];
            DataRow row = table.NewRow();
            row["Block_Address"] = address;
            row["Block_Length"] = length;
            row["Block_Data"] = data;
            row["Block_Chk"] = chk;
            table.Rows.Add(row);
        }

        public void Boot_Block_Insert(UInt32 address, int length, byte[] data, byte chk)
        {
            // Mirrors Block_Insert for the boot-block table.
            DataTable table = Tables["Boot_Block_Table"];
            DataRow row = table.NewRow();
            row["Boot_Block_Address"] = address;
            row["Boot_Block_Length"] = length;
            row["Boot_Block_Data"] = data;
            row["Boot_Block_Chk"] = chk;
            table.Rows.Add(row);
        }
        #endregion
        #region Public

        public byte[] getBlock64(int rowid)
        {
            // The rowid must lie in 0..Block_Count-1. The cell must hold a byte array, or the cast
            // fails.
            return JhEncrypt.Decrypt((byte[])Tables["Block_Table"].Rows[rowid]["Block_Data"]);
        }

        public byte[] getBootBlock64(int rowid)
        {
            return JhEncrypt.Decrypt((byte[])Tables["Boot_Block_Table"].Rows[rowid]["Boot_Block_Data"]);
        }

        public bool checkData()
        {
            DataTable table = Tables["Block_Table"];
            if (table.Rows.Count > 0)
            {
                for (int i = 0; i < table.Rows.Count; i++)
                {
                    // Each main block is decoded before its bytes are folded into a running XOR.
                    byte[] blockdata = JhEncrypt.Decrypt((byte[])table.Rows[i]["Block_Data"]);
                    byte ck = 0x00;
                    for (int j = 0; j < blockdata.Length; j++)
                        ck ^= blockdata[j];
                    // Folding the stored checksum into the XOR leaves zero only when the checksum
                    // equals the XOR of all decoded bytes. For example, bytes 0x12 and 0x34 XOR to
                    // 0x26, so a Block_Chk of 0x26 gives 0 and passes. Empty data XORs to 0, so
                    // its checksum must be 0.
                    ck ^= ((byte)(table.Rows[i]["Block_Chk"]));
                    // Stops at the first mismatch, and later rows, including every boot block, go
                    // unchecked.
                    if (ck != 0x00)
                        return false;
                }
            }
            
            // Boot blocks are checked only after every main block passed. Empty tables add no
            // failure, so a project with no blocks returns true.
            table = Tables["Boot_Block_Table"];
            for (int i = 0; i < table.Rows.Count; i++)
            {
                byte[] blockdata = JhEncrypt.Decrypt((byte[])table.Rows[i]["Boot_Block_Data"]);
                byte ck = 0x00;
                for (int j = 0; j < blockdata.Length; j++)
                    ck ^= blockdata[j];
                ck ^= ((byte)(table.Rows[i]["Boot_Block_Chk"]));
                if (ck != 0x00)
                    return false;
            }
            return true;
        }
        /// <summary>
        /// 清除所有資料
        /// </summary>
        public void ClearData()
        {
            // Removes rows but keeps tables and columns. Afterwards the base-info properties throw
            // until a row exists again.
            for (int i = 0; i < this.Tables.Count; i++)
                this.Tables[i].Rows.Clear();
        }
        #endregion

        #region Print
        public string PrintBaseinfo
        {
            get
            {
                string tr = "";
                tr += string.Format("Base infomation.\n-----------------------------------------------------------\n");
                // Target_Hardware and Remark are decoded here, while their property getters return
                // the stored form.
                tr += string.Format("{0,-20} : {1}\n", "Target_Hardware", JhEncrypt.Decrypt(Target_Hardware));
                tr += string.Format("{0,-20} : {1}\n", "HardWare_Version", HardWare_Version);
                tr += string.Format("{0,-20} : {1}\n", "SoftWare_Version", SoftWare_Version);
                tr += string.Format("{0,-20} : {1}\n", "Dealer_ID", Dealer_ID);
                tr += string.Format("{0,-20} : {1}\n", "Remark", JhEncrypt.Decrypt(Remark));
                tr += string.Format("{0,-20} : {1}\n", "Boot_Block_Count", Boot_Block_Count);
                tr += string.Format("{0,-20} : {1}\n", "Block_Count", Block_Count);
                return tr;
            }
        }
        public string PrintBootBlock
        {
            get
            {
                string tr = "";
                tr += string.Format("Total {0} Boot block.\n-----------------------------------------------------------\n", Tables["Boot_Block_Table"].Rows.Count);
                for (int i = 0; i < Tables["Boot_Block_Table"].Rows.Count; i++)
                {
                    DataRow row = Tables["Boot_Block_Table"].Rows[i];
                    // The address is printed as 8 hex digits, the length right-aligned in 4
                    // columns and the checksum as 2 hex digits right-aligned in 6. For example,
                    // address 4096, length 64 and checksum 0x3C print as "0x00001000 : [  64] -
                    // 3C-" followed by the decoded bytes.
                    tr += string.Format("0x{0,0:X8} : [{1,4:d}] -{2,6:X2}-  {3}\n",
                        Convert.ToInt32(row["Boot_Block_Address"]), Convert.ToUInt32(row["Boot_Block_Length"]), Convert.ToByte(row["Boot_Block_Chk"]), PrintByte(getBootBlock64(i)));
                }
                return tr;
            }
        }
        public string PrintBlock
        {
            get
            {
                string tr = "";
                tr += string.Format("Total {0} Main block.\n-----------------------------------------------------------\n", Tables["Block_Table"].Rows.Count);
                for (int i = 0; i < Tables["Block_Table"].Rows.Count; i++)
                {
                    DataRow row = Tables["Block_Table"].Rows[i];
                    // The row index i doubles as the getBlock64 argument, so the printed bytes
                    // belong to this same row.
                    tr += string.Format("0x{0,0:X8} : [{1,4:d}] -{2,6:X2}-  {3}\n",
                        Convert.ToInt32(row["Block_Address"]), Convert.ToUInt32(row["Block_Length"]), Convert.ToByte(row["Block_Chk"]), PrintByte(getBlock64(i)));
                }
                return tr;
            }
        }
        #endregion

        private string PrintByte(object o)
        {
            string s = "";
            byte ck = 0x00;
            try
            {
                // A null or non-array argument throws inside the try and is swallowed. The result
                // is then an empty byte list with "Verify = 00".
                byte[] b = (byte[])o;
                for (int i = 0; i < b.Length; i++)
                {
                    if (s != "")
                        s += " ";
                    s += b[i].ToString("X2");
                    // This is the same running XOR that checkData computes, so Verify equals the
                    // row's stored checksum exactly when that row passes checkData.
                    ck ^= b[i];
                }
            }
            catch { }
            // For example, bytes {0x0A, 0xFF} give "0A FF   Verify = F5", since 0x0A XOR 0xFF is
            // 0xF5.
            return s + "   Verify = " + ck.ToString("X2");
        }
    }
}
