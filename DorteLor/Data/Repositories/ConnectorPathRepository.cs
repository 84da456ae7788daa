/*
 * Reads and writes ConnectorPathDto records, each holding a connector id, an index and X/Y
 * coordinates, with Path_ID as the lookup key. Update and Delete find the first row whose Path_ID
 * matches among rows not marked Deleted. Update throws when none matches, while Delete does
 * nothing.
 */
using DorteLor.Data.Configs;
using DorteLor.Data.Dtos;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace DorteLor.Data.Repositories
{
    /// <summary>
    /// ConnectorPath表数据访问实现
    /// </summary>
    public class ConnectorPathRepository : BaseDataSetRepository<ConnectorPathDto>, IConnectorPathRepository
    {
        public ConnectorPathRepository(DataSet dataSet, TableSchemaConfig tableConfig)
            : base(dataSet, tableConfig)
        {
        }

        // 实现接口定义的更新方法
        void IConnectorPathRepository.Update(ConnectorPathDto dto, uint pathId)
        {
            // Passing the uint as one params item keeps it boxed as uint, which the cast in Update
            // requires.
            Update(dto, pathId);
        }

        // 实现接口定义的删除方法
        void IConnectorPathRepository.Delete(uint pathId)
        {
            Delete(pathId);
        }

        // 实现基类抽象方法
        public override void Update(ConnectorPathDto dto, params object[] primaryKeys)
        {
            if (dto == null) throw new ArgumentNullException(nameof(dto));
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入Path_ID主键", nameof(primaryKeys));

            // The key is unboxed, not converted, so a boxed int or long throws
            // InvalidCastException. Any extra keys are ignored.
            uint pathId = (uint)primaryKeys[0];
            // The stored value goes through Convert.ToUInt32, so a Path_ID column of another
            // integer type still compares: an int 7 matches pathId 7. Deleted rows are excluded
            // first because their fields can't be read.
            DataRow row = _table.Rows.Cast<DataRow>()
                .FirstOrDefault(r => r.RowState != DataRowState.Deleted && Convert.ToUInt32(r["Path_ID"]) == pathId);

            if (row == null)
                throw new KeyNotFoundException($"未找到Path_ID={pathId}的记录");

            MapDtoToRow(dto, row);
        }

        public override void Delete(params object[] primaryKeys)
        {
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入Path_ID主键", nameof(primaryKeys));

            uint pathId = (uint)primaryKeys[0];
            DataRow row = _table.Rows.Cast<DataRow>()
                .FirstOrDefault(r => r.RowState != DataRowState.Deleted && Convert.ToUInt32(r["Path_ID"]) == pathId);

            // Delete only marks the row. A row still in the Added state is removed at once, while
            // others wait for AcceptChanges.
            row?.Delete();
        }

        protected override void MapDtoToRow(ConnectorPathDto dto, DataRow row)
        {
            row["Path_ID"] = dto.PathId;
            row["Connector_ID"] = dto.ConnectorId;
            row["Path_Index_ID"] = dto.PathIndexId;
            row["Path_X"] = dto.PathX;
            row["Path_Y"] = dto.PathY;
        }

        protected override ConnectorPathDto ConvertToDto(DataRow row)
        {
            // Each Convert call accepts any convertible column type. It throws on DBNull and on
            // out-of-range values, such as a negative Path_Index_ID.
            return new ConnectorPathDto
            {
                PathId = Convert.ToUInt32(row["Path_ID"]),
                ConnectorId = Convert.ToUInt32(row["Connector_ID"]),
                PathIndexId = Convert.ToUInt32(row["Path_Index_ID"]),
                PathX = Convert.ToDouble(row["Path_X"]),
                PathY = Convert.ToDouble(row["Path_Y"])
            };
        }
    }
}
