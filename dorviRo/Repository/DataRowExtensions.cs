/*
 * Builds a model of type T from a DataRow by reflection. Each public instance property takes the
 * value of the column named by its ColumnMapping attribute, or else the column with the property's
 * own name. Properties without such a column, or whose column holds DBNull, keep the values set by
 * T's constructor and initializers. Values pass through Convert.ChangeType, so each column type
 * must convert to its property type.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace dorviRo.Repository
{
    public static class DataRowExtensions
    {
        public static T ToModel<T>(this DataRow row) where T : new()
        {
            // 创建泛型实例
            T model = new T();

            // 遍历泛型的所有属性
            foreach (PropertyInfo prop in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // 获取属性的列映射名
                var columnMappingAttribute = prop.GetCustomAttributes(typeof(ColumnMappingAttribute), false)
                    .Cast<ColumnMappingAttribute>()
                    .FirstOrDefault();

                // A mapped property reads only its mapped column, never a column carrying its own
                // name.
                if (columnMappingAttribute != null)
                {
                    // 通过自定义映射列名获取列的值
                    string columnName = columnMappingAttribute.ColumnName;
                    if (row.Table.Columns.Contains(columnName) && row[columnName] != DBNull.Value)
                    {
                        // 转换列值并设置属性
                        object value = Convert.ChangeType(row[columnName], prop.PropertyType);
                        prop.SetValue(model, value);
                    }
                }
                else if (row.Table.Columns.Contains(prop.Name) && row[prop.Name] != DBNull.Value)
                {
                    // 没有映射时按属性名取列的值
                    object value = Convert.ChangeType(row[prop.Name], prop.PropertyType);
                    prop.SetValue(model, value);
                }
            }

            return model;
        }
    }
}
