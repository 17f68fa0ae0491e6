using System;
using System.Diagnostics;
using Microsoft.Build.Utilities;

namespace ZennoVex.Utility
{
    /// <summary>
    /// Measures the time from its creation to its disposal and logs it.
    /// </summary>
    public sealed class StopwatchTimer : IDisposable
    {
        private readonly TaskLoggingHelper _log;
        private readonly Stopwatch _stopwatch = Stopwatch.StartNew();

        public StopwatchTimer(TaskLoggingHelper log)
        {
            _log = log;
        }

        public void Dispose()
        {
            _stopwatch.Stop();
            _log.LogMessage("Elapsed time: {0}", _stopwatch.Elapsed);
        }
    }
}
