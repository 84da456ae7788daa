namespace EvneVia
{
    /// <summary>
    /// 0x02, 0x03, 0x09 and 0x0A are not assigned. T_UPDATE_NOTHING (0x0F) also defines
    /// _DXDCNET_CONFIG_COMMAND.DEVICE_REBOOT.
    /// </summary>
    public enum _DXDCNET_UPDATE_MODE : byte
    {
        T_UPDATE_SELF = 0x00,
        T_UPDATE_SELF_BOOT = 0x01,

        T_UPDATE_DECODER_MCU_PART = 0x04,
        T_UPDATE_DECODER_MCU_MAIN = 0x05,

        T_UPDATE_DECODER_FLASH = 0x06,
        T_UPDATE_DECODER_FLASH_ERASE = 0x07,
        T_UPDATE_DECODER_FLASH_LONG = 0x08,
        T_UPDATE_DECODER_FLASH_RAILCOM = 0x0B,
        T_UPDATE_NOTHING = 0x0F,
    }
}
