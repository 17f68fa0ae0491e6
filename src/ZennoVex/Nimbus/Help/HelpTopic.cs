using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// One help topic: its file name, title, XHTML body and the topics below it in the contents.
    /// </summary>
    internal class HelpTopic
    {
        internal HelpTopic(string name, string title, params object[] body)
        {
            FileName = FileNameOf(name);
            Title = title;
            Body = new XElement("div", new XAttribute("class", "topic"), body);
            Children = new List<HelpTopic>();
        }

        internal string FileName { get; private set; }

        internal string Title { get; private set; }

        internal XElement Body { get; private set; }

        internal List<HelpTopic> Children { get; private set; }

        /// <summary>This topic, then those below it, depth first.</summary>
        internal IEnumerable<HelpTopic> SelfAndDescendants()
        {
            return new[] { this }.Concat(Children.SelectMany(c => c.SelfAndDescendants()));
        }

        /// <summary>The topic file of an item: its name with what a file name cannot hold replaced.</summary>
        internal static string FileNameOf(string name)
        {
            return Regex.Replace(name, @"[^A-Za-z0-9._-]", "_") + ".htm";
        }

        /// <summary>A link to the topic of the named item.</summary>
        internal static XElement Link(string name, string text)
        {
            return new XElement("a", new XAttribute("href", FileNameOf(name)), text);
        }
    }
}
