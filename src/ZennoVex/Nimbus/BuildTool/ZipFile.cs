using System;
using System.IO;
using Microsoft.Build.Framework;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.BuildTool
{
    /// <summary>
    /// Zips a single file into the zip root, since the empty directory-in-archive argument keeps
    /// its source folders out of the entry path.
    /// </summary>
    public sealed class ZipFile : NimbusBuildTask
    {
        /// <summary>
        /// Whether an existing output file is overwritten. Default is true.
        /// </summary>
        private bool _overwriteOutputFile = true;

        /// <summary>
        /// The full path to the file to zip
        /// </summary>
        [Required]
        public string InputFilePath
        { get; set; }

        /// <summary>
        /// The full path to the output file where the zip will be placed
        /// </summary>
        [Required]
        public string OutputFilePath
        { get; set; }

        /// <summary>
        /// Whether to overwrite the output file if it already exists
        /// </summary>
        public bool OverwriteOutputFile
        {
            get { return _overwriteOutputFile; }
            set { _overwriteOutputFile = value; }
        }

        /// <summary>
        /// Create the zip file
        /// </summary>
        /// <returns>True is no errors were encountered, false otherwise.</returns>
        public override bool Execute()
        {
            try
            {
                if (!File.Exists(InputFilePath))
                {
                    Log.LogError("Failed to find the file to zip at '{0}'.", InputFilePath);
                    return false;
                }

                if (!OverwriteOutputFile && File.Exists(OutputFilePath))
                {
                    Log.LogError("The zip file '{0}' already exists and OverwriteOutputFile is false.", OutputFilePath);
                    return false;
                }

                if (OverwriteOutputFile && File.Exists(OutputFilePath))
                {
                    File.Delete(OutputFilePath);
                }

                using (Ionic.Zip.ZipFile zip = new Ionic.Zip.ZipFile())
                {
                    // The containing folder is created just before Save, because saving into a
                    // missing folder would fail.
                    FolderUtility.EnsureContainingFolderExists(OutputFilePath);
                    zip.AddFile(InputFilePath, String.Empty);
                    zip.Save(OutputFilePath);
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.LogErrorFromException(ex, true, true, "Failed to zip the file.");
                return false;
            }
        }
    }
}
