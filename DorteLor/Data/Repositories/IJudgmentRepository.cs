/*
 * Data access contract for judgment records; Update and Delete select a record by its uint
 * judgment ID.
 */
using DorteLor.Data.Dtos;
using System.Collections.Generic;

namespace DorteLor.Data.Repositories
{
    public interface IJudgmentRepository
    {
        IEnumerable<JudgmentDto> Query();
        void Add(JudgmentDto dto);
        void AddRange(IEnumerable<JudgmentDto> dtos);
        void Update(JudgmentDto dto, uint judgmentId);
        void Delete(uint judgmentId);
    }
}
