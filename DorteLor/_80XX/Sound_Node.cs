/*
 * Wraps one row of the node table of a SoundProjectDataSet as a bindable node. Plain properties
 * read and write the row's columns, packed flags live in the Node_Config byte, and the file length
 * and address are looked up in the sound file table by File_ID. Connectors whose Node_ID or
 * OUT_Node_ID equals this node's ID are taken from the owning slot's cached list in dataSet.Slots,
 * and Node_data serialises the node and its Connectors' addresses into a byte record. Previews run
 * on a worker thread started by PlayNodeSound, and is_playing and is_play_end, shared with
 * get_node_connector and Play_Sound_stop, gate repeated starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;
using System.Threading;

namespace DorteLor._80XX
{
    /** @brief   統合型接合点定義クラスファイル
      * @version Ver1.0.0    2013/10/23 初回作成
    */
    public class Sound_Node : NotificationBase
    {
        /** @brief   スロットデータフィールド
          * @details スロットデータテーブル内の行を参照
        */
        private DataRow dataRow;
        /// <summary>
        /// The project data set, used to look up sound files, connectors and the owning slot.
        /// </summary>
        private SoundProjectDataSet dataSet;
        /// <summary>
        /// Worker thread for previews; a Thread can be started only once, so PlayNodeSound replaces
        /// it after its first run.
        /// </summary>
        private Thread playsoundThread;
        /// <summary>
        /// Set when a preview finishes and cleared by get_node_connector and Play_Sound_stop, so
        /// each node previews once per connector match.
        /// </summary>
        private bool is_play_end;
        /// <summary>
        /// True while PlaySoundTask runs; PlayNodeSound and get_node_connector refuse to act while
        /// it is set.
        /// </summary>
        private bool is_playing;
        private int sound_play_repeat_count;

        public string JsonClone()
        {
            return "";
        }
        #region プロパティ
        /** @brief   Property接合点名
           * @return  接合点名(string)
           */
        public string Node_Name
        {
            get { return dataRow["Node_Name"].ToString(); }
            set 
            { 
                dataRow["Node_Name"] = value; 
                DoNotification("Node_Name"); 
            }
        }
        /** @brief   Property統合型接合点設定
           * @return  統合型接合点設定(byte)
           */
        public byte Node_Config
        {
            // Node_Config packs the flags: bit 0 is loop, bit 1 is interrupt, and bits 6 and 7
            // hold File_Flag. Is_Loop, Is_Interrupt and File_Flag edit those bits in place.
            get { return Convert.ToByte(dataRow["Node_Config"]); }
            set { dataRow["Node_Config"] = value; }
        }
        /** @brief   Property接合点種別
           * @return  接合点種別(byte)
           */
        public byte Node_Type
        {
            get { return Convert.ToByte(dataRow["Node_Type"]); }
            set { dataRow["Node_Type"] = value; }
        }
        /** @brief   Property接合点開始アドレス
           * @return  接合点開始アドレス(UInt32)
           */
        public uint Start_Address
        {
            get { return Convert.ToUInt32(dataRow["Start_Address"]); }
            set { dataRow["Start_Address"] = value; }
        }
        /** 
          * @brief   ビジュアライザ抽象矩形
          * @return  抽象矩形(objet,Rect)
        */
        public Rect rect
        {
            // Built from the four geometry columns on each read; the setter writes them back one
            // at a time.
            get { return new Rect(new Point(Node_X, Node_Y), new Size(Node_W, Node_H)); }
            set 
            {
                Node_X = value.X;
                Node_Y = value.Y;
                Node_W = value.Width;
                Node_H = value.Height;
            }
        }
        #endregion
        #region 文脈プロパティ
        /** 
          * @brief   接合点ID
          * @detail  スロットデータ内で割り振られるユニークな値
          * @return  接合点ID(UInt16)
        */
        public ushort Node_ID
        {
            get { return Convert.ToUInt16(dataRow["Node_ID"]); }
        }
        /** 
          * @brief   スロットID
          * @detail  スロットデータ内で割り振られるユニークな値
          * @return  サウンドスロットID(byte)
        */
        public byte Slot_ID
        {
            get { return Convert.ToByte(dataRow["Slot_ID"]); }
        }
        #endregion
        #region 再生情報プロパティ
        /** 
          * @brief   サウンドファイルID
          * @detail  サウンドファイルテーブル内で割り振られるユニークな値
          *          参照を外す時は 0 を入力
          * @return  サウンドファイルID(UInt16)
        */
        public ushort File_ID
        {
            get { return Convert.ToUInt16(dataRow["File_ID"]); }
            set 
            { 
                dataRow["File_ID"] = value;
                DoNotification("File_ID"); 
            }
        }
        /** 
          * @brief   サウンドファイル長
          * @detail  サウンドファイルテーブルより取得する
          * @return  サウンドファイル長(UInt32)[byte]
        */
        public uint File_Length
        {
            get { 
                // Looks up the sound file row by ID. File_ID 0 means no file and gives 0, an ID
                // with no matching row makes the [0] index throw, and the unboxing cast needs the
                // column to hold a uint.
                if (File_ID > 0) return (UInt32)dataSet.Tables[TABLE_LIST.TABLE_SOUNDFILE].Select("File_ID=" + File_ID.ToString())[0]["File_Length"];
                return 0; 
            }
        }
        /** 
          * @brief   サウンドファイル開始アドレス
          * @detail  サウンドファイルテーブルより取得する
          * @return  サウンドファイル開始アドレス(UInt32)[byte]
        */
        public uint File_address
        {
            get {
                // Same lookup as File_Length, but it reads the file's start address.
                if (File_ID > 0) return (UInt32)dataSet.Tables[TABLE_LIST.TABLE_SOUNDFILE].Select("File_ID=" + File_ID.ToString())[0]["Start_Address"];
                return 0; 
            }
        }
        /** 
          * @brief   反復再生判定
          * @detail  サウンドファイルを反復再生するか否か
          * @return  反復再生判定(bool)
        */
        public bool Is_Loop
        {
            // Bit 0 of Node_Config; the column must hold a boxed byte for these casts to work.
            get { return ((byte)dataRow["Node_Config"] & 1) > 0; }
            set 
            {
                //   戻り値が True の場合反復再生
                if (value)
                {
                    dataRow["Node_Config"] = (byte)((byte)dataRow["Node_Config"] | 1);
                    // Turning looping on also resets Repeat_Amount to 0.
                    Repeat_Amount = 0;
                }
                //   戻り値が False の場合一回だけ再生
                else dataRow["Node_Config"] = (byte)((byte)dataRow["Node_Config"] & 254);
            }
        }
        /** 
          * @brief   再生識別
          * @detail  実行時サウンドファイルを再生するか否か
          *          0：常時再生　1：ファンクションで再生 2：乱数で再生
          * @return  再生識別(byte)
        */
        public byte File_Flag
        {
            // Reads bits 6 and 7 of Node_Config, so 0b0100_0011 (67) gives 1.
            get { return (byte)(((byte)dataRow["Node_Config"] >> 6) & 3); }
            set
            {
                // Values above 2 are ignored. Otherwise the low six bits are kept and the value
                // moves into bits 6 and 7, so setting 2 on 0x03 gives 0x83.
                if (value <= 2 && value >= 0) dataRow["Node_Config"] = (byte)(value << 6 | (byte)dataRow["Node_Config"] & 0x3f);
            }
        }

        /** 
          * @brief   割り込み再生
          * @detail  現在行われている音声再生を割り込むか否か
          * @return  割り込み再生(bool)
        */
        public bool Is_Interrupt
        {
            get {
                byte oldValue = (byte)dataRow["Node_Config"];
                Console.WriteLine("Value=" + Convert.ToString(oldValue, 2) + "=" + oldValue.ToString());
                return ((byte)dataRow["Node_Config"] & 2) > 0;
            }
            set
            {
                byte oldValue = (byte)dataRow["Node_Config"];
                Console.WriteLine("oldValue=" +Convert.ToString(oldValue, 2)+"="+oldValue.ToString());
                // Sets or clears bit 1 of Node_Config; 253 has every bit set except bit 1.
                if (value) dataRow["Node_Config"] = (byte)((byte)dataRow["Node_Config"] | 2);
                else dataRow["Node_Config"] = (byte)((byte)dataRow["Node_Config"] & 253);
                byte newValue = (byte)dataRow["Node_Config"];
                Console.WriteLine("newValue=" + Convert.ToString(newValue, 2) + "=" + newValue.ToString());
            }
        }
        /** 
          * @brief   反復回数
          * @detail  実行時再生される回数
          *          0：エンドレス
          * @return  反復回数(byte)
        */
        public byte Repeat_Amount
        {
            get { return (byte)dataRow["Repeat_Amount"]; }
            set { dataRow["Repeat_Amount"] = value; }
        }
        /** 
          * @brief   音量
          * @detail  実行時再生される音量
          *          0 : 音量を実行前まで戻す
          *          1 : ファイル音量どおり再生
          *          2～128 : ファイル音量の1/64～2倍で再生
         * @return  音量(byte)
        */
        public byte Sound_Volume
        {
            get { return (byte)dataRow["Sound_Volume"]; }
            set { dataRow["Sound_Volume"] = value; }
        }
        #endregion
        #region ビジュアライザプロパティ
        /** 
          * @brief   接合点 X 座標
          * @return  接合点 X 座標(double)
        */
        public double Node_X
        {
            get { return (Double)dataRow["Node_X"]; }
            set { dataRow["Node_X"] = value; }
        }
        /** 
          * @brief   接合点 Y 座標
          * @return  接合点 Y座標(double)
        */
        public double Node_Y
        {
            get { return (Double)dataRow["Node_Y"]; }
            set { dataRow["Node_Y"] = value; }
        }
        /** 
          * @brief   接合点幅
          * @return  接合点幅(double)
        */
        public double Node_W
        {
            get { return (Double)dataRow["Node_W"]; }
            set { dataRow["Node_W"] = value; }
        }
        /** 
          * @brief   接合点高さ
          * @return  接合点高さ(double)
        */
        public double Node_H
        {
            get { return (Double)dataRow["Node_H"]; }
            set { dataRow["Node_H"] = value; }
        }
        #endregion
        #region プロパティ_背反プロパティ
        /** 
          * @brief   入力連絡点長さ
          * @return  動的に連絡点オブジェクトを確保するときのサイズ(byte)
        */
        public byte InputConnector_Length
        {
            get
            {
                // Counts the connectors in this slot whose OUT_Node_ID equals this node's ID.
                return (byte)dataSet.Tables[TABLE_LIST.TABLE_CONNECTOR].Select("Slot_ID=" + Slot_ID.ToString() + " and OUT_Node_ID=" + Node_ID.ToString()).Length;
            }
        }
        /** 
          * @brief   入力連絡点配列
          * @return  動的に確保された連絡点オブジェクト配列
        */
        public Sound_Connector[] InputConnectors
        {
            get
            {
                List<Sound_Connector> list = new List<Sound_Connector>(InputConnector_Length);
                // Uses the owning slot's cached Connectors, so the result holds the same
                // Sound_Connector objects that the slot holds. The loop stops at the first slot
                // with this Slot_ID, and an unknown slot gives an empty array.
                foreach (Sound_Slot slot in dataSet.Slots)
                {
                    if (slot.Slot_ID == Slot_ID)
                    {
                        foreach (Sound_Connector connector in slot.Connectors)
                        {
                            if (connector.OUT_Node_ID == Node_ID)
                            {
                                list.Add(connector);
                            }
                        }
                        break;
                    }
                }
                return list.ToArray();
            }
        }
        /** 
          * @brief   連絡点長さ
          * @return  動的に連絡点オブジェクトを確保するときのサイズ(byte)
        */
        public byte Connector_Length
        {
            get {
                // Counts this slot's connectors whose Node_ID is this node; Data_length and
                // Node_data size their output from this count.
                return (byte)dataSet.Tables[TABLE_LIST.TABLE_CONNECTOR].Select("Slot_ID=" + Slot_ID.ToString() + " and Node_ID=" + Node_ID.ToString()).Length;
            }
        }
        /** 
          * @brief   連絡点配列
          * @return  動的に確保された連絡点オブジェクト配列
        */
        public Sound_Connector[] Connectors
        {
            get 
            {
                List<Sound_Connector> list = new List<Sound_Connector>(Connector_Length);
                foreach (Sound_Slot slot in dataSet.Slots)
                {
                    if (slot.Slot_ID == Slot_ID)
                    {
                        foreach (Sound_Connector connector in slot.Connectors)
                        {
                            if (connector.Node_ID == Node_ID)
                            {
                                list.Add(connector);
                            }
                        }
                        break;
                    }
                }
                // Sorting by Node_Index_ID fixes the order of the connector addresses in
                // Node_data.
                list = (from con in list orderby con.Node_Index_ID select con).ToList();
                return list.ToArray();
            }
        }
        #endregion
        /** 
          * @brief   コンストラクタ
          * @param   dr   接合点の行
          * @param   ds   データセット
        */
        public Sound_Node(DataRow dr,SoundProjectDataSet ds)
        {
            dataRow = dr;
            dataSet = ds;

            // Created unstarted; the first PlayNodeSound call starts it.
            this.playsoundThread = new Thread(this.PlaySoundTask);
        }
        #region メソッド_行の追加/削除メソッド
        /** @brief   テーブルから行を削除する
          * @param   なし
          * @return  ステータス(bool)
        */
        public bool newDelete()
        {
            try
            {
                // Removes only the row and leaves connectors that point at this node unchanged,
                // unlike Delete.
                dataRow.Delete();
                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }
        /** @brief   テーブルから行を削除する
          * @param   なし
          * @return  ステータス(bool)
        */
        public bool Delete()
        {
            try
            {
                // Connectors are detached, with their node ends set to -1, before the row is
                // deleted, because Connectors and InputConnectors read Node_ID and Slot_ID from
                // the row and a deleted row's values can no longer be read.
                foreach (Sound_Connector connector in Connectors) connector.Node_ID = -1;
                foreach (Sound_Connector connector in InputConnectors) connector.OUT_Node_ID = -1;
                dataRow.Delete();
                return true;
            }
            catch (Exception)
            {
                // Any failure, including one while detaching connectors, returns false; connectors
                // changed before the failure stay changed.
                return false;
            }
            
        }
        #endregion
        #region メソッド_データ送出メソッド
        /** @brief   接合点情報のデータ長
          * @return  データ長(int)
        */
        public int Data_length
        {
            // 16 header bytes plus 4 address bytes per connector in Connectors, so 3 connectors
            // give 28.
            get { return 16 + Connector_Length * 4/*連絡点数(byte)*/; }
        }
        /** @brief   接合点情報送出メソッド
          * @details 接合点情報を byte へ書きこみ、出力する
          * @return  byte配列
        */
        public byte[] Node_data
        {
            get
            {
                byte[] node_data = new byte[Data_length];
                // Record layout: byte 0 is the constant 85, 1 is the node type, 2-3 the node ID,
                // 4-7 the file length, 8-11 the file address, 12 Node_Config, 13 the repeat count,
                // 14 the volume and 15 the connector count, followed by one 4-byte start address
                // per connector; every multi-byte number is little-endian.
                node_data[0] = 85;
                node_data[1] = (byte)dataRow["Node_Type"];
                node_data[2] = (byte)(Node_ID % 256);
                node_data[3] = (byte)(Node_ID / 256);
                // Each value is split by modulo and division, low byte first, so a length of
                // 0x01020304 becomes 04 03 02 01.
                node_data[4] = (byte)(File_Length % 256);
                node_data[5] = (byte)((File_Length % 65536) / 256);
                node_data[6] = (byte)((File_Length % 16777216) / 65536);
                node_data[7] = (byte)((File_Length) / 16777216);
                node_data[8] = (byte)(File_address % 256);
                node_data[9] = (byte)((File_address % 65536) / 256);
                node_data[10] = (byte)((File_address % 16777216) / 65536);
                node_data[11] = (byte)((File_address) / 16777216);
                node_data[12] = (byte)dataRow["Node_Config"];
                node_data[13] = Repeat_Amount;
                node_data[14] = Sound_Volume;
                node_data[15] = Connector_Length;
                // Connectors come in Node_Index_ID order, because that property sorts them.
                for (int j = 0; j < Connector_Length; j++)
                {
                    node_data[j * 4 + 16] = (byte)(Connectors[j].Start_Address % 256);
                    node_data[j * 4 + 17] = (byte)((Connectors[j].Start_Address % 65536) / 256);
                    node_data[j * 4 + 18] = (byte)((Connectors[j].Start_Address % 16777216) / 65536);
                    node_data[j * 4 + 19] = (byte)((Connectors[j].Start_Address) / 16777216);
                }
                return node_data;
            }
        }
        /** @brief   ノードで記述されるサウンドを一回再生する
            * @param   なし
            * @return  なし
        */
        public void Play_Sound_once()
        {
            // Every sound file whose ID matches is acted on, not only the first; the four play and
            // stop methods share this scan.
            for (int i = 0; i < dataSet.SoundFiles.Length; i++)
            {
                if (File_ID == dataSet.SoundFiles[i].File_ID)
                {
                    dataSet.SoundFiles[i].Play();
                }
            }
        }
        /** @brief   ノードで記述されるサウンドを反復再生する
            * @param   なし
            * @return  なし
        */
        public void Play_Sound_loop()
        {
            for (int i = 0; i < dataSet.SoundFiles.Length; i++)
            {
                if (File_ID == dataSet.SoundFiles[i].File_ID)
                {
                    dataSet.SoundFiles[i].PlayLoop();
                }
            }
        }
        /** @brief   ノードで記述されるサウンドを同期再生する
            * @param   なし
            * @return  なし
        */
        public void Play_Sound_sync()
        {
            for (int i = 0; i < dataSet.SoundFiles.Length; i++)
            {
                if (File_ID == dataSet.SoundFiles[i].File_ID)
                {
                    dataSet.SoundFiles[i].PlaySync();
                }
            }
        }
        /** @brief   ノードで記述されるサウンドを停止する
            * @detail  停止したノードは次の試験で再び再生できる
            * @param   なし
            * @return  なし
        */
        public void Play_Sound_stop()
        {
            this.is_play_end = false;
            for (int i = 0; i < dataSet.SoundFiles.Length; i++)
            {
                if (File_ID == dataSet.SoundFiles[i].File_ID)
                {
                    dataSet.SoundFiles[i].Stop();
                }
            }
        }
        /** @brief   ノードで記述されたサウンドを再生する
          * @return  再生を開始したか(bool)
        */
        public bool PlayNodeSound()
        {
            // Refuses to start when the node's Slot_ID is 0, a preview is already running, no file
            // is set, or this node has already finished a preview that has not been reset. True
            // means the worker was started, not that playback ended.
            if (Slot_ID == 0 | is_playing | this.File_ID == 0 | this.is_play_end) return false;
            if (this.playsoundThread.ThreadState == ThreadState.Unstarted)
            {
                this.playsoundThread.Start();
            }
            else
            {
                // A thread that has already run can't be restarted, so a new one replaces it.
                this.playsoundThread = new Thread(this.PlaySoundTask);
                this.playsoundThread.Start();
            }
            return true;
        }
        private void PlaySoundTask()
        {
            this.is_playing = true;
            if (this.Is_Loop)
            {
                for (int i1 = 0; i1 < dataSet.SoundFiles.Length; i1++)
                {
                    if (File_ID == dataSet.SoundFiles[i1].File_ID)
                    {
                        // Waits File_Length / 2 / 44 milliseconds after starting the loop, so
                        // 88000 bytes gives 1000 ms. PlayLoop is skipped if is_play_end has been
                        // set in the meantime, but the wait still runs.
                        int length = Convert.ToInt32(Convert.ToInt64(dataSet.SoundFiles[i1].File_Length) / 2 / 44);
                        if(!is_play_end) dataSet.SoundFiles[i1].PlayLoop();
                        Thread.Sleep(length);
                    }
                }
            }
            else
            {
                // The one-shot case calls Play_Sound_sync on this worker thread.
                Play_Sound_sync();
            }
            // Both flags are written only after playback returns or the wait ends.
            this.is_play_end = true;
            this.is_playing = false;
        }
        public bool get_node_connector(ref DXDecoder_Register d_reg, ref int slot_id)
        {
            // While a preview runs, no connector is tested and the method returns false.
            if (this.is_playing) return false;
            foreach (Sound_Connector con in Connectors)
            {
                // Connectors are tried in Node_Index_ID order. The first whose get_connector_node
                // returns true clears is_play_end and stops the search; d_reg and slot_id are
                // passed to it by reference.
                if (con.get_connector_node(ref d_reg, ref slot_id))
                {
                    this.is_play_end = false;
                    return true;
                }
             }
            return false;
        }
        #endregion
    }
}
