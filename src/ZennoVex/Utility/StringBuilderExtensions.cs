using System.Text;
using System.Text.RegularExpressions;

namespace ZennoVex.Utility
{
    public static class StringBuilderExtensions
    {
        /// <summary>
        /// Indents every line that is not empty by the given number of levels of four spaces, in
        /// place.
        /// </summary>
        public static StringBuilder Indent(this StringBuilder builder, int levels)
        {
            string text = Regex.Replace(builder.ToString(), @"^(?=[^\r\n])", new string(' ', 4 * levels), RegexOptions.Multiline);
            return builder.Clear().Append(text);
        }
    }
}
