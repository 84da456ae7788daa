/*
 * Presents eight file slots and four condition bytes of one motor sound state as byte properties.
 * Every get and set calls Get_MotoSound_Value or Set_MotoSound_Value on the owning SoundProject,
 * using the stored state string and a column-name literal. Changes therefore show at once in every
 * other view of the same state. The constructor is the only place the state and project are set.
 */
namespace DorteLor
{
    /// <summary>
    /// Live view of one motor sound state (M, S, C, D1-D9, A1-A9) in a SoundProject, selected by
    /// its State_Number; nothing is cached here.
    /// </summary>
    public class MotoSoundState
    {
        /// <summary>
        /// This is the project holding the values; no copy is kept in this object.
        /// </summary>
        private SoundProject ssp;

        /// <summary>
        /// It is passed unchanged on every access to select the state inside SoundProject.
        /// </summary>
        private string state;

        /// <summary>
        /// The string literal, not the property name, picks the value in SoundProject; the eight
        /// file slots differ only in that literal.
        /// </summary>
        public byte File_0
        {
            get { return ssp.Get_MotoSound_Value(state, "File_0"); }
            set { ssp.Set_MotoSound_Value(state, "File_0", value); }
        }

        public byte File_1
        {
            get { return ssp.Get_MotoSound_Value(state, "File_1"); }
            set { ssp.Set_MotoSound_Value(state, "File_1", value); }
        }

        public byte File_2
        {
            get { return ssp.Get_MotoSound_Value(state, "File_2"); }
            set { ssp.Set_MotoSound_Value(state, "File_2", value); }
        }

        public byte File_3
        {
            get { return ssp.Get_MotoSound_Value(state, "File_3"); }
            set { ssp.Set_MotoSound_Value(state, "File_3", value); }
        }

        public byte File_4
        {
            get { return ssp.Get_MotoSound_Value(state, "File_4"); }
            set { ssp.Set_MotoSound_Value(state, "File_4", value); }
        }

        public byte File_5
        {
            get { return ssp.Get_MotoSound_Value(state, "File_5"); }
            set { ssp.Set_MotoSound_Value(state, "File_5", value); }
        }

        public byte File_6
        {
            get { return ssp.Get_MotoSound_Value(state, "File_6"); }
            set { ssp.Set_MotoSound_Value(state, "File_6", value); }
        }

        public byte File_7
        {
            get { return ssp.Get_MotoSound_Value(state, "File_7"); }
            set { ssp.Set_MotoSound_Value(state, "File_7", value); }
        }

        /// <summary>
        /// Conditions use the same get/set pair as the file slots and differ only in the literal.
        /// </summary>
        public byte Condition_1
        {
            get { return ssp.Get_MotoSound_Value(state, "Condition_1"); }
            set { ssp.Set_MotoSound_Value(state, "Condition_1", value); }
        }

        public byte Condition_2
        {
            get { return ssp.Get_MotoSound_Value(state, "Condition_2"); }
            set { ssp.Set_MotoSound_Value(state, "Condition_2", value); }
        }

        public byte Condition_3
        {
            get { return ssp.Get_MotoSound_Value(state, "Condition_3"); }
            set { ssp.Set_MotoSound_Value(state, "Condition_3", value); }
        }

        public byte Condition_4
        {
            get { return ssp.Get_MotoSound_Value(state, "Condition_4"); }
            set { ssp.Set_MotoSound_Value(state, "Condition_4", value); }
        }

        /// <summary>
        /// Neither argument is checked; a null sp fails with NullReferenceException on the first
        /// property access, not here.
        /// </summary>
        public MotoSoundState(string state_number, SoundProject sp)
        {
            state = state_number;
            ssp = sp;
        }
    }
}
