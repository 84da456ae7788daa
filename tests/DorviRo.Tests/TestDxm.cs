using System.Data;
using System.IO;
using System.Linq;
using NorveTix;
using ObvoTia;

namespace DorviRo.Tests
{
    static class TestDxm
    {
        public static readonly byte[] Boot = { 1, 2, 3, 4, 5, 6, 7, 8 };
        public static readonly byte[] Main1 = Enumerable.Range(0, 64).Select(i => (byte)(i * 3 + 1)).ToArray();
        public static readonly byte[] Main2 = { 0x12, 0x34, 0x56, 0x78, 0x9A, 0xBC, 0xDE, 0xF0, 0x01 };

        /// <summary>A .dxm in dir as its maker writes it: encrypted blocks, each with the XOR of its plain
        /// bytes (Boot at 0, Main1 at 0x8000, Main2 at 0x8040); tamper spoils the last block's check byte.</summary>
        public static string Write(string dir, string target, int hardware, bool tamper = false)
        {
            var dxm = new DxmData();
            DataRow info = dxm.Tables["Project_Base_Info"].NewRow();
            info["Target_Hardware"] = JhEncrypt.Encrypt(target);
            info["SoftWare_Version"] = 23;
            info["HardWare_Version"] = hardware;
            info["Dealer_ID"] = JhEncrypt.Encrypt("17");
            info["Remark"] = JhEncrypt.Encrypt("test build");
            dxm.Tables["Project_Base_Info"].Rows.Add(info);
            dxm.Boot_Block_Insert(0x0000, Boot.Length, JhEncrypt.Encrypt(Boot), Xor(Boot));
            dxm.Block_Insert(0x8000, Main1.Length, JhEncrypt.Encrypt(Main1), Xor(Main1));
            dxm.Block_Insert(0x8040, Main2.Length, JhEncrypt.Encrypt(Main2), (byte)(Xor(Main2) ^ (tamper ? 1 : 0)));
            string file = Path.Combine(dir, "fw.dxm");
            dxm.WriteXml(file);
            return file;
        }

        static byte Xor(byte[] data)
        {
            byte ck = 0;
            foreach (byte b in data) ck ^= b;
            return ck;
        }
    }
}
