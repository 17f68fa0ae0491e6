using System;
using System.IO;
using Microsoft.Build.Framework;
using ZennoVex.Utility;

namespace ZennoVex.Nimbus.BuildTool
{
    /// <summary>
    /// Zips a whole folder, optionally placing its contents under ParentFolderPathInZip inside the
    /// archive.
    /// </summary>
    public class ZipFolder : NimbusBuildTask
    {
        /// <summary>
        /// Whether an existing output file is overwritten. Default is true.
        /// </summary>
        private bool _overwriteOutputFile = true;

        /// <summary>
        /// The full path to the source folder to zip
        /// </summary>
        [Required]
        public string InputFolderPath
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
        /// The path to the parent folder when placed into the zip. For instance, if we want to create a zip
        /// file that expands into the following parent folder, we'd set this to '$(Version)'.
        /// 
        ///   ParentFolderPathInZip
        ///     InputFolderPath
        ///       [contents of input folder]
        /// </summary>
        public string ParentFolderPathInZip
        { get; set; }

        /// <summary>
        /// Create the zip file
        /// </summary>
        /// <returns>True is no errors were encountered, false otherwise.</returns>
        public override bool Execute()
        {
            try
            {
                if (!Directory.Exists(InputFolderPath))
                {
                    Log.LogError("Failed to find the folder to zip at '{0}'.", InputFolderPath);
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
                    // A null or empty parent path uses the single-argument overload, so the folder
                    // contents go into the archive root.
                    if (string.IsNullOrEmpty(ParentFolderPathInZip))
                    {
                        zip.AddDirectory(InputFolderPath);
                    }
                    else
                    {
                        // Entries go under ParentFolderPathInZip; for example "1.0" gives entries
                        // like "1.0/file.txt".
                        zip.AddDirectory(InputFolderPath, ParentFolderPathInZip);
                    }

                    // The containing folder is created just before Save, because saving into a
                    // missing folder would fail.
                    FolderUtility.EnsureContainingFolderExists(OutputFilePath);
                    zip.Save(OutputFilePath);
                }

                return true;
            }
            catch (Exception ex)
            {
                Log.LogErrorFromException(ex, true, true, "Failed to zip the folder.");
                return false;
            }
        }
    }
}
