/*
 * Runs GenerateMatlabWrapper on the COM sample project in example/ and checks the class files it
 * writes. It also checks that the task throws on the sample with another extension.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace ZennoVex.Nimbus.BuildTool.Tests
{
    public class MatlabWrapperTests
    {
        private static readonly string ComSample = Path.Combine(TestBuildEngine.RepositoryRoot, "example", "SampleDriver.nicom");

        [Fact]
        public void GenerateMatlabWrapperWritesOneClassFilePerWrappedClass()
        {
            string output = Path.Combine(TestBuildEngine.NewFolder(), "matlab");
            var engine = new TestBuildEngine();

            Assert.True(new GenerateMatlabWrapper { BuildEngine = engine, NimbusProjectFilePath = ComSample, OutputFolder = output }.Execute(), engine.AllErrors);

            // Expects one .m file per wrapped class. The names are sorted because the order of the
            // folder listing is not fixed.
            Assert.Equal(new[] { "Channels.m", "Item.m", "SampleDriver.m", "Trigger.m" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n));
            string root = File.ReadAllText(Path.Combine(output, "SampleDriver.m"));
            Assert.StartsWith("classdef SampleDriver < handle\n%SAMPLEDRIVER ", root);
            Assert.Contains("%     Channels - SampleDriver.Channels\n%     Trigger - SampleDriver.Trigger\n", root);
            Assert.Contains("struct('IsCollection', false)", root);
            Assert.Contains("struct('IsCollection', true)", File.ReadAllText(Path.Combine(output, "Channels.m")));
            Assert.StartsWith("classdef Trigger < handle\n%TRIGGER MATLAB wrapper of a COM object of an IVI-COM driver.\n% No description is available.\n", File.ReadAllText(Path.Combine(output, "Trigger.m")));
            foreach (string file in Directory.GetFiles(output))
            {
                // Every file must have all its {Name} placeholders replaced and must end with end
                // followed by a line feed.
                Assert.DoesNotMatch(new Regex(@"\{[A-Za-z_]+\}"), File.ReadAllText(file));
                Assert.EndsWith("end\n", File.ReadAllText(file));
            }
        }

        [Fact]
        public void GenerateMatlabWrapperTakesOnlyIviComDrivers()
        {
            // With the .ninet sample, Execute throws InvalidCastException instead of returning
            // false.
            var task = new GenerateMatlabWrapper { BuildEngine = new TestBuildEngine(), NimbusProjectFilePath = Path.ChangeExtension(ComSample, ".ninet"), OutputFolder = TestBuildEngine.NewFolder() };

            Assert.Throws<InvalidCastException>(() => task.Execute());
        }
    }
}
