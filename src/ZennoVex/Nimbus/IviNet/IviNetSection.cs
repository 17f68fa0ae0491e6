using System;

namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// The IVI.NET section of a driver: its version and assembly.
    /// </summary>
    public class IviNetSection
    {
        public Version Version { get; internal set; }

        public IviNetAssembly Assembly { get; internal set; }
    }
}
