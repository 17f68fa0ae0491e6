/*
 * Runs the build tasks that start outside programs (MakeCab, SignFile and EvaluateProperties)
 * against the programs in TestBuildEngine.StubTools, and checks their results with other
 * command-line tools through TestBuildEngine.Run. Each test makes its own folder with
 * TestBuildEngine.NewFolder and uses a fresh TestBuildEngine. Where a test reads Errors by index,
 * the order of its failing calls decides which error sits at which position. The static
 * constructor changes PATH for the whole process before any test of the class runs.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ZennoVex.Nimbus.BuildTool.Tests
{
    /// <summary>
    /// The tasks that start an outside program: here the stand-ins of stubs/tools.
    /// </summary>
    public class ExternalToolTaskTests
    {
        /// <summary>
        /// Prepending keeps the rest of PATH, so programs that are not in StubTools are still found
        /// after those that are.
        /// </summary>
        static ExternalToolTaskTests()
        {
            // makecab.exe is started by bare name, so the stand-ins come first on PATH.
            Environment.SetEnvironmentVariable("PATH", TestBuildEngine.StubTools + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        [Fact]
        public void MakeCabWritesACabinetHoldingTheFile()
        {
            string dir = TestBuildEngine.NewFolder();
            string input = Path.Combine(dir, "driver.rc"), output = Path.Combine(dir, "driver.cab");
            File.WriteAllText(input, "resource");
            // The output is filled with text first, so the listing below only shows driver.rc if
            // the task replaced the existing file.
            File.WriteAllText(output, "stale");
            var engine = new TestBuildEngine();

            Assert.True(new MakeCab { BuildEngine = engine, InputFilePath = input, OutputFilePath = output }.Execute(), engine.AllErrors);
            // Lists the cabinet's contents. Exactly one entry is expected: the bare name
            // driver.rc, without its folder.
            Assert.Equal("driver.rc", TestBuildEngine.Run("gcab", "-t \"" + output + "\"").Trim());

            // Paths passed in quotes, as the command line allows.
            File.WriteAllText(output, "stale");
            // Both paths are wrapped in double quotes, and the task must still find the input and
            // write the output. The same listing check follows.
            Assert.True(new MakeCab { BuildEngine = engine, InputFilePath = "\"" + input + "\"", OutputFilePath = "\"" + output + "\"" }.Execute(), engine.AllErrors);
            Assert.Equal("driver.rc", TestBuildEngine.Run("gcab", "-t \"" + output + "\"").Trim());
        }

        [Fact]
        public void MakeCabReportsAMissingInputAndAFailingCabinetMaker()
        {
            string dir = TestBuildEngine.NewFolder();
            string input = Path.Combine(dir, "driver.rc");
            File.WriteAllText(input, "resource");
            var engine = new TestBuildEngine();

            // The first call fails on the missing input. The second reaches the cabinet maker,
            // which exits with 1 because the output's folders do not exist. Their errors are read
            // below as Errors[0] and Errors[1].
            Assert.False(new MakeCab { BuildEngine = engine, InputFilePath = Path.Combine(dir, "none.rc"), OutputFilePath = Path.Combine(dir, "a.cab") }.Execute());
            Assert.False(new MakeCab { BuildEngine = engine, InputFilePath = input, OutputFilePath = Path.Combine(dir, "no", "such", "b.cab") }.Execute());

            Assert.Contains("Make cab input file does not exist", engine.Errors[0].Message);
            Assert.Contains("makecab exited with non-zero exit code 1", engine.Errors[1].Message);
        }

        [Fact]
        public void SignFileSignsWithTheCertificateOfTheThumbprintAndRefusesAnUnknownOne()
        {
            string dir = TestBuildEngine.NewFolder();
            // The store folder is named through SIGNTOOL_STORE. Below, its my subfolder gets one
            // file holding both the certificate and the key, named by the lower-case thumbprint
            // without colons.
            Environment.SetEnvironmentVariable("SIGNTOOL_STORE", Path.Combine(dir, "store"));
            Directory.CreateDirectory(Path.Combine(dir, "store", "my"));
            string pem = Path.Combine(dir, "cert.pem"), key = Path.Combine(dir, "key.pem");
            TestBuildEngine.Run("openssl", "req -x509 -newkey rsa:2048 -nodes -days 1 -subj /CN=Test -keyout \"" + key + "\" -out \"" + pem + "\"");
            // openssl prints the fingerprint as a label, then '=', then colon-separated hex pairs.
            // The part after '=' is kept as the thumbprint.
            string thumbprint = TestBuildEngine.Run("openssl", "x509 -noout -fingerprint -sha1 -in \"" + pem + "\"").Split('=')[1].Trim();
            File.WriteAllText(Path.Combine(dir, "store", "my", thumbprint.Replace(":", "").ToLowerInvariant() + ".pem"), File.ReadAllText(pem) + File.ReadAllText(key));
            string target = Path.Combine(dir, "target.exe");
            // A copy of the assembly that defines SignFile gives the task a real PE file to sign.
            File.Copy(typeof(SignFile).Assembly.Location, target);
            var engine = new TestBuildEngine();
            Func<string, SignFile> task = t => new SignFile { BuildEngine = engine, SignToolPath = Path.Combine(TestBuildEngine.StubTools, "signtool.exe"), CertificateThumbprint = t, SigningTarget = target };

            // The thumbprint is passed with dashes where openssl printed colons, and the task must
            // still match it. The second thumbprint has no file in the store, and its error text
            // is checked below.
            Assert.True(task(thumbprint.Replace(':', '-')).Execute(), engine.AllErrors);
            Assert.False(task("0000000000000000000000000000000000000000").Execute());

            // Verifying with the self-signed certificate as the CA shows that the first run really
            // signed the target.
            Assert.Contains("Signature verification: ok", TestBuildEngine.Run("osslsigncode", "verify -CAfile \"" + pem + "\" -in \"" + target + "\""));
            Assert.Contains("No certificates were found", engine.AllErrors);
        }

        [Fact]
        public void EvaluatePropertiesReturnsTheValuesThatTheProjectWrites()
        {
            string project = Path.Combine(TestBuildEngine.NewFolder(), "Evaluate.proj");
            File.WriteAllText(project,
                "<Project xmlns=\"http://schemas.microsoft.com/developer/msbuild/2003\"><Target Name=\"Evaluate\">" +
                "<WriteLinesToFile File=\"$(PropertyFilePath)\" Lines=\"Names=$(PropertyFileNames);Equation=a=b;=nameless\" Overwrite=\"true\" />" +
                "</Target></Project>");
            var engine = new TestBuildEngine();
            // The empty name between A and B must be dropped. The project writes PropertyFileNames
            // back as 'A+B', so the remaining names are joined with '+'.
            var task = new EvaluateProperties { BuildEngine = engine, MSBuildBinPath = TestBuildEngine.StubTools, ProjectPath = project, PropertyNames = new[] { "A", "", "B" } };

            Assert.True(task.Execute(), engine.AllErrors);

            Assert.Equal(0, task.ExitCode);
            // The three written lines become two items. 'Equation=a=b' is split at its first '='
            // only, which keeps 'a=b' as the value. '=nameless' has an empty name and yields no
            // item.
            Assert.Equal(new[] { "Names", "Equation" }, task.PropertyValues.Select(i => i.ItemSpec).ToArray());
            Assert.Equal(new[] { "A+B", "a=b" }, task.PropertyValues.Select(i => i.GetMetadata("propertyValue")).ToArray());
        }

        [Fact]
        public void EvaluatePropertiesNeedsMSBuildInTheBinaryPath()
        {
            var engine = new TestBuildEngine();
            var task = new EvaluateProperties { BuildEngine = engine, MSBuildBinPath = TestBuildEngine.NewFolder(), ProjectPath = "a.proj", PropertyNames = new[] { "A" } };

            Assert.False(task.Execute());

            // MSBuildBinPath is a new, empty folder, so MSBuild.exe is not there and the task
            // reports that as an error.
            Assert.Contains("Unable to find 'MSBuild.exe'", engine.AllErrors);
        }
    }
}
