/*
 * Data access contract for sound file records; Update and Delete select a record by its ushort
 * file ID.
 */
using DorteLor.Data.Dtos;
using System.Collections.Generic;

namespace DorteLor.Data.Repositories
{
    public interface ISoundFileRepository
    {
        IEnumerable<SoundFileDto> Query();
        void Add(SoundFileDto dto);
        void AddRange(IEnumerable<SoundFileDto> dtos);
        void Update(SoundFileDto dto, ushort fileId);
        void Delete(ushort fileId);
    }
}
