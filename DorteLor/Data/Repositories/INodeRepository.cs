/*
 * Data access contract for node records; a node is keyed by its short node ID together with the
 * byte ID of its slot.
 */
using DorteLor.Data.Dtos;
using System.Collections.Generic;

namespace DorteLor.Data.Repositories
{
    public interface INodeRepository
    {
        IEnumerable<NodeDto> Query();
        void Add(NodeDto dto);
        void AddRange(IEnumerable<NodeDto> dtos);
        void Update(NodeDto dto, short nodeId, byte slotId);
        void Delete(short nodeId, byte slotId);
    }
}
