/*
 * Stores sound files, including their raw bytes, in SoundFile_Table of the shared DataSet, keyed
 * by File_ID. The interface methods at the end pass a ushort file ID to the params overrides.
 * These find the first live row with that ID and either overwrite all six columns or mark the row
 * deleted. ConvertToDto maps rows back to SoundFileDto for the base class.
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
    /// 声音文件表仓储实现
    /// </summary>
    public class SoundFileRepository : BaseDataSetRepository<SoundFileDto>, ISoundFileRepository
    {
        public SoundFileRepository(DataSet dataSet, TableSchemaConfig tableConfig)
            : base(dataSet, tableConfig)
        {
        }

        /// <summary>
        /// 修改声音文件记录
        /// </summary>
        /// <param name="dto">声音文件数据传输对象</param>
        /// <param name="primaryKeys">主键值：参数1=File_ID(ushort)</param>
        public override void Update(SoundFileDto dto, params object[] primaryKeys)
        {
            // The DTO is checked before the key, so a null DTO passed with no keys reports the DTO
            // argument.
            if (dto == null)
                throw new ArgumentNullException(nameof(dto));
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入File_ID主键", nameof(primaryKeys));

            // This is an unboxing cast, so the key must be a boxed ushort. The row's File_ID
            // column must hold ushort values too, or the comparison throws InvalidCastException.
            ushort fileId = (ushort)primaryKeys[0];
            var row = _table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && (ushort)r["File_ID"] == fileId);
            if (row == null)
                throw new KeyNotFoundException($"未找到File_ID={fileId}的记录");

            MapDtoToRow(dto, row);
        }

        /// <summary>
        /// 删除声音文件记录
        /// </summary>
        /// <param name="primaryKeys">主键值：参数1=File_ID(ushort)</param>
        public override void Delete(params object[] primaryKeys)
        {
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入File_ID主键", nameof(primaryKeys));

            ushort fileId = (ushort)primaryKeys[0];
            var row = _table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && (ushort)r["File_ID"] == fileId);
            // An unknown file ID is silently ignored.
            if (row != null)
            {
                row.Delete();
            }
        }

        protected override void MapDtoToRow(SoundFileDto dto, DataRow row)
        {
            row["File_ID"] = dto.FileId;
            row["File_Name"] = dto.FileName;
            row["File_Length"] = dto.FileLength;
            row["Start_Address"] = dto.StartAddress;
            row["File_Data"] = dto.FileData;
            row["File_Flag"] = dto.FileFlag;
        }

        protected override SoundFileDto ConvertToDto(DataRow row)
        {
            // A missing file name becomes an empty string, so a DBNull cell yields FileName = "".
            // The other columns are cast directly and so must be non-null.
            return new SoundFileDto
            {
                FileId = (ushort)row["File_ID"],
                FileName = row["File_Name"] == DBNull.Value ? "" : (string)row["File_Name"],
                FileLength = (uint)row["File_Length"],
                StartAddress = (uint)row["Start_Address"],
                FileData = (byte[])row["File_Data"],
                FileFlag = (byte)row["File_Flag"]
            };
        }

        /// <summary>
        /// 显式实现ISoundFileRepository接口的Update(dto, ushort id)方法
        /// </summary>
        void ISoundFileRepository.Update(SoundFileDto dto, ushort fileId)
        {
            // Boxes fileId as ushort so the override's unboxing cast succeeds.
            this.Update(dto, fileId);
        }

        /// <summary>
        /// 显式实现ISoundFileRepository接口的Delete(ushort id)方法
        /// </summary>
        void ISoundFileRepository.Delete(ushort fileId)
        {
            // Uses the same boxing as Update; an absent ID makes this call a no-op.
            this.Delete(fileId);
        }
    }
}
