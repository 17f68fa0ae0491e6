/*
 * Runs the tasks that read a driver project file on the SampleDriver samples of example/, choosing
 * the sample by file extension. For the setup constants, each test makes its key files with sn,
 * and the public key token that sn prints is the expected value. The error tests read
 * TestBuildEngine.Errors by index, so each failing call must add exactly one error, in the order
 * asserted.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Xunit;

namespace ZennoVex.Nimbus.BuildTool.Tests
{
    /// <summary>
    /// The tasks that read a driver project file, on the samples of example/.
    /// </summary>
    public class ObjectModelTaskTests
    {
        /// <summary>
        /// For example, '.nicom' gives example/SampleDriver.nicom.
        /// </summary>
        private static string Sample(string extension)
        {
            return Path.Combine(TestBuildEngine.RepositoryRoot, "example", "SampleDriver" + extension);
        }

        /// <summary>
        /// The driver project path is placed beside the key file, and DriverKeyFilePath is only the
        /// key's bare name. The task must therefore resolve the key against the project's folder to
        /// produce DriverKeyFilePathAbsolute.
        /// </summary>
        private static GenerateSetupDefineConstants SetupTask(TestBuildEngine engine, string extension, string type, string keyFile)
        {
            return new GenerateSetupDefineConstants { BuildEngine = engine, NimbusProjectFilePath = Sample(extension), NimbusProjectType = type, DriverProjectFilePath = Path.Combine(Path.GetDirectoryName(keyFile), "Driver.csproj"), DriverKeyFilePath = Path.GetFileName(keyFile) };
        }

        [Fact]
        public void GenerateSetupDefineConstantsGivesVersionVendorKeyAndTokenOfEachKind()
        {
            string dir = TestBuildEngine.NewFolder();
            string keyPair = Path.Combine(dir, "key.snk"), publicKey = Path.Combine(dir, "key.pub");
            TestBuildEngine.Run("sn", "-q -k \"" + keyPair + "\"");
            TestBuildEngine.Run("sn", "-q -p \"" + keyPair + "\" \"" + publicKey + "\"");
            // sn -t ends its output with the token, so the last space-separated word is taken.
            string token = TestBuildEngine.Run("sn", "-t \"" + publicKey + "\"").Trim().Split(' ').Last();
            var engine = new TestBuildEngine();
            GenerateSetupDefineConstants com = SetupTask(engine, ".nicom", "IviCom", keyPair);
            GenerateSetupDefineConstants net = SetupTask(engine, ".ninet", "IviNet", publicKey);
            // DelaySign lets the .ninet driver use the public key alone.
            net.DelaySign = true;
            GenerateSetupDefineConstants c = SetupTask(engine, ".nivic", "IviC", keyPair);

            Assert.True(com.Execute() && net.Execute() && c.Execute(), engine.AllErrors);

            // The version hex puts major and minor into two digits: version 1.2 gives 0x12.
            Assert.Equal(new[] { "0x12", "ZennoVex Instruments", keyPair, token }, new[] { com.DriverTwoDigitVersionHex, com.DriverVendor, com.DriverKeyFilePathAbsolute, com.DriverPublicKeyToken });
            Assert.Equal(new[] { "0x25", publicKey, token }, new[] { net.DriverTwoDigitVersionHex, net.DriverKeyFilePathAbsolute, net.DriverPublicKeyToken });
            // The IviC driver gets an empty key path and token, even though a key pair is given.
            Assert.Equal(new[] { "0x10", "", "" }, new[] { c.DriverTwoDigitVersionHex, c.DriverKeyFilePathAbsolute, c.DriverPublicKeyToken });
        }

        [Fact]
        public void GenerateSetupDefineConstantsRefusesAnUnknownTypeAMissingKeyAndAMissingProject()
        {
            string missingKey = Path.Combine(TestBuildEngine.NewFolder(), "missing.snk");
            var engine = new TestBuildEngine();
            GenerateSetupDefineConstants missingProject = SetupTask(engine, ".nicom", "IviCom", missingKey);
            // Only the project path changes, to a file that does not exist. Its error is the third
            // one, about the project, even though its key is missing too.
            missingProject.NimbusProjectFilePath = Path.Combine(Path.GetDirectoryName(missingKey), "Missing.nicom");

            // The unknown type gives Errors[0], and the known type with the missing key gives
            // Errors[1].
            Assert.False(SetupTask(engine, ".nicom", "IviJava", missingKey).Execute());
            Assert.False(SetupTask(engine, ".nicom", "IviCom", missingKey).Execute());
            Assert.False(missingProject.Execute());

            Assert.Contains("unrecognized driver type: IviJava", engine.Errors[0].Message);
            Assert.Contains("driver key file does not exist: " + missingKey, engine.Errors[1].Message);
            Assert.Contains("Missing.nicom' does not exist", engine.Errors[2].Message);
        }

        [Fact]
        public void AnUnknownProjectFileExtensionIsRefusedWhenTheFileIsSet()
        {
            var task = new GenerateIntelliSenseFile();

            // The extension is checked in the property setter, so an unknown one throws at
            // assignment rather than in Execute.
            var error = Assert.Throws<InvalidOperationException>(() => task.NimbusProjectFilePath = "driver.txt");

            Assert.Contains("'.txt'", error.Message);
            Assert.Contains("'driver.txt'", error.Message);
        }

        [Fact]
        public void GenerateIntelliSenseFileWritesTheDocumentationIdsOfBothKinds()
        {
            string dir = TestBuildEngine.NewFolder();
            var engine = new TestBuildEngine();
            Func<string, string, bool> run = (extension, output) => new GenerateIntelliSenseFile { BuildEngine = engine, NimbusProjectFilePath = Sample(extension), OutputFilePath = Path.Combine(dir, output) }.Execute();

            // The output paths name subfolders that do not exist yet. The files are loaded from
            // there afterwards, so the task must create those folders.
            Assert.True(run(".nicom", "com/Interop.xml") && run(".ninet", "net/Driver.xml"), engine.AllErrors);

            string[] com = XDocument.Load(Path.Combine(dir, "com/Interop.xml")).Descendants("member").Select(m => (string)m.Attribute("name")).ToArray();
            Assert.Contains("T:ZennoVexSampleDriverLib.ISampleChannel", com);
            // These IDs follow the XML documentation ID format. By-reference parameters end in @,
            // an indexed property lists its parameters, and its accessors get their own get_ and
            // set_ IDs.
            Assert.Contains("M:ZennoVexSampleDriverLib.ISampleDriver.Measure(System.Int32,System.Double[]@,System.Int16@)", com);
            Assert.Contains("M:ZennoVexSampleDriverLib.ISampleDriver.Reset", com);
            Assert.Contains("P:ZennoVexSampleDriverLib.ISampleChannel.Gain(System.String)", com);
            Assert.Contains("M:ZennoVexSampleDriverLib.ISampleChannel.get_Gain(System.String)", com);
            Assert.Contains("M:ZennoVexSampleDriverLib.ISampleChannel.set_Gain(System.String,System.Double)", com);
            Assert.Contains("F:ZennoVexSampleDriverLib.TriggerSourceEnum.TriggerSourceExternal", com);
            // No set_Name ID with an Int32 index may be written for the channels collection.
            Assert.DoesNotContain("M:ZennoVexSampleDriverLib.ISampleChannels.set_Name(System.Int32,System.String)", com);
            string[] net = XDocument.Load(Path.Combine(dir, "net/Driver.xml")).Descendants("member").Select(m => (string)m.Attribute("name")).ToArray();
            // #ctor is the ID form of a constructor. A delegate gets an Invoke member, and an
            // event gets an E: entry.
            Assert.Contains("M:ZennoVex.SampleDriver.SampleDriver.#ctor(System.String,System.Boolean)", net);
            Assert.Contains("M:ZennoVex.SampleDriver.MeasurementHandler.Invoke(System.Object,ZennoVex.SampleDriver.Reading@)", net);
            Assert.Contains("E:ZennoVex.SampleDriver.SampleDriver.MeasurementComplete", net);
            Assert.Contains("F:ZennoVex.SampleDriver.TriggerSource.External", net);
        }

        [Fact]
        public void TasksThatMayGoWithoutTheProjectFileSkipWithTheirMessage()
        {
            var engine = new TestBuildEngine();
            string missing = Path.Combine(TestBuildEngine.NewFolder(), "Missing.nicom");

            // When the project file is missing, this task succeeds and logs a message instead of
            // reporting an error.
            Assert.True(new GenerateIntelliSenseFile { BuildEngine = engine, NimbusProjectFilePath = missing, OutputFilePath = missing + ".xml" }.Execute());

            Assert.Empty(engine.Errors);
            Assert.Contains("Skipping task GenerateIntelliSenseFile because the Nimbus project file '" + missing + "' does not exist.", engine.AllMessages);
        }

        [Fact]
        public void GenerateMatlabWrapperWxsRefersToEveryComponentForBothArchitectures()
        {
            string output = Path.Combine(TestBuildEngine.NewFolder(), "wxs", "Wrapper.wxs");
            var engine = new TestBuildEngine();
            var task = new GenerateMatlabWrapperWxs { BuildEngine = engine, NimbusProjectFilePath = Sample(".nicom"), OutputFilePath = output };

            Assert.True(task.Execute(), engine.AllErrors);

            XNamespace wix = "http://schemas.microsoft.com/wix/2006/wi";
            XElement[] fragments = XDocument.Load(output).Root.Elements(wix + "Fragment").ToArray();
            // The file must hold exactly two fragments. The first marks five components as Win64
            // and the second marks none.
            Assert.Equal(2, fragments.Length);
            foreach (XElement fragment in fragments)
            {
                var components = fragment.Descendants(wix + "Component").Select(c => (string)c.Attribute("Id")).OrderBy(id => id);
                var refs = fragment.Descendants(wix + "ComponentRef").Select(c => (string)c.Attribute("Id")).OrderBy(id => id);
                // Every Component in a fragment must have a ComponentRef with the same Id. Both
                // lists are sorted before they are compared.
                Assert.Equal(components, refs);
            }
            Assert.Equal(new[] { @"Wrapper\SampleDriver.m", @"Wrapper\Channels.m", @"Wrapper\Item.m", @"Wrapper\Trigger.m" },
                fragments[0].Descendants(wix + "File").Select(f => (string)f.Attribute("Source")));
            Assert.Equal(5, fragments[0].Descendants(wix + "Component").Count(c => (string)c.Attribute("Win64") == "yes"));
            Assert.Equal(0, fragments[1].Descendants(wix + "Component").Count(c => c.Attribute("Win64") != null));
            // OutputFile returns the written file as its only item.
            Assert.Equal(output, task.OutputFile.Single().ItemSpec);
        }
    }
}
