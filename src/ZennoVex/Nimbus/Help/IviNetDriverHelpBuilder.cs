/*
 * Builds the help topic tree of an IVI.NET driver from its assembly and passes it to the base
 * builder to write. BuildHelp appends topics grouped by kind in a fixed order: classes,
 * interfaces, structures, enums, exceptions, delegates. Every type topic uses the
 * namespace-qualified name as its id, and member topics use "Type.Member", so the links in a
 * type's member list point at its child topics.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Writes the help of an IVI.NET driver: a topic for the driver, each type of its assembly, and
    /// each method, property and event of the types.
    /// </summary>
    public class IviNetDriverHelpBuilder : DriverHelpBuilder
    {
        public IviNetDriverHelpBuilder(HelpFormats formats)
            : base(formats)
        {
        }

        public void BuildHelp(IviNetDriver driver, IviNetDriverHtmlTemplate template, string outputFolder, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned)
        {
            HelpTopic root = CreateDriverTopic(driver);
            IviNetAssembly assembly = driver.IviNet.Assembly;
            root.Children.AddRange(assembly.Classes.Select(t => CreateTypeTopic(t, "Class")));
            root.Children.AddRange(assembly.Interfaces.Select(t => CreateTypeTopic(t, "Interface")));
            root.Children.AddRange(assembly.Structs.Select(t => CreateTypeTopic(t, "Structure")));
            // Enums use the shared enum topic, with one name and summary row per member.
            root.Children.AddRange(assembly.Enums.Select(e => CreateEnumTopic(e.NamespaceQualifiedName, e.HelpSummary, e.Members.Select(m => new[] { m.Name, m.HelpSummary }))));
            root.Children.AddRange(assembly.Exceptions.Select(t => CreateTypeTopic(t, "Exception")));
            root.Children.AddRange(assembly.Delegates.Select(t => CreateTypeTopic(t, "Delegate")));
            Build(root, driver.IviNet.Version, driver.Vendor, template, outputFolder, help3OutputFolder, help3ContentFileBaseName, help3ContentWillBeSigned);
        }

        private static HelpTopic CreateTypeTopic(IviNetTypeMemberContainer type, string kind)
        {
            // Members come in the order methods, properties, events. The Cast lets the three lists
            // join as one sequence of the base type, and this one sequence drives both the list
            // items and the child topics, so both keep the same order.
            IEnumerable<IviNetTypeMember> members = type.Methods.Cast<IviNetTypeMember>().Concat(type.Properties).Concat(type.Events);
            var topic = new HelpTopic(type.NamespaceQualifiedName, type.NamespaceQualifiedName + " " + kind,
                new XElement("p", type.HelpSummary),
                new XElement("ul", members.Select(m => new XElement("li", HelpTopic.Link(type.NamespaceQualifiedName + "." + m.Name, m.Name + " " + GetKind(m))))));
            topic.Children.AddRange(members.Select(m => new HelpTopic(type.NamespaceQualifiedName + "." + m.Name, type.NamespaceQualifiedName + "." + m.Name + " " + GetKind(m),
                new XElement("p", m.HelpSummary),
                m is IviNetMethodAndPropertyBase && ((IviNetMethodAndPropertyBase)m).Parameters.Count > 0
                    ? CreateParameterTable(((IviNetMethodAndPropertyBase)m).Parameters.Select(p => new[] { p.Name, p.Type.NamespaceQualifiedName, p.Direction.ToString(), p.HelpSummary }))
                    : null,
                m is IviNetMethod && ((IviNetMethod)m).ReturnValueType != IviNetPrimitiveType.Void
                    ? new XElement("p", "Return value (" + ((IviNetMethod)m).ReturnValueType.NamespaceQualifiedName + "): " + ((IviNetMethod)m).ReturnValueHelpSummary)
                    : null)));
            return topic;
        }

        private static string GetKind(IviNetTypeMember member)
        {
            var method = member as IviNetMethod;
            // A method with IsConstructor set is a "Constructor". Anything that is neither a
            // method nor a property is an "Event", giving titles such as "Ns.Scope.Fetch Method".
            return method != null ? (method.IsConstructor ? "Constructor" : "Method") : member is IviNetProperty ? "Property" : "Event";
        }
    }
}
