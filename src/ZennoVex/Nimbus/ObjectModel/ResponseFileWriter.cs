using System.Linq;
using System.Text;

namespace ZennoVex.Nimbus.ObjectModel
{
    /// <summary>
    /// Writes a response file: one entry a line, in quotes when it holds white space or quotes, with
    /// its quotes escaped.
    /// </summary>
    internal class ResponseFileWriter
    {
        private readonly ResponseFileArguments arguments;

        internal ResponseFileWriter(ResponseFileArguments arguments)
        {
            this.arguments = arguments;
        }

        internal string GetContent()
        {
            var content = new StringBuilder();
            foreach (string entry in this.arguments.Entries)
            {
                content.AppendLine(entry.Any(c => char.IsWhiteSpace(c) || c == '"') ? "\"" + entry.Replace("\"", "\\\"") + "\"" : entry);
            }
            return content.ToString();
        }
    }
}
