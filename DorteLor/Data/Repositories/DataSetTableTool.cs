/*
 * Builds an empty DataSet from the decoder table configurations and finds a single configuration
 * by table name. Both methods walk the list returned by
 * DecoderTableSchemaConfig.GetAllTableConfigs.
 */
using System.Data;
using DorteLor.Data.Configs;

namespace DorteLor.Data.Repositories
{
    /// <summary>
    /// 按 DecoderTableSchemaConfig 建立解码器数据集与查找表配置
    /// </summary>
    public static class DataSetTableTool
    {
        /// <summary>
        /// 建立空的解码器数据集, 每个表配置一张表
        /// </summary>
        public static DataSet CreateEmptyDecoderDataSet()
        {
            DataSet dataSet = new DataSet();
            foreach (TableSchemaConfig config in DecoderTableSchemaConfig.GetAllTableConfigs())
            {
                // Tables are added in the order the configuration list returns them; a second
                // table with the same name makes Tables.Add throw DuplicateNameException.
                dataSet.Tables.Add(config.CreateDataTable());
            }
            return dataSet;
        }

        /// <summary>
        /// 按表名取表配置, 没有则返回 null
        /// </summary>
        public static TableSchemaConfig GetConfig(string tableName)
        {
            // The name comparison is exact and case-sensitive, and the first match wins.
            return DecoderTableSchemaConfig.GetAllTableConfigs().Find(c => c.TableName == tableName);
        }
    }
}
