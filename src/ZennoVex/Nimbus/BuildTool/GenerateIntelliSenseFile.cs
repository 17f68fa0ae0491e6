/*
 * Writes a Visual Studio IntelliSense XML documentation file for the driver loaded by the base
 * task. InternalExecute chooses a path by DriverKind. IVI.NET drivers are serialized whole by
 * IviNetXmlExporter. IVI-COM type libraries are walked here and written through an XmlWriter into
 * a doc element that holds an assembly name and a members list. Each class, interface, enum, enum
 * member, interface method and property becomes one member element. Its name attribute is a prefix
 * resource, then the qualified name and, for methods and indexed properties, a parameter signature
 * from PrimaryInteropAssemblyDocumentation.
 */
using Microsoft.Build.Framework;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Utility;
using System;
using System.IO;
using System.Text;
using System.Xml;

namespace ZennoVex.Nimbus.BuildTool
{
    public sealed class GenerateIntelliSenseFile : ObjectModelTask
    {
        [Required]
        public string OutputFilePath { get; set; }

        /// <summary>
        /// Returning false makes the base Execute log a high-importance skip message and report
        /// success when the project file is missing, instead of logging an error.
        /// </summary>
        protected override bool AlwaysErrorIfNimbusProjectFileDoesNotExist { get { return false; } }

        protected override bool InternalExecute()
        {
            Log.LogMessage(MessageImportance.High, Resources.Generating_Visual_Studio_Intellisense_file___0___, OutputFilePath);
            // Only IVI-COM and IVI.NET are handled here, so an IviC project passes the base
            // extension check and then ends in the exception below.
            if (DriverKind == DriverKind.IviCom) return GenerateIviComIntelliSenseFile();
            if (DriverKind == DriverKind.IviNet) return GenerateIviNetIntelliSenseFile();
            throw new InvalidOperationException(
                        string.Format(Resources.Unknown_DriverKind_0_, DriverKind.ToString()));
        }

        private bool GenerateIviNetIntelliSenseFile()
        {
            OutputFilePath.EnsureContainingFolderExists();
            using (StartStopwatch())
            {
                // The cast relies on the IviNet check in InternalExecute. Driver is a Lazy value,
                // so if this is its first access, loading the project file also falls inside the
                // timed block.
                var exporter = new IviNetXmlExporter((IviNet.IviNetDriver)Driver);
                var text = exporter.ToXmlString();
                File.WriteAllText(OutputFilePath, text);
            }
            return true;
        }

        private bool GenerateIviComIntelliSenseFile()
        {
            // File.WriteAllText does not create missing directories, so the output folder is
            // created first.
            Path.GetDirectoryName(OutputFilePath).EnsureExists();
            // Reading Driver here triggers the lazy load of the project file if it has not
            // happened yet; a null TypeLib is rejected inside GetFileContent.
            var text = GetFileContent(Driver.IviCom.TypeLib);
            File.WriteAllText(OutputFilePath, text);
            return true;
        }

        private string GetFileContent(IviComTypeLibrary typeLib)
        {
            // A null type library is rejected before any XML is produced; the resource string is
            // passed as the parameter name.
            if (typeLib == null) throw new ArgumentNullException(Resources.typeLib);

            // Output uses four-space indents and no XML declaration. Because the writer targets a
            // StringBuilder, the Encoding setting does not change the text, and File.WriteAllText
            // later writes it as UTF-8.
            var settings = new XmlWriterSettings
            {
                Indent = true,
                IndentChars = "    ",
                Encoding = Encoding.UTF8,
                OmitXmlDeclaration = true,
            };
            var builder = new StringBuilder();
            // Disposing the writer flushes it and closes open elements, so the builder is read
            // only after the using block ends.
            using (var writer = XmlWriter.Create(builder, settings))
            {
                WriteDocument(writer, typeLib);
            }
            return builder.ToString();
        }

        private static void WriteDocument(XmlWriter writer, IviComTypeLibrary typeLib)
        {
            writer.WriteStartElement(Resources.doc);
            WriteAssembly(writer, typeLib);
            // The assembly element comes before members, both as children of the single root
            // element.
            WriteMembers(writer, typeLib);
            writer.WriteEndElement();
        }

        private static void WriteAssembly(XmlWriter writer, IviComTypeLibrary typeLib)
        {
            writer.WriteStartElement(Resources.assembly);
            writer.WriteElementString(Resources.name, typeLib.AssemblyName);
            writer.WriteEndElement();
        }

        private static void WriteMembers(XmlWriter writer, IviComTypeLibrary typeLib)
        {
            // Classes are written first, then interfaces, then enums. Each interface's methods and
            // properties, and each enum's values, follow directly after that type's own entry.
            writer.WriteStartElement(Resources.members);

            foreach (var cls in typeLib.Classes)
            {
                WriteClass(writer, cls);
            }

            foreach (var intf in typeLib.Interfaces)
            {
                WriteInterface(writer, intf);
            }

            foreach (var enm in typeLib.Enums)
            {
                WriteEnum(writer, enm);
            }

            writer.WriteEndElement();
        }

        private static void WriteClass(XmlWriter writer, IviComClass cls)
        {
            writer.WriteStartElement(Resources.member);
            // Class entries carry only a summary. The name is Resources.P followed by the
            // namespace-qualified class name.
            writer.WriteAttributeString(Resources.name, Resources.P + cls.NamespaceQualifiedName);
            writer.WriteElementString(Resources.summary, cls.HelpSummary);
            writer.WriteEndElement();
        }

        private static void WriteEnum(XmlWriter writer, IviComEnum enm)
        {
            writer.WriteStartElement(Resources.member);
            writer.WriteAttributeString(Resources.name, Resources.P + enm.NamespaceQualifiedName);
            writer.WriteElementString(Resources.summary, enm.HelpSummary);
            writer.WriteEndElement();

            // Enum values are written after the enum's element is closed, so they are sibling
            // member elements, not children.
            foreach (var member in enm.Members)
            {
                WriteEnumMember(writer, enm, member);
            }
        }

        private static void WriteEnumMember(XmlWriter writer, IviComEnum enm, IviComEnumMember member)
        {
            writer.WriteStartElement(Resources.member);
            // For an enum value the name is Resources.F, then the qualified enum name,
            // Resources.dot and the value's Name.
            writer.WriteAttributeString(Resources.name, Resources.F + enm.NamespaceQualifiedName + Resources.dot + member.Name);
            writer.WriteElementString(Resources.summary, member.HelpSummary);
            writer.WriteEndElement();
        }

        private static void WriteInterface(XmlWriter writer, IviComInterface intf)
        {
            writer.WriteStartElement(Resources.member);
            writer.WriteAttributeString(Resources.name, Resources.P + intf.NamespaceQualifiedName);
            writer.WriteElementString(Resources.summary, intf.HelpSummary);
            writer.WriteEndElement();

            // The same interface is passed twice. The first argument is where members are read
            // from, and the second is whose name prefixes each member id.
            WriteInterfaceMembers(writer, intf, intf);
        }

        private static void WriteInterfaceMembers(XmlWriter writer, IviComInterface intf, IviComInterface derivedIntf)
        {
            // The recursion reaches the root of the BaseInterface chain before writing anything,
            // so inherited members come first, all named under derivedIntf. For C deriving from B,
            // deriving from A, writing C emits A's methods and properties, then B's, then C's,
            // each as members of C.
            if (intf.BaseInterface != null) WriteInterfaceMembers(writer, intf.BaseInterface, derivedIntf);

            foreach (var meth in intf.Methods)
            {
                WriteMethod(writer, derivedIntf, meth);
            }

            foreach (var prop in intf.Properties)
            {
                WriteProperty(writer, derivedIntf, prop);
            }
        }

        private static void WriteMethod(XmlWriter writer, IviComInterface intf, IviComMethod meth)
        {
            writer.WriteStartElement(Resources.member);
            // The name is Resources.M, the qualified interface name, Resources.dot, the method
            // name and the parameter signature, so overloads get distinct entries.
            writer.WriteAttributeString(Resources.name, Resources.M + intf.NamespaceQualifiedName + Resources.dot + meth.Name + PrimaryInteropAssemblyDocumentation.GetMethodParametersSignature(meth));
            writer.WriteElementString(Resources.summary, meth.HelpSummary);

            foreach (var param in meth.Parameters)
            {
                WriteParameter(writer, param);
            }

            // The return type is compared by reference to the shared Void instance; any other
            // return type gets a returns element.
            if (!ReferenceEquals(meth.ReturnValueType, IviComPrimitiveType.Void))
            {
                writer.WriteElementString(Resources.returns, meth.ReturnValueHelpSummary);
            }

            writer.WriteEndElement();
        }

        private static void WriteProperty(XmlWriter writer, IviComInterface intf, IviComProperty prop)
        {
            WritePropertyMember(writer, intf, prop);

            // Every property gets the plain member entry above. Only properties with at least one
            // parameter also get getter and setter method entries, each gated by IsReadable or
            // IsWritable.
            if (prop.Parameters.Count > 0)
            {
                // Indexed property

                if (prop.IsReadable)
                {
                    WritePropertyGetterMember(writer, intf, prop);
                }
                if (prop.IsWritable)
                {
                    WritePropertySetterMember(writer, intf, prop);
                }
            }
        }

        private static void WritePropertyMember(XmlWriter writer, IviComInterface intf, IviComProperty prop)
        {
            writer.WriteStartElement(Resources.member);
            // Property entries use the lower-case Resources.p prefix, with the index-parameter
            // signature appended (used for indexed properties).
            writer.WriteAttributeString(Resources.name, Resources.p + intf.NamespaceQualifiedName + Resources.dot + prop.Name + PrimaryInteropAssemblyDocumentation.GetPropertyIndexParametersSignature(prop));
            writer.WriteElementString(Resources.summary, prop.HelpSummary);

            foreach (var param in prop.Parameters)
            {
                WriteParameter(writer, param);
            }

            writer.WriteEndElement();
        }

        private static void WritePropertyGetterMember(XmlWriter writer, IviComInterface intf, IviComProperty prop)
        {
            writer.WriteStartElement(Resources.member);
            // The getter name puts Resources.dot_get_ between the interface and property names.
            // The property summary is reused below as the returns text.
            writer.WriteAttributeString(Resources.name, Resources.M + intf.NamespaceQualifiedName + Resources.dot_get_ + prop.Name + PrimaryInteropAssemblyDocumentation.GetPropertyGetterParametersSignature(prop));
            writer.WriteElementString(Resources.summary, prop.HelpSummary);

            foreach (var param in prop.Parameters)
            {
                WriteParameter(writer, param);
            }

            writer.WriteElementString(Resources.returns, prop.HelpSummary);

            writer.WriteEndElement();
        }

        private static void WritePropertySetterMember(XmlWriter writer, IviComInterface intf, IviComProperty prop)
        {
            writer.WriteStartElement(Resources.member);
            writer.WriteAttributeString(Resources.name, Resources.M + intf.NamespaceQualifiedName + Resources.dot_set_ + prop.Name + PrimaryInteropAssemblyDocumentation.GetPropertySetterParametersSignature(prop));
            writer.WriteElementString(Resources.summary, prop.HelpSummary);

            foreach (var param in prop.Parameters)
            {
                WriteParameter(writer, param);
            }

            // After the index parameters, the setter gets one more param, named by Resources.value
            // and described by the property's summary.
            WriteParameter(writer, Resources.value, prop.HelpSummary);

            writer.WriteEndElement();
        }

        private static void WriteParameter(XmlWriter writer, IviComParameter param)
        {
            // This forwards to the string overload so real parameters and the setter's extra value
            // parameter share one format.
            WriteParameter(writer, param.Name, param.HelpSummary);
        }

        private static void WriteParameter(XmlWriter writer, string name, string helpSummary)
        {
            writer.WriteStartElement(Resources.param);
            writer.WriteAttributeString(Resources.name, name);
            // WriteString escapes markup characters in the summary text.
            writer.WriteString(helpSummary);
            writer.WriteEndElement();
        }
    }
}
