/*
 * Stands in for MSBuild's IBuildEngine in the tests. Each logged error, warning and message is
 * kept in a public list that assertions can read; custom events are dropped and project builds
 * report failure. Static helpers find the repository root and its stub tools, make a fresh temp
 * folder for each test, and run a process to read its output.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Build.Framework;

namespace ZennoVex.Nimbus.BuildTool.Tests
{
    /// <summary>
    /// Collects what a task logs, standing where MSBuild would; also finds the repository's folders.
    /// </summary>
    internal sealed class TestBuildEngine : IBuildEngine
    {
        /// <summary>
        /// The Log*Event methods below fill these lists in logging order. Tests read them directly
        /// or through AllErrors and AllMessages.
        /// </summary>
        public List<BuildErrorEventArgs> Errors = new List<BuildErrorEventArgs>();
        public List<BuildWarningEventArgs> Warnings = new List<BuildWarningEventArgs>();
        public List<BuildMessageEventArgs> Messages = new List<BuildMessageEventArgs>();

        public static string RepositoryRoot
        {
            get
            {
                // Walks up from the test binaries' folder until it finds one that holds a "stubs"
                // folder. At a drive root GetDirectoryName returns null, so if no such folder
                // exists, Path.Combine throws rather than looping forever.
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                while (!Directory.Exists(Path.Combine(dir, "stubs")))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                return dir;
            }
        }

        public static string StubTools
        {
            get { return Path.Combine(RepositoryRoot, "stubs", "tools"); }
        }

        /// <summary>A new empty folder for one test.</summary>
        public static string NewFolder()
        {
            // A new GUID in "N" form under a shared nimbus-tests folder keeps each test's files
            // apart from every other test's.
            string dir = Path.Combine(Path.GetTempPath(), "nimbus-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>Runs a program to its end and gives its standard output.</summary>
        public static string Run(string fileName, string arguments)
        {
            var startInfo = new System.Diagnostics.ProcessStartInfo(fileName, arguments) { UseShellExecute = false, RedirectStandardOutput = true };
            using (var process = System.Diagnostics.Process.Start(startInfo))
            {
                // All output is read before WaitForExit so that a child which fills the redirected
                // pipe cannot block forever.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        public string AllErrors
        {
            get { return string.Join("\n", Errors.Select(e => e.Message)); }
        }

        public string AllMessages
        {
            get { return string.Join("\n", Messages.Select(e => e.Message)); }
        }

        public void LogErrorEvent(BuildErrorEventArgs e) { Errors.Add(e); }
        public void LogWarningEvent(BuildWarningEventArgs e) { Warnings.Add(e); }
        public void LogMessageEvent(BuildMessageEventArgs e) { Messages.Add(e); }
        public void LogCustomEvent(CustomBuildEventArgs e) { }
        public bool BuildProjectFile(string projectFileName, string[] targetNames, IDictionary globalProperties, IDictionary targetOutputs) { return false; }
        public bool ContinueOnError { get { return false; } }
        public int LineNumberOfTaskNode { get { return 0; } }
        public int ColumnNumberOfTaskNode { get { return 0; } }
        /// <summary>
        /// Tasks use this as the file for entries they cannot locate; ToolTaskTests expects
        /// "test.proj" here.
        /// </summary>
        public string ProjectFileOfTaskNode { get { return "test.proj"; } }
    }
}
