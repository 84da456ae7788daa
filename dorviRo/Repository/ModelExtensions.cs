/*
 * Turns an object into a single DataRow of a new standalone DataTable. Each property carrying
 * ColumnMapping gets one column, named by the attribute and typed by the property. Properties
 * without the attribute are left out, and null values are stored as DBNull. The row is created but
 * never added to its table; callers such as DXSoundInfoRepository.Add read its values.
 */
using System;
using System.Data;
using System.Linq;
using System.Reflection;

namespace dorviRo.Repository
{
    public static class ModelExtensions
    {
        public static DataRow ToDataRow(this object obj)
        {
            if (obj == null)
            {
                return null;
            }
            // 创建一个新的DataTable
            DataTable dataTable = new DataTable();

            // 获取对象的属性
            PropertyInfo[] properties = obj.GetType().GetProperties();

            // 创建一个新的DataRow
            DataRow dataRow;
            // The schema is built in a first pass so that NewRow yields a row with every mapped
            // column.
            foreach (var prop in properties)
            {
                var columnMappingAttribute = prop.GetCustomAttributes(typeof(ColumnMappingAttribute), false)
                .Cast<ColumnMappingAttribute>()
                .FirstOrDefault();

                if (columnMappingAttribute != null)
                {
                    // 通过自定义映射列名获取列的值
                    string columnName = columnMappingAttribute.ColumnName ?? prop.Name;

                    // A DataColumn cannot be typed Nullable<T>, so the underlying type is used and
                    // nulls become DBNull instead. Two properties mapped to one name make Add
                    // throw DuplicateNameException.
                    dataTable.Columns.Add(columnName, Nullable.GetUnderlyingType(prop.PropertyType) ?? prop.PropertyType);
                }
            }
            dataRow = dataTable.NewRow();


            // 遍历每个属性
            foreach (PropertyInfo prop in properties)
            {
                var columnMappingAttribute = prop.GetCustomAttributes(typeof(ColumnMappingAttribute), false)
                .Cast<ColumnMappingAttribute>()
                .FirstOrDefault();

                if (columnMappingAttribute != null)
                {
                    // 通过自定义映射列名获取列的值
                    string columnName = columnMappingAttribute.ColumnName ?? prop.Name;

                    var columnValue = prop.GetValue(obj);

                    dataRow[columnName] = columnValue ?? DBNull.Value; // 如果属性值为null，则插入DBNull
                }
            }

            return dataRow;
        }
    }
}
