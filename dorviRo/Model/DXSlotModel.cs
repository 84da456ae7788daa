/*
 * Represents one slot record as bindable properties. Each property carries a ColumnMapping
 * attribute naming a column, and each setter stores its value through RaisePropertyChanged.
 */
using dorviRo.Repository;
using dorviRo.Utilities;

namespace dorviRo.Model
{
    /// <summary>
    /// 插槽模型
    /// </summary>
    public class DXSlotModel : BaseViewModel
    {
        /// <summary>
        /// Identifier and Name are strings that stay null until they are first set.
        /// </summary>
        private string _identifier;
        /// <summary>
        /// 插槽标识
        /// </summary>
        [ColumnMapping("Slot_ID")]
        public string Identifier
        {
            get => _identifier;
            set => RaisePropertyChanged(ref _identifier, value, nameof(Identifier));
        }
        /// <summary>
        /// Stored as a byte, so a priority can only range from 0 to 255.
        /// </summary>
        private byte _priority;
        /// <summary>
        /// 插槽优先级
        /// </summary>
        [ColumnMapping("Slot_Priority")]
        public byte Priority
        {
            get => _priority;
            set => RaisePropertyChanged(ref _priority, value, nameof(Priority));
        }
        /// <summary>
        /// Held as a ushort, so a start node can range from 0 to 65535.
        /// </summary>
        private ushort _startNode;
        /// <summary>
        /// 起始节点(节点位置 每32个为一组)
        /// </summary>
        [ColumnMapping("Slot_StartNode")]
        public ushort StartNode
        {
            get => _startNode;
            set => RaisePropertyChanged(ref _startNode, value, nameof(StartNode));
        }
        /// <summary>
        /// A plain flag that defaults to false, so a newly created slot is not enabled until IsUse
        /// is set.
        /// </summary>
        private bool _isUse;
        /// <summary>
        /// 是否启用该槽位
        /// </summary>
        [ColumnMapping("Is_Use")]
        public bool IsUse
        {
            get => _isUse;
            set => RaisePropertyChanged(ref _isUse, value, nameof(IsUse));
        }
        /// <summary>
        /// Held as a uint, so the start address can range from 0 to 4294967295.
        /// </summary>
        private uint _startAddress;
        /// <summary>
        /// 写入开始地址
        /// </summary>
        [ColumnMapping("Start_Address")]
        public uint StartAddress
        {
            get => _startAddress;
            set => RaisePropertyChanged(ref _startAddress, value, nameof(StartAddress));
        }
        private string _name;
        /// <summary>
        /// 音色名
        /// </summary>
        [ColumnMapping("Slot_Name")]
        public string Name
        {
            get => _name;
            set => RaisePropertyChanged(ref _name, value, nameof(Name));
        }
    }
}
