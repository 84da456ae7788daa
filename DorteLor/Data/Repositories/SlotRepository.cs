/*
 * Stores slots in Slot_Table of the shared DataSet, keyed by Slot_ID, and supports reading and
 * updating them but not deleting them. The interface Update passes a byte slot ID to the params
 * override, which edits the first live row with that ID through MapDtoToRow. ConvertToDto reads
 * the columns back into a SlotDto.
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
    /// Slot表仓储实现
    /// </summary>
    public class SlotRepository : BaseDataSetRepository<SlotDto>, ISlotRepository
    {
        public SlotRepository(DataSet dataSet, TableSchemaConfig tableConfig)
            : base(dataSet, tableConfig)
        {
        }

        /// <summary>
        /// 显式实现ISlotRepository接口的Update方法（带slotId参数）
        /// </summary>
        void ISlotRepository.Update(SlotDto dto, byte slotId)
        {
            // slotId is boxed as byte, matching the unboxing cast in the override.
            this.Update(dto, slotId);
        }

        /// <summary>
        /// 修改Slot表记录
        /// </summary>
        public override void Update(SlotDto dto, params object[] primaryKeys)
        {
            if (dto == null)
                throw new ArgumentNullException(nameof(dto));
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入Slot_ID主键", nameof(primaryKeys));

            // The key must be a boxed byte. The row side uses Convert, so the Slot_ID column may
            // hold any numeric type whose values fit in a byte.
            byte slotId = (byte)primaryKeys[0];
            var row = _table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && Convert.ToByte(r["Slot_ID"]) == slotId);
            if (row == null)
                throw new KeyNotFoundException($"未找到Slot_ID={slotId}的记录");

            MapDtoToRow(dto, row);
        }

        /// <summary>
        /// Slot表不支持删除操作
        /// </summary>
        public override void Delete(params object[] primaryKeys)
        {
            // Any delete attempt through this repository fails with NotSupportedException, so slot
            // rows can only be changed, not removed, through this class.
            throw new NotSupportedException("Slot表不支持删除操作");
        }

        protected override void MapDtoToRow(SlotDto dto, DataRow row)
        {
            row["Slot_ID"] = dto.SlotId;
            row["Slot_Priority"] = dto.SlotPriority;
            row["Slot_StartNode"] = dto.SlotStartNode;
            row["Start_Address"] = dto.StartAddress;
            row["Slot_Name"] = dto.SlotName;
        }

        protected override SlotDto ConvertToDto(DataRow row)
        {
            return new SlotDto
            {
                SlotId = Convert.ToByte(row["Slot_ID"]),
                SlotPriority = (byte)row["Slot_Priority"],
                SlotStartNode = (ushort)row["Slot_StartNode"],
                StartAddress = (uint)row["Start_Address"],
                SlotName = (string)row["Slot_Name"]
            };
        }
    }
}
