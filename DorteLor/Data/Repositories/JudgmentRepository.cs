/*
 * Stores judgment records in Judgment_Table of a shared DataSet, keyed by Judgment_ID alone. The
 * typed interface methods forward to the params-based Update and Delete overrides. These find the
 * first non-deleted row whose ID matches, then either overwrite it through MapDtoToRow or mark it
 * deleted. ConvertToDto maps rows back to DTOs for the base class.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using DorteLor.Data.Configs;
using DorteLor.Data.Dtos;
using DorteLor.Data.Repositories;

namespace DorteLor.Data.Repositories
{
    /// <summary>
    /// 判断表仓储实现
    /// </summary>
    public class JudgmentRepository : BaseDataSetRepository<JudgmentDto>, IJudgmentRepository
    {
        public JudgmentRepository(DataSet dataSet, TableSchemaConfig tableConfig)
            : base(dataSet, tableConfig)
        {
        }

        /// <summary>
        /// 显式实现IJudgmentRepository接口的Update(dto, uint id)方法
        /// </summary>
        void IJudgmentRepository.Update(JudgmentDto dto, uint judgmentId)
        {
            // Boxes judgmentId as a uint, which is exactly the type the override's cast expects.
            this.Update(dto, judgmentId);
        }

        /// <summary>
        /// 显式实现IJudgmentRepository接口的Delete(uint id)方法
        /// </summary>
        void IJudgmentRepository.Delete(uint judgmentId)
        {
            this.Delete(judgmentId);
        }

        /// <summary>
        /// 修改判断表记录
        /// </summary>
        /// <param name="dto">判断数据传输对象</param>
        /// <param name="primaryKeys">主键值：参数1=Judgment_ID(uint)</param>
        public override void Update(JudgmentDto dto, params object[] primaryKeys)
        {
            if (dto == null)
                throw new ArgumentNullException(nameof(dto));
            // Only the first key is read; any extra keys are ignored.
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入Judgment_ID主键", nameof(primaryKeys));

            // Unboxing requires a boxed uint: passing an int such as 5 throws
            // InvalidCastException, so callers should go through the uint interface method.
            uint judgmentId = (uint)primaryKeys[0];
            // Rows already marked Deleted are skipped because reading their fields throws. If
            // several live rows share the ID, only the first one is updated.
            var row = _table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && Convert.ToUInt32(r["Judgment_ID"]) == judgmentId);
            if (row == null)
                throw new KeyNotFoundException($"未找到Judgment_ID={judgmentId}的记录");

            // Overwrites every column including Judgment_ID, so a DTO carrying a different ID
            // moves the record to that ID.
            MapDtoToRow(dto, row);
        }

        /// <summary>
        /// 删除判断表记录
        /// </summary>
        /// <param name="primaryKeys">主键值：参数1=Judgment_ID(uint)</param>
        public override void Delete(params object[] primaryKeys)
        {
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入Judgment_ID主键", nameof(primaryKeys));

            uint judgmentId = (uint)primaryKeys[0];
            var row = _table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && Convert.ToUInt32(r["Judgment_ID"]) == judgmentId);
            // A missing ID is not an error here, unlike Update, which throws KeyNotFoundException.
            if (row != null)
            {
                row.Delete();
            }
        }

        protected override void MapDtoToRow(JudgmentDto dto, DataRow row)
        {
            row["Judgment_ID"] = dto.JudgmentId;
            row["Connector_ID"] = dto.ConnectorId;
            row["Register_Type"] = dto.RegisterType;
            row["Operation_Type"] = dto.OperationType;
            row["Parameter_Value"] = dto.ParameterValue;
        }

        protected override JudgmentDto ConvertToDto(DataRow row)
        {
            // Convert tolerates any numeric column type: an auto-increment ID column holds Int32
            // whatever type it was declared with, so Update and Delete convert the ID too.
            return new JudgmentDto
            {
                JudgmentId = Convert.ToUInt32(row["Judgment_ID"]),
                ConnectorId = Convert.ToUInt32(row["Connector_ID"]),
                RegisterType = Convert.ToByte(row["Register_Type"]),
                OperationType = Convert.ToByte(row["Operation_Type"]),
                ParameterValue = Convert.ToInt32(row["Parameter_Value"])
            };
        }
    }
}
