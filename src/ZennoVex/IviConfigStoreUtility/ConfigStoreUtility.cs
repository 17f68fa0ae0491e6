using System.Linq;
using System.Xml.Linq;
using Microsoft.Win32;

namespace ZennoVex.IviConfigStoreUtility
{
    /// <summary>
    /// Changes IVI configuration stores: XML files whose root element IviConfigStore holds
    /// collections (IviSoftwareModules, IviDriverSessions, ...) of entries told apart by their name
    /// attribute. The master store is the file named by the registry value below.
    /// </summary>
    public static class ConfigStoreUtility
    {
        public const string MasterStoreKeyName = @"HKEY_LOCAL_MACHINE\SOFTWARE\IVI Foundation\IviConfigurationStore";
        public const string MasterStoreValueName = "MasterStore";

        /// <summary>
        /// Adds each entry of the given store's collections to the master's collection of the same
        /// name, in place of an entry of the same name, and saves the master.
        /// </summary>
        public static void InstallConfigurationToDefaultMaster(string configStoreFilePath)
        {
            string masterPath = Registry.GetValue(MasterStoreKeyName, MasterStoreValueName, null) as string;
            XDocument configuration = XDocument.Load(configStoreFilePath);
            XDocument master = XDocument.Load(masterPath);
            foreach (XElement collection in configuration.Root.Elements())
            {
                XElement masterCollection = master.Root.Element(collection.Name);
                if (masterCollection == null)
                {
                    masterCollection = new XElement(collection.Name);
                    master.Root.Add(masterCollection);
                }
                foreach (XElement entry in collection.Elements())
                {
                    masterCollection.Elements(entry.Name).Where(e => (string)e.Attribute("name") == (string)entry.Attribute("name")).Remove();
                    masterCollection.Add(entry);
                }
            }
            master.Save(masterPath);
        }
    }
}
