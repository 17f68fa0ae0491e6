/*
 * Builds the help topic tree of an IVI-COM driver from its type library and hands it to the base
 * builder to write. BuildHelp starts from the driver topic and appends one child per class,
 * interface and enum, in library order, then calls Build with the section version and the vendor.
 * Each interface topic carries its own method and property topics as children. Their ids have the
 * form "Interface.Member", so the links in the interface page's member list point at them.
 */
using System.Linq;
using System.Xml.Linq;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.Help
{
    /// <summary>
    /// Writes the help of an IVI-COM driver: a topic for the driver, each class, interface and enum
    /// of its type library, and each method and property of the interfaces.
    /// </summary>
    public class IviComDriverHelpBuilder : DriverHelpBuilder
    {
        public IviComDriverHelpBuilder(HelpFormats formats)
            : base(formats)
        {
        }

        public void BuildHelp(IviComDriver driver, IviComDriverHtmlTemplate template, string outputFolder, string help3OutputFolder, string help3ContentFileBaseName, bool help3ContentWillBeSigned)
        {
            // The root topic comes from the base builder; every topic made below is added under it
            // before Build writes the tree.
            HelpTopic root = CreateDriverTopic(driver);
            IviComTypeLibrary typeLib = driver.IviCom.TypeLib;
            // A class topic links to its default interface by that interface's Name, which is also
            // the id of the interface topic. Each class needs a non-null DefaultInterface here,
            // since it is read without a check.
            root.Children.AddRange(typeLib.Classes.Select(c => new HelpTopic(c.Name, c.Name + " Class",
                new XElement("p", c.HelpSummary),
                new XElement("p", "Default interface: ", HelpTopic.Link(c.DefaultInterface.Name, c.DefaultInterface.Name)))));
            root.Children.AddRange(typeLib.Interfaces.Select(CreateInterfaceTopic));
            root.Children.AddRange(typeLib.Enums.Select(e => CreateEnumTopic(e.Name, e.HelpSummary, e.Members.Select(m => new[] { m.Name, m.HelpSummary }))));
            // Build receives the IVI-COM section version, not a driver-wide version.
            Build(root, driver.IviCom.Version, driver.Vendor, template, outputFolder, help3OutputFolder, help3ContentFileBaseName, help3ContentWillBeSigned);
        }

        private static HelpTopic CreateInterfaceTopic(IviComInterface intf)
        {
            // Only the interface's own members are listed; inherited ones appear on the base
            // interface's topic, which the derives-from link reaches.
            var topic = new HelpTopic(intf.Name, intf.Name + " Interface",
                new XElement("p", intf.HelpSummary),
                intf.BaseInterface == null ? null : new XElement("p", "Derives from ", HelpTopic.Link(intf.BaseInterface.Name, intf.BaseInterface.Name)),
                new XElement("ul",
                    intf.Methods.Select(m => new XElement("li", HelpTopic.Link(intf.Name + "." + m.Name, m.Name + " method"))),
                    intf.Properties.Select(p => new XElement("li", HelpTopic.Link(intf.Name + "." + p.Name, p.Name + " property")))));
            // Void is compared by reference, since IviComPrimitiveType keeps one shared instance
            // per type. A method returning Void gets no return-value paragraph, and the parameter
            // table is passed even when a method has no parameters.
            topic.Children.AddRange(intf.Methods.Select(m => new HelpTopic(intf.Name + "." + m.Name, intf.Name + "." + m.Name + " Method",
                new XElement("p", m.HelpSummary),
                CreateParameterTable(m.Parameters.Select(GetParameterRow)),
                ReferenceEquals(m.ReturnValueType, IviComPrimitiveType.Void) ? null : new XElement("p", "Return value (" + GetTypeName(m.ReturnValueType, m.ReturnValueIsArray) + "): " + m.ReturnValueHelpSummary))));
            // The type line reads, for example, "Type: Int32, ReadOnly", taking the access from
            // the enum member name. The parameter table is added only for indexed properties.
            topic.Children.AddRange(intf.Properties.Select(p => new HelpTopic(intf.Name + "." + p.Name, intf.Name + "." + p.Name + " Property",
                new XElement("p", p.HelpSummary),
                new XElement("p", "Type: " + GetTypeName(p.Type, p.IsArray) + ", " + p.Access),
                p.Parameters.Count == 0 ? null : CreateParameterTable(p.Parameters.Select(GetParameterRow)))));
            return topic;
        }

        /// <summary>
        /// One table row per parameter in the order name, type, direction, summary, e.g. { "Value",
        /// "Double[]", "Out", ... }; Direction prints as its enum member name.
        /// </summary>
        private static string[] GetParameterRow(IviComParameter parameter)
        {
            return new[] { parameter.Name, GetTypeName(parameter.Type, parameter.IsArray), parameter.Direction.ToString(), parameter.HelpSummary };
        }

        /// <summary>
        /// Uses the short type name with [] for arrays, e.g. Int32 with isArray true gives
        /// "Int32[]"; no namespace is added.
        /// </summary>
        private static string GetTypeName(IviComType type, bool isArray)
        {
            return isArray ? type.Name + "[]" : type.Name;
        }
    }
}
