using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Xunit;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.Serialization;

namespace ZennoVex.Nimbus.BuildTool.Tests
{
    public class MatlabWrapperTests
    {
        private static readonly string ComSample = Path.Combine(TestBuildEngine.RepositoryRoot, "example", "SampleDriver.nicom");
        private static readonly IviComDriver Driver = XmlImporter.Import<IviComDriver>(File.ReadAllText(ComSample));
        private readonly MatlabInterfaceFileGenerator _generator = new MatlabInterfaceFileGenerator();

        private static IviComInterface Interface(string name)
        {
            return Driver.IviCom.TypeLib.Interfaces.Single(i => i.Name == name);
        }

        private object CallPrivate(string name, params object[] arguments)
        {
            return typeof(MatlabInterfaceFileGenerator).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(_generator, arguments);
        }

        [Fact]
        public void GenerateMatlabWrapperWritesOneClassFilePerWrappedClass()
        {
            string output = Path.Combine(TestBuildEngine.NewFolder(), "matlab");
            var engine = new TestBuildEngine();

            Assert.True(new GenerateMatlabWrapper { BuildEngine = engine, NimbusProjectFilePath = ComSample, OutputFolder = output }.Execute(), engine.AllErrors);

            Assert.Equal(new[] { "Channels.m", "Item.m", "SampleDriver.m", "Trigger.m" }, Directory.GetFiles(output).Select(Path.GetFileName).OrderBy(n => n));
            string root = File.ReadAllText(Path.Combine(output, "SampleDriver.m"));
            Assert.StartsWith("classdef SampleDriver < handle\n%SAMPLEDRIVER ", root);
            Assert.Contains("%     Channels - SampleDriver.Channels\n%     Trigger - SampleDriver.Trigger\n", root);
            Assert.Contains("struct('IsCollection', false)", root);
            Assert.Contains("struct('IsCollection', true)", File.ReadAllText(Path.Combine(output, "Channels.m")));
            Assert.StartsWith("classdef Trigger < handle\n%TRIGGER MATLAB wrapper of a COM object of an IVI-COM driver.\n% No description is available.\n", File.ReadAllText(Path.Combine(output, "Trigger.m")));
            foreach (string file in Directory.GetFiles(output))
            {
                Assert.DoesNotMatch(new Regex(@"\{[A-Za-z_]+\}"), File.ReadAllText(file));
                Assert.EndsWith("end\n", File.ReadAllText(file));
            }
        }

        [Fact]
        public void GenerateMatlabWrapperTakesOnlyIviComDrivers()
        {
            var task = new GenerateMatlabWrapper { BuildEngine = new TestBuildEngine(), NimbusProjectFilePath = Path.ChangeExtension(ComSample, ".ninet"), OutputFolder = TestBuildEngine.NewFolder() };

            Assert.Throws<InvalidCastException>(() => task.Execute());
        }

        [Fact]
        public void PropertiesWithoutParametersGoToSetAndTheRestToGet()
        {
            IviComClass trigger = Driver.IviCom.TypeLib.FindClassImplementingInterface("ISampleTrigger");
            IviComClass channels = Driver.IviCom.TypeLib.FindClassImplementingInterface("ISampleChannels");

            string onlyPlain = _generator.GetFileContent(Driver, trigger, Interface("ISampleTrigger"), "Ns", "Trigger");
            string both = _generator.GetFileContent(Driver, channels, Interface("ISampleChannels"), "Ns", "Channels");

            Assert.Contains("function set(obj, name, value)", onlyPlain);
            Assert.DoesNotContain("function varargout = invoke(", onlyPlain);
            Assert.Contains("function set(obj, name, value)", both);
            Assert.Contains("function varargout = invoke(", both);
        }

        [Fact]
        public void TheOutputArgumentLineIsBracketedForSeveralOutputsOrWhenForced()
        {
            Func<string, bool, object> line = (name, force) => CallPrivate("CreateMatlabGetPropertiesMethodLine", Interface("ISampleDriver").GetAllMethods(true).Single(m => m.Name == name), force);

            Assert.Equal("[ Readings, Status, repCapIdentifier] = ", line("Measure", false));
            Assert.Equal(" repCapIdentifier = ", line("SelfTest", false));
            Assert.Equal("[ repCapIdentifier] = ", line("SelfTest", true));
            Assert.Equal("", line("Reset", true));
        }

        [Fact]
        public void TheParameterCheckFollowsTypeAndArrayness()
        {
            Func<IviComType, bool, string> check = (type, isArray) => (string)CallPrivate("CreateMatlabParameterCheck", type, isArray, "value", "Value");

            Assert.Contains("a real scalar", check(IviComPrimitiveType.Double, false));
            Assert.Contains("an array of real numbers", check(IviComPrimitiveType.Double, true));
            Assert.Contains("a cell array of character vectors", check(IviComPrimitiveType.String, true));
            Assert.Contains("a 16-bit integer scalar", check(IviComPrimitiveType.Int16, false));
            Assert.Equal("", check(Driver.IviCom.TypeLib.Enums[0], false));
        }
    }
}
