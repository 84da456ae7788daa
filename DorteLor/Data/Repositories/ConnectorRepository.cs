/*
 * Reads and writes ConnectorDto records in the configured table, keyed by Connector_ID. Unlike the
 * other key-based repositories here, Update and Delete call AcceptChanges on the whole table right
 * after changing a row. Every pending Added, Modified or Deleted state in the table is settled at
 * that point, so a later CommitChanges has nothing left from these calls.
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
    /// Connector表数据访问实现
    /// </summary>
    public class ConnectorRepository : BaseDataSetRepository<ConnectorDto>, IConnectorRepository
    {
        public ConnectorRepository(DataSet dataSet, TableSchemaConfig tableConfig)
            : base(dataSet, tableConfig)
        {
        }

        // 实现接口定义的更新方法
        void IConnectorRepository.Update(ConnectorDto dto, uint connectorId)
        {
            Update(dto, connectorId);
        }

        // 实现接口定义的删除方法
        void IConnectorRepository.Delete(uint connectorId)
        {
            Delete(connectorId);
        }

        // 实现基类抽象方法
        public override void Update(ConnectorDto dto, params object[] primaryKeys)
        {
            if (dto == null) throw new ArgumentNullException(nameof(dto));
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入Connector_ID主键", nameof(primaryKeys));

            // Only primaryKeys[0] is read, and it must be a boxed uint for the unboxing cast to
            // succeed.
            uint connectorId = (uint)primaryKeys[0];
            // Deleted rows are filtered out before Connector_ID is read, since a deleted row's
            // fields can't be accessed. The first matching row wins.
            DataRow row = _table.Rows.Cast<DataRow>()
                .FirstOrDefault(r => r.RowState != DataRowState.Deleted && Convert.ToUInt32(r["Connector_ID"]) == connectorId);

            if (row == null)
                throw new KeyNotFoundException($"未找到Connector_ID={connectorId}的记录");

            MapDtoToRow(dto, row);
            // Accepting the row turns its Modified state into Unchanged and keeps the new values
            // as the row's original version.
            row.AcceptChanges(); // <=== 强制刷新行状态（避免Deleted）
            // This also commits every other pending change in the table, including rows added or
            // deleted earlier by other calls.
            _table.AcceptChanges(); // 同时刷新表级状态
        }

        public override void Delete(params object[] primaryKeys)
        {
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入Connector_ID主键", nameof(primaryKeys));

            uint connectorId = (uint)primaryKeys[0];
            DataRow row = _table.Rows.Cast<DataRow>()
                .FirstOrDefault(r => r.RowState != DataRowState.Deleted && Convert.ToUInt32(r["Connector_ID"]) == connectorId);

            if (row != null)
            {
                row.Delete();
                // The table-wide accept removes the deleted row from Rows at once, so later rows
                // shift down one index position.
                _table.AcceptChanges(); // 删除操作也需刷新状态
            }
        }

        protected override void MapDtoToRow(ConnectorDto dto, DataRow row)
        {
            row["Connector_ID"] = dto.ConnectorId;
            row["Connector_Type"] = dto.ConnectorType;
            row["Node_ID"] = dto.NodeId;
            row["Node_Index_ID"] = dto.NodeIndexId;
            row["Slot_ID"] = dto.SlotId;
            row["OUT_Node_ID"] = dto.OutNodeId;
            row["Start_Address"] = dto.StartAddress;
        }

        /// <summary>
        /// Node_ID and OUT_Node_ID are read as signed Int16, while the other ids are unsigned. A
        /// value outside the target range, such as Slot_ID 300, makes Convert throw
        /// OverflowException.
        /// </summary>
        protected override ConnectorDto ConvertToDto(DataRow row)
        {
            return new ConnectorDto
            {
                ConnectorId = Convert.ToUInt32(row["Connector_ID"]),
                ConnectorType = Convert.ToByte(row["Connector_Type"]),
                NodeId = Convert.ToInt16(row["Node_ID"]),
                NodeIndexId = Convert.ToUInt16(row["Node_Index_ID"]),
                SlotId = Convert.ToByte(row["Slot_ID"]),
                OutNodeId = Convert.ToInt16(row["OUT_Node_ID"]),
                StartAddress = Convert.ToUInt32(row["Start_Address"])
            };
        }
    }
}
