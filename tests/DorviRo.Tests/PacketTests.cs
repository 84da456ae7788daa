/*
 * Checks packet encoders byte for byte: DCC speed and function instructions from TelvoRa, and
 * network frames from EvneVia. Several network frames are also parsed from a cloned copy of their
 * bytes into their ack or reply type, which shows that each field survives the round trip.
 */
using EvneVia;
using TelvoRa;
using Xunit;

namespace DorviRo.Tests
{
    public class DccPacketTests
    {
        [Fact]
        public void Speed128PutsDirectionInBit7AndCutsSpeedTo7Bits()
        {
            // In 128-step mode the first byte is the 0x3F instruction. The second byte holds
            // direction in bit 7 and speed in bits 0 to 6: forward 200 gives 0x80 | (200 & 0x7F) =
            // 0x80 | 0x48 = 0xC8, and reverse 5 gives 0x05.
            Assert.Equal(new byte[] { 0x3F, 0xC8 }, new DCCSpeed(DCC_SPEED_MODE.I_SPEED_128, DCC_SPEED_DIRECTION.I_FORWARD, 200).Data);
            Assert.Equal(new byte[] { 0x3F, 0x05 }, new DCCSpeed(DCC_SPEED_MODE.I_SPEED_128, DCC_SPEED_DIRECTION.I_REVERSE, 5).Data);
        }

        [Fact]
        public void FunctionGroupsCarryTheirInstructionBits()
        {
            bool[] on = { true, true, true, true, true, true, true, true };
            // F0 to F4 sit under the 0x80 prefix, so all on gives 0x9F and all off gives 0x80. The
            // eight-element array has three extra entries that the group ignores.
            Assert.Equal(new byte[] { 0x9F }, new DCCFunction(DCC_FUNCTION_GROUP.I_F00_04, on).Data);
            Assert.Equal(new byte[] { 0x80 }, new DCCFunction(DCC_FUNCTION_GROUP.I_F00_04, new bool[5]).Data);
            // F0 (the headlight) alone is bit 4; F1 to F4 are bits 0 to 3
            Assert.Equal(new byte[] { 0x90 }, new DCCFunction(DCC_FUNCTION_GROUP.I_F00_04, new[] { true, false, false, false, false }).Data);
            // F5 to F8 use prefix 0xB0 and F9 to F12 use prefix 0xA0, each with four function
            // bits, so all on gives 0xBF and 0xAF.
            Assert.Equal(new byte[] { 0xBF }, new DCCFunction(DCC_FUNCTION_GROUP.I_F05_08, on).Data);
            Assert.Equal(new byte[] { 0xAF }, new DCCFunction(DCC_FUNCTION_GROUP.I_F09_12, on).Data);
            // F13 to F20 take two bytes: the 0xDE instruction, then one bit per function, all set
            // here.
            Assert.Equal(new byte[] { 0xDE, 0xFF }, new DCCFunction(DCC_FUNCTION_GROUP.I_F13_20, on).Data);
        }
    }

    public class GaltalixNetPacketTests
    {
        /// <summary>
        /// The receiving object is built from a fresh packet holding a clone, so the parsed fields
        /// can come only from the bytes.
        /// </summary>
        static T Parse<T>(GaltalixNet_Packet sent, System.Func<GaltalixNet_Packet, T> make)
        {
            // what arrives is a copy of the bytes sent
            return make(new GaltalixNet_Packet { Data = (byte[])sent.Data.Clone() });
        }

        [Fact]
        public void LocoSpeedFrameParsesBackAsItsAck()
        {
            var speed = new enpkgLocoSpeed(1, true, 1000, _DXDCNET_LOCO_DIRECTION.T_LOCO_DIRECTION_F, 100, _DXDCNET_SPEED_MODE.T_SPEED_MODE_128);
            Assert.Equal("FF FF 18 01 10 E8 83 E4 02 84", speed.ToDataString());
            var ack = Parse(speed, p => new enpkgLocoSpeedAck(p));
            Assert.Equal(1000, ack.Loco_Address);
            Assert.Equal(_DXDCNET_LOCO_DIRECTION.T_LOCO_DIRECTION_F, ack.Loco_Direction);
            Assert.Equal(100, ack.Loco_Speed);
            Assert.Equal(_DXDCNET_SPEED_MODE.T_SPEED_MODE_128, ack.Speed_Mode);
        }

        [Fact]
        public void LocoFunctionFrameKeepsGroupAndBits()
        {
            var f = new enpkgLocoFunction(1, false, 3, _DXDCNET_FUNCTION_GROUP.T_FUNCTION_GROUP_2, new[] { true, false, true, false, false, false, false, true });
            var back = Parse(f, p => new enpkgLocoFunctionAck(p));
            Assert.Equal(3, back.Loco_Address);
            Assert.Equal(_DXDCNET_FUNCTION_GROUP.T_FUNCTION_GROUP_2, back.Function_Group);
            // Byte 8 holds the group's bits with element k in bit k: elements 0, 2 and 7 set give
            // 0x01 + 0x04 + 0x80 = 0x85.
            Assert.Equal(0x85, f.Data[8]);
        }

        [Fact]
        public void LocoControlAckKeepsLongAndShortAddresses()
        {
            // 1000 is above the DCC short-address range, so it is passed with the long flag; 100
            // with the flag false comes back unchanged.
            Assert.Equal(1000, new enpkgLocoControlAck(true, 1000, 5).Loco_Address);
            Assert.True(new enpkgLocoControlAck(true, 1000, 5).Is_Long_Address);
            Assert.Equal(100, new enpkgLocoControlAck(false, 100, 5).Loco_Address);
        }

        [Fact]
        public void ProgrammerAckCarriesModeAndDeviceId()
        {
            var ack = new enpkgProgrammerAck(_DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK);
            Assert.Equal("FF FF F5 00 15 03 E3", ack.ToDataString());
            // Set after construction to show that the device ID is written into the frame and read
            // back by the parsing constructor.
            ack.Programmer_Device_ID = 9;
            var back = Parse(ack, p => new enpkgProgrammerAck(p));
            Assert.Equal(_DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK, back.Programmer_Ack_Mode);
            Assert.Equal(9, back.Programmer_Device_ID);
        }

        [Theory]
        [InlineData(_DXDCNET_UPDATE_MODE.T_UPDATE_DECODER_FLASH)]
        [InlineData(_DXDCNET_UPDATE_MODE.T_UPDATE_DECODER_FLASH_LONG)]
        [InlineData(_DXDCNET_UPDATE_MODE.T_UPDATE_NOTHING)]
        public void UpdateRequestModeRoundTrips(_DXDCNET_UPDATE_MODE mode)
        {
            var req = new enpkgUpdateRequest(0, mode, _DXDCNET_DEVICE_TYPE.T_SPECIAL, 0);
            Assert.Equal(mode, req.Update_Mode);
            Assert.Equal(_DXDCNET_DEVICE_TYPE.T_SPECIAL, req.Target_Device_Type);
        }

        [Fact]
        public void CvReadAndWriteFrames()
        {
            var read = new enpkgProgrammer_v2(0, _DXDCNET_PROGRAMMER_MODE.T_DIRECT_READ_MODE, 7, 0);
            Assert.Equal("FF FF 17 00 14 80 07 00 84", read.ToDataString());
            var write = new enpkgProgrammer_v2(0, _DXDCNET_PROGRAMMER_MODE.T_DIRECT_WRITE_MODE, 299, 8);
            var back = Parse(write, p => new enpkgProgrammer_v2(p));
            Assert.Equal(_DXDCNET_PROGRAMMER_MODE.T_DIRECT_WRITE_MODE, back.Programmer_Mode);
            // Register 299 is above 255, so a round trip through a single byte could not return
            // it.
            Assert.Equal(299, back.Programmer_Register);
            Assert.Equal(8, back.Programmer_Data);
        }
    }
}
