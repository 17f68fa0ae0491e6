/// <summary>
/// A span in a source file that a build log entry refers to.
/// </summary>
internal class SourceLocation
{
	internal SourceLocation(string filePath, int startLine, int endLine, int startColumn, int endColumn)
	{
		this.FilePath = filePath;
		this.StartLine = startLine;
		this.EndLine = endLine;
		this.StartColumn = startColumn;
		this.EndColumn = endColumn;
	}

	internal string FilePath { get; private set; }

	internal int StartLine { get; private set; }

	internal int EndLine { get; private set; }

	internal int StartColumn { get; private set; }

	internal int EndColumn { get; private set; }
}
