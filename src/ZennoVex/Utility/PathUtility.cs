using System.IO;

namespace ZennoVex.Utility
{
    public static class PathUtility
    {
        /// <summary>
        /// The full path of a path given relative to a base folder.
        /// </summary>
        public static string AbsolutePathFromRelativePath(string relativePath, string basePath)
        {
            return Path.GetFullPath(Path.Combine(basePath, relativePath));
        }
    }
}
