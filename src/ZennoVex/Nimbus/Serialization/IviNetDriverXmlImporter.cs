/*
 * Builds an IVI.NET driver from its project XML: shared driver fields first, then the Assembly of
 * the IviNet section when present. Interfaces are read before classes because a class's implements
 * list is resolved against them and the inherent IIviDriver. Every other type name, for returns
 * and parameters, is kept as an unresolved IviNetType holding only its text. Interfaces, classes,
 * structs, exceptions and delegates share one container reader for name, summary, methods,
 * properties and events, and one member reader that ties each member to its parent.
 */
using System.Linq;
using System.Xml.Linq;
using ZennoVex.Nimbus.IviNet;

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Reads the project file of an IVI.NET driver. Its IviNet section holds an Assembly (name) with
    /// Class (driverNode, implements: interface names separated by ';'), Interface (root), Struct,
    /// Exception, Delegate and Enum elements, each named by its namespace-qualified name. Types hold
    /// Method (constructor, returns, returnsSummary), Property and Event elements, methods and
    /// properties Parameter (type, direction) elements; enums hold Member elements. Every item has a
    /// summary. Parameter and return types are namespace-qualified names, arrays ending in [].
    /// </summary>
    public class IviNetDriverXmlImporter
    {
        public IviNetDriver Import(string xml)
        {
            var driver = new IviNetDriver();
            XElement root = XmlImporter.ReadDriver(xml, driver);
            XElement assembly = root.Element("IviNet") == null ? null : root.Element("IviNet").Element("Assembly");
            if (assembly != null)
            {
                // The IIviDriver a class may implement is the one supplied by the driver's own
                // type cache.
                driver.IviNet.Assembly = ReadAssembly(assembly, driver.IviNetTypeCache.InherentTypes);
            }
            return driver;
        }

        private static IviNetAssembly ReadAssembly(XElement element, IviNetInherentTypes inherentTypes)
        {
            var assembly = new IviNetAssembly { Name = (string)element.Attribute("name") };
            // Interfaces must be read first, since the dictionary built from them resolves
            // implements; two equal qualified names there make that dictionary throw.
            assembly.Interfaces.AddRange(element.Elements("Interface").Select(e => ReadContainer(new IviNetInterface { IsRootInterface = (bool?)e.Attribute("root") ?? false }, e)));
            // A class implements the assembly's own interfaces or the inherent ones, by name.
            var interfaces = assembly.Interfaces.Concat(new[] { inherentTypes.IIviDriver }).ToDictionary(i => i.NamespaceQualifiedName);
            foreach (XElement e in element.Elements("Class"))
            {
                var cls = ReadContainer(new IviNetClass { IsDriverNode = (bool?)e.Attribute("driverNode") ?? false }, e);
                string implements = (string)e.Attribute("implements");
                if (implements != null)
                {
                    // Names are split on ';' and trimmed, e.g. "N.IA; N.IB" looks up N.IA and
                    // N.IB; an unlisted name, or the empty entry a trailing ';' leaves, throws
                    // KeyNotFoundException.
                    cls.ImplementedInterfaces.AddRange(implements.Split(';').Select(name => interfaces[name.Trim()]));
                }
                assembly.Classes.Add(cls);
            }
            assembly.Structs.AddRange(element.Elements("Struct").Select(e => ReadContainer(new IviNetStruct(), e)));
            assembly.Exceptions.AddRange(element.Elements("Exception").Select(e => ReadContainer(new IviNetException(), e)));
            assembly.Delegates.AddRange(element.Elements("Delegate").Select(e => ReadContainer(new IviNetDelegate(), e)));
            foreach (XElement e in element.Elements("Enum"))
            {
                // Enums are not member containers: only their qualified name, summary and members
                // are read, and members get no parent.
                var enm = new IviNetEnum { NamespaceQualifiedName = (string)e.Attribute("name"), HelpSummary = XmlImporter.ReadSummary(e) };
                enm.Members.AddRange(e.Elements("Member").Select(m => new IviNetEnumMember { Name = (string)m.Attribute("name"), HelpSummary = XmlImporter.ReadSummary(m) }));
                assembly.Enums.Add(enm);
            }
            return assembly;
        }

        /// <summary>
        /// Fills the given instance in place and returns it typed as T, so callers can create and
        /// read a container inside one Select.
        /// </summary>
        private static T ReadContainer<T>(T type, XElement element) where T : IviNetTypeMemberContainer
        {
            type.NamespaceQualifiedName = (string)element.Attribute("name");
            type.HelpSummary = XmlImporter.ReadSummary(element);
            foreach (XElement e in element.Elements("Method"))
            {
                // A missing returns, or one equal to Void's qualified name, maps to the shared
                // Void object; any other text becomes a fresh IviNetType, so two methods returning
                // the same type hold separate objects with equal names.
                string returns = (string)e.Attribute("returns");
                var method = ReadMember(new IviNetMethod
                {
                    IsConstructor = (bool?)e.Attribute("constructor") ?? false,
                    ReturnValueType = returns == null || returns == IviNetPrimitiveType.Void.NamespaceQualifiedName ? IviNetPrimitiveType.Void : new IviNetType { NamespaceQualifiedName = returns },
                    ReturnValueHelpSummary = (string)e.Attribute("returnsSummary") ?? string.Empty,
                }, type, e);
                ReadParameters(method, e);
                type.Methods.Add(method);
            }
            foreach (XElement e in element.Elements("Property"))
            {
                var property = ReadMember(new IviNetProperty(), type, e);
                ReadParameters(property, e);
                type.Properties.Add(property);
            }
            // Events take name, summary and parent only; Parameter children under an Event are not
            // read.
            type.Events.AddRange(element.Elements("Event").Select(e => ReadMember(new IviNetEvent(), type, e)));
            return type;
        }

        /// <summary>
        /// Sets the parent to the container being read, so each member refers back to the class,
        /// interface, struct, exception or delegate that lists it.
        /// </summary>
        private static TMember ReadMember<TMember>(TMember member, IviNetTypeMemberContainer parentType, XElement element) where TMember : IviNetTypeMember
        {
            member.Name = (string)element.Attribute("name");
            member.HelpSummary = XmlImporter.ReadSummary(element);
            member.ParentType = parentType;
            return member;
        }

        private static void ReadParameters(IviNetMethodAndPropertyBase member, XElement element)
        {
            foreach (XElement p in element.Elements("Parameter"))
            {
                // Type stays the unresolved name text; direction defaults to In and otherwise must
                // match a ParameterDirection name exactly, e.g. InOut.
                member.Parameters.Add(new IviNetParameter
                {
                    Name = (string)p.Attribute("name"), HelpSummary = XmlImporter.ReadSummary(p),
                    Type = new IviNetType { NamespaceQualifiedName = (string)p.Attribute("type") },
                    Direction = XmlImporter.ReadEnum(p, "direction", ParameterDirection.In),
                });
            }
        }
    }
}
