using System;
using System.Data;
using System.IO;
using NorveTix;
using ObvoTia;
using Xunit;

namespace DorviRo.Tests
{
    /// <summary>
    /// Decoder firmware files as DXDecoderUpdateWindow opens them (OpenProject, PrintBaseinfo).
    /// </summary>
    public class DxmTests : IDisposable
    {
        readonly string dir = Path.Combine(Path.GetTempPath(), "dxm-" + Guid.NewGuid().ToString("N"));
        static readonly byte[] Plain = { 0x12, 0x34, 0x56, 0x78, 0x9A, 0xBC, 0xDE, 0xF0, 0x01 };

        public DxmTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        static byte Xor(byte[] data)
        {
            byte ck = 0;
            foreach (byte b in data) ck ^= b;
            return ck;
        }

        /// <summary>Writes a .dxm the way its maker does: encrypted blocks, XOR of the plain bytes.</summary>
        string Write(string name, byte blockChk)
        {
            var dxm = new DxmData();
            DataRow info = dxm.Tables["Project_Base_Info"].NewRow();
            info["Target_Hardware"] = JhEncrypt.Encrypt("8005");
            info["SoftWare_Version"] = 23;
            info["HardWare_Version"] = 2;
            info["Dealer_ID"] = JhEncrypt.Encrypt("17");
            info["Remark"] = JhEncrypt.Encrypt("test build");
            dxm.Tables["Project_Base_Info"].Rows.Add(info);
            dxm.Boot_Block_Insert(0x0000, 4, JhEncrypt.Encrypt(new byte[] { 1, 2, 3, 4 }), Xor(new byte[] { 1, 2, 3, 4 }));
            dxm.Block_Insert(0x8000, Plain.Length, JhEncrypt.Encrypt(Plain), blockChk);
            string file = Path.Combine(dir, name);
            dxm.WriteXml(file);
            return file;
        }

        [Fact]
        public void OpenedFileChecksDecryptsAndPrintsItsBaseInfo()
        {
            var dxm = new DxmData();
            dxm.OpenProject(Write("good.dxm", Xor(Plain)));

            Assert.True(dxm.checkData());
            Assert.Equal(Plain, dxm.getBlock64(0));
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, dxm.getBootBlock64(0));
            string info = dxm.PrintBaseinfo;
            Assert.Contains("Target_Hardware      : 8005", info);
            Assert.Contains("SoftWare_Version     : 23", info);
            Assert.Contains("Dealer_ID            : 17", info);
            Assert.Contains("Remark               : test build", info);
            Assert.Contains("Block_Count          : 1", info);
        }

        [Fact]
        public void TamperedBlockFailsTheCheck()
        {
            var dxm = new DxmData();
            dxm.OpenProject(Write("bad.dxm", (byte)(Xor(Plain) ^ 0x01)));
            Assert.False(dxm.checkData());
        }
    }
}
