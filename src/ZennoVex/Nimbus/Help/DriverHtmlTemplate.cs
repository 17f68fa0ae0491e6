using System.IO;
using System.Xml.Linq;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// The page every help topic is written into: an XHTML file with the placeholders {Title} and
    /// {Body}.
    /// </summary>
    public abstract class DriverHtmlTemplate
    {
        private readonly string _text;

        protected DriverHtmlTemplate(string templatePath)
        {
            _text = File.ReadAllText(templatePath);
        }

        internal string GetPage(HelpTopic topic)
        {
            return _text.Replace("{Title}", new XText(topic.Title).ToString()).Replace("{Body}", topic.Body.ToString());
        }
    }
}
