/*
 * Byte codes for programming-track or main-track targets. Codes 0x04 and 0x05 have no name, and
 * the main-track codes 6 and 7 feed the operation enum.
 */
namespace EvneVia
{
    public enum _DXDCNET_PROGRAMMER_TRACK : byte
    {
        T_PROGRAM_TRACK_FUNCTION_DECODER = 0x00,
        T_PROGRAM_TRACK_ACCESSORY_DECODER = 0x01,
        T_PROGRAM_TRACK_RAILCOM = 0x02,
        T_PROGRAM_TRACK_DECODER_MAC = 0x03,

        T_MAIN_TRACK_FUNCTION_DECODER = 0x06,
        T_MAIN_TRACK_ACCESSORY_DECODER = 0x07,
    }
}
