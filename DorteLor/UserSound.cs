/*
 * Exposes one user-sound row of a SoundProject, chosen by the number given to the constructor, as
 * typed properties. Each get and set goes straight to the project's accessors with the column name
 * and holds no value of its own. Byte columns use Get/Set_UserSound_Value, and Name uses the
 * string pair Get/Set_UserSound_SValue on User_Function_Name.
 */
namespace DorteLor
{
    public class UserSound
    {
        private SoundProject ssp;

        private int number;

        /// <summary>
        /// Unlike UserInputHall.User_Type, this reads and writes the whole byte with bit 7
        /// included, e.g. a stored 0x83 reads as 0x83.
        /// </summary>
        public byte User_Type
        {
            get
            {
                return ssp.Get_UserSound_Value(number, "User_Type");
            }
            set
            {
                ssp.Set_UserSound_Value(number, "User_Type", value);
            }
        }

        public byte User_Volume
        {
            get
            {
                return ssp.Get_UserSound_Value(number, "User_Volume");
            }
            set
            {
                ssp.Set_UserSound_Value(number, "User_Volume", value);
            }
        }

        public byte User_Label
        {
            get
            {
                return ssp.Get_UserSound_Value(number, "User_Label");
            }
            set
            {
                ssp.Set_UserSound_Value(number, "User_Label", value);
            }
        }

        public string Name
        {
            get
            {
                return ssp.Get_UserSound_SValue(number, "User_Function_Name");
            }
            set
            {
                ssp.Set_UserSound_SValue(number, "User_Function_Name", value);
            }
        }

        public byte File_0
        {
            get { return ssp.Get_UserSound_Value(number, "File_0"); }
            set { ssp.Set_UserSound_Value(number, "File_0", value); }
        }

        public byte File_1
        {
            get { return ssp.Get_UserSound_Value(number, "File_1"); }
            set { ssp.Set_UserSound_Value(number, "File_1", value); }
        }

        public byte File_2
        {
            get { return ssp.Get_UserSound_Value(number, "File_2"); }
            set { ssp.Set_UserSound_Value(number, "File_2", value); }
        }

        /// <summary>
        /// Only stores the index and the project; the row is not read until a property is used.
        /// </summary>
        public UserSound(int num, SoundProject sp)
        {
            number = num;
            ssp = sp;
        }
    }
}
