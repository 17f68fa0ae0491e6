using ZennoVex.Nimbus.IviC;

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Reads the project file of an IVI-C driver, which holds what every driver holds.
    /// </summary>
    public class IviCDriverXmlImporter
    {
        public IviCDriver Import(string xml)
        {
            var driver = new IviCDriver();
            XmlImporter.ReadDriver(xml, driver);
            return driver;
        }
    }
}
