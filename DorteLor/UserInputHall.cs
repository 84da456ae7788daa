/*
 * Exposes one user-sound row and one hall row of a SoundProject as properties, chosen by the two
 * row indexes given to the constructor. Nothing is cached: every get and set calls the project's
 * accessors at once, so values always reflect the project's current rows. User_Type and Reverse
 * share the stored User_Type byte: the low seven bits hold the type and bit 7 holds the reverse
 * flag.
 */
using System;

namespace DorteLor
{
    public class UserInputHall
    {
        private SoundProject project;

        private int userSoundRow;

        private int hallRow;

        public byte User_Type
        {
            get
            {
                // Masks off bit 7, e.g. a stored 0x83 reads as 3.
                return (byte)(project.Get_UserSound_Value(userSoundRow, "User_Type") & 0x7F);
            }
            set
            {
                // Keeps the stored bit 7 and replaces the low bits with value, e.g. a stored 0x83
                // and a value of 5 give 0x85. The value is not masked, so a value with bit 7 set
                // also sets Reverse.
                project.Set_UserSound_Value(userSoundRow, "User_Type", Convert.ToByte((project.Get_UserSound_Value(userSoundRow, "User_Type") & (1 << 7)) | value));
            }
        }

        public byte User_Volume
        {
            get
            {
                return project.Get_UserSound_Value(userSoundRow, "User_Volume");
            }
            set
            {
                project.Set_UserSound_Value(userSoundRow, "User_Volume", value);
            }
        }

        public bool Reverse
        {
            get
            {
                return (project.Get_UserSound_Value(userSoundRow, "User_Type") & (1 << 7)) == (1 << 7);
            }
            set
            {
                // Sets or clears only bit 7: a stored 0x03 becomes 0x83 when true, and 0x83
                // becomes 0x03 when false.
                project.Set_UserSound_Value(userSoundRow, "User_Type", Convert.ToByte(value ? project.Get_UserSound_Value(userSoundRow, "User_Type") | (1 << 7) : project.Get_UserSound_Value(userSoundRow, "User_Type") & 0x7F));
            }
        }

        public byte File_0
        {
            get { return project.Get_UserSound_Value(userSoundRow, "File_0"); }
            set { project.Set_UserSound_Value(userSoundRow, "File_0", value); }
        }

        public byte File_1
        {
            get { return project.Get_UserSound_Value(userSoundRow, "File_1"); }
            set { project.Set_UserSound_Value(userSoundRow, "File_1", value); }
        }

        public byte File_2
        {
            get { return project.Get_UserSound_Value(userSoundRow, "File_2"); }
            set { project.Set_UserSound_Value(userSoundRow, "File_2", value); }
        }

        /// <summary>
        /// The speed limits come from the hall row, not the user-sound row.
        /// </summary>
        public byte Speed_Limit_Min
        {
            get { return project.Get_UserSoundHall_Value(hallRow, "Speed_Limit_Min"); }
            set { project.Set_UserSoundHall_Value(hallRow, "Speed_Limit_Min", value); }
        }

        public byte Speed_Limit_Max
        {
            get { return project.Get_UserSoundHall_Value(hallRow, "Speed_Limit_Max"); }
            set { project.Set_UserSoundHall_Value(hallRow, "Speed_Limit_Max", value); }
        }

        public UserInputHall(int userSoundRow, int hallRow, SoundProject project)
        {
            this.userSoundRow = userSoundRow;
            this.hallRow = hallRow;
            this.project = project;
        }
    }
}
