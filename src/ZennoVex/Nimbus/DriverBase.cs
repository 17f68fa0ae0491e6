using ZennoVex.Nimbus.IviC;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus
{
    /// <summary>
    /// A driver as its Nimbus project file describes it: name, vendor, and the IVI-COM, IVI.NET and
    /// IVI-C sections that the file holds (null for a section it does not hold).
    /// </summary>
    public abstract class DriverBase
    {
        public string Name { get; internal set; }

        public string Vendor { get; internal set; }

        public IviComSection IviCom { get; internal set; }

        public IviNetSection IviNet { get; internal set; }

        public IviCSection IviC { get; internal set; }
    }
}
