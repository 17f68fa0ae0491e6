using System.Collections.Generic;

namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// A class, with the interfaces it implements; a driver node is a class of the driver's object
    /// hierarchy.
    /// </summary>
    public class IviNetClass : IviNetTypeMemberContainer
    {
        public IviNetClass()
        {
            ImplementedInterfaces = new List<IviNetInterface>();
        }

        public bool IsDriverNode { get; internal set; }

        internal List<IviNetInterface> ImplementedInterfaces { get; private set; }
    }
}
