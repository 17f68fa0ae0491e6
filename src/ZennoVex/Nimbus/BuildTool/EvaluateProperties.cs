/*
 * Reads the values of named MSBuild properties by running MSBuild.exe from MSBuildBinPath on
 * ProjectPath, passing the target a temporary file path as PropertyFilePath. Execute builds the
 * command line and waits for the process. It then turns each Name=Value line left in that file
 * into a task item whose item spec is the name and whose metadata hold the name and value. The
 * temporary file is deleted whether or not this succeeds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;

namespace ZennoVex.Nimbus.BuildTool
{
	/// <description>
	/// Evaluates given MSBuild properties by starting the current MSBuild version and invoking the given target.
	/// </description>
	public sealed class EvaluateProperties : NimbusBuildTask
	{
		#region methods

		#region class: public methods

		public override bool Execute()
		{
			// Verify arguments
			const string PROCESS_NAME = "MSBuild.exe";
			string programPath = Path.Combine(this.MSBuildBinPath, PROCESS_NAME);
			if (!File.Exists(programPath))
			{
				// ERROR
				base.Log.LogError(
					"Unable to find 'MSBuild.exe' in MSBuild binary path '{0}'!",
					MSBuildBinPath);
				return false;
			}

			//-------------------------------------------

			bool success = false;

			//-------------------------------------------

			//prepare command
			string tempFile = Path.GetTempFileName();
			try
			{
				// Prepare process starting
				System.Diagnostics.ProcessStartInfo psi = new System.Diagnostics.ProcessStartInfo()
				{
					FileName				= programPath,
					Arguments				= generateMsBuildCommandLine(tempFile),
					CreateNoWindow			= true,
					RedirectStandardOutput	= true,
					UseShellExecute			= false,
				};

				// Start
				using (System.Diagnostics.Process process = System.Diagnostics.Process.Start(psi))
				{
					// Standard output is read to its end before WaitForExit, which keeps a full
					// redirected pipe from blocking the child; the text itself is discarded.
					process.StandardOutput.ReadToEnd();
					process.WaitForExit();

					// Store results
					this.ExitCode = process.ExitCode;
				}

				// GetTempFileName created this file empty, so if the target writes nothing,
				// PropertyValues becomes an empty array. Success depends on reading the file, not
				// on ExitCode.
				string[] propertyLines = File.ReadAllLines(tempFile);

				List<ITaskItem> results = new List<ITaskItem>();

				foreach (string propertyLine in propertyLines.Where(l => !string.IsNullOrEmpty(l) && l.IndexOf('=') >= 0))
				{
					// Only the first '=' splits, so a value may contain '='; for example "A=b=c"
					// gives "A" and "b=c".
					string[] splitted = propertyLine.Split(new[] { '=' }, 2);

					if (splitted.Length != 2)
						continue;

					string propertyName = splitted[0];
					// A line like "=x" has an empty name and is skipped.
					if (string.IsNullOrEmpty(propertyName))
						continue;

					string propertyValue = splitted[1];

					Dictionary<string, string> metadata = new Dictionary<string,string>();
					{
						metadata.Add("propertyName", propertyName);
						metadata.Add("propertyValue", propertyValue);
					}

					//Task item ~ Property name(item spec), property value(bucket)
					results.Add(new TaskItem(propertyName, metadata));
				}
				this.PropertyValues = results.ToArray();

				success = true;
			}
			catch (Exception exception)
			{
				// Any failure, including a null PropertyNames or an unreadable file, is logged and
				// makes Execute return false; the finally still deletes the temp file.
				base.Log.LogErrorFromException(exception);
			}
			finally
			{
				FileUtilities.DeleteFileIfExists(tempFile);
			}
			return success;

		}

		#endregion

		#region class: private methods

		private string generateMsBuildCommandLine(string tempFilePath)
		{
			StringBuilder propertyNameList = new StringBuilder();
			bool first = true;
			foreach (string name in this.PropertyNames.Where(name => !string.IsNullOrEmpty(name)))
			{
				if (first)
				{
					first = false;
				}
				else
				{
					propertyNameList.Append('+');
				}

				propertyNameList.Append(name);
			}

			// For PropertyNames {"A", "", "B"} with no Target or CommandLine this gives "p.proj"
			// /t:Evaluate /p:PropertyFileNames=A+B "/p:PropertyFilePath=t.tmp" followed by a
			// space; empty names are dropped and the rest joined with '+'.
			return string.Format(@"""{0}"" /t:{1} /p:PropertyFileNames={2} ""/p:PropertyFilePath={3}"" {4}", this.ProjectPath, !string.IsNullOrEmpty(this.Target) ? this.Target : "Evaluate", propertyNameList.ToString(), tempFilePath, (!string.IsNullOrEmpty(this.CommandLine))? this.CommandLine : string.Empty);
		}

		#endregion

		#endregion
		
		#region properties
		
		[Required]
		public string MSBuildBinPath { get; set; }

		public string CommandLine { get; set; }

		[Required]
		public string ProjectPath { get; set; }

		public string Target { get; set; }

		[Required]
		public string[] PropertyNames { get; set; }

		[Output]
		public int ExitCode { get; private set; }

		[Output]
		public ITaskItem[] PropertyValues { get; private set; }

		#endregion
	}
}
