/*
 * Holds one slot record whose mapped properties pair with the columns named in their attributes,
 * so ToModel and ToDataRow can copy it to and from a DataRow. Each mapped setter goes through
 * RaisePropertyChanged. Is_Use has no attribute and reads and writes bit 0 of the same field that
 * backs Slot_Priority.
 */
namespace DorteLor.Model
{
    public class DXSoundSlotModel :  DXBaseModel
    {
        // 使用 DXColumnMapping 註解來指定對應的資料庫欄位名稱
        private uint _address;
        [Extensions.DXColumnMapping("Start_Address")]
        public uint Start_Address
        {
            get { return _address; }
            set { RaisePropertyChanged(ref _address, value, nameof(Start_Address)); }
        }

        private string _name;
        [Extensions.DXColumnMapping("Slot_Name")]
        public string Slot_Name
        {
            get { return _name; }
            set { RaisePropertyChanged(ref _name, value, nameof(Slot_Name)); }
        }

        private ushort _startNode;
        [Extensions.DXColumnMapping("Slot_StartNode")]
        public ushort Slot_StartNode
        {
            get { return _startNode; }
            set { RaisePropertyChanged(ref _startNode, value, nameof(Slot_StartNode)); }
        }

        private string _slotId;
        [Extensions.DXColumnMapping("Slot_ID")]
        public string Slot_ID
        {
            get { return _slotId; }
            set { RaisePropertyChanged(ref _slotId, value, nameof(Slot_ID)); }
        }

        private byte _priority;
        //低 bit 看有沒有使用
        [Extensions.DXColumnMapping("Slot_Priority")]
        public byte Slot_Priority
        {
            get { return _priority; }
            set { RaisePropertyChanged(ref _priority, value, nameof(Slot_Priority)); }
        }

        //使用指示為放在Slot Table的 Bit 0，
        public bool Is_Use
        {
            // E.g. a Slot_Priority of 0x05 reads as true, and setting false clears only bit 0,
            // leaving 0x04. The setter writes the field directly and bypasses
            // RaisePropertyChanged.
            get { return (_priority & 0x01) > 0; }
            set 
            {
                if (value == true)
                    _priority |= 0x01;
                else
                    _priority &= 0xfe;  // 0xfe = 1111 1110
            }
        }


    }
}
