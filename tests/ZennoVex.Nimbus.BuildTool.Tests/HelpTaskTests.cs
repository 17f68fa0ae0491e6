/*
 * Builds driver help from the samples and templates and checks it from the files written, the
 * registry and the messages logged. Some tests set outside state first: the registry values that
 * name a help library manager or the Help 2 compiler, and the HELPLIBRARY environment variable.
 * Only the help viewer values are put back afterwards, through WithViewers. Each test uses its own
 * folder and TestBuildEngine. Errors are asserted by index, so the order of the failing calls in a
 * test decides their positions.
 */
using System;
using System.IO;
using System.Linq;
using Microsoft.Win32;
using Xunit;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.BuildTool.Tests
{
    /// <summary>
    /// The help chain: GenerateDriverHelp, CompileHelp2x on its Help 2 output, MergeHelp3Content on
    /// its Help 3 output, with the samples and templates of example/.
    /// </summary>
    public class HelpTaskTests
    {
        /// <summary>
        /// Each viewer version's name is appended directly to this key, so the key must end with a
        /// backslash.
        /// </summary>
        private const string ViewersKey = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Help\";
        private static readonly string Example = Path.Combine(TestBuildEngine.RepositoryRoot, "example");

        /// <summary>
        /// The Help 3 package gets the base name Driver inside a Help3 subfolder, which is why the
        /// tests look for Driver.mshc and Driver.msha.
        /// </summary>
        private static GenerateDriverHelp HelpTask(TestBuildEngine engine, string project, string template, string output)
        {
            return new GenerateDriverHelp
            {
                BuildEngine = engine, NimbusProjectFilePath = Path.Combine(Example, project), TemplateFilePath = Path.Combine(Example, "help", template),
                OutputFolderPath = output, Help3ContentPath = "Help3", Help3ContentFileBaseName = "Driver",
            };
        }

        /// <summary>Runs the action with the given help viewers' library managers registered, then restores the registry.</summary>
        private static void WithViewers(string[] versions, Action action)
        {
            // Every known version is set on each call. A version not in the list gets an empty
            // path, so it keeps no value from an earlier test or from the machine.
            string[] all = { "v1.0", "v2.0", "v2.1" };
            // A value that does not exist reads back as null. The finally block writes it back as
            // an empty string, because SetValue does not take null.
            object[] previous = all.Select(v => Registry.GetValue(ViewersKey + v, "HelpLibManagerPath", null)).ToArray();
            try
            {
                foreach (string version in all)
                {
                    Registry.SetValue(ViewersKey + version, "HelpLibManagerPath", versions.Contains(version) ? Path.Combine(TestBuildEngine.StubTools, "HelpLibManager.exe") : "");
                }
                action();
            }
            finally
            {
                for (int i = 0; i < all.Length; i++)
                {
                    Registry.SetValue(ViewersKey + all[i], "HelpLibManagerPath", previous[i] ?? "");
                }
            }
        }

        [Fact]
        public void GenerateDriverHelpWritesEveryFormatWhenNoneIsSet()
        {
            string output = TestBuildEngine.NewFolder();
            var engine = new TestBuildEngine();

            // No format flag is set, so all three formats are expected.
            Assert.True(HelpTask(engine, "SampleDriver.nicom", "IviComDriverHelpTemplate.htm", output).Execute(), engine.AllErrors);

            foreach (string file in new[] { "Help1/SampleDriver.hhp", "Help1/SampleDriver.hhc", "Help2/SampleDriver.HxC", "Help2/SampleDriver.HxF", "Help2/SampleDriver.HxT", "Help3/Driver.mshc", "Help3/help/ISampleDriver.Measure.htm" })
            {
                Assert.True(File.Exists(Path.Combine(output, file)), file);
            }
            // The Help 2 topic for Measure must contain a table cell reading Readings.
            Assert.Contains("<td>Readings</td>", File.ReadAllText(Path.Combine(output, "Help2", "ISampleDriver.Measure.htm")));
            using (var package = Ionic.Zip.ZipFile.Read(Path.Combine(output, "Help3", "Driver.mshc")))
            {
                // The .mshc package is a zip archive. It must hold exactly as many entries as
                // there are files in Help3/help.
                Assert.Equal(Directory.GetFiles(Path.Combine(output, "Help3", "help")).Length, package.Count);
            }
            string name, brand, version, detail, language;
            // Reads back the media source file and compares its name, vendor, version and
            // language. The detail value is not checked.
            Assert.True(HelpViewerUtility.ParseHelp3MediaSource(Path.Combine(output, "Help3", "Driver.msha"), out name, out brand, out version, out detail, out language));
            Assert.Equal(new[] { "SampleDriver", "ZennoVex Instruments", "1.2", "en-us" }, new[] { name, brand, version, language });
        }

        [Fact]
        public void GenerateDriverHelpWritesTheRequestedFormatsOfEachFlavour()
        {
            string dir = TestBuildEngine.NewFolder();
            var engine = new TestBuildEngine();
            GenerateDriverHelp net = HelpTask(engine, "SampleDriver.ninet", "IviNetDriverHelpTemplate.htm", Path.Combine(dir, "net"));
            // The chained assignment sets all three flags to true. Because the content will be
            // signed, the .msha must refer to Driver.cab, as checked below.
            net.Help3 = net.ValidateContent = net.Help3ContentWillBeSigned = true;
            GenerateDriverHelp nic = HelpTask(engine, "SampleDriver.nic", "IviCDriverHelpTemplate.htm", Path.Combine(dir, "nic"));
            nic.Help1 = true;

            Assert.True(net.Execute() && nic.Execute(), engine.AllErrors);

            // 19 is the number of Help 3 content files that the .ninet sample and its template
            // produce. A change to either changes this count.
            Assert.Contains("Validating 19 Help 3 Content Files", engine.AllMessages);
            Assert.False(Directory.Exists(Path.Combine(dir, "net", "Help1")));
            Assert.Contains("href=\"Driver.cab\"", File.ReadAllText(Path.Combine(dir, "net", "Help3", "Driver.msha")));
            // When only Help1 is requested, the Help1 folder holds just these three files. Ordinal
            // sorting makes the comparison independent of the order in which the folder is listed.
            Assert.Equal(new[] { "SampleDriver.Overview.htm", "SampleDriver.hhc", "SampleDriver.hhp" }, Directory.GetFiles(Path.Combine(dir, "nic", "Help1")).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
        }

        [Fact]
        public void GenerateDriverHelpReportsBrokenTopicsAndWrongArguments()
        {
            string dir = TestBuildEngine.NewFolder();
            var engine = new TestBuildEngine();
            GenerateDriverHelp broken = HelpTask(engine, "SampleDriver.nivic", "IviCBrokenHelpTemplate.htm", Path.Combine(dir, "broken"));
            broken.Help3 = broken.ValidateContent = true;

            Assert.False(broken.Execute());
            // Each of these three calls fails and adds one error, read below as Errors[1] to
            // Errors[3]. A missing template gives the template-folder message. A NUL character in
            // the output folder gives the invalid-path message. The template outside help/ gives
            // the message that .nivic is not a recognized project type.
            Assert.False(HelpTask(engine, "SampleDriver.nivic", "Missing.htm", dir).Execute());
            Assert.False(HelpTask(engine, "SampleDriver.nivic", "IviCDriverHelpTemplate.htm", dir + "\0").Execute());
            Assert.False(HelpTask(engine, "SampleDriver.nivic", "../files/notes.txt", dir).Execute());

            Assert.Equal(Path.Combine(dir, "broken", "Help3", "help", "SampleDriver.Overview.htm"), engine.Errors[0].File);
            Assert.Equal(15, engine.Errors[0].LineNumber);
            Assert.Contains("template folder", engine.Errors[1].Message);
            Assert.Contains("is not a valid path", engine.Errors[2].Message);
            Assert.Contains("Project File Type: .nivic is not recognized", engine.Errors[3].Message);
        }

        [Fact]
        public void CompileHelp2xChecksTheCollectionAndIgnoresWhatItIsTold()
        {
            // Sets the LocalServer32 default value of this class key to the quoted path of
            // HxComp.exe in StubTools. The compiles below depend on this value.
            Registry.SetValue(@"HKEY_CLASSES_ROOT\CLSID\{DA538D92-1049-11D2-A4B4-00104BD35090}\LocalServer32", "", "\"" + Path.Combine(TestBuildEngine.StubTools, "HxComp.exe") + "\"");
            string output = TestBuildEngine.NewFolder();
            var engine = new TestBuildEngine();
            string collection = Path.Combine(output, "Help2", "SampleDriver.HxC");
            // Regenerates the Help 2 files before each compile, so every run starts from the same
            // output. The two arguments become IgnoreWarnings and IgnoreErrors.
            Func<string, string, bool> compile = (warnings, errors) =>
            {
                GenerateDriverHelp help = HelpTask(engine, "SampleDriver.nicom", "IviComDriverHelpTemplate.htm", output);
                help.Help2 = true;
                Assert.True(help.Execute());
                return new CompileHelp2x { BuildEngine = engine, HelpCollectionDefinitionPath = collection, IgnoreWarnings = warnings, IgnoreErrors = errors }.Execute();
            };

            Assert.True(compile(null, null));
            Assert.Equal("CS5001: The collection defines no keyword index.", engine.Warnings.Single().Message);
            Assert.Contains("Compiled Help Collection is available in", engine.AllMessages);
            // The warnings are cleared so that the Assert.Empty below sees only the second run. In
            // that run, listing CS5001 in IgnoreWarnings suppresses the warning.
            engine.Warnings.Clear();
            Assert.True(compile("CS5001", null));
            Assert.Empty(engine.Warnings);

            GenerateDriverHelp again = HelpTask(engine, "SampleDriver.nicom", "IviComDriverHelpTemplate.htm", output);
            again.Help2 = true;
            Assert.True(again.Execute());
            // Deleting a topic that the collection lists makes the compile fail with an error.
            // IgnoreWarnings does not cover errors.
            File.Delete(Path.Combine(output, "Help2", "ISampleTrigger.htm"));
            Assert.False(new CompileHelp2x { BuildEngine = engine, HelpCollectionDefinitionPath = collection, IgnoreWarnings = "CS5001" }.Execute());
            // The error names the HxF file by its bare name, carries the compiler's code and has a
            // line number above 1.
            Assert.Equal(new object[] { "SampleDriver.HxF", "CS2001", "The file 'ISampleTrigger.htm' that the collection lists does not exist." }, new object[] { engine.Errors.Single().File, engine.Errors.Single().Code, engine.Errors.Single().Message });
            Assert.True(engine.Errors.Single().LineNumber > 1);
        }

        [Fact]
        public void MergeHelp3ContentInstallsIntoEachRegisteredViewer()
        {
            string dir = TestBuildEngine.NewFolder();
            // The installed files are looked for under this folder at the end of the test.
            Environment.SetEnvironmentVariable("HELPLIBRARY", Path.Combine(dir, "library"));
            var engine = new TestBuildEngine();
            GenerateDriverHelp help = HelpTask(engine, "SampleDriver.ninet", "IviNetDriverHelpTemplate.htm", dir);
            help.Help3 = true;
            Assert.True(help.Execute(), engine.AllErrors);
            string media = Path.Combine(dir, "Help3", "Driver.msha");
            string german = Path.Combine(dir, "Help3", "Driver.de.msha");
            // A copy of the media file with its language changed to de-de, for the
            // unsupported-language case.
            File.WriteAllText(german, File.ReadAllText(media).Replace("en-us", "de-de"));
            Func<string, bool> merge = path => new MergeHelp3Content { BuildEngine = engine, HelpSourceMediaPath = path, SilentInstall = true }.Execute();

            // Errors are read by index below. No registered viewer gives Errors[0], the German
            // file gives Errors[1] and the missing media file gives Errors[2]. Merging the same
            // media twice must succeed both times.
            WithViewers(new string[0], () => Assert.False(merge(media)));
            WithViewers(new[] { "v1.0" }, () =>
            {
                Assert.True(merge(media));
                Assert.True(merge(media));
                Assert.False(merge(german));
            });
            WithViewers(new[] { "v2.0", "v2.1" }, () => Assert.False(merge(Path.Combine(dir, "missing.msha"))));

            Assert.True(File.Exists(Path.Combine(dir, "library", "SampleDriver", "Driver.mshc")));
            // books holds a single line after the two merges, so the second merge did not add a
            // duplicate entry.
            Assert.Equal(new[] { "ZennoVex Instruments 2.5" }, File.ReadAllLines(Path.Combine(dir, "library", "SampleDriver", "books")));
            Assert.Contains("Microsoft Help Viewer was not found", engine.Errors[0].Message);
            Assert.Contains("is not supported for the language 'de-de'", engine.Errors[1].Message);
            Assert.Contains("failed with exit code '1'", engine.Errors[2].Message);
        }
    }
}
