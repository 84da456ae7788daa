/*
 * Holds one sound project in memory as a DataSet of nine tables: base info, slots, nodes,
 * connectors, connector paths, judgments, actions, random CVs and sound files. The constructors
 * build the schema and fill in defaults. Typed wrappers such as Sound_Slot, Sound_Node and
 * SoundFileTools are built over single rows. Slots, sound files and random CVs are cached in
 * private fields that Reset clears. Projects load and save as XML, either directly or on a worker
 * thread, and report through events. WAV files are checked and imported, and the builder methods
 * lay slots, nodes, connectors, CV values and optional sound data out in one byte image.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using DorteLor._80XX;
using NorveTix;
using DorteLor._53XX;
using DorteLor.Data.Services;
using DorteLor.Data.Dtos;
using DorteLor.Data.Enums;

namespace DorteLor
{
    /// <summary>
    /// Every table is reached by its TABLE_LIST name, so InitDataTableColumn must run before any
    /// property or method here. Each wrapper gets its DataRow plus this dataset, which lets it
    /// reach the other tables.
    /// </summary>
    public class SoundProjectDataSet : DataSet
    {
        /// <summary>
        /// The add and delete paths pass the new or removed file ID as sender and true on success.
        /// On failure they pass null, false and a message.
        /// </summary>
        public delegate void YSoundProjectDataSetHandler(object sender,bool success, string message);
        /// <summary>
        /// Raised with (this, file name, true) after a successful read, or with (this, exception
        /// message, false) when reading throws. Under OpenProjectAsync it runs on the worker
        /// thread.
        /// </summary>
        public event SoundProjectEventHandler OnLoad;
        /// <summary>
        /// Raised the same way as OnLoad but by Savefile. Under SaveProjectAsync handlers run on
        /// the worker thread.
        /// </summary>
        public event SoundProjectEventHandler OnSave;
        public Sound_Slot CurrentSlot;
        /// <summary>
        /// Shared by the open and save paths. The public entry points set it, and Openfile or
        /// Savefile read it when they run, so a later call made before a worker starts changes that
        /// worker's target.
        /// </summary>
        private string file_name;
        /// <summary>
        /// Raised by the file-adding methods and by isSoundFull when the capacity check fails.
        /// </summary>
        public event YSoundProjectDataSetHandler SoundFileAddCompleted;
        public event YSoundProjectDataSetHandler SoundFileDeleteCompleted;
        #region basic packaging>>dataset
        #region basicinfo
        /// <summary>
        /// Kept encrypted in the base-info row through JhEncrypt; the getter decrypts and the
        /// setter encrypts. A DBNull cell turns into an empty string through ToString, so an unset
        /// dealer, as after InitDataTableData, reads back as "255". Both accessors need row 0 of
        /// the base-info table to exist.
        /// </summary>
        public string Dealer_ID
        {
            get
            {
                string dealerID = Tables[TABLE_LIST.TABLE_BASE_INFO].Rows[0]["Dealer_ID"].ToString();
                if (dealerID.Length > 0&& !dealerID.Equals(""))
                {
                    return JhEncrypt.Decrypt(dealerID);
                }
                else
                {
                    return "255";
                }
            }
            set
            {
                Tables[TABLE_LIST.TABLE_BASE_INFO].Rows[0]["Dealer_ID"] = JhEncrypt.Encrypt(value.ToString());
            }
        }
        /// <summary>
        /// The column allows DBNull, and DBNull.ToString() gives an empty string, so a missing
        /// value reads as 1. Only InitDataTableData or a loaded XML file sets the value.
        /// </summary>
        public int HardWare_Version
        {
            get 
            {
                string hardwareVersion = Tables[TABLE_LIST.TABLE_BASE_INFO].Rows[0]["HardWare_Version"].ToString();
                if (hardwareVersion.Length > 0 && !hardwareVersion.Equals(""))
                {
                    return Convert.ToInt32(hardwareVersion);
                }
                else
                {
                    return 1;
                }
                
            }
        }
        /// <summary>
        /// This is a direct cast, so a DBNull cell throws InvalidCastException. InitDataTableData
        /// fills it with the module's numeric enum value as text.
        /// </summary>
        public string Decoder_Name
        {
            get
            {
                return (string)Tables[TABLE_LIST.TABLE_BASE_INFO].Rows[0]["Decoder_Name"];
            }
        }
        public int SoftWare_Version
        {
            // This is a direct unboxing cast, so the cell must hold an int and not DBNull.
            get { return (int)Tables[TABLE_LIST.TABLE_BASE_INFO].Rows[0]["SoftWare_Version"]; }
        }
        public string Sound_Name
        {
            get 
            {
                return (string)Tables[TABLE_LIST.TABLE_BASE_INFO].Rows[0]["Sound_Name"];
            }
        }
        /// <summary>
        /// InitDataTableData stores 0xFFFFFFFF (4294967295) here. The column is UInt64, so that
        /// value fits well below the column's maximum.
        /// </summary>
        public UInt64 Sound_Mac_ID
        {
            get { return (UInt64)Tables[TABLE_LIST.TABLE_BASE_INFO].Rows[0]["Sound_Mac_ID"];}
        }
        /// <summary>
        /// Unlike the properties above, this one checks that the base-info table exists and has
        /// exactly one row, and falls back to DIESEL otherwise. The value is stored as a Byte and
        /// converted back to the enum, and an empty or DBNull cell also gives DIESEL.
        /// </summary>
        public Engine_Type Engine_Type
        {
            get
            {
                if (Tables.Contains(TABLE_LIST.TABLE_BASE_INFO)&&Tables[TABLE_LIST.TABLE_BASE_INFO].Rows.Count==1)
                {
                    string engineType= Tables[TABLE_LIST.TABLE_BASE_INFO].Rows[0]["Engine_Type"].ToString();
                    if (engineType.Length > 0 && !engineType.Equals(""))
                    {
                        return (Engine_Type)Convert.ToByte(engineType);
                    }
                    else
                    {
                        return Engine_Type.DIESEL;
                    }
                }
                else
                {
                    return Engine_Type.DIESEL;
                }
            }
        }
        /// <summary>
        /// Reads the column named "Decoder_Moudle", spelled exactly as the schema creates it. It
        /// falls back to DCC8004 when the base-info row is missing or duplicated.
        /// </summary>
        public Decoder_Module Decoder_Module
        {
            get 
            {
                if (Tables.Contains(TABLE_LIST.TABLE_BASE_INFO) && Tables[TABLE_LIST.TABLE_BASE_INFO].Rows.Count == 1)
                {
                    return (Decoder_Module)Tables[TABLE_LIST.TABLE_BASE_INFO].Rows[0]["Decoder_Moudle"];
                }
                else
                {
                    return Decoder_Module.DCC8004;
                }
            }
        }


        /// <summary>
        /// The system region size plus every sound file's length. isSoundFull and AddSoundFile
        /// compare this kind of total against Total_Size.
        /// </summary>
        public int Current_Size
        {
            get { return SoundFile_Size + SystemFile_Size; }
        }
        /// <summary>
        /// Goes through SoundFiles, so the first call builds the cache, and every index access
        /// returns a fresh array copy. Example: three files of 10000, 20000 and 5000 bytes add up
        /// to 35000. The sum is an int.
        /// </summary>
        public int SoundFile_Size
        {
            get 
            {
                int size = 0;
                for(int i=0;i<SoundFiles.Length;i++)
                {
                    size +=Convert.ToInt32(SoundFiles[i].File_Length);
                }
                return size;
            }
        }
        /// <summary>
        /// 128 * 1024 = 131072 bytes = 0x20000. This fixed region comes before the sound data in
        /// the image, which is why sound addresses start at 0x98020000 when the image base is
        /// 0x98000000.
        /// </summary>
        public int SystemFile_Size
        {
            get { return 128*1024; }
        }
        /// <summary>
        /// Maps the decoder module to a Flash_Size member and returns that member's numeric value.
        /// Callers compare the result against byte counts.
        /// </summary>
        public int Total_Size
        {
            get 
            {
                
                Flash_Size fz;
                // The >= 8003 test comes first, so DCC8004 maps to DCC128 and every other module
                // at 8003 or above maps to DCC256. Values from 6003 to 6008 map to DCC64. Anything
                // else, such as a module below 6003 or between 6009 and 8002, maps to DCC32.
                if ((UInt16)Decoder_Module>=8003)
                {
                    if (Decoder_Module==Decoder_Module.DCC8004)
                    {
                        fz = Flash_Size.DCC128;
                    }
                    else
                    {
                        fz = Flash_Size.DCC256;
                    }
                }
                else if((UInt16)Decoder_Module>=6003 && (UInt16)Decoder_Module<=6008)
                {
                    fz = Flash_Size.DCC64;
                }
                else
                {
                    fz = Flash_Size.DCC32;
                }

                return Convert.ToInt32(fz);
            }
        }
        #endregion
        #region RandomCV
        /// <summary>
        /// Looking up a DataTableCollection by name gives null for a missing table, so this returns
        /// 0 rather than throwing.
        /// </summary>
        public int RandomCVCount
        {
            get
            {
                if (Tables[TABLE_LIST.TABLE_RANDOM_CV] != null)
                    return Tables[TABLE_LIST.TABLE_RANDOM_CV].Rows.Count;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Built once from the rows and then kept. Rows added to the random-CV table afterwards do
        /// not appear until Reset sets the cache back to null.
        /// </summary>
        public Random_CV[] RandomCV
        {
            get
            {
                if (PrivateRandomCV == null)
                {
                    PrivateRandomCV = new Random_CV[RandomCVCount];
                    for (int i = 0; i < RandomCVCount; i++)
                    {
                        Random_CV row = new Random_CV(Tables[TABLE_LIST.TABLE_RANDOM_CV].Rows[i], this);
                        PrivateRandomCV[i] = row;
                    }
                }
               
                return PrivateRandomCV;
            }
        }
        #endregion
        /// <summary>
        /// Goes through the typed properties, so a missing or DBNull base-info value throws here.
        /// {0,10} right-aligns each value in a 10-character field.
        /// </summary>
        public string PrintBaseinfo
        {
            get
            {
                string strPrint = "" ;
                strPrint += string.Format("Base infomation.\n-----------------------------------------------------------\n");
                strPrint += string.Format("Decoder Module : {0,10}.\n", Decoder_Module);
                strPrint += string.Format("Flash size : {0,10}.\n", Total_Size);
                strPrint += string.Format("Soft version : {0,10}.\n", SoftWare_Version);
                strPrint += string.Format("Engine type : {0,10}.\n", Engine_Type);
                strPrint += string.Format("Decoder name : {0,10}.\n", Decoder_Name);
                strPrint += string.Format("Sound Name : {0,10}.\n", Sound_Name);
                strPrint += string.Format("Sound MAC ID : {0,10}.\n", Sound_Mac_ID);
                strPrint += string.Format("Sound file count : {0,10}.\n", SoundFileCount);
                strPrint += string.Format("Random CV count : {0,10}.\n", RandomCVCount);
                return strPrint;
            }
        }
        /// <summary>
        /// Reads cells by position: 0 is Slot_ID, 1 is Slot_Priority and 2 is Slot_StartNode,
        /// following the schema's column order.
        /// </summary>
        public string PrintSlot
        {
            get 
            {
                string strPrint = "";
                strPrint += string.Format("Total {0} sound slots.\n-----------------------------------------------------------\n", Tables[TABLE_LIST.TABLE_SLOT].Rows.Count);
                strPrint += string.Format("{0,15}{1,15}{2,15}{3,15}\n", "Slot_ID", "Priority", "StartNode", "Is_Use");
                for (int i = 0; i < Tables[TABLE_LIST.TABLE_SLOT].Rows.Count; ++i)
                {
                    DataRow row = Tables[TABLE_LIST.TABLE_SLOT].Rows[i];
                    // The last printed column is bit 0 of the priority byte, not the Is_Use
                    // column, so a priority of 3 prints "true". The d2 format pads Slot_ID to two
                    // digits, so 3 prints as "03".
                    strPrint += string.Format("{0,15:d2}{1,15:d}{2,15:d}{3,15} \n",
                        Convert.ToByte(row[0])
                        , Convert.ToUInt32(row[1])
                        , Convert.ToUInt16(row[2])
                        , (Convert.ToByte(row[1]) & 1) > 0 ? "true" : "false"
                        );
                }
                return strPrint;
            }
        }
        /// <summary>
        /// Positions 0 through 11 follow the node schema's column order. The final Start_Address
        /// column is not printed.
        /// </summary>
        public string PrintNode
        {
            get
            {
                string strPrint = "";
                strPrint += string.Format("Total {0} sound nodes.\n-----------------------------------------------------------\n", Tables[TABLE_LIST.TABLE_NODE].Rows.Count);
                strPrint += string.Format("{0,15}{1,15}{2,15}{3,15}{4,15}{5,15}{6,15}{7,15}{8,15}{9,15}{10,15}{11,15}\n", "Node_ID", "Slot_ID", "Node_Type", "File_ID", "Node_Config", "Repeat_Amount", "Sound_Volume", "Node_X", "Node_Y", "Node_W", "Node_H", "Node_Name");
                for (int i = 0; i < Tables[TABLE_LIST.TABLE_NODE].Rows.Count; ++i)
                {
                    DataRow row = Tables[TABLE_LIST.TABLE_NODE].Rows[i];
                    // File_ID goes through ToString rather than a numeric format. The four
                    // geometry columns use the default fixed-point format, so the default width 80
                    // prints as "80.00".
                    strPrint += string.Format("{0,15:d}{1,15:d}{2,15:d}{3,15}{4,15:d}{5,15:d}{6,15:d}{7,15:f}{8,15:f}{9,15:f}{10,15:f}{11,15} \n",
                        Convert.ToUInt16(row[0])
                        , Convert.ToByte(row[1])
                        , Convert.ToByte(row[2])
                        , row[3].ToString()
                        , Convert.ToUInt32(row[4])
                        , Convert.ToUInt32(row[5])
                        , Convert.ToUInt32(row[6])
                        , Convert.ToDouble(row[7])
                        , Convert.ToDouble(row[8])
                        , Convert.ToDouble(row[9])
                        , Convert.ToDouble(row[10])
                        , row[11].ToString()
                        );
                }
                return strPrint;
            }
        }
        /// <summary>
        /// Positions follow the connector schema order up to OUT_Node_ID. The node IDs are read as
        /// Int16, so the default -1 prints as -1.
        /// </summary>
        public string PrintConnector
        {
            get
            {
                string strPrint = "";
                strPrint += string.Format("Total {0} node connectors.\n-----------------------------------------------------------\n", Tables[TABLE_LIST.TABLE_CONNECTOR].Rows.Count);
                strPrint += string.Format("{0,15}{1,15}{2,15}{3,15}{4,15}{5,15}\n", "Connector_ID", "Connector_Type", "Node_ID", "Node_Index_ID", "Slot_ID","OUT_Node_ID");
                for (int i = 0; i < Tables[TABLE_LIST.TABLE_CONNECTOR].Rows.Count; ++i)
                {
                    DataRow row = Tables[TABLE_LIST.TABLE_CONNECTOR].Rows[i];
                    strPrint += string.Format("{0,15:d}{1,15:d}{2,15}{3,15:d}{4,15:d}{5,15:d} \n",
                        Convert.ToUInt16(row[0])
                        , Convert.ToByte(row[1])
                        , Convert.ToInt16(row[2])
                        , Convert.ToByte(row[3])
                        , Convert.ToByte(row[4])
                        , Convert.ToInt16(row[5])
                        );
                }
                return strPrint;
            }
        }
        /// <summary>
        /// The judgment schema has no Parameter_Type column. The printout splits the Operation_Type
        /// byte instead: the low 7 bits show as the operation, and bit 7 shows as True/False under
        /// "Parameter_Type".
        /// </summary>
        public string PrintJudgment
        {
            get
            {
                string strPrint = "";
                strPrint += string.Format("Total {0} node judgment.\n-----------------------------------------------------------\n", Tables[TABLE_LIST.TABLE_JUDGMENT].Rows.Count);
                strPrint += string.Format("{0,15}{1,15}{2,15}{3,15}{4,15}{5,15}\n", "Judgment_ID", "Connector_ID", "Register_Type","Operation_Type", "Parameter_Type", "Parameter_Value");
                for (int i = 0; i < Tables[TABLE_LIST.TABLE_JUDGMENT].Rows.Count; ++i)
                {
                    DataRow row = Tables[TABLE_LIST.TABLE_JUDGMENT].Rows[i];
                    // Example: an Operation_Type of 0x85 prints 5 and True, and 0x05 prints 5 and
                    // False. Parameter_Value is converted with Convert.ToUInt16, which throws for
                    // values outside 0..65535.
                    strPrint += string.Format("{0,15:d}{1,15:d}{2,15:d}{3,15:d}{4,15}{5,15:d}  \n",
                        Convert.ToUInt32(row[0])
                        , Convert.ToUInt16(row[1])
                        , Convert.ToUInt32(row[2])
                        , Convert.ToByte(row[3])&0X7F
                        ,((Convert.ToByte(row[3]) & 0X80)>0?1:0)==1
                        , Convert.ToUInt16(row[4]));
                }
                return strPrint;
            }
        }
        /// <summary>
        /// Uses the same split as PrintJudgment, applied to the action table's Operation_Config
        /// byte in position 3.
        /// </summary>
        public string PrintAction
        {
            get
            {
                string strPrint = "";
                strPrint += string.Format("Total {0} node action.\n-----------------------------------------------------------\n", Tables[TABLE_LIST.TABLE_ACTION].Rows.Count);
                strPrint += string.Format("{0,15}{1,15}{2,15}{3,15}{4,15}{5,15}\n", "Action_ID", "Connector_ID", "Register_Type","Operation_Type", "Parameter_Type", "Parameter_Value");
                for (int i = 0; i < Tables[TABLE_LIST.TABLE_ACTION].Rows.Count; ++i)
                {
                    DataRow row = Tables[TABLE_LIST.TABLE_ACTION].Rows[i];
                    strPrint += string.Format("{0,15:d}{1,15:d}{2,15:d}{3,15:d}{4,15}{5,15:d}  \n",
                        Convert.ToUInt32(row[0])
                        , Convert.ToUInt16(row[1])
                        , Convert.ToUInt32(row[2])
                        , Convert.ToByte(row[3]) & 0X7F
                        , ((Convert.ToByte(row[3]) & 0X80) > 0 ? 1 : 0) == 1
                        , Convert.ToUInt16(row[4]));
                }
                return strPrint;
            }
        }
        /// <summary>
        /// Path coordinates print with two decimals; for example, 80 prints as "80.00".
        /// </summary>
        public string PrintConnectorPath
        {
            get
            {
                string strPrint = "";
                strPrint += string.Format("Total {0} node connector path.\n-----------------------------------------------------------\n", Tables[TABLE_LIST.TABLE_CONNECTOR_PATH].Rows.Count);
                strPrint += string.Format("{0,15}{1,15}{2,15}{3,15}{4,15}\n", "Path_ID", "Connector_ID", "Path_Index_ID", "Path_X", "Path_Y");
                for (int i = 0; i < Tables[TABLE_LIST.TABLE_CONNECTOR_PATH].Rows.Count; ++i)
                {
                    DataRow row = Tables[TABLE_LIST.TABLE_CONNECTOR_PATH].Rows[i];
                    strPrint += string.Format("{0,15:d}{1,15:d}{2,15:d}{3,15:f2}{4,15:f2} \n",
                        Convert.ToUInt32(row[0])
                        , Convert.ToUInt32(row[1])
                        , Convert.ToUInt32(row[2])
                        , Convert.ToDouble(row[3])
                        , Convert.ToDouble(row[4])
                        );
                }
                return strPrint;
            }
        }


        #endregion

        #region  new with moudle & type
        /// <summary>
        /// Filled lazily by RandomCV and set back to null by Reset.
        /// </summary>
        private DorteLor._53XX.Random_CV[] PrivateRandomCV;
        /// <summary>
        /// Filled lazily by Slots and set back to null by Reset. Savefile and DeleteSoundFile walk
        /// these cached objects.
        /// </summary>
        private Sound_Slot[] PrivateSlots;
        /// <summary>
        /// Filled lazily by SoundFiles and updated in place by the add and delete methods, so it
        /// follows the sound-file rows in the same order.
        /// </summary>
        private List<SoundFileTools> PrivateSoundFiles;

        #region dataset link

        /// <summary>
        /// The order matters. The schema must exist before any rows go in. Slots must exist before
        /// InitStartNode, which makes one start node per slot row. The module decides both the slot
        /// count and the default random CVs.
        /// </summary>
        public SoundProjectDataSet(Decoder_Module module,Engine_Type type,byte hVersion)
        {
            InitDataTableColumn();
            InitDataTableData(module,type,hVersion);
            InitSlot(module);
            InitStartNode();
            InitRandomCV(module,hVersion);
        }
        /// <summary>
        /// Builds the same default project for DCC8004, DIESEL and hardware version 1.
        /// </summary>
        public SoundProjectDataSet()
        {
            InitDataTableColumn();
            InitDataTableData(Decoder_Module.DCC8004,Engine_Type.DIESEL,1);
            InitSlot(Decoder_Module.DCC8004);
            InitStartNode();
            InitRandomCV(Decoder_Module.DCC8004,1);
        }
        /// <summary>
        /// Clears the rows of every table but keeps the columns, then drops all three caches so the
        /// next access rebuilds them from whatever rows are loaded. Openfile calls this before
        /// ReadXml so that loaded rows replace the defaults instead of adding to them.
        /// </summary>
        public virtual void Reset()
        {
            System.Console.WriteLine("Reset");
            for (int i = 0; i < Tables.Count; i++)
            {
                Tables[i].Rows.Clear();
            }
            PrivateSoundFiles = null;
            PrivateSlots = null;
            PrivateRandomCV = null;

        }
        #endregion

        #region initial dataset
        /// <summary>
        /// Creates the nine tables and their columns. Column order matters, because the Print
        /// properties and getNewFileID read cells by position; for example, getNewFileID reads
        /// File_ID as cell 0 of a sound-file row.
        /// </summary>
        private void InitDataTableColumn()
        {
           
            #region basicinfo
            DataTable table = new DataTable(TABLE_LIST.TABLE_BASE_INFO);
            DataColumn column;
            // The name is spelled "Decoder_Moudle". The Decoder_Module property and
            // InitDataTableData use this same spelling, and ReadXml matches cells by this column
            // name.
            column = new DataColumn("Decoder_Moudle", typeof(UInt16));
            table.Columns.Add(column);
            column = new DataColumn("HardWare_Version", typeof(int));
            column.AllowDBNull = true;
            table.Columns.Add(column);
            column = new DataColumn("SoftWare_Version", typeof(int));
            table.Columns.Add(column);
            column = new DataColumn("Dealer_ID", typeof(string));
            table.Columns.Add(column);
            column = new DataColumn("Engine_Type", typeof(Byte));
            column.AllowDBNull = true;
            table.Columns.Add(column);
            column = new DataColumn("Sound_Name", typeof(string));
            table.Columns.Add(column);
            column = new DataColumn("Sound_Mac_ID", typeof(UInt64));
            table.Columns.Add(column);
            column = new DataColumn("Model_ID", typeof(UInt16));
            table.Columns.Add(column);
            column = new DataColumn("Decoder_Name", typeof(string));
            table.Columns.Add(column);
            Tables.Add(table);
            #endregion

            #region slot
            table = new DataTable(TABLE_LIST.TABLE_SLOT);
            column = new DataColumn("Slot_ID", typeof(Byte));
            // Slot_ID counts up from 1, so the constructor's 64 or 16 slot rows get IDs 1 to 64 or
            // 1 to 16. InitStartNode copies each of these IDs into its start node.
            column.AutoIncrement = true;
            column.AutoIncrementSeed = 1;
            column.AutoIncrementStep = 1;
            table.Columns.Add(column);
            column = new DataColumn("Slot_Priority", typeof(Byte));
            column.AllowDBNull = true;
            table.Columns.Add(column);
            column = new DataColumn("Slot_StartNode", typeof(UInt16));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Is_Use", typeof(bool));
            column.DefaultValue = false;
            table.Columns.Add(column);
            column = new DataColumn("Start_Address", typeof(UInt32));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Slot_Name", typeof(string));
            column.DefaultValue = "";
            table.Columns.Add(column);
            Tables.Add(table);

            #endregion

            #region node
            table = new DataTable(TABLE_LIST.TABLE_NODE);
            // Node_ID carries no uniqueness constraint. Every slot's start node uses ID 0, so a
            // node is identified by its Slot_ID together with its Node_ID.
            column = new DataColumn("Node_ID", typeof(Int16));
            column.AllowDBNull = false;
            table.Columns.Add(column);
            column = new DataColumn("Slot_ID", typeof(Byte));
            column.AllowDBNull = false;
            table.Columns.Add(column);
            column = new DataColumn("Node_Type", typeof(Byte));
            column.DefaultValue = 1;
            table.Columns.Add(column);
            column = new DataColumn("File_ID", typeof(UInt16));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Node_Config", typeof(byte));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Repeat_Amount", typeof(byte));
            column.DefaultValue = 1;
            table.Columns.Add(column);
            column = new DataColumn("Sound_Volume", typeof(byte));
            column.DefaultValue = 255;
            table.Columns.Add(column);
            column = new DataColumn("Node_X", typeof(double));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Node_Y", typeof(double));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Node_W", typeof(double));
            column.DefaultValue = 80;
            table.Columns.Add(column);
            column = new DataColumn("Node_H", typeof(double));
            column.DefaultValue = 60;
            table.Columns.Add(column);
            column = new DataColumn("Node_Name", typeof(string));
            column.DefaultValue = "";
            table.Columns.Add(column);
            column = new DataColumn("Start_Address", typeof(UInt32));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            table.Columns.Add(column);
            Tables.Add(table);
            #endregion

            #region connector

            table = new DataTable(TABLE_LIST.TABLE_CONNECTOR);
            column = new DataColumn("Connector_ID", typeof(UInt32));
            column.AutoIncrement = true;
            column.AllowDBNull = false;
            column.AutoIncrementSeed = 1;
            column.AutoIncrementStep = 1;
            table.Columns.Add(column);
            column = new DataColumn("Connector_Type", typeof(Byte));
            column.DefaultValue = 0;
            column.AllowDBNull = false;
            table.Columns.Add(column);
            column = new DataColumn("Node_ID", typeof(Int16));
            column.AllowDBNull = false;
            // Both ends of a new connector default to -1 until they are set.
            column.DefaultValue = -1;
            table.Columns.Add(column);
            column = new DataColumn("Node_Index_ID", typeof(UInt16));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Slot_ID", typeof(Byte));
            column.AllowDBNull = false;
            table.Columns.Add(column);
            column = new DataColumn("OUT_Node_ID", typeof(Int16));
            column.AllowDBNull = false;
            column.DefaultValue = -1;
            table.Columns.Add(column);
            column = new DataColumn("Start_Address", typeof(UInt32));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            table.Columns.Add(column);
            Tables.Add(table);
            #endregion

            #region connector_path

            table = new DataTable(TABLE_LIST.TABLE_CONNECTOR_PATH);
            // Path rows point back to their connector through Connector_ID and are ordered by
            // Path_Index_ID.
            column = new DataColumn("Path_ID", typeof(UInt32));
            column.AutoIncrement = true;
            column.AllowDBNull = false;
            column.AutoIncrementSeed = 1;
            column.AutoIncrementStep = 1;
            table.Columns.Add(column);
            column = new DataColumn("Connector_ID", typeof(UInt32));
            column.AllowDBNull = false;
            table.Columns.Add(column);
            column = new DataColumn("Path_Index_ID", typeof(UInt32));
            column.AllowDBNull = false;
            table.Columns.Add(column);
            column = new DataColumn("Path_X", typeof(double));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Path_Y", typeof(double));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            Tables.Add(table);
            #endregion

            #region judgment

            table = new DataTable(TABLE_LIST.TABLE_JUDGMENT);
            column = new DataColumn("Judgment_ID", typeof(UInt32));
            column.AutoIncrement = true;
            column.AllowDBNull = false;
            column.AutoIncrementSeed = 1;
            column.AutoIncrementStep = 1;
            table.Columns.Add(column);
            column = new DataColumn("Connector_ID", typeof(UInt32));
            column.AllowDBNull = false;
            table.Columns.Add(column);
            column = new DataColumn("Register_Type", typeof(Byte));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Operation_Type", typeof(Byte));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            // Parameter_Value is an Int32 in this schema, but PrintJudgment and PrintAction read
            // it as UInt16.
            column = new DataColumn("Parameter_Value", typeof(Int32));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            Tables.Add(table);
            #endregion

            #region action

            table = new DataTable(TABLE_LIST.TABLE_ACTION);
            column = new DataColumn("Action_ID", typeof(UInt32));
            column.AutoIncrement = true;
            column.AllowDBNull = false;
            column.AutoIncrementSeed = 1;
            column.AutoIncrementStep = 1;
            table.Columns.Add(column);
            column = new DataColumn("Connector_ID", typeof(UInt32));
            column.AllowDBNull = false;
            table.Columns.Add(column);
            column = new DataColumn("Register_Type", typeof(Byte));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Operation_Config", typeof(Byte));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("Parameter_Value", typeof(Int32));
            column.DefaultValue = 0;
            table.Columns.Add(column);
            Tables.Add(table);
            #endregion

            #region random cv
            table = new DataTable(TABLE_LIST.TABLE_RANDOM_CV);
            // Both CV columns default to 1, but InitRandomCV sets every value explicitly from the
            // generator's output.
            column = new DataColumn("CV_Address", typeof(UInt16));
            column.AllowDBNull = false;
            column.DefaultValue = 1;
            table.Columns.Add(column);
            column = new DataColumn("CV_Value", typeof(Byte));
            column.AllowDBNull = false;
            column.DefaultValue = 1;
            table.Columns.Add(column);
            column = new DataColumn("CV_Description", typeof(string));
            column.DefaultValue = "";
            table.Columns.Add(column);
            Tables.Add(table);
            #endregion

            #region soundfile
            table = new DataTable(TABLE_LIST.TABLE_SOUNDFILE);
            // File_ID is not auto-incremented. getNewFileID assigns it as the lowest free number
            // starting at 1.
            column = new DataColumn("File_ID", typeof(UInt16));
            column.AllowDBNull = false;
            table.Columns.Add(column);
            column = new DataColumn("File_Name", typeof(string));
            column.DefaultValue = System.DBNull.Value;
            table.Columns.Add(column);
            // File_Length must equal the byte count in File_Data. The image builders size the
            // buffer from these lengths and then copy the concatenated File_Data into it.
            column = new DataColumn("File_Length", typeof(UInt32));
            column.AllowDBNull = false;
            table.Columns.Add(column);
            column = new DataColumn("Start_Address", typeof(UInt32));
            column.AllowDBNull = false;
            column.DefaultValue = 0;
            table.Columns.Add(column);
            column = new DataColumn("File_Data", typeof(Byte[]));
            column.DefaultValue = System.DBNull.Value;
            table.Columns.Add(column);
            column = new DataColumn("File_Flag", typeof(Byte));
            column.DefaultValue = 0;
            column.AllowDBNull = false;
            table.Columns.Add(column);
            Tables.Add(table);
            #endregion


        }
        /// <summary>
        /// Adds the single base-info row. Dealer_ID is left unset, so its getter returns "255".
        /// Decoder_Name becomes the module's numeric enum value as text.
        /// </summary>
        private void InitDataTableData(Decoder_Module module,Engine_Type type,byte hVersion)
        {
            DataTable table = Tables[TABLE_LIST.TABLE_BASE_INFO];
            DataRow drow = table.NewRow();
            drow["Decoder_Moudle"] = module;
            drow["Decoder_Name"] = Convert.ToUInt32(module).ToString();
            drow["SoftWare_Version"] = 1;
            drow["Sound_Mac_ID"] = 0xFFFFFFFF;
            drow["Model_ID"] = 0;
            drow["Engine_Type"] = type;
            drow["HardWare_Version"] = hVersion;
            drow["Sound_Name"] = "Lanrotix";
            table.Rows.Add(drow);
        }
        private void InitSlot(Decoder_Module module)
        {
            // 64 slots for modules whose value is 8003 or higher, 16 slots otherwise.
            int slotCount = (UInt16)module >= 8003 ? 64 : 16;

            DataTable slotTable = Tables[TABLE_LIST.TABLE_SLOT];
            // This branch runs only when rows already exist, which never happens on the
            // constructor path. It clears the rows and resets the Slot_ID auto-increment seed and
            // step so the rebuilt rows are numbered again from the new seed.
            if (slotTable.Rows.Count > 0)
            {
                slotTable.Clear();
                slotTable.Columns["Slot_ID"].AutoIncrementStep = -1;
                slotTable.Columns["Slot_ID"].AutoIncrementSeed = -1;
                slotTable.Columns["Slot_ID"].AutoIncrementStep = 1;
                slotTable.Columns["Slot_ID"].AutoIncrementSeed = 0;
            }
            for (int i = 0; i < slotCount; i++)
            {
                DataRow slotrow = slotTable.NewRow();
                slotrow["Slot_StartNode"] = 0;
                slotrow["Slot_Priority"] = 0;
                slotrow["Is_Use"] = false;
                slotTable.Rows.Add(slotrow);
            }
        }
        /// <summary>
        /// Makes one node per slot with Node_ID 0, placed at (80, 120) and named "Node". Every
        /// slot's start node therefore has ID 0. The image builders skip nodes whose Node_ID is 0,
        /// so start nodes get no address and no bytes.
        /// </summary>
        private void InitStartNode()
        {
            DataTable slotTable = Tables[TABLE_LIST.TABLE_SLOT];
            DataTable nodeTable = Tables[TABLE_LIST.TABLE_NODE];
            if (slotTable != null && slotTable.Rows.Count > 0)
            {
                int slotCount = slotTable.Rows.Count;
                if (nodeTable.Rows.Count > 0)
                {
                     // Removes any existing nodes so each slot ends up with exactly one start
                     // node.
                     nodeTable.Clear();                   
                }
                for (int i = 0; i < slotCount; i++)
                {
                    DataRow slotrow = slotTable.Rows[i];
                    DataRow noderow = nodeTable.NewRow();
                    noderow["Slot_ID"] = slotrow["Slot_ID"];
                    noderow["Node_ID"] = 0;
                    noderow["Node_X"] = 80;
                    noderow["Node_Y"] = 120;
                    noderow["Node_Name"]="Node";
                    nodeTable.Rows.Add(noderow);
                    // Points the slot at its start node. Because Node_ID is 0, Slot_StartNode
                    // stays 0, the same as the column default.
                    slotrow["Slot_StartNode"] = noderow["Node_ID"];  
                }             
            }
        }
        /// <summary>
        /// DefaultDataGenerator supplies the default CV list for this module and hardware version,
        /// and each entry becomes one row. Convert.ToByte throws for a CV value above 255, which
        /// would abort the constructor.
        /// </summary>
        private void InitRandomCV(Decoder_Module module,byte hVersion)
        {
          
            BaseInfoDto baseInfo = new BaseInfoDto();
            baseInfo.DecoderModule=(DecoderModule)module;
            baseInfo.HardwareVersion = hVersion;
            DataTable randomCVTable = Tables[TABLE_LIST.TABLE_RANDOM_CV];
            DefaultDataGenerator d = new DefaultDataGenerator();
            List<RandomCvDto> cvs= d.GenerateRandomCV(baseInfo);

            foreach (RandomCvDto cv in cvs)
            {
                DataRow cvrow = randomCVTable.NewRow();
                cvrow["CV_Address"] = Convert.ToUInt16(cv.CvAddress);
                cvrow["CV_Value"] = Convert.ToByte(cv.CvValue);
                cvrow["CV_Description"] = Convert.ToString(cv.CvDescription);
                randomCVTable.Rows.Add(cvrow);
            }
           
        }
        /// <summary>
        /// Runs after ReadXml and replaces every CV description with the generator's text for that
        /// CV address, so descriptions stored in the file are not kept.
        /// </summary>
        private void handleRandomCV()
        {
            DataTable randomCVTable = Tables[TABLE_LIST.TABLE_RANDOM_CV];
            DefaultDataGenerator d = new DefaultDataGenerator();
            foreach (DataRow cvrow in randomCVTable.Rows)
            {
                cvrow["CV_Description"] = d.GetDescription(Convert.ToInt32(cvrow["CV_Address"]));                
            }

        }

        #endregion

        #region file packaging
        /// <summary>
        /// Runs on the calling thread. Failures do not throw; they arrive only through OnLoad with
        /// false.
        /// </summary>
        public void OpenProject(string filename)
        {
            file_name = filename;
            Openfile();
        }
        /// <summary>
        /// Returns at once. The new thread resets and reloads the dataset while the caller
        /// continues, and OnLoad fires on that thread.
        /// </summary>
        public void OpenProjectAsync(string filename)
        {
            file_name = filename;
            Thread pThread = new Thread(new ThreadStart(Openfile));
            pThread.Start();
        }
        /// <summary>
        /// Reset must come before ReadXml so the file's rows replace the current ones.
        /// handleRandomCV runs after loading so the descriptions match the current generator. Any
        /// exception along the way becomes an OnLoad call with the exception message and false.
        /// </summary>
        private void Openfile()
        {
            try
            {
                Reset();
                ReadXml(file_name);
                handleRandomCV();
                if (OnLoad != null)
                {
                    OnLoad(this, file_name, true);
                }

            }
            catch (Exception e)
            {
                if (OnLoad != null)
                {
                    OnLoad(this, e.Message, false);
                }
            }
        }
        /// <summary>
        /// Runs on the calling thread. Failures arrive only through OnSave with false.
        /// </summary>
        public void SaveProject(string filename)
        {
            file_name = filename;
            Savefile();

        }
        /// <summary>
        /// Returns at once, and the save runs on a new thread that reads file_name when it starts.
        /// </summary>
        public void SaveProjectAsync(string filename)
        {
            file_name = filename;
            Thread pThread = new Thread(new ThreadStart(Savefile));
            pThread.Start();
        }
        /// <summary>
        /// Connectors with no input node, no output node or no path points are removed before
        /// writing, so they never reach the file. Only connectors reachable through the cached
        /// Slots are checked.
        /// </summary>
        private void Savefile()
        {
            try
            {
                // 经由所属的 Slot 删除, Slot 缓存的连接器列表也随之更新
                foreach (Sound_Slot slot in this.Slots)
                {
                    foreach (Sound_Connector connector in slot.Connectors)
                    {
                        if (connector.Node == null || connector.OUT_Node == null|| connector.Path.Length == 0)
                        {
                            slot.DeleteConnector(connector);
                        }
                    }
                }

                // Writes the table rows to XML without the schema. OpenProject depends on the
                // schema this class builds for itself, which Reset keeps.
                WriteXml(file_name);
                if (OnSave != null)
                {
                    OnSave(this, file_name, true);
                }
               
            }
            catch (Exception e)
            {
                if (OnSave != null)
                {
                    OnSave(this, e.Message, false);
                }

            }



        }
        #endregion

        #endregion

        #region packaging>> easy to use function
        #region slot
        /// <summary>
        /// Returns 0 when the slot table is missing. After construction it is 64 or 16.
        /// </summary>
        public int SlotCount
        {
            get
            {
                if (Tables[TABLE_LIST.TABLE_SLOT] != null)
                    return Tables[TABLE_LIST.TABLE_SLOT].Rows.Count;
                else
                    return 0;
            }
        }
        /// <summary>
        /// The wrappers are built once and then reused, so Savefile and DeleteSoundFile work on the
        /// same objects. A slot with an empty name gets "Sound slot N" with N = index + 1, so the
        /// first unnamed slot becomes "Sound slot 1". The name is assigned only when the cache is
        /// built.
        /// </summary>
        public Sound_Slot[] Slots
        {
            get
            {
                if (PrivateSlots == null)
                {
                    PrivateSlots = new Sound_Slot[SlotCount];
                    for (int i = 0; i < SlotCount; i++)
                    {
                        DataRow slotrow = Tables[TABLE_LIST.TABLE_SLOT].Rows[i];
                        Sound_Slot slot = new Sound_Slot(slotrow, this);
                        if (slot.Slot_Name.Length <= 0)
                            slot.Slot_Name = "Sound slot " + (i + 1).ToString();
                        PrivateSlots[i] = slot;
                    }
                }
              
                return PrivateSlots;
            }
        }
        #endregion
        #region connector
        public int ConnectorCount
        {
            get
            {
                if (Tables[TABLE_LIST.TABLE_CONNECTOR] != null)
                    return Tables[TABLE_LIST.TABLE_CONNECTOR].Rows.Count;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Not cached: each access builds a new wrapper for every row. The image builders index
        /// Connectors inside loops, so each step rebuilds the whole array. A value set through one
        /// wrapper is seen by later wrappers only if the wrapper stores it in its row.
        /// </summary>
        public Sound_Connector[] Connectors
        {
            get
            {
                Sound_Connector[] connectors = new Sound_Connector[ConnectorCount];
                for (int i = 0; i < ConnectorCount; i++)
                {
                    DataRow nodeconnectorrow = Tables[TABLE_LIST.TABLE_CONNECTOR].Rows[i];
                    Sound_Connector connector = new Sound_Connector(nodeconnectorrow, this);
                    connectors[i] = connector;
                }
                return connectors;
            }
        }
        #endregion
        #region node
        public int NodeCount
        {
            get
            {
                if (Tables[TABLE_LIST.TABLE_NODE] != null)
                    return Tables[TABLE_LIST.TABLE_NODE].Rows.Count;
                else
                    return 0;
            }
        }
        /// <summary>
        /// Like Connectors, each access builds new wrappers from the node table. This includes the
        /// ID-0 start nodes, which callers filter out.
        /// </summary>
        public Sound_Node[] Nodes
        {
            get
            {
                Sound_Node[] nodes = new Sound_Node[NodeCount];
                for (int i = 0; i < NodeCount; i++)
                {
                    DataRow startrow = Tables[TABLE_LIST.TABLE_NODE].Rows[i];
                    Sound_Node node = new Sound_Node(startrow, this);
                    nodes[i] = node;
                }
                return nodes;
            }
        }
        #endregion

        #region soundfile
        public  int SoundFileCount
        {
            get
            {
                if (Tables[TABLE_LIST.TABLE_SOUNDFILE] != null)
                    return Tables[TABLE_LIST.TABLE_SOUNDFILE].Rows.Count;
                else
                    return 0;
            }
        }

        /// <summary>
        /// The list is built once, in row order, and then copied to a new array on every call.
        /// Adding to the returned array does not change the cache. The entries are the cached
        /// wrapper objects, so changes made through them, such as Start_Address, persist across
        /// calls.
        /// </summary>
        public SoundFileTools[] SoundFiles
        {
            get
            {
                if (PrivateSoundFiles == null)
                {
                    PrivateSoundFiles = new List<SoundFileTools>(SoundFileCount);
                    for (int i = 0; i < SoundFileCount; i++)
                    {
                        PrivateSoundFiles.Add(new SoundFileTools(Tables[TABLE_LIST.TABLE_SOUNDFILE].Rows[i], this));
                    }
                }
                return PrivateSoundFiles.ToArray();
            }
        }

        // Non-asynchronous
        public  string AddSoundFile(string name, uint length, byte[] data, uint startAddress, byte flag)
        {
            // Stores the given fields as they are, with a fresh ID. Capacity is checked separately
            // by isSoundFull. Returns the new ID as text, or null if anything throws; no failure
            // event is raised on that path.
            try
            {
                DataRow soundfilerow = Tables[TABLE_LIST.TABLE_SOUNDFILE].NewRow();
                ushort fid = getNewFileID();

                soundfilerow["File_ID"] = fid;
                soundfilerow["File_Name"] = name; ;
                soundfilerow["File_Length"] = length;
                soundfilerow["File_Data"] = data;
                soundfilerow["File_Flag"] = flag;
                soundfilerow["Start_Address"] = startAddress;
                Tables[TABLE_LIST.TABLE_SOUNDFILE].Rows.Add(soundfilerow);

                // If the cache has not been built yet, it is left alone. It will be built later
                // from the rows, which now include this one.
                if (PrivateSoundFiles != null)
                    PrivateSoundFiles.Add(new SoundFileTools(soundfilerow, this));

                // The sender is the boxed ushort file ID.
                if (SoundFileAddCompleted != null)
                    SoundFileAddCompleted(fid, true, "");

                return fid.ToString();
            }
            catch
            {
                return null;
            }
        }



        /// <summary>
        /// Returns true, and raises a failure event, when the new length plus the 131072-byte
        /// system region plus the existing sound bytes exceeds Total_Size. Example: with 1,000,000
        /// sound bytes already stored, adding 500,000 is tested as 1,631,072 &gt; Total_Size.
        /// </summary>
        public bool isSoundFull(uint length)
        {
            if (length + SystemFile_Size + SoundFile_Size > Total_Size)
            {
                if (SoundFileAddCompleted != null)
                    SoundFileAddCompleted(null, false, "音效文件过大 超出容量");

                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Imports a WAV file. It returns the new ID as text, the existing ID when a file with the
        /// same name is already present (with no event), or "" on any rejection or exception, which
        /// is reported through SoundFileAddCompleted.
        /// </summary>
        public  string AddSoundFile(string fileName)
        {
            try
            {
                FileInfo fi = new FileInfo(fileName);
                FileStream fs = fi.OpenRead();

                // 44 bytes is the size of a canonical WAV header, so a file of this length or less
                // holds no sample data.
                if (fs.Length <= 44)
                {
                    fs.Close();
                    if (SoundFileAddCompleted != null)
                        SoundFileAddCompleted(null, false, "文件解析错误");

                    return "";
                }

                Byte[] data = new Byte[fs.Length];
                fs.Read(data, 0, (int)fs.Length);
                fs.Close();
                // The four-character chunk tags are checked at fixed offsets: "RIFF" at 0, "WAVE"
                // at 8 and "fmt " at 12.
                if (System.Text.Encoding.Default.GetString(data, 0, 4) != "RIFF" ||
                    System.Text.Encoding.Default.GetString(data, 8, 4) != "WAVE" ||
                    System.Text.Encoding.Default.GetString(data, 12, 4) != "fmt ")
                {
                    if (SoundFileAddCompleted != null)
                        SoundFileAddCompleted(null, false, "文件类型错误");

                    return "";
                }
                // In the fmt chunk that starts at offset 12, the channel count is at offset 22,
                // the sample rate at 24 and the bits per sample at 34. Only 16-bit mono at 44100,
                // 22050 or 11025 Hz passes.
                UInt32 sampleRate = BitConverter.ToUInt32(data, 24);
                if (
                    (sampleRate != 44100 && sampleRate != 22050 && sampleRate != 11025) ||
                    BitConverter.ToUInt16(data, 34) != 16 ||
                    BitConverter.ToUInt16(data, 22) != 1)
                {
                    if (SoundFileAddCompleted != null)
                        SoundFileAddCompleted(null, false, "音效文件格式错误");

                    return "";
                }

                // Duplicates are found by file name only, not by content. This access also builds
                // the SoundFiles cache, which the PrivateSoundFiles.Add further down relies on.
                if (SoundFiles != null)
                {
                    for (int ii = 0; ii < SoundFiles.Length; ii++)
                    {
                        SoundFileTools soundFile = SoundFiles[ii];
                        if (fi.Name == soundFile.File_Name)
                        {
                            return soundFile.File_ID.ToString();
                        }
                    }
                }

                // The data chunk may follow other chunks after "fmt ". Its length must fit in the
                // bytes after its header, or the copy below would read past the file.
                int dataOffset = Utility.WavDataChunkOffset(data);
                // The data chunk's header holds the payload size at dataOffset + 4, and the
                // samples start at dataOffset + 8. With the chunk at 36, the size is read from 40
                // and the samples start at 44.
                UInt32 length = BitConverter.ToUInt32(data, dataOffset + 4);

                // Example: for a 1044-byte file with the data chunk at offset 36, at most 1044 -
                // 36 - 8 = 1000 bytes are accepted.
                if (length > (UInt32)(data.Length - dataOffset - 8))
                {
                    if (SoundFileAddCompleted != null)
                        SoundFileAddCompleted(null, false, "文件解析错误");

                    return "";
                }

                // Uses the same capacity test as isSoundFull, applied to the sample bytes only.
                if (length + SystemFile_Size + SoundFile_Size > Total_Size)
                {
                    if (SoundFileAddCompleted != null)
                        SoundFileAddCompleted(null, false, "音效文件过大 超出容量");

                    return "";
                }

                // Only the PCM payload is kept. The RIFF and fmt headers are dropped, so
                // File_Length equals the stored byte count.
                byte[] mdata = new byte[length];
                Array.Copy(data, dataOffset + 8, mdata, 0, length);
                //新建一行
                DataRow soundfilerow = Tables[TABLE_LIST.TABLE_SOUNDFILE].NewRow();
                ushort fid = getNewFileID();

                soundfilerow["File_ID"] = fid;
                soundfilerow["File_Name"] = fi.Name;
                soundfilerow["File_Length"] = length;
                soundfilerow["File_Data"] = mdata;
                // File_Flag encodes the rate: 0 for 44100, 1 for 22050, 2 for 11025. The else
                // branch can only be 11025 because of the rate check above. Example: one second of
                // 22050 Hz audio is 44100 bytes and gets flag 1.
                if (sampleRate == 44100)
                    soundfilerow["File_Flag"] = 0;
                else if (sampleRate == 22050)
                    soundfilerow["File_Flag"] = 1;
                else
                    soundfilerow["File_Flag"] = 2;

                Tables[TABLE_LIST.TABLE_SOUNDFILE].Rows.Add(soundfilerow);

                // Adds the wrapper to the cache so that later size checks include this file.
                PrivateSoundFiles.Add(new SoundFileTools(soundfilerow, this));
                if (SoundFileAddCompleted != null)
                    SoundFileAddCompleted(fid, true,"");

                return fid.ToString();
            }
            catch (Exception ex)
            {
                // Any exception, such as a failed open or read, is reported with its message and
                // returns "".
                if (SoundFileAddCompleted != null)
                    SoundFileAddCompleted(null, false, ex.Message);

                return "";
            }
        }
        //synchronise type
        public bool DeleteSoundFile(SoundFileTools soundFile)
        {
            // Captures the ID as text before Delete so it can be reported and compared afterwards.
            // Nodes in any cached slot that refer to the file have their File_ID set to 0. The
            // image builders write no node bytes for File_ID 0. The wrapper is removed from the
            // cache by reference, so it must be an object taken from SoundFiles.
            try
            {
                string id = soundFile.File_ID.ToString();
                soundFile.Delete();
                PrivateSoundFiles.Remove(soundFile);
                for (int i = 0; i < Slots.Length; i++)
                {
                    Sound_Slot slot = Slots[i];
                    for (int j = 0; j < slot.Nodes.Length; j++)
                    {
                        Sound_Node node = slot.Nodes[j];
                        // The IDs are compared as strings, so 12 matches "12" regardless of the
                        // numeric type of node.File_ID.
                        if (node.File_ID.ToString().Equals(id))
                        {
                            node.File_ID = 0;
                        }
                    }
                }
                if (SoundFileDeleteCompleted != null)
                    SoundFileDeleteCompleted(id, true, "删除成功");

                return true;

            }
            catch (Exception)
            {
                // Any exception raises the failure event with a null sender and returns false.
                if (SoundFileDeleteCompleted != null)
                    SoundFileDeleteCompleted(null, false, "删除失败");

                return false;
            }
        }

        /// <summary>
        /// Adds a file taken from another project. If a file with the same name already exists, the
        /// incoming object takes over its ID and false is returned. Otherwise it gets a fresh ID
        /// and its own row, with its rate flag, and joins the cached SoundFiles list.
        /// </summary>
        public bool AddSoundFile(SoundFileTools sf)
        {
            //判断是否位copy过来
            SoundFileTools temp = containsSoundFile(sf.File_Name);
            if (temp != null)
            {
                // No row is added. The incoming object just takes the existing ID, so nodes copied
                // with it can point at the stored file.
                sf.File_ID = temp.File_ID;
                return false;
            }
            // Assigned before the row is built, so the row and the incoming object carry the same
            // new ID.
            sf.File_ID = getNewFileID();
            //新建一行
            DataRow soundfilerow = Tables[TABLE_LIST.TABLE_SOUNDFILE].NewRow();

            // Start_Address is not copied. It stays at the column default of 0 until an image
            // builder assigns it.
            soundfilerow["File_Name"] = sf.File_Name;
            soundfilerow["File_Length"] = sf.File_Length;
            soundfilerow["File_Data"] = sf.Sound_Data;
            soundfilerow["File_ID"] = sf.File_ID;
            soundfilerow["File_Flag"] = sf.File_Flag;


            Tables[TABLE_LIST.TABLE_SOUNDFILE].Rows.Add(soundfilerow);
            // The cache is non-null here because containsSoundFile went through SoundFiles, which
            // builds it.
            PrivateSoundFiles.Add(new SoundFileTools(soundfilerow, this));

            return true;

        }
        #endregion
     
        /// <summary>
        /// Joins every row's File_Data in row order, the same order in which SoundFiles lists the
        /// files and the image builders assign addresses. Each file's bytes therefore land at its
        /// address minus 0x98000000. A DBNull File_Data fails the byte[] cast.
        /// </summary>
        public byte[] SoundFileData
        {
            get
            {
                byte[] data=new byte[0];
                for (int i = 0; i < Tables[TABLE_LIST.TABLE_SOUNDFILE].Rows.Count; i++)
                {
                    byte [] partdata = (byte[])Tables[TABLE_LIST.TABLE_SOUNDFILE].Rows[i]["File_Data"];
                    Utility.AppendArray(ref data,ref partdata);
                }
                return data;
            }
        }

        /// <summary>
        /// Returns the first file whose name matches exactly, with a case-sensitive comparison, or
        /// null.
        /// </summary>
        private SoundFileTools containsSoundFile(string fileName)
        {
            if (SoundFiles == null)
                return null;
            for (int i = 0; i < SoundFiles.Length; i++)
            {
                SoundFileTools sf = SoundFiles[i];
                if (fileName == sf.File_Name)
                    return sf;
            }
            return null;
        }

        /// <summary>
        /// Collects the IDs in use, ignoring repeats, and returns the lowest unused value from 1
        /// upward. Example: with IDs {1, 2, 4}, it returns 3. If every value from 1 to 65534 is
        /// taken, it returns 0.
        /// </summary>
        private UInt16 getNewFileID()
        {
            SortedList<UInt16, UInt16> fileids = new SortedList<UInt16, UInt16>();
            for (int i = 0; i < Tables[TABLE_LIST.TABLE_SOUNDFILE].Rows.Count; i++)
            {
                UInt16 id = Convert.ToUInt16(Tables[TABLE_LIST.TABLE_SOUNDFILE].Rows[i][0]);
                if (!fileids.ContainsKey(id))
                {
                    fileids.Add(id, id);
                }
            }
            UInt16 newID = 0;
            for (UInt16 ii = 1; ii < 65535; ii++)
            {
                if (!fileids.ContainsKey(ii))
                {
                    newID = ii;
                    break;
                }
            }
            return newID;
        }
        #endregion


        #region 6003decoder banco config
        /// <summary>
        /// Builds the image. Addresses map to image positions as address - 0x98000000. The 4-byte
        /// slot pointers start at position 0, slot data starts at 0x400, node data follows, then
        /// connector data, random CV values at 0x10000, and optional sound data at 0x20000. The
        /// assigned Start_Address values are also set on the wrappers.
        /// </summary>
        public byte [] Decoder_60XX_SoundConfig(bool writeFlash)
        {
            byte[] data = new byte[SystemFile_Size];
            // CV i goes to position 0x10000 + i, so the CV count must stay below 65536 to fit
            // within the 131072-byte buffer.
            uint randomcvaddress = 0x10000;
            Random_CV[] randomCVs = RandomCV;
            for (int i = 0; i < RandomCVCount; i++)
            {
                Random_CV cv = randomCVs[i];
                data[randomcvaddress + i] = cv.CV_Value;
            }

            uint soundBaseAddress = 0x98020000;
            uint soundOffset = 0;
            // Sound files are packed back to back from 0x98020000 in list order. Example: files of
            // 1000 and 2500 bytes get 0x98020000 and 0x980203E8.
            if (SoundFileCount > 0)
            {
                for (int fileIndex = 0; fileIndex < SoundFileCount; fileIndex++)
                {
                    SoundFiles[fileIndex].Start_Address = soundBaseAddress + soundOffset;
                    soundOffset += SoundFiles[fileIndex].File_Length;
                }
            }

            // Slot data is packed from 0x98000400, which is position 1024, leaving room for the
            // pointer table: 64 slots × 4 bytes = 256 bytes. If slot 1 is 8 bytes long, slot 2
            // starts at 0x98000408.
            uint slotBaseAddress = 0x98000400;
            int slotOffset =0;
            for (int slotIndex = 0; slotIndex < Slots.Length; slotIndex++)
            {              
                Slots[slotIndex].Start_Address = (uint)(slotBaseAddress + slotOffset);
                slotOffset += Slots[slotIndex].Data_length;
            }

            // Node data starts right after the last slot's data. Start nodes (Node_ID 0) get
            // neither an address nor space.
            uint nodeBaseAddress = (uint)(0x98000400 + slotOffset);
            int nodeOffset =0;
            for (int nodeIndex = 0; nodeIndex < Nodes.Length; nodeIndex++)
            {
               if(Nodes[nodeIndex].Node_ID!=0)
               {
                    Nodes[nodeIndex].Start_Address = (uint)(nodeBaseAddress + nodeOffset);
                    nodeOffset += Nodes[nodeIndex].Data_length;               
               }              
            }

            // Connectors follow the nodes: base + slot bytes + node bytes.
            uint connectorBaseAddress = (uint)(0x98000400 + nodeOffset+slotOffset);
            int connectorOffset = 0;
            for (int connectorIndex = 0; connectorIndex < Connectors.Length; connectorIndex++)
            {
                Connectors[connectorIndex].Start_Address = (uint)(connectorBaseAddress + connectorOffset);
                connectorOffset += Connectors[connectorIndex].Data_length;
            }

      
            //写入Slot的管理
            for (int i = 0; i < Slots.Length; i++)
            {
                // Writes each slot's address as 4 little-endian bytes at position i × 4. Example:
                // 0x98000400 becomes 00 04 00 98.
                data[i * 4 + 0] = (byte)((Slots[i].Start_Address) % 0X100);
                data[i * 4 + 1] = (byte)((Slots[i].Start_Address) % 0X10000 / 0X100);
                data[i * 4 + 2] = (byte)((Slots[i].Start_Address) % 0X1000000 / 0X10000);
                data[i * 4 + 3] = (byte)((Slots[i].Start_Address) / 0X1000000);
                // Copies the slot data to its address minus the base, so 0x98000400 lands at
                // position 1024.
                Slots[i].Slot_data.CopyTo(data, (int)(Slots[i].Start_Address - 0x98000000));
            }
            //写入Node的管理
            for (int i = 0; i < Nodes.Length; i++)
            {
                // A node with a nonzero ID but File_ID 0 keeps its reserved range, which is left
                // as zeros.
                if(Nodes[i].Node_ID!=0&&Nodes[i].File_ID!=0)
                        Nodes[i].Node_data.CopyTo(data, (int)(Nodes[i].Start_Address - 0x98000000));
            }
            //写入Connector的管理
            for (int i = 0; i < Connectors.Length; i++)
            {
                // Each connector's bytes go to the position its address maps to.
                Connectors[i].Connector_data.CopyTo(data, (int)(Connectors[i].Start_Address - 0x98000000));
            }

            
            // With writeFlash, the buffer grows to 131072 + SoundFile_Size and the sound data is
            // copied in at 0x20000, matching the addresses given above. Without it, the resize
            // keeps the length at 131072 and changes nothing.
            if (writeFlash)
            {
                Array.Resize(ref data, SystemFile_Size+SoundFile_Size);
                SoundFileData.CopyTo(data,SystemFile_Size);
            }
            else
            {
                Array.Resize(ref data, SystemFile_Size);
            }
            return data;
        }
        #endregion
        /// <summary>
        /// Produces the same layout as Decoder_60XX_SoundConfig: CV values at 0x10000, slot
        /// pointers from position 0, then slot, node and connector data from 0x400, and sound data
        /// at 0x20000 when writeFlash is set. It also sets the Start_Address of every sound file,
        /// slot, non-start node and connector as a side effect.
        /// </summary>
        public byte[] Decoder_80XX_SoundConfig(bool writeFlash)
        {
            byte[] data = new byte[SystemFile_Size];
            uint randomcvaddress = 0x10000;
            Random_CV[] randomCVs = RandomCV;
            for (int i = 0; i < RandomCVCount; i++)
            {
                Random_CV cv = randomCVs[i];
                // The CV index is added to 0x10000, so the first CV lands at position 65536 of the
                // 131072-byte buffer.
                data[randomcvaddress + i] = cv.CV_Value;
            }
            ;
            //计算地址
            uint soundBaseAddress = 0x98020000;
            uint soundOffset = 0;
            if (SoundFileCount > 0)
            {
                for (int fileIndex = 0; fileIndex < SoundFileCount; fileIndex++)
                {
                    // Assigns addresses on the cached SoundFiles wrappers, in the same order
                    // SoundFileData uses to join the bytes.
                    SoundFiles[fileIndex].Start_Address = soundBaseAddress + soundOffset;
                    soundOffset += SoundFiles[fileIndex].File_Length;
                }
            }

            uint slotBaseAddress = 0x98000400;
            int slotOffset = 0;
            for (int slotIndex = 0; slotIndex < Slots.Length; slotIndex++)
            {
                Slots[slotIndex].Start_Address = (uint)(slotBaseAddress + slotOffset);
                slotOffset += Slots[slotIndex].Data_length;
            }


            // Computed from the summed slot lengths, so this only gives correct results after the
            // slot loop has run.
            uint nodeBaseAddress = (uint)(0x98000400 + slotOffset);
            int nodeOffset = 0;
            for (int nodeIndex = 0; nodeIndex < Nodes.Length; nodeIndex++)
            {
                if (Nodes[nodeIndex].Node_ID != 0)
                {
                    Nodes[nodeIndex].Start_Address = (uint)(nodeBaseAddress + nodeOffset);
                    nodeOffset += Nodes[nodeIndex].Data_length;
                }
            }





            // The sum of slot and node bytes places the first connector right after the last
            // written node range.
            uint connectorBaseAddress = (uint)(0x98000400 + nodeOffset + slotOffset);
            int connectorOffset = 0;
            for (int connectorIndex = 0; connectorIndex < Connectors.Length; connectorIndex++)
            {
                Connectors[connectorIndex].Start_Address = (uint)(connectorBaseAddress + connectorOffset);
                connectorOffset += Connectors[connectorIndex].Data_length;
            }


            //写入Slot的管理
            for (int i = 0; i < Slots.Length; i++)
            {
                // Uses the same little-endian 4-byte pointer per slot, so slot i's pointer
                // occupies positions i×4 to i×4+3.
                data[i * 4 + 0] = (byte)((Slots[i].Start_Address) % 0X100);
                data[i * 4 + 1] = (byte)((Slots[i].Start_Address) % 0X10000 / 0X100);
                data[i * 4 + 2] = (byte)((Slots[i].Start_Address) % 0X1000000 / 0X10000);
                data[i * 4 + 3] = (byte)((Slots[i].Start_Address) / 0X1000000);
                Slots[i].Slot_data.CopyTo(data, (int)(Slots[i].Start_Address - 0x98000000));
            }
            //写入Node的管理
            for (int i = 0; i < Nodes.Length; i++)
            {
                // The same rule as the 60XX builder: only nodes that have both an ID and a sound
                // file are written.
                if (Nodes[i].Node_ID != 0 && Nodes[i].File_ID != 0)
                    Nodes[i].Node_data.CopyTo(data, (int)(Nodes[i].Start_Address - 0x98000000));
            }
            //写入Connector的管理
            for (int i = 0; i < Connectors.Length; i++)
            {
                Connectors[i].Connector_data.CopyTo(data, (int)(Connectors[i].Start_Address - 0x98000000));
            }

            // The total length comes from the File_Length values, so each file's File_Data must be
            // exactly that long for the copy to fit.
            if (writeFlash)
            {
                Array.Resize(ref data, SystemFile_Size + SoundFile_Size);
                SoundFileData.CopyTo(data, SystemFile_Size);
            }
            else
            {
                Array.Resize(ref data, SystemFile_Size);
            }
            return data;
        }
       
        #region 解码方法 - 异步执行
        /// <summary>
        /// 解码80XX格式的音效配置 - 异步方法
        /// </summary>
        /// <param name="writeFlash">是否包含Flash内容</param>
        /// <returns>解码后的配置数据</returns>
        public async Task<byte[]> AsyncDecoder_80XX_SoundConfig(bool writeFlash)
        {
            // 打印当前方法的线程信息（方法开始执行时）
            PrintThreadInfo("方法开始调用（await Task.Run前）");

            // An exception thrown inside the Task.Run body is rethrown at the await and caught
            // here, so a failure is logged to the console and returns an empty array instead of
            // throwing. The body reads and updates this dataset's caches and wrappers on a
            // thread-pool thread.
            try
            {
                return await Task.Run(() =>
                {
                    // The same layout as Decoder_80XX_SoundConfig, built off the calling thread.
                    byte[] data = new byte[SystemFile_Size];
                    uint randomcvaddress = 0x10000;
                    Random_CV[] randomCVs = RandomCV;
                    for (int i = 0; i < RandomCVCount; i++)
                    {
                        Random_CV cv = randomCVs[i];
                        data[randomcvaddress + i] = cv.CV_Value;
                    }
                    ;
                    //计算地址
                    uint soundBaseAddress = 0x98020000;
                    uint soundOffset = 0;
                    if (SoundFileCount > 0)
                    {
                        for (int fileIndex = 0; fileIndex < SoundFileCount; fileIndex++)
                        {
                            SoundFiles[fileIndex].Start_Address = soundBaseAddress + soundOffset;
                            soundOffset += SoundFiles[fileIndex].File_Length;
                        }
                    }

                    uint slotBaseAddress = 0x98000400;
                    int slotOffset =0;
                    for (int slotIndex = 0; slotIndex < Slots.Length; slotIndex++)
                    {
                        Slots[slotIndex].Start_Address = (uint)(slotBaseAddress + slotOffset);
                        slotOffset += Slots[slotIndex].Data_length;
                    }

                    uint nodeBaseAddress = (uint)(0x98000400 + slotOffset);
                    int nodeOffset =0;
                    for (int nodeIndex = 0; nodeIndex < Nodes.Length; nodeIndex++)
                    {
                        if(Nodes[nodeIndex].Node_ID!=0)
                        {
                            Nodes[nodeIndex].Start_Address = (uint)(nodeBaseAddress + nodeOffset);
                            nodeOffset += Nodes[nodeIndex].Data_length;               
                        }              
                    }

                    uint connectorBaseAddress = (uint)(0x98000400 + nodeOffset+slotOffset);
                    int connectorOffset = 0;
                    for (int connectorIndex = 0; connectorIndex < Connectors.Length; connectorIndex++)
                    {
                        Connectors[connectorIndex].Start_Address = (uint)(connectorBaseAddress + connectorOffset);
                        connectorOffset += Connectors[connectorIndex].Data_length;
                    }


                    //写入Slot的管理
                    for (int i = 0; i < Slots.Length; i++)
                    {
                        data[i * 4 + 0] = (byte)((Slots[i].Start_Address) % 0X100);
                        data[i * 4 + 1] = (byte)((Slots[i].Start_Address) % 0X10000 / 0X100);
                        data[i * 4 + 2] = (byte)((Slots[i].Start_Address) % 0X1000000 / 0X10000);
                        data[i * 4 + 3] = (byte)((Slots[i].Start_Address) / 0X1000000);
                        Slots[i].Slot_data.CopyTo(data, (int)(Slots[i].Start_Address - 0x98000000));
                    }
                    //写入Node的管理
                    for (int i = 0; i < Nodes.Length; i++)
                    {
                        if(Nodes[i].Node_ID!=0&&Nodes[i].File_ID!=0)
                            Nodes[i].Node_data.CopyTo(data, (int)(Nodes[i].Start_Address - 0x98000000));
                    }
                    //写入Connector的管理
                    for (int i = 0; i < Connectors.Length; i++)
                    {
                        Connectors[i].Connector_data.CopyTo(data, (int)(Connectors[i].Start_Address - 0x98000000));
                    }

                    
                    if (writeFlash)
                    {
                        Array.Resize(ref data, SystemFile_Size+SoundFile_Size);
                        SoundFileData.CopyTo(data,SystemFile_Size);
                    }
                    else
                    {
                        Array.Resize(ref data, SystemFile_Size);
                    }

                    // Logs from inside the pool thread, while the first log call ran on the
                    // caller's thread, so the two outputs show the thread switch.
                    PrintThreadInfo("Task.Run内部逻辑执行完成");
                    return data;
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine($"解码80XX音效配置失败：{ex.Message}");
                return new byte[0]; // 失败时返回空数组
            }
        }

        /// <summary>
        /// 打印线程信息（核心方法：监控线程执行情况）
        /// </summary>
        /// <param name="tag">标识信息</param>
        private void PrintThreadInfo(string tag)
        {
            // Writes the thread's managed ID, whether it is a background thread, whether it is a
            // pool thread, and its name to the console. An unnamed thread shows a fallback label.
            var currentThread = Thread.CurrentThread;
            Console.WriteLine($"【{tag}】\n" +
                              $"  线程ID：{currentThread.ManagedThreadId}\n" +
                              $"  是否后台线程：{currentThread.IsBackground}\n" +
                              $"  是否线程池线程：{currentThread.IsThreadPoolThread}\n" +
                              $"  线程名称：{(string.IsNullOrEmpty(currentThread.Name) ? "无" : currentThread.Name)}\n" +
                              $"----------------------------------------");
        }
        #endregion
    }
}
