/*
 * Presents the volume, loop count and three file slots of one random sound entry as byte
 * properties. Each property forwards to Get_RandomSound_Value or Set_RandomSound_Value on the
 * owning SoundProject, passing the stored entry number and a column-name literal.
 */
namespace DorteLor
{
    /// <summary>
    /// Live view of one random sound entry in a SoundProject, selected by its row number; nothing
    /// is cached here.
    /// </summary>
    public class RandomSound
    {
        private SoundProject ssp;

        /// <summary>
        /// This is an integer entry number rather than a state string, passed as is on every
        /// access; no range check happens here.
        /// </summary>
        private int number;

        public byte Random_Sound_Volume
        {
            get { return ssp.Get_RandomSound_Value(number, "Random_Sound_Volume"); }
            set { ssp.Set_RandomSound_Value(number, "Random_Sound_Volume", value); }
        }

        /// <summary>
        /// The literal keeps the lower-case l and selects the value in SoundProject.
        /// </summary>
        public byte Random_loop_Count
        {
            get { return ssp.Get_RandomSound_Value(number, "Random_loop_Count"); }
            set { ssp.Set_RandomSound_Value(number, "Random_loop_Count", value); }
        }

        public byte File_0
        {
            get { return ssp.Get_RandomSound_Value(number, "File_0"); }
            set { ssp.Set_RandomSound_Value(number, "File_0", value); }
        }

        public byte File_1
        {
            get { return ssp.Get_RandomSound_Value(number, "File_1"); }
            set { ssp.Set_RandomSound_Value(number, "File_1", value); }
        }

        public byte File_2
        {
            get { return ssp.Get_RandomSound_Value(number, "File_2"); }
            set { ssp.Set_RandomSound_Value(number, "File_2", value); }
        }

        /// <summary>
        /// A null sp is not caught here; it fails on the first property access.
        /// </summary>
        public RandomSound(int num, SoundProject sp)
        {
            number = num;
            ssp = sp;
        }
    }
}
