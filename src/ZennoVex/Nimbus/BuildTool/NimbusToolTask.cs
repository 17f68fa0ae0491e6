using System;
using System.Diagnostics;
using System.Xml.Linq;
using System.IO;
using Microsoft.Build.Framework;
using System.Linq;
using System.Collections.Generic;
using System.IO.Pipes;

namespace ZennoVex.Nimbus.BuildTool
{
    /// <summary>
    /// Generic tool task for running low level Nimbus command line tools
    /// </summary>
    public abstract class NimbusToolTask : NimbusBuildTask
    {
        #region Instance and Property Definitions

        /// <summary>
        /// Location of the build tool
        /// </summary>
        [Required]
        public string BuildToolPath { get; set; }

        /// <summary>
        /// Directory to place intermediate files for faster incremental builds
        /// </summary>
        public string IntermediateOutputDirectory { get; set; }

        /// <summary>
        /// Output that contains the exit code of the tool
        /// </summary>
        [Output]
        public int ExitCode { get; protected set; }

        #endregion

        #region External Method Definitions

        /// <summary>
        /// Generates the command line commands required before the filename to run the tool
        /// </summary>
        /// <returns>The command line commands</returns>
        protected abstract string GenerateCommandLineCommands();

        #region NimbusBuildTask Members

        /// <inherits />
        public override bool Execute()
        {
            // There is no finally here because this task leaves the current directory unchanged.
            try
            {
                // Ensure the exit code is always reset when attempting to call to the tool
                ExitCode = int.MinValue;

                ProcessStartInfo toolInfo = new ProcessStartInfo()
                {
                    FileName = BuildToolPath,
                    Arguments = GenerateCommandLineCommands(),
                    CreateNoWindow = true,
                    RedirectStandardOutput = true,
                    UseShellExecute = false
                };

                // A missing tool is checked before Process.Start so the error names the expected
                // path.
                if (!File.Exists(toolInfo.FileName))
                {
                    throw new FileNotFoundException("Build tool not found in expected path.", toolInfo.FileName);
                }

                Log.LogMessage("Executing: {0} {1}", toolInfo.FileName, toolInfo.Arguments);

                using (StartStopwatch())
                using (Process toolProcess = Process.Start(toolInfo))
                {
                    // Stdout is read fully before WaitForExit. Waiting first could block forever
                    // once the tool filled the output pipe. Output that is not well-formed XML
                    // throws, and no exit code is recorded.
                    XDocument execLog = XDocument.Load(toolProcess.StandardOutput);
                    toolProcess.WaitForExit();
                    ExitCode = toolProcess.ExitCode;

                    // Log any build output
                    LogToolOutput(execLog);
                }

                // Only the exit code decides success. Logged error entries do not fail the task on
                // their own.
                return ExitCode == 0;
            }
            catch (Exception ex)
            {
                Log.LogErrorFromException(ex, true, true, "Error executing tool.");
                return false;
            }
        }

        #endregion

        #endregion

        #region Behavior Methods

        /// <summary>
        /// Logs all the messages, warnings, errors and exceptions returned by the tool
        /// </summary>
        /// <param name="srcDoc">The source tool output data provided in XML</param>
        private void LogToolOutput(XDocument srcDoc)
        {
            // Entries are created lazily, so an entry missing its Message element throws while
            // this loop runs. Entries already logged stay logged, and the rest are lost.
            foreach (LogEntry entry in GetLogEntries(srcDoc))
            {
                LogEntryHandler logger = GetEntryLogger(entry.Collection);
                logger(entry);
            }
        }

        /// <summary>
        /// Retrieves the appropriate entry logger based for the specified output collection
        /// </summary>
        /// <param name="collection">The output collection</param>
        /// <returns>The appropriate <seealso cref="LogEntryHandler"/></returns>
        private LogEntryHandler GetEntryLogger(OutputCollection collection)
        {
            switch (collection)
            {
                case OutputCollection.Messages:
                    return LogMessage;
                case OutputCollection.Warnings:
                    return LogWarning;
                case OutputCollection.Errors:
                    return LogError;
                case OutputCollection.Exceptions:
                    return LogException;
                default:
                    // This is reached only if the enum gains a member that has no handler here.
                    throw new ArgumentException(string.Format("Unknown output collection '{0}'.", collection));
            }
        }

        /// <summary>
        /// Logs the specified entry as a message
        /// </summary>
        /// <param name="entry">The entry to log</param>
        private void LogMessage(LogEntry entry)
        {
            if (entry.HasDetail)
            {
                // xbuild's TaskLoggingHelper has no located LogMessage, so the location leads the text.
                Log.LogMessage(MessageImportance.Normal, "{0}({1},{2},{3},{4}): {5}", entry.File, entry.LineStart, entry.ColumnStart, entry.LineEnd, entry.ColumnEnd, entry.Message);
            }
            else
            {
                Log.LogMessage(entry.Message);
            }
        }

        /// <summary>
        /// Logs the specified entry as a warning
        /// </summary>
        /// <param name="entry">The entry to log</param>
        private void LogWarning(LogEntry entry)
        {
            if (entry.HasDetail)
            {
                Log.LogWarning(string.Empty, string.Empty, string.Empty, entry.File, entry.LineStart, entry.ColumnStart, entry.LineEnd, entry.ColumnEnd, entry.Message);
            }
            else
            {
                Log.LogWarning(entry.Message);
            }
        }

        /// <summary>
        /// Logs the specified entry as an error
        /// </summary>
        /// <param name="entry">The entry to log</param>
        private void LogError(LogEntry entry)
        {
            if (entry.HasDetail)
            {
                Log.LogError(string.Empty, string.Empty, string.Empty, entry.File, entry.LineStart, entry.ColumnStart, entry.LineEnd, entry.ColumnEnd, entry.Message);
            }
            else
            {
                Log.LogError(entry.Message);
            }
        }

        /// <summary>
        /// Logs the specified entry as an exception
        /// </summary>
        /// <param name="entry">The entry to log</param>
        private void LogException(LogEntry entry)
        {
            if (entry.HasDetail)
            {
                // Exceptions are logged through the error channel, so they count as errors in
                // MSBuild.
                Log.LogError(string.Empty, string.Empty, string.Empty, entry.File, entry.LineStart, entry.ColumnStart, entry.LineEnd, entry.ColumnEnd, entry.Message);
            }
            else
            {
                Log.LogError(entry.Message);
            }
        }

        /// <summary>
        /// Retrieves all the log entries from the specified xml tool output
        /// </summary>
        /// <param name="srcDoc">The tool xml output document</param>
        /// <returns>All the log entries from the tool output document</returns>
        private IEnumerable<LogEntry> GetLogEntries(XDocument srcDoc)
        {
            // Only a root named ExecutionLog is read. Any other root produces no entries and is
            // not reported.
            XElement eventRoot = srcDoc.Element("ExecutionLog");
            if (null != eventRoot)
            {
                IEnumerable<XElement> entries = eventRoot.Elements("LogEntry");
                foreach (XElement entry in entries)
                {
                    XAttribute collectionAttrib = entry.Attribute("OutputCollection");
                    if (null != collectionAttrib)
                    {
                        OutputCollection? collection = null;
                        try
                        {
                            // Enum.Parse is case-sensitive here, and it also accepts numbers. "2"
                            // maps to Errors, and an undefined number such as "9" parses too and
                            // later makes GetEntryLogger throw.
                            collection = (OutputCollection)Enum.Parse(typeof(OutputCollection), collectionAttrib.Value);
                        }
                        catch { }

                        // Entries with an unknown collection name are skipped without any message.
                        if (collection.HasValue)
                        {
                            yield return new LogEntry(entry, collection.Value);
                        }
                    }
                }
            }
        }

        #endregion

        #region Private Properties

        /// <summary>
        /// Signature for an entry logger
        /// </summary>
        /// <param name="entry">The entry to log</param>
        private delegate void LogEntryHandler(LogEntry entry);

        /// <summary>
        /// Different collections for log output
        /// </summary>
        internal enum OutputCollection
        {
            Messages,
            Warnings,
            Errors,
            Exceptions
        }

        /// <summary>
        /// A tool log entry
        /// </summary>
        internal class LogEntry
        {
            /// <summary>
            /// The output collection that this log entry originated from
            /// </summary>
            internal OutputCollection Collection { get; private set; }

            /// <summary>
            /// The message for the log entry
            /// </summary>
            internal string Message { get; private set; }

            /// <summary>
            /// Indicates that the source code reference is specified by this log entry
            /// </summary>
            internal bool HasDetail { get; private set; }

            /// <summary>
            /// The first line number of the source code reference
            /// </summary>
            internal int LineStart { get; private set; }
            
            /// <summary>
            /// The last line number of the source code reference
            /// </summary>
            internal int LineEnd { get; private set; }

            /// <summary>
            /// The first column number of the source code reference
            /// </summary>
            internal int ColumnStart { get; private set; }

            /// <summary>
            /// The last column number of the source code reference
            /// </summary>
            internal int ColumnEnd { get; private set; }

            /// <summary>
            /// The path to the file for the source code reference
            /// </summary>
            internal string File { get; private set; }

            /// <summary>
            /// The main constructor for the LogEntry class
            /// </summary>
            /// <param name="entry">The element from the tool execution log to fill this entry with</param>
            /// <param name="collection">The output collection for this entry</param>
            internal LogEntry(XElement entry, OutputCollection collection)
            {
                this.Collection = collection;
                this.HasDetail = false;

                // Exception entries need a Source element, and all other entries need a Message
                // element. If either is missing, the Value access throws.
                if (collection == OutputCollection.Exceptions)
                {
                    this.Message = GetExceptionMessage(entry);
                }
                else
                {
                    this.Message = entry.Element("Message").Value;
                }

                XElement lineStart, lineEnd, columnStart, columnEnd, file;
                lineStart = entry.Element("LineStart");
                lineEnd = entry.Element("LineEnd");
                columnStart = entry.Element("ColumnStart");
                columnEnd = entry.Element("ColumnEnd");
                file = entry.Element("File");

                // Locations are all-or-nothing. If any element is missing or fails to parse,
                // HasDetail stays false, although line fields set earlier may keep their values.
                if (null != lineStart && null != lineEnd && null != columnStart && null != columnEnd && null != file)
                {
                    try
                    {
                        this.LineStart = int.Parse(lineStart.Value);
                        this.LineEnd = int.Parse(lineEnd.Value);
                        this.ColumnStart = int.Parse(columnStart.Value);
                        this.ColumnEnd = int.Parse(columnEnd.Value);
                        this.File = file.Value;
                        this.HasDetail = true;
                    }
                    catch { }
                }
            }

            /// <summary>
            /// Gets the exception message from the specified entry
            /// </summary>
            /// <param name="entry">The element from the tool execution log to get the exception message from</param>
            /// <returns>The exception message from the specified log entry</returns>
            private string GetExceptionMessage(XElement entry)
            {
                string fullMessage = string.Format("{0}: {1}", entry.Element("Source").Value, entry.Element("Message").Value);
                XElement inner = entry.Element("InnerException");
                if (null != inner && inner.HasElements)
                {
                    // Inner exceptions are chained one per line. An InnerException with no child
                    // elements ends the recursion.
                    return string.Format("{0}\n{1}", fullMessage, this.GetExceptionMessage(inner));
                }
                else
                {
                    return fullMessage;
                }
            }
        }

        #endregion
    }
}
