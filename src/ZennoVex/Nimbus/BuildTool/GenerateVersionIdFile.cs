using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

namespace ZennoVex.Nimbus.BuildTool
{
	/// <summary>
	/// MSBuild Task that generates a version ID file
	/// </summary>
	public sealed class GenerateVersionIdFile : NimbusToolTask
	{
		#region MSBuild Task Parameters

		/// <summary>
		/// Required MSBuild Task Parameter InputAssemblyPath
		/// </summary>
		[Required]
		public string InputAssemblyPath
		{
			get; set;
		}

		/// <summary>
		/// Required MSBuild Task Parameter OutputFilePath
		/// </summary>
		[Required]
		public string OutputFilePath
		{
			get; set;
		}

		[Required]
		public string ResourceCompilerPath
		{
			get; set;
		}

		[Required]
		public string ResourceCompilerIncludePath
		{
			get; set;
		}

		[Required]
		public string LinkerPath
		{
			get; set;
		}

		[Required]
		public string WorkingDirectory
		{
			get; set;
		}

		#endregion

		/// <summary>
		/// This is called by the Execute method to generate the command-line command for the build action
		/// </summary>
		protected override string GenerateCommandLineCommands()
		{
			// Seven quoted arguments after "create", in this fixed order: assembly, intermediate
			// folder, resource compiler, linker, output file, working folder, include path. The
			// receiving tool reads them by position. Trailing slashes are removed, since a
			// backslash before a closing quote would escape the quote.
			return string.Format("create \"{0}\" \"{1}\" \"{2}\" \"{3}\" \"{4}\" \"{5}\" \"{6}\"",
				InputAssemblyPath,
				RemoveTrailingSlash(IntermediateOutputDirectory),
				ResourceCompilerPath,
				LinkerPath,
				RemoveTrailingSlash(OutputFilePath),
				RemoveTrailingSlash(WorkingDirectory),
				RemoveTrailingSlash(ResourceCompilerIncludePath));
		}
	}
}
