/*
 * Data access contract for connector path records; Update and Delete select a record by its uint
 * path ID.
 */
using DorteLor.Data.Dtos;
using System.Collections.Generic;

namespace DorteLor.Data.Repositories
{
    public interface IConnectorPathRepository
    {
        IEnumerable<ConnectorPathDto> Query();
        void Add(ConnectorPathDto dto);
        void AddRange(IEnumerable<ConnectorPathDto> dtos);
        void Update(ConnectorPathDto dto, uint pathId);
        void Delete(uint pathId);
    }
}
