/*
 * Programmer reply codes: busy, overload, no acknowledgement, acknowledgement, no power and no
 * loco. Bytes 0x05 and 0x06 have no name.
 */
namespace EvneVia
{
    public enum _DXDCNET_PROGRAMMER_ACK_MODE : byte
    {
        T_PROGRAMMER_BUSY = 0x00,
        T_PROGRAMMER_OVERLOAD = 0x01,
        T_PROGRAMMER_NOACK = 0x02,
        T_PROGRAMMER_ACK = 0x03,
        T_PROGRAMMER_NOPOWER = 0x04,
        T_PROGRAMMER_NOLOC = 0x07,
    }
}
