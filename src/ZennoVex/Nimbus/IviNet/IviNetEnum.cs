/*
 * An enumeration of the driver assembly. Its members, in list order, become the rows of its help
 * topic, and the list starts empty.
 */
using System.Collections.Generic;

namespace ZennoVex.Nimbus.IviNet
{
    public class IviNetEnum : IviNetType
    {
        public IviNetEnum()
        {
            Members = new List<IviNetEnumMember>();
        }

        public string HelpSummary { get; internal set; }

        public List<IviNetEnumMember> Members { get; private set; }
    }
}
