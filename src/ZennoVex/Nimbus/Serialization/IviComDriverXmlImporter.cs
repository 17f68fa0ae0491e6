/*
 * Builds an IVI-COM driver from its project XML: the shared driver fields come first, then the
 * TypeLibrary when the IviCom section has one. A first pass registers every interface and enum by
 * name in a dictionary seeded with the primitive types. A second pass fills interface bases,
 * methods, properties and parameters, resolving type names through that dictionary, and classes
 * come last because each names a default interface. Names must be unique across primitives,
 * interfaces and enums, since each dictionary insert rejects a repeat.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.Serialization
{
    /// <summary>
    /// Reads the project file of an IVI-COM driver. Its IviCom section holds a TypeLibrary (name,
    /// assemblyName, rootClass) with Class (name, defaultInterface), Interface (name, base) and Enum
    /// elements; interfaces hold Method (returns, returnsArray, returnsSummary) and Property (type,
    /// array, access) elements, both with Parameter (type, array, direction) elements; enums hold
    /// Member elements. Every item has a name and a summary. Types are named by the primitive names
    /// (Boolean, Double, Int16, Int32, String, Void) or by the name of an interface or enum of the
    /// library, and resolved once the library is read.
    /// </summary>
    public class IviComDriverXmlImporter
    {
        public IviComDriver Import(string xml)
        {
            var driver = new IviComDriver();
            XElement root = XmlImporter.ReadDriver(xml, driver);
            // A missing IviCom element or TypeLibrary child leaves TypeLib unset; when the section
            // exists, ReadDriver has already created driver.IviCom, so the assignment below has a
            // section to write to.
            XElement typeLibrary = root.Element("IviCom") == null ? null : root.Element("IviCom").Element("TypeLibrary");
            if (typeLibrary != null)
            {
                driver.IviCom.TypeLib = ReadTypeLibrary(typeLibrary);
            }
            return driver;
        }

        private static IviComTypeLibrary ReadTypeLibrary(XElement element)
        {
            string libraryName = (string)element.Attribute("name");
            var typeLib = new IviComTypeLibrary { AssemblyName = (string)element.Attribute("assemblyName") };
            // Keyed by bare name, so a later interface or enum called Int32, Void or any name
            // already taken makes Add throw.
            var types = new IviComType[] { IviComPrimitiveType.Void, IviComPrimitiveType.Boolean, IviComPrimitiveType.Double, IviComPrimitiveType.Int16, IviComPrimitiveType.Int32, IviComPrimitiveType.String }
                .ToDictionary(t => t.Name);

            // Registering all interfaces and enums before any member is read lets a method,
            // property or base name a type declared further down the file.
            foreach (XElement e in element.Elements("Interface"))
            {
                // The qualified name joins library and type name, e.g. library Lib and interface
                // IFoo give Lib.IFoo; a missing library name gives .IFoo.
                var intf = new IviComInterface { Name = (string)e.Attribute("name"), NamespaceQualifiedName = libraryName + "." + (string)e.Attribute("name"), HelpSummary = XmlImporter.ReadSummary(e), ParentTypeLibrary = typeLib };
                typeLib.Interfaces.Add(intf);
                types.Add(intf.Name, intf);
            }
            foreach (XElement e in element.Elements("Enum"))
            {
                var enm = new IviComEnum { Name = (string)e.Attribute("name"), NamespaceQualifiedName = libraryName + "." + (string)e.Attribute("name"), HelpSummary = XmlImporter.ReadSummary(e) };
                enm.Members.AddRange(e.Elements("Member").Select(m => new IviComEnumMember { Name = (string)m.Attribute("name"), HelpSummary = XmlImporter.ReadSummary(m) }));
                typeLib.Enums.Add(enm);
                types.Add(enm.Name, enm);
            }

            foreach (XElement e in element.Elements("Interface"))
            {
                // Finds the object the first pass created for this element, so members attach to
                // the instance already in typeLib.Interfaces.
                var intf = (IviComInterface)types[(string)e.Attribute("name")];
                if (e.Attribute("base") != null)
                {
                    // A base naming an enum or primitive fails this cast with
                    // InvalidCastException.
                    intf.BaseInterface = (IviComInterface)FindType(types, (string)e.Attribute("base"));
                }
                foreach (XElement m in e.Elements("Method"))
                {
                    // Absent attributes default: returns to Void, returnsArray to false,
                    // returnsSummary to empty; returnsArray text that is not a valid xs:boolean
                    // throws FormatException.
                    var method = new IviComMethod
                    {
                        Name = (string)m.Attribute("name"), HelpSummary = XmlImporter.ReadSummary(m),
                        ReturnValueType = FindType(types, (string)m.Attribute("returns") ?? "Void"),
                        ReturnValueIsArray = (bool?)m.Attribute("returnsArray") ?? false,
                        ReturnValueHelpSummary = (string)m.Attribute("returnsSummary") ?? string.Empty,
                    };
                    method.Parameters.AddRange(ReadParameters(m, types));
                    intf.Methods.Add(method);
                }
                foreach (XElement p in e.Elements("Property"))
                {
                    // access defaults to ReadWrite; Enum.Parse is case-sensitive, so an unknown or
                    // differently cased value throws.
                    var property = new IviComProperty
                    {
                        Name = (string)p.Attribute("name"), HelpSummary = XmlImporter.ReadSummary(p), ParentType = intf,
                        Type = FindType(types, (string)p.Attribute("type")), IsArray = (bool?)p.Attribute("array") ?? false,
                        Access = XmlImporter.ReadEnum(p, "access", PropertyAccess.ReadWrite),
                    };
                    property.Parameters.AddRange(ReadParameters(p, types));
                    intf.Properties.Add(property);
                }
            }

            // Classes never enter the type dictionary, so no member or base can name a class.
            foreach (XElement e in element.Elements("Class"))
            {
                typeLib.Classes.Add(new IviComClass
                {
                    Name = (string)e.Attribute("name"), NamespaceQualifiedName = libraryName + "." + (string)e.Attribute("name"), HelpSummary = XmlImporter.ReadSummary(e),
                    DefaultInterface = (IviComInterface)FindType(types, (string)e.Attribute("defaultInterface")),
                });
            }
            // RootClass is null when rootClass is absent or matches no class; with duplicate names
            // the first class read wins.
            typeLib.RootClass = typeLib.Classes.FirstOrDefault(c => c.Name == (string)element.Attribute("rootClass"));
            return typeLib;
        }

        private static IEnumerable<IviComParameter> ReadParameters(XElement member, Dictionary<string, IviComType> types)
        {
            // ToList resolves every parameter type now, so an unknown type fails while the library
            // is read.
            return member.Elements("Parameter").Select(p => new IviComParameter
            {
                Name = (string)p.Attribute("name"), HelpSummary = XmlImporter.ReadSummary(p),
                Type = FindType(types, (string)p.Attribute("type")), IsArray = (bool?)p.Attribute("array") ?? false,
                Direction = XmlImporter.ReadEnum(p, "direction", ParameterDirection.In),
            }).ToList();
        }

        /// <summary>
        /// The indexer throws KeyNotFoundException for an unknown name and ArgumentNullException
        /// when the attribute was absent, e.g. a Property with no type attribute.
        /// </summary>
        private static IviComType FindType(Dictionary<string, IviComType> types, string name)
        {
            return types[name];
        }
    }
}
