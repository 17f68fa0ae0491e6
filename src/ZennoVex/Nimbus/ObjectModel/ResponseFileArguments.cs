using System.Collections.Generic;
using System.Linq;

namespace ZennoVex.Nimbus.ObjectModel
{
    /// <summary>
    /// The arguments of the writeResponseFile step: the response file to write, then the entries it
    /// holds.
    /// </summary>
    internal class ResponseFileArguments
    {
        internal ResponseFileArguments(IList<string> arguments)
        {
            this.ResponseFilePath = arguments[0];
            this.Entries = arguments.Skip(1).ToList();
        }

        internal string ResponseFilePath { get; private set; }

        internal IList<string> Entries { get; private set; }
    }
}
