/*
 * Data access contract for slot records, keyed by a byte slot ID; it offers no Delete.
 */
using DorteLor.Data.Dtos;
using System.Collections.Generic;

namespace DorteLor.Data.Repositories
{
    public interface ISlotRepository
    {
        IEnumerable<SlotDto> Query();
        void Add(SlotDto dto);
        void AddRange(IEnumerable<SlotDto> dtos);
        void Update(SlotDto dto, byte slotId);
    }
}
