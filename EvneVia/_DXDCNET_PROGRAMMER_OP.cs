namespace EvneVia
{
    /// <summary>
    /// The values mirror _DXDCNET_PROGRAMMER_TRACK by number.
    /// </summary>
    public enum _DXDCNET_PROGRAMMER_OP
    {
        T_PROGRAM_TRACK_LOCO = 0,
        T_PROGRAM_TRACK_ACCESSORY = 1,
        T_DECODER_MAC = 3,
        T_MAIN_TRACK_LOCO = 6,
        T_MAIN_TRACK_ACCESSORY = 7,
    }
}
