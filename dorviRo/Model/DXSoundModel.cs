/*
 * Defines view models for a decoder's identity record, its address settings and its sound slots.
 * Address and sound settings are built from DXCVModel items, each pairing a CV number with a byte
 * value that is read as one bit or as a bit range. DXSoundModel carries ColumnMapping names, so
 * the repository extensions copy it to and from DataRow columns. DXCVAddressModel turns several CV
 * items into address properties and re-raises change notifications when an item's data changes.
 * Each of its setters detaches the change handler while writing, so the item's own event does not
 * add a second notification.
 */
using dorviRo.Enum;
using dorviRo.Repository;
using dorviRo.Utilities;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace dorviRo.Model
{
    /// <summary>
    /// Each ColumnMapping name equals a SOUNDINFO_COLUMN constant, so ToDataRow and ToModel move
    /// this record to and from a Base_Info row. Desc, ImagePath and IsSelected have no mapping:
    /// ToDataRow leaves them out, and ToModel fills them only if a column carries their exact name.
    /// </summary>
    public class DXSoundModel : BaseViewModel
    {
        #region Dealer_Info

        [ColumnMapping("Decoder_Moudle")]
        public DecoderModelEnum Model { get; set; } = DecoderModelEnum.DCC5303;
        [ColumnMapping("HardWare_Version")]
        public int HardWare { get; set; } = 1;



        [ColumnMapping("SoftWare_Version")]
        public int SoftWare { get; set; } = 1;


        /// <summary>
        /// Has no default, and Base_Info rejects DBNull for this column, so it must be set before
        /// DXSoundInfoRepository.Add.
        /// </summary>
        [ColumnMapping("Dealer_ID")]
        public string DealerID { get; set; }

        #endregion

        [ColumnMapping("Engine_Type")]
        public EngineTypeEnum EngineType { get; set; }

        [ColumnMapping("Sound_Name")]
        public string Name { get; set; } = "Lanrotix";


        [ColumnMapping("Sound_Mac_ID")]
        public ulong MacID { get; set; } = 0xFFFFFFFF;

        [ColumnMapping("Decoder_Name")]
        public string DecoderName { get; set; }


        [ColumnMapping("Model_ID")]
        public ushort ModelID { get; set; }


        public string Desc { get; set; }
        public string ImagePath { get; set; }
        public bool IsSelected { get; set; }


    }




    public class DXCVAddressModel : BaseViewModel
    {
        /// <summary>
        /// Creates the five CV items and subscribes the change handler to each of them before
        /// building the function map. Items are set through object initializers, so whichever of
        /// Start, Length or Position is assigned last fixes that item's Mode.
        /// </summary>
        public DXCVAddressModel()
        {
            // CV 1 with a field of length 7 starting at bit 0; Data starts at 3, so ShortAddress
            // reads 3 until it is changed.
            ShortItem = new DXCVModel
            {
                Key = 1,
                Data = 3,
                Start = 0,
                Length = 7
            };
            // CV 17; the LongAddress getter uses only the field given by Start 0 and Length 6.
            HighItem = new DXCVModel
            {
                Key = 17,
                Start = 0,
                Length = 6
            };
            LowItem = new DXCVModel
            {
                Key = 18
            };
            // CV 29 in single-bit mode at bit 5, but IsLong reads and writes BoolValue rather than
            // that bit of Data.
            LongItem = new DXCVModel
            {
                Key = 29,
                Position = 5
            };
            ConsistItem = new DXCVModel
            {
                Key = 19,
            };
            // ConsistItem is not part of AddressItems, so it is subscribed on its own.
            ConsistItem.PropertyChanged += AddressData_PropertyChanged;

            foreach (var item in AddressItems)
            {
                item.PropertyChanged += AddressData_PropertyChanged;
            }



            // Function map in display order: two resource-named entries on CV 22 bits 0 and 1, F1
            // to F8 on CV 21 bits 0 to 7, F9 to F12 on CV 22 bits 2 to 5, then F13 to F68 on CVs
            // 281 to 287, for 70 entries in all. None of these entries is subscribed to the change
            // handler.
            List<DXCVModel> fs = new List<DXCVModel>();

            fs.Add(new DXCVModel
            {
                Key = 22,
                Position = 0,
                Name = FindTextResources("前灯"),

            });

            fs.Add(new DXCVModel
            {
                Key = 22,
                Position = 1,
                Name = FindTextResources("尾灯"),

            });

            for (int i = 0; i < 8; i++)
            {
                fs.Add(new DXCVModel
                {
                    Key = 21,
                    Position = Convert.ToByte(i),
                    Name = "F" + (i + 1)

                });
            }

            // i runs from 2 to 5, so the names run from F9 (2 + 7) to F12.
            for (int i = 2; i < 6; i++)
            {
                fs.Add(new DXCVModel
                {
                    Key = 22,
                    Position = Convert.ToByte(i),
                    Name = "F" + (i + 7)
                });
            }

            // fn carries on across both loops: CV 281 bit 0 is F13, CV 282 bit 0 is F21 and CV 287
            // bit 7 is F68.
            int fn = 13;
            for (ushort key = 281; key < 288; key++)
            {
                for (int position = 0; position < 8; position++)
                {
                    fs.Add(new DXCVModel
                    {
                        Key = key,
                        Position = Convert.ToByte(position),
                        Name = "F" + (fn++)
                    });
                }
            }

            Functions = fs.ToArray();



        }
        /// <summary>
        /// Translates a change on one wrapped CV item into notifications for the address properties
        /// derived from it. The high and low items notify only when Data changes, while LongItem
        /// and ShortItem notify on any property change. A consist change refreshes all three
        /// consist properties, because they share one byte.
        /// </summary>
        private void AddressData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            #region 长地址事件处理
            if (sender == HighItem || sender == LowItem)
            {
                if (e.PropertyName == nameof(HighItem.Data) || e.PropertyName == nameof(LowItem.Data))
                {
                    RaisePropertyChanged(nameof(LongAddress));
                }
            }
            else if (sender == LongItem)
            {
                RaisePropertyChanged(nameof(IsLong));
            }
            #endregion

            #region 短地址事件处理
            else if (sender == ShortItem)
            {
                RaisePropertyChanged(nameof(ShortAddress));
            }
            #endregion

            #region 引挂地址事件处理
            else if (sender == ConsistItem)
            {
                RaisePropertyChanged(nameof(IsReverse));
                RaisePropertyChanged(nameof(IsEnable));
                RaisePropertyChanged(nameof(ConsistAddress));
            }
            #endregion
        }

        public DXCVModel ShortItem { get; set; }
        public DXCVModel LowItem { get; set; }
        public DXCVModel HighItem { get; set; }
        public DXCVModel LongItem { get; set; }

        public DXCVModel ConsistItem { get; set; }

        /// <summary>
        /// Builds a new array on each read, so the array differs every time while the items inside
        /// are shared.
        /// </summary>
        public DXCVModel[] LongAddressItems
        {
            get { return new DXCVModel[] { HighItem, LowItem }; }
        }
        /// <summary>
        /// The constructor subscribes the change handler through this list.
        /// </summary>
        public DXCVModel[] AddressItems
        {
            get { return new DXCVModel[] { ShortItem, HighItem, LowItem, LongItem }; }
        }




        public bool IsLong
        {
            get { return LongItem.BoolValue; }
            set
            {
                LongItem.PropertyChanged -= AddressData_PropertyChanged;
                LongItem.BoolValue = value;
                LongItem.PropertyChanged += AddressData_PropertyChanged;
                RaisePropertyChanged(nameof(IsLong));
            }
        }

        /// <summary>
        /// Uses the whole Data byte of ShortItem without applying its Start and Length, so setting
        /// 5 stores 5.
        /// </summary>
        public byte ShortAddress
        {
            get { return ShortItem.Data; }
            set
            {
                ShortItem.PropertyChanged -= AddressData_PropertyChanged;
                ShortItem.Data = value;
                ShortItem.PropertyChanged += AddressData_PropertyChanged;
                RaisePropertyChanged(nameof(ShortAddress));
            }
        }
        public ushort LongAddress
        {
            // The getter weights HighItem's Start/Length field by 256 and adds LowItem.Data. The
            // setter splits the value into whole bytes: 1234 gives HighItem.Data 4 and
            // LowItem.Data 210, since 4 × 256 + 210 = 1234. Both handlers are detached first, so
            // only the explicit notification at the end is raised.
            get { return (ushort)(HighItem.Data.GetBits(HighItem.Start, HighItem.Length) * 256 + LowItem.Data); }
            set
            {
                HighItem.PropertyChanged -= AddressData_PropertyChanged;
                LowItem.PropertyChanged -= AddressData_PropertyChanged;
                HighItem.Data = (byte)(value / 256);
                LowItem.Data = (byte)(value % 256);
                HighItem.PropertyChanged += AddressData_PropertyChanged;
                LowItem.PropertyChanged += AddressData_PropertyChanged;
                RaisePropertyChanged(nameof(LongAddress));
            }
        }

        /// <summary>
        /// Enabled means the (0, 7) field read through GetBits is nonzero. The setter writes 1 or 0
        /// into that same field, so enabling replaces any stored consist address with 1 and
        /// disabling clears it. Both notifications follow because ConsistAddress changes as well.
        /// </summary>
        public bool IsEnable
        {
            get { return ConsistItem.Data.GetBits(0, 7)>0; }
            set
            {
                ConsistItem.PropertyChanged -= AddressData_PropertyChanged;
                ConsistItem.Data = ConsistItem.Data.SetBits(0, 7, (byte)(value ? 1 : 0));
                ConsistItem.PropertyChanged += AddressData_PropertyChanged;
                RaisePropertyChanged(nameof(IsEnable));
                RaisePropertyChanged(nameof(ConsistAddress));

            }
        }
        /// <summary>
        /// Uses bit 7 of the same CV 19 byte. With the handler detached, only IsReverse is raised
        /// here, not the three notifications the handler would raise.
        /// </summary>
        public bool IsReverse
        {
            get { return ConsistItem.Data.GetBit(7); }
            set
            {
                ConsistItem.PropertyChanged -= AddressData_PropertyChanged;
                ConsistItem.Data = ConsistItem.Data.SetBit(7, value);
                ConsistItem.PropertyChanged += AddressData_PropertyChanged;
                RaisePropertyChanged(nameof(IsReverse));
            }
        }
        /// <summary>
        /// Writing an address also changes IsEnable, because enablement is derived from this same
        /// field and 0 reads as disabled.
        /// </summary>
        public byte ConsistAddress
        {
            get { return ConsistItem.Data.GetBits(0, 7); }
            set
            {
                ConsistItem.PropertyChanged -= AddressData_PropertyChanged;
                ConsistItem.Data = ConsistItem.Data.SetBits(0, 7, value);
                ConsistItem.PropertyChanged += AddressData_PropertyChanged;
                RaisePropertyChanged(nameof(ConsistAddress));
                RaisePropertyChanged(nameof(IsEnable));
            }
        }
        #region 功能映射



        /// <summary>
        /// Set once by the constructor; each entry is a separate DXCVModel whose Data starts at 0.
        /// </summary>
        public DXCVModel[] Functions { get; set; }


        #endregion
    }
    /// <summary>
    /// One CV entry: Key is the CV number and Data its byte value, read either as a single bit
    /// (Position) or as a bit range (Start and Length). Mode records which reading applies; the
    /// constructors set it, and any later set of Start, Length or Position switches it again.
    /// BoolValue and Data are stored separately and do not update each other.
    /// </summary>
    public class DXCVModel : BaseViewModel
    {
        /// <summary>
        /// 基础模型类
        /// </summary>
        public DXCVModel()
        {

        }

        /// <summary>
        /// Sets Key only; Mode keeps its default value and Position keeps its default of 7.
        /// </summary>
        public DXCVModel(ushort key)
        {
            _key = key;
        }

        /// <summary>
        /// 多位
        /// </summary>
        /// <param name="key">CV编码</param>
        /// <param name="start">开始位置</param>
        /// <param name="length">总长度</param>

        public DXCVModel(ushort key, byte start, byte length)
        {
            _key = key;
            _length = length;
            _start = start;
            _operateMode = CVOperateMode.Bits;
        }

        /// <summary>
        /// 功能位
        /// </summary>
        /// <param name="name">功能名称</param>
        /// <param name="key">CV编码</param>
        /// <param name="position">位置</param>
        /// <param name="data">CV数据</param>

        public DXCVModel(string name, ushort key, byte position, byte data)
        {
            _name = name;
            _key = key;
            _position = position;
            _data = data;
            _operateMode = CVOperateMode.Bit;
        }

        /// <summary>
        /// 功能位
        /// </summary>
        /// <param name="key">CV编码</param>
        /// <param name="position">位置</param>

        public DXCVModel(ushort key, byte position)
        {
            _key = key;
            _position = position;
            _operateMode = CVOperateMode.Bit;
        }


        /// <summary>
        /// 操作位置
        /// </summary>
        public CVOperateMode Mode
        {
            get { return _operateMode; }
        }
        private CVOperateMode _operateMode;



        /// <summary>
        /// 功能名称
        /// </summary>
        public string Name
        {
            get { return _name; }
            set { RaisePropertyChanged(ref _name, value); }
        }
        private string _name;
        /// <summary>
        /// 从第多少位开始(0~7)
        /// </summary>
        public byte Start
        {
            get { return _start; }
            // Setting Start or Length after Position switches the item to Bits mode: ShortItem
            // sets Start and Length, while LongItem sets only Position.
            set { _operateMode = CVOperateMode.Bits; RaisePropertyChanged(ref _start, value); }
        }
        private byte _start;
        /// <summary>
        /// CV编号
        /// </summary>
        public ushort Key
        {
            get { return _key; }
            set { RaisePropertyChanged(ref _key, value); }
        }
        private ushort _key;
        /// <summary>
        /// 功能槽位置
        /// </summary>
        public byte Position
        {
            get { return _position; }
            set { _operateMode = CVOperateMode.Bit; RaisePropertyChanged(ref _position, value); }
        }
        /// <summary>
        /// Default bit 7 applies to items created without a position.
        /// </summary>
        private byte _position = 7;

        /// <summary>
        /// 长度
        /// </summary>
        public byte Length
        {
            get { return _length; }
            set { _operateMode = CVOperateMode.Bits; RaisePropertyChanged(ref _length, value); }
        }
        private byte _length = 1;

        /// <summary>
        /// CV数据
        /// </summary>
        public byte Data
        {
            get { return _data; }
            set { RaisePropertyChanged(ref _data, value); }
        }
        private byte _data;


        public bool BoolValue
        {
            get { return _boolValue; }
            set { RaisePropertyChanged(ref _boolValue, value); }
        }
        private bool _boolValue;

        public bool Main
        {
            get { return _main; }
            set { RaisePropertyChanged(ref _main, value); }
        }
        private bool _main;

        public ushort Address
        {
            get { return _address; }
            set { RaisePropertyChanged(ref _address, value); }
        }
        private ushort _address;

    }

    /// <summary>
    /// Sound slot CVs: 64 slots, each with a function CV and a volume CV, plus a decoder volume on
    /// CV 113.
    /// </summary>
    public class DXCVSoundModel : BaseViewModel
    {
        public DXCVModel[] Functions { get; set; }
        public DXCVModel[] Volumes { get; set; }

        /// <summary>
        /// Builds a new 128-element array on each read, with the 64 function items first and then
        /// the 64 volumes, so index i and index i + 64 belong to the same slot. Both arrays must be
        /// non-null, as the constructor leaves them.
        /// </summary>
        public DXCVModel[] Slots
        {
            get
            {
                List<DXCVModel> all = new List<DXCVModel>();

                foreach (var item in Functions)
                {
                    all.Add(item);
                }

                foreach (var item in Volumes)
                {
                    all.Add(item);
                }

                return all.ToArray();
            }
        }



        /// <summary>
        /// 背景声音音量
        /// </summary>
        public DXCVModel DecoderVolume
        {
            get { return _decoderVolume; }
            set { RaisePropertyChanged(ref _decoderVolume, value); }
        }
        /// <summary>
        /// Initialized before the constructor body runs, as a Key-only item for CV 113.
        /// </summary>
        private DXCVModel _decoderVolume = new DXCVModel(113);
        public DXCVSoundModel()
        {
            int count = 64;

            Functions = new DXCVModel[count];



            Volumes = new DXCVModel[count];
            for (int i = 0; i < count; i++)
            {
                // Function CVs run from 171 to 234 and volume CVs from 317 to 380: slot 1 (i = 0)
                // uses 171 and 317, and slot 64 uses 234 and 380.
                ushort key = Convert.ToUInt16(i + 171);
                ushort volumeKey = Convert.ToUInt16(i + 317);
                Functions[i] = new DXCVModel(key)
                {
                    Name = "Slot" + (i + 1)
                };
                Volumes[i] = new DXCVModel(volumeKey);
            }
        }
    }


}
