/*
 * Runs ZIP_7zClass against a temporary tree of two text files, one in a subfolder, which each test
 * instance builds in its constructor and deletes in Dispose. The tests check three things.
 * CompressDirectory writes a zip whose entries keep the source folder name. DeCompress unpacks
 * nested layers, such as a tar inside a gzip, down to plain files. DeCompress returns false for a
 * zero layer count, a missing archive or a file that is not an archive.
 */
using System;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Linq;
using ToolsBag.Tool;
using Xunit;

namespace ToolsBag.Tests
{
    /// <summary>
    /// One class, so that xunit runs these one at a time: DeCompress ends every process named 7z.
    /// </summary>
    public class ZIP_7zClassTests : IDisposable
    {
        /// <summary>
        /// A new GUID-named folder for each test instance keeps tests from sharing files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "ToolsBagTests_" + Guid.NewGuid().ToString("N"));

        public ZIP_7zClassTests()
        {
            Directory.CreateDirectory(Path.Combine(root, "data", "sub"));
            File.WriteAllText(Path.Combine(root, "data", "a.txt"), "alpha");
            File.WriteAllText(Path.Combine(root, "data", "sub", "b.txt"), "beta");
        }

        public void Dispose()
        {
            Directory.Delete(root, true);
        }

        [Fact]
        public void CompressDirectory_WritesTheFormatAsked()
        {
            // The .bin extension shows that the format comes from the format argument, since the
            // file still opens as a zip.
            string archive = Path.Combine(root, "out.bin");

            Assert.True(ZIP_7zClass.GetInstance().CompressDirectory(Path.Combine(root, "data"), archive, ZIP_7zClass.Format_ZIP));

            using (ZipArchive zip = ZipFile.OpenRead(archive))
            {
                // Separators are replaced because entry names may use backslashes.
                var names = zip.Entries.Select(e => e.FullName.Replace('\\', '/')).ToList();
                Assert.Contains("data/a.txt", names);
                Assert.Contains("data/sub/b.txt", names);
            }
        }

        [Fact]
        public void DeCompress_UnpacksEveryLayer()
        {
            string tar = Path.Combine(root, "a.tar");
            TarFile.CreateFromDirectory(Path.Combine(root, "data"), tar, true);
            using (FileStream input = File.OpenRead(tar))
            using (GZipStream gzip = new GZipStream(File.Create(tar + ".gz"), CompressionLevel.Fastest))
            {
                input.CopyTo(gzip);
            }
            string outDir = Path.Combine(root, "out");

            // With 2 layers, the first pass takes a.tar out of the gzip and the second unpacks the
            // tar, and the last assertion below shows that only the data folder is left in outDir,
            // not the tar.
            Assert.True(ZIP_7zClass.GetInstance().DeCompress(tar + ".gz", outDir, 2));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(outDir, "data", "a.txt")));
            Assert.Equal("beta", File.ReadAllText(Path.Combine(outDir, "data", "sub", "b.txt")));
            Assert.Equal(new[] { "data" }, Directory.GetFileSystemEntries(outDir).Select(Path.GetFileName));

            string zip = Path.Combine(root, "b.zip");
            // Without the base-directory flag, entries sit at the archive root, so a.txt lands
            // directly in zipOut.
            ZipFile.CreateFromDirectory(Path.Combine(root, "data"), zip);
            Assert.True(ZIP_7zClass.GetInstance().DeCompress(zip, Path.Combine(root, "zipOut"), 1));
            Assert.Equal("alpha", File.ReadAllText(Path.Combine(root, "zipOut", "a.txt")));

            // A top-level folder named like the archive stays in the output.
            string dataZip = Path.Combine(root, "data.zip");
            ZipFile.CreateFromDirectory(Path.Combine(root, "data"), dataZip, CompressionLevel.Fastest, true);
            Assert.True(ZIP_7zClass.GetInstance().DeCompress(dataZip, Path.Combine(root, "dataOut"), 1));
            Assert.Equal("beta", File.ReadAllText(Path.Combine(root, "dataOut", "data", "sub", "b.txt")));
        }

        [Fact]
        public void DeCompress_FailsOnZeroTimeMissingArchiveOrNoOutput()
        {
            string zip = Path.Combine(root, "b.zip");
            ZipFile.CreateFromDirectory(Path.Combine(root, "data"), zip);

            // A layer count of zero fails even for a valid archive.
            Assert.False(ZIP_7zClass.GetInstance().DeCompress(zip, Path.Combine(root, "out"), 0));
            Assert.False(ZIP_7zClass.GetInstance().DeCompress(Path.Combine(root, "none.zip"), Path.Combine(root, "out"), 1));

            // 7z extracts nothing from a file that is not an archive.
            string bad = Path.Combine(root, "bad.zip");
            File.WriteAllText(bad, "not an archive");
            Assert.False(ZIP_7zClass.GetInstance().DeCompress(bad, Path.Combine(root, "badOut"), 1));
        }
    }
}
