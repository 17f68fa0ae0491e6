/*
 * Compresses one file into a cabinet as an MSBuild task by running makecab.exe from the Windows
 * system folder. Execute checks that the input exists, deletes any old output, runs the tool with
 * quoted paths and captures its output. The task fails on a non-zero exit code or on any
 * exception.
 */
using System;
using System.Diagnostics;
using Microsoft.Build.Framework;
using System.IO;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.BuildTool
{
    public class MakeCab : NimbusBuildTask
    {
        [Required]
        public string InputFilePath
        {
            get; set;
        }

        [Required]
        public string OutputFilePath
        {
            get; set;
        }

        private string MakeCabExePath
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.System), "makecab.exe");
            }
        }

        /// <summary>
        /// Quotes are stripped first and added back, so paths passed with or without quotes end up
        /// quoted once.
        /// </summary>
        private string GenerateCommandLine()
        {
            return String.Format("\"{0}\" \"{1}\"",
                FileUtilities.RemoveSurroundingMarks(InputFilePath),
                FileUtilities.RemoveSurroundingMarks(OutputFilePath));
        }

        public override bool Execute()
        {
            try
            {
                // These checks strip surrounding quotes, as the command line does.
                if (!File.Exists(FileUtilities.RemoveSurroundingMarks(InputFilePath)))
                {
                    Log.LogError(" Make cab input file does not exist : {0}", InputFilePath);
                    return false;
                }

                // Removing the old file first means a failed run cannot leave an earlier cabinet
                // behind looking like fresh output.
                if (File.Exists(FileUtilities.RemoveSurroundingMarks(OutputFilePath)))
                {
                    File.Delete(FileUtilities.RemoveSurroundingMarks(OutputFilePath));
                }

                ProcessStartInfo startInfo = new ProcessStartInfo()
                {
                    FileName = MakeCabExePath,
                    Arguments = GenerateCommandLine(),
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false,
                };

                Log.LogMessage("{0} {1}", startInfo.FileName, startInfo.Arguments);

                bool result = false;
                using (StartStopwatch())
                using (Process process = Process.Start(startInfo))
                {
                    // Standard output is read to the end before WaitForExit; waiting first could
                    // block if makecab fills the pipe buffer.
                    string standardOutput = process.StandardOutput.ReadToEnd();
                    process.WaitForExit();
                    if (process.ExitCode != 0)
                    {
                        // The captured output is logged only on failure, so a successful run stays
                        // quiet.
                        Log.LogError(" makecab exited with non-zero exit code {0}. Full text of stdout:\n{1}", process.ExitCode, standardOutput);
                    }
                    else
                    {
                        result = true;
                    }
                }
                return result;
            }
            catch (Exception err)
            {
                // Any exception, such as makecab.exe failing to start, is logged with its stack
                // trace against the name makecab and turns into a false result.
                Log.LogErrorFromException(err, showStackTrace: true, showDetail: true, file: "makecab");
                return false;
            }
        }
    }
}
