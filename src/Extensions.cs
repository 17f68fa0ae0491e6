/*
 * Small helpers: converting strings and bytes through a caller-supplied crypto transform, a delete
 * that ignores failure, and stripping one pair of surrounding quotes.
 */
using System;
using System.IO;
using System.Security;
using System.Security.Cryptography;

internal static class CryptoExtensions
{
	internal static byte[] TransformToBytes(this string @string, ICryptoTransform cryptoTransform)
	{
		using (MemoryStream ms = new MemoryStream())
		{
			using (CryptoStream cs = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Write))
			{
				// The writer is disposed before ToArray, which closes the CryptoStream and flushes
				// the final block; reading earlier would miss it.
				using (StreamWriter sw = new StreamWriter(cs))
					sw.Write(@string);
				return ms.ToArray();
			}
		}
	}

	internal static string TransformToText(this byte[] data, ICryptoTransform cryptoTransform)
	{
		using (MemoryStream ms = new MemoryStream(data))
		{
			using (CryptoStream cs = new CryptoStream(ms, cryptoTransform, CryptoStreamMode.Read))
			{
				using (StreamReader sr = new StreamReader(cs))
					return sr.ReadToEnd();
			}
		}
	}
}

[SecuritySafeCritical]
internal static class FileUtilities
{
	internal static void DeleteFileIfExists(string filePath)
	{
		try
		{
			if (File.Exists(filePath))
				File.Delete(filePath);
		}
		catch
		{}
	}

	/// <description>
	/// Unescapes the given command line by removing enclosing quotes
	/// </description>
	internal static string RemoveSurroundingMarks(string commandLine)
	{
		if (commandLine.StartsWith(@"""", StringComparison.Ordinal) &&
			commandLine.EndsWith(@"""", StringComparison.Ordinal))
		{
			// Math.Max covers a lone quote character, which both starts and ends the string:
			// Length - 2 is -1, clamped to 0, so the result is empty.
			commandLine = commandLine.Substring(1, Math.Max(commandLine.Length - 2, 0));
		}

		return commandLine;
	}
}
