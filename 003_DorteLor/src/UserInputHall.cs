using System;

namespace DorteLor
{
    /// <summary>
    /// Live view of one user sound entry in a SoundProject; every property reads or writes the
    /// project on each access and nothing is cached here.
    /// </summary>
    public class UserInputHall
    {
        private SoundProject ssp;

        private int number1;

        private int number2;

        /// <summary>
        /// The stored User_Type byte packs two values: bits 0-6 are the type and bit 7 is the
        /// Reverse flag.
        /// </summary>
        public byte User_Type
        {
            get
            {
                return (byte)(ssp.Get_UserSound_Value(number1, "User_Type") & 0x7F);
            }
            set
            {
                // Keeps the current bit 7 and ORs in value, so value must be 0-127; e.g. stored
                // 0x80 with value 0x03 gives 0x83.
                ssp.Set_UserSound_Value(number1, "User_Type", Convert.ToByte((ssp.Get_UserSound_Value(number1, "User_Type") & (1 << 7)) | value));
            }
        }

        public byte User_Volume
        {
            get
            {
                return ssp.Get_UserSound_Value(number1, "User_Volume");
            }
            set
            {
                ssp.Set_UserSound_Value(number1, "User_Volume", value);
            }
        }

        public bool Reverse
        {
            get
            {
                return (ssp.Get_UserSound_Value(number1, "User_Type") & (1 << 7)) == (1 << 7);
            }
            set
            {
                ssp.Set_UserSound_Value(number1, "User_Type", Convert.ToByte(value ? ssp.Get_UserSound_Value(number1, "User_Type") | (1 << 7) : ssp.Get_UserSound_Value(number1, "User_Type") & 0x7F));
            }
        }

        public byte File_0
        {
            get { return ssp.Get_UserSound_Value(number1, "File_0"); }
            set { ssp.Set_UserSound_Value(number1, "File_0", value); }
        }

        public byte File_1
        {
            get { return ssp.Get_UserSound_Value(number1, "File_1"); }
            set { ssp.Set_UserSound_Value(number1, "File_1", value); }
        }

        public byte File_2
        {
            get { return ssp.Get_UserSound_Value(number1, "File_2"); }
            set { ssp.Set_UserSound_Value(number1, "File_2", value); }
        }

        public byte Speed_Limit_Min
        {
            get { return ssp.Get_UserSoundHall_Value(number2, "Speed_Limit_Min"); }
            set { ssp.Set_UserSoundHall_Value(number2, "Speed_Limit_Min", value); }
        }

        public byte Speed_Limit_Max
        {
            get { return ssp.Get_UserSoundHall_Value(number2, "Speed_Limit_Max"); }
            set { ssp.Set_UserSoundHall_Value(number2, "Speed_Limit_Max", value); }
        }

        public UserInputHall(int num1, int num2, SoundProject sp)
        {
            number1 = num1;
            number2 = num2;
            ssp = sp;
        }
    }
}
