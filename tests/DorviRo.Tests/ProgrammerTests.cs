/*
 * Runs Programmer8100v22 against a Stand8100 serial device started for each test. The tests cover
 * auto-connect and loss detection, burning a sound project and a data-set image, and updating
 * decoder and programmer firmware from a TestDxm file. They also cover a refused burn, a tampered
 * file and a decoder that stops acking. Each test sets the device's CVs and flags, opens its port
 * or scans for it, sets Check and loads the payload; firmware then needs a separate Write call.
 * Results are judged by the bytes the device kept and by the last event that is not a
 * flash-progress event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DorteLor;
using DorviRo.Stubs;
using EvneVia;
using LanrotixProgrammer;
using ObvoTia;
using Xunit;

namespace DorviRo.Tests
{
    /// <summary>
    /// The programmer the windows drive (Device.programmer), against the 8100 stand-in. The classes that
    /// open the stand-in's port share one collection, so an auto-connect scan never meets another test's port.
    /// </summary>
    [Collection("Stand8100")]
    public class ProgrammerTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name gives every test instance a folder of its own.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "prog-" + Guid.NewGuid().ToString("N"));
        readonly Stand8100 stand = Stand8100.Start();
        readonly Programmer8100v22 programmer = new Programmer8100v22();
        readonly List<GaltalixNetProgramEventArgs> events = new List<GaltalixNetProgramEventArgs>();
        /// <summary>
        /// Holds IsBusy sampled at each status change, so the burn test can see busy first and free
        /// at the end.
        /// </summary>
        readonly List<bool> busy = new List<bool>();

        public ProgrammerTests()
        {
            Directory.CreateDirectory(dir);
            // Both handlers add to their lists under a lock in case they are raised on another
            // thread.
            programmer.EventProgram += (s, e) => { lock (events) events.Add(e); };
            programmer.EventStatusChange += s => { lock (busy) busy.Add(programmer.IsBusy); };
        }

        public void Dispose()
        {
            // The try/finally still disposes the device and deletes the folder when stopping the
            // scan or closing the port throws.
            try
            {
                programmer.StopAutoConnect();
                programmer.CloseCom();
            }
            finally
            {
                stand.Dispose();
                Directory.Delete(dir, true);
            }
        }

        /// <summary>The last event the windows log (Check/Confirm stages) and its message.</summary>
        GaltalixNetProgramEventArgs Outcome()
        {
            // Skips WRITE_FLASH progress events, so the result is the latest stage or final
            // message; Last throws if only flash events were logged.
            return events.Last(e => e.eventType != ProgramEvent.WRITE_FLASH);
        }

        /// <summary>A 5313 project with one 8-bit 15625 Hz WAV and one custom CV, saved and opened as Window2 does.</summary>
        SoundProject Project()
        {
            string wav = TestWav.Write(dir, "horn.wav", 15625, 8, 1, 1000);

            var project = new SoundProject(DECODER_TYPE.DCC_5313, ENGINE_TYPE.DIESEL);
            // AddSoundFile must return a non-empty string for the WAV to count as added.
            Assert.NotEqual("", project.AddSoundFile(wav));
            project.SetCVbyAddress(300, 0x5A);
            string file = Path.Combine(dir, "burn.dxsp");
            // Saved and reopened so the tests burn what comes out of the file, not the in-memory
            // project.
            project.SaveProject(file);
            var opened = new SoundProject();
            opened.OpenProject(file);
            return opened;
        }

        [Fact]
        public void AutoConnectFindsTheStandInAndReportsItsLoss()
        {
            stand.HardwareVersion = 3;
            var connected = new ManualResetEventSlim();
            var lost = new ManualResetEventSlim();
            // As Window2.StatusChange: connected with a version read, then not connected.
            ((Device)programmer).EventStatusChange += s =>
            {
                // Only a connection with a software version read counts as connected, and only a
                // not-connected status after that sets lost.
                if (programmer.IsConnected && programmer.SoftwareVersion > 0) connected.Set();
                else if (connected.IsSet && !programmer.IsConnected) lost.Set();
            };
            programmer.StartAutoConnect();

            Assert.True(connected.Wait(20000));
            Assert.Equal(stand.PortName, programmer.PortName);
            Assert.Equal(3, programmer.HardwareVersion);
            Assert.Equal(12, programmer.SoftwareVersion);
            // DeviceMac lists the device's MAC bytes in reverse order as two-digit hex joined by
            // dashes; for example, bytes 01 02 give "02-01".
            Assert.Equal(string.Join("-", stand.Mac.Reverse().Select(b => b.ToString("X2"))), programmer.DeviceMac);

            // Disposing the device drops its port, and the programmer must report that as a loss
            // within 5 s.
            stand.Dispose();
            Assert.True(lost.Wait(5000));
            Assert.False(programmer.IsConnected);
        }

        [Fact]
        public void BurnedProjectIsInTheDecoder()
        {
            SoundProject project = Project();
            // The decoder on the track: a 5313 (CV127/CV128) whose firmware is new enough (CV7).
            stand.CV[127] = 0x14;
            stand.CV[128] = 0xC1;
            stand.CV[7] = 40;
            programmer.OpenCom(stand.PortName);

            // DXSoundProgramWindow.Button_Click, then its worker thread
            programmer.FullProcess = true;
            programmer.Check = true;
            // The outcome is read right after this call, so the burn has ended by the time it
            // returns.
            programmer.LoadSoundProject(project, true);

            GaltalixNetProgramEventArgs outcome = Outcome();
            Assert.Equal(ProgramMessage.DECODER_PROGRAM_SUCCESS, outcome.message);
            byte[] config = project.Decoder_53xx_DecoderConfig;
            // The configuration records the decoder's firmware version when that is higher.
            config[1286] = Math.Max(config[1286], stand.CV[7]);
            // The configuration is expected at 0x1700 and the sound table at 0x6000 in
            // config-write mode, and the sound data from 0 in sound-write mode.
            Assert.Equal(config, stand.Kept(_DXDCNET_UPDATE_MODE.M_V2_CONFIG_WRITE, 0x1700, config.Length));
            byte[] table = project.Decoder_53xx_SoundConfig;
            Assert.Equal(table, stand.Kept(_DXDCNET_UPDATE_MODE.M_V2_CONFIG_WRITE, 0x6000, table.Length));
            byte[] sound = project.SoundData;
            Assert.Equal(sound, stand.Kept(_DXDCNET_UPDATE_MODE.M_V2_SOUND_WRITE, 0, sound.Length));
            // The custom CV (full process), read back with a number above 255.
            Assert.Equal(0x5A, programmer.CVRead(300));
            // Busy while burning (the window's button follows it), free at the end.
            Assert.Contains(true, busy);
            Assert.False(busy.Last());
        }

        [Fact]
        public void BurnRefusedByTheDecoderEndsWithTheFailure()
        {
            SoundProject project = Project();
            stand.CV[127] = 0x14;
            stand.CV[128] = 0xC1;
            stand.CV[7] = 40;
            stand.RefuseUpdates = true;
            programmer.OpenCom(stand.PortName);

            programmer.Check = true;
            programmer.LoadSoundProject(project, true);

            GaltalixNetProgramEventArgs outcome = Outcome();
            Assert.Equal(ProgramMessage.DECODER_PROGRAM_ERROR, outcome.message);
            // catchMessage carries the device's refusal text, and GroupsAcked 0 shows that no data
            // group was accepted.
            Assert.Equal("禁止写入", outcome.catchMessage);
            Assert.Equal(0, stand.GroupsAcked);
            Assert.False(programmer.IsBusy);
        }

        [Fact]
        public void BurnedDataSetImageIsInTheDecoder()
        {
            // A new 8004 project (Window2.SelectWindow_saveClick1); the decoder on the track is an 8004.
            var dataSet = new SoundProjectDataSet();
            // 8004 is 0x1F44: the high byte 0x1F goes to CV127 and the low byte 0x44 to CV128, the
            // decoder type read from the track.
            stand.CV[127] = 8004 >> 8;
            stand.CV[128] = 8004 & 0xFF;
            programmer.OpenCom(stand.PortName);

            programmer.Check = true;
            programmer.LoadSoundDataSet(dataSet, true);

            Assert.Equal(ProgramMessage.DECODER_PROGRAM_SUCCESS, Outcome().message);
            // The expected image is the one Decoder_80XX_SoundConfig builds with true, written
            // from address 0 in sound-write mode.
            byte[] image = dataSet.Decoder_80XX_SoundConfig(true);
            Assert.Equal(image, stand.Kept(_DXDCNET_UPDATE_MODE.M_V2_SOUND_WRITE, 0, image.Length));
        }

        /// <summary>TestDxm's .dxm, opened as DXDecoderUpdateWindow opens it.</summary>
        DxmData Dxm(string target, int hardware, bool tamper = false)
        {
            var opened = new DxmData();
            opened.OpenProject(TestDxm.Write(dir, target, hardware, tamper));
            return opened;
        }

        [Fact]
        public void UpdatedDecoderFirmwareIsInTheDecoder()
        {
            stand.CV[127] = 8005 >> 8;
            stand.CV[128] = 8005 & 0xFF;
            programmer.OpenCom(stand.PortName);

            // DXDecoderUpdateWindow.Button_Click, then ProgramDecoder
            programmer.Check = true;
            // The boot block is expected in MCU_PART mode at 0. The two 64-byte main blocks are
            // expected in MCU_MAIN mode at 0x8000 and 0x8040.
            programmer.LoadDecoderDXMFile(Dxm("8005", 2));
            programmer.WriteDecoderDXM();

            Assert.Equal(ProgramMessage.DECODER_PROGRAM_SUCCESS, Outcome().message);
            Assert.Contains(events, e => e.eventType == ProgramEvent.WRITE_BOOT && e.message == ProgramMessage.WRITE_DECODER_BOOT);
            Assert.Equal(TestDxm.Boot, stand.Kept(_DXDCNET_UPDATE_MODE.T_UPDATE_DECODER_MCU_PART, 0, TestDxm.Boot.Length));
            Assert.Equal(TestDxm.Main1, stand.Kept(_DXDCNET_UPDATE_MODE.T_UPDATE_DECODER_MCU_MAIN, 0x8000, TestDxm.Main1.Length));
            Assert.Equal(TestDxm.Main2, stand.Kept(_DXDCNET_UPDATE_MODE.T_UPDATE_DECODER_MCU_MAIN, 0x8040, TestDxm.Main2.Length));
        }

        [Fact]
        public void UpdatedProgrammerFirmwareIsInTheProgrammer()
        {
            // The programmer as Window2 reaches it: by its own scan, with its version read.
            var connected = new ManualResetEventSlim();
            // Same rule as the auto-connect test: an open port alone is not enough until a
            // software version has been read.
            programmer.EventStatusChange += s => { if (programmer.IsConnected && programmer.SoftwareVersion > 0) connected.Set(); };
            programmer.StartAutoConnect();
            Assert.True(connected.Wait(20000));
            Assert.Equal(stand.PortName, programmer.PortName);

            programmer.Check = true;
            // The file is built for target 8100 with the hardware version the device reports.
            programmer.LoadSelfDXMFile(Dxm("8100", stand.HardwareVersion));
            programmer.WriteSelfDXM();

            Assert.Equal(ProgramMessage.DECODER_PROGRAM_SUCCESS, Outcome().message);
            // The self update uses the SELF_BOOT and SELF modes with the same addresses as the
            // decoder update.
            Assert.Equal(TestDxm.Boot, stand.Kept(_DXDCNET_UPDATE_MODE.T_UPDATE_SELF_BOOT, 0, TestDxm.Boot.Length));
            Assert.Equal(TestDxm.Main1, stand.Kept(_DXDCNET_UPDATE_MODE.T_UPDATE_SELF, 0x8000, TestDxm.Main1.Length));
            Assert.Equal(TestDxm.Main2, stand.Kept(_DXDCNET_UPDATE_MODE.T_UPDATE_SELF, 0x8040, TestDxm.Main2.Length));
        }

        [Fact]
        public void TamperedFirmwareIsRefusedBeforeAnythingIsSent()
        {
            programmer.OpenCom(stand.PortName);
            int sent = 0;
            // Counts every packet the programmer reports sending; the tampered file must stop the
            // write before the first one.
            programmer.EventSendedPacket += (s, e) => sent++;

            programmer.Check = true;
            programmer.LoadDecoderDXMFile(Dxm("8005", 2, tamper: true));
            programmer.WriteDecoderDXM();

            Assert.Contains(events, e => e.message == ProgramMessage.MESSAGE_ERROR_FILE_NO_DATA);
            Assert.Equal(ProgramMessage.DECODER_PROGRAM_ERROR, Outcome().message);
            Assert.Equal(0, sent);
            Assert.Empty(stand.UpdateRequests);
        }

        [Fact]
        public void DecoderThatStopsAckingEndsWithTheFailure()
        {
            stand.CV[127] = 8005 >> 8;
            stand.CV[128] = 8005 & 0xFF;
            // The boot block is acked, the first program block never is.
            stand.GroupsToAck = 1;
            programmer.OpenCom(stand.PortName);

            programmer.Check = true;
            programmer.LoadDecoderDXMFile(Dxm("8005", 2));
            programmer.WriteDecoderDXM();

            // The no-response event names the unacked block's address as eight hex digits, here
            // the first main block.
            Assert.Contains(events, e => e.message == ProgramMessage.MESSAGE_ERROR_DECODER_IS_NO_RESPONSE && e.detailMessage == "0x00008000");
            Assert.Equal(ProgramMessage.DECODER_PROGRAM_ERROR, Outcome().message);
            // The first two bytes at 0x8000 still read 0xFF, so nothing of the unacked block was
            // kept.
            Assert.Equal(new byte[] { 0xFF, 0xFF }, stand.Kept(_DXDCNET_UPDATE_MODE.T_UPDATE_DECODER_MCU_MAIN, 0x8000, 2));
            Assert.False(programmer.IsBusy);
        }
    }
}
