/*
 * Holds a decoder's identity and run settings as DXCVModel entries tagged with keys, and turns
 * four identity entries into readable values. The constructor creates the entries for keys 8, 7,
 * 127 and 128 and attaches one change handler to each. When any of the four changes, the handler
 * recomputes the manufacturer name, the firmware byte, or the decoder type together with the
 * hardware version. The run settings are preset entries, several sharing key 29 or 28 and set
 * apart by Position. Switchs and Details return groups of entries as arrays built anew on every
 * read.
 */
using dorviRo.Utilities;

namespace dorviRo.Model
{
    public class DXDecoderModel : BaseViewModel
    {
        public DXDecoderModel()
        {
            #region CV

            // Details reads these four properties, so they must be set before the loop below. If
            // any were still null, attaching the handler would throw a NullReferenceException.
            FactoryItem = new DXCVModel { Key = 8 };
            FirmwareItem = new DXCVModel { Key = 7 };
            // ModeItem and HardwareItem feed DecoderType jointly, so a change to either one
            // recomputes both DecoderType and DecoderHardwareVersion.
            ModeItem = new DXCVModel { Key = 127 };
            HardwareItem = new DXCVModel { Key = 128 };

            // The handler is attached only to the four objects created just above. An object
            // assigned later through one of the public setters is not watched, so the derived
            // values no longer follow that slot.
            foreach (var item in Details)
            {
                item.PropertyChanged += DecoderType_PropertyChanged;
            }

            #endregion
        }

        /// <summary>
        /// Written by the change handler from the entries for keys 127 and 128; the worked example
        /// is at that calculation.
        /// </summary>
        private ushort _decoderType;
        /// <summary>
        /// 解码器类型
        /// </summary>
        public ushort DecoderType
        {
            get => _decoderType;
            set => RaisePropertyChanged(ref _decoderType, value, nameof(DecoderType));
        }

        /// <summary>
        /// Taken from the top three bits of the key 127 entry, so its value lies between 0 and 7.
        /// </summary>
        private byte _decoderHW;
        /// <summary>
        /// 硬件版本
        /// </summary>
        public byte DecoderHardwareVersion
        {
            get => _decoderHW;
            set => RaisePropertyChanged(ref _decoderHW, value, nameof(DecoderHardwareVersion));
        }

        /// <summary>
        /// Display name produced by GetManufacturerNumber from the key 8 entry. It stays null until
        /// that entry first raises a change.
        /// </summary>
        private string _factory;
        /// <summary>
        /// 生产厂商
        /// </summary>
        public string Factory
        {
            get => _factory;
            set => RaisePropertyChanged(ref _factory, value, nameof(Factory));
        }

        /// <summary>
        /// Copied unchanged from the key 7 entry's Data each time that entry raises a change.
        /// </summary>
        private byte _firmware;
        /// <summary>
        /// 固件版本
        /// </summary>
        public byte Firmware
        {
            get => _firmware;
            set => RaisePropertyChanged(ref _firmware, value, nameof(Firmware));
        }

        #region 运行设置

        /// <summary>
        /// Targets key 8, the same key FactoryItem reads, with Data preset to 8. It has no setter
        /// and is not part of Details, so it never triggers the change handler.
        /// </summary>
        private readonly DXCVModel _reset = new DXCVModel { Key = 8, Data = 8 };
        /// <summary>
        /// 解码器复位
        /// </summary>
        public DXCVModel Reset => _reset;

        /// <summary>
        /// LightSwitch, DCMode and TwoWay share key 29 at positions 1, 2 and 3. DXMotorModel puts
        /// its own entries on positions 0, 4 and 7 of the same key, so that key is spread across
        /// both models.
        /// </summary>
        private DXCVModel _lightSwitch = new DXCVModel { Key = 29, Position = 1, BoolValue = true };
        /// <summary>
        /// 灯光开关
        /// </summary>
        public DXCVModel LightSwitch
        {
            get => _lightSwitch;
            set => RaisePropertyChanged(ref _lightSwitch, value, nameof(LightSwitch));
        }

        private DXCVModel _dcMode = new DXCVModel { Key = 29, Position = 2, BoolValue = true };
        /// <summary>
        /// 电流模式
        /// </summary>
        public DXCVModel DCMode
        {
            get => _dcMode;
            set => RaisePropertyChanged(ref _dcMode, value, nameof(DCMode));
        }

        /// <summary>
        /// Only the key is set here; Position and BoolValue are left at their defaults.
        /// </summary>
        private DXCVModel _keepTime = new DXCVModel { Key = 11 };
        /// <summary>
        /// 电流维持时间
        /// </summary>
        public DXCVModel KeepTime
        {
            get => _keepTime;
            set => RaisePropertyChanged(ref _keepTime, value, nameof(KeepTime));
        }

        private DXCVModel _twoWay = new DXCVModel { Key = 29, Position = 3, BoolValue = true };
        /// <summary>
        /// 双向通讯
        /// </summary>
        public DXCVModel TwoWay
        {
            get => _twoWay;
            set => RaisePropertyChanged(ref _twoWay, value, nameof(TwoWay));
        }

        /// <summary>
        /// Built anew from the current field values on every read, so an entry swapped in through a
        /// setter shows up on the next read. No change notification is raised for Switchs itself.
        /// The order mixes TwoWay from key 29 with three entries from key 28.
        /// </summary>
        public DXCVModel[] Switchs => new[]
        {
        _twoWay,_active,_async,_sync
    };

        /// <summary>
        /// Active, Async and Sync share key 28 at positions 0, 1 and 2.
        /// </summary>
        private DXCVModel _active = new DXCVModel { Key = 28, Position = 0, BoolValue = true };
        /// <summary>
        /// 状态通讯
        /// </summary>
        public DXCVModel Active
        {
            get => _active;
            set => RaisePropertyChanged(ref _active, value, nameof(Active));
        }

        private DXCVModel _async = new DXCVModel { Key = 28, Position = 1, BoolValue = true };
        /// <summary>
        /// 异步通讯
        /// </summary>
        public DXCVModel Async
        {
            get => _async;
            set => RaisePropertyChanged(ref _async, value, nameof(Async));
        }

        private DXCVModel _sync = new DXCVModel { Key = 28, Position = 2, BoolValue = true };
        /// <summary>
        /// 同步通讯
        /// </summary>
        public DXCVModel Sync
        {
            get => _sync;
            set => RaisePropertyChanged(ref _sync, value, nameof(Sync));
        }

        #endregion

        #region CV 7/8/127/128

        /// <summary>
        /// 生产厂商
        /// </summary>
        public DXCVModel FactoryItem { get; set; }
        /// <summary>
        /// 固件
        /// </summary>
        public DXCVModel FirmwareItem { get; set; }
        /// <summary>
        /// 类型模式
        /// </summary>
        public DXCVModel ModeItem { get; set; }
        /// <summary>
        /// 硬件
        /// </summary>
        public DXCVModel HardwareItem { get; set; }

        /// <summary>
        /// 生产厂商编号
        /// </summary>
        /// <param name="cvValue"></param>
        /// <returns></returns>
        private string GetManufacturerNumber(byte cvValue)
        {
            // Maps the byte from the key 8 entry to a fixed display name by exact match. Values
            // without a case fall through to "Others", for example 0, 3 to 10, 16, 121, 137 or 166
            // to 169.
            switch (cvValue)
            {
                // Each case returns directly, so no case falls through to the next, and the order
                // of the cases does not change the result.
                case 1:
                    return "CML Electronics Limited";
                case 2:
                    return "Train Technology";
                case 11:
                    return "NCE Corporation (formerly North Coast Engineering)";
                case 12:
                    return "Wangrow Electronics";
                case 13:
                    return "Public Domain & Do-It-Yourself Decoders PSI –Dynatrol";
                case 14:
                    return "PSI –Dynatrol";
                case 15:
                    return "Ramfixx Technologies (Wangrow)";
                case 17:
                    return "Advance IC Engineering";
                case 18:
                    return "JMRI";
                case 19:
                    return "AMW";
                case 20:
                    return "T4T – Technology for Trains GmbH";
                case 21:
                    return "Kreischer Datentechnik";
                case 22:
                    return "KAM Industries";
                case 23:
                    return "S Helper Service";
                case 24:
                    return "MoBaTron.de";
                case 25:
                    return "Team Digital, LLC";
                case 26:
                    return "MBTronik – PiN GITmBH";
                case 27:
                    return "MTH Electric Trains, Inc.";
                case 28:
                    return "Heljan A/S";
                case 29:
                    return "Mistral Train Models";
                case 30:
                    return "Lanrotix 动芯";
                case 31:
                    return "Brelec";
                case 32:
                    return "Regal Way Co. Ltd";
                case 33:
                    return "Praecipuus";
                case 34:
                    return "Aristo-Craft Trains";
                case 35:
                    return "Electronik & Model Produktion";
                case 36:
                    return "DCCconcepts";
                case 37:
                    return "NAC Services, Inc";
                case 38:
                    return "Broadway Limited Imports, LLC";
                case 39:
                    return "Educational Computer, Inc.";
                case 40:
                    return "KATO Precision Models";
                case 41:
                    return "Passmann";
                case 42:
                    return "Digirails";
                case 43:
                    return "Ngineering";
                case 44:
                    return "SPROG-DCC";
                case 45:
                    return "ANE Model Co, Ltd";
                case 46:
                    return "GFB Designs";
                case 47:
                    return "Capecom";
                case 48:
                    return "Hornby Hobbies Ltd";
                case 49:
                    return "Joka Electronic";
                case 50:
                    return "N&Q Electronics";
                case 51:
                    return "DCC Supplies, Ltd";
                case 52:
                    return "Krois-Modell";
                case 53:
                    return "Rautenhaus Digital Vertrieb";
                case 54:
                    return "TCH Technology";
                case 55:
                    return "QElectronics GmbH";
                case 56:
                    return "LDH";
                case 57:
                    return "Rampino Elektronik";
                case 58:
                    return "KRES GmbH";
                case 59:
                    return "Tam Valley Depot";
                case 60:
                    return "Bluecher-Electronic";
                case 61:
                    return "TrainModules";
                case 62:
                    return "Tams Elektronik GmbH";
                case 63:
                    return "Noarail";
                case 64:
                    return "Digital Bahn";
                case 65:
                    return "Gaugemaster";
                case 66:
                    return "Railnet Solutions, LLC";
                case 67:
                    return "Heller Modenlbahn";
                case 68:
                    return "MAWE Elektronik";
                case 69:
                    return "E-Modell";
                case 70:
                    return "Rocrail";
                case 71:
                    return "New York Byano Limited";
                case 72:
                    return "MTB Model";
                case 73:
                    return "The Electric Railroad Company";
                case 74:
                    return "PpP Digital";
                case 75:
                    return "Digitools Elektronika, Kft";
                case 76:
                    return "Auvidel";
                case 77:
                    return "LS Models Sprl";
                case 78:
                    return "Tehnologistic (train-O-matic)";
                case 79:
                    return "Hattons Model Railways";
                case 80:
                    return "Spectrum Engineering";
                case 81:
                    return "GooVerModels";
                case 82:
                    return "HAG Modelleisenbahn AG";
                case 83:
                    return "JSS-Elektronic";
                case 84:
                    return "Railflyer Model Prototypes, Inc.";
                case 85:
                    return "Uhlenbrock GmbH";
                case 86:
                    return "Wekomm Engineering, GmbH";
                case 87:
                    return "RR-Cirkits";
                case 88:
                    return "HONS Model";
                case 89:
                    return "Pojezdy.EU";
                case 90:
                    return "Shourt Line";
                case 91:
                    return "Railstars Limited";
                case 92:
                    return "Tawcrafts";
                case 93:
                    return "Kevtronics cc";
                case 94:
                    return "Electroniscript, Inc.";
                case 95:
                    return "Sanda Kan Industrial, Ltd.";
                case 96:
                    return "PRICOM Design";
                case 97:
                    return "Doehler & Haas";
                case 98:
                    return "Harman DCC";
                case 99:
                    return "Lenz Elektronik GmbH";
                case 100:
                    return "Trenes Digitales";
                case 101:
                    return "Bachmann Trains";
                case 102:
                    return "Integrated Signal Systems";
                case 103:
                    return "Nagasue System Design Office";
                case 104:
                    return "TrainTech";
                case 105:
                    return "Computer Dialysis France";
                case 106:
                    return "Opherline1";
                case 107:
                    return "Phoenix Sound Systems, Inc.";
                case 108:
                    return "Nagoden";
                case 109:
                    return "Viessmann Modellspielwaren GmbH";
                case 110:
                    return "AXJ Electronics";
                case 111:
                    return "Haber & Koenig Electronics GmbH (HKE)";
                case 112:
                    return "LSdigital";
                case 113:
                    return "QS Industries (QSI)";
                case 114:
                    return "Benezan Electronics";
                case 115:
                    return "Dietz Modellbahntechnik";
                case 116:
                    return "MyLocoSound";
                case 117:
                    return "cT Elektronik";
                case 118:
                    return "MÜT GmbH";
                case 119:
                    return "W. S. Ataras Engineering";
                case 120:
                    return "csikos-muhely";
                case 122:
                    return "Berros";
                case 123:
                    return "Massoth Elektronik, GmbH";
                case 124:
                    return "DCC-Gaspar-Electronic";
                case 125:
                    return "ProfiLok Modellbahntechnik GmbH";
                case 126:
                    return "Möllehem Gårdsproduktion";
                case 127:
                    return "Atlas Model Railroad Products";
                case 128:
                    return "Frateschi Model Trains";
                case 129:
                    return "Digitrax";
                case 130:
                    return "cmOS Engineering";
                case 131:
                    return "Trix Modelleisenbahn";
                case 132:
                    return "ZTC";
                case 133:
                    return "Intelligent Command Control";
                case 134:
                    return "LaisDCC";
                case 135:
                    return "CVP Products";
                case 136:
                    return "NYRS";
                case 138:
                    return "Train ID Systems";
                case 139:
                    return "RealRail Effects";
                case 140:
                    return "Desktop Station";
                case 141:
                    return "Throttle-Up (Soundtraxx)";
                case 142:
                    return "SLOMO Railroad Models";
                case 143:
                    return "Model Rectifier Corp.";
                case 144:
                    return "DCC Train Automation";
                case 145:
                    return "Zimo Elektronik";
                case 146:
                    return "Rails Europ Express";
                case 147:
                    return "Umelec Ing. Buero";
                case 148:
                    return "BLOCKsignalling";
                case 149:
                    return "Rock Junction Controls";
                case 150:
                    return "Wm. K. Walthers, Inc.";
                case 151:
                    return "ESU Electronic Solutions Ulm GmbH";
                case 152:
                    return "Digi-CZ";
                case 153:
                    return "Train Control Systems";
                case 154:
                    return "Dapol Limited";
                case 155:
                    return "Gebr. Fleischmann GmbH & Co.";
                case 156:
                    return "Nucky";
                case 157:
                    return "Kuehn Ing.";
                case 158:
                    return "Fucik";
                case 159:
                    return "LGB (Ernst Paul Lehmann Patentwerk)";
                case 160:
                    return "MD Electronics";
                case 161:
                    return "Modelleisenbahn GmbH (formerly Roco)";
                case 162:
                    return "PIKO";
                case 163:
                    return "WP Railshops";
                case 164:
                    return "drM";
                case 165:
                    return "Model Electronic Railway Group";
                case 170:
                    return "AuroTrains";
                case 173:
                    return "Arnold – Rivarossi";
                case 186:
                    return "BRAWA Modellspielwaren GmbH & Co.";
                case 204:
                    return "Con-Com GmbH";
                case 225:
                    return "Blue Digital";
                case 238:
                    return "NMRA Reserved (for extended ID #’s)";
                // Also reached for every value from 239 to 255 and for each gap between the sparse
                // cases above 165.
                default:
                    return "Others";
            }
        }

        /// <summary>
        /// 厂商，固件，类型，硬件
        /// </summary>
        public DXCVModel[] Details => new[]
        {
        FactoryItem,FirmwareItem,ModeItem,HardwareItem
    };

        #endregion

        /// <summary>
        /// 解码器CV修改
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DecoderType_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any property change on these objects triggers a recompute, because e.PropertyName is
            // not checked. A change to ModeItem or HardwareItem always refreshes both derived
            // values at once.
            if (sender.Equals(ModeItem) || sender.Equals(HardwareItem))
            {
                // The low five bits of the key 127 entry form the high byte and the key 128 entry
                // forms the low byte. With ModeItem.Data 0x45 and HardwareItem.Data 0x10: 0x45 &
                // 0x1F = 5, and 5 * 256 + 16 = 1296 (0x0510). The largest possible result is 31 *
                // 256 + 255 = 8191, which fits in a ushort.
                DecoderType = (ushort)(((ModeItem.Data & 0x1F) * 256) + HardwareItem.Data);
                // The top three bits of the same byte give the version: 0x45 & 0xE0 = 0x40, and
                // 0x40 shifted right by 5 gives 2.
                DecoderHardwareVersion = (byte)((ModeItem.Data & 0xE0) >> 5);
            }
            else if (sender.Equals(FactoryItem))
            {
                // The name is looked up again on every change of the key 8 entry, so it always
                // follows that entry's current Data.
                Factory = GetManufacturerNumber(FactoryItem.Data);
            }
            else if (sender.Equals(FirmwareItem))
            {
                Firmware = FirmwareItem.Data;
            }
        }
    }
}
