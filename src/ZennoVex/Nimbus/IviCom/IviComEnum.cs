/*
 * An enumeration of the type library: a named IviComType with a help summary and its members in
 * list order. Members starts empty and is only replaced by this constructor.
 */
using System.Collections.Generic;

namespace ZennoVex.Nimbus.IviCom
{
    /// <summary>
    /// An enumeration of the type library.
    /// </summary>
    public class IviComEnum : IviComType
    {
        public IviComEnum()
        {
            Members = new List<IviComEnumMember>();
        }

        public string NamespaceQualifiedName { get; internal set; }

        public string HelpSummary { get; internal set; }

        public List<IviComEnumMember> Members { get; private set; }
    }
}
