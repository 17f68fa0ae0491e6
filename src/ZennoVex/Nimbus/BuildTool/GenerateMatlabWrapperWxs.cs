/*
 * Generates a WiX source file that installs MATLAB wrapper .m files for an IVI-COM driver.
 * InternalExecute loads a resource template and fills two placeholders with fragments from
 * GetFragment, one for X64 and one for X86. GetFragment starts at the type library's root class
 * and descends through interface-reference and repeated-capability properties via
 * GetDeviceSpecificDirectory, GetDirectory and GetComponents, emitting a component per wrapper
 * class. It then re-parses that XML to add a ComponentRef for each component. Element ids and
 * component GUIDs come from new Guids, so every run produces different text.
 */
using Microsoft.Build.Framework;
using Microsoft.Build.Utilities;
using ZennoVex.Nimbus.IviCom;
using ZennoVex.Utility;
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
namespace ZennoVex.Nimbus.BuildTool
{
    public partial class GenerateMatlabWrapperWxs : ObjectModelTask
    {
        /// <summary>
        /// The bitness picks the architecture text placed in element ids and whether the Win64
        /// attribute is written.
        /// </summary>
        private enum Bitness
        {
            X64,
            X86
        }

        [Required]
        public string OutputFilePath { get; set; }



        /// <summary>
        /// This is set only after the file has been written, so following MSBuild targets can
        /// consume the path.
        /// </summary>
        [Output]
        public ITaskItem[] OutputFile { get; private set; }

        /// <summary>
        /// This hides the base Driver with a cast; a project whose driver is not an IviComDriver
        /// makes the cast throw.
        /// </summary>
        private new IviComDriver Driver { get { return (IviComDriver)base.Driver;} }

        protected override bool AlwaysErrorIfNimbusProjectFileDoesNotExist { get { return false; } }

        protected override bool InternalExecute()
        {
            Log.LogMessage(Resources.Generating_Matlab_wrapper_installer___0____);

            using (StartStopwatch())
            {
                var text = new StringBuilder(Resources.GenerateMatlabWrapperWxs_XmlToFormat); 
                // StringBuilder.Replace substitutes every occurrence of the literal placeholder.
                text.Replace(@"[@PORTABLE_DEVICE_INTERFACE_GUID_0@]", GetFragment(Bitness.X64));
                text.Replace(@"[@PORTABLE_DEVICE_INTERFACE_GUID_1@]", GetFragment(Bitness.X86));

                // The containing folder must exist before File.WriteAllText.
                OutputFilePath.EnsureContainingFolderExists();
                File.WriteAllText(OutputFilePath, text.ToString());
            }
            OutputFile = new[]
                {
                    new TaskItem(OutputFilePath)
                };

            return true;
        }

        private string GetFragment(Bitness bitness)
        {
            // GetFragment runs once per bitness, so the X64 and X86 fragments each get their own
            // set of new ids.
            var directorySpecific = new StringBuilder(Resources.IviNet_MatlabWrapper_Wxs_DeviceDirInnerXml_0_XmlToFormat);
            var directories = new StringBuilder();
            var componentRefs = new StringBuilder();

            // If the root class's default interface is not in the library, the directory and
            // ComponentRef placeholders receive empty strings, but ids and folder names are still
            // filled.
            if (HasDeviceSpecific(Driver))
            {
                // The first level uses the driver name as the MATLAB namespace string and
                // InstallFolder\ plus the driver name as the folder.
                var matlabNamespace = Driver.IviCom.TypeLib.RootClass;
                directories.Append(
                    GetDeviceSpecificDirectory(
                        Driver,
                        matlabNamespace,
                        matlabNamespace.DefaultInterface,
                        Driver.Name,
                        @"InstallFolder\" + Driver.Name,
                        bitness));

                // Parses the generated directory XML again to collect each Component Id, so every
                // generated component gets a ComponentRef; the "c:" prefix is mapped to the WiX
                // namespace of the templates, or XPath would throw.
                var doc = XDocument.Load(new StringReader(directories.ToString()));
                var namespaces = new XmlNamespaceManager(new NameTable());
                namespaces.AddNamespace("c", "http://schemas.microsoft.com/wix/2006/wi");
                foreach (var componentId in doc.XPathSelectElements(".//c:Component", namespaces)
                    .Select(e => e.Attribute("Id").Value))
                {
                    componentRefs.Append(GetComponentRef(componentId));
                }
            }

            directorySpecific.Replace(@"[@ELEMENT_ID_ARCHITECTURE@]", GetBitness(bitness));
            directorySpecific.Replace(@"[@IF_BITNESS_IS_X64_WIN64_ATTRIBUTE@]", GetWin64Attribute(bitness));
            // Each call yields a new id, so the two fragments never share element ids.
            directorySpecific.Replace(@"[@ELEMENT_ID_IVINET_MATLABWRAPPER_WXS_DEVICEDIR@]", GetNewElementId("DEVICEDIR_"));
            directorySpecific.Replace(@"[@ELEMENT_IVINET_MATLABWRAPPER_WXS_DEVICEDIR_INNERXML@]", directories.ToString());
            directorySpecific.Replace(@"[@ELEMENT_IVINET_MATLABWRAPPER_WXS_DEVICEDIR_COMPONENTDEVICESPECIFIC_INNERXML@]",
                componentRefs.ToString());

            directorySpecific.Replace(@"[@ELEMENT_ID_IVINET_MATLABWRAPPER_WXS_DEVICEDIRROOT@]", GetNewElementId("DEVICEDIRROOT_"));
            // The folder text is a backslash plus the driver name, for example Dmm gives \Dmm.
            directorySpecific.Replace(@"[@ELEMENT_IVINET_MATLABWRAPPER_WXS_DEVICEDIRROOT_FOLDERNAME_INNERTEXT@]",
                string.Format(@"\{0}", Driver.Name));

            // This is a plain hyphenated GUID string for a component Guid, unlike the prefixed ids
            // from GetNewElementId.
            directorySpecific.Replace(@"[@ELEMENT_ID_IVINET_MATLABWRAPPER_WXS_MATLABNAMESPACE_COMPONENT@]",
                Guid.NewGuid().ToString());
            return directorySpecific.ToString();
        }

        private string GetDeviceSpecificDirectory(IviComDriver driver, IviComClass cls, IviComInterface intf, string matlabNamespace, string folder, Bitness bitness)
        {
            var wrapperClassDirRecursive = new StringBuilder(Resources.IviExpert_MatlabWrapper_Wxs_DirInnerXml_0_XmlToFormat);
            var directories = new StringBuilder();

            // Given namespace Dmm and class Foo, this adds the component for Wrapper\Foo.m.
            // GetDirectory below then nests namespace Dmm.Foo in folder InstallFolder\Dmm\Foo.
            directories.Append(GetComponent(
                matlabNamespace,
                cls.Name,
                folder,
                bitness));
            directories.Append(GetDirectory(
                                    driver,
                                    cls,
                                    cls.DefaultInterface,
                                    matlabNamespace + "." + cls.Name,
                                    Path.Combine(folder, cls.Name),
                                    bitness));

            wrapperClassDirRecursive.Replace(@"[@ELEMENT_ID_IVIEXPERT_MATLABWRAPPER_WXS_DIR@]", GetNewElementId("DIR_"));
            // Only the last path segment becomes the directory name, for example InstallFolder\Dmm
            // gives Dmm.
            wrapperClassDirRecursive.Replace(@"[@ELEMENT_IVIEXPERT_MATLABWRAPPER_WXS_FOLDERNAME_INNERTEXT@]", Path.GetFileName(folder));
            wrapperClassDirRecursive.Replace(@"[@ELEMENT_IVIEXPERT_MATLABWRAPPER_WXS_DIR_INNERXML@]", directories.ToString());

            // Indent(1) is applied at each nesting level, so deeper directories accumulate
            // indentation.
            wrapperClassDirRecursive.Indent(1);

            return wrapperClassDirRecursive.ToString();
        }

        private string GetDirectory(IviComDriver driver, IviComClass cls, IviComInterface intf, string matlabNamespace, string folder, Bitness bitness)
        {
            var members = new StringBuilder(Resources.IviExpert_MatlabWrapper_Wxs_DirInnerXml_0_XmlToFormat);

            members.Replace(@"[@ELEMENT_ID_IVIEXPERT_MATLABWRAPPER_WXS_DIR@]", GetNewElementId("DIR_"));
            members.Replace(@"[@ELEMENT_IVIEXPERT_MATLABWRAPPER_WXS_FOLDERNAME_INNERTEXT@]", Path.GetFileName(folder));
            members.Replace(@"[@ELEMENT_IVIEXPERT_MATLABWRAPPER_WXS_DIR_INNERXML@]",
                GetComponents(driver, intf, matlabNamespace, folder, bitness));

            members.Indent(1);

            return members.ToString();
        }

        private string GetComponents(IviComDriver driver, IviComInterface intf, string matlabNamespace, string folder, Bitness bitness)
        {
            var text = new StringBuilder();

            // Only interface-reference or repeated-capability item properties become wrappers; all
            // other properties are skipped.
            foreach (var prop in intf.GetAllProperties(true))
            {
                if (!prop.IsInterfaceReferenceProperty && !prop.IsRepeatedCapabilityItemProperty) continue;

                // For such properties the type is cast to an interface, and the class implementing
                // it is looked up by interface name.
                var propInterface = (IviComInterface)prop.Type;
                var propClass = driver.IviCom.TypeLib.FindClassImplementingInterface(propInterface.Name);

                // A property whose interface has no implementing class in the library gets neither
                // a component nor a subdirectory.
                if (propClass == null) continue;

                text.Append(GetComponent(matlabNamespace, prop.Name, folder, bitness));

                // Recursion happens only when the property's interface itself has wrapper
                // properties. For namespace Dmm.Foo, property Trigger adds Wrapper\Trigger.m and,
                // if nested, a directory for Dmm.Foo.Trigger.
                if (HasSubfolders(propInterface))
                {
                    text.Append(GetDirectory(driver, propClass, propInterface, string.Format(@"{0}.{1}", matlabNamespace, prop.Name),
                        Path.Combine(folder, string.Format(@"\{0}", prop.Name)), bitness));
                }
            }
            return text.ToString();
        }

        private string GetComponent(string matlabNamespace, string matlabClassName, string folder, Bitness bitness)
        {
            var component = new StringBuilder(Resources.IviExpert_MatlabWrapper_Wxs_Component_0_XmlToFormat);

            component.Replace(@"[@IF_BITNESS_IS_X64_WIN64_ATTRIBUTE@]", GetWin64Attribute(bitness));
            component.Replace(@"[@ELEMENT_ID_IVIEXPERT_MATLABWRAPPER_WXS_MATLABNAMESPACE_COMPONENT@]",
                              GetNewElementId("CMP_"));
            component.Replace(@"[@ELEMENT_ID_IVIEXPERT_MATLABWRAPPER_WXS_MATLABCLASS_COMPONENTGUID@]",
                              Guid.NewGuid().ToString());
            component.Replace(@"[@ELEMENT_ID_IVIEXPERT_MATLABWRAPPER_WXS_MATLABCLASS_FILE@]",
                              GetNewElementId("FIL_"));
            // The source path uses only the class or property name, for example Trigger gives
            // Wrapper\Trigger.m.
            component.Replace(@"[@ELEMENT_ID_IVIEXPERT_MATLABWRAPPER_WXS_MATLABCLASS_FILE_FORMAT_SOURCENAME_ATTRIBUTE@]",
                string.Format(@"Wrapper\{0}.m", matlabClassName));

            return component.ToString();
        }

        private string GetComponentRef(string componentId)
        {
            var componentRef = new StringBuilder(Resources.IviExpert_MatlabWrapper_Wxs_ComponentRef_0_XmlToFormat);

            componentRef.Replace(@"[@ELEMENT_ID_IVIEXPERT_MATLABWRAPPER_WXS_MATLABNAMESPACE_COMPONENT@]", componentId);
            return componentRef.ToString();
        }

        private static string GetNewElementId(string prefix)
        {
            // The N format is 32 hex digits without hyphens, uppercased here, so CMP_ produces a
            // 36-character id.
            return prefix + Guid.NewGuid().ToString("N").ToUpper().Replace('-', '_');
        }

        private static bool HasSubfolders(IviComInterface intf)
        {
            // This uses the same filter as GetComponents, but does not check for an implementing
            // class.
            return intf.GetAllProperties(true).Any(p => p.IsInterfaceReferenceProperty || p.IsRepeatedCapabilityItemProperty);
        }

        private static bool HasDeviceSpecific(IviComDriver driver)
        {
            var wrapperClass = driver.IviCom.TypeLib.RootClass;
            // This is true when the root class's default interface appears in the type library's
            // Interfaces collection.
            return driver.IviCom.TypeLib.Interfaces.IndexOf(wrapperClass.DefaultInterface) >= 0;
        }
    }
}
