using System;

namespace ZennoVex.Nimbus.IviC
{
    /// <summary>
    /// The IVI-C section of a driver.
    /// </summary>
    public class IviCSection
    {
        public Version Version { get; internal set; }
    }
}
