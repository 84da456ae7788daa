/*
 * Marks a property with the DataTable column name that ToModel and ToDataRow use for it.
 */
using System;

namespace dorviRo.Repository
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    class ColumnMappingAttribute : Attribute
    {
        public string ColumnName { get; }
        public ColumnMappingAttribute(string columnName)
        {
            ColumnName = columnName;
        }
    }

}
