/*
 * Runs the ZipFile and ZipFolder tasks on temp files and reads the archives back with Ionic.Zip. A
 * file goes to the archive root, and a folder keeps its relative layout, optionally under a parent
 * folder. Missing inputs, or an existing output with overwriting turned off, fail with errors.
 */
using System.IO;
using System.Linq;
using Xunit;

namespace ZennoVex.Nimbus.BuildTool.Tests
{
    public class ZipTests
    {
        private static string[] Entries(string zipPath)
        {
            using (var zip = Ionic.Zip.ZipFile.Read(zipPath))
            {
                // Directory entries are skipped and the names sorted, so the checks do not depend
                // on entry order or on whether the archive stores folder entries.
                return zip.Entries.Where(e => !e.IsDirectory).Select(e => e.FileName).OrderBy(n => n).ToArray();
            }
        }

        [Fact]
        public void ZipFilePutsTheFileAtTheRootOfANewFolder()
        {
            string dir = TestBuildEngine.NewFolder();
            string input = Path.Combine(dir, "in", "notes.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(input));
            File.WriteAllText(input, "notes");
            // The out/new folders do not exist yet, so the task must create them.
            string output = Path.Combine(dir, "out", "new", "notes.zip");
            var engine = new TestBuildEngine();

            Assert.True(new ZipFile { BuildEngine = engine, InputFilePath = input, OutputFilePath = output }.Execute(), engine.AllErrors);

            // The file lands at the archive root, without the "in" folder from its source path.
            Assert.Equal(new[] { "notes.txt" }, Entries(output));
        }

        [Fact]
        public void ZipFolderPlacesTheContentUnderTheParentFolderWhenGiven()
        {
            string dir = TestBuildEngine.NewFolder();
            string input = Path.Combine(dir, "folder");
            Directory.CreateDirectory(Path.Combine(input, "sub"));
            File.WriteAllText(Path.Combine(input, "readme.txt"), "r");
            File.WriteAllText(Path.Combine(input, "sub", "license.txt"), "l");
            string plain = Path.Combine(dir, "out", "plain.zip"), nested = Path.Combine(dir, "out", "nested.zip");
            var engine = new TestBuildEngine();

            Assert.True(new ZipFolder { BuildEngine = engine, InputFolderPath = input, OutputFilePath = plain }.Execute(), engine.AllErrors);
            // ParentFolderPathInZip "2.1" prefixes every entry, and the sub folder keeps its
            // relative path beneath it.
            Assert.True(new ZipFolder { BuildEngine = engine, InputFolderPath = input, OutputFilePath = nested, ParentFolderPathInZip = "2.1" }.Execute(), engine.AllErrors);

            Assert.Equal(new[] { "readme.txt", "sub/license.txt" }, Entries(plain));
            Assert.Equal(new[] { "2.1/readme.txt", "2.1/sub/license.txt" }, Entries(nested));
        }

        [Fact]
        public void MissingInputsFailWithTheirErrors()
        {
            string dir = TestBuildEngine.NewFolder();
            var engine = new TestBuildEngine();

            Assert.False(new ZipFile { BuildEngine = engine, InputFilePath = Path.Combine(dir, "none.txt"), OutputFilePath = Path.Combine(dir, "a.zip") }.Execute());
            Assert.False(new ZipFolder { BuildEngine = engine, InputFolderPath = Path.Combine(dir, "none"), OutputFilePath = Path.Combine(dir, "b.zip") }.Execute());

            Assert.Contains("Failed to find the file to zip", engine.AllErrors);
            Assert.Contains("Failed to find the folder to zip", engine.AllErrors);
            // Failing on a missing input leaves no archive behind.
            Assert.False(File.Exists(Path.Combine(dir, "a.zip")));
        }

        [Fact]
        public void AnExistingOutputIsKeptWhenOverwritingIsOff()
        {
            string dir = TestBuildEngine.NewFolder();
            string input = Path.Combine(dir, "notes.txt"), output = Path.Combine(dir, "old.zip");
            File.WriteAllText(input, "notes");
            File.WriteAllText(output, "old");
            var engine = new TestBuildEngine();

            // Both tasks refuse an existing output when OverwriteOutputFile is false, each logging
            // its own "already exists" error. Here the ZipFolder input folder even contains that
            // output.
            Assert.False(new ZipFile { BuildEngine = engine, InputFilePath = input, OutputFilePath = output, OverwriteOutputFile = false }.Execute());
            Assert.False(new ZipFolder { BuildEngine = engine, InputFolderPath = dir, OutputFilePath = output, OverwriteOutputFile = false }.Execute());

            // The unchanged content shows that neither task touched the file.
            Assert.Equal("old", File.ReadAllText(output));
            Assert.Equal(2, engine.Errors.Count(e => e.Message.Contains("already exists")));
        }
    }
}
