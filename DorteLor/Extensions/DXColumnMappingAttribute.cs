/*
 * Attribute that tags a property with one column name, kept in ColumnName; a property can carry it
 * at most once.
 */
using System;

namespace DorteLor.Extensions
{
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false)]
    public class DXColumnMappingAttribute : Attribute
    {
        public string ColumnName { get; }
        public DXColumnMappingAttribute(string columnName)
        {
            ColumnName = columnName;
        }
    }
}
