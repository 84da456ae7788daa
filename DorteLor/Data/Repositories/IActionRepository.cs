/*
 * Data access contract for action records; Update and Delete select a record by its uint action
 * ID.
 */
using DorteLor.Data.Dtos;
using System.Collections.Generic;

namespace DorteLor.Data.Repositories
{
    public interface IActionRepository
    {
        IEnumerable<ActionDto> Query();
        void Add(ActionDto dto);
        void AddRange(IEnumerable<ActionDto> dtos);
        void Update(ActionDto dto, uint actionId);
        void Delete(uint actionId);
    }
}
