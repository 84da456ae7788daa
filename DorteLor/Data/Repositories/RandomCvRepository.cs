/*
 * Stores random CV entries in the shared DataSet's random CV table, keyed by CV_Address. Interface
 * methods pass a ushort address to the params overrides. These find the first live row with that
 * address and either overwrite its three columns or mark it deleted. ConvertToDto reads address,
 * value and description back into a RandomCvDto.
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
    /// 随机CV表仓储实现
    /// </summary>
    public class RandomCvRepository : BaseDataSetRepository<RandomCvDto>, IRandomCvRepository
    {
        public RandomCvRepository(DataSet dataSet, TableSchemaConfig tableConfig)
            : base(dataSet, tableConfig)
        {
        }

        /// <summary>
        /// 显式实现IRandomCvRepository接口的Update(dto, ushort id)方法
        /// </summary>
        void IRandomCvRepository.Update(RandomCvDto dto, ushort cvAddress)
        {
            this.Update(dto, cvAddress);
        }

        /// <summary>
        /// 显式实现IRandomCvRepository接口的Delete(ushort id)方法
        /// </summary>
        void IRandomCvRepository.Delete(ushort cvAddress)
        {
            this.Delete(cvAddress);
        }

        /// <summary>
        /// 修改随机CV表记录
        /// </summary>
        /// <param name="dto">随机CV数据传输对象</param>
        /// <param name="primaryKeys">主键值：参数1=CV_Address(ushort)</param>
        public override void Update(RandomCvDto dto, params object[] primaryKeys)
        {
            if (dto == null)
                throw new ArgumentNullException(nameof(dto));
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入CV_Address主键", nameof(primaryKeys));

            // Convert accepts any numeric key within ushort range: a boxed int 29 becomes 29,
            // while a value such as 70000 throws OverflowException.
            ushort cvAddress = Convert.ToUInt16(primaryKeys[0]);
            // Only live rows are searched, and if several share the address, the first one wins.
            var row = _table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && (ushort)r["CV_Address"] == cvAddress);
            if (row == null)
                throw new KeyNotFoundException($"未找到CV_Address={cvAddress}的记录");

            MapDtoToRow(dto, row);
        }

        /// <summary>
        /// 删除随机CV表记录
        /// </summary>
        /// <param name="primaryKeys">主键值：参数1=CV_Address(ushort)</param>
        public override void Delete(params object[] primaryKeys)
        {
            if (primaryKeys == null || primaryKeys.Length == 0)
                throw new ArgumentException("必须传入CV_Address主键", nameof(primaryKeys));

            // Unlike Update, this is an unboxing cast, so the key must already be a boxed ushort
            // or InvalidCastException is thrown.
            ushort cvAddress = (ushort)primaryKeys[0];
            var row = _table.Rows.Cast<DataRow>().FirstOrDefault(r => r.RowState != DataRowState.Deleted && (ushort)r["CV_Address"] == cvAddress);
            if (row != null)
            {
                row.Delete();
            }
        }

        protected override void MapDtoToRow(RandomCvDto dto, DataRow row)
        {
            row["CV_Address"] = dto.CvAddress;
            row["CV_Value"] = dto.CvValue;
            row["CV_Description"] = dto.CvDescription;
        }

        protected override RandomCvDto ConvertToDto(DataRow row)
        {
            // The casts unbox directly, so CV_Address must hold ushort, CV_Value byte and
            // CV_Description a string. A DBNull description makes the string cast throw.
            return new RandomCvDto
            {
                CvAddress = (ushort)row["CV_Address"],
                CvValue = (byte)row["CV_Value"],
                CvDescription = (string)row["CV_Description"]
            };
        }
    }
}
