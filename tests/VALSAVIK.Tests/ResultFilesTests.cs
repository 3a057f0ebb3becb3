/*
 * Runs CStatic.getResultFile and saveLinetxt against a fresh temporary folder, removed with any
 * ReadOut subfolder in Dispose, and checks the names and line format they produce.
 */
using System;
using System.IO;
using Xunit;

namespace VALSAVIK.Tests
{
    /// <summary>
    /// The write log result.dat and the read-out files in the data folder.
    /// </summary>
    public class ResultFilesTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "valsavik-" + Guid.NewGuid().ToString("N"));

        public ResultFilesTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void WriteLogAppendsALineAndKeepsTheEarlierFile()
        {
            string file = CStatic.getResultFile(folder);
            STR_INPUT input = new STR_INPUT { adr = "0000001234", AES = "000102030405060708090A0B0C0D0E0F" };

            Assert.Equal(Path.Combine(folder, "result.dat"), file);
            Assert.True(CStatic.saveLinetxt(input, file));
            input.adr = "0000005678";
            Assert.True(CStatic.saveLinetxt(input, file));

            string[] lines = File.ReadAllLines(file);
            Assert.Equal(2, lines.Length);
            // Each line is the address, six two-digit time fields and the AES string, joined by "
            // ; ".
            Assert.Matches(@"^0000001234 ; \d\d_\d\d_\d\d_\d\d_\d\d_\d\d ; 000102030405060708090A0B0C0D0E0F$", lines[0]);
            Assert.StartsWith("0000005678 ; ", lines[1]);
            // After the second save result.bak holds only the first line, so the earlier contents
            // go to the backup before the new line is appended.
            Assert.Equal(new[] { lines[0] }, File.ReadAllLines(Path.Combine(folder, "result.bak")));
        }

        [Fact]
        public void ReadOutFileIsNamedFromAddressAndTime()
        {
            string file = CStatic.getResultFile(folder, "0000001234");

            // getResultFile itself creates ReadOut; the name is the address, a four-digit field,
            // five two-digit fields and ".txt".
            Assert.True(Directory.Exists(Path.Combine(folder, "ReadOut")));
            Assert.Equal(Path.Combine(folder, "ReadOut"), Path.GetDirectoryName(file));
            Assert.Matches(@"^0000001234_\d{4}_\d\d_\d\d_\d\d_\d\d_\d\d\.txt$", Path.GetFileName(file));
        }
    }
}
