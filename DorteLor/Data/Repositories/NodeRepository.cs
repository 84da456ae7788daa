/*
 * Stores nodes in Node_Table of the shared DataSet, identified by the pair Node_ID and Slot_ID, so
 * the same node number can appear in different slots. The interface methods take a short node ID
 * and a byte slot ID and forward them to the params overrides. These look up the first live row
 * matching both keys and either overwrite it column by column or mark it deleted. ConvertToDto
 * turns rows back into NodeDto objects for the base class.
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
    /// 节点表仓储实现
    /// </summary>
    public class NodeRepository : BaseDataSetRepository<NodeDto>, INodeRepository
    {
        public NodeRepository(DataSet dataSet, TableSchemaConfig tableConfig)
            : base(dataSet, tableConfig)
        {
        }

        /// <summary>
        /// 显式实现INodeRepository接口的Update(dto, short nodeId, byte slotId)方法
        /// </summary>
        void INodeRepository.Update(NodeDto dto, short nodeId, byte slotId)
        {
            // Passes nodeId boxed as short and slotId boxed as byte, matching the exact unboxing
            // casts in the overrides.
            this.Update(dto, nodeId, slotId);
        }

        /// <summary>
        /// 显式实现INodeRepository接口的Delete(short nodeId, byte slotId)方法
        /// </summary>
        void INodeRepository.Delete(short nodeId, byte slotId)
        {
            this.Delete(nodeId, slotId);
        }

        /// <summary>
        /// 修改节点表记录
        /// </summary>
        /// <param name="dto">节点数据传输对象</param>
        /// <param name="primaryKeys">主键值：参数1=Node_ID(short)，参数2=Slot_ID(byte)</param>
        public override void Update(NodeDto dto, params object[] primaryKeys)
        {
            if (dto == null)
                throw new ArgumentNullException(nameof(dto));
            // Both keys are required; a call with only Node_ID fails here rather than matching any
            // slot.
            if (primaryKeys == null || primaryKeys.Length < 2)
                throw new ArgumentException("必须传入Node_ID和Slot_ID主键", nameof(primaryKeys));

            // Unboxing needs exact types: a boxed ushort or int node ID, or an int slot ID, throws
            // InvalidCastException here.
            short nodeId = (short)primaryKeys[0];
            byte slotId = (byte)primaryKeys[1];
            // The row-side casts also unbox, so they succeed only when the Node_ID column holds
            // short values and Slot_ID holds byte values. Deleted rows are filtered out first
            // because their fields cannot be read.
            var row = _table.Rows.Cast<DataRow>()
                .FirstOrDefault(r => r.RowState != DataRowState.Deleted && (short)r["Node_ID"] == nodeId && (byte)r["Slot_ID"] == slotId);
            if (row == null)
                throw new KeyNotFoundException($"未找到Node_ID={nodeId}, Slot_ID={slotId}的记录");

            // Replaces all thirteen columns, including both key columns and the layout fields X,
            // Y, W and H.
            MapDtoToRow(dto, row);
        }

        /// <summary>
        /// 删除节点表记录
        /// </summary>
        /// <param name="primaryKeys">主键值：参数1=Node_ID(short)，参数2=Slot_ID(byte)</param>
        public override void Delete(params object[] primaryKeys)
        {
            if (primaryKeys == null || primaryKeys.Length < 2)
                throw new ArgumentException("必须传入Node_ID和Slot_ID主键", nameof(primaryKeys));

            short nodeId = (short)primaryKeys[0];
            byte slotId = (byte)primaryKeys[1];
            var row = _table.Rows.Cast<DataRow>()
                .FirstOrDefault(r => r.RowState != DataRowState.Deleted && (short)r["Node_ID"] == nodeId && (byte)r["Slot_ID"] == slotId);
            // Deleting a key pair that is absent does nothing.
            if (row != null)
            {
                row.Delete();
            }
        }

        protected override void MapDtoToRow(NodeDto dto, DataRow row)
        {
            row["Node_ID"] = dto.NodeId;
            row["Slot_ID"] = dto.SlotId;
            row["Node_Type"] = dto.NodeType;
            row["File_ID"] = dto.FileId;
            row["Node_Config"] = dto.NodeConfig;
            row["Repeat_Amount"] = dto.RepeatAmount;
            row["Sound_Volume"] = dto.SoundVolume;
            row["Node_X"] = dto.NodeX;
            row["Node_Y"] = dto.NodeY;
            row["Node_W"] = dto.NodeW;
            row["Node_H"] = dto.NodeH;
            row["Node_Name"] = dto.NodeName;
            row["Start_Address"] = dto.StartAddress;
        }

        protected override NodeDto ConvertToDto(DataRow row)
        {
            return new NodeDto
            {
                NodeId = Convert.ToUInt16(row["Node_ID"]),
                SlotId = (byte)row["Slot_ID"],
                NodeType = (byte)row["Node_Type"],
                FileId = (ushort)row["File_ID"],
                NodeConfig = (byte)row["Node_Config"],
                RepeatAmount = (byte)row["Repeat_Amount"],
                SoundVolume = (byte)row["Sound_Volume"],
                NodeX = (double)row["Node_X"],
                NodeY = (double)row["Node_Y"],
                NodeW = (double)row["Node_W"],
                NodeH = (double)row["Node_H"],
                NodeName = (string)row["Node_Name"],
                StartAddress = (uint)row["Start_Address"]
            };
        }
    }
}
