using System;
using System.IO;
using System.Linq;
using ZennoVex.Nimbus.ObjectModel;

internal partial class AssemblyProcessor
{
	private static readonly string[] Steps = { "transformAssembly", "enableAssembly", "writeResponseFile", "updateAssembly" };

	/// <summary>
	/// The build tool's start: [step] "target assembly" "intermediate folder" [arguments...]. Without
	/// a step, the tool enables when the intermediate folder holds a Tmp_ copy of the target that is
	/// not older than the target, and transforms otherwise. It writes its log to standard output and
	/// exits with 1 after an error.
	/// </summary>
	private static int Main(string[] args)
	{
		EmbeddedAssemblyLoader.Initialize();
		int exitCode = 0;
		try
		{
			int step = args.Length > 0 ? Array.IndexOf(Steps, args[0]) : -1;
			string[] positional = args.Skip(step < 0 ? 0 : 1).ToArray();
			ProcessorOptions options = new ProcessorOptions(positional[0], positional[1], positional.Skip(2).ToList());
			if (step < 0)
			{
				step = File.Exists(options.Tmp_TargetAssemblyPath) && File.GetLastWriteTimeUtc(options.Tmp_TargetAssemblyPath) >= File.GetLastWriteTimeUtc(options.TargetAssemblyPath) ? 1 : 0;
			}
			switch (step)
			{
				case 0: transformAssemblyImpl(options); break;
				case 1: enableAssemblyImpl(options); break;
				case 2: writeResponseFileImpl(options); break;
				default: updateAssemblyImpl(options); break;
			}
		}
		catch (Exception ex)
		{
			BuildLog.AddError(ex);
			exitCode = 1;
		}
		BuildLog.WriteLog();
		return exitCode;
	}
}
