/*
 * Creates a new T and fills it from a DataRow. Each public instance property of T is matched to a
 * column: the name in its DXColumnMapping attribute if it has one, otherwise the property's own
 * name. A column that the row's table lacks, or that holds DBNull, leaves the property at its
 * default, so a row with no matching columns yields a default-constructed T.
 */
using System;
using System.Data;
using System.Reflection;
using System.Linq;

namespace DorteLor.Extensions
{
    public static class DXDataRowExtensions
    {
        public static T ToModel<T>(this DataRow row) where T : new()
        {
            T model = new T();

            // 獲取類型的所有屬性
            foreach (var prop in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // 檢查屬性是否有 DXColumnMapping 註解
                var attribute = prop.GetCustomAttributes(typeof(DXColumnMappingAttribute), false)
                                    .Cast<DXColumnMappingAttribute>()
                                    .FirstOrDefault();

                // 如果屬性有 DXColumnMapping 註解，則使用註解中的欄位名稱
                if (attribute != null)
                {
                    string columnName = attribute.ColumnName;

                    // 確保 DataRow 包含該欄位
                    if (row.Table.Columns.Contains(columnName) && row[columnName] != DBNull.Value)
                    {
                        // 將 DataRow 的欄位值轉換為模型屬性值，並設置到模型中
                        object value = Convert.ChangeType(row[columnName], prop.PropertyType);
                        prop.SetValue(model, value);
                    }
                }
                else
                {
                    // 如果屬性沒有 DXColumnMapping 註解，按照屬性名稱來進行映射
                    if (row.Table.Columns.Contains(prop.Name) && row[prop.Name] != DBNull.Value)
                    {
                        // Convert.ChangeType turns the cell into the property's type, e.g. an
                        // Int32 cell holding 7 becomes a ushort 7. A value out of range, a value
                        // that can't be converted, or a Nullable<> property type throws, and the
                        // whole conversion fails.
                        object value = Convert.ChangeType(row[prop.Name], prop.PropertyType);
                        prop.SetValue(model, value);
                    }
                }
            }

            return model;
        }
    }
}
