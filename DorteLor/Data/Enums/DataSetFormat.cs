/*
 * Storage formats that a data set can be read from or written in.
 */
namespace DorteLor.Data.Enums
{
    public enum DataSetFormat
    {
        Xml,
        Binary
    }

}
