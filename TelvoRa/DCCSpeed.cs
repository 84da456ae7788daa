namespace TelvoRa
{
    public enum DCC_SPEED_MODE { I_SPEED_128, DCCSPEED_28 = I_SPEED_128 }
    public enum DCC_SPEED_DIRECTION { I_FORWARD = 1, I_REVERSE = 0, DCCSPEED_FORWARD = I_FORWARD, DCCSPEED_REVERSE = I_REVERSE }

    public class DCCSpeed : BasePacket
    {
        public DCCSpeed(DCC_SPEED_MODE speedMode, DCC_SPEED_DIRECTION speedDir, byte speed) : base(2)
        {
            // A mode value not handled here leaves both bytes zero.
            switch(speedMode)
            {
                case DCC_SPEED_MODE.I_SPEED_128:
                    // With the next line the first byte is always 0x3F.
                    data[0] |= 0x20;                // Instruction group speed
                    data[0] |= 0x1F;                // 128 speed step mode in the instruction byte
                    data[1] = 0x00;                 // Reset the speed byte
                    data[1] |= (byte)((int)speedDir << 7);     // Direction is the 8th bit of the speed byte
                    // Speed is cut to 0 to 127, e.g. forward with speed 200 gives 0x80 | 0x48 =
                    // 0xC8.
                    data[1] |= (byte)(speed & 0x7F);           // Set and mask the speed in the speed byte
                    break;
            }
        }
    }
}
