using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Build.Framework;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.BuildTool
{
    /// <summary>
    /// Signs one file with signtool, selecting the certificate by SHA-1 thumbprint from the "my"
    /// store, using a SHA256 file digest and a timestamp server.
    /// </summary>
    public class SignFile : NimbusBuildTask
    {
        /// <summary>
        /// The path to the tool used to sign the driver
        /// </summary>
        [Required]
        public string SignToolPath
        { get; set; }

        /// <summary>
        /// The thumbprint in SHA-1 format (with only - separators between each pair of hexadecimal digits) without spaces and with all alphabetic characters in lower case of the certificate used to sign the driver 
        /// </summary>
        [Required]
        public string CertificateThumbprint
        { get; set; }

        /// <summary>
        /// The URL of the server used to time stamp the code signing signature 
        /// </summary>
        private string _timeURL = "http://timestamp.verisign.com/scripts/timstamp.dll";
        /// <summary>
        /// Used by the /t switch; it can be overridden from the project and otherwise defaults to
        /// the URL above.
        /// </summary>
        public string TimeURL
        {
            get { return _timeURL; }
            set { _timeURL = value; }
        }
		
        /// <summary>
        /// The assembly to sign 
        /// </summary>
        [Required]
        public string SigningTarget
        { get; set; }

        /// <summary>
        /// Execute the build task
        /// </summary>
        /// <returns>Return true if successful otherwise returns false</returns>
        public override bool Execute()
        {
            try
            {
                // Both paths are checked up front so that a missing file gets a clear message
                // instead of a process start failure.
                if (!File.Exists(SigningTarget))
                {
                    Log.LogError("Could not sign the file '{0}' because the file was not found.", SigningTarget);
                    return false;
                }

                if (!File.Exists(SignToolPath))
                {
                    Log.LogError("Could not sign the file because the signing tool was not found at '{0}'", SignToolPath);
                    return false;
                }

                var processStartInfo = new ProcessStartInfo
                {
                    FileName = SignToolPath,
                    Arguments = GenerateCommandLine(),
                    CreateNoWindow = true,
                    RedirectStandardError = true,
                    UseShellExecute = false,
                };

                // The full command line is logged so that a failed signing can be reproduced by
                // hand.
                Log.LogMessage("{0} {1}", processStartInfo.FileName, processStartInfo.Arguments);
                bool result = false;

                using (StopwatchTimer timer = StartStopwatch())
                using (Process process = Process.Start(processStartInfo))
                {
                    // Standard error is read to the end before waiting for signtool to exit, which
                    // keeps the pipe from filling; ExitCode can only be read once it has exited.
                    string standardError = process.StandardError.ReadToEnd();
                    process.WaitForExit();

                    // A non-zero exit leaves result false, so the task fails after the error is
                    // logged.
                    if (process.ExitCode != 0)
                    {
                        Log.LogError("Signing the file failed with exit code '{0}' and output '{1}'.",
                                            process.ExitCode,
                                            CleanupStandardErrorOutput(standardError));
                    }
                    else
                    {
                        result = true;
                    }
                }

                return result;
            }
            catch (Exception exception)
            {
                Log.LogErrorFromException(exception, true, true, "Failed to sign the file.");
                return false;
            }
        }

        /// <summary>
        /// Obtain the full sign tool command line
        /// </summary>
        /// <returns>Return the full command line to pass as the Arguments to the ProcessStartInfo for the sign tool</returns>
        private string GenerateCommandLine()
        {
            // /t <short_timestamp_url>
            // Specifies the time stamp server's URL. If this option (or the /tr option) is not present, the signed file is not time-stamped.
            // A warning is generated if time-stamping fails.
            // /fd certHash
            // Specifies the file digest algorithm to use for creating file signatures. The default is SHA1.
            return string.Format("sign /s my /sha1 {0} /fd SHA256 /v /t {1} \"{2}\"", CertificateThumbprint, TimeURL, FileUtilities.RemoveSurroundingMarks(SigningTarget));
        }

        /// <summary>
        /// Cleans up the output from the signtool to strip out the count of the errors and warnings
        /// </summary>
        /// <param name="s">Signtool's output</param>
        /// <returns>Returns the trimmed version of the signtool output</returns>
        private string CleanupStandardErrorOutput(string s)
        {
            // Trims the last three characters when the output ends in "0\r\n0", so the final
            // "\r\n0" goes and the first "0" stays; any other output is returned unchanged.
            if (s.EndsWith("0\r\n0"))
            {
                return s.Substring(0, s.Length - 3);
            }
            else
            {
                return s;
            }
        }
    }
}
