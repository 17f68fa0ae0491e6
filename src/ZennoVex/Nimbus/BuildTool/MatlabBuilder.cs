using System.IO;
using ZennoVex.Nimbus.IviCom;

namespace ZennoVex.Nimbus.BuildTool
{
    /// <summary>
    /// Writes the MATLAB wrapper of an IVI-COM driver: one class file for the root class, named
    /// after it in the driver's namespace, then one for each interface-reference or
    /// repeated-capability item property whose interface has an implementing class, named after
    /// the property, recursively; the same files that GenerateMatlabWrapperWxs installs.
    /// </summary>
    public class MatlabBuilder
    {
        private readonly MatlabInterfaceFileGenerator _generator = new MatlabInterfaceFileGenerator();

        public void BuildMatlab(IviComDriver driver, string outputFolder)
        {
            IviComClass rootClass = driver.IviCom.TypeLib.RootClass;
            WriteFile(driver, rootClass, rootClass.DefaultInterface, driver.Name, rootClass.Name, outputFolder);
            BuildNodes(driver, rootClass.DefaultInterface, driver.Name + "." + rootClass.Name, outputFolder);
        }

        private void BuildNodes(IviComDriver driver, IviComInterface intf, string matlabNamespace, string outputFolder)
        {
            foreach (IviComProperty property in intf.GetAllProperties(true))
            {
                if (!property.IsInterfaceReferenceProperty && !property.IsRepeatedCapabilityItemProperty) continue;

                var propertyInterface = (IviComInterface)property.Type;
                IviComClass propertyClass = driver.IviCom.TypeLib.FindClassImplementingInterface(propertyInterface.Name);
                if (propertyClass == null) continue;

                WriteFile(driver, propertyClass, propertyInterface, matlabNamespace, property.Name, outputFolder);
                BuildNodes(driver, propertyInterface, matlabNamespace + "." + property.Name, outputFolder);
            }
        }

        private void WriteFile(IviComDriver driver, IviComClass cls, IviComInterface intf, string matlabNamespace, string matlabClassName, string outputFolder)
        {
            File.WriteAllText(Path.Combine(outputFolder, matlabClassName + ".m"), _generator.GetFileContent(driver, cls, intf, matlabNamespace, matlabClassName));
        }
    }
}
