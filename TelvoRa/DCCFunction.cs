namespace TelvoRa {
    public enum DCC_FUNCTION_GROUP { I_F00_04, I_F05_08, I_F09_12, I_F13_20, I_F21_28, F0_F4 = I_F00_04, F5_F8 = I_F05_08 }

    public class DCCFunction : BasePacket {
        /// <summary>
        /// The base two-byte buffer stays only for a group value not listed below; each listed
        /// group gets a new zeroed array. A null functions array throws when its length is read.
        /// </summary>
        public DCCFunction(DCC_FUNCTION_GROUP group, bool[] functions) : base(2) {

            switch (group) {
                case DCC_FUNCTION_GROUP.I_F00_04: data = new byte[1]; break;
                case DCC_FUNCTION_GROUP.I_F05_08: 
                case DCC_FUNCTION_GROUP.I_F09_12: data = new byte[1]; break;
                case DCC_FUNCTION_GROUP.I_F13_20: 
                case DCC_FUNCTION_GROUP.I_F21_28: data = new byte[2]; break;
            }

            // A functions array shorter than the group needs leaves every function bit clear, but
            // the instruction bits are still set.
            switch (group) {
                default: break;
                case DCC_FUNCTION_GROUP.I_F00_04:
                    // On a fresh zero byte this gives 0x80. The mask on the next line keeps the
                    // top three bits, so the result is still 0x80 before the function bits are
                    // added.
                    data[0] = data[0] |= 0x80;      // Instruction group function F00--F04
                    data[0] = data[0] &= 0xE0;      // Remove the current function group from the instruction byte
                    if (functions.Length >= 5) {
                        // F00 takes bit 4 here, and F01 to F04 fill bits 0 to 3 in
                        // array order.
                        data[0] |= (byte)(functions[0] ? 0x10 : 0x00); // Function F00 in the instruction byte
                        data[0] |= (byte)(functions[1] ? 0x01 : 0x00); // Function F01 in the instruction byte
                        data[0] |= (byte)(functions[2] ? 0x02 : 0x00); // Function F02 in the instruction byte
                        data[0] |= (byte)(functions[3] ? 0x04 : 0x00); // Function F03 in the instruction byte
                        data[0] |= (byte)(functions[4] ? 0x08 : 0x00); // Function F04 in the instruction byte
                    }
                    break;
                case DCC_FUNCTION_GROUP.I_F05_08:
                    // Together with the next line the byte is 0xB0 before the function bits; F05
                    // to F08 then use the low four bits.
                    data[0] = data[0] |= 0xA0;      // Instruction group function F05--F08
                    data[0] = data[0] |= 0x10;      // Select the F05--F08 sub group in the instruction byte
                    if (functions.Length >= 4) {
                        data[0] |= (byte)(functions[0] ? 0x01 : 0x00); // Function F05 in the instruction byte
                        data[0] |= (byte)(functions[1] ? 0x02 : 0x00); // Function F06 in the instruction byte
                        data[0] |= (byte)(functions[2] ? 0x04 : 0x00); // Function F07 in the instruction byte
                        data[0] |= (byte)(functions[3] ? 0x08 : 0x00); // Function F08 in the instruction byte
                    }
                    break;
                case DCC_FUNCTION_GROUP.I_F09_12:
                    // ORing 0x00 on the next line leaves this at 0xA0, so only that cleared bit
                    // sets this group apart from F05 to F08.
                    data[0] = data[0] |= 0xA0;      // Instruction group function F09--F12
                    data[0] = data[0] |= 0x00;      // Select the F09--F12 sub group in the instruction byte
                    if (functions.Length >= 4) {
                        data[0] |= (byte)(functions[0] ? 0x01 : 0x00); // Function F09 in the instruction byte
                        data[0] |= (byte)(functions[1] ? 0x02 : 0x00); // Function F10 in the instruction byte
                        data[0] |= (byte)(functions[2] ? 0x04 : 0x00); // Function F11 in the instruction byte
                        data[0] |= (byte)(functions[3] ? 0x08 : 0x00); // Function F12 in the instruction byte
                    }
                    break;
                case DCC_FUNCTION_GROUP.I_F13_20:
                    // Together with the next line the first byte is 0xDE. The eight flags go into
                    // the second byte, lowest bit first.
                    data[0] = data[0] |= 0xC0;      // Instruction group function F13--F20
                    data[0] = data[0] |= 0x1E;      // Select the F13--F20 sub group in instruction byte 1
                    data[1] = 0x00;                 // Reset byte 2
                    if (functions.Length >= 8) {
                        data[1] |= (byte)(functions[0] ? 0x01 : 0x00); // Function F13 in byte 2
                        data[1] |= (byte)(functions[1] ? 0x02 : 0x00); // Function F14 in byte 2
                        data[1] |= (byte)(functions[2] ? 0x04 : 0x00); // Function F15 in byte 2
                        data[1] |= (byte)(functions[3] ? 0x08 : 0x00); // Function F16 in byte 2
                        data[1] |= (byte)(functions[4] ? 0x10 : 0x00); // Function F17 in byte 2
                        data[1] |= (byte)(functions[5] ? 0x20 : 0x00); // Function F18 in byte 2
                        data[1] |= (byte)(functions[6] ? 0x40 : 0x00); // Function F19 in byte 2
                        data[1] |= (byte)(functions[7] ? 0x80 : 0x00); // Function F20 in byte 2
                    }
                    break;
                case DCC_FUNCTION_GROUP.I_F21_28:
                    // Together with the next line the first byte is 0xDF. Only the last bit
                    // differs from the F13 to F20 group.
                    data[0] = data[0] |= 0xC0;      // Instruction group function F21--F28
                    data[0] = data[0] |= 0x1F;      // Select the F21--F28 sub group in instruction byte 1
                    data[1] = 0x00;                 // Reset byte 2
                    if (functions.Length >= 8) {
                        data[1] |= (byte)(functions[0] ? 0x01 : 0x00); // Function F21 in byte 2
                        data[1] |= (byte)(functions[1] ? 0x02 : 0x00); // Function F22 in byte 2
                        data[1] |= (byte)(functions[2] ? 0x04 : 0x00); // Function F23 in byte 2
                        data[1] |= (byte)(functions[3] ? 0x08 : 0x00); // Function F24 in byte 2
                        data[1] |= (byte)(functions[4] ? 0x10 : 0x00); // Function F25 in byte 2
                        data[1] |= (byte)(functions[5] ? 0x20 : 0x00); // Function F26 in byte 2
                        data[1] |= (byte)(functions[6] ? 0x40 : 0x00); // Function F27 in byte 2
                        data[1] |= (byte)(functions[7] ? 0x80 : 0x00); // Function F28 in byte 2
                    }
                    break;
            }
        }
    }
}
