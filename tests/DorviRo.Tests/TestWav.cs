using System.IO;
using System.Linq;

namespace DorviRo.Tests
{
    static class TestWav
    {
        /// <summary>
        /// A canonical 44-byte-header WAV in dir whose sample bytes count up from 1 (none is 0); with list, a
        /// 12-byte LIST chunk stands before the data chunk, as many editors write it.
        /// </summary>
        public static string Write(string dir, string name, int rate, short bits, short channels, int length, bool list = false)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write("RIFF".ToCharArray()); w.Write(36 + length + (list ? 12 : 0)); w.Write("WAVEfmt ".ToCharArray());
            w.Write(16); w.Write((short)1); w.Write(channels); w.Write(rate);
            w.Write(rate * channels * bits / 8); w.Write((short)(channels * bits / 8)); w.Write(bits);
            if (list) { w.Write("LIST".ToCharArray()); w.Write(4); w.Write("INFO".ToCharArray()); }
            w.Write("data".ToCharArray()); w.Write(length);
            w.Write(Enumerable.Range(0, length).Select(i => (byte)(i % 251 + 1)).ToArray());
            string path = Path.Combine(dir, name);
            File.WriteAllBytes(path, ms.ToArray());
            return path;
        }
    }
}
