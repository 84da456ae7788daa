/*
 * xUnit tests that drive SoundProjectDataSet, the .dxsd sound project, through the calls the
 * editor windows make. They cover creating a project for a decoder module, adding and deleting WAV
 * files, editing a slot's graph of nodes, connectors, judgments and actions, saving and reopening,
 * exporting the BIN image, stepping a simulated DXDecoder_Register along the graph, and editing
 * through the DecoderUnitOfWork repositories. Every test starts from New, and most also build the
 * start → n1 → n2 graph with Graph and Connect. Save and Open wrap the threaded save and the
 * event-reported load, and assert that both succeed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DorteLor;
using DorteLor._80XX;
using DorteLor.Data.Dtos;
using DorteLor.Data.Repositories;
using DorteLor.Data.Services;
using Xunit;

namespace DorviRo.Tests
{
    /// <summary>
    /// The .dxsd (80XX) jobs as Window2, DXSoundPage and its controls call them.
    /// </summary>
    public class SoundDataSetTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so each test writes its WAVs and .dxsd
        /// files into its own GUID-named temp folder and never sees another test's files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "dxsd-" + Guid.NewGuid().ToString("N"));

        public SoundDataSetTests() { Directory.CreateDirectory(dir); }

        /// <summary>
        /// Deletes recursively, because the folder still holds the WAVs and saved projects when the
        /// test ends.
        /// </summary>
        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>A canonical 44-byte-header WAV whose samples count up from 1.</summary>
        string Wav(string name, int rate, short bits = 16, short channels = 1, int length = 100, bool list = false)
            => TestWav.Write(dir, name, rate, bits, channels, length, list);

        /// <summary>Window2.SelectWindow_saveClick1 for the chosen chip.</summary>
        static SoundProjectDataSet New(Decoder_Module module = Decoder_Module.G8005A, Engine_Type type = Engine_Type.Diesel_Electric, byte hardware = 1)
        {
            // The module decides the slot count and flash size, as the theory at the first test
            // checks, e.g. G8005A gives 64 slots and 32 MiB.
            var dataSet = new SoundProjectDataSet(module, type, hardware);
            // Dealer_ID is set after construction; the first test shows the base-info table then
            // holds something other than the plain "255", while Dealer_ID and a reopened file
            // still give "255".
            dataSet.Dealer_ID = "255";
            return dataSet;
        }

        /// <summary>Window2.SaveFile_Click: saved on its own thread, the result told by OnSave.</summary>
        static void Save(SoundProjectDataSet dataSet, string file)
        {
            // The result comes back on another thread, so the handler is attached before
            // SaveProjectAsync starts, and the wait handle lets the test block until OnSave fires.
            var saved = new ManualResetEventSlim();
            bool ok = false;
            string message = null;
            dataSet.OnSave += (s, msg, result) => { ok = result; message = msg; saved.Set(); };
            dataSet.SaveProjectAsync(file);
            // Fails if OnSave has not fired within 10 s or reported false, and shows the message
            // OnSave passed.
            Assert.True(saved.Wait(10000) && ok, message);
        }

        /// <summary>Window2.LoadSoundProject for a .dxsd file.</summary>
        static SoundProjectDataSet Open(string file)
        {
            var dataSet = new SoundProjectDataSet();
            bool loaded = false;
            string message = null;
            dataSet.OnLoad += (s, msg, ok) => { loaded = ok; message = msg; };
            // No wait here: the assert right after the call expects OnLoad to have fired before
            // OpenProject returns.
            dataSet.OpenProject(file);
            Assert.True(loaded, message);
            return dataSet;
        }

        /// <summary>
        /// The first slot as the page shows it (DXCustomPanelConrtrol reads its nodes and connectors),
        /// with two nodes added and start → n1 → n2 connected the way Canvas_MouseLeftButtonDown does.
        /// </summary>
        static (Sound_Slot slot, Sound_Node n1, Sound_Node n2, Sound_Connector c1, Sound_Connector c2) Graph(SoundProjectDataSet dataSet)
        {
            var slot = dataSet.Slots[0];
            // Reads both getters before any edit, in the order the page does, so the nodes and
            // connectors added next belong to lists the slot has already handed out.
            _ = slot.Nodes; _ = slot.Connectors;
            var n1 = slot.AddNode();
            var n2 = slot.AddNode();
            // Moves n2 away from n1, so c2's two path points differ: the graph test expects X
            // values 80 (n1's bottom-right) and 300 (n2's top-left).
            n2.Node_X = 300;
            return (slot, n1, n2, Connect(slot, slot.Nodes[0], n1), Connect(slot, n1, n2));
        }

        static Sound_Connector Connect(Sound_Slot slot, Sound_Node from, Sound_Node to)
        {
            // Wires a connector as the canvas does: source and target ids, a path from the
            // source's bottom-right to the target's top-left, and one judgment with register byte
            // 0xFF. That judgment appears as FF 0 0 0 in the BIN test and as RegisterType 0xFF in
            // the repository test.
            var connector = slot.AddConnector();
            connector.Node_ID = from.Node_ID;
            connector.OUT_Node_ID = to.Node_ID;
            connector.Insert_Path(from.rect.BottomRight);
            connector.Insert_Path(to.rect.TopLeft);
            connector.Add_Judgment(0xFF, 0x00, 0x00);
            return connector;
        }

        [Theory]
        [InlineData(Decoder_Module.G8005A, Engine_Type.Diesel_Electric, 1, 64, 32)]
        [InlineData(Decoder_Module.DCC8004, Engine_Type.Steam, 2, 64, 16)]
        [InlineData(Decoder_Module.DCC6003, Engine_Type.Steam, 1, 16, 8)]
        public void NewDataSetSavedAndOpenedComesBackTheSame(Decoder_Module module, Engine_Type type, byte hardware, int slots, int mebibytes)
        {
            // One case per module: slot count and flash size in MiB. For G8005A, 32 << 20 =
            // 33,554,432 bytes is the expected Total_Size.
            var dataSet = New(module, type, hardware);
            Assert.Equal(slots, dataSet.Slots.Length);
            // A new project has only node 0, the start node, in every slot.
            Assert.All(dataSet.Slots, slot => Assert.Equal(new ushort[] { 0 }, slot.Nodes.Select(n => n.Node_ID)));
            Assert.Equal(mebibytes << 20, dataSet.Total_Size);
            Assert.Equal(380, dataSet.RandomCV.Length);
            // The 380 random CVs have addresses 1 to 380 in order. CV1 defaults to 3, the first
            // byte of the CV block in the exported BIN.
            Assert.Equal(Enumerable.Range(1, 380), dataSet.RandomCV.Select(cv => (int)cv.CV_Address));
            Assert.Equal(3, dataSet.RandomCV[0].CV_Value);
            Assert.Equal("MIN SPEED", dataSet.RandomCV[1].CV_Description);
            // the dealer number is kept encrypted
            Assert.NotEqual("255", dataSet.Tables[TABLE_LIST.TABLE_BASE_INFO].Rows[0]["Dealer_ID"]);

            string file = Path.Combine(dir, "new.dxsd");
            Save(dataSet, file);
            var opened = Open(file);

            Assert.Equal(module, opened.Decoder_Module);
            Assert.Equal(type, opened.Engine_Type);
            Assert.Equal(hardware, opened.HardWare_Version);
            Assert.Equal("255", opened.Dealer_ID);
            Assert.Equal("MIN SPEED", opened.RandomCV[1].CV_Description);
            // Comparing the full XML checks that the whole round trip loses nothing, beyond the
            // fields checked one by one above.
            Assert.Equal(dataSet.GetXml(), opened.GetXml());
        }

        [Fact]
        public void WavsAddedWithTheirRateFlagAndDeletingOneClearsItsNodes()
        {
            var dataSet = New();
            var (slot, n1, n2, _, _) = Graph(dataSet);
            var added = new List<object>();
            // Only successful adds are recorded. The id arrives boxed as a ushort, though
            // AddSoundFile returns it as a string.
            dataSet.SoundFileAddCompleted += (id, ok, msg) => { if (ok) added.Add(id); };
            string deleted = null;
            dataSet.SoundFileDeleteCompleted += (id, ok, msg) => { if (ok) deleted = (string)id; };

            // DXSoundTableControl.addSoundFileButton_Click, then a node takes a file (Node_Drop)
            _ = dataSet.SoundFiles;
            // Each successful add returns the new id as a string; a refused add returns "".
            Assert.Equal("1", dataSet.AddSoundFile(Wav("a.wav", 44100)));
            Assert.Equal("2", dataSet.AddSoundFile(Wav("b.wav", 22050, length: 60)));
            Assert.Equal("3", dataSet.AddSoundFile(Wav("c.wav", 11025, length: 40, list: true)));
            // the same name again is the same file
            Assert.Equal("2", dataSet.AddSoundFile(Wav("b.wav", 22050, length: 60)));
            // The repeated b.wav adds no entry and raises no success event, so ids 1 to 3 are
            // recorded once each.
            Assert.Equal(new object[] { (ushort)1, (ushort)2, (ushort)3 }, added);
            // The flag follows the sample rate: 44100 → 0, 22050 → 1, 11025 → 2.
            Assert.Equal(new byte[] { 0, 1, 2 }, dataSet.SoundFiles.Select(f => f.File_Flag));
            // Sound_Data is the file minus its 44-byte header. Only b.wav has that canonical
            // header; c.wav carries a LIST chunk.
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "b.wav")).Skip(44), dataSet.SoundFiles[1].Sound_Data);
            // 128 KiB of system area plus the sample bytes: 100 + 60 + 40 = 200. The duplicate
            // b.wav is counted once.
            Assert.Equal(128 * 1024 + 200, dataSet.Current_Size);
            n1.File_ID = 2;
            n2.File_ID = 2;
            slot.Nodes[0].File_ID = 3;

            // DXSoundTableControl.DeleteMenuItem_Click
            Assert.True(dataSet.DeleteSoundFile(dataSet.SoundFiles[1]));
            Assert.Equal("2", deleted);
            Assert.Equal(new ushort[] { 1, 3 }, dataSet.SoundFiles.Select(f => f.File_ID));
            // Deleting file 2 sets both nodes that used it back to 0, and leaves the start node's
            // file 3 alone.
            Assert.Equal(new ushort[] { 3, 0, 0 }, slot.Nodes.Select(n => n.File_ID));
            // b.wav's 60 bytes leave the total: 200 − 60 = 140.
            Assert.Equal(128 * 1024 + 140, dataSet.Current_Size);
            // the freed id is given out again
            Assert.Equal("2", dataSet.AddSoundFile(Wav("d.wav", 44100)));
            // a file copied in from another project keeps its rate and counts at once
            var other = New();
            Assert.True(other.AddSoundFile(dataSet.SoundFiles[1]));
            Assert.Equal(new byte[] { 2 }, other.SoundFiles.Select(f => f.File_Flag));
            // The project starts empty, so only c.wav's 40 bytes count, and its flag 2 comes
            // across unchanged.
            Assert.Equal(128 * 1024 + 40, other.Current_Size);
        }

        [Fact]
        public void WrongFormatAndOverCapacityWavsAreRefusedWithTheirMessages()
        {
            // 6201: 4 MiB of flash, 128 KiB of it for the system area
            var dataSet = New(Decoder_Module.DCC6201);
            bool success = true;
            string message = null;
            dataSet.SoundFileAddCompleted += (id, ok, msg) => { success = ok; message = msg; };

            // Each refused WAV returns "" and reports false. All three wrong formats (8-bit,
            // stereo, 48 kHz) share one message.
            Assert.Equal("", dataSet.AddSoundFile(Wav("8bit.wav", 44100, bits: 8)));
            Assert.False(success);
            Assert.Equal("音效文件格式错误", message);
            Assert.Equal("", dataSet.AddSoundFile(Wav("stereo.wav", 22050, channels: 2)));
            Assert.Equal("音效文件格式错误", message);
            Assert.Equal("", dataSet.AddSoundFile(Wav("48k.wav", 48000)));
            Assert.Equal("音效文件格式错误", message);
            File.WriteAllBytes(Path.Combine(dir, "text.wav"), new byte[100]);
            // A 100-byte file of zeros is not a WAV at all, so it gets a different message from
            // the wrong-format WAVs.
            Assert.Equal("", dataSet.AddSoundFile(Path.Combine(dir, "text.wav")));
            Assert.Equal("文件类型错误", message);

            // 4,194,304 − 131,072 = 4,063,232 bytes of room for sound data.
            int room = 4 * 1024 * 1024 - 128 * 1024;
            Assert.Equal("1", dataSet.AddSoundFile(Wav("fits.wav", 11025, length: room - 10)));
            success = true;
            // fits.wav leaves 10 bytes free, so 12 more overflow by 2 and are refused with the
            // capacity message.
            Assert.Equal("", dataSet.AddSoundFile(Wav("over.wav", 11025, length: 12)));
            Assert.False(success);
            Assert.Equal("音效文件过大 超出容量", message);
            // the slot XML import asks the same question
            Assert.True(dataSet.isSoundFull(11));
            Assert.False(dataSet.isSoundFull(10));
            Assert.Single(dataSet.SoundFiles);
        }

        [Fact]
        public void GraphEditsLandInTheTablesAndSavingDropsIncompleteConnectors()
        {
            var dataSet = New();
            var (slot, n1, n2, c1, c2) = Graph(dataSet);
            slot.Slot_Name = "Horn";
            slot.Slot_Priority = 5;
            slot.Is_Use = true;
            Assert.Equal(new ushort[] { 0, 1, 2 }, slot.Nodes.Select(n => n.Node_ID));
            Assert.Same(slot.Nodes[0], c1.Node);
            Assert.Same(n1, c1.OUT_Node);
            // c2's path runs from n1's bottom-right X 80 to n2's top-left X 300, which Graph set.
            Assert.Equal(new[] { 80.0, 300 }, c2.Path.Select(p => p.Path_X));
            // A node's Connectors holds the connectors leaving it, and InputConnectors those
            // arriving at it.
            Assert.Equal(new[] { c1 }, slot.Nodes[0].Connectors);
            Assert.Equal(new[] { c1 }, n1.InputConnectors);

            // the connector side panel: judgment and action dialogs add and replace
            int changes = 0;
            // Counts the events raised by c2; the two replaces and two adds below are expected to
            // raise one each, hence 4.
            c2.connectEvent += (s, e) => changes++;
            var judgment = c2.Judgments[0];
            c2.Replace_Judgment(judgment, (byte)RegistType.ExchangeParameter1_RW, (byte)JudgmentOperationType.MoreOrEqual, false, 7);
            c2.Add_Judgment((byte)RegistType.ExchangeParameter2_RW, (byte)JudgmentOperationType.Less, true, (byte)RegistType.ExchangeParameter1_RW);
            var action = c2.Add_Action((byte)RegistType.ExchangeParameter1_RW, (byte)ActionOperationType.Add, false, 1);
            c2.Replace_Action(action, (byte)RegistType.ExchangeParameter2_RW, (byte)ActionOperationType.Equal, true, (byte)RegistType.ExchangeParameter1_RW);
            Assert.Equal(4, changes);
            // Byte layout: register, operation, operand, 0. MoreOrEqual with a constant gives 0x03
            // then the value 7.
            Assert.Equal(new byte[] { 0x20, 0x03, 7, 0 }, c2.Judgments[0].Judgment_Byte);
            // With the operand a register, the operation byte gains 0x80 (Less → 0x84), and the
            // third byte holds that register's code, 0x20 for ExchangeParameter1_RW.
            Assert.Equal(new byte[] { 0x21, 0x84, 0x20, 0 }, c2.Judgments[1].Judgment_Byte);
            Assert.Equal(new byte[] { 0x21, 0x80, 0x20, 0 }, c2.Actions.Single().Action_Byte);
            Assert.True(c2.Judgments[0].Delete());
            Assert.Single(c2.Judgments);

            // deleting n2 leaves c2 without an end; a connector without path is incomplete too
            var c3 = slot.AddConnector();
            // c3 has both ends but no path points, so the save below should drop it as incomplete.
            c3.Node_ID = 0;
            c3.OUT_Node_ID = n1.Node_ID;
            Assert.True(slot.DeleteNode(n2));
            // Deleting n2 leaves c2 with OUT_Node_ID −1 and no OUT_Node, and PrintConnector shows
            // the −1 in a 15-wide column.
            Assert.Equal(-1, c2.OUT_Node_ID);
            Assert.Null(c2.OUT_Node);
            Assert.Contains(string.Format("{0,15}", -1) + " \n", dataSet.PrintConnector);

            string file = Path.Combine(dir, "edited.dxsd");
            Save(dataSet, file);
            // editing goes on and the BIN is exported: the slot no longer lists the dropped ones
            dataSet.AddSoundFile(Wav("a.wav", 44100));
            n1.File_ID = 1;
            var back = Connect(slot, n1, slot.Nodes[0]);
            // The live slot keeps only c1 and the new back connector; c2 and c3 are gone.
            Assert.Equal(new[] { c1, back }, slot.Connectors);
            _ = dataSet.Decoder_80XX_SoundConfig(true);
            var opened = Open(file);
            var slot1 = opened.Slots[0];
            Assert.Equal("Horn", slot1.Slot_Name);
            Assert.Equal(5, slot1.Slot_Priority);
            Assert.True(slot1.Is_Use);
            // Only c1 survives in the file, with its 2 path rows and its single judgment. c2's
            // action went with c2.
            Assert.Equal(new uint[] { c1.Connector_ID }, slot1.Connectors.Select(c => c.Connector_ID));
            Assert.Equal(2, opened.Tables[TABLE_LIST.TABLE_CONNECTOR_PATH].Rows.Count);
            Assert.Single(opened.Tables[TABLE_LIST.TABLE_JUDGMENT].Rows);
            Assert.Empty(opened.Tables[TABLE_LIST.TABLE_ACTION].Rows);
            // a connector added after opening takes a new id
            var c4 = Connect(slot1, slot1.Nodes[1], slot1.Nodes[0]);
            // Ids loaded from the file are not handed out again: c4 gets a fresh one and its own
            // default judgment.
            Assert.NotEqual(c1.Connector_ID, c4.Connector_ID);
            Assert.Single(c4.Judgments);

            // the dumps show the right columns and a path row
            Assert.Contains(string.Format("{0,15:d2}{1,15:d}{2,15:d}{3,15} \n", 1, 11, 0, "true"), opened.PrintSlot);
            // The start node dumps with the value 60.0 and the name "Node 1".
            Assert.Contains(string.Format("{0,15:f}{1,15} \n", 60.0, "Node 1"), opened.PrintNode);
            Assert.Contains(string.Format("{0,15:d}{1,15:d} \n", 1, 0), opened.PrintConnector);
            // c1's first path point is the start node's bottom-right, (80, 60).
            Assert.Contains(string.Format("{0,15:f2}{1,15:f2} \n", 80.0, 60.0), opened.PrintConnectorPath);

            // Deleting c4 also removes its judgment row and both path rows, so the counts go back
            // to 1 and 2.
            Assert.True(slot1.DeleteConnector(c4));
            Assert.Single(opened.Tables[TABLE_LIST.TABLE_JUDGMENT].Rows);
            Assert.Equal(2, opened.Tables[TABLE_LIST.TABLE_CONNECTOR_PATH].Rows.Count);
        }

        [Fact]
        public void ExportedBinHoldsTheSlotDirectoryRecordsCVsAndSound()
        {
            var dataSet = New();
            var (slot, n1, n2, c1, c2) = Graph(dataSet);
            dataSet.AddSoundFile(Wav("a.wav", 44100, length: 100));
            dataSet.AddSoundFile(Wav("b.wav", 22050, length: 50));
            n1.File_ID = 1;
            n1.Is_Loop = true;
            n2.File_ID = 2;
            n2.Sound_Volume = 64;
            c1.Connector_Type = 2;
            c1.Add_Action((byte)RegistType.ExchangeParameter1_RW, (byte)ActionOperationType.Add, false, 0x1234);
            c2.Replace_Judgment(c2.Judgments[0], (byte)RegistType.ExchangeParameter1_RW, (byte)JudgmentOperationType.More, false, 5);
            dataSet.RandomCV[4].CV_Value = 200;

            // Window2.InputBin_Click
            byte[] image = dataSet.Decoder_80XX_SoundConfig(true);

            // The image is the 128 KiB system area plus 100 + 50 sound bytes. At turns a flash
            // address into an offset from 0x98000000.
            Assert.Equal(128 * 1024 + 150, image.Length);
            byte[] At(uint address, int length) => image.Skip((int)(address - 0x98000000)).Take(length).ToArray();
            // slot directory: slot 1 with its one start connector (in use) takes 16 bytes, the others 12
            Assert.Equal(new byte[] { 0x00, 0x04, 0x00, 0x98, 0x10, 0x04, 0x00, 0x98, 0x1C, 0x04, 0x00, 0x98 }, image.Take(12));
            // Slot records start at 0x400, slot 1's takes 16 bytes and the other 63 take 12 each:
            // 0x98000400 + 16 + 756 = 0x98000704. After them come n1 (20 bytes, one outgoing
            // connector), n2 (16, none), c1 (16) and c2 (12).
            uint n1At = 0x98000400 + 16 + 63 * 12, n2At = n1At + 20, c1At = n2At + 16, c2At = c1At + 16;
            Assert.Equal(new[] { n1At, n2At, c1At, c2At }, new[] { n1.Start_Address, n2.Start_Address, c1.Start_Address, c2.Start_Address });
            byte[] LE(uint value) => BitConverter.GetBytes(value);
            // The directory entries are little-endian addresses: 0x98000400, then 0x98000410
            // (after 16 bytes), then 0x9800041C (12 more).
            Assert.Equal(new byte[] { 0xAA, 1, 1, 1, 0, 0, 0, 0, 0, 0, 0, 0 }.Concat(LE(c1At)), At(0x98000400, 16));
            // Node records start with 0x55 and hold the sample length and the sound address. a.wav
            // sits at 0x98020000, i.e. image offset 0x20000. n1's record ends with c2's address.
            Assert.Equal(new byte[] { 0x55, 1, 1, 0 }.Concat(LE(100)).Concat(LE(0x98020000)).Concat(new byte[] { 1, 0, 255, 1 }).Concat(LE(c2At)), At(n1At, 20));
            // b.wav follows a.wav's 100 bytes at 0x98020064. n2's volume 64 shows in the third
            // byte of its four-byte group.
            Assert.Equal(new byte[] { 0x55, 1, 2, 0 }.Concat(LE(50)).Concat(LE(0x98020064)).Concat(new byte[] { 0, 1, 64, 0 }), At(n2At, 16));
            // Connector records start with 0x5A, then type 2, one judgment and one action, the
            // target address, the default judgment FF 0 0 0, and the action with 0x1234 stored as
            // 34 12.
            Assert.Equal(new byte[] { 0x5A, 2, 1, 1 }.Concat(LE(n1At)).Concat(new byte[] { 0xFF, 0, 0, 0, 0x20, 0x10, 0x34, 0x12 }), At(c1At, 16));
            // c2 has type 0, one judgment, no action. Its judgment is ExchangeParameter1_RW
            // (0x20), operation 0x02, value 5.
            Assert.Equal(new byte[] { 0x5A, 0, 1, 0 }.Concat(LE(n2At)).Concat(new byte[] { 0x20, 0x02, 5, 0 }), At(c2At, 12));
            // The CV block at 0x10000 holds CV1 to CV380 in order: CV1's default 3, then the 200
            // just set in CV5.
            Assert.Equal(new byte[] { 3, 0, 0, 0, 200 }, image.Skip(0x10000).Take(5));
            Assert.Equal(dataSet.RandomCV.Select(cv => cv.CV_Value), image.Skip(0x10000).Take(380));
            Assert.Equal(dataSet.SoundFiles[0].Sound_Data.Concat(dataSet.SoundFiles[1].Sound_Data), image.Skip(0x20000));
        }

        [Fact]
        public void SoundTestMovesFromNodeToNodeAsTheJudgmentsDecideAndAppliesTheActions()
        {
            var dataSet = New();
            var (slot, n1, n2, c1, c2) = Graph(dataSet);
            // start → n1 once the target speed is above 10, adding 5 to parameter 1;
            // n1 → n2 once parameter 1 is 5 and the speed has reached the target
            c1.Replace_Judgment(c1.Judgments[0], (byte)RegistType.ControllerCommandSpeed_R, (byte)JudgmentOperationType.More, false, 10);
            c1.Add_Action((byte)RegistType.ExchangeParameter1_RW, (byte)ActionOperationType.Add, false, 5);
            c2.Replace_Judgment(c2.Judgments[0], (byte)RegistType.ExchangeParameter1_RW, (byte)JudgmentOperationType.Equal, false, 5);
            c2.Add_Judgment((byte)RegistType.CurrentSpeed_R, (byte)JudgmentOperationType.Equal, true, (byte)RegistType.ControllerCommandSpeed_R);
            // n1 → start in reverse only
            var back = Connect(slot, n1, slot.Nodes[0]);
            // Direction is never set to reverse here, so the back connector should never fire.
            back.Replace_Judgment(back.Judgments[0], (byte)RegistType.CommandDirection_R, (byte)JudgmentOperationType.Equal, false, (int)ParameterDirection.Reverse);
            dataSet.RandomCV[4].CV_Value = 200;

            // DXSoundTestControl seeds the register from the CVs; DXSoundTestTask ticks it and
            // DXNode.Node_Sound_Test lets the running node follow its connectors
            var register = new DXDecoder_Register
            {
                _decoder_cv_2 = dataSet.RandomCV[1].CV_Value,
                _decoder_cv_3 = dataSet.RandomCV[2].CV_Value,
                _decoder_cv_4 = dataSet.RandomCV[3].CV_Value,
                _decoder_cv_5 = dataSet.RandomCV[4].CV_Value,
                _decoder_cv_6 = dataSet.RandomCV[5].CV_Value,
            };
            int running = 0;
            void Tick()
            {
                // Each tick steps the register first, then visits the nodes in order. A node moves
                // on only when it is the running node, PlayNodeSound returns false and one of its
                // connectors passes.
                register.task();
                foreach (var node in slot.Nodes)
                {
                    int next = 0;
                    if (running == node.Node_ID && !node.PlayNodeSound() && node.get_node_connector(ref register, ref next))
                        running = next;
                }
            }

            // With no speed commanded, c1's judgment fails and the start node stays running.
            Tick(); Tick();
            Assert.Equal(0, running);
            register.set_decoder_speed = 66;
            Tick();
            Assert.Equal(100, register._decoder_moto_target_speed / 256);
            // Both moves happen in one tick: the loop sets running to n1 at node 0, then reaches
            // n1 later in the same foreach and takes c2.
            Assert.Equal(n2.Node_ID, running);
            Assert.Equal(5, register._decoder_user_register[0]);
            Tick();
            Assert.Equal(n2.Node_ID, running);
            // n2 has no outgoing connector, so it keeps running and c1's +5 is not applied again.
            Assert.Equal(5, register._decoder_user_register[0]);

            // speed step 1 is the emergency stop: the motor halts at once, not at the braking rate
            register._decoder_cv_4 = 10;
            register.set_decoder_speed = 1;
            Tick();
            Assert.Equal(0, register._decoder_moto_current_speed);
        }

        [Fact]
        public void UnitOfWorkRepositoriesReadAndWriteTheSameDataSetFile()
        {
            var dataSet = New();
            var (slot, n1, n2, c1, c2) = Graph(dataSet);
            dataSet.AddSoundFile(Wav("a.wav", 11025));
            n1.File_ID = 1;
            c1.Add_Action((byte)RegistType.ExchangeParameter1_RW, (byte)ActionOperationType.Or, false, 4);
            string file = Path.Combine(dir, "uow.dxsd");
            Save(dataSet, file);

            // DXMainViewModel.OpenFileAction loads the file into the unit of work's data set
            var unit = new DecoderUnitOfWork();
            var service = new FileService();
            // The repositories read and write unit.DataSet, so loading the file into it is all
            // they need to see the project.
            service.LoadXml(unit.DataSet, file);
            var info = unit.InfoRepo.Query().Single();
            Assert.Equal(DorteLor.Data.Enums.DecoderModule.Dcc8005, info.DecoderModule);
            // InfoRepo gives the dealer id in its stored form; decrypting it gives back "255".
            Assert.Equal("255", NorveTix.JhEncrypt.Decrypt(info.DealerId));
            Assert.Equal(64, unit.SlotRepo.Query().Count());
            // NodeId > 0 leaves out the start node, so only the two nodes Graph added are listed.
            Assert.Equal(new ushort[] { 1, 2 }, unit.NodeRepo.Query().Where(n => n.SlotId == 1 && n.NodeId > 0).Select(n => n.NodeId));
            var connector = unit.ConnectorRepo.Query().First(c => c.ConnectorId == c1.Connector_ID);
            Assert.Equal((0, (int)n1.Node_ID), (connector.NodeId, connector.OutNodeId));
            // c1 and c2 have two path points each: 4 rows.
            Assert.Equal(4, unit.ConnectorPathRepo.Query().Count());
            // Both judgments still have the 0xFF register Connect gave them.
            Assert.Equal(new byte[] { 0xFF, 0xFF }, unit.JudgmentRepo.Query().Select(j => j.RegisterType));
            Assert.Equal(c1.Connector_ID, unit.ActionRepo.Query().Single().ConnectorId);
            Assert.Equal(dataSet.SoundFiles[0].Sound_Data, unit.SoundFileRepo.Query().Single().FileData);
            Assert.Equal(380, unit.RandomCvRepo.Query().Count());

            // edits through the repositories reach the file the program opens
            var node = unit.NodeRepo.Query().Single(n => n.NodeId == 2);
            node.NodeName = "Brake";
            unit.NodeRepo.Update(node, (short)2, (byte)1);
            connector.ConnectorType = 1;
            unit.ConnectorRepo.Update(connector, connector.ConnectorId);
            // The last judgment is c2's; after reopening, it should read 0x20, 0, 4, 0, with the
            // operation byte unchanged.
            var judgment = unit.JudgmentRepo.Query().Last();
            judgment.RegisterType = (byte)RegistType.ExchangeParameter1_RW;
            judgment.ParameterValue = 4;
            unit.JudgmentRepo.Update(judgment, judgment.JudgmentId);
            var slotDto = unit.SlotRepo.Query().First();
            slotDto.SlotName = "Bell";
            unit.SlotRepo.Update(slotDto, slotDto.SlotId);
            unit.ActionRepo.Delete(unit.ActionRepo.Query().Single().ActionId);
            // Updating CV address 5 should land in RandomCV[4] once the file is reopened.
            unit.RandomCvRepo.Update(new RandomCvDto { CvAddress = 5, CvValue = 99, CvDescription = "MAX SPEED" }, (ushort)5);
            string edited = Path.Combine(dir, "uow-edited.dxsd");
            // SaveXml writes the unit's data set straight to the file; Open then reads it as the
            // program would.
            service.SaveXml(unit.DataSet, edited);

            var opened = Open(edited);
            var slot1 = opened.Slots[0];
            Assert.Equal("Brake", slot1.Nodes[2].Node_Name);
            Assert.Equal(1, slot1.Connectors[0].Connector_Type);
            Assert.Empty(slot1.Connectors[0].Actions);
            Assert.Equal("Bell", slot1.Slot_Name);
            Assert.Equal(new byte[] { 0x20, 0, 4, 0 }, slot1.Connectors[1].Judgments.Single().Judgment_Byte);
            Assert.Equal(99, opened.RandomCV[4].CV_Value);
            Assert.Equal("255", opened.Dealer_ID);
            Assert.Equal(dataSet.SoundFiles[0].Sound_Data, opened.SoundFiles[0].Sound_Data);
        }

        [Theory]
        [InlineData(ActionOperationType.Bit, 8)]
        [InlineData(ActionOperationType.Or, 14)]
        [InlineData(ActionOperationType.Xor, 6)]
        [InlineData(ActionOperationType.Nor, ~14)]
        // a zero divisor leaves the target as it was
        [InlineData(ActionOperationType.Div, 12, 0)]
        [InlineData(ActionOperationType.Mod, 12, 0)]
        public void BitActionsWorkOutTheirOperation(ActionOperationType operation, int result, int source = 10)
        {
            // Parameter 1 holds the source, 10 (1010), and parameter 2 the target, 12 (1100). Or
            // gives 1110 = 14, Xor 0110 = 6, Nor ~14, and Bit the expected 8 = 12 & 10.
            var connector = Graph(New()).c1;
            // Operand flag true: the action reads its operand from ExchangeParameter1_RW, not from
            // a constant.
            var action = connector.Add_Action((byte)RegistType.ExchangeParameter2_RW, (byte)operation, true, (byte)RegistType.ExchangeParameter1_RW);
            var register = new DXDecoder_Register();
            register._decoder_user_register[0] = source;
            register._decoder_user_register[1] = 12;
            // A source of 0 makes Div and Mod leave the target at 12.
            action.do_action(ref register);
            Assert.Equal(result, register._decoder_user_register[1]);
        }
    }
}
