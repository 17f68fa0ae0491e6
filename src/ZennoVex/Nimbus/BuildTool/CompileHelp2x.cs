using System;
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Linq;

namespace ZennoVex.Nimbus.BuildTool
{
    /// <summary>
    /// Compiles a HelpCollectionDefinition file
    /// </summary>
    public class CompileHelp2x : NimbusBuildTask
    {
        #region Instance and Property Definitions

        /// <summary>
        /// The number of warnings logged by hxcomp.exe
        /// </summary>
        private int WarningsLogged { get; set; }

        /// <summary>
        /// The number of errors logged by hxcomp.exe
        /// </summary>
        private int ErrorsLogged { get; set; }

        /// <summary>
        /// The path to the HelpCollectionDefinition file to compile
        /// </summary>
        [Required]
        public string HelpCollectionDefinitionPath { get; set; }

        /// <summary>
        /// Strings to ignore errors from hxcomp.exe
        /// </summary>
        public string IgnoreErrors { get; set; }

        /// <summary>
        /// Errors to ignore
        /// </summary>
        private string[] ErrorsToIgnore { get; set; }

        /// <summary>
        /// Strings to ignore warnings from hxcomp.exe
        /// </summary>
        public string IgnoreWarnings { get; set; }

        /// <summary>
        /// Warnings to ignore
        /// </summary>
        private string[] WarningsToIgnore { get; set; }

        #endregion

        #region External Method Definitions


        #region NimbusBuildTask Members

        /// <inherits />
        public override bool Execute()
        {
            // Clear variables
            WarningsLogged = 0;
            ErrorsLogged = 0;

            // Remember the build directory so that we can reset it if any errors occur
            string currentBuildDirectory = Environment.CurrentDirectory;

            // Every step below runs with the process-wide current directory changed, so the
            // finally block must restore it even on failure.
            try
            {
                // Variables
                string helpCollectionFileName = Path.GetFileNameWithoutExtension(HelpCollectionDefinitionPath) + ".HxC";

                // Set the build directory to the directory containing the HelpCollectionDefinition file (otherwise HxComp.exe gets confused!)
                Environment.CurrentDirectory = Path.GetDirectoryName(HelpCollectionDefinitionPath);

                // Prepare HxComp.exe process info
                ProcessStartInfo toolInfo = new ProcessStartInfo()
                {
                    FileName = HelpCompilerPath,
                    Arguments = string.Format("/p \"{0}\" /o \"{1}\"", Path.GetFileName(HelpCollectionDefinitionPath), helpCollectionFileName),
                    CreateNoWindow = true,
                    RedirectStandardOutput = false,
                    UseShellExecute = false
                };

                // Populate any warnings to ignore variable
                if (!string.IsNullOrEmpty(IgnoreWarnings))
                {
                    Log.LogMessage("Warnings to ignore: {0}", IgnoreWarnings);
                    // Empty entries are dropped, so "CS1,,CS2," yields two codes. Spaces are kept,
                    // so " CS2" will never match a parsed code.
                    WarningsToIgnore = IgnoreWarnings.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    // This is never left null, because LogWarningOrError calls Any on it for every
                    // match.
                    WarningsToIgnore = new string[] { };
                }

                // Populate any errors to ignore variable
                if (!string.IsNullOrEmpty(IgnoreErrors))
                {
                    Log.LogMessage("Errors to ignore: {0}", IgnoreErrors);
                    ErrorsToIgnore = IgnoreErrors.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                }
                else
                {
                    // This is never left null, for the same reason as the warning list.
                    ErrorsToIgnore = new string[] { };
                }

                Log.LogMessage("Executing: {0} {1}", toolInfo.FileName, toolInfo.Arguments);

                // If HelpCompilerPath is empty because no registry entry exists, Process.Start
                // throws, and the catch below reports it as a failed compilation.
                using (StartStopwatch())
                using (Process toolProcess = Process.Start(toolInfo))
                {
                    // Only the compiler's log file is read, so stdout is left unredirected and no
                    // pipe can fill and block this wait. The log name matches the /o argument and
                    // is resolved against the changed current directory.
                    toolProcess.WaitForExit();

                    // Log the help collection compilation results
                    LogCompilerOutput(File.ReadAllText(helpCollectionFileName));
                }

                // Succeeds if no errors logged
                return ErrorsLogged == 0;
            }
            catch (Exception ex)
            {
                // A failure here reads the same whether it came from starting the tool, waiting
                // for it or reading its log, and it always fails the task.
                Log.LogErrorFromException(ex, true, true, "Error executing compilation.");
                return false;
            }
            finally
            {
                // Reset the build directory
                Environment.CurrentDirectory = currentBuildDirectory;
            }
        }

        #endregion

        #endregion

        #region Behavior Methods

        /// <summary>
        /// Logs compiler output to the appropriate MSBuild logging categories (i.e., usually just error and warning)
        /// </summary>
        /// <param name="compilerOutput">HxComp.exe output</param>
        private void LogCompilerOutput(string compilerOutput)
        {
            // Prepare our pattern matchers for warnings, errors and summary
            var warningRegex = new Regex(@"(Warning|Message)\s+(?<code>CS\d+)\s*:\s*(?<description>.*?)(?:\r?\n|$)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            // The type group is lazy and optional, so a line such as "a.hxt(3,7): error CS12:
            // text" gives file "a.hxt", line 3, column 7, type "error" and code CS12.
            var errorRegex = new Regex(@"(?<file>.*?)\((?<line>\d+),(?<column>\d+)\):\s*(?<type>.*?)?\s*(?<code>CS\d+)\s*:\s*(?<description>.*?)(?:\r?\n|$)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            // The (.|\r?\n)+ part lets the match span every line between the version banner and
            // the "CHM files made::" line, so only a full log yields a path.
            var infoRegex = new Regex(@"Microsoft \(R\) Help \(R\) Compiler Version (?<version>\d+\.\d+\.\d+\.\d+)(.|\r?\n)+CHM files made::\s*(?<path>.*?\.chm)", RegexOptions.Multiline | RegexOptions.IgnoreCase);

            // Match against the compiler output
            var infoRegexMatch = infoRegex.Match(compilerOutput);
            // This stays empty when the summary is absent, and then the availability message is
            // skipped.
            var chmFileLocation = string.Empty;

            // Try getting chm location
            if (infoRegexMatch != null && infoRegexMatch.Success && infoRegexMatch.Groups["path"] != null)
            {
                chmFileLocation = infoRegexMatch.Groups["path"].Value;
            }

            // Log warnings
            foreach (Match match in warningRegex.Matches(compilerOutput))
            {
                // A line can match both patterns, because the warning pattern has no location
                // part. A "Warning CSn:" line with a location is then reported once as a warning
                // and once as an error.
                LogWarningOrError(false, match);
            }

            // Log errors
            foreach (Match match in errorRegex.Matches(compilerOutput))
            {
                // Errors are logged after all warnings, so the build log does not keep the
                // compiler's original order.
                LogWarningOrError(true, match);
            }

            if (!string.IsNullOrEmpty(chmFileLocation))
            {
                // The path comes from the log text, so it is reported only if the file really
                // exists.
                if (File.Exists(chmFileLocation))
                {
                    // Don't use LogMessageFromText as it splits any new line so the console application formatting information (ie: progress %, errors, etc) would be lost
                    Log.LogMessage("Compiled Help Collection is available in \"{0}\".", chmFileLocation);
                }
            }
        }

        /// <summary>
        /// Logs compiler warning and errors to the appropriate MSBuild logging categories
        /// </summary>
        /// <param name="isError">True to log this match as an error; false otherwise</param>
        /// <param name="match">RegEx match containing compiler warning or error information</param>
        private void LogWarningOrError(bool isError, Match match)
        {
            // Ignore warning or error
            if (match.Success && match.Groups["code"] != null && match.Groups["code"].Success && match.Groups["description"] != null && match.Groups["description"].Success)
            {
                // Variables
                var code = match.Groups["code"].Value;
                // If the description runs to the end of the line it may be empty, but the match
                // still counts as successful.
                var description = match.Groups["description"].Value;

                // Skip errors to ignore
                if (isError && ErrorsToIgnore.Any(ignored => string.Equals(ignored, code, StringComparison.OrdinalIgnoreCase)))
                {
                    // Codes are compared ordinally without case, so "cs100" in IgnoreErrors
                    // suppresses CS100.
                    return;
                }

                // Skip warnings to ignore
                if (!isError && WarningsToIgnore.Any(ignored => string.Equals(ignored, code, StringComparison.OrdinalIgnoreCase)))
                {
                    // Ignored matches do not reach the counters, so an ignored error cannot fail
                    // the task.
                    return;
                }

                // Try a detailed error output first as it provides better output
                if (match.Groups["type"].Success && match.Groups["line"].Success && match.Groups["column"].Success)
                {
                    // A warning match never has a line group, so only error matches reach this
                    // detailed branch.
                    var type = match.Groups["type"].Value;
                    var file = match.Groups["file"].Value;
                    var line = match.Groups["line"].Value;
                    var column = match.Groups["column"].Value;

                    // A match without a file name, such as one starting at "(", falls through to
                    // the short form.
                    if (!string.IsNullOrEmpty(type) && !string.IsNullOrEmpty(file) && !string.IsNullOrEmpty(line) && !string.IsNullOrEmpty(column))
                    {
                        try
                        {
                            // A line or column number too large for int throws here and falls back
                            // to the short form instead of failing.
                            int lineValue = int.Parse(line);
                            int columnValue = int.Parse(column);

                            if (isError)
                            {
                                // Forward slashes are turned into backslashes so the reported path
                                // uses the Windows separator.
                                Log.LogError(string.Empty, code, string.Empty, file.Replace('/', '\\'), lineValue, columnValue, lineValue, columnValue, description);
                                ErrorsLogged++;
                            }
                            else
                            {
                                Log.LogWarning(string.Empty, code, string.Empty, file.Replace('/', '\\'), lineValue, columnValue, lineValue, columnValue, description);
                                WarningsLogged++;
                            }
                            // This return keeps the short-form fallback below from logging the
                            // same match a second time.
                            return;
                        }
                        catch
                        {
                            // Handled below
                        }
                    }
                }

                // Fallback on simple errors
                if (isError)
                {
                    Log.LogError("{0}: {1}", code, description);
                    ErrorsLogged++;
                }
                else
                {
                    Log.LogWarning("{0}: {1}", code, description);
                    WarningsLogged++;
                }
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the path to the hxcomp.exe file
        /// </summary>
        private string HelpCompilerPath
        {
            get
            {
                // An empty result means no compiler is registered. That empty value passes through
                // unchanged and becomes the empty FileName used by Execute.
                string hxcompPath = CompileHelp2x.Help20CompilerDir;

                if (hxcompPath.Length > 0)
                {
                    hxcompPath = Path.Combine(hxcompPath, "HxComp.exe");
                }

                return hxcompPath;
            }
        }

        /// <summary>
        /// Gets the directory containing hxcomp.exe
        /// </summary>
        public static string Help20CompilerDir
        {
            get
            {
                string hxcompPath = CompileHelp2x.Help20CompilerServicesPath;

                if (hxcompPath.Length > 0)
                {
                    hxcompPath = Path.GetDirectoryName(hxcompPath);
                }

                return hxcompPath;
            }
        }

        /// <summary>
        /// Gets the full path to hxcomp.exe or string.Empty if it isn't found.
        /// </summary>
        private static string Help20CompilerServicesPath
        {
            get
            {
                // Variables
                string hxCompilerPath = string.Empty;

                // The compiler is found through a COM class registration. The default value of
                // LocalServer32 holds the server executable path, which may be in quotes.
                using (RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(@"CLSID\{DA538D92-1049-11D2-A4B4-00104BD35090}\LocalServer32"))
                {
                    if (null != regKey)
                    {
                        hxCompilerPath = FileUtilities.RemoveSurroundingMarks((string)regKey.GetValue(String.Empty));
                    }
                }

                return hxCompilerPath;
            }
        }

        #endregion
    }
}
