/*
 * Wraps one row of the connector table and reaches related rows in the same SoundProjectDataSet.
 * Path points, judgments and actions are found by filtering their tables on Connector_ID. The
 * input and output nodes are found by node ID inside the slot whose Slot_ID matches. Nothing is
 * cached, so each property read runs a fresh DataTable.Select and builds new wrapper objects.
 * Adding or replacing a judgment or action calls Changed, Connector_data serializes the connector,
 * and get_connector_node evaluates it against decoder registers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Windows;

namespace DorteLor._80XX
{
    /** @brief   連絡点定義クラスファイル
      * @details 連絡点テーブルの行を参照し、経路・判定・動作の行を Connector_ID で束ねる
    */
    public class Sound_Connector : NotificationBase
    {
        /** @brief   連絡点データフィールド
          * @details 連絡点データテーブル内の行を参照
        */
        private DataRow dataRow;
        /// <summary>
        /// Source of the path, judgment and action tables and of the Slots list; rows added here go
        /// into this same data set.
        /// </summary>
        private SoundProjectDataSet dataSet;

        public delegate void ConnectorEventHandler(Sound_Connector sender, EventArgs e);
        /// <summary>
        /// 判定または動作が追加・変更された時に発生する
        /// </summary>
        public event ConnectorEventHandler connectEvent;

        #region プロパティ
        /** @brief   連絡点ID
          * @return  連絡点ID(UInt32)
        */
        public uint Connector_ID
        {
            // Path, Judgments and Actions filter on this value, and new child rows copy it.
            get { return Convert.ToUInt32(dataRow["Connector_ID"]); }
        }
        /** @brief   連絡点種別
          * @detail  0：WAV反復 1：WAV終了 2：デコーダイベント 3：一時停止
          * @return  連絡点種別(byte)
        */
        public byte Connector_Type
        {
            get { return Convert.ToByte(dataRow["Connector_Type"]); }
            set { dataRow["Connector_Type"] = value; }
        }
        /** @brief   入力接合点ID
          * @detail  -1 : 接続なし
          * @return  入力接合点ID(int)
        */
        public int Node_ID
        {
            get { return Convert.ToInt32(dataRow["Node_ID"]); }
            // The value is stored as Int16, so -1 fits, but a value outside -32768..32767 makes
            // Convert.ToInt16 throw OverflowException.
            set { dataRow["Node_ID"] = Convert.ToInt16(value); }
        }
        /** @brief   出力接合点ID
          * @detail  -1 : 接続なし
          * @return  出力接合点ID(int)
        */
        public int OUT_Node_ID
        {
            get { return Convert.ToInt32(dataRow["OUT_Node_ID"]); }
            // The same Int16 range applies as for Node_ID.
            set { dataRow["OUT_Node_ID"] = Convert.ToInt16(value); }
        }
        /** @brief   接合点内の順番
          * @return  順番(UInt16)
        */
        public ushort Node_Index_ID
        {
            get { return Convert.ToUInt16(dataRow["Node_Index_ID"]); }
            set
            {
                dataRow["Node_Index_ID"] = value;
                // This is the only property setter that raises a notification; the other setters
                // write the row without one.
                DoNotification("Node_Index_ID");
            }
        }
        /** @brief   連絡点開始アドレス
          * @return  連絡点開始アドレス(UInt32)
        */
        public uint Start_Address
        {
            get { return Convert.ToUInt32(dataRow["Start_Address"]); }
            set { dataRow["Start_Address"] = value; }
        }
        public byte Slot_ID
        {
            get { return Convert.ToByte(dataRow["Slot_ID"]); }
        }
        /** @brief   表示名 (判定の名称を並べたもの)
        */
        public string FullName
        {
            // Names are joined in Judgment_ID order, so judgments named A and B give "A & B"; with
            // no judgments the result is an empty string.
            get { return string.Join(" & ", Judgments.Select(j => j.Full_Name)); }
        }
        #endregion

        #region 背反プロパティ
        /** @brief   入力接合点 (見つからない時は null)
        */
        public Sound_Node Node
        {
            get { return FindNode(Node_ID); }
        }
        /** @brief   出力接合点 (見つからない時は null)
        */
        public Sound_Node OUT_Node
        {
            get { return FindNode(OUT_Node_ID); }
        }
        private Sound_Node FindNode(int node_id)
        {
            // A negative ID returns null without searching.
            if (node_id < 0) return null;
            foreach (Sound_Slot slot in dataSet.Slots)
            {
                // Only the first slot with a matching Slot_ID is searched; if the node is not in
                // it, the method returns null.
                if (slot.Slot_ID == Slot_ID)
                {
                    return slot.Nodes.FirstOrDefault(node => node.Node_ID == node_id);
                }
            }
            return null;
        }
        /** @brief   経路点配列 (Path_Index_ID 順)
        */
        public Sound_Connector_Path[] Path
        {
            get
            {
                // The filter is built from the numeric ID, for example "Connector_ID=7". This
                // Select overload returns current rows only, so rows marked deleted are skipped.
                return dataSet.Tables[TABLE_LIST.TABLE_CONNECTOR_PATH].Select("Connector_ID=" + Connector_ID.ToString(), "Path_Index_ID")
                    .Select(dr => new Sound_Connector_Path(dr)).ToArray();
            }
        }
        /** @brief   判定配列 (Judgment_ID 順)
        */
        public Sound_Judgment[] Judgments
        {
            get
            {
                // Judgment_ID order decides the evaluation order in get_connector_node and the
                // byte order in Connector_data.
                return dataSet.Tables[TABLE_LIST.TABLE_JUDGMENT].Select("Connector_ID=" + Connector_ID.ToString(), "Judgment_ID")
                    .Select(dr => new Sound_Judgment(dr)).ToArray();
            }
        }
        /** @brief   動作配列 (Action_ID 順)
        */
        public Sound_Action[] Actions
        {
            get
            {
                // Action_ID order decides the execution order in get_connector_node and where each
                // action's bytes sit after the judgments.
                return dataSet.Tables[TABLE_LIST.TABLE_ACTION].Select("Connector_ID=" + Connector_ID.ToString(), "Action_ID")
                    .Select(dr => new Sound_Action(dr)).ToArray();
            }
        }
        #endregion

        /** @brief   コンストラクタ
          * @param   dr   連絡点の行
          * @param   ds   データセット
        */
        public Sound_Connector(DataRow dr, SoundProjectDataSet ds)
        {
            dataRow = dr;
            dataSet = ds;
        }

        #region メソッド_行の追加/削除メソッド
        /** @brief   経路点を最後に追加する
        */
        public Sound_Connector_Path Insert_Path(Point point)
        {
            // Path.Length counts the existing points, so three points give the new one index 3.
            // This stays contiguous only while existing indices run 0..n-1.
            return Add_Path(Path.Length, point.X, point.Y);
        }
        /** @brief   順番を指定して経路点を追加する
        */
        public Sound_Connector_Path Add_Path(int index, double x, double y)
        {
            // Existing points are not renumbered, and path changes do not call Changed.
            DataRow dr = dataSet.Tables[TABLE_LIST.TABLE_CONNECTOR_PATH].NewRow();
            dr["Connector_ID"] = Connector_ID;
            dr["Path_Index_ID"] = index;
            dr["Path_X"] = x;
            dr["Path_Y"] = y;
            dataSet.Tables[TABLE_LIST.TABLE_CONNECTOR_PATH].Rows.Add(dr);
            return new Sound_Connector_Path(dr);
        }
        /** @brief   判定を追加する
          * @param   operation   演算子 (0x80 : パラメータはレジスタ)
        */
        public Sound_Judgment Add_Judgment(byte register, byte operation, int value)
        {
            // Judgment_ID is not assigned here, so its value comes from the judgment table's
            // column setup.
            DataRow dr = dataSet.Tables[TABLE_LIST.TABLE_JUDGMENT].NewRow();
            dr["Connector_ID"] = Connector_ID;
            dr["Register_Type"] = register;
            dr["Operation_Type"] = operation;
            dr["Parameter_Value"] = value;
            dataSet.Tables[TABLE_LIST.TABLE_JUDGMENT].Rows.Add(dr);
            Changed();
            return new Sound_Judgment(dr);
        }
        public Sound_Judgment Add_Judgment(byte register, byte operation, bool parameter_type, int value)
        {
            // Operation_Byte folds parameter_type into bit 7; for example, operation 0x05 with
            // true gives 0x85.
            return Add_Judgment(register, Operation_Byte(operation, parameter_type), value);
        }
        public void Replace_Judgment(Sound_Judgment judgment, byte register, byte operation, bool parameter_type, int value)
        {
            judgment.Register_Type = register;
            judgment.OperationType = Operation_Byte(operation, parameter_type);
            judgment.Parameter_Value = value;
            // The wrapper's setters edit the existing row, and then the same notification as an
            // add is raised.
            Changed();
        }
        /** @brief   動作を追加する
          * @param   operation   演算子 (0x80 : パラメータはレジスタ)
        */
        public Sound_Action Add_Action(byte register, byte operation, int value)
        {
            DataRow dr = dataSet.Tables[TABLE_LIST.TABLE_ACTION].NewRow();
            dr["Connector_ID"] = Connector_ID;
            dr["Register_Type"] = register;
            // The action table uses the column Operation_Config, not Operation_Type as the
            // judgment table does.
            dr["Operation_Config"] = operation;
            dr["Parameter_Value"] = value;
            dataSet.Tables[TABLE_LIST.TABLE_ACTION].Rows.Add(dr);
            Changed();
            return new Sound_Action(dr);
        }
        public Sound_Action Add_Action(byte register, byte operation, bool parameter_type, int value)
        {
            return Add_Action(register, Operation_Byte(operation, parameter_type), value);
        }
        public void Replace_Action(Sound_Action action, byte register, byte operation, bool parameter_type, int value)
        {
            action.Register_Type = register;
            action.Operation_Config = Operation_Byte(operation, parameter_type);
            action.Parameter_Value = value;
            Changed();
        }
        private static byte Operation_Byte(byte operation, bool parameter_type)
        {
            // Any bit 7 already set in operation is dropped first; for example, 0x83 with false
            // gives 0x03.
            return (byte)((operation & 0x7F) | (parameter_type ? 0x80 : 0));
        }
        /** @brief   判定・動作の変更を通知する (判定・動作を削除した後にも呼ぶ)
        */
        public void Changed()
        {
            // FullName is recomputed from Judgments on every read, so this notification is enough
            // for bound views to refresh it.
            DoNotification("FullName");
            connectEvent?.Invoke(this, EventArgs.Empty);
        }
        /** @brief   テーブルから行を削除する (経路・判定・動作の行も)
          * @return  ステータス(bool)
        */
        public bool Delete()
        {
            try
            {
                // Children must go first: Path, Judgments and Actions read Connector_ID from
                // dataRow, and that read throws once dataRow is deleted. Each array is taken once
                // per loop, so deleting does not disturb the iteration.
                foreach (Sound_Connector_Path path in Path) path.Delete();
                foreach (Sound_Judgment judgment in Judgments) judgment.Delete();
                foreach (Sound_Action action in Actions) action.Delete();
                dataRow.Delete();
                return true;
            }
            catch (Exception)
            {
                // An exception partway through returns false, and rows already deleted stay
                // deleted.
                return false;
            }
        }
        #endregion

        #region メソッド_データ送出メソッド
        /** @brief   連絡点情報のデータ長
          * @return  データ長(8+4*判定数+4*動作数)
        */
        public int Data_length
        {
            // This matches the buffer size in Connector_data; for example, 2 judgments and 1
            // action give 8+8+4 = 20.
            get { return 8 + Judgments.Length * 4 + Actions.Length * 4; }
        }
        /** @brief   連絡点情報送出メソッド
          * @details 90(0x5A), 種別, 判定数, 動作数, 出力接合点アドレス(4), 判定(4 x n), 動作(4 x n)
          * @return  byte配列
        */
        public byte[] Connector_data
        {
            get
            {
                // The arrays are read once, so the header counts, buffer size and copied entries
                // all come from the same rows.
                Sound_Judgment[] judgments = Judgments;
                Sound_Action[] actions = Actions;
                byte[] connector_data = new byte[8 + judgments.Length * 4 + actions.Length * 4];
                connector_data[0] = 90;
                connector_data[1] = Connector_Type;
                // The casts keep only the low 8 bits of each count; for example, 256 judgments
                // would be written as 0.
                connector_data[2] = (byte)judgments.Length;
                connector_data[3] = (byte)actions.Length;
                // When there is no output node, the address field is written as 0.
                uint out_address = (OUT_Node != null) ? OUT_Node.Start_Address : 0;
                // The address is written low byte first; for example, 0x00012345 gives 45 23 01
                // 00.
                connector_data[4] = (byte)(out_address % 256);
                connector_data[5] = (byte)((out_address % 65536) / 256);
                connector_data[6] = (byte)((out_address % 16777216) / 65536);
                connector_data[7] = (byte)(out_address / 16777216);
                // Judgment j starts at offset 8+4j, and the actions follow all judgments; with 2
                // judgments, action 0 starts at offset 16.
                for (int j = 0; j < judgments.Length; j++) judgments[j].Judgment_Byte.CopyTo(connector_data, 8 + j * 4);
                for (int j = 0; j < actions.Length; j++) actions[j].Action_Byte.CopyTo(connector_data, 8 + (judgments.Length + j) * 4);
                return connector_data;
            }
        }
        /** @brief   判定が全て成立すれば動作を実行し、出力接合点IDを戻す
          * @param   d_reg     デコーダレジスタ
          * @param   node_id   出力接合点ID
          * @return  成立したか(bool)
        */
        public bool get_connector_node(ref DXDecoder_Register d_reg, ref int node_id)
        {
            foreach (Sound_Judgment judgment in Judgments)
            {
                // The first failing judgment returns false before any action runs. With no
                // judgments, the connector always passes.
                if (!judgment.get_Judgment(ref d_reg)) return false;
            }
            foreach (Sound_Action action in Actions) action.do_action(ref d_reg);
            // node_id is written only on success, and it can be -1 when no output node is
            // connected.
            node_id = OUT_Node_ID;
            return true;
        }
        #endregion
    }
}
