/*
 * Applies one regular-expression replacement to each listed file in place, reading and writing
 * with the configured encoding (UTF-8 by default). The three flags map onto RegexOptions, and the
 * pattern is built once for all files.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using Microsoft.Build.Framework;

namespace ZennoVex.Nimbus.BuildTool
{
	public sealed class UpdateFile : NimbusBuildTask
	{
		#region methods

		#region class: public methods

		public override bool Execute()
		{
			// Get options
			RegexOptions options = RegexOptions.None;
			if (this.IgnoreCase)
			{
				options |= RegexOptions.IgnoreCase;
			}
			if (this.Multiline)
			{
				options |= RegexOptions.Multiline;
			}
			if (this.Singleline)
			{
				options |= RegexOptions.Singleline;
			}

			// Define count
			if (ReplacementCount == 0)
			{
				// Zero means replace every match, since Regex.Replace treats -1 as unlimited; a
				// positive value caps replacements per file.
				ReplacementCount = -1;
			}

			// Compile regex
			Regex regex = new Regex(this.Regex, options);

			// Process file
			try
			{
				// Files are rewritten one by one; if one fails, those already written keep their
				// changes and the rest are not touched.
				foreach (ITaskItem item in this.Files)
				{
					// Get filename
					string filename = item.ItemSpec;

					// Log
					base.Log.LogMessage("Process file '{0}'...", filename);

					// Read content
					string content = File.ReadAllText(filename, this._encoding);

					// Replace
					content = regex.Replace(content, this.ReplacementText, this.ReplacementCount);

					// Save content
					File.WriteAllText(filename, content, this._encoding);

					// Log
					base.Log.LogMessage("Replaced content with '{0}'.", this.ReplacementText);
				}

			}
			catch (Exception ex)
			{
				// Log as error
				base.Log.LogErrorFromException(ex);
				return false;
			}

			// No errors
			return true;
		}

		#endregion

		#endregion

		#region properties

		public ITaskItem[] Files { get; set; }

		public string        Regex      { get; set; }
		public bool        IgnoreCase   { get; set; }
		public bool        Multiline    { get; set; }
		public bool        Singleline   { get; set; }

		public int   ReplacementCount
		{
			get { return this._replacementCount; }
			set { this._replacementCount = value; }
		}
		public string ReplacementText { get; set; }
		/// <summary>
		/// The setter looks the encoding up by name, for example "utf-8", and an unknown name
		/// throws when the property is set; the getter returns its WebName.
		/// </summary>
		public string        Encoding { get { return this._encoding.WebName; } set { this._encoding = System.Text.Encoding.GetEncoding(value); } }

		#endregion

		#region fields

		#region class: private fields

		private int    _replacementCount = -1;
		private System.Text.Encoding _encoding = System.Text.Encoding.UTF8;

		#endregion

		#endregion
	}
}
