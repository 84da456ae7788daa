/*
 * Stores slot models as rows of a Slot_Table inside a shared DataSet. The table and its columns
 * are created on first use, and an existing table is reused. Rows become DXSlotModel objects
 * through ToModel. Deleted rows can remain in the table with the Deleted state, so each read path
 * skips them. Identifiers come from the auto-increment column and are matched as strings.
 */
using dorviRo.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace dorviRo.Repository
{
    public class SLOT_COLUMN
    {
        public static string IDENTIFIER = "Slot_ID";
        public static string NAME = "Slot_Name";
        public static string PRIORITY = "Slot_Priority";
        public static string START_NODE = "Slot_StartNode";
        public static string START_ADDRESS = "Start_Address";
        public static string IS_USE = "Is_Use";
    }

    public class DXSlotRepository : IRepository<DXSlotModel>
    {
        private readonly DataSet _dataSet;
        private readonly DataTable _dataTable;
        public DXSlotRepository(DataSet dataSet)
        {
            _dataSet = dataSet;
            // An existing Slot_Table is used as it is; its columns are not checked against
            // SLOT_COLUMN.
            if (_dataSet.Tables.Contains("Slot_Table"))
            {
                _dataTable = _dataSet.Tables["Slot_Table"];
                return;
            }
            _dataTable = new DataTable("Slot_Table");

            // Ids are generated from 1 in steps of 1 and typed byte, so they stay within 1 to 255.
            var slotId = new DataColumn(SLOT_COLUMN.IDENTIFIER, typeof(byte));
            slotId.AutoIncrement = true;
            slotId.AutoIncrementSeed = 1;
            slotId.AutoIncrementStep = 1;
            _dataTable.Columns.Add(slotId);


            // Every column after the id is non-null with a default, so a new row needs only its
            // name before it is added.
            var slotPriority = new DataColumn(SLOT_COLUMN.PRIORITY, typeof(byte));
            slotPriority.AllowDBNull = false;
            slotPriority.DefaultValue = 0;
            _dataTable.Columns.Add(slotPriority);

            var startNode = new DataColumn(SLOT_COLUMN.START_NODE, typeof(ushort));
            startNode.AllowDBNull = false;
            startNode.DefaultValue = 0;
            _dataTable.Columns.Add(startNode);


            var isUse = new DataColumn(SLOT_COLUMN.IS_USE, typeof(bool));
            isUse.AllowDBNull = false;
            isUse.DefaultValue = false;
            _dataTable.Columns.Add(isUse);

            var startAddress = new DataColumn(SLOT_COLUMN.START_ADDRESS, typeof(uint));
            startAddress.AllowDBNull = false;
            startAddress.DefaultValue = 0;
            _dataTable.Columns.Add(startAddress);

            var slotName = new DataColumn(SLOT_COLUMN.NAME, typeof(string));
            slotName.AllowDBNull = false;
            slotName.DefaultValue = "";
            _dataTable.Columns.Add(slotName);

            _dataSet.Tables.Add(_dataTable);
        }

        public IEnumerable<DXSlotModel> GetAll()
        {
            foreach (DataRow row in _dataTable.Rows)
            {
                // The values of a Deleted row cannot be read, so such rows are skipped here and in
                // the lookups below.
                if (row.RowState == DataRowState.Deleted) continue;
                yield return row.ToModel<DXSlotModel>();
            }
        }

        public DXSlotModel GetById(object id)
        {
            // Both sides are compared as strings, so 3, (byte)3 and "3" all find Slot_ID 3; null
            // is returned when nothing matches.
            return _dataTable.AsEnumerable().Where(row => row.RowState != DataRowState.Deleted && row[SLOT_COLUMN.IDENTIFIER].ToString() == id.ToString()).Select(row => row.ToModel<DXSlotModel>()).FirstOrDefault();

        }

        public void Update(DXSlotModel entity)
        {
            if (GetById(entity.Identifier) != null)
            {
                DataRow row = _dataTable.Rows.Cast<DataRow>().First(r => r.RowState != DataRowState.Deleted && r[SLOT_COLUMN.IDENTIFIER].ToString() == entity.Identifier);
                DataRow nrow = entity.ToDataRow();
            }
        }

        public void Delete(object id)
        {
            if (GetById(id.ToString()) != null)
            {
                DataRow row = _dataTable.Rows.Cast<DataRow>().First(r => r.RowState != DataRowState.Deleted && r[SLOT_COLUMN.IDENTIFIER].ToString() == id.ToString());
                // A row added since the last AcceptChanges is removed outright, while an accepted
                // row stays in the table, marked Deleted.
                row.Delete();
            }
        }

        /// <summary>
        /// Only Name is copied from entity; the id comes from the auto-increment column and the
        /// other columns take their defaults. The returned model is read back from the new row.
        /// </summary>
        public DXSlotModel Add(DXSlotModel entity)
        {
            DataRow row = _dataTable.NewRow();
            row[SLOT_COLUMN.NAME] = entity.Name;

            _dataTable.Rows.Add(row);

            return row.ToModel<DXSlotModel>();
        }

        public DXSlotModel Add()
        {
            DataRow row = _dataTable.NewRow();
            // NewRow has already assigned the next auto-increment id, so the first row of a new
            // table is named "Slot_1".
            row[SLOT_COLUMN.NAME] = "Slot_" + row[SLOT_COLUMN.IDENTIFIER]?.ToString();
            _dataTable.Rows.Add(row);
            return row.ToModel<DXSlotModel>();
        }
    }
}
