/*
 * Integer programming operations. Value 3 comes from the DC power mode, and 6 and 7 come from the
 * main-track decoder codes, so editing those enums changes these values.
 */
namespace EvneVia
{
    public enum _DXDCNET_PROGRAMMER_OP
    {
        T_PROGRAM_TRACK_LOCO = 0,
        T_PROGRAM_TRACK_ACCESSORY = 1,
        T_DECODER_MAC = (int)_DXDCNET_POWER_MODE.DC, // 3
        T_MAIN_TRACK_LOCO = (int)_DXDCNET_PROGRAMMER_TRACK.T_MAIN_TRACK_FUNCTION_DECODER, //6 
        T_MAIN_TRACK_ACCESSORY = (int)_DXDCNET_PROGRAMMER_TRACK.T_MAIN_TRACK_ACCESSORY_DECODER, // 7
    }
}
