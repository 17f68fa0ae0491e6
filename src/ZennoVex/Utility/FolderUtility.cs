using System.IO;

namespace ZennoVex.Utility
{
    /// <summary>
    /// Creates folders that outputs are written into.
    /// </summary>
    public static class FolderUtility
    {
        /// <summary>
        /// Creates the folder and its parents when missing; an empty path means the current folder.
        /// </summary>
        public static void EnsureExists(this string folderPath)
        {
            if (!string.IsNullOrEmpty(folderPath))
            {
                Directory.CreateDirectory(folderPath);
            }
        }

        /// <summary>
        /// Creates the folder that holds the given file when missing.
        /// </summary>
        public static void EnsureContainingFolderExists(this string filePath)
        {
            EnsureExists(Path.GetDirectoryName(filePath));
        }
    }
}
