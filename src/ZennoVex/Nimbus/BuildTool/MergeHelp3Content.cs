using System;
using System.Diagnostics;
using Microsoft.Build.Framework;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.BuildTool
{
    /// <summary>
    /// Installs the help media into every Help Viewer version present (1.x, 2.0 and 2.1), not just
    /// the newest one, so a machine with several viewers gets the content in each.
    /// </summary>
    public class MergeHelp3Content : NimbusBuildTask
    {
        /// <summary>
        /// The help source for the DA media that was just copied over to the output folder
        /// </summary>
        [Required]
        public string HelpSourceMediaPath
        { get; set;}

        /// <summary>
        /// Is the process a silent install?
        /// </summary>
        [Required]
        public bool SilentInstall
        { get; set; }

        /// <summary>
        /// Execute the build task
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            // Fails only when no viewer at all is found; any one of the three is enough to
            // proceed.
            if (!HelpViewerUtility.IsHelpViewer1xInstalled && !HelpViewerUtility.IsHelpViewer20Installed && !HelpViewerUtility.IsHelpViewer21Installed)
            {
                Log.LogError("Cannot install help onto the local machine because the Microsoft Help Viewer was not found.");
                return false;
            }

            using (StopwatchTimer timer = StartStopwatch())
            {
                try
                {
                    // Empty when not silent, which leaves a leading space in the argument strings
                    // below; the library manager receives the same arguments either way apart from
                    // the switch.
                    string silentInstallSwitch = SilentInstall ? "/s" : string.Empty;
                    string libraryManagerArguments;

                    // if the Help Viewer 1.x is installed
                    if (HelpViewerUtility.IsHelpViewer1xInstalled)
                    {
                        Log.LogMessage("Detected Microsoft Help Viewer 1.x");

                        // install the help source
                        string name, brand, assemblyFileVersion;
                        string mediaDetail;
                        string mediaLanguage;

                        // The media must parse before anything is removed, because the name, brand
                        // and version it yields identify which existing copy to remove.
                        if (!HelpViewerUtility.ParseHelp3MediaSource(HelpSourceMediaPath, out name, out brand, out assemblyFileVersion, out mediaDetail, out mediaLanguage))
                        {
                            // A language value returned alongside a failed parse means the media
                            // was recognised but its language is unsupported, so that case gets
                            // the more specific message.
                            if (!string.IsNullOrEmpty(mediaLanguage))
                            {
                                Log.LogError("The help source media located at '{0}' is not supported for the language '{1}'.", HelpSourceMediaPath, mediaLanguage);
                            }
                            else
                            {
                                Log.LogError("The help source media located at '{0}' is not a supported media for local install.", HelpSourceMediaPath);
                            }

                            return false;
                        }

                        // remove existing versions
                        libraryManagerArguments = string.Format("/l* logs\\vs_msdn.log /r /p:\"{0}\" /ct:\"{1}\" /cv:{2}",
                            name,
                            brand,
                            assemblyFileVersion);

                        // The result of the removal run is ignored, so a failure here, such as
                        // nothing installed yet, does not stop the install that follows.
                        LaunchHelpLibraryManager(HelpViewerUtility.Help1xLibManagerPath, libraryManagerArguments);
                        
                        // install the new version
                        libraryManagerArguments = string.Format("{0} \"{1}\"",
                            silentInstallSwitch,
                            HelpSourceMediaPath);

                        // Only the install run decides success; a failure returns immediately and
                        // skips any remaining viewer versions.
                        if (!LaunchHelpLibraryManager(HelpViewerUtility.Help1xLibManagerPath, libraryManagerArguments))
                        {
                            return false;
                        }
                    }

                    // if Help Viewer 2.0 is installed
                    if (HelpViewerUtility.IsHelpViewer20Installed)
                    {
                        Log.LogMessage("Detected Microsoft Help Viewer 2.0");

                        // remove existing versions
                        libraryManagerArguments = string.Format("/l* logs\\vs2010_msdn.log /r /m /p:\"{0}\"", HelpSourceMediaPath);
                        // The removal result is ignored here too, for the same reason as the 1.x
                        // removal.
                        LaunchHelpLibraryManager(HelpViewerUtility.Help20LibManagerPath, libraryManagerArguments);

                        // install the new version
                        libraryManagerArguments = string.Format("{0} /m /p \"{1}\"",
                            silentInstallSwitch,
                            HelpSourceMediaPath);

                        if (!LaunchHelpLibraryManager(HelpViewerUtility.Help20LibManagerPath, libraryManagerArguments))
                        {
                            return false;
                        }
                    }

                    // if Help Viewer 2.1 is installed
                    if (HelpViewerUtility.IsHelpViewer21Installed)
                    {
                        Log.LogMessage("Detected Microsoft Help Viewer 2.1");

                        // remove existing versions
                        libraryManagerArguments = string.Format("/l* logs\\vs2012_msdn.log /r /m /p:\"{0}\"", HelpSourceMediaPath);
                        // The removal result is ignored here too, for the same reason as the 1.x
                        // removal.
                        LaunchHelpLibraryManager(HelpViewerUtility.Help21LibManagerPath, libraryManagerArguments);

                        // install the new version
                        libraryManagerArguments = string.Format("{0} /m /p \"{1}\"",
                            silentInstallSwitch,
                            HelpSourceMediaPath);

                        if (!LaunchHelpLibraryManager(HelpViewerUtility.Help21LibManagerPath, libraryManagerArguments))
                        {
                            return false;
                        }
                    }

                    Log.LogMessage("Help source was installed to the Microsoft Help Viewer.");
                    return true;
                }
                catch (Exception exception)
                {
                    Log.LogErrorFromException(exception, true, true, "Failed to install the help content.");
                    return false;
                }
            }
        }

        /// <summary>
        /// Runs the library manager hidden and returns false when it exits non-zero, logging its
        /// standard output with the exit code.
        /// </summary>
        private bool LaunchHelpLibraryManager(string helpLibraryManagerPath, string commandLineArguments)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo()
            {
                FileName = helpLibraryManagerPath,
                Arguments = commandLineArguments,
                CreateNoWindow = true,
                RedirectStandardOutput = true,
                UseShellExecute = false
            };

            using (Process process = Process.Start(processStartInfo))
            {
                // Standard output is read to the end before waiting for the process to finish,
                // which keeps a full output pipe from blocking it; ExitCode needs the wait.
                string stdOutput = process.StandardOutput.ReadToEnd();
                process.WaitForExit();

                // it's tough to determine whether the OS supports .NET 3.5 and the installer gives a different error code than msi
                // Microsoft precedent seems to be to ignore this type of a missing pre-requisite
                if ((!commandLineArguments.ToLower().Contains("philog") || process.ExitCode != 200))
                {
                    if (process.ExitCode != 0)
                    {
                        Log.LogError("Installation of help data failed with exit code '{0}' and output '{1}'.",
                            process.ExitCode,
                            stdOutput);
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
