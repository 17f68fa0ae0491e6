using System;

internal static partial class BuildLog
{
	private partial class LogEntry
	{
		/// <summary>
		/// An entry for an exception, with its message taken as it is rather than as a format.
		/// </summary>
		internal LogEntry(OutputCollection outputCollection, Exception ex)
			: this(outputCollection, ex, string.Empty, string.Empty, string.Empty, null, "{0}", ex.Message)
		{
		}
	}
}
