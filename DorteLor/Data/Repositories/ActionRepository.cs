/*
 * Maps rows of the configured DataTable to ActionDto objects and back, keyed by the Action_ID
 * column. The explicit interface methods take a uint id and pass it boxed into the params-based
 * Update and Delete. Those find the first non-deleted row with that id. MapDtoToRow and
 * ConvertToDto also serve the base class's Query and Add.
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
    /// Action表数据访问实现
    /// </summary>
    public class ActionRepository : BaseDataSetRepository<ActionDto>, IActionRepository
    {
        public ActionRepository(DataSet dataSet, TableSchemaConfig tableConfig)
            : base(dataSet, tableConfig)
        {
        }

        // 实现接口定义的更新方法
        void IActionRepository.Update(ActionDto dto, uint actionId)
        {
            // The uint goes in as the single params item and stays boxed as uint, which is what
            // the unboxing cast in Update needs.
            Update(dto, actionId);
        }

        // 实现接口定义的删除方法
        void IActionRepository.Delete(uint actionId)
        {
            Delete(actionId);
        }

        // 实现基类抽象方法
        public override void Update(ActionDto dto, params object[] primaryKeys)
        {
            if (dto == null) throw new ArgumentNullException(nameof(dto));
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入Action_ID主键", nameof(primaryKeys));

            // Only the first key is read, and it must be a boxed uint: a boxed int such as 5 makes
            // this cast throw InvalidCastException.
            uint actionId = (uint)primaryKeys[0];
            // The RowState test runs first because reading a column of a Deleted row throws. If
            // several rows share the id, only the first match is updated.
            DataRow row = _table.Rows.Cast<DataRow>()
                .FirstOrDefault(r => r.RowState != DataRowState.Deleted && Convert.ToUInt32(r["Action_ID"]) == actionId);

            if (row == null)
                throw new KeyNotFoundException($"未找到Action_ID={actionId}的记录");

            MapDtoToRow(dto, row);
        }

        public override void Delete(params object[] primaryKeys)
        {
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入Action_ID主键", nameof(primaryKeys));

            uint actionId = (uint)primaryKeys[0];
            DataRow row = _table.Rows.Cast<DataRow>()
                .FirstOrDefault(r => r.RowState != DataRowState.Deleted && Convert.ToUInt32(r["Action_ID"]) == actionId);

            // An unknown id is ignored without error. The row is only marked Deleted and stays in
            // Rows until AcceptChanges removes it.
            row?.Delete();
        }

        protected override void MapDtoToRow(ActionDto dto, DataRow row)
        {
            // Action_ID is written too, so a dto whose ActionId differs from the lookup key
            // changes the row's key.
            row["Action_ID"] = dto.ActionId;
            row["Connector_ID"] = dto.ConnectorId;
            row["Register_Type"] = dto.RegisterType;
            row["Operation_Config"] = dto.OperationConfig;
            row["Parameter_Value"] = dto.ParameterValue;
        }

        protected override ActionDto ConvertToDto(DataRow row)
        {
            return new ActionDto
            {
                ActionId = Convert.ToUInt32(row["Action_ID"]),
                ConnectorId = Convert.ToUInt32(row["Connector_ID"]),
                RegisterType = Convert.ToByte(row["Register_Type"]),
                OperationConfig = Convert.ToByte(row["Operation_Config"]),
                ParameterValue = Convert.ToInt32(row["Parameter_Value"])
            };
        }
    }
}
