/*
 * Wraps one row of the slot table and gives access to the nodes and connectors whose Slot_ID
 * matches it. Nodes and Connectors are filled from the tables on first read and then cached, and
 * AddNode, DeleteNode, AddConnector and DeleteConnector change both the table and the cache. The
 * Slot_Priority column packs the in-use flag in bit 0 and the priority in bits 1 to 4. Slot_data
 * serialises the slot with the start addresses of its Out_Connectors, the connectors whose Node_ID
 * is 0, and reading Out_Connectors rewrites the in-use flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace DorteLor._80XX
{
    /** @brief   サウンドスロット定義クラスファイル
          * @version Ver1.0.0    2013/10/23 初回作成
        */
    public class Sound_Slot
    {
        /** @brief   スロットデータフィールド
          * @details スロットデータテーブル内の行を参照
        */
        private DataRow dataRow;
        /// <summary>
        /// The project data set whose node and connector tables are filtered by this slot's
        /// Slot_ID.
        /// </summary>
        private SoundProjectDataSet dataSet;
        /// <summary>
        /// Node and connector caches stay null until Nodes or Connectors is first read; after that,
        /// rows added to the tables without going through this class are not seen.
        /// </summary>
        private List<Sound_Node> PrivateNodes;
        private List<Sound_Connector> PrivateConnectors;

        #region プロパティ
        /** 
          * @brief   スロット開始アドレス
          * @return  スロット開始アドレス(UInt32)
        */
        public uint Start_Address
        {
            get { return Convert.ToUInt32(dataRow["Start_Address"]); }
            set { dataRow["Start_Address"] = value; }
        }
        /** 
          * @brief   スロット名
          * @return  スロット名(string)
        */
        public string Slot_Name
        {
            get { return Convert.ToString(dataRow["Slot_Name"]); }
            set { dataRow["Slot_Name"] = value;  }
        }
        /** 
          * @brief   スロット開始接合点
          * @return  スロット開始接合点(UInt16)
        */
        public ushort Slot_StartNode
        {
            get { return Convert.ToUInt16(dataRow["Slot_StartNode"]); }
            set { dataRow["Slot_StartNode"] = value; }
        }
        #endregion

        #region 文脈プロパティ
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

        #region 背反プロパティ
        /** 
          * @brief   スロットプライオリティ
          * @detail  スロット間の優先順位
          * @return  スロットプライオリティ(byte)
        */
        public byte Slot_Priority
        {
            // Reads bits 1 to 4 of the Slot_Priority column with mask 30, so a column value of 7
            // gives priority 3 with Is_Use set.
            get { return (byte)(((byte)dataRow["Slot_Priority"]&30) >> 1); }
            set 
            {
                // Mask 225 keeps bit 0 and bits 5 to 7, then the value is shifted into bits 1 to
                // 4, so priority 5 on 7 gives 11. A value above 15 reaches bit 5 and beyond.
                dataRow["Slot_Priority"] = (byte)((((byte)dataRow["Slot_Priority"]) & 225) | (value << 1));
            }
        }
        /** 
          * @brief   スロット使用
          * @detail  スロットを使用するか否か
          * @return  スロット使用(bool)
        */
        public bool Is_Use
        {
            // Bit 0 of the same Slot_Priority column; Out_Connectors rewrites it on every read.
            get { return ((byte)dataRow["Slot_Priority"] & 1) > 0; }
            set
            {
                if (value) dataRow["Slot_Priority"] = (byte)((byte)dataRow["Slot_Priority"] | 1);
                else dataRow["Slot_Priority"] = (byte)((byte)dataRow["Slot_Priority"] & 254);
            }
        }
        #endregion

        #region プロパティー_スロット特有のプロパティー
        /** 
          * @brief   接合点長さ
          * @return  動的に接合点オブジェクトを確保するときのサイズ(byte)
        */
        public byte Node_Length
        {
            get {
                return (byte)dataSet.Tables[TABLE_LIST.TABLE_NODE].Select("Slot_ID=" + Slot_ID.ToString()).Length; 
                }
        }
        /** 
          * @brief   接合点配列
          * @return  動的に確保された接合点オブジェクト配列
        */
        public Sound_Node[] Nodes
        {
            get 
            {
                // The table is filtered again for each row taken. The cache holds the Sound_Node
                // objects, and later reads return them as a fresh array copy.
                if(PrivateNodes==null)
                {
                    PrivateNodes = new List<Sound_Node>(Node_Length);
                    for (int i = 0; i < Node_Length; i++)
                    {
                        PrivateNodes.Add(new Sound_Node(dataSet.Tables[TABLE_LIST.TABLE_NODE].Select("Slot_ID=" + Slot_ID.ToString())[i],dataSet));
                    }
                }
                return PrivateNodes.ToArray(); 
            }
        }
        /** 
    * @brief   行を新しく新規追加
    * @detail  Sound_Nodeクラスを戻す。
    * @return  Sound_Node
    */
        public Sound_Node AddNode()
        {
            try
            {
                DataRow dr = dataSet.Tables[TABLE_LIST.TABLE_NODE].NewRow();
                dr["Slot_ID"] = Slot_ID;
                // getNewNodeID picks the ID from all node rows, not only this slot's.
                dr["Node_ID"] = getNewNodeID();
                dr["Node_Name"] = "Node " + dr["Node_ID"]?.ToString();
                dataSet.Tables[TABLE_LIST.TABLE_NODE].Rows.Add(dr);
                Sound_Node new_node = new Sound_Node(dr, dataSet);    // 接合点オブジェクトの生成
                // AddNode and AddConnector add to the cached list once it is loaded; if Nodes or
                // Connectors was never read, the list stays null and is filled from the table on
                // first read.
                if (new_node != null) PrivateNodes?.Add(new_node);
                return new_node;
            }
            catch
            {
                // Any failure, such as a row the table rejects, yields null and leaves the cache
                // unchanged.
                return null;
            }
        }
        private ushort getNewNodeID()
        {
            // Collects column 0 of every node row across all slots, keeping each value once.
            SortedList<ushort, ushort> NodesID = new SortedList<ushort, ushort>();
            for (int i = 0; i < dataSet.Tables[TABLE_LIST.TABLE_NODE].Rows.Count; i++)
            {
                ushort ID = Convert.ToUInt16(dataSet.Tables[TABLE_LIST.TABLE_NODE].Rows[i][0]);
                if (NodesID.ContainsKey(ID) == false) NodesID.Add(ID, ID);
            }
            ushort new_id = 0;
            // Returns the lowest free value from 0 to 65534, so IDs 0, 1 and 3 give 2. If every
            // value in that range is taken, 0 is returned.
            for (ushort temp_id = 0; temp_id < 65535; temp_id++)
            {
                if (NodesID.ContainsKey(temp_id) == false)
                {
                    new_id = temp_id;
                    break;
                }
            }
            return new_id;
        }
        /** @brief   テーブルから行を削除する
          * @param   なし
          * @return  ステータス(bool)
        */
        public bool DeleteNode(Sound_Node node)
        {
            try
            {
                // Sound_Node.Delete detaches the node's connectors before removing its row; the
                // cached node is dropped afterwards.
                node.Delete();
                PrivateNodes?.Remove(node);
                return true;
            }
            catch
            {
                return false;
            }
        }
        /** 
          * @brief   連絡点長さ
          * @return  動的に連絡点オブジェクトを確保するときのサイズ(byte)
        */
        public byte Connector_Length
        {
            // Counts every connector row whose Slot_ID is this slot.
            get { return (byte)dataSet.Tables[TABLE_LIST.TABLE_CONNECTOR].Select("Slot_ID=" + Slot_ID.ToString()).Length; }
        }
        /** 
          * @brief   連絡点配列
          * @return  動的に確保された連絡点オブジェクト配列
        */
        public Sound_Connector[] Connectors
        {
            get 
            {
                // Filled once, like Nodes, with the table filtered anew for each row.
                if (PrivateConnectors == null)
                {
                    PrivateConnectors = new List<Sound_Connector>(Connector_Length);
                    for (int i = 0; i < Connector_Length; i++)
                    {
                        PrivateConnectors.Add(new Sound_Connector(dataSet.Tables[TABLE_LIST.TABLE_CONNECTOR].Select("Slot_ID=" + Slot_ID.ToString())[i],dataSet));
                    }
                }
                return PrivateConnectors.ToArray(); 
            }
        }
        /** 
          * @brief   連絡点配列
          * @return  動的に確保された連絡点オブジェクト配列
        */
        public Sound_Connector[] Out_Connectors
        {
            get
            {
                // New Sound_Connector objects are made on each read rather than taken from the
                // cache, and the table is filtered anew for each one.
                int length=dataSet.Tables[TABLE_LIST.TABLE_CONNECTOR].Select("Slot_ID=" + Slot_ID.ToString()+" and Node_ID=0").Length;
                if (length > 0)
                {
                    // Reading this property has a side effect: Is_Use becomes true when such
                    // connectors exist and false otherwise, and in the false case null is returned
                    // instead of an empty array.
                    Is_Use = true;
                    Sound_Connector[] temp_connectors = new Sound_Connector[length];
                    for (int i = 0; i < length; i++) temp_connectors[i] = new Sound_Connector(dataSet.Tables[TABLE_LIST.TABLE_CONNECTOR].Select("Slot_ID=" + Slot_ID.ToString() + " and Node_ID=0")[i],dataSet);
                    return temp_connectors;
                }
                else
                {
                    Is_Use=false;
                    return null;
                }
            }
        }
        /** @brief   行を新しく新規追加
          * @detail  追加に成功したか否かを戻す。
          * @return  ステータス(bool)
        */
        public bool Add_Connector()
        {
            // Boolean form of AddConnector that returns true when a connector was created.
            return (AddConnector() != null);
        }
        /** @brief   行を新しく新規追加
          * @detail  Sound_Connectorクラスを戻す。
          * @return  Sound_Connector
        */
        public Sound_Connector AddConnector()
        {
            try
            {
                DataRow dr = dataSet.Tables[TABLE_LIST.TABLE_CONNECTOR].NewRow();
                // Only Slot_ID is set; the other columns keep the table's defaults.
                dr["Slot_ID"] = Slot_ID;
                dataSet.Tables[TABLE_LIST.TABLE_CONNECTOR].Rows.Add(dr);
                Sound_Connector new_connector = new Sound_Connector(dr, dataSet);    // 連絡点オブジェクトの生成
                if (new_connector != null) PrivateConnectors?.Add(new_connector);
                return new_connector;
            }
            catch
            {
                return null;
            }
        }
        /** @brief   テーブルから行を削除する
          * @param   なし
          * @return  ステータス(bool)
        */
        public bool DeleteConnector(Sound_Connector connector)
        {
            try
            {
                // The cached connector is dropped after its row is deleted.
                connector.Delete();
                PrivateConnectors?.Remove(connector);
                return true;
            }
            catch
            {
                return false;
            }
        }
        #endregion
        #region コンストラクタ_データ送出メソッド
        /** @brief   コンストラクタ
          * @param   dr   スロットの行
          * @param   ds   データセット
        */
        public Sound_Slot(DataRow dr, SoundProjectDataSet ds)
        {
            dataRow = dr;
            dataSet = ds;
        }

        /** 
        <summary>スロット情報のデータ長</summary>
        <returns>データ長(12+4*出力連絡点数)</returns>
        */
        public int Data_length
        {
            get 
            {
                // 12 header bytes plus 4 per out connector, so 2 give 20; Out_Connectors is read
                // twice here and updates Is_Use each time.
                if (Out_Connectors != null) return 12 + Out_Connectors.Length * 4;
                else return 12;
            }
        }
        public byte[] Slot_data
        {
            get
            {
                // Data_length runs first and reads Out_Connectors, so the Is_Use bit is already
                // current when byte 2 copies the raw Slot_Priority column.
                byte[] slot_data = new byte[this.Data_length];
                // Record layout: byte 0 is the constant 170, 1 the slot ID, 2 the packed priority
                // and in-use bits, 3 the out-connector count and 4 to 11 zero, followed by each
                // out connector's start address as four little-endian bytes.
                slot_data[0] = 170;
                slot_data[1] = Slot_ID;
                slot_data[2] = (byte)dataRow["Slot_Priority"]; 
                // 接続 情報
                if (Out_Connectors != null)
                {
                    // The count is taken modulo 256 so that it fits in one byte.
                    slot_data[3] = Convert.ToByte(Out_Connectors.Length % 256);
                }
                else 
                {
                    slot_data[3] = 0;
                }
                slot_data[4] = slot_data[5]=slot_data[6]=slot_data[7]=slot_data[8]=slot_data[9]=slot_data[10]=slot_data[11]=0;
                // Loops over the count stored in byte 3 and reads Out_Connectors anew for each
                // address byte.
                for (int i = 0; i < slot_data[3]; i++)
                {
                    // Each address is split low byte first, so start address 0x00012345 gives 45
                    // 23 01 00.
                    slot_data[i * 4 + 12] = (byte)(Out_Connectors[i].Start_Address % 256);
                    slot_data[i * 4 + 13] = (byte)((Out_Connectors[i].Start_Address % 65536) / 256);
                    slot_data[i * 4 + 14] = (byte)((Out_Connectors[i].Start_Address % 16777216) / 65536);
                    slot_data[i * 4 + 15] = (byte)((Out_Connectors[i].Start_Address) / 16777216);
                }
                return slot_data;
            }
        }
        #endregion
    }
}
