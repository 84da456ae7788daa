/*
 * Holds one DataTable, taken from a DataSet by the configured table name, and gives derived
 * repositories shared query, add and commit operations on it. Subclasses supply the row/DTO
 * mapping and the key-based Update and Delete. Edits stay pending in the rows' states until
 * CommitChanges accepts them.
 */
using DorteLor.Data.Configs;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DorteLor.Data.Repositories
{
    /// <summary>
    /// DataSet仓库基类，封装通用操作
    /// </summary>
    public abstract class BaseDataSetRepository<T> where T : class, new()
    {
        protected readonly DataTable _table;
        protected readonly TableSchemaConfig _tableConfig;

        // 抽象方法强制子类实现
        public abstract void Update(T dto, params object[] primaryKeys);
        public abstract void Delete(params object[] primaryKeys);
        protected abstract void MapDtoToRow(T dto, DataRow row);
        protected abstract T ConvertToDto(DataRow row);

        public BaseDataSetRepository(DataSet dataSet, TableSchemaConfig tableConfig)
        {
            _tableConfig = tableConfig ?? throw new ArgumentNullException(nameof(tableConfig));
            // The DataTableCollection string indexer returns null for an unknown name, and that
            // null becomes a KeyNotFoundException.
            _table = dataSet.Tables[tableConfig.TableName]
                ?? throw new KeyNotFoundException($"表[{tableConfig.TableName}]不存在");
        }

        #region 通用CRUD
        public virtual IEnumerable<T> Query()
        {
            // Deleted rows are skipped because their current values can't be read. ToList returns
            // a snapshot, so later table edits don't change the result.
            return _table.AsEnumerable().Where(r => r.RowState != DataRowState.Deleted).Select(ConvertToDto).ToList();
        }

        public virtual void Add(T dto)
        {
            if (dto == null) throw new ArgumentNullException(nameof(dto));
            DataRow newRow = _table.NewRow();
            MapDtoToRow(dto, newRow);
            _table.Rows.Add(newRow);
        }

        public virtual void AddRange(IEnumerable<T> dtos)
        {
            if (dtos == null) throw new ArgumentNullException(nameof(dtos));
            foreach (var dto in dtos)
            {
                // Rows for items before a null one are already in the table and remain there.
                if (dto == null) throw new ArgumentNullException(nameof(dto), "批量添加的DTO不能为null");
                DataRow newRow = _table.NewRow();
                MapDtoToRow(dto, newRow);
                _table.Rows.Add(newRow);
            }
        }

        /// <summary>
        /// Added and Modified rows become Unchanged, and Deleted rows are removed from the table.
        /// </summary>
        public virtual void CommitChanges() => _table.AcceptChanges();
        #endregion
    }
}
