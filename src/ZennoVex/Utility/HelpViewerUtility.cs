using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

namespace ZennoVex.Utility
{
    /// <summary>
    /// Finds the installed Help Viewers (1.x, 2.0, 2.1) by the registry values that give each
    /// one's library manager, HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Help\v1.0, v2.0 and v2.1,
    /// value HelpLibManagerPath; and reads Help 3 media manifests (.msha).
    /// </summary>
    public static class HelpViewerUtility
    {
        private const string HelpKeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\Microsoft\Help\";
        private const string LibManagerValueName = "HelpLibManagerPath";

        /// <summary>The language of the content that the local help library holds.</summary>
        private const string LibraryLanguage = "en-us";

        public static string Help1xLibManagerPath
        {
            get { return GetLibManagerPath("v1.0"); }
        }

        public static string Help20LibManagerPath
        {
            get { return GetLibManagerPath("v2.0"); }
        }

        public static string Help21LibManagerPath
        {
            get { return GetLibManagerPath("v2.1"); }
        }

        public static bool IsHelpViewer1xInstalled
        {
            get { return File.Exists(Help1xLibManagerPath); }
        }

        public static bool IsHelpViewer20Installed
        {
            get { return File.Exists(Help20LibManagerPath); }
        }

        public static bool IsHelpViewer21Installed
        {
            get { return File.Exists(Help21LibManagerPath); }
        }

        /// <summary>
        /// Reads the product name, brand, version, title and language of a media manifest: an
        /// XHTML page whose details are span elements of those classes. False for media that
        /// cannot be installed: a file that is not such a manifest (the language then stays null),
        /// or content in another language than the library's (the language is set).
        /// </summary>
        public static bool ParseHelp3MediaSource(string mediaPath, out string name, out string brand, out string assemblyFileVersion, out string mediaDetail, out string mediaLanguage)
        {
            name = brand = assemblyFileVersion = mediaDetail = mediaLanguage = null;
            XDocument manifest;
            try
            {
                manifest = XDocument.Load(mediaPath);
            }
            catch (Exception ex) when (ex is IOException || ex is System.Xml.XmlException)
            {
                return false;
            }

            Func<string, string> detail = cls => manifest.Descendants().Where(e => e.Name.LocalName == "span" && (string)e.Attribute("class") == cls).Select(e => e.Value).FirstOrDefault();
            name = detail("product");
            brand = detail("brand");
            assemblyFileVersion = detail("version");
            mediaDetail = detail("name");
            mediaLanguage = detail("locale");
            if (name == null || brand == null || assemblyFileVersion == null || mediaLanguage == null)
            {
                mediaLanguage = null;
                return false;
            }
            return string.Equals(mediaLanguage, LibraryLanguage, StringComparison.OrdinalIgnoreCase);
        }

        private static string GetLibManagerPath(string version)
        {
            return Registry.GetValue(HelpKeyName + version, LibManagerValueName, null) as string;
        }
    }
}
