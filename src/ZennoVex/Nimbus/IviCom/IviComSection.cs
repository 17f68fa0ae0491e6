using System;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// The IVI-COM section of a driver: its version and type library.
    /// </summary>
    public class IviComSection
    {
        public Version Version { get; internal set; }

        public IviComTypeLibrary TypeLib { get; internal set; }
    }
}
