/*
 * Wraps an AUX_Config_Type and exposes its packed byte fields as bindable properties. Each getter
 * masks out one bit field. Each setter clears that field and then ORs in the new value, so the
 * other bits stay as they were. Several properties overlap on function_mode: bit 7 is IOIsChecked,
 * bit 6 is InputLevel, bits 5–4 are InputMode and bits 3–0 are InputEventReg, while OutMode covers
 * bits 6–0. function_effect and function_limit each split into a flag in bit 7 and a 7-bit value.
 * Callers read the edited configuration back through get_Config.
 */
using System;
using DorteLor.Data.Repositories;
using System.ComponentModel;

namespace dorviRo.Windows
{
    public class AUXConfigModel : INotifyPropertyChanged
    {
        //定义一個對系統規格檢視表資料型態的結構
        private AUX_Config_Type aUX_Config_Type;
        public AUX_Config_Type get_Config
        {
            get { return aUX_Config_Type; }
        }
        public bool IOIsChecked
        {
            get
            {
                // Example: function_mode 0xC5 has bit 7 set, so the getter returns true.
                return ((aUX_Config_Type.function_mode & 0x80) > 0);
            }
            set
            {
                if (value)
                {
                    aUX_Config_Type.function_mode |= 0x80;

                }
                else
                {
                    // ANDing with 0x7F clears only bit 7; for example 0xC5 becomes 0x45.
                    aUX_Config_Type.function_mode &= 0x7F;
                }
                OnPropertyChanged("IOIsChecked");
            }
        }

        public bool InputLevel
        {
            get
            {
                return ((aUX_Config_Type.function_mode & 0x40) > 0);
            }
            set
            {
                if (value)
                {
                    aUX_Config_Type.function_mode |= 0x40;

                }
                else
                {
                    // 0xBF clears only bit 6 and keeps the other seven bits.
                    aUX_Config_Type.function_mode &= 0xBF;
                }
                OnPropertyChanged("InputLevel");
            }
        }

        public int InputMode
        {
            get
            {
                // Yields 0–3; for example 0x25 & 0x30 = 0x20, and shifting that right by 4 gives
                // 2.
                return Convert.ToInt32((aUX_Config_Type.function_mode & 0x30) >> 4);
            }
            set
            {
                aUX_Config_Type.function_mode &= 0xCF;
                // value % 4 keeps the result in two bits: 6 becomes 2, which is written as 0x20. A
                // negative value stays negative after %, so Convert.ToByte throws
                // OverflowException.
                aUX_Config_Type.function_mode |= Convert.ToByte((Convert.ToByte((value % 4)) << 4));
                OnPropertyChanged("InputMode");
            }
        }

        public byte OutMode
        {
            get { 
                // These seven bits overlap InputLevel, InputMode and InputEventReg; the setter
                // keeps bit 7 (IOIsChecked) intact.
                return Convert.ToByte(aUX_Config_Type.function_mode & 0x7f);
            }
            set 
            { 
                aUX_Config_Type.function_mode &= 0x80;
                aUX_Config_Type.function_mode |= Convert.ToByte((value & 0x7f));
            }
        }

        public int InputEventReg
        {
            get{
                return Convert.ToInt32(aUX_Config_Type.function_mode & 0x0f);
            }
            set
            {
                aUX_Config_Type.function_mode &= 0xf0;
                // value % 16 wraps into the low nibble, so 18 is stored as 2. A negative value
                // makes Convert.ToByte throw.
                aUX_Config_Type.function_mode |= Convert.ToByte((value % 16));
                OnPropertyChanged("InputEventReg");
            }
        }

        public bool OutputAnalogOn
        {
            get
            {
                return ((aUX_Config_Type.function_effect & 0x80) > 0);
            }
            set
            {
                if (value)
                {
                    aUX_Config_Type.function_effect |= 0x80;

                }
                else
                {
                    aUX_Config_Type.function_effect &= 0x7F;
                }
                OnPropertyChanged("OutputAnalogOn");
            }
        }

        public byte OutEffect
        {
            get 
            {
                // The low seven bits form the value, and bit 7 is left to OutputAnalogOn.
                return Convert.ToByte((aUX_Config_Type.function_effect & 0x7f));
            }
            set 
            {
                aUX_Config_Type.function_effect &= 0x80;
                aUX_Config_Type.function_effect |= Convert.ToByte(value & 0x7f);
            }
        }

        public bool OutputLevel
        {
            get
            {
                return ((aUX_Config_Type.function_limit & 0x80) > 0);
            }
            set
            {
                if (value)
                {
                    aUX_Config_Type.function_limit |= 0x80;

                }
                else
                {
                    aUX_Config_Type.function_limit &= 0x7F;
                }
                OnPropertyChanged("OutputLevel");
            }
        }

        public int OutputLimit
        {
            get{
                return Convert.ToInt32(aUX_Config_Type.function_limit & 0x7f);
            }
            set
            {
                aUX_Config_Type.function_limit &= 0x80;
                // Masking keeps values in the range 0–127; for example 200 (0xC8) becomes 72
                // (0x48). A negative int also masks to a non-negative value, so this setter does
                // not throw.
                aUX_Config_Type.function_limit |= Convert.ToByte(value&0x7f);
                OnPropertyChanged("OutputLimit");
            }
        }

        public byte OutAnd
        {
            // Passes the whole byte through with no masking.
            get { return aUX_Config_Type.function_and; }
            set { aUX_Config_Type.function_and = value; }
        }

        public byte OutOr
        {
            get { return aUX_Config_Type.function_or; }
            set { aUX_Config_Type.function_or = value; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // With no handler attached, the null-conditional call simply does nothing.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public AUXConfigModel(AUX_Config_Type config)
        {
            // Every property reads and writes this stored configuration.
            aUX_Config_Type = config;
        }
    }
}
