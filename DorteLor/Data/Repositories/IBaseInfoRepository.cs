/*
 * Data access contract for base info records; it has no Delete, and Update takes the record with
 * no separate key.
 */
using DorteLor.Data.Dtos;
using System.Collections.Generic;

namespace DorteLor.Data.Repositories
{
    public interface IBaseInfoRepository
    {
        IEnumerable<BaseInfoDto> Query();

        void Add(BaseInfoDto dto);

        void AddRange(IEnumerable<BaseInfoDto> dtos);

        void Update(BaseInfoDto dto);
    }
}
