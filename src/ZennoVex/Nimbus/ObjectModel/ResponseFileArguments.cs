using System.Collections.Generic;
using System.Linq;

namespace ZennoVex.Nimbus.ObjectModel
{
    /// <summary>
    /// The arguments of the writeResponseFile step: the response file to write, then the entries it
    /// holds; only the entries are kept here.
    /// </summary>
    internal class ResponseFileArguments
    {
        internal ResponseFileArguments(IList<string> arguments)
        {
            this.Entries = arguments.Skip(1).ToList();
        }

        internal IList<string> Entries { get; private set; }
    }
}
