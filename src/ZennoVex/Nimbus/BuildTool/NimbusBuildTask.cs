using Microsoft.Build.Utilities;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.BuildTool
{
    /// <summary>
    /// Base of every Nimbus build task.
    /// </summary>
    public abstract class NimbusBuildTask : Task
    {
        /// <summary>
        /// Removes trailing slashes, since a backslash before a closing quote on a command line
        /// would escape the quote. Null and empty paths are returned as they are.
        /// </summary>
        protected static string RemoveTrailingSlash(string path)
        {
            return string.IsNullOrEmpty(path) ? path : path.TrimEnd('\\', '/');
        }

        /// <summary>
        /// Starts timing; disposing the result logs the elapsed time.
        /// </summary>
        protected StopwatchTimer StartStopwatch()
        {
            return new StopwatchTimer(Log);
        }
    }
}
