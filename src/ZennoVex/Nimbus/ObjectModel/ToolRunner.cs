using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace ZennoVex.Nimbus.ObjectModel
{
    /// <summary>
    /// Runs the tool that updates an assembly with Nimbus definitions, NimbusUpdateAssembly.exe,
    /// found on PATH.
    /// </summary>
    internal static class ToolRunner
    {
        internal const string ToolName = "NimbusUpdateAssembly.exe";

        /// <summary>
        /// Passes the target and source assemblies, the identity name and the interface and service
        /// response files (as @file), then the arguments after the first five; returns the tool's
        /// exit code, with its standard output and error as the raw result.
        /// </summary>
        internal static int Run(IList<string> arguments, string targetAsmPath, string sourceAsmPath, string asmIdentityName, string ifaceRespId, string svcRespId, out string rawResult)
        {
            IEnumerable<string> commandLine = new[] { targetAsmPath, sourceAsmPath, asmIdentityName, "@" + ifaceRespId, "@" + svcRespId }.Concat(arguments.Skip(5));
            var startInfo = new ProcessStartInfo(ToolName, string.Join(" ", commandLine.Select(a => "\"" + a + "\"")))
            {
                UseShellExecute = false,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using (Process process = Process.Start(startInfo))
            {
                string error = null;
                process.ErrorDataReceived += (sender, e) => { if (e.Data != null) error += e.Data + "\n"; };
                process.BeginErrorReadLine();
                rawResult = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                rawResult += error;
                return process.ExitCode;
            }
        }
    }
}
