/*
 * Data access contract for random CV records; Update and Delete select a record by its ushort CV
 * address.
 */
using DorteLor.Data.Dtos;
using System.Collections.Generic;

namespace DorteLor.Data.Repositories
{
    public interface IRandomCvRepository
    {
        IEnumerable<RandomCvDto> Query();
        void Add(RandomCvDto dto);
        void AddRange(IEnumerable<RandomCvDto> dtos);
        void Update(RandomCvDto dto, ushort cvAddress);
        void Delete(ushort cvAddress);
    }
}
