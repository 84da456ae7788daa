/*
 * Keeps decoder identity records in a Base_Info table of the shared DataSet, creating it with
 * SOUNDINFO_COLUMN names when it is absent. Add converts the model with ToDataRow into a
 * standalone row and copies every column that both tables share. Reads turn rows back into models
 * with ToModel. Records are looked up by their Model_ID value.
 */
using dorviRo.Model;
using dorviRo.Repository;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace dorviRo.Repository
{
    public class DXSoundInfoRepository : IRepository<DXSoundModel>
    {

        private readonly DataSet _dataSet;
        private readonly DataTable _dataTable;


        public DXSoundInfoRepository(DataSet dataSet)
        {
            _dataSet = dataSet;
            // An existing Base_Info table is reused without checking its columns.
            if (_dataSet.Tables.Contains("Base_Info"))
            {
                _dataTable = _dataSet.Tables["Base_Info"];
                return;
            }

            _dataTable = new DataTable("Base_Info");

            // The first four columns reject DBNull and have no default, so Rows.Add throws for a
            // model whose DealerID is null.
            var moudle = new DataColumn(SOUNDINFO_COLUMN.MOUDLE, typeof(ushort));
            moudle.AllowDBNull = false;
            _dataTable.Columns.Add(moudle);

            var hw = new DataColumn(SOUNDINFO_COLUMN.HARDWARE, typeof(int));
            hw.AllowDBNull = false;
            _dataTable.Columns.Add(hw);

            var sw = new DataColumn(SOUNDINFO_COLUMN.SOFTWARE, typeof(int));
            sw.AllowDBNull = false;
            _dataTable.Columns.Add(sw);

            var did = new DataColumn(SOUNDINFO_COLUMN.DEALERID, typeof(string));
            did.AllowDBNull = false;
            _dataTable.Columns.Add(did);

            var et = new DataColumn(SOUNDINFO_COLUMN.ENGINETYPE, typeof(byte));
            et.AllowDBNull = true;
            _dataTable.Columns.Add(et);

            var name = new DataColumn(SOUNDINFO_COLUMN.NAME, typeof(string));
            _dataTable.Columns.Add(name);

            var macid = new DataColumn(SOUNDINFO_COLUMN.MACID, typeof(ulong));
            _dataTable.Columns.Add(macid);

            var mdid = new DataColumn(SOUNDINFO_COLUMN.MODELID, typeof(ushort));
            _dataTable.Columns.Add(mdid);

            var decodern = new DataColumn(SOUNDINFO_COLUMN.DECODERNAME, typeof(string));
            _dataTable.Columns.Add(decodern);

            _dataSet.Tables.Add(_dataTable);
        }
        public DXSoundModel Add(DXSoundModel entity)
        {
            // ToDataRow gives a detached row with one column per mapped property. Values are
            // copied by column name, so columns found on only one side are ignored and unfilled
            // columns stay DBNull.
            DataRow row = entity.ToDataRow();
            DataRow newRow = _dataTable.NewRow();
            foreach (DataColumn column in row.Table.Columns)
            {
                if (_dataTable.Columns.Contains(column.ColumnName))
                {
                    newRow[column.ColumnName] = row[column];
                }
            }
            _dataTable.Rows.Add(newRow);



            // Returns the entity that was passed in, not a model read back from the row.
            return entity;
        }

        public DXSoundModel Add()
        {
            throw new NotImplementedException();
        }

        public void Delete(object id)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<DXSoundModel> GetAll()
        {
            foreach (DataRow row in _dataTable.Rows)
            {
                yield return row.ToModel<DXSoundModel>();
            }
        }

        public DXSoundModel GetById(object id)
        {

            // Matches Model_ID by its string form, so 5 and "5" both work; the first matching row
            // wins, and null is returned when none matches.
            return _dataTable.AsEnumerable().Where(row => row[SOUNDINFO_COLUMN.MODELID].ToString() == id.ToString()).Select(row => row.ToModel<DXSoundModel>()).FirstOrDefault();

        }

        public void Update(DXSoundModel entity)
        {
            throw new NotImplementedException();
        }
    }
}
