using System.Collections.Generic;
using System.IO;

namespace ZennoVex.Nimbus.ObjectModel
{
    /// <summary>
    /// What one step of the build tool works on: the target assembly and its symbols, the
    /// intermediate folder that holds their transformed Tmp_ copies, and the step's further
    /// positional arguments.
    /// </summary>
    internal class ProcessorOptions
    {
        internal ProcessorOptions(string targetAssemblyPath, string targetDirPath, IList<string> arguments)
        {
            TargetAssemblyPath = targetAssemblyPath;
            TargetDirPath = targetDirPath;
            Arguments = arguments;
        }

        internal string TargetAssemblyPath { get; private set; }

        internal string TargetDirPath { get; private set; }

        internal IList<string> Arguments { get; private set; }

        internal string TargetSymbolsPath
        {
            get { return Path.ChangeExtension(TargetAssemblyPath, ".pdb"); }
        }

        internal string Tmp_TargetAssemblyPath
        {
            get { return Path.Combine(TargetDirPath, "Tmp_" + Path.GetFileName(TargetAssemblyPath)); }
        }

        internal string Tmp_TargetSymbolsPath
        {
            get { return Path.Combine(TargetDirPath, "Tmp_" + Path.GetFileName(TargetSymbolsPath)); }
        }
    }
}
