namespace DorteLor.Data.Enums
{
    /// <summary>
    /// Underlying values are the module numbers themselves.
    /// </summary>
    public enum DecoderModule : ushort
    {
        Dcc5303 = 5303,
        Dcc5315 = 5315,
        Dcc5313 = 5313,
        Dcc5323 = 5323,
        Dcc6003 = 6003,
        Dcc6005 = 6005,
        Dcc6006 = 6006,
        Dcc6008 = 6008,
        Dcc6201 = 6201,
        Dcc8003 = 8003,
        Dcc8004 = 8004,
        Dcc8005 = 8005,
        Dcc8006 = 8006,
        Dcc8008 = 8008,
        /// <summary>
        /// The two choices of the new-file dialog, as in SelectTypeWindow: WT32 is the 5323 chip
        /// (engine type chosen), DCC the 8005 chip (hardware version 1).
        /// </summary>
        WT32 = Dcc5323,
        DCC = Dcc8005
    }

}
