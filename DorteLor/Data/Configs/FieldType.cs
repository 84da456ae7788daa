/*
 * Value types a field can hold, each given an explicit numeric code from 0 to 9.
 */
using System;
using DorteLor.Data.Dtos;

namespace DorteLor.Data.Configs
{
    public enum FieldType
    {
        UInt16 = 0,
        Int32 = 1,
        Byte = 2,
        String = 3,
        UInt64 = 4,
        Boolean = 5,
        UInt32 = 6,
        Double = 7,
        ByteArray = 8,
        Int16 = 9
    }
}
