namespace DorteLor
{
    public enum DECODER_TYPE
    {
        DCC_5303 = 0,
        DCC_5313 = 1,
        DCC_5315 = 2,
        DCC_5323 = 3,
        /// <summary>
        /// The sound types of the two .dxsp modules (Decoder_Module.Txd and TC).
        /// </summary>
        Txd_Sound = DCC_5323,
        TC_Sound = DCC_5313
    }

    public enum Decoder_Module : ushort
    {
        DCC5303 = 5303,
        DCC5315 = 5315,
        DCC5313 = 5313,
        DCC5323 = 5323,
        DCC6003 = 6003,
        DCC6005 = 6005,
        DCC6006 = 6006,
        DCC6008 = 6008,
        DCC6201 = 6201,
        DCC8003 = 8003,
        DCC8004 = 8004,
        DCC8005 = 8005,
        DCC8006 = 8006,
        DCC8008 = 8008,
        /// <summary>
        /// G8005A is the chip button whose TabIndex is 8005. Txd and TC are the modules kept as
        /// .dxsp SoundProjects: 5323, the 53xx chip offered, and 5313, the 53xx default that
        /// SoundProject opens any other 53xx file as.
        /// </summary>
        G8005A = DCC8005,
        Txd = DCC5323,
        TC = DCC5313
    }

    /// <summary>
    /// DIESEL and ELECTRIC share the value 1, so they cannot be told apart once stored.
    /// </summary>
    public enum ENGINE_TYPE : byte
    {
        STEAM = 0,
        DIESEL = 1,
        ELECTRIC = 1,
        OTHER = 9,
        DV = DIESEL,
        Steam = STEAM
    }

    public enum Engine_Type : byte
    {
        STEAM = 0,
        DIESEL = 1,
        ELECTRIC = 1,
        OTHER = 9,
        Steam = STEAM,
        Diesel_Electric = DIESEL,
        ET_STEAM = STEAM,
        ET_DIESEL_ELEC = DIESEL
    }

    /// <summary>
    /// Flash sizes in bytes; DCC256 is 33554432, which is 32 MiB.
    /// </summary>
    public enum Flash_Size : uint
    {
        DCC256 = 33554432,
        DCC128 = 16777216,
        DCC64 = 8388608,
        DCC32 = 4194304
    }

    /// <summary>
    /// Slot counts available per decoder.
    /// </summary>
    public enum SLOT_SIZE
    {
        SIZE_16 = 16,
        SIZE_32 = 32,
        SIZE_64 = 64
    }
}
