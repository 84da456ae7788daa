/*
 * Turns any object into a one-row DataRow holding the values of its properties that carry
 * DXColumnMapping; properties without the attribute are skipped. The first pass defines a fresh
 * DataTable's columns and the second pass fills a new row from that table, so both passes must
 * derive the same column name. A null object returns null.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace DorteLor.Extensions
{
    public static class DXModelExtensions
    {
        public static DataRow ToDataRow(this object obj)
        {
            if (obj == null)
            {
                return null;
            }

            // 創建一個新的 DataTable
            DataTable dataTable = new DataTable();

            // 獲取對象的屬性
            var props = obj.GetType().GetProperties();

            // 迭代所有屬性並創建 DataTable 的列
            foreach (var prop in props)
            {
                var attribute = prop.GetCustomAttributes(typeof(DXColumnMappingAttribute), false)
                    .Cast<DXColumnMappingAttribute>()
                    .FirstOrDefault();

                if (attribute != null)
                {
                    // 如果有 DXColumnMappingAttribute 標記，使用欄位名稱（如果有指定）
                    string columnName = attribute.ColumnName ?? prop.Name;

                    // 添加欄位到 DataTable
                    dataTable.Columns.Add(columnName, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
                }
            }

            // 創建新的 DataRow
            DataRow dataRow = dataTable.NewRow();

            // 將對象的屬性值填入 DataRow
            foreach (var prop in props)
            {
                var attribute = prop.GetCustomAttributes(typeof(DXColumnMappingAttribute), false)
                    .Cast<DXColumnMappingAttribute>()
                    .FirstOrDefault();

                if (attribute != null)
                {
                    string columnName = attribute.ColumnName ?? prop.Name;
                    var value = prop.GetValue(obj);
                    dataRow[columnName] = value ?? DBNull.Value;  // 如果屬性為 null，則設置為 DBNull
                }
            }

            // NewRow creates the row but it is never added to the table's Rows, so it stays
            // detached; its Table property still gives access to the columns.
            return dataRow;
        }
    }
}
