/*
 * Tests Connection_Programmer8100 against a Stand8100 device on a pty pair. The tests cover CV
 * reads and writes, bit access, main-track reads, track errors, frame reassembly, acks for update
 * groups and loss of the device. One SerialLinkFixture holds the device and the open link for
 * every test in the class. So a test that changes a device setting restores it in finally, and
 * Receive counts only packets of the command it is asked for. Sharing the collection with
 * ProgrammerTests keeps xUnit from running both classes at once on the device's port.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using DorviRo.Stubs;
using EvneVia;
using IxdaFen;
using Xunit;

namespace DorviRo.Tests
{
    /// <summary>The 8100 stand-in on a pty pair, and the program's serial link open on its port.</summary>
    public class SerialLinkFixture : IDisposable
    {
        /// <summary>
        /// Created once for the whole class by IClassFixture and disposed after its last test.
        /// </summary>
        public readonly Stand8100 Stand = Stand8100.Start();
        public readonly Connection_Programmer8100 Link = new Connection_Programmer8100();

        public SerialLinkFixture()
        {
            // Opened in the constructor, so every test finds the link connected.
            Link.OpenConnection(Stand.PortName);
        }

        public void Dispose()
        {
            Link.CloseConnection();
            Stand.Dispose();
        }
    }

    [Collection("Stand8100")]
    public class SerialLinkTests : IClassFixture<SerialLinkFixture>
    {
        readonly Stand8100 stand;
        readonly Connection_Programmer8100 link;

        public SerialLinkTests(SerialLinkFixture fixture)
        {
            stand = fixture.Stand;
            link = fixture.Link;
        }

        /// <summary>Runs send and gathers the packets of one command the link raises until count have come (5 s at most);
        /// a late ack of an earlier test is not among them.</summary>
        List<GaltalixNet_Packet> Receive(Action send, int count, _DXDCNET_COMMAND_TYPE command)
        {
            var packets = new List<GaltalixNet_Packet>();
            // Locked because the handler and the polling loop both touch the same list.
            GaltalixNetPacketEventHandler handler = (s, e) => { if (e.Packet.Command_Type == command) lock (packets) packets.Add(e.Packet); };
            link.PacketRecieved += handler;
            try
            {
                send();
                // 500 rounds of 10 ms bound the wait at about 5 s. If time runs out, fewer than
                // count packets come back, so callers assert on the list.
                for (int i = 0; i < 500; i++)
                {
                    lock (packets) if (packets.Count >= count) break;
                    Thread.Sleep(10);
                }
            }
            finally
            {
                // Removing the handler in finally stops it from collecting into this list during
                // later tests.
                link.PacketRecieved -= handler;
            }
            lock (packets) return packets.ToList();
        }

        [Fact]
        public void WrittenCvReadsBack()
        {
            // CV 300: a number above 255 is not cut to a byte.
            Assert.True(link.WriteCV(300, 0x5A).IsSuccess);
            Assert.Equal(0x5A, stand.CV[300]);
            CVResult read = link.ReadCV(300);
            Assert.True(read.IsSuccess);
            Assert.Equal(0x5A, read.Data);
        }

        [Fact]
        public void BitWriteThenBitRead()
        {
            Assert.True(link.CVBitWrite(29, 5, true).IsSuccess);
            // Bit 5 is 0x20, so the mask checks that bit alone, whatever else CV29 holds.
            Assert.Equal(0x20, stand.CV[29] & 0x20);
            Assert.Equal(1, link.CVBitRead(29, 5).Data);
            Assert.Equal(0, link.CVBitRead(29, 4).Data);
            Assert.True(link.CVBitWrite(29, 5, false).IsSuccess);
            Assert.Equal(0, link.CVBitRead(29, 5).Data);
        }

        [Fact]
        public void MainTrackReadAsksTheLocoByItsAddress()
        {
            stand.CV[7] = 0x21;
            CVResult read = link.MainReadCV(7, stand.LocoAddress);
            Assert.True(read.IsSuccess);
            Assert.Equal(0x21, read.Data);
            // A read addressed to a different loco fails, so the device answers only its own
            // address.
            Assert.False(link.MainReadCV(7, (ushort)(stand.LocoAddress + 1)).IsSuccess);
        }

        [Fact]
        public void NoLocoOnTheTrackGivesItsText()
        {
            stand.Track = _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_NOLOC;
            try
            {
                CVResult read = link.ReadCV(8);
                Assert.False(read.IsSuccess);
                Assert.Equal(TRACK_ERROR.NO_LOCO, read.Description);
                Assert.Equal(TRACK_ERROR.NO_LOCO, link.WriteCV(3, 1).Description);
                // The 006 form throws with the device's reason.
                Assert.Equal(TRACK_ERROR.NO_LOCO, Assert.ThrowsAny<Exception>(() => link.CVRead(8)).Message);
            }
            finally
            {
                // Restored in finally so the shared device gives normal acks to the other tests.
                stand.Track = _DXDCNET_PROGRAMMER_ACK_MODE.T_PROGRAMMER_ACK;
            }
        }

        [Fact]
        public void SplitFrameAndJoinedFramesArriveAsPackets()
        {
            // Four speed frames that differ only in address, 1 to 4, so both order and contents
            // can be checked.
            byte[][] frames = Enumerable.Range(1, 4).Select(n =>
                new enpkgLocoSpeed(0, false, (ushort)n, _DXDCNET_LOCO_DIRECTION.T_LOCO_DIRECTION_F, 10, _DXDCNET_SPEED_MODE.T_SPEED_MODE_128).Data).ToArray();
            List<GaltalixNet_Packet> packets = Receive(() =>
            {
                stand.Send(frames[0].Take(4).ToArray());
                Thread.Sleep(300);
                stand.Send(frames[0].Skip(4).ToArray());
                Thread.Sleep(300);
                stand.Send(frames[1].Concat(frames[2]).ToArray());
                Thread.Sleep(300);
                // line noise without a marker, then a frame whose marker is split across two reads
                stand.Send(new byte[] { 0, 0, 0, 0, 0, 0xFF });
                Thread.Sleep(300);
                // Skip(1) leaves out frame 3's first byte, which the trailing 0xFF of the noise
                // already supplied; the zeros before it must be discarded.
                stand.Send(frames[3].Skip(1).ToArray());
            }, 4, _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_SPEED);
            Assert.Equal(frames, packets.Select(p => p.Data).ToArray());
        }

        [Fact]
        public void LocoSpeedGetsItsAck()
        {
            var speed = new enpkgLocoSpeed(1, true, 1000, _DXDCNET_LOCO_DIRECTION.T_LOCO_DIRECTION_F, 100, _DXDCNET_SPEED_MODE.T_SPEED_MODE_128);
            GaltalixNet_Packet reply = Receive(() => link.Send(speed), 1, _DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_SPEED_ACK).Single();
            Assert.Equal(_DXDCNET_COMMAND_TYPE.T_COMMAND_LOCO_CONTROL_SPEED_ACK, reply.Command_Type);
            var ack = new enpkgLocoSpeedAck(reply);
            Assert.Equal(1000, ack.Loco_Address);
            Assert.Equal(100, ack.Loco_Speed);
            Assert.Equal(_DXDCNET_LOCO_DIRECTION.T_LOCO_DIRECTION_F, ack.Loco_Direction);
        }

        [Fact]
        public void UpdateGroupIsAckedOnceAndAnAckBeforeTheWaitCounts()
        {
            link.Send(new enpkgUpdateRequest(0, _DXDCNET_UPDATE_MODE.T_UPDATE_DECODER_FLASH, _DXDCNET_DEVICE_TYPE.T_SPECIAL, 0));
            // The ack is in before the wait starts; it still counts.
            Thread.Sleep(300);
            // False means the ack arrived in time, and here it was already in before the call.
            Assert.False(link.Ack_TimeOut_Check(100));

            // The byte cast wraps (i * 7); for example, i = 40 gives 280 - 256 = 24.
            byte[] bytes = Enumerable.Range(0, 64).Select(i => (byte)(i * 7)).ToArray();
            // The header packet, flagged true with 16 and address bytes 0, 0, 0x60, 0, leads 16
            // data packets of 4 bytes each; the 64 bytes are expected at 0x6000.
            var group = new ArrayList { new enpkgDecoderUpdateData(0, true, 16, new byte[] { 0, 0, 0x60, 0 }) };
            for (byte k = 0; k < 16; k++)
            {
                group.Add(new enpkgDecoderUpdateData(0, false, k, bytes.Skip(k * 4).Take(4).ToArray()));
            }
            link.Send(group);
            Assert.False(link.Ack_TimeOut_Check(300));
            // A second check times out, so each ack is counted only once.
            Assert.True(link.Ack_TimeOut_Check(30));
            Assert.Equal(bytes, stand.Kept(_DXDCNET_UPDATE_MODE.T_UPDATE_DECODER_FLASH, 0x6000, 64));
            // Resets the programmer after the update request so the shared link is left idle for
            // the other tests.
            link.Programmer_Reset();
        }

        [Fact]
        public void DeviceGoneIsReported()
        {
            var gone = new ManualResetEventSlim();
            // A separate device and link, so disposing this device leaves the shared fixture
            // intact.
            var other = Stand8100.Start();
            var link2 = new Connection_Programmer8100();
            link2.OpenConnection(other.PortName);
            Assert.True(link2.IsConnected);
            // Subscribed after opening, so the status change that sets gone comes from the
            // device's loss.
            link2.StatusChanged += s => gone.Set();
            other.Dispose();
            Assert.True(gone.Wait(5000));
            Assert.False(link2.IsConnected);
        }
    }
}
