/*
 * Build flattens a tree of HelpTopic objects, renders each topic into a page through
 * DriverHtmlTemplate.GetPage, and writes the pages into one folder per requested format. It then
 * writes that format's index files next to the pages. Derived builders first make the topics with
 * the static helpers, such as CreateDriverTopic, and then pass the root to Build. For Help3, Build
 * writes the pages first, because the package is zipped from the folder that holds them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Writes the help topics of a driver in each requested format:
    /// Help1, the topics and an HTML Help project (.hhp) with its contents file (.hhc) in
    /// output/Help1; Help2, the topics and a Help 2 collection definition (.HxC) with its file
    /// list (.HxF) and table of contents (.HxT) in output/Help2; Help3, the topics under
    /// output/help3 folder/help, packed into base name.mshc, and the media manifest base name.msha
    /// that names the package, or, for content that will be signed, the cabinet base name.cab that
    /// the build makes of the package and signs.
    /// </summary>
    public abstract class DriverHelpBuilder
    {
        /// <summary>
        /// The formats are fixed when the builder is made; Build tests each flag on its own.
        /// </summary>
        private readonly HelpFormats _formats;

        protected DriverHelpBuilder(HelpFormats formats)
        {
            _formats = formats;
        }

        /// <summary>The topic of the driver itself: its vendor and the versions of its flavours.</summary>
        internal static HelpTopic CreateDriverTopic(DriverBase driver)
        {
            // One pair per flavour. A flavour whose section is absent gets a null version and is
            // then left out of the list; a driver with only an IVI-COM section of version 1.2 gets
            // the single item "IVI-COM version 1.2".
            var versions = new[] { Tuple.Create("IVI-COM", driver.IviCom == null ? null : driver.IviCom.Version), Tuple.Create("IVI.NET", driver.IviNet == null ? null : driver.IviNet.Version), Tuple.Create("IVI-C", driver.IviC == null ? null : driver.IviC.Version) };
            // Named apart from the driver's types, of which one may share the driver's name.
            return new HelpTopic(driver.Name + ".Overview", driver.Name,
                new XElement("p", "Vendor: " + driver.Vendor),
                new XElement("ul", versions.Where(v => v.Item2 != null).Select(v => new XElement("li", v.Item1 + " version " + v.Item2))));
        }

        /// <summary>The topic of an enumeration: its summary and a table of its members, each given as name and description.</summary>
        internal static HelpTopic CreateEnumTopic(string name, string summary, IEnumerable<string[]> members)
        {
            // Each member array becomes one row with one cell per string. Unlike
            // CreateParameterTable, there is no header row, and no members give an empty table.
            return new HelpTopic(name, name + " Enumeration",
                new XElement("p", summary),
                new XElement("table", members.Select(m => new XElement("tr", m.Select(cell => new XElement("td", cell))))));
        }

        /// <summary>A table of parameters, each given as name, type, direction and description.</summary>
        internal static XElement CreateParameterTable(IEnumerable<string[]> parameters)
        {
            // The header row comes first; each parameter row has as many cells as its array holds.
            return new XElement("table",
                new XElement("tr", new[] { "Name", "Type", "Direction", "Description" }.Select(h => new XElement("th", h))),
                parameters.Select(p => new XElement("tr", p.Select(cell => new XElement("td", cell)))));
        }

        internal void Build(HelpTopic root, Version version, string brand, DriverHtmlTemplate template, string outputFolder, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned)
        {
            // Depth-first order, listed once. This order sets the Help1 [FILES] list and the Help2
            // file list.
            List<HelpTopic> topics = root.SelfAndDescendants().ToList();
            // The root's title names every index file, for example Foo.hhp and Foo.hhc for the
            // title Foo. Topic pages use their own FileName.
            string baseName = root.Title;

            if ((_formats & HelpFormats.Help1) != 0)
            {
                string folder = WriteTopics(topics, template, Path.Combine(outputFolder, "Help1"));
                // The project compiles to base name.chm, opens on the root topic and lists every
                // topic file, one per line.
                File.WriteAllText(Path.Combine(folder, baseName + ".hhp"), string.Format(
                    "[OPTIONS]\r\nCompiled file={0}.chm\r\nContents file={0}.hhc\r\nDefault topic={1}\r\nTitle={2}\r\nLanguage=0x409 English (United States)\r\n\r\n[FILES]\r\n{3}\r\n",
                    baseName, root.FileName, root.Title, string.Join("\r\n", topics.Select(t => t.FileName))));
                var contents = new StringBuilder("<!DOCTYPE HTML PUBLIC \"-//IETF//DTD HTML//EN\">\r\n<HTML>\r\n<BODY>\r\n");
                // The root goes in as a one-element array, so it is the only top-level entry, with
                // everything else nested below it.
                WriteHelp1Contents(contents, new[] { root });
                File.WriteAllText(Path.Combine(folder, baseName + ".hhc"), contents.Append("</BODY>\r\n</HTML>\r\n").ToString());
            }

            if ((_formats & HelpFormats.Help2) != 0)
            {
                string folder = WriteTopics(topics, template, Path.Combine(outputFolder, "Help2"));
                new XDocument(new XElement("HelpCollection", new XAttribute("DTDVersion", "1.0"), new XAttribute("FileVersion", version), new XAttribute("LangId", "1033"), new XAttribute("Title", root.Title), new XAttribute("Copyright", brand),
                    new XElement("CompilerOptions", new XAttribute("OutputFile", baseName + ".chm"), new XAttribute("CreateFullTextIndex", "Yes"),
                        new XElement("IncludeFile", new XAttribute("File", baseName + ".HxF"))),
                    new XElement("TOCDef", new XAttribute("File", baseName + ".HxT")))).Save(Path.Combine(folder, baseName + ".HxC"));
                new XDocument(new XElement("HelpFileList", new XAttribute("DTDVersion", "1.0"),
                    topics.Select(t => new XElement("File", new XAttribute("Url", t.FileName))))).Save(Path.Combine(folder, baseName + ".HxF"));
                // The whole tree is nested under one root node by CreateHelp2TocNode's recursion.
                new XDocument(new XElement("HelpTOC", new XAttribute("DTDVersion", "1.0"), CreateHelp2TocNode(root))).Save(Path.Combine(folder, baseName + ".HxT"));
            }

            if ((_formats & HelpFormats.Help3) != 0)
            {
                // Path.Combine returns help3OutputFolder as it is when that path is absolute.
                string folder = Path.Combine(outputFolder, help3OutputFolder);
                // The pages go in the help subfolder, the folder that is zipped below.
                WriteTopics(topics, template, Path.Combine(folder, "help"));
                using (var package = new Ionic.Zip.ZipFile())
                {
                    package.AddDirectory(Path.Combine(folder, "help"));
                    package.Save(Path.Combine(folder, help3ContentFileBaseName + ".mshc"));
                }
                // The .mshc is always written, but the manifest names the .cab when the content
                // will be signed; with base name MyDriver and signing, it links MyDriver.cab.
                string packageFile = help3ContentFileBaseName + (help3ContentWillBeSigned ? ".cab" : ".mshc");
                XNamespace xhtml = "http://www.w3.org/1999/xhtml";
                // Helper that makes a span in the XHTML namespace, tagged with the given class.
                Func<string, string, XElement> span = (cls, text) => new XElement(xhtml + "span", new XAttribute("class", cls), text);
                // The brand fills both the vendor and the brand spans. The link's text and href
                // are the same package file name.
                new XDocument(new XElement(xhtml + "html", new XElement(xhtml + "head", new XElement(xhtml + "title", root.Title)),
                    new XElement(xhtml + "body", new XAttribute("class", "vendor-book"),
                        new XElement(xhtml + "div", new XAttribute("class", "details"),
                            span("vendor", brand), span("brand", brand), span("product", root.Title), span("version", version.ToString()), span("locale", "en-us"), span("name", root.Title + " Help")),
                        new XElement(xhtml + "div", new XAttribute("class", "package-list"),
                            new XElement(xhtml + "div", new XAttribute("class", "package"),
                                span("name", help3ContentFileBaseName),
                                new XElement(xhtml + "a", new XAttribute("class", "current-link"), new XAttribute("href", packageFile), packageFile))))))
                    .Save(Path.Combine(folder, help3ContentFileBaseName + ".msha"));
            }
        }

        private static string WriteTopics(IEnumerable<HelpTopic> topics, DriverHtmlTemplate template, string folder)
        {
            // Does nothing if the folder exists; pages already there are overwritten.
            Directory.CreateDirectory(folder);
            foreach (HelpTopic topic in topics)
            {
                // Two topics with the same FileName write the same file, so the later page takes
                // its place.
                File.WriteAllText(Path.Combine(folder, topic.FileName), template.GetPage(topic));
            }
            return folder;
        }

        private static void WriteHelp1Contents(StringBuilder contents, IEnumerable<HelpTopic> topics)
        {
            contents.Append("<UL>\r\n");
            foreach (HelpTopic topic in topics)
            {
                // The title is passed as XText so its &, < and > are escaped before it is put into
                // the value attribute.
                contents.AppendFormat("<LI><OBJECT type=\"text/sitemap\"><param name=\"Name\" value=\"{0}\"><param name=\"Local\" value=\"{1}\"></OBJECT>\r\n", new XText(topic.Title), topic.FileName);
                // Only topics with children open a nested list, so leaves add no empty <UL>.
                if (topic.Children.Count > 0)
                {
                    WriteHelp1Contents(contents, topic.Children);
                }
            }
            contents.Append("</UL>\r\n");
        }

        private static XElement CreateHelp2TocNode(HelpTopic topic)
        {
            // Each child becomes a nested node, so the TOC mirrors the topic tree.
            return new XElement("HelpTOCNode", new XAttribute("Title", topic.Title), new XAttribute("Url", topic.FileName), topic.Children.Select(CreateHelp2TocNode));
        }
    }
}
