/*
 * Describes database tables as lists of field settings and turns them into ADO.NET DataTables. A
 * FieldConfig maps its FieldType to a CLR type and builds one DataColumn. A TableSchemaConfig
 * builds a DataTable by adding the columns of its Fields in list order, then sets a primary key
 * from any fields flagged IsPrimaryKey. DecoderTableSchemaConfig.GetAllTableConfigs supplies the
 * fixed table definitions; calling CreateDataTable on each one yields the empty tables. Nothing is
 * cached: every call builds new objects.
 */
using DorteLor.Data.Constants;
using System.Collections.Generic; // 添加对System.Collections.Generic的引用
using System; // 添加对System的引用
using System.Linq;

namespace DorteLor.Data.Configs
{
    /// <summary>
    /// Settings for one column. The properties are plain values that are read only when
    /// ToDataColumn runs, so changing them later does not affect a column that has already been
    /// built.
    /// </summary>
    public class FieldConfig
    {
        /// <summary>
        /// Must be unique within one table, because DataTable.Columns.Add rejects a second column
        /// with the same name; TableSchemaConfig also looks primary-key columns up by this name.
        /// </summary>
        public string Name { get; set; } = string.Empty;
        /// <summary>
        /// ToDataColumn maps any value that has no arm in its switch to string instead of throwing.
        /// </summary>
        public FieldType Type { get; set; }
        /// <summary>
        /// Copied to DataColumn.AllowDBNull; when it is false and no DefaultValue is given, a row
        /// whose value is left as DBNull is refused when it is added to the table.
        /// </summary>
        public bool AllowDBNull { get; set; } = true;
        /// <summary>
        /// ToDataColumn does not read this property; DataColumn.AutoIncrement comes from
        /// IsAutoIncrement, so the default pair (this true, IsAutoIncrement false) gives a column
        /// that does not auto-increment.
        /// </summary>
        public bool AutoIncrement { get; set; } = true;
        /// <summary>
        /// Seed and step are copied to every column, but the DataColumn uses them only when
        /// IsAutoIncrement is true; with both at 1, generated values run 1, 2, 3 and so on.
        /// </summary>
        public long AutoIncrementSeed { get; set; } = 1;
        public long AutoIncrementStep { get; set; } = 1;
        /// <summary>
        /// Null or DBNull.Value means no default; any other value is converted by DataColumn to the
        /// column's type, e.g. the int 0 given for the UInt32 Start_Address fields.
        /// </summary>
        public object? DefaultValue { get; set; }
        /// <summary>
        /// The flag that ToDataColumn actually applies as DataColumn.AutoIncrement; a field with
        /// this set must carry no DefaultValue, because a DataColumn does not accept a default on
        /// an auto-increment column.
        /// </summary>
        public bool IsAutoIncrement { get; set; } = false;
        /// <summary>
        /// CreateDataTable combines fields with this set into the table's primary key, keeping
        /// their order in Fields.
        /// </summary>
        public bool IsPrimaryKey { get; set; } = false;
        /// <summary>
        /// Free text kept with the config; ToDataColumn does not copy it to the column.
        /// </summary>
        public string? Description { get; set; }

        /// <summary>
        /// 转换为DataColumn
        /// </summary>
        public System.Data.DataColumn ToDataColumn()
        {
            // Chooses the column's CLR type; e.g. FieldType.UInt16 gives ushort and ByteArray
            // gives byte[], while any FieldType not listed falls back to string.
            Type dataType = Type switch
            {
                FieldType.UInt16 => typeof(ushort),
                FieldType.Int16 => typeof(short),
                FieldType.Int32 => typeof(int),
                FieldType.Byte => typeof(byte),
                FieldType.String => typeof(string),
                FieldType.UInt64 => typeof(ulong),
                FieldType.Boolean => typeof(bool),
                FieldType.UInt32 => typeof(uint),
                FieldType.Double => typeof(double),
                FieldType.ByteArray => typeof(byte[]),
                _ => typeof(string)
            };

            // Seed and step are set even when auto-increment is off; the DataColumn holds them but
            // uses them only while AutoIncrement is true.
            var column = new System.Data.DataColumn(Name, dataType)
            {
                AllowDBNull = AllowDBNull,
                AutoIncrement = IsAutoIncrement,
                AutoIncrementSeed = AutoIncrementSeed,
                AutoIncrementStep = AutoIncrementStep
            };

            // Null and DBNull both leave the column's default at DBNull; skipping the assignment
            // here also keeps auto-increment fields, which have no DefaultValue, from being given
            // a default they would reject.
            if (DefaultValue != null && DefaultValue != DBNull.Value)
            {
                // The value is converted to the column's DataType as it is assigned, so a value
                // that cannot be converted to that type throws at this point.
                column.DefaultValue = DefaultValue;
            }

            // Each call returns a new column not yet attached to any table, so one FieldConfig can
            // supply columns for several tables.
            return column;
        }
    }

    /// <summary>
    /// Names one table and lists its fields; CreateDataTable turns the pair into an empty DataTable
    /// with matching columns.
    /// </summary>
    public class TableSchemaConfig
    {
        /// <summary>
        /// Becomes DataTable.TableName; the configs in GetAllTableConfigs take it from TableNames
        /// constants.
        /// </summary>
        public string TableName { get; set; } = string.Empty;
        /// <summary>
        /// Column order in the built table follows this list; an empty list gives a table with no
        /// columns and no primary key.
        /// </summary>
        public List<FieldConfig> Fields { get; set; } = new List<FieldConfig>();

        /// <summary>
        /// 创建DataTable
        /// </summary>
        public System.Data.DataTable CreateDataTable()
        {
            // A fresh table is built on every call, and building it leaves this config unchanged.
            var dt = new System.Data.DataTable(TableName);

            foreach (var field in Fields)
            {
                // Columns.Add throws on a duplicate name, so two fields sharing a Name make
                // CreateDataTable fail before any primary key is set.
                dt.Columns.Add(field.ToDataColumn());
            }

            // Key names are gathered in field order; e.g. fields A, B, C with A and C flagged give
            // the key {A, C}. No field in GetAllTableConfigs sets IsPrimaryKey, so none of those
            // tables gets a key.
            var primaryKeys = Fields.Where(f => f.IsPrimaryKey).Select(f => f.Name).ToList();
            if (primaryKeys.Any())
            {
                // Every name resolves because all fields were added above; setting PrimaryKey
                // makes the key columns non-null and unique, which cannot clash with data on this
                // still-empty table.
                dt.PrimaryKey = primaryKeys.Select(name => dt.Columns[name]).ToArray();
            }

            return dt;
        }
    }

    /// <summary>
    /// Holds the decoder table definitions as code; nothing is read from a file or database to
    /// build them.
    /// </summary>
    public static class DecoderTableSchemaConfig
    {
        /// <summary>
        /// Builds a new list on every call, so a caller can alter the returned configs without
        /// affecting later calls. The list holds nine tables in this order: base info, slot, node,
        /// connector, connector path, judgment, action, random CV and sound file.
        /// </summary>
        public static List<TableSchemaConfig> GetAllTableConfigs()
        {
            // In the slot table, Slot_ID sets AutoIncrement false but IsAutoIncrement true, so
            // ToDataColumn makes it auto-increment from 1; the ID columns of the connector,
            // connector path, judgment and action tables count the same way. Fields with
            // AllowDBNull false and no DefaultValue, such as Node_ID, File_ID, File_Length,
            // Path_Index_ID and the Slot_ID and Connector_ID columns of other tables, must be
            // given a value before a row is added.
            var configs = new List<TableSchemaConfig>();

            // ==================== DX_BaseInfo 表 ====================
            configs.Add(new TableSchemaConfig
            {
                TableName = TableNames.TABLE_BASE_INFO,
                Fields = new List<FieldConfig>
                {
                    new FieldConfig { Name = "Decoder_Moudle", Type = FieldType.UInt16, AllowDBNull = false, DefaultValue = (ushort)8005 },
                    new FieldConfig { Name = "HardWare_Version", Type = FieldType.Int32, AllowDBNull = false, DefaultValue = 1 },
                    new FieldConfig { Name = "SoftWare_Version", Type = FieldType.Int32, AllowDBNull = false, DefaultValue = 1 },
                    new FieldConfig { Name = "Dealer_ID", Type = FieldType.String, AllowDBNull = false, DefaultValue = "255" },
                    new FieldConfig { Name = "Engine_Type", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)0 },
                    new FieldConfig { Name = "Sound_Name", Type = FieldType.String, AllowDBNull = false, DefaultValue = "Lanrotix" },
                    new FieldConfig { Name = "Sound_Mac_ID", Type = FieldType.UInt64, AllowDBNull = false, DefaultValue = uint.MaxValue },
                    new FieldConfig { Name = "Model_ID", Type = FieldType.UInt16, AllowDBNull = false, DefaultValue = (ushort)0 },
                    new FieldConfig { Name = "Decoder_Name", Type = FieldType.String, AllowDBNull = false, DefaultValue = "8005" }
                }
            });

            // ==================== DX_Slot 表 ====================
            configs.Add(new TableSchemaConfig
            {
                TableName = TableNames.TABLE_SLOT,
                Fields = new List<FieldConfig>
                {
                    new FieldConfig { Name = "Slot_ID", Type = FieldType.Byte, AllowDBNull = false, AutoIncrement = false, IsAutoIncrement = true,
                                      AutoIncrementSeed = 1, AutoIncrementStep = 1 },
                    new FieldConfig { Name = "Slot_Priority", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)0 },
                    new FieldConfig { Name = "Slot_StartNode", Type = FieldType.UInt16, AllowDBNull = false, DefaultValue = (ushort)0 },
                    new FieldConfig { Name = "Is_Use", Type = FieldType.Boolean, AllowDBNull = false, DefaultValue = false },
                    new FieldConfig { Name = "Start_Address", Type = FieldType.UInt32, AllowDBNull = false, DefaultValue = 0 },
                    new FieldConfig { Name = "Slot_Name", Type = FieldType.String, AllowDBNull = false, DefaultValue = "" }
                }
            });

            // ==================== DX_Node 表 ====================
            configs.Add(new TableSchemaConfig
            {
                TableName = TableNames.TABLE_NODE,
                Fields = new List<FieldConfig>
                {
                    new FieldConfig { Name = "Node_ID", Type = FieldType.Int16, AllowDBNull = false },
                    new FieldConfig { Name = "Slot_ID", Type = FieldType.Byte, AllowDBNull = false },
                    new FieldConfig { Name = "Node_Type", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)1 },
                    new FieldConfig { Name = "File_ID", Type = FieldType.UInt16, AllowDBNull = false, DefaultValue = (ushort)0 },
                    new FieldConfig { Name = "Node_Config", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)0 },
                    new FieldConfig { Name = "Repeat_Amount", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)1 },
                    new FieldConfig { Name = "Sound_Volume", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)255 },
                    new FieldConfig { Name = "Node_X", Type = FieldType.Double, AllowDBNull = false, DefaultValue = 0.0 },
                    new FieldConfig { Name = "Node_Y", Type = FieldType.Double, AllowDBNull = false, DefaultValue = 0.0 },
                    new FieldConfig { Name = "Node_W", Type = FieldType.Double, AllowDBNull = false, DefaultValue = 80.0 },
                    new FieldConfig { Name = "Node_H", Type = FieldType.Double, AllowDBNull = false, DefaultValue = 60.0 },
                    new FieldConfig { Name = "Node_Name", Type = FieldType.String, AllowDBNull = false, DefaultValue = "" },
                    new FieldConfig { Name = "Start_Address", Type = FieldType.UInt32, AllowDBNull = false, DefaultValue = 0 }
                }
            });

            // ==================== DX_Connector 表 ====================
            configs.Add(new TableSchemaConfig
            {
                TableName = TableNames.TABLE_CONNECTOR,
                Fields = new List<FieldConfig>
                {
                    new FieldConfig { Name = "Connector_ID", Type = FieldType.UInt32, AllowDBNull = false, IsAutoIncrement = true, AutoIncrementSeed = 1, AutoIncrementStep = 1 },
                    new FieldConfig { Name = "Connector_Type", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)0 },
                    new FieldConfig { Name = "Node_ID", Type = FieldType.Int16, AllowDBNull = false, DefaultValue = (short)-1 },
                    new FieldConfig { Name = "Node_Index_ID", Type = FieldType.UInt16, AllowDBNull = false, DefaultValue = (ushort)0 },
                    new FieldConfig { Name = "Slot_ID", Type = FieldType.Byte, AllowDBNull = false },
                    new FieldConfig { Name = "OUT_Node_ID", Type = FieldType.Int16, AllowDBNull = false, DefaultValue = (short)-1 },
                    new FieldConfig { Name = "Start_Address", Type = FieldType.UInt32, AllowDBNull = false, DefaultValue = 0 }
                }
            });

            // ==================== DX_ConnectorPath 表 ====================
            configs.Add(new TableSchemaConfig
            {
                TableName = TableNames.TABLE_CONNECTOR_PATH,
                Fields = new List<FieldConfig>
                {
                    new FieldConfig { Name = "Path_ID", Type = FieldType.UInt32, AllowDBNull = false, IsAutoIncrement = true, AutoIncrementSeed = 1, AutoIncrementStep = 1 },
                    new FieldConfig { Name = "Connector_ID", Type = FieldType.UInt32, AllowDBNull = false },
                    new FieldConfig { Name = "Path_Index_ID", Type = FieldType.UInt32, AllowDBNull = false },
                    new FieldConfig { Name = "Path_X", Type = FieldType.Double, AllowDBNull = false, DefaultValue = 0.0 },
                    new FieldConfig { Name = "Path_Y", Type = FieldType.Double, AllowDBNull = false, DefaultValue = 0.0 }
                }
            });

            // ==================== DX_Judgment 表 ====================
            configs.Add(new TableSchemaConfig
            {
                TableName = TableNames.TABLE_JUDGMENT,
                Fields = new List<FieldConfig>
                {
                    new FieldConfig { Name = "Judgment_ID", Type = FieldType.UInt32, AllowDBNull = false, IsAutoIncrement = true, AutoIncrementSeed = 1, AutoIncrementStep = 1 },
                    new FieldConfig { Name = "Connector_ID", Type = FieldType.UInt32, AllowDBNull = false },
                    new FieldConfig { Name = "Register_Type", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)0 },
                    new FieldConfig { Name = "Operation_Type", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)0 },
                    new FieldConfig { Name = "Parameter_Value", Type = FieldType.Int32, AllowDBNull = false, DefaultValue = 0 }
                }
            });

            // ==================== DX_Action 表 ====================
            configs.Add(new TableSchemaConfig
            {
                TableName = TableNames.TABLE_ACTION,
                Fields = new List<FieldConfig>
                {
                    new FieldConfig { Name = "Action_ID", Type = FieldType.UInt32, AllowDBNull = false, IsAutoIncrement = true, AutoIncrementSeed = 1, AutoIncrementStep = 1 },
                    new FieldConfig { Name = "Connector_ID", Type = FieldType.UInt32, AllowDBNull = false },
                    new FieldConfig { Name = "Register_Type", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)0 },
                    new FieldConfig { Name = "Operation_Config", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)0 },
                    new FieldConfig { Name = "Parameter_Value", Type = FieldType.Int32, AllowDBNull = false, DefaultValue = 0 }
                }
            });

            // ==================== DX_RandomCV 表 ====================
            configs.Add(new TableSchemaConfig
            {
                TableName = TableNames.TABLE_RANDOM_CV,
                Fields = new List<FieldConfig>
                {
                    new FieldConfig { Name = "CV_Address", Type = FieldType.UInt16, AllowDBNull = false, DefaultValue = (ushort)1 },
                    new FieldConfig { Name = "CV_Value", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)1 },
                    new FieldConfig { Name = "CV_Description", Type = FieldType.String, AllowDBNull = false, DefaultValue = "" }
                }
            });

            // ==================== DX_Soundfile 表 ====================
            configs.Add(new TableSchemaConfig
            {
                TableName = TableNames.TABLE_SOUNDFILE,
                Fields = new List<FieldConfig>
                {
                    new FieldConfig { Name = "File_ID", Type = FieldType.UInt16, AllowDBNull = false },
                    new FieldConfig { Name = "File_Name", Type = FieldType.String, AllowDBNull = false, DefaultValue = "" },
                    new FieldConfig { Name = "File_Length", Type = FieldType.UInt32, AllowDBNull = false },
                    new FieldConfig { Name = "Start_Address", Type = FieldType.UInt32, AllowDBNull = false, DefaultValue = (uint)0 },
                    new FieldConfig { Name = "File_Data", Type = FieldType.ByteArray, AllowDBNull = false, DefaultValue = Array.Empty<byte>() },
                    new FieldConfig { Name = "File_Flag", Type = FieldType.Byte, AllowDBNull = false, DefaultValue = (byte)0 }
                }
            });

            // Sound_Mac_ID's default is uint.MaxValue in a UInt64 column, so new rows get
            // 4294967295 rather than the UInt64 maximum. Tables relate only through shared column
            // names such as Slot_ID and Connector_ID; no DataRelation or foreign key is built from
            // them.
            return configs;
        }
    }
}
