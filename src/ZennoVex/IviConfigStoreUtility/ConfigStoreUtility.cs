using System;
using System.IO;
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
        private const string RootElementName = "IviConfigStore";

        /// <summary>
        /// Adds each entry of the given store's collections to the master's collection of the same
        /// name, in place of an entry of the same name, and saves the master.
        /// </summary>
        public static void InstallConfigurationToDefaultMaster(string configStoreFilePath)
        {
            string masterPath = Registry.GetValue(MasterStoreKeyName, MasterStoreValueName, null) as string;
            if (string.IsNullOrEmpty(masterPath))
            {
                throw new InvalidOperationException(string.Format("The location of the IVI master configuration store is not set: the registry value '{0}\\{1}' is missing.", MasterStoreKeyName, MasterStoreValueName));
            }

            XDocument configuration = LoadStore(configStoreFilePath);
            XDocument master = LoadStore(masterPath);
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

        private static XDocument LoadStore(string path)
        {
            XDocument store = XDocument.Load(path);
            if (store.Root.Name != RootElementName)
            {
                throw new InvalidDataException(string.Format("'{0}' is not an IVI configuration store: its root element is '{1}', not '{2}'.", path, store.Root.Name, RootElementName));
            }
            return store;
        }
    }
}
