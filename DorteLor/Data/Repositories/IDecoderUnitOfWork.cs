/*
 * Groups the data set with one repository per record kind, so callers reach every table of a
 * decoder file through a single object.
 */
using System.Data;

namespace DorteLor.Data.Repositories
{
    public interface IDecoderUnitOfWork
    {
        DataSet DataSet { get; }
        IBaseInfoRepository InfoRepo { get; }
        ISlotRepository SlotRepo { get; }
        INodeRepository NodeRepo { get; }
        IConnectorRepository ConnectorRepo { get; }
        IConnectorPathRepository ConnectorPathRepo { get; }
        IJudgmentRepository JudgmentRepo { get; }
        IActionRepository ActionRepo { get; }
        IRandomCvRepository RandomCvRepo { get; }
        ISoundFileRepository SoundFileRepo { get; }
    }
}
