/*
 * Treats the BaseInfo table as a single record. Updates write into the first row, or create it
 * when the table is empty, and deletion is refused. The interface Update with no id passes an
 * empty key array to the params override, which ignores keys entirely.
 */
using DorteLor.Data.Configs;
using DorteLor.Data.Dtos;
using DorteLor.Data.Enums;
using System;
using System.Data;

namespace DorteLor.Data.Repositories
{
    /// <summary>
    /// BaseInfo表数据访问实现
    /// </summary>
    public class BaseInfoRepository : BaseDataSetRepository<BaseInfoDto>, IBaseInfoRepository
    {
        public BaseInfoRepository(DataSet dataSet, TableSchemaConfig tableConfig)
            : base(dataSet, tableConfig)
        {
        }

        /// <summary>
        /// 实现基类Update：无条件更新首行（BaseInfo单条记录）
        /// </summary>
        public override void Update(BaseInfoDto dto, params object[] primaryKeys)
        {
            if (dto == null) throw new ArgumentNullException(nameof(dto));

            // 兼容无主键的情况：直接操作首行
            DataRow row = _table.Rows.Count > 0 ? _table.Rows[0] : null;
            if (row == null)
            {
                // On an empty table the record is created through the base Add, so an update never
                // fails for lack of a row.
                Add(dto);
                return;
            }

            MapDtoToRow(dto, row);
        }

        /// <summary>
        /// 无参Update实现（接口要求）
        /// </summary>
        void IBaseInfoRepository.Update(BaseInfoDto dto)
        {
            Update(dto, Array.Empty<object>());
        }

        /// <summary>
        /// BaseInfo表单条记录，不支持删除
        /// </summary>
        public override void Delete(params object[] primaryKeys)
        {
            // Always throws, so the single record can't be removed through this repository.
            throw new NotSupportedException("BaseInfo表不支持删除操作");
        }

        protected override void MapDtoToRow(BaseInfoDto dto, DataRow row)
        {
            row["Decoder_Moudle"] = dto.DecoderModule;
            row["HardWare_Version"] = dto.HardwareVersion;
            row["SoftWare_Version"] = dto.SoftwareVersion;
            row["Dealer_ID"] = dto.DealerId;
            row["Engine_Type"] = dto.EngineType;
            row["Sound_Name"] = dto.SoundName;
            row["Sound_Mac_ID"] = dto.SoundMacId;
            row["Model_ID"] = dto.ModelId;
            row["Decoder_Name"] = dto.DecoderName;
        }

        protected override BaseInfoDto ConvertToDto(DataRow row)
        {
            // These are unboxing casts, not conversions: each column must hold exactly the cast
            // type, or the underlying type for the enums. For example, a Model_ID stored as int
            // makes the ushort cast throw InvalidCastException, and a DBNull value throws as well.
            return new BaseInfoDto
            {
                DecoderModule = (DecoderModule)row["Decoder_Moudle"],
                HardwareVersion = (int)row["HardWare_Version"],
                SoftwareVersion = (int)row["SoftWare_Version"],
                DealerId = (string)row["Dealer_ID"],
                EngineType = (EngineType)row["Engine_Type"],
                SoundName = (string)row["Sound_Name"],
                SoundMacId = (ulong)row["Sound_Mac_ID"],
                ModelId = (ushort)row["Model_ID"],
                DecoderName = (string)row["Decoder_Name"],
            };
        }
    }
}
