using System;
using System.Xml.Linq;
using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Reads Nimbus project files: one XML document per driver, a root Driver element with the
    /// driver's name and vendor and an IviCom, IviNet and IviC section for each flavour it has, each
    /// with its version. The importer of the driver's kind reads the rest.
    /// </summary>
    public static class XmlImporter
    {
        public static T Import<T>(string xml) where T : DriverBase
        {
            if (typeof(T) == typeof(IviComDriver))
            {
                return (T)(DriverBase)new IviComDriverXmlImporter().Import(xml);
            }
            if (typeof(T) == typeof(IviNetDriver))
            {
                return (T)(DriverBase)new IviNetDriverXmlImporter().Import(xml);
            }
            if (typeof(T) == typeof(IviCDriver))
            {
                return (T)(DriverBase)new IviCDriverXmlImporter().Import(xml);
            }
            throw new ArgumentException(string.Format("No importer for drivers of type '{0}'.", typeof(T).Name));
        }

        /// <summary>
        /// Reads what every driver holds into the given driver and returns the root element.
        /// </summary>
        internal static XElement ReadDriver(string xml, DriverBase driver)
        {
            XElement root = XDocument.Parse(xml).Root;
            driver.Name = (string)root.Attribute("name");
            driver.Vendor = (string)root.Attribute("vendor");
            if (root.Element("IviCom") != null)
            {
                driver.IviCom = new IviComSection { Version = ReadVersion(root.Element("IviCom")) };
            }
            if (root.Element("IviNet") != null)
            {
                driver.IviNet = new IviNetSection { Version = ReadVersion(root.Element("IviNet")) };
            }
            if (root.Element("IviC") != null)
            {
                driver.IviC = new IviCSection { Version = ReadVersion(root.Element("IviC")) };
            }
            return root;
        }

        /// <summary>The help summary of an item; empty when it has none.</summary>
        internal static string ReadSummary(XElement element)
        {
            return (string)element.Attribute("summary") ?? string.Empty;
        }

        /// <summary>The value of an enum-typed attribute, or the given default when it is missing.</summary>
        internal static TEnum ReadEnum<TEnum>(XElement element, string attributeName, TEnum defaultValue) where TEnum : struct
        {
            string value = (string)element.Attribute(attributeName);
            return value == null ? defaultValue : (TEnum)Enum.Parse(typeof(TEnum), value);
        }

        private static Version ReadVersion(XElement section)
        {
            return new Version((string)section.Attribute("version"));
        }
    }
}
