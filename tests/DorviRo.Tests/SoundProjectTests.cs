/*
 * Exercises SoundProject for the 53xx decoders. Each test builds a project for one decoder and
 * engine type, adds WAVs that TestWav writes into a per-instance temp directory, and then checks
 * one of three things: files saved and reopened, file IDs and references after deletes, or the
 * byte offsets of the sound and decoder images. xUnit makes a new instance for each test, so the
 * constructor and Dispose give every test its own empty directory. Saving is asynchronous and is
 * awaited through OnSave, while Open expects OnLoad to have reported success by the time
 * OpenProject returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using DorteLor;
using DorteLor.Data.Dtos;
using DorteLor.Data.Repositories;
using Xunit;

namespace DorviRo.Tests
{
    /// <summary>
    /// The .dxsp (53xx) jobs as Window2 and DXSoundConfigPage call them.
    /// </summary>
    public class SoundProjectTests : IDisposable
    {
        /// <summary>
        /// The Guid in "N" format is 32 hex digits with no hyphens, so parallel instances never
        /// share a directory.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "dxsp-" + Guid.NewGuid().ToString("N"));

        public SoundProjectTests() { Directory.CreateDirectory(dir); }

        /// <summary>
        /// The recursive flag also removes the WAVs and .dxsp files the test wrote.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>A canonical 44-byte-header WAV; the sample bytes end in a non-zero byte.</summary>
        string Wav(string name, int rate, short bits, short channels, int length, bool list = false)
            => TestWav.Write(dir, name, rate, bits, channels, length, list);

        /// <summary>
        /// The handler is attached before OpenProject, and the assertion right after the call
        /// requires OnLoad to have fired with ok true by then.
        /// </summary>
        static SoundProject Open(string file)
        {
            // Window2.LoadSoundProject
            var project = new SoundProject();
            bool loaded = false;
            project.OnLoad += (s, msg, ok) => loaded = ok;
            project.OpenProject(file);
            Assert.True(loaded);
            return project;
        }

        /// <summary>
        /// Each row pairs a decoder type with the module string that Decoder_Moudle must show after
        /// reopening.
        /// </summary>
        [Theory]
        [InlineData(DECODER_TYPE.DCC_5303, ENGINE_TYPE.STEAM, "5303")]
        [InlineData(DECODER_TYPE.DCC_5313, ENGINE_TYPE.DIESEL, "5313")]
        [InlineData(DECODER_TYPE.DCC_5315, ENGINE_TYPE.STEAM, "5315")]
        [InlineData(DECODER_TYPE.DCC_5323, ENGINE_TYPE.DIESEL, "5323")]
        public void NewProjectSavedAndOpenedComesBackTheSame(DECODER_TYPE decoder, ENGINE_TYPE engine, string module)
        {
            // Window2.SelectWindow_saveClick1, then SaveFile_Click
            var project = new SoundProject(decoder, engine);
            // a file made for other firmware keeps its version when opened
            project.SoftWare_Version = 30;
            string file = Path.Combine(dir, "new.dxsp");
            // SaveProjectAsync returns before the file is written, so the test blocks on this
            // event for up to 10 seconds and then also requires a true result.
            var saved = new ManualResetEventSlim();
            bool ok = false;
            project.OnSave += (s, msg, result) => { ok = result; saved.Set(); };
            project.Sound_Mac_ID = 0xFFFFFFFF;
            project.SaveProjectAsync(file);
            Assert.True(saved.Wait(10000) && ok);

            var opened = Open(file);
            Assert.Equal(module, opened.Decoder_Moudle);
            Assert.Equal((byte)engine, opened.Engine_Type);
            // Comparing the full XML shows that every field survived the round trip, including the
            // version of 30 set above.
            Assert.Equal(project.GetXml(), opened.GetXml());
        }

        [Fact]
        public void AddedWavGetsAnIdAndKeepsEveryByte()
        {
            var project = new SoundProject(DECODER_TYPE.DCC_5323, ENGINE_TYPE.DIESEL);
            object reportedId = null;
            project.SoundFileAddCompleted += (id, ok, msg) => reportedId = id;

            // IDs come back as strings in order of addition. reportedId ends as the byte 1 because
            // the second add raises the event last.
            string first = project.AddSoundFile(Wav("a.wav", 15625, 8, 1, 1000));
            string second = project.AddSoundFile(Wav("b.wav", 15625, 8, 1, 301, list: true));

            Assert.Equal("0", first);
            Assert.Equal("1", second);
            Assert.Equal((byte)1, reportedId);
            // The total is 1000 + 301 sample bytes.
            Assert.Equal(1301, project.SoundDataLength);
            byte[] expected = File.ReadAllBytes(Path.Combine(dir, "a.wav")).Skip(44).ToArray();
            Assert.Equal(expected, project.SoundFiles[0].Sound_Data);
            // The 56 bytes skipped are the 44-byte header plus the 12-byte LIST chunk, so only the
            // data chunk is stored.
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "b.wav")).Skip(56), project.SoundFiles[1].Sound_Data);
            // the WAV is no longer held open
            File.Delete(Path.Combine(dir, "a.wav"));
        }

        [Fact]
        public void WrongFormatAndOverCapacityWavsAreRefused()
        {
            // 5303: 0x1000000 bits of flash, 2 MiB of sound
            var project = new SoundProject(DECODER_TYPE.DCC_5303, ENGINE_TYPE.STEAM);
            bool success = true;
            string message = null;
            project.SoundFileAddCompleted += (id, ok, msg) => { success = ok; message = msg; };

            // A refused file returns an empty string. Here 16-bit samples and a 22050 Hz rate are
            // refused, while 15625 Hz 8-bit mono is accepted.
            Assert.Equal("", project.AddSoundFile(Wav("16bit.wav", 15625, 16, 1, 100)));
            Assert.False(success);
            Assert.Equal("音效文件格式错误", message);

            Assert.Equal("", project.AddSoundFile(Wav("22k.wav", 22050, 8, 1, 100)));
            Assert.Equal("音效文件格式错误", message);

            // success is reset so that the next assertion depends only on the over-capacity
            // refusal.
            success = true;
            // 0x200001 bytes is one byte more than 2 MiB.
            Assert.Equal("", project.AddSoundFile(Wav("big.wav", 15625, 8, 1, 0x200001)));
            Assert.False(success);
            Assert.Equal("音效文件过大 超出容量", message);
            Assert.Equal(0, project.SoundFileCount);
        }

        [Fact]
        public void DeletingAFileClearsItsReferencesAndTheImageFollowsTheNewPositions()
        {
            var project = new SoundProject(DECODER_TYPE.DCC_5323, ENGINE_TYPE.DIESEL);
            // Files 0, 1 and 2 hold 50, 51 and 52 sample bytes.
            for (int i = 0; i < 3; i++) project.AddSoundFile(Wav(i + ".wav", 15625, 8, 1, 50 + i));
            project.MotoSound_State["M"].File_0 = 1;
            project.MotoSound_State["M"].File_1 = 2;
            project.MidSound_State["SD"].File_0 = 1;
            project.Random_Sound["1"].File_0 = 1;
            project.User_Sound["1"].File_0 = 1;
            project.Break_Sound_File_0 = 1;

            // DXSoundConfigPage.soundListView_DeleteEvent
            project.DeleteSoundFile(project.SoundFiles[1].File_ID);

            Assert.Equal(2, project.SoundFileCount);
            Assert.Equal(255, project.MotoSound_State["M"].File_0);
            Assert.Equal(255, project.MidSound_State["SD"].File_0);
            Assert.Equal(255, project.Random_Sound["1"].File_0);
            Assert.Equal(255, project.User_Sound["1"].File_0);
            Assert.Equal(255, project.Break_Sound_File_0);
            // file 2 now sits at position 1 of the sound data
            byte[] config = project.Decoder_53xx_SoundConfig;
            // After the delete, M keeps only File_1, so the count at 1280 is 1. The slot at 1283
            // holds position 1, because file 2 moved from index 2 to 1.
            Assert.Equal(1, config[1280 + 3]);
            Assert.Equal(1, config[1280]);
            // Bytes 4 to 7 are read big-endian (reversed for BitConverter on a little-endian
            // host). They equal 50, the length of 0.wav, the one file stored before the moved one.
            Assert.Equal(50u, BitConverter.ToUInt32(config.Skip(4).Take(4).Reverse().ToArray(), 0));
        }

        [Fact]
        public void StatesChooseFilesAndTheDecoderImagesCarryThemAndTheCVs()
        {
            var project = new SoundProject(DECODER_TYPE.DCC_5313, ENGINE_TYPE.STEAM);
            // The first added file gets ID "0", which Convert.ToByte turns into 0.
            byte id = Convert.ToByte(project.AddSoundFile(Wav("m.wav", 15625, 8, 1, 64)));
            var moto = project.MotoSound_State["M"];
            moto.File_0 = id;
            moto.Condition_1 = 7;
            project.MidSound_State["CS"].File_2 = id;
            var random = project.Random_Sound["1"];
            random.File_1 = id;
            random.Random_loop_Count = 3;
            random.Random_Sound_Volume = 90;
            project.User_Sound["1"].File_0 = id;
            project.User_Sound["1"].User_Type = 1;
            project.User_InputHall["2"].Speed_Limit_Min = 10;
            project.User_InputHall["2"].Speed_Limit_Max = 20;
            project.SetCVbyAddress(5, 200);

            Assert.Equal(id, moto.File_0);
            Assert.Equal(10, project.User_InputHall["2"].Speed_Limit_Min);
            Assert.Equal(20, project.User_InputHall["2"].Speed_Limit_Max);

            byte[] sound = project.Decoder_53xx_SoundConfig;
            Assert.Equal(4096, sound.Length);
            Assert.Equal(7, sound[1024]);                 // M: Condition_1
            Assert.Equal(1, sound[1280]);                 // M: file count
            Assert.Equal(0, sound[1280 + 2]);             // M: File_0 at position 0
            Assert.Equal(0, sound[2048 + 4]);             // CS: File_2
            // Random sound 1 starts with its loop count of 3, and File_1 sits at position 0
            // between two empty 255 slots.
            Assert.Equal(new byte[] { 3, 255, 0, 255 }, sound.Skip(3328).Take(4).ToArray());
            Assert.Equal(90, sound[3872]);
            // User sound 1 stores its type of 1 and then File_0 at position 0.
            Assert.Equal(new byte[] { 1, 0 }, sound.Skip(3584).Take(2).ToArray());
            // Hall input 2 keeps its speed limits 10 and 20 in the last ten bytes of the 4096-byte
            // image.
            Assert.Equal(new byte[] { 10, 20 }, sound.Skip(4096 - 10).Take(2).ToArray());
            // A6 and A8 lead to their own transitions A65 (42) and A87 (58)
            Assert.Equal(42, sound[1024 + 14 * 8 + 7]);
            Assert.Equal(58, sound[1024 + 18 * 8 + 7]);

            byte[] decoder = project.Decoder_53xx_DecoderConfig;
            Assert.Equal(1536, decoder.Length);
            Assert.Equal(1, decoder[256 + 2]);            // user sound 1 type
            // CV n sits at 1280 + n − 1, so CV1 is at 1280 and CV5 at 1284. The zero at 1285 is
            // CV6.
            Assert.Equal(3, decoder[1280]);               // CV1 default
            Assert.Equal(200, decoder[1280 + 4]);         // CV5 as set
            Assert.Equal(0, decoder[1280 + 5]);
        }

        [Fact]
        public void NodeRepositoryReadsTheInt16NodeId()
        {
            var unit = new DecoderUnitOfWork();
            unit.NodeRepo.Add(new NodeDto { NodeId = 7, SlotId = 1, NodeName = "n" });
            // Single fails unless the repository holds exactly this one row, so the unit of work
            // must start empty.
            Assert.Equal(7, unit.NodeRepo.Query().Single().NodeId);
        }
    }
}
