/*
 * Base of the IVI.NET types that own members: classes, interfaces, structs, exceptions and
 * delegates. The three member lists start empty in the constructor and only the constructor sets
 * them, so code can append to and enumerate them without null checks.
 */
using System.Collections.Generic;

namespace ZennoVex.Nimbus.IviNet
{
    /// <summary>
    /// A type that has methods, properties and events.
    /// </summary>
    public abstract class IviNetTypeMemberContainer : IviNetType
    {
        protected IviNetTypeMemberContainer()
        {
            Methods = new List<IviNetMethod>();
            Properties = new List<IviNetProperty>();
            Events = new List<IviNetEvent>();
        }

        public string HelpSummary { get; internal set; }

        public List<IviNetMethod> Methods { get; private set; }

        public List<IviNetProperty> Properties { get; private set; }

        public List<IviNetEvent> Events { get; private set; }
    }
}
