namespace DorteLor
{
    /// <summary>
    /// One row of a SoundProject's Random_CV_Table, copied out by SoundProject.RandomCV.
    /// </summary>
    public class RandomCV
    {
        public ushort CV_Address { get; set; }

        public byte CV_Value { get; set; }
    }
}
