/*
 * Wraps one connector-path DataRow as typed properties. The position is read and written through
 * Path_X and Path_Y, and Path_Point combines them into a WPF Point. The ID properties are
 * read-only and convert on each read, so a DBNull or out-of-range value throws.
 */
using System;
using System.Windows;
using System.Data;

namespace DorteLor._80XX
{
    public class Sound_Connector_Path
    {
        private DataRow dataRow;

        public uint Path_ID
        {
            get
            {
                return Convert.ToUInt32(dataRow["Path_ID"]);
            }
        }

        public ushort Connector_ID
        {
            get
            {
                return Convert.ToUInt16(dataRow["Connector_ID"]);
            }
        }

        public UInt32 Slot_ID
        {
            get
            {
                // Slot_ID is read from the Path_Index_ID column.
                return Convert.ToUInt32(dataRow["Path_Index_ID"]);
            }
        }

        public double Path_X
        {
            get
            {
                return Convert.ToDouble(dataRow["Path_X"]);
            }
            set
            {
                dataRow["Path_X"] = value;
            }
        }

        public double Path_Y
        {
            get
            {
                return Convert.ToDouble(dataRow["Path_Y"]);
            }
            set
            {
                dataRow["Path_Y"] = value;
            }
        }

        public Point Path_Point
        {
            get
            {
                return new Point(Path_X, Path_Y);
            }
            set
            {
                // X and Y are written as two separate column sets on the row.
                Path_X = value.X;
                Path_Y = value.Y;
            }
        }

        public Sound_Connector_Path(DataRow dr)
        {
            dataRow = dr;
        }

        /// <summary>
        /// Returns false instead of throwing when the row cannot be deleted.
        /// </summary>
        public bool Delete()
        {
            try
            {
                dataRow.Delete();
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
