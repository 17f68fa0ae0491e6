/*
 * Collects build log entries in memory and writes them later as XML to standard output. Each Add*
 * overload appends a LogEntry to the shared static list, tagged Messages, Warnings or Errors.
 * WriteLog walks that list in order. It writes plain entries with their message and optional
 * source span, and hands entries that carry an exception to writeException. Nothing reaches the
 * output until WriteLog is called.
 */
using System;
using System.Collections.Generic;
using System.Xml;

internal static partial class BuildLog
{
	#region methods

	internal static void AddMessage(string message, params object[] messageArgs)
	{
		msgCollection.Add(new LogEntry(OutputCollection.Messages, message, messageArgs));
	}

	internal static void AddMessage(string messageSubcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
	{
		// The longer overloads pass a null exception, so these entries are written as plain
		// LogEntry elements; subcategory, error code and help keyword are kept on the entry but
		// WriteLog does not emit them.
		msgCollection.Add(new LogEntry(OutputCollection.Messages, null/*ex*/, messageSubcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
	}

	//------------------------------------------------------------------------

	internal static void AddWarning(string message, params object[] messageArgs)
	{
		msgCollection.Add(new LogEntry(OutputCollection.Warnings, message, messageArgs));
	}

	internal static void AddWarning(string messageSubcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
	{
		msgCollection.Add(new LogEntry(OutputCollection.Warnings, null/*ex*/, messageSubcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
	}

	internal static void AddWarning(Exception ex)
	{
		// Entries with an exception are written by writeException, which records the exception's
		// type, message, stack trace and inner chain instead of the Message text.
		msgCollection.Add(new LogEntry(OutputCollection.Warnings, ex));
	}

	internal static void AddWarning(Exception ex, string messageSubcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string format, params object[] messageArgs)
	{
		msgCollection.Add(new LogEntry(OutputCollection.Warnings, ex, messageSubcategory, errorCode, helpKeyword, sourceLocation, format, messageArgs));
	}

	//------------------------------------------------------------------------

	internal static void AddError(string message, params object[] messageArgs)
	{
		msgCollection.Add(new LogEntry(OutputCollection.Errors, message, messageArgs));
	}

	internal static void AddError(string messageSubcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
	{
		msgCollection.Add(new LogEntry(OutputCollection.Errors, null/*ex*/, messageSubcategory, errorCode, helpKeyword, sourceLocation, message, messageArgs));
	}

	internal static void AddError(Exception ex)
	{
		msgCollection.Add(new LogEntry(OutputCollection.Errors, ex));
	}

	internal static void AddError(Exception ex, string messageSubcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string format, params object[] messageArgs)
	{
		msgCollection.Add(new LogEntry(OutputCollection.Errors, ex, messageSubcategory, errorCode, helpKeyword, sourceLocation, format, messageArgs));
	}

	//------------------------------------------------------------------------

	private static void writeException(XmlTextWriter writer, string parentElem, Exception ex)
	{
		// An empty parentElem means a nested call: the fields go straight into the caller's open
		// InnerException element without a new wrapper.
		if (!string.IsNullOrEmpty(parentElem))
		{
			writer.WriteStartElement(parentElem);
			// Exception entries are tagged Exceptions here, whatever collection they were added
			// to, since writeException receives only the exception.
			writer.WriteAttributeString("OutputCollection", OutputCollection.Exceptions.ToString());
		}

		try
		{
			writer.WriteElementString("Source", ex.GetType().FullName);
			writer.WriteElementString("Message", ex.Message);
			writer.WriteElementString("stackTrace", ex.StackTrace);

			if (ex.InnerException != null)
			{
				writer.WriteStartElement("InnerException");
				try
				{
					// Recursion follows the whole InnerException chain, nesting one InnerException
					// element per level. For example, an exception with one inner gives Source,
					// Message and stackTrace, then an InnerException holding the inner's three
					// fields and an empty InnerException.
					writeException(writer, string.Empty, ex.InnerException);
				}
				finally
				{
					writer.WriteEndElement();
				}
			}
			else
			{
				// An empty InnerException element is always written, so every exception record has
				// the same shape.
				writer.WriteElementString("InnerException", string.Empty);
			}
		}
		finally
		{
			// Closes the wrapper in finally so the XML stays balanced even if writing a field
			// throws.
			if (!string.IsNullOrEmpty(parentElem))
			{
				writer.WriteEndElement();
			}
		}
	}

	/// <summary>
	/// Writes all collected entries as one &lt;ExecutionLog&gt; element to standard output, in the
	/// order they were added. An empty collection gives an empty &lt;ExecutionLog&gt;.
	/// </summary>
	internal static void WriteLog()
	{
		XmlTextWriter writer = new XmlTextWriter(Console.Out);

		writer.Formatting = Formatting.Indented;

		writer.WriteStartElement("ExecutionLog");

		try
		{
			foreach (LogEntry info in msgCollection)
			{
				if (info.Exception == null)
				{
					//normal message
					writer.WriteStartElement("LogEntry");

					try
					{
						writer.WriteAttributeString("OutputCollection", info.MessageType.ToString());
						writer.WriteElementString("Message", info.Message);

						// Source coordinates are written only when a location was given; the short
						// Add overloads pass null, so their entries have just the OutputCollection
						// attribute and Message.
						if (info.SourceLocation != null)
						{
							writer.WriteElementString("File", info.SourceLocation.FilePath);
							writer.WriteElementString("LineStart", info.SourceLocation.StartLine.ToString());
							writer.WriteElementString("LineEnd", info.SourceLocation.EndLine.ToString());
							writer.WriteElementString("ColumnStart", info.SourceLocation.StartColumn.ToString());
							writer.WriteElementString("ColumnEnd", info.SourceLocation.EndColumn.ToString());
						}
					}
					finally
					{
						writer.WriteEndElement();
					}
				}
				else
				{
					//exception
					writeException(writer, "LogEntry", info.Exception);
				}
			}
		}
		finally
		{
			writer.WriteEndElement();
		}
	}

	#endregion

	#region enums

	private enum OutputCollection
	{
		/// <summary>
		/// The ToString name of these values, such as "Warnings", becomes the OutputCollection
		/// attribute in the XML.
		/// </summary>
		Messages = 0,
		Warnings,
		Errors,
		Exceptions
	}

	#endregion

	#region nested types

	private partial class LogEntry
	{
		#region c'tors and finalizer

		internal LogEntry(OutputCollection outputCollection, string message, params object[] messageArgs)
			: this(outputCollection, null, string.Empty, string.Empty, string.Empty, null, message, messageArgs)
		{ 
		}

		internal LogEntry(OutputCollection outputCollection, Exception ex, string subcategory, string errorCode, string helpKeyword, SourceLocation sourceLocation, string message, params object[] messageArgs)
		{
			this.MessageTime = DateTime.Now;
			this.MessageType = outputCollection;
			this.Exception = ex;
			// Formatted once here, so placeholders must match messageArgs: "Enable assembly '{0}'
			// ..." with one path gives the finished line, while a '{1}' with one argument throws
			// FormatException as the entry is built.
			this.Message = string.Format(message, messageArgs);
			this.Subcategory = subcategory;
			this.ErrorCode = errorCode;
			this.HelpKeyword = helpKeyword;
			this.SourceLocation = sourceLocation;
		}

		#endregion

		#region properties

		#region class: getter/setter

		internal DateTime MessageTime { get; private set; }

		internal OutputCollection MessageType { get; private set; }

		internal string Message { get; private set; }

		internal string Subcategory { get; private set; }

		internal string ErrorCode { get; private set; }

		internal string HelpKeyword { get; private set; }

		internal Exception Exception { get; private set; }

		internal SourceLocation SourceLocation { get; private set; }

		#endregion

		#endregion
	}

	#endregion

	#region fields

	#region class: private fields

	/// <summary>
	/// Shared by every Add* overload and read by WriteLog; List keeps insertion order, which is the
	/// order of the written log.
	/// </summary>
	private static List<LogEntry> msgCollection = new List<LogEntry>();

	#endregion

	#endregion
}
