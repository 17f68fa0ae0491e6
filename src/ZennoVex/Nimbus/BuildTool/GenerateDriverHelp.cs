/*
 * Generates HTML help for an instrument driver from a Nimbus project file, as an MSBuild task.
 * Execute strips quotes from the task paths and checks the template and output paths. It then
 * empties the output folder, turns the three format flags into a HelpFormats mask and hands off to
 * BuildHelp. BuildHelp picks the COM, .NET or C importer, template and builder by the template
 * file's name, and the builder writes into the output folders. Help 3 files can then be checked as
 * well-formed XML.
 */
using System;
using System.Xml.Linq;
using Microsoft.Build.Framework;
using ZennoVex.Nimbus.Help;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;
using ZennoVex.Nimbus.Serialization;
using ZennoVex.Utility;
using System.Xml;


namespace ZennoVex.Nimbus.BuildTool
{
	public class GenerateDriverHelp : NimbusBuildTask
	{
		/// <summary>
		/// Help1, Help2 and Help3 each add one format to the mask built in Execute; leaving all
		/// three false builds every format.
		/// </summary>
		public bool Help1
		{
			get; set;
		}

		public bool Help2
		{
			get; set;
		}

		public bool Help3
		{
			get; set;
		}

		/// <summary>
		/// Only takes effect when Help3 is also set; see ValidateHelpContent.
		/// </summary>
		public bool ValidateContent
		{
			get; set;
		}

		[Required]
		public string NimbusProjectFilePath
		{
			get; set;
		}

		[Required]
		public string TemplateFilePath
		{
			get; set;
		}

		public string Help3ContentFileBaseName
		{
			get; set;
		}

		[Required]
		public string OutputFolderPath
		{
			get; set;
		}

		public bool Help3ContentWillBeSigned
		{
			get;
			set;
		}

		public string Help3ContentPath
		{
			get; set;
		}

		public override bool Execute()
		{
			string projectFilePath = FileUtilities.RemoveSurroundingMarks(NimbusProjectFilePath);
			string outputFolderPath = RemoveTrailingSlash(FileUtilities.RemoveSurroundingMarks(OutputFolderPath));
			string templatePath = FileUtilities.RemoveSurroundingMarks(TemplateFilePath);
			string help3OutputFolder = RemoveTrailingSlash(FileUtilities.RemoveSurroundingMarks(Help3ContentPath));
			string help3ContentFileBaseName = FileUtilities.RemoveSurroundingMarks(Help3ContentFileBaseName);

			if (!System.IO.File.Exists(templatePath))
			{
				Log.LogError(" The HTML help template folder {0} does not exist. "
					, templatePath);
				return false;
			}

			// This runs before any folder is created or emptied, so a bad path stops the task
			// without touching the disk.
			if (outputFolderPath.IndexOfAny(System.IO.Path.GetInvalidPathChars()) >= 0)
			{
				Log.LogError(" The string {0} is not a valid path. "
					, outputFolderPath);
				return false;
			}

			Log.LogMessage( " Project File Path: {0}\n Output Folder: {1}\n Template Folder: {2}\n Help3 Output Folder: {3}\n"
							, projectFilePath
							, outputFolderPath
							, templatePath
							, help3OutputFolder);

			FolderUtility.EnsureExists(outputFolderPath);

			// Deletes every file under the output folder, including subfolders, so no help page
			// from an earlier build is left; the folders themselves stay.
			IEnumerableExtensions.ForEach(System.IO.Directory.GetFiles(outputFolderPath, "*", System.IO.SearchOption.AllDirectories)
				, (string f) => { System.IO.File.Delete(f); });

			HelpFormats helpFormats = HelpFormats.None;
			if (Help1)
			{
				helpFormats |= HelpFormats.Help1;
			}
			if (Help2)
			{
				helpFormats |= HelpFormats.Help2;
			}
			if (Help3)
			{
				helpFormats |= HelpFormats.Help3;
			}
			// When no flag is set, HelpFormats.All is used, so a project that sets none of the
			// three still gets every format.
			if (helpFormats == HelpFormats.None)
			{ // legacy behavior
				helpFormats = HelpFormats.All;
			}

			if (!BuildHelp(projectFilePath, templatePath, helpFormats, outputFolderPath, help3OutputFolder, help3ContentFileBaseName, Help3ContentWillBeSigned))
			{
				return false;
			}

			return ValidateHelpContent(outputFolderPath, help3OutputFolder);
		}

		private bool BuildHelp(string nimbusProjectFilePath, string templatePath, HelpFormats helpFormats, string outputFolder, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned)
		{
			string templateName = System.IO.Path.GetFileName(templatePath);
			// The order of these tests matters: IviCom and IviNet both start with IviC, so a
			// template named IviComHelp would fall into the IviC branch if that test came first.
			if (templateName.StartsWith("IviCom"))
			{
				BuildIviComHelp(nimbusProjectFilePath, templatePath, helpFormats, outputFolder, help3OutputFolder, help3ContentFileBaseName, help3ContentWillBeSigned);
			}
			else if (templateName.StartsWith("IviNet"))
			{
				BuildIviNetHelp(nimbusProjectFilePath, templatePath, helpFormats, outputFolder, help3OutputFolder, help3ContentFileBaseName, help3ContentWillBeSigned);
			}
			else if (templateName.StartsWith("IviC"))
			{
				BuildIviCHelp(nimbusProjectFilePath, templatePath, helpFormats, outputFolder, help3OutputFolder, help3ContentFileBaseName, help3ContentWillBeSigned);
			}
			else
			{
				// Reached when the template name starts with none of the three prefixes; Execute
				// then returns false without validating.
				Log.LogError(" Project File Type: {0} is not recognized ", System.IO.Path.GetExtension(nimbusProjectFilePath));
				return false;
			}
			return true;
		}

		/// <summary>
		/// C driver help can come from either a C project or a .NET project: the project extension
		/// decides the importer, while the template and builder are the C ones in both cases.
		/// </summary>
		private void BuildIviCHelp(string nimbusProjectFilePath, string templatePath, HelpFormats helpFormats, string outputFolder, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned)
		{
			string content = System.IO.File.ReadAllText(nimbusProjectFilePath);
			// The test ignores case, so .NIC and .nic both use the .NET importer; any other
			// extension uses the C importer.
			bool isNetProject = System.IO.Path.GetExtension(nimbusProjectFilePath).Equals(".nic", StringComparison.OrdinalIgnoreCase);
			DriverBase driver;
			if (!isNetProject)
			{
				driver = new IviCDriverXmlImporter().Import(content);
			}
			else
			{
				driver = new IviNetDriverXmlImporter().Import(content);
			}
			IviCDriverHtmlTemplate template = new IviCDriverHtmlTemplate(templatePath);
			IviCDriverHelpBuilder builder = new IviCDriverHelpBuilder(helpFormats);
			builder.BuildHelp(driver,
				template,
				outputFolder,
				help3OutputFolder,
				help3ContentFileBaseName,
				Help3ContentWillBeSigned);
		}

		private void BuildIviComHelp(string nimbusProjectFilePath, string templatePath, HelpFormats helpFormats, string outputFolder, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned)
		{
			IviComDriver driver = new IviComDriverXmlImporter().Import(System.IO.File.ReadAllText(nimbusProjectFilePath));
			IviComDriverHtmlTemplate template = new IviComDriverHtmlTemplate(templatePath);
			IviComDriverHelpBuilder builder = new IviComDriverHelpBuilder(helpFormats);
			builder.BuildHelp(driver,
				template,
				outputFolder,
				help3OutputFolder,
				help3ContentFileBaseName,
				Help3ContentWillBeSigned);
		}

		private void BuildIviNetHelp(string nimbusProjectFilePath, string templatePath, HelpFormats helpFormats, string outputFolder, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned)
		{
			IviNetDriver driver = new IviNetDriverXmlImporter().Import(System.IO.File.ReadAllText(nimbusProjectFilePath));
			IviNetDriverHtmlTemplate template = new IviNetDriverHtmlTemplate(templatePath);
			IviNetDriverHelpBuilder builder = new IviNetDriverHelpBuilder(helpFormats);
			builder.BuildHelp(driver,
				template,
				outputFolder,
				help3OutputFolder,
				help3ContentFileBaseName,
				Help3ContentWillBeSigned);
		}

		/// <summary>
		/// Loads each file directly in the Help 3 help folder as XML and logs each parse failure
		/// with its file, line and column. It carries on after a failure, so one run reports every
		/// bad file. Returns true when validation is off.
		/// </summary>
		private bool ValidateHelpContent(string outputFolder, string help3OutputFolder)
		{
			if (Help3 && ValidateContent)
			{
				bool isValidated = true;
				// Path.Combine drops the earlier parts when a later one is rooted, so an absolute
				// Help3ContentPath is used on its own.
				string helpContentDir = System.IO.Path.Combine(outputFolder, help3OutputFolder, "help");
				String[] files = System.IO.Directory.GetFiles(helpContentDir);
				Log.LogMessage(" Validating {0} Help 3 Content Files Under {1}... ", files.Length, helpContentDir);
				foreach (var file in files)
				{
					try
					{
						XDocument.Load(file);
					}
					catch (XmlException ex)
					{
						isValidated = false;
						Log.LogError(string.Empty, string.Empty, string.Empty, file, ex.LineNumber, ex.LinePosition, ex.LineNumber, ex.LinePosition, ex.Message);
					}
				}
				return isValidated;
			}
			else
			{
				return true;
			}
		}
	}
}
