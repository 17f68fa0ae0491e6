/*
 * Runs the weaving build tool on the sample driver, both through the WeaveDriver and
 * FinalizeDriverCodeWeaving tasks and as a program under mono. It checks the woven output by
 * running it and reading its lines, checks the tool's other commands through their ExecutionLog
 * and exit code, and checks parameter matching between CCI metadata and reflection. Each run works
 * on a private copy of the sample. WeaveDriver leaves Tmp_ files in the intermediate folder, and
 * FinalizeDriverCodeWeaving then puts them in place of the target.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Cci;
using Microsoft.Cci.Immutable;
using Microsoft.Cci.PeReader;
using Xunit;

namespace ZennoVex.Nimbus.BuildTool.Tests
{
    /// <summary>
    /// The code-weaving build tool on the sample driver of example/SampleDriver, which the test
    /// project builds beside itself.
    /// </summary>
    public class WeavingTests
    {
        private static readonly string Bin = AppDomain.CurrentDomain.BaseDirectory;
        private static readonly string Tool = Path.Combine(Bin, "ZennoVex.Nimbus.BuildTool.exe");
        private static readonly string Sample = Path.Combine(Bin, "ZennoVex.SampleDriver.exe");

        private static string CopySample()
        {
            string dir = TestBuildEngine.NewFolder();
            // The sample, its symbols and the Nimbus runtime it references are copied, so weaving
            // rewrites the copy rather than the files in the test output folder.
            foreach (string file in new[] { "ZennoVex.SampleDriver.exe", "ZennoVex.SampleDriver.pdb", "ZennoVex.Nimbus.Driver.dll" })
            {
                File.Copy(Path.Combine(Bin, file), Path.Combine(dir, file));
            }
            return dir;
        }

        /// <summary>The tool's ExecutionLog entries as collection and message, and its exit code.</summary>
        private static int RunTool(out string[] entries, params string[] arguments)
        {
            // Each argument is quoted, so paths and values that contain spaces, such as "Two
            // words", arrive as one argument.
            var startInfo = new System.Diagnostics.ProcessStartInfo("mono", "\"" + Tool + "\" " + string.Join(" ", arguments.Select(a => "\"" + a + "\""))) { UseShellExecute = false, RedirectStandardOutput = true };
            // Putting the stub tools folder first in PATH makes any program the tool starts by
            // name resolve to the stubs first.
            startInfo.EnvironmentVariables["PATH"] = TestBuildEngine.StubTools + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH");
            using (var process = System.Diagnostics.Process.Start(startInfo))
            {
                // Standard output is parsed to its end before WaitForExit so the pipe cannot fill
                // up. Each LogEntry becomes "Collection: Message".
                XDocument log = XDocument.Load(process.StandardOutput);
                process.WaitForExit();
                entries = log.Root.Elements("LogEntry").Select(e => e.Attribute("OutputCollection").Value + ": " + e.Element("Message").Value).ToArray();
                return process.ExitCode;
            }
        }

        /// <summary>The types of an assembly the host read.</summary>
        private class Types : PlatformType
        {
            internal Types(IMetadataHost host)
                : base(host)
            {
            }

            /// <summary>
            /// Builds a reference from the namespace parts followed by the type name, such as
            /// ZennoVex, SampleDriver, SampleDriver, and resolves it through the host.
            /// </summary>
            internal ITypeDefinition Get(IAssembly assembly, params string[] names)
            {
                return CreateReference(assembly, names).ResolvedType;
            }
        }

        private static IMethodDefinition Method(ITypeDefinition type, string name)
        {
            // Single throws when the name matches no method or more than one, so this only suits
            // methods without overloads.
            return type.GetMembersNamed(new DefaultHost().NameTable.GetNameFor(name), false).OfType<IMethodDefinition>().Single();
        }

        [Fact]
        public void WeaveDriverThenFinalizeLeavesTheWovenDriverInPlace()
        {
            string dir = CopySample();
            string target = Path.Combine(dir, "ZennoVex.SampleDriver.exe"), intermediate = Path.Combine(dir, "obj") + "/";
            var engine = new TestBuildEngine();

            Assert.True(new WeaveDriver { BuildEngine = engine, BuildToolPath = Tool, TargetAssemblyPath = target, IntermediateOutputDirectory = intermediate }.Execute(), engine.AllErrors);
            // WeaveDriver leaves its results in obj under Tmp_ names, such as this symbols file.
            Assert.True(File.Exists(Path.Combine(dir, "obj", "Tmp_ZennoVex.SampleDriver.pdb")));
            Assert.True(new FinalizeDriverCodeWeaving { BuildEngine = engine, BuildToolPath = Tool, TargetAssemblyPath = target, IntermediateOutputDirectory = intermediate }.Execute(), engine.AllErrors);

            Assert.Contains("Automatically transforming assembly '" + target + "' ...", engine.AllMessages);
            Assert.Contains("Enable assembly '" + target + "' ...", engine.AllMessages);
            // Finalizing copies the woven Tmp_ executable over the target byte for byte.
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "obj", "Tmp_ZennoVex.SampleDriver.exe")), File.ReadAllBytes(target));
            // Running the woven sample prints lines that are checked at fixed positions: index 0,
            // indexes 8 to 12 and indexes 14 to 26.
            string[] output = TestBuildEngine.Run("mono", "\"" + target + "\"").Split('\n');
            Assert.Equal("  ClrGetModelMessageBox(\"SD100\") reached", output[0]);
            string family = "  ClrGetFamilyMessageBox(\"SD1000\") reached", sd100 = "  ClrGetModelMessageBox(\"SD100\") reached", sd200 = "  ClrGetModelMessageBox(\"SD200\") reached";
            Assert.Equal(new[] { family, sd200, "Range = 10", "SelfTest() = True", sd200 }, output.Skip(8).Take(5));
            // The second driver type, its event, a generic parameter and the derived driver type.
            Assert.Equal(new[] { family, sd100, "Gain(1.5) = 3", sd200, "Total(1, 2, 3) = 6", family, sd200, "Triggered added", family, sd200, "Triggered removed", sd100, "Calibrate() done" }, output.Skip(14).Take(13));
        }

        [Fact]
        public void AnAssemblyWithoutDriverTypeStaysAsItIsAndAMissingTargetFails()
        {
            string dir = CopySample();
            string runtime = Path.Combine(dir, "ZennoVex.Nimbus.Driver.dll");
            byte[] before = File.ReadAllBytes(runtime);
            var engine = new TestBuildEngine();
            Func<string, bool> weave = target => new WeaveDriver { BuildEngine = engine, BuildToolPath = Tool, TargetAssemblyPath = target, IntermediateOutputDirectory = Path.Combine(dir, "obj") }.Execute();

            // The runtime assembly has no driver type. Weaving it succeeds with only a warning,
            // writes no file to obj and leaves the assembly unchanged.
            Assert.True(weave(runtime));
            // A missing target fails with an error whose text starts with the exception's type
            // name.
            Assert.False(weave(Path.Combine(dir, "Missing.dll")));

            Assert.Contains("contains no Nimblified components", engine.Warnings.Single().Message);
            Assert.Empty(Directory.GetFiles(Path.Combine(dir, "obj")));
            Assert.Equal(before, File.ReadAllBytes(runtime));
            Assert.StartsWith("System.IO.FileNotFoundException: ", engine.Errors.Single().Message);
        }

        [Fact]
        public void TheToolStepsWriteAResponseFileAndUpdateTheAssembly()
        {
            string dir = CopySample();
            string target = Path.Combine(dir, "ZennoVex.SampleDriver.exe"), responses = Path.Combine(dir, "i.rsp"), services = Path.Combine(dir, "s.rsp");
            string[] log;

            // writeResponseFile takes the target, its folder, the response file and then the
            // entries. Each entry is written on its own line, and "Two words" is quoted.
            Assert.Equal(0, RunTool(out log, "writeResponseFile", target, dir, responses, "ISampleDriver", "Two words"));
            Assert.Equal(0, RunTool(out log, "writeResponseFile", target, dir, services, "SampleService"));
            // Carriage returns are stripped so the check holds whichever line ending the tool
            // writes.
            Assert.Equal("ISampleDriver\n\"Two words\"\n", File.ReadAllText(responses).Replace("\r", ""));

            // updateAssembly writes a manifest beside the target with the given identity and
            // version 1.0.0.0. With a missing response file it exits with 1 and logs one
            // Exceptions entry.
            Assert.Equal(0, RunTool(out log, "updateAssembly", target, dir, target, target, "Sample.Identity", responses, services));
            Assert.Contains("<assemblyIdentity name=\"Sample.Identity\" version=\"1.0.0.0\" />", File.ReadAllText(target + ".manifest"));
            Assert.Equal(1, RunTool(out log, "updateAssembly", target, dir, target, target, "Sample.Identity", responses, Path.Combine(dir, "missing.rsp")));
            Assert.StartsWith("Exceptions: An error occured while updating assembly with Nimbus definitions:", log.Single());

            Assert.Equal(0, RunTool(out log, "transformAssembly", target, Path.Combine(dir, "steps")));
            // enableAssembly logs one message and copies the Tmp_ executable that
            // transformAssembly left in steps over the target.
            Assert.Equal(0, RunTool(out log, "enableAssembly", target, Path.Combine(dir, "steps")));
            Assert.Equal(new[] { "Messages: Enable assembly '" + target + "' ..." }, log);
            Assert.Equal(File.ReadAllBytes(Path.Combine(dir, "steps", "Tmp_ZennoVex.SampleDriver.exe")), File.ReadAllBytes(target));
        }

        [Fact]
        public void ParametersMatchByReferenceOutAndArray()
        {
            var host = new DefaultHost();
            ITypeDefinition type = new Types(host).Get(host.LoadUnitFrom(Sample), "ZennoVex", "SampleDriver", "SampleDriver");
            IMethodDefinition fetch = Method(type, "Fetch");
            Type clrType = System.Reflection.Assembly.LoadFrom(Sample).GetType("ZennoVex.SampleDriver.SampleDriver");
            IParameterDefinition[] cci = fetch.Parameters.ToArray();
            System.Reflection.ParameterInfo[] clr = clrType.GetMethod("Fetch").GetParameters();

            Assert.Equal(clrType.GetMethod("Fetch"), fetch.FindMatchingMethod(clrType));
            // Fetch's three parameters are matched pairwise against reflection's. A ref parameter
            // and an out parameter both appear as by-reference types, hence the & keys, while the
            // array keeps [].
            Assert.Equal(new[] { true, true, true }, cci.Zip(clr, ParameterMatcher.MatchesParameter));
            Assert.Equal(new[] { "System.Int32&", "System.Double&", "System.Double[]" }, cci.Select(ParameterMatcher.GetParameterTypeKey));
            // Parameters paired at the wrong positions must not match: the by-reference int
            // against the by-reference double, and the array against the by-reference int.
            Assert.False(cci[0].MatchesParameter(clr[1]));
            Assert.False(cci[2].MatchesParameter(clr[0]));
        }
    }
}
