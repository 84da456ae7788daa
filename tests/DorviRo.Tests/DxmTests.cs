/*
 * Writes a firmware file with TestDxm into a per-test temp folder and opens it with DxmData. The
 * first test checks the integrity check, the main and boot blocks read back from the file, and the
 * base-info text. The second test checks that a tampered copy fails the integrity check. xUnit
 * builds a new instance for each test, so each test gets its own folder, which Dispose deletes
 * with its contents.
 */
using System;
using System.IO;
using ObvoTia;
using Xunit;

namespace DorviRo.Tests
{
    /// <summary>
    /// Decoder firmware files as DXDecoderUpdateWindow opens them (OpenProject, PrintBaseinfo).
    /// </summary>
    public class DxmTests : IDisposable
    {
        /// <summary>
        /// The GUID in the name gives every test instance a folder of its own.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "dxm-" + Guid.NewGuid().ToString("N"));

        public DxmTests() { Directory.CreateDirectory(dir); }

        public void Dispose() { Directory.Delete(dir, true); }

        [Fact]
        public void OpenedFileChecksDecryptsAndPrintsItsBaseInfo()
        {
            var dxm = new DxmData();
            dxm.OpenProject(TestDxm.Write(dir, "8005", 2));

            Assert.True(dxm.checkData());
            Assert.Equal(TestDxm.Main1, dxm.getBlock64(0));
            Assert.Equal(TestDxm.Boot, dxm.getBootBlock64(0));
            string info = dxm.PrintBaseinfo;
            Assert.Contains("Target_Hardware      : 8005", info);
            Assert.Contains("SoftWare_Version     : 23", info);
            Assert.Contains("Dealer_ID            : 17", info);
            Assert.Contains("Remark               : test build", info);
            Assert.Contains("Block_Count          : 2", info);
        }

        [Fact]
        public void TamperedBlockFailsTheCheck()
        {
            var dxm = new DxmData();
            dxm.OpenProject(TestDxm.Write(dir, "8005", 2, tamper: true));
            Assert.False(dxm.checkData());
        }
    }
}
