/*
 * Holds a whole sound project for a 53xx-series decoder in one DataSet of nine tables, packs it
 * into the binary images a decoder takes, and loads and saves it as XML. The constructors build
 * every table with default rows and build the wrapper collections, and InitDefaultCVTable then
 * fills the base-info row and picks the built-in random CV array for the decoder type. The
 * wrappers get a row key or index plus a reference to this object, so the project's values live in
 * the table cells. Sound files are WAV sample rows; other tables refer to them by File_ID, with
 * 255 as the empty slot, and listFileID maps each ID to its current row position.
 * Decoder_53xx_SoundConfig recounts derived columns and rebuilds that map before it packs, and
 * SoundData and SoundDataAddress give the sample bytes in the same row order.
 */
using DorteLor._80XX;
using NorveTix;

using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Text;
using System.Threading;

namespace DorteLor
{
    /// <summary>
    /// 53xx声音工程
    /// </summary>
    public class SoundProject : DataSet
    {
        #region public event
        /// <summary>
        /// 读取声音工程完成事件
        /// </summary>
        public event SoundProjectEventHandler OnLoad;
        /// <summary>
        /// 写入声音工程完成事件
        /// </summary>
        public event SoundProjectEventHandler OnSave;
        /// <summary>
        /// 增加声音文件完成事件
        /// </summary>
        public event SoundProjectSoundFileHandler SoundFileAddCompleted;
        /// <summary>
        /// 删除声音文件完成事件
        /// </summary>
        public event SoundProjectSoundFileHandler SoundFileDeleteCompleted;
        #endregion

        #region Constant Define
        /// <summary>
        /// 基本信息Table
        /// </summary>
        private string TABLE_BASE_INFO = "Project_Base_Info";
        /// <summary>
        /// 中间状态表
        /// </summary>
        private string TABLE_MIDSTATE = "Mid_State_Table";
        /// <summary>
        /// 马达声状态表
        /// </summary>
        private string TABLE_MOTOSOUND_STATE = "MotoSound_State_Table";
        /// <summary>
        /// 随机声设置表
        /// </summary>
        private string TABLE_RANDOM_SOUND = "Random_Sound_Table";
        /// <summary>
        /// 用户自定义声表
        /// </summary>
        private string TABLE_USER_SOUND = "User_Sound_Table";
        /// <summary>
        /// 空挡捏闸音
        /// </summary>
        private string TABLE_BREAK_SOUND = "Break_Sound_Table";
        /// <summary>
        /// 声音文件表
        /// </summary>
        private string TABLE_SOUND_FILE = "SoundFile_Table";
        /// <summary>
        /// 随机CV值表
        /// </summary>
        private string TABLE_RANDOM_CV = "Random_CV_Table";
        /// <summary>
        /// 输入房表
        /// </summary>
        private string TABLE_INPUT_HALL = "Input_Hall_Table";
        #endregion

        #region member define
        /// <summary>
        /// 声音ID与表位置对应表
        /// </summary>
        protected SortedList<byte, byte> listFileID = new SortedList<byte, byte>();
        /// <summary>
        /// 内建的 random cv
        /// </summary>
        private byte[] CV_53xx_Random_CV = DecoderCV.Random_5313_CV();   //53xx 随机值
        /// <summary>
        /// Path read by Openfile and Savefile. The public open and save methods set it just before
        /// they run those, so the synchronous and thread-based variants share it, and a later call
        /// replaces the path that a still-running thread reads.
        /// </summary>
        private string file_name = "";
        /// <summary>
        /// 马达声状态
        /// </summary>
        public SortedList<string, MotoSoundState> MotoSound_State = new SortedList<string, MotoSoundState>();
        /// <summary>
        /// 中间状态
        /// </summary>
        public SortedList<string, MidSoundState> MidSound_State = new SortedList<string, MidSoundState>();
        /// <summary>
        /// 随机声列表
        /// </summary>
        public SortedList<string, RandomSound> Random_Sound = new SortedList<string, RandomSound>();
        /// <summary>
        /// 用户自定义声
        /// </summary>
        public SortedList<string, UserSound> User_Sound = new SortedList<string, UserSound>();
        /// <summary>
        /// 输入房列表
        /// </summary>
        public SortedList<string, UserInputHall> User_InputHall = new SortedList<string, UserInputHall>();
        #endregion

        /// <summary>
        /// Default project: builds all tables, then applies the DCC_5323 settings over the row
        /// InitDataSet wrote (module "5323", flash 0x2000000, software version 25). Engine_Type
        /// keeps its default of 0.
        /// </summary>
        public SoundProject()
        {
            // 处理数据集和数据列表
            InitDataSet();
            //　初始化默认 CV 值表
            InitDefaultCVTable(DECODER_TYPE.DCC_5323);
        }

        /// <summary>
        /// 构建函数 指定解码器类型
        /// </summary>
        /// <param name="decoder"></param>
        /// <param name="engine"></param>
        public SoundProject(DECODER_TYPE decoder, ENGINE_TYPE engine)
        {
            // 处理数据集和数据列表
            InitDataSet();
            // Engine_Type is written into base-info row 0, which InitDataSet has just created.
            // InitDefaultCVTable never writes this column, so the order of these two calls does
            // not change this value.
            this.Engine_Type = (byte)engine;
            //　初始化默认 CV 值表
            InitDefaultCVTable(decoder);
        }

        /// <summary>
        /// 处理数据集和数据列表
        /// </summary>
        private void InitDataSet()
        {
            //　初始化默认数据 1. 基本信息表
            DataTable dt1 = new DataTable(TABLE_BASE_INFO);
            // The base-info table holds a single row. Every base property reads and writes row 0
            // of it by column name, so renaming a column here breaks both those properties and the
            // matching of saved XML elements.
            DataColumn dc_Decoder_Moudle = new DataColumn("Decoder_Moudle", System.Type.GetType("System.String"));
            dt1.Columns.Add(dc_Decoder_Moudle);

            DataColumn dc_Flash_Size = new DataColumn("Flash_Size", System.Type.GetType("System.Int32"));
            dt1.Columns.Add(dc_Flash_Size);

            DataColumn dc_HardWare_Version = new DataColumn("HardWare_Version", System.Type.GetType("System.Int32"));
            dt1.Columns.Add(dc_HardWare_Version);

            DataColumn dc_SoftWare_Version = new DataColumn("SoftWare_Version", System.Type.GetType("System.Int32"));
            dt1.Columns.Add(dc_SoftWare_Version);

            DataColumn dc_Engine_Type = new DataColumn("Engine_Type", System.Type.GetType("System.Byte"));
            dt1.Columns.Add(dc_Engine_Type);

            DataColumn dc_Random_Interval = new DataColumn("Random_Interval", System.Type.GetType("System.Byte"));
            dt1.Columns.Add(dc_Random_Interval);

            DataColumn dc_Sound_Config = new DataColumn("Sound_Config", System.Type.GetType("System.Byte"));
            dt1.Columns.Add(dc_Sound_Config);

            DataColumn dc_Sound_Name = new DataColumn("Sound_Name", System.Type.GetType("System.String"));
            dt1.Columns.Add(dc_Sound_Name);

            // Stored as UInt64, but Decoder_53xx_SoundConfig converts it with Convert.ToUInt32 and
            // packs four bytes, so a stored value must fit in 32 bits for packing to succeed.
            DataColumn dc_Sound_Mac_ID = new DataColumn("Sound_Mac_ID", System.Type.GetType("System.UInt64"));
            dt1.Columns.Add(dc_Sound_Mac_ID);
            //V1.2.1.3
            DataColumn dc_Model_ID = new DataColumn("Model_ID", System.Type.GetType("System.UInt16"));
            dt1.Columns.Add(dc_Model_ID);

            DataColumn dc_Decoder_Name = new DataColumn("Decoder_Name", System.Type.GetType("System.String"));
            dt1.Columns.Add(dc_Decoder_Name);

            // Default row. Flash_Size 33554432 is 0x2000000, the value InitDefaultCVTable also
            // sets for 5313 and 5323. The constructors then overwrite module, flash size and
            // software version for the chosen decoder.
            DataRow base_dr = dt1.NewRow();
            base_dr["Decoder_Moudle"] = "5313";
            base_dr["Flash_Size"] = 33554432;
            // HardWare_Version is never assigned, so the cell stays DBNull. The HardWare_Version
            // property then reads 1 through the fallback in Get_Table_Value_Int32 until a value is
            // stored.
            base_dr["SoftWare_Version"] = 22;
            base_dr["Sound_Mac_ID"] = 0xFFFFFFFF;
            base_dr["Decoder_Name"] = "示例解码器";
            base_dr["Model_ID"] = 0;
            base_dr["Engine_Type"] = 0;
            base_dr["Random_Interval"] = 4;
            base_dr["Sound_Config"] = 0;
            base_dr["Sound_Name"] = "Default";
            dt1.Rows.Add(base_dr);
            Tables.Add(dt1);

            //　初始化默认数据 马达声状态表
            DataTable dt = new DataTable(TABLE_MOTOSOUND_STATE);

            // Motor-sound state table: one row per state, keyed by State_Number, with File_Count,
            // eight file slots, four Condition bytes and four MidState bytes.
            // Decoder_53xx_SoundConfig packs the conditions and mid states at 8 bytes per row and
            // the count plus slots at 10 bytes per row, in row order.
            DataColumn dc1 = new DataColumn("State_Number", System.Type.GetType("System.String"));
            dt.Columns.Add(dc1);
            dc1.DefaultValue = System.DBNull.Value;

            DataColumn dc2 = new DataColumn("File_Count", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc2);
            dc2.DefaultValue = 0;

            // File slots default to 255. Reset_Table_File_Count treats that value as empty, and
            // DeleteSoundFile writes it back when the referenced file is removed.
            DataColumn dc3 = new DataColumn("File_0", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc3);
            dc3.DefaultValue = 255;

            DataColumn dc4 = new DataColumn("File_1", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc4);
            dc4.DefaultValue = 255;

            DataColumn dc5 = new DataColumn("File_2", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc5);
            dc5.DefaultValue = 255;

            DataColumn dc6 = new DataColumn("File_3", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc6);
            dc6.DefaultValue = 255;

            DataColumn dc7 = new DataColumn("File_4", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc7);
            dc7.DefaultValue = 255;

            DataColumn dc8 = new DataColumn("File_5", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc8);
            dc8.DefaultValue = 255;

            DataColumn dc9 = new DataColumn("File_6", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc9);
            dc9.DefaultValue = 255;

            DataColumn dc10 = new DataColumn("File_7", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc10);
            dc10.DefaultValue = 255;

            // Condition_1 to Condition_3 default to 255 and Condition_4 to 0. Of the default rows
            // below, only C overrides a condition, setting Condition_1 to 1.
            DataColumn dcA = new DataColumn("Condition_1", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dcA);
            dcA.DefaultValue = 255;

            DataColumn dcB = new DataColumn("Condition_2", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dcB);
            dcB.DefaultValue = 255;

            DataColumn dcC = new DataColumn("Condition_3", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dcC);
            dcC.DefaultValue = 255;

            DataColumn dcD = new DataColumn("Condition_4", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dcD);
            dcD.DefaultValue = 0;

            // MidState columns default to DBNull, and Convert.ToByte throws on DBNull when the
            // config is packed. Every default row below therefore sets all four MidState values,
            // and any row added later must do the same.
            DataColumn dcE = new DataColumn("MidState_1", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dcE);
            dcE.DefaultValue = System.DBNull.Value;

            DataColumn dcF = new DataColumn("MidState_2", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dcF);
            dcF.DefaultValue = System.DBNull.Value;

            DataColumn dcG = new DataColumn("MidState_3", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dcG);
            dcG.DefaultValue = System.DBNull.Value;

            DataColumn dcH = new DataColumn("MidState_4", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dcH);
            dcH.DefaultValue = System.DBNull.Value;
            //默认初始状态 M
            DataRow dr = dt.NewRow();
            // Rows go in as M, S, D1, A1, C, D2, A2 and on to D9, A9. This insertion order is the
            // order of the state records in the packed config. It is independent of the key order
            // that GenMotoSoundState's sorted list uses.
            dr["State_Number"] = "M";
            dr["MidState_1"] = 1;
            dr["MidState_2"] = 1;
            dr["MidState_3"] = 1;
            dr["MidState_4"] = 1;
            dt.Rows.Add(dr);
            //默认初始状态 S
            dr = dt.NewRow();
            dr["State_Number"] = "S";
            dr["MidState_1"] = 0;
            dr["MidState_2"] = 0;
            dr["MidState_3"] = 3;
            dr["MidState_4"] = 2;
            dt.Rows.Add(dr);
            //默认初始状态 D1
            dr = dt.NewRow();
            dr["State_Number"] = "D1";
            dr["MidState_1"] = 5;
            dr["MidState_2"] = 7;
            dr["MidState_3"] = 11;
            dr["MidState_4"] = 4;
            dt.Rows.Add(dr);
            //默认初始状态 A1
            dr = dt.NewRow();
            dr["State_Number"] = "A1";
            dr["MidState_1"] = 0;
            dr["MidState_2"] = 6;
            dr["MidState_3"] = 9;
            dr["MidState_4"] = 0;
            dt.Rows.Add(dr);
            //默认初始状态 C
            dr = dt.NewRow();
            dr["State_Number"] = "C";
            dr["Condition_1"] = 1;
            dr["MidState_1"] = 0;
            dr["MidState_2"] = 0;
            dr["MidState_3"] = 0;
            dr["MidState_4"] = 0;
            dt.Rows.Add(dr);
            //默认初始状态 D2
            dr = dt.NewRow();
            dr["State_Number"] = "D2";
            dr["MidState_1"] = 13;
            dr["MidState_2"] = 15;
            dr["MidState_3"] = 19;
            dr["MidState_4"] = 12;
            dt.Rows.Add(dr);
            //默认初始状态 A2
            dr = dt.NewRow();
            dr["State_Number"] = "A2";
            dr["MidState_1"] = 0;
            dr["MidState_2"] = 14;
            dr["MidState_3"] = 17;
            dr["MidState_4"] = 10;
            dt.Rows.Add(dr);
            //默认初始状态 D3
            dr = dt.NewRow();
            dr["State_Number"] = "D3";
            dr["MidState_1"] = 21;
            dr["MidState_2"] = 23;
            dr["MidState_3"] = 27;
            dr["MidState_4"] = 20;
            dt.Rows.Add(dr);
            //默认初始状态 A3
            dr = dt.NewRow();
            dr["State_Number"] = "A3";
            dr["MidState_1"] = 0;
            dr["MidState_2"] = 22;
            dr["MidState_3"] = 25;
            dr["MidState_4"] = 18;
            dt.Rows.Add(dr);
            //默认初始状态 D4
            dr = dt.NewRow();
            dr["State_Number"] = "D4";
            dr["MidState_1"] = 29;
            dr["MidState_2"] = 31;
            dr["MidState_3"] = 35;
            dr["MidState_4"] = 28;
            dt.Rows.Add(dr);
            //默认初始状态 A4
            dr = dt.NewRow();
            dr["State_Number"] = "A4";
            dr["MidState_1"] = 0;
            dr["MidState_2"] = 30;
            dr["MidState_3"] = 33;
            dr["MidState_4"] = 26;
            dt.Rows.Add(dr);
            //默认初始状态 D5
            dr = dt.NewRow();
            dr["State_Number"] = "D5";
            dr["MidState_1"] = 37;
            dr["MidState_2"] = 39;
            dr["MidState_3"] = 43;
            dr["MidState_4"] = 36;
            dt.Rows.Add(dr);
            //默认初始状态 A5
            dr = dt.NewRow();
            dr["State_Number"] = "A5";
            dr["MidState_1"] = 0;
            dr["MidState_2"] = 38;
            dr["MidState_3"] = 41;
            dr["MidState_4"] = 34;
            dt.Rows.Add(dr);
            //默认初始状态 D6
            dr = dt.NewRow();
            dr["State_Number"] = "D6";
            dr["MidState_1"] = 45;
            dr["MidState_2"] = 47;
            dr["MidState_3"] = 51;
            dr["MidState_4"] = 44;
            dt.Rows.Add(dr);
            //默认初始状态 A6
            dr = dt.NewRow();
            dr["State_Number"] = "A6";
            dr["MidState_1"] = 0;
            dr["MidState_2"] = 46;
            dr["MidState_3"] = 49;
            dr["MidState_4"] = 42;
            dt.Rows.Add(dr);
            //默认初始状态 D7
            dr = dt.NewRow();
            dr["State_Number"] = "D7";
            dr["MidState_1"] = 53;
            dr["MidState_2"] = 55;
            dr["MidState_3"] = 59;
            dr["MidState_4"] = 52;
            dt.Rows.Add(dr);
            //默认初始状态 A7
            dr = dt.NewRow();
            dr["State_Number"] = "A7";
            dr["MidState_1"] = 0;
            dr["MidState_2"] = 54;
            dr["MidState_3"] = 57;
            dr["MidState_4"] = 50;
            dt.Rows.Add(dr);
            //默认初始状态 D8
            dr = dt.NewRow();
            dr["State_Number"] = "D8";
            dr["MidState_1"] = 61;
            dr["MidState_2"] = 63;
            dr["MidState_3"] = 67;
            dr["MidState_4"] = 60;
            dt.Rows.Add(dr);
            //默认初始状态 A8
            dr = dt.NewRow();
            dr["State_Number"] = "A8";
            dr["MidState_1"] = 0;
            dr["MidState_2"] = 62;
            dr["MidState_3"] = 65;
            dr["MidState_4"] = 58;
            dt.Rows.Add(dr);
            //默认初始状态 D9
            dr = dt.NewRow();
            dr["State_Number"] = "D9";
            dr["MidState_1"] = 69;
            dr["MidState_2"] = 71;
            dr["MidState_3"] = 0;
            dr["MidState_4"] = 68;
            dt.Rows.Add(dr);
            //默认初始状态 A9
            dr = dt.NewRow();
            dr["State_Number"] = "A9";
            dr["MidState_1"] = 0;
            dr["MidState_2"] = 70;
            dr["MidState_3"] = 0;
            dr["MidState_4"] = 66;
            dt.Rows.Add(dr);

            //Table MotoSound State
            Tables.Add(dt);


            // 中间状态表格
            dt = new DataTable(TABLE_MIDSTATE);

            // The mid-state table reuses the column variables. It has the same File_Count and
            // eight-slot layout as the motor table plus one MainState byte, and its 73 rows pack
            // at 2 bytes each for MainState and 10 bytes each for the file group.
            dc1 = new DataColumn("State_Number", System.Type.GetType("System.String"));
            dt.Columns.Add(dc1);
            dc1.DefaultValue = System.DBNull.Value;

            dc2 = new DataColumn("File_Count", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc2);
            dc2.DefaultValue = 0;

            dc3 = new DataColumn("File_0", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc3);
            dc3.DefaultValue = 255;

            dc4 = new DataColumn("File_1", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc4);
            dc4.DefaultValue = 255;

            dc5 = new DataColumn("File_2", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc5);
            dc5.DefaultValue = 255;

            dc6 = new DataColumn("File_3", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc6);
            dc6.DefaultValue = 255;

            dc7 = new DataColumn("File_4", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc7);
            dc7.DefaultValue = 255;

            dc8 = new DataColumn("File_5", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc8);
            dc8.DefaultValue = 255;

            dc9 = new DataColumn("File_6", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc9);
            dc9.DefaultValue = 255;

            dc10 = new DataColumn("File_7", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc10);
            dc10.DefaultValue = 255;

            // MainState defaults to DBNull, so each of the 73 rows below sets it explicitly;
            // packing converts it with Convert.ToByte.
            dcA = new DataColumn("MainState", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dcA);
            dcA.DefaultValue = System.DBNull.Value;

            //默认初始状态 CS
            dr = dt.NewRow();
            // Each mid row sets only State_Number and MainState. The file slots keep 255 and
            // File_Count keeps 0 until files are assigned through Set_MidSound_Value.
            dr["State_Number"] = "CS";
            dr["MainState"] = 1;
            dt.Rows.Add(dr);
            // 2
            dr = dt.NewRow();
            dr["State_Number"] = "MS";
            dr["MainState"] = 1;
            dt.Rows.Add(dr);
            // 3
            dr = dt.NewRow();
            dr["State_Number"] = "SM";
            dr["MainState"] = 0;
            dt.Rows.Add(dr);
            // 4
            dr = dt.NewRow();
            dr["State_Number"] = "SD";
            dr["MainState"] = 2;
            dt.Rows.Add(dr);
            // 5
            dr = dt.NewRow();
            dr["State_Number"] = "DS";
            dr["MainState"] = 1;
            dt.Rows.Add(dr);
            // 6
            dr = dt.NewRow();
            dr["State_Number"] = "DA1";
            dr["MainState"] = 3;
            dt.Rows.Add(dr);
            // 7
            dr = dt.NewRow();
            dr["State_Number"] = "AD1";
            dr["MainState"] = 2;
            dt.Rows.Add(dr);
            // 8
            dr = dt.NewRow();
            dr["State_Number"] = "DC1";
            dr["MainState"] = 4;
            dt.Rows.Add(dr);
            // 9
            dr = dt.NewRow();
            dr["State_Number"] = "CD1";
            dr["MainState"] = 2;
            dt.Rows.Add(dr);
            // 10
            dr = dt.NewRow();
            dr["State_Number"] = "A12";
            dr["MainState"] = 6;
            dt.Rows.Add(dr);
            // 11
            dr = dt.NewRow();
            dr["State_Number"] = "A21";
            dr["MainState"] = 3;
            dt.Rows.Add(dr);
            // 12
            dr = dt.NewRow();
            dr["State_Number"] = "D12";
            dr["MainState"] = 5;
            dt.Rows.Add(dr);
            // 13
            dr = dt.NewRow();
            dr["State_Number"] = "D21";
            dr["MainState"] = 2;
            dt.Rows.Add(dr);
            // 14
            dr = dt.NewRow();
            dr["State_Number"] = "DA2";
            dr["MainState"] = 6;
            dt.Rows.Add(dr);
            // 15
            dr = dt.NewRow();
            dr["State_Number"] = "AD2";
            dr["MainState"] = 5;
            dt.Rows.Add(dr);
            // 16
            dr = dt.NewRow();
            dr["State_Number"] = "DC2";
            dr["MainState"] = 4;
            dt.Rows.Add(dr);
            // 17
            dr = dt.NewRow();
            dr["State_Number"] = "CD2";
            dr["MainState"] = 5;
            dt.Rows.Add(dr);
            // 18
            dr = dt.NewRow();
            dr["State_Number"] = "A23";
            dr["MainState"] = 8;
            dt.Rows.Add(dr);
            // 19
            dr = dt.NewRow();
            dr["State_Number"] = "A32";
            dr["MainState"] = 6;
            dt.Rows.Add(dr);
            // 20
            dr = dt.NewRow();
            dr["State_Number"] = "D23";
            dr["MainState"] = 7;
            dt.Rows.Add(dr);
            // 21
            dr = dt.NewRow();
            dr["State_Number"] = "D32";
            dr["MainState"] = 5;
            dt.Rows.Add(dr);
            // 22
            dr = dt.NewRow();
            dr["State_Number"] = "DA3";
            dr["MainState"] = 8;
            dt.Rows.Add(dr);
            // 23
            dr = dt.NewRow();
            dr["State_Number"] = "AD3";
            dr["MainState"] = 7;
            dt.Rows.Add(dr);
            // 24
            dr = dt.NewRow();
            dr["State_Number"] = "DC3";
            dr["MainState"] = 4;
            dt.Rows.Add(dr);
            // 25
            dr = dt.NewRow();
            dr["State_Number"] = "CD3";
            dr["MainState"] = 7;
            dt.Rows.Add(dr);
            // 26
            dr = dt.NewRow();
            dr["State_Number"] = "A34";
            dr["MainState"] = 10;
            dt.Rows.Add(dr);
            // 27
            dr = dt.NewRow();
            dr["State_Number"] = "A43";
            dr["MainState"] = 8;
            dt.Rows.Add(dr);
            // 28
            dr = dt.NewRow();
            dr["State_Number"] = "D34";
            dr["MainState"] = 9;
            dt.Rows.Add(dr);
            // 29
            dr = dt.NewRow();
            dr["State_Number"] = "D43";
            dr["MainState"] = 7;
            dt.Rows.Add(dr);
            // 30
            dr = dt.NewRow();
            dr["State_Number"] = "DA4";
            dr["MainState"] = 10;
            dt.Rows.Add(dr);
            // 31
            dr = dt.NewRow();
            dr["State_Number"] = "AD4";
            dr["MainState"] = 9;
            dt.Rows.Add(dr);
            // 32
            dr = dt.NewRow();
            dr["State_Number"] = "DC4";
            dr["MainState"] = 4;
            dt.Rows.Add(dr);
            // 33
            dr = dt.NewRow();
            dr["State_Number"] = "CD4";
            dr["MainState"] = 9;
            dt.Rows.Add(dr);
            // 34
            dr = dt.NewRow();
            dr["State_Number"] = "A45";
            dr["MainState"] = 12;
            dt.Rows.Add(dr);
            // 35
            dr = dt.NewRow();
            dr["State_Number"] = "A54";
            dr["MainState"] = 10;
            dt.Rows.Add(dr);
            // 36
            dr = dt.NewRow();
            dr["State_Number"] = "D45";
            dr["MainState"] = 11;
            dt.Rows.Add(dr);
            // 37
            dr = dt.NewRow();
            dr["State_Number"] = "D54";
            dr["MainState"] = 9;
            dt.Rows.Add(dr);
            // 38
            dr = dt.NewRow();
            dr["State_Number"] = "DA5";
            dr["MainState"] = 12;
            dt.Rows.Add(dr);
            // 39
            dr = dt.NewRow();
            dr["State_Number"] = "AD5";
            dr["MainState"] = 11;
            dt.Rows.Add(dr);
            // 40
            dr = dt.NewRow();
            dr["State_Number"] = "DC5";
            dr["MainState"] = 4;
            dt.Rows.Add(dr);
            // 41
            dr = dt.NewRow();
            dr["State_Number"] = "CD5";
            dr["MainState"] = 11;
            dt.Rows.Add(dr);
            // 42
            dr = dt.NewRow();
            dr["State_Number"] = "A56";
            dr["MainState"] = 14;
            dt.Rows.Add(dr);
            // 43
            dr = dt.NewRow();
            dr["State_Number"] = "A65";
            dr["MainState"] = 12;
            dt.Rows.Add(dr);
            // 44
            dr = dt.NewRow();
            dr["State_Number"] = "D56";
            dr["MainState"] = 13;
            dt.Rows.Add(dr);
            // 45
            dr = dt.NewRow();
            dr["State_Number"] = "D65";
            dr["MainState"] = 11;
            dt.Rows.Add(dr);
            // 46
            dr = dt.NewRow();
            dr["State_Number"] = "DA6";
            dr["MainState"] = 14;
            dt.Rows.Add(dr);
            // 47
            dr = dt.NewRow();
            dr["State_Number"] = "AD6";
            dr["MainState"] = 13;
            dt.Rows.Add(dr);
            // 48
            dr = dt.NewRow();
            dr["State_Number"] = "DC6";
            dr["MainState"] = 4;
            dt.Rows.Add(dr);
            // 49
            dr = dt.NewRow();
            dr["State_Number"] = "CD6";
            dr["MainState"] = 13;
            dt.Rows.Add(dr);
            // 50
            dr = dt.NewRow();
            dr["State_Number"] = "A67";
            dr["MainState"] = 16;
            dt.Rows.Add(dr);
            // 51
            dr = dt.NewRow();
            dr["State_Number"] = "A76";
            dr["MainState"] = 14;
            dt.Rows.Add(dr);
            // 52
            dr = dt.NewRow();
            dr["State_Number"] = "D67";
            dr["MainState"] = 15;
            dt.Rows.Add(dr);
            // 53
            dr = dt.NewRow();
            dr["State_Number"] = "D76";
            dr["MainState"] = 13;
            dt.Rows.Add(dr);
            // 54
            dr = dt.NewRow();
            dr["State_Number"] = "DA7";
            dr["MainState"] = 16;
            dt.Rows.Add(dr);
            // 55
            dr = dt.NewRow();
            dr["State_Number"] = "AD7";
            dr["MainState"] = 15;
            dt.Rows.Add(dr);
            // 56
            dr = dt.NewRow();
            dr["State_Number"] = "DC7";
            dr["MainState"] = 4;
            dt.Rows.Add(dr);
            // 57
            dr = dt.NewRow();
            dr["State_Number"] = "CD7";
            dr["MainState"] = 15;
            dt.Rows.Add(dr);
            // 58
            dr = dt.NewRow();
            dr["State_Number"] = "A78";
            dr["MainState"] = 18;
            dt.Rows.Add(dr);
            // 59
            dr = dt.NewRow();
            dr["State_Number"] = "A87";
            dr["MainState"] = 16;
            dt.Rows.Add(dr);
            // 60
            dr = dt.NewRow();
            dr["State_Number"] = "D78";
            dr["MainState"] = 17;
            dt.Rows.Add(dr);
            // 61
            dr = dt.NewRow();
            dr["State_Number"] = "D87";
            dr["MainState"] = 15;
            dt.Rows.Add(dr);
            // 62
            dr = dt.NewRow();
            dr["State_Number"] = "DA8";
            dr["MainState"] = 18;
            dt.Rows.Add(dr);
            // 63
            dr = dt.NewRow();
            dr["State_Number"] = "AD8";
            dr["MainState"] = 17;
            dt.Rows.Add(dr);
            // 64
            dr = dt.NewRow();
            dr["State_Number"] = "DC8";
            dr["MainState"] = 4;
            dt.Rows.Add(dr);
            // 65
            dr = dt.NewRow();
            dr["State_Number"] = "CD8";
            dr["MainState"] = 17;
            dt.Rows.Add(dr);
            // 66
            dr = dt.NewRow();
            dr["State_Number"] = "A89";
            dr["MainState"] = 20;
            dt.Rows.Add(dr);
            // 67
            dr = dt.NewRow();
            dr["State_Number"] = "A98";
            dr["MainState"] = 18;
            dt.Rows.Add(dr);
            // 68
            dr = dt.NewRow();
            dr["State_Number"] = "D89";
            dr["MainState"] = 19;
            dt.Rows.Add(dr);
            // 69
            dr = dt.NewRow();
            dr["State_Number"] = "D98";
            dr["MainState"] = 17;
            dt.Rows.Add(dr);
            // 70
            dr = dt.NewRow();
            dr["State_Number"] = "DA9";
            dr["MainState"] = 20;
            dt.Rows.Add(dr);
            // 71
            dr = dt.NewRow();
            dr["State_Number"] = "AD9";
            dr["MainState"] = 19;
            dt.Rows.Add(dr);
            // 72
            dr = dt.NewRow();
            dr["State_Number"] = "DC9";
            dr["MainState"] = 4;
            dt.Rows.Add(dr);
            // 73
            dr = dt.NewRow();
            dr["State_Number"] = "CD9";
            dr["MainState"] = 19;
            dt.Rows.Add(dr);

            //Table Mid State
            Tables.Add(dt);

            //　初始化默认数据 随机声表
            dt = new DataTable(TABLE_RANDOM_SOUND);
            // Random-sound table: unnamed rows addressed only by index. Every column has a default
            // (volume 0, loop count 0, slots 255), so the rows below are added with no explicit
            // values.
            DataColumn dc_vol_r = new DataColumn("Random_Sound_Volume", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc_vol_r);
            dc_vol_r.DefaultValue = 0;

            DataColumn dc_loop_r = new DataColumn("Random_loop_Count", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc_loop_r);
            dc_loop_r.DefaultValue = 0;

            DataColumn dc0_r = new DataColumn("File_0", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc0_r);
            dc0_r.DefaultValue = 255;

            DataColumn dc1_r = new DataColumn("File_1", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc1_r);
            dc1_r.DefaultValue = 255;

            DataColumn dc2_r = new DataColumn("File_2", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc2_r);
            dc2_r.DefaultValue = 255;

            // Exactly 16 rows are created. GenRandomSound wraps indexes 0..15, and the sound
            // config reserves 4 bytes per row from offset 3328 plus one volume byte per row from
            // 3872.
            for (int j = 0; j < 16; j++)
            {
                //随机声
                DataRow dr_random = dt.NewRow();
                dt.Rows.Add(dr_random);
            }

            //Table Random Sound
            Tables.Add(dt);

            //　初始化默认数据 用户自定义声记录表
            dt = new DataTable(TABLE_USER_SOUND);

            // User-sound table. Rows 0..27 back User_Sound keys "1".."28", row 31 backs key "0",
            // and rows 28..30 pair with the three input-hall rows.
            DataColumn dc_user_type = new DataColumn("User_Type", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc_user_type);
            dc_user_type.DefaultValue = 0;

            DataColumn dc_user_vol = new DataColumn("User_Volume", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc_user_vol);
            dc_user_vol.DefaultValue = 0;

            DataColumn dc_user_lab = new DataColumn("User_Label", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc_user_lab);
            dc_user_lab.DefaultValue = 1;

            // Function names default to the empty string. No packing method shown here reads this
            // column; only PrintUserSound prints it.
            DataColumn dc_function_name = new DataColumn("User_Function_Name", System.Type.GetType("System.String"));
            dt.Columns.Add(dc_function_name);
            dc_function_name.DefaultValue = "";

            DataColumn dc0 = new DataColumn("File_0", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc0);
            dc0.DefaultValue = 255;

            dc1 = new DataColumn("File_1", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc1);
            dc1.DefaultValue = 255;

            dc2 = new DataColumn("File_2", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc2);
            dc2.DefaultValue = 255;
            // The 32 rows give user-sound packing 4 bytes per row from 3584 to 3711 and one volume
            // byte per row from 3840 to 3871.
            for (int i = 0; i < 32; i++)
            {
                DataRow dr_user = dt.NewRow();
                dt.Rows.Add(dr_user);
            }

            //Table User Sound
            Tables.Add(dt);

            //　初始化默认数据 空挡捏闸
            dt = new DataTable(TABLE_BREAK_SOUND);
            // Every column of the break-sound table defaults to DBNull, so the single row below
            // assigns each column. Packing, printing and the Break_* properties all read row 0.
            DataColumn dc_func = new DataColumn("Break_Volume", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc_func);
            dc_func.DefaultValue = System.DBNull.Value;

            dc0 = new DataColumn("File_0", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc0);
            dc0.DefaultValue = System.DBNull.Value;

            dc1 = new DataColumn("File_1", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc1);
            dc1.DefaultValue = System.DBNull.Value;

            dc2 = new DataColumn("File_2", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc2);
            dc2.DefaultValue = System.DBNull.Value;

            DataColumn dc_start = new DataColumn("Break_Start", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc_start);
            dc_start.DefaultValue = System.DBNull.Value;

            DataColumn dc_end = new DataColumn("Break_End", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc_end);
            dc_end.DefaultValue = System.DBNull.Value;
            //有一条记录
            dr = dt.NewRow();
            dr["Break_Volume"] = 0;
            dr["File_0"] = 255;
            dr["File_1"] = 255;
            dr["File_2"] = 255;
            dr["Break_Start"] = 0;
            dr["Break_End"] = 0;
            dt.Rows.Add(dr);

            //Table Break Sound
            Tables.Add(dt);

            //　初始化默认数据 声音文件表
            dt = new DataTable(TABLE_SOUND_FILE);
            // Sound-file table. File_ID must stay the first column and File_Name and File_Length
            // the next two, because getNewFileID reads column 0 and PrintFile reads columns 0, 1
            // and 2 by index. Row order is the order in which sample data is packed.
            DataColumn dc_file_id = new DataColumn("File_ID", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc_file_id);

            DataColumn dc_file_name = new DataColumn("File_Name", System.Type.GetType("System.String"));
            dt.Columns.Add(dc_file_name);
            dc_file_name.DefaultValue = System.DBNull.Value;

            DataColumn dc_file_length = new DataColumn("File_Length", System.Type.GetType("System.Int32"));
            dt.Columns.Add(dc_file_length);
            dc_file_length.DefaultValue = System.DBNull.Value;

            // File_Data holds the raw sample bytes copied out of the WAV data chunk; File_Length
            // is stored beside it and drives every address calculation.
            DataColumn dc_file_data = new DataColumn("File_Data", System.Type.GetType("System.Byte[]"));
            dt.Columns.Add(dc_file_data);
            dc_file_data.DefaultValue = System.DBNull.Value;

            //File Table
            Tables.Add(dt);

            //　初始化默认数据 随机CV
            dt = new DataTable(TABLE_RANDOM_CV);
            // Random-CV table: a sparse list of overrides, one row per CV address. CV_Value is a
            // String column, so byte values from the setters are stored as text and turned back
            // into bytes with Convert.ToByte when packed or listed.
            DataColumn dc_file_cv_address = new DataColumn("CV_Address", System.Type.GetType("System.Int32"));
            dt.Columns.Add(dc_file_cv_address);
            dc_file_cv_address.DefaultValue = System.DBNull.Value;
            DataColumn dc_file_cv_value = new DataColumn("CV_Value", System.Type.GetType("System.String"));
            dt.Columns.Add(dc_file_cv_value);
            dc_file_cv_value.DefaultValue = System.DBNull.Value;

            //Table Random CV
            Tables.Add(dt);

            //　初始化默认数据 输入房
            dt = new DataTable(TABLE_INPUT_HALL);

            // Input-hall table: three rows of speed limits with default range 0..255, packed at
            // sound-config offsets 4084 to 4089. After this table is added, the five Gen methods
            // build the wrapper collections, so they run once every table exists.
            DataColumn dc_file_hall_min = new DataColumn("Speed_Limit_Min", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc_file_hall_min);
            dc_file_hall_min.DefaultValue = 0;
            DataColumn dc_file_hall_max = new DataColumn("Speed_Limit_Max", System.Type.GetType("System.Byte"));
            dt.Columns.Add(dc_file_hall_max);
            dc_file_hall_max.DefaultValue = 255;
            //　3条记录
            dr = dt.NewRow();
            dr["Speed_Limit_Min"] = 0;
            dr["Speed_Limit_Max"] = 255;
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Speed_Limit_Min"] = 0;
            dr["Speed_Limit_Max"] = 255;
            dt.Rows.Add(dr);
            dr = dt.NewRow();
            dr["Speed_Limit_Min"] = 0;
            dr["Speed_Limit_Max"] = 255;
            dt.Rows.Add(dr);

            //Table Input Hall 
            Tables.Add(dt);

            //Gen MotoSound State
            GenMotoSoundState();
            //GenMidSoundState
            GenMidSoundState();
            //GenRandomSound
            GenRandomSound();
            //GenUserSound
            GenUserSound();
            //GenUserInputHall
            GenUserInputHall();
        }

        /// <summary>
        /// 初始化默认 CV 值表
        /// </summary>
        /// <param name="decoder"></param>
        private void InitDefaultCVTable(DECODER_TYPE decoder)
        {
            // Sets base-info values and selects the built-in random CV array for the decoder. A
            // decoder type without a case leaves both unchanged. Example: DCC_5315 gives module
            // "5315", flash 0x1000000 (16777216) and software version 1.
            switch (decoder)
            {
                case DECODER_TYPE.DCC_5303:
                    this.Decoder_Moudle = "5303";
                    this.Flash_Size = 0x1000000;
                    this.SoftWare_Version = 5;
                    this.CV_53xx_Random_CV = DecoderCV.Random_5303_CV();
                    break;

                case DECODER_TYPE.DCC_5313:
                    this.Decoder_Moudle = "5313";
                    this.Flash_Size = 0x2000000;
                    this.SoftWare_Version = 5;
                    this.CV_53xx_Random_CV = DecoderCV.Random_5313_CV();
                    break;
                case DECODER_TYPE.DCC_5315:
                    this.Decoder_Moudle = "5315";
                    this.Flash_Size = 0x1000000;
                    this.SoftWare_Version = 1;
                    this.CV_53xx_Random_CV = DecoderCV.Random_5315_CV();
                    break;

                case DECODER_TYPE.DCC_5323:
                    this.Decoder_Moudle = "5323";
                    this.Flash_Size = 0x2000000;
                    this.SoftWare_Version = 25;
                    this.CV_53xx_Random_CV = DecoderCV.Random_5323_CV();
                    break;
            }
        }

        #region 打开文件
        /// <summary>
        /// 打开项目文件
        /// </summary>
        /// <param name="filename"></param>
        public void OpenProject(string filename)
        {
            // Synchronous load: OnLoad is raised on the caller's thread before this returns.
            file_name = filename;
            Openfile();
        }
        /// <summary>
        /// 打开项目文件 异步调用
        /// </summary>
        /// <param name="filename"></param>
        public void OpenProjectAsync(string filename)
        {
            file_name = filename;
            // Openfile runs on a new thread and raises OnLoad from there. The caller should not
            // read or change the project until OnLoad fires, because the tables are being cleared
            // and refilled.
            Thread thread = new Thread(new ThreadStart(Openfile));
            thread.Start();
        }

        private void Openfile()
        {
            try
            {
                // Rows are cleared but tables and columns stay, so ReadXml fills the existing
                // schema. If ReadXml throws, the project is left with empty tables and OnLoad
                // reports false.
                for (int i = 0; i < Tables.Count; i++)
                {
                    Tables[i].Rows.Clear();
                }
                ReadXml(file_name);
                // Tables[name] returns null for a missing table, and the load counts as successful
                // unless every one of the nine lookups is null.
                if (Tables[TABLE_BASE_INFO] != null || Tables[TABLE_MIDSTATE] != null || Tables[TABLE_MOTOSOUND_STATE] != null ||
                  Tables[TABLE_RANDOM_SOUND] != null || Tables[TABLE_USER_SOUND] != null || Tables[TABLE_BREAK_SOUND] != null ||
                  Tables[TABLE_SOUND_FILE] != null || Tables[TABLE_RANDOM_CV] != null || Tables[TABLE_INPUT_HALL] != null)
                {
                    //文件类型
                    DECODER_TYPE decoder_type;
                    // The module string picks the enum value; for example "5315" parses as
                    // DCC_5315. A module with no matching enum name falls back to DCC_5313.
                    if (!Enum.TryParse("DCC_" + Decoder_Moudle, out decoder_type)) { decoder_type = DECODER_TYPE.DCC_5313; }
                    //初始化随机值 基本信息保留文件中的值
                    string moudle = Decoder_Moudle; int flash_size = Flash_Size; int soft_version = SoftWare_Version;
                    // InitDefaultCVTable runs here only to select the random CV array. The module,
                    // flash size and software version it writes were saved just before and are
                    // restored next, so the values from the file win.
                    InitDefaultCVTable(decoder_type);
                    Decoder_Moudle = moudle; Flash_Size = flash_size; SoftWare_Version = soft_version;
                    //生成FileID列表
                    GenFileIDList();
                    // 统计各状态选择的文件数量
                    ResetSoundFileCount();
                    // 重置用户声
                    Reset_Table_User_Type();
                    // 随机循环声
                    Reset_Table_Random_Loop();

                    // Raised only after the ID map, File_Count values, user types and random loop
                    // counts have been rebuilt, so handlers see consistent derived data.
                    OnLoad?.Invoke(this, file_name, true);
                }
                else
                {
                    // Reached only when none of the nine tables is found; the message takes the
                    // place of the path and the flag is false.
                    OnLoad?.Invoke(this, "Table not found", false);
                }
            }
            catch (Exception ex)
            {
                // Any exception, from ReadXml or from the rebuild steps, goes to OnLoad as its
                // message rather than being thrown to the caller.
                OnLoad?.Invoke(this, ex.Message, false);
            }
        }
        /// <summary>
        /// 重新加载文件列表
        /// </summary>
        public void ReloadFileList()
        {
            // Rebuilds the ID-to-row map after the sound-file table changes. DeleteSoundFile and
            // both AddSoundFile overloads do not refresh it themselves.
            GenFileIDList();
        }
        /// <summary>
        /// 生成FileID列表
        /// </summary>
        private void GenFileIDList()
        {
            // Maps each File_ID to its current row index. Example: rows with IDs 0, 2 and 5 give
            // 0→0, 2→1 and 5→2; after the row with ID 2 is deleted, rebuilding gives 0→0 and 5→1.
            listFileID.Clear();
            for (int i = 0; i < Tables[TABLE_SOUND_FILE].Rows.Count; i++)
            {
                try
                {
                    // A row whose File_ID cannot be converted is skipped by the empty catch. For a
                    // repeated ID the first row wins, because later rows fail the ContainsKey
                    // test.
                    byte file_id = Convert.ToByte(Tables[TABLE_SOUND_FILE].Rows[i]["File_ID"]);
                    if (!listFileID.ContainsKey(file_id))
                    {
                        listFileID.Add(file_id, (byte)i);
                    }
                }
                catch { }
            }
        }
        /// <summary>
        /// 根据file_id返回文件在表中的位置
        /// </summary>
        /// <param name="old_id"></param>
        /// <returns></returns>
        private byte GetFileIDChange(byte old_id)
        {
            // Translates a stored File_ID into the row position that is written to the decoder. An
            // ID missing from the map passes through unchanged, so the empty value 255 stays 255
            // unless some file carries that ID.
            if (listFileID != null && listFileID.ContainsKey(old_id))
            {
                return listFileID[old_id];
            }
            return old_id;
        }
        #endregion

        #region 存储文件
        /// <summary>
        /// 存储文件
        /// </summary>
        /// <param name="filename"></param>
        public void SaveProject(string filename)
        {
            // Synchronous save: OnSave is raised on the caller's thread before this returns.
            file_name = filename;
            Savefile();
        }

        /// <summary>
        /// 存储文件 异步
        /// </summary>
        /// <param name="filename"></param>
        public void SaveProjectAsync(string filename)
        {
            file_name = filename;

            // Savefile runs on a new thread and reports through OnSave from there. The caller
            // should not change the tables until OnSave fires, since WriteXml is reading them.
            Thread thread = new Thread(new ThreadStart(Savefile));
            thread.Start();
        }

        private void Savefile()
        {
            try
            {
                // WriteXml writes the rows of all nine tables, sample bytes in File_Data included.
                // Any exception becomes an OnSave call with its message and false.
                WriteXml(file_name);
                OnSave?.Invoke(this, file_name, true);
            }
            catch (Exception e)
            {
                OnSave?.Invoke(this, e.Message, false);
            }
        }
        #endregion

        #region CV
        /// 重置解码器设置
        public byte[] Decoder_53xx_DecoderConfig
        {
            get
            {
                // Decoder config image of 1536 bytes: name at 4..35, user-sound type and label
                // pairs at 256..313, user-sound names at 512..1207 (24 bytes each) and random CVs
                // at 1280..1535. All other bytes stay 0.
                byte[] decoder_config = new byte[1536];

                // 固件型号字符串 CV0-3
                decoder_config[0] = decoder_config[1] = decoder_config[2] = decoder_config[3] = 0;
                byte[] src = Encoding.UTF8.GetBytes(Decoder_Name);
                int len = src.Length;
                // The name is UTF-8 encoded and cut to 32 bytes, so a longer name may end
                // mid-character. A shorter name leaves the rest of its field as 0.
                if (len > 32) { len = 32; }
                for (int i = 0; i < len; i++) { decoder_config[i + 4] = src[i]; }

                #region 用户声类型 CV 256 - 1023
                // Covers User_Sound keys "0" to "28", 29 entries. Key "0" is backed by user row 31
                // and keys "1".."28" by rows 0..27, so buffer entry i is not table row i.
                for (int i = 0; i <= 28; i++)
                {
                    //Type1,Label
                    UserSound user = User_Sound[i.ToString()];
                    // Example: entry i = 3 puts its type at 262, its label at 263 and its name at
                    // 584..607.
                    decoder_config[256 + (i * 2)] = user.User_Type;
                    decoder_config[256 + (i * 2) + 1] = user.User_Label;
                    //Name
                    src = Encoding.UTF8.GetBytes(user.Name);
                    len = src.Length;
                    if (len > 24) { len = 24; }
                    // Each name gets 24 bytes of UTF-8, cut at 24 with no terminator; a shorter
                    // name leaves zeros after it.
                    for (int j = 0; j < len; j++) { decoder_config[512 + (i * 24) + j] = src[j]; }
                }
                #endregion

                // 随机 CV 设置
                DataTable dt_random = this.Tables[TABLE_RANDOM_CV];
                // One byte per CV address 1..256, at offset 1279 + address. The built-in array
                // gives the default, so it must hold at least 256 entries, and a random-CV row
                // with that CV_Address overrides it. Example: a row with address 3 and value "7"
                // sets byte 1282 to 7.
                for (int i = 0; i < 256; i++)
                {
                    byte cv = CV_53xx_Random_CV[i];
                    //读取随机值
                    if (dt_random != null)
                    {
                        // Only addresses 1 to 256 are looked up, so rows with other addresses do
                        // not affect this image; a matching address runs the Select twice.
                        if (dt_random.Select("CV_Address = " + (i + 1).ToString()).Length > 0)
                        {
                            try
                            {
                                // A CV_Value that does not convert to a byte, such as "300" or an
                                // empty string, is ignored by the empty catch, and the built-in
                                // default stays.
                                cv = Convert.ToByte(dt_random.Select("CV_Address = " + (i + 1).ToString())[0]["CV_Value"]);
                            }
                            catch { }
                        }
                    }
                    decoder_config[1280 + i] = cv;
                }

                return decoder_config;
            }
        }
        /// 重置 53xx 声音工程设置
        public byte[] Decoder_53xx_SoundConfig
        {
            // Reading this property changes the tables. It recounts File_Count, zeroes loop counts
            // and type-1/2 user entries that have no files, and rebuilds the ID map, all before
            // packing, because the positions written below depend on current row order.
            get
            {
                // 统计各状态选择的文件数量
                ResetSoundFileCount();
                Reset_Table_Random_Loop();
                Reset_Table_User_Type();
                // 文件ID与表位置对应表 (删除文件后位置会变)
                GenFileIDList();
                //2xxx Config
                byte[] config_buffer = new byte[0x1000];

                //3 - 声音文件信息（最多64个） 1024 |   5
                UInt32 sound_file_address = 0;
                // 4096-byte image whose sections sit at fixed offsets sized for the default row
                // counts. File addresses start at 0, motor conditions at 1024, motor file groups
                // at 1280, mid main states at 1792, mid file groups at 2048, random sounds at
                // 3328, user sounds at 3584, the break sound at 3824, volumes at 3840, base
                // settings at 4080 and input halls at 4084.
                DataTable dt = Tables[TABLE_SOUND_FILE];
                // Writes rows + 1 start addresses; the last is the end of the final file. Example:
                // lengths 100 and 250 give 0, 100 and 350 in entries 0, 1 and 2.
                for (int i = 0; i < dt.Rows.Count + 1; i++) //真实文件加上结尾地址
                {
                    // Byte order of each 4-byte address comes from Utility.Integer_To_Byte.
                    // SoundDataAddress uses the same helper, so the two tables agree.
                    byte[] address = Utility.Integer_To_Byte(sound_file_address);
                    config_buffer[i * 4] = address[0];
                    config_buffer[i * 4 + 1] = address[1];
                    config_buffer[i * 4 + 2] = address[2];
                    config_buffer[i * 4 + 3] = address[3];
                    if (i < dt.Rows.Count)
                    {
                        // File_Length accumulates as UInt32 in row order, which matches the
                        // concatenation order in SoundData.
                        sound_file_address += Convert.ToUInt32(dt.Rows[i]["File_Length"]);
                    }
                }

                //2 - 马达声状态表
                dt = Tables[TABLE_MOTOSOUND_STATE];
                //4 - 马达声状态条件组 1点 每条8字节 1024 |   8
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Eight bytes per motor row at 1024 + 8·i: Condition_1..4 then MidState_1..4.
                    // The 21 default rows fill 1024..1191.
                    config_buffer[(i * 8) + 1024] = Convert.ToByte(dt.Rows[i]["Condition_1"]);
                    config_buffer[(i * 8) + 1024 + 1] = Convert.ToByte(dt.Rows[i]["Condition_2"]);
                    config_buffer[(i * 8) + 1024 + 2] = Convert.ToByte(dt.Rows[i]["Condition_3"]);
                    config_buffer[(i * 8) + 1024 + 3] = Convert.ToByte(dt.Rows[i]["Condition_4"]);
                    config_buffer[(i * 8) + 1024 + 4] = Convert.ToByte(dt.Rows[i]["MidState_1"]);
                    config_buffer[(i * 8) + 1024 + 5] = Convert.ToByte(dt.Rows[i]["MidState_2"]);
                    config_buffer[(i * 8) + 1024 + 6] = Convert.ToByte(dt.Rows[i]["MidState_3"]);
                    config_buffer[(i * 8) + 1024 + 7] = Convert.ToByte(dt.Rows[i]["MidState_4"]);
                }
                //5 - 马达声状态的文件组 10点 1024 |   9
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Ten bytes per motor row at 1280 + 10·i: File_Count, a 0xFF filler, then
                    // eight slots translated from File_ID to row position. The 21 default rows
                    // fill 1280..1489.
                    config_buffer[(i * 10) + 1280] = Convert.ToByte(dt.Rows[i]["File_Count"]);
                    config_buffer[(i * 10) + 1280 + 1] = 0xFF;
                    // Example: if File_0 of row 0 holds ID 5 and the map has 5→2, byte 1282
                    // becomes 2. An empty slot stays 255.
                    config_buffer[(i * 10) + 1280 + 2] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_0"]));
                    config_buffer[(i * 10) + 1280 + 3] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_1"]));
                    config_buffer[(i * 10) + 1280 + 4] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_2"]));
                    config_buffer[(i * 10) + 1280 + 5] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_3"]));
                    config_buffer[(i * 10) + 1280 + 6] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_4"]));
                    config_buffer[(i * 10) + 1280 + 7] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_5"]));
                    config_buffer[(i * 10) + 1280 + 8] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_6"]));
                    config_buffer[(i * 10) + 1280 + 9] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_7"]));
                }

                //6 - 中间状态表
                dt = Tables[TABLE_MIDSTATE];
                //6.1 - 中间状态的主状态组  256 | 9
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Two bytes per mid row at 1792 + 2·i: MainState then a 0xFF filler. The 73
                    // default rows fill 1792..1937.
                    config_buffer[(i * 2) + 1792] = Convert.ToByte(dt.Rows[i]["MainState"]);
                    config_buffer[(i * 2) + 1792 + 1] = 0xFF;
                }

                //6.2 - 中间状态的文件组  256 | 10
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Mid file groups use the same 10-byte layout as the motor groups, starting at
                    // 2048. The 73 rows fill 2048..2777.
                    config_buffer[(i * 10) + 2048] = Convert.ToByte(dt.Rows[i]["File_Count"]);
                    config_buffer[(i * 10) + 2048 + 1] = 0xFF;
                    config_buffer[(i * 10) + 2048 + 2] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_0"]));
                    config_buffer[(i * 10) + 2048 + 3] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_1"]));
                    config_buffer[(i * 10) + 2048 + 4] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_2"]));
                    config_buffer[(i * 10) + 2048 + 5] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_3"]));
                    config_buffer[(i * 10) + 2048 + 6] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_4"]));
                    config_buffer[(i * 10) + 2048 + 7] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_5"]));
                    config_buffer[(i * 10) + 2048 + 8] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_6"]));
                    config_buffer[(i * 10) + 2048 + 9] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_7"]));
                }

                //7 - 随机声表 16 byte
                dt = Tables[TABLE_RANDOM_SOUND];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Four bytes per random row at 3328 + 4·i: loop count then three translated
                    // slots. The 16 rows fill 3328..3391.
                    config_buffer[(i * 4) + 3328] = Convert.ToByte(dt.Rows[i]["Random_loop_Count"]);
                    config_buffer[(i * 4) + 3328 + 1] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_0"]));
                    config_buffer[(i * 4) + 3328 + 2] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_1"]));
                    config_buffer[(i * 4) + 3328 + 3] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_2"]));
                }

                //8 - 用户自定义表 16 byte
                dt = Tables[TABLE_USER_SOUND];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Four bytes per user row at 3584 + 4·i: User_Type then three translated
                    // slots. All 32 rows are written, the input-hall rows 28..30 included, filling
                    // 3584..3711.
                    config_buffer[(i * 4) + 3584] = Convert.ToByte(dt.Rows[i]["User_Type"]);
                    config_buffer[(i * 4) + 3584 + 1] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_0"]));
                    config_buffer[(i * 4) + 3584 + 2] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_1"]));
                    config_buffer[(i * 4) + 3584 + 3] = GetFileIDChange(Convert.ToByte(dt.Rows[i]["File_2"]));
                }
                //8.2  捏闸声
                dt = Tables[TABLE_BREAK_SOUND];
                // The break sound uses row 0 only: volume, three translated slots, then start and
                // end, at 3824..3829.
                config_buffer[3824 + 0] = Convert.ToByte(dt.Rows[0]["Break_Volume"]);
                config_buffer[3824 + 1] = GetFileIDChange(Convert.ToByte(dt.Rows[0]["File_0"]));
                config_buffer[3824 + 2] = GetFileIDChange(Convert.ToByte(dt.Rows[0]["File_1"]));
                config_buffer[3824 + 3] = GetFileIDChange(Convert.ToByte(dt.Rows[0]["File_2"]));
                config_buffer[3824 + 4] = Convert.ToByte(dt.Rows[0]["Break_Start"]);
                config_buffer[3824 + 5] = Convert.ToByte(dt.Rows[0]["Break_End"]);

                //9 - 各状态声音音量设置 32 byte
                dt = Tables[TABLE_USER_SOUND];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // One volume byte per user row at 3840 + i, in table-row order, not User_Sound
                    // key order.
                    config_buffer[3840 + i] = Convert.ToByte(dt.Rows[i]["User_Volume"]);
                }
                // 随机声音量
                dt = Tables[TABLE_RANDOM_SOUND];
                for (int i = 0; i < dt.Rows.Count; i++)
                {
                    // Random-sound volumes follow directly at 3872 + i, so the 16 rows fill
                    // 3872..3887.
                    config_buffer[3872 + i] = Convert.ToByte(dt.Rows[i]["Random_Sound_Volume"]);
                }
                //10 - 其他设置
                dt = Tables[TABLE_BASE_INFO];
                // Engine type, random interval and the raw Sound_Config byte go to 4080, 4081 and
                // 4082.
                config_buffer[4032 + 48] = Convert.ToByte(dt.Rows[0]["Engine_Type"]);
                config_buffer[4032 + 49] = Convert.ToByte(dt.Rows[0]["Random_Interval"]);
                config_buffer[4032 + 50] = Convert.ToByte(dt.Rows[0]["Sound_Config"]);
                // The MAC ID is written most significant byte first at 4092..4095. Example:
                // 0x12345678 gives 12 34 56 78.
                config_buffer[4032 + 60] = Convert.ToByte(((Convert.ToUInt32(dt.Rows[0]["Sound_Mac_ID"]) & 0xFF000000) >> 24));
                config_buffer[4032 + 61] = Convert.ToByte(((Convert.ToUInt32(dt.Rows[0]["Sound_Mac_ID"]) & 0x00FF0000) >> 16));
                config_buffer[4032 + 62] = Convert.ToByte(((Convert.ToUInt32(dt.Rows[0]["Sound_Mac_ID"]) & 0x0000FF00) >> 8));
                config_buffer[4032 + 63] = Convert.ToByte(((Convert.ToUInt32(dt.Rows[0]["Sound_Mac_ID"]) & 0x000000FF)));

                //11 - 声速门 限制值
                dt = Tables[TABLE_INPUT_HALL];
                // Min/max pairs for input-hall rows 0, 1 and 2 fill 4084..4089, so the table must
                // hold at least three rows.
                config_buffer[4096 - 12] = Convert.ToByte(dt.Rows[0]["Speed_Limit_Min"]);
                config_buffer[4096 - 11] = Convert.ToByte(dt.Rows[0]["Speed_Limit_Max"]);
                config_buffer[4096 - 10] = Convert.ToByte(dt.Rows[1]["Speed_Limit_Min"]);
                config_buffer[4096 - 9] = Convert.ToByte(dt.Rows[1]["Speed_Limit_Max"]);
                config_buffer[4096 - 8] = Convert.ToByte(dt.Rows[2]["Speed_Limit_Min"]);
                config_buffer[4096 - 7] = Convert.ToByte(dt.Rows[2]["Speed_Limit_Max"]);

                return config_buffer;
            }
        }
        #endregion

        #region 声音文件处理
        //文件个数
        public int SoundFileCount
        {
            get
            {
                // Returns 0 when the sound-file table is absent, and the row count otherwise.
                if (Tables[TABLE_SOUND_FILE] != null)
                {
                    return Tables[TABLE_SOUND_FILE].Rows.Count;
                }
                return 0;
            }
        }
        //返回 声音文件总长度
        public int SoundDataLength
        {
            get
            {
                int total_length = 0;
                // Sum of File_Length over all rows. AddSoundFile compares it with Flash_Size in
                // its capacity check.
                for (int i = 0; i < Tables[TABLE_SOUND_FILE].Rows.Count; i++)
                {
                    total_length += Convert.ToInt32(Tables[TABLE_SOUND_FILE].Rows[i]["File_Length"]);
                }
                return total_length;
            }
        }
        //返回 声音文件打包数据
        public byte[] SoundData
        {
            get
            {
                // Joins each row's File_Data in row order, so file k starts at the k-th address in
                // SoundDataAddress and in the sound-config address table.
                byte[] sound_data = new byte[0];
                for (int i = 0; i < Tables[TABLE_SOUND_FILE].Rows.Count; i++)
                {
                    byte[] data = (byte[])(Tables[TABLE_SOUND_FILE].Rows[i]["File_Data"]);
                    Utility.AppendArray(ref sound_data, ref data);
                }
                return sound_data;
            }
        }
        //返回 声音文件打包数据地址
        public byte[] SoundDataAddress
        {
            get
            {
                // One 4-byte start address per file with no end entry, unlike the table at the
                // start of Decoder_53xx_SoundConfig. Example: lengths 100 and 250 give 0 and 100.
                byte[] address = new byte[Tables[TABLE_SOUND_FILE].Rows.Count * 4];
                UInt32 temp_address = 0;
                for (int i = 0; i < Tables[TABLE_SOUND_FILE].Rows.Count; i++)
                {
                    byte[] temp = Utility.Integer_To_Byte(temp_address);
                    address[i * 4] = temp[0];
                    address[i * 4 + 1] = temp[1];
                    address[i * 4 + 2] = temp[2];
                    address[i * 4 + 3] = temp[3];
                    temp_address += Convert.ToUInt32(Tables[TABLE_SOUND_FILE].Rows[i]["File_Length"]);
                }
                return address;
            }
        }

        /// <summary>
        /// 增加声音文件 返回声音文件ID
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        public string AddSoundFile(string fileName)
        {
            try
            {
                // Returns the new or existing File_ID as a string, or "" on any failure. Every
                // failure, and every new file, also raises SoundFileAddCompleted.
                FileInfo f = new FileInfo(fileName);
                FileStream fs = f.OpenRead();
                // A file of 44 bytes or less is rejected as the wrong type before any header field
                // is read.
                if (fs.Length <= 44)
                {
                    fs.Close();
                    if (SoundFileAddCompleted != null) { SoundFileAddCompleted(null, false, "文件类型错误"); }
                    return "";
                }
                // The whole file is read into memory; the sample bytes are copied out of this
                // buffer later.
                byte[] buffer = new byte[fs.Length];
                fs.Read(buffer, 0, (int)fs.Length);
                fs.Close();
                // Checks the RIFF and WAVE tags at offsets 0 and 8 and the "fmt " chunk id at 12,
                // decoded with Encoding.Default. The test after it requires one channel (offset
                // 22), a 15625 Hz sample rate (offset 24) and 8 bits per sample (offset 34).
                if (System.Text.Encoding.Default.GetString(buffer, 0, 4) != "RIFF" ||
                    System.Text.Encoding.Default.GetString(buffer, 8, 4) != "WAVE" ||
                    System.Text.Encoding.Default.GetString(buffer, 12, 4) != "fmt "
                    )
                {
                    if (SoundFileAddCompleted != null) { SoundFileAddCompleted(null, false, "文件类型错误"); }
                    return "";
                }
                //  8位、15625HZ、Mono
                if (BitConverter.ToUInt32(buffer, 24) == 15625 &
                    BitConverter.ToUInt16(buffer, 34) == 8 &
                    BitConverter.ToUInt16(buffer, 22) == 1)
                {
                    // 已经存在
                    if (SoundFiles != null)
                    {
                        // A file whose name, without its directory, matches an existing row
                        // returns that row's ID. Contents are not compared and no event is raised.
                        // SoundFiles builds a new array on every access, including each pass of
                        // this loop.
                        for (int i = 0; i < SoundFiles.Length; i++)
                        {
                            Sound_File sf = SoundFiles[i];
                            if (f.Name == sf.File_Name)
                            {
                                return sf.File_ID.ToString();
                            }
                        }
                    }
                    // 不存在
                    // The data chunk may follow other chunks after "fmt ".
                    int data_offset = Utility.WavDataChunkOffset(buffer);
                    // The chunk size follows the 4-byte data chunk id, and the samples start 8
                    // bytes after the chunk offset.
                    uint sound_length = BitConverter.ToUInt32(buffer, data_offset + 4);
                    // Capacity rule: (new length + existing sample bytes) × 8 must not exceed
                    // Flash_Size. Example: with Flash_Size 0x1000000 (16777216), the total sample
                    // data may reach 2097152 bytes.
                    if (((int)sound_length + SoundDataLength) * 8 > this.Flash_Size)
                    {
                        if (SoundFileAddCompleted != null) { SoundFileAddCompleted(null, false, "音效文件过大 超出容量"); }
                        return "";
                    }
                    byte[] sound_data = new byte[sound_length];
                    // A chunk size larger than what remains in the buffer makes Array.Copy throw.
                    // The catch below reports that as an open error.
                    Array.Copy(buffer, data_offset + 8, sound_data, 0, sound_length);

                    DataRow dr = Tables[TABLE_SOUND_FILE].NewRow();
                    // The ID is the smallest unused value. A row keeps its ID for good, while its
                    // position can shift after deletions.
                    byte new_file_id = getNewFileID();
                    dr["File_ID"] = new_file_id;
                    dr["File_Name"] = f.Name;
                    dr["File_Length"] = sound_length;
                    dr["File_Data"] = sound_data;
                    Tables[TABLE_SOUND_FILE].Rows.Add(dr);
                    // Success passes the byte ID as the first argument; failures pass null.
                    if (SoundFileAddCompleted != null) { SoundFileAddCompleted(new_file_id, true, ""); }
                    return new_file_id.ToString();
                }
                // Reached when the container tags match but the channel count, sample rate or bit
                // depth does not.
                if (SoundFileAddCompleted != null) { SoundFileAddCompleted(null, false, "音效文件格式错误"); }
                return "";
            }
            catch (Exception e)
            {
                // Exceptions from opening, reading or copying are reported with their message, and
                // the caller gets "".
                if (SoundFileAddCompleted != null) { SoundFileAddCompleted(null, false, "打开声音文件错误:" + e.Message); }
                return "";
            }
        }

        /// <summary>
        /// 增加声音文件
        /// </summary>
        /// <param name="sf"></param>
        public void AddSoundFile(Sound_File sf)
        {
            //新的file ID
            sf.File_ID = getNewFileID();

            // Takes the record as given, with no format, duplicate or capacity check and no event.
            // The File_ID on the passed object is overwritten with a fresh ID first.
            DataRow dr = Tables[TABLE_SOUND_FILE].NewRow();
            dr["File_Name"] = sf.File_Name;
            dr["File_Length"] = sf.File_Length;
            dr["File_Data"] = sf.Sound_Data;
            dr["File_ID"] = sf.File_ID;
            Tables[TABLE_SOUND_FILE].Rows.Add(dr);
        }
        //返回 声音文件列表
        public Sound_File[] SoundFiles
        {
            get
            {
                // Returns null, not an empty array, when there are no rows. Each Sound_File is
                // built from a row and this project.
                if (this.SoundFileCount > 0)
                {
                    Sound_File[] sounds = new Sound_File[this.SoundFileCount];
                    for (int i = 0; i < Tables[TABLE_SOUND_FILE].Rows.Count; i++)
                    {
                        sounds[i] = new Sound_File(Tables[TABLE_SOUND_FILE].Rows[i], this);
                    }
                    return sounds;
                }
                return null;
            }
        }

        //　在设置工程的时候 统计一次选择的声音文件数量 

        /// <summary>
        /// 统计各状态选择的文件数量
        /// </summary>
        public void ResetSoundFileCount()
        {
            // 统计中间状态
            Reset_Table_File_Count(TABLE_MIDSTATE);
            // 统计马达声状态
            Reset_Table_File_Count(TABLE_MOTOSOUND_STATE);
        }

        /// <summary>
        /// 删除声音文件
        /// </summary>
        /// <param name="file_id"></param>
        public void DeleteSoundFile(int file_id)
        {
            try
            {
                // Rows are matched by File_ID, and later rows shift down one position each, which
                // is why the map is rebuilt before packing. The completion event is raised even
                // when no row matched.
                DataRow[] drs = Tables[TABLE_SOUND_FILE].Select("File_ID=" + file_id.ToString());
                for (int i = 0; i < drs.Length; i++)
                {
                    Tables[TABLE_SOUND_FILE].Rows.Remove(drs[i]);
                }
                if (SoundFileDeleteCompleted != null) { SoundFileDeleteCompleted(file_id, true, "删除成功"); }
            }
            catch { }
            // 将所有使用该声音的选项都设置为255
            Table_Value_File_Delete(TABLE_BREAK_SOUND, "File_0", file_id, 255);
            // Each call resets to 255 every slot that holds the deleted ID. This cleanup runs even
            // if the removal above threw, because its catch only suppresses the exception.
            Table_Value_File_Delete(TABLE_BREAK_SOUND, "File_1", file_id, 255);
            Table_Value_File_Delete(TABLE_BREAK_SOUND, "File_2", file_id, 255);
            Table_Value_File_Delete(TABLE_USER_SOUND, "File_0", file_id, 255);
            Table_Value_File_Delete(TABLE_USER_SOUND, "File_1", file_id, 255);
            Table_Value_File_Delete(TABLE_USER_SOUND, "File_2", file_id, 255);
            Table_Value_File_Delete(TABLE_RANDOM_SOUND, "File_0", file_id, 255);
            Table_Value_File_Delete(TABLE_RANDOM_SOUND, "File_1", file_id, 255);
            Table_Value_File_Delete(TABLE_RANDOM_SOUND, "File_2", file_id, 255);
            // Mid and motor tables have eight slots each; the break, user and random tables have
            // three.
            Table_Value_File_Delete(TABLE_MIDSTATE, "File_0", file_id, 255);
            Table_Value_File_Delete(TABLE_MIDSTATE, "File_1", file_id, 255);
            Table_Value_File_Delete(TABLE_MIDSTATE, "File_2", file_id, 255);
            Table_Value_File_Delete(TABLE_MIDSTATE, "File_3", file_id, 255);
            Table_Value_File_Delete(TABLE_MIDSTATE, "File_4", file_id, 255);
            Table_Value_File_Delete(TABLE_MIDSTATE, "File_5", file_id, 255);
            Table_Value_File_Delete(TABLE_MIDSTATE, "File_6", file_id, 255);
            Table_Value_File_Delete(TABLE_MIDSTATE, "File_7", file_id, 255);
            Table_Value_File_Delete(TABLE_MOTOSOUND_STATE, "File_0", file_id, 255);
            Table_Value_File_Delete(TABLE_MOTOSOUND_STATE, "File_1", file_id, 255);
            Table_Value_File_Delete(TABLE_MOTOSOUND_STATE, "File_2", file_id, 255);
            Table_Value_File_Delete(TABLE_MOTOSOUND_STATE, "File_3", file_id, 255);
            Table_Value_File_Delete(TABLE_MOTOSOUND_STATE, "File_4", file_id, 255);
            Table_Value_File_Delete(TABLE_MOTOSOUND_STATE, "File_5", file_id, 255);
            Table_Value_File_Delete(TABLE_MOTOSOUND_STATE, "File_6", file_id, 255);
            Table_Value_File_Delete(TABLE_MOTOSOUND_STATE, "File_7", file_id, 255);
            // The recount replaces the decrements made by Table_Value_File_Delete, so File_Count
            // ends up equal to the number of slots below 255.
            Reset_Table_File_Count(TABLE_MIDSTATE);
            Reset_Table_File_Count(TABLE_MOTOSOUND_STATE);
        }

        private byte getNewFileID()
        {
            // An empty table always yields ID 0.
            if (Tables[TABLE_SOUND_FILE].Rows.Count <= 0)
            {
                return 0;
            }
            SortedList<byte, byte> ids_temp = new SortedList<byte, byte>();
            for (int i = 0; i < Tables[TABLE_SOUND_FILE].Rows.Count; i++)
            {
                // Column 0 is File_ID. Repeated IDs collapse into one key.
                byte file_id = Convert.ToByte(Tables[TABLE_SOUND_FILE].Rows[i][0]);
                if (!ids_temp.ContainsKey(file_id)) { ids_temp.Add(file_id, file_id); }
            }
            byte new_file_id = 0;
            // Picks the smallest unused ID in 0..254; for example, IDs 0, 1 and 3 give 2. The loop
            // stops before 255, so this method never issues 255.
            for (byte j = 0; j < 255; j++)
            {
                if (!ids_temp.ContainsKey(j))
                {
                    new_file_id = j;
                    break;
                }
            }
            return new_file_id;
        }
        #endregion

        #region  CV值表操作
        public ulong Sound_Mac_ID
        {
            get
            {
                // The MAC ID lives in base-info row 0, as a UInt64 cell.
                return Get_Table_Value_UInt64(TABLE_BASE_INFO, 0, "Sound_Mac_ID");
            }
            set
            {
                Set_Table_Value_UInt64(TABLE_BASE_INFO, 0, "Sound_Mac_ID", value);
            }
        }

        /// <summary>
        /// 设置指定位置的CV
        /// </summary>
        /// <param name="position"></param>
        /// <param name="value"></param>
        public void SetCVbyPosition(int position, byte value)
        {
            // position is a row index in insertion order, not a CV address. An index past the end
            // is ignored.
            if (Tables[TABLE_RANDOM_CV].Rows.Count > position)
            {
                Tables[TABLE_RANDOM_CV].Rows[position]["CV_Value"] = value;
            }
        }

        /// <summary>
        /// 设置CV
        /// </summary>
        /// <param name="address"></param>
        /// <param name="value"></param>
        public void SetCVbyAddress(int address, byte value)
        {
            // Upsert by CV_Address: the first matching row is updated, or a new row is appended.
            // Example: SetCVbyAddress(3, 7) on an empty table adds one row with address 3 and
            // value "7".
            bool flag = false;
            for (int i = 0; i < Tables[TABLE_RANDOM_CV].Rows.Count; i++)
            {
                if (Convert.ToInt32(Tables[TABLE_RANDOM_CV].Rows[i]["CV_Address"]) == address)
                {
                    Tables[TABLE_RANDOM_CV].Rows[i]["CV_Value"] = value;
                    flag = true;
                    break;
                }
            }
            if (flag == false)
            {
                DataRow cvr = Tables[TABLE_RANDOM_CV].NewRow();
                cvr["CV_Address"] = address;
                cvr["CV_Value"] = value;
                Tables[TABLE_RANDOM_CV].Rows.Add(cvr);
            }
        }

        /// <summary>
        /// 替换CV
        /// </summary>
        /// <param name="position"></param>
        /// <param name="address"></param>
        /// <param name="value"></param>
        public void ReplaceCVbyPosition(int position, int address, byte value)
        {
            // Changes both the address and the value at that row index, with no check for another
            // row holding the same address.
            if (Tables[TABLE_RANDOM_CV].Rows.Count > position)
            {
                Tables[TABLE_RANDOM_CV].Rows[position]["CV_Address"] = address;
                Tables[TABLE_RANDOM_CV].Rows[position]["CV_Value"] = value;
            }
        }

        /// <summary>
        /// 移除CV
        /// </summary>
        /// <param name="position"></param>
        public void RemoveCVbyPosition(int position)
        {
            if (Tables[TABLE_RANDOM_CV].Rows.Count > position)
            {
                Tables[TABLE_RANDOM_CV].Rows.RemoveAt(position);
            }
        }

        /// <summary>
        /// 移除CV
        /// </summary>
        /// <param name="address"></param>
        public void RemoveCVbyAddress(int address)
        {
            // Removes only the first row with this address. The break also stops the loop from
            // using indexes that shifted after RemoveAt.
            for (int i = 0; i < Tables[TABLE_RANDOM_CV].Rows.Count; i++)
            {
                if (Convert.ToInt32(Tables[TABLE_RANDOM_CV].Rows[i]["CV_Address"]) == address)
                {
                    Tables[TABLE_RANDOM_CV].Rows.RemoveAt(i);
                    break;
                }
            }
        }

        public RandomCV[] RandomCV
        {
            get
            {
                // Returns null when the table is missing or empty and also when no row converts.
                // Rows whose address or value fails to convert are skipped.
                if (Tables[TABLE_RANDOM_CV] != null && Tables[TABLE_RANDOM_CV].Rows.Count > 0)
                {
                    List<RandomCV> cvs = new List<RandomCV>();
                    foreach (DataRow r in Tables[TABLE_RANDOM_CV].Rows)
                    {
                        try
                        {
                            RandomCV cv = new RandomCV();
                            cv.CV_Address = Convert.ToUInt16(r["CV_Address"]);
                            cv.CV_Value = Convert.ToByte(r["CV_Value"]);
                            cvs.Add(cv);
                        }
                        catch { }
                    }
                    if (cvs.Count > 0)
                    {
                        return cvs.ToArray();
                    }
                    return null;
                }
                return null;
            }
        }
        public int RandomCVCount
        {
            get
            {
                // Counts every row, including rows that the RandomCV property would skip as
                // unconvertible.
                if (Tables[TABLE_RANDOM_CV] != null)
                {
                    return Tables[TABLE_RANDOM_CV].Rows.Count;
                }
                return 0;
            }
        }
        #endregion

        #region 检查文件
        /// <summary>
        /// 某个列值发生改变
        /// </summary>
        /// <param name="table_name"></param>
        /// <param name="column_name"></param>
        /// <param name="value"></param>
        /// <param name="new_value"></param>
        private void Table_Value_Change(string table_name, string column_name, int value, int new_value)
        {
            // Rewrites every cell in column_name that equals value to new_value, using a plain
            // column=number filter.
            DataRow[]  drs=Tables[table_name].Select(column_name + "=" + value.ToString());
            foreach (DataRow dr in drs)
            {
                dr[column_name] = new_value;
            }
            
        }

        /// <summary>
        /// 某个文件被删除的后续操作
        /// </summary>
        /// <param name="table_name"></param>
        /// <param name="column_name"></param>
        /// <param name="value"></param>
        /// <param name="new_value"></param>
        private void Table_Value_File_Delete(string table_name, string column_name, int value, int new_value)
        {
            // For each row whose slot holds the deleted ID, writes new_value there and lowers
            // File_Count by one when the table has that column, never below 0. Example: count 3
            // with the ID in File_2 ends as count 2.
            DataRow[] drs = Tables[table_name].Select(column_name + "=" + value.ToString());
            for (int i = 0; i < drs.Length; i++)
            {
                drs[i][column_name] = new_value;
                if (Tables[table_name].Columns.Contains("File_Count"))
                {
                    int count = Convert.ToInt32(drs[i]["File_Count"]);
                    if (count < 1)
                    {
                        count = 0;
                    }
                    else
                    {
                        count = count - 1;
                    }
                    drs[i]["File_Count"] = count;
                }
            }
        }

        private void Reset_Table_File_Count(string table_name)
        {
            // Counts slots below 255 among File_0..File_7 that exist in the table; a table without
            // File_Count is left alone. Example: File_0 = 4, File_1 = 7 and the rest 255 gives 2.
            if (Tables[table_name].Columns.Contains("File_Count"))
            {
                foreach (DataRow r in Tables[table_name].Rows)
                {
                    int count = 0;
                    //检查某行文件数量
                    string[] column_name = { "File_0", "File_1", "File_2", "File_3", "File_4", "File_5", "File_6", "File_7" };
                    foreach (var cn in column_name)
                    {
                        if (Tables[table_name].Columns.Contains(cn))
                        {
                            if (Convert.ToInt32(r[cn]) < 255) { count++; }
                        }
                    }
                    //重设属性
                    r["File_Count"] = count;
                }
            }
        }
        //重新设置用户声音类型
        public void Reset_Table_User_Type()
        {
            if (Tables[TABLE_USER_SOUND] != null)
            {
                foreach (DataRow r in Tables[TABLE_USER_SOUND].Rows)
                {
                    byte user_type = Convert.ToByte(r["User_Type"]);
                    // Only types 1 and 2 are checked. Such a row with all three slots at 255
                    // becomes type 0, and every other type value is kept.
                    if (user_type == 1 || user_type == 2)
                    {
                        //检查文件数量
                        int count = 0;
                        string[] column_name = { "File_0", "File_1", "File_2" };
                        foreach (var cn in column_name)
                        {
                            if (Tables[TABLE_USER_SOUND].Columns.Contains(cn))
                            {
                                if (Convert.ToInt32(r[cn]) < 255) { count++; }
                            }
                        }
                        if (count <= 0)
                        {
                            r["User_Type"] = 0;
                        }
                    }
                }
            }
        }
        //重置随机声循环次数
        public void Reset_Table_Random_Loop()
        {
            if (Tables[TABLE_RANDOM_SOUND] != null)
            {
                // A random row with all three slots at 255 gets loop count 0. Rows with at least
                // one file keep their loop count.
                foreach (DataRow r in Tables[TABLE_RANDOM_SOUND].Rows)
                {
                    byte loop_count = Convert.ToByte(r["Random_loop_Count"]);
                    //检查文件数量
                    int count = 0;
                    string[] column_name = { "File_0", "File_1", "File_2" };
                    foreach (var cn in column_name)
                    {
                        if (Tables[TABLE_USER_SOUND].Columns.Contains(cn))
                        {
                            if (Convert.ToInt32(r[cn]) < 255) { count++; }
                        }
                    }
                    if (count <= 0)
                    {
                        r["Random_loop_Count"] = 0;
                    }
                }
            }
        }
        #endregion

        #region 数据表
        #region 基础表
        /// <summary>
        /// Finds a row by string key through a DataTable.Select filter. The key is quoted without
        /// escaping, so it must not contain a single quote, and it must exist, since indexing an
        /// empty result throws IndexOutOfRangeException.
        /// </summary>
        private byte Get_Table_Value(string table_name, string row_name, string row_value, string column_name)
        {
            DataRow[] drs = Tables[table_name].Select(row_name + "= '" + row_value + "'");
            if (drs != null)
            {
                return Convert.ToByte(drs[0][column_name]);
            }
            return 0xFF;
        }
        /// <summary>
        /// Same lookup as the getter; only the first matching row is written.
        /// </summary>
        private void Set_Table_Value(string table_name, string row_name, string row_value, string column_name, byte value)
        {
            DataRow[] drs = Tables[table_name].Select(row_name + "= '"+ row_value +"'");
            if (drs != null)
            {
                drs[0][column_name] = value;
            }
        }
        private byte Get_Table_Value_Byte(string table_name, int row, string column_name)
        {
            // An index past the end reads as 0xFF. A DBNull cell makes Convert.ToByte throw;
            // Sound_Wait catches that.
            if (row >= Tables[table_name].Rows.Count) { return 0xFF; }
            DataRow dr = Tables[table_name].Rows[row];
            if (dr != null)
            {
                return Convert.ToByte(dr[column_name]);
            }
            return 0xFF;
        }
        private bool Set_Table_Value_Byte(string table_name, int row, string column_name, byte value)
        {
            // An index past the end returns true without writing anything; false comes back only
            // for a null row.
            if (row >= Tables[table_name].Rows.Count) { return true; }
            DataRow dr = Tables[table_name].Rows[row];
            if (dr != null)
            {
                dr[column_name] = value;
                return true;
            }
            return false;
        }

        private String Get_Table_Value_String(string table_name, int row, string column_name)
        {
            // The row must exist. A DBNull cell reads as the empty string through ToString.
            DataRow dr = Tables[table_name].Rows[row];
            if (dr != null)
            {
                return dr[column_name].ToString();
            }
            return "";
        }
        private void Set_Table_Value_String(string table_name, int row, string column_name, String value)
        {
            DataRow dr = Tables[table_name].Rows[row];
            if (dr != null)
            {
                dr[column_name] = value;
            }
        }

        private Int32 Get_Table_Value_Int32(string table_name, int row, string column_name)
        {
            DataRow dr = Tables[table_name].Rows[row];
            if (dr != null)
            {
                Object obj = dr[column_name];
                // A null or DBNull cell falls back to 1 for HardWare_Version and to 0 for any
                // other column.
                if (obj != null && !obj.Equals(DBNull.Value))
                {
                    return Convert.ToInt32(dr[column_name]);
                }
            }
            if (column_name.Equals("HardWare_Version"))
            {
                return 1;
            }
            else
            {
                return 0;
            }
        }
        private void Set_Table_Value_Int32(string table_name, int row, string column_name, Int32 value)
        {
            DataRow dr = Tables[table_name].Rows[row];
            if (dr != null)
            {
                dr[column_name] = value;
            }
        }

        private UInt64 Get_Table_Value_UInt64(string table_name, int row, string column_name)
        {
            DataRow dr = Tables[table_name].Rows[row];
            if (dr != null)
            {
                return Convert.ToUInt64(dr[column_name]);
            }
            return 0;
        }
        private void Set_Table_Value_UInt64(string table_name, int row, string column_name, UInt64 value)
        {
            DataRow dr = Tables[table_name].Rows[row];
            if (dr != null)
            {
                dr[column_name] = value;
            }
        }
        #endregion
        #region 基本
        /// <summary>
        /// Base-info properties read and write row 0 by column name. Decoder_Moudle also picks the
        /// DECODER_TYPE that Openfile derives for the random CV array.
        /// </summary>
        public string Decoder_Moudle
        {
            get
            {
                return Get_Table_Value_String(TABLE_BASE_INFO, 0, "Decoder_Moudle");
            }
            set
            {
                Set_Table_Value_String(TABLE_BASE_INFO, 0, "Decoder_Moudle", value);
            }
        }
        public string Decoder_Name
        {
            get
            {
                return Get_Table_Value_String(TABLE_BASE_INFO, 0, "Decoder_Name");
            }
            set
            {
                Set_Table_Value_String(TABLE_BASE_INFO, 0, "Decoder_Name", value);
            }
        }
        public string Sound_Name
        {
            get
            {
                return Get_Table_Value_String(TABLE_BASE_INFO, 0, "Sound_Name");
            }
            set
            {
                Set_Table_Value_String(TABLE_BASE_INFO, 0, "Sound_Name", value);
            }
        }
        /// <summary>
        /// Flash_Size bounds the total sample data in AddSoundFile's capacity check.
        /// </summary>
        public int Flash_Size
        {
            get
            {
                return Get_Table_Value_Int32(TABLE_BASE_INFO, 0, "Flash_Size");
            }
            set
            {
                Set_Table_Value_Int32(TABLE_BASE_INFO, 0, "Flash_Size", value);
            }
        }
        public int HardWare_Version
        {
            get
            {
                return Get_Table_Value_Int32(TABLE_BASE_INFO, 0, "HardWare_Version");
            }
            set
            {
                Set_Table_Value_Int32(TABLE_BASE_INFO, 0, "HardWare_Version", value);
            }
        }
        public int SoftWare_Version
        {
            get
            {
                return Get_Table_Value_Int32(TABLE_BASE_INFO, 0, "SoftWare_Version");
            }
            set
            {
                Set_Table_Value_Int32(TABLE_BASE_INFO, 0, "SoftWare_Version", value);
            }
        }
        /// <summary>
        /// Engine_Type and Random_Interval are packed at sound-config offsets 4080 and 4081.
        /// </summary>
        public byte Engine_Type
        {
            get
            {
                return Get_Table_Value_Byte(TABLE_BASE_INFO, 0, "Engine_Type");
            }
            set
            {
                Set_Table_Value_Byte(TABLE_BASE_INFO, 0, "Engine_Type", value);
            }
        }
        /// <summary>
        /// 随机声间隔倍数类型
        ///    000 1倍
        ///    001 2倍
        ///    010 3倍
        ///    011 4倍
        ///    100 5倍
        ///    101 6倍
        ///    110 10倍
        ///    111 不间隔
        /// </summary>
        public byte Random_Interval
        {
            get
            {
                return Get_Table_Value_Byte(TABLE_BASE_INFO, 0, "Random_Interval");
            }
            set
            {
                Set_Table_Value_Byte(TABLE_BASE_INFO, 0, "Random_Interval", value);
            }
        }
        /// <summary>
        /// True when bit 0 of Sound_Config is clear. Setting true writes 0xFE and false writes
        /// 0x01, replacing the whole byte. If the cell cannot be read, for example because it is
        /// DBNull, the getter stores 0xFF and returns false.
        /// </summary>
        public bool Sound_Wait
        {
            get
            {
                try
                {
                    return (Get_Table_Value_Byte(TABLE_BASE_INFO, 0, "Sound_Config") & 0x01) == 0;
                }
                catch
                {
                    Set_Table_Value_Byte(TABLE_BASE_INFO, 0, "Sound_Config", 0xFF);
                    return (Get_Table_Value_Byte(TABLE_BASE_INFO, 0, "Sound_Config") & 0x01) == 0;
                }
            }
            set
            {
                if (value)
                {
                    Set_Table_Value_Byte(TABLE_BASE_INFO, 0, "Sound_Config", 0xFE);
                }
                else
                {
                    Set_Table_Value_Byte(TABLE_BASE_INFO, 0, "Sound_Config", 0x01);
                }
            }
        }
        #endregion

        #region 马达声状态表
        /// <summary>
        /// 生成马达声状态表
        /// </summary>
        private void GenMotoSoundState()
        {
            // 21 names matching the State_Number values of the default rows. Wrappers are keyed by
            // name, so MotoSound_State enumerates in key sort order, not in this array's or the
            // table's order.
            string[] state_list = { "M", "S", "C", "D1", "D2", "D3", "D4", "D5", "D6", "D7", "D8", "D9", "A1", "A2", "A3", "A4", "A5", "A6", "A7", "A8", "A9"};
            MotoSound_State.Clear();
            foreach (string state in state_list)
            {
                MotoSound_State.Add(state, new MotoSoundState(state, this));
            }
        }
        public byte Get_MotoSound_Value(string row, string column_name)
        {
            // The state name must match a row, or the lookup throws.
            return Get_Table_Value(TABLE_MOTOSOUND_STATE, "State_Number", row, column_name);
        }
        public void Set_MotoSound_Value(string row, string column_name, byte value)
        {
            // After every write all motor rows are recounted, so a value written to File_Count
            // itself is replaced at once.
            Set_Table_Value(TABLE_MOTOSOUND_STATE, "State_Number", row, column_name, value);
            Reset_Table_File_Count(TABLE_MOTOSOUND_STATE);
        }
        #endregion

        #region 中间状态表
        private void GenMidSoundState()
        {
            // 73 names matching the mid-state rows.
            string[] state_list = { "CS", "MS", "SM", "SD", "DS", "DA1", "AD1", "DC1", "CD1", "A12", "A21", "D12", "D21", "DA2", "AD2", "DC2", "CD2", "A23", "A32", "D23", "D32", "DA3", "AD3", "DC3", "CD3", "A34", "A43", "D34", "D43", "DA4", "AD4", "DC4", "CD4", "A45", "A54", "D45", "D54", "DA5", "AD5", "DC5", "CD5", "A56", "A65", "D56", "D65", "DA6", "AD6", "DC6", "CD6", "A67", "A76", "D67", "D76", "DA7", "AD7", "DC7", "CD7", "A78", "A87", "D78", "D87", "DA8", "AD8", "DC8", "CD8", "A89", "A98", "D89", "D98", "DA9", "AD9", "DC9", "CD9" };
            MidSound_State.Clear();
            foreach (string state in state_list)
            {
                MidSound_State.Add(state, new MidSoundState(state, this));
            }
        }
        public byte Get_MidSound_Value(string row, string column_name)
        {
            return Get_Table_Value(TABLE_MIDSTATE,"State_Number", row, column_name);
        }
        public void Set_MidSound_Value(string row, string column_name, byte value)
        {
            // Every write triggers a full recount of mid-state File_Count values.
            Set_Table_Value(TABLE_MIDSTATE, "State_Number",row, column_name, value);
            Reset_Table_File_Count(TABLE_MIDSTATE);
        }
        #endregion

        #region 捏闸
        //空挡捏闸音
        public byte Break_Volume
        {
            get
            {
                // The break-sound properties all read and write row 0.
                return Get_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "Break_Volume");
            }
            set
            {
                Set_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "Break_Volume", value);
            }
        }
        public byte Break_Sound_File_0
        {
            get
            {
                return Get_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "File_0");
            }
            set
            {
                Set_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "File_0", value);
            }
        }
        public byte Break_Sound_File_1
        {
            get
            {
                return Get_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "File_1");
            }
            set
            {
                Set_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "File_1", value);
            }
        }
        public byte Break_Sound_File_2
        {
            get
            {
                return Get_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "File_2");
            }
            set
            {
                Set_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "File_2", value);
            }
        }
        public byte Break_Start
        {
            get
            {
                return Get_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "Break_Start");
            }
            set
            {
                Set_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "Break_Start", value);
            }
        }
        public byte Break_End
        {
            get
            {
                return Get_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "Break_End");
            }
            set
            {
                Set_Table_Value_Byte(TABLE_BREAK_SOUND, 0, "Break_End", value);
            }
        }
        #endregion

        #region 随机表
        private void GenRandomSound()
        {
            Random_Sound.Clear();
            // Keys "1".."16" map to rows 0..15. As strings they sort "1", "10", ..., "16", "2",
            // ..., so enumeration order differs from row order.
            for (int i=0;i<16;i++)
            {
                Random_Sound.Add((i+1).ToString(), new RandomSound(i, this));
            }
        }
        public byte Get_RandomSound_Value(int row, string column_name)
        {
            // A row index past the end reads as 0xFF.
            return Get_Table_Value_Byte(TABLE_RANDOM_SOUND, row, column_name);
        }
        public void Set_RandomSound_Value(int row, string column_name, byte value)
        {
            Set_Table_Value_Byte(TABLE_RANDOM_SOUND, row, column_name, value);
        }
        #endregion

        #region User Sound
        private void GenUserSound()
        {
            User_Sound.Clear();
            // Key "0" is backed by row 31.
            User_Sound.Add("0", new UserSound(31, this));
            // Keys "1".."28" are backed by rows 0..27; rows 28..30 are left to the input halls.
            for (int i = 0; i < 28; i++)
            {
                User_Sound.Add((i+1).ToString(), new UserSound(i, this));
            }
        }
        public byte Get_UserSound_Value(int row, string column_name)
        {
            return Get_Table_Value_Byte(TABLE_USER_SOUND, row, column_name);
        }
        public void Set_UserSound_Value(int row, string column_name, byte value)
        {
            Set_Table_Value_Byte(TABLE_USER_SOUND, row, column_name, value);
        }
        public string Get_UserSound_SValue(int row, string column_name)
        {
            return Get_Table_Value_String(TABLE_USER_SOUND, row, column_name);
        }
        public void Set_UserSound_SValue(int row, string column_name, string value)
        {
            Set_Table_Value_String(TABLE_USER_SOUND, row, column_name, value);
        }
        #endregion

        #region 声速门
        private void GenUserInputHall()
        {
            // Keys "1".."3" pair user-sound rows 28..30 with input-hall rows 0..2, the same
            // pairing PrintInputHall uses.
            User_InputHall.Add("1", new UserInputHall(28, 0, this));
            User_InputHall.Add("2", new UserInputHall(29, 1, this));
            User_InputHall.Add("3", new UserInputHall(30, 2, this));
        }
        public byte Get_UserSoundHall_Value(int row, string column_name)
        {
            // An out-of-range row reads as 0 here, not 0xFF as in the byte getters.
            if (row < 0 || row >= Tables[TABLE_INPUT_HALL].Rows.Count) { return 0; }
            return Convert.ToByte(Tables[TABLE_INPUT_HALL].Rows[row][column_name]);
        }
        public bool Set_UserSoundHall_Value(int row, string column_name, byte value)
        {
            // Returns false without writing when the row is out of range.
            if (row < 0 || row >= Tables[TABLE_INPUT_HALL].Rows.Count) { return false; }
            Tables[TABLE_INPUT_HALL].Rows[row][column_name] = value;
            return true;
        }
        #endregion
        #endregion

        #region 内容打印
        public string PrintBaseinfo
        {
            get
            {
                // One line per field, with each label padded to 20 characters.
                string txt = "";
                txt += string.Format("Base infomation.\n-----------------------------------------------------------\n");
                txt += string.Format("{0,-20} : {1}\n", "Decoder moudle", Decoder_Moudle);
                txt += string.Format("{0,-20} : {1}\n", "Flash size", Flash_Size);
                txt += string.Format("{0,-20} : {1}\n", "Soft version", SoftWare_Version);
                txt += string.Format("{0,-20} : {1}\n", "Engine type", Engine_Type);
                txt += string.Format("{0,-20} : {1}\n", "Random interval", Random_Interval);
                txt += string.Format("{0,-20} : {1}\n", "Decoder name", Decoder_Name);
                txt += string.Format("{0,-20} : {1}\n", "Sound wait", Sound_Wait);
                txt += string.Format("{0,-20} : {1}\n", "Sound Name", Sound_Name);
                txt += string.Format("{0,-20} : {1}\n", "Sound MAC ID", Sound_Mac_ID);
                txt += string.Format("{0,-20} : {1}\n", "Sound file count", SoundFileCount);
                txt += string.Format("{0,-20} : {1}\n", "Random CV count", RandomCVCount);
             
                return txt;
            }
        }
        public string PrintFile
        {
            get
            {
                string txt = "";
                txt += string.Format("Total {0} sound files.\n-----------------------------------------------------------\n", this.Tables["SoundFile_Table"].Rows.Count);
                for (int i = 0; i < this.Tables["SoundFile_Table"].Rows.Count; i++)
                {
                    DataRow dr = this.Tables["SoundFile_Table"].Rows[i];
                    // Reads columns by index: 0 is the ID, printed as three digits, 2 the length
                    // and 1 the name.
                    txt += string.Format("{0,0:d3} : [{1,8:d}] {2,-30} \n", Convert.ToInt32(dr[0]), Convert.ToUInt32(dr[2]), dr[1].ToString());
                }
                txt += string.Format("***Total file size {0:N0} Bytes\n", this.SoundDataLength);
                return txt;
            }
        }
        public string PrintMotoState
        {
            get
            {
                string txt = "";
                // One line per motor row: name, file count, eight slots, four conditions and four
                // mid states, each converted to byte.
                int RowCount = this.Tables[TABLE_MOTOSOUND_STATE].Rows.Count;
                txt += string.Format("Total {0} Motosound states.\n-----------------------------------------------------------\n", RowCount);
                txt += string.Format("{0,-9} | {1,-39} | {2,-19} | {3} \n", "States", "Files (0-7)", "Conditions (1-4)", "MidStates (1-4)");
                for (int i = 0; i < RowCount; i++)
                {
                    DataRow dr = this.Tables[TABLE_MOTOSOUND_STATE].Rows[i];
                    txt += string.Format(
                    //PrintState(1)+PrintFile(8)+condition(4)+midstate(4)
                    "{0,-5} {1,3:d} | {2,4:d} {3,4:d} {4,4:d} {5,4:d} {6,4:d} {7,4:d} {8,4:d} {9,4:d} | {10,4:d} {11,4:d} {12,4:d} {13,4:d} | {14,4:d} {15,4:d} {16,4:d} {17,4:d} \n", 
                    dr["State_Number"].ToString(), Convert.ToByte(dr["File_Count"]), Convert.ToByte(dr["File_0"]), Convert.ToByte(dr["File_1"]), Convert.ToByte(dr["File_2"]), Convert.ToByte(dr["File_3"])
                    , Convert.ToByte(dr["File_4"]), Convert.ToByte(dr["File_5"]), Convert.ToByte(dr["File_6"]), Convert.ToByte(dr["File_7"])
                    , Convert.ToByte(dr["Condition_1"]), Convert.ToByte(dr["Condition_2"]), Convert.ToByte(dr["Condition_3"]), Convert.ToByte(dr["Condition_4"])
                    , Convert.ToByte(dr["MidState_1"]), Convert.ToByte(dr["MidState_2"]), Convert.ToByte(dr["MidState_3"]), Convert.ToByte(dr["MidState_4"])
                    );
                }
                return txt;
            }
        }
        public string PrintMidState
        {
            get
            {
                string txt = "";
                // One line per mid row: name, file count, eight slots and MainState.
                int RowCount = this.Tables[TABLE_MIDSTATE].Rows.Count;
                txt += string.Format("Total {0} Midsound states.\n-----------------------------------------------------------\n", RowCount);
                txt += string.Format("{0,-9} | {1,-39} | {2}\n", "States", "Files (0-7)", "MainStates");
                for (int i = 0; i < RowCount; i++)
                {
                    DataRow dr = this.Tables[TABLE_MIDSTATE].Rows[i];
                    txt += string.Format(
                        //PrintState(1)+PrintFile(8)+MainState(4)
                    "{0,-5} {1,3:d} | {2,4:d} {3,4:d} {4,4:d} {5,4:d} {6,4:d} {7,4:d} {8,4:d} {9,4:d} | {10,4:d}\n",
                    dr["State_Number"].ToString(), Convert.ToByte(dr["File_Count"]), Convert.ToByte(dr["File_0"]), Convert.ToByte(dr["File_1"]), Convert.ToByte(dr["File_2"]), Convert.ToByte(dr["File_3"])
                    , Convert.ToByte(dr["File_4"]), Convert.ToByte(dr["File_5"]), Convert.ToByte(dr["File_6"]), Convert.ToByte(dr["File_7"])
                    , Convert.ToByte(dr["MainState"])
                    );
                }
                return txt;
            }
        }
        public string PrintBreakSound
        {
            get
            {
                // Prints only row 0, the only row the project uses.
                DataRow dr = this.Tables[TABLE_BREAK_SOUND].Rows[0];
                return "" +
                    string.Format("Break sounds.\n-----------------------------------------------------------\n") +
                    string.Format("{0,-15} {1,8} {2,8} {3,8} {4,13} {5,13}\n", "Break_Volume", "File_0", "File_1", "File_2", "Break_Start", "Break_End") +
                    string.Format("{0,-15} {1,8:d} {2,8:d} {3,8:d} {4,13:d} {5,13:d}\n",
                    Convert.ToByte(dr["Break_Volume"]), Convert.ToByte(dr["File_0"]), Convert.ToByte(dr["File_1"]), Convert.ToByte(dr["File_2"]), Convert.ToByte(dr["Break_Start"]), Convert.ToByte(dr["Break_End"])
                    );
            }
        }
        public string PrintRandomSound
        {
            get
            {
                string txt = "";
                // Prints raw cell values without conversion, one line per random row.
                txt += string.Format("Total {0} random sounds.\n-----------------------------------------------------------\n", this.Tables[TABLE_RANDOM_SOUND].Rows.Count);
                txt += string.Format("{0,-8} {1,6} {2,8} {3,8} {4,8}\n", "Volume", "Loop", "File_0", "File_1", "File_2");
                for (int i = 0; i < this.Tables[TABLE_RANDOM_SOUND].Rows.Count; i++)
                {
                    DataRow dr = this.Tables[TABLE_RANDOM_SOUND].Rows[i];
                    txt += string.Format(
                    "{0,-8} {1,6} {2,8} {3,8} {4,8} \n",
                    dr["Random_Sound_Volume"],
                    dr["Random_loop_Count"],
                    dr["File_0"],
                    dr["File_1"],
                    dr["File_2"]
                    );
                }
                return txt;
            }
        }
        public string PrintUserSound
        {
            get
            {
                string txt = "";
                txt += string.Format("Total {0} user sounds.\n-----------------------------------------------------------\n", this.Tables[TABLE_USER_SOUND].Rows.Count);
                  txt += string.Format("{0,-6} {1,8} {2,8} {3,8} {4,8} {5,8} {6}\n", "Type", "Volume", "Label", "File_0", "File_1", "File_2", "FunctionName");
                for (int i = 0; i < this.Tables[TABLE_USER_SOUND].Rows.Count; i++)
                {
                    // Rows 28..30 are skipped because PrintInputHall prints them.
                    if (i<28 || i>30)
                    {
                        DataRow dr = this.Tables[TABLE_USER_SOUND].Rows[i];
                        txt += string.Format(
                        "{0,-6} {1,8} {2,8} {3,8} {4,8} {5,8} {6}\n",
                        dr["User_Type"],dr["User_Volume"],dr["User_Label"],
                        dr["File_0"],dr["File_1"],dr["File_2"],dr["User_Function_Name"]
                        );
                    }
                }
                return txt;
            }
        }

        public string PrintInputHall
        {
            get
            {
                string txt = "";
                txt += string.Format("Total {0} input halls.\n-----------------------------------------------------------\n", this.Tables[TABLE_INPUT_HALL].Rows.Count);
                txt += string.Format("{0,-6} {1,8} {2,8} {3,8} {4,8} {5,8} {6,8} {7,8}\n", "Type", "Volum", "Reverse", "File_0", "File_1", "File_2", "Min", "Max");
                for (int i = 0; i < this.Tables[TABLE_INPUT_HALL].Rows.Count; i++)
                {
                    // Input hall i pairs with user row 28 + i. The low 7 bits of User_Type print
                    // as Type and bit 7 as Reverse. Example: 0x83 prints type 3 and True.
                    DataRow dr2 = this.Tables[TABLE_USER_SOUND].Rows[28 + i];
                    DataRow dr = this.Tables[TABLE_INPUT_HALL].Rows[i];
                    txt += string.Format(
                    "{0,-6} {1,8} {2,8} {3,8} {4,8} {5,8} {6,8} {7,8}\n",
                    Convert.ToByte(dr2["User_Type"]) & 0x7F, dr2["User_Volume"], (Convert.ToByte(dr2["User_Type"]) & 0x80) == 0x80, dr2["File_0"], dr2["File_1"], dr2["File_2"],
                    dr["Speed_Limit_Min"], dr["Speed_Limit_Max"]
                    );
                }
                return txt;
            }
        }

        /// <summary>
        /// CV 内容打印输出
        /// </summary>
        public string PrintCV
        {
            get
            {
                string txt = "";
                txt += string.Format("Total {0} cv settings.\n-----------------------------------------------------------\n", this.Tables[TABLE_RANDOM_CV].Rows.Count);
                txt += string.Format("{0,-6} {1,8} \n", "Address", "Value");
                for (int i = 0; i < this.Tables[TABLE_RANDOM_CV].Rows.Count; i++)
                {
                    // Select with "1=1" returns every row sorted by CV_Address. It is re-run for
                    // each row, and the i-th row of the sorted result is printed.
                    DataRow dr = this.Tables[TABLE_RANDOM_CV].Select("1=1", "CV_Address")[i];
                    txt += string.Format(
                    "{0,-6} {1,8}\n",
                    dr["CV_Address"], dr["CV_Value"]
                    );
                }
                return txt;
            }
        }

        /// <summary>
        /// 解码器基本信息显示
        /// </summary>
        public string PrintDecoderConfig
        {
            get
            {
                // Builds the decoder image and prints it as hex, 16 bytes per line.
                byte[] buffer = Decoder_53xx_DecoderConfig;
                string txt = "";
                txt += string.Format("Decoder Config {0:d} bytes.\n-----------------------------------------------------------\n", buffer.Length);
                for (int i = 0; i < buffer.Length; i++)
                {
                    if (i > 0 && i % 16 == 0) { txt += "\n"; }
                    txt += string.Format("{0:X2} ", buffer[i]);
                }
                return txt + "\n";
            }
        }

        /// <summary>
        /// 解码器声音配置显示
        /// </summary>
        public string PrintSoundConfig
        {
            get
            {
                // Reading Decoder_53xx_SoundConfig here also runs its recount and reset steps, so
                // printing changes File_Count values, user types and loop counts.
                byte[] buffer = Decoder_53xx_SoundConfig;
                string txt = "";
                txt += string.Format("Sound Config {0:d} bytes.\n-----------------------------------------------------------\n", buffer.Length);
                for (int i = 0; i < buffer.Length; i++)
                {
                    if (i > 0 && i % 16 == 0) { txt += "\n"; }
                    txt += string.Format("{0:X2} ", buffer[i]);
                }
                return txt + "\n";
            }
        }

        public string PrintFileIDChange
        {
            get
            {
                string txt = "";
                txt += string.Format("FileID Change .\n-----------------------------------------------------------\n");
                txt += string.Format("{0,-6} {1,12} \n", "FILE_ID", "Position");
                // Lists each map entry with its position twice, once from the map and once through
                // GetFileIDChange, which gives the same value for a known ID.
                for (int i = 0; i < this.listFileID.Keys.Count; i++)
                {
                    byte file_id = listFileID.Keys[i];
                    txt += string.Format(
                    "{0,-6} {1,12} {2,8}\n", file_id, listFileID[file_id], GetFileIDChange(file_id)
                    );
                }
                return txt+"\n";
            }
        }
        #endregion
    }//　SoundProject
}//　namespace DorteLor
