/*
 * Builds one empty decoder DataSet and wraps each of its nine tables in a repository, so every
 * repository reads and writes the same shared DataSet instance. Each repository gets the schema
 * config looked up by its table name from TableNames. Changes made through one repository are
 * visible to the others and to anything holding the DataSet property.
 */
using System.Data;
using DorteLor.Data.Constants;
using DorteLor.Data.Services;

namespace DorteLor.Data.Repositories
{
    public class DecoderUnitOfWork : IDecoderUnitOfWork
    {
        /// <summary>
        /// Created once in the constructor, and the private setter keeps it that way, so the
        /// instance exposed here is the one handed to the repositories.
        /// </summary>
        public DataSet DataSet { get; private set; }
        public IRandomCvRepository RandomCvRepo { get; private set; }
        public IBaseInfoRepository InfoRepo { get; private set; }
        public ISlotRepository SlotRepo { get; private set; }
        public INodeRepository NodeRepo { get; private set; }
        public IConnectorRepository ConnectorRepo { get; private set; }
        public IConnectorPathRepository ConnectorPathRepo { get; private set; }
        public ISoundFileRepository SoundFileRepo { get; private set; }
        public IActionRepository ActionRepo { get; private set; }
        public IJudgmentRepository JudgmentRepo { get; private set; }

        public DecoderUnitOfWork()
        {
            // Must run first, because every repository below is constructed with this DataSet
            // reference.
            DataSet = DataSetTableTool.CreateEmptyDecoderDataSet();
            RandomCvRepo = new RandomCvRepository(DataSet, DataSetTableTool.GetConfig(TableNames.TABLE_RANDOM_CV));
            InfoRepo = new BaseInfoRepository(DataSet, DataSetTableTool.GetConfig(TableNames.TABLE_BASE_INFO));
            SlotRepo = new SlotRepository(DataSet, DataSetTableTool.GetConfig(TableNames.TABLE_SLOT));
            NodeRepo = new NodeRepository(DataSet, DataSetTableTool.GetConfig(TableNames.TABLE_NODE));
            ConnectorRepo = new ConnectorRepository(DataSet, DataSetTableTool.GetConfig(TableNames.TABLE_CONNECTOR));
            ConnectorPathRepo = new ConnectorPathRepository(DataSet, DataSetTableTool.GetConfig(TableNames.TABLE_CONNECTOR_PATH));
            SoundFileRepo = new SoundFileRepository(DataSet, DataSetTableTool.GetConfig(TableNames.TABLE_SOUNDFILE));
            ActionRepo = new ActionRepository(DataSet, DataSetTableTool.GetConfig(TableNames.TABLE_ACTION));
            JudgmentRepo = new JudgmentRepository(DataSet, DataSetTableTool.GetConfig(TableNames.TABLE_JUDGMENT));
        }
    }
}
