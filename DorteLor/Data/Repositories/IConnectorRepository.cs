/*
 * Data access contract for connector records; Update and Delete select a record by its uint
 * connector ID.
 */
using DorteLor.Data.Dtos;
using System.Collections.Generic;

namespace DorteLor.Data.Repositories
{
    public interface IConnectorRepository
    {
        IEnumerable<ConnectorDto> Query();
        void Add(ConnectorDto dto);
        void AddRange(IEnumerable<ConnectorDto> dtos);
        void Update(ConnectorDto dto, uint connectorId);
        void Delete(uint connectorId);
    }
}
