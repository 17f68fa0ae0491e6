/*
 * Runs the MSBuild tasks that launch a Nimbus tool, using stub executables or a shell script,
 * through TestBuildEngine. It checks how each task turns the tool's XML ExecutionLog on standard
 * output into logged errors, warnings and messages, and how it turns the exit code into success or
 * failure. FakeToolTask writes a script that prints a fixed log and exits with a chosen code. The
 * last test points the registry's master store value at a temp file, runs the generate and install
 * tasks, and then restores the value.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;
using Xunit;
using ZennoVex.IviConfigStoreUtility;

namespace ZennoVex.Nimbus.BuildTool.Tests
{
    /// <summary>
    /// The tasks that start a Nimbus tool and relay its ExecutionLog, and the configuration store install.
    /// </summary>
    public class ToolTaskTests
    {
        /// <summary>
        /// The build tool's own assembly is used as the input assembly, so its name,
        /// ZennoVex.Nimbus.BuildTool, appears in the expected outputs.
        /// </summary>
        private static readonly string Assembly = typeof(NimbusToolTask).Assembly.Location;

        /// <summary>
        /// The compiler, linker and include paths are plain placeholders handed to the stub
        /// GenerateVersionId.exe. The intermediate directory is the output file's folder with a
        /// trailing slash.
        /// </summary>
        private static GenerateVersionIdFile VersionIdTask(TestBuildEngine engine, string assembly, string output)
        {
            return new GenerateVersionIdFile
            {
                BuildEngine = engine, BuildToolPath = Path.Combine(TestBuildEngine.StubTools, "GenerateVersionId.exe"),
                IntermediateOutputDirectory = Path.GetDirectoryName(output) + "/", InputAssemblyPath = assembly, OutputFilePath = output,
                ResourceCompilerPath = "rc.exe", LinkerPath = "link.exe", WorkingDirectory = "/", ResourceCompilerIncludePath = "/",
            };
        }

        private static GenerateConfigStoreFile ConfigStoreTask(TestBuildEngine engine, string assembly, string store)
        {
            return new GenerateConfigStoreFile { BuildEngine = engine, BuildToolPath = Path.Combine(TestBuildEngine.StubTools, "GenerateConfigStore.exe"), TargetAssemblyPath = assembly, ConfigStoreFilePath = store };
        }

        /// <summary>A tool that writes the given log and exits with the given code.</summary>
        private static WeaveDriver FakeToolTask(TestBuildEngine engine, string log, int exitCode)
        {
            // The script writes the stored log to standard output and exits with exitCode. It
            // needs /bin/sh and the chmod below to run, and it ignores its arguments, including
            // the driver.dll target.
            string dir = TestBuildEngine.NewFolder();
            File.WriteAllText(Path.Combine(dir, "log.xml"), log);
            string tool = Path.Combine(dir, "tool.sh");
            File.WriteAllText(tool, "#!/bin/sh\ncat \"" + dir + "/log.xml\"\nexit " + exitCode + "\n");
            TestBuildEngine.Run("chmod", "+x \"" + tool + "\"");
            return new WeaveDriver { BuildEngine = engine, BuildToolPath = tool, TargetAssemblyPath = "driver.dll" };
        }

        [Fact]
        public void GenerateVersionIdFileWritesTheAssemblysNameAndVersion()
        {
            string output = Path.Combine(TestBuildEngine.NewFolder(), "VersionId.txt");
            var engine = new TestBuildEngine();
            GenerateVersionIdFile task = VersionIdTask(engine, Assembly, output);

            Assert.True(task.Execute(), engine.AllErrors);

            Assert.Equal(0, task.ExitCode);
            Assert.Equal("Name=ZennoVex.Nimbus.BuildTool\nVersion=0.0.0.0\n", File.ReadAllText(output));
            // This run is expected to produce exactly two warnings.
            Assert.Equal(2, engine.Warnings.Count);
            Assert.Contains("Version ID of ZennoVex.Nimbus.BuildTool", engine.AllMessages);
        }

        [Fact]
        public void AMissingAssemblyIsALocatedError()
        {
            string dir = TestBuildEngine.NewFolder();
            string missing = Path.Combine(dir, "missing.dll");
            var engine = new TestBuildEngine();

            Assert.False(VersionIdTask(engine, missing, Path.Combine(dir, "v.txt")).Execute());

            // The error is located at the missing input assembly, not at the project file.
            Assert.Equal(missing, engine.Errors[0].File);
        }

        [Fact]
        public void TheLogRelaySkipsUnknownCollectionsAndLocatesOnlyEntriesWithDetails()
        {
            var engine = new TestBuildEngine();
            WeaveDriver task = FakeToolTask(engine,
                "<ExecutionLog>" +
                "<LogEntry OutputCollection='Gossip'><Message>skipped</Message></LogEntry>" +
                "<LogEntry OutputCollection='Warnings'><Message>plain</Message><File>a.cs</File></LogEntry>" +
                "<LogEntry OutputCollection='Errors'><Message>located</Message><File>b.cs</File><LineStart>3</LineStart><LineEnd>4</LineEnd><ColumnStart>5</ColumnStart><ColumnEnd>6</ColumnEnd></LogEntry>" +
                "<LogEntry OutputCollection='Messages'><Message>note</Message><File>c.cs</File><LineStart>1</LineStart><LineEnd>1</LineEnd><ColumnStart>2</ColumnStart><ColumnEnd>2</ColumnEnd></LogEntry>" +
                "</ExecutionLog>", 0);

            Assert.True(task.Execute(), engine.AllErrors);

            // Entries with an unknown OutputCollection, such as Gossip, are dropped and not logged
            // anywhere.
            Assert.DoesNotContain("skipped", engine.AllMessages + engine.AllErrors);
            Assert.Equal("plain", engine.Warnings.Single().Message);
            // An entry that has a File but no line and column details is not located at that file;
            // it falls back to the engine's ProjectFileOfTaskNode.
            Assert.Equal("test.proj", engine.Warnings.Single().File);
            // The order here is File, LineStart 3, ColumnStart 5, LineEnd 4, ColumnEnd 6. So the
            // start line and column map to LineNumber and ColumnNumber, and the ends map to the
            // End properties.
            Assert.Equal(new object[] { "b.cs", 3, 5, 4, 6 }, new object[] { engine.Errors[0].File, engine.Errors[0].LineNumber, engine.Errors[0].ColumnNumber, engine.Errors[0].EndLineNumber, engine.Errors[0].EndColumnNumber });
            // A located message carries its position in the text, as
            // file(lineStart,columnStart,lineEnd,columnEnd): message.
            Assert.Contains("c.cs(1,2,1,2): note", engine.AllMessages);
        }

        [Fact]
        public void ANonZeroExitFailsTheTaskWithoutAnyErrorEntry()
        {
            var engine = new TestBuildEngine();
            WeaveDriver task = FakeToolTask(engine, "<ExecutionLog><LogEntry OutputCollection='Messages'><Message>fine</Message></LogEntry></ExecutionLog>", 3);

            // Exit code 3 alone fails the task. The log holds only a message, and no error entry
            // is made up for the failure.
            Assert.False(task.Execute());

            Assert.Equal(3, task.ExitCode);
            Assert.Empty(engine.Errors);
        }

        [Fact]
        public void TheGeneratedStoreIsInstalledIntoTheMasterOnce()
        {
            string dir = TestBuildEngine.NewFolder();
            string store = Path.Combine(dir, "driver.IviConfigurationStore"), master = Path.Combine(dir, "master.xml");
            File.WriteAllText(master, "<IviConfigStore><IviSoftwareModules><IviSoftwareModule name='Other' /></IviSoftwareModules></IviConfigStore>");
            var engine = new TestBuildEngine();
            Func<string, InstallConfigurationToDefaultMaster> install = path => new InstallConfigurationToDefaultMaster { BuildEngine = engine, ConfigStoreFilePath = path };
            // This is null when the value is missing. SetValue cannot store null, so in that case
            // the finally block writes an empty string.
            object previous = Registry.GetValue(ConfigStoreUtility.MasterStoreKeyName, ConfigStoreUtility.MasterStoreValueName, null);
            try
            {
                Registry.SetValue(ConfigStoreUtility.MasterStoreKeyName, ConfigStoreUtility.MasterStoreValueName, master);

                Assert.True(ConfigStoreTask(engine, Assembly, store).Execute(), engine.AllErrors);
                // Installing the same store twice must leave a single module entry, as the module
                // list check after the try block confirms.
                Assert.True(install(store).Execute(), engine.AllErrors);
                Assert.True(install(store).Execute(), engine.AllErrors);
                Assert.False(install(Path.Combine(dir, "missing.IviConfigurationStore")).Execute());
            }
            finally
            {
                Registry.SetValue(ConfigStoreUtility.MasterStoreKeyName, ConfigStoreUtility.MasterStoreValueName, previous ?? "");
            }

            string[] modules = XDocument.Load(master).Root.Element("IviSoftwareModules").Elements().Select(e => (string)e.Attribute("name")).ToArray();
            // The new module is appended after the existing Other entry and is named after the
            // input assembly.
            Assert.Equal(new[] { "Other", "ZennoVex.Nimbus.BuildTool" }, modules);
            Assert.Contains("configuration store file was not found", engine.Errors.Single().Message);
        }
    }
}
